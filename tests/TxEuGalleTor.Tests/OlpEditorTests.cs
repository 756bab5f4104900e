using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Host;
using Tecnomatix.Engineering;
using TxEuGalleTor.OlpEditor;
using TxEuGalleTor.TeachPendant;
using TxEuOlpUtil;
using Xunit;
using static TxEuGalleTor.Tests.CSetupForms;

namespace TxEuGalleTor.Tests
{
	/// <summary>
	/// The OLP editor: the Path Editor's grid of a program, its parameter cells filled by the package's OLP
	/// editor as the host's olpedit verb creates it, edited through the grid's cells as a user would.
	/// </summary>
	public class OlpEditorTests
	{
		private const string C_SYSTEM_MODULE = "MODULE user(SYSMODULE)\n"
			+ "  PERS tooldata gun1:=[TRUE,[[0,0,350],[1,0,0,0]],[25,[0,0,150],[1,0,0,0],0,0,0]];\n"
			+ "  PERS tooldata tStand:=[FALSE,[[800,0,900],[1,0,0,0]],[1,[0,0,1],[1,0,0,0],0,0,0]];\n"
			+ "  PERS wobjdata table:=[FALSE,TRUE,\"\",[[1200,0,600],[1,0,0,0]],[[0,0,0],[1,0,0,0]]];\n"
			+ "  PERS wobjdata wPart:=[TRUE,TRUE,\"\",[[0,0,0],[1,0,0,0]],[[0,0,100],[1,0,0,0]]];\n"
			+ "  PERS loaddata part1:=[5,[0,0,50],[1,0,0,0],0,0,0];\n"
			+ "  CONST speeddata vFast:=[1000,500,5000,1000];\n"
			+ "  PERS spotdata spot1:=[1,2,3,4];\n"
			+ "  PERS spotdata spot2:=[2,2,3,4];\n"
			+ "  PERS gundata gunA:=[1,1,TRUE,FALSE,18,0,20000,20000,0.05,0.05,0.05,0.05,0.1,0.1,0.1,0.1,1];\n"
			+ "  PERS seamdata seam1:=[1,2,[3,4],5];\n"
			+ "  PERS welddata weld1:=[10,0,[0,0,10,0,0,0,0,0,0],[0,0,0,0,0,0,0,0,0]];\n"
			+ "ENDMODULE\n";

		/// <summary>The robot R1 (its controller version given by each test) with its local data and a pose.</summary>
		private const string C_ROBOT = "robot R1 folder=R1 joints=6\nparam ABB_CONTROLLER_VERSION \"{0}\"\n"
			+ "localdata \"CONST speeddata v200:=[200,500,5000,1000];\"\n"
			+ "localdata \"CONST zonedata z10:=[FALSE,10,15,15,1.5,15,1.5];\"\n"
			+ "pose Home 0 0 0 0 90 0\n"
			+ "program P1 robot=R1\n";

		private const string C_LOC = " 0 180 0 config=0,-1,0,0 tool=gun1 wobj=table S4_SPEED_NAME=v200 ";

		/// <summary>A via, a spot weld and an arc seam operation.</summary>
		private const string C_PROGRAM = "operation Op1 via program=P1\n"
			+ "location A via 1000 0 1200" + C_LOC + "motion=joint RRS_ZONE_NAME=z10\n"
			+ "location B via 1200 100 800" + C_LOC + "motion=joint RRS_ZONE_NAME=z10 OLP_SW_GUN_STATE=1\n"
			+ "operation Spots weld program=P1\n"
			+ "location W1 weld 1250 100 700" + C_LOC + "motion=linear process=SpotWeld\n"
			+ "operation Seams continuous program=P1\n"
			+ "operation Seam1 seam parent=Seams\n"
			+ "location S1 seam 1300 0 700" + C_LOC + "motion=linear process=ArcWeld RRS_ZONE_NAME=z10\n"
			+ "location S2 seam 1400 0 700" + C_LOC + "motion=linear process=ArcWeld RRS_ZONE_NAME=z10\n";

