// Stand-in for the host's OLP framework (TxEuOlpUtil): the simulation's notifications. Each motion gets a target id
// (RRS: in the order of SetNextTarget; MOP: in the order of MoveTo); actions wait for a target to be reached or
// passed, for a time or for a condition (signals, variables), checked at each of the host's TimeIntervalReached.
// Timed actions (delayed or pulsed signals) run at their time without blocking the program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Tecnomatix.Engineering;

namespace TxEuOlpUtil
{
	/// <summary>What the program waits for: a time, a condition (with an optional maximum time).</summary>
	internal class COlpUtilSimWait
	{
		public double Until = double.NaN;
		public Func<bool> Condition;
		public double Deadline = double.NaN;
		/// <summary>Called once the wait ends (true: it timed out); returns how the program goes on.</summary>
		public Func<bool, EnumOlpUtilSimulationStatus> OnDone;
	}

	public abstract partial class COlpUtilMopSim
	{
		private const double C_EPSILON_TIME = 1e-9;
		private const string C_ATTR_REL_MOVE = "OLP_SIM_REL_MOVE";

		/// <summary>The last target id given to the engine, and the last one the robot passed.</summary>
		protected uint m_targetId;
		protected uint m_rrsCurrentTargetId;
		/// <summary>target id (uint) -> ArrayList of COlpUtilOnLocationReachedDelegateData.</summary>
		protected Hashtable m_onLocationWithTargetIdReachedDelegateData = new Hashtable();
		private bool m_bWaitingForReached;
		private uint m_waitedTargetId;
		private COlpUtilLocation m_reachedLoc;
		private COlpUtilSimWait m_wait;
		private readonly List<KeyValuePair<double, Action>> m_timedActions = new List<KeyValuePair<double, Action>>();
		private TxTransformation m_relMoveBase;
		private double m_lastMopSpeed = 1000, m_lastMopDuration = 1;

		#region Actions at locations
		/// <summary>Runs an action when the robot passes the location (MOP: the robot stopped there, at once).</summary>
		public virtual EnumOlpUtilSimulationStatus PerformActionAtLocation(COlpUtilLocation loc, OlpUtilOnLocationReachedDelegate callback, ArrayList actionParams)
		{
			return callback(loc, actionParams);
		}

		/// <summary>Runs an action once the robot stopped at the location (MOP: at once).</summary>
		public virtual EnumOlpUtilSimulationStatus PerformActionAfterFullArrival(COlpUtilLocation loc, OlpUtilOnLocationReachedDelegate callback, ArrayList actionParams)
		{
			return callback(loc, actionParams);
		}

		/// <summary>Makes the robot stop at the current location; SimDoNotContinue: the program waits for it.</summary>
		public virtual EnumOlpUtilSimulationStatus ForceFullArrival() { return EnumOlpUtilSimulationStatus.SimContinue; }
		#endregion

		#region Location reached
		/// <summary>The program waits until the robot reaches the last target; then OnLocationReached.</summary>
		public void RegisterToLocationReachedNotification(TxRobotTargetReachAccuracy accuracy)
		{
			m_bWaitingForReached = true;
			m_bInMotion = true;
			// the location's own target (a circular motion sets its circle point after it)
			m_waitedTargetId = GetTargetIdFromLocation(m_currentSimulatedLoc);
			if (m_waitedTargetId == 0) m_waitedTargetId = m_targetId;
			m_reachedLoc = GetLocationOfTarget(m_waitedTargetId) ?? m_currentSimulatedLoc;
		}

		/// <summary>The program waits until the robot reaches the last target; the action runs then.</summary>
		public void RegisterToLocationReachedNotification(TxRobotTargetReachAccuracy accuracy, OlpUtilOnLocationReachedDelegate callback, ArrayList actionParams)
		{
			RegisterToLocationReachedNotification(accuracy);
			if (callback != null) AddLocationReachedCallback(m_targetId, callback, actionParams);
		}

