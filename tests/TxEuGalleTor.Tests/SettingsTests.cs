using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Host;
using Tecnomatix.Engineering;
using TxEuGalleTor.Common;
using TxEuGalleTor.RobotSetup;
using TxEuOlpUtil;
using Xunit;
using static TxEuGalleTor.Tests.CSetupForms;

namespace TxEuGalleTor.Tests
{
	/// <summary>
	/// The setup's settings dialogs, opened from the setup form and driven as a user would: each writes its
	/// robot settings, and the job that reads them (download, simulation) behaves accordingly.
	/// </summary>
	public class SettingsTests
	{
		private const string C_STUDY = "robot R1 folder=R1 rcs=R1/abb.irc5 joints=6\n"
			+ "param ABB_CONTROLLER_VERSION \"6.04 RW6\"\n"
			+ "localdata \"PERS gundata gunA:=[1,1,TRUE,TRUE,0,0,0,0,0.1,0.1,0.1,0.1,0,0,0,0,0.2];\"\n"
			+ "localdata \"PERS tooldata tGun:=[TRUE,[[0,0,350],[1,0,0,0]],[25,[0,0,150],[1,0,0,0],0,0,0]];\"\n"
			+ "localdata \"CONST speeddata v200:=[200,500,5000,1000];\"\n"
			+ "conveyor CNV1 joints=1 prismatic\n"
			+ "mechunit TRACK 7\nmechunit STN1 8 9\n"
			+ "device Track joints=1 prismatic\ndevice Positioner joints=2\ngun G1 joints=1\ngripper Gr1 joints=1\n"
			+ "program P1 robot=R1\noperation Op1 via program=P1\n"
			+ "location L1 via 1000 0 1200 0 180 0 motion=joint config=0,0,0,0 tool=tGun S4_SPEED_NAME=v200 RRS_ZONE_NAME=fine\n"
			+ "command \"#nCount := 1\"\n"
			+ "operation W1 weld program=P1\n"
			+ "location S1 weld 1000 100 1200 0 180 0 motion=linear config=0,0,0,0 tool=tGun S4_SPEED_NAME=v200 RRS_ZONE_NAME=fine\n";


		/// <summary>Picks the item of a combo shown with the given name.</summary>
		private static void Pick(Control parent, string sCombo, string sItem)
		{
			CSetupForms.Pick(Find<ComboBox>(parent, sCombo), sItem);
		}

		private static List<string> SimulateP1(CStudy s)
		{
			List<string> trace = new List<string>();
			Program.Simulate(s, "P1", "rrs", 60, trace.Add);
			return trace;
		}

		[Fact]
		public void SimulationSettingsAreWrittenToTheRobotAndReadByTheSimulation()
		{
			using (CTestStudy study = new CTestStudy())
			{
				study.Write("R1/abb.irc5/RcsVersion.rcs", "6.04");
				study.Write("R1/SYS.CFG", "SYS:CFG_1.0:6:0::\nSYS_MISC:\n      -Name \"PayloadsInWristCoords\" -Value 0\n");
				CStudy s = WithSetupForm(study, C_STUDY, (setup, form) =>
				{
					Click(form, "m_btnSimulationSettings");
					CUiGalleTorSimulationSettings dlg = Application.OpenForms.OfType<CUiGalleTorSimulationSettings>().Single();
					Find<ComboBox>(dlg, "m_cbxRrsDebug").SelectedIndex = 1;
					Find<CheckBox>(dlg, "m_chkTipWear").Checked = true;
					Find<NumericUpDown>(dlg, "m_numTipWearOffset").Value = 5;
					Find<CheckBox>(dlg, "m_chkSkipWeldSimulation").Checked = true;
					Find<CheckBox>(dlg, "m_chkLoadInWrist").Checked = true;
					Assert.Contains("ABB_SIM_SETTING_OVERRIDES_SYSTEM_OPTION", CTestStudy.Keys(setup));
					Find<NumericUpDown>(dlg, "m_numCurrentPosition").Value = 250;
					Assert.Equal(250, setup.Robot.FirstConveyor.CurrentPosition);
					Click(dlg, "m_btnOK");
					Assert.Equal(TxRRSDebugOption.DebugFormatted, setup.Robot.RrsDebugMode);
					Assert.Equal(5, setup.Robot.TipWearOffset);
					Assert.True(setup.Robot.SimOptionSkipWeldSimulation);
					Assert.Equal(EnumOlpUtilBool.TRUE, setup.Robot.SimOptionPayloadInWristCoords);
				});
				List<string> trace = SimulateP1(s);
				Assert.Contains(trace, t => t.Contains("RRS debug mode DebugFormatted"));
				Assert.Contains(trace, t => t.Contains("RRS cell frame TOOL at (0, 0, 345)"));
				Assert.DoesNotContain(trace, t => t.Contains("RRS cell frame TOOL at (0, 0, 350)"));
				Assert.Contains(trace, t => t.Contains("weld S1 skipped"));
			}
		}

