using System;
using System.Drawing;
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
    public class CUiGalleTorControllerVersionSelector : CUiOlpUtilTxForm
    {
        #region Members

        private CApGalleTorRobotSetup m_app;

        private Label m_lblControllerVersion;
        private ComboBox m_cbxControllerVersion;
        private Button m_btnOk;
        private Button m_btnCancel;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor: shows the robot's current controller version.
        /// </summary>
        /// <param name="app">the robot setup application</param>
        public CUiGalleTorControllerVersionSelector(CApGalleTorRobotSetup app)
        {
            m_app = app;
            InitializeComponent();
            InitUi();
        }

        #endregion

        #region Properties

        /// <summary>The combo of the controller version descriptions.</summary>
        public ComboBox CbxControllerVersion
        {
            get { return m_cbxControllerVersion; }
        }

        /// <summary>OK: sets the selected version on the robot and closes.</summary>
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
        /// Fills the combo with the descriptions of the controller versions and selects the robot's.
        /// </summary>
        private void InitUi()
        {
            m_cbxControllerVersion.Items.Clear();
            foreach (string description in COlpUtilMisc.GetAllDescriptions(typeof(EnumGalleTorControllerVersion)))
            {
                m_cbxControllerVersion.Items.Add(description);
            }
            m_cbxControllerVersion.SelectedItem = COlpUtilMisc.GetDescription(m_app.Robot.ControllerVersion);
            m_btnOk.Enabled = m_cbxControllerVersion.SelectedItem != null;
        }

        private void OnControllerVersionChangedCb(object sender, EventArgs e)
        {
            m_btnOk.Enabled = m_cbxControllerVersion.SelectedItem != null;
        }

        private void OkClickCb(object sender, EventArgs e)
        {
            if (m_cbxControllerVersion.SelectedItem == null)
            {
                return;
            }
            object version = COlpUtilMisc.GetEnumFromDescription(typeof(EnumGalleTorControllerVersion), m_cbxControllerVersion.SelectedItem.ToString());
            if (version != null)
            {
                m_app.Robot.ControllerVersion = (EnumGalleTorControllerVersion)version;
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
            m_lblControllerVersion = new Label();
            m_cbxControllerVersion = new ComboBox();
            m_btnOk = new Button();
            m_btnCancel = new Button();
            SuspendLayout();
            // 
            // m_lblControllerVersion
            // 
            m_lblControllerVersion.Name = "m_lblControllerVersion";
            m_lblControllerVersion.Text = "Controller version:";
            m_lblControllerVersion.Location = new Point(12, 15);
            m_lblControllerVersion.Size = new Size(110, 20);
            // 
            // m_cbxControllerVersion
            // 
            m_cbxControllerVersion.Name = "m_cbxControllerVersion";
            m_cbxControllerVersion.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cbxControllerVersion.Location = new Point(125, 12);
            m_cbxControllerVersion.Size = new Size(140, 21);
            m_cbxControllerVersion.TabIndex = 0;
            m_cbxControllerVersion.SelectedIndexChanged += new EventHandler(OnControllerVersionChangedCb);
            // 
            // m_btnOk
            // 
            m_btnOk.Name = "m_btnOk";
            m_btnOk.Text = "OK";
            m_btnOk.Location = new Point(109, 50);
            m_btnOk.Size = new Size(75, 23);
            m_btnOk.TabIndex = 1;
            m_btnOk.Click += new EventHandler(OkClickCb);
            // 
            // m_btnCancel
            // 
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.Text = "Cancel";
            m_btnCancel.Location = new Point(190, 50);
            m_btnCancel.Size = new Size(75, 23);
            m_btnCancel.TabIndex = 2;
            m_btnCancel.Click += new EventHandler(CancelClickCb);
            // 
            // CUiGalleTorControllerVersionSelector
            // 
            AcceptButton = m_btnOk;
            CancelButton = m_btnCancel;
            ClientSize = new Size(280, 85);
            Controls.Add(m_lblControllerVersion);
            Controls.Add(m_cbxControllerVersion);
            Controls.Add(m_btnOk);
            Controls.Add(m_btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CUiGalleTorControllerVersionSelector";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Controller Version";
            ResumeLayout(false);
        }

        #endregion
    }
}
