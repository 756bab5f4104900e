/*
 * Drives a remote ABB virtual robot controller over a WCF net.tcp channel on behalf of
 * CApGalleTorVrcSim. Connect must run first: it builds the channel from the robot's connection
 * settings and obtains a VRC id, and every later service call passes that id along with its
 * arguments. Most setup, start and stop methods wrap one service call in a try block, report
 * failures through the app and return false instead of throwing. GetNextStep returns its failures
 * as simulation messages and converts the service's message severities. Disconnect releases the id
 * and drops the channel, so Connect is needed again afterwards.
 */
using System;
using System.Collections.Generic;
using Tecnomatix.Engineering;
using TxEuGalleTor.Common;
using TxEuOlpUtil;
using System.ServiceModel;

namespace TxEuGalleTor.VrcSim
{
    internal class CApGalleTorVrcSimWcfClient : IApGalleTorVrcSimClient
    {
        /// <summary>
        /// Owning simulator; it receives every error and debug note, and its IsAsyncMode flag
        /// silences reporting in SetRobotInputSignals.
        /// </summary>
        private CApGalleTorVrcSim m_app;
        private CApGalleTorRobot m_robot;
        /// <summary>
        /// Copied from the robot in Connect; its ServerType decides whether a connection failure
        /// gets reported at all.
        /// </summary>
        private tGalleTorVrcConnectionSettings m_vrcConnectionSettings;

        // Timeout for websevices call
        private int C_SEND_TIMEOUT_MIN = 3;

        // Vrc connector
        private AbbVrcTecnomatixService.IAbbVrcTecnomatixService m_rsClient = null;

        // Vrc id
        private string m_rsVrcId = null;

        // Vrc endpoint
        internal const string C_STR_VRC_ENDPOINT_ADDR_FMT = "{0}://{1}:{2}/AbbVrcTecnomatixService";

        // Constructor
        public CApGalleTorVrcSimWcfClient(CApGalleTorVrcSim app)
        {
            m_app = app;
        }

        public bool Connect(CApGalleTorRobot robot)
        {
            m_robot = robot;
            // Settings are captured here, so the host, port and server type used below are those
            // of this robot at the moment Connect runs.
            m_vrcConnectionSettings = m_robot.VrcConnectionSettings;

            // Build the Robot Studio address
            string endpoint = String.Format(C_STR_VRC_ENDPOINT_ADDR_FMT, "net.tcp", m_vrcConnectionSettings.HostName, m_vrcConnectionSettings.PortNumber);


            // Create the channel
            try
            {
                // The send timeout is C_SEND_TIMEOUT_MIN minutes, so with the value 3 a call that
                // cannot send within three minutes throws, and the try blocks in the methods below
                // turn that into false.
                NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
                binding.SendTimeout = new TimeSpan(0, C_SEND_TIMEOUT_MIN, 0);

                EndpointAddress address = new EndpointAddress(endpoint);
                ChannelFactory<AbbVrcTecnomatixService.IAbbVrcTecnomatixService> cf = new ChannelFactory<AbbVrcTecnomatixService.IAbbVrcTecnomatixService>(binding, address);
                // CreateChannel does not contact the server yet; WCF opens the channel on the
                // first call, so an unreachable host shows up in the Connect call below rather
                // than here.
                m_rsClient = cf.CreateChannel();
            }
            catch (Exception ex)
            {
                // Only the STANDALONE_REAL_TIME server type reports the failure; any other type
                // returns false with nothing reported.
                switch (m_vrcConnectionSettings.ServerType)
                {
                    case EnumGalleTorVrcConnectionServerType.STANDALONE_REAL_TIME:
                        m_app.ReportError("ABB_VRC_CONNECTION_FAILED_STANDALONE_REAL_TIME", ex.Message);
                        break;
                }
                return false;
            }

            // Get the name to use to connect
            string vrcName = m_robot.VrcName;

            m_app.ReportDebugNote("VRC Connect using VRC Name {0}", vrcName);

            // The service maps the robot's VRC name to an id; if this call throws, m_rsClient
            // stays set and m_rsVrcId keeps its previous value.
            try
            {
                // Get the Vrc id to work with.
                m_rsVrcId = m_rsClient.Connect(vrcName);
            }
            catch (Exception ex)
            {
                switch (m_vrcConnectionSettings.ServerType)
                {
                    case EnumGalleTorVrcConnectionServerType.STANDALONE_REAL_TIME:
                        m_app.ReportError("ABB_VRC_CONNECTION_FAILED_STANDALONE_REAL_TIME", ex.Message);
                        break;
                }
                return false;
            }

            // A null or empty id is treated as the mechanism not being found, and the report names
            // the robot rather than the VRC name that was sent.
            if (string.IsNullOrEmpty(m_rsVrcId))
            {
                switch (m_vrcConnectionSettings.ServerType)
                {
                    case EnumGalleTorVrcConnectionServerType.STANDALONE_REAL_TIME:
                        m_app.ReportError("ABB_VRC_CONNECTION_FAILED_MECHANISM_NOT_FOUND_STANDALONE_REAL_TIME", m_robot.Name);
                        break;
                }
                return false;
            }

            return true;
        }

