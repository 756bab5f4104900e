// Stand-in for the host's OLP framework (TxEuOlpUtil): the base of the dialog that loads files of a robot backup (a
// zip) into the robot's folder. The package lays out the dialog; the base picks the zip and closes the dialog.
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace TxEuOlpUtil
{
	public class CUiOlpUtilLoadRobotBackup : CUiOlpUtilTxForm
	{
		private const string C_STR_ROBOT_BACKUP_FILTER = "Robot backup (*.zip)|*.zip";

		protected COlpUtilRobotSetup m_app;
		private string m_sSelectedZipFile = "";

		public CUiOlpUtilLoadRobotBackup(COlpUtilRobotSetup app)
		{
			m_app = app;
			Closing += new CancelEventHandler(OnFormClosingCb);
		}

		/// <summary>
		/// The user picks the backup zip (open-file dialog starting in sPath); sPath becomes its folder. Returns the zip
		/// picked, or the one picked before if the user cancels.
		/// </summary>
		protected string SelectRobotBackupZipFile(ref string sPath)
		{
			CUiOlpUtilOpenFileDialog dialog = new CUiOlpUtilOpenFileDialog(m_app);
			dialog.CheckFileExists = true;
			dialog.Multiselect = false;
			dialog.Filter = C_STR_ROBOT_BACKUP_FILTER;
			dialog.RestoreDirectory = true;
			if (!string.IsNullOrEmpty(sPath) && Directory.Exists(sPath))
			{
				dialog.InitialDirectory = sPath;
			}
			if (dialog.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(dialog.FileName))
			{
				m_sSelectedZipFile = dialog.FileName;
				sPath = Path.GetDirectoryName(Path.GetFullPath(dialog.FileName));
			}
			return m_sSelectedZipFile;
		}

		/// <summary>Closes the dialog with OK (the package has loaded the files).</summary>
		protected void OnOkClick()
		{
			RestoreCursor();
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>Closes the dialog with Cancel.</summary>
		protected void OnCancelClick()
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>Deletes the files extracted from the zip.</summary>
		protected override void OnFormClosingCb(object sender, CancelEventArgs e)
		{
			base.OnFormClosingCb(sender, e);
			COlpUtilZip.DeleteExtractedFiles();
		}
	}
}
