using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using CAbbVrcServiceHost = AbbVrcServer.CAbbVrcServiceHost;
using Host;
using Tecnomatix.Engineering;
using TxEuGalleTor.ControllerVersions;
using TxEuOlpUtil;
using Xunit;
using static TxEuGalleTor.Tests.CTestStudy;

namespace TxEuGalleTor.Tests
{
	/// <summary>
	/// The simulation through the robot's virtual controller: the controller's stand-in hosted here on
	/// 127.0.0.1, the program simulated through the host's entry; the VRC dialogs of the setup form.
	/// </summary>
	public class VrcTests
	{
		private const string C_SYSTEM_MODULE = "MODULE user(SYSMODULE)\n"
			+ "  PERS tooldata gun1:=[TRUE,[[0,0,350],[1,0,0,0]],[25,[0,0,150],[1,0,0,0],0,0,0]];\nENDMODULE\n";

		/// <summary>Robot R1 with its VRC settings (server type, port, VRC name) and signals; program P moves to two poses.</summary>
		private static string Study(string serverType, int port, string vrcName)
		{
			string loc = "location {0} via 1000 0 1200 0 180 0 motion=joint config=0,0,0,0 pose={1} tool=gun1 S4_SPEED_NAME=v100 RRS_ZONE_NAME=fine\n";
			return "robot R1 folder=R1 joints=6\nparam ABB_DOWNLOAD_MAIN_BLOCK 1\n"
				+ "param ABB_VRC_SERVER_TYPE \"" + serverType + "\"\nparam ABB_VRC_HOST_NAME 127.0.0.1\nparam ABB_VRC_PORT_NUMBER " + port + "\n"
				+ "param ABB_VRC_PROGRAM_POINTER P\nparam ABB_VRC_NAME " + vrcName + "\n"
				+ "pose Home 0 0 0 0 30 0\npose Pick 30 20 10 0 40 0\nrobotsignal do1 out\nrobotsignal di1 in\nsignal di1 1 at=1\n"
				+ "program P robot=R1\noperation Op via program=P\n"
				+ string.Format(loc, "L1", "Home") + "command \"SetDO do1, 1\"\n"
				+ string.Format(loc, "L2", "Pick") + "command \"WaitDI di1, 1\"\ncommand \"TPWrite \\\"Picked\\\"\"\ncommand \"Reset do1\"\n";
		}

		private static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>Downloads program P (the module the controller runs) and starts the controller's stand-in on it.</summary>
		private static CAbbVrcServiceHost StartServer(CTestStudy study, CStudy s, int port, List<string> log)
		{
			string folder = Path.Combine(study.Folder, "out");
			Directory.CreateDirectory(folder);
			string module = Program.CreateDownload(s, "P", null).DownloadPrograms(folder).Single();
			CAbbVrcServiceHost server = new CAbbVrcServiceHost("127.0.0.1", port, module, new[] { "R1" });
			server.Log = line => { lock (log) log.Add(line); };
			server.Open();
			return server;
		}

		/// <summary>Simulates program P through the VRC for the time given: the trace without the times; keys gets the message keys.</summary>
		private static List<string> Simulate(CStudy s, double maxTime, List<string> keys, out TxRobotSimulationEngineServicesProvider services)
		{
			return CTestStudy.Simulate(s, "vrc", maxTime, m => { if (m.Severity != "Debug") keys.Add(m.Key); }, out services);
		}

		[Fact]
		public void TheProgramRunsInTheVirtualControllerToItsJointTargetsWithItsSignals()
		{
			using (CTestStudy study = new CTestStudy())
			{
				study.Write("R1/user.sys", C_SYSTEM_MODULE);
				int port = FreePort();
				CStudy s = study.Load(Study("RobotStudio Realtime", port, "R1"));
				List<string> log = new List<string>();
				List<string> keys = new List<string>();
				TxRobotSimulationEngineServicesProvider services;
				List<string> trace;
				using (StartServer(study, s, port, log))
				{
					trace = Simulate(s, 1.5, keys, out services);
				}
				int home = After(trace, After(trace, 0, "start P (VRC)"), "joints (0, 0, 0, 0, 30, 0)");
				int do1 = After(trace, home, "signal do1 = True");
				int pick = After(trace, do1, "joints (30, 20, 10, 0, 40, 0)");
				int di1 = After(trace, pick, "input di1 = 1");
				int tpWrite = After(trace, di1, "VRC warning: R1: Op line");
				Assert.Contains("TPWrite \"Picked\"", trace[tpWrite]);
				After(trace, di1, "signal do1 = False");
				After(trace, di1, "VRC info: R1: Program stopped: end of P");
				Assert.False(services.Failed);
				Assert.DoesNotContain("ABB_VRC_CONNECTION_FAILED_STANDALONE_REAL_TIME", keys);
				// the reset: the host put the robot back at its pose, the controller stopped, took it and was disconnected
				Assert.True(s.Robots["R1"].DrivingJoints.OfType<TxJoint>().All(j => j.CurrentValue == 0));
				int stopped = log.IndexOf("R1: stopped");
				Assert.True(stopped > 0 && log.Skip(stopped).SequenceEqual(new[] { "R1: stopped", "R1: position (0, 0, 0, 0, 0, 0)", "disconnect R1" }), string.Join("\n", log));
			}
		}

