using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TxEuOlpUtil;
using TxEuGalleTor.Common;
using TxEuGalleTor.RobotSetup;

namespace TxEuGalleTor.Parts
{
    /// <summary>
    /// Editor of the robot's beaddata: "Default value" + the robot's beaddata, whose parameters are edited in the
    /// bead parameters control; a new name typed in the combo creates a local beaddata; data of a module are
    /// read-only. The form lays its controls out in code.
    /// </summary>
    public class CUiGalleTorBeadDataEditor : CUiGalleTorDataEditor
    {
        #region Constants

        private const string C_STR_DEFAULT_VALUE = "Default value";

        #endregion

        #region Members

        private CApGalleTorBeadData m_beadData;
        private string m_beadName;
        private ArrayList m_localBeadData;

        private Label m_lblBeadData;
        private ComboBox m_cbxBead;
        private Label m_lblStorageType;
        private ComboBox m_cbxStorageType;
        private Button m_btnOk;
        private Button m_btnDelete;
        private Button m_btnDeleteAll;
        private Button m_btnCancel;
        private CCtrlGalleTorBeadParametersEditor m_ctrlBeadParameters;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="app">the robot setup application</param>
        /// <param name="editStorageType">whether the storage type of a data can be changed</param>
        public CUiGalleTorBeadDataEditor(CApGalleTorRobotSetup app, bool editStorageType)
            : base(app, editStorageType)
        {
            m_beadData = null;
            InitUi();
        }

        #endregion

        #region Properties

        /// <summary>The last beaddata created by OK.</summary>
        public CApGalleTorBeadData BeadData
        {
            get { return m_beadData; }
        }

        #endregion

        #region Private methods

