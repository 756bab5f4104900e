/*
 * Implements the robot setup window as a form derived from the shared OLP setup form, and routes
 * its button callbacks either to a dialog or to an operation on App.Robot. The settings dialogs
 * held in fields are created once and reused until they are disposed, while most data editors are
 * built anew on each click. Reloading data definitions first snapshots the tool and work-object
 * data, then reloads it, deletes the frames of entries that no longer resolve by name, and
 * refreshes the cell frames. On OK, loading machine data or a backup triggers a restart followed
 * by mechanical unit re-initialization. On close, the cached dialogs are closed and other
 * applications are told to reload data definitions.
 */
using System;
using System.Collections.Specialized;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.IO;

using TxEuOlpUtil;

using Tecnomatix.Engineering;

using TxEuGalleTor.Common;
using TxEuGalleTor.ControllerVersions;
using TxEuGalleTor.Parts;
using TxEuGalleTor.Properties;

namespace TxEuGalleTor.RobotSetup
{
    public class CUiGalleTorSetup : TxEuOlpUtil.CUiOlpUtilSetup
    {
        #region Constants
        /// <summary>
        /// Open/save dialog filter in "label|patterns" pairs, giving three choices: system files,
        /// modules (.mod and .modx), and all files. The data import, explicit upload and
        /// save-definitions callbacks share it.
        /// </summary>
        private const string C_STR_DATA_FILES_FILTER =
              "System files (*.sys)|*.sys" +
              "|Modules (*.mod;*.modx)|*.mod;*.modx" +
              "|All file (*.*)|*.*";

        /// <summary>
        /// {0} receives the timestamp string and {1} the user name from
        /// DownLocalDataDefinitionsClickCb, producing a name shaped like
        /// yyyyMMdd_HHmmss_&lt;user&gt;_LocalDataDefinitions.sys.
        /// </summary>
        private const string C_STR_LOCAL_DATA_DEFINITIONS_FILE_FMT = "{0}_{1}_LocalDataDefinitions.sys";

        /// <summary>
        /// Anchored at the end and case-insensitive, so "Weld.TMOD" matches but "x.tmod.bak" does
        /// not; the PRG regex below behaves the same for .tprg.
        /// </summary>
        protected static Regex C_REGEX_MOD_TEMPLATES_FILTER = new Regex(@"\.tmod$", RegexOptions.IgnoreCase);
        private static Regex C_REGEX_PRG_TEMPLATES_FILTER = new Regex(@"\.tprg$", RegexOptions.IgnoreCase);
        private const string C_STR_MOD_TEMPLATES_FILTER = "Templates (*.tmod)|*.tmod;";
        private const string C_STR_PRG_TEMPLATES_FILTER = "Templates (*.tprg)|*.tprg";
        /// <summary>
        /// Display names for the two selector slots: index 0 pairs with the MOD regex and index 1
        /// with the PRG regex in ProgramTemplateSelectionClickCb.
        /// </summary>
        protected const string C_STR_MOD_TEMPLATE_NAME = "Selected MOD Template";
        private const string C_STR_PRG_TEMPLATE_NAME = "Selected PRG Template";

        /// <summary>
        /// Matches the string a WinForms Button returns from ToString
        /// ("System.Windows.Forms.Button, Text: caption") and captures everything after the last
        /// "Text:" that follows whitespace. OnCustomDataDefinitionClickCb uses the capture as the
        /// custom data group name.
        /// </summary>
        public static readonly Regex C_REGEX_CUSTOMDATA_SENDER = new Regex(@"^\s*.+\s+Text\s*:\s*(.+)\s*$", RegexOptions.IgnoreCase);
        #endregion

        #region Fields
        private System.ComponentModel.Container components = null;
        
        /// <summary>
        /// Cached dialogs: each is created lazily by its click callback and recreated only when
        /// null or disposed, so repeated clicks reuse one instance. The simulation and download
        /// dialogs are also closed in OnFormClosingCb.
        /// </summary>
        protected CUiGalleTorSimulationSettings m_dlgSimulationSettings = null;
        protected CUiGalleTorDownloadSettings m_dlgDownloadSettings = null;
        protected CUiGalleTorMechUnitExtAxisMapSetup m_dlgMechUnitExtAxisMapSetup = null;
        protected CUiGalleTorControllerVersionSelector m_dlgControllerVersion = null;
        protected CUiGalleTorLoadRobotBackup m_dlgLoadRobotBackup = null;
        protected CUiGalleTorToolDataEditor m_dlgToolData = null;
        protected CUiGalleTorWeldCompensationSettings m_dlgWeldCompensationSettings = null;
        #endregion

