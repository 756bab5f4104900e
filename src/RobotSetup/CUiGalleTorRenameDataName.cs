/*
 * A dialog that renames local robot data of six types: tool, wobj, load, trigg, speed and zone.
 * Picking a type fills the name list with the data that has no module. OK is enabled only when the
 * new name differs from the old one and passes CGalleTorConst.C_REGEX_DATA_CHECK. On OK a copy is
 * built under the new name and added, every location that used the old name is pointed at it, and
 * then the old data is removed. For tool and wobj data the old data's frames are deleted too.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Tecnomatix.Engineering;

using TxEuGalleTor.Common; 
using TxEuOlpUtil;


namespace TxEuGalleTor.RobotSetup
{
   /// <summary>
   /// Dialog for renaming local robot data
   /// </summary>
   public class CUiGalleTorRenameDataName : CUiOlpUtilTxForm
   {
      /// <summary>
      /// Assigned in the constructor before InitUi, which reads the robot through it once a type is
      /// selected.
      /// </summary>
      CApGalleTorRobotSetup m_app;
      private System.ComponentModel.Container components = null;
      private System.Windows.Forms.ComboBox m_cbxDataType;
      private System.Windows.Forms.ComboBox m_cbxDataName;
      private System.Windows.Forms.Label m_lblDataType;
      private System.Windows.Forms.Label m_lblDataName;
      private System.Windows.Forms.TextBox m_tbxNewName;
      private System.Windows.Forms.Label m_lblNewname;
      private System.Windows.Forms.Button m_btnCancel;
      private System.Windows.Forms.Button m_btnOk;

      public CUiGalleTorRenameDataName(CApGalleTorRobotSetup app)
      {
         InitializeComponent();

         m_app = app;

         InitUi();
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (components != null)
            {
               components.Dispose();
            }
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// These strings must match the case labels in InitDataNames and m_btnOK_Click exactly; a
      /// type with no matching label gets an empty name list and no rename.
      /// </summary>
      private void InitUi()
      {
         m_cbxDataType.Items.Add("Tool Data");
         m_cbxDataType.Items.Add("Wobj Data");
         m_cbxDataType.Items.Add("Load Data");
         m_cbxDataType.Items.Add("Trigg Data");
         m_cbxDataType.Items.Add("Speed Data");
         m_cbxDataType.Items.Add("Zone Data");

         // Nothing is selected yet at construction, so this leaves the name list empty and OK
         // disabled.
         InitDataNames();
      }

      /// <summary>
      /// Refills the name list for the selected type. Each name is looked up with its module part
      /// stripped, and it is kept only when that data's Module is null or empty. The name is added
      /// in its unstripped form. It ends by re-checking OK, because clearing the list drops any
      /// selection.
      /// </summary>
      private void InitDataNames()
      {
         m_cbxDataName.Items.Clear(); 

         if (m_cbxDataType.SelectedItem != null)
         {
            string sDataType = m_cbxDataType.SelectedItem.ToString(); 
            StringCollection aNames = new StringCollection(); 

            switch (sDataType)
            {
               case "Tool Data":
                  aNames = m_app.Robot.GetAllAvailableToolDataNames(); 
                  break; 
               case "Wobj Data":
                  aNames = m_app.Robot.GetAllAvailableWobjDataNames();
                  break;
               case "Load Data":
                  aNames = m_app.Robot.GetAllAvailableLoadDataNames();
                  break;
               case "Trigg Data":
                  aNames = m_app.Robot.GetAllAvailableTriggDataNames();
                  break;
               case "Speed Data":
                  aNames = m_app.Robot.GetAllAvailableSpeedDataNames();
                  break;
               case "Zone Data":
                  aNames = m_app.Robot.GetAllAvailableZoneDataNames();
                  break;
            }

            // An unknown type string leaves aNames as the empty collection created above, so the
            // list stays empty.
            foreach(string sName in aNames)
            {
               string sTmp = CApGalleTorData.StripOffModuleName(sName);
               CApGalleTorData dt = m_app.Robot.GetDataByName(sTmp);

               if (dt.Module == null || dt.Module == String.Empty)
               {
                  m_cbxDataName.Items.Add(sName);
               }
            }
         }

         EnableDisableOkButton();
      }

      /// <summary>
      /// Checks the validty of the data name and enables the ok button
      /// if valid
      /// </summary>
      private void EnableDisableOkButton()
      {
         // Disabled first, so every path that fails a check below leaves OK off.
         m_btnOk.Enabled = false;

         if (m_cbxDataName.SelectedItem != null)
         {
            string sOldName = m_cbxDataName.SelectedItem.ToString();
            string sNewName = m_tbxNewName.Text;

            // The comparison is case-sensitive: old "tool1" with new "tool1" keeps OK off, while
            // new "Tool1" passes on to the regex.
            if (sNewName != null && sNewName != sOldName)
            {
               Match match = CGalleTorConst.C_REGEX_DATA_CHECK.Match(sNewName);

               if (match != null && match.Success)
               {
                  m_btnOk.Enabled = true;
               }
            }
         }
      }


      #region Windows generated code
      /// <summary>
      /// The name combo's SelectedIndexChanged shares the text box handler, so changing either the
      /// selection or the new name re-runs the OK check.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CUiGalleTorRenameDataName));
         this.m_btnOk = new System.Windows.Forms.Button();
         this.m_cbxDataType = new System.Windows.Forms.ComboBox();
         this.m_cbxDataName = new System.Windows.Forms.ComboBox();
         this.m_lblDataType = new System.Windows.Forms.Label();
         this.m_lblDataName = new System.Windows.Forms.Label();
         this.m_tbxNewName = new System.Windows.Forms.TextBox();
         this.m_lblNewname = new System.Windows.Forms.Label();
         this.m_btnCancel = new System.Windows.Forms.Button();
         this.SuspendLayout();
         // 
         // m_btnOk
         // 
         resources.ApplyResources(this.m_btnOk, "m_btnOk");
         this.m_btnOk.Name = "m_btnOk";
         this.m_btnOk.Click += new System.EventHandler(this.m_btnOK_Click);
         // 
         // m_cbxDataType
         // 
         this.m_cbxDataType.FormattingEnabled = true;
         resources.ApplyResources(this.m_cbxDataType, "m_cbxDataType");
         this.m_cbxDataType.Name = "m_cbxDataType";
         this.m_cbxDataType.SelectedIndexChanged += new System.EventHandler(this.DataTypeChangedCb);
         // 
         // m_cbxDataName
         // 
         this.m_cbxDataName.FormattingEnabled = true;
         resources.ApplyResources(this.m_cbxDataName, "m_cbxDataName");
         this.m_cbxDataName.Name = "m_cbxDataName";
         this.m_cbxDataName.SelectedIndexChanged += new System.EventHandler(this.m_tbxNewName_TextChanged);
         // 
         // m_lblDataType
         // 
         resources.ApplyResources(this.m_lblDataType, "m_lblDataType");
         this.m_lblDataType.Name = "m_lblDataType";
         // 
         // m_lblDataName
         // 
         resources.ApplyResources(this.m_lblDataName, "m_lblDataName");
         this.m_lblDataName.Name = "m_lblDataName";
         // 
         // m_tbxNewName
         // 
         resources.ApplyResources(this.m_tbxNewName, "m_tbxNewName");
         this.m_tbxNewName.Name = "m_tbxNewName";
         this.m_tbxNewName.TextChanged += new System.EventHandler(this.m_tbxNewName_TextChanged);
         // 
         // m_lblNewname
         // 
         resources.ApplyResources(this.m_lblNewname, "m_lblNewname");
         this.m_lblNewname.Name = "m_lblNewname";
         // 
         // m_btnCancel
         // 
         resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
         this.m_btnCancel.Name = "m_btnCancel";
         this.m_btnCancel.Click += new System.EventHandler(this.CloseClickCb);
         // 
         // CUiGalleTorRenameDataName
         // 
         resources.ApplyResources(this, "$this");
         this.Controls.Add(this.m_btnCancel);
         this.Controls.Add(this.m_lblNewname);
         this.Controls.Add(this.m_tbxNewName);
         this.Controls.Add(this.m_lblDataName);
         this.Controls.Add(this.m_lblDataType);
         this.Controls.Add(this.m_cbxDataName);
         this.Controls.Add(this.m_cbxDataType);
         this.Controls.Add(this.m_btnOk);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.Name = "CUiGalleTorRenameDataName";
         this.SemiModal = false;
         this.Closing += new System.ComponentModel.CancelEventHandler(this.OnFormClosingCb);
         this.ResumeLayout(false);
         this.PerformLayout();

      }
      #endregion

      #region Callbacks
      /// <summary>
      /// Executed when the form closes.
      /// </summary>
      protected override void OnFormClosingCb(object sender, System.ComponentModel.CancelEventArgs e)
      {
         base.OnFormClosingCb(sender, e); 
      }

      /// <summary>
      /// Cancel button clicked. 
      /// </summary>
      private void CloseClickCb(object sender, EventArgs e)
      {
         // Sets DialogResult before closing so the caller sees a cancel.
         DialogResult = DialogResult.Cancel; 
         Close(); 
      }
      #endregion

      #region Event Handler
      /// <summary>
      /// OK is enabled only with a name selected, and names appear only after a type is chosen, so
      /// both SelectedItem values are set here. The new data is added and every location re-pointed
      /// before the old data is removed in the second switch.
      /// </summary>
      private void m_btnOK_Click(object sender, EventArgs e)
      {
         string sOldName = m_cbxDataName.SelectedItem.ToString();
         string sType = m_cbxDataType.SelectedItem.ToString();
         // Fetched once before any change, so the loops below walk the locations as they were
         // before the rename.
         COlpUtilLocationList aLocations = m_app.Robot.GetAllLocations();

         // Declared outside the switch so the removal switch can still reach the old tool and wobj
         // after their data is removed by name.
         CApGalleTorToolData oldTool = null;
         CApGalleTorWobjData oldWobj = null;

         switch (sType)
         {
            case "Tool Data":
               {
                  string sNewName = m_tbxNewName.Text;
                  oldTool = m_app.Robot.GetToolDataByName(sOldName);
                  // Copies every field but the name, so the renamed tool keeps its range, hold
                  // flag, TCP and load.
                  CApGalleTorToolData tool = new CApGalleTorToolData(sNewName,
                                                                             m_app,
                                                                             oldTool.DeclRange,
                                                                             oldTool.RobotHold,
                                                                             oldTool.Tcp,
                                                                             oldTool.Load);
                  m_app.Robot.AddLocalData(tool);
                  // Other applications are notified before the locations below are re-pointed to
                  // the new name.
                  m_app.Robot.NotifyAllApplicationsToReloadDataDefinitions();

                  // tidy up locations
                  foreach(CApGalleTorLocation location in aLocations)
                  {
                     // A null check comes first because a location may have no tool data; only
                     // exact, case-sensitive matches are renamed.
                     if (location.ToolDataName != null && location.ToolDataName.Equals(sOldName))
                     {
                        location.ToolDataName = tool.Name;
                     }
                  }
               }
               break;

            case "Wobj Data":
               {
                  string sNewName = m_tbxNewName.Text;

                  oldWobj = m_app.Robot.GetWobjDataByName(sOldName);
                  // The copy keeps both frames and both mechanical-unit flags of the old work
                  // object.
                  CApGalleTorWobjData wobjData = new CApGalleTorWobjData(sNewName,
                                                                             m_app,
                                                                             oldWobj.DeclRange,
                                                                             oldWobj.RobotHold,
                                                                             oldWobj.UfProg,
                                                                             oldWobj.UfMec,
                                                                             oldWobj.UFrame,
                                                                             oldWobj.OFrame);
                  m_app.Robot.AddLocalData(wobjData);
                  m_app.Robot.NotifyAllApplicationsToReloadDataDefinitions();

                  // tidy up locations
                  foreach (CApGalleTorLocation location in aLocations)
                  {
                     if (location.WobjDataName != null && location.WobjDataName.Equals(sOldName))
                     {
                        location.WobjDataName = wobjData.Name;
                     }
                  }

               }
               break;

            case "Load Data":
            {
               string sNewName = m_tbxNewName.Text;
               CApGalleTorLoadData oldLoad = m_app.Robot.GetLoadDataByName(sOldName);
               CApGalleTorLoadData load = new CApGalleTorLoadData(sNewName,
                                            m_app,
                                            oldLoad.DeclRange,
                                            oldLoad.Mass,
                                            oldLoad.CenterOfGravity,
                                            oldLoad.AxesOfMoment,
                                            oldLoad.Inertia);
               m_app.Robot.AddLocalData(load);
               m_app.Robot.NotifyAllApplicationsToReloadDataDefinitions();

               // tidy up locations
               foreach (CApGalleTorLocation location in aLocations)
               {
                  if (location.LoadDataName != null && location.LoadDataName.Equals(sOldName))
                  {
                     location.LoadDataName = load.Name;
                  }
               }
            }
            break;

            case "Speed Data":
               {
                  string sNewName = m_tbxNewName.Text;
                  CApGalleTorSpeedData oldSpeed = m_app.Robot.GetSpeedDataByName(sOldName);
                  CApGalleTorSpeedData speed = new CApGalleTorSpeedData(sNewName,
                                               m_app,
                                               oldSpeed.DeclRange,
                                               oldSpeed.VTcp,
                                               oldSpeed.VOri,
                                               oldSpeed.VLinExt,
                                               oldSpeed.VRotExt);
                  m_app.Robot.AddLocalData(speed);
                  m_app.Robot.NotifyAllApplicationsToReloadDataDefinitions();

                  // tidy up locations
                  foreach (CApGalleTorLocation location in aLocations)
                  {
                     if (location.SpeedDataName != null && location.SpeedDataName.Equals(sOldName))
                     {
                        location.SpeedDataName = speed.Name;
                     }
                  }
               }
               break;

            case "Trigg Data":
               {
                  string sNewName = m_tbxNewName.Text;
                  CApGalleTorTriggData oldTrigg = m_app.Robot.GetTriggDataByName(sOldName);
                  CApGalleTorTriggData trigg = new CApGalleTorTriggData(sNewName,
                                               m_app,
                                               oldTrigg.DeclRange);
                  m_app.Robot.AddLocalData(trigg);
                  m_app.Robot.NotifyAllApplicationsToReloadDataDefinitions();

                  // tidy up locations
                  foreach (CApGalleTorLocation location in aLocations)
                  {
                     if (location.TriggDataName != null && location.TriggDataName.Equals(sOldName))
                     {
                        // Assigns the typed name directly, where the other types assign the new
                        // object's Name.
                        location.TriggDataName = sNewName;
                     }
                  }
               }
               break;

            case "Zone Data":
            {
               string sNewName = m_tbxNewName.Text; 

               CApGalleTorZoneData oldZone = m_app.Robot.GetZoneDataByName(sOldName);
               CApGalleTorZoneData zone = new CApGalleTorZoneData(sNewName,
                                           m_app,
                                           oldZone.DeclRange,
                                           oldZone.FinePoint,
                                           oldZone.PathZoneTcp,
                                           oldZone.PathZoneOri,
                                           oldZone.PathZoneExt,
                                           oldZone.ZoneOri,
                                           oldZone.ZoneLinExt,
                                           oldZone.ZoneRotExt);
               m_app.Robot.AddLocalData(zone);
               m_app.Robot.NotifyAllApplicationsToReloadDataDefinitions();

               // tidy up locations
               foreach (CApGalleTorLocation location in aLocations)
               {
                  if (location.ZoneDataName != null && location.ZoneDataName.Equals(sOldName))
                  {
                     location.ZoneDataName = zone.Name;
                  }
               }
            }
            break;
         }

         // always remove old data
         switch (sType)
         {
            case "Tool Data":
               {
                  // The data is removed by its old name, then its tool frame is looked up from
                  // oldTool, captured earlier, and deleted if one is returned.
                  m_app.Robot.RemoveLocalDataByName(sOldName);

                  COlpUtilWorkToolOrFrame xTxFrame = m_app.Robot.GetCreateToolFrame(oldTool);
                  if (xTxFrame != null)
                  {
                     xTxFrame.Delete();
                  }
               }
               break;

            case "Wobj Data":
               {
                  // always remove old wobj data
                  m_app.Robot.RemoveLocalDataByName(sOldName);

                  // Both the user frame and the object frame of the old work object are deleted
                  // when returned.
                  TxFrame xObject = m_app.Robot.GetCreateUserFrame(oldWobj);
                  if (xObject != null)
                  {
                     xObject.Delete();
                  }

                  xObject = m_app.Robot.GetCreateObjectFrame(oldWobj);
                  if (xObject != null)
                  {
                     xObject.Delete();
                  }

               }
               break;

            case "Load Data":
               // Load, speed, trigg and zone data have no frames here, so removing the data by
               // name is the only step.
               m_app.Robot.RemoveLocalDataByName(sOldName);
               break;

            case "Speed Data":
               m_app.Robot.RemoveLocalDataByName(sOldName);
               break;

            case "Trigg Data":
               m_app.Robot.RemoveLocalDataByName(sOldName);
               break;

            case "Zone Data":
               m_app.Robot.RemoveLocalDataByName(sOldName);
               break;
         }

         // Redraws the scene so deleted frames and renamed data show before the dialog closes.
         TxApplication.RefreshDisplay(); 
         Close();
      }

      private void DataTypeChangedCb(object sender, EventArgs e)
      {
         // A new type refills the name list, which clears the selection and so disables OK until a
         // name is picked.
         InitDataNames(); 
      }

      private void m_tbxNewName_TextChanged(object sender, EventArgs e)
      {
         EnableDisableOkButton(); 
      }

      #endregion
   }
}
