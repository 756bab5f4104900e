using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Host;
using Tecnomatix.Engineering;
using TxEuGalleTor.Common;
using TxEuGalleTor.Download;
using TxEuGalleTor.Upload;
using TxEuOlpUtil;
using Xunit;

namespace TxEuGalleTor.Tests
{
	/// <summary>The upload of a RAPID module into robotic operations, through the host's entry, on modules made here.</summary>
	public class UploadTests
	{
		/// <summary>The robot's system module: its data are known to the robot.</summary>
		private const string C_SYSTEM_MODULE = "MODULE user(SYSMODULE)\n"
			+ "  PERS tooldata gun1:=[TRUE,[[0,0,350],[1,0,0,0]],[25,[0,0,150],[1,0,0,0],0,0,0]];\n"
			+ "  PERS wobjdata table:=[FALSE,TRUE,\"\",[[1200,0,600],[1,0,0,0]],[[0,0,0],[1,0,0,0]]];\n"
			+ "  CONST speeddata vSlow:=[100,500,5000,1000];\n"
			+ "  CONST zonedata z10:=[FALSE,10,15,15,1.5,15,1.5];\n"
			+ "  CONST zonedata zFine2:=[FALSE,2,3,3,0.3,3,0.3];\n"
			+ "  CONST zonedata fine:=[TRUE,0,0,0,0,0,0];\n"
			+ "  CONST robtarget pHome:=[[1000,0,1200],[0,0,1,0],[0,0,0,0],[9E+09,9E+09,9E+09,9E+09,9E+09,9E+09]];\n"
			+ "ENDMODULE\n";

		private const string C_ROBOT = "robot R1 folder=R1 joints=6\nparam ABB_CONTROLLER_VERSION \"6.0 RW6\"\n"
			+ "localdata \"CONST speeddata v200:=[200,500,5000,1000];\"\n";

		private const string C_PROCESS_DATA = "  PERS gundata gunA:=[1,1,TRUE,TRUE,0,0,0,0,0.1,0.1,0.1,0.1,0,0,0,0,0.2];\n"
			+ "  PERS spotdata spA:=[1,1,2,0];\n"
			+ "  PERS seamdata smA:=[0.5,0.5,[5,0,24,120,0,0,0,0,0],0,0,0,0,0,[5,0,24,120,0,0,0,0,0],0,1,[5,0,24,120,0,0,0,0,0],0,0,[5,0,24,120,0,0,0,0,0],0];\n"
			+ "  PERS welddata wdA:=[6,0,[5,0,24,120,0,0,0,0,0],[5,0,24,120,0,0,0,0,0]];\n";

		/// <summary>A robtarget declaration pointing down (q [0,0,1,0]: 180 degrees about y).</summary>
		private static string Target(string name, string xyz, string config = "0,0,0,0")
			=> "  CONST robtarget " + name + ":=[[" + xyz + "],[0,0,1,0],[" + config + "],[9E+09,9E+09,9E+09,9E+09,9E+09,9E+09]];\n";

		private sealed class CResult
		{
			public CStudy Study; public CApGalleTorUpload Upload;
			public List<string> Keys { get { return CTestStudy.Keys(Upload); } }
			public TxRoboticOperation Op(string name) { Assert.True(Study.Operations.ContainsKey(name), "no operation " + name); return Study.Operations[name]; }
			public bool Has(string key, string text) { return Upload.ReportedMessages.Any(m => m.Key == key && m.Text.Contains(text)); }
			public Dictionary<string, string> Attributes(TxRoboticLocationOperation l) { return Program.PackageAttributes(Upload, l).ToDictionary(p => p.Key, p => p.Value); }
		}

		/// <summary>Writes the robot's folder and the module (none: the file is missing), loads the robot with the test's
		/// settings and uploads the module as the host does, behind the refused licence check.</summary>
		private static CResult Upload(CTestStudy study, string settings, string module, string name = "Cell")
		{
			study.Write("R1/user.sys", C_SYSTEM_MODULE);
			CStudy s = study.Load(C_ROBOT + settings);
			string file = module == null ? Path.Combine(study.Folder, name + ".mod") : study.Write(name + ".mod", module);
			CResult r = new CResult { Study = s, Upload = Program.Upload(s, s.Robots["R1"], file) };
			Assert.False(r.Upload.CheckLicense());
			return r;
		}

