using System.Text.RegularExpressions;
using Tecnomatix.Engineering;
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    /// <summary>
    /// class representing
    /// RAPID commands (WorldAccLim\Off, WorldAccLim\On:=value)
    /// </summary>
    public class CApGalleTorWorldAccLim
    {
        /// <summary>
        /// These formats must stay consistent with the regex below, because equality and hashing
        /// use ToString.
        /// </summary>
        private const string C_STR_WORLD_ACC_LIM_OFF    = "WorldAccLim\\Off";
        private const string C_STR_WORLD_ACC_LIM_ON_FMT = "WorldAccLim\\On:={0}";
        private EnumOlpUtilOnOff m_bActive;
        /// <summary>
        /// Stays uninitialized for Off, because only On reads a value.
        /// </summary>
        private double m_dAccLim = COlpUtilMisc.C_DOUBLE_UNINITIALIZED;
        /// <summary>
        /// Accepts "\On" or "\Off", an optional ":=", and a value up to ';'. Matching is
        /// case-insensitive but anchored at the start of the text.
        /// </summary>
        private static readonly Regex C_REGEX_WORLD_ACC_LIM_INSTRUCTION =
              new Regex(@"^WorldAccLim\s*\\(On|Off)\s*(?::=)?\s*([^;]+)?", RegexOptions.IgnoreCase);
 
        #region constructor
        /// <summary>
        /// constructor from type, value
        /// </summary>
        /// <param name="bActive"></param>
        /// <param name="dAccLim"></param>        
        public CApGalleTorWorldAccLim(EnumOlpUtilOnOff bActive, double dAccLim)
        {
            m_bActive  = bActive;
            m_dAccLim  = dAccLim;
        }

        /// <summary>
        /// constructor from its RAPID syntax
        /// </summary>
        /// <param name="sInstr"></param>
        public CApGalleTorWorldAccLim(string sInstr)
        {
            Match regMatch;

            // parse: WorldAccLim\(On|Off) :=?value?;
            if(null != (regMatch = C_REGEX_WORLD_ACC_LIM_INSTRUCTION.Match(sInstr)))
            {
                string sOnOff = regMatch.Groups[1].Value.Trim().ToUpperInvariant();
                // Only "ON" activates the limit. Any other group text, including an empty one, is
                // treated as Off.
                m_bActive = (sOnOff == "ON") ? (EnumOlpUtilOnOff.ON) : (EnumOlpUtilOnOff.OFF);

                // acceleration type is on
                if(m_bActive == EnumOlpUtilOnOff.ON)
                {
                    // Group 2 is empty when no value follows "\On".
                    m_dAccLim = COlpUtilMisc.StringToDouble(regMatch.Groups[2].Value.Trim());
                }
            }
        }
        #endregion

        #region Static members
        /// <summary>
        /// Check if an instruction is a WorldAccLim statement
        /// </summary>
        /// <param name="sInstruction"></param>
        /// <returns></returns>
        public static bool IsWorldAccLimInstruction(string sInstruction)
        {
            // Leading blanks before the keyword prevent a match.
            return C_REGEX_WORLD_ACC_LIM_INSTRUCTION.IsMatch(sInstruction);
        }
        #endregion

        #region Standard operators
        /// <summary>
        /// Override equal operator to support set to avoid data duplication
        /// Compare world accel Lim using RAPID syntax comparaison
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj) 
        {
            if(null == obj || GetType() != obj.GetType()) { return false; }

            return (((CApGalleTorWorldAccLim)obj).ToString() == ToString());
        }

        /// <summary>
        /// Support command as string in ABB format
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // command Off
            if(EnumOlpUtilOnOff.ON != m_bActive)
            {
                // Any state other than ON prints as Off and drops the acceleration value. Two Off
                // instances with different AccLim therefore compare equal.
                return C_STR_WORLD_ACC_LIM_OFF;
            }

            // For example, On with 2 gives "WorldAccLim\On:=" followed by DoubleToString(2), with
            // no trailing semicolon.
            return string.Format(C_STR_WORLD_ACC_LIM_ON_FMT, COlpUtilMisc.DoubleToString(m_dAccLim));
        }

        /// <summary>
        /// hash code based on the RAPID syntax
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Hashes the same text that Equals compares, keeping both consistent for sets.
            return ToString().GetHashCode();
        }
        #endregion

        #region properties
        /// <summary>
        /// get active
        /// </summary>
        public EnumOlpUtilOnOff Active
        {
            get { return m_bActive; }
        }

        /// <summary>
        /// get acceleration limitation
        /// </summary>
        public double AccLim
        {
            get { return m_dAccLim; }
        }
        #endregion
    }
}
