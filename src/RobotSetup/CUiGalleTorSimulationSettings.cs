/*
 * Shows and edits the simulation settings of the robot held by a CApGalleTorRobotSetup: RRS debug
 * mode, tip wear offset, skipping weld simulation, payload in wrist coordinates and conveyor
 * position. The constructor builds the controls, then InitUi loads the robot's values and enables
 * controls by controller version. Every change handler enables OK, and the OK handler writes the
 * combo, tip wear and check box values back to the robot before closing. Conveyor position edits
 * and the reset button write to the conveyors at once and refresh the display, without waiting for
 * OK.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Tecnomatix.Engineering;
using TxEuGalleTor.Common;
using TxEuOlpUtil;


namespace TxEuGalleTor.RobotSetup
{
    public class CUiGalleTorSimulationSettings : CUiOlpUtilTxForm
    {
        /// <summary>
        /// These indexes follow the order of the three resource strings added to the combo in
        /// InitializeComponent; InitializeCombos and the OK handler map them to and from
        /// TxRRSDebugOption.
        /// </summary>
        private const int C_INDEX_RRS_OFF = 0;
        private const int C_INDEX_RRS_ON_FORMATTED = 1;
        private const int C_INDEX_RRS_ON_HEXA = 2;

        private const int C_INDEX_TIP_WEAR_OFFSET_DEFAULT = 0;
        private const int C_INDEX_TIP_WEAR_OFFSET_MIN = 1;
        private const int C_INDEX_TIP_WEAR_OFFSET_MAX = 2;

        private System.ComponentModel.Container components;
        private Button m_btnClose;
        private ComboBox m_cbxRrsDebug;
        private Label m_lblRrsDebug;
        private Button m_btnOK;
        private Button m_btnResetConveyorPosition;
        private CheckBox m_chkTipWear;
        private CCtrlOlpUtilNumericUpDown m_numTipWearOffset;
        private Label m_lblMm;
        private Button m_btnDeviceMapping;
        private CApGalleTorRobotSetup m_app;
        private CheckBox m_chkSkipWeldSimulation;
        private GroupBox m_gbxConveyor;
        private Label m_lblCurrentPosition;
        private CCtrlOlpUtilNumericUpDown m_numCurrentPosition;
        private CheckBox m_chkLoadInWrist;
        /// <summary>
        /// Created on first use and reused until the user closes it and it is disposed.
        /// </summary>
        private CUiGalleTorDeviceMapping m_dlgDeviceMapping;

        public CUiGalleTorSimulationSettings(CApGalleTorRobotSetup app)
        {
            InitializeComponent();

            m_app = app;
            m_btnOK.Enabled = false;
            // The conveyor group is usable only when the robot has at least one conveyor and the
            // first is LINEAR; with any other type InitUi still fills in the position, but it
            // cannot be edited.
            m_gbxConveyor.Enabled = (m_app.Robot.NumConveyors > 0) && (m_app.Robot.FirstConveyor.Type == EnumOlpUtilConveyorType.LINEAR);

            // Runs after m_app is set, because every value it loads is read from m_app.Robot.
            InitUi();
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }                
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CUiGalleTorSimulationSettings));
            this.m_btnClose = new System.Windows.Forms.Button();
            this.m_cbxRrsDebug = new System.Windows.Forms.ComboBox();
            this.m_lblRrsDebug = new System.Windows.Forms.Label();
            this.m_btnOK = new System.Windows.Forms.Button();
            this.m_btnResetConveyorPosition = new System.Windows.Forms.Button();
            this.m_chkTipWear = new System.Windows.Forms.CheckBox();
            this.m_numTipWearOffset = new TxEuOlpUtil.CCtrlOlpUtilNumericUpDown();
            this.m_lblMm = new System.Windows.Forms.Label();
            this.m_btnDeviceMapping = new System.Windows.Forms.Button();
            this.m_chkSkipWeldSimulation = new System.Windows.Forms.CheckBox();
            this.m_gbxConveyor = new System.Windows.Forms.GroupBox();
            this.m_lblCurrentPosition = new System.Windows.Forms.Label();
            this.m_numCurrentPosition = new TxEuOlpUtil.CCtrlOlpUtilNumericUpDown();
            this.m_chkLoadInWrist = new System.Windows.Forms.CheckBox();
            this.m_numTipWearOffset.BeginInit();
            this.m_gbxConveyor.SuspendLayout();
            this.m_numCurrentPosition.BeginInit();
            this.SuspendLayout();
            // 
            // m_btnClose
            // 
            resources.ApplyResources(this.m_btnClose, "m_btnClose");
            this.m_btnClose.Name = "m_btnClose";
            this.m_btnClose.Click += new System.EventHandler(this.CloseClickCb);
            // 
            // m_cbxRrsDebug
            // 
            resources.ApplyResources(this.m_cbxRrsDebug, "m_cbxRrsDebug");
            this.m_cbxRrsDebug.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbxRrsDebug.Items.AddRange(new object[] {
            resources.GetString("m_cbxRrsDebug.Items"),
            resources.GetString("m_cbxRrsDebug.Items1"),
            resources.GetString("m_cbxRrsDebug.Items2")});
            this.m_cbxRrsDebug.Name = "m_cbxRrsDebug";
            this.m_cbxRrsDebug.SelectionChangeCommitted += new System.EventHandler(this.RrsDebugValueChangedCb);
            // 
            // m_lblRrsDebug
            // 
            resources.ApplyResources(this.m_lblRrsDebug, "m_lblRrsDebug");
            this.m_lblRrsDebug.Name = "m_lblRrsDebug";
            // 
            // m_btnOK
            // 
            resources.ApplyResources(this.m_btnOK, "m_btnOK");
            this.m_btnOK.Name = "m_btnOK";
            this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
            // 
            // m_btnResetConveyorPosition
            // 
            resources.ApplyResources(this.m_btnResetConveyorPosition, "m_btnResetConveyorPosition");
            this.m_btnResetConveyorPosition.Name = "m_btnResetConveyorPosition";
            this.m_btnResetConveyorPosition.Click += new System.EventHandler(this.OnResetConveyorPositionClickCb);
            // 
            // m_chkTipWear
            // 
            resources.ApplyResources(this.m_chkTipWear, "m_chkTipWear");
            this.m_chkTipWear.Name = "m_chkTipWear";
            this.m_chkTipWear.UseVisualStyleBackColor = true;
            this.m_chkTipWear.CheckedChanged += new System.EventHandler(this.TipWearCheckedChanged);
            // 
            // m_numTipWearOffset
            // 
            resources.ApplyResources(this.m_numTipWearOffset, "m_numTipWearOffset");
            this.m_numTipWearOffset.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.m_numTipWearOffset.Name = "m_numTipWearOffset";
            this.m_numTipWearOffset.ValueChanged += new System.EventHandler(this.TipWearOffsetValueChangedCb);
            this.m_numTipWearOffset.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.m_numTipWearOffset_KeyPress);
            // 
            // m_lblMm
            // 
            resources.ApplyResources(this.m_lblMm, "m_lblMm");
            this.m_lblMm.Name = "m_lblMm";
            // 
            // m_btnDeviceMapping
            // 
            resources.ApplyResources(this.m_btnDeviceMapping, "m_btnDeviceMapping");
            this.m_btnDeviceMapping.Name = "m_btnDeviceMapping";
            this.m_btnDeviceMapping.Click += new System.EventHandler(this.DeviceMappingCb);
            // 
            // m_chkSkipWeldSimulation
            // 
            resources.ApplyResources(this.m_chkSkipWeldSimulation, "m_chkSkipWeldSimulation");
            this.m_chkSkipWeldSimulation.Name = "m_chkSkipWeldSimulation";
            this.m_chkSkipWeldSimulation.UseVisualStyleBackColor = true;
            this.m_chkSkipWeldSimulation.CheckedChanged += new System.EventHandler(this.SkipWeldSimulationCheckedChangedCb);
            // 
            // m_gbxConveyor
            // 
            resources.ApplyResources(this.m_gbxConveyor, "m_gbxConveyor");
            this.m_gbxConveyor.Controls.Add(this.m_lblCurrentPosition);
            this.m_gbxConveyor.Controls.Add(this.m_numCurrentPosition);
            this.m_gbxConveyor.Controls.Add(this.m_btnResetConveyorPosition);
            this.m_gbxConveyor.Name = "m_gbxConveyor";
            this.m_gbxConveyor.TabStop = false;
            // 
            // m_lblCurrentPosition
            // 
            resources.ApplyResources(this.m_lblCurrentPosition, "m_lblCurrentPosition");
            this.m_lblCurrentPosition.Name = "m_lblCurrentPosition";
            // 
            // m_numCurrentPosition
            // 
            resources.ApplyResources(this.m_numCurrentPosition, "m_numCurrentPosition");
            this.m_numCurrentPosition.DecimalPlaces = 1;
            this.m_numCurrentPosition.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
            this.m_numCurrentPosition.Minimum = new decimal(new int[] {
            999999,
            0,
            0,
            -2147483648});
            this.m_numCurrentPosition.Name = "m_numCurrentPosition";
            this.m_numCurrentPosition.ValueChanged += new System.EventHandler(this.OnConveyorPositionValueChanged);
            this.m_numCurrentPosition.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnConveyorPositionValueChanged);
            // 
            // m_chkLoadInWrist
            // 
            resources.ApplyResources(this.m_chkLoadInWrist, "m_chkLoadInWrist");
            this.m_chkLoadInWrist.Name = "m_chkLoadInWrist";
            this.m_chkLoadInWrist.UseVisualStyleBackColor = true;
            this.m_chkLoadInWrist.CheckedChanged += new System.EventHandler(this.LoadInWristCheckedChanged);
            // 
            // this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_chkLoadInWrist);
            this.Controls.Add(this.m_gbxConveyor);
            this.Controls.Add(this.m_chkSkipWeldSimulation);
            this.Controls.Add(this.m_btnDeviceMapping);
            this.Controls.Add(this.m_lblMm);
            this.Controls.Add(this.m_numTipWearOffset);
            this.Controls.Add(this.m_chkTipWear);
            this.Controls.Add(this.m_btnOK);
            this.Controls.Add(this.m_btnClose);
            this.Controls.Add(this.m_cbxRrsDebug);
            this.Controls.Add(this.m_lblRrsDebug);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "CUiGalleTorSimulationSettings";
            this.SemiModal = false;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.OnFormClosingCb);
            this.m_numTipWearOffset.EndInit();
            this.m_gbxConveyor.ResumeLayout(false);
            this.m_gbxConveyor.PerformLayout();
            this.m_numCurrentPosition.EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void InitializeCombos()
        {
            // Any mode other than the three listed falls to the Off index, so the combo always has
            // a selection after loading.
            TxRRSDebugOption options = m_app.Robot.RrsDebugMode;
            switch (options)
            {
                case TxRRSDebugOption.Off:
                    m_cbxRrsDebug.SelectedIndex = C_INDEX_RRS_OFF;
                    break;
                case TxRRSDebugOption.DebugFormatted:
                    m_cbxRrsDebug.SelectedIndex = C_INDEX_RRS_ON_FORMATTED;
                    break;
                case TxRRSDebugOption.DebugHexa:
                    m_cbxRrsDebug.SelectedIndex = C_INDEX_RRS_ON_HEXA;
                    break;
                default:
                    m_cbxRrsDebug.SelectedIndex = C_INDEX_RRS_OFF;
                    break;
            }
            
            // A zero offset, or a controller older than RW515, leaves the numeric field at its
            // designer default.
            if ((m_app.Robot.ControllerVersion >= EnumGalleTorControllerVersion.RW515) && (m_app.Robot.TipWearOffset > 0))
            {
                m_numTipWearOffset.Value = m_app.Robot.TipWearOffset;
            }  
            
        }

        private void InitUi()
        {
            InitializeCombos();

            m_chkSkipWeldSimulation.Checked = m_app.Robot.SimOptionSkipWeldSimulation;

            if (m_app.Robot.NumConveyors > 0)
            {
                foreach (CApGalleTorConveyor conveyor in m_app.Robot.Conveyors)
                {
                    // With several conveyors the loop leaves the last one's position shown.
                    // Setting Value can fire ValueChanged, which runs ConveyorPositionValueChanged
                    // and enables OK.
                    m_numCurrentPosition.Value = (decimal)conveyor.CurrentPosition;
                }
            }

            // UNDEFINED leaves the check box at its designer state.
            if (m_app.Robot.SimOptionPayloadInWristCoords != EnumOlpUtilBool.UNDEFINED)
            {
                m_chkLoadInWrist.Checked = (m_app.Robot.SimOptionPayloadInWristCoords == EnumOlpUtilBool.TRUE);
            }
            // Programmatic Checked and Value changes above fire the change handlers, which enable
            // OK, so OK is disabled again after them.
            EnableDisableUI();
            m_btnOK.Enabled = false;	
        }

        private void EnableDisableUI()
        {
            // The wrist payload option is usable only from RW604 on.
            m_chkLoadInWrist.Enabled = m_app.Robot.ControllerVersion >= EnumGalleTorControllerVersion.RW604;

            if (m_app.Robot.ControllerVersion >= EnumGalleTorControllerVersion.RW515)
            {
                m_chkTipWear.Enabled = true;
                // Setting Checked here fires TipWearCheckedChanged. The explicit enable below also
                // covers a box that was already checked, where no event fires.
                if (m_app.Robot.TipWearOffset > 0)
                {
                    m_chkTipWear.Checked = true;
                }

                if (m_chkTipWear.Checked)
                {
                    m_numTipWearOffset.Enabled = true;
                }
                else
                {
                    m_numTipWearOffset.Enabled = false;
                }                             
            }
            else
            {
                // On older controllers the OK handler skips tip wear, so the stored offset is left
                // as it is.
                m_chkTipWear.Enabled = false;
                m_numTipWearOffset.Enabled = false;
            }
        }

        protected override void OnFormClosingCb(object sender, CancelEventArgs e)
        {
            base.OnFormClosingCb(sender, e); 
        }


        private void CloseClickCb(object sender, EventArgs e)
        {
            // Reports OK but writes nothing back; control values not yet saved with OK are
            // dropped, while conveyor positions already written stay.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void RrsDebugValueChangedCb(object sender, EventArgs e)
        {
            m_btnOK.Enabled = true;
        }

        private void SimulationDebugValueChangedCb(object sender, EventArgs e)
        {
            m_btnOK.Enabled = true;
        }

        private void m_btnOK_Click(object sender, System.EventArgs e)
        {
            // With no selection (index -1) the default case leaves the debug mode unchanged.
            switch (m_cbxRrsDebug.SelectedIndex)
            {
                case C_INDEX_RRS_OFF:
                    m_app.Robot.RrsDebugMode = TxRRSDebugOption.Off;
                    break;
                case C_INDEX_RRS_ON_FORMATTED:
                    m_app.Robot.RrsDebugMode = TxRRSDebugOption.DebugFormatted;
                    break;
                case C_INDEX_RRS_ON_HEXA:
                    m_app.Robot.RrsDebugMode = TxRRSDebugOption.DebugHexa;
                    break;
                default:
                    break;
            }
         
         
            if (m_app.Robot.ControllerVersion >= EnumGalleTorControllerVersion.RW515)
            {
                // Note that tip wear offset is not supported for previous controller versions               
                if (m_chkTipWear.Checked)
                {
                    // The cast drops any fraction of the decimal value.
                    m_app.Robot.TipWearOffset = (int)m_numTipWearOffset.Value;
                }  
                else
                {
                    // An unchecked box stores 0, which the next InitUi reads as tip wear off.
                    m_app.Robot.TipWearOffset = 0;
                }              
            }
        
            m_app.Robot.SimOptionSkipWeldSimulation = m_chkSkipWeldSimulation.Checked;

            // Always stores TRUE or FALSE, so an UNDEFINED robot value is replaced once OK is
            // pressed, even when the box was disabled.
            m_app.Robot.SimOptionPayloadInWristCoords = m_chkLoadInWrist.Checked ? EnumOlpUtilBool.TRUE : EnumOlpUtilBool.FALSE;

            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnResetConveyorPositionClickCb(object sender, EventArgs e)
        {
            // Each conveyor is set to 0 at once. Setting the field to 0 can fire ValueChanged, but
            // the conveyors already match, so OK stays as it was.
            if (m_app.Robot.NumConveyors > 0)
            {
                foreach (COlpUtilConveyor conveyor in m_app.Robot.Conveyors)
                {
                    conveyor.CurrentPosition = 0;
                }

                m_numCurrentPosition.Value = 0;
                TxApplication.RefreshDisplay();
            }
        }
        private void TipWearCheckedChanged(object sender, System.EventArgs e)
        {
            if (m_chkTipWear.Checked)
            {
                m_numTipWearOffset.Enabled = true;
            }
            else
            {
                m_numTipWearOffset.Enabled = false;
            }
            m_btnOK.Enabled = true;
        }

        private void TipWearOffsetValueChangedCb(object sender, System.EventArgs e)
        {
            m_btnOK.Enabled = true;
        }

        private void m_numTipWearOffset_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // the value is not read while it is typed: reading it would take the half-typed text (the field's minimum is 0)
            m_btnOK.Enabled = true;
        }

        private void DeviceMappingCb(object sender, EventArgs e)
        {
            if (m_dlgDeviceMapping == null || m_dlgDeviceMapping.IsDisposed)
            {
                m_dlgDeviceMapping = new CUiGalleTorDeviceMapping(m_app);
            }
            // Shown modeless and owned by this form. OK is enabled even if nothing is changed in
            // the mapping dialog.
            m_dlgDeviceMapping.Show(this);
            m_btnOK.Enabled = true;
        }

        private void SkipWeldSimulationCheckedChangedCb(object sender, EventArgs e)
        {
            m_btnOK.Enabled = true;
        }

        private void OnValueEnterKeyUp(object sender, KeyEventArgs e)
        {
            m_btnOK.Enabled = true;
        }

        private void OnConveyorPositionValueChanged(object sender, EventArgs e)
        {
            ConveyorPositionValueChanged();
        }

        private void OnConveyorPositionValueChanged(Object sender, KeyEventArgs e)
        {
            Keys key = e.KeyCode;
            // Only Return commits a typed position; spin and arrow changes arrive through the
            // ValueChanged overload.
            if (key == Keys.Return)
            {
                ConveyorPositionValueChanged();
            }
        }

        private void ConveyorPositionValueChanged()
        {
            // Only conveyors whose position differs from the field are written, and only such a
            // write enables OK; the display is refreshed either way. For example, with conveyors
            // at 100.0 and 250.0 and the field at 100.0, only the second is set.
            foreach (CApGalleTorConveyor conveyor in m_app.Robot.Conveyors)
            {
                if (conveyor.CurrentPosition != (double)m_numCurrentPosition.Value)
                {
                    conveyor.CurrentPosition = (double)m_numCurrentPosition.Value;
                    m_btnOK.Enabled = true;
                }
            }

            TxApplication.RefreshDisplay();
        }

        private void LoadInWristCheckedChanged(Object sender, EventArgs e)
        {
            m_btnOK.Enabled = true;

            // The file value is used only to check the new state against it, never to change the
            // check box.
            EnumOlpUtilBool payloadInWristFromFile = m_app.Robot.ReadSysCfgFile();

            if (payloadInWristFromFile == EnumOlpUtilBool.UNDEFINED)
            {
                // sys.cfg not found. Nothing to verify.
                return;
            }

            bool fWristCoords = payloadInWristFromFile == EnumOlpUtilBool.TRUE;

            // For example, a file value of TRUE with the box unchecked gives the warning; matching
            // values give none.
            if (m_chkLoadInWrist.Checked != fWristCoords)
            {
                // Warn about the simulation option overriding the system option.
                m_app.ReportWarning("ABB_SIM_SETTING_OVERRIDES_SYSTEM_OPTION", "PayloadInWristCoords");
            }
        }
    }
}