		private static TxRoboticLocationOperation[] Locs(TxOperation op) => op.Children.OfType<TxRoboticLocationOperation>().ToArray();
		private static string Motion(TxRRSMotionType t) => ((int)t).ToString(CultureInfo.InvariantCulture);

		/// <summary>An attribute of a host object as text (an enum as its number).</summary>
		private static string Attr(TxObject o, string key)
			=> o.GetParameter(key) is Enum e ? Convert.ToInt32(e).ToString() : Convert.ToString(o.GetParameter(key), CultureInfo.InvariantCulture);

		private static void AssertAt(TxTransformation expected, TxTransformation actual, string what)
			=> Assert.True(Enumerable.Range(0, 12).All(k => Math.Abs(expected[k / 4, k % 4] - actual[k / 4, k % 4]) < 1e-3), what + ": expected " + expected + ", got " + actual);

		/// <summary>A frame (mm, degrees RPY XYZ).</summary>
		private static TxTransformation T(double x, double y, double z, double rx, double ry, double rz)
			=> new TxTransformation(new TxVector(x, y, z), new TxVector(rx, ry, rz) * (Math.PI / 180), TxTransformation.TxRotationType.RPY_XYZ);

		[Fact]
		public void EachProcedureBecomesTheOperationOfItsKindUnderAProgramNamedAfterTheFile()
		{
			using (CTestStudy study = new CTestStudy())
			{
				CResult r = Upload(study, "", "MODULE Cell\n" + C_PROCESS_DATA + "  PERS beaddata bd1:=[\"Bead\",1.5,2,0,1,-1,1];\n"
					+ Target("w1", "1000,0,800") + Target("w2", "1000,100,800") + Target("s1", "1000,0,800") + Target("s2", "1100,0,800") + Target("s3", "1200,0,800")
					+ "  PROC main()\n    Path;\n    Spots;\n    Seams;\n  ENDPROC\n"
					+ "  LOCAL PROC Path()\n    MoveJ w1,v200,z10,gun1;\n    MoveL w2,v200,z10,gun1;\n  ENDPROC\n"
					+ "  PROC Spots()\n    SpotL w1,v200,gunA,spA,gun1;\n    SpotJ w2,v200,gunA,spA\\Retract,gun1;\n  ENDPROC\n"
					+ "  LOCAL PROC Seams()\n    MoveL s1,v200,z10,gun1;\n    ArcLStart s1,v200,smA,wdA,fine,gun1;\n"
					+ "    ArcL s2,v200,smA,wdA,z10,gun1;\n    ArcLEnd s3,v200,smA,wdA,fine,gun1;\n"
					+ "    DispL \\On, s1,v200,bd1,z10,gun1;\n    DispL \\Off, s2,v200,bd1,fine,gun1;\n    MoveL s3,v200,z10,gun1;\n  ENDPROC\nENDMODULE\n");

				Assert.Equal(new[] { "main", "Path", "Spots", "Seams" }, r.Study.Programs["Cell"].Children.Select(o => ((TxObject)o).Name));
				Assert.Same(r.Study.Robots["R1"], r.Study.Programs["Cell"].Robot);
				// storage type: 1 LOCAL PROC, 2 PROC
				Assert.Equal(new[] { "2", "1", "2", "1" }, new[] { "main", "Path", "Spots", "Seams" }.Select(n => Attr(r.Op(n), "ABB_OPERATION_STORAGE_TYPE")));

				// calls only: a scheduler operation holding the calls
				TxRoboticOperation main = r.Op("main");
				Assert.Equal(TxRoboticOperationKind.Scheduler, main.Kind);
				Assert.Equal(new[] { "Path", "Spots", "Seams" }, main.Commands.Select(c => c.Text));
				Assert.Empty(main.Children);

				// via motions: the code's design uploads them as a weld operation of process Spot, with via locations
				TxRoboticOperation path = r.Op("Path");
				Assert.Equal(TxRoboticOperationKind.Weld, path.Kind);
				Assert.Equal(((int)EnumOlpUtilProcess.Spot).ToString(), Attr(path, "OLP_PROCESS"));
				Assert.Equal(new[] { "w1", "w2" }, Locs(path).Select(l => l.Name));
				Assert.All(Locs(path), l => Assert.Equal(TxRoboticLocationKind.Via, l.LocationKind));
				Assert.Equal(new[] { Motion(TxRRSMotionType.Joint), Motion(TxRRSMotionType.Linear) }, Locs(path).Select(l => Attr(l, "RRS_MOTION_TYPE")));

				// spot motions: weld locations with their gun and spot data; \Retract opens the gun
				TxRoboticOperation spots = r.Op("Spots");
				Assert.Equal(TxRoboticOperationKind.Weld, spots.Kind);
				TxRoboticLocationOperation[] w = Locs(spots);
				Assert.Equal(new[] { "w1", "w2" }, w.Select(l => l.Name));
				Assert.All(w, l => Assert.Equal(new[] { "Weld", "gunA", "spA", "v200", ((int)EnumOlpUtilProcess.Spot).ToString() },
					new[] { l.LocationKind.ToString(), Attr(l, "S4_GUN"), Attr(l, "S4_SPOT"), Attr(l, "S4_SPEED_NAME"), Attr(l, "OLP_PROCESS") }));
				Assert.Equal(new[] { Motion(TxRRSMotionType.Linear), Motion(TxRRSMotionType.Joint) }, w.Select(l => Attr(l, "RRS_MOTION_TYPE")));
				Assert.Equal(new[] { (int)EnumOlpUtilSwGunState.SemiOpen, (int)EnumOlpUtilSwGunState.Open }, w.Select(l => Convert.ToInt32(l.GetParameter("OLP_SW_GUN_STATE"))));

				// seam motions: a continuous operation, the via motions around the seam its own locations, the seam run a
				// seam sub-operation {op}Seam1 whose locations carry the seam and weld data; a seam that starts where the
				// last one ends is the next sub-operation, each of its own process
				TxRoboticOperation seams = r.Op("Seams");
				Assert.Equal(TxRoboticOperationKind.Continuous, seams.Kind);
				Assert.Equal(new[] { "s1", "SeamsSeam1", "SeamsSeam2", "s3" }, seams.Children.Select(o => ((TxObject)o).Name));
				Assert.Equal(new[] { EnumOlpUtilProcess.ArcWeld, EnumOlpUtilProcess.Dispensing }.Select(p => ((int)p).ToString()),
					new[] { "SeamsSeam1", "SeamsSeam2" }.Select(n => Attr(r.Op(n), "OLP_PROCESS")));
				Assert.All(Locs(seams), l => Assert.Equal(TxRoboticLocationKind.Via, l.LocationKind));
				TxRoboticOperation seam1 = r.Op("SeamsSeam1");
				Assert.Equal(TxRoboticOperationKind.Seam, seam1.Kind);
				TxRoboticLocationOperation[] s = Locs(seam1);
				Assert.Equal(new[] { "s1", "s2", "s3" }, s.Select(l => l.Name));
				Assert.Equal(new[] { "fine", "z10", "fine" }, s.Select(l => Attr(l, "RRS_ZONE_NAME")));
				Assert.All(s, l => Assert.Equal(new[] { "Seam", "smA", "wdA" }, new[] { l.LocationKind.ToString(), Attr(l, "S4_SEAM_NAME"), Attr(l, "S4_WELD_NAME") }));
				AssertAt(T(1100, 0, 800, 0, 180, 0), s[1].AbsoluteLocation, "s2");

				Assert.DoesNotContain(r.Upload.ReportedMessages, m => m.Severity != "Note" && m.Key != "LICENSE_NOT_AVAILABLE");
			}
		}

