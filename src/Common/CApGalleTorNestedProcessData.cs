using System.Collections;
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    /// <summary>
    /// Nested process data is used to store custom moc parameters
    /// It represents a specific type of record
    /// and can contains other nested process data
    /// as parameters values
    /// </summary>
    public class CApGalleTorNestedProcessData : CApGalleTorProcessData
    {
        #region constructor
        /// <summary>
        /// Constructor from a definition
        /// </summary>
        /// <param name="definition"></param>
        /// <param name="module"></param>
        /// <param name="app"></param>
        public CApGalleTorNestedProcessData(string definition, string module, COlpUtilApplicationLayer app) 
            : base(definition, module, app) { }
		/// <summary>
		/// constructor with a check on the number of parameters in the data
		/// </summary>
		/// <param name="definition"></param>
		/// <param name="module"></param>
		/// <param name="nbParams"></param>
		/// <param name="app"></param>
		public CApGalleTorNestedProcessData(string definition, string module, int nbParams, COlpUtilApplicationLayer app) 
            : this(definition, module, app) 
        {
            // if we have a valid definition, check the number of parameters
			if (!IsDefinedByReference && NbParams != nbParams)
			    { throw new COlpUtilWrongStringFormatException(); }
        }
        /// <summary>
        /// constructor by params
        /// </summary>
        /// <param name="name"></param>
        /// <param name="app"></param>
        /// <param name="parameters"></param>
        public CApGalleTorNestedProcessData(string name, COlpUtilApplicationLayer app, ArrayList parameters) 
            : base(name, app, parameters) {}
        #endregion

        #region overridden properties
        /// <summary>
        /// overridden
        /// </summary>
        public override string DataType  { get { return "nesteddata"; } }
		/// <summary>
		/// data definition enclosed in brackets
		/// </summary>
		public override string DataDefinition  {  get { return string.Format("[{0}]", base.DataDefinition); } }
        #endregion

        #region internal methods
        /// <summary>
        /// return all parameters by flatten nested process data
        /// </summary>
        internal ArrayList FlatParametersList
        {
            // Flattening is recursive. Each nested record is replaced in place by its own
            // flattened parameters, depth first, and the original order is kept. For example,
            // params (a, [b, [c]], d) give a, b, c, d.
            get
            {
                // A new list is built on every access, so changes to it never reach AllParams. An
                // empty record yields an empty list.
                ArrayList paramList = new ArrayList();

                foreach (object param in AllParams)
                {
                    CApGalleTorNestedProcessData nestedData = param as CApGalleTorNestedProcessData;
                    // Only nested process data is expanded. Every other parameter value, including
                    // null, is added as it stands.
                    if (null != nestedData)
                    {
                        foreach (object nestedParam in nestedData.FlatParametersList)
                        { paramList.Add(nestedParam); }
                    }
                    else
                    {
                        paramList.Add(param);
                    }
                }

                return paramList;
            }
        }
        #endregion
    }
}
