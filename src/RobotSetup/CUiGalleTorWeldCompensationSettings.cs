/*
 * Edits two properties of the application's robot in a fixed dialog: gun compensation on or off,
 * and a Z offset. The constructor builds the controls, loads the robot's current values into them
 * and disables OK. Any edit to the combo box or the offset field enables OK again, and choosing
 * OFF disables the offset field. OK writes both values back to the robot and closes; Close leaves
 * the robot unchanged but also returns OK.
 */
namespace TxEuGalleTor.RobotSetup
{
    using System;
    using System.Windows.Forms;
    using TxEuOlpUtil;

    public class CUiGalleTorWeldCompensationSettings : CUiOlpUtilTxForm
    {
        /// <summary>
        /// ON sits at combo position 0 and OFF at position 1, so the two resource strings must be
        /// added in that order.
        /// </summary>
        private const int C_INDEX_GUN_COMPENSATION_OFF = 1;
        private const int C_INDEX_GUN_COMPENSATION_ON = 0;
        private System.ComponentModel.Container components;
        private Button m_btnClose;
        private Label m_lblGunCompensation;
        private Button m_btnOK;
        private Label m_lblMm;
        private CApGalleTorRobotSetup m_app;
        private ComboBox m_cbxGunCompensation;
        private NumericUpDown m_numOffsetZ;
        private Label m_lblOffsetZ;

        public CUiGalleTorWeldCompensationSettings(CApGalleTorRobotSetup app)
        {
            this.InitializeComponent();
            this.m_app = app;
            this.InitUi();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager manager = new System.ComponentModel.ComponentResourceManager(typeof(CUiGalleTorWeldCompensationSettings));
            this.m_btnClose = new Button();
            this.m_lblGunCompensation = new Label();
            this.m_btnOK = new Button();
            this.m_lblMm = new Label();
            this.m_cbxGunCompensation = new ComboBox();
            this.m_numOffsetZ = new NumericUpDown();
            this.m_lblOffsetZ = new Label();
            ((System.ComponentModel.ISupportInitialize)this.m_numOffsetZ).BeginInit();
            base.SuspendLayout();
            manager.ApplyResources(this.m_btnClose, "m_btnClose");
            this.m_btnClose.Name = "m_btnClose";
            this.m_btnClose.Click += new EventHandler(this.CloseClickCb);
            manager.ApplyResources(this.m_lblGunCompensation, "m_lblGunCompensation");
            this.m_lblGunCompensation.Name = "m_lblGunCompensation";
            manager.ApplyResources(this.m_btnOK, "m_btnOK");
            this.m_btnOK.Name = "m_btnOK";
            this.m_btnOK.Click += new EventHandler(this.m_btnOK_Click);
            manager.ApplyResources(this.m_lblMm, "m_lblMm");
            this.m_lblMm.Name = "m_lblMm";
            manager.ApplyResources(this.m_cbxGunCompensation, "m_cbxGunCompensation");
            this.m_cbxGunCompensation.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_cbxGunCompensation.Items.AddRange(new object[] { manager.GetString("m_cbxGunCompensation.Items"), manager.GetString("m_cbxGunCompensation.Items1") });
            this.m_cbxGunCompensation.Name = "m_cbxGunCompensation";
            this.m_cbxGunCompensation.SelectionChangeCommitted += new EventHandler(this.GunCompensationValueChangedCb);
            manager.ApplyResources(this.m_numOffsetZ, "m_numOffsetZ");
            this.m_numOffsetZ.DecimalPlaces = 3;
            this.m_numOffsetZ.Maximum = new decimal(new int[] { 0x270f, 0, 0, 0 });
            this.m_numOffsetZ.Name = "m_numOffsetZ";
            this.m_numOffsetZ.ValueChanged += new EventHandler(this.OffsetZValueChangedCb);
            this.m_numOffsetZ.KeyPress += new KeyPressEventHandler(this.OffsetZKeyPress);
            manager.ApplyResources(this.m_lblOffsetZ, "m_lblOffsetZ");
            this.m_lblOffsetZ.Name = "m_lblOffsetZ";
            manager.ApplyResources(this, "$this");
            base.Controls.Add(this.m_lblOffsetZ);
            base.Controls.Add(this.m_lblMm);
            base.Controls.Add(this.m_numOffsetZ);
            base.Controls.Add(this.m_btnOK);
            base.Controls.Add(this.m_btnClose);
            base.Controls.Add(this.m_cbxGunCompensation);
            base.Controls.Add(this.m_lblGunCompensation);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.Name = "CUiGalleTorWeldCompensationSettings";
            base.SemiModal = false;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.OnFormClosingCb);
            ((System.ComponentModel.ISupportInitialize)this.m_numOffsetZ).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void InitializeCombos()
        {
            // A state other than ON or OFF leaves the combo with no selection. OK then leaves
            // GunCompensation as it was.
            if (this.m_app.Robot.GunCompensation == EnumOlpUtilOnOff.OFF)
            {
                this.m_cbxGunCompensation.SelectedIndex = C_INDEX_GUN_COMPENSATION_OFF;
            }
            else if (this.m_app.Robot.GunCompensation == EnumOlpUtilOnOff.ON)
            {
                this.m_cbxGunCompensation.SelectedIndex = C_INDEX_GUN_COMPENSATION_ON;
            }
            // An undefined offset keeps the field's design value. A stored value outside the
            // control's Minimum to Maximum range makes the assignment throw.
            if (this.m_app.Robot.OffsetZ != COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE)
            {
                this.m_numOffsetZ.Value = (decimal) this.m_app.Robot.OffsetZ;
            }
        }

