using System.Text.RegularExpressions;

using Tecnomatix.Engineering;

using TxEuOlpUtil;

namespace TxEuGalleTor.Sim
{
    /// <summary>
    /// The condition capture is greedy, so for "WHILE a DO b DO" the group holds "a DO b". A WHILE
    /// line without DO never matches.
    /// </summary>
    public class CApGalleTorWhileLoopInfo : COlpUtilWhileLoopInfo
    {
        /// <summary>
        /// While regex in simulation. The 1st group is the while condition.
        /// </summary>
        internal static readonly Regex C_REGEX_WHILE =
            new Regex(@"^\s*WHILE\s+(.+)\s+DO\b",
                RegexOptions.IgnoreCase);
        /// <summary>
        /// ENDWhile regex in simulation. 
        /// </summary>
        internal static readonly Regex C_REGEX_ENDWHILE =
            new Regex(@"^\s*ENDWHILE\b",
                RegexOptions.IgnoreCase);

        public CApGalleTorWhileLoopInfo(COlpUtilMopSim sim, string strContinueCondition) 
            : base(sim, C_REGEX_WHILE, C_REGEX_ENDWHILE, strContinueCondition) {}
    }
}
