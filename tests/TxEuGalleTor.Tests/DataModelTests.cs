using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Host;
using TxEuGalleTor.Common;
using TxEuGalleTor.ControllerServices;
using TxEuOlpUtil;
using Xunit;

namespace TxEuGalleTor.Tests
{
	/// <summary>The RAPID data model, through the robot's data registry.</summary>
	public class DataModelTests
	{
		/// <summary>The package's app of robot R1, whose folder holds DATA.sys with these lines.</summary>
		private static CApGalleTorControllerServices Services(CTestStudy study, params string[] sysLines)
		{
			study.Write("R1/DATA.sys", "MODULE DATA(SYSMODULE)\n" + string.Join("\n", sysLines) + "\nENDMODULE\n");
			return Program.CreateControllerServices(study.Load("robot R1 folder=R1 joints=6\n").Robots["R1"]);
		}

		/// <summary>The registry's data prints as expected, and the printed declaration parses back to an equal data.</summary>
		private static T RoundTrip<T>(CApGalleTorRobot robot, string name, string printed) where T : CApGalleTorData
		{
			T data = Assert.IsType<T>(robot.GetDataByName(name));
			Assert.Equal(printed, data.ToString());
			CApGalleTorData back = robot.CreateData(printed, "DATA");
			Assert.True(data.Equals(back) && back.Equals(data), "parsed back unequal: " + printed);
			return data;
		}

