using System;
using System.Drawing;
using System.Windows.Forms;
using TxEuOlpUtil;
using TxEuGalleTor.RobotSetup;

namespace TxEuGalleTor.ControllerVersions
{
    /// <summary>
    /// Edits what the robot is in its virtual controller (VRC): its mechanism (VRC) name and the task that runs its
    /// program. The form lays its controls out in code.
    /// </summary>
    public class CUiGalleTorVrcConnection : CUiOlpUtilTxForm
    {
        #region Members

        private CApGalleTorRobotSetup m_app;

        private Label m_lblVrcName;
        private TextBox m_txtVrcName;
        private Label m_lblTaskName;
        private TextBox m_txtTaskName;
        private Button m_btnOk;
        private Button m_btnCancel;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor: shows the robot's VRC name and task name.
        /// </summary>
        /// <param name="app">the robot setup application</param>
        public CUiGalleTorVrcConnection(CApGalleTorRobotSetup app)
        {
            m_app = app;
            InitializeComponent();
            m_txtVrcName.Text = m_app.Robot.VrcName;
            m_txtTaskName.Text = m_app.Robot.VrcTaskName;
        }

        #endregion

        #region Properties

        /// <summary>The robot's mechanism name in the virtual controller.</summary>
        public TextBox TxtVrcName
        {
            get { return m_txtVrcName; }
        }

        /// <summary>The virtual controller's task that runs the robot's program.</summary>
        public TextBox TxtTaskName
        {
            get { return m_txtTaskName; }
        }

        /// <summary>OK: sets the names on the robot and closes.</summary>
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

        private void OkClickCb(object sender, EventArgs e)
        {
            m_app.Robot.VrcName = m_txtVrcName.Text.Trim();
            m_app.Robot.VrcTaskName = m_txtTaskName.Text.Trim();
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
            m_lblVrcName = new Label();
            m_txtVrcName = new TextBox();
            m_lblTaskName = new Label();
            m_txtTaskName = new TextBox();
            m_btnOk = new Button();
            m_btnCancel = new Button();
            SuspendLayout();
            // 
            // m_lblVrcName
            // 
            m_lblVrcName.Name = "m_lblVrcName";
            m_lblVrcName.Text = "VRC name:";
            m_lblVrcName.Location = new Point(12, 15);
            m_lblVrcName.Size = new Size(80, 20);
            // 
            // m_txtVrcName
            // 
            m_txtVrcName.Name = "m_txtVrcName";
            m_txtVrcName.Location = new Point(95, 12);
            m_txtVrcName.Size = new Size(170, 20);
            m_txtVrcName.TabIndex = 0;
            // 
            // m_lblTaskName
            // 
            m_lblTaskName.Name = "m_lblTaskName";
            m_lblTaskName.Text = "Task name:";
            m_lblTaskName.Location = new Point(12, 45);
            m_lblTaskName.Size = new Size(80, 20);
            // 
            // m_txtTaskName
            // 
            m_txtTaskName.Name = "m_txtTaskName";
            m_txtTaskName.Location = new Point(95, 42);
            m_txtTaskName.Size = new Size(170, 20);
            m_txtTaskName.TabIndex = 1;
            // 
            // m_btnOk
            // 
            m_btnOk.Name = "m_btnOk";
            m_btnOk.Text = "OK";
            m_btnOk.Location = new Point(109, 80);
            m_btnOk.Size = new Size(75, 23);
            m_btnOk.TabIndex = 2;
            m_btnOk.Click += new EventHandler(OkClickCb);
            // 
            // m_btnCancel
            // 
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.Text = "Cancel";
            m_btnCancel.Location = new Point(190, 80);
            m_btnCancel.Size = new Size(75, 23);
            m_btnCancel.TabIndex = 3;
            m_btnCancel.Click += new EventHandler(CancelClickCb);
            // 
            // CUiGalleTorVrcConnection
            // 
            AcceptButton = m_btnOk;
            CancelButton = m_btnCancel;
            ClientSize = new Size(280, 115);
            Controls.Add(m_lblVrcName);
            Controls.Add(m_txtVrcName);
            Controls.Add(m_lblTaskName);
            Controls.Add(m_txtTaskName);
            Controls.Add(m_btnOk);
            Controls.Add(m_btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CUiGalleTorVrcConnection";
            StartPosition = FormStartPosition.CenterParent;
            Text = "VRC Connection";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