		[Fact]
		public void LocationsTakeTheirTargetsInTheirWobjTheirToolCommandsAndMotionSettings()
		{
			using (CTestStudy study = new CTestStudy())
			{
				const string inline = "[0,0,1,0],[0,0,0,0],[9E+09,9E+09,9E+09,9E+09,9E+09,9E+09]]";
				CResult r = Upload(study, "", "MODULE Cell\n"
					+ "  PERS wobjdata wRot:=[FALSE,TRUE,\"\",[[100,200,300],[0.707107,0,0,0.707107]],[[10,0,0],[1,0,0,0]]];\n"
					+ Target("pA", "1000,0,1200") + Target("pB", "0,100,200", "0,-1,0,0")
					+ "  CONST jointtarget jA:=[[0,10,20,0,45,90],[9E+09,9E+09,9E+09,9E+09,9E+09,9E+09]];\n"
					+ "  PROC Path()\n    TPWrite \"start\";\n    MoveJ pA,v200,z10,gun1;\n    WaitTime 0.5;\n    SetDO do1,1;\n"
					+ "    VelSet 50,800;\n    MoveL pB,v200,z10,gun1\\WObj:=wRot;\n"
					+ "    MoveL [[1100,0,900]," + inline + ",v200,fine,gun1;\n    MoveL [[1200,0,900]," + inline + ",v200,fine,gun1\\WObj:=table;\n"
					+ "    MoveL pHome,v200,fine,gun1;\n    MoveAbsJ jA,v200,fine,gun1;\n  ENDPROC\nENDMODULE\n");

				TxRoboticOperation op = r.Op("Path");
				TxRoboticLocationOperation[] l = Locs(op);
				Assert.Equal(new[] { "pA", "pB", "p1", "p2", "pHome", "jA" }, l.Select(x => x.Name));

				// positions: named targets, a target relative to its wobj (absolute = uframe * oframe * target), inline
				// targets named p1, p2 (declared INLINE: storage 1, named ones CONST: 2), a target of the system module
				AssertAt(T(1000, 0, 1200, 0, 180, 0), l[0].AbsoluteLocation, "pA");
				AssertAt(T(100, 200, 300, 0, 0, 90) * T(10, 0, 0, 0, 0, 0) * T(0, 100, 200, 0, 180, 0), l[1].AbsoluteLocation, "pB");
				Assert.Equal("0,-1,0,0", l[1].RobotConfigurationData.Text);
				AssertAt(T(1100, 0, 900, 0, 180, 0), l[2].AbsoluteLocation, "p1");
				AssertAt(T(1200, 0, 600, 0, 0, 0) * T(1200, 0, 900, 0, 180, 0), l[3].AbsoluteLocation, "p2");
				Assert.Equal(new[] { "2", "2", "1", "1" }, l.Take(4).Select(x => Attr(x, "ABB_RAPID_STORAGE_TYPE")));
				AssertAt(T(1000, 0, 1200, 0, 180, 0), l[4].AbsoluteLocation, "pHome");
				Assert.Contains("ABB_UP_ROBTARGET_DEFINITION_FROM_SYSTEM_MODULE", r.Keys);
				// MoveAbsJ: a joint move to the robot's pose of the jointtarget (radians)
				Assert.Equal("jA", Attr(l[5], "OLP_POSE_TARGET_NAME"));
				Assert.Equal(Motion(TxRRSMotionType.Joint), Attr(l[5], "RRS_MOTION_TYPE"));
				Assert.Equal(new double[] { 0, 10, 20, 0, 45, 90 }, r.Study.Robots["R1"].GetPoseByName("jA").PoseData.JointValues.Cast<double>().Select(v => Math.Round(v * 180 / Math.PI, 6)));

				// tool and wobj, speed and zone
				Assert.Equal(new Dictionary<string, string> { { "tool", "gun1" } }, r.Attributes(l[0]));
				Assert.Equal(new Dictionary<string, string> { { "tool", "gun1" }, { "wobj", "wRot" } }, r.Attributes(l[1]));
				Assert.Equal("table", r.Attributes(l[3])["wobj"]);
				Assert.Equal(new[] { "v200", "z10" }, new[] { Attr(l[1], "S4_SPEED_NAME"), Attr(l[1], "RRS_ZONE_NAME") });

				// commands: before any location on the operation, else on the location they follow; VelSet becomes
				// attributes of the next location and its command is not kept
				Assert.Equal(new[] { "TPWrite \"start\"" }, op.Commands.Select(c => c.Text));
				Assert.Equal(new[] { "WaitTime 0.5", "SetDO do1,1" }, l[0].Commands.Select(c => c.Text));
				Assert.All(l.Skip(1), x => Assert.Empty(x.Commands));
				Assert.Equal(new[] { "50", "800" }, new[] { Attr(l[1], "RRS_OVERRIDE_SPEED"), Attr(l[1], "S4_MAX_SPEED") });
				Assert.True(l[0].GetParameter("RRS_OVERRIDE_SPEED") == null && l[2].GetParameter("RRS_OVERRIDE_SPEED") == null);
			}
		}

