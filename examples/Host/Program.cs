// The host's part: stands in for Process Simulate. It loads a study, creates the package's real classes as the
// host would, asks the framework's licence check (which the host's licence service refuses) and then runs the
// job of the verb behind that check, printing what came back.
using System;
using System.Collections.Generic;
using System.Linq;
using Tecnomatix.Engineering;
using TxEuGalleTor.Common;
using TxEuGalleTor.ControllerServices;
using TxEuGalleTor.Download;
using TxEuGalleTor.MopSim;
using TxEuGalleTor.OlpEditor;
using TxEuGalleTor.RrsSim;
using TxEuGalleTor.RobotSetup;
using TxEuGalleTor.TeachPendant;
using TxEuGalleTor.Upload;
using TxEuGalleTor.VrcSim;
using TxEuOlpUtil;
using TxEuOlpUtil.Download;

namespace Host
{
	public static class Program
	{
		private const string C_STR_USAGE = @"usage: Host <verb> <study> [robot]
verbs:
  versions <study> [robot]       the controller versions the package supports
  manipulators <study> [robot]   the manipulator types of the robot's controller
  validate <study> [robot]       checks the robot's controller version against its RCS module
  download <study> <program> <output folder> [program to merge into]
                                 downloads a robotic program to RAPID (the robot's ABB_PROGRAM_TYPE: MOD, PRG, MERGE)
  upload <study> <file.mod|.modx|.prg> [robot] [saved.study]
                                 uploads a RAPID module into robotic operations, prints them (and saves the study)
  simulate <study> <program> rrs|mop|vrc [max seconds]
                                 simulates a robotic program with the RRS or MOP engine, or through the robot's
                                 virtual controller (its VRC settings: the server's host and port), and prints its
                                 trace; a VRC simulation runs until the time limit, as until the user stops it
  setup <study> [robot] [saved.study]
                                 opens the robot setup (a window: run under xvfb-run); when it is closed, writes the
                                 study back (to saved.study, else to standard output)
  olpedit <study> <program> [saved.study]
                                 opens the Path Editor of a robotic program with the package's OLP editor (a window:
                                 run under xvfb-run); when it is closed, writes the study back (to saved.study, else
                                 to standard output)
  teachpendant <study> <operation> [saved.study]
                                 opens the teach pendant on a robotic operation (a window: run under xvfb-run); when it
                                 is closed, writes the study back (to saved.study, else to standard output)";

		public static int Main(string[] args)
		{
			try
			{
				return Run(args);
			}
			catch (KeyNotFoundException e)
			{
				Console.Error.WriteLine(e.Message);
				return 1;
			}
		}

		private static int Run(string[] args)
		{
			if (args.Length < 2)
			{
				Console.Error.WriteLine(C_STR_USAGE);
				return 2;
			}
			COlpUtilApplicationLayer.MessageReported += m => { if (m.Severity != "Debug") Console.WriteLine("  [" + m + "]"); };
			if (!System.IO.File.Exists(args[1]))
			{
				Console.Error.WriteLine("Cannot open the study " + args[1] + " for reading.");
				return 1;
			}
			CStudy study = CStudy.Load(args[1]);
			switch (args[0].ToLowerInvariant())
			{
				case "download":
					if (args.Length < 4) break;
					return RunDownload(study, args[2], args[3], args.Length > 4 ? args[4] : null);
				case "simulate":
					if (args.Length < 4 || !new[] { "rrs", "mop", "vrc" }.Contains(args[3].ToLowerInvariant())) break;
					return RunSimulation(study, args[2], args[3], args.Length > 4 ? double.Parse(args[4], System.Globalization.CultureInfo.InvariantCulture) : 600);
				case "olpedit":
					if (args.Length < 3) break;
					return RunOlpEdit(study, args[2], args.Length > 3 ? args[3] : null);
				case "teachpendant":
					if (args.Length < 3) break;
					return RunTeachPendant(study, args[2], args.Length > 3 ? args[3] : null);
				case "upload":
					if (args.Length < 3) break;
					return RunUpload(study, args[2], args.Length > 3 ? args[3] : null, args.Length > 4 ? args[4] : null);
			}
			switch (args[0].ToLowerInvariant())
			{
				case "versions":
				case "manipulators":
				case "validate":
					return RunControllerServices(args[0].ToLowerInvariant(), RobotOf(study, args));
				case "setup":
					return RunSetup(study, RobotOf(study, args), args.Length > 3 ? args[3] : null);
				default:
					Console.Error.WriteLine(C_STR_USAGE);
					return 2;
			}
		}

		/// <summary>The robot named on the command line (after the study), else the study's first.</summary>
		private static TxRobot RobotOf(CStudy study, string[] args)
		{
			return args.Length > 2 ? Find(study.Robots, args[2], "robot") : study.Robots.Values.FirstOrDefault();
		}

		/// <summary>The study's object of a kind and name; one the study doesn't hold is reported in one line.</summary>
		private static T Find<T>(Dictionary<string, T> objects, string name, string kind)
		{
			T o;
			if (!objects.TryGetValue(name, out o)) throw new KeyNotFoundException(string.Format("The study has no {0} named {1}.", kind, name));
			return o;
		}

		/// <summary>Creates the package's controller services for the robot, as the robot's properties dialog does.</summary>
		public static CApGalleTorControllerServices CreateControllerServices(TxRobot robot)
		{
			CApGalleTorControllerServices services = new CApGalleTorAbbControllerServices();
			services.Init(robot);
			return services;
		}

		/// <summary>Sets the study's tool and wobj of locations as the OLP editor does, through the package.</summary>
		public static void ApplyLocationEdits(CStudy study, COlpUtilApplicationLayer app)
		{
			foreach (var edit in study.Edits)
			{
				if (app.RobotSystem == null || app.RobotSystem.Robot != edit.Key.ParentRoboticOperation.Robot) continue;
				CApGalleTorLocation loc = new CApGalleTorLocation(edit.Key, app);
				if (edit.Value.Key == "tool") loc.ToolDataName = edit.Value.Value;
				else loc.WobjDataName = edit.Value.Value;
			}
		}

		/// <summary>
		/// Creates the package's download for a program as the host does. A merge asks the user for the program to
		/// merge into: the host answers as the user would, with mergeFile (null: the user cancels).
		/// </summary>
		public static CApGalleTorDownload CreateDownload(CStudy study, string programName, string mergeFile)
		{
			CApGalleTorDownload download = new CApGalleTorAbbDownload();
			CUiOlpUtilOpenFileDialog.UserChoice = dlg => mergeFile;
			Action<UiOlpUtilProgramTemplateMerger> user = dlg =>
			{
				if (mergeFile == null) { dlg.Close(); return; }
				dlg.Browse();
				dlg.Confirm();
			};
			UiOlpUtilProgramTemplateMerger.DialogShown += user;
			try
			{
				download.Init(new TxObjectList { Find(study.Programs, programName, "program") });
			}
			finally
			{
				UiOlpUtilProgramTemplateMerger.DialogShown -= user;
				CUiOlpUtilOpenFileDialog.UserChoice = null;
			}
			ApplyLocationEdits(study, download);
			return download;
		}

		private static int RunDownload(CStudy study, string programName, string outputFolder, string mergeFile)
		{
			CApGalleTorDownload download = CreateDownload(study, programName, mergeFile);
			CheckLicense(download);
			System.IO.Directory.CreateDirectory(outputFolder);
			foreach (string file in download.DownloadPrograms(outputFolder))
			{
				Console.WriteLine("written: " + file);
				Console.WriteLine(System.IO.File.ReadAllText(file));
			}
			return 0;
		}

		/// <summary>
		/// Uploads a RAPID file for the robot as the host does: the operations are created in the study, under a
		/// program named after the file. Returns the package's upload.
		/// </summary>
		public static CApGalleTorUpload Upload(CStudy study, TxRobot robot, string file)
		{
			CApGalleTorUpload upload = new CApGalleTorAbbUpload();
			CheckLicense(upload);
			TxOperation parent = new TxCompoundOperation("Operations");
			COlpUtilRoboticProgram program = upload.UploadFile(robot, parent, file);
			if (program != null)
			{
				study.Programs[program.Name] = program.TxProgram;
				TxApplication.ActiveDocument.Objects.Add(program.TxProgram);
				AddOperations(study, program.TxProgram);
			}
			return upload;
		}

		private static void AddOperations(CStudy study, TxOperation parent)
		{
			foreach (ITxObject o in parent.Children)
			{
				TxRoboticOperation op = o as TxRoboticOperation;
				if (op == null) continue;
				study.Operations[op.Name] = op;
				AddOperations(study, op);
			}
		}

		/// <summary>The tool and wobj of a location, as the package names them.</summary>
		public static IEnumerable<KeyValuePair<string, string>> PackageAttributes(COlpUtilApplicationLayer app, TxRoboticLocationOperation l)
		{
			CApGalleTorLocation loc = new CApGalleTorLocation(l, app);
			if (loc.ToolDataName != null) yield return new KeyValuePair<string, string>("tool", loc.ToolDataName);
			if (loc.WobjDataName != null) yield return new KeyValuePair<string, string>("wobj", loc.WobjDataName);
		}

		private static int RunUpload(CStudy study, string file, string robotName, string savedStudy)
		{
			TxRobot robot = robotName == null ? study.Robots.Values.First() : Find(study.Robots, robotName, "robot");
			CApGalleTorUpload upload = Upload(study, robot, file);
			ApplyLocationEdits(study, upload);
			Console.WriteLine("operations created:");
			study.Save(Console.Out, l => PackageAttributes(upload, l), Environment.CurrentDirectory);
			if (savedStudy != null) SaveStudy(study, upload, savedStudy);
			return 0;
		}

		/// <summary>Writes the study back, with the tool and wobj of locations as the package names them.</summary>
		private static void SaveStudy(CStudy study, COlpUtilApplicationLayer app, string savedStudy)
		{
			using (System.IO.TextWriter w = savedStudy == null ? null : new System.IO.StreamWriter(savedStudy))
				study.Save(w ?? Console.Out, l => PackageAttributes(app, l), savedStudy == null ? Environment.CurrentDirectory : System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(savedStudy)));
			if (savedStudy != null) Console.WriteLine("study saved: " + savedStudy);
		}