        public bool SetJointTypes(List<TxJoint.TxJointType> robotAndExternalJointTypes)
        {
            // Every joint type other than Prismatic is sent as Revolute; order and count are kept,
            // so entry i of the sent list describes the same joint as entry i of the input.
            List<AbbVrcTecnomatixService.JointType> psJointTypes = new List<AbbVrcTecnomatixService.JointType>(robotAndExternalJointTypes.Count);
            foreach (TxJoint.TxJointType type in robotAndExternalJointTypes)
            {
                if (type == TxJoint.TxJointType.Prismatic)
                {
                    psJointTypes.Add(AbbVrcTecnomatixService.JointType.Prismatic);
                }
                else
                {
                    psJointTypes.Add(AbbVrcTecnomatixService.JointType.Revolute);
                }

            }

            m_app.ReportDebugNote("VRC SetJointTypes");
            // Exceptions from this call are not caught here and reach the caller, and a false
            // reply is returned without any report.
            return m_rsClient.SetJointTypes(m_rsVrcId, psJointTypes);
        }

        public bool SetInitialPosition(List<double> pose)
        {
            // Both a false reply and an exception are reported and turned into false; the methods
            // below up to Disconnect follow the same pattern.
            try
            {
                m_app.ReportDebugNote("VRC SetInitialPosition");
                if (!m_rsClient.SetInitialPosition(m_rsVrcId, pose))
                {
                    m_app.ReportError("VRC SetInitialPosition failed");
                    return false;
                }
            }
            catch (Exception ex)
            {
                m_app.ReportError("VRC SetInitialPosition failed: {0}", ex.Message);
                return false;
            }
            return true;
        }

        public bool SetProgramPointer(string sTaskName, string sRoutineName)
        {
            try
            {
                m_app.ReportDebugNote("VRC SetProgramPointer {0}", sRoutineName);
                // Task and routine names are passed to the service as given, and only the routine
                // name appears in the reports.
                bool bStatus = m_rsClient.SetProgramPointer(m_rsVrcId, sTaskName, sRoutineName);
                if (!bStatus)
                {
                    m_app.ReportError("ABB_SIM_VRC_POINTER_FAILED", sRoutineName);
                    return false;
                }
            }
            catch (Exception ex)
            {
                m_app.ReportError("ABB_SIM_VRC_POINTER_FAILED_WITH_EXCEPTION", sRoutineName, ex.Message);
                return false;
            }
            return true;
        }

        public bool  SetRequiredOutputChannels(List<AbbVrcTecnomatixService.IOSignalDefinition> robotOutputSignals)
        {
            try
            {
                m_app.ReportDebugNote("Call SetRequiredOutputChannels");
                if (!m_rsClient.SetRequiredOutputChannels(m_rsVrcId,robotOutputSignals))
                {
                    m_app.ReportError("SetRequiredOutputChannels failed");
                    return false;
                            }
                m_app.ReportDebugNote("SetRequiredOutputChannels succeeded");
            }
            catch (Exception ex)
            {
                m_app.ReportError("SetRequiredOutputChannels failed: {0}" , ex.Message);
                return false;
            }
            return true;
        }