		/// <summary>
		/// Opens the Path Editor of P1 with the package's OLP editor, behind the refused licence check, as the olpedit verb
		/// does; the test's user works on the grid, then the form is closed.
		/// </summary>
		private static CStudy WithPathEditor(CTestStudy study, string version, string program, Action<CApGalleTorOlpEditor, CUiOlpUtilPathEditor> user)
		{
			study.Write("R1/user.sys", C_SYSTEM_MODULE);
			CStudy s = study.Load(string.Format(C_ROBOT, version) + program);
			CApGalleTorOlpEditor editor = Program.CreateOlpEditor(s, "P1");
			Assert.False(editor.CheckLicense());
			CUiOlpUtilPathEditor form = Program.CreatePathEditor(s, "P1", editor);
			form.Show();
			try
			{
				user(editor, form);
			}
			finally
			{
				form.Close();
			}
			return s;
		}

		private static DataGridViewCell Cell(CUiOlpUtilPathEditor form, string sRow, string sColumn)
		{
			DataGridViewRow row = form.FindRow(sRow);
			Assert.True(row != null, "no row " + sRow);
			return row.Cells[sColumn];
		}

		private static string Text(CUiOlpUtilPathEditor form, string sRow, string sColumn)
		{
			return (Cell(form, sRow, sColumn).Value as string ?? "").Trim();
		}

		/// <summary>The choices of a cell (none: not a combo).</summary>
		private static string[] Items(CUiOlpUtilPathEditor form, string sRow, string sColumn)
		{
			DataGridViewComboBoxCell combo = Cell(form, sRow, sColumn) as DataGridViewComboBoxCell;
			return combo == null ? new string[0] : combo.Items.Cast<string>().ToArray();
		}

		/// <summary>The user sets a cell; a combo's value must be one of its choices.</summary>
		private static void Edit(CUiOlpUtilPathEditor form, string sRow, string sColumn, string value)
		{
			DataGridViewCell cell = Cell(form, sRow, sColumn);
			Assert.False(cell.ReadOnly, sRow + "/" + sColumn + " is read-only");
			if (cell is DataGridViewComboBoxCell) Assert.Contains(value, Items(form, sRow, sColumn));
			cell.Value = value;
		}

		[Fact]
		public void MotionAndProcessEditsReachTheSavedStudyAndTheDownload()
		{
			using (CTestStudy study = new CTestStudy())
			{
				CApGalleTorOlpEditor olpEditor = null;
				CStudy s = WithPathEditor(study, "6.0 RW6", C_PROGRAM, (editor, form) =>
				{
					olpEditor = editor;
					// motion: B from MoveJ to MoveL, another speed, a zone with its TCP zone set in the zone dialog
					Assert.Equal("MoveJ", Text(form, "B", "Motion Type"));
					Edit(form, "B", "Motion Type", "MoveL");
					Edit(form, "B", "Speed Data", "vFast");
					WhileShown<CUiGalleTorZoneEditor>(() => Edit(form, "B", "Zone Data", "More..."), dlg =>
					{
						Assert.Equal("z10", Find<ComboBox>(dlg, "m_cbxZoneData").SelectedItem);
						Find<CheckBox>(dlg, "m_chbTcpZone").Checked = true;
						Find<NumericUpDown>(dlg, "m_numTcpZone").Value = 5;
						Find<Button>(dlg, "m_btnOk").PerformClick();
					});
					Assert.Equal(new[] { "MoveL", "vFast", @"z10\Z:=5" }, new[] { "Motion Type", "Speed Data", "Zone Data" }.Select(c => Text(form, "B", c)));

					// process: spot and gun data of the weld, seam and weld data of the seam, the gun number of the via
					Edit(form, "W1", "Spot Data", "spot2");
					Edit(form, "W1", "Gun Data", "gunA");
					Edit(form, "S1", "Seam Data", "seam1");
					Edit(form, "S1", "Weld Data", "weld1");
					Assert.Equal(new[] { "1", "2" }, Items(form, "B", "Gun Number"));
					Edit(form, "B", "Gun Number", "2");

					// read-only cells: the gun compensation of the weld; cells that don't apply are blank
					Assert.Equal("0", Text(form, "W1", "Gun Compensation Offset Z"));
					Assert.True(Cell(form, "W1", "Zone Data").ReadOnly && Text(form, "W1", "Zone Data") == "");
					Assert.True(Cell(form, "B", "Spot Data").ReadOnly);
				});

				string[] lines = study.SaveAndDownload(s, olpEditor);
				Assert.Contains(@"   MoveL B,vFast,z10\Z:=5,gun1\Wobj:=table;", lines);
				Assert.Contains("   ! GunBackup Open,No Wait,2;", lines);
				Assert.Contains(@"   SpotL W1,v200,gunA,spot2,gun1\Wobj:=table;", lines);
				Assert.Contains(@"   ArcLStart S1,v200,seam1,weld1,z10,gun1\Wobj:=table;", lines);
			}
		}

