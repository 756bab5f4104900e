/*
 * Connection server kinds for the virtual controller, numbered 1 to 5, each with a display
 * description. The enum has no access modifier, so it is internal and only code in the same
 * assembly can use it.
 */
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    enum EnumGalleTorVrcConnectionServerType
    {
        [COlpUtilDescription("RobotStudio Realtime")]
        STANDALONE_REAL_TIME = 1,
        [COlpUtilDescription("VRC Manager")]
        DIRECT_CONNECTION = 2,
        [COlpUtilDescription("VRC Manager Realtime")]
        DIRECT_CONNECTION_REAL_TIME = 3,
        [COlpUtilDescription("Standalone Virtual Controller")]
        STANDALONE_VIRTUAL_CONTROLLER = 4,
        [COlpUtilDescription("Client-Server Virtual Controller")]
        CLIENT_SERVER_VIRTUAL_CONTROLLER = 5,
    }

}