		/// <summary>The action runs when the robot passes the target (the program does not wait).</summary>
		public void RegisterToLocationReachedNotification(TxRobotTargetReachAccuracy accuracy, uint targetId, OlpUtilOnLocationReachedDelegate callback, ArrayList actionParams)
		{
			AddLocationReachedCallback(targetId, callback, actionParams);
		}

		/// <summary>Adds an action for when the robot reaches or passes a target.</summary>
		public void AddLocationReachedCallback(uint targetId, OlpUtilOnLocationReachedDelegate callback, ArrayList actionParams)
		{
			ArrayList list = m_onLocationWithTargetIdReachedDelegateData[targetId] as ArrayList;
			if (list == null) m_onLocationWithTargetIdReachedDelegateData[targetId] = list = new ArrayList();
			list.Add(new COlpUtilOnLocationReachedDelegateData(GetLocationOfTarget(targetId) ?? m_currentSimulatedLoc, callback, actionParams));
		}

		/// <summary>The next action registered for a target the robot passed (m_rrsCurrentTargetId or before), removed; null: none.</summary>
		protected virtual COlpUtilOnLocationReachedDelegateData HandleAndExtractOnLocationReachedDelegate()
		{
			List<uint> ids = new List<uint>();
			foreach (object k in m_onLocationWithTargetIdReachedDelegateData.Keys) if ((uint)k <= m_rrsCurrentTargetId) ids.Add((uint)k);
			ids.Sort();
			foreach (uint id in ids)
			{
				ArrayList list = m_onLocationWithTargetIdReachedDelegateData[id] as ArrayList;
				if (list == null || list.Count == 0) { m_onLocationWithTargetIdReachedDelegateData.Remove(id); continue; }
				COlpUtilOnLocationReachedDelegateData d = (COlpUtilOnLocationReachedDelegateData)list[0];
				list.RemoveAt(0);
				if (list.Count == 0) m_onLocationWithTargetIdReachedDelegateData.Remove(id);
				return d;
			}
			return null;
		}

		/// <summary>Runs the actions of the targets passed; the first status that stops the program is returned.</summary>
		private EnumOlpUtilSimulationStatus RunLocationReachedCallbacks()
		{
			EnumOlpUtilSimulationStatus res = EnumOlpUtilSimulationStatus.SimContinue;
			COlpUtilOnLocationReachedDelegateData d;
			while ((d = HandleAndExtractOnLocationReachedDelegate()) != null)
			{
				EnumOlpUtilSimulationStatus s = d.Invoke();
				if (res == EnumOlpUtilSimulationStatus.SimContinue && (s == EnumOlpUtilSimulationStatus.SimDoNotContinue || s == EnumOlpUtilSimulationStatus.SimError || s == EnumOlpUtilSimulationStatus.SimEnded)) res = s;
			}
			return res;
		}

		/// <summary>The robot passed targets while the program runs on: their actions run (their statuses do not stop the program).</summary>
		protected void OnTargetsPassed()
		{
			if (RunLocationReachedCallbacks() == EnumOlpUtilSimulationStatus.SimError) FailSimulation();
		}

		/// <summary>The engine reports the last target reached: the waiting program goes on.</summary>
		protected void OnTargetReachedNotification(uint targetId)
		{
			if (!m_bWaitingForReached || targetId != m_waitedTargetId) { OnTargetsPassed(); return; }
			m_bWaitingForReached = false;
			OnLocationReached();
		}

		/// <summary>Completes OnLocationReached: the actions of the targets passed, then the loop.</summary>
		private void ContinueAfterLocationReached()
		{
			EnumOlpUtilSimulationStatus s = RunLocationReachedCallbacks();
			if (!GoOn(s)) return;
			if (!m_locCommandsPushed && m_stepIndex >= 0 && m_stepIndex < m_steps.Count && m_steps[m_stepIndex].Location != null)
			{
				if (!GoOn(PushLocationCommands())) return;
			}
			SimulateNextStep();
		}

