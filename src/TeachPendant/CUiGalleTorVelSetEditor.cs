namespace TxEuGalleTor.TeachPendant
{
    #region Namespaces
    using System;
    using System.Windows.Forms;

    using TxEuOlpUtil;
    using TxEuGalleTor.Common;
    #endregion

    /// <summary>
    /// Edits the VelSet motion property of a location: the speed override (% of the programmed speed) and the
    /// maximum TCP speed (mm/s). Modal; OK gives the new value in VelSet.
    /// </summary>
    public class CUiGalleTorVelSetEditor : CUiGalleTorDialog
    {
        #region Members

        private const double C_DOUBLE_DEFAULT_OVERRIDE = 100.0;
        private const double C_DOUBLE_DEFAULT_MAX_SPEED = 5000.0;

        private NumericUpDown m_numOverride;
        private NumericUpDown m_numMaxSpeed;
        private CApGalleTorVelSet m_velSet;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor: shows the location's VelSet (null: none yet, the controller's defaults are shown).
        /// </summary>
        public CUiGalleTorVelSetEditor(CApGalleTorTeachPendant app, CApGalleTorVelSet velSet)
            : base(CGalleTorConst.C_STR_VELSET_PROPERTY, null)
        {
            m_velSet = velSet;
            m_numOverride = AddRow("m_numOverride", "Override (%):", CreateNumber(0, 100, 1, null == velSet ? C_DOUBLE_DEFAULT_OVERRIDE : velSet.OverSpeed));
            m_numMaxSpeed = AddRow("m_numMaxSpeed", "Max speed (mm/s):", CreateNumber(0, 100000, 1, null == velSet ? C_DOUBLE_DEFAULT_MAX_SPEED : velSet.MaxSpeed));
            AddButtons();
        }

        #endregion

        #region Properties

        /// <summary>The VelSet confirmed with OK (until then, the one given).</summary>
        public CApGalleTorVelSet VelSet
        {
            get { return m_velSet; }
        }

        #endregion

        #region Implementation

        protected override bool ReadUi()
        {
            m_velSet = new CApGalleTorVelSet((double)m_numOverride.Value, (double)m_numMaxSpeed.Value);
            return true;
        }

        #endregion
    }
}
