/*
 * Edits the robot's named spot data in a form whose parameter fields live in a separate
 * CCtrlGalleTorSpotParametersEditor control. The gun type, servo or pneumatic, starts from whether
 * the robot has a servo gun, can be switched by the two radio buttons, and is passed to the
 * parameter control on every reset. Choosing or typing a name runs UpdateData, which shows the
 * robot's existing values and enables editing only for valid names that are not module data and
 * whose parameters are all set. OK asks the parameter control to build the spot data and adds it
 * to the robot; Delete removes it by name; both then reset through InitUi.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Xml.Serialization;
using TxEuGalleTor.OlpProxy;
using TxEuGalleTor.Common;
using Tecnomatix.Engineering;
using TxEuOlpUtil;
using System.Collections.Specialized;

namespace TxEuGalleTor.RobotSetup
{
    /// <summary>
    /// Shares the base editor's Robot, App, m_app, m_editStorageType and cursor helpers.
    /// </summary>
    public class CUiGalleTorSpotDataEditor : CUiGalleTorDataEditor
    {
        private System.Windows.Forms.Label m_lblSpotData;
        private CApGalleTorSpotData m_spotData;
        /// <summary>
        /// Current gun type; every reset passes it through InitUi to the parameter control.
        /// </summary>
        private bool m_isServoGun;
        /// <summary>
        /// Name resolved by UpdateData; used by the OK and Delete handlers.
        /// </summary>
        private string m_spotName;
        private CCtrlGalleTorSpotParametersEditor m_ctrlSpotDataEditor;

        /// <summary>
        /// The starting gun type is servo exactly when the robot's ServoGun is not null.
        /// </summary>
        public CUiGalleTorSpotDataEditor(CApGalleTorRobotSetup app, bool editStorageType)
            : base(app, editStorageType)
        {
            m_spotData = null;
            if (m_app.RobotSystem.Robot.ServoGun == null)
            {
                m_isServoGun = false;
            }
            else
            {
                m_isServoGun = true;
            }
            InitUi(m_isServoGun);
        }


        /// <summary>
        /// Both gun radio buttons share the SetServoOrPneumaticGun handler, and the spot combo
        /// raises UpdateData on text change and drop-down close.
        /// </summary>
        protected override void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CUiGalleTorSpotDataEditor));
            this.m_lblSpotData = new System.Windows.Forms.Label();
            this.m_cbxSpot = new System.Windows.Forms.ComboBox();
            this.m_btnDelete = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_ctrlSpotDataEditor = new CCtrlGalleTorSpotParametersEditor();
            this.m_rbnServoGun = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.m_rbnPneumaticGun = new System.Windows.Forms.RadioButton();
            this.m_lblStorageType = new System.Windows.Forms.Label();
            this.m_cbxStorageType = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // m_lblSpotData
            // 
            resources.ApplyResources(this.m_lblSpotData, "m_lblSpotData");
            this.m_lblSpotData.Name = "m_lblSpotData";
            // 
            // m_cbxSpot
            // 
            resources.ApplyResources(this.m_cbxSpot, "m_cbxSpot");
            this.m_cbxSpot.Name = "m_cbxSpot";
            this.m_cbxSpot.DropDownClosed += new System.EventHandler(this.m_cbxSpot_DropDownClosed);
            this.m_cbxSpot.TextChanged += new System.EventHandler(this.m_cbxSpot_TextChanged);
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
            // m_ctrlSpotDataEditor
            // 
            resources.ApplyResources(this.m_ctrlSpotDataEditor, "m_ctrlSpotDataEditor");
            this.m_ctrlSpotDataEditor.Name = "m_ctrlSpotDataEditor";
            this.m_ctrlSpotDataEditor.Title = "Spot Parameters";
            // 
            // m_rbnServoGun
            // 
            resources.ApplyResources(this.m_rbnServoGun, "m_rbnServoGun");
            this.m_rbnServoGun.Name = "m_rbnServoGun";
            this.m_rbnServoGun.CheckedChanged += new System.EventHandler(this.SetServoOrPneumaticGun);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_rbnPneumaticGun
            // 
            resources.ApplyResources(this.m_rbnPneumaticGun, "m_rbnPneumaticGun");
            this.m_rbnPneumaticGun.Name = "m_rbnPneumaticGun";
            this.m_rbnPneumaticGun.CheckedChanged += new System.EventHandler(this.SetServoOrPneumaticGun);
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
            // CUiGalleTorSpotDataEditor
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_lblStorageType);
            this.Controls.Add(this.m_cbxStorageType);
            this.Controls.Add(this.m_rbnPneumaticGun);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_rbnServoGun);
            this.Controls.Add(this.m_ctrlSpotDataEditor);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnDelete);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_lblSpotData);
            this.Controls.Add(this.m_cbxSpot);
            this.Name = "CUiGalleTorSpotDataEditor";
            this.ResumeLayout(false);
        }

        private void InitUi(bool isServoGun)
        {
            // Every reset locks OK, Delete and the storage type until UpdateData accepts a name.
            m_btnOk.Enabled = false;
            m_btnDelete.Enabled = false;
            m_cbxStorageType.Enabled = false;

            // A Checked value that changes raises CheckedChanged, whose handler
            // SetServoOrPneumaticGun calls InitUi too, so this method can run nested.
            if (isServoGun)
            {
                m_rbnServoGun.Checked = true;
                m_rbnPneumaticGun.Checked = false;
            }
            else
            {
                m_rbnServoGun.Checked = false;
                m_rbnPneumaticGun.Checked = true;
            }
            // Reinitialises the parameter control for the gun type and reloads the combo from the
            // robot.
            InitSpotData(isServoGun);

            //spotData storage type
            StringCollection allStr = TxEuOlpUtil.COlpUtilMisc.GetAllDescriptions(typeof(EnumGalleTorDataDeclarationRange));
            // INLINE is left out of the storage choices, as in the speed editor.
            allStr.Remove(TxEuOlpUtil.COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.INLINE));

            m_cbxStorageType.Items.Clear();
            foreach (string str in allStr)
            {
                m_cbxStorageType.Items.Add(str);
            }
            try
            {
                // Spot data defaults to PERS storage; a failed selection is ignored.
                m_cbxStorageType.SelectedItem = TxEuOlpUtil.COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.PERS);
            }
            catch { }
        }

        private void FillAvailableSpotCombo(ArrayList allSpotData)
        {
            m_cbxSpot.Items.Clear();
            m_cbxSpot.BeginUpdate();
            // Clearing the text raises TextChanged, so UpdateData runs here and locks the form.
            m_cbxSpot.Text = string.Empty;
            m_spotName = string.Empty;
            m_cbxSpot.Items.Clear();
            m_cbxSpot.Items.Add("Default value");
            foreach (object sd in allSpotData)
            {
                // Every entry from the robot must be a CApGalleTorSpotData, or this cast throws.
                CComboDataItem item = new CComboDataItem((CApGalleTorSpotData)sd);
                m_cbxSpot.Items.Add(item);
            }
            m_cbxSpot.EndUpdate();
        }

        private void InitSpotData(bool isServoGun)
        {
            // The parameter control must be told the gun type before any data is shown in it.
            m_ctrlSpotDataEditor.Init(this.App, isServoGun);
            ArrayList allSpotData = Robot.GetAllAvailableSpotData();
            FillAvailableSpotCombo(allSpotData);
        }
 

        /// <summary>
        /// Locks editing first, then re-enables it only for a valid name.
        /// </summary>
        private void UpdateData()
        {
            bool isModuleData = false;
            m_spotName = m_cbxSpot.Text;
            m_ctrlSpotDataEditor.Enabled = false;
            m_btnOk.Enabled = false;
            m_btnDelete.Enabled = false;
            m_cbxStorageType.Enabled = false;

            if (m_spotName == "Default value")
            {
                // The default entry is displayed by passing null to the parameter control; editing
                // stays locked so it is never saved.
                m_ctrlSpotDataEditor.DisplayParameters(null);
                m_cbxStorageType.SelectedItem = TxEuOlpUtil.COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.PERS);
            }
            else
            {
                CComboDataItem item = m_cbxSpot.SelectedItem as CComboDataItem;
                // When a list item is selected but its text is not an acceptable data name, the
                // item's DataName is used.
                if ((item != null) && (!CGalleTorConst.C_REGEX_DATA_CHECK.IsMatch(m_spotName)))
                {
                    m_spotName = item.DataName;
                }
                Match match = CGalleTorConst.C_REGEX_DATA_CHECK.Match(m_spotName);
                if ((match != null) && match.Success)
                {
                    //Get exisiting data from the robot
                    CApGalleTorSpotData spotData = Robot.GetSpotDataByName(m_spotName);
                    if (spotData != null)
                    {
                        // Existing data fills the parameter control, and its storage type is shown
                        // in the combo.
                        m_ctrlSpotDataEditor.DisplayParameters(spotData);

                        string storageTypeAsString = TxEuOlpUtil.COlpUtilMisc.GetDescription(spotData.DeclRange);
                        m_cbxStorageType.SelectedItem = storageTypeAsString;

                        if (!string.IsNullOrEmpty(spotData.Module))
                        {
                            isModuleData = true;
                        }

                    }
                    // Unlike the speed editor, a valid new or local name is editable only when the
                    // parameter control reports all parameters set.
                    if (!isModuleData && (m_ctrlSpotDataEditor.AllParametersSet()))
                    {
                        m_ctrlSpotDataEditor.Enabled = true;
                        m_btnOk.Enabled = true;
                        m_btnDelete.Enabled = true;
                        if (m_editStorageType)
                        {
                            m_cbxStorageType.Enabled = true;
                        }
                    }
                }
            }
        }

        //***************************************************************************************
        private void m_cbxSpot_TextChanged(object sender, EventArgs e)
        {
            UpdateData();
        }

        private void m_cbxSpot_DropDownClosed(object sender, EventArgs e)
        {
            UpdateData();

        }

        //***************************************************************************************                
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // Neither an empty name nor the default entry can be saved.
            if ((m_spotName == string.Empty) || (m_spotName == "Default value"))
            {
                return;
            }
            // PERS is used when no storage type is selected.
            EnumGalleTorDataDeclarationRange storageType = EnumGalleTorDataDeclarationRange.PERS;
            if (m_cbxStorageType.SelectedItem != null)
                storageType = (EnumGalleTorDataDeclarationRange)TxEuOlpUtil.COlpUtilMisc.GetEnumFromDescription(typeof(EnumGalleTorDataDeclarationRange), m_cbxStorageType.SelectedItem.ToString());

            // The parameter control reads its own fields and returns null when it cannot build the
            // data, in which case nothing is added.
            m_spotData = m_ctrlSpotDataEditor.ReadFromUiAndCreateSpotData(m_spotName, storageType);
            if (m_spotData == null)
            {
                return;
            }

            SetBusyCursor();

            Robot.AddLocalData(m_spotData);

            RestoreCursor();

            m_btnOk.Enabled = false;
            m_btnDelete.Enabled = false;

            // Resets with the current gun type so the list shows the new entry.
            InitUi(m_isServoGun);
        }

        private void DeleteClickCb(object sender, EventArgs e)
        {
            // Does nothing when no name has been resolved by UpdateData.
            if ((m_spotName == string.Empty) || (m_spotName == null))
            {
                return;
            }
            SetBusyCursor();

            Robot.RemoveLocalDataByName(m_spotName);

            RestoreCursor();

            InitUi(m_isServoGun);

        }

        /// <summary>
        /// Runs for both radio buttons; whichever is checked sets m_isServoGun, and the reset
        /// reinitialises the parameter control for that gun type and reloads the list.
        /// </summary>
        private void SetServoOrPneumaticGun(object sender, EventArgs e)
        {
            if (m_rbnPneumaticGun.Checked)
            {
                m_isServoGun = false;
            }
            if (m_rbnServoGun.Checked)
            {
                m_isServoGun = true;
            }

            InitUi(m_isServoGun);
        }
        #region Private members

        private System.Windows.Forms.Label label1;

        private System.Windows.Forms.ComboBox m_cbxSpot;

        private System.Windows.Forms.RadioButton m_rbnServoGun;
        private System.Windows.Forms.RadioButton m_rbnPneumaticGun;

        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Button m_btnDelete;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Label m_lblStorageType;
        private System.Windows.Forms.ComboBox m_cbxStorageType;

        #endregion

    }
}
