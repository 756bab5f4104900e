/*
 * Dialog for choosing, editing, adding and removing the robot's zone data. InitUi resets every
 * numeric field to the -1 placeholder, locks editing, reloads all available zone data into the
 * name combo behind a leading "Default value" entry, and keeps the entries without a module for
 * Delete All. Typing or picking a name runs UpdateData, which fills the fields from the robot's
 * data and unlocks editing only for entries without a module. Ok builds a new CApGalleTorZoneData
 * from the fields and adds it as local data, Delete and Delete All remove by name, and each
 * handler then calls InitUi so the lists match the robot again.
 */
#region Using directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Tecnomatix.Engineering;
using Tecnomatix.Engineering.Ui;

using TxEuOlpUtil;

using TxEuGalleTor.Common;

#endregion

namespace TxEuGalleTor.RobotSetup
{
	/// <summary> this class is the def of <b>Zonedata Editor</b>
	/// performs actions ADD, MODIFY and DELETE.</summary>
	/// <remarks> Zonedata Editor is table view of Zonedata data with user defined action. </remarks>
	public class CUiGalleTorZoneDataEditor : CUiGalleTorDataEditor
	{
		/// <summary> constructor </summary>
		public CUiGalleTorZoneDataEditor() : base()
		{
		}

		/// <summary> constructor </summary>
		public CUiGalleTorZoneDataEditor(CApGalleTorRobotSetup app, bool editStorageType) : base(app, editStorageType)
		{
			// Set only by a successful Ok and exposed through ZoneData.
			m_zoneData = null;
			InitUi();
		}

		/// <summary> get property ZoneData </summary>
		public CApGalleTorZoneData ZoneData { get { return m_zoneData; } }

		#region private + protected methods

		/// <summary>initializes data of Editor</summary>
		private void InitUi()
		{
			// Everything starts locked with -1 in each numeric field, which DataMissing treats as
			// not filled in.
			m_btnOk.Enabled = false;
			m_btnDelete.Enabled = false;
			m_btnDeleteAll.Enabled = false;
			m_lblZoneData.Text = "Select data";
			m_numTcpPath.Value = C_DECIMAL_UNDEFINED;
			m_numOrientationMov.Value = C_DECIMAL_UNDEFINED;
			m_numExt.Value = C_DECIMAL_UNDEFINED;
			m_numOrientation.Value = C_DECIMAL_UNDEFINED;
			m_numLinExt.Value = C_DECIMAL_UNDEFINED;
			m_numRotExt.Value = C_DECIMAL_UNDEFINED;
			m_cbxStorageType.SelectedItem = EnumGalleTorDataDeclarationRange.UNDEFINED;
			m_cbxFinePoint.SelectedIndex = -1;

			m_numTcpPath.Enabled = false;
			m_numOrientationMov.Enabled = false;
			m_numExt.Enabled = false;
			m_numOrientation.Enabled = false;
			m_numLinExt.Enabled = false;
			m_numRotExt.Enabled = false;
			m_cbxStorageType.Enabled = false;
			m_cbxFinePoint.Enabled = false;

			m_allZoneData = Robot.GetAllAvailableZoneData();
			m_localZoneData = new ArrayList();

			m_cbxZone.Text = String.Empty;
			m_zoneName = String.Empty;

			m_cbxZone.Items.Clear();
			// "Default value" is not a real entry: UpdateData shows fixed values for it and keeps
			// editing locked, and Ok refuses to save it.
			m_cbxZone.Items.Add("Default value");
			foreach (CApGalleTorZoneData zoneData in m_allZoneData)
			{
				CComboDataItem item = new CComboDataItem(zoneData);
				m_cbxZone.Items.Add(item);
				// Only entries without a module count as local; these are what Delete All removes,
				// and only they can be edited in UpdateData.
				if (String.IsNullOrEmpty(zoneData.Module))
				{
					m_localZoneData.Add(zoneData);
				}
			}
			if (m_localZoneData.Count > 0)
			{
				m_btnDeleteAll.Enabled = true;
			}
			// INLINE is not offered as storage type
			System.Collections.Specialized.StringCollection descriptions = COlpUtilMisc.GetAllDescriptions(typeof(EnumGalleTorDataDeclarationRange));
			// The storage type list is built from the enum descriptions minus INLINE.
			descriptions.Remove(COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.INLINE));
			m_cbxStorageType.Items.Clear();
			foreach (string s in descriptions)
			{
				m_cbxStorageType.Items.Add(s);
			}
			// set "CONST" as default
			try
			{
				// An empty catch lets initialisation go on if the CONST description cannot be
				// selected.
				m_cbxStorageType.SelectedItem = COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.CONST);
			}
			catch
			{
			}

