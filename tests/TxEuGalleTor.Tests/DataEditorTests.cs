using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Host;
using Tecnomatix.Engineering;
using TxEuGalleTor.Common;
using TxEuGalleTor.Parts;
using TxEuGalleTor.RobotSetup;
using TxEuOlpUtil;
using Xunit;
using static TxEuGalleTor.Tests.CSetupForms;

namespace TxEuGalleTor.Tests
{
	/// <summary>
	/// The robot's data editors, opened from the data buttons of the setup form and driven as a user would;
	/// what they write is the robot's local data, which the download declares.
	/// </summary>
	public class DataEditorTests
	{
		private const string C_ROBOT = "robot R1 folder=R1 joints=6\nparam ABB_CONTROLLER_VERSION \"6.0 RW6\"\n";
		private const string C_SYSTEM_MODULE = "MODULE user(SYSMODULE)\n  CONST speeddata vMod:=[300,500,5000,1000];\nENDMODULE\n";
		private const string C_LOC = " 0 180 0 config=0,0,0,0 ";
		private const string C_V_WELD = "CONST speeddata vWeld:=[120.00,500.00,5000.00,1000.00];";

		/// <summary>Downloads program P1 of the study the setup wrote back; the lines of its module.</summary>
		private static string[] Download(CTestStudy study, CStudy s)
		{
			string output = Path.Combine(study.Folder, "out");
			Directory.CreateDirectory(output);
			return File.ReadAllLines(Program.CreateDownload(s, "P1", null).DownloadPrograms(output).Single());
		}

		[Fact]
		public void ASpeedDataMadeInItsEditorIsLocalDataTheDownloadDeclares()
		{
			using (CTestStudy study = new CTestStudy())
			{
				study.Write("R1/user.sys", C_SYSTEM_MODULE);
				CStudy s = WithSetupForm(study, C_ROBOT + "program P1 robot=R1\noperation Op1 via program=P1\n"
					+ "location L1 via 1000 0 1200" + C_LOC + "motion=joint S4_SPEED_NAME=vWeld RRS_ZONE_NAME=fine\n", (setup, form) =>
				{
					WhileShown<CUiGalleTorSpeedDataEditor>(() => Click(form, "m_btnSpeedData"), dlg =>
					{
						ComboBox speeds = Find<ComboBox>(dlg, "m_cbxSpeed");
						// a speed data of a module is shown, read-only
						Pick(speeds, "vMod (user)");
						Assert.Equal(300m, Find<NumericUpDown>(dlg, "m_numTcpSpeed").Value);
						Assert.False(Find<NumericUpDown>(dlg, "m_numTcpSpeed").Enabled);
						Assert.False(Find<Button>(dlg, "m_btnOk").Enabled);

						Pick(speeds, "Default value");
						speeds.Text = "vWeld";
						Find<NumericUpDown>(dlg, "m_numTcpSpeed").Value = 120;
						Click(dlg, "m_btnOk");
						dlg.Close();
					});
					Assert.Contains(C_V_WELD, setup.Robot.LocalDataDefinitions);
				});
				Assert.Contains(C_V_WELD, Download(study, s));
			}
		}

