/*
 * Implements the VRC client interface with no connection behind it: each interface method reports
 * one shared error key through the owning CApGalleTorVrcSim and returns false. Out parameters are
 * still assigned, as empty lists, except the message list from GetNextStep, which is left null.
 * The async position method reports the same key but returns a result that carries the requested
 * step time, null pose and signals, and a true status.
 */
using System.Collections.Generic;
using Tecnomatix.Engineering;
using TxEuGalleTor.Common;
using TxEuOlpUtil;
using System.Threading.Tasks;

namespace TxEuGalleTor.VrcSim
{
    public class CApGalleTorVrcSimDirectClient : IApGalleTorVrcSimClient
    {
        /// <summary>
        /// Owning simulator, set once by the constructor and used here only to report the error
        /// key.
        /// </summary>
        private CApGalleTorVrcSim m_app;
        /// <summary>
        /// Robot handed to Connect; it is stored even though Connect then returns false.
        /// </summary>
        private CApGalleTorRobot m_robot;

        // Constructor
        public CApGalleTorVrcSimDirectClient(CApGalleTorVrcSim app)
        {
            m_app = app;
        }

        public bool Connect(CApGalleTorRobot robot)
        {
            m_robot = robot;

            m_app.ReportError("ABB_VRC_DIRECT_CONNECTION_NOT_SUPPORTED_YET");

            return false;
        }

        public bool SetJointTypes(List<TxJoint.TxJointType> robotAndExternalJointTypes)
        {
            m_app.ReportError("ABB_VRC_DIRECT_CONNECTION_NOT_SUPPORTED_YET");

            return false;
        }

        public bool SetInitialPosition(List<double> pose)
        {
            m_app.ReportError("ABB_VRC_DIRECT_CONNECTION_NOT_SUPPORTED_YET");

            return false;
        }

        public bool SetProgramPointer(string sTaskName, string sRoutineName)
        {
            m_app.ReportError("ABB_VRC_DIRECT_CONNECTION_NOT_SUPPORTED_YET");

            return false;
        }

        public bool SetRequiredOutputChannels(List<AbbVrcTecnomatixService.IOSignalDefinition> robotOutputSignals)
        {
            m_app.ReportError("ABB_VRC_DIRECT_CONNECTION_NOT_SUPPORTED_YET");
            return false;
        }

        public bool GetRequiredOutputChannelValues(out List<AbbVrcTecnomatixService.IOSignalValue> robotOutputSignalValues)
        {
            m_app.ReportError("ABB_VRC_DIRECT_CONNECTION_NOT_SUPPORTED_YET");

            // An out parameter must be assigned before returning, so an empty list is handed back
            // rather than leaving it unset.
            robotOutputSignalValues = new List<AbbVrcTecnomatixService.IOSignalValue>();

            return false;
        }

        public bool SetRobotInputSignals(List<AbbVrcTecnomatixService.IOSignalValue> robotInputSignalValues)
        {
            m_app.ReportError("ABB_VRC_DIRECT_CONNECTION_NOT_SUPPORTED_YET");
            return false;
        }

        public bool Start()
        {
            m_app.ReportError("ABB_VRC_DIRECT_CONNECTION_NOT_SUPPORTED_YET");
            return false;
        }

        public bool Stop()
        {
            m_app.ReportError("ABB_VRC_DIRECT_CONNECTION_NOT_SUPPORTED_YET");

            return false;
        }

        public bool Disconnect()
        {
            m_app.ReportError("ABB_VRC_DIRECT_CONNECTION_NOT_SUPPORTED_YET");

            return false;
        }


        public bool GetNextStep(uint iStepTimeMs, out List<double> aNextPose,
            out List<AbbVrcTecnomatixService.IOSignalValue> aChangedSignals, out List<tOlpUtilSimulationMessage> aVrcMessages)
        {
            m_app.ReportError("ABB_VRC_DIRECT_CONNECTION_NOT_SUPPORTED_YET");

            // Pose and changed signals come back as empty lists while the message list stays null,
            // so a caller must check aVrcMessages for null before reading it.
            aNextPose = new List<double>();
            aChangedSignals = new List<AbbVrcTecnomatixService.IOSignalValue>();
            aVrcMessages = null;
            return false;
        }

        internal async Task<CApGalleTorVrcSim.tGetNextRobotPositionResult> GetNextRobotPositionAsync(uint iStepTimeMs, List<AbbVrcTecnomatixService.IOSignalValue> changedRobotInputSignals)
        {
            m_app.ReportError("ABB_VRC_DIRECT_CONNECTION_NOT_SUPPORTED_YET");

            // The result echoes the requested step time, and Status is set true while NextPose and
            // ChangedSignals are null, so a caller reading this result must handle null pose and
            // signal lists.
            CApGalleTorVrcSim.tGetNextRobotPositionResult result = new CApGalleTorVrcSim.tGetNextRobotPositionResult();
            result.MsStepTime = iStepTimeMs;
            result.NextPose = null;
            result.ChangedSignals = null;
            result.Status = true;

            return result;
        }
    }
}