		[Fact]
		public void TheMotionTypesOfferedFollowTheKindOfLocationAndTheControllerVersion()
		{
			using (CTestStudy study = new CTestStudy())
			{
				WithPathEditor(study, "6.0 RW6", C_PROGRAM, (editor, form) =>
				{
					Assert.Equal(new[] { "MoveJ", "MoveL", "MoveC", "MoveAbsJ : Home" }, Items(form, "A", "Motion Type"));
					Assert.Equal(new[] { "SpotJ", "SpotL" }, Items(form, "W1", "Motion Type"));
					Assert.Equal(new[] { "MoveL", "MoveC", "ArcL", "ArcLStart", "ArcLEnd", "ArcC", "ArcCStart", "ArcCEnd" }, Items(form, "S1", "Motion Type"));
					Assert.Empty(Items(form, "Op1", "Motion Type"));
					// what the editor writes the location reads back: the seam's part and the motion type
					Edit(form, "S2", "Motion Type", "ArcL");
					Assert.Equal("ArcL", Text(form, "S2", "Motion Type"));
					Edit(form, "S1", "Motion Type", "MoveL");
					Assert.Equal("MoveL", Text(form, "S1", "Motion Type"));
					// load data from RobotWare 5.15
					Assert.Equal(new[] { "", "part1" }, Items(form, "A", "Load Data"));
				});
				WithPathEditor(study, "4.0 S4C+", C_PROGRAM, (editor, form) =>
				{
					Assert.Equal(new[] { "MoveL", "MoveC", "ArcL", "ArcL\\On", "ArcL\\Off", "ArcC", "ArcC\\On", "ArcC\\Off" }, Items(form, "S1", "Motion Type"));
					Assert.True(Cell(form, "A", "Load Data").ReadOnly);
				});
			}
		}

		[Fact]
		public void ToolAndWobjChoicesAreThoseOfTheOtherRobotHold()
		{
			using (CTestStudy study = new CTestStudy())
			{
				WithPathEditor(study, "6.0 RW6", C_PROGRAM, (editor, form) =>
				{
					// the robot holds gun1 and the table stands in the cell: only robot-held tools, only cell wobjs
					Assert.Equal(new[] { "", "gun1" }, Items(form, "A", "Tool Data"));
					Assert.Equal(new[] { "", "table" }, Items(form, "A", "Wobj Data"));
					Edit(form, "A", "Wobj Data", "");
					Assert.Equal(new[] { "", "gun1", "tStand" }, Items(form, "A", "Tool Data"));
					// a stationary tool: the robot holds the part
					Edit(form, "A", "Tool Data", "tStand");
					Assert.Equal(new[] { "", "wPart" }, Items(form, "A", "Wobj Data"));
				});
			}
		}