		[Fact]
		public void AToolDataTakesItsTcpFromTheFrameEditorAndItsLoadFromTheLoadFields()
		{
			using (CTestStudy study = new CTestStudy())
			{
				CStudy s = WithSetupForm(study, C_ROBOT + "program P1 robot=R1\noperation Op1 via program=P1\n"
					+ "location L1 via 1000 0 1200" + C_LOC + "motion=joint tool=tNew S4_SPEED_NAME=v100 RRS_ZONE_NAME=fine\n", (setup, form) =>
				{
					Click(form, "m_btnToolData");
					CUiGalleTorToolDataEditor dlg = Shown<CUiGalleTorToolDataEditor>();
					ComboBox tools = Find<ComboBox>(dlg, "m_cbxTool");
					Pick(tools, "Default value");
					tools.Text = "tNew";
					Assert.Equal("True", Find<ComboBox>(dlg, "m_cbxRobotHold").Text);
					// the TCP, placed with the frame editor's Edit dialog (the robot's tool frame is at the world's origin)
					Click(dlg, "m_btnEdit");
					CUiOlpUtilTxTransformationSelector edit = Shown<CUiOlpUtilTxTransformationSelector>();
					Find<NumericUpDown>(edit, "m_numX").Value = 10;
					Find<NumericUpDown>(edit, "m_numY").Value = 20;
					Find<NumericUpDown>(edit, "m_numZ").Value = 300;
					Click(edit, "m_btnOk");
					Assert.Equal(300, Find<Tecnomatix.Engineering.Ui.Tx3DVectorCtrl>(dlg, "m_ctrlCenter").Z, 3);
					Find<TextBox>(dlg, "m_txtMass").Text = "5";
					Find<TextBox>(dlg, "m_txtCogZ").Text = "50";
					Click(dlg, "m_btnOk");

					CApGalleTorToolData tool = setup.Robot.GetToolDataByName("tNew");
					Assert.True(tool.RobotHold);
					Assert.Equal(new[] { 10.0, 20.0, 300.0 }, new[] { tool.Tcp.Translation.X, tool.Tcp.Translation.Y, tool.Tcp.Translation.Z }.Select(v => Math.Round(v, 3)));
					Assert.Equal(5, tool.Load.Mass, 3);
					Assert.Equal(50, tool.Load.CenterOfGravity.Z, 3);
					Assert.Equal(EnumGalleTorDataDeclarationRange.PERS, tool.DeclRange);
					dlg.Close();
				});
				Assert.StartsWith("PERS tooldata tNew:=[True, [[10.00,20.00,300.00]", Assert.Single(Download(study, s), l => l.Contains("tooldata tNew")));
			}
		}

		[Fact]
		public void AWobjsObjectFrameStaysOnItsUserFrameWhenTheUserFrameMoves()
		{
			using (CTestStudy study = new CTestStudy())
			{
				// the user frame turned 90 degrees about z, the object frame 90 degrees about x on it
				WithSetupForm(study, C_ROBOT + "localdata \"PERS wobjdata wRot:=[FALSE,TRUE,\\\"\\\",[[1000,0,0],[0.707107,0,0,0.707107]],[[100,0,0],[0.707107,0.707107,0,0]]];\"\n", (setup, form) =>
				{
					Click(form, "m_btnWobjData");
					CUiGalleTorWobjDataEditor dlg = Shown<CUiGalleTorWobjDataEditor>();
					Pick(Find<ComboBox>(dlg, "m_cbxWobj"), "wRot");
					Click(Find<CCtrlGalleTorAbbFrameEditor>(dlg, "m_ctrlUserFrame"), "m_btnEdit");
					CUiOlpUtilTxTransformationSelector edit = Shown<CUiOlpUtilTxTransformationSelector>();
					Find<NumericUpDown>(edit, "m_numX").Value = 2000;
					Click(edit, "m_btnOk");
					Click(dlg, "m_btnOk");
					CApGalleTorWobjData wobj = setup.Robot.GetWobjDataByName("wRot");
					Assert.Equal(2000, wobj.UFrame.Translation.X, 3);
					Assert.Equal(new[] { 100.0, 0, 0 }, new[] { wobj.OFrame.Translation.X, wobj.OFrame.Translation.Y, wobj.OFrame.Translation.Z }.Select(v => Math.Round(v, 3)));
					dlg.Close();
				});
			}
		}

		/// <summary>
		/// In the editor the button opens, OK makes the local data sName and sOther, Delete removes sOther; a data of a
		/// module can't be deleted.
		/// </summary>
		private static void MakeAndDeleteData<T>(Form form, string sButton, string sCombo, string sName, string sOther, string sModuleData) where T : Form
		{
			WhileShown<T>(() => Click(form, sButton), dlg =>
			{
				ComboBox names = Find<ComboBox>(dlg, sCombo);
				foreach (string sNew in new[] { sName, sOther })
				{
					names.Text = sNew;
					Click(dlg, "m_btnOk");
				}
				Pick(names, sModuleData + " (user)");
				Assert.False(Find<Button>(dlg, "m_btnDelete").Enabled);
				Pick(names, sOther);
				Click(dlg, "m_btnDelete");
				Assert.Equal(new[] { "Default value", sName, sModuleData + " (user)" }, names.Items.Cast<object>().Select(i => i.ToString()));
				dlg.Close();
			});
		}

