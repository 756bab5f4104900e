/*
 * Runs a robot simulation step by step against an external controller client. Init picks a client
 * from the robot's connection server type, connects it, and sends it the joint types, initial pose
 * and program pointer. Start sends it the output signal definitions and all input values, then
 * starts it. On each step, OnTimeIntervalReached may start a background fetch, and
 * GetNextRobotPosition either collects that fetch or fetches synchronously. It then merges the
 * returned pose with the last valid pose and forwards changed signals and messages. Clear uses two
 * successive calls, counted in m_iClearStep, to stop and then disconnect; m_client is shared
 * throughout and null whenever no connection is live.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.Threading.Tasks;

using AbbVrcTecnomatixService;

using TxEuOlpUtil;

using Tecnomatix.Engineering;

using TxEuGalleTor.Common;
using TxEuGalleTor.Sim;

namespace TxEuGalleTor.VrcSim
{
    /// <summary>
    /// This is the simulation class.
    /// </summary>
    public abstract class CApGalleTorVrcSim : COlpUtilVrcSim
    {
        /// <summary>
        /// Carries one step's outcome so it can be returned from a Task as well as synchronously;
        /// NextPose, ChangedSignals and VrcMessages may be null, and Status false marks a failed
        /// step.
        /// </summary>
        internal struct tGetNextRobotPositionResult
        {
            public bool Status;
            /// <summary>
            /// Set to the requested interval in milliseconds by the private GetNextRobotPosition
            /// and left unchanged by the client call; it is set to 0 only when collecting the
            /// background task throws.
            /// </summary>
            public double MsStepTime;
            /// <summary>
            /// May be shorter than the robot's joint count or hold C_DBL_ABB_UNDEFINED entries; the
            /// override fills those positions from LastValidVrcPose.
            /// </summary>
            public List<double> NextPose;
            public List<IOSignalValue> ChangedSignals;
            public List<tOlpUtilSimulationMessage> VrcMessages;
        }

        /// <summary>
        /// Chosen and connected in Init; set to null after a failed connect and at the second Clear
        /// step, so every public entry point checks it before use.
        /// </summary>
        private IApGalleTorVrcSimClient m_client;
        /// <summary>
        /// Counts Clear calls since the last Init reset it to 0: call 1 stops the client, call 2
        /// disconnects it, and any later calls leave the client alone.
        /// </summary>
        private int m_iClearStep;
        /// <summary>
        /// Captured at Clear step 1 and sent back as the initial position at step 2, just before
        /// disconnecting; null means no pose is restored.
        /// </summary>
        private List<double> m_resetRobotPoseWithExternals;
        /// <summary>
        /// Background step started by OnTimeIntervalReached; GetNextRobotPosition waits for it,
        /// then sets it back to null so the next step starts fresh.
        /// </summary>
        private Task<tGetNextRobotPositionResult> m_getNextRobotPositionResult;
        /// <summary>
        /// Set in OnTimeIntervalReached and cleared only after GetNextRobotPosition collects a
        /// pending task.
        /// </summary>
        private bool m_bAsyncMode;

        public CApGalleTorVrcSim() : base("TxEuGalleTor.Common.GalleTorMessages", Assembly.GetExecutingAssembly()) {}
        protected override string LicenseKey 
        { 
            get
            {
                return CGalleTorConst.LicenseKey; 
            }
        }

        /// <summary>
        /// Initializes everything that required. This is used when some thing changed
        /// and its not the 1st run.
        /// </summary>
        public override void Init(ITxObject simulationRoot, TxRobotSimulationEngineServicesProvider engineServices)
        {
            // Base initialization runs first; everything below reads Robot, which is m_robotSystem
            // cast to CApGalleTorRobot.
            base.Init(simulationRoot, engineServices);

            // The client is rebuilt only after a reset since the last Init, or when TuneVersion as
            // an int is at least -99955; otherwise the existing client and clear counter are kept.
            if (HasSimulationBeenResetSinceLastInit || (int)COlpUtilConst.TuneVersion >= -99955)
            {
                tGalleTorVrcConnectionSettings oVrcConnectionSettings = Robot.VrcConnectionSettings;

                // STANDALONE_REAL_TIME gets the WCF client; the two virtual controller types and
                // any unlisted value fall through to the direct client.
                switch (oVrcConnectionSettings.ServerType)
                {
                    case EnumGalleTorVrcConnectionServerType.STANDALONE_REAL_TIME:
                        m_client = new CApGalleTorVrcSimWcfClient(this);
                        break;

                    case EnumGalleTorVrcConnectionServerType.STANDALONE_VIRTUAL_CONTROLLER:
                    case EnumGalleTorVrcConnectionServerType.CLIENT_SERVER_VIRTUAL_CONTROLLER:
                    default:
                        m_client = new CApGalleTorVrcSimDirectClient(this);
                        break;
                }

                // Restarts the Clear sequence so the next two Clear calls map to stop and
                // disconnect for this new client.
                m_iClearStep = 0;

                // On a failed connect, the process is marked failed and the error is shown either
                // in a message box or by stopping the simulation, depending on TuneVersion. The
                // client is then dropped so Start, Clear and the step code skip it.
                if (!m_client.Connect(Robot))
                {
                    this.SimulationProcessFailed();
                    if ((int)COlpUtilConst.TuneVersion >= -99955)
                        this.ReportErrorInMessageBox("SIM_VRC_CONNECTION_FAILED_SIMULATION_WILL_ABORT", RobotSystem.Name);
                    else
                        this.StopSimulation("SIM_VRC_CONNECTION_FAILED_SIMULATION_WILL_ABORT", RobotSystem.Name);
                    m_client = null;
                    return;
                }

                // Sent once per Init, right after connecting and before any pose or program
                // pointer.
                m_client.SetJointTypes(Robot.RobotAndExternalJointTypes);

                // With no simulation root, pose and pointer are sent only when the connection
                // settings name a program pointer. With a root, the pointer is the root's name in
                // the robot's task; for example, a root named Main gives
                // SetProgramPointer(VrcTaskName, "Main").
                if (simulationRoot == null)
                {
                    // Startup pose is located at VRC
                    if (!String.IsNullOrEmpty(Robot.VrcConnectionSettings.ProgramPointer))
                    {
                        m_client.SetInitialPosition(Robot.CurrentPoseWithExternals);
                        m_client.SetProgramPointer(Robot.VrcTaskName, Robot.VrcConnectionSettings.ProgramPointer);
                    }
                }
                else
                {
                    m_client.SetInitialPosition(Robot.CurrentPoseWithExternals);
                    m_client.SetProgramPointer(Robot.VrcTaskName, simulationRoot.Name);
                }
            }
        }

        /// <summary>
        /// Start the simulation and send the startup signals to the client.
        /// </summary>
        public override void Start()
        {
            // Uses the same reset-or-TuneVersion gate as Init. Output definitions go first, then
            // input values, then the client starts; base.Start runs even when there is no client.
            if (HasSimulationBeenResetSinceLastStart || (int)COlpUtilConst.TuneVersion >= -99955)
            {
                if (m_client != null)
                {
                    // Fetch the Signals that are Output from Robot and monitored from PLC
                    // (Only those signals will be reported back Robot to VRC)
                    SendMonitoredRobotOutputSignalsToVrc();

                    // Set all defined input signals
                    SendAllDefinedRobotInputSignalsToVrc();

                    m_client.Start();
                }
            }

            base.Start();
        }

        /// <summary>
        /// Called before Init() is called for the first time and between one run and the next, i.e when SimulationRoot property is changed or simulation is re-run
        /// Occupies 2 steps of the "simulation reset" process.
        /// </summary>
        public override void Clear()
        {
            // Incremented before the null check, so Clear calls made while no client exists still
            // advance the count.
            m_iClearStep++;
            if (m_client != null)
            {
                switch (m_iClearStep)
                {
                    case 1:
                        m_client.Stop();

                        // When TuneVersion as an int is at least -99956 and no program pointer is
                        // configured, no pose is kept for restoring; otherwise the robot's current
                        // pose with externals is captured.
                        if ((int)COlpUtilConst.TuneVersion >= -99956 && String.IsNullOrEmpty(Robot.VrcConnectionSettings.ProgramPointer))
                            m_resetRobotPoseWithExternals = null;
                        else
                            m_resetRobotPoseWithExternals = Robot.CurrentPoseWithExternals;
                        break;

                    case 2:
                        // The restore pose goes to the client before Disconnect, because the
                        // client is dropped immediately after.
                        if (m_resetRobotPoseWithExternals != null)
                            m_client.SetInitialPosition(m_resetRobotPoseWithExternals);
                        m_client.Disconnect();
                        m_client = null;
                        break;
                }
            }
            base.Clear();
        }

        /// <summary>
        /// Overload this method to start the next time interval and overload OnStepeReached
        /// to process the simulation step.
        /// </summary>
        protected override void OnTimeIntervalReached()
        {
            // Starts the controller exchange for the coming step in the background so it overlaps
            // the rest of the interval; the stored task is collected by GetNextRobotPosition.
            m_bAsyncMode = true;
            if (m_client != null && RobotSystem != null)
            {
                m_getNextRobotPositionResult = GetNextRobotPositionAsync();
            }
        }

        /// <summary>
        /// Overload to process each simulation step. The simulation will continue to the next step only after
        /// this method will return
        /// At the end pf each step you should return the simulation to the next step.
        /// </summary>
        protected override bool GetNextRobotPosition(out double msStepTime, out double[] nextPose)
        {
            tGetNextRobotPositionResult oResult;
            // Without a pending task, the exchange is done synchronously with the current interval
            // and the changed inputs.
            if (m_getNextRobotPositionResult == null)
            {
                uint iStepTimeMs = (uint)COlpUtilMath.SToMs(TxApplication.ActiveDocument.SimulationPlayer.TimeInterval);
                List<IOSignalValue> changedRobotInputSignals = GetChangedAbbRobotInputSignals();
                oResult = GetNextRobotPosition(iStepTimeMs, changedRobotInputSignals);
            }
            else
            {
                try
                {
                    // Waits for the background step through COlpUtilMisc.PumpingResult; on any
                    // exception an internal error is reported and a failed, empty result is used,
                    // so the pose falls back entirely to the last valid pose.
                    oResult = COlpUtilMisc.PumpingResult<tGetNextRobotPositionResult>(m_getNextRobotPositionResult, -1);
                }
                catch (Exception ex)
                {
                    this.ReportInternalError("GetNextRobotPosition exception: {0}", ex.Message);
                    oResult.Status = false;
                    oResult.MsStepTime = 0;
                    oResult.NextPose = null;
                    oResult.ChangedSignals = null;
                    oResult.VrcMessages = null;
                }
                m_getNextRobotPositionResult = null;
                m_bAsyncMode = false;
            }

            msStepTime = oResult.MsStepTime;

            // The output length comes from LastValidVrcPose, not from the client. For example,
            // last valid [10,20,30] with NextPose [11, C_DBL_ABB_UNDEFINED] yields [11,20,30].
            List<double> lastValidPose = LastValidVrcPose;
            int motionDevices = lastValidPose.Count;
            nextPose = new double[motionDevices];
            int nextPoseLength = oResult.NextPose == null ? 0 : oResult.NextPose.Count;             
            for (int i = 0; i < motionDevices; i++)
            {
                // If next pose contains a number that isn't omitted pose double value, then set it, otherwise set the robot's last valid VRC pose
                nextPose[i] =   ( i             < nextPoseLength && 
                                  oResult.NextPose[i] != CGalleTorConst.C_DBL_ABB_UNDEFINED ) ?
                                oResult.NextPose[i] : 
                                lastValidPose[i];
            }

            // Each changed output is forwarded to the simulation with a view message, before
            // controller messages are reported.
            if (oResult.ChangedSignals != null)
            {
                foreach (IOSignalValue oCurSignal in oResult.ChangedSignals)
                {
                    this.SendRobotOutputSignalToPS(oCurSignal.IOSignalName, oCurSignal.Value, true);
                }
            }

            if (oResult.VrcMessages != null)
            {
                foreach (tOlpUtilSimulationMessage oCurMessage in oResult.VrcMessages)
                {
                    this.ReportVrcMessage(oCurMessage);
                }
            }

            // False reports a failed step: a client failure, a missing client, or an exception
            // while collecting the task.
            return oResult.Status;
        }

        /// <summary>
        /// Called when user re-starts simulation and HasSimulationBeenResetSinceLastResume = false, right after CTxSimulationProcess.Start
        /// </summary>
        protected override void OnContinued()
        {
            base.OnContinued();
        }

        /// <summary>
        /// Called when user stops simulation
        /// </summary>
        public override void OnStopped()
        {
            base.OnStopped();
        }

        /// <summary>
        /// True only between starting a background step and collecting it in GetNextRobotPosition.
        /// </summary>
        internal bool IsAsyncMode
        {
            get
            {
                return m_bAsyncMode;
            }
        }

        /// <summary>
        /// Null when m_robotSystem is not a CApGalleTorRobot, because of the as cast.
        /// </summary>
        private CApGalleTorRobot Robot
        {
            get
            {
                return m_robotSystem as CApGalleTorRobot;
            }
        }

        /// <summary>
        /// The interval and the changed inputs are read on the calling thread before any await. The
        /// direct client uses its own async call; any other client runs the synchronous exchange
        /// via Task.Run, and ConfigureAwait(false) lets the continuation resume off the caller's
        /// context.
        /// </summary>
        private async Task<tGetNextRobotPositionResult> GetNextRobotPositionAsync()
        {
            uint iStepTimeMs = (uint)COlpUtilMath.SToMs(TxApplication.ActiveDocument.SimulationPlayer.TimeInterval);
            List<IOSignalValue> changedRobotInputSignals = GetChangedAbbRobotInputSignals();
            if (m_client is CApGalleTorVrcSimDirectClient)
            {
                return await (m_client as CApGalleTorVrcSimDirectClient).GetNextRobotPositionAsync(iStepTimeMs, changedRobotInputSignals);
            }
            else
            {
                // WCF is not thread safe because of duplex. Duplex mode is needed for the callback mechanism
                return await Task.Run(() => { return GetNextRobotPosition(iStepTimeMs, changedRobotInputSignals); }).ConfigureAwait(false);
            }
        }

       /// <summary>
        /// This function will serve the real-time communication from the simulation to the VRC.
        /// This function will be part of the while statement and will be activated in all 
        /// simulation steps.
        /// 
        /// It will act as following:
        ///     1. Send input signals to the VRC: for each signal in the PLCToRobotSignals, if it got new value for this step, send it
        ///     2. Get the next step from the VRC. This will get back motion position for all joints.
        ///     3. Return result and new position for UI update.
        /// </summary>
        private tGetNextRobotPositionResult GetNextRobotPosition(uint iStepTimeMs, List<IOSignalValue> changedRobotInputSignals)
        {
            // Status starts true and the step time is the requested interval. Inputs are sent
            // before GetNextStep so the controller sees them when computing this step; with no
            // client the status becomes false.
            tGetNextRobotPositionResult oResult;
            oResult.Status = true;
            oResult.MsStepTime = iStepTimeMs;
            oResult.NextPose = null;
            oResult.ChangedSignals = null;
            oResult.VrcMessages = null;

            SendRobotInputSignalsToVrc(changedRobotInputSignals);

            if (m_client != null)
            {
                oResult.Status = m_client.GetNextStep(iStepTimeMs, out oResult.NextPose, out oResult.ChangedSignals, out oResult.VrcMessages);
            }
            else
            {
                oResult.Status = false;
            }

            return oResult;
        }

        /// <summary>
        /// Set the changed signal in the IPS.
        /// </summary>
        private void SendRobotOutputSignalToPS(string sSignalName, object oSignalValue, bool bReportMessage)
        {
            // Per-step changes pass true for a view message each; the initial values sent at Start
            // pass false and are summarized in one message instead.
            if (bReportMessage)
                this.ReportSimulationViewMessage("Signal {0} changed to value {1}", sSignalName, oSignalValue);

            // Timers from RAPID are uint, while IPS expects them to be Int32
            if (oSignalValue is UInt32)
            {
                this.EngineServices.SendSignal(sSignalName, Convert.ToInt32(oSignalValue));
            }
            else
            {
                this.EngineServices.SendSignal(sSignalName, oSignalValue);
            }
        }

        /// <summary>
        /// Builds a definition for every robot output signal. Bit maps to BIT; Byte, Word and DWord
        /// map to UNSIGNED_INTEGER; Int, DInt and Real map to INTEGER; other data types keep the
        /// definition's default Type. The channels are registered only when at least one exists;
        /// their current values are then read back and pushed to the simulation.
        /// </summary>
        private void SendMonitoredRobotOutputSignalsToVrc()
        {
            List<IOSignalDefinition> monitoredSignals = new List<IOSignalDefinition>();
            foreach (TxPlcFromRobotSignal oCurSignal in AllRobotOutputSignals)
            {
                IOSignalDefinition monitoredSignal = new IOSignalDefinition();
                monitoredSignal.IOSignalName = oCurSignal.PrivateName;
                switch (oCurSignal.DataType)
                {
                    case (TxPlcSignalDataType.Bit):
                        monitoredSignal.Type = IOSignalType.BIT;
                        break;
                    case (TxPlcSignalDataType.Byte):
                    case (TxPlcSignalDataType.Word):
                    case (TxPlcSignalDataType.DWord):
                        monitoredSignal.Type = IOSignalType.UNSIGNED_INTEGER;
                        break;
                    case (TxPlcSignalDataType.Int):
                    case (TxPlcSignalDataType.DInt):
                    case (TxPlcSignalDataType.Real):
                        monitoredSignal.Type = IOSignalType.INTEGER;
                        break;
                }
                monitoredSignals.Add(monitoredSignal);
            }
            if (monitoredSignals.Count > 0)
            {
                m_client.SetRequiredOutputChannels(monitoredSignals);
                List<IOSignalValue> changedOutputSignals;
                if (m_client.GetRequiredOutputChannelValues(out changedOutputSignals))
                {
                    // Non-null values are joined as name=value pairs with the trailing separator
                    // trimmed; for example, A=1 and B=0 give "A=1;B=0".
                    string strReportMessage = String.Empty;
                    foreach (IOSignalValue oCurSignal in changedOutputSignals)
                    {
                        if (oCurSignal.Value != null)
                        {
                            strReportMessage += String.Format("{0}={1};", oCurSignal.IOSignalName, oCurSignal.Value);
                        }
                    }
                    strReportMessage = strReportMessage.TrimEnd(';');
                    ReportSimulationViewMessage("Init Robot Output Signals: " + strReportMessage);

                    if (changedOutputSignals != null && changedOutputSignals.Count > 0)
                    {
                        foreach (IOSignalValue oCurSignal in changedOutputSignals)
                        {
                            if (oCurSignal.Value != null)
                            {
                                this.SendRobotOutputSignalToPS(oCurSignal.IOSignalName, oCurSignal.Value, false);
                            }
                        }
                    }
                }
            }
        }

        private List<IOSignalValue> GetChangedAbbRobotInputSignals()
        {
            // Takes the signals the base reports as changed and converts each by data type: Bit to
            // BooleanValue, the integer types to IntValue, and Real to RealValue. Unlisted types
            // leave Value unset.
            List<TxPlcToRobotSignal> changedRobotInputSignals = GetChangedRobotInputSignals(true);
            List<IOSignalValue> result = new List<IOSignalValue>();
            foreach (TxPlcToRobotSignal oCurSignal in changedRobotInputSignals)
            {
                IOSignalValue signal = new IOSignalValue();
                signal.IOSignalName = oCurSignal.PrivateName;
                switch (oCurSignal.DataType)
                {
                    case (TxPlcSignalDataType.Bit):
                        signal.Value = oCurSignal.Value.BooleanValue;
                        break;
                    case (TxPlcSignalDataType.Byte):
                    case (TxPlcSignalDataType.Word):
                    case (TxPlcSignalDataType.DWord):
                    case (TxPlcSignalDataType.Int):
                    case (TxPlcSignalDataType.DInt):
                        signal.Value = oCurSignal.Value.IntValue;
                        break;
                    case (TxPlcSignalDataType.Real):
                        signal.Value = oCurSignal.Value.RealValue;
                        break;
                }
                result.Add(signal);
            }

            // Logs only when something changed; for example, Go=true and Speed=5 appear as
            // "Go=True;Speed=5", since a bool formats as True.
            if (result.Count > 0)
            {
                string strMessage = String.Empty;
                foreach (IOSignalValue oCurSignal in result)
                {
                    strMessage += String.Format("{0}={1};", oCurSignal.IOSignalName, oCurSignal.Value);
                }
                strMessage = strMessage.TrimEnd(';');
                ReportSimulationViewMessage("Changed Robot Input Signals: " + strMessage);
            }
            return result;
        }

        private void SendRobotInputSignalsToVrc(List<IOSignalValue> vrcRobotInputSignals)
        {
            // An empty list makes no client call.
            if (vrcRobotInputSignals.Count > 0)
            {
                m_client.SetRobotInputSignals(vrcRobotInputSignals);
            }
        }

        /// <summary>
        /// Uses the same conversion as GetChangedAbbRobotInputSignals, but covers every defined
        /// input whether or not it changed, so at Start the controller receives the simulation's
        /// full input state; if no inputs are defined, nothing is sent.
        /// </summary>
        private void SendAllDefinedRobotInputSignalsToVrc()
        {
            List<IOSignalValue> allDefinedRobotInputSignals = new List<IOSignalValue>();
            foreach (TxPlcToRobotSignal oCurSignal in AllRobotInputSignals)
            {
                IOSignalValue signal = new IOSignalValue();
                signal.IOSignalName = oCurSignal.PrivateName;
                switch (oCurSignal.DataType)
                {
                    case (TxPlcSignalDataType.Bit):
                        signal.Value = oCurSignal.Value.BooleanValue;
                        break;
                    case (TxPlcSignalDataType.Byte):
                    case (TxPlcSignalDataType.Word):
                    case (TxPlcSignalDataType.DWord):
                    case (TxPlcSignalDataType.Int):
                    case (TxPlcSignalDataType.DInt):
                        signal.Value = oCurSignal.Value.IntValue;
                        break;
                    case (TxPlcSignalDataType.Real):
                        signal.Value = oCurSignal.Value.RealValue;
                        break;
                }
                allDefinedRobotInputSignals.Add(signal);
            }
            SendRobotInputSignalsToVrc(allDefinedRobotInputSignals);
        }
    }
}
