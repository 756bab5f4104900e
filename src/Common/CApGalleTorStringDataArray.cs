/*
 * Builds a string array from a definition text. Unless the array is defined by reference, its
 * element list is split into separate texts. Each text is wrapped as a CApGalleTorStringData with
 * the array's storage type; a by-reference definition leaves m_elt unset.
 */
using TxEuOlpUtil;
using System.Collections.Specialized;

namespace TxEuGalleTor.Common
{
    ////////////////////////////////////////
    //
    // CApGalleTorStringDataArray class
    //
    // This class is used to define string data array.
    //
    // VAR string nVariable1{*}:=["string1", "string2", "string3"];
    //
	public class CApGalleTorStringDataArray : CApGalleTorArrayData
    {
        #region Constructor

        public CApGalleTorStringDataArray(string definition, string module, COlpUtilApplicationLayer app)
            : base(definition, module, app)
        {
            if (!IsDefinedByReference)
            {
                StringCollection strArySet = GetDataElements(definition);

                m_elt = new CApGalleTorStringData[strArySet.Count];
                for (int i = 0; i < strArySet.Count; i++)
                {
                    // Gives the same value on every pass, because it depends only on the
                    // definition.
                    EnumGalleTorDataDeclarationRange decl = GetStorageType(definition);
                    // Each element keeps its text as written, so the base DataDefinition writes
                    // string elements without adding brackets.
                    m_elt[i] = new CApGalleTorStringData(app, decl, strArySet[i]);
                }
            }
        }

        #endregion Constructor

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

        #endregion Overriden Protected functions

        ////////////////////////////////////////
        //
        // Public functions
        //

        #region Public functions

        public CApGalleTorStringData GetStringDataAt(int idx)
        {
            if (idx < 0 || idx >= Count)
                return null;

            // Returns null for an out-of-range index or for an element that is not string data.
            return m_elt[idx] as CApGalleTorStringData;
        }

        #endregion Public functions
    }
}