		private readonly Dictionary<uint, COlpUtilLocation> m_targetLocations = new Dictionary<uint, COlpUtilLocation>();
		protected void MapTargetIdToLocation(uint targetId, COlpUtilLocation loc) { m_targetLocations[targetId] = loc; }
		protected COlpUtilLocation GetLocationFromTargetId(uint targetId) { return GetLocationOfTarget(targetId); }
		private COlpUtilLocation GetLocationOfTarget(uint targetId) { COlpUtilLocation l; return m_targetLocations.TryGetValue(targetId, out l) ? l : null; }
		/// <summary>The last target id given for a location (0: none).</summary>
		public uint GetTargetIdFromLocation(COlpUtilLocation loc)
		{
			uint res = 0;
			foreach (KeyValuePair<uint, COlpUtilLocation> kv in m_targetLocations) if (kv.Value.Equals(loc) && kv.Key > res) res = kv.Key;
			return res;
		}
		#endregion

		#region MOP motion
		private void OnMopTargetReachedCb(object sender, EventArgs e)
		{
			m_rrsCurrentTargetId = m_targetId;
			OnTargetReachedNotification(m_targetId);
		}

		/// <summary>Moves the robot to a location with the MOP engine, with the motion parameters the handler gives.</summary>
		protected EnumOlpUtilSimulationStatus MoveWithMop(COlpUtilLocation loc, bool bWaitReached)
		{
			COlpUtilMopMotionParamsHandler h = m_mopMotionParamsHandler;
			h.Init(loc);
			TxMotionControlType control = h.GetMotionControlType();
			double value = h.GetControlValue(control);
			bool bTime = control != TxMotionControlType.Speed;
			if (value == COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE || value <= 0) value = bTime ? m_lastMopDuration : m_lastMopSpeed;
			else if (bTime) m_lastMopDuration = value;
			else m_lastMopSpeed = value;
			string zone = h.GetZone() ?? "fine";
			TxTransformation target = loc.AbsoluteLocation;
			m_targetId++;
			MapTargetIdToLocation(m_targetId, loc);
			Trace(string.Format(CultureInfo.InvariantCulture, "move to {0} ({1}, {2} {3:0.###} {4}, zone {5})", loc.Name, loc.RrsMotionType, bTime ? "time" : "speed", value, bTime ? "s" : "mm/s", zone));
			MopEngineServices.MoveTo(target, loc.RrsMotionType, control, value, zone);
			if (!bWaitReached) { m_bInMotion = true; return EnumOlpUtilSimulationStatus.SimContinue; }
			RegisterToLocationReachedNotification(TxRobotTargetReachAccuracy.TX_FULL_ARRIVAL_AT_TARGET);
			return EnumOlpUtilSimulationStatus.SimDoNotContinue;
		}

		/// <summary>
		/// A move relative to the tool (approach, weld, retract): from the location, or from the previous relative move
		/// of the same location; extraAttributes set the temporary location's "Zone Data", "Gun State", "Gun Wait".
		/// </summary>
		internal EnumOlpUtilSimulationStatus MoveRelTool(TxRRSMotionType motionType, TxVector offset, System.Collections.Specialized.HybridDictionary extraAttributes, COlpUtilLocation loc)
		{
			TxTransformation from = m_relMoveBase ?? loc.AbsoluteLocation;
			TxTransformation target = from * new TxTransformation(offset, new TxVector(0, 0, 0), TxTransformation.TxRotationType.TxRotationTypeQuaternion);
			m_relMoveBase = target;
			TxRoboticLocationOperation txLoc = new TxRoboticLocationOperation(loc.Name + "_RelTool", TxRoboticLocationKind.Via);
			foreach (KeyValuePair<string, object> kv in ((TxObject)loc.TxLocation).Parameters) txLoc.SetParameter(kv.Key, kv.Value);
			txLoc.SetParameter(C_ATTR_REL_MOVE, true);
			txLoc.AbsoluteLocation = target;
			txLoc.RobotConfigurationData = loc.TxLocation.RobotConfigurationData;
			COlpUtilLocation rel = new COlpUtilLocation(txLoc, this, loc.ParentOperation);
			rel.RrsMotionType = motionType;
			if (extraAttributes != null && extraAttributes.Contains("Zone Data")) rel.RrsZoneName = extraAttributes["Zone Data"] as string;
			if (m_robotSystem != null) m_robotSystem.WrapLocation(ref rel);
			Trace("move relative to the tool of " + loc.Name + " by " + offset.Z.ToString("0.###", CultureInfo.InvariantCulture) + " mm");
			COlpUtilLocation saved = m_currentSimulatedLoc;
			m_currentSimulatedLoc = rel;
			EnumOlpUtilSimulationStatus s = SimulateLocation(EnumOlpUtilBool.TRUE);
			m_currentSimulatedLoc = saved;
			return s == EnumOlpUtilSimulationStatus.SimError ? s : EnumOlpUtilSimulationStatus.SimDoNotContinue;
		}
		#endregion

