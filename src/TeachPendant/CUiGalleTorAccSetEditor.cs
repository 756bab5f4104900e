namespace TxEuGalleTor.TeachPendant
{
    #region Namespaces
    using System;
    using System.Windows.Forms;

    using TxEuOlpUtil;
    using TxEuGalleTor.Common;
    #endregion

    /// <summary>
    /// Edits the AccSet motion property of a location: the acceleration (% of the normal value, 20 at least) and
    /// its ramp (% of the normal jerk, 10 at least). Modal; OK gives the new value in AccSet.
    /// </summary>
    public class CUiGalleTorAccSetEditor : CUiGalleTorDialog
    {
        #region Members

        private const double C_DOUBLE_DEFAULT = 100.0;

        private NumericUpDown m_numAcc;
        private NumericUpDown m_numRamp;
        private CApGalleTorAccSet m_accSet;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor: shows the location's AccSet (null: none yet, the controller's defaults are shown).
        /// </summary>
        public CUiGalleTorAccSetEditor(CApGalleTorTeachPendant app, CApGalleTorAccSet accSet)
            : base(CGalleTorConst.C_STR_ACCSET_PROPERTY, null)
        {
            m_accSet = accSet;
            m_numAcc = AddRow("m_numAcc", "Acceleration (%):", CreateNumber(20, 100, 1, null == accSet ? C_DOUBLE_DEFAULT : accSet.OverAcc));
            m_numRamp = AddRow("m_numRamp", "Ramp (%):", CreateNumber(10, 100, 1, null == accSet ? C_DOUBLE_DEFAULT : accSet.Ramp));
            AddButtons();
        }

        #endregion

        #region Properties

        /// <summary>The AccSet confirmed with OK (until then, the one given).</summary>
        public CApGalleTorAccSet AccSet
        {
            get { return m_accSet; }
        }

        #endregion

        #region Implementation

        protected override bool ReadUi()
        {
            m_accSet = new CApGalleTorAccSet((double)m_numAcc.Value, (double)m_numRamp.Value);
            return true;
        }

        #endregion
    }
}
