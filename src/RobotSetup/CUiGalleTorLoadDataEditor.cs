/*
 * A dialog for viewing and editing the robot's declared loaddata. It lists every load returned by
 * Robot and shows the one picked in the combo box in the embedded editor control. It can save the
 * edited values as local data with a chosen storage type, or delete one or all local entries.
 * InitUi fills the list and disables the action buttons. Each change to the combo text runs
 * UpdateData, which resolves m_loadName and enables editing only for local or not-yet-declared
 * names. OK, Delete and Delete All use that name or the local list and then call InitUi again to
 * reload everything.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using TxEuOlpUtil;
using TxEuGalleTor.Common;

namespace TxEuGalleTor.RobotSetup
{
    /// <summary> opens a dialog to allow editing of declared ABB rapid loaddatas  </summary>
    public class CUiGalleTorLoadDataEditor : CUiGalleTorDataEditor
    {
        /// <summary> holds current load data </summary>
        private    CApGalleTorLoadData     m_loadData = null;
        /// <summary>
        /// Name resolved by UpdateData from the combo box and used by OK and Delete; it is cleared
        /// on every list refill, so both buttons do nothing until a new selection is made.
        /// </summary>
        private    string                     m_loadName;

        // holds a list of all available loadData
        private    ArrayList                  m_allLoadData;
        /// <summary>
        /// Subset of m_allLoadData whose Module is empty, rebuilt on each fill; Delete All removes
        /// exactly these entries.
        /// </summary>
        private    ArrayList                  m_localLoadData;

        #region controls
        private Label             m_lblSelectedLoad;
        private ComboBox          m_cbxSelectedLoad;
        private Button            m_btnCancel;
        private Button            m_btnDelete;
        private Button            m_btnOk;
        private Label             m_lblStorageType;
        private Button            m_btnDeleteAll;
        private ComboBox          m_cbxStorageType;
        private CCtrlGalleTorLoadDataEditor  m_ctrlLoadDataEditor;
        #endregion

        public CUiGalleTorLoadDataEditor()
        {
        }

        /// <summary> non modal dialog constructor - is displayed even if the main dialog is busy    </summary>
        public CUiGalleTorLoadDataEditor(CApGalleTorRobotSetup app, bool editStorageType) : base(app, editStorageType)
        {
            m_loadData = null;

            InitUi();
            SemiModal = false; // for non modal dialog is should not be possible to open another non modal dialog
        }

        // close the dialog
        void CloseClickCb(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary> Initialize form item and child items - does not require or use UiHost resources    </summary>
        protected override void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new
                System.ComponentModel.ComponentResourceManager(typeof(CUiGalleTorLoadDataEditor));
            this.m_lblSelectedLoad = new System.Windows.Forms.Label();
            this.m_cbxSelectedLoad = new System.Windows.Forms.ComboBox();
            this.m_btnDelete = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_lblStorageType = new System.Windows.Forms.Label();
            this.m_cbxStorageType = new System.Windows.Forms.ComboBox();
            this.m_btnDeleteAll = new System.Windows.Forms.Button();
            this.m_ctrlLoadDataEditor = new TxEuGalleTor.RobotSetup.CCtrlGalleTorLoadDataEditor();
            this.SuspendLayout();
            // 
            // m_lblSelectedLoad
            // 
            resources.ApplyResources(this.m_lblSelectedLoad, "m_lblSelectedLoad");
            this.m_lblSelectedLoad.Name = "m_lblSelectedLoad";
            // 
            // m_cbxSelectedLoad
            // 
            resources.ApplyResources(this.m_cbxSelectedLoad, "m_cbxSelectedLoad");
            this.m_cbxSelectedLoad.Name = "m_cbxSelectedLoad";
            this.m_cbxSelectedLoad.DropDownClosed += new System.EventHandler(this.m_cbxSelectedLoad_DropDownClosed);
            this.m_cbxSelectedLoad.TextChanged += new System.EventHandler(this.m_cbxSelectedLoad_TextChanged);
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
            // m_btnDeleteAll
            // 
            resources.ApplyResources(this.m_btnDeleteAll, "m_btnDeleteAll");
            this.m_btnDeleteAll.Name = "m_btnDeleteAll";
            this.m_btnDeleteAll.Click += new System.EventHandler(this.DeleteAllClickCb);
            // 
            // m_ctrlLoadDataEditor
            // 
            resources.ApplyResources(this.m_ctrlLoadDataEditor, "m_ctrlLoadDataEditor");
            this.m_ctrlLoadDataEditor.Name = "m_ctrlLoadDataEditor";
            // 
            // CUiGalleTorLoadDataEditor
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_ctrlLoadDataEditor);
            this.Controls.Add(this.m_btnDeleteAll);
            this.Controls.Add(this.m_lblStorageType);
            this.Controls.Add(this.m_cbxStorageType);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnDelete);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_lblSelectedLoad);
            this.Controls.Add(this.m_cbxSelectedLoad);
            this.Name = "CUiGalleTorLoadDataEditor";
            this.ResumeLayout(false);

        }

        /// <summary> initialize the UI  </summary>
        private void InitUi()
        {
            // Buttons start disabled on every (re)initialisation; UpdateData re-enables them only
            // for an editable selection.
            m_btnOk.Enabled = false;
            m_btnDelete.Enabled = false;
            m_btnDeleteAll.Enabled = false;

            m_ctrlLoadDataEditor.Init(App);
            FillAvailableLoadsCombo();

            // initializing StorageType ComboBox
            StringCollection storageTypes = COlpUtilMisc.GetAllDescriptions(typeof(EnumGalleTorDataDeclarationRange));
            // INLINE is removed, so it is never offered as a storage type for a saved load.
            storageTypes.Remove(COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.INLINE));
            m_cbxStorageType.Items.Clear();
            foreach (string type in storageTypes)
            {
                m_cbxStorageType.Items.Add(type);
            }
            // Any exception from preselecting PERS is swallowed, leaving the storage combo without
            // a forced selection.
            try
            {
                m_cbxStorageType.SelectedItem = COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.PERS);
            }
            catch { }
        }

        /// <summary> fill the available loads combo box </summary>
        private void FillAvailableLoadsCombo()
        {
            m_cbxSelectedLoad.Items.Clear();
            m_cbxSelectedLoad.BeginUpdate();

            // retrieve all available loaddatas
            m_allLoadData = Robot.GetAllAvailableLoadData();
            m_localLoadData = new ArrayList();

            // clean UI    
            m_cbxSelectedLoad.Text = "";
            // Clearing the name here keeps OK and Delete from acting on a load that may no longer
            // exist after the reload.
            this.m_loadName = "";
            m_cbxSelectedLoad.Items.Clear();
            // Sentinel first entry; UpdateData and the OK handler compare against this exact
            // string.
            m_cbxSelectedLoad.Items.Add("Default value");

            // display all loads in combobox
            foreach (CApGalleTorLoadData loadData in m_allLoadData)
            {
                // Each load is wrapped so that UpdateData can read its DataName back from the
                // selected item.
                m_cbxSelectedLoad.Items.Add(new CComboDataItem(loadData));

                // fill list with all local loadDatas
                if (string.IsNullOrEmpty(loadData.Module))
                {
                    // A load with no owning module counts as local and may be deleted.
                    m_localLoadData.Add(loadData);
                }
            }

            // enable button if there are local loadDatas to delete
            if (m_localLoadData.Count > 0)
            {
                // Delete All was disabled in InitUi, so it stays disabled when the robot has no
                // local loads.
                m_btnDeleteAll.Enabled = true;
            }
            m_cbxSelectedLoad.EndUpdate();
        }

        /// <summary> update all controls </summary>
        private void UpdateData()
        {
            Match regexMatch;
            bool   isRemote = false;

            m_loadName = m_cbxSelectedLoad.Text;
            // Both buttons are reset on every call and re-enabled only at the end for a valid,
            // non-remote name.
            m_btnOk.Enabled = false;
            m_btnDelete.Enabled = false;

            // default entry selected. Display default load
            if (m_loadName == "Default value")
            {
                // The default entry shows a fixed PERS loaddata; the early return keeps OK and
                // Delete disabled for it.
                m_ctrlLoadDataEditor.DisplayLoadStructData(
                    new CApGalleTorLoadData("PERS loaddata Default:=[0.001,[0,0,0.001],[1,0,0,0],0,0,0];", "", m_app));

                m_cbxStorageType.SelectedItem = COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.PERS);
                return;
            }

            CComboDataItem cdi = m_cbxSelectedLoad.SelectedItem as CComboDataItem;
            // When an item is selected and its display text fails the data-name check, the item's
            // DataName is used instead of the combo text.
            if ((cdi != null) && !CGalleTorConst.C_REGEX_DATA_CHECK.IsMatch(m_loadName))
            {
                m_loadName = cdi.DataName;
            }
            regexMatch = CGalleTorConst.C_REGEX_DATA_CHECK.Match(m_loadName);
            if (regexMatch != null && regexMatch.Success) 
            {
                // A null result means the valid name is not declared yet; isRemote stays false, so
                // the fields are enabled and OK will create a new load with that name.
                CApGalleTorLoadData loadData = Robot.GetLoadDataByName(m_loadName);
                if (loadData != null)
                {
                    // assure the correct storagetype is selected
                    m_ctrlLoadDataEditor.DisplayLoadStructData(loadData);
                    m_cbxStorageType.SelectedItem = COlpUtilMisc.GetDescription(loadData.DeclRange);

                    // remote loaddatas can not be edited or deleted. 
                    if (!string.IsNullOrEmpty(loadData.Module))
                    {
                        // Loads owned by a module leave all buttons disabled.
                        isRemote = true;
                    }
                }
                if (!isRemote)
                {
                    m_ctrlLoadDataEditor.Enabled = true;
                    m_btnOk.Enabled = true;
                    m_btnDelete.Enabled = true;
                    // The storage type is only editable when the dialog was created with
                    // editStorageType.
                    if (m_editStorageType)
                    {
                        m_cbxStorageType.Enabled = true;
                    }
                }
            }
        }

        /// <summary> callback for text is changed in combobox  </summary>
        void m_cbxSelectedLoad_TextChanged(object sender, EventArgs e)
        {
            UpdateData();
        }

        ///<summary> callback for drop down is closed in combobox </summary>
        private void m_cbxSelectedLoad_DropDownClosed(object sender, EventArgs e)
        {
            UpdateData();
        }

        /// <summary> callback for delete loadData  </summary>
        void DeleteClickCb(object sender, EventArgs e)
        {
            // remove local loaddata by name
            if (m_loadName == "" || m_loadName == null)
            {
                return;
            }
            // InitUi afterwards reloads the list, so the deleted entry disappears and the
            // selection is cleared.
            Robot.RemoveLocalDataByName(m_loadName);
            InitUi();
        }

        /// <summary> callback for ok button  </summary>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // Ignores an empty name and the default entry, neither of which may be stored.
            if (m_loadName == "" || m_loadName == "Default value")
            {
                return;
            }
            // PERS is the fallback when no storage type is selected.
            EnumGalleTorDataDeclarationRange storageType = EnumGalleTorDataDeclarationRange.PERS;
            if (m_cbxStorageType.SelectedItem != null)
            {
                storageType = (EnumGalleTorDataDeclarationRange)COlpUtilMisc.GetEnumFromDescription(typeof(EnumGalleTorDataDeclarationRange), m_cbxStorageType.SelectedItem.ToString());
            }
            m_loadData = m_ctrlLoadDataEditor.ReadFromUiAndCreateLoadData(m_loadName, storageType);
            // A null result from the editor control means no load was built; the dialog keeps its
            // current state.
            if (m_loadData == null)
            {
                return;
            }

            Robot.AddLocalData(m_loadData);

            m_cbxStorageType.Enabled = false;
            m_btnOk.Enabled = false;
            m_btnDelete.Enabled = false;
            // Reloading makes the new or replaced entry appear in the list and resets the
            // selection.
            InitUi();
        }

        ///<summary>  callback for deleteAll button </summary>
        private void DeleteAllClickCb(object sender, EventArgs e)
        {
            // remove all locally stored loads
            if (m_localLoadData != null)
            {
                // Iterates the local list gathered at the last fill; InitUi below rebuilds it from
                // the robot.
                foreach (CApGalleTorLoadData loadData in m_localLoadData)
                {
                    Robot.RemoveLocalDataByName(loadData.Name);
                }
            }
            InitUi();
        }
    }
}
