using System;
using System.Windows.Forms;
using TxEuOlpUtil;
using TxEuGalleTor.Common;

namespace TxEuGalleTor.OlpProxy
{
    /// <summary>
    /// Parameter grid of a RAPID spotdata. The four parameters mean different things for a servo gun
    /// (program number, tip force, plate thickness, plate tolerance) and a pneumatic gun
    /// (program number, tip number, gun pressure, timer number).
    /// </summary>
    public class CCtrlGalleTorSpotParametersEditor : CCtrlOlpUtilParametersEditor
    {
        #region Constants

        private const string C_STR_SPOT_PROG_NO = "Program number";
        private const string C_STR_SPOT_TIP_FORCE = "Tip force";
        private const string C_STR_SPOT_PLATE_THICKNESS = "Plate thickness";
        private const string C_STR_SPOT_PLATE_TOLERANCE = "Plate tolerance";
        private const string C_STR_SPOT_TIP_NO = "Tip number";
        private const string C_STR_SPOT_GUN_PRESSURE = "Gun pressure";
        private const string C_STR_SPOT_TIMER_NO = "Timer number";

        private const int C_INT_PARAM_MIN = 0;
        private const int C_INT_PARAM_MAX = 99999;

        #endregion

        #region Members

        private COlpUtilApplicationLayer m_app;
        private bool m_isServoGun;

