// Stand-in for the host's OLP framework (TxEuOlpUtil): the simulation loop of a robot's program. The host calls
// Init(root, engine services) and Start(), then steps its engines; the loop runs the root's operations and
// locations in order: for each location its motion (SimulateLocation), then, once the location is reached
// (OnLocationReached), the weld and the location's OLP commands, one by one through the command executor, until one
// blocks (a wait, a motion, a dialog): the callback that ends the block resumes the loop (SimulateNextStep).
// COlpUtilMopSim moves the robot through the host's MOP engine; COlpUtilRrsSim derives from it for the RRS engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Reflection;
using Tecnomatix.Engineering;

namespace TxEuOlpUtil
{
	public abstract partial class COlpUtilMopSim : COlpUtilApplicationLayer
	{
		/// <summary>Commands simulated without the simulated time going on before the loop gives up (endless loop).</summary>
		private const int C_MAX_COMMANDS_WITHOUT_TIME = 100000;
		private static readonly COlpUtilGlobalVariablesHandler s_globalVariables = new COlpUtilGlobalVariablesHandler();

		protected TxRobotSimulationEngineServicesProvider m_engineServices;
		protected ITxObject m_simulationRoot;
		protected COlpUtilDefaultCommandExecutor m_commandExecutor;
		protected COlpUtilLocation m_currentSimulatedLoc;
		/// <summary>The circle point of the circular motion being simulated (RRS), null otherwise.</summary>
		protected COlpUtilLocation m_currentCircViaLoc;
		protected COlpUtilRoboticCommand m_currentSimulatedCommand;
		/// <summary>The robot moves toward a target (set when a reached notification is registered).</summary>
		protected bool m_bInMotion;
		protected COlpUtilMopMotionParamsHandler m_mopMotionParamsHandler;

		/// <summary>One step of the program: an operation's own commands (Location null) or a location.</summary>
		private class tStep
		{
			public COlpUtilRoboticOperation Operation;
			public COlpUtilLocation Location;
		}
		private List<tStep> m_steps = new List<tStep>();
		private int m_stepIndex = -1;
		private readonly List<COlpUtilCommandsTraverser> m_traversers = new List<COlpUtilCommandsTraverser>();
		private COlpUtilRoboticCommand m_retryCommand;
		private bool m_locCommandsPushed = true;
		private bool m_bRunning, m_bNextStepRequested, m_bEnded, m_bEnding;
		private int m_commandsWithoutTime;
		private double m_lastTime = -1;

		protected COlpUtilMopSim() : this(EnumOlpUtilSimulationEngine.OlpUtilSimulationEngine) { }
		protected COlpUtilMopSim(EnumOlpUtilSimulationEngine engine) : base(engine) { HasSimulationBeenResetSinceLastStart = true; }

		#region Init and start
		/// <summary>Prepares the simulation of a robotic program, operation or location with the host's engine services.</summary>
		public virtual void Init(ITxObject simulationRoot, TxRobotSimulationEngineServicesProvider engineServices)
		{
			Init(simulationRoot, engineServices, null, null);
		}

		/// <summary>Prepares the simulation and loads the package's message resource.</summary>
		public void Init(ITxObject simulationRoot, TxRobotSimulationEngineServicesProvider engineServices, string messageResourceName, Assembly assembly)
		{
			if (m_engineServices != null) DetachFromEngine();
			m_simulationRoot = simulationRoot;
			m_engineServices = engineServices;
			if (messageResourceName != null) InitMessageHandler(messageResourceName, assembly ?? GetType().Assembly);
			InitControllerSpecificMessages();
			TxRobot robot = engineServices != null ? engineServices.Robot : null;
			if (m_robotSystem == null || m_robotSystem.Robot != robot) Init(robot);
			if (m_engineServices != null)
			{
				m_engineServices.TimeIntervalReached += OnTimeIntervalReachedCb;
				AttachToEngine();
			}
			InitEngine();
		}

		/// <summary>Creates the engine's helpers (MOP: the motion parameters handler, which the package may wrap).</summary>
		protected virtual void InitEngine()
		{
			COlpUtilMopMotionParamsHandler handler = new COlpUtilMopMotionParamsHandler(this);
			WrapMopMotionParamsHandler(ref handler);
			m_mopMotionParamsHandler = handler;
		}

