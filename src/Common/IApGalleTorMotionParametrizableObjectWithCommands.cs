/*
 * Declares what a robot motion object exposes on top of the shared parametrizable contract with
 * commands. It holds names of referenced data records (spot, gun, speed, zone, tool, work object,
 * load, arc welding) next to typed speed, zone, velocity and acceleration objects. It also carries
 * arc welding numbers, configuration and concurrency flags, process mode and storage kind, a
 * comment, and attachment updates for work object and tool data.
 */
using Tecnomatix.Engineering.Olp;
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    public interface IApGalleTorMotionParametrizableObjectWithCommands : IOlpUtilMotionParametrizableObjectWithCommands
    {
        // SPOT
        string SpotDataName { get; set; }
        string GunDataName { get; set; }

        // Speed parameters
        string SpeedDataName { get; set; }
        /// <summary>
        /// Speed holds a typed object while SpeedDataName holds a name; the interface does not link
        /// them, so an implementer must keep the two consistent.
        /// </summary>
        CApGalleTorSpeed Speed { get; set; }

        // Zone parameters
        string ZoneDataName { get; set; }
        CApGalleTorZone Zone { get; set; }

        // Tool
        string ToolDataName { get; set; }

        // Wobj
        string WobjDataName { get; set; }

        // Load
        string LoadDataName { get; set; }

        // Arc Welding
        string BeadDataName { get; set; }
        string TriggDataName { get; set; }
        string SeamDataName { get; set; }
        string WeldDataName { get; set; }
        string WeaveDataName { get; set; }
        double BeadDistance { get; set; }
        int BeadNumber { get; set; }
        int WeldProgramNumber { get; set; }

        // Loadsessions activation
        bool SMEQ { get; set; }

        bool QuickRelease { get; set; }

        // Arc Tip Mill
        double GunCompensationOffsetZ { get; }

        // Velocity Setpoint variables
        double MaxSpeed { get; set; }
        double AccelerationRamp { get; set; }

        CApGalleTorVelSet VelSet { get; set; }
        CApGalleTorAccSet AccSet { get; set; }
        CApGalleTorPathAccLim PathAccLim { get; set; }

        CApGalleTorWorldAccLim WorldAccLim { get; set; }

        TxEuOlpUtil.EnumOlpUtilOnOff ConfJFlag { get; set; }
        TxEuOlpUtil.EnumOlpUtilOnOff ConfLFlag { get; set; }
        double TcpZone { get; set; }
        double TcpSpeed { get; set; }
        TxEuOlpUtil.EnumOlpUtilBool ConcFlag { get; set; }
        TxEuOlpUtil.EnumOlpUtilBool NoConcFlag { get; set; }
        TxEuOlpUtil.EnumOlpUtilBool InPosFlag { get; set; }
        TxEuOlpUtil.EnumOlpUtilBool CorrFlag { get; set; }

        TxEuOlpUtil.EnumOlpUtilBool PayloadsInWristCoords { get; }

        string CntProcess { get ; }

        string MotionTypeString { get; }

        /// <summary>
        /// The overload is chosen by argument type: work object data or tool data each go to their
        /// own update.
        /// </summary>
        void UpdateAttachment(CApGalleTorWobjData wobjdata);
        void UpdateAttachment(CApGalleTorToolData tooldata);

        EnumGalleTorMotionProcessMode MotionProcessModeSet { get; set; }
        EnumGalleTorOperationStorageType OperationStorageType { get; set; }

        string Comment { get; set; }
    }
}
