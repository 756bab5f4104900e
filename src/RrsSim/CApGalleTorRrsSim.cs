/*
 * Drives a robot simulation through an RRS engine. Each location becomes an RRS target, motion
 * parameters are applied, motion starts, and location-reached notifications resume the program.
 * Init rebuilds the command executor, cell config handler and motion params handler only after a
 * reset, and Start pushes the external-axis mapping and default motion params before the base
 * start. In fly-by mode, m_currentSimulatedLocForcedToFullArrival records whether the current
 * location has already been forced to a fine stop, so actions and the last location stop the robot
 * only once. Target ids are incremented per target and mapped to locations and time events, so
 * reached notifications can find their callbacks.
 */
using AbbVrcTecnomatixService.Sps;
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Specialized;
using Tecnomatix.Engineering;
using TxEuOlpUtil;
using TxEuGalleTor.Common;
using TxEuGalleTor.Sim;

namespace TxEuGalleTor.RrsSim
{
    /// <summary>
    /// Abstract RRS simulation for this controller family, combining the shared RRS simulation base
    /// with the IApGalleTorSim contract.
    /// </summary>
    public abstract class CApGalleTorRrsSim : COlpUtilRrsSim, IApGalleTorSim
    {
        public CApGalleTorRrsSim()
        {
            // Starts with no engine services or simulation root; members such as the error path of
            // OnLocationReached dereference m_engineServices, so they need it assigned before use.
            m_engineServices = null;
            m_simulationRoot = null;
        }

        public CApGalleTorRobot Robot
        {
            // Yields null when the robot system is of another type, and Init dereferences it
            // directly, so the robot system must be a CApGalleTorRobot.
            get { return m_robotSystem as CApGalleTorRobot; }
        }

        public bool CurrFlyByMode
        {
            // Read by most motion methods, so those methods need Init to have created the motion
            // params handler first.
            get { return m_motionParamsHandler.CurrFlyByMode; }
        }

        public CApGalleTorMotionParamsHandler MotionParamsHandler
        {
            get { return m_motionParamsHandler; }
        }

        public EnumGalleTorControllerVersion RcsVersion
        {
            get { return m_rcsVersion; }
        }

        public override void Init(ITxObject simulationRoot, TxRobotSimulationEngineServicesProvider engineServices)
        {
            // The base call runs first with the message resource name and this assembly. The
            // handlers below are rebuilt only after a reset, so a repeated Init without a reset
            // keeps the existing handlers and their state.
            base.Init(simulationRoot, engineServices, "TxEuGalleTor.Common.GalleTorMessages", Assembly.GetExecutingAssembly());
            if (HasSimulationBeenResetSinceLastStart)
            {
                m_commandExecutor = new CApGalleTorCommandExecutor(this);
                m_cellConfigHandler = new CApGalleTorCellConfigHandler(this);
                m_motionParamsHandler = new CApGalleTorMotionParamsHandler(this, m_rrsHandler);
                m_rrsHandler.SetRrsDebugMode(Robot.RrsDebugMode);
                // The controller version is read once per reset and then exposed through
                // RcsVersion.
                Robot.GetRcsVersion(out m_rcsVersion);
                // Clears any circular via left from a previous run, so DefineTriggerEvents and the
                // circular branch of SimulateLocation do not reuse it.
                m_currentCircViaLoc = null;
            }
        }

        public override void Start()                            
        {
            ReportDebugNote("GalleTor Start");
            // Only a reset, non-parallel task sets the external-axes mapping and then the default
            // motion params, in that order.
            if (HasSimulationBeenResetSinceLastStart && !IsParallelTask)
            {
                m_motionParamsHandler.SetRrsExternalAxesMapping();
                m_motionParamsHandler.SetDefaultRrsMotionParams();
            }
            else if ((int)COlpUtilConst.TuneVersion < -99992)
            {
                // Otherwise, only when TuneVersion is below this threshold, are the default frames
                // set again.
                m_motionParamsHandler.SetDefaultFrames();
            }
            // The base start comes last, so the RRS parameters set above are in place when
            // simulation begins.
            base.Start();
        }

