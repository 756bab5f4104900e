// Stand-in for the host's OLP framework (TxEuOlpUtil): the application layer every job of the package derives from.
// It holds the robot system, reports messages from the package's message resource, and asks the host's licence
// service (which always refuses) for the package's licence key.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using Tecnomatix.Engineering;

namespace TxEuOlpUtil
{
	/// <summary>One message reported by a job.</summary>
	public class COlpUtilMessage
	{
		public string Severity, Key, Text;
		public override string ToString() { return Severity + ": " + Text; }
	}

	public abstract class COlpUtilApplicationLayer
	{
		protected COlpUtilRobotSystem m_robotSystem;
		private readonly EnumOlpUtilSimulationEngine m_engine;
		private ResourceManager m_messages;
		private readonly List<COlpUtilMessage> m_reported = new List<COlpUtilMessage>();

		protected COlpUtilApplicationLayer(EnumOlpUtilSimulationEngine engine) { m_engine = engine; }

		#region Licence
		/// <summary>The licence key the package asks for.</summary>
		protected virtual string LicenseKey { get { return null; } }

		/// <summary>Asks the host's licence service for the package's key; reports the refusal.</summary>
		public bool CheckLicense()
		{
			if (TxApplication.LicenseService.CheckOut(LicenseKey)) return true;
			ReportError("LICENSE_NOT_AVAILABLE", LicenseKey);
			return false;
		}
		#endregion

		#region Robot
		public COlpUtilRobotSystem RobotSystem { get { return m_robotSystem; } }

		/// <summary>
		/// Sets the robot the job works on: the robot system is the package's own class derived from
		/// COlpUtilRobotSystem, found in the package's assembly.
		/// </summary>
		public virtual void Init(TxRobot robot)
		{
			m_robotSystem = COlpUtilRobotSystem.Create(robot, this);
		}

		public EnumOlpUtilSimulationEngine SimulationEngine { get { return m_engine; } }

		/// <summary>The robot's folder (its configuration files and system modules).</summary>
		public string RobotPathName { get { return m_robotSystem == null ? null : m_robotSystem.Robot.RobotPathName; } }

		/// <summary>Puts the robot's devices where a location needs them.</summary>
		public COlpUtilJumpToLocEngine JumpToLocEngine { get { return new COlpUtilJumpToLocEngine(this); } }
		#endregion

		#region Messages
		protected void InitMessageHandler(string resourceName, Assembly assembly)
		{
			m_messages = new ResourceManager(resourceName, assembly);
		}

		/// <summary>The messages reported so far.</summary>
		public List<COlpUtilMessage> ReportedMessages { get { return m_reported; } }

		/// <summary>Raised for each message reported.</summary>
		public static event Action<COlpUtilMessage> MessageReported;

		public string GetString(string key)
		{
			string s = null;
			try { s = m_messages == null ? null : m_messages.GetString(key); }
			catch (MissingManifestResourceException) { }
			return s;
		}

		/// <summary>The framework's own messages.</summary>
		private static readonly Dictionary<string, string> s_frameworkMessages = new Dictionary<string, string>
		{
			{ "LICENSE_NOT_AVAILABLE", "The licence {0} is not available." },
			{ "DATA_DEFINITIONS_RELOAD_REQUIRED", "The robot's data definitions changed: the applications reload them." },
			{ "FAILED_TO_RESTART_RCS", "The robot's controller module (RCS) could not be restarted: {0}" },
			{ "FILES_COPY_FAILED", "The files could not be copied: {0}" },
			{ "SIM_ENDLESS_LOOP", "The simulation stopped: {0} commands ran without the simulated time going on (endless loop?)." },
			{ "SIM_FAILED_TO_SIMULATE_SYNTAX_ERROR", "Failed to simulate the command (syntax error or unknown instruction): {0}" },
			{ "SIM_FAILED_TO_EVALUATE_EXPRESSION", "Failed to evaluate {0}: {1}" },
			{ "SIM_UNDEFINED_VARIABLE", "The variable {0} is not defined (0 is used)." },
			{ "SIM_WAIT_TIMED_OUT", "{0}: the wait ended after its maximum time of {1} s." },
			{ "SIM_BLOCK_END_NOT_FOUND", "The end of the block is missing: {0}" },
			{ "SIM_BLOCK_MISMATCH", "{0} does not close an open block." },
			{ "SIM_LABEL_NOT_FOUND", "The label {0} of GOTO is not found." },
			{ "SIM_PROCEDURE_CALL_WRONG_NUMBER_OF_PARAMETERS", "{0} is called with {2} parameters; it has {1}." },
			{ "SIM_PROCEDURE_CALL_WRONG_PARAMETER_TYPE", "{0}: the parameter {1} gets {2}: {3} is expected." },
			{ "SIM_PAUSE", "The program pauses at {0} (STOP): the simulation goes on." },
			{ "SIM_ABORT", "The program ends at {0} (EXIT)." },
			{ "ROBOT_MODULE_ANALYSIS_FAILED", "The robot module {0} could not be read." },
		};

