/*
 * Contract for a virtual robot controller client. Its members connect to a robot and set joint
 * types, the start pose, the program pointer and the output signals to report. They also start,
 * step, stop and disconnect, and every call returns a bool for success.
 */
using System.Collections.Generic;

using AbbVrcTecnomatixService;
using System.Xml.Serialization;

using Tecnomatix.Engineering;

using TxEuOlpUtil;
using TxEuGalleTor.Common;

namespace TxEuGalleTor.VrcSim
{
    public interface IApGalleTorVrcSimClient 
    {
        bool Connect(CApGalleTorRobot robot);
        bool SetJointTypes(List<TxJoint.TxJointType> robotAndExternalJointTypes);
        bool SetInitialPosition(List<double> pose);
        bool SetProgramPointer(string sTaskName, string sRoutineName);
        bool SetRequiredOutputChannels(List<IOSignalDefinition> robotOutputSignals);
        bool GetRequiredOutputChannelValues(out List<IOSignalValue> robotOutputSignalValues);
        bool SetRobotInputSignals(List<IOSignalValue> robotInputSignalValues);
        bool Start();
        bool Stop();
        bool Disconnect();
        /// <summary>
        /// iStepTimeMs sets the step length in milliseconds, and the next pose, changed signals and
        /// controller messages come back through out lists.
        /// </summary>
        bool GetNextStep(uint iStepTimeMs, out List<double> aNextPose, out List<IOSignalValue> aChangedSignals, out List<tOlpUtilSimulationMessage> aVrcMessages);
    }
}
