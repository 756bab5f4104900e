using System;
using System.Windows.Forms;
using TxEuOlpUtil;
using TxEuGalleTor.Common;
using TxEuGalleTor.RobotSetup;

namespace TxEuGalleTor.ControllerVersions
{
    /// <summary>
    /// Selects the controller (RobotWare) version the robot's programs are written for.
    /// The form lays its controls out in code.
    /// </summary>
    public class CUiGalleTorControllerVersionSelector : CUiGalleTorDialog
    {
        #region Members

        private CApGalleTorRobotSetup m_app;

        private ComboBox m_cbxControllerVersion;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor: shows the robot's current controller version.
        /// </summary>
        /// <param name="app">the robot setup application</param>
        public CUiGalleTorControllerVersionSelector(CApGalleTorRobotSetup app)
            : base("Controller Version", null)
        {
            m_app = app;
            m_cbxControllerVersion = AddRow("m_cbxControllerVersion", "Controller version:", new ComboBox());
            m_cbxControllerVersion.DropDownStyle = ComboBoxStyle.DropDownList;
            AddButtons();
            InitUi();
            m_cbxControllerVersion.SelectedIndexChanged += new EventHandler(OnControllerVersionChangedCb);
        }

        #endregion

        #region Properties

        /// <summary>The combo of the controller version descriptions.</summary>
        public ComboBox CbxControllerVersion
        {
            get { return m_cbxControllerVersion; }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Fills the combo with the descriptions of the controller versions and selects the robot's.
        /// </summary>
        private void InitUi()
        {
            foreach (string description in COlpUtilMisc.GetAllDescriptions(typeof(EnumGalleTorControllerVersion)))
            {
                m_cbxControllerVersion.Items.Add(description);
            }
            m_cbxControllerVersion.SelectedItem = COlpUtilMisc.GetDescription(m_app.Robot.ControllerVersion);
            OnControllerVersionChangedCb(null, EventArgs.Empty);
        }

        private void OnControllerVersionChangedCb(object sender, EventArgs e)
        {
            m_btnOk.Enabled = m_cbxControllerVersion.SelectedItem != null;
        }

        /// <summary>
        /// OK: sets the selected version on the robot.
        /// </summary>
        protected override bool ReadUi()
        {
            if (m_cbxControllerVersion.SelectedItem == null)
            {
                return false;
            }
            object version = COlpUtilMisc.GetEnumFromDescription(typeof(EnumGalleTorControllerVersion), m_cbxControllerVersion.SelectedItem.ToString());
            if (version != null)
            {
                m_app.Robot.ControllerVersion = (EnumGalleTorControllerVersion)version;
            }
            return true;
        }

        #endregion
    }
}
