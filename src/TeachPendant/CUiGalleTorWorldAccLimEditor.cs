namespace TxEuGalleTor.TeachPendant
{
    #region Namespaces
    using System;
    using System.Windows.Forms;

    using TxEuOlpUtil;
    using TxEuGalleTor.Common;
    #endregion

    /// <summary>
    /// Edits the WorldAccLim motion property of a location: whether the acceleration in the world frame is limited
    /// (\On, to a value in m/s2) or not (\Off). Modal; OK gives the new value in WorldAccLim.
    /// </summary>
    public class CUiGalleTorWorldAccLimEditor : CUiGalleTorDialog
    {
        #region Members

        private const double C_DOUBLE_DEFAULT_LIMIT = 1.0;

        private CheckBox m_chbOn;
        private NumericUpDown m_numAccLim;
        private CApGalleTorWorldAccLim m_worldAccLim;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor: shows the location's WorldAccLim (null: none yet, \Off shown).
        /// </summary>
        public CUiGalleTorWorldAccLimEditor(CApGalleTorTeachPendant app, CApGalleTorWorldAccLim worldAccLim)
            : base(CGalleTorConst.C_STR_WORLD_ACC_LIM_PROPERTY, null)
        {
            m_worldAccLim = worldAccLim;
            bool bOn = (null != worldAccLim) && (worldAccLim.Active == EnumOlpUtilOnOff.ON);
            m_chbOn = AddRow("m_chbOn", "Limit (\\On):", new CheckBox());
            m_numAccLim = AddRow("m_numAccLim", "Acceleration (m/s2):", CreateNumber(0.1, 1000, 2, bOn ? worldAccLim.AccLim : C_DOUBLE_DEFAULT_LIMIT));
            m_chbOn.Checked = bOn;
            m_chbOn.CheckedChanged += new EventHandler(UpdateUi);
            AddButtons();
            UpdateUi(null, EventArgs.Empty);
        }

        #endregion

        #region Properties

        /// <summary>The WorldAccLim confirmed with OK (until then, the one given).</summary>
        public CApGalleTorWorldAccLim WorldAccLim
        {
            get { return m_worldAccLim; }
        }

        #endregion

        #region Implementation

        private void UpdateUi(object sender, EventArgs e)
        {
            m_numAccLim.Enabled = m_chbOn.Checked;
        }

        protected override bool ReadUi()
        {
            m_worldAccLim = m_chbOn.Checked
                ? new CApGalleTorWorldAccLim(EnumOlpUtilOnOff.ON, (double)m_numAccLim.Value)
                : new CApGalleTorWorldAccLim(EnumOlpUtilOnOff.OFF, COlpUtilMisc.C_DOUBLE_UNINITIALIZED);
            return true;
        }

        #endregion
    }
}
