/*
 * Gun selections with descriptions; GUN12 is 3, which equals GUN1 | GUN2, so 1 | 2 gives the
 * both-guns value.
 */
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    public enum EnumGalleTorGunNo
    {
        [COlpUtilDescription("")]
        UNDEFINED = -99999,
        [COlpUtilDescription("no gun")]
        NO_GUN = 0,
        [COlpUtilDescription("gun 1")]
        GUN1 = 1,
        [COlpUtilDescription("gun 2")]
        GUN2 = 2,
        [COlpUtilDescription("gun 1 & 2")]
        GUN12 = 3,
    }
}
