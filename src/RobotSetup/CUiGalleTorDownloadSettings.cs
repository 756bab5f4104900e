/*
 * Shows and edits one robot's download settings. These are the program type (MOD, PRG or MERGE),
 * the default storage type for via and process locations, whether the main block is downloaded,
 * and how simulation commands are handled. The constructor builds the controls and then copies the
 * current values from m_app.Robot into them. The OK button writes every control back to the robot
 * and closes. The Close button closes with DialogResult.OK and writes nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TxEuGalleTor.RobotSetup
{
	public class CUiGalleTorDownloadSettings : global::TxEuOlpUtil.CUiOlpUtilTxForm
	{
		/// <summary>
		/// Application object whose Robot holds every setting this form reads in InitUi and writes
		/// in the OK handler.
		/// </summary>
		private CApGalleTorRobotSetup m_app;

		private global::System.ComponentModel.Container components;

		private global::System.Windows.Forms.GroupBox groupBox1;

		private global::System.Windows.Forms.RadioButton m_rbnMod;

		private global::System.Windows.Forms.RadioButton m_rbnPrg;

		private global::System.Windows.Forms.Button m_btnOK;

		private global::System.Windows.Forms.CheckBox m_chbSchedulerMainBlock;

		private global::System.Windows.Forms.GroupBox m_gbxStorageType;

		private global::System.Windows.Forms.Label m_lblDefStorageVia;

		private global::System.Windows.Forms.ComboBox m_cbxDefStorageVia;

		private global::System.Windows.Forms.Label m_lblDefStorageProc;

		private global::System.Windows.Forms.ComboBox m_cbxDefStorageProc;

		private global::System.Windows.Forms.GroupBox groupBox2;

		private global::System.Windows.Forms.RadioButton m_rbnSimCmdRemove;

		private global::System.Windows.Forms.RadioButton m_rbnSimCmdComment;

		private global::System.Windows.Forms.RadioButton m_rbnMerge;

		private global::System.Windows.Forms.Button m_btnClose;

		public CUiGalleTorDownloadSettings(CApGalleTorRobotSetup app)
		{
			// InitializeComponent must run first, since InitUi writes to the controls it creates.
			// m_app must be set before InitUi reads the robot values.
			this.InitializeComponent();
			this.m_app = app;
			this.InitUi();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitUi()
		{
			// The program-type button matching the stored value is checked and the other two
			// cleared. If ProgramType is none of the three, the buttons stay as
			// InitializeComponent left them.
			if (this.m_app.Robot.ProgramType == global::TxEuGalleTor.Common.EnumGalleTorDownloadProgramType.MOD)
			{
				this.m_rbnPrg.Checked = false;
				this.m_rbnMerge.Checked = false;
				this.m_rbnMod.Checked = true;
			}
			if (this.m_app.Robot.ProgramType == global::TxEuGalleTor.Common.EnumGalleTorDownloadProgramType.PRG)
			{
				this.m_rbnMod.Checked = false;
				this.m_rbnMerge.Checked = false;
				this.m_rbnPrg.Checked = true;
			}
			if (this.m_app.Robot.ProgramType == global::TxEuGalleTor.Common.EnumGalleTorDownloadProgramType.MERGE)
			{
				this.m_rbnMod.Checked = false;
				this.m_rbnPrg.Checked = false;
				this.m_rbnMerge.Checked = true;
			}
			// One description list from EnumGalleTorDataDeclarationRange fills both storage
			// combos. Both therefore offer the same texts, which the OK handler maps back to enum
			// values.
			global::System.Collections.Specialized.StringCollection allDescriptions = global::TxEuOlpUtil.COlpUtilMisc.GetAllDescriptions(typeof(global::TxEuGalleTor.Common.EnumGalleTorDataDeclarationRange));
			foreach (string description in allDescriptions)
			{
				this.m_cbxDefStorageVia.Items.Add(description);
			}
			// The stored value is selected by its description text, the same form as the strings
			// just added.
			this.m_cbxDefStorageVia.SelectedItem = global::TxEuOlpUtil.COlpUtilMisc.GetDescription(this.m_app.Robot.DefStorageTypeForViaLoc);
			foreach (string description in allDescriptions)
			{
				this.m_cbxDefStorageProc.Items.Add(description);
			}
			this.m_cbxDefStorageProc.SelectedItem = global::TxEuOlpUtil.COlpUtilMisc.GetDescription(this.m_app.Robot.DefStorageTypeForProcessLoc);
			this.m_chbSchedulerMainBlock.Checked = this.m_app.Robot.DownloadMainBlock;
			// Only Remove and Comment are mapped; any other stored value leaves both buttons
			// untouched.
			if (this.m_app.Robot.SimCommandsDownloadType == global::TxEuOlpUtil.EnumOlpUtilSimCommandsDownloadType.Remove)
			{
				this.m_rbnSimCmdRemove.Checked = true;
				this.m_rbnSimCmdComment.Checked = false;
			}
			if (this.m_app.Robot.SimCommandsDownloadType == global::TxEuOlpUtil.EnumOlpUtilSimCommandsDownloadType.Comment)
			{
				this.m_rbnSimCmdRemove.Checked = false;
				this.m_rbnSimCmdComment.Checked = true;
			}
		}

		private void InitializeComponent()
		{
			global::System.ComponentModel.ComponentResourceManager componentResourceManager = new global::System.ComponentModel.ComponentResourceManager(typeof(global::TxEuGalleTor.RobotSetup.CUiGalleTorDownloadSettings));
			this.m_btnClose = new global::System.Windows.Forms.Button();
			this.groupBox1 = new global::System.Windows.Forms.GroupBox();
			this.m_rbnMerge = new global::System.Windows.Forms.RadioButton();
			this.m_rbnPrg = new global::System.Windows.Forms.RadioButton();
			this.m_rbnMod = new global::System.Windows.Forms.RadioButton();
			this.m_btnOK = new global::System.Windows.Forms.Button();
			this.m_chbSchedulerMainBlock = new global::System.Windows.Forms.CheckBox();
			this.m_gbxStorageType = new global::System.Windows.Forms.GroupBox();
			this.m_lblDefStorageProc = new global::System.Windows.Forms.Label();
			this.m_cbxDefStorageProc = new global::System.Windows.Forms.ComboBox();
			this.m_lblDefStorageVia = new global::System.Windows.Forms.Label();
			this.m_cbxDefStorageVia = new global::System.Windows.Forms.ComboBox();
			this.groupBox2 = new global::System.Windows.Forms.GroupBox();
			this.m_rbnSimCmdRemove = new global::System.Windows.Forms.RadioButton();
			this.m_rbnSimCmdComment = new global::System.Windows.Forms.RadioButton();
			this.groupBox1.SuspendLayout();
			this.m_gbxStorageType.SuspendLayout();
			this.groupBox2.SuspendLayout();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.m_btnClose, "m_btnClose");
			this.m_btnClose.Name = "m_btnClose";
			this.m_btnClose.Click += new global::System.EventHandler(this.CloseClickCb);
			componentResourceManager.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.m_rbnMerge);
			this.groupBox1.Controls.Add(this.m_rbnPrg);
			this.groupBox1.Controls.Add(this.m_rbnMod);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			componentResourceManager.ApplyResources(this.m_rbnMerge, "m_rbnMerge");
			this.m_rbnMerge.Name = "m_rbnMerge";
			componentResourceManager.ApplyResources(this.m_rbnPrg, "m_rbnPrg");
			this.m_rbnPrg.Name = "m_rbnPrg";
			componentResourceManager.ApplyResources(this.m_rbnMod, "m_rbnMod");
			this.m_rbnMod.Name = "m_rbnMod";
			componentResourceManager.ApplyResources(this.m_btnOK, "m_btnOK");
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.Click += new global::System.EventHandler(this.m_btnOK_Click);
			componentResourceManager.ApplyResources(this.m_chbSchedulerMainBlock, "m_chbSchedulerMainBlock");
			this.m_chbSchedulerMainBlock.Name = "m_chbSchedulerMainBlock";
			this.m_chbSchedulerMainBlock.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.m_gbxStorageType, "m_gbxStorageType");
			this.m_gbxStorageType.Controls.Add(this.m_lblDefStorageProc);
			this.m_gbxStorageType.Controls.Add(this.m_cbxDefStorageProc);
			this.m_gbxStorageType.Controls.Add(this.m_lblDefStorageVia);
			this.m_gbxStorageType.Controls.Add(this.m_cbxDefStorageVia);
			this.m_gbxStorageType.Name = "m_gbxStorageType";
			this.m_gbxStorageType.TabStop = false;
			componentResourceManager.ApplyResources(this.m_lblDefStorageProc, "m_lblDefStorageProc");
			this.m_lblDefStorageProc.Name = "m_lblDefStorageProc";
			this.m_cbxDefStorageProc.FormattingEnabled = true;
			componentResourceManager.ApplyResources(this.m_cbxDefStorageProc, "m_cbxDefStorageProc");
			this.m_cbxDefStorageProc.Name = "m_cbxDefStorageProc";
			componentResourceManager.ApplyResources(this.m_lblDefStorageVia, "m_lblDefStorageVia");
			this.m_lblDefStorageVia.Name = "m_lblDefStorageVia";
			this.m_cbxDefStorageVia.FormattingEnabled = true;
			componentResourceManager.ApplyResources(this.m_cbxDefStorageVia, "m_cbxDefStorageVia");
			this.m_cbxDefStorageVia.Name = "m_cbxDefStorageVia";
			componentResourceManager.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Controls.Add(this.m_rbnSimCmdRemove);
			this.groupBox2.Controls.Add(this.m_rbnSimCmdComment);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			componentResourceManager.ApplyResources(this.m_rbnSimCmdRemove, "m_rbnSimCmdRemove");
			this.m_rbnSimCmdRemove.Name = "m_rbnSimCmdRemove";
			componentResourceManager.ApplyResources(this.m_rbnSimCmdComment, "m_rbnSimCmdComment");
			this.m_rbnSimCmdComment.Name = "m_rbnSimCmdComment";
			componentResourceManager.ApplyResources(this, "$this");
			base.Controls.Add(this.groupBox2);
			base.Controls.Add(this.m_gbxStorageType);
			base.Controls.Add(this.m_chbSchedulerMainBlock);
			base.Controls.Add(this.m_btnOK);
			base.Controls.Add(this.groupBox1);
			base.Controls.Add(this.m_btnClose);
			base.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
			base.Name = "CUiGalleTorDownloadSettings";
			base.SemiModal = false;
			this.Closing += new global::System.ComponentModel.CancelEventHandler(this.OnFormClosingCb);
			this.groupBox1.ResumeLayout(false);
			this.m_gbxStorageType.ResumeLayout(false);
			this.m_gbxStorageType.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		protected override void OnFormClosingCb(object sender, global::System.ComponentModel.CancelEventArgs e)
		{
			base.OnFormClosingCb(sender, e);
		}

		/// <summary>
		/// Ends the dialog with DialogResult.OK without copying any control back, so edits made
		/// since opening are not kept.
		/// </summary>
		private void CloseClickCb(object sender, global::System.EventArgs e)
		{
			base.DialogResult = global::System.Windows.Forms.DialogResult.OK;
			base.Close();
		}

		/// <summary>
		/// Copies every control back to m_app.Robot and closes. The schedule type follows the
		/// program type: MOD and PRG both give Mod, and MERGE gives Merge.
		/// </summary>
		private void m_btnOK_Click(object sender, global::System.EventArgs e)
		{
			if (this.m_rbnMod.Checked)
			{
				this.m_rbnPrg.Checked = false;
				this.m_rbnMerge.Checked = false;
				this.m_app.Robot.ProgramType = global::TxEuGalleTor.Common.EnumGalleTorDownloadProgramType.MOD;
				this.m_app.Robot.DownOptionScheduleType = global::TxEuOlpUtil.EnumOlpUtilDownloadOptionScheduleType.Mod;
			}
			if (this.m_rbnPrg.Checked)
			{
				this.m_rbnMod.Checked = false;
				this.m_rbnMerge.Checked = false;
				this.m_app.Robot.ProgramType = global::TxEuGalleTor.Common.EnumGalleTorDownloadProgramType.PRG;
				this.m_app.Robot.DownOptionScheduleType = global::TxEuOlpUtil.EnumOlpUtilDownloadOptionScheduleType.Mod;
			}
			if (this.m_rbnMerge.Checked)
			{
				this.m_rbnPrg.Checked = false;
				this.m_rbnMod.Checked = false;
				this.m_app.Robot.ProgramType = global::TxEuGalleTor.Common.EnumGalleTorDownloadProgramType.MERGE;
				this.m_app.Robot.DownOptionScheduleType = global::TxEuOlpUtil.EnumOlpUtilDownloadOptionScheduleType.Merge;
			}
			// SelectedItem.ToString() needs each storage combo to hold a selection. The text goes
			// back to an enum value through the same description mapping InitUi used.
			string text = this.m_cbxDefStorageVia.SelectedItem.ToString();
			global::System.Enum enumFromDescription = (global::System.Enum)global::TxEuOlpUtil.COlpUtilMisc.GetEnumFromDescription(typeof(global::TxEuGalleTor.Common.EnumGalleTorDataDeclarationRange), text);
			this.m_app.Robot.DefStorageTypeForViaLoc = (global::TxEuGalleTor.Common.EnumGalleTorDataDeclarationRange)enumFromDescription;
			string text2 = this.m_cbxDefStorageProc.SelectedItem.ToString();
			global::System.Enum enumFromDescription2 = (global::System.Enum)global::TxEuOlpUtil.COlpUtilMisc.GetEnumFromDescription(typeof(global::TxEuGalleTor.Common.EnumGalleTorDataDeclarationRange), text2);
			this.m_app.Robot.DefStorageTypeForProcessLoc = (global::TxEuGalleTor.Common.EnumGalleTorDataDeclarationRange)enumFromDescription2;
			this.m_app.Robot.DownloadMainBlock = this.m_chbSchedulerMainBlock.Checked;
			// If neither sim-command button is checked, SimCommandsDownloadType keeps its earlier
			// value.
			if (this.m_rbnSimCmdRemove.Checked)
			{
				this.m_rbnSimCmdComment.Checked = false;
				this.m_app.Robot.SimCommandsDownloadType = global::TxEuOlpUtil.EnumOlpUtilSimCommandsDownloadType.Remove;
			}
			if (this.m_rbnSimCmdComment.Checked)
			{
				this.m_rbnSimCmdRemove.Checked = false;
				this.m_app.Robot.SimCommandsDownloadType = global::TxEuOlpUtil.EnumOlpUtilSimCommandsDownloadType.Comment;
			}
			base.Close();
		}
	}
}