		/// <summary>
		/// Simulates a program as Process Simulate does: creates the package's simulator (RRS or MOP engine) and the host's
		/// engine services for the program's robot, with the study's input signals; Init, the licence check (the
		/// simulation runs behind it), Start, then time steps until the simulation ends or maxTime; the study's answers
		/// answer the teach-pendant reads, as the user would. Returns the services,
		/// whose trace tells what happened.
		/// </summary>
		public static TxRobotSimulationEngineServicesProvider Simulate(CStudy study, string programName, string engine, double maxTime, Action<string> trace)
		{
			TxRoboticProgram program = Find(study.Programs, programName, "program");
			if (engine.ToLowerInvariant() == "vrc") return SimulateVrc(study, program, maxTime, trace);
			COlpUtilMopSim sim = engine.ToLowerInvariant() == "mop" ? (COlpUtilMopSim)new CApGalleTorAbbMopSim() : new CApGalleTorAbbRrsSim();
			TxRobotSimulationEngineServicesProvider services = new TxRobotSimulationEngineServicesProvider(program.Robot);
			if (trace != null) services.Traced += trace;
			foreach (CStudy.CSignal signal in study.Signals) services.ScheduleInputSignal(signal.Name, signal.Value, signal.Time);
			sim.Init(program, services);
			ApplyLocationEdits(study, sim);
			CheckLicense(sim);
			// the user answers the teach-pendant reads with the study's answers, in order
			Queue<string> answers = new Queue<string>(study.Answers);
			CUiOlpUtilSimulationDialog.UserAnswer = request => answers.Count > 0 ? answers.Dequeue() : null;
			try
			{
				sim.Start();
				while (services.IsRunning && services.CurrentSimulationTime < maxTime) services.Step();
			}
			finally
			{
				CUiOlpUtilSimulationDialog.UserAnswer = null;
			}
			return services;
		}

