/*
 * Lets the user pick a robot backup zip, shows a stamp read from its backinfo text file, and lists
 * zip entries in three tree views, one per zone. On OK it copies the files the user ticked into
 * the robot folder and its SystemFiles and Modules subfolders. ReadRobotStamp sets m_sPrefix, and
 * every tree-building delegate prepends that prefix to its paths. The stamp must therefore be read
 * before any tree is built, which OnRobotBackupZipFileClickCb does before selecting zone 0. Each
 * tree is built only while its view is still empty.
 */
using System;
using Tecnomatix.Engineering;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Text.RegularExpressions;  

using TxEuOlpUtil;
using TxEuOlpUtil.Ui.Controls;
using TxEuGalleTor.Common; 

namespace TxEuGalleTor.RobotSetup
{
   /// <summary>
   /// Loads files from a robot backup zip file into the robot setup.
   /// </summary>
   public class CUiGalleTorLoadRobotBackup 
      : CUiOlpUtilLoadRobotBackup
   {
      #region Constants
      /// <summary>
      /// Captures the digits and dots after "RobotWare Version:" in any letter case; for "RobotWare
      /// Version: 5.15.01" group 1 is "5.15.01".
      /// </summary>
      private static Regex C_REGEX_ROBOTWARE = new Regex(@"RobotWare\s+Version\s*:\s*([0-9\.]+)", 
         RegexOptions.IgnoreCase); 


      /// <summary>
      /// Multiline makes ^ match at every line start; group 1 is greedy and stops at the last
      /// "&gt;&gt;" on the line, so "&gt;&gt; ROBOT_TYPE: IRB 6600 &gt;&gt;" yields "IRB 6600 "
      /// with its trailing space.
      /// </summary>
      private static Regex C_REGEX_ROBOT_TYPE = new Regex(@"^\s*>>\s*ROBOT_TYPE\s*:\s*(.+)\s*>>", 
         RegexOptions.IgnoreCase | RegexOptions.Multiline); 


      /// <summary>
      /// Combined with C_STR_BACKINFO_TXT by Path.Combine, so the entry is looked up with the
      /// platform separator, a backslash on Windows.
      /// </summary>
      private const string C_STR_BACKINFO_DIR = "BACKINFO";
      private const string C_STR_BACKINFO_TXT = @"backinfo.txt";
      #endregion


      #region Private attributes


      private System.Windows.Forms.Label m_lblRobotStamp;
      private System.Windows.Forms.RichTextBox m_rtxRobotStamp;
      private System.Windows.Forms.TextBox m_tbxRobotBackupFile;
      private System.Windows.Forms.Button m_btnRobotBackupFile;
      private System.Windows.Forms.Label m_lblRobotBackupFile;
      private System.Windows.Forms.Button m_btnCancel;
      private System.Windows.Forms.Button m_btnOK;
      private CtrlOlpUtilZipTreeViewer m_ctrlZipTreeViewer;

      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.Container components = null;

      /// <summary>
      /// Extensions turned into one include mask each by the two module tree delegates.
      /// </summary>
      private string[] m_asRobotModuleFileExt =
         new string[] { "sys", "mod" };

      /// <summary>
      /// Part of the zip entry path in front of BACKINFO, lower-cased with '/' separators; empty
      /// when backinfo sits at the root, null from a new selection until ReadRobotStamp finds it,
      /// and then concatenated as an empty string.
      /// </summary>
      private string m_sPrefix;
      private CheckBox m_chkRemoveExistingFiles;

      /// <summary>
      /// Re-entry guard for OnRobotBackupZipFileClickCb, because that callback sets the text box,
      /// which raises TextChanged and calls it again.
      /// </summary>
      private bool m_bRobotBackupZipFile; 

      #endregion

      #region Construction & Destruction

      /// <summary>
      /// Constructs the dialog box.
      /// </summary>
      public CUiGalleTorLoadRobotBackup(CApGalleTorRobotSetup app)
         : base(app)
      {
         InitializeComponent();

         // Labels and delegates pair by index, and that index is the zone number
         // LoadMadaFromRobotBackup uses to pick target folders 0, 1 and 2.
         m_ctrlZipTreeViewer.Init(
            new string[] {
                  "Mada Files",
                  "Data Files",
                  "Robot Modules"
               },
            new OlpUtilZipViewTreeDisplayDelegate[] {
                  new OlpUtilZipViewTreeDisplayDelegate(DisplayMadaFiles),
                  new OlpUtilZipViewTreeDisplayDelegate(DisplayDataFiles),
                  new OlpUtilZipViewTreeDisplayDelegate(DisplayRobotModules)
               },
            true);

         m_bRobotBackupZipFile = false;  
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

      #endregion

      #region Windows generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CUiGalleTorLoadRobotBackup));
         this.m_lblRobotStamp = new System.Windows.Forms.Label();
         this.m_rtxRobotStamp = new System.Windows.Forms.RichTextBox();
         this.m_tbxRobotBackupFile = new System.Windows.Forms.TextBox();
         this.m_btnRobotBackupFile = new System.Windows.Forms.Button();
         this.m_lblRobotBackupFile = new System.Windows.Forms.Label();
         this.m_btnCancel = new System.Windows.Forms.Button();
         this.m_btnOK = new System.Windows.Forms.Button();
         this.m_ctrlZipTreeViewer = new CtrlOlpUtilZipTreeViewer();
         this.m_chkRemoveExistingFiles = new System.Windows.Forms.CheckBox();
         this.SuspendLayout();
         // 
         // m_lblRobotStamp
         // 
         resources.ApplyResources(this.m_lblRobotStamp, "m_lblRobotStamp");
         this.m_lblRobotStamp.Name = "m_lblRobotStamp";
         // 
         // m_rtxRobotStamp
         // 
         resources.ApplyResources(this.m_rtxRobotStamp, "m_rtxRobotStamp");
         this.m_rtxRobotStamp.Name = "m_rtxRobotStamp";
         this.m_rtxRobotStamp.ReadOnly = true;
         // 
         // m_tbxRobotBackupFile
         // 
         resources.ApplyResources(this.m_tbxRobotBackupFile, "m_tbxRobotBackupFile");
         this.m_tbxRobotBackupFile.Name = "m_tbxRobotBackupFile";
         this.m_tbxRobotBackupFile.TextChanged += new System.EventHandler(this.OnRobotBackupZipFileClickCb);
         // 
         // m_btnRobotBackupFile
         // 
         resources.ApplyResources(this.m_btnRobotBackupFile, "m_btnRobotBackupFile");
         this.m_btnRobotBackupFile.Name = "m_btnRobotBackupFile";
         this.m_btnRobotBackupFile.UseVisualStyleBackColor = true;
         this.m_btnRobotBackupFile.Click += new System.EventHandler(this.OnRobotBackupZipFileClickCb);
         // 
         // m_lblRobotBackupFile
         // 
         resources.ApplyResources(this.m_lblRobotBackupFile, "m_lblRobotBackupFile");
         this.m_lblRobotBackupFile.Name = "m_lblRobotBackupFile";
         // 
         // m_btnCancel
         // 
         resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
         this.m_btnCancel.Name = "m_btnCancel";
         this.m_btnCancel.UseVisualStyleBackColor = true;
         this.m_btnCancel.Click += new System.EventHandler(this.OnCancelClickCb);
         // 
         // m_btnOK
         // 
         resources.ApplyResources(this.m_btnOK, "m_btnOK");
         this.m_btnOK.Name = "m_btnOK";
         this.m_btnOK.UseVisualStyleBackColor = true;
         this.m_btnOK.Click += new System.EventHandler(this.OnOkClickCb);
         // 
         // m_ctrlZipTreeViewer
         // 
         resources.ApplyResources(this.m_ctrlZipTreeViewer, "m_ctrlZipTreeViewer");
         this.m_ctrlZipTreeViewer.Name = "m_ctrlZipTreeViewer";
         // 
         // m_chkRemoveExistingFiles
         // 
         resources.ApplyResources(this.m_chkRemoveExistingFiles, "m_chkRemoveExistingFiles");
         this.m_chkRemoveExistingFiles.Name = "m_chkRemoveExistingFiles";
         this.m_chkRemoveExistingFiles.UseVisualStyleBackColor = true;
         // 
         // CUiGalleTorLoadRobotBackup
         // 
         resources.ApplyResources(this, "$this");
         this.Controls.Add(this.m_chkRemoveExistingFiles);
         this.Controls.Add(this.m_btnOK);
         this.Controls.Add(this.m_btnCancel);
         this.Controls.Add(this.m_lblRobotBackupFile);
         this.Controls.Add(this.m_btnRobotBackupFile);
         this.Controls.Add(this.m_tbxRobotBackupFile);
         this.Controls.Add(this.m_rtxRobotStamp);
         this.Controls.Add(this.m_lblRobotStamp);
         this.Controls.Add(this.m_ctrlZipTreeViewer);
         this.Name = "CUiGalleTorLoadRobotBackup";
         this.SemiModal = false;
         this.ResumeLayout(false);
         this.PerformLayout();

      }
      #endregion

      #region Private properties

      /// <summary>
      /// Casts the base class's m_app; yields null if the application is not a
      /// CApGalleTorRobotSetup.
      /// </summary>
      private CApGalleTorRobotSetup App
      {
         get
         {
            return m_app as CApGalleTorRobotSetup;
         }
      }
      #endregion

      #region Private methods
      /// <summary>
      /// Returns an empty string without a message when the file does not exist. Otherwise it tries
      /// BACKINFO\backinfo.txt at the zip root and falls back to the first entry ending in that
      /// path. It then formats the RobotWare and robot type values, and sets m_sPrefix as a side
      /// effect.
      /// </summary>
      private string ReadRobotStamp(string sZipFile)
      {
         if (!System.IO.File.Exists(sZipFile))
         {
            return "";
         }

         // Restored at the end before any message box is shown, so the error box appears with a
         // normal cursor.
         m_app.SetBusyCursor();

         string sZipFileContentGathering = "";
         string sRobotStamp = "";

         Match match;

         StringCollection searchPaths = new StringCollection();

         string sFileToExtract =
            System.IO.Path.Combine(C_STR_BACKINFO_DIR, C_STR_BACKINFO_TXT);

         string sContent =
            COlpUtilZip.GetFileContentFromZip(sZipFile, sFileToExtract);

         // If it fails, find the entry which ends with BACKINFO/BACKINFO.TXT
         // and remember the part in front of it as prefix for further use.

         if (sContent == null)
         {
            searchPaths.Clear();
            searchPaths.Add(
               "*" + sFileToExtract);

            StringCollection matchingEntries =
               COlpUtilZip.GetFiles(
                  sZipFile,
                  searchPaths,
                  null);

            // With no match sContent stays null and m_sPrefix keeps its previous value, which is
            // null after a new selection.
            if (matchingEntries.Count > 0)
            {
               sContent =
                  COlpUtilZip.GetFileContentFromZip(
                     sZipFile,
                     matchingEntries[0]);

               string sEntry =
                  matchingEntries[0].Replace(
                     '\\', '/').ToLower();

               // Takes everything before "backinfo/"; the entry "MyBackup\BACKINFO\backinfo.txt"
               // becomes "mybackup/backinfo/backinfo.txt", giving the prefix "mybackup/".
               m_sPrefix =
                  sEntry.Substring(
                     0, sEntry.IndexOf(
                           C_STR_BACKINFO_DIR.ToLower() +
                           "/"));
            }
         }
         else
         {
            m_sPrefix = "";
         }

         // Only a missing backinfo file triggers the error below; missing regex matches just leave
         // blank values.
         if (sContent == null)
         {
            sZipFileContentGathering +=
               sFileToExtract;
         }
         else
         {

            string sRobotWare = "";
            string sRobotType = "";

            match = C_REGEX_ROBOTWARE.Match(sContent);
            if (match != null && match.Success)
               sRobotWare = match.Groups[1].Value;

            match = C_REGEX_ROBOT_TYPE.Match(sContent);
            if (match != null && match.Success)
               sRobotType = match.Groups[1].Value;

            // Two tab-indented lines; a value whose regex did not match shows nothing after "=".
            sRobotStamp =
               "\t" + "ROBOT WARE" + "\t" + "=       " + sRobotWare + "\r\n" +
               "\t" + "ROBOT TYPE" + "\t" + "=       " + sRobotType;
         }

         m_app.RestoreCursor();

         if (sZipFileContentGathering != "")
         {
            MessageBox.Show(
               string.Format(m_app.GetString("ZIP_EXTRACT_FILE_FAILED"), 
                  sFileToExtract, sZipFile), "Zip Extract",
                  MessageBoxButtons.OK, MessageBoxIcon.Error);
         }

         return sRobotStamp;
      }

      /// <summary>
      /// Zone 0 lists every zip entry except syspar\moc.cfg, and also syspar\sys.cfg for RW604 and
      /// later controllers. It uses the overload that takes ignore paths rather than include masks.
      /// </summary>
      private void DisplayMadaFiles(CCtrlOlpUtilPathTreeView tvTreeView)
      {
         if (tvTreeView.Nodes.Count == 0)
         {
            SetBusyCursor();

            StringCollection ignorePaths = new StringCollection();
            ignorePaths.Add(m_sPrefix + "syspar\\moc.cfg");
            // Enum comparison, so every controller version ordered at or after RW604 also hides
            // sys.cfg.
            if (App.Robot.ControllerVersion >= EnumGalleTorControllerVersion.RW604)
               ignorePaths.Add(m_sPrefix + "syspar\\sys.cfg");

            m_ctrlZipTreeViewer.BuildTreeView(
               m_tbxRobotBackupFile.Text, tvTreeView, ignorePaths);

            RestoreCursor();
         }
      }

      /// <summary>
      /// Zone 1; with prefix "mybackup/" the masks are "mybackup/RAPID/TASK*.sys" and
      /// "mybackup/RAPID/TASK*.mod", with no ignore list.
      /// </summary>
      private void DisplayDataFiles(CCtrlOlpUtilPathTreeView tvTreeView)
      {
         if (tvTreeView.Nodes.Count == 0)
         {
            SetBusyCursor();

            StringCollection incPathMasks = new StringCollection();

            foreach (string sRobotModuleExt in m_asRobotModuleFileExt)
            {
               incPathMasks.Add(m_sPrefix +
                  "RAPID/TASK*." +
                  sRobotModuleExt);
            }

            m_ctrlZipTreeViewer.BuildTreeView(
               m_tbxRobotBackupFile.Text, tvTreeView, incPathMasks, null);

            RestoreCursor();
         }
      }

      /// <summary>
      /// Zone 2 builds its include masks the same way as zone 1, from m_asRobotModuleFileExt and
      /// m_sPrefix.
      /// </summary>
      private void DisplayRobotModules(CCtrlOlpUtilPathTreeView tvTreeView)
      {
         if (tvTreeView.Nodes.Count == 0)
         {
            SetBusyCursor();

            StringCollection incPathMasks = new StringCollection();

            foreach (string sRobotModuleExt in m_asRobotModuleFileExt)
            {
               incPathMasks.Add(m_sPrefix +
                  "RAPID/TASK*." +
                  sRobotModuleExt);
            }

            m_ctrlZipTreeViewer.BuildTreeView(
               m_tbxRobotBackupFile.Text, tvTreeView, incPathMasks, null);

            RestoreCursor();
         }
      }

      #endregion

      #region Callbacks
      private void OnFormClosingCb(object sender, System.ComponentModel.CancelEventArgs e)
      {
         base.OnFormClosingCb(sender, e);
      }

      /// <summary>
      /// Executed when user pressed Cancel button
      /// </summary>
      private void OnCancelClickCb(object sender, EventArgs e)
      {
         base.OnCancelClick();
      }

      /// <summary>
      /// Executed when user pressed the OK button
      /// </summary>
      private void OnOkClickCb(object sender, EventArgs e)
      {
        // Files are copied before base.OnOkClick runs, so the copy finishes before the base OK
        // handling.
        SetBusyCursor();

        LoadMadaFromRobotBackup();

        base.OnOkClick(); 
      }

      private void OnRobotBackupZipFileClickCb(object sender, EventArgs e)
      {
         // Unfortunately the button and the text box change event
         // BOTH sends this callback on display text change which causes
         // lots of weird behaviour and resource allocating / threading
         // difficulties. Hence the locking procedural logic. 

         if (m_bRobotBackupZipFile)
         { 
            return; 
         }

         m_bRobotBackupZipFile = true; 

         // Cleared so the trees cannot use the previous zip's prefix; ReadRobotStamp sets it again
         // below.
         m_sPrefix = null;

         string sPath = App.Robot.LastSelectedRobotBackupFolder; 

         // Setting Text raises TextChanged, and that nested call returns at once because the guard
         // is set.
         m_tbxRobotBackupFile.Text = SelectRobotBackupZipFile(ref sPath);

         // Stored back because SelectRobotBackupZipFile can change sPath through ref, so the next
         // selection opens in that folder.
         App.Robot.LastSelectedRobotBackupFolder = sPath;

         m_rtxRobotStamp.Text = ReadRobotStamp(m_tbxRobotBackupFile.Text);

         // Runs after ReadRobotStamp so the first tree is built with the new prefix.
         m_ctrlZipTreeViewer.ZoneSelected(0);

         m_bRobotBackupZipFile = false;  
      }
      #endregion

      /// <summary>
      /// Copies each user-selected entry of each zone flat into that zone's target folder, dropping
      /// its folder path inside the zip. A file name already known for the zone asks before
      /// overwriting. Zone 1 names are then merged into the robot's data definition list and
      /// reloaded, and zone 2 refreshes robot macros.
      /// </summary>
      private void LoadMadaFromRobotBackup()
      {
         string sRobotPathName = App.RobotPathName;

         // where the resulting tree view for mada files are stored

         int zones = m_ctrlZipTreeViewer.PathTreeView.Length;

         // Only indices 0 to 2 are filled, matching the three zones passed to Init.
         string[] sTargetDir = new string[zones];

         sTargetDir[0] = sRobotPathName;
         sTargetDir[1] = System.IO.Path.Combine(
            sRobotPathName,
            "SystemFiles");
         sTargetDir[2] = System.IO.Path.Combine(
            sRobotPathName,
            "Modules");

         StringCollection alreadyUploadedFiles = new StringCollection();

         // Clears the data definition list and deletes SystemFiles and Modules; the robot folder
         // itself, zone 0's target, is left as is.
         if (m_chkRemoveExistingFiles.Checked)
         {
            // reset mada collection
            App.Robot.ExplicitelyUploadedDataDefinitionFiles = null;

            App.Robot.DeleteDirectory(sTargetDir[1],
               true);

            App.Robot.DeleteDirectory(sTargetDir[2],
               true);
         }

         for (int zone = 0; zone < zones; zone++)
         {
            if (!System.IO.Directory.Exists(sTargetDir[zone]))
            {
               m_app.RobotSystem.CreateDirectory(
                  sTargetDir[zone]);
            }

            StringCollection sc =
               m_ctrlZipTreeViewer.PathTreeView[zone].UserSelectedFiles;

            // A fresh list per zone; zone 0 keeps it empty, so there it only catches the same file
            // name selected twice.
            alreadyUploadedFiles = new StringCollection();

            switch (zone)
            {
               case 1:
                  if (App.Robot.ExplicitelyUploadedDataDefinitionFiles != null)
                  {
                     alreadyUploadedFiles =
                        App.Robot.ExplicitelyUploadedDataDefinitionFiles;
                  }
                  break;
               case 2:
                  if (App.Robot.AllRobotModuleNames != null)
                  {
                     alreadyUploadedFiles =
                        App.Robot.AllRobotModuleNames;
                  }
                  break;
               default:
                  break;
            }

            foreach (string sPathWithinZip in sc)
            {
               // Returns a path to the extracted file; entries whose result does not exist on disk
               // are skipped without a message.
               string sPathZipped =
                  COlpUtilZip.GetFileFromZip(
                     m_tbxRobotBackupFile.Text,
                     sPathWithinZip);

               if (System.IO.File.Exists(sPathZipped))
               {
                  string sRobotDataFileName =
                     System.IO.Path.GetFileName(sPathWithinZip);

                  bool bRobotFileExtraction = true;

                  // StringCollection.Contains is case-sensitive, so "Base.sys" and "BASE.SYS"
                  // count as different files.
                  if (alreadyUploadedFiles.Contains(sRobotDataFileName))
                  {
                     if (MessageBox.Show(
                           string.Format(m_app.GetString("ROBOT_MODULE_COPY_OVERWRITE"),
                              sPathWithinZip),
                           "File already copied",
                           MessageBoxButtons.YesNo,
                           MessageBoxIcon.Question) == DialogResult.No)
                     {
                        bRobotFileExtraction = false;
                     }
                  }

                  if (bRobotFileExtraction)
                  {
                     // Added before copying, so a later entry with the same name in this zone
                     // triggers the overwrite question.
                     alreadyUploadedFiles.Add(
                        sRobotDataFileName);

                     // The last argument permits overwriting the destination file.
                     m_app.RobotSystem.CopyFile(
                        sPathZipped,
                        System.IO.Path.Combine(sTargetDir[zone], sRobotDataFileName),
                        true);
                  }
               }
            }

            switch (zone)
            {
               case 1:
                  StringCollection ufdd = App.Robot.ExplicitelyUploadedDataDefinitionFiles;
                  // Merges without duplicates; with names {a, b} on record and {b, c} uploaded,
                  // the result is {a, b, c}.
                  if (ufdd == null)
                     ufdd = alreadyUploadedFiles;
                  else
                  {
                     foreach (string sFile in alreadyUploadedFiles)
                        if(!ufdd.Contains(sFile))
                           ufdd.Add(sFile); 
                  }
                  App.Robot.ExplicitelyUploadedDataDefinitionFiles = ufdd; 
                  App.Robot.ReloadDataDefinitions();
                  break;
               case 2:
                  Tecnomatix.Engineering.TxOLPUtilities olpUtilities = new Tecnomatix.Engineering.TxOLPUtilities();
                  olpUtilities.RefreshRobotMacros();
                  break;
            }
         }
      }
   }
}
