using System.Text.RegularExpressions;

using Tecnomatix.Engineering;

using TxEuOlpUtil;

namespace TxEuGalleTor.Sim
{
    /// <summary>
    /// Supplies the TEST/CASE/DEFAULT/ENDTEST syntax to the base switch handling. All keywords
    /// match regardless of letter case, and only at the start of a line after optional whitespace.
    /// </summary>
    public class CApGalleTorSwitchConditionInfo : COlpUtilSwitchConditionInfo
    {
        /// <summary>
        /// Switch regex in simulation. the fist group is the variable that selects the case. 
        /// </summary>
        internal static readonly Regex C_REGEX_SWITCH =
            new Regex(@"^\s*TEST\s+(\S+)",
                RegexOptions.IgnoreCase);
        /// <summary>
        /// Case regex in simulation. the fist group is the case condition. It always callsed after endcase or switch
        /// </summary>
        internal static readonly Regex C_REGEX_CASE =
            new Regex(@"^\s*CASE\s+(.+)\s*:",
                RegexOptions.IgnoreCase);
        /// <summary>
        /// Default regex in simulation. 
        /// </summary>
        internal static readonly Regex C_REGEX_DEFAULT =
            new Regex(@"^\s*DEFAULT\s*:",
                RegexOptions.IgnoreCase);
        /// <summary>
        /// Endswitch regex in simulation. 
        /// </summary>
        internal static readonly Regex C_REGEX_ENDSWITCH =
            new Regex(@"^\s*ENDTEST\b",
                RegexOptions.IgnoreCase);
        /// <summary>
        /// Regex that combines case, default and endswitch in a single regex. 
        /// </summary>
        private static readonly Regex C_REGEX_CASE_DEFAULT_ENDSWITCH =
            new Regex(@"^\s*(CASE\s+.+\s*:|DEFAULT\s*:|ENDTEST)",
                RegexOptions.IgnoreCase);
        /// <summary>
        /// Keep the keyword in step with C_REGEX_SWITCH so messages show the same syntax the parser
        /// accepts.
        /// </summary>
        private const string C_STR_SWITCH_FMT = "TEST {0}"; // For error messages

        /// <summary>
        /// The combined pattern matches any line that opens a CASE or DEFAULT branch or is ENDTEST.
        /// </summary>
        public CApGalleTorSwitchConditionInfo(COlpUtilMopSim sim, string strSwitchExpressionValue)
            : base(sim, C_REGEX_SWITCH, C_REGEX_ENDSWITCH, C_REGEX_CASE_DEFAULT_ENDSWITCH, C_STR_SWITCH_FMT, strSwitchExpressionValue) { }
    }
}
