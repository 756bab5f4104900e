/*
 * A Windows Forms dialog for viewing, creating and deleting a robot's tool data. It shows each
 * entry's TCP frame, robot-hold flag, load data and storage type. InitUi refills the tool combo,
 * resets the editors and disables them. Picking or typing a tool name runs UpdateData, which loads
 * the entry into the editors and re-enables them only for local data, meaning data with no Module.
 * OK and the delete buttons change the robot's local data and then call InitUi again. Most
 * handlers share the selected name through m_toolName.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Tecnomatix.Engineering;
using System.Windows.Forms;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Specialized;
using TxEuGalleTor.Common;
using TxEuOlpUtil;

namespace TxEuGalleTor.RobotSetup
{
  public class CUiGalleTorToolDataEditor : CUiGalleTorDataEditor
  {
    #region uicontrols

    private System.Windows.Forms.Label m_lblToolData;

    private System.Windows.Forms.ComboBox m_cbxTool;

    private System.Windows.Forms.Label m_lblRobotHold;

    private System.Windows.Forms.ComboBox m_cbxRobotHold;

    #endregion uicontrols

    #region fields

    /// <summary>
    /// Holds the last tool data that OK built and passed to Robot.AddLocalData.
    /// </summary>
    private CApGalleTorToolData m_toolData;

    /// <summary>
    /// The name currently chosen or typed in the tool combo. OK, Delete and the location update
    /// read it, and FillAvailableToolsCombo clears it, so any refresh makes OK and Delete return
    /// early.
    /// </summary>
    private string m_toolName;

    /// <summary>
    /// The list from the last combo fill. Delete All walks this list rather than asking the robot
    /// again.
    /// </summary>
    private ArrayList m_allToolData;
    #endregion

    private System.Windows.Forms.Button m_btnOk;

    private System.Windows.Forms.Button m_btnDelete;

    private System.Windows.Forms.Button m_btnDeleteAll;

    private System.Windows.Forms.Button m_btnCancel;

    private System.Windows.Forms.GroupBox groupBox1;

    private CCtrlGalleTorAbbFrameEditor m_ctrlToolFrame;

    private CCtrlGalleTorLoadDataEditor m_ctrlLoadDataEditor;

    private System.Windows.Forms.Label m_lblStorageType;

    private System.Windows.Forms.ComboBox m_cbxStorageType;

    #region constructors
    public CUiGalleTorToolDataEditor(CApGalleTorRobotSetup app, bool editStorageType)
      : base(app, editStorageType)
    {
      m_toolData = null;
      m_toolName = string.Empty;

      // The robot-hold choices must be added before InitUi sets the combo Text to "True".
      m_cbxRobotHold.Items.Clear();
      m_cbxRobotHold.Items.Add("True");
      m_cbxRobotHold.Items.Add("False");

      InitUi();


      //make non semi-modal, necessary as postObject Modify of workaround is triggered when window is closed
      SemiModal = false;
    }

    #endregion constructors

    #region methods

    protected override void Dispose(bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    /// <summary>
    /// The storage type combo is enabled only when the dialog was opened with editStorageType.
    /// Delete All is never touched here.
    /// </summary>
    private void EnabledUi()
    {
      m_cbxRobotHold.Enabled = true;
      m_ctrlToolFrame.Enabled = true;
      m_ctrlLoadDataEditor.Enabled = true;
      if (m_editStorageType)
      {
        m_cbxStorageType.Enabled = true;
      }
      m_btnOk.Enabled = true;
      m_btnDelete.Enabled = true;
    }

    /// <summary>
    /// Unlike EnabledUi, this disables the storage type combo unconditionally.
    /// </summary>
    private void DisabledUi()
    {
      m_cbxRobotHold.Enabled = false;
      m_ctrlToolFrame.Enabled = false;
      m_ctrlLoadDataEditor.Enabled = false;
      m_cbxStorageType.Enabled = false;
      m_btnOk.Enabled = false;
      m_btnDelete.Enabled = false;
    }




    /// <summary>
    /// Runs at construction and after every OK or delete. It leaves the dialog in a neutral state
    /// with default load data, PERS storage and the editors disabled until a tool is chosen.
    /// </summary>
    private void InitUi()
    {
      m_ctrlToolFrame.Init(App);
      m_ctrlLoadDataEditor.Init(App);

      // Delete All is enabled when at least one local tool exists, since only those can be
      // deleted.
      if (FillAvailableToolsCombo() > 0)
        m_btnDeleteAll.Enabled = true;

      m_cbxRobotHold.Text = "True";

      m_ctrlLoadDataEditor.DisplayLoadStructData(new CApGalleTorLoadData("PERS loaddata Default:=[0.001,[0,0,0.001],[1,0,0,0],0,0,0];", "", m_app));
      StringCollection storageTypes = COlpUtilMisc.GetAllDescriptions(typeof(EnumGalleTorDataDeclarationRange));
      // INLINE is removed, so it can never be chosen as a storage type in this dialog.
      storageTypes.Remove(COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.INLINE));
      m_cbxStorageType.Items.Clear();
      foreach (string s in  storageTypes)
        m_cbxStorageType.Items.Add(s);

      try
      {
        m_cbxStorageType.SelectedItem =  COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.PERS);
      }
      catch { } //if not set we want to leave the combo box blank
      DisabledUi();
    }

    /// <summary>
    /// Fills the combo with "Default value" followed by one item per tool data, and returns how
    /// many entries have an empty Module. For example, three tool data with one from a module gives
    /// four combo items and a return value of 2.
    /// </summary>
    private int FillAvailableToolsCombo()
    {
      m_cbxTool.Items.Clear();
      m_cbxTool.BeginUpdate();
      m_allToolData = Robot.GetAllAvailableToolData();

      m_cbxTool.Text = string.Empty;
      m_toolName = string.Empty;

      int nbOfLocalTools = 0;
      m_cbxTool.Items.Add("Default value");
      foreach (CApGalleTorToolData tooldata in m_allToolData)
      {
        CComboDataItem newItem = new CComboDataItem(tooldata);
        m_cbxTool.Items.Add(newItem);

        if (string.IsNullOrEmpty(tooldata.Module))
          nbOfLocalTools++;
      }
      m_cbxTool.EndUpdate();

      return nbOfLocalTools;
    }

    /// <summary>
    /// Gives the frame that the TCP is shown relative to: the robot tool frame when the tool is
    /// robot-held, else the RRS world frame.
    /// </summary>
    private TxFrame GetReframe(bool isRobotHold)
    {
      TxFrame newframe = Robot.RrsWorldFrame;
      if (isRobotHold)
        newframe = Robot.Toolframe;
      return newframe;
    }

    private void UpdateData()
    {
      bool isModuleData = false;

      m_toolName = m_cbxTool.Text;


      // Disables the editors first, so only a resolved, non-module entry ends up editable again.
      DisabledUi();
      if (m_toolName == "Default value")
      {
        m_cbxRobotHold.Text = "True";
        //set to default value 
        TxTransformation tcp = Robot.Toolframe.AbsoluteLocation * CGalleTorUtils.AbbStringToTxTransformation("[[0,0,0],[1,0,0,0]]");
        m_ctrlToolFrame.DisplayFrame(tcp, Robot.Toolframe);
        m_ctrlLoadDataEditor.DisplayLoadStructData(new CApGalleTorLoadData("PERS loaddata Default:=[0.001,[0,0,0.001],[1,0,0,0],0,0,0];", "", m_app));
        m_cbxStorageType.SelectedItem = COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.PERS);
        m_app.ActiveSelect();
        return;
      }

      CComboDataItem selectedItem = m_cbxTool.SelectedItem as CComboDataItem;
      if (selectedItem != null)
      {
        // When a list item is selected but the text doesn't pass the data-name check, the item's
        // DataName is used instead of the displayed text.
        if(!CGalleTorConst.C_REGEX_DATA_CHECK.IsMatch(m_toolName))
        m_toolName = selectedItem.DataName;
        
      }

      // Only names passing the data-name check are looked up at all. Others leave the editors
      // disabled.
      Match m = CGalleTorConst.C_REGEX_DATA_CHECK.Match(m_toolName);
      if (m != null && m.Success)
      {
        //existing tooldata
       CApGalleTorToolData tooldata = Robot.GetToolDataByName(m_toolName);
        if (tooldata != null)
        {
          m_cbxRobotHold.Text = tooldata.RobotHold.ToString();
          
            TxFrame reframe = GetReframe(tooldata.RobotHold);
            // The stored Tcp is relative, so it is composed with the reference frame to get the
            // absolute pose for display.
            TxTransformation tcp = reframe.AbsoluteLocation * tooldata.Tcp;
            
            m_ctrlToolFrame.DisplayFrame(tcp, reframe);
            m_ctrlLoadDataEditor.DisplayLoadStructData(tooldata.Load);
            m_cbxStorageType.SelectedItem = COlpUtilMisc.GetDescription(tooldata.DeclRange);
            if (!string.IsNullOrEmpty(tooldata.Module))
              isModuleData = true;
        

          //the tooldata could also be registered as a workaround toolframe, show it to the User
          COlpUtilWorkToolOrFrame wf = Robot.GetCreateToolFrame(tooldata);
          m_app.ActiveSelect(wf);
        }
        else
        {
          // With no tool data of that name, a work tool of the same name is shown instead. Its
          // absolute location is used as-is, with default load data and PERS storage.
          TxRobotWorkTool workTool = Robot.GetWorkToolByName(m_toolName);
          if (workTool != null)
          {
            COlpUtilWorkToolOrFrame tool = new COlpUtilWorkToolOrFrame(Robot, workTool);

            bool isRobotHold = tool.IsAttachedToRobotFlange;
            m_cbxRobotHold.Text = isRobotHold.ToString();
            TxFrame reframe = GetReframe(isRobotHold);

            m_ctrlToolFrame.DisplayFrame(tool.AbsoluteLocation, reframe);
            m_ctrlLoadDataEditor.DisplayLoadStructData(new CApGalleTorLoadData("PERS loaddata Default:=[0.001,[0,0,0.001],[1,0,0,0],0,0,0];", "", m_app));
            m_cbxStorageType.SelectedItem = COlpUtilMisc.GetDescription(EnumGalleTorDataDeclarationRange.PERS);
            m_app.ActiveSelect(workTool);
          }
        }
        // Module-owned data stays read-only. A valid name that matches neither tool data nor a
        // work tool is still enabled, so a new entry can be entered.
        if (!isModuleData)
          EnabledUi();
      }
    }
    #endregion methods

    #region eventhandlers

    private void m_btnOk_Click(object sender, EventArgs e)
    {
      //the toolname is cleared implicitely when 'Restore' etc is triggered, check here if we do have a tool selected
      //at all
      if (m_toolName == string.Empty || m_toolName == "Default value")
        return;
      // A null result means the load fields did not parse, so nothing is saved.
      CApGalleTorLoadData loaddata = m_ctrlLoadDataEditor.ReadFromUiAndCreateLoadData(string.Empty, EnumGalleTorDataDeclarationRange.PERS);
      if (loaddata == null)
      //the parsing failed, stop here
        return;
      string val = m_cbxStorageType.SelectedItem != null ? m_cbxStorageType.SelectedItem.ToString() : string.Empty;
      EnumGalleTorDataDeclarationRange declRange = (EnumGalleTorDataDeclarationRange)(COlpUtilMisc.GetEnumFromDescription(typeof(EnumGalleTorDataDeclarationRange), val));

      // The TCP is taken from the frame editor's relative location, matching the reference frame
      // chosen by the robot-hold combo.
      m_toolData = new CApGalleTorToolData(m_toolName, m_app, declRange, COlpUtilMisc.StringToBool(m_cbxRobotHold.Text), m_ctrlToolFrame.CurrRelativeLocation,
              new tApGalleTorLoadDataVal(loaddata.Mass, loaddata.CenterOfGravity, loaddata.AxesOfMoment, loaddata.Inertia));

      Robot.AddLocalData(m_toolData);

      // Must run before InitUi, because InitUi clears m_toolName and the update would then return
      // at once.
      UpdateToolAttributOnAllLocations();
      InitUi();
    }

    /// <summary>
    /// Module entries in the list are skipped inside DeleteToolDataByName, so only local data is
    /// removed.
    /// </summary>
    private void DeleteAllClickCb(object sender, EventArgs e)
    {
      if (m_allToolData != null)
      {
        foreach (CApGalleTorToolData toolData in m_allToolData)
        {
          DeleteToolDataByName(toolData.Name);
        }
      }

      InitUi();
    }

    private void m_btnDelete_Click(object sender, EventArgs e)
    {
      if (m_toolName == string.Empty || m_toolName == null)
        return;

      DeleteToolDataByName(m_toolName);

      InitUi();
    }

    /// <summary>
    /// Both typing and closing the drop-down route to UpdateData, so the editors always follow the
    /// current combo text.
    /// </summary>
    private void m_cbxTool_TextChanged(object sender, EventArgs e)
    {
      UpdateData();
    }

    private void m_cbxTool_DropDownClosed(object sender, EventArgs e)
    {
      UpdateData();
    }

    /// <summary>
    /// Pressing Return enables the editors for a typed name, which allows creating new tool data.
    /// This doesn't happen for the default entry, an empty name, or a selected module item.
    /// </summary>
    private void m_cbxTool_KeyUpCb(object sender, KeyEventArgs e)
    {
      m_toolName = m_cbxTool.Text;
      if (e.KeyCode == Keys.Return)
      {
        if (m_cbxTool.Text.Equals("Default value") || m_cbxTool.Text.Equals(string.Empty))
          return;
        if (m_cbxTool.SelectedItem is CComboDataItem && !string.IsNullOrEmpty((m_cbxTool.SelectedItem as CComboDataItem).Data.Module))
          return;
        EnabledUi();
      }
    }

    /// <summary>
    /// The relative TCP is kept and re-expressed against the new reference frame. Only the
    /// displayed absolute pose changes. Any text other than "True" counts as not robot-held.
    /// </summary>
    private void m_cbxRobotHold_ChangeReframeCb(object sender, EventArgs e)
    {
      //get the new frame from the chosen robotHold
      bool isRobothold = false;
      if (m_cbxRobotHold.Text == "True")
        isRobothold = true;

      TxFrame currFrame = GetReframe(isRobothold);
      //compute the abs tcp value in the new frame
      TxTransformation tcp = currFrame.AbsoluteLocation * m_ctrlToolFrame.CurrRelativeLocation;
      //show it to the user
      m_ctrlToolFrame.DisplayFrame(tcp, currFrame);
    }

    /// <summary>
    /// Unknown names and module data are ignored. For local data, any tool frame from
    /// Robot.GetCreateToolFrame is deleted before the data itself is removed.
    /// </summary>
    private void DeleteToolDataByName(string toolDataName)
    {
      CApGalleTorToolData toolData = Robot.GetToolDataByName(toolDataName);
      if (toolData != null && string.IsNullOrEmpty(toolData.Module))
      {
        COlpUtilWorkToolOrFrame wf = Robot.GetCreateToolFrame(toolData);
        if (wf != null)
          wf.Delete();
        Robot.RemoveLocalDataByName(toolDataName);
      }
    }

    /// <summary>
    /// Matches locations by tool data name without regard to case. Where the stored robot-hold
    /// value differs from the combo, it reassigns the name and reports a note for that location.
    /// </summary>
    private void UpdateToolAttributOnAllLocations()
    {
      if (m_toolName == string.Empty || m_toolName == null)
        return;
      foreach (CApGalleTorLocation location in m_app.RobotSystem.Robot.GetAllLocations())
      {
        if (location != null && location.ToolDataName != null && location.ToolDataName.ToUpperInvariant() == m_toolName.ToUpperInvariant() &&
          Robot.GetToolDataByName(m_toolName).RobotHold != COlpUtilMisc.StringToBool(m_cbxRobotHold.Text))
        {
          location.ToolDataName = m_toolName;
          m_app.ReportNote("ABB_TOOLDATA_ROBOT_HOLD_PROPERTY_UPDATED", m_toolName, location.Name);
        }
      }
    }

    #endregion eventhandlers

    #region Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    protected override void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CUiGalleTorToolDataEditor));


      this.m_lblRobotHold = new System.Windows.Forms.Label();
      this.m_lblToolData = new System.Windows.Forms.Label();
      this.m_cbxTool = new System.Windows.Forms.ComboBox();
      this.m_cbxRobotHold = new System.Windows.Forms.ComboBox();
      this.m_btnOk = new System.Windows.Forms.Button();
      this.m_btnDelete = new System.Windows.Forms.Button();
      this.m_btnDeleteAll = new System.Windows.Forms.Button();
      this.m_btnCancel = new System.Windows.Forms.Button();
      this.m_ctrlLoadDataEditor = new TxEuGalleTor.RobotSetup.CCtrlGalleTorLoadDataEditor();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.m_ctrlToolFrame = new TxEuGalleTor.RobotSetup.CCtrlGalleTorAbbFrameEditor();
      this.m_lblStorageType = new System.Windows.Forms.Label();
      this.m_cbxStorageType = new System.Windows.Forms.ComboBox();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_lblRobotHold
      // 
      this.m_lblRobotHold.AccessibleDescription = resources.GetString("m_lblRobotHold.AccessibleDescription");
      this.m_lblRobotHold.AccessibleName = resources.GetString("m_lblRobotHold.AccessibleName");
      this.m_lblRobotHold.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_lblRobotHold.Anchor")));
      this.m_lblRobotHold.AutoSize = ((bool)(resources.GetObject("m_lblRobotHold.AutoSize")));
      this.m_lblRobotHold.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_lblRobotHold.Dock")));
      this.m_lblRobotHold.Enabled = ((bool)(resources.GetObject("m_lblRobotHold.Enabled")));
      this.m_lblRobotHold.Font = ((System.Drawing.Font)(resources.GetObject("m_lblRobotHold.Font")));
      this.m_lblRobotHold.Image = ((System.Drawing.Image)(resources.GetObject("m_lblRobotHold.Image")));
      this.m_lblRobotHold.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_lblRobotHold.ImageAlign")));
      this.m_lblRobotHold.ImageIndex = ((int)(resources.GetObject("m_lblRobotHold.ImageIndex")));
      this.m_lblRobotHold.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_lblRobotHold.ImeMode")));
      this.m_lblRobotHold.Location = ((System.Drawing.Point)(resources.GetObject("m_lblRobotHold.Location")));
      this.m_lblRobotHold.Name = "m_lblRobotHold";
      this.m_lblRobotHold.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_lblRobotHold.RightToLeft")));
      this.m_lblRobotHold.Size = ((System.Drawing.Size)(resources.GetObject("m_lblRobotHold.Size")));
      this.m_lblRobotHold.TabIndex = ((int)(resources.GetObject("m_lblRobotHold.TabIndex")));
      this.m_lblRobotHold.Text = resources.GetString("m_lblRobotHold.Text");
      this.m_lblRobotHold.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_lblRobotHold.TextAlign")));
      this.m_lblRobotHold.Visible = ((bool)(resources.GetObject("m_lblRobotHold.Visible")));
      // 
      // m_lblToolData
      // 
      this.m_lblToolData.AccessibleDescription = resources.GetString("m_lblToolData.AccessibleDescription");
      this.m_lblToolData.AccessibleName = resources.GetString("m_lblToolData.AccessibleName");
      this.m_lblToolData.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_lblToolData.Anchor")));
      this.m_lblToolData.AutoSize = ((bool)(resources.GetObject("m_lblToolData.AutoSize")));
      this.m_lblToolData.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_lblToolData.Dock")));
      this.m_lblToolData.Enabled = ((bool)(resources.GetObject("m_lblToolData.Enabled")));
      this.m_lblToolData.Font = ((System.Drawing.Font)(resources.GetObject("m_lblToolData.Font")));
      this.m_lblToolData.Image = ((System.Drawing.Image)(resources.GetObject("m_lblToolData.Image")));
      this.m_lblToolData.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_lblToolData.ImageAlign")));
      this.m_lblToolData.ImageIndex = ((int)(resources.GetObject("m_lblToolData.ImageIndex")));
      this.m_lblToolData.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_lblToolData.ImeMode")));
      this.m_lblToolData.Location = ((System.Drawing.Point)(resources.GetObject("m_lblToolData.Location")));
      this.m_lblToolData.Name = "m_lblToolData";
      this.m_lblToolData.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_lblToolData.RightToLeft")));
      this.m_lblToolData.Size = ((System.Drawing.Size)(resources.GetObject("m_lblToolData.Size")));
      this.m_lblToolData.TabIndex = ((int)(resources.GetObject("m_lblToolData.TabIndex")));
      this.m_lblToolData.Text = resources.GetString("m_lblToolData.Text");
      this.m_lblToolData.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_lblToolData.TextAlign")));
      this.m_lblToolData.Visible = ((bool)(resources.GetObject("m_lblToolData.Visible")));
      // 
      // m_cbxTool
      // 
      this.m_cbxTool.AccessibleDescription = resources.GetString("m_cbxTool.AccessibleDescription");
      this.m_cbxTool.AccessibleName = resources.GetString("m_cbxTool.AccessibleName");
      this.m_cbxTool.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_cbxTool.Anchor")));
      this.m_cbxTool.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_cbxTool.BackgroundImage")));
      this.m_cbxTool.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_cbxTool.Dock")));
      this.m_cbxTool.Enabled = ((bool)(resources.GetObject("m_cbxTool.Enabled")));
      this.m_cbxTool.Font = ((System.Drawing.Font)(resources.GetObject("m_cbxTool.Font")));
      this.m_cbxTool.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_cbxTool.ImeMode")));
      this.m_cbxTool.IntegralHeight = ((bool)(resources.GetObject("m_cbxTool.IntegralHeight")));
      this.m_cbxTool.ItemHeight = ((int)(resources.GetObject("m_cbxTool.ItemHeight")));
      this.m_cbxTool.Location = ((System.Drawing.Point)(resources.GetObject("m_cbxTool.Location")));
      this.m_cbxTool.MaxDropDownItems = ((int)(resources.GetObject("m_cbxTool.MaxDropDownItems")));
      this.m_cbxTool.MaxLength = ((int)(resources.GetObject("m_cbxTool.MaxLength")));
      this.m_cbxTool.Name = "m_cbxTool";
      this.m_cbxTool.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_cbxTool.RightToLeft")));
      this.m_cbxTool.Size = ((System.Drawing.Size)(resources.GetObject("m_cbxTool.Size")));
      this.m_cbxTool.TabIndex = ((int)(resources.GetObject("m_cbxTool.TabIndex")));
      this.m_cbxTool.Text = resources.GetString("m_cbxTool.Text");
      this.m_cbxTool.Visible = ((bool)(resources.GetObject("m_cbxTool.Visible")));
      this.m_cbxTool.TextChanged += new System.EventHandler(this.m_cbxTool_TextChanged);
      this.m_cbxTool.DropDownClosed += new System.EventHandler(this.m_cbxTool_DropDownClosed);
      // 
      // m_cbxRobotHold
      // 
      this.m_cbxRobotHold.AccessibleDescription = resources.GetString("m_cbxRobotHold.AccessibleDescription");
      this.m_cbxRobotHold.AccessibleName = resources.GetString("m_cbxRobotHold.AccessibleName");
      this.m_cbxRobotHold.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_cbxRobotHold.Anchor")));
      this.m_cbxRobotHold.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_cbxRobotHold.BackgroundImage")));
      this.m_cbxRobotHold.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_cbxRobotHold.Dock")));
      this.m_cbxRobotHold.Enabled = ((bool)(resources.GetObject("m_cbxRobotHold.Enabled")));
      this.m_cbxRobotHold.Font = ((System.Drawing.Font)(resources.GetObject("m_cbxRobotHold.Font")));
      this.m_cbxRobotHold.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_cbxRobotHold.ImeMode")));
      this.m_cbxRobotHold.IntegralHeight = ((bool)(resources.GetObject("m_cbxRobotHold.IntegralHeight")));
      this.m_cbxRobotHold.ItemHeight = ((int)(resources.GetObject("m_cbxRobotHold.ItemHeight")));
      this.m_cbxRobotHold.Location = ((System.Drawing.Point)(resources.GetObject("m_cbxRobotHold.Location")));
      this.m_cbxRobotHold.MaxDropDownItems = ((int)(resources.GetObject("m_cbxRobotHold.MaxDropDownItems")));
      this.m_cbxRobotHold.MaxLength = ((int)(resources.GetObject("m_cbxRobotHold.MaxLength")));
      this.m_cbxRobotHold.Name = "m_cbxRobotHold";
      this.m_cbxRobotHold.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_cbxRobotHold.RightToLeft")));
      this.m_cbxRobotHold.Size = ((System.Drawing.Size)(resources.GetObject("m_cbxRobotHold.Size")));
      this.m_cbxRobotHold.TabIndex = ((int)(resources.GetObject("m_cbxRobotHold.TabIndex")));
      this.m_cbxRobotHold.Text = resources.GetString("m_cbxRobotHold.Text");
      this.m_cbxRobotHold.Visible = ((bool)(resources.GetObject("m_cbxRobotHold.Visible")));
      this.m_cbxRobotHold.SelectedIndexChanged += new System.EventHandler(this.m_cbxRobotHold_ChangeReframeCb);
      // 
      // m_btnOk
      // 
      this.m_btnOk.AccessibleDescription = resources.GetString("m_btnOk.AccessibleDescription");
      this.m_btnOk.AccessibleName = resources.GetString("m_btnOk.AccessibleName");
      this.m_btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_btnOk.Anchor")));
      this.m_btnOk.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_btnOk.BackgroundImage")));
      this.m_btnOk.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_btnOk.Dock")));
      this.m_btnOk.Enabled = ((bool)(resources.GetObject("m_btnOk.Enabled")));
      this.m_btnOk.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_btnOk.FlatStyle")));
      this.m_btnOk.Font = ((System.Drawing.Font)(resources.GetObject("m_btnOk.Font")));
      this.m_btnOk.Image = ((System.Drawing.Image)(resources.GetObject("m_btnOk.Image")));
      this.m_btnOk.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_btnOk.ImageAlign")));
      this.m_btnOk.ImageIndex = ((int)(resources.GetObject("m_btnOk.ImageIndex")));
      this.m_btnOk.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_btnOk.ImeMode")));
      this.m_btnOk.Location = ((System.Drawing.Point)(resources.GetObject("m_btnOk.Location")));
      this.m_btnOk.Name = "m_btnOk";
      this.m_btnOk.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_btnOk.RightToLeft")));
      this.m_btnOk.Size = ((System.Drawing.Size)(resources.GetObject("m_btnOk.Size")));
      this.m_btnOk.TabIndex = ((int)(resources.GetObject("m_btnOk.TabIndex")));
      this.m_btnOk.Text = resources.GetString("m_btnOk.Text");
      this.m_btnOk.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_btnOk.TextAlign")));
      this.m_btnOk.Visible = ((bool)(resources.GetObject("m_btnOk.Visible")));
      this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
      // 
      // m_btnDelete
      // 
      this.m_btnDelete.AccessibleDescription = resources.GetString("m_btnDelete.AccessibleDescription");
      this.m_btnDelete.AccessibleName = resources.GetString("m_btnDelete.AccessibleName");
      this.m_btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_btnDelete.Anchor")));
      this.m_btnDelete.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_btnDelete.BackgroundImage")));
      this.m_btnDelete.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_btnDelete.Dock")));
      this.m_btnDelete.Enabled = ((bool)(resources.GetObject("m_btnDelete.Enabled")));
      this.m_btnDelete.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_btnDelete.FlatStyle")));
      this.m_btnDelete.Font = ((System.Drawing.Font)(resources.GetObject("m_btnDelete.Font")));
      this.m_btnDelete.Image = ((System.Drawing.Image)(resources.GetObject("m_btnDelete.Image")));
      this.m_btnDelete.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_btnDelete.ImageAlign")));
      this.m_btnDelete.ImageIndex = ((int)(resources.GetObject("m_btnDelete.ImageIndex")));
      this.m_btnDelete.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_btnDelete.ImeMode")));
      this.m_btnDelete.Location = ((System.Drawing.Point)(resources.GetObject("m_btnDelete.Location")));
      this.m_btnDelete.Name = "m_btnDelete";
      this.m_btnDelete.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_btnDelete.RightToLeft")));
      this.m_btnDelete.Size = ((System.Drawing.Size)(resources.GetObject("m_btnDelete.Size")));
      this.m_btnDelete.TabIndex = ((int)(resources.GetObject("m_btnDelete.TabIndex")));
      this.m_btnDelete.Text = resources.GetString("m_btnDelete.Text");
      this.m_btnDelete.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_btnDelete.TextAlign")));
      this.m_btnDelete.Visible = ((bool)(resources.GetObject("m_btnDelete.Visible")));
      this.m_btnDelete.Click += new System.EventHandler(this.m_btnDelete_Click);
      // 
      // m_btnDeleteAll
      // 
      this.m_btnDeleteAll.AccessibleDescription = resources.GetString("m_btnDeleteAll.AccessibleDescription");
      this.m_btnDeleteAll.AccessibleName = resources.GetString("m_btnDeleteAll.AccessibleName");
      this.m_btnDeleteAll.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_btnDeleteAll.Anchor")));
      this.m_btnDeleteAll.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_btnDeleteAll.BackgroundImage")));
      this.m_btnDeleteAll.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_btnDeleteAll.Dock")));
      this.m_btnDeleteAll.Enabled = ((bool)(resources.GetObject("m_btnDeleteAll.Enabled")));
      this.m_btnDeleteAll.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_btnDeleteAll.FlatStyle")));
      this.m_btnDeleteAll.Font = ((System.Drawing.Font)(resources.GetObject("m_btnDeleteAll.Font")));
      this.m_btnDeleteAll.Image = ((System.Drawing.Image)(resources.GetObject("m_btnDeleteAll.Image")));
      this.m_btnDeleteAll.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_btnDeleteAll.ImageAlign")));
      this.m_btnDeleteAll.ImageIndex = ((int)(resources.GetObject("m_btnDeleteAll.ImageIndex")));
      this.m_btnDeleteAll.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_btnDeleteAll.ImeMode")));
      this.m_btnDeleteAll.Location = ((System.Drawing.Point)(resources.GetObject("m_btnDeleteAll.Location")));
      this.m_btnDeleteAll.Name = "m_btnDeleteAll";
      this.m_btnDeleteAll.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_btnDeleteAll.RightToLeft")));
      this.m_btnDeleteAll.Size = ((System.Drawing.Size)(resources.GetObject("m_btnDeleteAll.Size")));
      this.m_btnDeleteAll.TabIndex = ((int)(resources.GetObject("m_btnDeleteAll.TabIndex")));
      this.m_btnDeleteAll.Text = resources.GetString("m_btnDeleteAll.Text");
      this.m_btnDeleteAll.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_btnDeleteAll.TextAlign")));
      this.m_btnDeleteAll.Visible = ((bool)(resources.GetObject("m_btnDeleteAll.Visible")));
      this.m_btnDeleteAll.Click += new System.EventHandler(this.DeleteAllClickCb);
      // 
      // m_btnCancel
      // 
      this.m_btnCancel.AccessibleDescription = resources.GetString("m_btnCancel.AccessibleDescription");
      this.m_btnCancel.AccessibleName = resources.GetString("m_btnCancel.AccessibleName");
      this.m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_btnCancel.Anchor")));
      this.m_btnCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_btnCancel.BackgroundImage")));
      this.m_btnCancel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_btnCancel.Dock")));
      this.m_btnCancel.Enabled = ((bool)(resources.GetObject("m_btnCancel.Enabled")));
      this.m_btnCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_btnCancel.FlatStyle")));
      this.m_btnCancel.Font = ((System.Drawing.Font)(resources.GetObject("m_btnCancel.Font")));
      this.m_btnCancel.Image = ((System.Drawing.Image)(resources.GetObject("m_btnCancel.Image")));
      this.m_btnCancel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_btnCancel.ImageAlign")));
      this.m_btnCancel.ImageIndex = ((int)(resources.GetObject("m_btnCancel.ImageIndex")));
      this.m_btnCancel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_btnCancel.ImeMode")));
      this.m_btnCancel.Location = ((System.Drawing.Point)(resources.GetObject("m_btnCancel.Location")));
      this.m_btnCancel.Name = "m_btnCancel";
      this.m_btnCancel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_btnCancel.RightToLeft")));
      this.m_btnCancel.Size = ((System.Drawing.Size)(resources.GetObject("m_btnCancel.Size")));
      this.m_btnCancel.TabIndex = ((int)(resources.GetObject("m_btnCancel.TabIndex")));
      this.m_btnCancel.Text = resources.GetString("m_btnCancel.Text");
      this.m_btnCancel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_btnCancel.TextAlign")));
      this.m_btnCancel.Visible = ((bool)(resources.GetObject("m_btnCancel.Visible")));
      this.m_btnCancel.Click += new System.EventHandler(this.CloseClickCb);
      // 
      // m_ctrlLoadDataEditor
      // 
      this.m_ctrlLoadDataEditor.AccessibleDescription = resources.GetString("m_ctrlLoadDataEditor.AccessibleDescription");
      this.m_ctrlLoadDataEditor.AccessibleName = resources.GetString("m_ctrlLoadDataEditor.AccessibleName");
      this.m_ctrlLoadDataEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_ctrlLoadDataEditor.Anchor")));
      this.m_ctrlLoadDataEditor.AutoScroll = ((bool)(resources.GetObject("m_ctrlLoadDataEditor.AutoScroll")));
      this.m_ctrlLoadDataEditor.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("m_ctrlLoadDataEditor.AutoScrollMargin")));
      this.m_ctrlLoadDataEditor.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("m_ctrlLoadDataEditor.AutoScrollMinSize")));
      this.m_ctrlLoadDataEditor.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_ctrlLoadDataEditor.BackgroundImage")));
      this.m_ctrlLoadDataEditor.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_ctrlLoadDataEditor.Dock")));
      this.m_ctrlLoadDataEditor.Enabled = ((bool)(resources.GetObject("m_ctrlLoadDataEditor.Enabled")));
      this.m_ctrlLoadDataEditor.Font = ((System.Drawing.Font)(resources.GetObject("m_ctrlLoadDataEditor.Font")));
      this.m_ctrlLoadDataEditor.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_ctrlLoadDataEditor.ImeMode")));
      this.m_ctrlLoadDataEditor.Location = ((System.Drawing.Point)(resources.GetObject("m_ctrlLoadDataEditor.Location")));
      this.m_ctrlLoadDataEditor.Name = "m_ctrlLoadDataEditor";
      this.m_ctrlLoadDataEditor.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_ctrlLoadDataEditor.RightToLeft")));
      this.m_ctrlLoadDataEditor.Size = ((System.Drawing.Size)(resources.GetObject("m_ctrlLoadDataEditor.Size")));
      this.m_ctrlLoadDataEditor.TabIndex = ((int)(resources.GetObject("m_ctrlLoadDataEditor.TabIndex")));
      this.m_ctrlLoadDataEditor.Visible = ((bool)(resources.GetObject("m_ctrlLoadDataEditor.Visible")));
      // 
      // groupBox1
      // 
      this.groupBox1.AccessibleDescription = resources.GetString("groupBox1.AccessibleDescription");
      this.groupBox1.AccessibleName = resources.GetString("groupBox1.AccessibleName");
      this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("groupBox1.Anchor")));
      this.groupBox1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("groupBox1.BackgroundImage")));
      this.groupBox1.Controls.Add(this.m_ctrlToolFrame);
      this.groupBox1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("groupBox1.Dock")));
      this.groupBox1.Enabled = ((bool)(resources.GetObject("groupBox1.Enabled")));
      this.groupBox1.Font = ((System.Drawing.Font)(resources.GetObject("groupBox1.Font")));
      this.groupBox1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("groupBox1.ImeMode")));
      this.groupBox1.Location = ((System.Drawing.Point)(resources.GetObject("groupBox1.Location")));
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("groupBox1.RightToLeft")));
      this.groupBox1.Size = ((System.Drawing.Size)(resources.GetObject("groupBox1.Size")));
      this.groupBox1.TabIndex = ((int)(resources.GetObject("groupBox1.TabIndex")));
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = resources.GetString("groupBox1.Text");
      this.groupBox1.Visible = ((bool)(resources.GetObject("groupBox1.Visible")));
      // 
      // m_ctrlToolFrame
      // 
      this.m_ctrlToolFrame.AccessibleDescription = resources.GetString("m_ctrlToolFrame.AccessibleDescription");
      this.m_ctrlToolFrame.AccessibleName = resources.GetString("m_ctrlToolFrame.AccessibleName");
      this.m_ctrlToolFrame.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_ctrlToolFrame.Anchor")));
      this.m_ctrlToolFrame.AutoScroll = ((bool)(resources.GetObject("m_ctrlToolFrame.AutoScroll")));
      this.m_ctrlToolFrame.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("m_ctrlToolFrame.AutoScrollMargin")));
      this.m_ctrlToolFrame.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("m_ctrlToolFrame.AutoScrollMinSize")));
      this.m_ctrlToolFrame.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_ctrlToolFrame.BackgroundImage")));
      this.m_ctrlToolFrame.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_ctrlToolFrame.Dock")));
      this.m_ctrlToolFrame.Enabled = ((bool)(resources.GetObject("m_ctrlToolFrame.Enabled")));
      this.m_ctrlToolFrame.Font = ((System.Drawing.Font)(resources.GetObject("m_ctrlToolFrame.Font")));
      this.m_ctrlToolFrame.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_ctrlToolFrame.ImeMode")));
      this.m_ctrlToolFrame.Location = ((System.Drawing.Point)(resources.GetObject("m_ctrlToolFrame.Location")));
      this.m_ctrlToolFrame.Name = "m_ctrlToolFrame";
      this.m_ctrlToolFrame.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_ctrlToolFrame.RightToLeft")));
      this.m_ctrlToolFrame.Size = ((System.Drawing.Size)(resources.GetObject("m_ctrlToolFrame.Size")));
      this.m_ctrlToolFrame.TabIndex = ((int)(resources.GetObject("m_ctrlToolFrame.TabIndex")));
      this.m_ctrlToolFrame.Visible = ((bool)(resources.GetObject("m_ctrlToolFrame.Visible")));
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
      // CUiGalleTorToolDataEditor
      // 
      this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
      this.AccessibleName = resources.GetString("$this.AccessibleName");
      this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
      this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
      this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
      this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
      this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
      this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
      this.Controls.Add(this.m_lblStorageType);
      this.Controls.Add(this.m_cbxStorageType);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.m_ctrlLoadDataEditor);
      this.Controls.Add(this.m_btnCancel);
      this.Controls.Add(this.m_btnDelete);
      this.Controls.Add(this.m_btnDeleteAll);
      this.Controls.Add(this.m_btnOk);
      this.Controls.Add(this.m_cbxRobotHold);
      this.Controls.Add(this.m_cbxTool);
      this.Controls.Add(this.m_lblRobotHold);
      this.Controls.Add(this.m_lblToolData);
      this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
      this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
      this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
      this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
      this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
      this.Name = "CUiGalleTorToolDataEditor";
      this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
      this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
      this.Text = resources.GetString("$this.Text");
      this.groupBox1.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion
  }
}