		/// <summary>
		/// Simulates a program through the robot's virtual controller as Process Simulate does: the package's VRC
		/// simulator is reset (Clear twice), Init, the licence check (the simulation runs behind it), Start, then time
		/// steps until the simulation fails or maxTime (the user stops it); then the reset: the host puts the robot's
		/// joints back where they were and calls Clear twice (the controller stops, takes that pose and is disconnected).
		/// </summary>
		public static TxRobotSimulationEngineServicesProvider SimulateVrc(CStudy study, TxRoboticProgram program, double maxTime, Action<string> trace)
		{
			CApGalleTorVrcSim sim = new CApGalleTorAbbVrcSim();
			TxRobotSimulationEngineServicesProvider services = new TxRobotSimulationEngineServicesProvider(program.Robot);
			if (trace != null) services.Traced += trace;
			foreach (CStudy.CSignal signal in study.Signals) services.ScheduleInputSignal(signal.Name, signal.Value, signal.Time);
			List<TxJoint> joints = program.Robot.DrivingJoints.OfType<TxJoint>().Concat(program.Robot.ExternalAxes.Select(a => a.Joint)).ToList();
			List<double> startPose = joints.ConvertAll(j => j.CurrentValue);
			sim.Clear();
			sim.Clear();
			sim.Init(program, services);
			CheckLicense(sim);
			if (services.IsRunning) sim.Start();  // not when Init failed: the simulation aborted
			while (services.IsRunning && services.CurrentSimulationTime < maxTime) services.Step();
			for (int i = 0; i < joints.Count; i++) joints[i].CurrentValue = startPose[i];
			services.Trace("the robot back at its pose before the simulation (" + string.Join(", ",
				joints.Select(j => (j.Type == TxJoint.TxJointType.Prismatic ? j.CurrentValue : j.CurrentValue * 180.0 / Math.PI).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture))) + ")");
			sim.Clear();
			sim.Clear();
			return services;
		}

