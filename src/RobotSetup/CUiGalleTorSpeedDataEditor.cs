/*
 * Edits the robot's named speed data through a form: a combo lists a fixed "Default value" entry
 * plus every speed data the robot reports, and picking or typing a name runs UpdateData, which
 * loads the four speed values and storage type and decides what may be edited. OK builds a new
 * speed data from the fields and adds it to the robot as local data, and Delete and Delete All
 * remove local entries by name. After each change InitUi runs again, re-reading the robot's data
 * and resetting the form, so the combo always mirrors what the robot holds.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.ComponentModel;
using TxEuGalleTor.OlpProxy;
using TxEuGalleTor.Common;
using Tecnomatix.Engineering;

namespace TxEuGalleTor.RobotSetup
{
    /// <summary>
    /// Builds on CUiGalleTorDataEditor, which supplies Robot, m_app, m_editStorageType and the
    /// cursor helpers used here; m_speedName and the combo contents are the state shared between
    /// the handlers.
    /// </summary>
    public class CUiGalleTorSpeedDataEditor : CUiGalleTorDataEditor
    {

        //***************************************************************************************

        private const decimal C_DECIMAL_UNDEFINED = -1m;

        //***************************************************************************************

        private System.Windows.Forms.Label m_lblTcpSpd;
        /// <summary>
        /// Each of the four speed fields uses C_DECIMAL_UNDEFINED as a "no value yet" marker, which
        /// the OK handler refuses to save.
        /// </summary>
        private System.Windows.Forms.NumericUpDown m_numTcpSpeed;
        private System.Windows.Forms.Label m_lblSpdData;
        private System.Windows.Forms.ComboBox m_cbxSpeed;
        private System.Windows.Forms.Label m_lblOrientation;
        private System.Windows.Forms.NumericUpDown m_numOrientation;
        private System.Windows.Forms.Label m_lblLinExt;
        private System.Windows.Forms.NumericUpDown m_numLinExt;
        private System.Windows.Forms.Label m_lblRotExt;
        private System.Windows.Forms.NumericUpDown m_numRotExt;
        private System.Windows.Forms.ComboBox m_cbxStorageType;
        private System.Windows.Forms.Label m_lblStorageType;
        private System.Windows.Forms.Button m_btnDeleteAll;
        private System.Windows.Forms.Button m_btnDelete;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Button m_btnOk;

        //***************************************************************************************

        private CApGalleTorSpeedData m_speedData;
        /// <summary>
        /// Name resolved by UpdateData from the combo; the OK and Delete handlers act on this name,
        /// not on the raw combo text.
        /// </summary>
        private string m_speedName;
        /// <summary>
        /// Everything Robot.GetAllAvailableSpeedData returned at the last InitUi, used only to fill
        /// the combo.
        /// </summary>
        private ArrayList m_allSpeedData;
        /// <summary>
        /// Subset of m_allSpeedData with an empty Module, i.e. the entries Delete All removes.
        /// </summary>
        private ArrayList m_localSpeedData;

        public CUiGalleTorSpeedDataEditor()
        {
        }

        /// <summary>
        /// InitUi runs here, so the form is populated as soon as it is built.
        /// </summary>
        public CUiGalleTorSpeedDataEditor(CApGalleTorRobotSetup app, bool editStorageType)
            : base(app, editStorageType)
        {
            m_speedData = null;
            InitUi();
        }

        /// <summary>
        /// Holds the speed data created by the last OK click; stays null until then and is not
        /// cleared by InitUi.
        /// </summary>
        public CApGalleTorSpeedData SpeedData { get { return m_speedData; } }

        //***************************************************************************************

        private void InitUi()
        {
            // Resets every control to a locked, empty state; nothing becomes editable until
            // UpdateData accepts a name.
            m_btnOk.Enabled = false;
            m_btnDelete.Enabled = false;
            m_btnDeleteAll.Enabled = false;
            m_lblSpdData.Text = "Select data";
            // Putting the sentinel in all four fields means that typing a new name right after a
            // reset leaves every field at -1, so OK would refuse it until real values are entered.
            m_numTcpSpeed.Value = C_DECIMAL_UNDEFINED;
            m_numOrientation.Value = C_DECIMAL_UNDEFINED;
            m_numLinExt.Value = C_DECIMAL_UNDEFINED;
            m_numRotExt.Value = C_DECIMAL_UNDEFINED;
            m_cbxStorageType.SelectedItem = EnumGalleTorDataDeclarationRange.UNDEFINED;
            m_numTcpSpeed.Enabled = false;
            m_numOrientation.Enabled = false;
            m_numLinExt.Enabled = false;
            m_numRotExt.Enabled = false;
            m_cbxStorageType.Enabled = false;

            // Re-reading the robot here is what makes additions and deletions show up after each
            // handler calls InitUi.
            m_allSpeedData = Robot.GetAllAvailableSpeedData();
            m_localSpeedData = new ArrayList();
            m_cbxSpeed.Text = string.Empty;
            m_speedName = string.Empty;
            m_cbxSpeed.Items.Clear();

            // This first entry is a text item, unlike the CComboDataItem entries below, and
            // UpdateData and the OK handler compare against the same literal string.
            m_cbxSpeed.Items.Add("Default value");
            foreach (CApGalleTorSpeedData speedData in m_allSpeedData)
            {
                CComboDataItem item = new CComboDataItem(speedData);
                m_cbxSpeed.Items.Add(item);

                // Only data with no Module counts as local; module data is listed but can never be
                // deleted or edited here.
                if (string.IsNullOrEmpty(speedData.Module))
                {
                    m_localSpeedData.Add(speedData);
                }
            }
            // Delete All stays disabled when the robot has no local speed data.
            if (m_localSpeedData.Count > 0)
            {
                m_btnDeleteAll.Enabled = true;
            }

            //speedData storage type
            StringCollection allStr = TxEuOlpUtil.COlpUtilMisc.GetAllDescriptions(typeof(EnumGalleTorDataDeclarationRange));
            // INLINE is never offered as a storage type, so the combo holds every other
            // declaration range description.
            allStr.Remove(TxEuOlpUtil.COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.INLINE));

            m_cbxStorageType.Items.Clear();
            foreach (string str in allStr)
            {
                m_cbxStorageType.Items.Add(str);
            }
            try
            {
                // Defaults the storage choice to CONST; any exception from the selection is
                // swallowed so a reset never fails.
                m_cbxStorageType.SelectedItem = TxEuOlpUtil.COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.CONST);
            }
            catch { }

        }

        /// <summary>
        /// Called on every text change and when the drop-down closes; locks all editing first and
        /// then re-enables it only when the name is valid and not module data.
        /// </summary>
        private void UpdateData()
        {
            bool isModuleData = false;
            m_speedName = m_cbxSpeed.Text;

            m_numTcpSpeed.Enabled = false;
            m_numOrientation.Enabled = false;
            m_numLinExt.Enabled = false;
            m_numRotExt.Enabled = false;
            m_btnOk.Enabled = false;
            m_btnDelete.Enabled = false;
            m_cbxStorageType.Enabled = false;

            // The default entry only displays 5, 500, 5000, 1000 and CONST; editing and OK stay
            // disabled, so these values are never saved from here.
            if (m_speedName == "Default value")
            {
                m_numTcpSpeed.Value = (decimal)5;
                m_numOrientation.Value = (decimal)500;
                m_numLinExt.Value = (decimal)5000;
                m_numRotExt.Value = (decimal)1000;
                m_cbxStorageType.SelectedItem = TxEuOlpUtil.COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.CONST);
            }
            else
            {
                CComboDataItem item = m_cbxSpeed.SelectedItem as CComboDataItem;
                // When a list item is selected but its text is not an acceptable data name, the
                // item's DataName is used instead.
                if ((item != null) && (!CGalleTorConst.C_REGEX_DATA_CHECK.IsMatch(m_speedName)))
                {
                    m_speedName = item.DataName;
                }
                // Only names matching C_REGEX_DATA_CHECK go further; anything else leaves the form
                // locked.
                Match match = CGalleTorConst.C_REGEX_DATA_CHECK.Match(m_speedName);
                if ((match != null) && match.Success)
                {
                    //Get existing data from the robot
                    CApGalleTorSpeedData speedData = Robot.GetSpeedDataByName(m_speedName);
                    // A valid name the robot does not know is treated as a new entry: the fields
                    // keep their current values and become editable.
                    if (speedData != null)
                    {
                        // Each value is set separately so a value outside a field's
                        // Minimum/Maximum, which makes NumericUpDown throw, skips only that field
                        // and the rest still load.
                        try
                        {
                            m_numTcpSpeed.Value = (decimal)speedData.VTcp;
                        }
                        catch { }
                        try
                        {
                            m_numOrientation.Value = (decimal)speedData.VOri;
                        }
                        catch { }
                        try
                        {
                            m_numLinExt.Value = (decimal)speedData.VLinExt;
                        }
                        catch { }
                        try
                        {
                            m_numRotExt.Value = (decimal)speedData.VRotExt;
                        }
                        catch { }

                        string storageTypeAsString = TxEuOlpUtil.COlpUtilMisc.GetDescription(speedData.DeclRange);
                        m_cbxStorageType.SelectedItem = storageTypeAsString;

                        // Data with a Module is shown but kept read-only, and Delete stays
                        // disabled for it.
                        if (!string.IsNullOrEmpty(speedData.Module))
                        {
                            isModuleData = true;
                        }

                    }
                    if (!isModuleData)
                    {
                        m_numTcpSpeed.Enabled = true;
                        m_numOrientation.Enabled = true;
                        m_numLinExt.Enabled = true;
                        m_numRotExt.Enabled = true;
                        m_btnOk.Enabled = true;
                        m_btnDelete.Enabled = true;
                        // The storage type is editable only when the base class was constructed
                        // with editStorageType true.
                        if (m_editStorageType)
                        {
                            m_cbxStorageType.Enabled = true;
                        }
                    }
                }
            }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // Any field still holding the -1 marker stops the save; in debug builds the assert
            // also fires.
            if (m_numTcpSpeed.Value.Equals(C_DECIMAL_UNDEFINED) ||
                m_numOrientation.Value.Equals(C_DECIMAL_UNDEFINED) ||
                m_numLinExt.Value.Equals(C_DECIMAL_UNDEFINED) ||
                m_numRotExt.Value.Equals(C_DECIMAL_UNDEFINED))
            {
                System.Diagnostics.Debug.Assert(false);
                return;
            }

            // Neither an empty name nor the default entry can be saved.
            if ((m_speedName == string.Empty) || (m_speedName == "Default value"))
            {
                return;
            }
            EnumGalleTorDataDeclarationRange storageType = EnumGalleTorDataDeclarationRange.CONST;
            // Maps the selected description back to its enum value; CONST is used when nothing is
            // selected.
            if (m_cbxStorageType.SelectedItem != null)
                storageType = (EnumGalleTorDataDeclarationRange)TxEuOlpUtil.COlpUtilMisc.GetEnumFromDescription(typeof(EnumGalleTorDataDeclarationRange), m_cbxStorageType.SelectedItem.ToString());

            // Values go from decimal to double in the new data object, which is kept in
            // m_speedData for the SpeedData property.
            m_speedData = new CApGalleTorSpeedData(m_speedName, m_app, storageType,
                (double)m_numTcpSpeed.Value, (double)m_numOrientation.Value,
                (double)m_numLinExt.Value, (double)m_numRotExt.Value);

            SetBusyCursor();

            // AddLocalData runs between the busy and restore cursor calls.
            Robot.AddLocalData(m_speedData);

            RestoreCursor();

            m_btnOk.Enabled = false;
            m_btnDelete.Enabled = false;

            // Resetting reloads the combo from the robot and clears m_speedName, so the new entry
            // appears in the list and the form returns to its locked state.
            InitUi();
        }

        private void m_btnDelete_Click(object sender, EventArgs e)
        {
            // Does nothing when no name has been resolved by UpdateData.
            if ((m_speedName == string.Empty) || (m_speedName == null))
            {
                return;
            }
            SetBusyCursor();

            // Removes by the resolved name, and the reset afterwards refreshes the list and the
            // local-data subset.
            Robot.RemoveLocalDataByName(m_speedName);

            RestoreCursor();

            InitUi();
        }

        private void DeleteAllClickCb(object sender, EventArgs e)
        {
            // Uses the local list captured at the last InitUi, so only entries without a Module
            // are removed.
            if (m_localSpeedData != null)
            {
                foreach (CApGalleTorSpeedData speed in m_localSpeedData)
                {
                    Robot.RemoveLocalDataByName(speed.Name);
                }
            }
            InitUi();
        }

        //***************************************************************************************
        private void m_cbxSpeed_TextChanged(object sender, EventArgs e)
        {
            // Typing a name and picking from the list both go through UpdateData.
            UpdateData();
        }

        private void m_cbxSpeed_DropDownClosed(object sender, EventArgs e)
        {
            UpdateData();
        }

        //***************************************************************************************
        protected override void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CUiGalleTorSpeedDataEditor));
            this.m_numTcpSpeed = new System.Windows.Forms.NumericUpDown();
            this.m_lblOrientation = new System.Windows.Forms.Label();
            this.m_lblTcpSpd = new System.Windows.Forms.Label();
            this.m_lblSpdData = new System.Windows.Forms.Label();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_cbxSpeed = new System.Windows.Forms.ComboBox();
            this.m_numOrientation = new System.Windows.Forms.NumericUpDown();
            this.m_lblLinExt = new System.Windows.Forms.Label();
            this.m_lblRotExt = new System.Windows.Forms.Label();
            this.m_numLinExt = new System.Windows.Forms.NumericUpDown();
            this.m_numRotExt = new System.Windows.Forms.NumericUpDown();
            this.m_btnDelete = new System.Windows.Forms.Button();
            this.m_cbxStorageType = new System.Windows.Forms.ComboBox();
            this.m_lblStorageType = new System.Windows.Forms.Label();
            this.m_btnDeleteAll = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_numTcpSpeed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numOrientation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numLinExt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numRotExt)).BeginInit();
            this.SuspendLayout();
            // 
            // m_numTcpSpeed
            // 
            resources.ApplyResources(this.m_numTcpSpeed, "m_numTcpSpeed");
            this.m_numTcpSpeed.DecimalPlaces = 2;
            this.m_numTcpSpeed.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
            this.m_numTcpSpeed.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.m_numTcpSpeed.Name = "m_numTcpSpeed";
            this.m_numTcpSpeed.Value = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            // 
            // m_lblOrientation
            // 
            resources.ApplyResources(this.m_lblOrientation, "m_lblOrientation");
            this.m_lblOrientation.Name = "m_lblOrientation";
            // 
            // m_lblTcpSpd
            // 
            resources.ApplyResources(this.m_lblTcpSpd, "m_lblTcpSpd");
            this.m_lblTcpSpd.Name = "m_lblTcpSpd";
            // 
            // m_lblSpdData
            // 
            resources.ApplyResources(this.m_lblSpdData, "m_lblSpdData");
            this.m_lblSpdData.Name = "m_lblSpdData";
            // 
            // m_btnOk
            // 
            resources.ApplyResources(this.m_btnOk, "m_btnOk");
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Click += new System.EventHandler(this.CloseClickCb);
            // 
            // m_cbxSpeed
            // 
            resources.ApplyResources(this.m_cbxSpeed, "m_cbxSpeed");
            this.m_cbxSpeed.Name = "m_cbxSpeed";
            this.m_cbxSpeed.DropDownClosed += new System.EventHandler(this.m_cbxSpeed_DropDownClosed);
            this.m_cbxSpeed.TextChanged += new System.EventHandler(this.m_cbxSpeed_TextChanged);
            // 
            // m_numOrientation
            // 
            resources.ApplyResources(this.m_numOrientation, "m_numOrientation");
            this.m_numOrientation.DecimalPlaces = 2;
            this.m_numOrientation.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
            this.m_numOrientation.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.m_numOrientation.Name = "m_numOrientation";
            this.m_numOrientation.Value = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            // 
            // m_lblLinExt
            // 
            resources.ApplyResources(this.m_lblLinExt, "m_lblLinExt");
            this.m_lblLinExt.Name = "m_lblLinExt";
            // 
            // m_lblRotExt
            // 
            resources.ApplyResources(this.m_lblRotExt, "m_lblRotExt");
            this.m_lblRotExt.Name = "m_lblRotExt";
            // 
            // m_numLinExt
            // 
            resources.ApplyResources(this.m_numLinExt, "m_numLinExt");
            this.m_numLinExt.DecimalPlaces = 2;
            this.m_numLinExt.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
            this.m_numLinExt.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.m_numLinExt.Name = "m_numLinExt";
            this.m_numLinExt.Value = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            // 
            // m_numRotExt
            // 
            resources.ApplyResources(this.m_numRotExt, "m_numRotExt");
            this.m_numRotExt.DecimalPlaces = 2;
            this.m_numRotExt.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
            this.m_numRotExt.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.m_numRotExt.Name = "m_numRotExt";
            this.m_numRotExt.Value = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            // 
            // m_btnDelete
            // 
            resources.ApplyResources(this.m_btnDelete, "m_btnDelete");
            this.m_btnDelete.Name = "m_btnDelete";
            this.m_btnDelete.Click += new System.EventHandler(this.m_btnDelete_Click);
            // 
            // m_cbxStorageType
            // 
            resources.ApplyResources(this.m_cbxStorageType, "m_cbxStorageType");
            this.m_cbxStorageType.Name = "m_cbxStorageType";
            // 
            // m_lblStorageType
            // 
            resources.ApplyResources(this.m_lblStorageType, "m_lblStorageType");
            this.m_lblStorageType.Name = "m_lblStorageType";
            // 
            // m_btnDeleteAll
            // 
            resources.ApplyResources(this.m_btnDeleteAll, "m_btnDeleteAll");
            this.m_btnDeleteAll.Name = "m_btnDeleteAll";
            this.m_btnDeleteAll.Click += new System.EventHandler(this.DeleteAllClickCb);
            // 
            // CUiGalleTorSpeedDataEditor
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_btnDeleteAll);
            this.Controls.Add(this.m_cbxStorageType);
            this.Controls.Add(this.m_lblStorageType);
            this.Controls.Add(this.m_btnDelete);
            this.Controls.Add(this.m_numRotExt);
            this.Controls.Add(this.m_numLinExt);
            this.Controls.Add(this.m_lblRotExt);
            this.Controls.Add(this.m_lblLinExt);
            this.Controls.Add(this.m_numOrientation);
            this.Controls.Add(this.m_cbxSpeed);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_lblOrientation);
            this.Controls.Add(this.m_numTcpSpeed);
            this.Controls.Add(this.m_lblTcpSpd);
            this.Controls.Add(this.m_lblSpdData);
            this.Controls.Add(this.m_btnCancel);
            this.Name = "CUiGalleTorSpeedDataEditor";
            ((System.ComponentModel.ISupportInitialize)(this.m_numTcpSpeed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numOrientation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numLinExt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numRotExt)).EndInit();
            this.ResumeLayout(false);

        }
        //***************************************************************************************
    }
}
