/*
 * Holds one string value and writes it as "decl string name:=value;". DataDefinition returns the
 * stored value unchanged, so whatever text was parsed or passed in is written back as is. Values
 * built through the API default to the CONST declaration range unless a defined range is given.
 */
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    ////////////////////////////////////////
    //
    // CApGalleTorStringData class
    //
    // This is class for string data
    //
    // VAR string nVariable1:="This is string.";
    //
	public class CApGalleTorStringData : CApGalleTorScalarData
    {
        #region public constant string
        public const string C_STR_STRINGDATA_DEFINITION_FMT = "{0} {1} {2}:={3};";
        #endregion public constant string

        #region Member field

        string m_sVal;

        #endregion Member field

        #region Constructor

        public CApGalleTorStringData(string definition, string module, COlpUtilApplicationLayer app)
            : base(definition, module, app)
        {
            // The right-hand term is stored unchanged and written back unchanged by
            // DataDefinition.
            m_sVal = CApGalleTorData.GetDataDefinitionRightTerm(definition);
        }

        /// <summary>
        /// Creates an unnamed value, as used for the elements of a string array.
        /// </summary>
        public CApGalleTorStringData(COlpUtilApplicationLayer app, EnumGalleTorDataDeclarationRange decl, string sVal)
            : this(null, app, decl, sVal)
        {
        }

        public CApGalleTorStringData(string name, COlpUtilApplicationLayer app, string sVal)
            : base(name, app)
        {
            m_sVal = sVal;
            // CONST is the default range for API-built values.
            m_decl = EnumGalleTorDataDeclarationRange.CONST;
        }

        public CApGalleTorStringData(string name, COlpUtilApplicationLayer app, EnumGalleTorDataDeclarationRange decl, string sVal)
            : this(name, app, sVal)
        {
            // UNDEFINED keeps the CONST default; any other range replaces it.
            if (decl != EnumGalleTorDataDeclarationRange.UNDEFINED)
                m_decl = decl;
        }
        #endregion Constructor

        #region Public properties

        public string Value { get { return m_sVal; } }

        #endregion Public properties

        ////////////////////////////////////////
        //
        // Overriden Protected functions
        //

        #region Overriden Protected functions

        public override string DataType
        {
            get
            {
                return "string";
            }
        }

        public override string DataDefinition
        {
            get
            {
                return string.Format("{0}", m_sVal);
            }
        }

        public override string ToString()
        {
            // For example, a VAR value named s gives "VAR string s:=" followed by the stored text
            // and ";", with the keyword taken from GetDescription.
            return string.Format(C_STR_STRINGDATA_DEFINITION_FMT, COlpUtilMisc.GetDescription(m_decl), DataType, m_name, DataDefinition);
        }

        public override bool CopyFields(CApGalleTorData refData)
        {
            CApGalleTorStringData refString = refData as CApGalleTorStringData;
            if (refString == null)
                return false;

            // Only the value is copied; the name and declaration range stay as they were.
            m_sVal = refString.Value;

            return true;
        }

        public override bool Equals(CApGalleTorData refData)
        {
            CApGalleTorStringData refString = refData as CApGalleTorStringData;
            if (refString == null)
                return false;

            // Both the value, compared by ordinal ==, and the declaration range must match; the
            // name is not compared.
            if (m_sVal != refString.Value)
                return false;

            if (refData.DeclRange != this.DeclRange)
                return false;

            return true;
        }
        #endregion Overriden Protected functions
    }
}
