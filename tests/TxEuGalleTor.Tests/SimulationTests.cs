using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using Tecnomatix.Engineering;
using TxEuOlpUtil;
using Xunit;
using static TxEuGalleTor.Tests.CTestStudy;

namespace TxEuGalleTor.Tests
{
	/// <summary>
	/// The simulation of robotic programs with the RRS and MOP engines, through the host's entry, on studies
	/// made here: the trace of the host's engine services tells what the package did.
	/// </summary>
	public class SimulationTests
	{
		private const string C_SYSTEM_MODULE = "MODULE user(SYSMODULE)\n"
			+ "  PERS tooldata gun1:=[TRUE,[[0,0,350],[1,0,0,0]],[25,[0,0,150],[1,0,0,0],0,0,0]];\n"
			+ "  PERS wobjdata table:=[FALSE,TRUE,\"\",[[1200,0,600],[1,0,0,0]],[[0,0,0],[1,0,0,0]]];\n"
			+ "  CONST speeddata v200:=[200,500,5000,1000];\n"
			+ "  CONST speeddata vHuge:=[7000,500,5000,1000];\n"
			+ "  CONST zonedata fine:=[TRUE,0,0,0,0,0,0];\n"
			+ "  CONST zonedata z10:=[FALSE,10,15,15,1.5,15,1.5];\n"
			+ "  CONST zonedata z50:=[FALSE,50,75,75,7.5,75,7.5];\n"
			+ "  CONST zonedata z200:=[FALSE,200,300,300,30,300,30];\n"
			+ "ENDMODULE\n";

		private const string C_GRIPPER_MODULE = "MODULE Gripper\n  PROC Grip(\\switch Close)\n    IF Present(Close) THEN\n"
			+ "      SetDO doGrip, 1;\n    ELSE\n      SetDO doGrip, 0;\n    ENDIF\n  ENDPROC\nENDMODULE\n";

		private const string C_ROBOT = "robot R1 folder=R1 joints=6\nparam OLP_ROBOT_MODULES Gripper.mod\nlocaldata \"VAR num n:=0;\"\n"
			+ "program P robot=R1\n";

