/*
 * A triggdata declaration that holds no value. DataDefinition is empty, so the declaration range
 * is the only state that is copied and compared.
 */
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    ////////////////////////////////////////
    //
    // CApGalleTorTriggData
    //
    // This is class for a single trigger
    //
	public class CApGalleTorTriggData : CApGalleTorScalarData
    {
        #region Constructor
        public CApGalleTorTriggData(string definition, string module, COlpUtilApplicationLayer app)
            : base(definition, module, app)
        {
            m_decl = GetStorageType(definition);
        }

        public CApGalleTorTriggData(string name, COlpUtilApplicationLayer app, EnumGalleTorDataDeclarationRange decl)
            : base(name, app)
        {
            m_decl = decl;
        }
        #endregion Constructor

        #region Overriden public functions
        public override string DataType
        {
            get
            {
                return "triggdata";
            }
        }

        public override string DataDefinition
        {
            get
            {
                // No value is held, so the definition text is always empty.
                return "";
            }
        }

        public override bool CopyFields(CApGalleTorData refData)
        {
            if (!(refData is CApGalleTorTriggData))
                return false;

            // CopyFields copies only the declaration range, since that is all this type stores.
            m_decl = refData.DeclRange;

            return true;
        }

        public override bool Equals(CApGalleTorData refData)
        {
            if (!(refData is CApGalleTorTriggData))
                return false;

            // Equality depends only on the type and the declaration range.
            if (refData.DeclRange != this.DeclRange)
                return false;

            return true;
        }
        #endregion Overriden public functions
    }
}
