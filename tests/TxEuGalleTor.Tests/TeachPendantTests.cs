using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Host;
using Tecnomatix.Engineering;
using TxEuGalleTor.Common;
using TxEuGalleTor.TeachPendant;
using TxEuOlpUtil;
using Xunit;
using static TxEuGalleTor.Tests.CSetupForms;

namespace TxEuGalleTor.Tests
{
	/// <summary>
	/// The teach pendant: its form on an operation, created through the concrete teach pendant as the host's
	/// teachpendant verb creates it; OLP commands added and edited through the commands editor and the package's dialogs,
	/// motion properties through their pane, as a user would.
	/// </summary>
	public class TeachPendantTests
	{
		private const string C_SYSTEM_MODULE = "MODULE user(SYSMODULE)\n"
			+ "  PERS tooldata gun1:=[TRUE,[[0,0,350],[1,0,0,0]],[25,[0,0,150],[1,0,0,0],0,0,0]];\n"
			+ "  PERS wobjdata table:=[FALSE,TRUE,\"\",[[1200,0,600],[1,0,0,0]],[[0,0,0],[1,0,0,0]]];\n"
			+ "  PERS wobjdata conv1:=[FALSE,FALSE,\"CNV1\",[[0,0,0],[1,0,0,0]],[[0,0,0],[1,0,0,0]]];\n"
			+ "  PERS loaddata part1:=[5,[0,0,50],[1,0,0,0],0,0,0];\n"
			+ "  PERS loaddata part2:=[2,[0,0,20],[1,0,0,0],0,0,0];\n"
			+ "ENDMODULE\n";

		/// <summary>Robot R1 (its controller version given by each test) and the operation Op1 with the locations A and B.</summary>
		private const string C_STUDY = "robot R1 folder=R1 joints=6\nparam ABB_CONTROLLER_VERSION \"{0}\"\n"
			+ "localdata \"CONST speeddata v200:=[200,500,5000,1000];\"\n"
			+ "localdata \"CONST zonedata z10:=[FALSE,10,15,15,1.5,15,1.5];\"\n"
			+ "program P1 robot=R1\noperation Op1 via program=P1\n"
			+ "location A via 1000 0 1200 0 180 0 motion=joint config=0,0,0,0 tool=gun1 wobj=table S4_SPEED_NAME=v200 RRS_ZONE_NAME=z10 {1}\n"
			+ "location B via 1200 100 800 0 180 0 motion=linear config=0,-1,0,0 tool=gun1 wobj=table S4_SPEED_NAME=v200 RRS_ZONE_NAME=z10\n";

		/// <summary>
		/// Opens the teach pendant on Op1 behind the refused licence check, as the teachpendant verb does (location A is
		/// selected); the test's user works on it, then it is closed.
		/// </summary>
		private static CStudy WithTeachPendant(CTestStudy study, string version, string attributesOfA, Action<Form> user)
		{
			study.Write("R1/user.sys", C_SYSTEM_MODULE);
			CStudy s = study.Load(string.Format(C_STUDY, version, attributesOfA));
			CApGalleTorTeachPendant teachPendant = Program.CreateTeachPendant(s, "Op1");
			Assert.False(teachPendant.CheckLicense());
			Form form = teachPendant.MainForm;
			form.Show();
			try
			{
				user(form);
			}
			finally
			{
				foreach (Form f in Application.OpenForms.OfType<CUiGalleTorDialog>().ToList()) f.Close();
				form.Close();
			}
			return s;
		}

		/// <summary>The item of a menu at the path given (submenus first).</summary>
		private static MenuItem Item(Menu menu, params string[] path)
		{
			foreach (string s in path) menu = menu.MenuItems.Cast<MenuItem>().Single(m => m.Text == s);
			return (MenuItem)menu;
		}

		private static CCtrlOlpUtilCommandsEditor Commands(Form form) { return Find<CCtrlOlpUtilCommandsEditor>(form, "m_commandsEditor"); }

