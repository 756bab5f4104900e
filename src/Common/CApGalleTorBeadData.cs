/*
 * Represents a beaddata record of seven parameters: a quoted info text, two flow rates, two flow
 * types, an equipment number and a gun number, stored by CApGalleTorProcessData. The typed
 * properties read the stored parameters by index. DataDefinition writes them back in the same
 * order, with the info quoted again and the flow rates at two decimals.
 * GetIndexesOfQuotedParameters marks the info as the one quoted parameter.
 */
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    ////////////////////////////////////////
    //
    // CApGalleTorBeadData
    //
    // Role of this class:
    //   This class is used to define Beaddata parameter.
    // VAR beaddata icacobead3:=["Test 1",0.0,0.0,0,0,-1,-1];
    public class CApGalleTorBeadData : CApGalleTorProcessData
    {
        #region Member field

        /// <summary>
        /// The position of the info text, which is also the only index reported as quoted.
        /// </summary>
        int C_INDEX_INFO = 0;

        #endregion Member field

        /// <summary>
        /// Passes 7 as the parameter count and reads the storage type from the definition text.
        /// </summary>
        public CApGalleTorBeadData(string definition, string module, COlpUtilApplicationLayer app) :
            base(definition, module, 7, app)
        {
            m_decl = GetStorageType(definition);
        }

        /// <summary>
        /// Lets a caller state a parameter count other than 7.
        /// </summary>
        public CApGalleTorBeadData(string definition, string module, int nbParams, COlpUtilApplicationLayer app) :
            base(definition, module, nbParams, app)
        {
            m_decl = GetStorageType(definition);
        }
        // this is for normal API usage
        public CApGalleTorBeadData(string name, COlpUtilApplicationLayer app,
                                 EnumGalleTorDataDeclarationRange decl, string p0, double p1, double p2,
                                 int p3, int p4, int p5, int p6) :
            base(name, app, p0, p1.ToString(), p2.ToString(), p3.ToString(), p4.ToString(), p5.ToString(), p6.ToString())
        {
            m_decl = decl;
        }

        public CApGalleTorBeadData(string name, COlpUtilApplicationLayer app, params string[] parms) : base(name, app, parms)
        {
        }

        #region Public properties

        /// <summary>
        /// Strips the quotes only when the text is longer than one character and both its ends are
        /// quotes. For example, "Test 1" in quotes gives Test 1, while a lone quote character comes
        /// back unchanged.
        /// </summary>
        public string Info { get { string s = GetParam(C_INDEX_INFO); return s != null && s.Length > 1 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s; } }
        public double FlowRate0 { get { return GetDoubleParam(1); } }
        public double FlowRate1 { get { return GetDoubleParam(2); } }
        public EnumGalleTorFlowType FlowType0
        {
            get
            {
                // Uses the integer reading when it is set and otherwise falls back to StringToInt
                // on the raw text. The number is cast to the enum as is, with no range check.
                if (GetIntParam(3) != COlpUtilMisc.C_INT_UNINITIALIZED)
                    return (EnumGalleTorFlowType)GetIntParam(3);
                return (EnumGalleTorFlowType)COlpUtilMisc.StringToInt(GetParam(3));
            }
        }

        public EnumGalleTorFlowType FlowType1
        {
            get
            {
                // Same fallback as FlowType0, for the second flow type at index 4.
                if (GetIntParam(4) != COlpUtilMisc.C_INT_UNINITIALIZED)
                    return (EnumGalleTorFlowType)GetIntParam(4);
                return (EnumGalleTorFlowType)COlpUtilMisc.StringToInt(GetParam(4));
            }
        }

        public virtual int EquipNo { get { return GetIntParam(5); } }
        public EnumGalleTorGunNo GunNo
        {
            get
            {
                // Same fallback for the gun number at index 6.
                if (GetIntParam(6) != COlpUtilMisc.C_INT_UNINITIALIZED)
                    return (EnumGalleTorGunNo)GetIntParam(6);
                return (EnumGalleTorGunNo)COlpUtilMisc.StringToInt(GetParam(6));
            }
        }
        #endregion Public properties

        #region Overiden functions

        public override string DataType
        {
            get
            {
                return "beaddata";
            }
        }

        public override string DataDefinition
        {
            get
            {
                // The class example ["Test 1",0.0,0.0,0,0,-1,-1] comes back as "Test 1" in quotes
                // followed by the flow rates in format f2 and the integers 0,0,-1,-1.
                return string.Format("\"{0}\",{1},{2},{3},{4},{5},{6}",
                    Info,
                    COlpUtilMisc.DoubleToString(FlowRate0, "f2"),
                    COlpUtilMisc.DoubleToString(FlowRate1, "f2"),
                    (int)FlowType0,
                    (int)FlowType1,
                    EquipNo,
                    (int)GunNo);
            }
        }
        #endregion Overiden functions


        #region Protected function
        protected override int[] GetIndexesOfQuotedParameters()
        {
            return new int[] { C_INDEX_INFO };
        }

        #endregion Protected function
    }
}
