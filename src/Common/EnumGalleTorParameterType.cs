/*
 * Parameter value types numbered from zero, each described by its C# type keyword; there is no
 * undefined member.
 */
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    public enum EnumGalleTorParameterType
    {
        [COlpUtilDescription("int")]
        INT = 0,
        [COlpUtilDescription("double")]
        DOUBLE = 1,
        [COlpUtilDescription("string")]
        STRING = 2,
    }
}