        public bool  GetRequiredOutputChannelValues(out List<AbbVrcTecnomatixService.IOSignalValue> robotOutputSignalValues)
        {
            try
            {
                m_app.ReportDebugNote("Call GetRequiredOutputChannelValues");
                // On success or a false reply the out list is whatever the service returned; only
                // the exception path replaces it with an empty list, since an out parameter must
                // be assigned before leaving.
                if (!m_rsClient.GetRequiredOutputChannelValues(m_rsVrcId,out robotOutputSignalValues))
                {
                    m_app.ReportError("GetRequiredOutputChannelValues failed");
                    return false;
                }
                m_app.ReportDebugNote("GetRequiredOutputChannelValues succeeded");
            }
            catch (Exception ex)
            {
                m_app.ReportError("GetRequiredOutputChannelValues failed: {0}" , ex.Message);
                robotOutputSignalValues = new List<AbbVrcTecnomatixService.IOSignalValue>();
                return false;
            }

            return true;
        }

        public bool  SetRobotInputSignals(List<AbbVrcTecnomatixService.IOSignalValue> robotInputSignalValues)
        {
            try
            {
                // In async mode nothing is reported on any path, success or failure, so the
                // boolean result is the only signal; in sync mode a success also produces a debug
                // note.
                if (!m_rsClient.SetRobotInputSignal(m_rsVrcId,robotInputSignalValues))
                {
                    if (!m_app.IsAsyncMode)
                    {
                          m_app.ReportError("SetRobotInputSignal failed");
                    }
                    
                    return false;
                }

                if (!m_app.IsAsyncMode)
                {
                    m_app.ReportDebugNote("SetRobotInputSignal succeeded");
                }   
            }
            catch (Exception ex)
            {
                if (!m_app.IsAsyncMode)
                {
                    m_app.ReportError("SetRobotInputSignal Exception: {0}" , ex.Message);
                }

                return false;
            }

            return true;
        }


        public bool Start()
        {
            try
            {
                m_app.ReportDebugNote("VRC Start");
                if (!m_rsClient.Start(m_rsVrcId))
                {
                    m_app.ReportError("VRC Start failed");
                    return false;
                }
            }
            catch (Exception ex)
            {
                m_app.ReportError("VRC Start failed: {0}", ex.Message);
                return false;
            }
            return true;
        }

        public bool Stop()
        {
            try
            {
                m_app.ReportDebugNote("VRC Stop");
                if (!m_rsClient.Stop(m_rsVrcId))
                {
                    m_app.ReportError("VRC Stop failed");
                    return false;
                }
            }
            catch (Exception ex)
            {
                m_app.ReportError("Failed to Stop: {0}", ex.Message);
                return false;
            }
            return true;
        }

        public bool Disconnect()
        {
            bool bStatus = true;
            // The service is asked to disconnect only when an id exists, so calling this before a
            // successful Connect, or twice in a row, just drops the channel and returns true.
            if (!string.IsNullOrEmpty(m_rsVrcId))
            {
                try
                {
                    m_app.ReportDebugNote("VRC Disconnect");
                    if (!m_rsClient.Disconnect(m_rsVrcId))
                    {
                        m_app.ReportError("VRC disconnection failed");
                        bStatus = false;
                    }
                }
                catch (Exception ex)
                {
                    m_app.ReportError("Failed to disconnect VRC: {0}", ex.Message);
                    bStatus = false;
                }

                // The id is cleared even when the service call failed, so a repeated Disconnect
                // does not contact the service again.
                m_rsVrcId = null;
            }
            // With the channel reference gone, Connect must run again before any other service
            // call.
            m_rsClient = null;
            
            return bStatus;
        }