		[Fact]
		public void ADownloadedProgramUploadsBackToTheSameLocationsAndAttributes()
		{
			using (CTestStudy study = new CTestStudy())
			{
				// the process data are the robot's local data
				string data = string.Concat(C_PROCESS_DATA.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(d => "localdata \"" + d.Trim() + "\"\n"));
				const string c = " config=0,0,0,0 tool=gun1 ";
				study.Write("R1/user.sys", C_SYSTEM_MODULE);
				// the package's templates, given to the robot's folder (xunit shadow-copies the package)
				string templates = Path.Combine(Path.GetDirectoryName(new Uri(typeof(CApGalleTorDownload).Assembly.CodeBase).LocalPath), "Templates");
				foreach (string t in Directory.GetFiles(templates, "default.t*"))
					File.Copy(t, Path.Combine(study.Folder, "R1", Path.GetFileName(t)), true);
				CStudy original = study.Load(C_ROBOT + data + "program P1 robot=R1\n"
					+ "operation Op1 via program=P1\n"
					+ "location A via 1000 0 1200 0 180 0 motion=joint" + c + "S4_SPEED_NAME=vSlow RRS_ZONE_NAME=z10 RRS_OVERRIDE_SPEED=50 S4_MAX_SPEED=800\n"
					+ "command \"WaitTime 0.5\"\n"
					+ "location B via 1200 100 800 0 180 30 motion=linear config=0,-1,0,0 tool=gun1 wobj=table S4_SPEED_NAME=v200 RRS_ZONE_NAME=zFine2\n"
					+ "location C1 via 1300 150 800 0 180 0 motion=circular config=0,-1,0,0 tool=gun1 wobj=table S4_SPEED_NAME=v200 RRS_ZONE_NAME=z10\n"
					+ "location C2 via 1300 250 800 0 180 0 motion=circular config=0,-1,0,0 tool=gun1 wobj=table S4_SPEED_NAME=v200 RRS_ZONE_NAME=z10\n"
					+ "operation Spot1 weld program=P1\n"
					+ "location W1 weld 1000 0 800 0 180 0 motion=linear" + c + "S4_SPEED_NAME=v200 S4_SPOT=spA S4_GUN=gunA\n"
					+ "location W2 weld 1000 100 800 0 180 0 motion=joint" + c + "S4_SPEED_NAME=v200 S4_SPOT=spA S4_GUN=gunA\n"
					+ "operation Cont1 continuous program=P1\n"
					+ "operation Seam1 seam parent=Cont1\n"
					+ "location S1 seam 1000 0 800 0 180 0 motion=linear" + c + "process=ArcWeld S4_SPEED_NAME=v200 RRS_ZONE_NAME=fine S4_SEAM_NAME=smA S4_WELD_NAME=wdA\n"
					+ "location S2 seam 1100 0 800 0 180 0 motion=linear" + c + "process=ArcWeld S4_SPEED_NAME=v200 RRS_ZONE_NAME=z10 S4_SEAM_NAME=smA S4_WELD_NAME=wdA\n"
					+ "location S3 seam 1200 0 800 0 180 0 motion=linear" + c + "process=ArcWeld S4_SPEED_NAME=v200 RRS_ZONE_NAME=fine S4_SEAM_NAME=smA S4_WELD_NAME=wdA\n");
				CApGalleTorDownload download = Program.CreateDownload(original, "P1", null);
				string module = File.ReadAllText(Assert.Single(download.DownloadPrograms(Directory.CreateDirectory(Path.Combine(study.Folder, "out")).FullName)));

				CResult r = Upload(study, data, module, "P1");
				Assert.DoesNotContain(r.Upload.ReportedMessages, m => m.Key != "LICENSE_NOT_AVAILABLE");
				string[] keys = { "RRS_MOTION_TYPE", "S4_SPEED_NAME", "RRS_ZONE_NAME", "RRS_OVERRIDE_SPEED", "S4_MAX_SPEED", "S4_SPOT", "S4_GUN", "S4_SEAM_NAME", "S4_WELD_NAME" };
				Func<COlpUtilApplicationLayer, TxRoboticLocationOperation, string> describe = (app, l) => string.Join(" ", new[] { l.Name, l.LocationKind.ToString(), l.RobotConfigurationData.Text }
					.Concat(keys.Select(k => k + "=" + Attr(l, k))).Concat(Program.PackageAttributes(app, l).Select(p => p.Key + "=" + p.Value)).Concat(l.Commands.Select(x => x.Text)));
				foreach (string opName in new[] { "Op1", "Spot1", "Cont1" })
				{
					TxRoboticLocationOperation[] before = Flatten(original.Operations[opName]).ToArray(), after = Flatten(r.Op(opName)).ToArray();
					Assert.Equal(before.Select(l => describe(download, l)), after.Select(l => describe(r.Upload, l)));
					for (int i = 0; i < before.Length; i++) AssertAt(before[i].AbsoluteLocation, after[i].AbsoluteLocation, before[i].Name);
				}
			}
		}

