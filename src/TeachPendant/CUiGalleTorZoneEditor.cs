namespace TxEuGalleTor.TeachPendant
{
    #region Namespaces
    using System;
    using System.Windows.Forms;

    using TxEuOlpUtil;
    using TxEuGalleTor.Common;
    #endregion

    /// <summary>
    /// Edits the zone of a motion: the zone data, and optionally the TCP zone size that overrides it.
    /// Modal; OK gives the new zone in Zone. The form lays its controls out in code.
    /// </summary>
    public class CUiGalleTorZoneEditor : CUiGalleTorDialog
    {
        #region Members

        private COlpUtilOperationEditor m_app;
        private CApGalleTorZone m_zone;

        private ComboBox m_cbxZoneData;
        private CheckBox m_chbTcpZone;
        private NumericUpDown m_numTcpZone;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor: shows the zone given (null: none yet).
        /// </summary>
        /// <param name="app">the operation editor</param>
        /// <param name="zone">the zone of the motion</param>
        public CUiGalleTorZoneEditor(COlpUtilOperationEditor app, CApGalleTorZone zone)
            : base("Zone", null)
        {
            m_app = app;
            m_zone = zone;
            m_cbxZoneData = AddRow("m_cbxZoneData", "Zone data:", new ComboBox());
            m_cbxZoneData.DropDownStyle = ComboBoxStyle.DropDownList;
            m_chbTcpZone = AddRow("m_chbTcpZone", null, new CheckBox());
            m_chbTcpZone.Text = "TCP zone \\Z (mm)";
            m_numTcpZone = AddRow("m_numTcpZone", "", CreateNumber(0, 10000, 2, 0));
            AddButtons();
            m_cbxZoneData.SelectedIndexChanged += new EventHandler(UpdateUi);
            m_chbTcpZone.CheckedChanged += new EventHandler(UpdateUi);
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

        /// <summary>
        /// OK: the zone confirmed.
        /// </summary>
        protected override bool ReadUi()
        {
            string sData = m_cbxZoneData.SelectedItem as string;
            if (null == sData)
            {
                return false;
            }
            if (m_chbTcpZone.Checked)
            {
                m_zone = new CApGalleTorZone(sData, (double)m_numTcpZone.Value);
            }
            else
            {
                m_zone = new CApGalleTorZone(sData);
            }
            return true;
        }

        #endregion
    }
}
