using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using Host;
using Tecnomatix.Engineering;
using TxEuGalleTor.Common;
using TxEuGalleTor.ControllerVersions;
using TxEuGalleTor.RobotSetup;
using TxEuOlpUtil;
using TxEuOlpUtil.Ui.Controls;
using Xunit;
using static TxEuGalleTor.Tests.CSetupForms;

namespace TxEuGalleTor.Tests
{
	/// <summary>
	/// The robot setup: its form, created through the concrete robot setup as the host's setup verb creates it,
	/// and its dialogs, driven as a user would while they are shown.
	/// </summary>
	public class SetupTests
	{
		private const string C_ROBOT = "robot R1 folder=R1 joints=6\nparam ABB_CONTROLLER_VERSION \"6.0 RW6\"\n";

		[Fact]
		public void TheSetupFormSetsTheControllerVersionAndLoadsMachineData()
		{
			using (CTestStudy study = new CTestStudy())
			{
				string moc = study.Write("mada/MOC.CFG", "MOC:CFG_1.0:6:0::\n");
				string sys = study.Write("mada/SYS.CFG", "SYS:CFG_1.0:6:0::\nSYS_MISC:\n      -Name \"PayloadsInWristCoords\" -Value 1\n");
				WithSetupForm(study, C_ROBOT, (setup, form) =>
				{
					Click(form, "m_btnControllerVersion");
					CUiGalleTorControllerVersionSelector versions = Application.OpenForms.OfType<CUiGalleTorControllerVersionSelector>().Single();
					versions.CbxControllerVersion.SelectedItem = "7.0 RW7";
					versions.BtnOk.PerformClick();
					Assert.Equal("7.0 RW7", setup.RobotSystem.Robot.GetParameter("ABB_CONTROLLER_VERSION"));

					CUiOlpUtilOpenFileDialog.UserChoice = dlg => dlg.Filter.StartsWith("MOC") ? moc : sys;
					WhileShown<CUiGalleTorLoadMachineData>(() => Click(form, "m_btnLoadMachineData"), dlg =>
					{
						Click(dlg, "m_btnMoc");
						Click(dlg, "m_btnSys");
						Click(dlg, "m_btnOk");
					});
					Assert.Equal(File.ReadAllText(moc), File.ReadAllText(Path.Combine(study.Folder, "R1", "MOC.CFG")));
					Assert.Equal(File.ReadAllText(sys), File.ReadAllText(Path.Combine(study.Folder, "R1", "SYS.CFG")));
					Assert.Equal(EnumOlpUtilBool.TRUE, setup.Robot.SimOptionPayloadInWristCoords);
				});
			}
		}

		[Fact]
		public void DeletingMachineDataRemovesMocCfgAndFromRobotWare604OnSysCfg()
		{
			using (CTestStudy study = new CTestStudy())
			{
				string sysFile = study.Write("R1/SYS.CFG", "SYS:CFG_1.0:6:0::\n");
				WithSetupForm(study, C_ROBOT, (setup, form) =>
				{
					Action delete = () => WhileShown<CUiGalleTorLoadMachineData>(() => Click(form, "m_btnLoadMachineData"), dlg =>
					{
						Click(dlg, "m_btnDeleteMachineData");
						dlg.Close();
					});
					// SYS.CFG alone: before RobotWare 6.04 it stays, from 6.04 on it goes
					delete();
					Assert.DoesNotContain("ABB_MACHINE_DATA_FILE_NOT_FOUND", CTestStudy.Keys(setup));
					Assert.True(File.Exists(sysFile));
					setup.Robot.ControllerVersion = EnumGalleTorControllerVersion.RW604;
					delete();
					Assert.False(File.Exists(sysFile));

					string mocFile = study.Write("R1/MOC.CFG", "MOC:CFG_1.0:6:0::\n");
					study.Write("R1/SYS.CFG", "SYS:CFG_1.0:6:0::\n");
					delete();
					Assert.False(File.Exists(mocFile));
					Assert.False(File.Exists(sysFile));
					Assert.True(setup.RobotSystem.Robot.RrsServicesProvider.IsRunning);
				});
			}
		}