		/// <summary>The locations of an operation and of its sub-operations, in order.</summary>
		private static IEnumerable<TxRoboticLocationOperation> Flatten(TxOperation op)
			=> op.Children.SelectMany(o => o is TxRoboticLocationOperation l ? new[] { l } : Flatten((TxOperation)o));

		[Fact]
		public void ProgramDataAreAddedOrOverwriteLocalDataAsTheRobotSaysAndNeverASystemModulesData()
		{
			using (CTestStudy study = new CTestStudy())
			{
				const string local = "localdata \"PERS tooldata tLocal:=[TRUE,[[0,0,100],[1,0,0,0]],[5,[0,0,50],[1,0,0,0],0,0,0]];\"\n";
				string module = "MODULE Cell\n"
					+ "  CONST speeddata v200:=[250,500,5000,1000];\n"
					+ "  PERS tooldata tLocal:=[TRUE,[[0,0,120],[1,0,0,0]],[5,[0,0,50],[1,0,0,0],0,0,0]];\n"
					+ "  CONST speeddata vNew:=[400,500,5000,1000];\n"
					+ "  CONST zonedata z10:=[FALSE,11,15,15,1.5,15,1.5];\n"
					+ "  CONST zonedata zFine2:=[FALSE,2,3,3,0.3,3,0.3];\n"
					+ Target("pA", "1000,0,1200")
					+ "  PROC Path()\n    MoveL pA,v200,z10,tLocal;\n    MoveL pA,vNew,zFine2,tLocal;\n  ENDPROC\nENDMODULE\n";

				// the robot keeps its local data: notes only
				CResult keep = Upload(study, local, module);
				CApGalleTorRobot robot = keep.Upload.Robot;
				Assert.True(keep.Has("ABB_UP_PROGRAM_DATA_WILL_NOT_OVERWRITE_LOCAL_DATA", "v200") && keep.Has("ABB_UP_PROGRAM_DATA_WILL_NOT_OVERWRITE_LOCAL_DATA", "tLocal"));
				Assert.Equal(200, robot.GetSpeedDataByName("v200").VTcp);
				Assert.Equal(100, robot.GetToolDataByName("tLocal").Tcp.Translation.Z);
				// missing from the robot: added to its local data
				Assert.True(keep.Has("ABB_UP_PROGRAM_DATA_ADDED_TO_LOCAL_DATA_DEFINITIONS", "vNew"));
				Assert.Contains("CONST speeddata vNew:=[400.00,500.00,5000.00,1000.00];", robot.LocalDataDefinitions);
				Assert.Contains("DATA_DEFINITIONS_RELOAD_REQUIRED", keep.Keys);
				// differing from a system module's data: the program's definition ignored; equal to it: nothing said
				Assert.True(keep.Has("ABB_UP_PROGRAM_DATA_DIFFERENT_FROM_EXISTING_LIB_DATA_NEW_DEFINITION_IGNORED", "z10"));
				Assert.Equal(10, robot.GetZoneDataByName("z10").PathZoneTcp);
				Assert.DoesNotContain("z10", robot.LocalDataDefinitions);
				Assert.DoesNotContain(keep.Upload.ReportedMessages, m => m.Text.Contains("zFine2"));
				// the locations name their data either way
				Assert.Equal(new[] { "v200 z10", "vNew zFine2" }, Locs(keep.Op("Path")).Select(l => Attr(l, "S4_SPEED_NAME") + " " + Attr(l, "RRS_ZONE_NAME")));

				// the robot updates its local motion data (and not its tool data): v200 overwritten, tLocal kept
				CResult update = Upload(study, local + "param ABB_UPDATE_LOCAL_MOTION_DATA 1\n", module);
				robot = update.Upload.Robot;
				Assert.Contains(update.Upload.ReportedMessages, m => m.Key == "ABB_UP_PROGRAM_DATA_WILL_OVERWRITE_LOCAL_DATA" && m.Text.Contains("v200") && m.Severity == "Warning");
				Assert.Equal(250, robot.GetSpeedDataByName("v200").VTcp);
				Assert.True(update.Has("ABB_UP_PROGRAM_DATA_WILL_NOT_OVERWRITE_LOCAL_DATA", "tLocal"));
				Assert.Equal(100, robot.GetToolDataByName("tLocal").Tcp.Translation.Z);
			}
		}

