// Stand-in for the host's OLP framework (TxEuOlpUtil): the simulation through a robot's virtual controller (VRC).
// The host calls Clear twice (the reset), Init(root, engine services) and Start(), then steps its engine; at each
// time step the base calls OnTimeIntervalReached, then GetNextRobotPosition, and puts the robot's joints at the pose
// it returns (LastValidVrcPose keeps it). The robot's signals: its outputs (AllRobotOutputSignals) and its inputs
// (AllRobotInputSignals, GetChangedRobotInputSignals), whose values the host's engine services keep.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Tecnomatix.Engineering;

namespace TxEuOlpUtil
{
	/// <summary>A message of the virtual controller.</summary>
	public struct tOlpUtilSimulationMessage
	{
		public tOlpUtilSimulationMessage(EnumOlpUtilSimulationMessageSeverity severity, string text) { Severity = severity; Text = text; }
		public EnumOlpUtilSimulationMessageSeverity Severity { get; private set; }
		public string Text { get; private set; }
	}

	public abstract class COlpUtilVrcSim : COlpUtilApplicationLayer
	{
		private TxRobotSimulationEngineServicesProvider m_engineServices;
		private ITxObject m_simulationRoot;
		private List<double> m_lastValidVrcPose = new List<double>();
		/// <summary>The input values the controller was last given.</summary>
		private readonly Dictionary<TxPlcToRobotSignal, double> m_inputValues = new Dictionary<TxPlcToRobotSignal, double>();
		private bool m_bResetSinceInit = true;
		private bool m_bRunning;

		protected COlpUtilVrcSim(string messageResourceName, Assembly assembly) : base(EnumOlpUtilSimulationEngine.ABB_RAPID)
		{
			InitMessageHandler(messageResourceName, assembly);
			HasSimulationBeenResetSinceLastStart = true;
		}

		#region The host's calls
		/// <summary>Prepares the simulation of a robotic program (or of the controller's own program pointer: root null).</summary>
		public virtual void Init(ITxObject simulationRoot, TxRobotSimulationEngineServicesProvider engineServices)
		{
			if (m_engineServices != null) m_engineServices.TimeIntervalReached -= OnTimeIntervalReachedCb;
			m_simulationRoot = simulationRoot;
			m_engineServices = engineServices;
			HasSimulationBeenResetSinceLastInit = m_bResetSinceInit;
			m_bResetSinceInit = false;
			TxRobot robot = engineServices != null ? engineServices.Robot : null;
			if (m_robotSystem == null || m_robotSystem.Robot != robot) Init(robot);
			m_lastValidVrcPose = Joints.ConvertAll(j => j.CurrentValue);
			if (m_engineServices != null) m_engineServices.TimeIntervalReached += OnTimeIntervalReachedCb;
		}

		/// <summary>Starts the simulation: from now on each time step asks the package for the robot's next position.</summary>
		public virtual void Start()
		{
			HasSimulationBeenResetSinceLastStart = false;
			m_inputValues.Clear();
			foreach (TxPlcToRobotSignal s in AllRobotInputSignals) m_inputValues[s] = s.Value.RealValue;
			m_bRunning = m_engineServices != null && m_engineServices.IsRunning;
			Trace("start " + (m_simulationRoot == null ? "" : m_simulationRoot.Name) + " (VRC)");
		}

		/// <summary>One step of the simulation's reset (the host calls it twice); the next Init and Start start afresh.</summary>
		public virtual void Clear()
		{
			m_bResetSinceInit = true;
			HasSimulationBeenResetSinceLastStart = true;
			if (m_bRunning) Trace("reset");
			m_bRunning = false;
		}

		/// <summary>The user resumes the simulation after a stop.</summary>
		protected virtual void OnContinued() { }

		/// <summary>The user stopped the simulation.</summary>
		public virtual void OnStopped() { }

		/// <summary>A time step begins: the package starts fetching the robot's next position.</summary>
		protected abstract void OnTimeIntervalReached();

		/// <summary>The robot's next joint values (robot, then external axes) and the time they take; false: the step failed.</summary>
		protected abstract bool GetNextRobotPosition(out double msStepTime, out double[] nextPose);

