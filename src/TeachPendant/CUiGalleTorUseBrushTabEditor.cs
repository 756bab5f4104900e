namespace TxEuGalleTor.TeachPendant
{
    #region Namespaces
    using System;
    using System.Windows.Forms;

    using TxEuOlpUtil;
    using TxEuGalleTor.Common;
    #endregion

    /// <summary>
    /// Adds or edits a UseBrushTab command (paint): the brush table (brushdata array) to use. Shown modeless; OK
    /// hands the command (UseBrushTab name) to the commands editor through the callback.
    /// </summary>
    public class CUiGalleTorUseBrushTabEditor : CUiGalleTorDialog
    {
        #region Members

        private const string C_STR_BRUSH_DATA = "brushdata";

        private ComboBox m_cbxBrushTable;
        private string m_sCommand;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor of a new command.
        /// </summary>
        public CUiGalleTorUseBrushTabEditor(COlpUtilOperationEditor app, OlpUtilVoidDelegate callback)
            : this(app, null, callback)
        {
        }

        /// <summary>
        /// Constructor of a command edited again: the brush table it names.
        /// </summary>
        public CUiGalleTorUseBrushTabEditor(COlpUtilOperationEditor app, string sBrushTable, OlpUtilVoidDelegate callback)
            : base(CGalleTorConst.C_STR_USE_BRUSH_TAB, callback)
        {
            CApGalleTorRobot robot = app.RobotSystem as CApGalleTorRobot;
            m_cbxBrushTable = AddRow("m_cbxBrushTable", "Brush table:", CreateDataCombo(robot.GetAllAvailableCustomDataNames(C_STR_BRUSH_DATA), sBrushTable));
            m_cbxBrushTable.DropDownStyle = ComboBoxStyle.DropDown;
            AddButtons();
        }

        #endregion

        #region Properties

        /// <summary>The command confirmed with OK.</summary>
        public string UseBrushTabCommand
        {
            get { return m_sCommand; }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// A brush table of the robot, or the name of one typed in.
        /// </summary>
        protected override bool ReadUi()
        {
            string sBrushTable = m_cbxBrushTable.Text.Trim();
            if (!CGalleTorConst.C_REGEX_DATA_CHECK.IsMatch(sBrushTable))
            {
                return false;
            }
            m_sCommand = string.Format(CGalleTorConst.C_STR_USE_BRUSH_TAB_FMT, sBrushTable);
            return true;
        }

        #endregion
    }
}