		[Fact]
		public void TheTipWearTypedIsTheOneSavedAndUncheckingItAloneIsConfirmed()
		{
			using (CTestStudy study = new CTestStudy())
			{
				study.Write("R1/abb.irc5/RcsVersion.rcs", "6.04");
				WithSetupForm(study, C_STUDY.Replace("joints=6\n", "joints=6\nparam ABB_SIM_TIP_WEAR_OFFSET 5\n"), (setup, form) =>
				{
					Click(form, "m_btnSimulationSettings");
					CUiGalleTorSimulationSettings dlg = Application.OpenForms.OfType<CUiGalleTorSimulationSettings>().Single();
					// the user selects the field's text and types 12: each key is pressed before its character is in the text
					NumericUpDown tipWear = Find<NumericUpDown>(dlg, "m_numTipWearOffset");
					foreach (string typed in new[] { "1", "12" })
					{
						typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tipWear, new object[] { new KeyPressEventArgs(typed.Last()) });
						tipWear.Controls.OfType<TextBox>().Single().Text = typed;
					}
					Click(dlg, "m_btnOK");
					Assert.Equal(12, setup.Robot.TipWearOffset);

					Click(form, "m_btnSimulationSettings");
					dlg = Application.OpenForms.OfType<CUiGalleTorSimulationSettings>().Single();
					Find<CheckBox>(dlg, "m_chkTipWear").Checked = false;
					Click(dlg, "m_btnOK");
					Assert.Equal(0, setup.Robot.TipWearOffset);
				});
			}
		}

		[Fact]
		public void DownloadSettingsChooseTheProgramTypeAndHowSimulationCommandsAreDownloaded()
		{
			using (CTestStudy study = new CTestStudy())
			{
				CStudy s = WithSetupForm(study, C_STUDY.Replace("param ABB_CONTROLLER", "param ABB_SIM_COMMANDS_DOWNLOAD_TYPE Remove\nparam ABB_CONTROLLER"), (setup, form) =>
				{
					Click(form, "m_btnDownloadSettings");
					CUiGalleTorDownloadSettings dlg = Application.OpenForms.OfType<CUiGalleTorDownloadSettings>().Single();
					Find<RadioButton>(dlg, "m_rbnPrg").Checked = true;
					Find<RadioButton>(dlg, "m_rbnSimCmdComment").Checked = true;
					Click(dlg, "m_btnOK");
					Assert.Equal(EnumGalleTorDownloadProgramType.PRG, setup.Robot.ProgramType);
					Assert.Equal(EnumOlpUtilSimCommandsDownloadType.Comment, setup.Robot.SimCommandsDownloadType);
				});
				string output = Path.Combine(study.Folder, "out");
				Directory.CreateDirectory(output);
				string file = Program.CreateDownload(s, "P1", null).DownloadPrograms(output).Single();
				Assert.Equal(".prg", Path.GetExtension(file));
				Assert.Contains("!#nCount := 1", File.ReadAllText(file));
			}
		}

