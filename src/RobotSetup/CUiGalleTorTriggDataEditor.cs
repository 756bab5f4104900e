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
    /// Editor of the robot's triggdata: a triggdata has a name and a storage type only.
    /// "Default value" + the robot's triggdata; a new name typed in the combo creates a local triggdata;
    /// data of a module are read-only. The form lays its controls out in code.
    /// </summary>
    public class CUiGalleTorTriggDataEditor : CUiGalleTorDataEditor
    {
        #region Constants

        private const string C_STR_DEFAULT_VALUE = "Default value";

        #endregion

        #region Members

        private CApGalleTorTriggData m_triggData;
        private string m_triggName;
        private ArrayList m_localTriggData;

        private Label m_lblTriggData;
        private ComboBox m_cbxTrigg;
        private Label m_lblStorageType;
        private ComboBox m_cbxStorageType;
        private Button m_btnOk;
        private Button m_btnDelete;
        private Button m_btnDeleteAll;
        private Button m_btnCancel;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="app">the robot setup application</param>
        /// <param name="editStorageType">whether the storage type of a data can be changed</param>
        public CUiGalleTorTriggDataEditor(CApGalleTorRobotSetup app, bool editStorageType)
            : base(app, editStorageType)
        {
            m_triggData = null;
            InitUi();
        }

        #endregion

        #region Properties

        /// <summary>The last triggdata created by OK.</summary>
        public CApGalleTorTriggData TriggData
        {
            get { return m_triggData; }
        }

        #endregion

        #region Private methods

        private void InitUi()
        {
            m_btnOk.Enabled = false;
            m_btnDelete.Enabled = false;
            m_btnDeleteAll.Enabled = false;
            m_cbxStorageType.Enabled = false;

            // storage types: all but INLINE and the blank UNDEFINED
            StringCollection allStr = COlpUtilMisc.GetAllDescriptions(typeof(EnumGalleTorDataDeclarationRange));
            allStr.Remove(COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.INLINE));
            allStr.Remove(COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.UNDEFINED));
            m_cbxStorageType.Items.Clear();
            foreach (string str in allStr)
            {
                m_cbxStorageType.Items.Add(str);
            }
            m_cbxStorageType.SelectedItem = COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.VAR);

            m_localTriggData = new ArrayList();
            m_cbxTrigg.BeginUpdate();
            m_cbxTrigg.Items.Clear();
            m_cbxTrigg.Text = string.Empty;
            m_triggName = string.Empty;
            m_cbxTrigg.Items.Add(C_STR_DEFAULT_VALUE);
            foreach (string name in Robot.GetAllAvailableTriggDataNames())
            {
                CApGalleTorTriggData triggData = Robot.GetTriggDataByName(name);
                if (triggData == null)
                {
                    continue;
                }
                m_cbxTrigg.Items.Add(new CComboDataItem(triggData));
                if (string.IsNullOrEmpty(triggData.Module))
                {
                    m_localTriggData.Add(triggData);
                }
            }
            m_cbxTrigg.EndUpdate();
            m_btnDeleteAll.Enabled = m_localTriggData.Count > 0;
        }

        private void UpdateData()
        {
            bool isModuleData = false;
            m_triggName = m_cbxTrigg.Text;
            m_btnOk.Enabled = false;
            m_btnDelete.Enabled = false;
            m_cbxStorageType.Enabled = false;

            if (m_triggName == C_STR_DEFAULT_VALUE)
            {
                m_cbxStorageType.SelectedItem = COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.VAR);
                return;
            }

            CComboDataItem item = m_cbxTrigg.SelectedItem as CComboDataItem;
            if ((item != null) && !CGalleTorConst.C_REGEX_DATA_CHECK.IsMatch(m_triggName))
            {
                m_triggName = item.DataName;
            }
            Match match = CGalleTorConst.C_REGEX_DATA_CHECK.Match(m_triggName);
            if ((match != null) && match.Success)
            {
                CApGalleTorTriggData triggData = Robot.GetTriggDataByName(m_triggName);
                if (triggData != null)
                {
                    m_cbxStorageType.SelectedItem = COlpUtilMisc.GetDescription(triggData.DeclRange);
                    if (!string.IsNullOrEmpty(triggData.Module))
                    {
                        isModuleData = true;
                    }
                }
                if (!isModuleData)
                {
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

        private void m_cbxTrigg_TextChanged(object sender, EventArgs e)
        {
            UpdateData();
        }

        private void m_cbxTrigg_DropDownClosed(object sender, EventArgs e)
        {
            UpdateData();
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if ((m_triggName == string.Empty) || (m_triggName == C_STR_DEFAULT_VALUE))
            {
                return;
            }
            EnumGalleTorDataDeclarationRange storageType = EnumGalleTorDataDeclarationRange.VAR;
            if (m_cbxStorageType.SelectedItem != null)
            {
                storageType = (EnumGalleTorDataDeclarationRange)COlpUtilMisc.GetEnumFromDescription(typeof(EnumGalleTorDataDeclarationRange), m_cbxStorageType.SelectedItem.ToString());
            }

            m_triggData = new CApGalleTorTriggData(m_triggName, m_app, storageType);

            SetBusyCursor();
            Robot.AddLocalData(m_triggData);
            RestoreCursor();

            InitUi();
        }

        private void DeleteClickCb(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(m_triggName))
            {
                return;
            }
            SetBusyCursor();
            Robot.RemoveLocalDataByName(m_triggName);
            RestoreCursor();

            InitUi();
        }

        private void DeleteAllClickCb(object sender, EventArgs e)
        {
            SetBusyCursor();
            foreach (CApGalleTorTriggData triggData in m_localTriggData)
            {
                Robot.RemoveLocalDataByName(triggData.Name);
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
            m_lblTriggData = new Label();
            m_cbxTrigg = new ComboBox();
            m_lblStorageType = new Label();
            m_cbxStorageType = new ComboBox();
            m_btnOk = new Button();
            m_btnDelete = new Button();
            m_btnDeleteAll = new Button();
            m_btnCancel = new Button();
            SuspendLayout();
            // 
            // m_lblTriggData
            // 
            m_lblTriggData.Name = "m_lblTriggData";
            m_lblTriggData.Text = "Trigg data:";
            m_lblTriggData.Location = new Point(12, 15);
            m_lblTriggData.Size = new Size(90, 20);
            // 
            // m_cbxTrigg
            // 
            m_cbxTrigg.Name = "m_cbxTrigg";
            m_cbxTrigg.Location = new Point(105, 12);
            m_cbxTrigg.Size = new Size(200, 21);
            m_cbxTrigg.TabIndex = 0;
            m_cbxTrigg.DropDownClosed += new EventHandler(m_cbxTrigg_DropDownClosed);
            m_cbxTrigg.TextChanged += new EventHandler(m_cbxTrigg_TextChanged);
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
            m_btnOk.Location = new Point(12, 80);
            m_btnOk.Size = new Size(70, 23);
            m_btnOk.TabIndex = 2;
            m_btnOk.Click += new EventHandler(m_btnOk_Click);
            // 
            // m_btnDelete
            // 
            m_btnDelete.Name = "m_btnDelete";
            m_btnDelete.Text = "Delete";
            m_btnDelete.Location = new Point(86, 80);
            m_btnDelete.Size = new Size(70, 23);
            m_btnDelete.TabIndex = 3;
            m_btnDelete.Click += new EventHandler(DeleteClickCb);
            // 
            // m_btnDeleteAll
            // 
            m_btnDeleteAll.Name = "m_btnDeleteAll";
            m_btnDeleteAll.Text = "Delete All";
            m_btnDeleteAll.Location = new Point(160, 80);
            m_btnDeleteAll.Size = new Size(70, 23);
            m_btnDeleteAll.TabIndex = 4;
            m_btnDeleteAll.Click += new EventHandler(DeleteAllClickCb);
            // 
            // m_btnCancel
            // 
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.Text = "Close";
            m_btnCancel.Location = new Point(235, 80);
            m_btnCancel.Size = new Size(70, 23);
            m_btnCancel.TabIndex = 5;
            m_btnCancel.Click += new EventHandler(CloseClickCb);
            // 
            // CUiGalleTorTriggDataEditor
            // 
            CancelButton = m_btnCancel;
            ClientSize = new Size(320, 115);
            Controls.Add(m_lblTriggData);
            Controls.Add(m_cbxTrigg);
            Controls.Add(m_lblStorageType);
            Controls.Add(m_cbxStorageType);
            Controls.Add(m_btnOk);
            Controls.Add(m_btnDelete);
            Controls.Add(m_btnDeleteAll);
            Controls.Add(m_btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CUiGalleTorTriggDataEditor";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Trigg Data";
            ResumeLayout(false);
        }

        #endregion
    }
}