		private void OnTimeIntervalReachedCb(object sender, EventArgs e)
		{
			if (!m_bRunning) return;
			OnTimeIntervalReached();
			double msStepTime;
			double[] nextPose;
			bool bOk = GetNextRobotPosition(out msStepTime, out nextPose);
			if (nextPose != null) ApplyPose(nextPose);
			if (!bOk) SimulationProcessFailed();
		}

		/// <summary>Puts the robot's joints at the pose; traces it when it changed (degrees, mm).</summary>
		private void ApplyPose(double[] pose)
		{
			List<TxJoint> joints = Joints;
			bool bChanged = false;
			for (int i = 0; i < pose.Length && i < joints.Count; i++)
			{
				bChanged |= Math.Abs(joints[i].CurrentValue - pose[i]) > 1e-9;
				joints[i].CurrentValue = pose[i];
			}
			m_lastValidVrcPose = joints.ConvertAll(j => j.CurrentValue);
			if (bChanged)
				Trace("joints (" + string.Join(", ", joints.Select(j => (j.Type == TxJoint.TxJointType.Prismatic ? j.CurrentValue : j.CurrentValue * 180.0 / Math.PI)
					.ToString("0.##", CultureInfo.InvariantCulture))) + ")");
		}

		/// <summary>The robot's joints, then its external axes.</summary>
		private List<TxJoint> Joints
		{
			get
			{
				List<TxJoint> joints = new List<TxJoint>();
				if (m_robotSystem == null) return joints;
				joints.AddRange(m_robotSystem.Robot.DrivingJoints.OfType<TxJoint>());
				joints.AddRange(m_robotSystem.ExternalAxes.OfType<TxJoint>());
				return joints;
			}
		}
		#endregion

		#region State
		public TxRobotSimulationEngineServicesProvider EngineServices { get { return m_engineServices; } }
		public bool HasSimulationBeenResetSinceLastInit { get; private set; }
		public bool HasSimulationBeenResetSinceLastStart { get; private set; }
		/// <summary>The joint values last applied to the robot (robot, then external axes).</summary>
		public List<double> LastValidVrcPose { get { return new List<double>(m_lastValidVrcPose); } }
		#endregion

		#region Signals
		public List<TxPlcFromRobotSignal> AllRobotOutputSignals
		{
			get { return m_robotSystem == null ? new List<TxPlcFromRobotSignal>() : m_robotSystem.Robot.Signals.OfType<TxPlcFromRobotSignal>().ToList(); }
		}

		public List<TxPlcToRobotSignal> AllRobotInputSignals
		{
			get { return m_robotSystem == null ? new List<TxPlcToRobotSignal>() : m_robotSystem.Robot.Signals.OfType<TxPlcToRobotSignal>().ToList(); }
		}

		/// <summary>The robot's inputs whose value changed since the controller was last given them; bUpdate: it is given them now.</summary>
		public List<TxPlcToRobotSignal> GetChangedRobotInputSignals(bool bUpdate)
		{
			List<TxPlcToRobotSignal> changed = new List<TxPlcToRobotSignal>();
			foreach (TxPlcToRobotSignal s in AllRobotInputSignals)
			{
				double last;
				if (m_inputValues.TryGetValue(s, out last) && last == s.Value.RealValue) continue;
				changed.Add(s);
				if (bUpdate) m_inputValues[s] = s.Value.RealValue;
			}
			return changed;
		}
		#endregion

		#region Messages and the end of the simulation
		/// <summary>A message of the virtual controller (shown in the simulation's messages).</summary>
		public void ReportVrcMessage(tOlpUtilSimulationMessage msg)
		{
			Trace("VRC " + msg.Severity.ToString().ToLowerInvariant() + ": " + msg.Text);
		}

		/// <summary>The simulation cannot go on.</summary>
		public void SimulationProcessFailed()
		{
			if (m_engineServices != null && !m_engineServices.IsRunning) return;
			m_bRunning = false;
			Trace("simulation failed");
			if (m_engineServices != null) m_engineServices.SimulationProcessFailed();
		}

		/// <summary>An error the host shows in a message box (this host reports it).</summary>
		public void ReportErrorInMessageBox(string key, params object[] args) { ReportError(key, args); }

		/// <summary>Reports the error and stops the simulation.</summary>
		public void StopSimulation(string key, params object[] args)
		{
			ReportError(key, args);
			SimulationProcessFailed();
		}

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
		#endregion
	}
}
