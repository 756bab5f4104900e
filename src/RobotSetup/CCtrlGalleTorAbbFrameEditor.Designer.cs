namespace TxEuGalleTor.RobotSetup
{
    partial class CCtrlGalleTorAbbFrameEditor
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_dummyShowFrame != null
                && m_dummyShowFrame.IsValid())
                {
                    m_dummyShowFrame.Delete();
                    Tecnomatix.Engineering.TxApplication.RefreshDisplay();
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CCtrlGalleTorAbbFrameEditor));
            this.m_ctrlCenter = new Tecnomatix.Engineering.Ui.Tx3DVectorCtrl();
            this.m_lblX = new System.Windows.Forms.Label();
            this.m_lblY = new System.Windows.Forms.Label();
            this.m_lblQ3 = new System.Windows.Forms.Label();
            this.m_lblQ2 = new System.Windows.Forms.Label();
            this.m_lblQ1 = new System.Windows.Forms.Label();
            this.m_btnEdit = new System.Windows.Forms.Button();
            this.m_lblQ4 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_ctrlAxesOfMomentQ4 = new TxEuOlpUtil.CCtrlOlpUtilNumericUpDown();
            this.m_ctrlAxesOfMomentQ3 = new TxEuOlpUtil.CCtrlOlpUtilNumericUpDown();
            this.m_ctrlAxesOfMomentQ2 = new TxEuOlpUtil.CCtrlOlpUtilNumericUpDown();
            this.m_ctrlAxesOfMomentQ1 = new TxEuOlpUtil.CCtrlOlpUtilNumericUpDown();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.m_lblZ = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_ctrlAxesOfMomentQ4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ctrlAxesOfMomentQ3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ctrlAxesOfMomentQ2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ctrlAxesOfMomentQ1)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ctrlCenter
            // 
            resources.ApplyResources(this.m_ctrlCenter, "m_ctrlCenter");
            this.m_ctrlCenter.ListenToPick = false;
            this.m_ctrlCenter.LowerBound = -1000000;
            this.m_ctrlCenter.Name = "m_ctrlCenter";
            this.m_ctrlCenter.ReadOnly = false;
            this.m_ctrlCenter.StepSize = 1D;
            this.m_ctrlCenter.UpperBound = 1000000;
            this.m_ctrlCenter.ValueType = Tecnomatix.Engineering.Ui.TxNumericEditValueType.Float;
            this.m_ctrlCenter.X = 0;
            this.m_ctrlCenter.Y = 0;
            this.m_ctrlCenter.Z = 0;
            this.m_ctrlCenter.ValueXChanged += new System.EventHandler(this.OnCoordinatesChanged);
            this.m_ctrlCenter.ValueYChanged += new System.EventHandler(this.OnCoordinatesChanged);
            this.m_ctrlCenter.ValueZChanged += new System.EventHandler(this.OnCoordinatesChanged);
            this.m_ctrlAxesOfMomentQ1.ValueChanged += new System.EventHandler(this.OnCoordinatesChanged);
            this.m_ctrlAxesOfMomentQ2.ValueChanged += new System.EventHandler(this.OnCoordinatesChanged);
            this.m_ctrlAxesOfMomentQ3.ValueChanged += new System.EventHandler(this.OnCoordinatesChanged);
            this.m_ctrlAxesOfMomentQ4.ValueChanged += new System.EventHandler(this.OnCoordinatesChanged);
            // 
            // m_lblX
            // 
            resources.ApplyResources(this.m_lblX, "m_lblX");
            this.m_lblX.Name = "m_lblX";
            // 
            // m_lblY
            // 
            resources.ApplyResources(this.m_lblY, "m_lblY");
            this.m_lblY.Name = "m_lblY";
            // 
            // m_lblQ3
            // 
            resources.ApplyResources(this.m_lblQ3, "m_lblQ3");
            this.m_lblQ3.Name = "m_lblQ3";
            // 
            // m_lblQ2
            // 
            resources.ApplyResources(this.m_lblQ2, "m_lblQ2");
            this.m_lblQ2.Name = "m_lblQ2";
            // 
            // m_lblQ1
            // 
            resources.ApplyResources(this.m_lblQ1, "m_lblQ1");
            this.m_lblQ1.Name = "m_lblQ1";
            // 
            // m_btnEdit
            // 
            resources.ApplyResources(this.m_btnEdit, "m_btnEdit");
            this.m_btnEdit.Name = "m_btnEdit";
            this.m_btnEdit.Click += new System.EventHandler(this.m_btnEditClickCb);
            // 
            // m_lblQ4
            // 
            resources.ApplyResources(this.m_lblQ4, "m_lblQ4");
            this.m_lblQ4.Name = "m_lblQ4";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.m_ctrlAxesOfMomentQ4, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.m_ctrlAxesOfMomentQ3, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.m_ctrlAxesOfMomentQ2, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.m_ctrlAxesOfMomentQ1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.m_lblQ1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_lblQ2, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_lblQ3, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_lblQ4, 3, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // m_ctrlAxesOfMomentQ4
            // 
            resources.ApplyResources(this.m_ctrlAxesOfMomentQ4, "m_ctrlAxesOfMomentQ4");
            this.m_ctrlAxesOfMomentQ4.DecimalPlaces = 2;
            this.m_ctrlAxesOfMomentQ4.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.m_ctrlAxesOfMomentQ4.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            -2147483648});
            this.m_ctrlAxesOfMomentQ4.Name = "m_ctrlAxesOfMomentQ4";
            // 
            // m_ctrlAxesOfMomentQ3
            // 
            resources.ApplyResources(this.m_ctrlAxesOfMomentQ3, "m_ctrlAxesOfMomentQ3");
            this.m_ctrlAxesOfMomentQ3.DecimalPlaces = 2;
            this.m_ctrlAxesOfMomentQ3.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.m_ctrlAxesOfMomentQ3.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            -2147483648});
            this.m_ctrlAxesOfMomentQ3.Name = "m_ctrlAxesOfMomentQ3";
            // 
            // m_ctrlAxesOfMomentQ2
            // 
            resources.ApplyResources(this.m_ctrlAxesOfMomentQ2, "m_ctrlAxesOfMomentQ2");
            this.m_ctrlAxesOfMomentQ2.DecimalPlaces = 2;
            this.m_ctrlAxesOfMomentQ2.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.m_ctrlAxesOfMomentQ2.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            -2147483648});
            this.m_ctrlAxesOfMomentQ2.Name = "m_ctrlAxesOfMomentQ2";
            // 
            // m_ctrlAxesOfMomentQ1
            // 
            resources.ApplyResources(this.m_ctrlAxesOfMomentQ1, "m_ctrlAxesOfMomentQ1");
            this.m_ctrlAxesOfMomentQ1.DecimalPlaces = 2;
            this.m_ctrlAxesOfMomentQ1.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.m_ctrlAxesOfMomentQ1.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            -2147483648});
            this.m_ctrlAxesOfMomentQ1.Name = "m_ctrlAxesOfMomentQ1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.m_lblZ, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.m_lblX, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.m_lblY, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // m_lblZ
            // 
            resources.ApplyResources(this.m_lblZ, "m_lblZ");
            this.m_lblZ.Name = "m_lblZ";
            // 
            // CCtrlGalleTorAbbFrameEditor
            // 
            this.Controls.Add(this.tableLayoutPanel2);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.m_btnEdit);
            this.Controls.Add(this.m_ctrlCenter);
            resources.ApplyResources(this, "$this");
            this.Name = "CCtrlGalleTorAbbFrameEditor";
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_ctrlAxesOfMomentQ4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ctrlAxesOfMomentQ3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ctrlAxesOfMomentQ2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ctrlAxesOfMomentQ1)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Tecnomatix.Engineering.Ui.Tx3DVectorCtrl m_ctrlCenter;
        private System.Windows.Forms.Label m_lblX;
        private System.Windows.Forms.Label m_lblY;
        private System.Windows.Forms.Label m_lblZ;
        private System.Windows.Forms.Label m_lblQ1;
        private System.Windows.Forms.Label m_lblQ2;
        private System.Windows.Forms.Label m_lblQ3;
        private System.Windows.Forms.Label m_lblQ4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private TxEuOlpUtil.CCtrlOlpUtilNumericUpDown m_ctrlAxesOfMomentQ4;
        private TxEuOlpUtil.CCtrlOlpUtilNumericUpDown m_ctrlAxesOfMomentQ3;
        private TxEuOlpUtil.CCtrlOlpUtilNumericUpDown m_ctrlAxesOfMomentQ2;
        private TxEuOlpUtil.CCtrlOlpUtilNumericUpDown m_ctrlAxesOfMomentQ1;
        private System.Windows.Forms.Button m_btnEdit;
    }
}