		[Fact]
		public void ConnectionFailuresAbortTheSimulationAtOnce()
		{
			using (CTestStudy study = new CTestStudy())
			{
				study.Write("R1/user.sys", C_SYSTEM_MODULE);
				TxRobotSimulationEngineServicesProvider services;
				// no server listening: the refused connection fails at once
				List<string> keys = new List<string>();
				Simulate(study.Load(Study("RobotStudio Realtime", FreePort(), "R1")), 5, keys, out services);
				Assert.True(services.Failed);
				Assert.Equal(new[] { "ABB_VRC_CONNECTION_FAILED_STANDALONE_REAL_TIME", "SIM_VRC_CONNECTION_FAILED_SIMULATION_WILL_ABORT", "LICENSE_NOT_AVAILABLE" }, keys);

				// a VRC name the controller doesn't know
				int port = FreePort();
				CStudy s = study.Load(Study("RobotStudio Realtime", port, "IRB9"));
				keys.Clear();
				using (StartServer(study, s, port, new List<string>()))
				{
					Simulate(s, 5, keys, out services);
				}
				Assert.True(services.Failed);
				Assert.Equal(new[] { "ABB_VRC_CONNECTION_FAILED_MECHANISM_NOT_FOUND_STANDALONE_REAL_TIME", "SIM_VRC_CONNECTION_FAILED_SIMULATION_WILL_ABORT" }, keys.Take(2));

				// the VRC Manager: not supported yet
				keys.Clear();
				Simulate(study.Load(Study("VRC Manager", port, "R1")), 5, keys, out services);
				Assert.True(services.Failed);
				Assert.Equal(new[] { "ABB_VRC_DIRECT_CONNECTION_NOT_SUPPORTED_YET", "SIM_VRC_CONNECTION_FAILED_SIMULATION_WILL_ABORT" }, keys.Take(2));
			}
		}

		[Fact]
		public void TheVrcDialogsOfTheSetupFormWriteTheRobotsSettings()
		{
			using (CTestStudy study = new CTestStudy())
			{
				CSetupForms.WithSetupForm(study, "robot R1 folder=R1 joints=6\n", (setup, form) =>
				{
					CSetupForms.WhileShown<CUiGalleTorVrcSettings>(() => CSetupForms.Click(form, "m_btnVrcSettings"), dlg =>
					{
						Assert.Equal("RobotStudio Realtime", dlg.CbxServerType.SelectedItem);
						Assert.Contains("Client-Server Virtual Controller", dlg.CbxServerType.Items.Cast<string>());
						dlg.CbxServerType.SelectedItem = "VRC Manager Realtime";
						dlg.TxtHostName.Text = "127.0.0.1";
						dlg.NumPortNumber.Value = 8123;
						dlg.TxtProgramPointer.Text = "Main";
						dlg.BtnOk.PerformClick();
					});
					CSetupForms.WhileShown<CUiGalleTorVrcConnection>(() => CSetupForms.Click(form, "m_btnVrcConnection"), dlg =>
					{
						Assert.Equal("R1", dlg.TxtVrcName.Text);
						Assert.Equal("T_ROB1", dlg.TxtTaskName.Text);
						dlg.TxtVrcName.Text = "IRB6700";
						dlg.TxtTaskName.Text = "T_ROB2";
						dlg.BtnOk.PerformClick();
					});
					TxRobot robot = setup.RobotSystem.Robot;
					Assert.Equal("VRC Manager Realtime", robot.GetParameter("ABB_VRC_SERVER_TYPE"));
					Assert.Equal("127.0.0.1", robot.GetParameter("ABB_VRC_HOST_NAME"));
					Assert.Equal(8123, robot.GetParameter("ABB_VRC_PORT_NUMBER"));
					Assert.Equal("Main", robot.GetParameter("ABB_VRC_PROGRAM_POINTER"));
					Assert.Equal("IRB6700", setup.Robot.VrcName);
					Assert.Equal("T_ROB2", setup.Robot.VrcTaskName);

					// Cancel leaves them
					CSetupForms.WhileShown<CUiGalleTorVrcConnection>(() => CSetupForms.Click(form, "m_btnVrcConnection"), dlg =>
					{
						dlg.TxtVrcName.Text = "Other";
						dlg.BtnCancel.PerformClick();
					});
					Assert.Equal("IRB6700", setup.Robot.VrcName);
				});
			}
		}
	}
}
