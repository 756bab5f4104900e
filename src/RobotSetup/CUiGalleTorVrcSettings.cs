using System;
using System.Drawing;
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
    public class CUiGalleTorVrcSettings : CUiOlpUtilTxForm
    {
        #region Members

        private CApGalleTorRobotSetup m_app;

        private Label m_lblServerType;
        private ComboBox m_cbxServerType;
        private Label m_lblHostName;
        private TextBox m_txtHostName;
        private Label m_lblPortNumber;
        private NumericUpDown m_numPortNumber;
        private Label m_lblProgramPointer;
        private TextBox m_txtProgramPointer;
        private Button m_btnOk;
        private Button m_btnCancel;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor: shows the robot's VRC connection settings.
        /// </summary>
        /// <param name="app">the robot setup application</param>
        public CUiGalleTorVrcSettings(CApGalleTorRobotSetup app)
        {
            m_app = app;
            InitializeComponent();
            InitUi();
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

        /// <summary>OK: sets the settings on the robot and closes.</summary>
        public Button BtnOk
        {
            get { return m_btnOk; }
        }

        /// <summary>Cancel: closes without change.</summary>
        public Button BtnCancel
        {
            get { return m_btnCancel; }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Fills the combo with the descriptions of the server types and shows the robot's settings.
        /// </summary>
        private void InitUi()
        {
            tGalleTorVrcConnectionSettings settings = m_app.Robot.VrcConnectionSettings;
            m_cbxServerType.Items.Clear();
            foreach (string description in COlpUtilMisc.GetAllDescriptions(typeof(EnumGalleTorVrcConnectionServerType)))
            {
                m_cbxServerType.Items.Add(description);
            }
            m_cbxServerType.SelectedItem = COlpUtilMisc.GetDescription(settings.ServerType);
            m_txtHostName.Text = settings.HostName;
            m_numPortNumber.Value = Math.Max(m_numPortNumber.Minimum, Math.Min(m_numPortNumber.Maximum, settings.PortNumber));
            m_txtProgramPointer.Text = settings.ProgramPointer;
        }

        private void OkClickCb(object sender, EventArgs e)
        {
            object serverType = m_cbxServerType.SelectedItem == null ? null
                : COlpUtilMisc.GetEnumFromDescription(typeof(EnumGalleTorVrcConnectionServerType), m_cbxServerType.SelectedItem.ToString());
            if (serverType != null)
            {
                m_app.Robot.VrcConnectionSettings = new tGalleTorVrcConnectionSettings((EnumGalleTorVrcConnectionServerType)serverType,
                    m_txtHostName.Text.Trim(), (Int32)m_numPortNumber.Value, m_txtProgramPointer.Text.Trim());
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void CancelClickCb(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void InitializeComponent()
        {
            m_lblServerType = new Label();
            m_cbxServerType = new ComboBox();
            m_lblHostName = new Label();
            m_txtHostName = new TextBox();
            m_lblPortNumber = new Label();
            m_numPortNumber = new NumericUpDown();
            m_lblProgramPointer = new Label();
            m_txtProgramPointer = new TextBox();
            m_btnOk = new Button();
            m_btnCancel = new Button();
            SuspendLayout();
            // 
            // m_lblServerType
            // 
            m_lblServerType.Name = "m_lblServerType";
            m_lblServerType.Text = "Server type:";
            m_lblServerType.Location = new Point(12, 15);
            m_lblServerType.Size = new Size(100, 20);
            // 
            // m_cbxServerType
            // 
            m_cbxServerType.Name = "m_cbxServerType";
            m_cbxServerType.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cbxServerType.Location = new Point(115, 12);
            m_cbxServerType.Size = new Size(200, 21);
            m_cbxServerType.TabIndex = 0;
            // 
            // m_lblHostName
            // 
            m_lblHostName.Name = "m_lblHostName";
            m_lblHostName.Text = "Host name:";
            m_lblHostName.Location = new Point(12, 45);
            m_lblHostName.Size = new Size(100, 20);
            // 
            // m_txtHostName
            // 
            m_txtHostName.Name = "m_txtHostName";
            m_txtHostName.Location = new Point(115, 42);
            m_txtHostName.Size = new Size(200, 20);
            m_txtHostName.TabIndex = 1;
            // 
            // m_lblPortNumber
            // 
            m_lblPortNumber.Name = "m_lblPortNumber";
            m_lblPortNumber.Text = "Port:";
            m_lblPortNumber.Location = new Point(12, 75);
            m_lblPortNumber.Size = new Size(100, 20);
            // 
            // m_numPortNumber
            // 
            m_numPortNumber.Name = "m_numPortNumber";
            m_numPortNumber.Minimum = 0;
            m_numPortNumber.Maximum = 65535;
            m_numPortNumber.Location = new Point(115, 72);
            m_numPortNumber.Size = new Size(100, 20);
            m_numPortNumber.TabIndex = 2;
            // 
            // m_lblProgramPointer
            // 
            m_lblProgramPointer.Name = "m_lblProgramPointer";
            m_lblProgramPointer.Text = "Program pointer:";
            m_lblProgramPointer.Location = new Point(12, 105);
            m_lblProgramPointer.Size = new Size(100, 20);
            // 
            // m_txtProgramPointer
            // 
            m_txtProgramPointer.Name = "m_txtProgramPointer";
            m_txtProgramPointer.Location = new Point(115, 102);
            m_txtProgramPointer.Size = new Size(200, 20);
            m_txtProgramPointer.TabIndex = 3;
            // 
            // m_btnOk
            // 
            m_btnOk.Name = "m_btnOk";
            m_btnOk.Text = "OK";
            m_btnOk.Location = new Point(159, 140);
            m_btnOk.Size = new Size(75, 23);
            m_btnOk.TabIndex = 4;
            m_btnOk.Click += new EventHandler(OkClickCb);
            // 
            // m_btnCancel
            // 
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.Text = "Cancel";
            m_btnCancel.Location = new Point(240, 140);
            m_btnCancel.Size = new Size(75, 23);
            m_btnCancel.TabIndex = 5;
            m_btnCancel.Click += new EventHandler(CancelClickCb);
            // 
            // CUiGalleTorVrcSettings
            // 
            AcceptButton = m_btnOk;
            CancelButton = m_btnCancel;
            ClientSize = new Size(330, 175);
            Controls.Add(m_lblServerType);
            Controls.Add(m_cbxServerType);
            Controls.Add(m_lblHostName);
            Controls.Add(m_txtHostName);
            Controls.Add(m_lblPortNumber);
            Controls.Add(m_numPortNumber);
            Controls.Add(m_lblProgramPointer);
            Controls.Add(m_txtProgramPointer);
            Controls.Add(m_btnOk);
            Controls.Add(m_btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CUiGalleTorVrcSettings";
            StartPosition = FormStartPosition.CenterParent;
            Text = "VRC Settings";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