		/// <summary>A location of operation Op at x y z (mm), looking down.</summary>
		private static string Loc(string name, string motion, double x, double y, double z, string speed, string zone, string attributes = "")
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture,
				"location {0} via {1} {2} {3} 0 180 0 motion={4} config=0,0,0,0 tool=gun1 wobj=table S4_SPEED_NAME={5} RRS_ZONE_NAME={6} {7}\n",
				name, x, y, z, motion, speed, zone, attributes);
		}

		private static string Command(string text) { return "command \"" + text.Replace("\"", "\\\"") + "\"\n"; }

		/// <summary>
		/// Simulates program P of the study (the robot's folder written first) and returns its trace, without the times;
		/// keys gets the keys of the messages reported.
		/// </summary>
		private static List<string> Simulate(CTestStudy study, string program, string engine, string extra = "", List<string> keys = null)
		{
			study.Write("R1/user.sys", C_SYSTEM_MODULE);
			study.Write("R1/Gripper.mod", C_GRIPPER_MODULE);
			CStudy s = study.Load(C_ROBOT + extra + "operation Op via program=P\n" + program);
			TxRobotSimulationEngineServicesProvider services;
			List<string> trace = CTestStudy.Simulate(s, engine, 120, m => { if (keys != null && m.Severity != "Debug" && m.Severity != "Internal error") keys.Add(m.Key); }, out services);
			Assert.False(services.IsRunning, "the simulation did not end");
			return trace;
		}

		[Fact]
		public void RrsRunsTheLocationsInOrderWithTheirCommandsSignalsVariablesAndModuleCalls()
		{
			using (CTestStudy study = new CTestStudy())
			{
				string program = Loc("Home", "joint", 1000, 0, 1200, "v200", "z10")
					+ Command("SetDO do1, 1")
					+ Command("VelSet 50, 800")
					+ Loc("Above", "linear", 1200, 100, 800, "v200", "z10", "\"ABB_PATH_ACC_LIM=PathAccLim TRUE, FALSE\"")
					+ Command("WaitDI di1, 1 \\MaxTime:=20")
					+ Command("n := n + 1")
					+ Command("IF n > 1 THEN") + Command("TPWrite \"Many\"") + Command("ELSE") + Command("TPWrite \"Part \" \\Num:=n") + Command("ENDIF")
					+ Command("FOR i FROM 1 TO 3 DO") + Command("n := n + 1") + Command("ENDFOR")
					+ Command("Grip \\Close")
					+ Command("TPReadNum n, \"How many?\"")
					+ Loc("Arc1", "circular", 1300, 150, 800, "v200", "z10")
					+ Loc("Arc2", "circular", 1300, 250, 800, "v200", "z10");
				List<string> trace = Simulate(study, program, "rrs", "signal di1 1 at=30\nanswer 7\n");
				int home = After(trace, 0, "reached Home");
				int do1 = After(trace, home, "signal do1 = 1");
				int above = After(trace, do1, "reached Above");
				int di1 = After(trace, above, "input di1 = 1");
				int n1 = After(trace, di1, "n := 1");
				After(trace, n1, "Simulate TPWrite: \"Part 1 \"");
				int n4 = After(trace, n1, "n := 4");
				After(trace, After(trace, n4, "signal doGrip = 1"), "n := 7");
				int end = After(trace, n4, "reached Arc2 at (1300, 250, 800)");
				Assert.Equal("end of simulation", trace.Last());
				Assert.True(end > After(trace, n4, "RRS target 4 reached"), "the circle point is passed before the end point");
				// VelSet 50: the v200 locations that follow move at 100 mm/s
				After(trace, do1, "RRS speed 100 mm/s");
				// PathAccLim without \AccMax sends no acceleration
				Assert.DoesNotContain(trace, t => t.StartsWith("RRS path acceleration"));
			}
		}

		[Fact]
		public void MopRunsTheSameProgramWithItsSpeedsAndZones()
		{
			using (CTestStudy study = new CTestStudy())
			{
				string program = Loc("L1", "joint", 1000, 0, 1200, "v200", "z10") + Command("SetDO do1, 1")
					+ Loc("L2", "linear", 1000, 0, 1000, "vHuge", "z50")
					+ Loc("L3", "linear", 1000, 100, 1000, "v200", "z200")
					+ Loc("L4", "linear", 1000, 200, 1000, "v200", "fine");
				List<string> trace = Simulate(study, program, "mop");
				int l1 = After(trace, After(trace, 0, "MOP move joint to (1000, 0, 1200), speed 200 mm/s, zone medium"), "reached L1");
				After(trace, l1, "signal do1 = 1");
				// the speed is capped at the maximum speed, and the TCP zone maps to MOP's zones
				int l2 = After(trace, After(trace, l1, "warning: "), "MOP move linear to (1000, 0, 1000), speed 5000 mm/s, zone coarse");
				int l3 = After(trace, l2, "MOP move linear to (1000, 100, 1000), speed 200 mm/s, zone nodecel");
				After(trace, l3, "MOP move linear to (1000, 200, 1000), speed 200 mm/s, zone fine");
				Assert.Equal("end of simulation", trace.Last());
			}
		}

		[Fact]
		public void TheExecutorTakesTheBranchesAndLoopsAndTimesWaitsOut()
		{
			using (CTestStudy study = new CTestStudy())
			{
				string program = Loc("L1", "joint", 1000, 0, 1200, "v200", "fine")
					+ Command("WHILE n < 2 DO") + Command("n := n + 1") + Command("ENDWHILE")
					+ Command("IF n = 1 THEN") + Command("SetDO doIf, 1") + Command("ELSEIF n = 2 THEN") + Command("SetDO doIf, 2") + Command("ELSE") + Command("SetDO doIf, 3") + Command("ENDIF")
					+ Command("TEST n") + Command("CASE 1:") + Command("SetDO doTest, 1") + Command("CASE 2,3:") + Command("SetDO doTest, 2") + Command("DEFAULT:") + Command("SetDO doTest, 3") + Command("ENDTEST")
					+ Command("WaitDI di1, 1 \\MaxTime:=2")
					+ Command("WaitAI ai1, \\GT, 2.5 \\MaxTime:=1")
					+ Command("WaitTime 1.5")
					+ Command("UIMsgBox \"Again?\" \\Buttons:=btnRetryCancel \\Result:=nAus")
					+ Command("IF nAus = 5 THEN") + Command("SetDO doCancel, 1") + Command("ENDIF")
					+ Loc("L2", "linear", 1000, 100, 1200, "v200", "fine");
				List<string> trace = Simulate(study, program, "rrs", "answer 2\nsignal ai1 2.3\n");
				int loop = After(trace, After(trace, 0, "WHILE n < 2: iteration 2"), "n := 2");
				Assert.DoesNotContain("WHILE n < 2: iteration 3", trace);
				int branch = After(trace, loop, "signal doIf = 2");
				int test = After(trace, branch, "signal doTest = 2");
				int timeout = After(trace, After(trace, test, "wait until di1 = 1: timed out after 2 s"), "wait until ai1 > 2.5: timed out after 1 s");
				// Cancel (the second button) answers 5, and a name ending like AUS stays a name
				After(trace, After(trace, timeout, "signal doCancel = 1"), "reached L2");
				Assert.DoesNotContain(trace, l => l.StartsWith("signal doIf = 1") || l.StartsWith("signal doTest = 3"));
			}
		}

		[Fact]
		public void MistakesInTheProgramAreReportedAndTheSimulationGoesOn()
		{
			using (CTestStudy study = new CTestStudy())
			{
				string program = Loc("L1", "joint", 1000, 0, 1200, "vMissing", "fine")
					+ Command("Grip \\Open")
					+ Command("Foo bar, baz")
					+ Command("ActUnit NOPE") + Command("ActUnit EMPTY") // a unit the RCS doesn't know, one whose frames give it no axis
					+ Command("AccSet 50, 50")
					+ Loc("L2", "linear", 1000, 100, 1200, "v200", "z10");
				List<string> keys = new List<string>();
				List<string> trace = Simulate(study, program, "rrs", "mechunit EMPTY\n", keys);
				Assert.Equal(new[] { "S4_SPEEDDATA_NOT_FOUND", "ABB_ROBOT_MODULE_PROC_CALL_PARAMETERS_CHECK_FAILED_UNEXPECTED_SWITCH",
					"SIM_FAILED_TO_SIMULATE_SYNTAX_ERROR", "ABB_NO_DEVICE_FOUND_FOR_MECH_UNIT", "ABB_SIM_FAILED_TO_ACTIVATE_MECHANICAL_UNIT_JOINTS_NOT_FOUND",
					"ZONE_FORCED_TO_FINE_ON_LAST_LOCATION" },
					keys.Where(k => k != "LICENSE_NOT_AVAILABLE").Distinct().ToArray());
				int l1 = After(trace, 0, "reached L1");
				int acc = After(trace, l1, "RRS joint acceleration 50 %");
				After(trace, acc, "reached L2 at (1000, 100, 1200)");
			}
		}
	}
}
