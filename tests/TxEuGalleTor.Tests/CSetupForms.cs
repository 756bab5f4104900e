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

		/// <summary>The control of that name in a form or control.</summary>
		public static T Find<T>(Control parent, string sName) where T : Control
		{
			return (T)parent.Controls.Find(sName, true).Single();
		}

		/// <summary>A modeless form of type T the package has shown.</summary>
		public static T Shown<T>() where T : Form
		{
			return Application.OpenForms.OfType<T>().Single(f => f.Visible);
		}

		/// <summary>Picks the item of a data combo shown as that text (as the user picks it from the list).</summary>
		public static void Pick(ComboBox combo, string sItem)
		{
			combo.SelectedItem = combo.Items.Cast<object>().Single(i => i.ToString() == sItem);
		}

		/// <summary>Types a value in the row of a parameter of a parameter grid.</summary>
		public static void SetParameter(CCtrlOlpUtilParametersEditor editor, string sName, string sValue)
		{
			DataGridView grid = Find<DataGridView>(editor, "m_grid");
			grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == sName).Cells[1].Value = sValue;
		}
	}
}