        private void InitUi()
        {
            this.InitializeCombos();
            // This must run after InitializeCombos. Assigning the offset there fires
            // OffsetZValueChangedCb and enables OK, so OK is disabled again afterwards.
            this.EnableDisableUI();
        }

        private void EnableDisableUI()
        {
            this.m_btnOK.Enabled = false;
        }

        protected override void OnFormClosingCb(object sender, System.ComponentModel.CancelEventArgs e)
        {
            base.OnFormClosingCb(sender, e);
        }

        private void CloseClickCb(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.OK;
            base.Close();
        }

        private void OffsetZValueChangedCb(object sender, EventArgs e)
        {
            this.m_btnOK.Enabled = true;
        }

        private void OffsetZKeyPress(object sender, KeyPressEventArgs e)
        {
            // Typing enables OK even before the typed text is committed as a new Value.
            this.m_btnOK.Enabled = true;
        }

        private void GunCompensationValueChangedCb(object sender, EventArgs e)
        {
            this.m_btnOK.Enabled = true;
            if (this.m_cbxGunCompensation.SelectedIndex == C_INDEX_GUN_COMPENSATION_OFF)
            {
                this.m_numOffsetZ.Enabled = false;
            }
            else if (this.m_cbxGunCompensation.SelectedIndex == C_INDEX_GUN_COMPENSATION_ON)
            {
                this.m_numOffsetZ.Enabled = true;
            }
        }

        private void m_btnOK_Click(object sender, EventArgs e)
        {
            if (this.m_cbxGunCompensation.SelectedIndex == C_INDEX_GUN_COMPENSATION_OFF)
            {
                this.m_app.Robot.GunCompensation = EnumOlpUtilOnOff.OFF;
            }
            else if (this.m_cbxGunCompensation.SelectedIndex == C_INDEX_GUN_COMPENSATION_ON)
            {
                this.m_app.Robot.GunCompensation = EnumOlpUtilOnOff.ON;
            }
            // The offset is written even when compensation is OFF and the field is disabled, so
            // the robot keeps whatever value the field last held.
            this.m_app.Robot.OffsetZ = (double) this.m_numOffsetZ.Value;
            base.DialogResult = DialogResult.OK;
            base.Close();
        }
    }
}
