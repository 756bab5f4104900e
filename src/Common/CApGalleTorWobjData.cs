/*
 * Models a wobjdata item as robot-hold and ufprog flags, a ufmec string, and two frames held in
 * m_uframe and m_oframe. It is built from a declaration's parameter text or from values, and it
 * writes itself back through DataDefinition. ToZeroValuesString can also emit a declaration with
 * the same range and name but fixed zeroed values. The frame properties copy on get and set, and
 * CopyFields reads through them, so copied frames are not shared with the source.
 */
using System;
using System.Collections.Specialized;

using Tecnomatix.Engineering;

using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    public class CApGalleTorWobjData : CApGalleTorScalarData
    {
        bool m_robotHold,
             m_ufProg;
        
        string m_ufMec;

        TxTransformation m_uframe,
            m_oframe;

        public CApGalleTorWobjData(string definition, string module, COlpUtilApplicationLayer app)
            : base(definition, module, app)
        {
            if (!IsDefinedByReference)
            {
                StringCollection dataParams = GetDataParams(definition);
                // Five parameters are required in this order: robot-hold, ufprog, ufmec, uframe,
                // oframe; any other count raises the wrong-format exception.
                if (dataParams != null && dataParams.Count == 5)
                {
                    m_robotHold = COlpUtilMisc.StringToBool(dataParams[0]);
                    m_ufProg = COlpUtilMisc.StringToBool(dataParams[1]);

                    // Double quotes are stripped from the ufmec value, so a quoted empty value ""
                    // becomes an empty string.
                    m_ufMec = dataParams[2].Trim(new char[] { '\"' });
                    // A blank ufmec, including one made only of spaces, turns a false ufprog into
                    // true, so such an item reads back with ufprog true.
                    if (m_ufMec.Trim() == string.Empty && !m_ufProg)
                        // workaround - RW verion issue
                        m_ufProg = true;

                    m_uframe = CGalleTorUtils.AbbStringToTxTransformation(dataParams[3]);
                    m_oframe = CGalleTorUtils.AbbStringToTxTransformation(dataParams[4]);
                }
                else
                    throw new COlpUtilWrongStringFormatException();
            }

            // Runs for reference-defined items too, taking the storage type from the definition
            // text.
            m_decl = GetStorageType(definition);
        }

        /// <summary>
        /// Leaves the declaration range as the base constructor set it.
        /// </summary>
        public CApGalleTorWobjData(
            string name,
            COlpUtilApplicationLayer app,
            bool robotHold,
            bool ufProg,
            string ufMec,
            TxTransformation uframe,
            TxTransformation oframe) : base (name, app)
        {
            m_robotHold = robotHold;
            m_ufProg = ufProg;
            m_ufMec = ufMec;
            m_uframe = uframe;
            m_oframe = oframe;
        }

        public CApGalleTorWobjData(
            string name,
            COlpUtilApplicationLayer app,
            EnumGalleTorDataDeclarationRange decl,
            bool robotHold,
            bool ufProg,
            string ufMec,
            TxTransformation uframe,
            TxTransformation oframe) : base (name, app)
        {
            m_robotHold = robotHold;
            m_ufProg = ufProg;
            m_ufMec = ufMec;
            m_uframe = uframe;
            m_oframe = oframe;

            // UNDEFINED keeps the base constructor's range.
            if (decl != EnumGalleTorDataDeclarationRange.UNDEFINED)
                m_decl = decl;
        }

        public bool RobotHold
        {
            get { return m_robotHold; }
        }

        public bool UfProg
        {
            get { return m_ufProg; }
        }

        public string UfMec
        {
            get { return m_ufMec; }
        }

        public TxTransformation UFrame
        {
            get { return new TxTransformation(m_uframe); }
            set { m_uframe = new TxTransformation(value); }
        }

        public TxTransformation OFrame
        {
            get { return new TxTransformation(m_oframe); }
            set { m_oframe = new TxTransformation(value); }
        }

        public override string DataType
        {
            get { return "wobjdata"; }
        }

        public override string DataDefinition
        {
            get
            {
                CApGalleTorAbbTransformation abbUFrame = new CApGalleTorAbbTransformation(m_uframe),
                                                abbOFrame = new CApGalleTorAbbTransformation(m_oframe);

                // The ufmec string is written inside double quotes, matching the quote stripping
                // in the parsing constructor, e.g. False,True,"",[...],[...].
                return string.Format("{0},{1},\"{2}\",[{3}],[{4}]", 
                    new object[] { m_robotHold, m_ufProg, m_ufMec, abbUFrame.ToString(), abbOFrame.ToString() });
            }
        }

        public string ZeroValuesDataDefinition
        {
            get
            {
                // Every field is replaced by a fixed value: robot hold false, ufprog true, an
                // empty ufmec and two default frames.
                CApGalleTorAbbTransformation emptyFrame = new CApGalleTorAbbTransformation();

                return string.Format("{0},{1},\"{2}\",[{3}],[{4}]",
                    new object[] { false, true, "", emptyFrame.ToString(), emptyFrame.ToString() });
            }
        }

        public string ToZeroValuesString()
        {
            // Uses the base declaration format with this object's range description, type and
            // name, but with the zeroed definition.
            return string.Format(C_STR_DATA_DEFINITION_FMT,
                COlpUtilMisc.GetDescription(m_decl), DataType, m_name, ZeroValuesDataDefinition);
        }

        public override bool CopyFields(CApGalleTorData refData)
        {
            CApGalleTorWobjData refWobj = refData as CApGalleTorWobjData;
            if (refWobj == null)
                return false;

            m_robotHold = refWobj.RobotHold;
            m_ufProg = refWobj.UfProg;
            m_ufMec = refWobj.UfMec;
            m_uframe = refWobj.UFrame;
            m_oframe = refWobj.OFrame;
            m_decl = refWobj.DeclRange;

            return true;
        }

        public override bool Equals(CApGalleTorData refData)
        {
            CApGalleTorWobjData refWobj = refData as CApGalleTorWobjData;
            if (refWobj == null)
                return false;
            // Reference-defined items are compared by the base.
            if (IsDefinedByReference || refWobj.IsDefinedByReference)
                return base.Equals(refData);

            // ufmec only matters when ufprog is false; with ufprog true on both sides, differing
            // ufmec strings still compare equal.
            if (m_robotHold != refWobj.RobotHold ||
                m_ufProg != refWobj.UfProg ||
                (!m_ufProg && m_ufMec != refWobj.UfMec) ||
                !COlpUtilMath.AreMatricesEqual(m_uframe, refWobj.UFrame) ||
                !COlpUtilMath.AreMatricesEqual(m_oframe, refWobj.OFrame) ||
                m_decl != refWobj.DeclRange)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only delegates to the base formatting.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }
    }
}
