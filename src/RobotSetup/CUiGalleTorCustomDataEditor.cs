/*
 * Lets the user pick or type the name of one custom data type's item, shows that item's parameters
 * in an embedded parameters editor, and adds or removes it as local data on the robot. In
 * robot-setup mode the name combo lists the robot's available names of the type. In OLP-editor
 * mode the name is fixed and the storage-type list stays empty. Typing, selecting or closing the
 * name dropdown all end in UpdateData, which decides which controls are enabled. Apply, Delete and
 * the data-creation button change robot data and then call InitUi to reset the form and reload the
 * names.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using Tecnomatix.Engineering;
using Tecnomatix.Engineering.Ui;
using TxEuGalleTor.Common;
using TxEuGalleTor.OlpEditor;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

using TxEuOlpUtil;

namespace TxEuGalleTor.RobotSetup
{
	public class CUiGalleTorCustomDataEditor : CUiGalleTorDataEditor
	{

		private System.Windows.Forms.Button m_btnCancel;
		private System.Windows.Forms.Button m_btnDelete;
		private System.Windows.Forms.Button m_btnApply;

		private System.Windows.Forms.Label m_lblName;
		private System.Windows.Forms.ComboBox m_cbxName;
		private System.Windows.Forms.Label m_lblStorageType;

	
		/// <summary>
		/// Looked up by name in the OLP-editor constructor; after Apply it holds the data built
		/// from the parameters editor, which may be null.
		/// </summary>
		private CApGalleTorCustomData m_customData;

		/// <summary>
		/// Name currently edited; FillAvailableNamesCombo clears it in robot-setup mode, and
		/// UpdateData sets it from the selection or the typed text.
		/// </summary>
		private string m_sCustomName;
		private string m_sCustomDataType;
		private bool m_isStandardCustomDataType;
		private StringCollection m_scAllNames;
		protected System.Windows.Forms.Button m_btnRunAutoCreate;

		private System.Windows.Forms.ComboBox m_cbxStorageType;
	
		private System.Windows.Forms.CheckBox m_chbSetParamValue;
		
		private bool m_bRobotSetup;

		/// <summary>
		/// Decides whether the data-creation button is visible; only the callback constructor sets
		/// it to true.
		/// </summary>
		private bool m_bIsAutoRunDataCreation;

		private OlpUtilVoidDelegate m_runDataCreationCb;

	
		private CCtrlGalleTorCustomDataParametersEditor m_ctrlCustomDataParametersEditor;

		public CUiGalleTorCustomDataEditor(CApGalleTorRobotSetup app, 
											  string sTypeName, 
											  bool   bIsStandard,
											  bool   editStorageType)
													: base(app, editStorageType)
		{		
			
			m_sCustomDataType = sTypeName;
			this.Text                 = "    " + m_sCustomDataType;
			m_customData              = null;
			m_bRobotSetup             = true;
			m_isStandardCustomDataType = bIsStandard;
			m_bIsAutoRunDataCreation = false;

			InitUi();
		}

		//insert a new cb to run auto_dat4create
		public CUiGalleTorCustomDataEditor(CApGalleTorRobotSetup  app, 
											  string          sTypeName, 
											  bool            bIsStandard,
											  bool            editStorageType,
											  OlpUtilVoidDelegate runDataCreationCb)
													: base(app, editStorageType)
		{		

			m_sCustomDataType = sTypeName;
			this.Text           = "    " + m_sCustomDataType;
			m_customData        = null;
			m_bRobotSetup       = true;
			m_isStandardCustomDataType = bIsStandard;
			m_bIsAutoRunDataCreation = true;
			m_runDataCreationCb = runDataCreationCb;

			InitUi();
		}

        
		/// <summary>
		/// Passes false to the base, so the storage type is never editable in this mode.
		/// </summary>
		public CUiGalleTorCustomDataEditor(CApGalleTorOlpEditor app, 
											  string          sTypeName, 
											  bool            bIsStandard, 
											  string        sName)
													:base(app, false)  // no m_editStorageType for PathData
		{						
            m_bIsAutoRunDataCreation = false;

			m_bRobotSetup        = false;

			m_sCustomName        = sName;
			m_sCustomDataType    = sTypeName;

			m_customData         = Robot.GetDataByName(sName) as CApGalleTorCustomData;

			m_isStandardCustomDataType = bIsStandard;

			InitUi();
		}

		/// <summary>
		/// The base constructor calls this override, so every control exists before the derived
		/// constructor body reaches InitUi.
		/// </summary>
		protected override void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CUiGalleTorCustomDataEditor));
			this.m_lblName = new System.Windows.Forms.Label();
			this.m_cbxName = new System.Windows.Forms.ComboBox();
			this.m_btnDelete = new System.Windows.Forms.Button();
			this.m_btnCancel = new System.Windows.Forms.Button();
			this.m_btnApply = new System.Windows.Forms.Button();
			this.m_lblStorageType = new System.Windows.Forms.Label();
			this.m_cbxStorageType = new System.Windows.Forms.ComboBox();
			this.m_ctrlCustomDataParametersEditor = new CCtrlGalleTorCustomDataParametersEditor();
			this.m_btnRunAutoCreate = new System.Windows.Forms.Button();
			this.m_chbSetParamValue = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// m_lblName
			// 
			resources.ApplyResources(this.m_lblName, "m_lblName");
			this.m_lblName.Name = "m_lblName";
			// 
			// m_cbxName
			// 
			resources.ApplyResources(this.m_cbxName, "m_cbxName");
			this.m_cbxName.Name = "m_cbxName";
			this.m_cbxName.SelectedIndexChanged += new System.EventHandler(this.OnNameSelectedIndexChangedCb);
			this.m_cbxName.DropDownClosed += new System.EventHandler(this.m_cbxCustom_DropDownClosed);
			this.m_cbxName.TextChanged += new System.EventHandler(this.m_cbxCustom_TextChanged);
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
			// m_btnApply
			// 
			resources.ApplyResources(this.m_btnApply, "m_btnApply");
			this.m_btnApply.Name = "m_btnApply";
			this.m_btnApply.Click += new System.EventHandler(this.m_btnApply_Click);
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
			this.m_cbxStorageType.TextChanged += new System.EventHandler(this.OnStorageTypeTextChangedCb);
			// 
			// m_ctrlCustomDataParametersEditor
			// 
			resources.ApplyResources(this.m_ctrlCustomDataParametersEditor, "m_ctrlCustomDataParametersEditor");
			this.m_ctrlCustomDataParametersEditor.DisplayGridEnabled = true;
			this.m_ctrlCustomDataParametersEditor.Name = "m_ctrlCustomDataParametersEditor";
			this.m_ctrlCustomDataParametersEditor.Title = "Custom Data Parameters";
			// 
			// m_btnRunAutoCreate
			// 
			resources.ApplyResources(this.m_btnRunAutoCreate, "m_btnRunAutoCreate");
			this.m_btnRunAutoCreate.Name = "m_btnRunAutoCreate";
			this.m_btnRunAutoCreate.Click += new System.EventHandler(this.OnRunAutoCreateClickCb);
			// 
			// m_chbSetParamValue
			// 
			resources.ApplyResources(this.m_chbSetParamValue, "m_chbSetParamValue");
			this.m_chbSetParamValue.Checked = true;
			this.m_chbSetParamValue.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_chbSetParamValue.Name = "m_chbSetParamValue";
			this.m_chbSetParamValue.UseVisualStyleBackColor = true;
			this.m_chbSetParamValue.CheckedChanged += new System.EventHandler(this.SetParamValueCheckedChanged);
			// 
			// CUiGalleTorCustomDataEditor
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_chbSetParamValue);
			this.Controls.Add(this.m_btnRunAutoCreate);
			this.Controls.Add(this.m_btnCancel);
			this.Controls.Add(this.m_btnDelete);
			this.Controls.Add(this.m_btnApply);
			this.Controls.Add(this.m_ctrlCustomDataParametersEditor);
			this.Controls.Add(this.m_lblStorageType);
			this.Controls.Add(this.m_cbxStorageType);
			this.Controls.Add(this.m_lblName);
			this.Controls.Add(this.m_cbxName);
			this.Name = "CUiGalleTorCustomDataEditor";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void SetParamValueCheckedChanged(object sender, EventArgs e)
		{
			// Unchecking clears the grid's values and disables it, so Apply then passes false for
			// parameter updating.
			if (!m_chbSetParamValue.Checked)
			{
				m_ctrlCustomDataParametersEditor.ClearAllParametersValues();
				m_ctrlCustomDataParametersEditor.Enabled = false;
				return;
			}

			m_ctrlCustomDataParametersEditor.Enabled = true;
			// Passing true for bEnableParamChange shows an editable grid even when the data has no
			// parameters yet.
			UpdateData(true, true);
		}

		/// <summary>
		/// Resets the form to its start state: action controls stay disabled until UpdateData
		/// accepts a name.
		/// </summary>
		private void InitUi()
		{
			//force Apply disabled as the ListBox is empty
			m_btnApply.Enabled                   = false;
			m_btnDelete.Enabled                 = false;
			m_cbxStorageType.Enabled             = false;
			m_chbSetParamValue.Enabled          = false;
			m_btnRunAutoCreate.Visible = m_bIsAutoRunDataCreation;

			// Re-initialised on each call so it picks up the current name and the robot's data.
			m_ctrlCustomDataParametersEditor.Init(Robot, m_sCustomName, m_sCustomDataType, m_isStandardCustomDataType, m_app);
			
			//fill combo with available Custom
			FillAvailableNamesCombo();

			m_ctrlCustomDataParametersEditor.DisplayParameters(null);

			m_chbSetParamValue.Checked = true;

			//update the combo list
			StringCollection scDefinitionNames = COlpUtilMisc.GetAllDescriptions(typeof(EnumGalleTorDataDeclarationRange));
			// INLINE is never offered as a storage type.
			scDefinitionNames.Remove(COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.INLINE));
			m_cbxStorageType.Items.Clear(); 
            
			// In OLP-editor mode the storage list stays empty, so the PERS selection below finds
			// nothing to select.
			if (m_bRobotSetup)
			{
				foreach (string sName in scDefinitionNames)
				{
					m_cbxStorageType.Items.Add(sName);
				}
			}

			//init default type
			try
			{
				// Any exception from selecting the default is ignored and the combo keeps no
				// selection.
				m_cbxStorageType.SelectedItem = COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.PERS);
			}
			catch
			{
			}
        }
        
		/// <summary>
		/// The names are reloaded from the robot on each call, so data added or removed since the
		/// last call shows up.
		/// </summary>
		private void FillAvailableNamesCombo()
		{
			m_cbxName.Items.Clear();
			m_cbxName.BeginUpdate();

			//we must proceed with some real DATWork stuff (no simulation)		
			if(m_bRobotSetup)
			{
				m_scAllNames             = Robot.GetAllAvailableCustomDataNames(m_sCustomDataType);
				m_cbxName.Items.Clear();

				m_sCustomName = "";

				if (m_scAllNames.Count > 0)
				{
					foreach (string sName in m_scAllNames)
					{
						m_cbxName.Items.Add(sName);
					}
				}
			}
			else
			{
				// Setting Text raises TextChanged, which runs UpdateData on the fixed name.
				m_cbxName.Text = m_sCustomName;
				m_cbxName.Enabled    = false;
				m_cbxName.SelectedIndex = -1;
			}
			m_cbxName.EndUpdate();
		}

		/// <summary>
		/// bSelectedChange takes the name from the dropdown selection when there is one; otherwise
		/// the typed text is used with its module prefix stripped. bEnableParamChange forces the
		/// grid on even for data without parameters, and clears it for names not found. Example: an
		/// existing name with zero parameters and bEnableParamChange false leaves the checkbox
		/// unchecked and the grid disabled.
		/// </summary>
		private void UpdateData(bool bSelectedChange, bool bEnableParamChange)
		{
			Match m;
			bool bModuleDataFound = false;

			//get the selected item
			if (bSelectedChange && (m_cbxName.SelectedIndex >= 0))
			{
				//use the one selected in dropdown list}
				m_sCustomName = m_cbxName.SelectedItem.ToString();
			}
			else
			{
				//use the one typed in editbox
				m_sCustomName = CApGalleTorData.StripOffModuleName(m_cbxName.Text);
			}

			m_ctrlCustomDataParametersEditor.Enabled = false;

			//corresponding checkbox
			m_btnApply.Enabled                   = false;
			m_btnDelete.Enabled                  = false;
			m_cbxStorageType.Enabled             = false;
			m_chbSetParamValue.Enabled           = false;

			// Names that fail the check keep the checkbox's current state.
			bool bEnableParam = m_chbSetParamValue.Checked;

			//check
			m = CGalleTorConst.C_REGEX_DATA_CHECK.Match(m_sCustomName);
			// Only names matching C_REGEX_DATA_CHECK can enable Apply or Delete; a valid name not
			// found on the robot is treated as new data.
			if (m != null && m.Success)
			{
				CApGalleTorCustomData customData = Robot.GetDataByName(m_sCustomName) as CApGalleTorCustomData;
				if (customData != null)
				{
					bool bHasParameters = (customData.NbParams > 0);
					
					if( bHasParameters || bEnableParamChange )
					{
						if (!bHasParameters)
						{
							m_ctrlCustomDataParametersEditor.DisplayParameters(null);
						}
						else
						{
							m_ctrlCustomDataParametersEditor.DisplayParameters(customData);
						}
						bEnableParam = true;
					}
					else
					{
						bEnableParam = false;
					}

					// Shows the storage range of the existing data.
					m_cbxStorageType.SelectedItem = COlpUtilMisc.GetDescription(customData.DeclRange);


					// Data declared in a module stays read-only: Apply, Delete and the grid remain
					// disabled.
					if (!String.IsNullOrEmpty(customData.Module))
					{
						//data is defined in a system module, no editing allowed
						bModuleDataFound = true;
					}
				}
				else if(bEnableParamChange)
				{
					//clear parameters
					m_ctrlCustomDataParametersEditor.DisplayParameters(null);
				}

				//enable it only if no system data found
				if (false == bModuleDataFound)
				{
					m_ctrlCustomDataParametersEditor.Enabled = true;
					m_btnApply.Enabled                   = true;
					m_btnDelete.Enabled                  = true;
					Robot.GetDataByName(m_sCustomName);

					// Storage type and the parameter checkbox become editable only in robot-setup
					// mode with editStorageType set.
					if(m_editStorageType && m_bRobotSetup)
					{
						m_cbxStorageType.Enabled             = true;
						m_chbSetParamValue.Enabled   = true;
					}
				}
			}

			// Writing Checked raises CheckedChanged whenever the value changes, and that handler
			// re-enters UpdateData.
			m_chbSetParamValue.Checked = bEnableParam;
			m_ctrlCustomDataParametersEditor.Enabled = bEnableParam;
		}

		private void m_cbxCustom_TextChanged(object sender, System.EventArgs e)
		{
			//we typed a name
			UpdateData(false, false);
		}

		private void m_cbxCustom_DropDownClosed(object sender, System.EventArgs e)
		{
			//the selection was changed
			UpdateData(true, false);
		}

		/// <summary>
		/// Deletes the local defined Custom
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DeleteClickCb(object sender, System.EventArgs e)
		{
			//no data name to removed
			if (m_sCustomName == "" || m_sCustomName == null)
			{
				return;
			}

			// Removing a name with no local data has no effect.
			SetBusyCursor();

			//this has no effect if Custom was not found
			Robot.RemoveLocalDataByName(m_sCustomName);
			
			RestoreCursor();

			//update UI
			InitUi();
			// Clearing the text after the reset raises TextChanged, so UpdateData runs again on
			// the empty name.
			m_cbxName.Text       = "";
			m_cbxName.SelectedIndex = -1;
        }

		/// <summary>
		/// Creates the Custom for the robot
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_btnApply_Click(object sender, System.EventArgs e)
		{
			//empty name, can not be added
			if (m_sCustomName == "" || m_sCustomName == "Default value")
			{
				// The literal "Default value" is rejected like an empty name.
				return;
			}

			// PERS is used when no storage type is selected, as in OLP-editor mode where the list
			// is empty.
			EnumGalleTorDataDeclarationRange DecRange = EnumGalleTorDataDeclarationRange.PERS;
			if (null != m_cbxStorageType.SelectedItem)
			{
				DecRange = (EnumGalleTorDataDeclarationRange)COlpUtilMisc.GetEnumFromDescription(typeof(EnumGalleTorDataDeclarationRange), 
					m_cbxStorageType.SelectedItem.ToString());
			}

			bool bUpdateParams = m_chbSetParamValue.Checked;

			m_customData = m_ctrlCustomDataParametersEditor.ReadFromUiAndCreateCustomData(m_sCustomName,DecRange,bUpdateParams);	
			
			SetBusyCursor();
			if ( null != m_customData )
			{
				// Nothing is added when the parameters editor returns null.
				Robot.AddLocalData(m_customData);
			}
			RestoreCursor();

			m_btnApply.Enabled = false;
			m_btnDelete.Enabled = false;

			//update UI
			InitUi();
			m_cbxName.Text       = "";
			m_cbxName.SelectedIndex = -1;
        }

		//input control
		private void OnStorageTypeTextChangedCb(object sender, System.EventArgs e)
		{
			// Forces the text back to the selected item, or to the first item if none is selected,
			// so free text never stays; with an empty list the text is left alone.
			int nSelIndex = m_cbxStorageType.SelectedIndex;
			if((nSelIndex < 0) && (m_cbxStorageType.Items.Count > 0))
			{
				nSelIndex = 0;
			}

			if(nSelIndex >= 0)
			{
				m_cbxStorageType.Text =  m_cbxStorageType.Items[nSelIndex].ToString();
			}
		}

		private void OnNameSelectedIndexChangedCb(object sender, System.EventArgs e)
		{
			UpdateData(true, false);
		}

		//this cb is used to call auto_dat4create to (re)generate icon_motion data, called by robot_setup
		private void OnRunAutoCreateClickCb(object sender, System.EventArgs e)
		{
			// After the callback, InitUi reloads the name list from the robot.
			if(null != m_runDataCreationCb)
			{
				m_runDataCreationCb();
				InitUi();
			}
		}
	}
}