		/// <summary>The motion properties pane and its list.</summary>
		private static CCtrlGalleTorMotionPropertiesEditor Properties(Form form) { return Find<CCtrlGalleTorMotionPropertiesEditor>(form, "CCtrlGalleTorMotionPropertiesEditor"); }
		private static ListBox PropertiesList(Form form) { return Find<ListBox>(Properties(form), "m_lbxMoProperties"); }
		private static string[] Listed(Form form) { return PropertiesList(form).Items.Cast<string>().ToArray(); }

		/// <summary>The menu the motion properties pane's Add button opens.</summary>
		private static ContextMenu AddPropertyMenu(Form form)
		{
			FieldInfo f = typeof(CCtrlGalleTorMotionPropertiesEditor).GetField("m_cmnAddProperty", BindingFlags.NonPublic | BindingFlags.Instance);
			return (ContextMenu)f.GetValue(Properties(form));
		}

		/// <summary>The user selects a listed motion property and double-clicks it, or presses Delete on it.</summary>
		private static void OnProperty(Form form, string sStart, string sEvent, EventArgs e)
		{
			ListBox lbx = PropertiesList(form);
			lbx.SelectedItem = Listed(form).Single(p => p.StartsWith(sStart));
			typeof(Control).GetMethod(sEvent, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(lbx, new object[] { e });
		}

		private static TxRoboticLocationOperation Location(CStudy s, string sName)
		{
			return s.Operations["Op1"].Children.OfType<TxRoboticLocationOperation>().Single(l => l.Name == sName);
		}

		[Fact]
		public void TheTeachPendantAddsAGripLoadAndAVelSetThatTheDownloadWrites()
		{
			using (CTestStudy study = new CTestStudy())
			{
				CStudy s = WithTeachPendant(study, "6.0 RW6", "", form =>
				{
					DataGridView motion = Find<DataGridView>(Find<Control>(form, "m_motionParametersEditor"), "m_grid");
					Assert.Equal("v200", motion.Rows.Cast<DataGridViewRow>().Single(r => "Speed Data".Equals(r.Cells[0].Value)).Cells[1].Value);

					Item(Commands(form).AddMenu, "GripLoad").PerformClick();
					CUiGalleTorGripLoadEditor grip = Shown<CUiGalleTorGripLoadEditor>();
					Find<ComboBox>(grip, "m_cbxLoadData").SelectedItem = "part1";
					Click(grip, "m_btnOk");

					WhileShown<CUiGalleTorVelSetEditor>(() => Item(AddPropertyMenu(form), "VelSet").PerformClick(), dlg =>
					{
						Find<NumericUpDown>(dlg, "m_numOverride").Value = 50;
						Find<NumericUpDown>(dlg, "m_numMaxSpeed").Value = 800;
						Click(dlg, "m_btnOk");
					});
					Assert.Equal(new[] { "VelSet 50,800" }, Listed(form));
				});
				TxRoboticLocationOperation a = Location(s, "A");
				Assert.Equal(new[] { "GripLoad part1;" }, a.Commands.Select(c => c.Text));
				Assert.Equal(50.0, Convert.ToDouble(a.GetParameter("RRS_OVERRIDE_SPEED")));
				Assert.Equal(800.0, Convert.ToDouble(a.GetParameter("S4_MAX_SPEED")));

				string output = Directory.CreateDirectory(Path.Combine(study.Folder, "out")).FullName;
				string file = Program.CreateDownload(s, "P1", null).DownloadPrograms(output).Single();
				Assert.Matches(@"VelSet 50,800;\s+MoveJ A,[^\n]*\s+GripLoad part1;", File.ReadAllText(file));
			}
		}

		[Fact]
		public void EachCommandIsEditedAgainThroughItsDialogAndAnUnknownOneThroughTheFrameworksEdit()
		{
			using (CTestStudy study = new CTestStudy())
			{
				CStudy s = WithTeachPendant(study, "6.0 RW6", "", form =>
				{
					CCtrlOlpUtilCommandsEditor commands = Commands(form);
					ListBox list = Find<ListBox>(commands, "m_lbxCommands");
					Action<string[], Action<Form>> add = (path, user) =>
					{
						Item(commands.AddMenu, path).PerformClick();
						Form dlg = Application.OpenForms.OfType<CUiGalleTorDialog>().Single(f => f.Visible);
						user(dlg);
						Click(dlg, "m_btnOk");
					};
					add(new[] { "GripLoad" }, d => Find<ComboBox>(d, "m_cbxLoadData").SelectedItem = "part1");
					add(new[] { "Line Tracking", "WaitWObj" }, d =>
					{
						Find<ComboBox>(d, "m_cbxWobjData").SelectedItem = "conv1";
						Find<CheckBox>(d, "m_chbRelDist").Checked = true;
						Find<NumericUpDown>(d, "m_numRelDist").Value = 100;
					});
					add(new[] { "Line Tracking", "DropWObj" }, d => Find<ComboBox>(d, "m_cbxWobjData").SelectedItem = "conv1");
					add(new[] { "Paint", "SetBrush" }, d => Find<NumericUpDown>(d, "m_numBrush").Value = 3);
					add(new[] { "Paint", "SetColor" }, d => Find<TextBox>(d, "m_tbxColor").Text = "red");
					add(new[] { "Paint", "UseBrushTab" }, d => Find<ComboBox>(d, "m_cbxBrushTable").Text = "brushTab1");
					Item(commands.AddMenu, "Paint", "EnableEquip").PerformClick();
					Assert.Equal(new[] { "GripLoad part1;", "WaitWObj conv1\\RelDist:=100", "DropWObj conv1", "SetBrush 3", "SetColor 'red'", "UseBrushTab brushTab1", "EnableEquip" },
						list.Items.Cast<string>());

					// each command of the package opens its dialog again, filled from the command
					Action<int, Action<Form>> edit = (idx, user) =>
					{
						list.SelectedIndex = idx;
						Click(commands, "m_btnEdit");
						Form dlg = Application.OpenForms.OfType<CUiGalleTorDialog>().Single(f => f.Visible);
						user(dlg);
						Click(dlg, "m_btnOk");
					};
					edit(0, d =>
					{
						Assert.IsType<CUiGalleTorGripLoadEditor>(d);
						Assert.Equal("part1", Find<ComboBox>(d, "m_cbxLoadData").SelectedItem);
						Find<ComboBox>(d, "m_cbxLoadData").SelectedItem = "part2";
					});
					edit(1, d =>
					{
						Assert.IsType<CUiGalleTorWaitWobjEditor>(d);
						Assert.Equal("conv1", Find<ComboBox>(d, "m_cbxWobjData").SelectedItem);
						Assert.True(Find<CheckBox>(d, "m_chbRelDist").Checked);
						Assert.Equal(100m, Find<NumericUpDown>(d, "m_numRelDist").Value);
						Find<NumericUpDown>(d, "m_numRelDist").Value = 250;
					});
					edit(2, d =>
					{
						Assert.IsType<CUiGalleTorDropWobjEditor>(d);
						Assert.Equal("conv1", Find<ComboBox>(d, "m_cbxWobjData").SelectedItem);
						Find<ComboBox>(d, "m_cbxWobjData").SelectedItem = "table";
					});
					edit(3, d =>
					{
						Assert.IsType<CUiGalleTorSetBrushEditor>(d);
						Assert.Equal(3m, Find<NumericUpDown>(d, "m_numBrush").Value);
						Find<NumericUpDown>(d, "m_numBrush").Value = 4;
					});
					edit(4, d =>
					{
						Assert.IsType<CUiGalleTorSetColorEditor>(d);
						Assert.Equal("red", Find<TextBox>(d, "m_tbxColor").Text);
						Find<TextBox>(d, "m_tbxColor").Text = "blue";
					});
					edit(5, d =>
					{
						Assert.IsType<CUiGalleTorUseBrushTabEditor>(d);
						Assert.Equal("brushTab1", Find<ComboBox>(d, "m_cbxBrushTable").Text);
						Find<ComboBox>(d, "m_cbxBrushTable").Text = "brushTab2";
					});

					// a command the package doesn't know: the framework's edit of its text
					list.SelectedIndex = 6;
					WhileShown<CUiOlpUtilCommandTextEditor>(() => Click(commands, "m_btnEdit"), d =>
					{
						Assert.Equal("EnableEquip", Find<TextBox>(d, "m_tbxCommand").Text);
						Find<TextBox>(d, "m_tbxCommand").Text = "DisableEquip";
						Click(d, "m_btnOk");
					});
				});
				Assert.Equal(new[] { "GripLoad part2;", "WaitWObj conv1\\RelDist:=250", "DropWObj table", "SetBrush 4", "SetColor 'blue'", "UseBrushTab brushTab2", "DisableEquip" },
					Location(s, "A").Commands.Select(c => c.Text));
			}
		}

		[Fact]
		public void DeletingAMotionPropertyWritesItsUndefinedValue()
		{
			using (CTestStudy study = new CTestStudy())
			{
				CStudy s = WithTeachPendant(study, "6.0 RW6", "", form =>
				{
					WhileShown<CUiGalleTorVelSetEditor>(() => Item(AddPropertyMenu(form), "VelSet").PerformClick(), dlg => Click(dlg, "m_btnOk"));
					WhileShown<CUiGalleTorAccSetEditor>(() => Item(AddPropertyMenu(form), "AccSet").PerformClick(), dlg =>
					{
						Find<NumericUpDown>(dlg, "m_numAcc").Value = 30;
						Find<NumericUpDown>(dlg, "m_numRamp").Value = 30;
						Click(dlg, "m_btnOk");
					});
					Item(AddPropertyMenu(form), "ConfL", "\\Off").PerformClick();
					Assert.Equal(new[] { "VelSet 100,5000", "AccSet 30,30", "ConfL \\Off" }, Listed(form));

					// a double-click edits the property
					WhileShown<CUiGalleTorAccSetEditor>(() => OnProperty(form, "AccSet", "OnDoubleClick", EventArgs.Empty), dlg =>
					{
						Assert.Equal(30m, Find<NumericUpDown>(dlg, "m_numAcc").Value);
						Find<NumericUpDown>(dlg, "m_numRamp").Value = 50;
						Click(dlg, "m_btnOk");
					});
					OnProperty(form, "VelSet", "OnKeyUp", new KeyEventArgs(Keys.Delete));
					OnProperty(form, "ConfL", "OnKeyUp", new KeyEventArgs(Keys.Delete));
					Assert.Equal(new[] { "AccSet 30,50" }, Listed(form));
				});
				TxRoboticLocationOperation a = Location(s, "A");
				Assert.Null(a.GetParameter("RRS_OVERRIDE_SPEED"));
				Assert.Null(a.GetParameter("S4_MAX_SPEED"));
				Assert.Null(a.GetParameter("S4_CONFL"));
				Assert.Equal(50.0, Convert.ToDouble(a.GetParameter("S4_RAMP")));
			}
		}

		[Theory]
		[InlineData("5.15 IRC5", new[] { "VelSet", "AccSet", "SingArea", "ConfL", "ConfJ" }, new[] { "VelSet 50,800" })]
		[InlineData("6.0 RW6", new[] { "VelSet", "AccSet", "SingArea", "ConfL", "ConfJ", "MotionProcessModeSet", "PathAccLim", "WorldAccLim" },
			new[] { "VelSet 50,800", "WorldAccLim\\On:=2", "PathAccLim TRUE, FALSE" })]
		public void TheMotionPropertiesDependOnTheControllerVersionAndTheSelection(string version, string[] offered, string[] listed)
		{
			using (CTestStudy study = new CTestStudy())
			{
				string attributes = "RRS_OVERRIDE_SPEED=50 S4_MAX_SPEED=800 \"ABB_PATH_ACC_LIM=PathAccLim TRUE, FALSE\" \"ABB_WORLD_ACC_LIM=WorldAccLim\\On:=2\"";
				WithTeachPendant(study, version, attributes, form =>
				{
					Assert.Equal(offered.OrderBy(x => x), AddPropertyMenu(form).MenuItems.Cast<MenuItem>().Select(m => m.Text).OrderBy(x => x));
					Assert.Equal(listed, Listed(form));

					// several locations: their properties are not listed
					ListBox locations = Find<ListBox>(form, "m_lbxLocations");
					locations.SetSelected(2, true);
					Assert.Empty(Listed(form));
				});
			}
		}
	}
}