		protected virtual void AttachToEngine() { m_engineServices.MopEngineServices.TargetReached += OnMopTargetReachedCb; }
		protected virtual void DetachFromEngine()
		{
			m_engineServices.TimeIntervalReached -= OnTimeIntervalReachedCb;
			m_engineServices.MopEngineServices.TargetReached -= OnMopTargetReachedCb;
		}

		/// <summary>The package's own messages (its message resource).</summary>
		protected virtual void InitControllerSpecificMessages() { }

		/// <summary>Lets the package replace the MOP motion parameters handler by its own.</summary>
		protected virtual void WrapMopMotionParamsHandler(ref COlpUtilMopMotionParamsHandler mopMotionParamsHandler) { }

		/// <summary>Starts the simulation: the program's first step runs at once.</summary>
		public virtual void Start()
		{
			if (m_commandExecutor == null) m_commandExecutor = new COlpUtilDefaultCommandExecutor(this);
			if (HasSimulationBeenResetSinceLastStart) m_commandExecutor.Reset();
			HasSimulationBeenResetSinceLastStart = false;
			BuildSteps();
			m_traversers.Clear();
			m_stepIndex = -1;
			m_bEnded = m_bEnding = false;
			m_locCommandsPushed = true;
			Trace("start " + (m_simulationRoot == null ? "" : m_simulationRoot.Name) + " (" + (this is COlpUtilRrsSim ? "RRS" : "MOP") + ")");
			SimulateNextStep();
		}

		/// <summary>The next Init starts from scratch (variables, motion parameters).</summary>
		public void Reset() { HasSimulationBeenResetSinceLastStart = true; }

		public bool HasSimulationBeenResetSinceLastStart { get; private set; }
		public bool IsParallelTask { get { return false; } }
		public bool HasParallelTasks { get { return false; } }
		public COlpUtilGlobalVariablesHandler GlobalVariablesHandler { get { return s_globalVariables; } }
		/// <summary>Teaching the locations' reference frames while simulating (not offered by this host).</summary>
		public bool AutoTeach { get { return false; } }
		public bool IsLineSimulation { get { return false; } }
		/// <summary>The simulation moves the robot to one location (the root is a location).</summary>
		public bool IsMotionToSingleLocation { get { return m_simulationRoot is ITxRoboticLocationOperation; } }
		public TxRobotSimulationEngineServicesProvider EngineServices { get { return m_engineServices; } }
		public TxRobotSimulationMopServiceProvider MopEngineServices { get { return m_engineServices == null ? null : m_engineServices.MopEngineServices; } }
		public COlpUtilRoboticOperation CurrentSimulatedOperation
		{
			get { return m_stepIndex >= 0 && m_stepIndex < m_steps.Count ? m_steps[m_stepIndex].Operation : null; }
		}
		/// <summary>The location being simulated is the program's last.</summary>
		protected bool IsLastLocation
		{
			get
			{
				for (int i = m_stepIndex + 1; i < m_steps.Count; i++) if (m_steps[i].Location != null) return false;
				return m_stepIndex >= 0 && m_stepIndex < m_steps.Count && m_steps[m_stepIndex].Location != null;
			}
		}

		/// <summary>Error numbers a dialog gives its \BreakFlag when it ends without the user (controller specific).</summary>
		public virtual int MessagingTerminatedByTimeoutErrorNumber { get { return 0; } }
		public virtual int MessagingTerminatedBySignalErrorNumber { get { return 0; } }
		public virtual int MessagingTerminatedByUserInputErrorNumber { get { return 0; } }

		private void BuildSteps()
		{
			m_steps = new List<tStep>();
			if (m_simulationRoot is ITxRoboticLocationOperation)
			{
				COlpUtilLocation loc = new COlpUtilLocation((ITxRoboticLocationOperation)m_simulationRoot, this, null);
				if (m_robotSystem != null) m_robotSystem.WrapLocation(ref loc);
				m_steps.Add(new tStep { Operation = loc.ParentOperation, Location = loc });
			}
			else if (m_simulationRoot is TxOperation) AddSteps((TxOperation)m_simulationRoot);
		}