		[Fact]
		public void WeldCompensationGivesTheLocationsItsGunOffset()
		{
			using (CTestStudy study = new CTestStudy())
			{
				WithSetupForm(study, C_STUDY, (setup, form) =>
				{
					WhileShown<CUiGalleTorWeldCompensationSettings>(() => Click(form, "m_btnWeldCompensation"), dlg =>
					{
						Find<ComboBox>(dlg, "m_cbxGunCompensation").SelectedIndex = 0;
						Find<NumericUpDown>(dlg, "m_numOffsetZ").Value = 12.5m;
						Click(dlg, "m_btnOK");
					});
					Assert.Equal(EnumOlpUtilOnOff.ON, setup.Robot.GunCompensation);
					Assert.Equal(12.5, setup.Robot.OffsetZ);
					Assert.Equal(12.5, new CApGalleTorLocation(setup.Robot.GetAllLocations().First()).GunCompensationOffsetZ);
				});
			}
		}

		[Fact]
		public void ExternalAxisMappingMapsTheMechanicalUnitsToDevicesAndTheirJoints()
		{
			using (CTestStudy study = new CTestStudy())
			{
				CStudy s = WithSetupForm(study, C_STUDY + "command \"ActUnit TRACK\"\ncommand \"ActUnit STN1\"\n", (setup, form) =>
				{
					WhileShown<CUiGalleTorMechUnitExtAxisMapSetup>(() => Click(form, "m_btnExtAxisMapping"), dlg =>
					{
						Control track = dlg.Controls.Find("m_ctrlMechUnit0", true).Single(), stn = dlg.Controls.Find("m_ctrlMechUnit1", true).Single();
						Pick(track, "m_cbxDevice", "Track");
						Pick(track, "m_cbxJoint0", "j1");
						Assert.False(Find<Button>(dlg, "m_btnOk").Enabled);
						Pick(stn, "m_cbxDevice", "Positioner");
						Pick(stn, "m_cbxJoint0", "j2");
						Pick(stn, "m_cbxJoint1", "j1");
						Click(dlg, "m_btnOk");
					});
					CApGalleTorMechanicalUnitHandler units = setup.Robot.MechanicalUnitHandler;
					Assert.Equal("Track", units.GetMechanicalUnitDevice("TRACK").Name);
					Assert.Equal("j1", units.GetMechanicalUnitDeviceJoint("TRACK", 7).Name);
					Assert.Equal("Positioner", units.GetMechanicalUnitDevice("STN1").Name);
					Assert.Equal("j1", units.GetMechanicalUnitDeviceJoint("STN1", 9).Name);
				});
				// each joint driven by the controller axis of the logical axis it was mapped to (TRACK 7 -> 7, STN1 8, 9 -> 8, 9)
				Assert.Contains(SimulateP1(s), t => t.EndsWith("RRS externals mapping 7,8,9 (Track.j1, Positioner.j2, Positioner.j1)"));
				// MOP has no RRS mapping to update: the units are activated and the program runs to its end
				List<string> mop = new List<string>();
				Program.Simulate(s, "P1", "mop", 60, mop.Add);
				Assert.Contains(mop, t => t.EndsWith("end of simulation"));
			}
		}

		/// <summary>Maps TRACK and STN1 as the user picks them and confirms; the dialog refuses and stays open.</summary>
		private static void AssertMappingRefused(string sTrackDevice, string sStnDevice, string sStnJoint2, string sMessage)
		{
			using (CTestStudy study = new CTestStudy())
			{
				WithSetupForm(study, C_STUDY, (setup, form) =>
				{
					WhileShown<CUiGalleTorMechUnitExtAxisMapSetup>(() => Click(form, "m_btnExtAxisMapping"), dlg =>
					{
						Control track = dlg.Controls.Find("m_ctrlMechUnit0", true).Single(), stn = dlg.Controls.Find("m_ctrlMechUnit1", true).Single();
						Pick(track, "m_cbxDevice", sTrackDevice);
						Pick(track, "m_cbxJoint0", "j1");
						Pick(stn, "m_cbxDevice", sStnDevice);
						Pick(stn, "m_cbxJoint0", "j1");
						Pick(stn, "m_cbxJoint1", sStnJoint2);
						Click(dlg, "m_btnOk");
						Assert.True(dlg.Visible);
						dlg.Close();
					});
					Assert.Contains(sMessage, CTestStudy.Keys(setup));
					Assert.Null(setup.Robot.MechanicalUnitHandler.GetMechanicalUnitDevice("STN1"));
				});
			}
		}

