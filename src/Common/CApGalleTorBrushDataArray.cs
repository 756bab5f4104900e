using System.Collections.Specialized;
using Tecnomatix.Engineering;
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    #region Paint settings

    /// <summary>
    /// class for paint brush data
    /// </summary>
    public class CApGalleTorBrushDataArray : CApGalleTorArrayData
    {
        #region constructor
        /// <summary>
        /// Constructor from a definition
        /// </summary>
        /// <param name="definition"></param>
        /// <param name="module"></param>
        /// <param name="app"></param>
        public CApGalleTorBrushDataArray(string definition, string module, COlpUtilApplicationLayer app) 
            : base(definition, module, app) 
        {
            if (!IsDefinedByReference)
            {
                StringCollection strColl = GetDataElements(definition);

                m_elt = new CApGalleTorBrushData[strColl.Count];
                for (int idx = 0; idx < strColl.Count; idx++)
                {
                    m_elt[idx] = new CApGalleTorBrushData(strColl[idx], app);
                }
            }
        }
        #endregion

        #region overridden properties
        /// <summary>
        /// type
        /// </summary>
        public override string DataType { get { return "brushdata"; } }
        #endregion

        #region public properties
        /// <summary>
        /// Return the first close gun brush number
        /// Return undefined if there's no close gun brush number
        ///    in this brush array
        /// </summary>
        public int FirstCloseGunBrushNumber
        {
            get
            {
                // brush data are 1-based index table
                // Fluid value corresponds to close gun => 0
                for (int idx = 0; idx < Count; idx++)
                {
                    if (GetBrushDataAt(idx).Fluid == (int)EnumGalleTorFluidType.FLUID_NONE)
                    {
                        return idx + 1;
                    }
                }

                return COlpUtilMisc.C_INT_UNINITIALIZED;
            }
        }

        /// <summary>
        /// Return first open gun brush number
        /// Return undefined if there's no open gun brush number
        ///    in this brush array
        /// </summary>
        public int FirstOpenGunBrushNumber
        {
            get
            {
                // brush data are 1-based index table
                for (int idx = 0; idx < Count; idx++)
                {
                    if (GetBrushDataAt(idx).Fluid != (int)EnumGalleTorFluidType.FLUID_NONE)
                    {
                        return idx + 1;
                    }
                }

                return COlpUtilMisc.C_INT_UNINITIALIZED;
            }
        }
        #endregion

        #region public member functions
        /// <summary>
        /// get brush data for specified index
        /// </summary>
        /// <param name="idx"></param>
        /// <returns>issue null if index is out of bound</returns>
        public CApGalleTorBrushData GetBrushDataAt(int idx)
        {
            if (idx < 0 || idx >= Count)
            {
                return null;
            }

            return m_elt[idx] as CApGalleTorBrushData;
        }
        #endregion


        #region internal decoding
        /// <summary>
        /// return the number of close brush number fluids
        /// </summary>
        /// <returns></returns>
        internal int NumCloseBrushNumbers
        {
            get
            {
                int iCloseBrushCount = 0;

                foreach (CApGalleTorScalarData data in m_elt)
                {
                    if (((CApGalleTorBrushData)data).Fluid == (int)EnumGalleTorFluidType.FLUID_NONE) 
                    {
                        iCloseBrushCount ++;
                    }
                }
             
                return iCloseBrushCount;
            }
        }
       #endregion 
    }
    #endregion Paint settings
}