		private void AddSteps(TxOperation op)
		{
			TxRoboticOperation rop = op as TxRoboticOperation;
			if (rop != null)
			{
				COlpUtilRoboticOperation olpOp = new COlpUtilRoboticOperation(rop, this);
				if (m_robotSystem != null) m_robotSystem.WrapOperation(ref olpOp);
				m_steps.Add(new tStep { Operation = olpOp });
				foreach (COlpUtilLocation loc in olpOp.Locations) m_steps.Add(new tStep { Operation = olpOp, Location = loc });
				return;
			}
			foreach (ITxObject child in op.Children) if (child is TxOperation) AddSteps((TxOperation)child);
		}
		#endregion

		#region The loop
		/// <summary>Runs the program on from where it stopped, until a step blocks or the program ends.</summary>
		public void SimulateNextStep()
		{
			if (m_bRunning) { m_bNextStepRequested = true; return; }
			m_bRunning = true;
			try
			{
				do { m_bNextStepRequested = false; RunProgram(); } while (m_bNextStepRequested && !m_bEnded);
			}
			finally { m_bRunning = false; }
		}

		private void RunProgram()
		{
			while (!m_bEnded && !m_bEnding)
			{
				if (m_engineServices != null && m_engineServices.CurrentSimulationTime != m_lastTime) { m_lastTime = m_engineServices.CurrentSimulationTime; m_commandsWithoutTime = 0; }
				if (++m_commandsWithoutTime > C_MAX_COMMANDS_WITHOUT_TIME)
				{
					ReportError("SIM_ENDLESS_LOOP", C_MAX_COMMANDS_WITHOUT_TIME);
					FailSimulation();
					return;
				}
				EnumOlpUtilSimulationStatus status;
				COlpUtilCommandsTraverser t = CurrentTraverser;
				if (t != null)
				{
					COlpUtilRoboticCommand cmd = m_retryCommand ?? t.Next();
					m_retryCommand = null;
					if (cmd == null) { PopTraverser(); continue; }
					m_currentSimulatedCommand = cmd;
					status = SimulateCommand();
				}
				else
				{
					if (m_stepIndex + 1 >= m_steps.Count)
					{
						if (SimulationProcessEnded()) EndSimulation();
						return;
					}
					status = SimulateStep(m_steps[++m_stepIndex]);
				}
				if (!GoOn(status)) return;
			}
		}

		/// <summary>Whether the loop goes on after a step's status; ends or fails the simulation when it says so.</summary>
		internal bool GoOn(EnumOlpUtilSimulationStatus status)
		{
			switch (status)
			{
				case EnumOlpUtilSimulationStatus.SimDoNotContinue: return false;
				case EnumOlpUtilSimulationStatus.SimError: FailSimulation(); return false;
				case EnumOlpUtilSimulationStatus.SimEnded: EndSimulation(); return false;
				default: return true;
			}
		}

		/// <summary>Resumes the loop after a callback with the callback's status.</summary>
		internal void Resume(EnumOlpUtilSimulationStatus status)
		{
			if (GoOn(status)) SimulateNextStep();
		}

		private EnumOlpUtilSimulationStatus SimulateStep(tStep step)
		{
			if (step.Location == null)
			{
				Trace("operation " + step.Operation.Name);
				List<COlpUtilRoboticCommand> cmds = step.Operation.RoboticCommands;
				if (cmds.Count > 0) PushCommandsTraverser(cmds.ToArray());
				return EnumOlpUtilSimulationStatus.SimContinue;
			}
			m_currentSimulatedLoc = step.Location;
			m_relMoveBase = null;
			if (this is COlpUtilRrsSim && step.Location.IsCircularVia && m_stepIndex + 1 < m_steps.Count && m_steps[m_stepIndex + 1].Location != null)
			{
				// the circle point goes with the next location's motion
				m_currentCircViaLoc = step.Location;
				return EnumOlpUtilSimulationStatus.SimContinue;
			}
			m_locCommandsPushed = false;
			EnumOlpUtilSimulationStatus status = SimulateLocation(EnumOlpUtilBool.TRUE);
			if (status == EnumOlpUtilSimulationStatus.SimContinue && !m_locCommandsPushed) return PushLocationCommands();
			return status;
		}