		[Fact]
		public void TheSameJointTwiceInAMechanicalUnitIsRefused()
		{
			AssertMappingRefused("Track", "Positioner", "j1", "2 identical joints can't be selected for logical axis of mechanical unit");
		}

		[Fact]
		public void OneDeviceOnTwoMechanicalUnitsIsRefused()
		{
			AssertMappingRefused("Positioner", "Positioner", "j2", "Each devices can't be selected for more than one mechanical unit");
		}

		/// <summary>Opens the device mapping from the simulation settings, as the user does.</summary>
		private static CUiGalleTorDeviceMapping OpenDeviceMapping(Form form)
		{
			Click(form, "m_btnSimulationSettings");
			Click(Application.OpenForms.OfType<CUiGalleTorSimulationSettings>().Single(), "m_btnDeviceMapping");
			return Application.OpenForms.OfType<CUiGalleTorDeviceMapping>().Single();
		}

		/// <summary>Add, then Process Data > Gun data > the gundata in the dialog's menu.</summary>
		private static void AddGunData(CUiGalleTorDeviceMapping dlg, string sName)
		{
			ContextMenu menu = (ContextMenu)typeof(CUiGalleTorDeviceMapping).GetField("m_cmnPopUpDataTypes", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dlg);
			menu.MenuItems[1].MenuItems.Cast<MenuItem>().Single(m => m.Text == "Gun data").MenuItems.Cast<MenuItem>().Single(m => m.Text == sName).PerformClick();
		}

		[Fact]
		public void ADeviceMappingRowWritesTheGunPickedForItsData()
		{
			using (CTestStudy study = new CTestStudy())
			{
				CStudy s = WithSetupForm(study, C_STUDY + "command \"TPWrite \\\"gun: ${Gun:gunA}\\\"\"\n", (setup, form) =>
				{
					CUiGalleTorDeviceMapping dlg = OpenDeviceMapping(form);
					AddGunData(dlg, "gunA");
					DataGridView grid = Find<DataGridView>(dlg, "m_ctrlDeviceMapping");
					Assert.Equal("gunA", grid.Rows[0].Cells[1].Value);
					grid.CurrentCell = grid.Rows[0].Cells[2];
					grid.BeginEdit(true);
					CUiOlpUtilGunSelector guns = Application.OpenForms.OfType<CUiOlpUtilGunSelector>().Single();
					ListBox list = Find<ListBox>(guns, "m_lstDevices");
					list.SelectedItem = list.Items.Cast<object>().Single(o => o.ToString() == "G1");
					Click(guns, "m_btnSelect");
					Assert.Equal("G1", grid.Rows[0].Cells[2].Value);
					Click(dlg, "m_btnOK");
					Assert.Equal("G1", setup.Robot.GetGunMappedToData(setup.Robot.GetDataByName("gunA")).Name);
				});
				Assert.Contains(SimulateP1(s), t => t.Contains("gun: G1"));
			}
		}

		[Fact]
		public void DeviceMappingRowsShowTheRobotsMappingsAndADeletedRowIsClearedOnOk()
		{
			using (CTestStudy study = new CTestStudy())
			{
				WithSetupForm(study, C_STUDY + "link ABB_GUN_MAPPED_TO_gunA G1\nlink ABB_GRIPPER_MAPPED_TO_tGun Gr1\n", (setup, form) =>
				{
					CUiGalleTorDeviceMapping dlg = OpenDeviceMapping(form);
					DataGridView grid = Find<DataGridView>(dlg, "m_ctrlDeviceMapping");
					Assert.Equal(new[] { "gunA G1 ", "tGun  Gr1" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value + " " + r.Cells[2].Value + " " + r.Cells[3].Value));
					grid.CurrentCell = grid.Rows[0].Cells[1];
					typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { new KeyEventArgs(Keys.Delete) });
					// a deleted row's data can be added again
					AddGunData(dlg, "gunA");
					Assert.Equal(new[] { "gunA", "tGun" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value));
					Click(dlg, "m_btnOK");
					Assert.Null(setup.Robot.GetGunMappedToData(setup.Robot.GetDataByName("gunA")));
					Assert.Equal("Gr1", setup.Robot.GetGripperMappedToData(setup.Robot.GetDataByName("tGun")).Name);
				});
			}
		}
	}
}