        #region Properties
        /// <summary>
        /// Can be overridden by inherited classes in order to provide accces to the standard "Custom data types" button.
        /// </summary>
        public virtual Button BtnCustomDataDefinition
        {
            // Always null in this class, which makes LoadFormCb return immediately; only an
            // override that returns a real button enables the custom data logic.
            get
            {
                return null;
            }
        }
        #endregion

        #region Class public constants
        /// <summary>
        /// Protected internal labels, visible to derived classes and to other types in the same
        /// assembly.
        /// </summary>
        protected internal const string C_STR_SPEED_DATA = "Speed data";
        protected internal const string C_STR_LOAD_DATA = "Load data";
        protected internal const string C_STR_TOOL_DATA = "Tool data";
        protected internal const string C_STR_ZONE_DATA = "Zone data";
        protected internal const string C_STR_WOBJ_DATA = "Wobj data";
        protected internal const string C_STR_SPOT_DATA = "Spot data";
        protected internal const string C_STR_GUN_DATA = "Gun data";
        protected internal const string C_STR_BEAD_DATA = "Bead data";
        protected internal const string C_STR_TRIGG_DATA = "Trigg data";
        protected internal const string C_STR_ARC_DATA_STRUCTURE = "Arc data structure";
        protected internal const string C_STR_SEAM_DATA = "Seam data";
        protected internal const string C_STR_WELD_DATA = "Weld data";
        protected internal const string C_STR_WEAVE_DATA = "Weave data";
        protected internal const string C_STR_RENAME = "Rename";

        #endregion

        #region Class protected members
        // needed by CUiGalleTorSetupStationOperations
        protected internal bool m_editStorageType = true; 
        #endregion

        #region Construction
        // default constructor needed by Win Forms Designer
        public CUiGalleTorSetup()
        {
        }

        /// <summary>
        /// Passes the setup application to the base form before InitializeComponent. The
        /// parameterless constructor above skips InitializeComponent, so LoadFormCb is not attached
        /// in that case.
        /// </summary>
        public CUiGalleTorSetup( CApGalleTorRobotSetup app )
            : base( app )
        {
            InitializeComponent();
        }
        #endregion

        #region Dispose and OnClosing

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only managed components are released when disposing is true; the base class handles
            // the rest in both cases.
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #endregion
		
        #region Windows Form Designer generated code

        /// <summary>
        /// Reads every form property from the resource set under "$this.*" keys. It also attaches
        /// LoadFormCb to Load, which is what enables the custom data button when the form first
        /// appears.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager( typeof( CUiGalleTorSetup ) );
            this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
            this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
            this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
            this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
            this.Name = "CUiGalleTorSetup";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.SemiModal = false;
            this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
            this.Text = resources.GetString("$this.Text");
            this.Load += new System.EventHandler(this.LoadFormCb);
        }

        #endregion

        #region General Callbacks
        protected void ProgramTemplatesEditionClickCb( object sender, EventArgs e )
        {
            // Defaults to MOD templates (.tmod) and switches to PRG templates (.tprg) only when
            // the robot's program type is PRG, keeping the regex and the dialog filter consistent.
            Regex modTemplates = C_REGEX_MOD_TEMPLATES_FILTER;
            string filter = C_STR_MOD_TEMPLATES_FILTER;
            if( App.Robot.ProgramType == EnumGalleTorDownloadProgramType.PRG )
            {
                modTemplates = C_REGEX_PRG_TEMPLATES_FILTER;
                filter = C_STR_PRG_TEMPLATES_FILTER;
            }
            // The editor is modal; nothing after it depends on its result.
            CUiOlpUtilProgramTemplatesEditor dlg = new CUiOlpUtilProgramTemplatesEditor( m_app, modTemplates, filter );
            dlg.ShowDialog(this);
        }