        private void InitUi()
        {
            m_btnOk.Enabled = false;
            m_btnDelete.Enabled = false;
            m_btnDeleteAll.Enabled = false;
            m_cbxStorageType.Enabled = false;
            m_ctrlBeadParameters.Init(Robot);

            // storage types: all but INLINE and the blank UNDEFINED
            StringCollection allStr = COlpUtilMisc.GetAllDescriptions(typeof(EnumGalleTorDataDeclarationRange));
            allStr.Remove(COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.INLINE));
            allStr.Remove(COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.UNDEFINED));
            m_cbxStorageType.Items.Clear();
            foreach (string str in allStr)
            {
                m_cbxStorageType.Items.Add(str);
            }
            m_cbxStorageType.SelectedItem = COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.PERS);

            m_localBeadData = new ArrayList();
            m_cbxBead.BeginUpdate();
            m_cbxBead.Items.Clear();
            m_cbxBead.Text = string.Empty;
            m_beadName = string.Empty;
            m_cbxBead.Items.Add(C_STR_DEFAULT_VALUE);
            foreach (string name in Robot.GetAllAvailableBeadDataNames())
            {
                CApGalleTorBeadData beadData = Robot.GetBeadDataByName(name);
                if (beadData == null)
                {
                    continue;
                }
                m_cbxBead.Items.Add(new CComboDataItem(beadData));
                if (string.IsNullOrEmpty(beadData.Module))
                {
                    m_localBeadData.Add(beadData);
                }
            }
            m_cbxBead.EndUpdate();
            m_btnDeleteAll.Enabled = m_localBeadData.Count > 0;
        }

        private void UpdateData()
        {
            bool isModuleData = false;
            m_beadName = m_cbxBead.Text;
            m_btnOk.Enabled = false;
            m_btnDelete.Enabled = false;
            m_cbxStorageType.Enabled = false;
            m_ctrlBeadParameters.Enabled = false;

            if (m_beadName == C_STR_DEFAULT_VALUE)
            {
                m_ctrlBeadParameters.DisplayParameters(null);
                m_cbxStorageType.SelectedItem = COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.PERS);
                return;
            }

            CComboDataItem item = m_cbxBead.SelectedItem as CComboDataItem;
            if ((item != null) && !CGalleTorConst.C_REGEX_DATA_CHECK.IsMatch(m_beadName))
            {
                m_beadName = item.DataName;
            }
            Match match = CGalleTorConst.C_REGEX_DATA_CHECK.Match(m_beadName);
            if ((match != null) && match.Success)
            {
                CApGalleTorBeadData beadData = Robot.GetBeadDataByName(m_beadName);
                if (beadData != null)
                {
                    m_ctrlBeadParameters.DisplayParameters(beadData);
                    m_cbxStorageType.SelectedItem = COlpUtilMisc.GetDescription(beadData.DeclRange);
                    if (!string.IsNullOrEmpty(beadData.Module))
                    {
                        isModuleData = true;
                    }
                }
                if (!isModuleData)
                {
                    m_ctrlBeadParameters.Enabled = true;
                    m_btnOk.Enabled = true;
                    m_btnDelete.Enabled = true;
                    if (m_editStorageType)
                    {
                        m_cbxStorageType.Enabled = true;
                    }
                }
            }
        }

        #endregion

        #region Callbacks

        private void m_cbxBead_TextChanged(object sender, EventArgs e)
        {
            UpdateData();
        }

        private void m_cbxBead_DropDownClosed(object sender, EventArgs e)
        {
            UpdateData();
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if ((m_beadName == string.Empty) || (m_beadName == C_STR_DEFAULT_VALUE))
            {
                return;
            }
            EnumGalleTorDataDeclarationRange storageType = EnumGalleTorDataDeclarationRange.PERS;
            if (m_cbxStorageType.SelectedItem != null)
            {
                storageType = (EnumGalleTorDataDeclarationRange)COlpUtilMisc.GetEnumFromDescription(typeof(EnumGalleTorDataDeclarationRange), m_cbxStorageType.SelectedItem.ToString());
            }

            m_beadData = m_ctrlBeadParameters.ReadFromUiAndCreateBeadData(m_beadName, storageType);
            if (m_beadData == null)
            {
                return;
            }

            SetBusyCursor();
            Robot.AddLocalData(m_beadData);
            RestoreCursor();

            InitUi();
        }

        private void DeleteClickCb(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(m_beadName))
            {
                return;
            }
            SetBusyCursor();
            Robot.RemoveLocalDataByName(m_beadName);
            RestoreCursor();

            InitUi();
        }

        private void DeleteAllClickCb(object sender, EventArgs e)
        {
            SetBusyCursor();
            foreach (CApGalleTorBeadData beadData in m_localBeadData)
            {
                Robot.RemoveLocalDataByName(beadData.Name);
            }
            RestoreCursor();

            InitUi();
        }

        #endregion

        #region Layout

        /// <summary>
        /// Lays the controls out (no resources).
        /// </summary>
        protected override void InitializeComponent()
        {
            m_lblBeadData = new Label();
            m_cbxBead = new ComboBox();
            m_lblStorageType = new Label();
            m_cbxStorageType = new ComboBox();
            m_btnOk = new Button();
            m_btnDelete = new Button();
            m_btnDeleteAll = new Button();
            m_btnCancel = new Button();
            m_ctrlBeadParameters = new CCtrlGalleTorBeadParametersEditor();
            SuspendLayout();
            // 
            // m_lblBeadData
            // 
            m_lblBeadData.Name = "m_lblBeadData";
            m_lblBeadData.Text = "Bead data:";
            m_lblBeadData.Location = new Point(12, 15);
            m_lblBeadData.Size = new Size(90, 20);
            // 
            // m_cbxBead
            // 
            m_cbxBead.Name = "m_cbxBead";
            m_cbxBead.Location = new Point(105, 12);
            m_cbxBead.Size = new Size(200, 21);
            m_cbxBead.TabIndex = 0;
            m_cbxBead.DropDownClosed += new EventHandler(m_cbxBead_DropDownClosed);
            m_cbxBead.TextChanged += new EventHandler(m_cbxBead_TextChanged);
            // 
            // m_lblStorageType
            // 
            m_lblStorageType.Name = "m_lblStorageType";
            m_lblStorageType.Text = "Storage type:";
            m_lblStorageType.Location = new Point(12, 45);
            m_lblStorageType.Size = new Size(90, 20);
            // 
            // m_cbxStorageType
            // 
            m_cbxStorageType.Name = "m_cbxStorageType";
            m_cbxStorageType.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cbxStorageType.Location = new Point(105, 42);
            m_cbxStorageType.Size = new Size(200, 21);
            m_cbxStorageType.TabIndex = 1;
            // 
            // m_btnOk
            // 
            m_btnOk.Name = "m_btnOk";
            m_btnOk.Text = "OK";
            m_btnOk.Location = new Point(12, 280);
            m_btnOk.Size = new Size(70, 23);
            m_btnOk.TabIndex = 2;
            m_btnOk.Click += new EventHandler(m_btnOk_Click);
            // 
            // m_btnDelete
            // 
            m_btnDelete.Name = "m_btnDelete";
            m_btnDelete.Text = "Delete";
            m_btnDelete.Location = new Point(86, 280);
            m_btnDelete.Size = new Size(70, 23);
            m_btnDelete.TabIndex = 3;
            m_btnDelete.Click += new EventHandler(DeleteClickCb);
            // 
            // m_btnDeleteAll
            // 
            m_btnDeleteAll.Name = "m_btnDeleteAll";
            m_btnDeleteAll.Text = "Delete All";
            m_btnDeleteAll.Location = new Point(160, 280);
            m_btnDeleteAll.Size = new Size(70, 23);
            m_btnDeleteAll.TabIndex = 4;
            m_btnDeleteAll.Click += new EventHandler(DeleteAllClickCb);
            // 
            // m_btnCancel
            // 
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.Text = "Close";
            m_btnCancel.Location = new Point(235, 280);
            m_btnCancel.Size = new Size(70, 23);
            m_btnCancel.TabIndex = 5;
            m_btnCancel.Click += new EventHandler(CloseClickCb);
            // 
            // m_ctrlBeadParameters
            // 
            m_ctrlBeadParameters.Name = "m_ctrlBeadParameters";
            m_ctrlBeadParameters.Location = new Point(12, 72);
            m_ctrlBeadParameters.Size = new Size(293, 200);
            m_ctrlBeadParameters.TabIndex = 6;
            // 
            // CUiGalleTorBeadDataEditor
            // 
            CancelButton = m_btnCancel;
            ClientSize = new Size(320, 315);
            Controls.Add(m_lblBeadData);
            Controls.Add(m_cbxBead);
            Controls.Add(m_lblStorageType);
            Controls.Add(m_cbxStorageType);
            Controls.Add(m_ctrlBeadParameters);
            Controls.Add(m_btnOk);
            Controls.Add(m_btnDelete);
            Controls.Add(m_btnDeleteAll);
            Controls.Add(m_btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CUiGalleTorBeadDataEditor";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Bead Data";
            ResumeLayout(false);
        }

        #endregion
    }
}
