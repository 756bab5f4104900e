/*
 * Motion process modes, each described by its own member name; UNDEFINED at -99999 carries an
 * empty description and marks an unset mode.
 */
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    public enum EnumGalleTorMotionProcessMode
    {
        [COlpUtilDescription("")]
        UNDEFINED = -99999,
        [COlpUtilDescription("OPTIMAL_CYCLE_TIME_MODE")]
        OPTIMAL_CYCLE_TIME_MODE = 1,
        [COlpUtilDescription("LOW_SPEED_ACCURACY_MODE")]
        LOW_SPEED_ACCURACY_MODE = 2,
        [COlpUtilDescription("LOW_SPEED_STIFF_MODE")]
        LOW_SPEED_STIFF_MODE = 3,
    }
}
