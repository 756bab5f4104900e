using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Resources;

using TxEuOlpUtil;
using TxEuGalleTor.Common;

using Tecnomatix.Engineering;
using Tecnomatix.Engineering.Ui;

namespace TxEuGalleTor.RobotSetup
{
    /// <summary>
    /// Form reponsible for loading the Machine Data (MOC.CFG file and SYS.CFG file) 
    /// by copying the MOC.CFG and SYS.CFG files selected by the operator into the robot folder.
    /// 
    /// The last used folder is remembered for future use.
    /// When the engineer selects files in the UI and clicks OK, the relevant MOC.CFG file and SYS.CFG file is copied / 
    /// replaces the existing file in the robot folder.
    /// The machine data files in the robot folder can also be deleted, which restarts the RCS.
    /// </summary>
    public class CUiGalleTorLoadMachineData : CUiOlpUtilTxForm
    {
        /// <summary> constant for parameter for storing the mocFolder value in the registry </summary>
        private const string C_APP_SETTINGS_MOC_FOLDER = "MocFolder";

        private System.ComponentModel.Container components = null;

        // current settings
        protected CApGalleTorRobotSetup m_app;
        private string           m_currentMocFolder;

        private System.Windows.Forms.Label m_lblMoc;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.CheckBox m_chkMoc;
        private System.Windows.Forms.TextBox m_tbxMoc;
        private System.Windows.Forms.Button m_btnDeleteMachineData;
        private System.Windows.Forms.Label m_lblSys;
        private System.Windows.Forms.CheckBox m_chkSys;
        private System.Windows.Forms.TextBox m_tbxSys;
        private System.Windows.Forms.Button m_btnSys;
        private System.Windows.Forms.Button m_btnMoc;

        /// <summary> Constructor for this form </summary>
        /// <param name="app"> Application base </param>
        public CUiGalleTorLoadMachineData(CApGalleTorRobotSetup app)
        {
            InitializeComponent();
        
            m_app                   = app;
            CancelButton            = m_btnCancel;
            AcceptButton            = m_btnOk;

            this.DisplayCurrentSettingsInformation();
            this.UpdateUi();
        }

        /// <summary> disposes the components used  </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null)) 
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Initialize

