// The host's part: stands in for Process Simulate. It loads a study, creates the package's real classes as the
// host would, asks the framework's licence check (which the host's licence service refuses) and then runs the
// job of the verb behind that check, printing what came back.
using System;
using System.Linq;
using Tecnomatix.Engineering;
using TxEuGalleTor.ControllerServices;
using TxEuOlpUtil;

namespace Host
{
	public static class Program
	{
		private const string C_STR_USAGE = @"usage: Host <verb> <study> [robot]
verbs:
  versions <study> [robot]       the controller versions the package supports
  manipulators <study> [robot]   the manipulator types of the robot's controller
  validate <study> [robot]       checks the robot's controller version against its RCS module";

		public static int Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.Error.WriteLine(C_STR_USAGE);
				return 2;
			}
			COlpUtilApplicationLayer.MessageReported += m => Console.WriteLine("  [" + m + "]");
			CStudy study = CStudy.Load(args[1]);
			TxRobot robot = args.Length > 2 ? study.Robots[args[2]] : study.Robots.Values.FirstOrDefault();
			switch (args[0].ToLowerInvariant())
			{
				case "versions":
				case "manipulators":
				case "validate":
					return RunControllerServices(args[0].ToLowerInvariant(), robot);
				default:
					Console.Error.WriteLine(C_STR_USAGE);
					return 2;
			}
		}

		/// <summary>Creates the package's controller services for the robot, as the robot's properties dialog does.</summary>
		public static CApGalleTorControllerServices CreateControllerServices(TxRobot robot)
		{
			CApGalleTorControllerServices services = new CApGalleTorAbbControllerServices();
			services.Init(robot);
			return services;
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
