/*
 * Download program kinds; with no explicit values, MOD is 0, PRG 1 and MERGE 2.
 */
namespace TxEuGalleTor.Common
{
    public enum EnumGalleTorDownloadProgramType
    {
        MOD,
        PRG,
        MERGE,
    }
}
