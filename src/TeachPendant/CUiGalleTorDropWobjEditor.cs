namespace TxEuGalleTor.TeachPendant
{
    #region Namespaces
    using System;
    using System.Windows.Forms;

    using TxEuOlpUtil;
    using TxEuGalleTor.Common;
    #endregion

    /// <summary>
    /// Adds or edits a DropWObj command (line tracking): the work object on the conveyor the robot drops. Shown
    /// modeless; OK hands the command (DropWObj wobj) to the commands editor through the callback.
    /// </summary>
    public class CUiGalleTorDropWobjEditor : CUiGalleTorDialog
    {
        #region Members

        private ComboBox m_cbxWobjData;
        private string m_sCommand;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor of a new command.
        /// </summary>
        public CUiGalleTorDropWobjEditor(COlpUtilOperationEditor app, OlpUtilVoidDelegate callback)
            : this(app, null, callback)
        {
        }

        /// <summary>
        /// Constructor of a command edited again: the work object it names.
        /// </summary>
        public CUiGalleTorDropWobjEditor(COlpUtilOperationEditor app, string sWobj, OlpUtilVoidDelegate callback)
            : base(CGalleTorConst.C_STR_DROP_WOBJ, callback)
        {
            CApGalleTorRobot robot = app.RobotSystem as CApGalleTorRobot;
            m_cbxWobjData = AddRow("m_cbxWobjData", "Work object:", CreateDataCombo(robot.GetAllAvailableWobjDataNames(), sWobj));
            AddButtons();
        }

        #endregion

        #region Properties

        /// <summary>The command confirmed with OK.</summary>
        public string DropWobjCommand
        {
            get { return m_sCommand; }
        }

        #endregion

        #region Implementation

        protected override bool ReadUi()
        {
            if (null == m_cbxWobjData.SelectedItem)
            {
                return false;
            }
            m_sCommand = string.Format(CGalleTorConst.C_STR_DROP_WOBJ_FMT, m_cbxWobjData.SelectedItem);
            return true;
        }

        #endregion
    }
}