		[Fact]
		public void MoveAbsJSetsThePoseTargetAndJumpsTheRobotThere()
		{
			using (CTestStudy study = new CTestStudy())
			{
				CApGalleTorOlpEditor olpEditor = null;
				CStudy s = WithPathEditor(study, "6.0 RW6", C_PROGRAM, (editor, form) =>
				{
					olpEditor = editor;
					Find<CheckBox>(form, "m_chbJumpToLoc").Checked = true;
					Edit(form, "B", "Motion Type", "MoveAbsJ : Home");
					Assert.Equal(new[] { "MoveAbsJ : Home", "Home" }, new[] { Text(form, "B", "Motion Type"), Text(form, "B", "Pose Target") });
					Assert.Equal(Math.PI / 2, Convert.ToDouble(editor.Robot.Robot.CurrentPose.JointValues[4]), 6);
					Edit(form, "A", "Motion Type", "MoveAbsJ : Home");
					Edit(form, "A", "Motion Type", "MoveL");
					Assert.Equal(new[] { "MoveL", "" }, new[] { Text(form, "A", "Motion Type"), Text(form, "A", "Pose Target") });
				});
				string[] lines = study.SaveAndDownload(s, olpEditor);
				Assert.Contains(@"   MoveAbsJ Home,v200,z10,gun1\Wobj:=table;", lines);
				Assert.Contains(@"   MoveL A,v200,z10,gun1\Wobj:=table;", lines);
			}
		}

		[Fact]
		public void AnUnknownSpeedShowsAStarAndTheSpeedDialogSetsATcpSpeed()
		{
			using (CTestStudy study = new CTestStudy())
			{
				string program = "operation Op1 via program=P1\n"
					+ "location \"2nd pt\" via 1000 0 1200 0 180 0 config=0,0,0,0 tool=gun1 S4_SPEED_NAME=vNone RRS_ZONE_NAME=z10\n";
				WithPathEditor(study, "6.0 RW6", program, (editor, form) =>
				{
					// a location name RAPID refuses is shown as the download names it
					DataGridViewRow row = form.Grid.Rows[1];
					Assert.Equal("p2nd_pt", row.Cells["Location"].Value);
					Assert.Contains("ABB_LOCATION_NAME_MODIFIED", CTestStudy.Keys(editor));
					Assert.Equal("vNone*", row.Cells["Speed Data"].Value);
					WhileShown<CUiGalleTorSpeedEditor>(() => row.Cells["Speed Data"].Value = "More...", dlg =>
					{
						Find<ComboBox>(dlg, "m_cbxSpeedData").SelectedItem = "vFast";
						Find<RadioButton>(dlg, "m_rbnTcpSpeed").Checked = true;
						Find<NumericUpDown>(dlg, "m_numValue").Value = 300;
						Find<Button>(dlg, "m_btnOk").PerformClick();
					});
					Assert.Equal(@"vFast\V:=300", row.Cells["Speed Data"].Value);
				});
			}
		}

		[Fact]
		public void StorageTypesAreOfferedForLocationsAndOperations()
		{
			using (CTestStudy study = new CTestStudy())
			{
				CApGalleTorOlpEditor olpEditor = null;
				CStudy s = WithPathEditor(study, "6.0 RW6", C_PROGRAM, (editor, form) =>
				{
					olpEditor = editor;
					Assert.Equal(new[] { "", "LOCAL PROC", "PROC" }, Items(form, "Op1", "Storage Type"));
					Assert.Equal(new[] { "", "INLINE", "CONST", "LOCAL CONST" }, Items(form, "A", "Storage Type").Take(4));
					Edit(form, "Op1", "Storage Type", "LOCAL PROC");
					Edit(form, "A", "Storage Type", "INLINE");
					Assert.StartsWith("[[-200.00,0.00,600.00],", (string)form.Grid.Rows[1].Cells["Location"].Value); // in the table's frame
				});
				string[] lines = study.SaveAndDownload(s, olpEditor);
				Assert.Contains("LOCAL PROC Op1()", lines);
				Assert.Contains(lines, l => l.StartsWith("   MoveJ [[-200.00,0.00,600.00],"));
				Assert.DoesNotContain(lines, l => l.Contains("robtarget A:="));
			}
		}
	}
}