		/// <summary>After the motion: the weld, then the location's OLP commands.</summary>
		private EnumOlpUtilSimulationStatus PushLocationCommands()
		{
			m_locCommandsPushed = true;
			COlpUtilLocation loc = m_steps[m_stepIndex].Location;
			m_currentSimulatedLoc = loc;
			m_currentCircViaLoc = null;
			List<COlpUtilRoboticCommand> cmds = loc.RoboticCommands;
			if (cmds.Count > 0) PushCommandsTraverser(cmds.ToArray());
			if (loc.IsWeld) return m_commandExecutor.SimulateWeld(loc);
			return EnumOlpUtilSimulationStatus.SimContinue;
		}

		/// <summary>Moves the robot to the current location (MOP engine); waits for it when asked.</summary>
		public virtual EnumOlpUtilSimulationStatus SimulateLocation(EnumOlpUtilBool bWaitReached)
		{
			return MoveWithMop(m_currentSimulatedLoc, bWaitReached != EnumOlpUtilBool.FALSE);
		}

		/// <summary>Simulates the current command (m_currentSimulatedCommand) through the command executor.</summary>
		protected virtual EnumOlpUtilSimulationStatus SimulateCommand()
		{
			COlpUtilRoboticCommand cmd = m_currentSimulatedCommand;
			switch (m_commandExecutor.GetSimulationMode(cmd))
			{
				case EnumOlpUtilCommandSimulationMode.AT_LOCATION:
					ArrayList p = new ArrayList { cmd };
					return PerformActionAtLocation(m_currentSimulatedLoc, (l, a) => m_commandExecutor.Simulate(l, (COlpUtilRoboticCommand)a[0]), p);
				case EnumOlpUtilCommandSimulationMode.AFTER_FULL_ARRIVAL:
					if (ForceFullArrival() == EnumOlpUtilSimulationStatus.SimDoNotContinue)
					{
						m_retryCommand = cmd;  // simulated again once the robot stopped
						return EnumOlpUtilSimulationStatus.SimDoNotContinue;
					}
					break;
			}
			return m_commandExecutor.Simulate(m_currentSimulatedLoc, cmd);
		}

		/// <summary>The robot reached the location it moved to: the location's weld and commands follow.</summary>
		public virtual void OnLocationReached()
		{
			m_bInMotion = false;
			TraceLocationReached(m_reachedLoc ?? m_currentSimulatedLoc);
			m_reachedLoc = null;
			ContinueAfterLocationReached();
		}

		/// <summary>Called when the program has no step left; false: the package moved on (the end comes with the next reached notification).</summary>
		protected virtual bool SimulationProcessEnded() { return true; }

		private void EndSimulation()
		{
			if (m_bEnded) return;
			m_bEnding = true;
			if (m_timedActions.Count > 0) return;  // ends once the pending timed actions (pulses, delays) are done
			m_bEnded = true;
			Trace("end of simulation");
			if (m_engineServices != null) m_engineServices.SimulationProcessEnded();
		}

		private void FailSimulation()
		{
			if (m_bEnded) return;
			m_bEnded = true;
			Trace("simulation failed");
			if (m_engineServices != null) m_engineServices.SimulationProcessFailed();
		}

		/// <summary>Ends the simulation at once (EXIT).</summary>
		internal void AbortSimulation()
		{
			m_timedActions.Clear();
			EndSimulation();
		}
		#endregion

		#region Command traversers
		internal COlpUtilCommandsTraverser CurrentTraverser { get { return m_traversers.Count == 0 ? null : m_traversers[m_traversers.Count - 1]; } }

		/// <summary>The call frames (procedure calls) from the innermost out.</summary>
		internal IEnumerable<COlpUtilCommandsTraverser> CallFrames
		{
			get { for (int i = m_traversers.Count - 1; i >= 0; i--) if (m_traversers[i].IsCall) yield return m_traversers[i]; }
		}

		/// <summary>Commands that run next, before what was pending (a procedure's body, a weld's steps).</summary>
		public void PushCommandsTraverser(COlpUtilRoboticCommand[] commands)
		{
			m_traversers.Add(new COlpUtilCommandsTraverser(new List<COlpUtilRoboticCommand>(commands), false, null));
		}

		/// <summary>Command lines that run next; bIsCall: a procedure's body (its own variables, RETURN ends it).</summary>
		public void PushCommandsTraverser(StringCollection commands, bool bIsCall)
		{
			PushCommandsTraverser(commands, bIsCall, null);
		}

