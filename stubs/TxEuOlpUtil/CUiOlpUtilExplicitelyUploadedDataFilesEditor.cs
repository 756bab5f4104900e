// Stand-in for the host's OLP framework (TxEuOlpUtil): the dialog that edits the robot's list of data files uploaded
// explicitly (read besides the robot's own system modules), plain WinForms. The robot system keeps the list as its
// property ExplicitelyUploadedDataDefinitionFiles (a StringCollection of paths); OK writes it back there. Hosts
// and tests drive it through DialogShown, its public controls and methods, and CUiOlpUtilOpenFileDialog.UserChoice.
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace TxEuOlpUtil
{
	public class CUiOlpUtilExplicitelyUploadedDataFilesEditor : CUiOlpUtilTxForm
	{
		/// <summary>Raised when the dialog is shown, for a host that scripts its user.</summary>
		public static event Action<CUiOlpUtilExplicitelyUploadedDataFilesEditor> DialogShown;

		private readonly COlpUtilApplicationLayer m_app;
		private readonly string m_sFilter;
		private readonly ListBox m_lbxFiles = new ListBox();
		private readonly Button m_btnAdd = new Button();
		private readonly Button m_btnRemove = new Button();
		private readonly Button m_btnOk = new Button();
		private readonly Button m_btnCancel = new Button();

		public CUiOlpUtilExplicitelyUploadedDataFilesEditor(COlpUtilApplicationLayer app, string sFilter)
		{
			m_app = app;
			m_sFilter = sFilter;
			Text = "Explicitly Uploaded Data Files";
			ClientSize = new Size(520, 260);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			m_lbxFiles.Name = "m_lbxFiles";
			m_lbxFiles.HorizontalScrollbar = true;
			m_lbxFiles.SetBounds(10, 10, 400, 240);
			m_lbxFiles.SelectedIndexChanged += (s, e) => UpdateUi();
			m_btnAdd.Name = "m_btnAdd";
			m_btnAdd.Text = "Add...";
			m_btnAdd.SetBounds(420, 10, 90, 26);
			m_btnAdd.Click += (s, e) => AddFile();
			m_btnRemove.Name = "m_btnRemove";
			m_btnRemove.Text = "Remove";
			m_btnRemove.SetBounds(420, 42, 90, 26);
			m_btnRemove.Click += (s, e) => RemoveFile();
			m_btnOk.Name = "m_btnOk";
			m_btnOk.Text = "OK";
			m_btnOk.SetBounds(420, 192, 90, 26);
			m_btnOk.Click += (s, e) => Confirm();
			m_btnCancel.Name = "m_btnCancel";
			m_btnCancel.Text = "Cancel";
			m_btnCancel.SetBounds(420, 224, 90, 26);
			m_btnCancel.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { m_lbxFiles, m_btnAdd, m_btnRemove, m_btnOk, m_btnCancel });
			AcceptButton = m_btnOk;
			CancelButton = m_btnCancel;
			Shown += (s, e) => { if (DialogShown != null) DialogShown(this); };

			StringCollection files = m_app.RobotSystem == null ? null : m_app.RobotSystem.ExplicitelyUploadedDataDefinitionFiles;
			if (files != null)
			{
				foreach (string file in files) m_lbxFiles.Items.Add(file);
			}
			UpdateUi();
		}

		/// <summary>The files listed (full paths).</summary>
		public ListBox FilesList { get { return m_lbxFiles; } }

		/// <summary>The Add button: the user picks a data file, which is added to the list.</summary>
		public void AddFile()
		{
			CUiOlpUtilOpenFileDialog dialog = new CUiOlpUtilOpenFileDialog(m_app);
			dialog.CheckFileExists = true;
			dialog.Multiselect = false;
			dialog.Filter = m_sFilter;
			dialog.RestoreDirectory = true;
			if (dialog.ShowDialog() != DialogResult.OK || string.IsNullOrEmpty(dialog.FileName)) return;
			string file = Path.GetFullPath(dialog.FileName);
			foreach (string listed in m_lbxFiles.Items)
			{
				if (string.Equals(listed, file, StringComparison.OrdinalIgnoreCase)) return;
			}
			m_lbxFiles.Items.Add(file);
			UpdateUi();
		}

		/// <summary>The Remove button: removes the selected file from the list.</summary>
		public void RemoveFile()
		{
			if (m_lbxFiles.SelectedIndex >= 0) m_lbxFiles.Items.RemoveAt(m_lbxFiles.SelectedIndex);
			UpdateUi();
		}

		/// <summary>The OK button: writes the list to the robot and closes.</summary>
		public void Confirm()
		{
			if (m_app.RobotSystem != null)
			{
				StringCollection files = new StringCollection();
				foreach (string file in m_lbxFiles.Items) files.Add(file);
				m_app.RobotSystem.ExplicitelyUploadedDataDefinitionFiles = files;
			}
			DialogResult = DialogResult.OK;
			Close();
		}

		private void UpdateUi()
		{
			m_btnRemove.Enabled = m_lbxFiles.SelectedIndex >= 0;
		}
	}
}