		[Fact]
		public void HarmlessMistakesAreReportedAndTheRestIsUploaded()
		{
			using (CTestStudy study = new CTestStudy())
			{
				CResult r = Upload(study, "", "MODULE Cell\n" + C_PROCESS_DATA + Target("w1", "1000,0,800") + Target("w2", "1000,100,800")
					+ "  PROC Spots()\n    SpotL w1,v200,gunA,spA,gun1;\n    NutL w2,v200,5,gun1;\n    SpotJ w2,v200,gunA,spA,gun1;\n  ENDPROC\n"
					+ "  PROC Path()\n    MoveL pNowhere,v200,z10,gun1;\n    MoveL w1,v200,z10,gun1;\n  ENDPROC\n"
					+ "  PROC Mixed()\n    SpotL w1,v200,gunA,spA,gun1;\n    ArcL w2,v200,smA,wdA,z10,gun1;\n  ENDPROC\nENDMODULE\n");

				// a nut weld line in a spot procedure: a linear weld location with its weld program number
				Assert.Equal(new[] { "w1", "w2", "w2" }, Locs(r.Op("Spots")).Select(l => l.Name));
				Assert.Equal(new[] { Motion(TxRRSMotionType.Linear), "5" }, new[] { "RRS_MOTION_TYPE", "S4_WELD_PROGRAM_NUMBER" }.Select(k => Attr(Locs(r.Op("Spots"))[1], k)));
				Assert.Equal(Motion(TxRRSMotionType.Joint), Attr(Locs(r.Op("Spots"))[2], "RRS_MOTION_TYPE"));
				// a robtarget declared nowhere: reported, the location still made
				Assert.True(r.Has("UP_LOCATION_COORDINATES_NOT_FOUND", "pNowhere"));
				Assert.Equal(new[] { "pNowhere", "w1" }, Locs(r.Op("Path")).Select(l => l.Name));
				// spot and seam motions in one procedure: that procedure is not uploaded
				Assert.True(r.Has("UPLOAD_FAILED_MIX_OF_DIFFERENT_OPERATION_TYPES", "Mixed") && r.Has("UPLOAD_PROCEDURE_FAILED", "Mixed"));
				Assert.Equal(new[] { "Spots", "Path" }, r.Study.Programs["Cell"].Children.Select(o => ((TxObject)o).Name));

				// a file that can't be opened: reported, no program
				CResult missing = Upload(study, "", null, "Missing");
				Assert.True(missing.Has("CANNOT_OPEN_FILE_FOR_READING", "Missing.mod"));
				Assert.True(missing.Study.Programs.Count == 0 && missing.Study.Operations.Count == 0);
			}
		}
	}
}