        /// <summary> Initialize form item and child items - does not require or use UiHost resources    </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CUiGalleTorLoadMachineData));
            this.m_lblMoc = new System.Windows.Forms.Label();
            this.m_chkMoc = new System.Windows.Forms.CheckBox();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_tbxMoc = new System.Windows.Forms.TextBox();
            this.m_btnMoc = new System.Windows.Forms.Button();
            this.m_btnDeleteMachineData = new System.Windows.Forms.Button();
            this.m_lblSys = new System.Windows.Forms.Label();
            this.m_chkSys = new System.Windows.Forms.CheckBox();
            this.m_tbxSys = new System.Windows.Forms.TextBox();
            this.m_btnSys = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_lblMoc
            // 
            resources.ApplyResources(this.m_lblMoc, "m_lblMoc");
            this.m_lblMoc.Name = "m_lblMoc";
            // 
            // m_chkMoc
            // 
            resources.ApplyResources(this.m_chkMoc, "m_chkMoc");
            this.m_chkMoc.Name = "m_chkMoc";
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.Name = "m_btnCancel";
            // 
            // m_btnOk
            // 
            resources.ApplyResources(this.m_btnOk, "m_btnOk");
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Click += new System.EventHandler(this.OnOKClickCb);
            // 
            // m_tbxMoc
            // 
            resources.ApplyResources(this.m_tbxMoc, "m_tbxMoc");
            this.m_tbxMoc.Name = "m_tbxMoc";
            // 
            // m_btnMoc
            // 
            resources.ApplyResources(this.m_btnMoc, "m_btnMoc");
            this.m_btnMoc.Name = "m_btnMoc";
            this.m_btnMoc.Click += new System.EventHandler(this.OnMocBrowseClickCb);
            // 
            // m_btnDeleteMachineData
            // 
            resources.ApplyResources(this.m_btnDeleteMachineData, "m_btnDeleteMachineData");
            this.m_btnDeleteMachineData.Name = "m_btnDeleteMachineData";
            this.m_btnDeleteMachineData.UseVisualStyleBackColor = true;
            this.m_btnDeleteMachineData.Click += new System.EventHandler(this.OnDeleteMachineDataCb);
            // 
            // m_lblSys
            // 
            resources.ApplyResources(this.m_lblSys, "m_lblSys");
            this.m_lblSys.Name = "m_lblSys";
            // 
            // m_chkSys
            // 
            resources.ApplyResources(this.m_chkSys, "m_chkSys");
            this.m_chkSys.Name = "m_chkSys";
            // 
            // m_tbxSys
            // 
            resources.ApplyResources(this.m_tbxSys, "m_tbxSys");
            this.m_tbxSys.Name = "m_tbxSys";
            // 
            // m_btnSys
            // 
            resources.ApplyResources(this.m_btnSys, "m_btnSys");
            this.m_btnSys.Name = "m_btnSys";
            this.m_btnSys.Click += new System.EventHandler(this.OnSysBrowseClickCb);
            // 
            // CUiGalleTorLoadMachineData
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_lblSys);
            this.Controls.Add(this.m_chkSys);
            this.Controls.Add(this.m_tbxSys);
            this.Controls.Add(this.m_btnSys);
            this.Controls.Add(this.m_btnDeleteMachineData);
            this.Controls.Add(this.m_lblMoc);
            this.Controls.Add(this.m_chkMoc);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_tbxMoc);
            this.Controls.Add(this.m_btnMoc);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "CUiGalleTorLoadMachineData";
            this.SemiModal = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary> called when closing the dialog  </summary>
        private void CloseClickCb(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary> browse for MOC.CFG file and store is current folder </summary>
        private void OnMocBrowseClickCb(object sender, System.EventArgs e)
        {
            CUiOlpUtilOpenFileDialog dialog = new CUiOlpUtilOpenFileDialog(m_app);
            dialog.CheckFileExists   = true; // no need to set the file as readonly because DataSync will copy file as ReadOnly         
            dialog.Multiselect       = false;
            dialog.Filter            = "MOC File (*.cfg)|*.cfg";
            dialog.RestoreDirectory  = true;
            if (Directory.Exists(m_currentMocFolder)) 
            {
                dialog.InitialDirectory  = m_currentMocFolder;
            }

            System.Windows.Forms.DialogResult result = dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                string selectedFile = dialog.FileName;
                if (File.Exists(selectedFile))
                {
                    m_tbxMoc.Text = selectedFile;
                    m_currentMocFolder = Path.GetDirectoryName(selectedFile);
                }
            }
            UpdateUi();
        }

        /// <summary> browse for SYS.CFG file and store is current folder </summary>
        private void OnSysBrowseClickCb(object sender, System.EventArgs e)
        {
            CUiOlpUtilOpenFileDialog dialog = new CUiOlpUtilOpenFileDialog(m_app);
            dialog.CheckFileExists   = true; // no need to set the file as readonly because DataSync will copy file as ReadOnly         
            dialog.Multiselect       = false;
            dialog.Filter            = "SYS File (*.cfg)|*.cfg";
            dialog.RestoreDirectory  = true;
            if (Directory.Exists(m_currentMocFolder)) 
            {
                dialog.InitialDirectory  = m_currentMocFolder;
            }

            System.Windows.Forms.DialogResult result = dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                string selectedFile = dialog.FileName;
                if (File.Exists(selectedFile))
                {
                    m_tbxSys.Text = selectedFile;
                    m_currentMocFolder = Path.GetDirectoryName(selectedFile);
                }
            }
            UpdateUi();
        }

        /// <summary> callback for OK button. Copy MOC.CFG to robot folder and read the PayloadInWristCoords value from SYS.CFG file </summary>
        private void OnOKClickCb(object sender, System.EventArgs e)
        {
            SetBusyCursor();
            try
            {
                string robotFolder = m_app.RobotPathName;
                if (!Directory.Exists(robotFolder))
                {
                    m_app.RobotSystem.CreateDirectory(robotFolder);
                }
                string target = "";
                if (m_tbxMoc.Text != "")
                {
                    target = Path.Combine(robotFolder, "MOC.CFG");                  
                    m_app.RobotSystem.CopyFile(m_tbxMoc.Text, target, true);
                }              
                if (m_tbxSys.Text != "")
                {
                    target = Path.Combine(robotFolder, "SYS.CFG");
                    m_app.RobotSystem.CopyFile(m_tbxSys.Text, target, true);
                    EnumOlpUtilBool payloadReadFromFile = m_app.Robot.ReadSysCfgFile();     
                    if (payloadReadFromFile != EnumOlpUtilBool.NOT_INITIALIZED)
                    {
                        m_app.Robot.SimOptionPayloadInWristCoords = payloadReadFromFile;
                    }
                }
                DialogResult = DialogResult.OK;
                Close();

                RestoreCursor();
            }
            catch (Exception ex)
            {
                RestoreCursor();
                m_app.ReportError("FILES_COPY_FAILED", ex.Message);
            }
        }

        /// <summary> callback for DeleteMachineData button. Delete the MOC.CFG in robot folder and SYS.CFG region if exist </summary>
        private void OnDeleteMachineDataCb(object sender, System.EventArgs e)
        {
            string robotFolder = m_app.RobotPathName;
            string mocFile = Path.Combine(robotFolder, "MOC.CFG");
            string sysFile = Path.Combine(robotFolder, "SYS.CFG");

            // check if the file exist
            if (!File.Exists(mocFile) && !File.Exists(sysFile))
            {
                m_app.ReportError("ABB_MACHINE_DATA_FILE_NOT_FOUND", "MOC.CFG");
                return;
            }
       
            // terminate RCS
            try
            {
                m_app.Robot.TerminateRcs();
                Thread.Sleep(200);
            }
            catch (Exception exception)
            {
                RestoreCursor();
                m_app.ReportError("FAILED_TO_TERMINATE_RCS", m_app.Robot.GetRrsExceptionMessage(exception));
                SetBusyCursor();
            }

            // delete MOC.CFG file
            if (File.Exists(mocFile))
            {
                try
                {
                    m_app.Robot.DeleteFile(mocFile);
                    Thread.Sleep(700);
                }
                catch
                {
                    m_app.ReportError("ABB_FAILED_TO_DELETE_FILE", "MOC.CFG");
                }
            }

            // delete SYS.CFG file is robotware version is greater than 6.04
            if (m_app.Robot.ControllerVersion >= EnumGalleTorControllerVersion.RW604)
            {
                if (File.Exists(sysFile))
                {
                    try
                    {
                        m_app.Robot.DeleteFile(sysFile);
                        Thread.Sleep(700);
                    }
                    catch
                    {
                        m_app.ReportError("ABB_FAILED_TO_DELETE_FILE", "SYS.CFG");
                    }
                }
            }

            // start RCS
            m_app.Robot.RestartRcs();

            this.UpdateUi();
            RestoreCursor();
        }

        /// <summary> store current directory </summary>
        protected override void StoreApplicationSettings()
        {
            base.StoreApplicationSettings();
            TxFormSettings.StoreFormValue(this, C_APP_SETTINGS_MOC_FOLDER, m_currentMocFolder);
        }

        /// <summary> retrieve last used MOC.CFG and SYS.CFG directory</summary>
        protected  override void RestoreApplicationSettings()
        {
            base.RestoreApplicationSettings();
            object value;
            TxFormSettings.RestoreFormValue(this, C_APP_SETTINGS_MOC_FOLDER, out value);
            if (value != null)
            {
                string valueString = value as string;
                if (Directory.Exists(valueString))
                {
                    m_currentMocFolder = valueString;
                }
            }
        }

        /// <summary> Update UI </summary>
        private void UpdateUi()
        {
            string robotFolder = m_app.RobotPathName;
            string currentMocFile = Path.Combine(robotFolder, "MOC.CFG");
            string currentSysFile = Path.Combine(robotFolder, "SYS.CFG");
            if (File.Exists(currentMocFile) || File.Exists(currentSysFile))
            {
                m_btnDeleteMachineData.Enabled = true;
            }
            else
            {
                m_btnDeleteMachineData.Enabled = false;
            }
            if ((m_tbxMoc.Text != "") || (m_tbxSys.Text != ""))
            {
                m_btnOk.Enabled = true;
            }
            else
            {
                m_btnOk.Enabled = false;
            }
        }

        /// <summary> Display current settings information in UI  </summary>
        private void DisplayCurrentSettingsInformation()
        {
            // display if files exist
            if (File.Exists(Path.Combine(m_app.RobotPathName, "MOC.CFG")))
            {
                m_chkMoc.Checked = true;
            }
            else
            {
                m_chkMoc.Checked = false;
            }
            if (File.Exists(Path.Combine(m_app.RobotPathName, "SYS.CFG")))
            {
                m_chkSys.Checked = true;
            }
            else
            {
                m_chkSys.Checked = false;
            }
        }
    }
}