		[Fact]
		public void ATemplateAddedAndSelectedInTheSetupIsTheOneTheNextDownloadUses()
		{
			using (CTestStudy study = new CTestStudy())
			{
				string template = study.Write("mine.tmod", "MODULE <FileName>\n! my template\n<MoveBlockBody>\nENDMODULE\n");
				string studyText = C_ROBOT + "program P1 robot=R1\noperation Op1 via program=P1\nlocation L1 via 1000 0 1000 0 180 0 motion=joint config=0,0,0,0\n";
				CApGalleTorRobotSetup robotSetup = null;
				CStudy s = WithSetupForm(study, studyText, (setup, form) =>
				{
					robotSetup = setup;
					CUiOlpUtilOpenFileDialog.UserChoice = dlg => template;
					Action<CUiOlpUtilProgramTemplatesEditor> edit = dlg => { dlg.AddTemplate(); dlg.Close(); };
					Action<CUiOlpUtilProgramTemplatesSelector> select = dlg => { dlg.TemplateCombos[0].SelectedItem = "mine.tmod"; dlg.Confirm(); };
					CUiOlpUtilProgramTemplatesEditor.DialogShown += edit;
					CUiOlpUtilProgramTemplatesSelector.DialogShown += select;
					try
					{
						Click(form, "m_btnProgramTemplatesEdition");
						Click(form, "m_btnProgramTemplateSelection");
					}
					finally
					{
						CUiOlpUtilProgramTemplatesEditor.DialogShown -= edit;
						CUiOlpUtilProgramTemplatesSelector.DialogShown -= select;
					}
					Assert.True(File.Exists(Path.Combine(study.Folder, "R1", "mine.tmod")));
				});
				// the study the setup verb writes back keeps the choice
				Assert.Contains("! my template", study.SaveAndDownload(s, robotSetup));
			}
		}

		/// <summary>A backup: its stamp, machine data, a system module with a tooldata and a program module.</summary>
		private static string WriteBackup(CTestStudy study)
		{
			string folder = Path.Combine(study.Folder, "backup");
			study.Write("backup/BACKINFO/backinfo.txt", ">> PRODUCTS_ID:\nRobotWare Version: 6.08.0134\n>> ROBOT_TYPE: IRB 6700-200/2.60 >>\n");
			study.Write("backup/SYSPAR/MOC.CFG", "MOC:CFG_1.0:6:0::\n");
			study.Write("backup/SYSPAR/SYS.CFG", "SYS:CFG_1.0:6:0::\n");
			study.Write("backup/RAPID/TASK1/SYSMOD/user.sys",
				"MODULE user(SYSMODULE)\n  PERS tooldata tBackup:=[TRUE,[[0,0,300],[1,0,0,0]],[12,[0,0,100],[1,0,0,0],0,0,0]];\nENDMODULE\n");
			study.Write("backup/RAPID/TASK1/PROGMOD/MainModule.mod", "MODULE MainModule\nENDMODULE\n");
			string zip = Path.Combine(study.Folder, "backup.zip");
			ZipFile.CreateFromDirectory(folder, zip);
			return zip;
		}

		[Fact]
		public void RobotBackupShowsItsStampAndCopiesTheFilesChosenInEachZone()
		{
			using (CTestStudy study = new CTestStudy())
			{
				string zip = WriteBackup(study);
				WithSetupForm(study, C_ROBOT, (setup, form) =>
				{
					Assert.Null(setup.Robot.GetToolDataByName("tBackup"));
					CUiOlpUtilOpenFileDialog.UserChoice = dlg => zip;
					WhileShown<CUiGalleTorLoadRobotBackup>(() => Click(form, "m_btnLoadRobotBackup"), dlg =>
					{
						Click(dlg, "m_btnRobotBackupFile");
						string stamp = dlg.Controls.Find("m_rtxRobotStamp", true).Single().Text;
						Assert.Contains("6.08.0134", stamp);
						Assert.Contains("IRB 6700-200/2.60", stamp);
						CtrlOlpUtilZipTreeViewer viewer = (CtrlOlpUtilZipTreeViewer)dlg.Controls.Find("m_ctrlZipTreeViewer", true).Single();
						TabControl zones = viewer.Controls.OfType<TabControl>().Single();
						string[][] zoneFiles = new string[3][];
						for (int zone = 0; zone < 3; zone++)
						{
							zones.SelectedIndex = zone;
							CheckAll(viewer.PathTreeView[zone].Nodes);
							zoneFiles[zone] = viewer.PathTreeView[zone].UserSelectedFiles.Cast<string>().Select(f => f.ToLowerInvariant()).ToArray();
						}
						Assert.Contains("syspar/moc.cfg", zoneFiles[0]);
						Assert.Contains("rapid/task1/sysmod/user.sys", zoneFiles[1]);
						Assert.Contains("rapid/task1/progmod/mainmodule.mod", zoneFiles[2]);
						Click(dlg, "m_btnOK");
					});
					string robotFolder = Path.Combine(study.Folder, "R1");
					Assert.True(File.Exists(Path.Combine(robotFolder, "MOC.CFG")));
					Assert.True(File.Exists(Path.Combine(robotFolder, "SystemFiles", "user.sys")));
					Assert.True(File.Exists(Path.Combine(robotFolder, "Modules", "MainModule.mod")));
					Assert.NotNull(setup.Robot.GetToolDataByName("tBackup"));
				});
			}
		}