			// Index 0 means not a fine point and 1 a fine point; UpdateData and Ok read the combo
			// the same way.
			m_cbxFinePoint.SelectedIndex = 0;
		}

		/// <summary>checks if the data exists</summary>
		private bool DataMissing()
		{
			// A fine point needs no zone sizes, so its fields may stay at -1.
			if (m_cbxFinePoint.SelectedIndex == 1)
				return false;
			// Any single field still at -1 blocks saving.
			if (m_numTcpPath.Value.Equals(C_DECIMAL_UNDEFINED)
				|| m_numOrientationMov.Value.Equals(C_DECIMAL_UNDEFINED)
				|| m_numExt.Value.Equals(C_DECIMAL_UNDEFINED)
				|| m_numOrientation.Value.Equals(C_DECIMAL_UNDEFINED)
				|| m_numLinExt.Value.Equals(C_DECIMAL_UNDEFINED)
				|| m_numRotExt.Value.Equals(C_DECIMAL_UNDEFINED))
			{
				return true;
			}
			return false;
		}

		/// <summary>updates data of Editor</summary>
		private void UpdateData()
		{
			System.Text.RegularExpressions.Match match;

			bool isModuleData = false;

			// Called from both text change and dropdown close, so the typed text is the starting
			// name and not only the selection.
			m_zoneName = m_cbxZone.Text;

			// default only values
			m_numTcpPath.Enabled = false;
			m_numOrientationMov.Enabled = false;
			m_numExt.Enabled = false;
			m_numOrientation.Enabled = false;
			m_numLinExt.Enabled = false;
			m_numRotExt.Enabled = false;
			m_btnOk.Enabled = false;
			m_btnDelete.Enabled = false;
			m_cbxStorageType.Enabled = false;
			m_cbxFinePoint.Enabled = false;

			if (m_zoneName == "Default value")
			{
				m_numTcpPath.Value = 50;
				m_numOrientationMov.Value = 75;
				m_numExt.Value = 75;
				m_numOrientation.Value = (decimal)7.5;
				m_numLinExt.Value = 75;
				m_numRotExt.Value = (decimal)7.5;
				m_cbxStorageType.SelectedItem = COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.CONST);
				m_cbxFinePoint.SelectedIndex = 0;
			}
			else
			{
				CComboDataItem selItem = m_cbxZone.SelectedItem as CComboDataItem;
				// If the text is not a valid data name but an item is selected, the item's
				// DataName is used instead.
				if ((selItem != null) && (!CGalleTorConst.C_REGEX_DATA_CHECK.IsMatch(m_zoneName)))
				{
					m_zoneName = selItem.DataName;
				}
				match = CGalleTorConst.C_REGEX_DATA_CHECK.Match(m_zoneName);
				if ((null != match) && match.Success)
				{
					// A valid name the robot does not know leaves the fields as they are but still
					// unlocks editing, which is how a new zone is entered and then added by Ok.
					CApGalleTorZoneData zoneData = Robot.GetZoneDataByName(m_zoneName);
					if (null != zoneData)
					{
						m_numTcpPath.Value = (decimal)zoneData.PathZoneTcp;
						m_numOrientationMov.Value = (decimal) zoneData.PathZoneOri;
						m_numExt.Value = (decimal) zoneData.PathZoneExt;
						m_numOrientation.Value = (decimal) zoneData.ZoneOri;
						m_numLinExt.Value = (decimal) zoneData.ZoneLinExt;
						m_numRotExt.Value = (decimal) zoneData.ZoneRotExt;
						m_cbxStorageType.SelectedItem = COlpUtilMisc.GetDescription(zoneData.DeclRange);
						m_cbxFinePoint.SelectedIndex = zoneData.FinePoint ? 1 : 0;

						if (!String.IsNullOrEmpty(zoneData.Module))
						{
							isModuleData = true;
						}
					}
					if (isModuleData == false)
					{
						m_numTcpPath.Enabled = true;
						m_numOrientationMov.Enabled = true;
						m_numExt.Enabled = true;
						m_numOrientation.Enabled = true;
						m_numLinExt.Enabled = true;
						m_numRotExt.Enabled = true;
						// Storage type is editable only when the dialog was created with
						// editStorageType true.
						if (m_editStorageType)
						{
							m_cbxStorageType.Enabled = true;
						}
						m_cbxFinePoint.Enabled = true;
						m_btnOk.Enabled = true;
						m_btnDelete.Enabled = true;
					}
				}
			}
		}

		#endregion private + protected methods

		#region event handling

		/// <summary>called if Ok button is clicked</summary>
		private void m_btnOk_Click(object sender, EventArgs e)
		{
			// Missing sizes are reported as an error before an empty or "Default value" name is
			// silently ignored.
			if (DataMissing())
			{
				m_app.ReportError("ABB_DATA_MISSING");
				return;
			}
			if ((m_zoneName == "" || m_zoneName == "Default value"))
				return;
			// CONST is used when no storage type is selected.
			EnumGalleTorDataDeclarationRange declRange = EnumGalleTorDataDeclarationRange.CONST;
			if (m_cbxStorageType.SelectedItem != null)
			{
				declRange = (EnumGalleTorDataDeclarationRange)COlpUtilMisc.GetEnumFromDescription(typeof(EnumGalleTorDataDeclarationRange), m_cbxStorageType.SelectedItem.ToString());
			}
			bool finePoint = m_cbxFinePoint.SelectedIndex == 0?false:true;
			m_zoneData = new CApGalleTorZoneData(m_zoneName, m_app, declRange, finePoint,
													(double)m_numTcpPath.Value, (double)m_numOrientationMov.Value, (double)m_numExt.Value, (double)m_numOrientation.Value, (double)m_numLinExt.Value, (double)m_numRotExt.Value);
			if (null == m_zoneData)
				return;
			SetBusyCursor();
			// Adds the new data as local data under m_zoneName; InitUi afterwards rereads all zone
			// data so the new entry appears in the combo.
			Robot.AddLocalData(m_zoneData);
			RestoreCursor();
			// disable buttons "Ok" and "Delete" after operation is accomplished
			m_btnOk.Enabled = false;
			m_btnDelete.Enabled = false;
			InitUi();
		}

		/// <summary>called if Delete button is clicked</summary>
		private void m_btnDelete_Click(object sender, EventArgs e)
		{
			// Removes by the name last set in UpdateData, then rebuilds the dialog.
			if (m_zoneName == "" || m_zoneName == null)
				return;
			SetBusyCursor();
			Robot.RemoveLocalDataByName(m_zoneName);
			RestoreCursor();

			InitUi();
		}

		private void DeleteAllClickCb(object sender, EventArgs e)
		{
			if (m_localZoneData != null)
			{
				// Uses the local list taken at the last InitUi, then InitUi builds it again from
				// the robot.
				foreach (CApGalleTorZoneData zoneData in m_localZoneData)
				{
					Robot.RemoveLocalDataByName(zoneData.Name);
				}
			}

			InitUi();
		}

		/// <summary>called if combobox with zone data name is selected</summary>
		private void m_cbxZone_TextChanged(object sender, EventArgs e)
		{
			UpdateData();
		}

		/// <summary>called if combobox's dropdown is closed</summary>
		private void m_cbxZone_DropDownClosed(object sender, EventArgs e)
		{
			UpdateData();
		}

		#endregion event handling

		#region member variables and constant definitions

		private Label m_lblZoneData;
		private ComboBox m_cbxZone;
		private Button m_btnDelete;
		private Button m_btnCancel;
		private Button m_btnOk;
		#endregion

		// Fields
		private CApGalleTorZoneData m_zoneData;
		private string m_zoneName;

		private GroupBox m_gbxMov;
		private NumericUpDown m_numExt;
		private Label m_lblExt;
		private NumericUpDown m_numOrientationMov;
		private Label m_lblOrientationMov;
		private NumericUpDown m_numTcpPath;
		private Label m_lblTcpPath;
		private GroupBox groupBox1;
		private NumericUpDown m_numRotExt;
		private NumericUpDown m_numLinExt;
		private Label m_lblRotExt;
		private Label m_lblLinExt;
		private NumericUpDown m_numOrientation;
		private Label m_lblOrientation;
		private ComboBox m_cbxStorageType;
		private Label m_lblStorageType;
		private Label label1;
		private ComboBox m_cbxFinePoint;
		private Button m_btnDeleteAll;
		private ArrayList m_allZoneData;
		private ArrayList m_localZoneData;
		/// <summary>
		/// Placeholder for "no value entered" in every numeric field; InitUi sets it and
		/// DataMissing compares against it.
		/// </summary>
		private static readonly decimal C_DECIMAL_UNDEFINED = (decimal)(-1.0);

		/// <summary> using Visual Designer generated method
		/// to setof UI components </summary>
		#region Windows Form Designer generated code
		protected override void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(CUiGalleTorZoneDataEditor));
			this.m_lblZoneData = new Label();
			this.m_btnOk = new Button();
			this.m_btnCancel = new Button();
			this.m_cbxZone = new ComboBox();
			this.m_btnDelete = new Button();
			this.m_gbxMov = new GroupBox();
			this.m_numExt = new NumericUpDown();
			this.m_lblExt = new Label();
			this.m_numOrientationMov = new NumericUpDown();
			this.m_lblOrientationMov = new Label();
			this.m_numTcpPath = new NumericUpDown();
			this.m_lblTcpPath = new Label();
			this.groupBox1 = new GroupBox();
			this.m_numRotExt = new NumericUpDown();
			this.m_numLinExt = new NumericUpDown();
			this.m_lblRotExt = new Label();
			this.m_lblLinExt = new Label();
			this.m_numOrientation = new NumericUpDown();
			this.m_lblOrientation = new Label();
			this.m_cbxStorageType = new ComboBox();
			this.m_lblStorageType = new Label();
			this.label1 = new Label();
			this.m_cbxFinePoint = new ComboBox();
			this.m_btnDeleteAll = new Button();
			this.m_gbxMov.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_numExt)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numOrientationMov)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numTcpPath)).BeginInit();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_numRotExt)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numLinExt)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numOrientation)).BeginInit();
			this.SuspendLayout();
			// 
			// m_lblZoneData
			// 
			resources.ApplyResources(this.m_lblZoneData, "m_lblZoneData");
			this.m_lblZoneData.Name = "m_lblZoneData";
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
			// m_cbxZone
			// 
			resources.ApplyResources(this.m_cbxZone, "m_cbxZone");
			this.m_cbxZone.Name = "m_cbxZone";
			this.m_cbxZone.DropDownClosed += new System.EventHandler(this.m_cbxZone_DropDownClosed);
			this.m_cbxZone.TextChanged += new System.EventHandler(this.m_cbxZone_TextChanged);
			// 
			// m_btnDelete
			// 
			resources.ApplyResources(this.m_btnDelete, "m_btnDelete");
			this.m_btnDelete.Name = "m_btnDelete";
			this.m_btnDelete.Click += new System.EventHandler(this.m_btnDelete_Click);
			// 
			// m_gbxMov
			// 
			resources.ApplyResources(this.m_gbxMov, "m_gbxMov");
			this.m_gbxMov.Controls.Add(this.m_numExt);
			this.m_gbxMov.Controls.Add(this.m_lblExt);
			this.m_gbxMov.Controls.Add(this.m_numOrientationMov);
			this.m_gbxMov.Controls.Add(this.m_lblOrientationMov);
			this.m_gbxMov.Controls.Add(this.m_numTcpPath);
			this.m_gbxMov.Controls.Add(this.m_lblTcpPath);
			this.m_gbxMov.Name = "m_gbxMov";
			this.m_gbxMov.TabStop = false;
			// 
			// m_numExt
			// 
			resources.ApplyResources(this.m_numExt, "m_numExt");
			this.m_numExt.DecimalPlaces = 2;
			this.m_numExt.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
			this.m_numExt.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
			this.m_numExt.Name = "m_numExt";
			this.m_numExt.Value = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
			// 
			// m_lblExt
			// 
			resources.ApplyResources(this.m_lblExt, "m_lblExt");
			this.m_lblExt.Name = "m_lblExt";
			// 
			// m_numOrientationMov
			// 
			resources.ApplyResources(this.m_numOrientationMov, "m_numOrientationMov");
			this.m_numOrientationMov.DecimalPlaces = 2;
			this.m_numOrientationMov.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
			this.m_numOrientationMov.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
			this.m_numOrientationMov.Name = "m_numOrientationMov";
			this.m_numOrientationMov.Value = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
			// 
			// m_lblOrientationMov
			// 
			resources.ApplyResources(this.m_lblOrientationMov, "m_lblOrientationMov");
			this.m_lblOrientationMov.Name = "m_lblOrientationMov";
			// 
			// m_numTcpPath
			// 
			resources.ApplyResources(this.m_numTcpPath, "m_numTcpPath");
			this.m_numTcpPath.DecimalPlaces = 2;
			this.m_numTcpPath.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
			this.m_numTcpPath.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
			this.m_numTcpPath.Name = "m_numTcpPath";
			this.m_numTcpPath.Value = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
			// 
			// m_lblTcpPath
			// 
			resources.ApplyResources(this.m_lblTcpPath, "m_lblTcpPath");
			this.m_lblTcpPath.Name = "m_lblTcpPath";
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.m_numRotExt);
			this.groupBox1.Controls.Add(this.m_numLinExt);
			this.groupBox1.Controls.Add(this.m_lblRotExt);
			this.groupBox1.Controls.Add(this.m_lblLinExt);
			this.groupBox1.Controls.Add(this.m_numOrientation);
			this.groupBox1.Controls.Add(this.m_lblOrientation);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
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
			// m_lblRotExt
			// 
			resources.ApplyResources(this.m_lblRotExt, "m_lblRotExt");
			this.m_lblRotExt.Name = "m_lblRotExt";
			// 
			// m_lblLinExt
			// 
			resources.ApplyResources(this.m_lblLinExt, "m_lblLinExt");
			this.m_lblLinExt.Name = "m_lblLinExt";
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
			// m_lblOrientation
			// 
			resources.ApplyResources(this.m_lblOrientation, "m_lblOrientation");
			this.m_lblOrientation.Name = "m_lblOrientation";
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
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// m_cbxFinePoint
			// 
			resources.ApplyResources(this.m_cbxFinePoint, "m_cbxFinePoint");
			this.m_cbxFinePoint.Items.AddRange(new object[] {
            resources.GetString("m_cbxFinePoint.Items"),
            resources.GetString("m_cbxFinePoint.Items1")});
			this.m_cbxFinePoint.Name = "m_cbxFinePoint";
			// 
			// m_btnDeleteAll
			// 
			resources.ApplyResources(this.m_btnDeleteAll, "m_btnDeleteAll");
			this.m_btnDeleteAll.Name = "m_btnDeleteAll";
			this.m_btnDeleteAll.Click += new System.EventHandler(this.DeleteAllClickCb);
			// 
			// CUiGalleTorZoneDataEditor
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_btnDeleteAll);
			this.Controls.Add(this.m_cbxFinePoint);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_cbxStorageType);
			this.Controls.Add(this.m_lblStorageType);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.m_gbxMov);
			this.Controls.Add(this.m_btnDelete);
			this.Controls.Add(this.m_cbxZone);
			this.Controls.Add(this.m_btnOk);
			this.Controls.Add(this.m_lblZoneData);
			this.Controls.Add(this.m_btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Name = "CUiGalleTorZoneDataEditor";
			this.m_gbxMov.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_numExt)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numOrientationMov)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numTcpPath)).EndInit();
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_numRotExt)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numLinExt)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numOrientation)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

	}
}
