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
    /// Edits the zone of a motion: the zone data, and optionally the TCP zone size that overrides it.
    /// Modal; OK gives the new zone in Zone. The form lays its controls out in code.
    /// </summary>
    public class CUiGalleTorZoneEditor : CUiOlpUtilTxForm
    {
        #region Members

        private COlpUtilOperationEditor m_app;
        private CApGalleTorZone m_zone;

        private Label m_lblZoneData;
        private ComboBox m_cbxZoneData;
        private CheckBox m_chbTcpZone;
        private NumericUpDown m_numTcpZone;
        private Button m_btnOk;
        private Button m_btnCancel;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor: shows the zone given (null: none yet).
        /// </summary>
        /// <param name="app">the operation editor</param>
        /// <param name="zone">the zone of the motion</param>
        public CUiGalleTorZoneEditor(COlpUtilOperationEditor app, CApGalleTorZone zone)
        {
            m_app = app;
            m_zone = zone;
            InitializeComponent();
            InitUi();
        }

        #endregion

        #region Properties

        /// <summary>The zone the user confirmed (until then, the one given).</summary>
        public CApGalleTorZone Zone
        {
            get { return m_zone; }
        }

        private CApGalleTorRobot Robot
        {
            get { return m_app.RobotSystem as CApGalleTorRobot; }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Fills the combo with the robot's zone data and shows the zone's values.
        /// </summary>
        private void InitUi()
        {
            foreach (string sName in Robot.GetAllAvailableZoneDataNames())
            {
                m_cbxZoneData.Items.Add(CApGalleTorData.StripOffModuleName(sName));
            }
            if (null != m_zone)
            {
                if (!m_cbxZoneData.Items.Contains(m_zone.Data))
                {
                    m_cbxZoneData.Items.Add(m_zone.Data);
                }
                m_cbxZoneData.SelectedItem = m_zone.Data;
                if (m_zone.TcpAccuracy != CApGalleTorConst.C_DOUBLE_UNDEFINED)
                {
                    m_chbTcpZone.Checked = true;
                    m_numTcpZone.Value = (decimal)m_zone.TcpAccuracy;
                }
            }
            UpdateUi(null, EventArgs.Empty);
        }

        private void UpdateUi(object sender, EventArgs e)
        {
            m_numTcpZone.Enabled = m_chbTcpZone.Checked;
            m_btnOk.Enabled = null != m_cbxZoneData.SelectedItem;
        }

        private void OkClickCb(object sender, EventArgs e)
        {
            string sData = m_cbxZoneData.SelectedItem as string;
            if (null == sData)
            {
                return;
            }
            if (m_chbTcpZone.Checked)
            {
                m_zone = new CApGalleTorZone(sData, (double)m_numTcpZone.Value);
            }
            else
            {
                m_zone = new CApGalleTorZone(sData);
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
            m_lblZoneData = new Label();
            m_cbxZoneData = new ComboBox();
            m_chbTcpZone = new CheckBox();
            m_numTcpZone = new NumericUpDown();
            m_btnOk = new Button();
            m_btnCancel = new Button();
            SuspendLayout();
            // 
            // m_lblZoneData
            // 
            m_lblZoneData.Name = "m_lblZoneData";
            m_lblZoneData.Text = "Zone data:";
            m_lblZoneData.Location = new Point(12, 15);
            m_lblZoneData.Size = new Size(80, 20);
            // 
            // m_cbxZoneData
            // 
            m_cbxZoneData.Name = "m_cbxZoneData";
            m_cbxZoneData.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cbxZoneData.Location = new Point(95, 12);
            m_cbxZoneData.Size = new Size(170, 21);
            m_cbxZoneData.TabIndex = 0;
            m_cbxZoneData.SelectedIndexChanged += new EventHandler(UpdateUi);
            // 
            // m_chbTcpZone
            // 
            m_chbTcpZone.Name = "m_chbTcpZone";
            m_chbTcpZone.Text = "TCP zone \\Z (mm)";
            m_chbTcpZone.Location = new Point(12, 45);
            m_chbTcpZone.Size = new Size(250, 20);
            m_chbTcpZone.TabIndex = 1;
            m_chbTcpZone.CheckedChanged += new EventHandler(UpdateUi);
            // 
            // m_numTcpZone
            // 
            m_numTcpZone.Name = "m_numTcpZone";
            m_numTcpZone.DecimalPlaces = 2;
            m_numTcpZone.Maximum = 10000;
            m_numTcpZone.Location = new Point(95, 72);
            m_numTcpZone.Size = new Size(170, 20);
            m_numTcpZone.TabIndex = 2;
            // 
            // m_btnOk
            // 
            m_btnOk.Name = "m_btnOk";
            m_btnOk.Text = "OK";
            m_btnOk.Location = new Point(109, 106);
            m_btnOk.Size = new Size(75, 23);
            m_btnOk.TabIndex = 3;
            m_btnOk.Click += new EventHandler(OkClickCb);
            // 
            // m_btnCancel
            // 
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.Text = "Cancel";
            m_btnCancel.Location = new Point(190, 106);
            m_btnCancel.Size = new Size(75, 23);
            m_btnCancel.TabIndex = 4;
            m_btnCancel.Click += new EventHandler(CancelClickCb);
            // 
            // CUiGalleTorZoneEditor
            // 
            AcceptButton = m_btnOk;
            CancelButton = m_btnCancel;
            ClientSize = new Size(280, 141);
            Controls.Add(m_lblZoneData);
            Controls.Add(m_cbxZoneData);
            Controls.Add(m_chbTcpZone);
            Controls.Add(m_numTcpZone);
            Controls.Add(m_btnOk);
            Controls.Add(m_btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CUiGalleTorZoneEditor";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Zone";
            ResumeLayout(false);
        }

        #endregion
    }
}
