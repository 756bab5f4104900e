/*
 * Supplies the RAPID IF/ELSEIF/ELSE/ENDIF patterns and the IF and ELSEIF text formats that the
 * base condition-info class uses during simulation.
 */
using System.Windows.Forms;
using System.Text.RegularExpressions;

using Tecnomatix.Engineering;

using TxEuOlpUtil;

namespace TxEuGalleTor.Sim
{
    /// <summary>
    /// THis class holds information about an IF/ELSE IF/ELSE instruction used during simulation.
    /// </summary>
    class CApGalleTorIfConditionInfo : COlpUtilIfConditionInfo
    {
        //IGNORE CASE PLEASE!
        internal static readonly Regex C_REGEX_IF = new Regex(@"^\s*IF\s*(.+)\s*THEN\b$", RegexOptions.IgnoreCase);
        /// <summary>
        /// THEN must end the line, and the greedy group keeps any space before it, so "ELSEIF a
        /// &gt; 1 THEN" captures "a &gt; 1 ".
        /// </summary>
        internal static readonly Regex C_REGEX_ELSEIF = new Regex(@"^\s*ELSEIF\s*(.+)\s*THEN\b$", RegexOptions.IgnoreCase);
        internal static readonly Regex C_REGEX_ELSE = new Regex(@"^\s*ELSE\b$", RegexOptions.IgnoreCase);
        internal static readonly Regex C_REGEX_ENDIF = new Regex(@"^\s*ENDIF\b$", RegexOptions.IgnoreCase);

        /// <summary>
        /// This pattern has no end-of-line anchor, so it spots any line that starts with ELSEIF,
        /// ELSE or ENDIF, whatever text follows.
        /// </summary>
        private static readonly Regex C_REGEX_ELSEIF_ELSE_ENDIF = new Regex(@"^\s*(ELSEIF|ELSE|ENDIF)\b", RegexOptions.IgnoreCase);

        private const string C_STR_IF_FMT = "IF {0} THEN";

        public CApGalleTorIfConditionInfo(COlpUtilMopSim sim)
            :
            base(sim, C_REGEX_IF, C_REGEX_ENDIF, C_REGEX_ELSEIF_ELSE_ENDIF, C_STR_IF_FMT)
        {
        }

        public override string ElsIfInstructionFormat
        {
            get
            {
                return "ELSEIF {0} THEN";
            }
        }
    }
}