		[Fact]
		public void EachScalarTypeIsParsedFromASystemModuleAndPrintedBack()
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE"); // RAPID numbers never take the machine's culture
			try
			{
				using (CTestStudy study = new CTestStudy())
				{
					CApGalleTorRobot robot = Services(study,
						"CONST speeddata v100:=[100,500.5,5000,1000];",
						"CONST speeddata vRef:=v100;",
						"CONST zonedata z10:=[FALSE,10,15,15,1.5,15,1.5];",
						"PERS tooldata t1:=[TRUE,[[0,0,100],[1,0,0,0]],[1.5,[0,0,50],[1,0,0,0],0,0,0]];",
						"PERS loaddata l1:=[2.5,[10,0,50],[1,0,0,0],0.1,0.2,0.3];",
						"PERS wobjdata w1:=[FALSE,FALSE,\"\",[[100,200,300],[0.707107,0,0,0.707107]],[[0,0,10],[1,0,0,0]]];",
						"CONST robtarget p1:=[[500,0,800],[0,0,1,0],",
						"    [0,-1,0,1],[9E+09,9E+09,9E+09,9E+09,9E+09,9E+09]]; ! above the table",
						"CONST jointtarget j1:=[[0,10,20,0,45,90],[9E+09,9E+09,9E+09,9E+09,9E+09,9E+09]];",
						"PERS num n1:=3.25;",
						"LOCAL PERS num n2:=1;",
						"VAR string s1:=\"a;b\";",
						"VAR listitem li1:=[\"icon\",\"item\"];",
						"VAR triggdata tr1;",
						"PERS spotdata sp1:=[1,2,3.50,4];",
						"PERS beaddata b1:=[\"Test 1\",1.5,2,0,1,-1,1];",
						"PERS gundata g1:=[1,1,TRUE,FALSE,18,0,20000,20000,0.05,0.05,0.05,0.05,0.1,0.1,0.1,0.1,1];",
						"PERS seamdata sd1:=[1,2,[3,4],5];").Robot;

					CApGalleTorSpeedData v100 = RoundTrip<CApGalleTorSpeedData>(robot, "v100", "CONST speeddata v100:=[100.00,500.50,5000.00,1000.00];");
					Assert.Equal(new[] { 100, 500.5, 5000, 1000 }, new[] { v100.VTcp, v100.VOri, v100.VLinExt, v100.VRotExt });
					Assert.Equal("v100", RoundTrip<CApGalleTorSpeedData>(robot, "vRef", "CONST speeddata vRef:=v100;").RefVarName);
					Assert.Equal(1.5, RoundTrip<CApGalleTorZoneData>(robot, "z10", "CONST zonedata z10:=[False,10.00,15.00,15.00,1.50,15.00,1.50];").ZoneRotExt);
					CApGalleTorToolData t1 = RoundTrip<CApGalleTorToolData>(robot, "t1", "PERS tooldata t1:=[True, [[0.00,0.00,100.00],"
						+ "[1.000000,0.000000,0.000000,0.000000]], [1.5,[0,0,50],[1.000000,0.000000,0.000000,0.000000],0,0,0]];");
					Assert.True(t1.RobotHold && t1.Tcp.Translation.Z == 100 && t1.Load.Mass == 1.5 && t1.Load.CenterOfGravity.Z == 50);
					CApGalleTorLoadData l1 = RoundTrip<CApGalleTorLoadData>(robot, "l1",
						"PERS loaddata l1:=[2.5,[10,0,50],[1.000000,0.000000,0.000000,0.000000],0.1,0.2,0.3];");
					Assert.Equal(new[] { 10, 0, 50, 0.1, 0.2, 0.3 }, new[] { l1.CenterOfGravity.X, l1.CenterOfGravity.Y, l1.CenterOfGravity.Z,
						l1.Inertia.X, l1.Inertia.Y, l1.Inertia.Z });
					CApGalleTorWobjData w1 = RoundTrip<CApGalleTorWobjData>(robot, "w1", "PERS wobjdata w1:=[False,True,\"\",[[100.00,200.00,300.00],"
						+ "[0.707107,0.000000,0.000000,0.707107]],[[0.00,0.00,10.00],[1.000000,0.000000,0.000000,0.000000]]];");
					Assert.True(w1.UfProg); // an empty ufmec makes the user frame programmed
					Assert.Equal(new[] { -1.0, 200 }, new[] { Math.Round(w1.UFrame[0, 1], 5), Math.Round(w1.UFrame.Translation.Y, 5) }); // 90 degrees about z
					CApGalleTorRobTargetData p1 = RoundTrip<CApGalleTorRobTargetData>(robot, "p1", "CONST robtarget p1:=[[500.00,0.00,800.00],"
						+ "[0.000000,0.000000,1.000000,0.000000],[0,-1,0,1],[9E+09,9E+09,9E+09,9E+09,9E+09,9E+09]];");
					Assert.Equal(new double[] { 500, 0, 800, 0, 0, 1, 0 }, new[] { p1.Position.X, p1.Position.Y, p1.Position.Z,
						p1.Position.Q1, p1.Position.Q2, p1.Position.Q3, p1.Position.Q4 });
					Assert.Equal(new[] { "0,-1,0,1", "above the table" }, new[] { p1.ConfigString, p1.CommentString });
					Assert.Equal(new double[] { 0, 10, 20, 0, 45, 90 }, RoundTrip<CApGalleTorJointTargetData>(robot, "j1",
						"CONST jointtarget j1:=[[0.00,10.00,20.00,0.00,45.00,90.00],[9E+09,9E+09,9E+09,9E+09,9E+09,9E+09]];").JointValues);
					Assert.Equal(3.25m, RoundTrip<CApGalleTorNumData>(robot, "n1", "PERS num n1:=3.25;").Value);
					CApGalleTorNumData n2 = RoundTrip<CApGalleTorNumData>(robot, "n2", "LOCAL PERS num n2:=1;");
					Assert.True(n2.LocalFlag && n2.DeclRange == EnumGalleTorDataDeclarationRange.LOCAL_PERS && n2.Module == "DATA");
					Assert.Equal("\"a;b\"", RoundTrip<CApGalleTorStringData>(robot, "s1", "VAR string s1:=\"a;b\";").Value);
					Assert.Equal("item", RoundTrip<CApGalleTorListitemData>(robot, "li1", "VAR listitem li1:=[\"icon\",\"item\"];").ItemName);
					RoundTrip<CApGalleTorTriggData>(robot, "tr1", "VAR triggdata tr1;");
					CApGalleTorSpotData sp1 = RoundTrip<CApGalleTorSpotData>(robot, "sp1", "PERS spotdata sp1:=[1,2,3.5,4];");
					Assert.Equal(new double[] { 1, 2, 3.5, 4 }, new double[] { sp1.PrgNo, sp1.TipForce, sp1.PlateThickness, sp1.TimerNo });
					CApGalleTorBeadData b1 = RoundTrip<CApGalleTorBeadData>(robot, "b1", "PERS beaddata b1:=[\"Test 1\",1.50,2.00,0,1,-1,1];");
					Assert.Equal("Test 1", b1.Info);
					Assert.Equal(new double[] { 1.5, 2, 0, 1, -1, 1 }, new double[] { b1.FlowRate0, b1.FlowRate1, (int)b1.FlowType0,
						(int)b1.FlowType1, b1.EquipNo, (int)b1.GunNo });
					CApGalleTorGunData g1 = RoundTrip<CApGalleTorGunData>(robot, "g1",
						"PERS gundata g1:=[1,1,TRUE,FALSE,18,0,20000,20000,0.05,0.05,0.05,0.05,0.1,0.1,0.1,0.1,1];");
					Assert.True(g1.Closure && !g1.Opening && g1.CntTip1 == 18 && g1.CloseTime4 == 0.05 && g1.BuildUpP1 == 0.1 && g1.OpenTime2 == 1);
					CApGalleTorSeamData sd1 = RoundTrip<CApGalleTorSeamData>(robot, "sd1", "PERS seamdata sd1:=[1,2,[3,4],5];");
					Assert.Equal(new[] { 4, 5 }, new[] { sd1.NbParams, sd1.GetIntParam(4) }); // nested [3,4] is one parameter, flattened for reading
					Assert.Empty(robot.App.ReportedMessages);
				}
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void ArraysArePrintedBackAsDeclaredAndSurviveTheLocalDataDefinitions()
		{
			using (CTestStudy study = new CTestStudy())
			{
				string[] decls = {
					"LOCAL PERS brushdata brushes{3}:=[[0,1,2,3],[5,6,7,8],[0,0,0,0]];",
					"VAR string msgs{3}:=[\"first\",\"second, with comma\",\"third\"];",
					"TASK VAR listitem items{2}:=[[\"icon1\",\"item1\"],[\"icon2\",\"item2\"]];" };
				CApGalleTorRobot robot = Services(study, decls).Robot;

				CApGalleTorBrushDataArray brushes = RoundTrip<CApGalleTorBrushDataArray>(robot, "brushes", decls[0]);
				Assert.Equal(new[] { 3, 5, 8 }, new[] { brushes.Count, brushes.GetBrushDataAt(1).Fluid, brushes.GetBrushDataAt(1).Voltage });
				Assert.True(brushes.LocalFlag && brushes.Module == "DATA");
				CApGalleTorStringDataArray msgs = RoundTrip<CApGalleTorStringDataArray>(robot, "msgs", decls[1]);
				Assert.Equal("\"second, with comma\"", msgs.GetStringDataAt(1).Value);
				Assert.Equal(new[] { "item1", "item2" },
					RoundTrip<CApGalleTorListitemDataArray>(robot, "items", decls[2]).ItemNames.Cast<string>());

				// a local copy is stored as its printed declaration and read back from it, as often as it is read
				foreach (string name in new[] { "brushes", "msgs", "items" }) robot.AddLocalData(robot.GetDataByName(name));
				robot.ReadLocalDataDefinitions();
				robot.ReadLocalDataDefinitions();
				Assert.Equal(decls, new[] { "brushes", "msgs", "items" }.Select(n => robot.GetDataByName(n).Module + robot.GetDataByName(n)));
			}
		}

		[Fact]
		public void MalformedDeclarationsAreRejectedAndReportedWhileTheRestOfTheModuleLoads()
		{
			string[] bad = {
				"PERS tooldata tBad1:=[TRUE,[[0,0,100],[1,0,0,0]]];",                               // 2 of 3 parameters
				"PERS tooldata tBad2:=[TRUE,[[0,0,100],[1,0,0]],[1,[0,0,1],[1,0,0,0],0,0,0]];",       // 3 quaternion values
				"PERS tooldata tBad3:=[TRUE,[[0,0,9E+09],[1,0,0,0]],[1,[0,0,1],[1,0,0,0],0,0,0]];",   // 9E9 in the TCP
				"PERS tooldata tBad4:=[TRUE,[[0,0,100],[1,0,0,0]],[1,[0,0],[1,0,0,0],0,0,0]];",       // load: 2 cog values
				"PERS loaddata lBad:=[1,[0,0,1],[1,0,0,0],0,0];",
				"PERS wobjdata wBad:=[FALSE,TRUE,\"\",[[0,0,0],[1,0,0,0]]];",
				"CONST robtarget pBad1:=[[0,0,0],[1,0,0,0],[0,0,0,0]];",
				"CONST robtarget pBad2:=[[0,0],[1,0,0,0],[0,0,0,0],[9E+09,9E+09,9E+09,9E+09,9E+09,9E+09]];",
				"CONST jointtarget jBad:=[[0,0,0,0,0,0]];",
				"PERS spotdata spBad:=[1,2,3];",
				"PERS beaddata bBad:=[\"x\",1,2,0,0,-1];",
				"PERS gundata gBad:=[1,1,TRUE,TRUE];" };
			using (CTestStudy study = new CTestStudy())
			{
				CApGalleTorControllerServices services = Services(study, new[] { "PERS num nBefore:=1;" }
					.Concat(bad).Concat(new[] { "PERS num nAfter:=2;" }).ToArray());
				CApGalleTorRobot robot = services.Robot;
				foreach (string decl in bad)
				{
					Assert.ThrowsAny<COlpUtilWrongStringFormatException>(() => robot.CreateData(decl, "DATA"));
				}
				Assert.True(robot.GetDataByName("nBefore") != null && robot.GetDataByName("nAfter") != null);
				Assert.All(bad, decl => Assert.Null(robot.GetDataByName(decl.Split(' ', ':')[2])));
				Assert.Equal(bad, services.ReportedMessages.Where(m => m.Key == "UP_INVALID_DATA_DEFINITION")
					.Select(m => m.Text.Replace("Invalid data definition: ", "")));
			}
		}

		[Fact]
		public void EqualsComparesValuesWithinTheirTolerancesAndTheDeclarationRange()
		{
			using (CTestStudy study = new CTestStudy())
			{
				CApGalleTorRobot robot = Services(study).Robot;
				Func<string, string, bool> eq = (a, b) =>
				{
					bool ab = robot.CreateData(a, "DATA").Equals(robot.CreateData(b, "DATA"));
					Assert.Equal(ab, robot.CreateData(b, "DATA").Equals(robot.CreateData(a, "DATA")));
					return ab;
				};
				const string T = "PERS tooldata t:=[TRUE,[[0,0,{0}],[1,0,0,0]],[1.5,[0,0,{1}],[1,0,0,0],0,0,0]];";
				const string W = "PERS wobjdata w:=[FALSE,{0},\"{1}\",[[0,0,0],[1,0,0,0]],[[0,0,0],[1,0,0,0]]];";
				const string P = "CONST robtarget p:=[[{0},0,800],[0,0,{1},0],[{2}],[9E+09,9E+09,9E+09,9E+09,9E+09,{3}]];";
				const string J = "CONST jointtarget j:=[[{0},10,20,0,45,90,{1}],[{2},9E+09,9E+09,9E+09,9E+09,9E+09]];";

				Assert.True(eq("CONST speeddata v:=[100,500,5000,1000];", "CONST speeddata v:=[100.009,499.991,5000,1000];"));
				Assert.False(eq("CONST speeddata v:=[100,500,5000,1000];", "CONST speeddata v:=[100.02,500,5000,1000];"));
				Assert.False(eq("CONST speeddata v:=[100,500,5000,1000];", "PERS speeddata v:=[100,500,5000,1000];"));
				Assert.True(eq("CONST zonedata z:=[FALSE,10,15,15,1.5,15,1.5];", "CONST zonedata z:=[FALSE,10.009,15,15,1.5,15,1.491];"));
				Assert.False(eq("CONST zonedata z:=[FALSE,10,15,15,1.5,15,1.5];", "CONST zonedata z:=[TRUE,10,15,15,1.5,15,1.5];"));
				Assert.True(eq(string.Format(T, 100, 50), string.Format(T, 100.009, 50.0009)));
				Assert.False(eq(string.Format(T, 100, 50), string.Format(T, 100.02, 50)));
				Assert.False(eq(string.Format(T, 100, 50), string.Format(T, 100, 50.002)));
				Assert.True(eq(string.Format(W, "TRUE", "A"), string.Format(W, "TRUE", "B"))); // ufmec counts only when ufprog is FALSE
				Assert.False(eq(string.Format(W, "FALSE", "A"), string.Format(W, "FALSE", "B")));
				Assert.True(eq(string.Format(P, 500, 1, "0,0,0,0", "9E+09"), string.Format(P, 500.009, 1.000009, "0,0,0,0", "9e+09")));
				Assert.False(eq(string.Format(P, 500, 1, "0,0,0,0", "9E+09"), string.Format(P, 500.02, 1, "0,0,0,0", "9E+09")));
				Assert.False(eq(string.Format(P, 500, 1, "0,0,0,0", "9E+09"), string.Format(P, 500, 1.00002, "0,0,0,0", "9E+09")));
				Assert.False(eq(string.Format(P, 500, 1, "0,0,0,0", "9E+09"), string.Format(P, 500, 1, "0,0,1,0", "9E+09")));
				Assert.True(eq(string.Format(J, 0, 5, "9E+09"), string.Format(J, 0.0009, 7, "9e+09"))); // 7th value: no robot axis
				Assert.False(eq(string.Format(J, 0, 5, "9E+09"), string.Format(J, 0.002, 5, "9E+09")));
				Assert.False(eq(string.Format(J, 0, 5, "9E+09"), string.Format(J, 0, 5, "0")));
				Assert.True(eq("PERS spotdata s:=[1,2,3.5,4];", "PERS spotdata s:=[1,2,3.50,4];"));
				Assert.False(eq("PERS spotdata s:=[1,2,3.5,4];", "PERS spotdata s:=[1,2,3.51,4];"));
				Assert.False(eq("PERS num n:=1;", "PERS num n:=1.0001;"));
				Assert.False(eq("VAR string s:=\"a\";", "VAR string s:=\"A\";"));

				// data defined by reference compares the referenced name, never a value
				foreach (string type in new[] { "speeddata", "zonedata", "tooldata", "wobjdata", "loaddata", "robtarget", "jointtarget", "num", "spotdata" })
				{
					Assert.True(eq("CONST " + type + " d:=a;", "CONST " + type + " d:=a;"), type);
					Assert.False(eq("CONST " + type + " d:=a;", "CONST " + type + " d:=b;"), type);
				}
				Assert.False(eq("CONST tooldata d:=a;", string.Format(T, 100, 50)));
			}
		}

		[Fact]
		public void LocalDataShadowsTheModulesDataUntilRemovedAndIsKeptOnTheRobot()
		{
			using (CTestStudy study = new CTestStudy())
			{
				CApGalleTorControllerServices services = Services(study, "CONST speeddata vShared:=[100,500,5000,1000];",
					"PROC main()", "  VAR num nInRoutine:=1;", "ENDPROC");
				CApGalleTorRobot robot = services.Robot;
				CApGalleTorSpeedData module = robot.GetSpeedDataByName("vShared");
				Assert.Equal("DATA", module.Module);
				Assert.Equal("vShared (DATA)", module.DecoratedName);
				Assert.Null(robot.GetDataByName("nInRoutine")); // routine data is not the robot's
				Assert.True(string.IsNullOrEmpty(robot.LocalDataDefinitions));

				robot.AddLocalData(robot.CreateData("CONST speeddata vShared:=[150,500,5000,1000];", "OTHER"));
				robot.AddLocalData(robot.CreateData("CONST speeddata vShared:=[200,500,5000,1000];", "OTHER")); // replaces
				CApGalleTorSpeedData local = robot.GetSpeedDataByName("vShared");
				Assert.Equal(new object[] { 200.0, "", "vShared" }, new object[] { local.VTcp, local.Module, local.DecoratedName });
				Assert.Equal("CONST speeddata vShared:=[200.00,500.00,5000.00,1000.00];", robot.LocalDataDefinitions.Trim());
				Assert.Equal(new[] { "vShared", "vShared (DATA)" }, robot.GetAllAvailableSpeedDataNames().Cast<string>());

				// the local data is kept on the study's robot: the next app of that robot finds it
				CApGalleTorRobot again = Program.CreateControllerServices(robot.Robot).Robot;
				Assert.Equal(200, again.GetSpeedDataByName("vShared").VTcp);

				Assert.True(robot.RemoveLocalDataByName("vShared"));
				Assert.False(robot.RemoveLocalDataByName("vShared"));
				Assert.Equal("DATA", robot.GetSpeedDataByName("vShared").Module);
				Assert.True(string.IsNullOrEmpty(robot.LocalDataDefinitions));
			}
		}
	}
}
