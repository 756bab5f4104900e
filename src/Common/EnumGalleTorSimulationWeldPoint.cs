/*
 * Three weld point phases with ascending values: approach 0, weld 1, retract 2.
 */
namespace TxEuGalleTor.Common
{
    public enum EnumGalleTorSimulationWeldPoint
    {
        APPROACH = 0,
        WELD = 1,
        RETRACT = 2,
    }

}
