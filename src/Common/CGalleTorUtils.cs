using System;



using System.Collections.Specialized;





using System.Text.RegularExpressions;



using Tecnomatix.Engineering;
using TxEuOlpUtil;


namespace TxEuGalleTor.Common
{
    public class CGalleTorUtils
    {
        //==============================================================================
        // AbbStringToTxTransformation
        //==============================================================================
        // Convert string sent from ABB controller to the Tecnomatix transformation.
        // 
        // abbTransformStr - Rapid string transformation.
        //                   Example: "[-2499.5, -47.1, 649.5, 0.015381, -0.0195895, -0.00198402, 0.999695]"
        //                   The string is build from three coordinates (x, y, z) and four quaternion components (q1, q2, q3, q4).
        public static TxTransformation AbbStringToTxTransformation(string abbTransformStr)
        {

            // Strips a "[name := value]" wrapper first so the parser sees only the value; any
            // other string passes through unchanged.
            abbTransformStr = RemoveRobcadRobdataSpecialPrefix(abbTransformStr);

            // convert from transform data string to the transform
            CApGalleTorAbbTransformation abbTransformData = new CApGalleTorAbbTransformation(abbTransformStr);

            
            // throw exception for 9E9 values
            if ((abbTransformData.X > CGalleTorConst.C_DBL_MAX_EXT_AXIS_VALUE) || 
                (abbTransformData.Y > CGalleTorConst.C_DBL_MAX_EXT_AXIS_VALUE) || 
                (abbTransformData.Z > CGalleTorConst.C_DBL_MAX_EXT_AXIS_VALUE))
            {
                throw new CGalleTor9E9ValueException();
            }

            return abbTransformData.TxTransformation;
        }

        /// <summary>
        /// Comparison ignores case. An empty collection gives false; a null s throws only once the
        /// collection has an element.
        /// </summary>
        internal static bool IsStringInStringCollection(string s, StringCollection sc)
        {
            foreach (string abstractSymbol in sc)
            {
                if (s.ToLower() == abstractSymbol.ToLower())
                    return true;
            }

            return false;
        }


        private static readonly Regex C_REGEX_ROBCAD_ROBDATA_TRANSFORMATION_BLOCK =
            new Regex(@"^\s*\[\s*\w+\s*:=\s*(.+)\]\s*$");

        private static String RemoveRobcadRobdataSpecialPrefix(string abbTransformStr)
        {
            // detect special Robcad settings for ROBDATA
            // Ex.
            //	[sPrefix	:=	"eep_"]
            Match match = C_REGEX_ROBCAD_ROBDATA_TRANSFORMATION_BLOCK.Match(abbTransformStr);
            if ((match != null) && (match.Success))
            {
                // The greedy group ends at the last "]", so "[p := [1, 2]]" yields "[1, 2]".
                return match.Groups[1].Value;
            }

            return abbTransformStr;
        }

    }
}
