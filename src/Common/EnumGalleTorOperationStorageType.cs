/*
 * Storage kinds for an operation, LOCAL PROC or PROC, plus an UNDEFINED marker at -99999.
 */
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    public enum EnumGalleTorOperationStorageType
    {
        [COlpUtilDescription("")]
        UNDEFINED = -99999,
        [COlpUtilDescription("LOCAL PROC")]
        LOCAL_PROC = 1,
        [COlpUtilDescription("PROC")]
        PROC = 2,
    }
}