        protected virtual void ProgramTemplateSelectionClickCb(object sender, EventArgs e)
        {
            // Allocates two template slots, one for MOD and one for PRG, so the user can pick a
            // template of each kind independently of the current program type.
            CUiOlpUtilProgramTemplatesSelector.tOlpUtilTemplateInfo[] infos =
                CUiOlpUtilProgramTemplatesSelector.tOlpUtilTemplateInfo.InitNewArray(2);
            infos[0].Name = C_STR_MOD_TEMPLATE_NAME;
            infos[0].RegexFilter = C_REGEX_MOD_TEMPLATES_FILTER;
            infos[1].Name = C_STR_PRG_TEMPLATE_NAME;
            infos[1].RegexFilter = C_REGEX_PRG_TEMPLATES_FILTER;
            CUiOlpUtilProgramTemplatesSelector dlg = new CUiOlpUtilProgramTemplatesSelector(m_app, infos);
            dlg.ShowDialog(this);
            
        }

        protected void LoadMachineDataClickCb( object sender, EventArgs e )
        {
            CUiGalleTorLoadMachineData loadMachineDataDlg = new CUiGalleTorLoadMachineData( this.App );
            // An OK result triggers the restart and mechanical unit re-initialization below. Any
            // other result only restores the cursor.
            if( loadMachineDataDlg.ShowDialog( this ) == DialogResult.OK )
            {
                RestartAbbRcs();
            }
            else
            {
                RestoreCursor();
            }
        }

        protected void CreateUpdateSystemFramesClickCb( object sender, EventArgs e )
        {
            // Frames are created or updated on the application side first, and only then are the
            // robot's cell frames refreshed, so the refresh sees the new frames.
            App.CreateUpdateSystemFrames();
            App.Robot.UpdateCellFrames();
        }

        protected void SimulationSettingsClickCb( object sender, System.EventArgs e )
        {  
            // The IsDisposed check matters because a form disposed after closing cannot be shown
            // again; in that case a fresh instance replaces it.
            if( m_dlgSimulationSettings == null || m_dlgSimulationSettings.IsDisposed )
            {
                m_dlgSimulationSettings = new CUiGalleTorSimulationSettings( this.App );
            }
            m_dlgSimulationSettings.Show( this );
        }

        protected void OnVrcSettingsClick(object sender, EventArgs e)
        {
            // Unlike the cached dialogs, the VRC settings and connection views are built on each
            // click and shown modally without an owner.
            var vrcsSetting = new CUiGalleTorVrcSettings(App);
            vrcsSetting.ShowDialog();
        }

        protected void OnVrcConnectionClick(object sender, EventArgs e)
        {
            var vrcView = new CUiGalleTorVrcConnection(App);
            vrcView.ShowDialog();
        }


        protected void DownloadSettingsClickCb( object sender, System.EventArgs e )
        {  
            if( m_dlgDownloadSettings == null || m_dlgDownloadSettings.IsDisposed )
            {
                m_dlgDownloadSettings = new CUiGalleTorDownloadSettings( this.App );
            }
            m_dlgDownloadSettings.Show( this );
        }

        protected void ExtAxisMappingSetupCb( object sender, System.EventArgs e )
        {  
            if( m_dlgMechUnitExtAxisMapSetup == null || m_dlgMechUnitExtAxisMapSetup.IsDisposed )
            {
                m_dlgMechUnitExtAxisMapSetup = new CUiGalleTorMechUnitExtAxisMapSetup( App );
            }
            // Cached like the modeless dialogs but shown modally, so the user must close it before
            // returning to this form.
            m_dlgMechUnitExtAxisMapSetup.ShowDialog(this);
        }

