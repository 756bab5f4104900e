using System.Text.RegularExpressions;
using Tecnomatix.Engineering;
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    /// <summary>
    /// class representing PathAccLim commands
    /// use comma (,) as delimiter while the ';'
    /// </summary>
    public class CApGalleTorPathAccLim
    {
        /// <summary>
        /// These formats must match the parsing regexes, because equality and hashing compare the
        /// generated RAPID text.
        /// </summary>
        private const string C_STR_TRUE_ACC_MAX_FMT   = "TRUE\\AccMax:={0}";
        private const string C_STR_TRUE_DECEL_MAX_FMT = "TRUE\\DecelMax:={0}";
        private const string C_STR_TRUE         = "TRUE";
        private const string C_STR_FALSE        = "FALSE";
        private const string C_STR_PATH_ACC_LIM_FMT     = "PathAccLim {0}, {1}";
        /// <summary>
        /// UNDEFINED and C_DOUBLE_UNINITIALIZED stay in place when the instruction text does not
        /// split into exactly two parts.
        /// </summary>
        private EnumOlpUtilBool m_bAccLim       = EnumOlpUtilBool.UNDEFINED;
        private double m_dAccMax                = COlpUtilMisc.C_DOUBLE_UNINITIALIZED;
        private EnumOlpUtilBool m_bDecelLim     = EnumOlpUtilBool.UNDEFINED;
        private double m_dDecelMax              = COlpUtilMisc.C_DOUBLE_UNINITIALIZED;

        // PathAccLim TRUE|FALSE [\AccMax:=acceleration], TRUE|FALSE [\DecelMax:=decceleration];

        #region parsing regular expressions
        private static readonly Regex C_REGEX_PATH_ACC_LIM_INSTRUCTION =
              new Regex(@"^PathAccLim\s+([^;]+)", RegexOptions.IgnoreCase);
        /// <summary>
        /// Captures the non-blank text after ":=". For example, "TRUE\ACCMAX:=4" gives "4".
        /// </summary>
        private static readonly Regex C_REGEX_DOUBLE_PARAM =
              new Regex(@"\\\w+\s*:=\s*(\S+)");
        #endregion


        #region constructor
   
        /// <summary>
        /// constructor from data
        /// </summary>
        /// <param name="bAccLim"></param>
        /// <param name="dAccMax"></param>
        /// <param name="bDecelLim"></param>
        /// <param name="dDecelMax"></param>
        public CApGalleTorPathAccLim(EnumOlpUtilBool bAccLim, double dAccMax,
                EnumOlpUtilBool bDecelLim, double dDecelMax)
        {
            m_bAccLim           = bAccLim;
            m_dAccMax           = dAccMax;
            m_bDecelLim         = bDecelLim;
            m_dDecelMax         = dDecelMax;
        }

        /// <summary>
        /// Constructor from a RAPID syntax
        /// </summary>
        /// <param name="sInstr"></param>
        public CApGalleTorPathAccLim(string sInstr)
        {
            Match regMatch;

            // parse: PathAccLim [bAcclim], [bDecelLim];
            if(null != (regMatch = C_REGEX_PATH_ACC_LIM_INSTRUCTION.Match(sInstr)))
            {
                // Upper-casing makes the TRUE/FALSE comparisons below case-insensitive. The
                // captured group stops before ';'. Text that does not match gives an empty group,
                // which splits into one part.
                string [] tokens = regMatch.Groups[1].Value.Trim().ToUpperInvariant().Split(',');
                // Anything other than two comma-separated parts returns early, leaving every field
                // at its default.
                if (2 != tokens.Length) { return; }

                // read acceleration
                string sAccLim = tokens[0].Trim();
                // Only an exact "FALSE" turns the limit off. Any other text, including "TRUE" with
                // or without a value, counts as TRUE.
                if (sAccLim == C_STR_FALSE)
                {
                    m_bAccLim = EnumOlpUtilBool.FALSE;
                }
                else
                {
                    m_bAccLim = EnumOlpUtilBool.TRUE;
                    
                    // if there is
                    if(null != (regMatch = C_REGEX_DOUBLE_PARAM.Match(sAccLim)))
                    {
                        // The maximum is read only when a "\Name:=value" part is present. A bare
                        // TRUE keeps the uninitialized marker, so ToString writes TRUE with no
                        // value.
                        m_dAccMax       = COlpUtilMisc.StringToDouble(regMatch.Groups[1].Value);
                    }
                }

                // read deceleration
                string sDecelLim = tokens[1].Trim();
                // Deceleration follows the same rule as acceleration: only an exact "FALSE" turns
                // it off.
                if (sDecelLim == C_STR_FALSE)
                {
                    m_bDecelLim = EnumOlpUtilBool.FALSE;
                    return;
                }
                else
                {
                    m_bDecelLim = EnumOlpUtilBool.TRUE;
                    // remaining optionnal deceleration
                    if(null != (regMatch = C_REGEX_DOUBLE_PARAM.Match(sDecelLim)))
                    {
                        m_dDecelMax   = COlpUtilMisc.StringToDouble(regMatch.Groups[1].Value);
                    }
                }
            }
        }
        #endregion

        #region Static members
        /// <summary>
        /// Check if an instruction is a PathAccLim statement
        /// </summary>
        /// <param name="sInstruction"></param>
        /// <returns></returns>
        public static bool IsPathAccLimInstruction(string sInstruction)
        {
            // Anchored at the start and needs whitespace after the keyword, so leading blanks or
            // "PathAccLim;" do not count as a PathAccLim statement.
            return C_REGEX_PATH_ACC_LIM_INSTRUCTION.IsMatch(sInstruction);
        }
        #endregion

        #region Standard operators
        /// <summary>
        /// Override equal operator to support set to avoid data duplication
        /// Compare path accel Lim using RAPID syntax comparaison
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj) 
        {
            // Two instances are equal when their RAPID text is identical. Values that print the
            // same through DoubleToString compare equal.
            if(null == obj || GetType() != obj.GetType()) { return false; }

            return (((CApGalleTorPathAccLim)obj).ToString() == ToString());
        }

        /// <summary>
        /// Support command as string with exactly the same spacing and style
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Start with AccLim parameters
            string sAccParam;

            // false => only 1 param
            if(m_bAccLim == EnumOlpUtilBool.FALSE)
            {
                sAccParam = C_STR_FALSE;
            }
            // true but no acceleration value
            else if(m_dAccMax == COlpUtilMisc.C_DOUBLE_UNINITIALIZED)
            {
                sAccParam = C_STR_TRUE;
            }
            // True and acceleration value
            else
            {
                // For example, a maximum of 4 gives "TRUE\AccMax:=" followed by DoubleToString(4).
                sAccParam = string.Format(C_STR_TRUE_ACC_MAX_FMT, COlpUtilMisc.DoubleToString(m_dAccMax));
            }

            // Deceleration parameter
            string sDecelParam;

            // false => only 1 param
            if(m_bDecelLim == EnumOlpUtilBool.FALSE)
            {
                sDecelParam = C_STR_FALSE;
            }
            // true but no deceleration value
            else if(m_dDecelMax == COlpUtilMisc.C_DOUBLE_UNINITIALIZED)
            {
                sDecelParam = C_STR_TRUE;
            }
            // True and deceleration value
            else
            {
                sDecelParam = string.Format(C_STR_TRUE_DECEL_MAX_FMT, COlpUtilMisc.DoubleToString(m_dDecelMax));
            }
            // The semicolon is not part of the output.
            return string.Format(C_STR_PATH_ACC_LIM_FMT, sAccParam, sDecelParam);
        }

        /// <summary>
        /// hash code based on the RAPID syntax
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Hashes the same text that Equals compares, keeping both consistent for sets and
            // dictionaries.
            return ToString().GetHashCode();
        }
        #endregion

        #region properties
        /// <summary>
        /// get acceleration active
        /// </summary>
        public EnumOlpUtilBool AccLim
        {
            get { return m_bAccLim; }
        }

        /// <summary>
        /// Get accel max
        /// </summary>
        public double AccMax
        {
            get { return m_dAccMax; }
        }

        /// <summary>
        /// Get deceleration active
        /// </summary>
        public EnumOlpUtilBool DecelLim
        {
            get { return m_bDecelLim; }
        }

        /// <summary>
        /// Get deceleration max
        /// </summary>
        public double DecelMax
        {
            get { return m_dDecelMax; }
        }
        #endregion
    }
}
