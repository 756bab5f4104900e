using System;
using System.Windows.Forms;
using TxEuOlpUtil;
using TxEuGalleTor.Common;
using TxEuGalleTor.RobotSetup;

namespace TxEuGalleTor.ControllerVersions
{
    /// <summary>
    /// Edits how the simulation reaches the robot's virtual controller (VRC): the server type, the host name and port
    /// of its service and the routine of the program pointer. The form lays its controls out in code.
    /// </summary>
    public class CUiGalleTorVrcSettings : CUiGalleTorDialog
    {
        #region Members

        private CApGalleTorRobotSetup m_app;

        private ComboBox m_cbxServerType;
        private TextBox m_txtHostName;
        private NumericUpDown m_numPortNumber;
        private TextBox m_txtProgramPointer;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor: shows the robot's VRC connection settings.
        /// </summary>
        /// <param name="app">the robot setup application</param>
        public CUiGalleTorVrcSettings(CApGalleTorRobotSetup app)
            : base("VRC Settings", null)
        {
            m_app = app;
            tGalleTorVrcConnectionSettings settings = m_app.Robot.VrcConnectionSettings;
            m_cbxServerType = AddRow("m_cbxServerType", "Server type:", new ComboBox());
            m_cbxServerType.DropDownStyle = ComboBoxStyle.DropDownList;
            m_txtHostName = AddRow("m_txtHostName", "Host name:", new TextBox());
            m_numPortNumber = AddRow("m_numPortNumber", "Port:", CreateNumber(0, 65535, 0, settings.PortNumber));
            m_txtProgramPointer = AddRow("m_txtProgramPointer", "Program pointer:", new TextBox());
            AddButtons();
            InitUi(settings);
        }

        #endregion

        #region Properties

        /// <summary>The combo of the server type descriptions.</summary>
        public ComboBox CbxServerType
        {
            get { return m_cbxServerType; }
        }

        public TextBox TxtHostName
        {
            get { return m_txtHostName; }
        }

        public NumericUpDown NumPortNumber
        {
            get { return m_numPortNumber; }
        }

        /// <summary>The routine the program pointer is set to when no program is simulated (empty: none).</summary>
        public TextBox TxtProgramPointer
        {
            get { return m_txtProgramPointer; }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Fills the combo with the descriptions of the server types and shows the robot's settings.
        /// </summary>
        private void InitUi(tGalleTorVrcConnectionSettings settings)
        {
            foreach (string description in COlpUtilMisc.GetAllDescriptions(typeof(EnumGalleTorVrcConnectionServerType)))
            {
                m_cbxServerType.Items.Add(description);
            }
            m_cbxServerType.SelectedItem = COlpUtilMisc.GetDescription(settings.ServerType);
            m_txtHostName.Text = settings.HostName;
            m_txtProgramPointer.Text = settings.ProgramPointer;
        }

        /// <summary>
        /// OK: sets the settings on the robot.
        /// </summary>
        protected override bool ReadUi()
        {
            object serverType = m_cbxServerType.SelectedItem == null ? null
                : COlpUtilMisc.GetEnumFromDescription(typeof(EnumGalleTorVrcConnectionServerType), m_cbxServerType.SelectedItem.ToString());
            if (serverType != null)
            {
                m_app.Robot.VrcConnectionSettings = new tGalleTorVrcConnectionSettings((EnumGalleTorVrcConnectionServerType)serverType,
                    m_txtHostName.Text.Trim(), (Int32)m_numPortNumber.Value, m_txtProgramPointer.Text.Trim());
            }
            return true;
        }

        #endregion
    }
}
