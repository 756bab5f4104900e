/*
 * A fixed-border dialog that takes its layout from embedded resources and keeps the robot-setup
 * application passed to its public constructor. It adds no controls of its own, and its close
 * callback reports OK to the caller.
 */
namespace TxEuGalleTor.RobotSetup
{
    using System;
    using System.Windows.Forms;
    using TxEuOlpUtil;

    public class CUiGalleTorUploadSettings : CUiOlpUtilTxForm
    {
        private System.ComponentModel.Container components;
        protected CApGalleTorRobotSetup m_app;

        public CUiGalleTorUploadSettings(CApGalleTorRobotSetup app)
        {
            this.InitializeComponent();
            this.m_app = app;
        }

        private CUiGalleTorUploadSettings()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, then lets the base form
        /// release its own resources.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager manager = new System.ComponentModel.ComponentResourceManager(typeof(CUiGalleTorUploadSettings));
            base.SuspendLayout();
            manager.ApplyResources(this, "$this");
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.Name = "CUiGalleTorUploadSettings";
            base.SemiModal = false;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.OnFormClosingCb);
            base.ResumeLayout(false);
        }

        protected override void OnFormClosingCb(object sender, System.ComponentModel.CancelEventArgs e)
        {
            base.OnFormClosingCb(sender, e);
        }

        protected void CloseClickCb(object sender, EventArgs e)
        {
            // Setting OK before Close makes a caller that used ShowDialog receive OK as the
            // result.
            base.DialogResult = DialogResult.OK;
            base.Close();
        }
    }
}
