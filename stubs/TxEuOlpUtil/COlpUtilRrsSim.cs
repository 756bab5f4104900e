// Stand-in for the host's OLP framework (TxEuOlpUtil): the simulation with the host's RRS engine (the robot's
// controller module). Targets are numbered in the order they are given to the engine (SetNextTarget); the engine
// raises RrsEventReached with EventId 0 when a target is reached (fly-by: its zone is entered; fine: the robot
// stopped), and with the id DefineEvent returned when the robot passes the target that event was defined after.
// COlpUtilRrsHandler makes the thin calls to the engine for frames, tracking and debug mode.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Tecnomatix.Engineering;

namespace TxEuOlpUtil
{
	public abstract partial class COlpUtilRrsSim : COlpUtilMopSim
	{
		protected COlpUtilRrsHandler m_rrsHandler;
		/// <summary>The package made the robot stop at the current location (its zone forced to fine).</summary>
		protected bool m_currentSimulatedLocForcedToFullArrival;
		private readonly Dictionary<int, uint> m_eventTargets = new Dictionary<int, uint>();
		private readonly HashSet<int> m_ignoredEvents = new HashSet<int>();
		private int m_lastEventId = -1;
		private readonly Dictionary<COlpUtilLocation, string> m_motionKeys = new Dictionary<COlpUtilLocation, string>();

		protected COlpUtilRrsSim() : base(EnumOlpUtilSimulationEngine.RRS) { }

		public TxRobotSimulationRRSServiceProvider RrsEngineServices { get { return m_engineServices == null ? null : m_engineServices.RrsEngineServices; } }

		protected override void InitEngine()
		{
			m_rrsHandler = new COlpUtilRrsHandler(this);
			m_targetId = m_rrsCurrentTargetId = 0;
			m_eventTargets.Clear();
			m_ignoredEvents.Clear();
			m_onLocationWithTargetIdReachedDelegateData.Clear();
		}
		protected override void AttachToEngine() { RrsEngineServices.RrsEventReached += OnRrsEventReachedCb; }
		protected override void DetachFromEngine()
		{
			base.DetachFromEngine();
			RrsEngineServices.RrsEventReached -= OnRrsEventReachedCb;
		}

		/// <summary>This host raises the RRS events for reached targets (the only mechanism it has).</summary>
		protected virtual bool UseRrsEventMechanismForLocationReached { get { return true; } }
		public virtual bool IsRCSTurnedOffForNonSimulationActionsSupported() { return false; }
		/// <summary>The RRS mode the engine computes in.</summary>
		public TxRRSMode RrsSimulationMode { get { return TxRRSMode.TX_RRS_COMPUTING_MODE; } }

		#region Motion
		/// <summary>Moves the robot to the current location: the target, then StartMotion; waits for it when asked.</summary>
		public override EnumOlpUtilSimulationStatus SimulateLocation(EnumOlpUtilBool bWaitReached)
		{
			COlpUtilLocation loc = m_currentSimulatedLoc;
			IncrementRrsTargetId();
			RrsEngineServices.SetNextTarget(CreateRrsLocationTarget(0, loc, m_rrsHandler.GetRobotConfiguration(loc, false)));
			MapTargetIdToLocation(m_targetId, loc);
			RrsEngineServices.StartMotion();
			if (bWaitReached == EnumOlpUtilBool.FALSE) { m_bInMotion = true; return EnumOlpUtilSimulationStatus.SimContinue; }
			RegisterToLocationReachedNotification(TxRobotTargetReachAccuracy.TX_FULL_ARRIVAL_AT_TARGET);
			return EnumOlpUtilSimulationStatus.SimDoNotContinue;
		}

		/// <summary>A target of external axis values only (the robot stays).</summary>
		public virtual COlpUtilLocation SetNextTarget(TxRobotExternalAxisData[] externals)
		{
			IncrementRrsTargetId();
			RrsEngineServices.SetNextTarget(new TxRRSExternalsTargetParameters(0, externals));
			COlpUtilLocation loc = new COlpUtilLocation(m_currentSimulatedLoc);
			MapTargetIdToLocation(m_targetId, loc);
			return loc;
		}

		/// <summary>The RRS target of a location: its place in the world and the robot's configuration there.</summary>
		protected TxRRSTargetParameters CreateRrsLocationTarget(int targetId, COlpUtilLocation loc, TxRobotConfigurationData configuration)
		{
			return new TxRRSTargetParameters((uint)targetId, loc.AbsoluteLocation, configuration);
		}

		protected void IncrementRrsTargetId() { m_targetId++; }

		/// <summary>The RRS motion key of a location (kept for the RRS recorder).</summary>
		protected void SetInformationForRRSMotionKey(COlpUtilLocation loc, string motionKey) { m_motionKeys[loc] = motionKey; }

