using System;
using System.Drawing;
using System.Windows.Forms;
using TxEuOlpUtil;
using TxEuGalleTor.RobotSetup;

namespace TxEuGalleTor.Parts
{
    /// <summary>
    /// Selects the arc data structure (the definition of seamdata, welddata and weavedata) the robot uses.
    /// The form lays its controls out in code.
    /// </summary>
    public class CUiGalleTorArcDataStructureSelector : CUiOlpUtilTxForm
    {
        #region Members

        private CApGalleTorRobotSetup m_app;

        private Label m_lblArcDataStructure;
        private ComboBox m_cbxArcDataStructure;
        private Button m_btnOk;
        private Button m_btnCancel;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor: lists the robot's arc data structures and shows the selected one.
        /// </summary>
        /// <param name="app">the robot setup application</param>
        public CUiGalleTorArcDataStructureSelector(CApGalleTorRobotSetup app)
        {
            m_app = app;
            InitializeComponent();
            InitUi();
        }

        #endregion

        #region Properties

        /// <summary>The combo of the robot's arc data structures.</summary>
        public ComboBox CbxArcDataStructure
        {
            get { return m_cbxArcDataStructure; }
        }

        /// <summary>OK: sets the selected structure on the robot and closes.</summary>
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

        private void InitUi()
        {
            m_cbxArcDataStructure.Items.Clear();
            foreach (string structure in m_app.Robot.AvailableArcDataStructures)
            {
                m_cbxArcDataStructure.Items.Add(structure);
            }
            string selected = m_app.Robot.SelectedArcDataStructure;
            if (selected != null && m_cbxArcDataStructure.Items.Contains(selected))
            {
                m_cbxArcDataStructure.SelectedItem = selected;
            }
            m_btnOk.Enabled = m_cbxArcDataStructure.SelectedItem != null;
        }

        private void OnArcDataStructureChangedCb(object sender, EventArgs e)
        {
            m_btnOk.Enabled = m_cbxArcDataStructure.SelectedItem != null;
        }

        private void OkClickCb(object sender, EventArgs e)
        {
            if (m_cbxArcDataStructure.SelectedItem == null)
            {
                return;
            }
            m_app.Robot.SelectedArcDataStructure = m_cbxArcDataStructure.SelectedItem.ToString();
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
            m_lblArcDataStructure = new Label();
            m_cbxArcDataStructure = new ComboBox();
            m_btnOk = new Button();
            m_btnCancel = new Button();
            SuspendLayout();
            // 
            // m_lblArcDataStructure
            // 
            m_lblArcDataStructure.Name = "m_lblArcDataStructure";
            m_lblArcDataStructure.Text = "Arc data structure:";
            m_lblArcDataStructure.Location = new Point(12, 15);
            m_lblArcDataStructure.Size = new Size(110, 20);
            // 
            // m_cbxArcDataStructure
            // 
            m_cbxArcDataStructure.Name = "m_cbxArcDataStructure";
            m_cbxArcDataStructure.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cbxArcDataStructure.Location = new Point(125, 12);
            m_cbxArcDataStructure.Size = new Size(170, 21);
            m_cbxArcDataStructure.TabIndex = 0;
            m_cbxArcDataStructure.SelectedIndexChanged += new EventHandler(OnArcDataStructureChangedCb);
            // 
            // m_btnOk
            // 
            m_btnOk.Name = "m_btnOk";
            m_btnOk.Text = "OK";
            m_btnOk.Location = new Point(139, 50);
            m_btnOk.Size = new Size(75, 23);
            m_btnOk.TabIndex = 1;
            m_btnOk.Click += new EventHandler(OkClickCb);
            // 
            // m_btnCancel
            // 
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.Text = "Cancel";
            m_btnCancel.Location = new Point(220, 50);
            m_btnCancel.Size = new Size(75, 23);
            m_btnCancel.TabIndex = 2;
            m_btnCancel.Click += new EventHandler(CancelClickCb);
            // 
            // CUiGalleTorArcDataStructureSelector
            // 
            AcceptButton = m_btnOk;
            CancelButton = m_btnCancel;
            ClientSize = new Size(310, 85);
            Controls.Add(m_lblArcDataStructure);
            Controls.Add(m_cbxArcDataStructure);
            Controls.Add(m_btnOk);
            Controls.Add(m_btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CUiGalleTorArcDataStructureSelector";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Arc Data Structure";
            ResumeLayout(false);
        }

        #endregion
    }
}