		[Fact]
		public void BeadAndTriggDataMadeInTheirEditorsAreLocalDataTheDownloadDeclares()
		{
			using (CTestStudy study = new CTestStudy())
			{
				study.Write("R1/user.sys", "MODULE user(SYSMODULE)\n  PERS beaddata bMod:=[\"Mod\",1,1,0,0,1,1];\n  VAR triggdata trMod;\nENDMODULE\n");
				CStudy s = WithSetupForm(study, C_ROBOT + "localdata \"CONST speeddata v100:=[100,500,5000,1000];\"\n"
					+ "program P1 robot=R1\noperation Op1 via program=P1\n"
					+ "location L1 via 1000 0 1200" + C_LOC + "motion=linear S4_SPEED_NAME=v100 RRS_ZONE_NAME=fine S4_BEAD=b1 S4_TRIGG=tr1\n", (setup, form) =>
				{
					MakeAndDeleteData<CUiGalleTorBeadDataEditor>(form, "m_btnBeadData", "m_cbxBead", "b1", "bOther", "bMod");
					MakeAndDeleteData<CUiGalleTorTriggDataEditor>(form, "m_btnTriggData", "m_cbxTrigg", "tr1", "trOther", "trMod");
				});
				string[] lines = Download(study, s);
				Assert.Contains(lines, l => l.StartsWith("PERS beaddata b1:=", StringComparison.Ordinal));
				Assert.Contains("VAR triggdata tr1;", lines);
				Assert.DoesNotContain(lines, l => l.Contains("bOther") || l.Contains("trOther") || l.Contains("bMod") || l.Contains("trMod"));
			}
		}

		/// <summary>Makes a data of a custom (or arc) type in the custom data editor the button opens.</summary>
		private static void MakeCustomData(Form form, string sButton, string sName, params string[] paramsAndValues)
		{
			WhileShown<CUiGalleTorCustomDataEditor>(() => Click(form, sButton), dlg =>
			{
				Find<ComboBox>(dlg, "m_cbxName").Text = sName;
				CCtrlGalleTorCustomDataParametersEditor parameters = Find<CCtrlGalleTorCustomDataParametersEditor>(dlg, "m_ctrlCustomDataParametersEditor");
				for (int i = 0; i < paramsAndValues.Length; i += 2) SetParameter(parameters, paramsAndValues[i], paramsAndValues[i + 1]);
				Click(dlg, "m_btnApply");
				dlg.Close();
			});
		}

		[Fact]
		public void ArcDataAreMadeInTheCustomDataEditorAsTheSelectedArcDataStructureDefinesThem()
		{
			using (CTestStudy study = new CTestStudy())
			{
				string seam = "location {0} seam {1} 0 800" + C_LOC + "motion=linear tool=tArc process=ArcWeld S4_SPEED_NAME=v100 RRS_ZONE_NAME=fine"
					+ " S4_SEAM_NAME=seam1 S4_WELD_NAME=weld1 S4_WEAVE_NAME=weave1\n";
				CStudy s = WithSetupForm(study, C_ROBOT + "localdata \"PERS tooldata tArc:=[TRUE,[[0,0,400],[1,0,0,0]],[3,[0,0,100],[1,0,0,0],0,0,0]];\"\n"
					+ "program P1 robot=R1\noperation Cont1 continuous program=P1\noperation Seam1 seam parent=Cont1\n"
					+ string.Format(seam, "S1", 1000) + string.Format(seam, "S2", 1200), (setup, form) =>
				{
					// the arc data can't be edited before a structure is selected
					Click(form, "m_btnSeamData");
					Assert.Empty(Application.OpenForms.OfType<CUiGalleTorCustomDataEditor>());
					WhileShown<CUiGalleTorArcDataStructureSelector>(() => Click(form, "m_btnArcDataStructure"), dlg =>
					{
						dlg.CbxArcDataStructure.SelectedItem = "Standard";
						dlg.BtnOk.PerformClick();
					});
					Assert.Equal("Standard", setup.Robot.SelectedArcDataStructure);

					MakeCustomData(form, "m_btnSeamData", "seam1", "purge_time", "0.5", "postflow_time", "1.5");
					MakeCustomData(form, "m_btnWeldData", "weld1", "WeldSpeed", "12", "voltage", "28");
					MakeCustomData(form, "m_btnWeaveData", "weave1", "weave_shape", "2", "weave_width", "4");
					Assert.Equal(0.5, setup.Robot.GetSeamDataByName("seam1").GetDoubleParam(0), 3);
					Assert.Equal(12, setup.Robot.GetWeldDataByName("weld1").GetDoubleParam(0), 3);
					Assert.Equal("2", setup.Robot.GetWeaveDataByName("weave1").GetParam(0));
				});
				string[] lines = Download(study, s);
				Assert.Contains("PERS seamdata seam1:=[0.5,0,1.5];", lines);
				Assert.Contains("PERS welddata weld1:=[12,28,10];", lines);
				Assert.Contains("PERS weavedata weave1:=[2,0,0,4,0];", lines);
				Assert.Contains("   ArcLStart S1,v100,seam1,weld1\\Weave:=weave1,fine,tArc;", lines);
			}
		}
	
