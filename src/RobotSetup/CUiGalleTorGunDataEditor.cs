/*
 * Lets the user pick a robot's gun data by name, view its parameters, and save or delete it as
 * local data of the robot. The gun combo lists a fixed "Default value" entry followed by every
 * available gun data object. Each text change or drop-down close runs UpdateData, which resolves
 * the name, shows the parameters and decides which controls are enabled. OK builds gun data from
 * the parameter control and adds it to the robot. Delete removes the current name. Both then rerun
 * InitUi so the list reflects the robot's current data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;

namespace TxEuGalleTor.RobotSetup
{
    public class CUiGalleTorGunDataEditor : CUiGalleTorDataEditor
    {
        /// <summary>
        /// Last gun data built by the OK handler; null until a save succeeds.
        /// </summary>
        private Common.CApGalleTorGunData m_gunData;
        /// <summary>
        /// Name resolved by UpdateData; Delete and OK act on this value, not on the combo text.
        /// </summary>
        private string m_gunName;
        /// <summary>
        /// Result of Robot.GetAllAvailableGunData, reloaded on each combo refill.
        /// </summary>
        private ArrayList m_allGunData;

        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Button m_btnDelete;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Label m_lblGunData;
        private CCtrlGalleTorGunParametersEditor m_ctrlGunDataEditor;
        private System.Windows.Forms.ComboBox m_cbxGun;
        private System.Windows.Forms.Label m_lblStorageType;
        private System.Windows.Forms.ComboBox m_cbxStorageType;

        public CUiGalleTorGunDataEditor(CApGalleTorRobotSetup app, bool editStorageType)
            : base(app, editStorageType)
        {
            m_gunData = null;
            InitUi();
        }
        protected override void InitializeComponent()
        {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(CUiGalleTorGunDataEditor));
            this.m_lblGunData = new System.Windows.Forms.Label();
            this.m_cbxGun = new System.Windows.Forms.ComboBox();
            this.m_btnDelete = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_ctrlGunDataEditor = new TxEuGalleTor.RobotSetup.CCtrlGalleTorGunParametersEditor();
            this.m_lblStorageType = new System.Windows.Forms.Label();
            this.m_cbxStorageType = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // m_lblGunData
            // 
            resources.ApplyResources(this.m_lblGunData, "m_lblGunData");
            this.m_lblGunData.Name = "m_lblGunData";
            // 
            // m_cbxGun
            // 
            resources.ApplyResources(this.m_cbxGun, "m_cbxGun");
            this.m_cbxGun.Name = "m_cbxGun";
            this.m_cbxGun.DropDownClosed += new System.EventHandler(this.m_cbxGun_DropDownClosed);
            this.m_cbxGun.TextChanged += new System.EventHandler(this.m_cbxGun_TextChanged);
            // 
            // m_btnDelete
            // 
            resources.ApplyResources(this.m_btnDelete, "m_btnDelete");
            this.m_btnDelete.Name = "m_btnDelete";
            this.m_btnDelete.Click += new System.EventHandler(this.DeleteClickCb);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Click += new System.EventHandler(this.CloseClickCb);
            // 
            // m_btnOk
            // 
            resources.ApplyResources(this.m_btnOk, "m_btnOk");
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_ctrlGunDataEditor
            // 
            resources.ApplyResources(this.m_ctrlGunDataEditor, "m_ctrlGunDataEditor");
            this.m_ctrlGunDataEditor.Name = "m_ctrlGunDataEditor";
            this.m_ctrlGunDataEditor.Title = "Gun Parameters";
            // 
            // m_lblStorageType
            // 
            resources.ApplyResources(this.m_lblStorageType, "m_lblStorageType");
            this.m_lblStorageType.Name = "m_lblStorageType";
            // 
            // m_cbxStorageType
            // 
            resources.ApplyResources(this.m_cbxStorageType, "m_cbxStorageType");
            this.m_cbxStorageType.Name = "m_cbxStorageType";
            // 
            // CUiGalleTorGunDataEditor
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_lblStorageType);
            this.Controls.Add(this.m_cbxStorageType);
            this.Controls.Add(this.m_ctrlGunDataEditor);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnDelete);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_lblGunData);
            this.Controls.Add(this.m_cbxGun);
            this.Name = "CUiGalleTorGunDataEditor";
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Returns the dialog to its start state with every action button and the storage combo
        /// disabled until UpdateData finds a usable name.
        /// </summary>
        private void InitUi()
        {
            m_btnOk.Enabled = false;
            m_btnDelete.Enabled = false;
            m_cbxStorageType.Enabled = false;
            m_ctrlGunDataEditor.Init(Robot);
            FillAvailableGunCombo();

            StringCollection descriptions = TxEuOlpUtil.COlpUtilMisc.GetAllDescriptions(typeof(Common.EnumGalleTorDataDeclarationRange));
            // INLINE is removed, so this combo never offers it as a gun data storage type.
            descriptions.Remove(TxEuOlpUtil.COlpUtilMisc.GetDescription(Common.EnumGalleTorDataDeclarationRange.INLINE));

            m_cbxStorageType.Items.Clear();
            foreach (string desc in descriptions)
            {
                m_cbxStorageType.Items.Add(desc);
            }
            // Any exception from selecting PERS is ignored so the rest of the dialog still opens.
            try
            {
                m_cbxStorageType.SelectedItem = TxEuOlpUtil.COlpUtilMisc.GetDescription(Common.EnumGalleTorDataDeclarationRange.PERS);
            }
            catch
            { } 
			
        }
        /// <summary>
        /// "Default value" is a fixed first entry that UpdateData and the OK handler treat
        /// specially. Each later entry wraps one gun data object.
        /// </summary>
        private void FillAvailableGunCombo()
        {
            m_cbxGun.Items.Clear();
            m_cbxGun.BeginUpdate();
            m_allGunData = Robot.GetAllAvailableGunData();

            // m_gunName is cleared together with the text so no earlier name survives the refill.
            m_cbxGun.Text = string.Empty;
            m_gunName = string.Empty;
            m_cbxGun.Items.Clear();
            m_cbxGun.Items.Add("Default value");
            foreach (object itemObj in m_allGunData)
            {
                m_cbxGun.Items.Add(new CComboDataItem((Common.CApGalleTorGunData)itemObj));
            }

            m_cbxGun.EndUpdate();
        }
        /// <summary>
        /// All editing controls start disabled. They are enabled only when the name passes
        /// C_REGEX_DATA_CHECK and does not refer to gun data with a non-empty Module.
        /// </summary>
        private void UpdateData()
        {
            bool disableEditor = false;
            m_gunName = m_cbxGun.Text;
            m_ctrlGunDataEditor.Enabled = false;
            m_btnOk.Enabled = false;
            m_btnDelete.Enabled = false;
            m_cbxStorageType.Enabled = false;

            // The placeholder shows default parameters (null) with PERS storage and leaves
            // everything disabled.
            if (m_gunName == "Default value")
            {
                m_ctrlGunDataEditor.DisplayParameters(null);
                m_cbxStorageType.SelectedItem = TxEuOlpUtil.COlpUtilMisc.GetDescription(Common.EnumGalleTorDataDeclarationRange.PERS);
                return;
            }

            // When a list item is selected but the text fails C_REGEX_DATA_CHECK, the item's
            // DataName is used as the name instead.
            CComboDataItem current = m_cbxGun.SelectedItem as CComboDataItem;
            if (current != null)
            {
                if (!Common.CGalleTorConst.C_REGEX_DATA_CHECK.IsMatch(m_gunName))
                {
                    m_gunName = current.DataName;
                }
            }

            System.Text.RegularExpressions.Match m = Common.CGalleTorConst.C_REGEX_DATA_CHECK.Match(m_gunName);
            if (m != null)
            {
                if (m.Success)
                {
                    // A matching name with no existing gun data still enables editing, so a newly
                    // typed name can be saved. Existing data with a Module stays read-only.
                    Common.CApGalleTorGunData gunData = Robot.GetGunDataByName(m_gunName);
                    if (gunData != null)
                    {
                        m_ctrlGunDataEditor.DisplayParameters(gunData);
                        m_cbxStorageType.SelectedItem = TxEuOlpUtil.COlpUtilMisc.GetDescription(gunData.DeclRange);

                        if (!string.IsNullOrEmpty(gunData.Module))
                        {
                            disableEditor = true;
                        }

                    }

                    if (!disableEditor)
                    {
                        m_ctrlGunDataEditor.Enabled = true;
                        m_btnOk.Enabled = true;
                        m_btnDelete.Enabled = true;
                        // The storage type is editable only when the constructor's editStorageType
                        // was true.
                        if (m_editStorageType)
                        {
                            m_cbxStorageType.Enabled = true;
                        }
                    }
                }
            }
        }
        
        private void m_cbxGun_TextChanged(object sender, EventArgs e)
        {
            UpdateData();
        }
        private void m_cbxGun_DropDownClosed(object sender, EventArgs e)
        {
            UpdateData();
        }
        private void DeleteClickCb(object sender, EventArgs e)
        {
            // Without a name there is nothing to remove.
            if (m_gunName == "" || m_gunName == null)
            {
                return;
            }
            SetBusyCursor();
            Robot.RemoveLocalDataByName(m_gunName);
            RestoreCursor();
            InitUi();
        }
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_gunName == "" || m_gunName == "Default value")
            {
                return;
            }

            // PERS is used when no storage type is selected.
            Common.EnumGalleTorDataDeclarationRange range = Common.EnumGalleTorDataDeclarationRange.PERS;
            if (m_cbxStorageType.SelectedItem != null)
            {
                range = (Common.EnumGalleTorDataDeclarationRange)TxEuOlpUtil.COlpUtilMisc.GetEnumFromDescription(typeof(Common.EnumGalleTorDataDeclarationRange), m_cbxStorageType.SelectedItem.ToString());
            }
            // A null result stops here, and nothing is added to the robot.
            m_gunData = m_ctrlGunDataEditor.ReadFromUiAndCreateGunData(m_gunName, range);
            if (m_gunData == null)
            {
                return;
            }

            SetBusyCursor();
            Robot.AddLocalData(m_gunData);
            RestoreCursor();
            m_btnOk.Enabled = false;
            m_btnDelete.Enabled = false;
            // InitUi reloads the gun list so the saved entry appears and the selection starts
            // over.
            InitUi();
        }
    }
}