        public override EnumOlpUtilSimulationStatus
            PerformActionAtLocation(COlpUtilLocation loc, OlpUtilOnLocationReachedDelegate callback, ArrayList actionParams)
        {
            if ((int)COlpUtilConst.TuneVersion <= -99998)
            {
                // At or below this TuneVersion threshold the action runs at once, with no wait for
                // the robot to reach the location.
                return callback(loc, actionParams);
            }
            // In fly-by mode, when the location is not forced to full arrival and motion is not
            // concurrent, the robot may not yet have reached loc.
            if (m_motionParamsHandler != null && CurrFlyByMode && !m_currentSimulatedLocForcedToFullArrival && (!m_motionParamsHandler.IsConc))
            {
                uint targetId = GetTargetIdFromLocation(loc);
                // Target ids only grow. With the current reached id at 7, a location with id 5
                // runs its callback now, while a location with id 9 is registered for later.
                if (m_rrsCurrentTargetId >= targetId)
                {
                    return callback(loc, actionParams);
                }
                // The callback is queued against the location's target id, and the simulation
                // keeps going until that target is fully reached.
                RegisterToLocationReachedNotification(TxRobotTargetReachAccuracy.TX_FULL_ARRIVAL_AT_TARGET, targetId, callback, actionParams);
                return EnumOlpUtilSimulationStatus.SimContinue;
            }
            // This path passes the current simulated location, not the loc argument, to the
            // callback.
            return callback(m_currentSimulatedLoc, actionParams);
        }

        public override EnumOlpUtilSimulationStatus
            PerformActionAfterFullArrival(COlpUtilLocation loc, OlpUtilOnLocationReachedDelegate callback, ArrayList actionParams)
        {
            // The robot must be stopped only in fly-by mode, when not yet forced and not in
            // concurrent motion.
            if (CurrFlyByMode && !m_currentSimulatedLocForcedToFullArrival && !m_motionParamsHandler.IsConc)
            {
                if (!(m_simulationRoot is ITxLocationOperation))
                {
                    // The note appears only when the simulation root is not a location operation.
                    ReportNote("ZONE_FORCED_TO_FINE_FOR_ACTION");
                }
                // Order matters here. Zones are forced to fine and motion restarts, the previous
                // reached event is ignored, and a fine-only notification is registered. The
                // callback is then keyed to loc's target id. Setting the flag makes later calls
                // for the same location go straight to the callback.
                m_motionParamsHandler.ForceFullArrivalZoneSettings();
                RrsEngineServices.StartMotion();
                IgnoreLastTargetReachedEventId();
                RegisterToLocationReachedNotification(TxRobotTargetReachAccuracy.TX_FINE_ONLY);
                AddLocationReachedCallback(GetTargetIdFromLocation(loc), callback, actionParams);
                m_currentSimulatedLocForcedToFullArrival = true;
                // Halts program flow until the fine-only notification runs the queued callback.
                return EnumOlpUtilSimulationStatus.SimDoNotContinue;
            }
            return callback(m_currentSimulatedLoc, actionParams);
        }

        public override EnumOlpUtilSimulationStatus
            ForceFullArrival()
        {
            // Same stop sequence as PerformActionAfterFullArrival, but it queues no callback,
            // ignores no prior event and does not check concurrent mode.
            if (CurrFlyByMode && !m_currentSimulatedLocForcedToFullArrival)
            {
                if (!(m_simulationRoot is ITxLocationOperation))
                {
                    ReportNote("ZONE_FORCED_TO_FINE_FOR_ACTION");
                }
                m_motionParamsHandler.ForceFullArrivalZoneSettings();
                RrsEngineServices.StartMotion();
                RegisterToLocationReachedNotification(TxRobotTargetReachAccuracy.TX_FINE_ONLY);
                m_currentSimulatedLocForcedToFullArrival = true;
                return EnumOlpUtilSimulationStatus.SimDoNotContinue;
            }
            // Not in fly-by mode, or already stopped: nothing to wait for.
            return EnumOlpUtilSimulationStatus.SimContinue;
        }

        /// <summary>
        /// Builds an externals-only target with id 0 and returns a new location built from the
        /// current one, mapped to the new target id.
        /// </summary>
        public override COlpUtilLocation SetNextTarget(TxRobotExternalAxisData[] externals)
        {
            // The id is incremented first, so m_targetId names this target when it is mapped and
            // given its event.
            IncrementRrsTargetId();
            TxRRSExternalsTargetParameters externalTargetParams = new TxRRSExternalsTargetParameters(0, externals);
            RrsEngineServices.SetNextTarget(externalTargetParams);
            COlpUtilLocation outputLoc = new COlpUtilLocation(m_currentSimulatedLoc);
            MapTargetIdToLocation(m_targetId, outputLoc);
            DefineRcsTargetReachedEvent(m_targetId, outputLoc);
            return outputLoc;
        }