		[Fact]
		public void ANewDataNameMustBeARapidName()
		{
			using (CTestStudy study = new CTestStudy())
			{
				WithSetupForm(study, C_ROBOT + "localdata \"CONST speeddata v1:=[10,500,5000,1000];\"\n", (setup, form) =>
				{
					WhileShown<CUiGalleTorSpeedDataEditor>(() => Click(form, "m_btnSpeedData"), dlg =>
					{
						ComboBox speeds = Find<ComboBox>(dlg, "m_cbxSpeed");
						Pick(speeds, "Default value");
						foreach (string sName in new[] { "1fast", "v fast", "v-fast", "" })
						{
							speeds.Text = sName;
							Assert.False(Find<Button>(dlg, "m_btnOk").Enabled, sName);
						}
						speeds.Text = "v_fast1";
						Assert.True(Find<Button>(dlg, "m_btnOk").Enabled);
						dlg.Close();
					});
					WhileShown<CUiGalleTorRenameDataName>(() => Click(form, "m_btnRename"), dlg =>
					{
						Find<ComboBox>(dlg, "m_cbxDataType").SelectedItem = "Speed Data";
						// a new name typed before the data is picked
						TextBox newName = Find<TextBox>(dlg, "m_tbxNewName");
						newName.Text = "vNew";
						Assert.False(Find<Button>(dlg, "m_btnOk").Enabled);
						Find<ComboBox>(dlg, "m_cbxDataName").SelectedItem = "v1";
						Assert.True(Find<Button>(dlg, "m_btnOk").Enabled);
						newName.Text = "9v";
						Assert.False(Find<Button>(dlg, "m_btnOk").Enabled);
						newName.Text = "v1";
						Assert.False(Find<Button>(dlg, "m_btnOk").Enabled);
						dlg.Close();
					});
					Assert.Null(setup.Robot.GetSpeedDataByName("v_fast1"));
					Assert.NotNull(setup.Robot.GetSpeedDataByName("v1"));
				});
			}
		}