        protected void ExplicitDataUploadClickCb( object sender, EventArgs e )
        {
            // Snapshot taken before the editor runs and before the reload. It is the only record
            // of which tool and work-object entries existed, and the cleanup loops below need it
            // to find entries the upload removed.
            ArrayList toolData = App.Robot.GetAllAvailableToolData();
            ArrayList wobjData = App.Robot.GetAllAvailableWobjData();
            var explicitUploads = new CUiOlpUtilExplicitelyUploadedDataFilesEditor(m_app,
                                     C_STR_DATA_FILES_FILTER);
            explicitUploads.ShowDialog(this);

            // The busy cursor is set only after the modal editor closes, covering the reload and
            // the frame cleanup.
            SetBusyCursor();
            
            App.Robot.ReadAllLibDataFiles();

            // delete any temporary tool frames that were removed as a result of explicit data upload
            foreach( CApGalleTorToolData toolDataItem in toolData )
            {
                // An entry from the snapshot that no longer resolves by name was dropped by the
                // reload, so its frame is now orphaned. For example, if the snapshot held tool1
                // and tool2 and only tool1 survives, just tool2's frame is deleted.
                if( App.Robot.GetToolDataByName( toolDataItem.Name ) == null )
                {
                    COlpUtilWorkToolOrFrame workTool = App.Robot.GetCreateToolFrame( toolDataItem );
                    // delete the tcp (which will delete tool frame as well)
                    if( workTool != null )
                        workTool.Delete();
                }
            }

            // delete any temporary wobj and user frames that were removed as a result of explicit data upload
            foreach( CApGalleTorWobjData wobjDataItem in wobjData )
            {
                if( App.Robot.GetWobjDataByName( wobjDataItem.Name ) == null )
                {
                    // For a dropped work object, both its object frame and its user frame are
                    // removed; each is checked for null independently.
                    TxFrame workObject = App.Robot.GetCreateObjectFrame( wobjDataItem );
                    if( workObject != null )
                        workObject.Delete();
                    TxFrame userFrame = App.Robot.GetCreateUserFrame( wobjDataItem );
                    if( userFrame != null )
                        userFrame.Delete();
                }
            }
            
            // Runs once after all deletions so the cell frames reflect the final set.
            App.Robot.UpdateCellFrames();

            RestoreCursor();
        }

        protected void ImportAdditionalLocalDataClickCb( object sender, EventArgs e )
        {
            CUiOlpUtilOpenFileDialog fileDlg = new CUiOlpUtilOpenFileDialog( m_app );
            fileDlg.CheckFileExists = true;
            fileDlg.Multiselect = false;
            // .sys or .mod or all files
            fileDlg.Filter = C_STR_DATA_FILES_FILTER;
            fileDlg.RestoreDirectory = true;
            // Nothing happens if the user cancels or the chosen file has vanished since selection.
            if( fileDlg.ShowDialog() == DialogResult.OK )
            {
                string sysFullFileName = fileDlg.FileName;
                if( File.Exists( sysFullFileName ) )
                {
                    // will add to currently stored definitions even if duplicates, some tests that 
                    // were used to set a flag to extract 'Rename' are already there. The duplicates will
                    // be not allowed to propagate
                    bool filterDupsByName = true;
                    // False here means local symbols in the file are parsed as well, and
                    // filterDupsByName drops repeated names while reading.
                    bool dontParseLocalSym = false;
                    // the contents will be released within the library
                    ArrayList allDataDefs = new ArrayList();
                    App.Robot.ReadDataDefinitions(
                                                    sysFullFileName, 
                                                    ref allDataDefs,
                                                    filterDupsByName,
                                                    dontParseLocalSym
                                                  );
                    // The robot merges the parsed definitions into its additional local data and
                    // returns one message per problem; an empty collection means nothing to
                    // report.
                    StringCollection errors = App.Robot.AddAdditionalLocalData( allDataDefs );
                    if( errors.Count > 0 )
                    {
                        // Shown modeless with this form as owner, so the log stays open while the
                        // user continues.
                        CUiOlpUtilMessageViewer viewer = new CUiOlpUtilMessageViewer(m_app, 
                                                    "Additional Local Data Import",
                                                    errors,
                                                    null);
                        viewer.Text = "Additional Local Data Import Log";
                        viewer.Show(this);
                    }
                }
            }
        }