		private static int RunSimulation(CStudy study, string programName, string engine, double maxTime)
		{
			TxRobotSimulationEngineServicesProvider services = Simulate(study, programName, engine, maxTime, Console.WriteLine);
			Console.WriteLine(services.Failed ? "simulation failed" : services.IsRunning ? "simulation stopped at the time limit" : "simulation ended");
			return services.Failed ? 1 : 0;
		}

		/// <summary>Creates the package's robot setup for a robot, as Process Simulate does when the user opens it.</summary>
		public static CApGalleTorRobotSetup CreateRobotSetup(CStudy study, TxRobot robot)
		{
			CApGalleTorRobotSetup setup = new CApGalleTorAbbRobotSetup(false);
			setup.Init(robot);
			ApplyLocationEdits(study, setup);
			return setup;
		}

		/// <summary>Shows the robot setup form until the user closes it, then writes the study back.</summary>
		private static int RunSetup(CStudy study, TxRobot robot, string savedStudy)
		{
			CApGalleTorRobotSetup setup = CreateRobotSetup(study, robot);
			return ShowAndSave(study, setup, setup.MainForm, savedStudy);
		}

		/// <summary>The operations of a robotic program, as the host hands them to the package's editors.</summary>
		private static TxObjectList ProgramOperations(CStudy study, string programName)
		{
			return new TxObjectList(Find(study.Programs, programName, "program").Children.OfType<TxRoboticOperation>());
		}