		[Fact]
		public void DeleteAndDeleteAllRemoveOnlyLocalDataAndATooldataItsFrame()
		{
			using (CTestStudy study = new CTestStudy())
			{
				study.Write("R1/user.sys", "MODULE user(SYSMODULE)\n  CONST zonedata zMod:=[FALSE,5,8,8,0.8,8,0.8];\nENDMODULE\n");
				WithSetupForm(study, C_ROBOT + "localdata \"CONST zonedata z1:=[FALSE,10,15,15,1.5,15,1.5];\"\n"
					+ "localdata \"CONST zonedata z2:=[FALSE,20,30,30,3,30,3];\"\n"
					+ "localdata \"PERS tooldata tDel:=[TRUE,[[0,0,150],[1,0,0,0]],[2,[0,0,50],[1,0,0,0],0,0,0]];\"\n", (setup, form) =>
				{
					WhileShown<CUiGalleTorZoneDataEditor>(() => Click(form, "m_btnZoneData"), dlg =>
					{
						ComboBox zones = Find<ComboBox>(dlg, "m_cbxZone");
						Pick(zones, "zMod (user)");
						Assert.False(Find<Button>(dlg, "m_btnDelete").Enabled);
						Pick(zones, "z1");
						Click(dlg, "m_btnDelete");
						Assert.Null(setup.Robot.GetZoneDataByName("z1"));
						Assert.NotNull(setup.Robot.GetZoneDataByName("z2"));
						Click(dlg, "m_btnDeleteAll");
						dlg.Close();
					});
					Assert.Null(setup.Robot.GetZoneDataByName("z2"));
					Assert.NotNull(setup.Robot.GetZoneDataByName("zMod"));

					Click(form, "m_btnToolData");
					CUiGalleTorToolDataEditor tools = Shown<CUiGalleTorToolDataEditor>();
					Pick(Find<ComboBox>(tools, "m_cbxTool"), "tDel");
					Assert.True(ToolFrame("tDel").IsValid());
					Click(tools, "m_btnDelete");
					Assert.Null(setup.Robot.GetToolDataByName("tDel"));
					Assert.False(ToolFrame("tDel").IsValid());
					Assert.DoesNotContain("tDel", setup.Robot.LocalDataDefinitions);
					tools.Close();
				});
			}
		}

		private static TxFrame ToolFrame(string sName)
		{
			return TxApplication.ActiveDocument.Objects.OfType<TxFrame>().Last(f => f.Name == sName);
		}

		[Fact]
		public void RenamingAToolDataRepointsTheLocationsThatUsedIt()
		{
			using (CTestStudy study = new CTestStudy())
			{
				string loc = "location {0} via {1} 0 1200" + C_LOC + "motion=joint tool={2} S4_SPEED_NAME=v100 RRS_ZONE_NAME=fine\n";
				WithSetupForm(study, C_ROBOT + "localdata \"PERS tooldata tOld:=[TRUE,[[0,0,200],[1,0,0,0]],[5,[0,0,80],[1,0,0,0],0,0,0]];\"\n"
					+ "localdata \"PERS tooldata tOther:=[TRUE,[[0,0,100],[1,0,0,0]],[5,[0,0,80],[1,0,0,0],0,0,0]];\"\n"
					// the frame of tOld in a study saved earlier
					+ "frame tOld 0 0 200 0 0 0\n"
					+ "program P1 robot=R1\noperation Op1 via program=P1\n"
					+ string.Format(loc, "L1", 1000, "tOld") + string.Format(loc, "L2", 1100, "tOld") + string.Format(loc, "L3", 1200, "tOther"), (setup, form) =>
				{
					Click(form, "m_btnCreateUpdateSystemFrames");
					Assert.True(ToolFrame("tOld").IsValid());
					WhileShown<CUiGalleTorRenameDataName>(() => Click(form, "m_btnRename"), dlg =>
					{
						Find<ComboBox>(dlg, "m_cbxDataType").SelectedItem = "Tool Data";
						Find<ComboBox>(dlg, "m_cbxDataName").SelectedItem = "tOld";
						Find<TextBox>(dlg, "m_tbxNewName").Text = "tGrip";
						Click(dlg, "m_btnOk");
					});
					Assert.Equal(new[] { "tGrip", "tGrip", "tOther" }, setup.Robot.GetAllLocations().Cast<CApGalleTorLocation>().Select(l => l.ToolDataName));
					Assert.Null(setup.Robot.GetToolDataByName("tOld"));
					Assert.Equal(200, setup.Robot.GetToolDataByName("tGrip").Tcp.Translation.Z, 3);
					Assert.DoesNotContain(TxApplication.ActiveDocument.Objects.OfType<TxFrame>(), f => f.IsValid() && f.Name == "tOld");
				});
			}
		}