        protected void LoadLocalRobcadDataDefinitionsClickCb( object sender, EventArgs e )
        {
            CUiOlpUtilOpenFileDialog fileDlg = new CUiOlpUtilOpenFileDialog( m_app );
            // Starts in the robot's private system-files folder and accepts only .sys files,
            // unlike the shared filter.
            fileDlg.InitialDirectory = App.Robot.SystemFilesPrivateFolder;
            fileDlg.CheckFileExists = true;
            fileDlg.Multiselect = false;
            fileDlg.Filter = "SYS File (*.sys)|*.sys";
            if( fileDlg.ShowDialog() == DialogResult.OK )
            {
                string sysFullFileName = fileDlg.FileName;
                if( File.Exists( sysFullFileName ) )
                {
                    SetBusyCursor();

                    // Snapshotted before LocalDataDefinitions is replaced, for the same
                    // orphan-frame cleanup that ExplicitDataUploadClickCb performs.
                    ArrayList toolData = App.Robot.GetAllAvailableToolData();
                    ArrayList wobjData = App.Robot.GetAllAvailableWobjData();
                    string localDataDefinitions = COlpUtilMisc.ReadFullFile( m_app, sysFullFileName );
                    // The raw file text is stored first and parsed by the following call, which
                    // reads from this property, so the two steps cannot be swapped.
                    App.Robot.LocalDataDefinitions = localDataDefinitions;
                    App.Robot.ReadLocalDataDefinitions();

                    // delete any temporary tool frames that were removed as a result of data load
                    foreach( CApGalleTorToolData toolDataItem in toolData )
                    {
                        if( App.Robot.GetToolDataByName( toolDataItem.Name ) == null )
                        {
                            COlpUtilWorkToolOrFrame workTool = App.Robot.GetCreateToolFrame( toolDataItem );
                            // delete the tcp (which will delete tool frame as well)
                            if( workTool != null )
                                workTool.Delete();
                        }
                    }

                    // delete any temporary wobj and user frames that were removed as a result of data load
                    foreach( CApGalleTorWobjData wobjDataItem in wobjData )
                    {
                        if( App.Robot.GetWobjDataByName( wobjDataItem.Name ) == null )
                        {
                            TxFrame workObject = App.Robot.GetCreateObjectFrame( wobjDataItem );
                            if( workObject != null )
                                workObject.Delete();
                            TxFrame userFrame = App.Robot.GetCreateUserFrame( wobjDataItem );
                            if( userFrame != null )
                                userFrame.Delete();
                        }
                    }

                    App.Robot.UpdateCellFrames();

                    RestoreCursor();
                }
            }
        }