		internal COlpUtilCommandsTraverser PushCommandsTraverser(StringCollection commands, bool bIsCall, string name)
		{
			List<COlpUtilRoboticCommand> cmds = new List<COlpUtilRoboticCommand>();
			foreach (string s in commands) cmds.Add(new COlpUtilRoboticCommand(s, this));
			COlpUtilCommandsTraverser t = new COlpUtilCommandsTraverser(cmds, bIsCall, name);
			m_traversers.Add(t);
			return t;
		}

		/// <summary>Leaves the innermost command list; a procedure's INOUT parameters go back to the caller.</summary>
		internal void PopTraverser()
		{
			COlpUtilCommandsTraverser t = CurrentTraverser;
			if (t == null) return;
			m_traversers.RemoveAt(m_traversers.Count - 1);
			if (t.IsCall) m_commandExecutor.EndCall(t);
		}
		#endregion

		#region Trace and messages
		/// <summary>A line of the simulation's trace (the host prefixes the simulated time).</summary>
		public void Trace(string text)
		{
			if (m_engineServices != null) m_engineServices.Trace(text);
		}

		/// <summary>A line of the simulation view (what the controller shows while running).</summary>
		public void ReportSimulationViewMessage(string text, params object[] args)
		{
			Trace(args == null || args.Length == 0 ? text : string.Format(CultureInfo.InvariantCulture, text, args));
		}

		protected override void OnMessageReported(COlpUtilMessage msg)
		{
			if (msg.Severity != "Debug") Trace(msg.Severity.ToLowerInvariant() + ": " + msg.Text);
		}

		/// <summary>The location reached: its name, the TCP position, and what the location's motion uses (speed, zone, tool, wobj).</summary>
		protected void TraceLocationReached(COlpUtilLocation loc)
		{
			if (loc == null) return;
			TxTransformation tcp = m_robotSystem != null && m_robotSystem.TCPF != null ? m_robotSystem.TCPF.AbsoluteLocation : loc.AbsoluteLocation;
			TxVector p = tcp.Translation;
			Trace(string.Format(CultureInfo.InvariantCulture, "reached {0} at ({1:0.##}, {2:0.##}, {3:0.##}): {4}", loc.Name, p.X, p.Y, p.Z, loc.SimProgramView));
		}
		#endregion

		#region Package hooks
		/// <summary>A paint trigger changing the brush was passed.</summary>
		protected virtual void OnChangeBrushTriggerReached(COlpUtilPaintTrigger trigger, COlpUtilLocation loc, COlpUtilPaintGun paintGun) { }

		/// <summary>A frame of the robot system moved during the simulation.</summary>
		protected virtual void NotifyRobotSystemFrameRelocation(COlpUtilWorkToolOrFrame systemFrame) { }

		/// <summary>The temporary locations of relative moves (MoveRelTool).</summary>
		public bool IsDummyRelMoveLocation(COlpUtilLocation loc)
		{
			return loc != null && loc.TxLocation is TxRoboticLocationOperation && ((TxRoboticLocationOperation)loc.TxLocation).GetParameter(C_ATTR_REL_MOVE) != null;
		}
		#endregion
	}

	/// <summary>A list of commands being simulated, with its position and its open blocks (IF, FOR, WHILE, TEST).</summary>
	internal class COlpUtilCommandsTraverser
	{
		public COlpUtilCommandsTraverser(List<COlpUtilRoboticCommand> commands, bool bIsCall, string name)
		{
			Commands = commands; IsCall = bIsCall; Name = name;
		}
		public List<COlpUtilRoboticCommand> Commands { get; private set; }
		/// <summary>The index of the next command.</summary>
		public int Index { get; set; }
		public bool IsCall { get; private set; }
		public string Name { get; private set; }
		/// <summary>A procedure's parameters and local variables.</summary>
		public Dictionary<string, COlpUtilSimVariable> Variables { get; } = new Dictionary<string, COlpUtilSimVariable>(StringComparer.OrdinalIgnoreCase);
		/// <summary>The open blocks, innermost last.</summary>
		public List<COlpUtilBlockInfo> Blocks { get; } = new List<COlpUtilBlockInfo>();
		public COlpUtilRoboticCommand Next() { return Index < Commands.Count ? Commands[Index++] : null; }
	}
}
