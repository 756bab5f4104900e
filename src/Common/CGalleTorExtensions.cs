using System;

using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    /// <summary>
    /// Extension methods used when writing RAPID programs.
    /// </summary>
    public static class CGalleTorExtensions
    {
        private const string C_STR_INDENT = "   ";

        /// <summary>
        /// The line indented by the given number of levels.
        /// </summary>
        public static string IndentLine(this string line, int level)
        {
            string indent = string.Empty;
            for (int i = 0; i < level; i++)
            {
                indent += C_STR_INDENT;
            }
            return indent + line;
        }

        /// <summary>
        /// The description of an enum member (its COlpUtilDescription).
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            return COlpUtilMisc.GetDescription(value);
        }
    }
}
