namespace TxEuGalleTor.TeachPendant
{
    #region Namespaces
    using System;
    using System.Windows.Forms;

    using TxEuOlpUtil;
    using TxEuGalleTor.Common;
    #endregion

    /// <summary>
    /// Edits the speed of a motion: the speed data, and optionally the TCP speed (\V) or the motion time (\T)
    /// that override it. Modal; OK gives the new speed in Speed. The form lays its controls out in code.
    /// </summary>
    public class CUiGalleTorSpeedEditor : CUiGalleTorDialog
    {
        #region Members

        private COlpUtilOperationEditor m_app;
        private CApGalleTorSpeed m_speed;

        private ComboBox m_cbxSpeedData;
        private RadioButton m_rbnNone;
        private RadioButton m_rbnTcpSpeed;
        private RadioButton m_rbnMotionTime;
        private NumericUpDown m_numValue;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor: shows the speed given (null: none yet).
        /// </summary>
        /// <param name="app">the operation editor</param>
        /// <param name="speed">the speed of the motion</param>
        public CUiGalleTorSpeedEditor(COlpUtilOperationEditor app, CApGalleTorSpeed speed)
            : base("Speed", null)
        {
            m_app = app;
            m_speed = speed;
            m_cbxSpeedData = AddRow("m_cbxSpeedData", "Speed data:", new ComboBox());
            m_cbxSpeedData.DropDownStyle = ComboBoxStyle.DropDownList;
            m_rbnNone = AddRow("m_rbnNone", null, new RadioButton());
            m_rbnNone.Text = "Speed data only";
            m_rbnTcpSpeed = AddRow("m_rbnTcpSpeed", null, new RadioButton());
            m_rbnTcpSpeed.Text = "TCP speed \\V (mm/s)";
            m_rbnMotionTime = AddRow("m_rbnMotionTime", null, new RadioButton());
            m_rbnMotionTime.Text = "Motion time \\T (s)";
            m_numValue = AddRow("m_numValue", "", CreateNumber(0, 100000, 2, 0));
            AddButtons();
            m_cbxSpeedData.SelectedIndexChanged += new EventHandler(UpdateUi);
            m_rbnNone.CheckedChanged += new EventHandler(UpdateUi);
            m_rbnTcpSpeed.CheckedChanged += new EventHandler(UpdateUi);
            m_rbnMotionTime.CheckedChanged += new EventHandler(UpdateUi);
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

        /// <summary>
        /// OK: the speed confirmed.
        /// </summary>
        protected override bool ReadUi()
        {
            string sData = m_cbxSpeedData.SelectedItem as string;
            if (null == sData)
            {
                return false;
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
            return true;
        }

        #endregion
    }
}