        protected void DownLocalDataDefinitionsClickCb( object sender, EventArgs e )
        {
            // Returns silently when there are no local definitions to save, without opening a
            // dialog.
            if( App.Robot.LocalDataDefinitions == null || App.Robot.LocalDataDefinitions == string.Empty )
                return;

            // Formats the current local time as a sortable timestamp: four-digit year, month, day,
            // an underscore, then 24-hour hours, minutes and seconds.
            string dateTime = string.Format( "{0:yyyy}{0:MM}{0:dd}_{0:HH}{0:mm}{0:ss}", DateTime.Now );
            string userName = COlpUtilMisc.GetUserName();
            string defaultFileName = string.Format( C_STR_LOCAL_DATA_DEFINITIONS_FILE_FMT, dateTime, userName );
            string NewLocalDataDefinitionFile;

            // The combined path is split back into folder and file name to seed the save dialog;
            // the user's final choice replaces it.
            NewLocalDataDefinitionFile = Path.Combine( App.Robot.SystemFilesPrivateFolder, defaultFileName );

            var saveFileDlg = new CUiOlpUtilSaveFileDialog(m_app);
            saveFileDlg.Reset();
            saveFileDlg.Title = Resources.SAVE_LOCAL_DATA_DEFINITIONS_AS;
            saveFileDlg.Filter = C_STR_DATA_FILES_FILTER;
            saveFileDlg.InitialDirectory = Path.GetDirectoryName(NewLocalDataDefinitionFile);
            saveFileDlg.FileName = Path.GetFileName(NewLocalDataDefinitionFile);

            // A cancelled dialog returns before the busy cursor is set, so there is nothing to
            // restore.
            if (saveFileDlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            NewLocalDataDefinitionFile = saveFileDlg.FileName;

            SetBusyCursor();
            try
            {
                App.Robot.WriteFullFile( NewLocalDataDefinitionFile, App.Robot.LocalDataDefinitions );
            }
            catch( System.Exception x )
            {
                // A write failure is reported under the FILES_COPY_FAILED key with the exception
                // message, and the cursor is still restored afterwards.
                m_app.ReportError( "FILES_COPY_FAILED", x.Message );
            }
            RestoreCursor();
        }

        protected void ControllerVersionClickCb( object sender, EventArgs e )
        {
            if( m_dlgControllerVersion == null || m_dlgControllerVersion.IsDisposed )
            {
                m_dlgControllerVersion = new CUiGalleTorControllerVersionSelector( App );
            }
            m_dlgControllerVersion.Show( this );
        }

        protected virtual void OnSpeedDataClickCb(object sender, EventArgs e)
        {
            // Each data editor receives m_editStorageType, which defaults to true. Speed, zone,
            // spot, gun, bead and trigg data editors open modally; load and wobj data editors open
            // modeless and uncached, so each click can add another window.
            CUiGalleTorSpeedDataEditor dlg = new CUiGalleTorSpeedDataEditor( App, m_editStorageType );
            if( dlg != null )
                dlg.ShowDialog( this );
        }

        protected virtual void OnLoadDataClickCb(object sender, EventArgs e)
        {
            CUiGalleTorLoadDataEditor dlg = new CUiGalleTorLoadDataEditor(App, m_editStorageType);
            if (dlg != null)
                dlg.Show(this);
        }


        protected void OnToolDataClickCb(object sender, System.EventArgs e)
        {
            // Tool data is the only data editor that is cached, so repeated clicks bring back one
            // modeless instance.
            if (m_dlgToolData == null || m_dlgToolData.IsDisposed)
            {
                m_dlgToolData = new CUiGalleTorToolDataEditor(App, m_editStorageType);
            }
            m_dlgToolData.Show(this);
        }

        protected void OnZoneDataClickCb(object sender, EventArgs e)
        {
            CUiGalleTorZoneDataEditor dlg = new CUiGalleTorZoneDataEditor(App, m_editStorageType);
            if (dlg != null)
                dlg.ShowDialog(this);
        }

        protected void OnWobjDataClickCb(object sender, EventArgs e)
        {
            CUiGalleTorWobjDataEditor dlg = new CUiGalleTorWobjDataEditor(App, m_editStorageType);
            if (dlg != null)
                dlg.Show(this);
        }


        protected void OnSpotDataClickCb(object sender, EventArgs e)
        {
            CUiGalleTorSpotDataEditor dlg = new CUiGalleTorSpotDataEditor(App, m_editStorageType);
            if (dlg != null)
                dlg.ShowDialog(this);
        }

        protected void OnGunDataClickCb(object sender, EventArgs e)
        {
            CUiGalleTorGunDataEditor dlg = new CUiGalleTorGunDataEditor(App, m_editStorageType);
            if (dlg != null)
                dlg.ShowDialog(this);
        }

        protected void OnBeadDataClickCb(object sender, EventArgs e)
        {
            CUiGalleTorBeadDataEditor dlg = new CUiGalleTorBeadDataEditor(App, m_editStorageType);
            if (dlg != null)
                dlg.ShowDialog(this);
        }

        protected void OnTriggDataClickCb(object sender, EventArgs e)
        {
            CUiGalleTorTriggDataEditor dlg = new CUiGalleTorTriggDataEditor(App, m_editStorageType);
            if (dlg != null)
                dlg.ShowDialog(this);
        }


        protected void OnRenameClickCb(object sender, EventArgs e)
        {
            // Rename and arc data structure selection take only the application, not the
            // storage-type flag.
            CUiGalleTorRenameDataName dlg = new CUiGalleTorRenameDataName(App);
            if (dlg != null)
                dlg.ShowDialog(this);
        }

        protected void OnArcDataStructureClickCb(object sender, EventArgs e)
        {
            CUiGalleTorArcDataStructureSelector dlg = new CUiGalleTorArcDataStructureSelector(App);
            if (dlg != null)
                dlg.ShowDialog(this);
        }

        protected void OnSeamDataClickCb(object sender, EventArgs e)
        {
            // Seam, weld and weave data require an arc data structure to be selected first;
            // otherwise the click does nothing. The data type name comes from the robot, so it
            // follows the selected structure.
            if (App.Robot.SelectedArcDataStructure == null)
                return;
            CUiGalleTorCustomDataEditor dlg;
            dlg = new CUiGalleTorCustomDataEditor(App, App.Robot.SeamDataTypeName, true, m_editStorageType);
            if (dlg != null)
                dlg.ShowDialog(this);
        }

        protected void OnWeldDataClickCb(object sender, EventArgs e)
        {
            if (App.Robot.SelectedArcDataStructure == null)
                return;
            CUiGalleTorCustomDataEditor dlg;
            dlg = new CUiGalleTorCustomDataEditor(App, App.Robot.WeldDataTypeName, true, m_editStorageType);
            if (dlg != null)
                dlg.ShowDialog(this);
        }

        protected void OnWeaveDataClickCb(object sender, EventArgs e)
        {
            if (App.Robot.SelectedArcDataStructure == null)
                return;
            CUiGalleTorCustomDataEditor dlg;
            dlg = new CUiGalleTorCustomDataEditor(App, App.Robot.WeaveDataTypeName, true, m_editStorageType);
            if (dlg != null)
                dlg.ShowDialog(this);
        }

        protected void CloseClickCb( object sender, EventArgs e )
        {
            // Setting DialogResult before Close lets a caller that opened this form modally see
            // OK.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        protected void LoadFormCb(object sender, EventArgs e)
        {
            // Only derived forms that expose the button get past this check. The button starts
            // disabled and is enabled only when a robot is present and reports at least one CUSTOM
            // data type.
            if (BtnCustomDataDefinition == null)
                return;

            BtnCustomDataDefinition.Enabled = false;

            if (App.Robot != null && App.Robot.GetSupportedCustomDataTypes(EnumGalleTorCustomDataType.CUSTOM).Count > 0)
                BtnCustomDataDefinition.Enabled = true;  
        }

        protected override void OnFormClosingCb( object sender, CancelEventArgs e )
        {
            // The base closing logic runs first, then the cached settings dialogs are closed.
            base.OnFormClosingCb( sender, e );

            if( m_dlgSimulationSettings != null && !m_dlgSimulationSettings.IsDisposed )
            {
                // will 'Hide' it (bypassed in 'OnClosingCb' in tha derived class)
                m_dlgSimulationSettings.Close();
            }
            if( m_dlgDownloadSettings != null && !m_dlgDownloadSettings.IsDisposed )
            {
                // will 'Hide' it (bypassed in 'OnClosingCb' in tha derived class)
                m_dlgDownloadSettings.Close();
            }

            if( App.Robot != null )
            {
                // Other applications are asked to reload data definitions, so edits made through
                // this window become visible to them.
                App.Robot.NotifyAllApplicationsToReloadDataDefinitions();
            }
            
            // Unregistering is skipped when the form was opened from the teach pendant, so the
            // reload notification registration stays in place in that mode.
            if( !m_app.IsInvokedFromTeachPendant && App.Robot != null )
            {
                App.Robot.UnRegisterToDataDefinitionsReloadNotification();
            }
        }

        protected void OnCustomDataDefinitionClickCb(object sender, EventArgs e)
        {
            // start off with the name of the existing group of positions
            string sGroupName = "grp_pos";

            // The button's caption becomes the group name. For example, a sender whose ToString is
            // "System.Windows.Forms.Button, Text: grp_pos" yields "grp_pos"; a sender whose string
            // lacks "Text:" makes the method return without opening an editor.
            Match oMatch = C_REGEX_CUSTOMDATA_SENDER.Match(sender.ToString());
            if (oMatch != null && oMatch.Success)
            {
                sGroupName = oMatch.Groups[1].Value;
            }
            else
            {
                return;
            }

            // Opened with false as the third argument, whereas the seam, weld and weave editors
            // pass true, and with storage-type editing always on, regardless of m_editStorageType.
            CUiGalleTorCustomDataEditor dlg = new CUiGalleTorCustomDataEditor(App, sGroupName, false, true);
            if (dlg != null)
                dlg.ShowDialog(this);
        }

        protected void LoadRobotBackupClick(object sender, EventArgs e)
        {
            // A new backup dialog is created on every click; the field only holds the most recent
            // one. Its result follows the same OK-restart / otherwise-restore-cursor rule as
            // loading machine data.
            m_dlgLoadRobotBackup = new CUiGalleTorLoadRobotBackup(m_app as CApGalleTorRobotSetup);

            if (m_dlgLoadRobotBackup.ShowDialog(this) == DialogResult.OK)
            {
                RestartAbbRcs();
            }
            else
            {
                RestoreCursor();
            }
        }

        protected void WeldCompensationSettingsCb (object sender, EventArgs e)
        {
                // Rebuilt on each click and shown modally, so the field holds only the latest
                // instance.
                m_dlgWeldCompensationSettings = new CUiGalleTorWeldCompensationSettings(this.App);
                m_dlgWeldCompensationSettings.ShowDialog(this);
        }
        #endregion

        #region Private properties
        private CApGalleTorRobotSetup App
        {
            get
            {
                // Uses an as-cast, so if m_app is not a CApGalleTorRobotSetup this returns null,
                // and every App.Robot access in the callbacks would then throw.
                return m_app as CApGalleTorRobotSetup;
            }
        }
        #endregion

        private void RestartAbbRcs()
        {
            // The mechanical unit handler is re-initialized only when the base restart reports
            // success; after a failed restart it is left as it was.
            if (RestartRcs())
            {
                this.App.Robot.MechanicalUnitHandler.Init();
            }
        }


    }
}