		[Fact]
		public void TheRobotReadsTheDataTypesFileOfItsFolderBeforeThePackages()
		{
			using (CTestStudy study = new CTestStudy())
			{
				study.Write("R1/GalleTorDataTypes.xml", "<GalleTorDataTypes>\n"
					+ "  <ArcData Name=\"Mine\">\n"
					+ "    <SeamDataStructure><Param Name=\"purge_time\" ValueType=\"double\" MinVal=\"0\" MaxVal=\"10\" Default=\"0.5\" Unit=\"s\" />"
					+ "<Param Name=\"note\" ValueType=\"string\" /></SeamDataStructure>\n"
					+ "    <WeldDataStructure><Param Name=\"sched\" ValueType=\"int\" MinVal=\"1\" MaxVal=\"99\" Default=\"1\" /></WeldDataStructure>\n"
					+ "  </ArcData>\n"
					+ "  <DataTypes>\n"
					+ "    <DataType Name=\"grp_pos\" UseBrackets=\"false\">\n"
					+ "      <Param Name=\"side\" ValueType=\"string\" ComboDef=\"ignored\"><ComboDef>LEFT</ComboDef><ComboDef>RIGHT</ComboDef></Param>\n"
					+ "      <Param Name=\"label\" ValueType=\"string\" Default=\"none\" />\n"
					+ "      <Param Name=\"flag\" ValueType=\"bool\" />\n"
					+ "      <Param Name=\"count\" ValueType=\"int64\" MaxVal=\"1000\" />\n"
					+ "    </DataType>\n"
					+ "  </DataTypes>\n"
					+ "</GalleTorDataTypes>\n");
				WithSetupForm(study, C_ROBOT + "param ABB_SELECTED_ARC_DATA_STRUCTURE Mine\n"
					+ "localdata \"PERS grp_pos g1:=[LEFT,\\\"top\\\",3];\"\n", (setup, form) =>
				{
					CApGalleTorRobot robot = setup.Robot;
					Assert.Equal(new[] { "Mine" }, robot.AvailableArcDataStructures.Cast<string>());
					Assert.Equal(new[] { "grp_pos" }, robot.GetSupportedCustomDataTypes(EnumGalleTorCustomDataType.CUSTOM).Cast<string>());
					Assert.Equal(new[] { "seamdata", "welddata", "weavedata", "grp_pos" }, robot.GetSupportedCustomDataTypes(EnumGalleTorCustomDataType.ALL).Cast<string>());
					Assert.True(Find<Button>(form, "m_btnCustomDataDefinition").Enabled);

					CApGalleTorCustomDataType.CGalleTorCustomDataParamDouble purge = (CApGalleTorCustomDataType.CGalleTorCustomDataParamDouble)robot.GetCustomDataTypeByName("seamdata").GetCustomDataParam("purge_time");
					Assert.Equal(new[] { 0, 10, 0.5 }, new[] { purge.MinVal, purge.MaxVal, purge.Default });
					Assert.Equal("s", purge.Unit);
					Assert.Equal(1, ((CApGalleTorCustomDataType.CGalleTorCustomDataParamInt)robot.GetCustomDataTypeByName("welddata").GetCustomDataParam("sched")).MinVal);
					Assert.Null(robot.GetCustomDataTypeByName("weavedata"));

					CApGalleTorCustomDataType group = robot.GetCustomDataTypeByName("grp_pos");
					// flag, of a value type the package doesn't read, is left out
					Assert.Equal(new[] { "side", "label", "count" }, group.AllParamNames);
					Assert.False(group.UseBrackets);
					Assert.Equal(new[] { "LEFT", "RIGHT" }, ((CApGalleTorCustomDataType.CGalleTorCustomDataParamCombo)group.GetCustomDataParam("side")).Values.Cast<string>());
					Assert.Equal("none", ((CApGalleTorCustomDataType.CGalleTorCustomDataParamString)group.GetCustomDataParam("label")).Default);
					Assert.Equal(1000L, ((CApGalleTorCustomDataType.CGalleTorCustomDataParamInt64)group.GetCustomDataParam("count")).MaxVal);

					CApGalleTorCustomData g1 = (CApGalleTorCustomData)robot.GetDataByName("g1");
					Assert.Equal("3", g1.GetParamValueAsString("count"));
					Assert.Equal("PERS grp_pos g1:=LEFT,\"top\",3;", g1.ToString());

					// a string parameter keeps one pair of quotes however often its datum is applied
					MakeCustomData(form, "m_btnSeamData", "sm1", "note", "seal");
					MakeCustomData(form, "m_btnSeamData", "sm1");
					Assert.Equal("PERS seamdata sm1:=[0.5,\"seal\"];", robot.GetDataByName("sm1").ToString());
				});
			}
		}
}
}
