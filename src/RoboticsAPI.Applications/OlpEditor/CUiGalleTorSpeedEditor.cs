namespace TxEuGalleTor.TeachPendant
{
    #region Namespaces
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using TxEuOlpUtil;
    using TxEuGalleTor.Common;
    #endregion

    /// <summary>
    /// Edits the speed of a motion: the speed data, and optionally the TCP speed (\V) or the motion time (\T)
    /// that override it. Modal; OK gives the new speed in Speed. The form lays its controls out in code.
    /// </summary>
    public class CUiGalleTorSpeedEditor : CUiOlpUtilTxForm
    {
        #region Members

        private COlpUtilOperationEditor m_app;
        private CApGalleTorSpeed m_speed;

        private Label m_lblSpeedData;
        private ComboBox m_cbxSpeedData;
        private RadioButton m_rbnNone;
        private RadioButton m_rbnTcpSpeed;
        private RadioButton m_rbnMotionTime;
        private NumericUpDown m_numValue;
        private Button m_btnOk;
        private Button m_btnCancel;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor: shows the speed given (null: none yet).
        /// </summary>
        /// <param name="app">the operation editor</param>
        /// <param name="speed">the speed of the motion</param>
        public CUiGalleTorSpeedEditor(COlpUtilOperationEditor app, CApGalleTorSpeed speed)
        {
            m_app = app;
            m_speed = speed;
            InitializeComponent();
            InitUi();
        }

        #endregion

        #region Properties

        /// <summary>The speed the user confirmed (until then, the one given).</summary>
        public CApGalleTorSpeed Speed
        {
            get { return m_speed; }
        }

        private CApGalleTorRobot Robot
        {
            get { return m_app.RobotSystem as CApGalleTorRobot; }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Fills the combo with the robot's speed data and shows the speed's values.
        /// </summary>
        private void InitUi()
        {
            foreach (string sName in Robot.GetAllAvailableSpeedDataNames())
            {
                m_cbxSpeedData.Items.Add(CApGalleTorData.StripOffModuleName(sName));
            }
            m_rbnNone.Checked = true;
            if (null != m_speed)
            {
                if (!m_cbxSpeedData.Items.Contains(m_speed.Data))
                {
                    m_cbxSpeedData.Items.Add(m_speed.Data);
                }
                m_cbxSpeedData.SelectedItem = m_speed.Data;
                if (m_speed.TcpSpeed != CApGalleTorConst.C_DOUBLE_UNDEFINED)
                {
                    m_rbnTcpSpeed.Checked = true;
                    m_numValue.Value = (decimal)m_speed.TcpSpeed;
                }
                else if (m_speed.MotionTime != CApGalleTorConst.C_DOUBLE_UNDEFINED)
                {
                    m_rbnMotionTime.Checked = true;
                    m_numValue.Value = (decimal)m_speed.MotionTime;
                }
            }
            UpdateUi(null, EventArgs.Empty);
        }

        private void UpdateUi(object sender, EventArgs e)
        {
            m_numValue.Enabled = !m_rbnNone.Checked;
            m_btnOk.Enabled = null != m_cbxSpeedData.SelectedItem;
        }

        private void OkClickCb(object sender, EventArgs e)
        {
            string sData = m_cbxSpeedData.SelectedItem as string;
            if (null == sData)
            {
                return;
            }
            if (m_rbnTcpSpeed.Checked)
            {
                m_speed = new CApGalleTorSpeed(sData, EnumGalleTorSpeedAdditionalParamType.TCP_SPEED, (double)m_numValue.Value);
            }
            else if (m_rbnMotionTime.Checked)
            {
                m_speed = new CApGalleTorSpeed(sData, EnumGalleTorSpeedAdditionalParamType.MOTION_TIME, (double)m_numValue.Value);
            }
            else
            {
                m_speed = new CApGalleTorSpeed(sData);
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
            m_lblSpeedData = new Label();
            m_cbxSpeedData = new ComboBox();
            m_rbnNone = new RadioButton();
            m_rbnTcpSpeed = new RadioButton();
            m_rbnMotionTime = new RadioButton();
            m_numValue = new NumericUpDown();
            m_btnOk = new Button();
            m_btnCancel = new Button();
            SuspendLayout();
            // 
            // m_lblSpeedData
            // 
            m_lblSpeedData.Name = "m_lblSpeedData";
            m_lblSpeedData.Text = "Speed data:";
            m_lblSpeedData.Location = new Point(12, 15);
            m_lblSpeedData.Size = new Size(80, 20);
            // 
            // m_cbxSpeedData
            // 
            m_cbxSpeedData.Name = "m_cbxSpeedData";
            m_cbxSpeedData.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cbxSpeedData.Location = new Point(95, 12);
            m_cbxSpeedData.Size = new Size(170, 21);
            m_cbxSpeedData.TabIndex = 0;
            m_cbxSpeedData.SelectedIndexChanged += new EventHandler(UpdateUi);
            // 
            // m_rbnNone
            // 
            m_rbnNone.Name = "m_rbnNone";
            m_rbnNone.Text = "Speed data only";
            m_rbnNone.Location = new Point(12, 45);
            m_rbnNone.Size = new Size(250, 20);
            m_rbnNone.TabIndex = 1;
            m_rbnNone.CheckedChanged += new EventHandler(UpdateUi);
            // 
            // m_rbnTcpSpeed
            // 
            m_rbnTcpSpeed.Name = "m_rbnTcpSpeed";
            m_rbnTcpSpeed.Text = "TCP speed \\V (mm/s)";
            m_rbnTcpSpeed.Location = new Point(12, 68);
            m_rbnTcpSpeed.Size = new Size(250, 20);
            m_rbnTcpSpeed.TabIndex = 2;
            m_rbnTcpSpeed.CheckedChanged += new EventHandler(UpdateUi);
            // 
            // m_rbnMotionTime
            // 
            m_rbnMotionTime.Name = "m_rbnMotionTime";
            m_rbnMotionTime.Text = "Motion time \\T (s)";
            m_rbnMotionTime.Location = new Point(12, 91);
            m_rbnMotionTime.Size = new Size(250, 20);
            m_rbnMotionTime.TabIndex = 3;
            m_rbnMotionTime.CheckedChanged += new EventHandler(UpdateUi);
            // 
            // m_numValue
            // 
            m_numValue.Name = "m_numValue";
            m_numValue.DecimalPlaces = 2;
            m_numValue.Maximum = 100000;
            m_numValue.Location = new Point(95, 118);
            m_numValue.Size = new Size(170, 20);
            m_numValue.TabIndex = 4;
            // 
            // m_btnOk
            // 
            m_btnOk.Name = "m_btnOk";
            m_btnOk.Text = "OK";
            m_btnOk.Location = new Point(109, 152);
            m_btnOk.Size = new Size(75, 23);
            m_btnOk.TabIndex = 5;
            m_btnOk.Click += new EventHandler(OkClickCb);
            // 
            // m_btnCancel
            // 
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.Text = "Cancel";
            m_btnCancel.Location = new Point(190, 152);
            m_btnCancel.Size = new Size(75, 23);
            m_btnCancel.TabIndex = 6;
            m_btnCancel.Click += new EventHandler(CancelClickCb);
            // 
            // CUiGalleTorSpeedEditor
            // 
            AcceptButton = m_btnOk;
            CancelButton = m_btnCancel;
            ClientSize = new Size(280, 187);
            Controls.Add(m_lblSpeedData);
            Controls.Add(m_cbxSpeedData);
            Controls.Add(m_rbnNone);
            Controls.Add(m_rbnTcpSpeed);
            Controls.Add(m_rbnMotionTime);
            Controls.Add(m_numValue);
            Controls.Add(m_btnOk);
            Controls.Add(m_btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CUiGalleTorSpeedEditor";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Speed";
            ResumeLayout(false);
        }

        #endregion
    }
}
