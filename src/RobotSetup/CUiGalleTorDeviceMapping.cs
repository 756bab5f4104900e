/*
 * Lets the user assign a gun and a gripper to named robot data and writes those assignments back
 * to the robot. The constructor builds a nested context menu of every available data name and
 * fills a grid with the data that already carry mappings. Picking a name from the menu adds a grid
 * row. Starting an edit in the Gun or Gripper column opens a modeless selector, whose callback
 * records the choice in one of two dictionaries keyed by the name in column 2. OK pushes every
 * row's mapping to the robot and clears mappings for data no longer listed, while Close only
 * closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

using C1.Win.C1FlexGrid;

using Tecnomatix.Engineering;
using Tecnomatix.Engineering.Ui;

using TxEuGalleTor.Common;

using TxEuOlpUtil;

namespace TxEuGalleTor.RobotSetup
{
  public class CUiGalleTorDeviceMapping : CUiOlpUtilTxForm
  {

    /// <summary>
    /// Owning setup application; its Robot supplies the data names, the existing mappings and the
    /// setters used when saving.
    /// </summary>
    private CApGalleTorRobotSetup m_app = null;

    private System.ComponentModel.Container components = null;
    private Tecnomatix.Engineering.Ui.TxFlexGridExtension m_ctrlDeviceMapping;
    private System.Windows.Forms.Button m_btnAdd;
    private System.Windows.Forms.Button m_btnOK;
    private System.Windows.Forms.Button m_btnClose;
    private System.Windows.Forms.ContextMenu m_cmnPopUpDataTypes;
    private System.Windows.Forms.MenuItem m_cmnPopUpBaseData;
    private System.Windows.Forms.MenuItem m_cmnPopUpProccessData;
    private System.Windows.Forms.MenuItem m_cmnPopUpCustomData;

    /// <summary>
    /// Pending gun choices keyed by the name text shown in grid column 2, which may still carry a
    /// module name. Entries reach the robot only through UpdateDeviceMappings.
    /// </summary>
    private Dictionary<string,ITxGun> m_selectedGuns = new Dictionary<string, ITxGun>();
    /// <summary>
    /// Same as the gun dictionary, for grippers.
    /// </summary>
    private Dictionary<string, ITxGripper> m_selectedGrippers = new Dictionary<string, ITxGripper>();

    /// <summary>
    /// Captions for the three top-level entries of the Add menu.
    /// </summary>
    private string C_STR_BASE_DATA = "Base Data";
    private string C_STR_PROCCESS_DATA = "Proccess Data";
    private string C_STR_CUSTOM_DATA = "Custom Data";

    /// <summary>
    /// Most recently opened selector dialogs; the selection callbacks read their result, and
    /// closing the form closes them.
    /// </summary>
    private CUiOlpUtilGunSelector m_GunSelectorDialog;
    private CUiOlpUtilGripperSelector m_GripperSelectorDialog;

    /// <summary>
    /// m_app is assigned first because InitUi builds the menus from its robot. InitializeComponent
    /// must run before InitUi because InitUi configures the grid it creates.
    /// </summary>
    public CUiGalleTorDeviceMapping(CApGalleTorRobotSetup app) : base()
    {
      m_app = app;
      InitializeComponent();
      InitUi();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose (disposing);
    }

    /// <summary>
    /// Builds the Add menu once, so data created while the dialog is open does not appear until it
    /// is reopened. Each leaf is a data name from the robot and routes clicks to OnDataClickCb. A
    /// category whose name list is empty is shown disabled rather than left out.
    /// </summary>
    private void InitContextMenus()
    {
      // Base Data
      m_cmnPopUpBaseData = new MenuItem();
      m_cmnPopUpBaseData.MenuItems.Clear();

      MenuItem cmnSpeedData = new MenuItem();
      cmnSpeedData.Text = "Speed data";
      StringCollection speedDataNames = m_app.Robot.GetAllAvailableSpeedDataNames();
      if (speedDataNames.Count < 1)
        cmnSpeedData.Enabled = false;
      else
      {
        foreach (string s in speedDataNames)
          cmnSpeedData.MenuItems.Add(s, OnDataClickCb);
      }
      m_cmnPopUpBaseData.MenuItems.Add(cmnSpeedData);

      MenuItem cmnLoadData = new MenuItem();
      cmnLoadData.Text = "Load data";
      StringCollection loadDataNames = m_app.Robot.GetAllAvailableLoadDataNames();
      if (loadDataNames.Count < 1)
        cmnLoadData.Enabled = false;
      else
      {
        foreach (string s in loadDataNames)
          cmnLoadData.MenuItems.Add(s, OnDataClickCb);
      }
      m_cmnPopUpBaseData.MenuItems.Add(cmnLoadData);

      MenuItem cmnTriggData = new MenuItem();
      cmnTriggData.Text = "Trigg data";
      StringCollection triggDataNames = m_app.Robot.GetAllAvailableTriggDataNames();
      if (triggDataNames.Count < 1)
        cmnTriggData.Enabled = false;
      else
      {
        foreach (string s in triggDataNames)
          cmnTriggData.MenuItems.Add(s, OnDataClickCb);
      }
      m_cmnPopUpBaseData.MenuItems.Add(cmnTriggData);

      MenuItem cmnToolData = new MenuItem();
      cmnToolData.Text = "Tool data";
      StringCollection toolDataNames = m_app.Robot.GetAllAvailableToolDataNames();
      if (toolDataNames.Count < 1)
        cmnToolData.Enabled = false;
      else
      {
        foreach (string s in toolDataNames)
          cmnToolData.MenuItems.Add(s, OnDataClickCb);
      }
      m_cmnPopUpBaseData.MenuItems.Add(cmnToolData);

      MenuItem cmnZoneData = new MenuItem();
      cmnZoneData.Text = "Zone data";
      StringCollection zoneDataNames = m_app.Robot.GetAllAvailableZoneDataNames();
      if (zoneDataNames.Count < 1)
        cmnZoneData.Enabled = false;
      else
      {
        foreach (string s in zoneDataNames)
          cmnZoneData.MenuItems.Add(s, OnDataClickCb);
      }
      m_cmnPopUpBaseData.MenuItems.Add(cmnZoneData);

      MenuItem cmnWobjData = new MenuItem();
      cmnWobjData.Text = "Wobj data";
      StringCollection wobjDataNames = m_app.Robot.GetAllAvailableWobjDataNames();
      if (wobjDataNames.Count < 1)
        cmnWobjData.Enabled = false;
      else
      {
        foreach (string s in wobjDataNames)
          cmnWobjData.MenuItems.Add(s, OnDataClickCb);
      }
      m_cmnPopUpBaseData.MenuItems.Add(cmnWobjData);

      // Proccess Data
      m_cmnPopUpProccessData = new MenuItem();
      m_cmnPopUpProccessData.MenuItems.Clear();

      MenuItem cmnSpotData = new MenuItem();
      cmnSpotData.Text = "Spot data";
      StringCollection spotDataNames = m_app.Robot.GetAllAvailableSpotDataNames();
      if (spotDataNames.Count < 1)
        cmnSpotData.Enabled = false;
      else
      {
        foreach (string s in spotDataNames)
          cmnSpotData.MenuItems.Add(s, OnDataClickCb);
      }
      m_cmnPopUpProccessData.MenuItems.Add(cmnSpotData);

      MenuItem cmnGunData = new MenuItem();
      cmnGunData.Text = "Gun data";
      StringCollection gunDataNames = m_app.Robot.GetAllAvailableGunDataNames();
      if (gunDataNames.Count < 1)
        cmnGunData.Enabled = false;
      else
      {
        foreach (string s in gunDataNames)
          cmnGunData.MenuItems.Add(s, OnDataClickCb);
      }
      m_cmnPopUpProccessData.MenuItems.Add(cmnGunData);

      MenuItem cmnBeadData = new MenuItem();
      cmnBeadData.Text = "Bead data";
      StringCollection beadDataNames = m_app.Robot.GetAllAvailableBeadDataNames();
      if (beadDataNames.Count < 1)
        cmnBeadData.Enabled = false;
      else
      {
        foreach (string s in beadDataNames)
          cmnBeadData.MenuItems.Add(s, OnDataClickCb);
      }
      m_cmnPopUpProccessData.MenuItems.Add(cmnBeadData);

      // Arc Data only groups the seam, weld and weave submenus and is never disabled itself, even
      // when all three of them are.
      MenuItem cmnArcData = new MenuItem();
      cmnArcData.Text = "Arc Data";

      MenuItem cmnSeamData = new MenuItem();
      cmnSeamData.Text = "Seam data";
      StringCollection seamDataNames = m_app.Robot.GetAllAvailableSeamDataNames();
      if (seamDataNames.Count < 1)
        cmnSeamData.Enabled = false;
      else
      {
        foreach (string s in seamDataNames)
          cmnSeamData.MenuItems.Add(s, OnDataClickCb);
      }
      cmnArcData.MenuItems.Add(cmnSeamData);

      MenuItem cmnWeldData = new MenuItem();
      cmnWeldData.Text = "Weld data";
      StringCollection weldDataNames = m_app.Robot.GetAllAvailableWeldDataNames();
      if (weldDataNames.Count < 1)
        cmnWeldData.Enabled = false;
      else
      {
        foreach (string s in weldDataNames)
          cmnWeldData.MenuItems.Add(s, OnDataClickCb);
      }
      cmnArcData.MenuItems.Add(cmnWeldData);

      MenuItem cmnWeaveData = new MenuItem();
      cmnWeaveData.Text = "Weave data";
      StringCollection weaveDataNames = m_app.Robot.GetAllAvailableWeaveDataNames();
      if (weaveDataNames.Count < 1)
        cmnWeaveData.Enabled = false;
      else
      {
        foreach (string s in weaveDataNames)
          cmnWeaveData.MenuItems.Add(s, OnDataClickCb);
      }
      cmnArcData.MenuItems.Add(cmnWeaveData);

      m_cmnPopUpProccessData.MenuItems.Add(cmnArcData);

      // Custom Data
      m_cmnPopUpCustomData = new MenuItem();
      m_cmnPopUpCustomData.MenuItems.Clear();
      {
        // Adds one submenu per supported custom data type. The Custom menu is disabled when there
        // are no types, and a type submenu is disabled when its name list is null or empty.
        StringCollection supportedCustomDataTypes = (m_app.RobotSystem as CApGalleTorRobot).GetSupportedCustomDataTypes(EnumGalleTorCustomDataType.CUSTOM);
        if (supportedCustomDataTypes.Count < 1)
          m_cmnPopUpCustomData.Enabled = false;

        foreach (string s in supportedCustomDataTypes)
        {
          MenuItem tmpMenuItem = new MenuItem(s);

          StringCollection dataNames = m_app.Robot.GetAllAvailableCustomDataNames(s);
          if (dataNames == null || dataNames.Count < 1)
            tmpMenuItem.Enabled = false;
          else
          {
            foreach (String dataName in dataNames)
              tmpMenuItem.MenuItems.Add(dataName, OnDataClickCb);
          }
          m_cmnPopUpCustomData.MenuItems.Add(tmpMenuItem);
        }
      }

      // The three category items get their captions here, after they have been filled.
      m_cmnPopUpDataTypes = new ContextMenu();
      m_cmnPopUpDataTypes.MenuItems.Clear();

      m_cmnPopUpBaseData.Text = C_STR_BASE_DATA;
      m_cmnPopUpDataTypes.MenuItems.Add( m_cmnPopUpBaseData);

      m_cmnPopUpProccessData.Text = C_STR_PROCCESS_DATA;
      m_cmnPopUpDataTypes.MenuItems.Add( m_cmnPopUpProccessData);

      m_cmnPopUpCustomData.Text = C_STR_CUSTOM_DATA;
      m_cmnPopUpDataTypes.MenuItems.Add( m_cmnPopUpCustomData);
    }

    protected virtual void OnDataClickCb(Object sender, EventArgs e)  
    {
      // The menu caption is the name stored in the grid and used as the dictionary key; the module
      // name is stripped only to look up the data and its type.
      string inst = (sender as MenuItem).Text;
      string dataType = m_app.Robot.GetDataByName(CApGalleTorData.StripOffModuleName(inst)).DataType;
      // The presence test uses the selection dictionaries, so it matches only names that already
      // have a gun or gripper chosen. Such a name just gets its existing row selected, and the
      // search starts at row 1 because row 0 is the header.
      if ( m_selectedGuns.ContainsKey(inst) || m_selectedGrippers.ContainsKey(inst) )
      {
        for (int i = 1; i < m_ctrlDeviceMapping.Rows.Count; i++)
        {
          if ((string)m_ctrlDeviceMapping.Rows[i][2] == inst)
          {
            m_ctrlDeviceMapping.Select(i, 2);
            break;
          }
        }		
        return;
      }

      m_ctrlDeviceMapping.Rows.Add();
      // The new row is appended last, and the type-then-name sort then moves it, so this index
      // does not hold after the sort.
      int row = m_ctrlDeviceMapping.Rows.Count - 1;

      m_ctrlDeviceMapping.SetData(row, 1, dataType);
      m_ctrlDeviceMapping.SetData(row, 2, inst);
      m_ctrlDeviceMapping.Rows[row].StyleDisplay.TextAlign = TextAlignEnum.CenterCenter;
      m_ctrlDeviceMapping.Sort(SortFlags.Ascending, 1,2);
    }

    /// <summary>
    /// Rebuilds the grid as a header row plus columns 0 to 4: a narrow button column, read-only
    /// Type and Name columns, and editable Gun and Gripper columns whose edits open the selectors.
    /// </summary>
    private void InitUi()
    {
      InitContextMenus();

      m_ctrlDeviceMapping.Enabled = true;
      m_ctrlDeviceMapping.Visible = true;

      // RemoveRange(0, Count - 1) leaves exactly one row, which becomes the header; with 5 rows it
      // removes 4 starting at row 0. The column call likewise keeps only column 0.
      m_ctrlDeviceMapping.Rows.RemoveRange(0, m_ctrlDeviceMapping.Rows.Count - 1);
      m_ctrlDeviceMapping.Cols.RemoveRange(1, m_ctrlDeviceMapping.Cols.Count - 1);

      m_ctrlDeviceMapping.Cols[0].Width = 29;
      m_ctrlDeviceMapping.Cols.Add();
      m_ctrlDeviceMapping.SetData(0, 1, "Type");
      m_ctrlDeviceMapping.Cols.Add();
      m_ctrlDeviceMapping.SetData(0, 2, "Name");
      m_ctrlDeviceMapping.Cols.Add();
      m_ctrlDeviceMapping.Cols[3].Width = 148;
      m_ctrlDeviceMapping.SetData(0, 3, "Gun");
      m_ctrlDeviceMapping.Cols.Add();
      m_ctrlDeviceMapping.Cols[4].Width = 148;
      m_ctrlDeviceMapping.SetData(0, 4, "Gripper");

      m_ctrlDeviceMapping.Cols[0].AllowEditing = false;
      m_ctrlDeviceMapping.Cols[1].AllowEditing = false;
      m_ctrlDeviceMapping.Cols[2].AllowEditing = false;

      int index = 0;
      // index is incremented only after each row is added, so the k-th mapped data is written to
      // row k, just below the header. Each row's gun and gripper are also loaded into the
      // dictionaries under the decorated name, so later edits and saving start from the robot's
      // current mappings.
      foreach (CApGalleTorData rlData in m_app.Robot.DataWithDeviceMappings)
      {
        ITxGun gun = m_app.Robot.GetGunMappedToData(rlData);
        ITxGripper gripper = m_app.Robot.GetGripperMappedToData(rlData);

        m_ctrlDeviceMapping.Rows.Add();
        m_ctrlDeviceMapping.Rows[index].StyleDisplay.TextAlign = TextAlignEnum.CenterCenter;
        index++;
        m_ctrlDeviceMapping.SetData(index, 0, "");
        m_ctrlDeviceMapping.Cols[0].Editor = new System.Windows.Forms.Button();
        m_ctrlDeviceMapping.SetData(index, 1, rlData.DataType);
        m_ctrlDeviceMapping.SetData(index, 2, rlData.DecoratedName);
        if (gun != null)
        {
          m_ctrlDeviceMapping.SetData(index, 3, gun.Name);
          if ( m_selectedGuns.ContainsKey( rlData.Name) )
            m_selectedGuns[ rlData.DecoratedName] = gun;
          else
            m_selectedGuns.Add(rlData.DecoratedName, gun);
        }
        if (gripper != null)
        {
          m_ctrlDeviceMapping.SetData(index, 4, gripper.Name);
          if ( m_selectedGrippers.ContainsKey(rlData.Name))
            m_selectedGrippers[ rlData.DecoratedName] = gripper;
          else
            m_selectedGrippers.Add(rlData.DecoratedName, gripper);
        }
      }

      // Sorting by column 1 and then column 2 gives the same order that newly added rows get.
      m_ctrlDeviceMapping.Sort(SortFlags.Ascending, 1, 2);

      m_ctrlDeviceMapping.Cols[1].StyleDisplay.TextAlign = TextAlignEnum.CenterCenter;
      m_ctrlDeviceMapping.Cols[2].StyleDisplay.TextAlign = TextAlignEnum.CenterCenter;
      m_ctrlDeviceMapping.Cols[3].StyleDisplay.TextAlign = TextAlignEnum.CenterCenter;
      m_ctrlDeviceMapping.Cols[4].StyleDisplay.TextAlign = TextAlignEnum.CenterCenter;
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CUiGalleTorDeviceMapping));
      this.m_btnClose = new System.Windows.Forms.Button();
      this.m_btnOK = new System.Windows.Forms.Button();
      this.m_btnAdd = new System.Windows.Forms.Button();
      this.m_ctrlDeviceMapping = new Tecnomatix.Engineering.Ui.TxFlexGridExtension();
      this.SuspendLayout();

      resources.ApplyResources(this.m_btnClose, "m_btnClose");
      this.m_btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.m_btnClose.Name = "m_btnClose";
      this.m_btnClose.Click += new System.EventHandler(this.CloseClickCb);

      resources.ApplyResources(this.m_btnOK, "m_btnOK");
      this.m_btnOK.Name = "m_btnOK";
      this.m_btnOK.Click += new System.EventHandler(this.OKClickCb);

      resources.ApplyResources(this.m_btnAdd, "m_btnAdd");
      this.m_btnAdd.Name = "m_btnAdd";
      this.m_btnAdd.Click += new System.EventHandler(this.AddClickCb);

      resources.ApplyResources(this.m_ctrlDeviceMapping, "m_ctrlDeviceMapping");
      this.m_ctrlDeviceMapping.Name = "m_ctrlDeviceMapping";
      this.m_ctrlDeviceMapping.KeyUp += new KeyEventHandler(DeviceMappingKeyUp);
      this.m_ctrlDeviceMapping.StartEdit += new C1.Win.C1FlexGrid.RowColEventHandler(DeviceMappingStartEdit);

      this.AcceptButton = this.m_btnOK;
      resources.ApplyResources(this, "$this");
      this.CancelButton = this.m_btnClose;
      
      this.Controls.Add(this.m_ctrlDeviceMapping);
      this.Controls.Add(this.m_btnOK);
      this.Controls.Add(this.m_btnClose);
      this.Controls.Add(this.m_btnAdd);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;

      this.AcceptButton = null;
      this.Name = "CUiGalleTorDeviceMapping";
      this.SemiModal = false;
      this.Closing += new CancelEventHandler(this.OnFormClosingCb);
      this.ResumeLayout(false);
    }
    #endregion

    /// <summary>
    /// Uses the grid's selected row and column rather than the event arguments. Column 3 opens a
    /// gun selector and column 4 a gripper selector, each preset with the current choice for that
    /// row's name. A new modeless selector is created on every edit and replaces the stored
    /// reference.
    /// </summary>
    private void DeviceMappingStartEdit(Object sender,C1.Win.C1FlexGrid.RowColEventArgs e)
    {
      int colSel = m_ctrlDeviceMapping.ColSel;
      int rowSel = m_ctrlDeviceMapping.RowSel;
      string currentInstruction = (string) m_ctrlDeviceMapping.Rows[rowSel][2];

      if ( colSel == 3 )
      {
        ITxGun gun = null;
        if ( m_selectedGuns.ContainsKey( currentInstruction) )
          gun = m_selectedGuns[ currentInstruction];

        m_GunSelectorDialog = new CUiOlpUtilGunSelector( m_app, "Gun", gun, OnGunSelectionChangedCb); 
        m_GunSelectorDialog.Show();
      }

      if ( colSel == 4 )
      {
        ITxGripper gripper = null;
        if ( m_selectedGrippers.ContainsKey( currentInstruction) )
          gripper = m_selectedGrippers[ currentInstruction];

        m_GripperSelectorDialog = new CUiOlpUtilGripperSelector( m_app, "Gripper", gripper, OnGripperSelectionChangedCb); 
        m_GripperSelectorDialog.Show();
      }
    }
    /// <summary>
    /// Runs when the gun selector reports a choice, taking the row from the grid's selection at
    /// that moment. FinishEditing ends the edit opened by DeviceMappingStartEdit before the gun
    /// name is written into column 3.
    /// </summary>
    private void OnGunSelectionChangedCb()
    {
      ITxGun gun = m_GunSelectorDialog.Gun;

      int rowSel = m_ctrlDeviceMapping.RowSel;
      string currentInstruction = (string)m_ctrlDeviceMapping.Rows[rowSel][2];
      if (m_selectedGuns.ContainsKey(currentInstruction))
        m_selectedGuns[currentInstruction] = gun;
      else
        m_selectedGuns.Add(currentInstruction, gun);

      m_ctrlDeviceMapping.FinishEditing();
      m_ctrlDeviceMapping.SetData(rowSel, 3, gun.Name);
    }

    /// <summary>
    /// Gripper counterpart of OnGunSelectionChangedCb, writing to column 4.
    /// </summary>
    private void OnGripperSelectionChangedCb()
    {
      ITxGripper gripper = m_GripperSelectorDialog.Gripper;

      int rowSel = m_ctrlDeviceMapping.RowSel;
      string currentInstruction = (string)m_ctrlDeviceMapping.Rows[rowSel][2];
      if (m_selectedGrippers.ContainsKey(currentInstruction))
        m_selectedGrippers[currentInstruction] = gripper;
      else
        m_selectedGrippers.Add(currentInstruction, gripper);

      m_ctrlDeviceMapping.FinishEditing();
      m_ctrlDeviceMapping.SetData(rowSel, 4, gripper.Name);
    }

    /// <summary>
    /// Delete removes the current row and its pending selections; row 0 is the header and is never
    /// removed. Dictionary.Remove does nothing for a name without a selection. The robot keeps the
    /// deleted mapping until OK, when UpdateDeviceMappings clears it.
    /// </summary>
    private void DeviceMappingKeyUp( Object sender, KeyEventArgs e)
    {
      if ( e.KeyCode == Keys.Delete)
      {
        int row = m_ctrlDeviceMapping.Row;
        if ( row > 0)
        {
          string inst = (string) m_ctrlDeviceMapping.Rows[row][2];
          m_selectedGuns.Remove(inst);
          m_selectedGrippers.Remove(inst);
          m_ctrlDeviceMapping.Rows.Remove(row);
        }
      }
    }

    /// <summary>
    /// Base handling runs first, then any selector still referenced is closed so it does not
    /// outlive this form.
    /// </summary>
    protected override void OnFormClosingCb(Object sender, System.ComponentModel.CancelEventArgs e)
    {
      base.OnFormClosingCb(sender, e);
      if (m_GripperSelectorDialog != null)
        m_GripperSelectorDialog.Close();
      if (m_GunSelectorDialog != null)
        m_GunSelectorDialog.Close();
    }

    /// <summary>
    /// Closes without calling UpdateDeviceMappings, so choices made in the grid are not written to
    /// the robot.
    /// </summary>
    private void CloseClickCb( object sender, EventArgs e)
    {
      DialogResult = DialogResult.OK;
      Close();
    }

    /// <summary>
    /// Writes all grid rows to the robot, then closes.
    /// </summary>
    private void OKClickCb( object sender, EventArgs e)
    {
      // save data
      UpdateDeviceMappings();
      Close();
    }

    private void AddClickCb( object sender, EventArgs e)
    {
      // Opens the Add menu at the top-left corner of the Add button.
      m_cmnPopUpDataTypes.Show(m_btnAdd,new System.Drawing.Point(0,0));
    }

    /// <summary>
    /// Writes each grid row's gun and gripper to the robot, passing null for a missing choice so
    /// that mapping is cleared. It then clears both mappings on any mapped data whose name was not
    /// written with a device. Example: the robot maps A and B and the user deleted B's row; A is
    /// set and recorded, and B is then set to null for both.
    /// </summary>
    private void UpdateDeviceMappings()
    {
       StringCollection processedData = new StringCollection();

      for (int row = 1; row < m_ctrlDeviceMapping.Rows.Count; row++)
      {
        string dataType = (string) m_ctrlDeviceMapping.Rows[row][1];
        string inst = (string) m_ctrlDeviceMapping.Rows[row][2];

        ITxGun gun = null;
        ITxGripper gripper = null;
        if ( m_selectedGuns.ContainsKey( inst) ) 
          gun = m_selectedGuns[ inst];

        if ( m_selectedGrippers.ContainsKey( inst) ) 
          gripper = m_selectedGrippers[ inst];

        // The dictionary lookups use the full column-2 name, but the robot setters and
        // processedData use the stripped name, which is what rlData.Name is compared against
        // below.
        inst = CApGalleTorData.StripOffModuleName(inst);
        m_app.Robot.SetGunMappingToData( inst, gun);
        m_app.Robot.SetGripperMappingToData( inst, gripper);

        if ( gun != null || gripper != null)
          processedData.Add( inst);
      }

      foreach (CApGalleTorData rlData in m_app.Robot.DataWithDeviceMappings)
      {
        if ( !processedData.Contains( rlData.Name))
        {
          m_app.Robot.SetGunMappingToData( rlData.Name, null);
          m_app.Robot.SetGripperMappingToData( rlData.Name, null);
        }
      }
    }
    
  }
}