        private long m_prgNo = CApGalleTorConst.C_INT_UNDEFINED;
        // tip force (servo) or tip number (pneumatic)
        private int m_param1 = CApGalleTorConst.C_INT_UNDEFINED;
        // plate thickness (servo) or gun pressure (pneumatic)
        private double m_param2 = CApGalleTorConst.C_DOUBLE_UNDEFINED;
        // plate tolerance (servo) or timer number (pneumatic)
        private int m_param3 = CApGalleTorConst.C_INT_UNDEFINED;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public CCtrlGalleTorSpotParametersEditor()
        {
            Name = "CCtrlGalleTorSpotParametersEditor";
            Title = "Spot Parameters";
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Creates the input entries for a servo or a pneumatic gun.
        /// </summary>
        /// <param name="app">the application layer the created spotdata belong to</param>
        /// <param name="isServoGun">true: servo gun parameters; false: pneumatic gun parameters</param>
        public void Init(COlpUtilApplicationLayer app, bool isServoGun)
        {
            Clear();
            m_app = app;
            m_isServoGun = isServoGun;

            AddIntParameter(C_STR_SPOT_PROG_NO, "", C_INT_PARAM_MIN, C_INT_PARAM_MAX, OnIntValueChanged, null);
            if (m_isServoGun)
            {
                AddIntParameter(C_STR_SPOT_TIP_FORCE, "", C_INT_PARAM_MIN, C_INT_PARAM_MAX, OnIntValueChanged, null);
                AddDoubleParameter(C_STR_SPOT_PLATE_THICKNESS, "", C_INT_PARAM_MIN, C_INT_PARAM_MAX, OnDoubleValueChanged, null);
                AddIntParameter(C_STR_SPOT_PLATE_TOLERANCE, "", C_INT_PARAM_MIN, C_INT_PARAM_MAX, OnIntValueChanged, null);
            }
            else
            {
                AddIntParameter(C_STR_SPOT_TIP_NO, "", C_INT_PARAM_MIN, C_INT_PARAM_MAX, OnIntValueChanged, null);
                AddIntParameter(C_STR_SPOT_GUN_PRESSURE, "", C_INT_PARAM_MIN, C_INT_PARAM_MAX, OnIntValueChanged, null);
                AddIntParameter(C_STR_SPOT_TIMER_NO, "", C_INT_PARAM_MIN, C_INT_PARAM_MAX, OnIntValueChanged, null);
            }
            Reset();
            DisplayCurrentValues();
            Enabled = false;
        }

        /// <summary>
        /// Displays the parameters of a spotdata; null resets them to the default values and disables the grid.
        /// </summary>
        /// <param name="spotdata">the spotdata to display, or null</param>
        public void DisplayParameters(CApGalleTorSpotData spotdata)
        {
            if (spotdata == null)
            {
                Reset();
                DisplayCurrentValues();
                Enabled = false;
                return;
            }
            SetLocalData(spotdata);
            DisplayCurrentValues();
            Enabled = true;
        }

        /// <summary>
        /// Returns whether every parameter has a value.
        /// </summary>
        /// <returns>true if all parameters are set; otherwise false</returns>
        public bool AllParametersSet()
        {
            return m_prgNo != CApGalleTorConst.C_INT_UNDEFINED
                && m_param1 != CApGalleTorConst.C_INT_UNDEFINED
                && m_param2 != CApGalleTorConst.C_DOUBLE_UNDEFINED
                && m_param3 != CApGalleTorConst.C_INT_UNDEFINED;
        }

        /// <summary>
        /// Creates a spotdata from the values of the grid.
        /// </summary>
        /// <param name="spotName">name of the new spotdata</param>
        /// <param name="storeType">declaration range of the new spotdata</param>
        /// <returns>the new spotdata; null if a parameter isn't set</returns>
        public CApGalleTorSpotData ReadFromUiAndCreateSpotData(string spotName, EnumGalleTorDataDeclarationRange storeType)
        {
            if (!AllParametersSet())
            {
                return null;
            }
            return new CApGalleTorSpotData(spotName, m_app, storeType, m_prgNo, m_param1, m_param2, m_param3);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Sets the values to the defaults.
        /// </summary>
        protected virtual void Reset()
        {
            m_prgNo = 1;
            m_param1 = m_isServoGun ? 1000 : 1;
            m_param2 = m_isServoGun ? 1.0 : 1;
            m_param3 = m_isServoGun ? 0 : 1;
        }

        /// <summary>
        /// Displays the current values in the grid.
        /// </summary>
        protected virtual void DisplayCurrentValues()
        {
            SetIntValue(C_STR_SPOT_PROG_NO, (int)m_prgNo);
            if (m_isServoGun)
            {
                SetIntValue(C_STR_SPOT_TIP_FORCE, m_param1);
                SetDoubleValue(C_STR_SPOT_PLATE_THICKNESS, m_param2);
                SetIntValue(C_STR_SPOT_PLATE_TOLERANCE, m_param3);
            }
            else
            {
                SetIntValue(C_STR_SPOT_TIP_NO, m_param1);
                SetIntValue(C_STR_SPOT_GUN_PRESSURE, (int)Math.Round(m_param2));
                SetIntValue(C_STR_SPOT_TIMER_NO, m_param3);
            }
        }

        #endregion

        #region Private methods

        private void SetLocalData(CApGalleTorSpotData spotdata)
        {
            m_prgNo = spotdata.PrgNo;
            if (m_isServoGun)
            {
                m_param1 = spotdata.TipForce;
                m_param2 = spotdata.PlateThickness;
                m_param3 = spotdata.PlateTolerance;
            }
            else
            {
                m_param1 = spotdata.TipNo;
                int pressure = spotdata.GunPressure;
                m_param2 = (pressure == CApGalleTorConst.C_INT_UNDEFINED) ? CApGalleTorConst.C_DOUBLE_UNDEFINED : pressure;
                m_param3 = spotdata.TimerNo;
            }
        }

        private void OnIntValueChanged(string param, int val)
        {
            if (C_STR_SPOT_PROG_NO == param)
            {
                m_prgNo = val;
            }
            else if (C_STR_SPOT_TIP_FORCE == param || C_STR_SPOT_TIP_NO == param)
            {
                m_param1 = val;
            }
            else if (C_STR_SPOT_GUN_PRESSURE == param)
            {
                m_param2 = val;
            }
            else if (C_STR_SPOT_PLATE_TOLERANCE == param || C_STR_SPOT_TIMER_NO == param)
            {
                m_param3 = val;
            }
        }

        private void OnDoubleValueChanged(string param, double val)
        {
            if (C_STR_SPOT_PLATE_THICKNESS == param)
            {
                m_param2 = val;
            }
        }

        #endregion
    }
}