        public bool GetNextStep(uint iStepTimeMs, out List<double> aNextPose,
            out List<AbbVrcTecnomatixService.IOSignalValue> aChangedSignals, out List<tOlpUtilSimulationMessage> aVrcMessages)
        {
            // All outs start as null so that they are assigned on every exit path; the service
            // then fills pose, signals and messages by reference.
            List<AbbVrcTecnomatixService.VrcMessage> serviceVrcMessages = null;
            aVrcMessages = null;
            aNextPose = null;
            aChangedSignals = null;

            try
            {
                // On a false reply the pose and signals keep whatever the service set, possibly
                // null, and one NONE-severity message carries the failure; the exception path
                // instead resets them to empty lists.
                if (!m_rsClient.GetNextStep(m_rsVrcId, iStepTimeMs, ref aNextPose, ref aChangedSignals, ref serviceVrcMessages))
                {
                    aVrcMessages = new List<tOlpUtilSimulationMessage>();
                    aVrcMessages.Add(new tOlpUtilSimulationMessage(EnumOlpUtilSimulationMessageSeverity.NONE, "VRC GetNextStep failed"));
                    return false;
                }
            }
            catch (Exception ex)
            {
                aVrcMessages = new List<tOlpUtilSimulationMessage>();
                aVrcMessages.Add(new tOlpUtilSimulationMessage(EnumOlpUtilSimulationMessageSeverity.NONE, String.Format("VRC GetNextStep Exception: {0}", ex.Message)));
                aNextPose = new List<double>();
                aChangedSignals = new List<AbbVrcTecnomatixService.IOSignalValue>();
                return false;
            }

            // When the service sends no message list, aVrcMessages stays null on success, so a
            // null list here means no messages rather than an error.
            if (serviceVrcMessages != null)
            {
                aVrcMessages = new List<tOlpUtilSimulationMessage>();
                foreach (AbbVrcTecnomatixService.VrcMessage serviceVrcMessage in serviceVrcMessages)
                {
                    aVrcMessages.Add(ConvertMessage(serviceVrcMessage));                    
                }
            }

            return true;
        }


        /// <summary>
        /// Maps each of the six service severities to the same-named simulator severity; any other
        /// value keeps the SEVERE default set below.
        /// </summary>
        private tOlpUtilSimulationMessage ConvertMessage(AbbVrcTecnomatixService.VrcMessage msg)
        {
            string text = msg.Text;
            EnumOlpUtilSimulationMessageSeverity severity = EnumOlpUtilSimulationMessageSeverity.SEVERE;
            
            switch (msg.Severity)
            {
                case AbbVrcTecnomatixService.VrcMessageSeverity.INFO:
                    severity = EnumOlpUtilSimulationMessageSeverity.INFO;
                    break;
                     
                case AbbVrcTecnomatixService.VrcMessageSeverity.DEBUG:
                    severity = EnumOlpUtilSimulationMessageSeverity.DEBUG;
                    break;
                     
                case AbbVrcTecnomatixService.VrcMessageSeverity.NONE:
                    severity = EnumOlpUtilSimulationMessageSeverity.NONE;
                    break;
                     
                case AbbVrcTecnomatixService.VrcMessageSeverity.SEVERE:
                    severity = EnumOlpUtilSimulationMessageSeverity.SEVERE;
                    break;
                     
                case AbbVrcTecnomatixService.VrcMessageSeverity.WARNING:
                    severity = EnumOlpUtilSimulationMessageSeverity.WARNING;
                    break;

                case AbbVrcTecnomatixService.VrcMessageSeverity.ERROR:
                    severity = EnumOlpUtilSimulationMessageSeverity.ERROR;
                    break;
            }

            return new tOlpUtilSimulationMessage(severity, text);
        }

        private bool LoadProgram()
        {
            // Only the first robotic program of the robot is used.
            ITxObject modProgram = m_robot.RoboticPrograms[0];

            // download the .MOD file to the VRC
            string sFileName = @"C:\temp\" + modProgram.Name + ".mod";
            // The program is written under C:\temp and named after the program, so a program named
            // Main becomes C:\temp\Main.mod; the service is then given only that path, not the
            // file contents.
            m_robot.DownloaderInterface.Download(modProgram, sFileName, false);

            // Load program
            try
            {
                bool bStatus = m_rsClient.LoadProgram(m_rsVrcId, sFileName);
                if (!bStatus)
                {
                    m_app.ReportError("VRC LoadProgram failed");
                    return true;
                }
            }
            catch (Exception ex)
            {
                m_app.ReportError("Failed load progam to Robot Studio: {0}", ex.Message);
                return false;
            }
            return true;
        }
    }
}
