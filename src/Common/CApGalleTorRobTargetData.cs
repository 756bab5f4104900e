/*
 * Models a robtarget data item as a transformation, a configuration, externals and an optional
 * comment. It is built either from a declaration's parameter text or from a simulation location.
 * When it is built from a location, that location is kept so ParentRoboticOperation can reach its
 * parent operation; otherwise that property yields null. DataDefinition writes the transformation
 * followed by bracketed configuration and externals, and CopyFields and Equals read the other
 * object through its public properties.
 */
using System;
using System.Collections.Specialized;

using Tecnomatix.Engineering;

using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    public class CApGalleTorRobTargetData : CApGalleTorScalarData
    {
        CApGalleTorAbbTransformation m_pos;
        
        string m_strConfig,
            m_strExternals,
            m_strComment;

        /// <summary>
        /// Only set by the location constructor.
        /// </summary>
        CApGalleTorLocation m_loc;

        public CApGalleTorRobTargetData(string definition, string module, COlpUtilApplicationLayer app)
            : base(definition, module, app)
        {
            if (!IsDefinedByReference)
            {
                StringCollection dataParams = GetDataParams(definition);

                // Four parameters are required, and the first two are rejoined into one bracketed
                // string so CApGalleTorAbbTransformation parses them as a single value; any other
                // count raises the wrong-format exception.
                if (dataParams != null && dataParams.Count == 4)
                {
                    string absPos = AddSurroundingBrackets(dataParams[0] + "," + dataParams[1]);
                    m_pos = new CApGalleTorAbbTransformation(absPos);
                    m_strConfig = RemoveSurroundingBrackets(dataParams[2]);
                    m_strExternals = RemoveSurroundingBrackets(dataParams[3]);
                    // The comment is read from the whole definition, not from the parameter list.
                    m_strComment = GetOptionalDataComment(definition);
                }
                else
                    throw new COlpUtilWrongStringFormatException();
            }
        }

        public CApGalleTorRobTargetData(
            EnumGalleTorDataDeclarationRange decl,
            CApGalleTorLocation loc,
            COlpUtilApplicationLayer app) : base(loc.Name, app)
        {
            m_loc = loc;

            // set name
            if (decl != EnumGalleTorDataDeclarationRange.INLINE)
            {
                // Inline data keeps the base constructor's name; otherwise the location name goes
                // through CheckLocationName by reference, which may replace it, and the result
                // becomes the data name.
                string targetName = loc.Name;
                Robot.CheckLocationName(ref targetName, loc.IsCustomized);
                m_name = targetName;
            }

            // UNDEFINED falls back to LOCAL_CONST rather than keeping the base default.
            if (decl != EnumGalleTorDataDeclarationRange.UNDEFINED)
                m_decl = decl;
            else
                m_decl = EnumGalleTorDataDeclarationRange.LOCAL_CONST;

            m_pos = loc.RelativeAbbCoordinates;

            m_strConfig = loc.AbbUpDownConfigString;
            // Missing configuration and externals strings are replaced by fixed defaults.
            if (m_strConfig == null)
                m_strConfig = "-1,-1,-1,-1";

            m_strExternals = loc.AbbUpDownExternalsString;
            if (m_strExternals == null)
                m_strExternals = "9E+09,9E+09,9E+09,9E+09,9E+09,9E+09";

            m_strComment = loc.Comment;
        }

        public CApGalleTorAbbTransformation Position
        {
            // Returns a new transformation each time, so callers can't change m_pos.
            get { return new CApGalleTorAbbTransformation(m_pos); }
        }

        public string ConfigString
        {
            get { return m_strConfig; }
        }

        public string ExternalsString
        {
            get { return m_strExternals; }
        }

        public string CommentString
        {
            get { return m_strComment; }
        }

        public override string DataType
        {
            get { return "robtarget"; }
        }

        public override string DataDefinition
        {
            get 
            {
                return string.Format("{0},[{1}],[{2}]",
                    m_pos.ToString(), m_strConfig, m_strExternals);
            }
        }

        public override bool CopyFields(CApGalleTorData refData)
        {
            CApGalleTorRobTargetData refRobTarget = refData as CApGalleTorRobTargetData;
            if (refRobTarget == null)
                return false;

            m_pos = refRobTarget.Position;
            m_strConfig = refRobTarget.ConfigString;
            m_strExternals = refRobTarget.ExternalsString;
            m_strComment = refRobTarget.CommentString;
            m_decl = refRobTarget.DeclRange;

            return true;
        }

        public override bool Equals(CApGalleTorData refData)
        {
            CApGalleTorRobTargetData refRobTarget = refData as CApGalleTorRobTargetData;
            // When either side is defined by reference, the base comparison decides; a
            // non-robtarget falls through to the null check below and returns false.
            if (refRobTarget != null && (IsDefinedByReference || refRobTarget.IsDefinedByReference))
                return base.Equals(refData);
            // Once positions match, the configuration must match exactly and externals must match
            // ignoring case; the comment plays no part in equality.
            if (refRobTarget == null || !m_pos.Equals(refRobTarget.Position))
                return false;

            // compare configuration
            if (m_strConfig != refRobTarget.ConfigString)
                return false;

            // compare externals
            if (m_strExternals.ToLower() != refRobTarget.ExternalsString.ToLower())
                return false;

            // compare declaration range
            if (m_decl != refRobTarget.DeclRange)
                return false;

            return true;
        }

        /// <summary>
        /// Kept as an explicit override that only delegates to the base formatting.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }

        internal COlpUtilRoboticOperation ParentRoboticOperation
        {
            get { return (m_loc != null) ? m_loc.ParentNonSeamOperation : null; }
        }
    }
}
