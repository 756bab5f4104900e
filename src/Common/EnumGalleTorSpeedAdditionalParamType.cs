/*
 * Marker codes counting up from -99999; no member carries a description attribute.
 */
namespace TxEuGalleTor.Common
{
    public enum EnumGalleTorSpeedAdditionalParamType
    {
        UNDEFINED = -99999,
        TCP_SPEED = -99998,
        MOTION_TIME = -99997,
    }
}
