/*
 * Edits one bead's settings (info text, two flow rates, two flow types, an equipment number and a
 * gun number) through the inherited parameters editor, keeping a local copy of each value in a
 * field. Init registers every parameter under its label constant with a callback, and each
 * callback writes the value it receives into the matching field. DisplayCurrentValues pushes the
 * fields back into the editor under the same labels. DisplayParameters fills the fields from
 * existing bead data or from defaults, and ReadFromUiAndCreateBeadData builds new bead data from
 * them. Init must run first, because ReadFromUiAndCreateBeadData reads the robot that Init stores.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using Tecnomatix.Engineering.Ui;
using Tecnomatix.Engineering;
using TxEuOlpUtil;
using TxEuGalleTor.Common;

namespace TxEuGalleTor.RobotSetup
{
    public partial class CCtrlGalleTorBeadParametersEditor : CCtrlOlpUtilParametersEditor
    {
        /// <summary>
        /// These labels are both the names shown in the editor and the keys the shared callbacks
        /// compare against to pick a field, so a renamed label must still match in both places.
        /// </summary>
        protected const string C_STR_BEAD_INFO = "Bead Info";
        protected const string C_STR_BEAD_FLOW_RATE_0 = "Flow Rate 0";
        protected const string C_STR_BEAD_FLOW_RATE_1 = "Flow Rate 1";
        protected const string C_STR_BEAD_FLOW_TYPE_0 = "Flow Type 0";
        protected const string C_STR_BEAD_FLOW_TYPE_1 = "Flow Type 1";
        protected const string C_STR_BEAD_EQUIP_NUM = "Equip number";
        protected const string C_STR_BEAD_GUN_NUM = "Gun number";
        
        /// <summary>
        /// Range given to AddDoubleParameter for both flow rates.
        /// </summary>
        protected const double C_DOUBLE_PARAM_MIN = 0.00;
        protected const double C_DOUBLE_PARAM_MAX = 100.00;

        /// <summary>
        /// Range given to AddIntParameter for the equipment number only; the gun number is chosen
        /// from an enum list instead.
        /// </summary>
        protected const int C_INT_PARAM_MIN = 1;
        protected const int C_INT_PARAM_MAX = 4;

        /// <summary>
        /// Numeric fields start at the sentinel values that AllParametersSet tests for; m_info is
        /// not among the tested fields.
        /// </summary>
        protected string m_info = "";
        protected double m_flowRate0 = COlpUtilMisc.C_DOUBLE_UNINITIALIZED;
        protected double m_flowRate1 = COlpUtilMisc.C_DOUBLE_UNINITIALIZED;
        protected int m_flowType0 = COlpUtilMisc.C_INT_UNINITIALIZED;
        protected int m_flowType1 = COlpUtilMisc.C_INT_UNINITIALIZED;
        protected int m_equipNo = COlpUtilMisc.C_INT_UNINITIALIZED;
        protected int m_gunNo = COlpUtilMisc.C_INT_UNINITIALIZED;

        private CApGalleTorRobot m_robot;

        /// <summary>
        /// Constructor
        /// </summary>
        public CCtrlGalleTorBeadParametersEditor()
        {
            // required for Windows Form Designer support
            InitializeComponent();
        }

        /// <summary>
        /// Initializes the specific internal parameters
        /// </summary>
        /// <param name="robot">the robot instance</param>
        public virtual void Init(CApGalleTorRobot robot)
        {
            // Kept for ReadFromUiAndCreateBeadData, which passes m_robot.App to the new bead data.
            m_robot = robot;

            this.Clear();

            this.AddStringParameter(C_STR_BEAD_INFO, new OlpUtilParametersEditorStringValueChangedDelegate(this.OnInfoValueChanged));

            this.AddDoubleParameter(C_STR_BEAD_FLOW_RATE_0, "", C_DOUBLE_PARAM_MIN, C_DOUBLE_PARAM_MAX, new OlpUtilParametersEditorDoubleValueChangedDelegate(this.OnDoubleValueChanged));
            this.AddDoubleParameter(C_STR_BEAD_FLOW_RATE_1, "", C_DOUBLE_PARAM_MIN, C_DOUBLE_PARAM_MAX, new OlpUtilParametersEditorDoubleValueChangedDelegate(this.OnDoubleValueChanged));

            // Both flow type parameters offer the same descriptions of EnumGalleTorFlowType;
            // OnFlowTypeValueChanged maps the chosen description back to an enum value.
            StringCollection listValues = COlpUtilMisc.GetAllDescriptions(typeof (EnumGalleTorFlowType));
            this.AddEnumParameter(C_STR_BEAD_FLOW_TYPE_0, listValues, new OlpUtilParametersEditorStringValueChangedDelegate(this.OnFlowTypeValueChanged));
            this.AddEnumParameter(C_STR_BEAD_FLOW_TYPE_1, listValues, new OlpUtilParametersEditorStringValueChangedDelegate(this.OnFlowTypeValueChanged));

            this.AddIntParameter(C_STR_BEAD_EQUIP_NUM, "", C_INT_PARAM_MIN, C_INT_PARAM_MAX, new OlpUtilParametersEditorIntegerValueChangedDelegate(this.OnEquipNoChanged));

            StringCollection listValues1 = COlpUtilMisc.GetAllDescriptions(typeof(EnumGalleTorGunNo));
            this.AddEnumParameter(C_STR_BEAD_GUN_NUM, listValues1, new OlpUtilParametersEditorStringValueChangedDelegate(this.OnGunNoChanged));
            
            // Shows the defaults in the editor but leaves the control disabled until
            // DisplayParameters receives non-null data.
            Reset();
            DisplayCurrentValues();

            this.Enabled = false;
        }

        /// <summary>
        /// Reset local data
        /// </summary>
        public virtual void Reset()
        {
            // The equipment number defaults to 1, the lower bound of its range, while the flow
            // types and gun number default to the enum values whose integer is 0.
            m_info = "Default value";
            m_flowRate0 = 0.00;
            m_flowRate1 = 0.00;
            m_flowType0 = 0;
            m_flowType1 = 0;
            m_equipNo = 1;
            m_gunNo = 0;
        }

        /// <summary>
        /// Display bead data in UI; if null data passed then disable ui
        /// </summary>
        /// <param name="beaddata">the data to display; can be null</param>
        public virtual void DisplayParameters(CApGalleTorBeadData beaddata)
        {
            // pick from data or reset
            if (beaddata == null)
            {
                // Null data clears the fields to defaults, shows them and disables the control, so
                // the editor displays no stale bead.
                Reset();
                DisplayCurrentValues();

                this.Enabled = false;
                return;
            }

            // take values
            SetLocalData(beaddata);
            // Fields are copied from the data first, so the editor and the fields agree before the
            // control is enabled.
            DisplayCurrentValues();

            this.Enabled = true;
        }

        /// <summary>
        /// Returns an instance of CApGalleTorBeadData built on the content of the UI
        /// </summary>
        /// <param name="beadName">the name with which the new data will be created</param>
        /// <param name="storeType">the type of data; can be local or global</param>
        /// <returns>the new CApGalleTorBeadData instance or null if data empty</returns>
        public virtual CApGalleTorBeadData ReadFromUiAndCreateBeadData(string beadName, EnumGalleTorDataDeclarationRange storeType)
        {
            // Returns null when any tested field still holds its sentinel.
            if (!AllParametersSet())
            {
                return null;
            }

            // Built from the fields, not read from the controls, so edits reach the result only
            // through the value-changed callbacks.
            return new CApGalleTorBeadData(beadName, m_robot.App, storeType, m_info, m_flowRate0, m_flowRate1, m_flowType0, m_flowType1, m_equipNo, m_gunNo);
        }

        //----------------
        // UI callbacks
        private void OnEquipNoChanged(String param, int val)
        {
            m_equipNo = val;
        }

        private void OnInfoValueChanged(String param, String val)
        {
            m_info = val;
        }

        private void OnFlowTypeValueChanged(String param, String val)
        {
            // One handler serves both flow type parameters; the label in param decides which field
            // receives the value, and any other label is ignored.
            EnumGalleTorFlowType ft = (EnumGalleTorFlowType)COlpUtilMisc.GetEnumFromDescription(typeof(EnumGalleTorFlowType), val);
           
            if (param == C_STR_BEAD_FLOW_TYPE_0)
            {
                m_flowType0 = (int)ft;
            }
            else if (param == C_STR_BEAD_FLOW_TYPE_1)
            {
                m_flowType1 = (int)ft;
            }

        }

        private void OnGunNoChanged(String param, String val)
        {
            // Stored as the integer of the enum value, matching how DisplayCurrentValues casts it
            // back.
            EnumGalleTorGunNo gn = (EnumGalleTorGunNo)COlpUtilMisc.GetEnumFromDescription(typeof(EnumGalleTorGunNo), val);
            m_gunNo = (int)gn;
        }

        private void OnDoubleValueChanged(String param, double val)
        {
            if (param == C_STR_BEAD_FLOW_RATE_0)
            {
                m_flowRate0 = val;
            }
            else if (param == C_STR_BEAD_FLOW_RATE_1)
            {
                m_flowRate1 = val;
            }
        }
       //----------------
        // helper methods

        /// <summary>
        /// Display bead values from local data
        /// </summary>
        protected virtual void DisplayCurrentValues()
        {
            SetStringValue(C_STR_BEAD_INFO, m_info);
            SetDoubleValue(C_STR_BEAD_FLOW_RATE_0, m_flowRate0);
            SetDoubleValue(C_STR_BEAD_FLOW_RATE_1, m_flowRate1);
            // Stored integers are cast back to their enums so that the matching description from
            // the lists built in Init is selected.
            SetEnumValue(C_STR_BEAD_FLOW_TYPE_0, COlpUtilMisc.GetDescription((Enum)(EnumGalleTorFlowType)m_flowType0));
            SetEnumValue(C_STR_BEAD_FLOW_TYPE_1, COlpUtilMisc.GetDescription((Enum)(EnumGalleTorFlowType)m_flowType1));
            SetIntValue(C_STR_BEAD_EQUIP_NUM, m_equipNo);
            SetEnumValue(C_STR_BEAD_GUN_NUM, COlpUtilMisc.GetDescription((Enum)(EnumGalleTorGunNo)m_gunNo));
        }

        /// <summary>
        /// Returns whether all parameters are set
        /// </summary>
        /// <returns>true if all parameters are set; otherwise false</returns>
        protected virtual bool AllParametersSet()
        {
            // Stays true unless one of the six numeric fields still equals its sentinel.
            bool allset = true;
            // check certain params
            if ((m_flowRate0 == COlpUtilMisc.C_DOUBLE_UNINITIALIZED)
            || (m_flowRate1 == COlpUtilMisc.C_DOUBLE_UNINITIALIZED)
            || (m_flowType0 == COlpUtilMisc.C_INT_UNINITIALIZED)
            || (m_flowType1 == COlpUtilMisc.C_INT_UNINITIALIZED)
            || (m_equipNo == COlpUtilMisc.C_INT_UNINITIALIZED)
            || (m_gunNo == COlpUtilMisc.C_INT_UNINITIALIZED))
            {
                    allset = false;
            }
            return allset;
        }
        
        /// <summary>
        /// Set internal values with the data passed
        /// </summary>
        /// <param name="beaddata">CApGalleTorBeadData</param>
        private void SetLocalData(CApGalleTorBeadData beaddata)
        {
            
            // Enum-typed properties are stored as integers, the form used by the callbacks and by
            // DisplayCurrentValues.
            m_info = beaddata.Info;
            m_flowRate0 = beaddata.FlowRate0;
            m_flowRate1 = beaddata.FlowRate1;
            m_flowType0 = (int)beaddata.FlowType0;
            m_flowType1 = (int)beaddata.FlowType1;
            m_equipNo = beaddata.EquipNo;
            m_gunNo = (int)beaddata.GunNo;
        }

    }
}
