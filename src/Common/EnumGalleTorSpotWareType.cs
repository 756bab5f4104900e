/*
 * Spot ware kinds numbered from 1 and described as Standard, SoftEq and SoftEq_SMEQ; there is no
 * undefined member.
 */
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    public enum EnumGalleTorSpotWareType
    {
        [COlpUtilDescription("Standard")]
        STANDARD = 1,
        [COlpUtilDescription("SoftEq")]
        SOFTEQ = 2,
        [COlpUtilDescription("SoftEq_SMEQ")]
        SOFTEQ_SMEQ = 3,
    }
}
