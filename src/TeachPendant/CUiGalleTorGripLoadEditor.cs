namespace TxEuGalleTor.TeachPendant
{
    #region Namespaces
    using System;
    using System.Windows.Forms;

    using TxEuOlpUtil;
    using TxEuGalleTor.Common;
    #endregion

    /// <summary>
    /// Adds or edits a GripLoad command: the load data the robot grips. Shown modeless; OK hands the command
    /// (GripLoad load;) to the commands editor through the callback.
    /// </summary>
    public class CUiGalleTorGripLoadEditor : CUiGalleTorDialog
    {
        #region Members

        private ComboBox m_cbxLoadData;
        private string m_sCommand;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor of a new command.
        /// </summary>
        public CUiGalleTorGripLoadEditor(COlpUtilOperationEditor app, OlpUtilVoidDelegate callback)
            : this(app, null, callback)
        {
        }

        /// <summary>
        /// Constructor of a command edited again: the load data it names.
        /// </summary>
        public CUiGalleTorGripLoadEditor(COlpUtilOperationEditor app, string sLoadData, OlpUtilVoidDelegate callback)
            : base("GripLoad", callback)
        {
            CApGalleTorRobot robot = app.RobotSystem as CApGalleTorRobot;
            m_cbxLoadData = AddRow("m_cbxLoadData", "Load data:", CreateDataCombo(robot.GetAllAvailableLoadDataNames(), sLoadData));
            AddButtons();
        }

        #endregion

        #region Properties

        /// <summary>The command confirmed with OK.</summary>
        public string GripLoadCommand
        {
            get { return m_sCommand; }
        }

        #endregion

        #region Implementation

        protected override bool ReadUi()
        {
            if (null == m_cbxLoadData.SelectedItem)
            {
                return false;
            }
            m_sCommand = string.Format("GripLoad {0};", m_cbxLoadData.SelectedItem);
            return true;
        }

        #endregion
    }
}