		/// <summary>
		/// Creates the package's OLP editor for a program's operations, as Process Simulate does when the user opens
		/// the program in the Path Editor.
		/// </summary>
		public static CApGalleTorOlpEditor CreateOlpEditor(CStudy study, string programName)
		{
			CApGalleTorOlpEditor editor = new CApGalleTorAbbOlpEditor();
			editor.LoadOperations(ProgramOperations(study, programName));
			ApplyLocationEdits(study, editor);
			return editor;
		}

		/// <summary>The host's Path Editor of the program, its parameter columns filled by the package's OLP editor.</summary>
		public static CUiOlpUtilPathEditor CreatePathEditor(CStudy study, string programName, CApGalleTorOlpEditor editor)
		{
			return new CUiOlpUtilPathEditor(editor, ProgramOperations(study, programName));
		}

		/// <summary>Shows the Path Editor of a program until the user closes it, then writes the study back.</summary>
		private static int RunOlpEdit(CStudy study, string programName, string savedStudy)
		{
			CApGalleTorOlpEditor editor = CreateOlpEditor(study, programName);
			return ShowAndSave(study, editor, CreatePathEditor(study, programName, editor), savedStudy);
		}

		/// <summary>
		/// Creates the package's teach pendant on an operation, as Process Simulate does when the user opens it: its form
		/// first, then the teach pendant with the form, which loads the operation.
		/// </summary>
		public static CApGalleTorTeachPendant CreateTeachPendant(CStudy study, string operationName)
		{
			CApGalleTorTeachPendant teachPendant = new CApGalleTorAbbTeachPendant(new CUiOlpUtilTeachPendant());
			teachPendant.LoadOperations(new TxObjectList { Find(study.Operations, operationName, "operation") });
			ApplyLocationEdits(study, teachPendant);
			return teachPendant;
		}

		/// <summary>Shows the teach pendant of an operation until the user closes it, then writes the study back.</summary>
		private static int RunTeachPendant(CStudy study, string operationName, string savedStudy)
		{
			CApGalleTorTeachPendant teachPendant = CreateTeachPendant(study, operationName);
			return ShowAndSave(study, teachPendant, teachPendant.MainForm, savedStudy);
		}

		/// <summary>
		/// Shows an interactive job's form behind the licence check until the user closes it, then writes the study back.
		/// </summary>
		private static int ShowAndSave(CStudy study, COlpUtilApplicationLayer app, System.Windows.Forms.Form form, string savedStudy)
		{
			CheckLicense(app);
			System.Windows.Forms.Application.Run(form);
			SaveStudy(study, app, savedStudy);
			return 0;
		}

		/// <summary>Shows the licence check's answer; the job runs behind it, as the tests do.</summary>
		private static void CheckLicense(COlpUtilApplicationLayer app)
		{
			Console.WriteLine("licence check: " + (app.CheckLicense() ? "granted" : "refused; running behind the check"));
		}

		private static int RunControllerServices(string verb, TxRobot robot)
		{
			CApGalleTorControllerServices services = CreateControllerServices(robot);
			CheckLicense(services);
			switch (verb)
			{
				case "versions":
					Console.WriteLine("controller versions:");
					foreach (string s in services.GetAvailableControllerVersions()) Console.WriteLine("  " + s);
					break;
				case "manipulators":
					Console.WriteLine("manipulator types of " + robot.Name + ":");
					foreach (string s in services.GetAvailableManipulatorTypes()) Console.WriteLine("  " + s);
					break;
				case "validate":
					Console.WriteLine("controller version " + TxEuOlpUtil.COlpUtilMisc.GetDescription(services.Robot.ControllerVersion)
						+ ", RCS version " + (services.Robot.RcsVersionString ?? "unknown"));
					Console.WriteLine("valid: " + services.ValidateControllerSpecificRCSParameters());
					break;
			}
			return 0;
		}
	}
}
