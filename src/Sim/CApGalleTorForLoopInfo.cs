/*
 * Supplies the RAPID FOR/ENDFOR patterns, matched without regard to case, that the base loop-info
 * class uses during simulation. Both constructors pass the same start and end patterns and differ
 * only in whether a step value is given.
 */
using System.Windows.Forms;
using System.Text.RegularExpressions;

using Tecnomatix.Engineering;

using TxEuOlpUtil;

namespace TxEuGalleTor.Sim
{
    /// <summary>
    /// This class holds information about a FOR LOOP instruction  used during simulation.
    /// </summary>
    class CApGalleTorForLoopInfo : COlpUtilForLoopInfo
    {
        //IGNORE CASE PLEASE!
        internal static readonly Regex C_REGEX_FOR = new Regex(@"^\s*FOR\s+(\w+)\s+FROM\s+(\S+)\s+TO\s+(\S+)\s+DO\b", RegexOptions.IgnoreCase);
        internal static readonly Regex C_REGEX_FOR_STEP = new Regex(@"^\s*FOR\s+(\w+)\s+FROM\s+(\S+)\s+TO\s+(\S+)\s+STEP\s+(\S+)\s+DO\b", RegexOptions.IgnoreCase);
        /// <summary>
        /// The text between the TO value and DO is captured, so this pattern matches loops with and
        /// without STEP; "FOR i FROM 1 TO 10 STEP 2 DO" gives i, 1, 10 and "STEP 2 ".
        /// </summary>
        private static readonly Regex C_REGEX_FOR_START = new Regex(@"^\s*FOR\s+(\w+)\s+FROM\s+(\S+)\s+TO\s+(\S+)\s+(.*)DO\b", RegexOptions.IgnoreCase);

        internal static readonly Regex C_REGEX_ENDFOR = new Regex(@"^\s*ENDFOR\b", RegexOptions.IgnoreCase);

        public CApGalleTorForLoopInfo(COlpUtilMopSim sim, string loopVar, int fromValue, int toValue, int stepValue)
            :
            base(sim, C_REGEX_FOR_START, C_REGEX_ENDFOR, loopVar, fromValue, toValue, stepValue)
        {
        }

        public CApGalleTorForLoopInfo(COlpUtilMopSim sim, string loopVar, int fromValue, int toValue)
            :
            base(sim, C_REGEX_FOR_START, C_REGEX_ENDFOR, loopVar, fromValue, toValue)
        {

        }
    }
}
