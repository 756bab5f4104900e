/*
 * Flow kinds with readable descriptions; UNDEFINED at -99999 stays apart from the used values 0 to
 * 2.
 */
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    public enum EnumGalleTorFlowType
    {
        [COlpUtilDescription("")]
        UNDEFINED = -99999,
        [COlpUtilDescription("not used")]
        NOT_USED = 0,
        [COlpUtilDescription("fixed")]
        FIXED = 1,
        [COlpUtilDescription("speed proportional")]
        SPEED_PROPORTIONAL = 2,
    }
}
