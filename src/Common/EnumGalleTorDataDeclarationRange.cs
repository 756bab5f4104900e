/*
 * Lists the declaration kinds a data item can have, each tagged through COlpUtilDescription with
 * the keyword text written for it; the scoped kinds add a LOCAL or TASK prefix to CONST, PERS or
 * VAR.
 */
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    public enum EnumGalleTorDataDeclarationRange
    {
        /// <summary>
        /// UNDEFINED sits at -99999 with an empty description, well away from the real kinds 1 to
        /// 10.
        /// </summary>
        [COlpUtilDescription("")]
        UNDEFINED = -99999,
        [COlpUtilDescription("INLINE")]
        INLINE = 1,
        [COlpUtilDescription("CONST")]
        CONST = 2,
        [COlpUtilDescription("LOCAL CONST")]
        LOCAL_CONST = 3,
        [COlpUtilDescription("TASK CONST")]
        TASK_CONST = 4,
        [COlpUtilDescription("PERS")]
        PERS = 5,
        [COlpUtilDescription("LOCAL PERS")]
        LOCAL_PERS = 6,
        [COlpUtilDescription("TASK PERS")]
        TASK_PERS = 7,
        [COlpUtilDescription("VAR")]
        VAR = 8,
        [COlpUtilDescription("LOCAL VAR")]
        LOCAL_VAR = 9,
        [COlpUtilDescription("TASK VAR")]
        TASK_VAR = 10,
    }
}
