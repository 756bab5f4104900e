// Stand-in for the host's robot simulation (Process Simulate): the engine services the host hands to a robot's
// simulator, stepping the simulated time, the robot's signals and trace, and the MOP (host motion planner) engine.
// The host model has no kinematics: moving the robot's TCP frame (TCPF, and the Toolframe with it) is the motion.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Tecnomatix.Engineering
{
	/// <summary>
	/// The host's services for one robot's simulation. The host drives it: it creates it for the robot, hands it to the
	/// package's simulator (Init, Start), then calls Step() until IsRunning is false (or a time limit). Each Step()
	/// advances CurrentSimulationTime by TimeInterval, gives the scheduled inputs their values, moves the robot (RRS
	/// and MOP engines, which raise their events) and then raises TimeIntervalReached.
	/// </summary>
	public class TxRobotSimulationEngineServicesProvider
	{
		public TxRobotSimulationEngineServicesProvider(TxRobot robot)
		{
			Robot = robot;
			RrsEngineServices = new TxRobotSimulationRRSServiceProvider(this);
			MopEngineServices = new TxRobotSimulationMopServiceProvider(this);
		}
		public TxRobot Robot { get; private set; }
		/// <summary>The RRS engine: the robot's controller module moving the robot.</summary>
		public TxRobotSimulationRRSServiceProvider RrsEngineServices { get; private set; }
		/// <summary>The MOP engine: the host's own motion planner.</summary>
		public TxRobotSimulationMopServiceProvider MopEngineServices { get; private set; }
		/// <summary>Simulated time, in seconds.</summary>
		public double CurrentSimulationTime { get; protected set; }
		/// <summary>Time step, in seconds (TxApplication.ActiveDocument.SimulationPlayer.TimeInterval).</summary>
		public double TimeInterval { get { return TxApplication.ActiveDocument.SimulationPlayer.TimeInterval; } }
		/// <summary>False once the simulation ended or failed.</summary>
		public bool IsRunning { get; protected set; } = true;
		public bool Failed { get; protected set; }

		/// <summary>Advances the simulation by one time interval.</summary>
		public virtual void Step()
		{
			if (!IsRunning) return;
			double dt = TimeInterval;
			CurrentSimulationTime = Math.Round(CurrentSimulationTime + dt, 9);
			ApplyScheduledInputs();
			RrsEngineServices.Advance(dt);
			MopEngineServices.Advance(dt);
			OnTimeIntervalReached();
		}
		/// <summary>Raised after each step, once the engines moved.</summary>
		public event EventHandler TimeIntervalReached;
		protected void OnTimeIntervalReached() { if (TimeIntervalReached != null) TimeIntervalReached(this, EventArgs.Empty); }
		public void SimulationProcessEnded() { IsRunning = false; }
		public void SimulationProcessFailed() { IsRunning = false; Failed = true; }

		#region Signals
		/// <summary>A signal the robot sets (an output), or an input the host set; null if never set.</summary>
		public object GetSignalValue(string name) { object v; return m_signals.TryGetValue(name, out v) ? v : null; }
		/// <summary>The robot sets a signal (traced).</summary>
		public void SendSignal(string name, object value) { SetSignal(name, value); Trace("signal " + name + " = " + value); }
		/// <summary>The host (the cell) sets an input signal at a simulated time (now, if that time has passed).</summary>
		public void ScheduleInputSignal(string name, object value, double atTime)
		{
			m_scheduled.Add(new KeyValuePair<double, KeyValuePair<string, object>>(atTime, new KeyValuePair<string, object>(name, value)));
			ApplyScheduledInputs();
		}
		private void ApplyScheduledInputs()
		{
			// in time order, then in the order scheduled
			for (bool applied = true; applied; )
			{
				applied = false;
				int first = -1;
				for (int i = 0; i < m_scheduled.Count; i++)
					if (m_scheduled[i].Key <= CurrentSimulationTime + C_EPS && (first < 0 || m_scheduled[i].Key < m_scheduled[first].Key)) first = i;
				if (first < 0) break;
				KeyValuePair<string, object> s = m_scheduled[first].Value;
				m_scheduled.RemoveAt(first);
				SetSignal(s.Key, s.Value);
				Trace("input " + s.Key + " = " + s.Value);
				applied = true;
			}
		}
		/// <summary>A signal's value, kept also on the robot's signal of that (private) name.</summary>
		private void SetSignal(string name, object value)
		{
			m_signals[name] = value;
			if (Robot != null)
				foreach (TxPlcSignal s in Robot.Signals)
					if (string.Equals(s.PrivateName, name, StringComparison.OrdinalIgnoreCase)) s.Value = new TxPlcValue(value);
		}
		private readonly Dictionary<string, object> m_signals = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		private readonly List<KeyValuePair<double, KeyValuePair<string, object>>> m_scheduled = new List<KeyValuePair<double, KeyValuePair<string, object>>>();
		#endregion

		#region Trace
		/// <summary>What the simulation did, one line per event, each prefixed with the simulated time.</summary>
		public List<string> TraceLines { get; } = new List<string>();
		public event Action<string> Traced;
		public void Trace(string text)
		{
			string line = string.Format(CultureInfo.InvariantCulture, "{0,8:0.000}s {1}", CurrentSimulationTime, text);
			TraceLines.Add(line);
			if (Traced != null) Traced(line);
		}
		#endregion

		#region Motion helpers of the engines
		internal const double C_EPS = 1e-9;
		internal static string Num(double d) { return d.ToString("0.###", CultureInfo.InvariantCulture); }
		internal static string Pos(TxTransformation t) { TxVector v = t.Translation; return "(" + Num(v.X) + ", " + Num(v.Y) + ", " + Num(v.Z) + ")"; }
		internal static double Distance(TxTransformation a, TxTransformation b) { return (b.Translation - a.Translation).Norm; }
		/// <summary>The TCP's absolute location.</summary>
		internal TxTransformation Tcp { get { return Robot.TCPF.AbsoluteLocation; } }
		/// <summary>The point at fraction f of the straight line from a to b; the orientation becomes b's on arrival.</summary>
		internal static TxTransformation Interpolate(TxTransformation a, TxTransformation b, double f)
		{
			if (f >= 1 - C_EPS) return new TxTransformation(b);
			TxTransformation r = new TxTransformation(a);
			TxVector p = a.Translation + (b.Translation - a.Translation) * f;
			r[0, 3] = p.X; r[1, 3] = p.Y; r[2, 3] = p.Z;
			return r;
		}
		/// <summary>Moves the TCP frame; the Toolframe, when a separate frame, moves with it.</summary>
		internal void MoveTcp(TxTransformation location)
		{
			TxFrame tcpf = Robot.TCPF;
			TxTransformation delta = location * tcpf.AbsoluteLocation.Inverse;
			tcpf.AbsoluteLocation = location;
			TxFrame tool = Robot.Toolframe;
			if (tool != null && tool != tcpf && tool.AttachmentParent != tcpf) tool.AbsoluteLocation = delta * tool.AbsoluteLocation;
		}
		/// <summary>Time a joint move takes: rotational joints at 1 rad/s, prismatic joints at the given mm/s.</summary>
		internal static double JointTime(TxJoint joint, double delta, double mmPerS)
		{
			bool prismatic = joint != null && joint.Type == TxJoint.TxJointType.Prismatic;
			return Math.Abs(delta) / (prismatic ? Math.Max(mmPerS, C_EPS) : 1.0);
		}
		#endregion
	}

	/// <summary>How a MOP motion is controlled: by the TCP speed (mm/s) or by its duration (s).</summary>
	public enum TxMotionControlType { Speed, Duration, FLOATING_MOTION_TIME }

	/// <summary>Motion type of a MOP motion.</summary>
	public enum TxMotionType { JOINT, LINEAR }

	/// <summary>A MOP motion to a location.</summary>
	public class TxRoboticLocationOperationMotionParameters
	{
		public ITxLocationOperation TargetLocation { get; set; }
		public TxMotionType MotionType { get; set; }
		public TxMotionControlType MotionControlType { get; set; }
		/// <summary>Speed in mm/s, or duration in s (Duration, FLOATING_MOTION_TIME).</summary>
		public double ControlParameter { get; set; }
		public TxRobotConfigurationData RobotConfiguration { get; set; }
		/// <summary>Values the robot's external axes take on arrival.</summary>
		public TxRobotExternalAxisData[] RobotExternalAxes { get; set; }
	}

	/// <summary>
	/// The MOP engine: one motion at a time, a straight line from the TCP to the target in time steps. TargetReached
	/// is raised once when the motion is reached: on arrival for zone fine, earlier when the TCP enters the zone's radius
	/// (medium 10 mm, coarse 50 mm, nodecel 150 mm); the TCP then goes on to the target unless a new MoveTo starts from
	/// where it is.
	/// </summary>
	public class TxRobotSimulationMopServiceProvider
	{
		internal TxRobotSimulationMopServiceProvider(TxRobotSimulationEngineServicesProvider services) { m_services = services; }

		/// <summary>Raised when the target of the current motion is reached.</summary>
		public event EventHandler TargetReached;
		/// <summary>True while the TCP moves.</summary>
		public bool IsMoving { get { return m_target != null; } }

		/// <summary>Starts a motion of the TCP to target (absolute); control Speed: controlValue mm/s, otherwise seconds.</summary>
		public void MoveTo(TxTransformation target, TxRRSMotionType motionType, TxMotionControlType control, double controlValue, string zone)
		{
			MoveTo(target, motionType, control, controlValue, zone, null);
		}

		/// <summary>Starts a motion to the location of the parameters (zone fine); the external axes take their values on arrival.</summary>
		public void StartMotionToTarget(TxRoboticLocationOperationMotionParameters parameters)
		{
			MoveTo(parameters.TargetLocation.AbsoluteLocation, parameters.MotionType == TxMotionType.JOINT ? TxRRSMotionType.Joint : TxRRSMotionType.Linear,
				parameters.MotionControlType, parameters.ControlParameter, "fine", parameters.RobotExternalAxes);
		}

		private void MoveTo(TxTransformation target, TxRRSMotionType motionType, TxMotionControlType control, double controlValue, string zone, TxRobotExternalAxisData[] externals)
		{
			m_from = m_services.Tcp;
			m_target = new TxTransformation(target);
			m_externals = externals;
			double length = TxRobotSimulationEngineServicesProvider.Distance(m_from, m_target);
			bool bySpeed = control == TxMotionControlType.Speed;
			m_duration = bySpeed ? length / Math.Max(controlValue, TxRobotSimulationEngineServicesProvider.C_EPS) : Math.Max(controlValue, 0);
			double radius = ZoneRadius(zone);
			m_reachTime = length > 0 ? m_duration * Math.Max(0, (length - radius) / length) : m_duration;
			m_elapsed = 0;
			m_reached = false;
			m_services.Trace(string.Format("MOP move {0} to {1}, {2}, zone {3}", motionType == TxRRSMotionType.Joint ? "joint" : "linear",
				TxRobotSimulationEngineServicesProvider.Pos(m_target),
				bySpeed ? "speed " + TxRobotSimulationEngineServicesProvider.Num(controlValue) + " mm/s" : "duration " + TxRobotSimulationEngineServicesProvider.Num(m_duration) + " s",
				zone ?? "fine"));
		}

		private static double ZoneRadius(string zone)
		{
			switch ((zone ?? "").Trim().ToLowerInvariant())
			{
				case "medium": return 10;
				case "coarse": return 50;
				case "nodecel": return 150;
				default: return 0;
			}
		}

		/// <summary>Moves the TCP for one time step.</summary>
		internal void Advance(double dt)
		{
			double budget = dt;
			while (m_target != null)
			{
				double until = m_reached ? m_duration : m_reachTime;
				if (until > m_elapsed + budget + TxRobotSimulationEngineServicesProvider.C_EPS)
				{
					m_elapsed += budget;
					m_services.MoveTcp(TxRobotSimulationEngineServicesProvider.Interpolate(m_from, m_target, m_elapsed / m_duration));
					return;
				}
				budget -= Math.Max(0, until - m_elapsed);
				m_elapsed = Math.Max(m_elapsed, until);
				TxTransformation target = m_target;
				m_services.MoveTcp(m_duration > 0 ? TxRobotSimulationEngineServicesProvider.Interpolate(m_from, target, m_elapsed / m_duration) : target);
				if (m_elapsed >= m_duration - TxRobotSimulationEngineServicesProvider.C_EPS)
				{
					if (m_externals != null)
						foreach (TxRobotExternalAxisData d in m_externals) if (d.Joint != null) d.Joint.CurrentValue = d.Value;
					m_target = null;
				}
				if (!m_reached)
				{
					m_reached = true;
					m_services.Trace("MOP target reached at " + TxRobotSimulationEngineServicesProvider.Pos(m_services.Tcp));
					if (TargetReached != null) TargetReached(this, EventArgs.Empty);
				}
				// a MoveTo from the handler starts a new motion: it goes on with the rest of the step
			}
		}

		private readonly TxRobotSimulationEngineServicesProvider m_services;
		private TxTransformation m_from, m_target;
		private TxRobotExternalAxisData[] m_externals;
		private double m_duration, m_reachTime, m_elapsed;
		private bool m_reached;
	}
}