		private void Report(string severity, string key, object[] args)
		{
			string fmt = GetString(key);
			if (fmt == null && !s_frameworkMessages.TryGetValue(key, out fmt)) fmt = key;
			string text;
			try { text = args == null || args.Length == 0 ? fmt : string.Format(fmt, args); }
			catch (FormatException) { text = fmt + " " + string.Join(" ", Array.ConvertAll(args, a => "" + a)); }
			COlpUtilMessage msg = new COlpUtilMessage { Severity = severity, Key = key, Text = text };
			m_reported.Add(msg);
			OnMessageReported(msg);
			if (MessageReported != null) MessageReported(msg);
		}

		/// <summary>Called for each message this application reports.</summary>
		protected virtual void OnMessageReported(COlpUtilMessage msg) { }

		public void ReportError(string key, params object[] args) { Report("Error", key, args); }
		public void ReportFatalError(string key, params object[] args) { Report("Fatal error", key, args); }
		public void ReportWarning(string key, params object[] args) { Report("Warning", key, args); }
		public void ReportNote(string key, params object[] args) { Report("Note", key, args); }
		public void ReportDebugNote(string key, params object[] args) { Report("Debug", key, args); }
		public void ReportInternalError(string text, params object[] args) { Report("Internal error", text, args); }
		/// <summary>A message the host displays to the user (reported like the others, severity "Message").</summary>
		public void DisplayMessage(string key, params object[] args) { Report("Message", key, args); }
		#endregion

		#region Cursor
		public void SetBusyCursor() { System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor; }
		public void RestoreCursor() { System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default; }
		#endregion

		#region Selection
		/// <summary>The host's selection: the object last selected through ActiveSelect (null: nothing selected).</summary>
		public static ITxObject ActiveSelection { get; private set; }

		/// <summary>Clears the host's selection.</summary>
		public void ActiveSelect() { ActiveSelection = null; }

		/// <summary>Selects an object in the host: a host object, or the object a framework wrapper stands for.</summary>
		public void ActiveSelect(object obj)
		{
			if (obj is COlpUtilWorkToolOrFrame) obj = ((COlpUtilWorkToolOrFrame)obj).LocatableObject;
			else if (obj is COlpUtilTxObject) obj = ((COlpUtilTxObject)obj).TxObject;
			ActiveSelection = obj as ITxObject;
		}
		#endregion
	}

	/// <summary>Moves the robot's external axes and conveyors to a location's values.</summary>
	public class COlpUtilJumpToLocEngine
	{
		private readonly COlpUtilApplicationLayer m_app;
		public COlpUtilJumpToLocEngine(COlpUtilApplicationLayer app) { m_app = app; }
		/// <summary>Puts the robot at a location: at its pose target when it has one, and its external axes at the location's values.</summary>
		public void Jump(COlpUtilLocation loc)
		{
			if (m_app.RobotSystem == null) return;
			if (loc.PoseTargetData != null) m_app.RobotSystem.Robot.CurrentPose = loc.PoseTargetData;
			SetExternalsAndConveyors(loc, true);
		}
		public void SetExternalsAndConveyors(COlpUtilLocation loc, bool bSilent)
		{
			double[] externals = loc.Externals;
			if (externals == null || m_app.RobotSystem == null) return;
			TxObjectList joints = m_app.RobotSystem.ExternalAxes;
			for (int i = 0; i < externals.Length && i < joints.Count; i++)
				if (externals[i] != COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE) ((TxJoint)joints[i]).CurrentValue = externals[i];
		}
	}

	/// <summary>Base of the controller services (the list of controller versions and manipulator types).</summary>
	public abstract class COlpUtilControllerServices : COlpUtilApplicationLayer
	{
		protected COlpUtilCellConfigHandler m_cellConfigHandler;

		protected COlpUtilControllerServices(EnumOlpUtilSimulationEngine engine) : base(engine) { }

		public virtual string[] GetAvailableControllerVersions() { return new string[0]; }
		public virtual string[] GetAvailableManipulatorTypes() { return new string[0]; }
		public virtual bool ValidateControllerSpecificRCSParameters() { return true; }
		public virtual bool IsMultiRobotSystemSupported { get { return false; } }
		protected virtual bool IsVrcProgramPointerSupported { get { return false; } }
		public COlpUtilCellConfigHandler CellConfigHandler { get { return m_cellConfigHandler; } }
	}

	/// <summary>Base of the handler that creates or updates the cell's system frames.</summary>
	public abstract class COlpUtilCellConfigHandler
	{
		protected COlpUtilCellConfigHandler(COlpUtilApplicationLayer app) { }
		public abstract bool CreateUpdateSystemFrames();
	}
}