		/// <summary>Sets a parameter of the robot's controller module (RCS data).</summary>
		public void ModifyRcsData(string id, double value) { ModifyRcsData(id, COlpUtilMisc.DoubleToString(value)); }
		public void ModifyRcsData(string id, int value) { ModifyRcsData(id, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		public void ModifyRcsData(string id, string value)
		{
			m_robotSystem.RrsServicesProvider.SetRCSData(TxRRSStorageType.TxRRSStorageTypeActual, id, value);
		}
		#endregion

		#region External axes
		/// <summary>
		/// Joints that become external axes of the robot (ActUnit), each at the index it asks among the axes before the
		/// call (else at the end), in the order given.
		/// </summary>
		public void AddRobotExternalJoints(ArrayList joints)
		{
			List<TxRobotExternalAxisData> axes = m_robotSystem.Robot.ExternalAxes;
			int count = axes.Count, added = 0;
			Func<tOlpUtilJointIdAndExtAxisIndex, int> index = j => j.ExtAxisIndex >= 0 && j.ExtAxisIndex <= count ? j.ExtAxisIndex : count;
			foreach (tOlpUtilJointIdAndExtAxisIndex j in joints.Cast<tOlpUtilJointIdAndExtAxisIndex>().OrderBy(index).ToList())
			{
				if (axes.Exists(a => a.Joint == j.Joint)) continue;
				axes.Insert(index(j) + added++, new TxRobotExternalAxisData(j.Joint));
			}
		}

		/// <summary>The joints of a device stop being external axes of the robot (DeActUnit).</summary>
		public void RemoveRobotExternalJoints(ITxDevice device)
		{
			m_robotSystem.Robot.ExternalAxes.RemoveAll(a => a.Joint != null && a.Joint.Device == device);
		}

		/// <summary>After the external axes changed, the engine starts from the robot's current pose (nothing to do on this host).</summary>
		public void SetRobotInitialPosition() { }
		#endregion

		#region Events
		/// <summary>The fly-by event defined after a target (DefineEvent) tells when the robot passes it.</summary>
		protected void MapTargetReachedEventIdToTargetId(int eventId, uint targetId)
		{
			m_eventTargets[eventId] = targetId;
			m_lastEventId = eventId;
		}

		/// <summary>The robot stops at the last target instead: its fly-by event is ignored.</summary>
		protected void IgnoreLastTargetReachedEventId()
		{
			if (m_lastEventId >= 0) m_ignoredEvents.Add(m_lastEventId);
		}

		/// <summary>A paint trigger of the location about to be targeted: its action runs when the robot passes the location.</summary>
		protected void RegisterToTriggerReachedNotification(int eventId, double resolution, EnumOlpUtilAxis axis, TxConditionType condition, double position, COlpUtilPaintTrigger trigger)
		{
			AddLocationReachedCallback(m_targetId + 1, (loc, p) =>
			{
				COlpUtilPaintGun gun = m_commandExecutor.GetActiveGun(loc) as COlpUtilPaintGun;
				if (gun == null) return EnumOlpUtilSimulationStatus.SUCCESS;
				switch (trigger.PaintAction)
				{
					case EnumOlpUtilPaintAction.OPEN_HEAD: m_commandExecutor.OpenPaintGun(gun, false); break;
					case EnumOlpUtilPaintAction.CLOSE_HEAD: m_commandExecutor.ClosePaintGun(gun, false); break;
					case EnumOlpUtilPaintAction.SET_BRUSH: OnChangeBrushTriggerReached(trigger, loc, gun); break;
				}
				return EnumOlpUtilSimulationStatus.SUCCESS;
			}, null);
		}

		private void OnRrsEventReachedCb(object sender, TxRRSEventArgs e)
		{
			int eventId = (int)e.EventId;
			if (eventId != 0)
			{
				uint target;
				if (m_ignoredEvents.Contains(eventId) || !m_eventTargets.TryGetValue(eventId, out target)) return;
				if (target > m_rrsCurrentTargetId) m_rrsCurrentTargetId = target;
				OnTargetsPassed();
				return;
			}
			if (!m_eventTargets.ContainsValue(e.TargetId) && e.TargetId > m_rrsCurrentTargetId && e.TargetId < m_targetId) m_rrsCurrentTargetId = e.TargetId;
			OnTargetReachedNotification(e.TargetId);
		}
		#endregion
	}

	/// <summary>The thin calls to the RRS engine for frames, tracking and its debug mode.</summary>
	public class COlpUtilRrsHandler
	{
		private readonly COlpUtilRrsSim m_sim;
		private bool m_bSelectWorkFramesEnabled = true;
		private string m_toolFrameId = "TOOL", m_objectFrameId = "OBJECT";

		public COlpUtilRrsHandler(COlpUtilRrsSim sim) { m_sim = sim; }
		private TxRobotSimulationRRSServiceProvider Rrs { get { return m_sim.RrsEngineServices; } }
		private COlpUtilRobotSystem Robot { get { return m_sim.RobotSystem; } }

		/// <summary>The cell frames the robot's motions are expressed in (tool, object).</summary>
		public void SelectWorkFrames(string toolFrameId, string objectFrameId)
		{
			m_toolFrameId = toolFrameId; m_objectFrameId = objectFrameId;
			if (m_bSelectWorkFramesEnabled) Rrs.SelectWorkFrames(toolFrameId, objectFrameId);
		}
		public void SelectObjectWorkFrame(string objectFrameId) { SelectWorkFrames(m_toolFrameId, objectFrameId); }
		public void EnableSelectWorkFramesRrsService() { m_bSelectWorkFramesEnabled = true; }
		public void DisableSelectWorkFramesRrsService() { m_bSelectWorkFramesEnabled = false; }

		/// <summary>The object frame: the cell's OBJECT frame at the frame's place, relative to the controller's world.</summary>
		public void SetObjectFrame(TxFrame objectFrame, TxTransformation worldAbsoluteLocation)
		{
			TxTransformation rel = COlpUtilMath.GetRelativeTransformation(worldAbsoluteLocation, objectFrame.AbsoluteLocation);
			Rrs.ModifyCellFrame(TxRRSStorageType.TxRRSStorageTypeActual, Robot.RrsObjectFrameId, rel);
		}

		/// <summary>The TCP: the cell's TOOL frame at the TCP's place, relative to the robot's mounting frame.</summary>
		public void SetTCPF(TxFrame tcpf) { SetTcp(tcpf.AbsoluteLocation); }
		public void SetTCPF(COlpUtilWorkToolOrFrame tcpf) { SetTcp(tcpf.AbsoluteLocation); }
		private void SetTcp(TxTransformation tcp)
		{
			TxTransformation rel = COlpUtilMath.GetRelativeTransformation(Robot.Robot.Toolframe.AbsoluteLocation, tcp);
			Rrs.ModifyCellFrame(TxRRSStorageType.TxRRSStorageTypeActual, Robot.RrsToolFrameId, rel);
		}

		/// <summary>The conveyors the robot tracks (bit n-1: conveyor n).</summary>
		public void SelectTracking(BitVector32 conveyors) { Rrs.SelectTracking(conveyors); }

		public void SetRrsDebugMode(TxRRSDebugOption mode) { Rrs.SetDebugMode(mode); }

		/// <summary>The robot's configuration at a location (as taught).</summary>
		public TxRobotConfigurationData GetRobotConfiguration(COlpUtilLocation loc, bool bCheck) { return loc.TxLocation.RobotConfigurationData; }
	}

	/// <summary>The motion parameters of a location for the MOP engine; a package wraps it in its own.</summary>
	public class COlpUtilMopMotionParamsHandler
	{
		/// <summary>The zones the host's MOP engine knows.</summary>
		private static readonly string[] s_mopZones = { "fine", "medium", "coarse", "nodecel" };
		protected COlpUtilMopSim m_sim;
		protected COlpUtilLocation m_currentSimulatedLoc;

		public COlpUtilMopMotionParamsHandler(COlpUtilMopSim sim) { m_sim = sim; }
		/// <summary>Wraps another handler (takes its simulation and location).</summary>
		public COlpUtilMopMotionParamsHandler(COlpUtilMopMotionParamsHandler other) { m_sim = other.m_sim; m_currentSimulatedLoc = other.m_currentSimulatedLoc; }

		public virtual void Init(COlpUtilLocation location) { m_currentSimulatedLoc = location; }

		/// <summary>Speed, or a motion time when the location has one.</summary>
		protected virtual TxMotionControlType MotionControlType
		{
			get { return m_currentSimulatedLoc.RrsMotionTime == COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE ? TxMotionControlType.Speed : TxMotionControlType.Duration; }
		}

		/// <summary>The speed (mm/s) or the motion time (s).</summary>
		protected virtual double GetControlParameter(TxMotionControlType controlType)
		{
			return controlType == TxMotionControlType.Speed ? m_currentSimulatedLoc.RrsCartesianPositionSpeed : m_currentSimulatedLoc.RrsMotionTime;
		}

		/// <summary>The MOP zone name (null: fine).</summary>
		protected virtual string Zone { get { return IsMopZoneAllowed(m_currentSimulatedLoc.RrsZoneName) ? m_currentSimulatedLoc.RrsZoneName : null; } }

		protected bool IsMopZoneAllowed(string zone)
		{
			return zone != null && Array.Exists(s_mopZones, z => string.Equals(z, zone, StringComparison.OrdinalIgnoreCase));
		}

		internal TxMotionControlType GetMotionControlType() { return MotionControlType; }
		internal double GetControlValue(TxMotionControlType type) { return GetControlParameter(type); }
		internal string GetZone() { return Zone; }
	}
}
