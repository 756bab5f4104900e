namespace TxEuGalleTor.TeachPendant
{
    #region Namespaces
    using System;
    using System.Windows.Forms;

    using TxEuOlpUtil;
    using TxEuGalleTor.Common;
    #endregion

    /// <summary>
    /// Edits the PathAccLim motion property of a location: whether the TCP acceleration and deceleration along the
    /// path are limited, and optionally to which values (m/s2). Modal; OK gives the new value in PathAccLim.
    /// </summary>
    public class CUiGalleTorPathAccLimEditor : CUiGalleTorDialog
    {
        #region Members

        private const double C_DOUBLE_DEFAULT_LIMIT = 1.0;

        private CheckBox m_chbAccLim;
        private CheckBox m_chbAccMax;
        private NumericUpDown m_numAccMax;
        private CheckBox m_chbDecelLim;
        private CheckBox m_chbDecelMax;
        private NumericUpDown m_numDecelMax;
        private CApGalleTorPathAccLim m_pathAccLim;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor: shows the location's PathAccLim (null: none yet, no limit shown).
        /// </summary>
        public CUiGalleTorPathAccLimEditor(CApGalleTorTeachPendant app, CApGalleTorPathAccLim pathAccLim)
            : base(CGalleTorConst.C_STR_PATH_ACC_LIM_PROPERTY, null)
        {
            m_pathAccLim = pathAccLim;
            bool bAccLim = (null != pathAccLim) && (pathAccLim.AccLim == EnumOlpUtilBool.TRUE);
            bool bDecelLim = (null != pathAccLim) && (pathAccLim.DecelLim == EnumOlpUtilBool.TRUE);
            bool bAccMax = bAccLim && (pathAccLim.AccMax != COlpUtilMisc.C_DOUBLE_UNINITIALIZED);
            bool bDecelMax = bDecelLim && (pathAccLim.DecelMax != COlpUtilMisc.C_DOUBLE_UNINITIALIZED);
            m_chbAccLim = AddRow("m_chbAccLim", "Limit acceleration:", new CheckBox());
            m_chbAccMax = AddRow("m_chbAccMax", "\\AccMax:", new CheckBox());
            m_numAccMax = AddRow("m_numAccMax", "Acceleration (m/s2):", CreateNumber(0.1, 1000, 2, bAccMax ? pathAccLim.AccMax : C_DOUBLE_DEFAULT_LIMIT));
            m_chbDecelLim = AddRow("m_chbDecelLim", "Limit deceleration:", new CheckBox());
            m_chbDecelMax = AddRow("m_chbDecelMax", "\\DecelMax:", new CheckBox());
            m_numDecelMax = AddRow("m_numDecelMax", "Deceleration (m/s2):", CreateNumber(0.1, 1000, 2, bDecelMax ? pathAccLim.DecelMax : C_DOUBLE_DEFAULT_LIMIT));
            m_chbAccLim.Checked = bAccLim;
            m_chbAccMax.Checked = bAccMax;
            m_chbDecelLim.Checked = bDecelLim;
            m_chbDecelMax.Checked = bDecelMax;
            m_chbAccLim.CheckedChanged += new EventHandler(UpdateUi);
            m_chbAccMax.CheckedChanged += new EventHandler(UpdateUi);
            m_chbDecelLim.CheckedChanged += new EventHandler(UpdateUi);
            m_chbDecelMax.CheckedChanged += new EventHandler(UpdateUi);
            AddButtons();
            UpdateUi(null, EventArgs.Empty);
        }

        #endregion

        #region Properties

        /// <summary>The PathAccLim confirmed with OK (until then, the one given).</summary>
        public CApGalleTorPathAccLim PathAccLim
        {
            get { return m_pathAccLim; }
        }

        #endregion

        #region Implementation

        private void UpdateUi(object sender, EventArgs e)
        {
            m_chbAccMax.Enabled = m_chbAccLim.Checked;
            m_numAccMax.Enabled = m_chbAccLim.Checked && m_chbAccMax.Checked;
            m_chbDecelMax.Enabled = m_chbDecelLim.Checked;
            m_numDecelMax.Enabled = m_chbDecelLim.Checked && m_chbDecelMax.Checked;
        }

        protected override bool ReadUi()
        {
            m_pathAccLim = new CApGalleTorPathAccLim(
                m_chbAccLim.Checked ? EnumOlpUtilBool.TRUE : EnumOlpUtilBool.FALSE,
                m_numAccMax.Enabled ? (double)m_numAccMax.Value : COlpUtilMisc.C_DOUBLE_UNINITIALIZED,
                m_chbDecelLim.Checked ? EnumOlpUtilBool.TRUE : EnumOlpUtilBool.FALSE,
                m_numDecelMax.Enabled ? (double)m_numDecelMax.Value : COlpUtilMisc.C_DOUBLE_UNINITIALIZED);
            return true;
        }

        #endregion
    }
}
