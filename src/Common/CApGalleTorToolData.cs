/*
 * Models a tooldata item made of a robot-hold flag, a TCP transformation and load data. It is
 * built either from a declaration's parameter text or directly from values. The TCP is held as a
 * TxTransformation and converted to CApGalleTorAbbTransformation only when DataDefinition is
 * written. Tcp and Load hand out copies, and CopyFields reads through them, so copied fields are
 * not shared with the source object.
 */
using System;
using System.Collections.Specialized;

using Tecnomatix.Engineering;

using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    public class CApGalleTorToolData : CApGalleTorScalarData
    {
        bool m_robotHold;

        TxTransformation m_tcp;

        tApGalleTorLoadDataVal m_load;

        public CApGalleTorToolData(string definition, string module, COlpUtilApplicationLayer app)
            : base(definition, module, app)
        {
            if (!IsDefinedByReference)
            {
                StringCollection dataParams = GetDataParams(definition);
                // Three parameters are required, in the order robot-hold flag, TCP, load; any
                // other count raises the wrong-format exception.
                if (dataParams != null && dataParams.Count == 3)
                {
                    m_robotHold = COlpUtilMisc.StringToBool(dataParams[0]);

                    m_tcp = CGalleTorUtils.AbbStringToTxTransformation(dataParams[1]);
                    m_load = new tApGalleTorLoadDataVal(dataParams[2]);
                }
                else
                    throw new COlpUtilWrongStringFormatException();
            }

            // Runs for reference-defined items too, so this constructor always takes the storage
            // type from the definition text.
            m_decl = GetStorageType(definition);
        }

        /// <summary>
        /// Leaves the declaration range at whatever the base constructor set.
        /// </summary>
        public CApGalleTorToolData(
            string name,
            COlpUtilApplicationLayer app,
            bool robotHold,
            TxTransformation tcp,
            tApGalleTorLoadDataVal load)
            : base(name, app)
        {
            m_robotHold = robotHold;
            m_tcp = tcp;
            m_load = load;
        }

        public CApGalleTorToolData(
            string name,
            COlpUtilApplicationLayer app,
            EnumGalleTorDataDeclarationRange decl,
            bool robotHold,
            TxTransformation tcp,
            tApGalleTorLoadDataVal load)
            : base(name, app)
        {
            m_robotHold = robotHold;
            m_tcp = tcp;
            m_load = load;

            // UNDEFINED keeps the base constructor's declaration range.
            if (decl != EnumGalleTorDataDeclarationRange.UNDEFINED)
                m_decl = decl;
        }

        public bool RobotHold
        {
            get { return m_robotHold; }
        }

        public TxTransformation Tcp
        {
            get { return new TxTransformation(m_tcp); }
            set { m_tcp = new TxTransformation(value); }
        }

        public tApGalleTorLoadDataVal Load
        {
            get { return new tApGalleTorLoadDataVal(m_load); }
        }

        public override string DataType
        {
            get { return "tooldata"; }
        }

        public override string DataDefinition
        {
            get
            {
                CApGalleTorAbbTransformation abbTcp = new CApGalleTorAbbTransformation(m_tcp);
                // The flag prints through string.Format as True or False, and the parts are
                // separated by a comma and a space, e.g. True, [tcp], [load].
                return string.Format("{0}, [{1}], [{2}]", m_robotHold, abbTcp.ToString(), m_load.ToString());
            }
        }

        public override bool CopyFields(CApGalleTorData refData)
        {
            CApGalleTorToolData refTool = refData as CApGalleTorToolData;
            if (refTool == null)
                return false;

            m_robotHold = refTool.RobotHold;
            m_tcp = refTool.Tcp;
            m_load = refTool.Load;
            m_decl = refTool.DeclRange;

            return true;
        }

        public override bool Equals(CApGalleTorData refData)
        {
            CApGalleTorToolData refTool = refData as CApGalleTorToolData;
            if (refTool == null)
                return false;
            // Reference-defined items carry no parsed values, so the base comparison decides.
            if (IsDefinedByReference || refTool.IsDefinedByReference)
                return base.Equals(refData);

            // TCPs compare through AreMatricesEqual and loads through their own Equals; the flag
            // and the declaration range must match exactly.
            if (m_robotHold != refTool.RobotHold ||
                !COlpUtilMath.AreMatricesEqual(m_tcp, refTool.Tcp) ||
                !m_load.Equals(refTool.Load) ||
                m_decl != refTool.DeclRange)
            {
                return false;
            }

            return true;
        }
    }
}
