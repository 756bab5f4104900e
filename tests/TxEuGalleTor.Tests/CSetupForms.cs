using System;
using System.Linq;
using System.Windows.Forms;
using Host;
using TxEuGalleTor.RobotSetup;
using TxEuOlpUtil;
using Xunit;

namespace TxEuGalleTor.Tests
{
	/// <summary>The setup form opened as the host's setup verb opens it, and its buttons and dialogs driven as a user would.</summary>
	public static class CSetupForms
	{
		/// <summary>Opens the setup form of robot R1 behind the refused licence check; the test's user works on it.</summary>
		public static CStudy WithSetupForm(CTestStudy study, string studyText, Action<CApGalleTorRobotSetup, Form> user)
		{
			CStudy s = study.Load(studyText);
			CApGalleTorRobotSetup setup = Program.CreateRobotSetup(s, s.Robots["R1"]);
			Assert.False(setup.CheckLicense());
			Form form = setup.MainForm;
			form.Show();
			try
			{
				user(setup, form);
			}
			finally
			{
				CUiOlpUtilOpenFileDialog.UserChoice = null;
				CUiOlpUtilSaveFileDialog.UserChoice = null;
				form.Close();
			}
			return s;
		}

		public static void Click(Control parent, string sButton)
		{
			((Button)parent.Controls.Find(sButton, true).Single()).PerformClick();
		}

		/// <summary>Has open show a modal dialog of type T, and the user work on it once it is shown.</summary>
		public static void WhileShown<T>(Action open, Action<T> user) where T : Form
		{
			bool bDone = false;
			Exception failure = null;
			EventHandler idle = (s, e) =>
			{
				T dlg = bDone ? null : Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
				if (dlg == null) return;
				bDone = true;
				try { user(dlg); }
				catch (Exception x) { failure = x; dlg.Close(); }
			};
			Application.Idle += idle;
			try { open(); }
			finally { Application.Idle -= idle; }
			Assert.True(bDone, typeof(T).Name + " was not shown");
			if (failure != null) throw failure;
		}
	}
}
