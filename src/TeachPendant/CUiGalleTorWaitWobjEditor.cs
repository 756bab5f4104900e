namespace TxEuGalleTor.TeachPendant
{
    #region Namespaces
    using System;
    using System.Windows.Forms;

    using TxEuOlpUtil;
    using TxEuGalleTor.Common;
    #endregion

    /// <summary>
    /// Adds or edits a WaitWObj command (line tracking): the work object on the conveyor the robot waits for, and
    /// optionally the distance it must have gone (\RelDist). Shown modeless; OK hands the command (WaitWObj wobj,
    /// WaitWObj wobj\RelDist:=d) to the commands editor through the callback.
    /// </summary>
    public class CUiGalleTorWaitWobjEditor : CUiGalleTorDialog
    {
        #region Members

        private ComboBox m_cbxWobjData;
        private CheckBox m_chbRelDist;
        private NumericUpDown m_numRelDist;
        private string m_sCommand;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor of a new command.
        /// </summary>
        public CUiGalleTorWaitWobjEditor(COlpUtilOperationEditor app, OlpUtilVoidDelegate callback)
            : this(app, null, 0.0, callback)
        {
        }

        /// <summary>
        /// Constructor of a command edited again: the work object it names and its distance (0: none).
        /// </summary>
        public CUiGalleTorWaitWobjEditor(COlpUtilOperationEditor app, string sWobj, double dRelDist, OlpUtilVoidDelegate callback)
            : base(CGalleTorConst.C_STR_WAIT_WOBJ, callback)
        {
            CApGalleTorRobot robot = app.RobotSystem as CApGalleTorRobot;
            m_cbxWobjData = AddRow("m_cbxWobjData", "Work object:", CreateDataCombo(robot.GetAllAvailableWobjDataNames(), sWobj));
            m_chbRelDist = AddRow("m_chbRelDist", "Distance (\\RelDist):", new CheckBox());
            m_numRelDist = AddRow("m_numRelDist", "Distance (mm):", CreateNumber(-100000, 100000, 1, dRelDist));
            m_chbRelDist.CheckedChanged += new EventHandler(UpdateUi);
            m_chbRelDist.Checked = (0.0 != dRelDist);
            AddButtons();
            UpdateUi(null, EventArgs.Empty);
        }

        #endregion

        #region Properties

        /// <summary>The command confirmed with OK.</summary>
        public string WaitWobjCommand
        {
            get { return m_sCommand; }
        }

        #endregion

        #region Implementation

        private void UpdateUi(object sender, EventArgs e)
        {
            m_numRelDist.Enabled = m_chbRelDist.Checked;
        }

        protected override bool ReadUi()
        {
            if (null == m_cbxWobjData.SelectedItem)
            {
                return false;
            }
            m_sCommand = string.Format(CGalleTorConst.C_STR_WAIT_WOBJ_FMT, m_cbxWobjData.SelectedItem);
            if (m_chbRelDist.Checked)
            {
                m_sCommand += "\\RelDist:=" + COlpUtilMisc.DoubleToString((double)m_numRelDist.Value);
            }
            return true;
        }

        #endregion
    }
}
