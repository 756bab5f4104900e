// Stand-in for the host's RRS simulation engine: the robot's controller module (ABB RCS module) moving the robot
// during a simulation. A plain device stand-in: it keeps the targets queued, records and traces the motion
// parameters set, moves the TCP toward each target in time steps and raises the reached events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Tecnomatix.Engineering
{
	/// <summary>How a target was reached. Fine (full arrival) spellings share one value.</summary>
	public enum TxRobotTargetReachAccuracy
	{
		TX_FULL_ARRIVAL_AT_TARGET = 0, TX_FINE_ONLY = 0, FINE = 0,
		/// <summary>A fly-by target: the TCP entered its zone.</summary>
		TX_FLY_BY = 1,
	}

	/// <summary>Which part of a motion's profile an acceleration applies to.</summary>
	public enum TxRRSAccelerationType { TxRRSAccelerationTypeBoth = 0, TxRRSAccelerationTypeForward = 1, TxRRSAccelerationTypeReverse = 2 }

	/// <summary>Orientation interpolation: by the wrist joints, or variable (along the path).</summary>
	public enum TxRRSInterpolationMode { TxRRSInterpolationModeVar = 0, TxRRSInterpolationModeJoint = 1 }

	/// <summary>Whether the RRS engine simulates or only computes (without the recorder).</summary>
	public enum TxRRSMode { TX_RRS_SIMULATION_MODE = 0, TX_RRS_COMPUTING_MODE = 1 }

	/// <summary>Condition of a value event.</summary>
	public enum TxConditionType { TX_EQ = 0 }

	/// <summary>A target for the RRS engine: a TCP location (absolute), and the external axes' values.</summary>
	public class TxRRSTargetParameters
	{
		/// <summary>targetId 0: the engine numbers the target (1, 2, 3 ... in the order set).</summary>
		public TxRRSTargetParameters(uint targetId, TxTransformation location, TxRobotConfigurationData configuration = null)
		{
			TargetId = targetId;
			Location = location == null ? null : new TxTransformation(location);
			Configuration = configuration;
		}
		public uint TargetId { get; set; }
		/// <summary>The TCP's absolute location; null for a pose or externals target.</summary>
		public TxTransformation Location { get; set; }
		public TxRobotConfigurationData Configuration { get; set; }
		public TxRobotExternalAxisData[] ExternalAxes { get; set; }
	}

	/// <summary>A joint target: the robot's joint values.</summary>
	public class TxRRSPoseTargetParameters : TxRRSTargetParameters
	{
		public TxRRSPoseTargetParameters(uint targetId, TxPoseData pose) : base(targetId, null) { Pose = pose; }
		public TxPoseData Pose { get; set; }
	}

	/// <summary>A target moving the external axes only.</summary>
	public class TxRRSExternalsTargetParameters : TxRRSTargetParameters
	{
		public TxRRSExternalsTargetParameters(uint targetId, TxRobotExternalAxisData[] externals) : base(targetId, null) { ExternalAxes = externals; }
	}

	/// <summary>An RRS event: a target reached (EventId 0), or an event defined with DefineEvent.</summary>
	public class TxRRSEventArgs : EventArgs
	{
		public TxRRSEventArgs(uint eventId, uint targetId, TxRobotTargetReachAccuracy accuracy) { EventId = eventId; TargetId = targetId; Accuracy = accuracy; }
		public uint EventId { get; internal set; }
		public uint TargetId { get; internal set; }
		public TxRobotTargetReachAccuracy Accuracy { get; internal set; }
	}

	/// <summary>An event raised Time seconds before a target is reached (for a fly-by target: before it enters the zone).</summary>
	public class TxRRSTimeEventArgs : TxRRSEventArgs
	{
		/// <summary>targetId -1: the target set last; eventId 0: DefineEvent gives the event an id.</summary>
		public TxRRSTimeEventArgs(int targetId, double time, uint eventId) : base(eventId, targetId < 0 ? 0 : (uint)targetId, TxRobotTargetReachAccuracy.FINE)
		{
			Time = time;
		}
		/// <summary>Seconds before the target is reached.</summary>
		public double Time { get; private set; }
	}

	/// <summary>
	/// The RRS engine of a robot's simulation. Motion parameters are modal: StartMotion gives the current ones to the
	/// targets set since the last StartMotion and starts them (with no new target, it gives the fly-by mode and zone to
	/// the target the TCP is heading to). The TCP goes in a straight line to each target in turn, at the cartesian
	/// speed (or in the motion time set); a fly-by target is reached when the TCP enters its zone radius (event
	/// TX_FLY_BY), and the TCP then heads for the next target if one is started, else goes on to arrive; a target is
	/// reached fine on arrival (event TX_FULL_ARRIVAL_AT_TARGET). Events defined with DefineEvent are raised before.
	/// </summary>
	public class TxRobotSimulationRRSServiceProvider
	{
		internal TxRobotSimulationRRSServiceProvider(TxRobotSimulationEngineServicesProvider services) { m_services = services; }

		/// <summary>Raised when a target is reached and for each defined event.</summary>
		public event EventHandler<TxRRSEventArgs> RrsEventReached;

		#region Motion parameters (recorded, traced)
		public TxRRSMotionType MotionType { get; private set; } = TxRRSMotionType.Joint;
		/// <summary>TCP speed, mm/s.</summary>
		public double CartesianPositionSpeed { get; private set; } = 1000;
		/// <summary>Orientation speed, rad/s.</summary>
		public double CartesianOrientationSpeed { get; private set; }
		/// <summary>Motion time, s; 0: the speed rules.</summary>
		public double MotionTime { get; private set; }
		public bool FlybyMode { get; private set; }
		/// <summary>Fly-by criteria by parameter number (1: TCP zone radius, mm).</summary>
		public Dictionary<int, double> FlybyCriteria { get; } = new Dictionary<int, double>();
		public double JointsAcceleration { get; private set; } = 100;
		public double JointsJerk { get; private set; } = 100;
		/// <summary>Cartesian acceleration by type (Forward, Reverse; Both sets the two).</summary>
		public Dictionary<TxRRSAccelerationType, double> CartesianPositionAcceleration { get; } = new Dictionary<TxRRSAccelerationType, double>();
		/// <summary>Configuration control by type (ConfJ, ConfL): On / Off.</summary>
		public Dictionary<string, string> ConfigurationControl { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public TxRRSInterpolationMode OrientationInterpolationMode { get; private set; } = TxRRSInterpolationMode.TxRRSInterpolationModeVar;
		public int[] ExternalsMapping { get; private set; }
		public TxFrame ReferenceFrame { get; private set; }
		/// <summary>The TCP zone radius (fly-by criterion 1), mm.</summary>
		public double Zone { get { double z; return FlybyCriteria.TryGetValue(C_FLYBY_PZONE_TCP, out z) ? z : 0; } }

		public void SelectMotionType(TxRRSMotionType type) { MotionType = type; Trace("motion type " + MotionName(type)); }
		public void SetCartesianPositionSpeed(double mmPerS) { CartesianPositionSpeed = mmPerS; MotionTime = 0; Trace("speed " + Num(mmPerS) + " mm/s"); }
		public void SetCartesianOrientationSpeed(int component, double radPerS)
		{
			CartesianOrientationSpeed = radPerS;
			MotionTime = 0;
			Trace("orientation speed " + Num(radPerS * 180 / Math.PI) + " deg/s");
		}
		public void SetMotionTime(double seconds) { MotionTime = seconds; Trace("motion time " + Num(seconds) + " s"); }
		public void SelectFlybyMode(bool flyBy) { FlybyMode = flyBy; Trace(flyBy ? "fly-by on" : "fly-by off (fine)"); }
		public void SetFlybyCriteriaParameter(int parameter, double value)
		{
			FlybyCriteria[parameter] = value;
			Trace(parameter == C_FLYBY_PZONE_TCP ? "zone " + Num(value) + " mm" : "fly-by criterion " + parameter + " = " + Num(value));
		}
		public void SetAllJointsAccelerations(double value, TxRRSAccelerationType type) { JointsAcceleration = value; Trace("joint acceleration " + Num(value) + " %" + TypeName(type)); }
		public void SetAllJointsJerks(double value, TxRRSAccelerationType type) { JointsJerk = value; Trace("joint jerk " + Num(value) + " %" + TypeName(type)); }
		public void SetCartesianPositionAcceleration(double value, TxRRSAccelerationType type)
		{
			if (type == TxRRSAccelerationType.TxRRSAccelerationTypeBoth)
			{
				CartesianPositionAcceleration[TxRRSAccelerationType.TxRRSAccelerationTypeForward] = value;
				CartesianPositionAcceleration[TxRRSAccelerationType.TxRRSAccelerationTypeReverse] = value;
			}
			CartesianPositionAcceleration[type] = value;
			Trace("path acceleration " + Num(value) + TypeName(type));
		}
		/// <summary>type ConfJ / ConfL, value On / Off.</summary>
		public void SetConfigurationControl(string type, string value) { ConfigurationControl[type] = value; Trace("configuration control " + type + " " + value); }
		public void SelectOrientationInterpolationMode(TxRRSInterpolationMode mode, double parameter)
		{
			OrientationInterpolationMode = mode;
			Trace("orientation interpolation " + (mode == TxRRSInterpolationMode.TxRRSInterpolationModeJoint ? "joint (wrist)" : "var"));
		}
		/// <summary>mapping[i]: the controller axis (1-based) of the robot's external axis i (traced with their joints).</summary>
		public void SetExternalsMapping(int[] mapping)
		{
			ExternalsMapping = mapping;
			Trace("externals mapping " + string.Join(",", mapping) + " (" + string.Join(", ", m_services.Robot.ExternalAxes.Select(a => a.Joint.Device.Name + "." + a.Joint.Name)) + ")");
		}
		/// <summary>Moves a frame of the controller module's cell (TxRRSException for an unknown frame).</summary>
		public void ModifyCellFrame(TxRRSStorageType storage, string id, TxTransformation position)
		{
			m_services.Robot.RrsServicesProvider.ModifyCellFrame(storage, id, position);
			Trace("cell frame " + id + " at " + TxRobotSimulationEngineServicesProvider.Pos(position));
		}
		/// <summary>The frame the controller's positions are relative to.</summary>
		public void SetReferenceFrameForRCS(TxFrame frame) { ReferenceFrame = frame; Trace("reference frame " + (frame == null ? "none" : frame.Name)); }
		/// <summary>The cell frames (tool, object) the targets are expressed in, as the robot's RCS module selects them.</summary>
		public void SelectWorkFrames(string toolFrameId, string objectFrameId) { m_services.Robot.RrsServicesProvider.SelectWorkFrame(toolFrameId, objectFrameId); }
		/// <summary>The conveyors the robot tracks (bit n-1: conveyor n).</summary>
		public System.Collections.Specialized.BitVector32 Tracking { get; private set; }
		public void SelectTracking(System.Collections.Specialized.BitVector32 conveyors) { Tracking = conveyors; }
		public TxRRSDebugOption DebugMode { get; private set; }
		/// <summary>How the RRS calls are traced (the trace tells the mode set).</summary>
		public void SetDebugMode(TxRRSDebugOption mode) { DebugMode = mode; Trace("debug mode " + mode); }
		#endregion

		#region Targets, motion and events
		/// <summary>Queues a target; it moves once StartMotion is called.</summary>
		public void SetNextTarget(TxRRSTargetParameters target)
		{
			Target t = new Target { Parameters = target, Id = target.TargetId != 0 ? target.TargetId : m_lastTargetId + 1 };
			m_lastTargetId = Math.Max(m_lastTargetId, t.Id);
			// a circular motion is set as its end point, then its circle point: the TCP passes the circle point first
			bool bCircular = MotionType == TxRRSMotionType.TX_CIRCULAR_MOTION;
			if (bCircular && m_circleEnd != null && !m_circleEnd.Released)
			{
				m_targets.Insert(m_targets.IndexOf(m_circleEnd), t);
				m_circleEnd = null;
			}
			else
			{
				m_targets.Add(t);
				m_circleEnd = bCircular ? t : null;
			}
			TxRRSPoseTargetParameters pose = target as TxRRSPoseTargetParameters;
			string what = target.Location != null ? TxRobotSimulationEngineServicesProvider.Pos(target.Location)
				: pose != null ? "pose " + string.Join(", ", pose.Pose.JointValues.Cast<object>().Select(v => Num(Convert.ToDouble(v))))
				: "external axes";
			Trace("target " + t.Id + ": " + what);
		}

		/// <summary>Starts the targets set since the last StartMotion with the current motion parameters.</summary>
		public void StartMotion()
		{
			m_circleEnd = null;
			bool any = false;
			foreach (Target t in m_targets.Where(x => !x.Released))
			{
				any = true;
				t.Released = true;
				t.Speed = CartesianPositionSpeed;
				t.MotionTime = MotionTime;
				t.FlyBy = FlybyMode;
				t.Zone = FlybyMode ? Zone : 0;
			}
			if (!any && m_targets.Count > 0 && m_targets[0].Released)
			{
				Target t = m_targets[0];
				t.FlyBy = FlybyMode;
				t.Zone = FlybyMode ? Zone : 0;
				if (t.Started) t.ReachTime = ReachTime(t);
			}
			Trace("start motion");
		}

		/// <summary>Defines an event (a TxRRSTimeEventArgs, or raised when its target is reached); returns its id.</summary>
		public int DefineEvent(TxRRSEventArgs e)
		{
			TxRRSTimeEventArgs time = e as TxRRSTimeEventArgs;
			uint target = e.TargetId != 0 ? e.TargetId : m_lastTargetId;
			uint id = e.EventId != 0 ? e.EventId : ++m_lastEventId;
			m_lastEventId = Math.Max(m_lastEventId, id);
			m_events.Add(new DefinedEvent { EventId = id, TargetId = target, Time = time == null ? 0 : time.Time });
			Trace("event " + id + " defined for target " + target + (time == null ? "" : ", " + Num(time.Time) + " s before"));
			return (int)id;
		}

		/// <summary>True while started targets remain to be reached.</summary>
		public bool IsMoving { get { return m_targets.Count > 0 && m_targets[0].Released; } }

		/// <summary>Moves the TCP (and joints) for one time step and raises the events on the way.</summary>
		internal void Advance(double dt)
		{
			double budget = dt;
			const double eps = TxRobotSimulationEngineServicesProvider.C_EPS;
			while (m_targets.Count > 0 && m_targets[0].Released)
			{
				Target t = m_targets[0];
				if (!t.Started) Begin(t);
				if (t.FlyBy && t.ZoneReached && m_targets.Count > 1 && m_targets[1].Released)
				{
					m_targets.RemoveAt(0);			// fly by: on to the next target from inside the zone
					continue;
				}
				double reach = t.FlyBy && !t.ZoneReached ? t.ReachTime : t.Duration;
				DefinedEvent ev = m_events.Where(x => x.TargetId == t.Id && !x.Fired && reach - x.Time <= t.Elapsed + budget + eps).OrderByDescending(x => x.Time).FirstOrDefault();
				if (ev != null)
				{
					ev.Fired = true;
					double at = Math.Max(t.Elapsed, reach - ev.Time);	// the TCP where the event happens
					budget = Math.Max(0, budget - (at - t.Elapsed));
					t.Elapsed = at;
					MoveAlong(t);
					Raise(ev.EventId, t.Id, t.FlyBy ? TxRobotTargetReachAccuracy.TX_FLY_BY : TxRobotTargetReachAccuracy.TX_FULL_ARRIVAL_AT_TARGET, "event " + ev.EventId);
					continue;		// the handler may have changed the motion
				}
				if (reach > t.Elapsed + budget + eps)
				{
					t.Elapsed += budget;
					MoveAlong(t);
					return;
				}
				budget = Math.Max(0, budget - Math.Max(0, reach - t.Elapsed));
				t.Elapsed = Math.Max(t.Elapsed, reach);
				MoveAlong(t);
				if (t.FlyBy && !t.ZoneReached)
				{
					t.ZoneReached = true;
					Raise(0, t.Id, TxRobotTargetReachAccuracy.TX_FLY_BY, "target " + t.Id + " reached (fly-by)");
					continue;
				}
				m_targets.RemoveAt(0);
				Raise(0, t.Id, TxRobotTargetReachAccuracy.TX_FULL_ARRIVAL_AT_TARGET, "target " + t.Id + " reached (fine)");
			}
		}

		private void Begin(Target t)
		{
			t.Started = true;
			t.From = m_services.Tcp;
			TxRRSTargetParameters p = t.Parameters;
			TxRRSPoseTargetParameters pose = p as TxRRSPoseTargetParameters;
			double time = 0;
			if (p.Location != null) time = TxRobotSimulationEngineServicesProvider.Distance(t.From, p.Location) / Math.Max(t.Speed, TxRobotSimulationEngineServicesProvider.C_EPS);
			if (pose != null)
			{
				TxObjectList joints = m_services.Robot.DrivingJoints;
				for (int i = 0; i < joints.Count && i < pose.Pose.JointValues.Count; i++)
				{
					TxJoint j = (TxJoint)joints[i];
					t.Joints.Add(new KeyValuePair<TxJoint, double[]>(j, new[] { j.CurrentValue, Convert.ToDouble(pose.Pose.JointValues[i]) }));
				}
			}
			if (p.ExternalAxes != null)
				foreach (TxRobotExternalAxisData d in p.ExternalAxes)
					if (d.Joint != null) t.Joints.Add(new KeyValuePair<TxJoint, double[]>(d.Joint, new[] { d.Joint.CurrentValue, d.Value }));
			foreach (KeyValuePair<TxJoint, double[]> j in t.Joints)
				time = Math.Max(time, TxRobotSimulationEngineServicesProvider.JointTime(j.Key, j.Value[1] - j.Value[0], t.Speed));
			t.Duration = t.MotionTime > 0 ? t.MotionTime : time;
			t.ReachTime = ReachTime(t);
		}

		/// <summary>When a started target counts as reached: for fly-by, when the TCP enters the zone; else on arrival.</summary>
		private static double ReachTime(Target t)
		{
			if (!t.FlyBy || t.Parameters.Location == null) return t.Duration;
			double length = TxRobotSimulationEngineServicesProvider.Distance(t.From, t.Parameters.Location);
			return length > 0 ? t.Duration * Math.Max(0, (length - t.Zone) / length) : t.Duration;
		}

		private void MoveAlong(Target t)
		{
			double f = t.Duration > 0 ? Math.Min(1, t.Elapsed / t.Duration) : 1;
			if (t.Parameters.Location != null) m_services.MoveTcp(TxRobotSimulationEngineServicesProvider.Interpolate(t.From, t.Parameters.Location, f));
			foreach (KeyValuePair<TxJoint, double[]> j in t.Joints) j.Key.CurrentValue = j.Value[0] + (j.Value[1] - j.Value[0]) * f;
		}

		private void Raise(uint eventId, uint targetId, TxRobotTargetReachAccuracy accuracy, string text)
		{
			Trace(text + " at " + TxRobotSimulationEngineServicesProvider.Pos(m_services.Tcp));
			if (RrsEventReached != null) RrsEventReached(this, new TxRRSEventArgs(eventId, targetId, accuracy));
		}
		#endregion

		private void Trace(string text) { m_services.Trace("RRS " + text); }
		private static string Num(double d) { return TxRobotSimulationEngineServicesProvider.Num(d); }
		private static string MotionName(TxRRSMotionType type)
		{
			switch ((int)type) { case 1: return "joint"; case 2: return "linear"; case 3: return "circular"; default: return type.ToString(); }
		}
		private static string TypeName(TxRRSAccelerationType type)
		{
			return type == TxRRSAccelerationType.TxRRSAccelerationTypeForward ? " (acceleration)" : type == TxRRSAccelerationType.TxRRSAccelerationTypeReverse ? " (deceleration)" : "";
		}

		private const int C_FLYBY_PZONE_TCP = 1;

		private class Target
		{
			public TxRRSTargetParameters Parameters;
			public uint Id;
			public bool Released, Started, FlyBy, ZoneReached;
			public double Speed, MotionTime, Zone, Duration, ReachTime, Elapsed;
			public TxTransformation From;
			public List<KeyValuePair<TxJoint, double[]>> Joints = new List<KeyValuePair<TxJoint, double[]>>();
		}

		private class DefinedEvent
		{
			public uint EventId, TargetId;
			public double Time;
			public bool Fired;
		}

		private readonly TxRobotSimulationEngineServicesProvider m_services;
		private readonly List<Target> m_targets = new List<Target>();
		/// <summary>The end point of a circular motion, until its circle point is set.</summary>
		private Target m_circleEnd;
		private readonly List<DefinedEvent> m_events = new List<DefinedEvent>();
		private uint m_lastTargetId, m_lastEventId;
	}
}