		private static void CheckAll(TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				node.Checked = true;
				CheckAll(node.Nodes);
			}
		}

		[Fact]
		public void SystemFramesAreCreatedAtTheToolAndWobjDataAndMovedWhenTheDataChange()
		{
			using (CTestStudy study = new CTestStudy())
			{
				WithSetupForm(study, C_ROBOT
					+ "localdata \"PERS tooldata tGrip:=[FALSE,[[100,200,300],[1,0,0,0]],[5,[0,0,50],[1,0,0,0],0,0,0]];\"\n"
					+ "localdata \"PERS wobjdata wFix:=[FALSE,TRUE,\\\"\\\",[[1000,0,500],[1,0,0,0]],[[50,0,0],[1,0,0,0]]];\"\n", (setup, form) =>
				{
					Click(form, "m_btnCreateUpdateSystemFrames");
					Assert.Contains("FRAMES_UPDATED_SUCCESSFULLY", CTestStudy.Keys(setup));
					AssertFrameAt("tGrip", 100, 200, 300);
					AssertFrameAt("wFix", 1050, 0, 500);

					setup.Robot.AddLocalData(setup.Robot.CreateData("PERS tooldata tGrip:=[FALSE,[[400,0,0],[1,0,0,0]],[5,[0,0,50],[1,0,0,0],0,0,0]];", ""));
					Click(form, "m_btnCreateUpdateSystemFrames");
					AssertFrameAt("tGrip", 400, 0, 0);
				});
			}
		}

		private static void AssertFrameAt(string sName, double x, double y, double z)
		{
			TxFrame frame = TxApplication.ActiveDocument.Objects.OfType<TxFrame>().Last(f => f.Name == sName && f.IsValid());
			TxVector t = frame.AbsoluteLocation.Translation;
			Assert.Equal(new[] { x, y, z }, new[] { Math.Round(t.X, 3), Math.Round(t.Y, 3), Math.Round(t.Z, 3) });
		}

		[Fact]
		public void ImportedLocalDataAreAddedAndTheDuplicatesAndMalformedDeclarationsReported()
		{
			using (CTestStudy study = new CTestStudy())
			{
				string file = study.Write("extra.sys", "MODULE extra(SYSMODULE)\n"
					+ "  CONST speeddata vFast:=[1500,500,5000,1000];\n"
					+ "  CONST speeddata v200:=[300,500,5000,1000];\n"
					+ "  PERS tooldata tBroken:=[TRUE,[[0,0,300],[1,0,0]];\n"
					+ "ENDMODULE\n");
				WithSetupForm(study, C_ROBOT + "localdata \"CONST speeddata v200:=[200,500,5000,1000];\"\n", (setup, form) =>
				{
					CUiOlpUtilOpenFileDialog.UserChoice = dlg => file;
					Click(form, "m_btnImportAdditionalLocalData");
					Assert.NotNull(setup.Robot.GetSpeedDataByName("vFast"));
					Assert.Equal(200, setup.Robot.GetSpeedDataByName("v200").VTcp, 3);
					Assert.Contains("UP_INVALID_DATA_DEFINITION", CTestStudy.Keys(setup));
					CUiOlpUtilMessageViewer log = Application.OpenForms.OfType<CUiOlpUtilMessageViewer>().Single();
					Assert.Contains(log.MessagesList.Items.Cast<object>(), m => m.ToString().Contains("v200"));
					log.Close();
				});
			}
		}

		[Fact]
		public void SavedLocalDataDefinitionsLoadBackIntoTheRobot()
		{
			using (CTestStudy study = new CTestStudy())
			{
				string saved = Path.Combine(study.Folder, "local.sys");
				WithSetupForm(study, C_ROBOT + "localdata \"CONST speeddata v200:=[200,500,5000,1000];\"\n", (setup, form) =>
				{
					string definitions = setup.Robot.LocalDataDefinitions;
					CUiOlpUtilSaveFileDialog.UserChoice = dlg => saved;
					Click(form, "m_btnSaveLocalDataDefinitions");
					Assert.Equal(definitions, File.ReadAllText(saved));

					setup.Robot.RemoveLocalDataByName("v200");
					Assert.Null(setup.Robot.GetSpeedDataByName("v200"));
					CUiOlpUtilOpenFileDialog.UserChoice = dlg => saved;
					Click(form, "m_btnLoadLocalDataDefinitions");
					Assert.NotNull(setup.Robot.GetSpeedDataByName("v200"));
				});
			}
		}
	}
}