		#region Time and conditions
		/// <summary>The program waits for a time, then the action runs (null: none) and the program goes on.</summary>
		public void RegisterToTimeReachedNotification(EnumOlpUtilWaitTimeType type, double time, OlpUtilOnTimeReachedDelegate callback, ArrayList actionParams)
		{
			double now = Now;
			RegisterWait(new COlpUtilSimWait
			{
				Until = now + Math.Max(0, time),
				OnDone = timedOut => callback == null ? EnumOlpUtilSimulationStatus.SUCCESS : callback(actionParams),
			});
		}

		/// <summary>The program waits until a conveyor reaches a position (returns 0: registered).</summary>
		public int RegisterToConveyorReachedValueNotification(COlpUtilConveyor conveyor, double value)
		{
			double start = conveyor.CurrentPosition;
			RegisterWait(new COlpUtilSimWait
			{
				Condition = () => value >= start ? conveyor.CurrentPosition >= value : conveyor.CurrentPosition <= value,
				OnDone = timedOut => EnumOlpUtilSimulationStatus.SUCCESS,
			});
			return 0;
		}

		/// <summary>The conveyor's speed (this host's conveyors do not move by themselves: 0).</summary>
		public double GetCurrentConveyorSpeed(COlpUtilConveyor conveyor) { return 0; }

		/// <summary>The simulated time, in seconds.</summary>
		internal double Now { get { return m_engineServices == null ? 0 : m_engineServices.CurrentSimulationTime; } }

		/// <summary>The program waits (one wait at a time); the wait's end resumes it.</summary>
		internal void RegisterWait(COlpUtilSimWait wait) { m_wait = wait; }

		/// <summary>An action at a later simulated time that does not block the program.</summary>
		internal void ScheduleAction(double delay, Action action)
		{
			m_timedActions.Add(new KeyValuePair<double, Action>(Now + delay, action));
		}

		private void OnTimeIntervalReachedCb(object sender, EventArgs e)
		{
			if (m_bEnded) return;
			double now = Now;
			for (int i = 0; i < m_timedActions.Count; i++)
			{
				if (m_timedActions[i].Key > now + C_EPSILON_TIME) continue;
				Action a = m_timedActions[i].Value;
				m_timedActions.RemoveAt(i--);
				a();
			}
			if (m_wait != null)
			{
				COlpUtilSimWait w = m_wait;
				bool done = false, timedOut = false;
				if (!double.IsNaN(w.Until) && now >= w.Until - C_EPSILON_TIME) done = true;
				else if (w.Condition != null && w.Condition()) done = true;
				else if (!double.IsNaN(w.Deadline) && now >= w.Deadline - C_EPSILON_TIME) done = timedOut = true;
				if (done)
				{
					m_wait = null;
					Resume(w.OnDone(timedOut));
				}
			}
			if (m_bEnding && m_timedActions.Count == 0) EndSimulation();
		}
		#endregion
	}
}