        public override bool IsRCSTurnedOffForNonSimulationActionsSupported()
        {
            // Always reports support.
            return true;
        }

        public override EnumOlpUtilSimulationStatus
            SimulateLocation(EnumOlpUtilBool bWaitReached)
        {
            // Stays SimContinue unless a wait is registered or an error occurs.
            EnumOlpUtilSimulationStatus status = EnumOlpUtilSimulationStatus.SimContinue;

            // Force full arrival at the beginning of servo spot weld target.
            if (CurrentSimulatedLoc.IsWeld)
            {
                // For a servo gun using SOFTEQ spot simulation, the approach move replaces the
                // normal motion below, and its status is returned.
                if (CurrentSimulatedLoc.IsActiveGunAServoGun && (CommandExecutor.GetSpotWareSimulationType(CurrentSimulatedLoc) == EnumGalleTorSpotWareType.SOFTEQ))
                {
                    return CommandExecutor.SimulateMoveToServoSpotEqApproach(CurrentSimulatedLoc);
                }
                if (CurrentSimulatedLoc.ActiveGunType == EnumOlpUtilGunType.PNEUMATIC)
                {
                    if (CurrentSimulatedLoc.Process == EnumOlpUtilProcess.FIRST_TOUCH || CurrentSimulatedLoc.Process == EnumOlpUtilProcess.VERIFY_POINT)
                    {
                        // A pneumatic first-touch or verify point takes the approach path only
                        // when its approach release distance is defined.
                        if (CommandExecutor.GetReleaseDist(CurrentSimulatedLoc, EnumGalleTorSimulationWeldPoint.APPROACH) != CGalleTorConst.C_DBL_ABB_UNDEFINED)
                        {
                            return CommandExecutor.SimulateMovePneumGunToApproach(CurrentSimulatedLoc);
                        }

                    }
                }
            }

            // While a concurrent motion is still running, no new motion is started.
            if (m_motionParamsHandler.IsConc && m_bInMotion)
                return EnumOlpUtilSimulationStatus.SimDoNotContinue;

            try
            {
                // Validation may throw, and the catch below reports it as FAILED_TO_START_MOTION.
                CheckLocationParameters(m_currentSimulatedLoc);
                m_motionParamsHandler.Init(m_currentSimulatedLoc as CApGalleTorLocation);
                // The recorder motion key is set only when the feature toggle is on and the mode
                // is not computing. For circular motion the via location gets the same key.
                if (COlpUtilMisc.IsRrsRecorderFeatureToggledOn && (RrsSimulationMode != TxRRSMode.TX_RRS_COMPUTING_MODE))
                {
                    string motionKey = m_motionParamsHandler.BuildRrsMotionKeyFromModalMotionParameters();
                    SetInformationForRRSMotionKey(m_currentSimulatedLoc, motionKey);
                    if ((m_motionParamsHandler.CurrMotionType == TxRRSMotionType.TX_CIRCULAR_MOTION) && (m_currentCircViaLoc != null))
                    {
                        SetInformationForRRSMotionKey(m_currentCircViaLoc, motionKey);
                    }
                }
                // Trigger events are defined before any target is sent.
                DefineTriggerEvents();
                m_motionParamsHandler.SetRrsMotionParams();
                // Each new location starts out not forced to full arrival.
                m_currentSimulatedLocForcedToFullArrival = false;
                COlpUtilConveyor trkConveyor;
                trkConveyor = CurrentSimulatedLoc.TrackingConveyor;
                if (trkConveyor != null)
                {
                    // Conveyor numbers are treated as 1-based bit positions: conveyor 3 gives the
                    // mask 1<<2, which is 4.
                    BitVector32 selectedTrackingConveyors = new BitVector32(1<<(trkConveyor.RobotConveyorNumber-1));
                    m_rrsHandler.SelectTracking(selectedTrackingConveyors);
                }
                // The end location is sent first. For circular motion the via location follows,
                // each with its own incremented id. A failed send aborts with SimError.
                if (SetNextTarget(m_currentSimulatedLoc) == false)
                {
                    return EnumOlpUtilSimulationStatus.SimError;
                }
                if (m_motionParamsHandler.CurrMotionType == TxRRSMotionType.TX_CIRCULAR_MOTION)
                {
                    if (SetNextTarget(m_currentCircViaLoc) == false)
                    {
                        return EnumOlpUtilSimulationStatus.SimError;
                    }
                }

                // Motion starts only after all targets for this move are queued.
                RrsEngineServices.StartMotion();
                // With FALSE, no reached notification is registered and the status stays
                // SimContinue.
                if (bWaitReached != EnumOlpUtilBool.FALSE)
                {
                    // in CONC motion do not execute next instruction ,but next target
                    if (m_currentSimulatedLoc.IsVia && m_motionParamsHandler.IsConc && bWaitReached == EnumOlpUtilBool.ADD_LOC_TO_UPDATE_CONC_TARGET)
                    {
                        ReportDebugNote("Conc Motion : immediately execute next instructions");
                        // A concurrent via registers for arrival but keeps SimContinue, so the
                        // following instructions run while the robot moves.
                        RegisterToLocationReachedNotification(TxRobotTargetReachAccuracy.TX_FULL_ARRIVAL_AT_TARGET);
                    }
                    else
                    {
                        RegisterToLocationReachedNotification(TxRobotTargetReachAccuracy.TX_FULL_ARRIVAL_AT_TARGET);
                        // Otherwise the program waits for full arrival before continuing.
                        status = EnumOlpUtilSimulationStatus.SimDoNotContinue;
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is turned into a readable RRS message before being reported.
                string rrsExceptionMessage = Robot.GetRrsExceptionMessage(e);
                ReportError("FAILED_TO_START_MOTION", rrsExceptionMessage);
                status = EnumOlpUtilSimulationStatus.SimError;
            }

            return status;
        }


        public override void OnLocationReached()
        {
            // The reached target id is updated here only for stop-at motion or a forced full
            // arrival.
            if (!CurrFlyByMode || m_currentSimulatedLocForcedToFullArrival)
            {
                m_rrsCurrentTargetId = m_targetId;
            }

            if (m_motionParamsHandler.IsConc)
            {
                ReportDebugNote("OnConcLocationReached");
                m_bInMotion = false;
                // In concurrent mode the next location is simulated straight away. Its status
                // decides whether to step on, wait, or fail the process.
                switch (SimulateLocation(EnumOlpUtilBool.ADD_LOC_TO_UPDATE_CONC_TARGET))
                {
                    case EnumOlpUtilSimulationStatus.SimDoNotContinue:
                        break;
                    case EnumOlpUtilSimulationStatus.SimEnded:
                    case EnumOlpUtilSimulationStatus.SimContinue:
                        SimulateNextStep();
                        break;
                    case EnumOlpUtilSimulationStatus.SimError:
                        m_engineServices.SimulationProcessFailed();
                        break;
                }
            }
            else base.OnLocationReached();
        }

        protected override string LicenseKey
        {
            get { return CGalleTorConst.LicenseKey; }
        }

        protected override bool UseRrsEventMechanismForLocationReached
        {
            // Location reached is signalled through RRS events.
            get { return true; }
        }

        protected override bool SimulationProcessEnded()
        {
            bool rtc = true;                // if false is returned then engine assumes that smln was not ended.
            // On the last location in fly-by mode, when not yet forced, the robot is stopped with
            // a fine zone and false is returned so the engine waits. The next call sees the flag
            // set and returns true.
            if ((IsLastLocation) && CurrFlyByMode && !m_currentSimulatedLocForcedToFullArrival)
            {
                if (!(m_simulationRoot is ITxLocationOperation))
                {
                    ReportNote("ZONE_FORCED_TO_FINE_ON_LAST_LOCATION");
                }
                m_motionParamsHandler.ForceFullArrivalZoneSettings();
                RegisterToLocationReachedNotification(TxRobotTargetReachAccuracy.TX_FINE_ONLY);
                RrsEngineServices.StartMotion();
                m_currentSimulatedLocForcedToFullArrival = true;
                rtc = false;
            }
            ReportDebugNote("SimulationProcessEnded returned " + rtc.ToString());
            return rtc;
        }

        protected override void OnChangeBrushTriggerReached(COlpUtilPaintTrigger trigger, COlpUtilLocation loc, COlpUtilPaintGun paintGun)
        {
            CApGalleTorPaintTrigger bTrigger = trigger as CApGalleTorPaintTrigger;
            // The brush number is read with a null argument and passed to the command executor,
            // together with the location and gun.
            int bNumber = bTrigger.GetBrushNumber(null);
            CommandExecutor.SimulateSetBrush(loc, paintGun, bNumber);
        }

        protected override EnumOlpUtilSimulationStatus SimulateCommand()
        {
            // Commands of another type are wrapped so the device-mapping keywords can be set
            // before the base simulates them.
            if (!(m_currentSimulatedCommand is CApGalleTorRoboticCommand))
            {
                m_currentSimulatedCommand = new CApGalleTorRoboticCommand(m_currentSimulatedCommand);
            }
            (m_currentSimulatedCommand as CApGalleTorRoboticCommand).SetDeviceMappingSimKeywords();
            return base.SimulateCommand();
        }

        protected override COlpUtilOnLocationReachedDelegateData HandleAndExtractOnLocationReachedDelegate()
        {
            COlpUtilLocation tgtLoc = GetLocationFromTargetId(m_rrsCurrentTargetId);
            // When the reached target is a circular via, callbacks stored under the previous id
            // are moved onto the current id.
            if (tgtLoc != null && tgtLoc.IsCircularVia)
            {
                uint viaId = m_rrsCurrentTargetId - 1;
                if (m_onLocationWithTargetIdReachedDelegateData.Contains(viaId))
                {
                    ArrayList delegateData = new ArrayList();
                    if (m_onLocationWithTargetIdReachedDelegateData.Contains(m_rrsCurrentTargetId))
                    {
                        delegateData = m_onLocationWithTargetIdReachedDelegateData[m_rrsCurrentTargetId] as ArrayList;
                        // by remove and add the unordered hash table is reorganized to handle dictionary changes
                        m_onLocationWithTargetIdReachedDelegateData.Remove(m_rrsCurrentTargetId);
                    }
                    // Current-id entries come first, then the previous id's. For example, a via
                    // reached at id 12 gets id 12's data followed by id 11's, and id 11 is then
                    // removed.
                    delegateData.AddRange(m_onLocationWithTargetIdReachedDelegateData[viaId] as ArrayList);
                    m_onLocationWithTargetIdReachedDelegateData.Add(m_rrsCurrentTargetId, delegateData);
                    m_onLocationWithTargetIdReachedDelegateData.Remove(viaId);
                }
            }
            return base.HandleAndExtractOnLocationReachedDelegate();
        }

        protected override void NotifyRobotSystemFrameRelocation(COlpUtilWorkToolOrFrame systemFrame)
        {
            // Relocation handling is passed to the motion params handler.
            MotionParamsHandler.NotifyRobotSystemFrameRelocation(systemFrame);
        }

        protected override void InitControllerSpecificMessages()
        {
            // Uses the same message resource and assembly as Init.
            InitMessageHandler("TxEuGalleTor.Common.GalleTorMessages", Assembly.GetExecutingAssembly());
        }

        #region Private functions

        /// <summary>
        /// Target source in priority order: a named pose target, then taught pose data, otherwise a
        /// location target built with the robot configuration.
        /// </summary>
        internal bool SetNextTarget(COlpUtilLocation loc)
        {
            IncrementRrsTargetId();
            TxRRSTargetParameters tgtParams;
            if (loc.PoseTargetName != null) tgtParams = new TxRRSPoseTargetParameters(0, loc.PoseTargetData);
            else if (loc.CheckGetTaughtPoseData(true) != null) tgtParams = new TxRRSPoseTargetParameters(0, loc.CheckGetTaughtPoseData(false));
            else tgtParams = CreateRrsLocationTarget(0, loc, m_rrsHandler.GetRobotConfiguration(loc, false));
            // The external axes for arrival come from the command executor.
            tgtParams.ExternalAxes = m_commandExecutor.GetArrivalExternalAxesData(loc);
            try
            {
                RrsEngineServices.SetNextTarget(tgtParams);
            }
            catch (TxRRSException rrsEx)
            {
                string rrsExceptionMessage = Robot.GetRrsExceptionMessage(rrsEx);
                // Status code -50 is reported with the NO_RRS_LICENSE message instead of the RRS
                // text.
                if (rrsEx.StatusCode == -50)
                {
                    rrsExceptionMessage = GetString("NO_RRS_LICENSE");
                }
                ReportError(rrsExceptionMessage);
                // The id is already incremented but stays unmapped, and the caller turns false
                // into SimError.
                return false;
            }
            // Mapping and the reached event happen only after RRS accepts the target.
            MapTargetIdToLocation(m_targetId, loc);
            DefineRcsTargetReachedEvent(m_targetId, loc);
            return true;
        }


        private bool DefineRcsTargetReachedEvent(uint targetId, COlpUtilLocation loc)
        {
            if (!CurrFlyByMode) return true;                // no event needed for "stop at" location.
            // A repeating time event at the 24 ms resolution, passed through MsToS, lets fly-by
            // targets be detected as reached while the robot passes.
            TxRRSEventArgs rrsEventArgs = new TxRRSTimeEventArgs(-1, COlpUtilMath.MsToS(C_TARGET_REACHED_TIME_EVENT_RESOLUTION_MS), 0);
            int defEventId = 0;
            try
            {
                defEventId = RrsEngineServices.DefineEvent(rrsEventArgs);
            }
            catch
            {
                // If the engine rejects the event, the target is left without a reached event.
                return false;
            }
            // Ties the event id to the target id, so the event can be resolved to its location.
            MapTargetReachedEventIdToTargetId(defEventId, targetId);
            ReportDebugNote("DefineEvent {0} for target {1}, location {2}", defEventId, targetId, loc.Name);

            return true;
        }

        private void DefineTriggerEvents()
        {
            // Triggers on the circular via are defined before those on the end location.
            if (m_currentCircViaLoc != null)
            {
                DefineTriggerEvents(m_currentCircViaLoc);
            }
            DefineTriggerEvents(m_currentSimulatedLoc);
        }

        private void DefineTriggerEvents(COlpUtilLocation loc)
        {
            foreach (COlpUtilRoboticTrigger trig in loc.RoboticTriggers)
            {
                CApGalleTorPaintTrigger bTrigger = trig as CApGalleTorPaintTrigger;
                // Only paint triggers register. Each fires when its event axis equals its
                // position, sampled at the same time resolution as target events.
                if (bTrigger != null)
                {
                    tOlpUtilEventAxisAndPosition eventAxisAndPosition = bTrigger.EventAxisAndPosition;
                    RegisterToTriggerReachedNotification(-1,
                        COlpUtilMath.MsToS(C_TARGET_REACHED_TIME_EVENT_RESOLUTION_MS), eventAxisAndPosition.Axis,
                        TxConditionType.TX_EQ, eventAxisAndPosition.Position, bTrigger);
                }
            }
        }

        private void CheckLocationParameters(COlpUtilLocation loc)
        {
            CommandExecutor.CheckLocationParameters(loc);
        }

		#endregion


        private CApGalleTorCommandExecutor CommandExecutor
        {
            // Null if the executor is another type.
            get { return (m_commandExecutor as CApGalleTorCommandExecutor); }
        }

        private CApGalleTorLocation CurrentSimulatedLoc
        {
            // Null if the current location is another type. Callers such as SimulateLocation
            // dereference it directly.
            get { return (m_currentSimulatedLoc as CApGalleTorLocation); }
        }


        //------------------------------------------------------
        // C O N S T A N T S
        //------------------------------------------------------
        #region Private / Protected constants

        private const int C_S4_SET_NEXT_TARGET_CONST_TARGET_ID = 0;
        /// <summary>
        /// Shared by the target-reached time events and the trigger events.
        /// </summary>
        private const double C_TARGET_REACHED_TIME_EVENT_RESOLUTION_MS = 24.0;
        #endregion

        //------------------------------------------------------
        // M E M B E R   V A R I A B L E S
        //------------------------------------------------------
        #region Protected / Private member variables

        protected CApGalleTorMotionParamsHandler m_motionParamsHandler;
        /// <summary>
        /// Created in Init after a reset, alongside the other handlers.
        /// </summary>
        protected CApGalleTorCellConfigHandler m_cellConfigHandler;
        /// <summary>
        /// Filled by Robot.GetRcsVersion during Init after a reset.
        /// </summary>
        private EnumGalleTorControllerVersion m_rcsVersion;

        #endregion

    }
}
