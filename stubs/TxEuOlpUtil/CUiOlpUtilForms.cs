// Stand-in for the host's OLP framework (TxEuOlpUtil): its forms and dialogs, plain WinForms.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Tecnomatix.Engineering;
using Tecnomatix.Engineering.Ui;

namespace TxEuOlpUtil
{
	public delegate void OlpUtilVoidDelegate();

	/// <summary>
	/// Base of the package's forms. Its settings are restored when it loads and stored when it has closed. A form that
	/// overrides OnFormClosingCb subscribes it to Closing itself (the base does not, so that it runs once).
	/// </summary>
	public class CUiOlpUtilTxForm : TxForm
	{
		public CUiOlpUtilTxForm() { }

		/// <summary>Semi-modal: the host keeps its own windows usable while the form is shown (kept as set: this host has no main window).</summary>
		public bool SemiModal { get; set; }

		public void SetBusyCursor() { Cursor = Cursors.WaitCursor; }
		public void RestoreCursor() { Cursor = Cursors.Default; }

		protected virtual void OnFormClosingCb(object sender, CancelEventArgs e) { }
		/// <summary>Stores the form's settings (the host's settings store); called when the form has closed.</summary>
		protected virtual void StoreApplicationSettings() { }
		/// <summary>Restores the form's settings; called when the form loads, before its Load handlers.</summary>
		protected virtual void RestoreApplicationSettings() { }

		protected override void OnLoad(EventArgs e)
		{
			RestoreApplicationSettings();
			base.OnLoad(e);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			StoreApplicationSettings();
			base.OnFormClosed(e);
		}
	}

	/// <summary>Base of the robot setup's main form; it subscribes its own Closing to OnFormClosingCb.</summary>
	public class CUiOlpUtilSetup : CUiOlpUtilTxForm
	{
		protected COlpUtilRobotSetup m_app;
		public CUiOlpUtilSetup() { }
		public CUiOlpUtilSetup(COlpUtilRobotSetup app)
		{
			m_app = app;
			Closing += new CancelEventHandler(OnFormClosingCb);
		}

		/// <summary>Restarts the robot's RCS module (after its configuration files changed); false if it failed (reported).</summary>
		public bool RestartRcs()
		{
			if (m_app == null || m_app.RobotSystem == null) return false;
			SetBusyCursor();
			try
			{
				m_app.RobotSystem.RestartRcs();
				return true;
			}
			catch (TxRRSException e)
			{
				m_app.ReportError("FAILED_TO_RESTART_RCS", m_app.RobotSystem.GetRrsExceptionMessage(e));
				return false;
			}
			finally
			{
				RestoreCursor();
			}
		}
	}
}
