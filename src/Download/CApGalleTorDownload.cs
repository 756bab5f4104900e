using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Tecnomatix.Engineering;
using Tecnomatix.Engineering.Ui;
using TxEuOlpUtil;
using TxEuOlpUtil.Download;
using TxEuGalleTor.Common;

namespace TxEuGalleTor.Download
{
    /// <summary>
    /// CApGalleTorDownload class implements download specific downloads for the RapidLib post-processor.
    /// </summary>
    public abstract class CApGalleTorDownload : TxEuOlpUtil.COlpUtilDownload
    {
        private const string C_STR_PROGRAM_PRG_FILE_FILTER =
        "Abb program file (*.prg)|*.prg";

        private const string C_STR_PROGRAM_PRG_FILE_EXTENSION = "prg";


        private const string C_STR_PROGRAM_MOD_FILE_FILTER =
            "Abb program file (*.mod)|*.mod";

        private const string C_STR_PROGRAM_MODX_FILE_FILTER =
            "Abb program file (*.modx)|*.modx";

        protected const string C_STR_PROGRAM_MOD_FILE_EXTENSION = "mod";
        protected const string C_STR_PROGRAM_MODX_FILE_EXTENSION = "modx";

        //Match "(LOCAL) PROC name()" with any amount of whitespace between the words.
        private static Regex C_REGEX_PARSE_PROC_START = new Regex(
            @"^\s*(?:LOCAL)?\s*PROC\s+(\w+)\s*\(\S*\)\s*",
            RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Singleline);

        //Matches "ENDPROC" or "ENDFUNC", optionally preceded by whitespace.
        private static Regex C_REGEX_PARSE_PROC_END = new Regex(
            @"\s*END(PRO|FUN)C");

#region Members
        protected CApGalleTorProgramFileWriter m_progFileWriter;
        protected UiOlpUtilProgramTemplateMerger m_programTemplateMerger;

        protected bool m_bCancel;
#endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public CApGalleTorDownload() : base(EnumOlpUtilSimulationEngine.RRS) {}

        #region Public, (Override from COlpUtilDownload) Methods
        /// <summary>
        /// Pre Downloading. Prepair for downloading, analysis robotic programs, etc.
        /// </summary>
        /// <param name="roboticPrograms">Selected robotic programs</param>
        public override void Init(TxObjectList roboticPrograms)
        {
            //Init tx message handling for the post namespace (GalleTorMessages)
            InitMessageHandler("TxEuGalleTor.Common.GalleTorMessages", Assembly.GetExecutingAssembly());

            base.Init(roboticPrograms);

            m_bCancel = false;

            if (Robot.ProgramType == EnumGalleTorDownloadProgramType.MERGE)
            {
                // Obtain merge files and create all necessary objects for merge
                m_programTemplateMerger = new CUiGalleTorProgramTemplateMerger(
                    this,
                    C_REGEX_PARSE_PROC_START,
                    C_REGEX_PARSE_PROC_END,
                    null,
                    null,
                    null,
                    null);
                if (m_programTemplateMerger.SubstitutionInfo.TemplateFile == null)
                {
                    m_bCancel = true;
                }
            }
        }

        public bool Canceled
        {
            get { return m_bCancel;}
        }

        /// <summary>
        /// Overriden virtual method.
        /// Add input command line to main program body.
        /// </summary>
        /// <param name="sLine">Command line</param>
        public override void AddToMainBody(string sLine)
        {
            if (m_progFileWriter == null)
            {
                return;
            }

            //filter-out (remove) program operation simulation marks of type "OpDown". 
            if ((CurrentOperation != null) && InsertSimulationMarkups && m_progFileWriter.IsOpDownSimulationEndMarkup(sLine))
            {
                return;
            }            

            m_progFileWriter.AddToMainBody(sLine);
        }
        #endregion

        #region Public properties
        public CUiGalleTorProgramTemplateMerger ProgramTemplateMerger
        {
            get { return m_programTemplateMerger as CUiGalleTorProgramTemplateMerger; }
        }


        public CApGalleTorRobot Robot
        {
            get { return m_robotSystem as CApGalleTorRobot; }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Virtual read-only new file filter for output (generated) program
        /// </summary>
        protected override string MainProgramFileFilter
        {
            get 
            {
                string sFilter = C_STR_PROGRAM_MOD_FILE_FILTER;
                if (Robot.ControllerVersion >= EnumGalleTorControllerVersion.RW70)
                {
                    sFilter = C_STR_PROGRAM_MODX_FILE_FILTER;
                }
                if (Robot.ProgramType == EnumGalleTorDownloadProgramType.PRG)
                {
                    sFilter = C_STR_PROGRAM_PRG_FILE_FILTER;
                }
                if (Robot.ProgramType == EnumGalleTorDownloadProgramType.MERGE)
                {
                    string extension = Path.GetExtension(m_programTemplateMerger.SubstitutionInfo.TemplateFile).Substring(1);
                    if (extension == C_STR_PROGRAM_PRG_FILE_EXTENSION)
                    {
                        sFilter = C_STR_PROGRAM_PRG_FILE_FILTER;
                    }
                }
                
                return sFilter;
            }
        }

        /// <summary>
        /// Virtual read-only extension of output (generated) program
        /// </summary>
        protected override string MainProgramFileDefaultExtension
        {
            get
            {
                string sFileExtension = C_STR_PROGRAM_MOD_FILE_EXTENSION;
                if (Robot.ControllerVersion >= EnumGalleTorControllerVersion.RW70)
                {
                    sFileExtension = C_STR_PROGRAM_MODX_FILE_EXTENSION;
                }
                if (Robot.ProgramType == EnumGalleTorDownloadProgramType.PRG)
                {
                    sFileExtension = C_STR_PROGRAM_PRG_FILE_EXTENSION;
                }
                else if (Robot.ProgramType == EnumGalleTorDownloadProgramType.MERGE)
                {
                    sFileExtension = Path.GetExtension(m_programTemplateMerger.SubstitutionInfo.TemplateFile).Substring(1);
                }

                return sFileExtension;
            }
        }

        protected override string LicenseKey { get { return CGalleTorConst.LicenseKey; } }

        /// <summary>
        /// Called before stating download process.
        /// </summary>
        protected override bool PerformPreDownloadActions()
        {
            if (Robot.IsRCSTurnedOffForNonSimulationActions())
            {
                //actions that must be performed with RCS on, therefore the message.
                ReportWarning("DOWN_DOWNLOAD_IN_RCS_DECOUPLING_MODE");
            }

            return true; //all ok
        }

        /// <summary>
        /// Overriden virtual method.
        /// Download path information part for robotic operation.
        /// </summary>
        /// <param name="op">The operation the path information is taken from.</param>
        protected override void DownloadPathInformation(COlpUtilRoboticOperation op)
        {
            CApGalleTorRoboticOperation abbOp = op as CApGalleTorRoboticOperation;
            m_progFileWriter.AddOperationAndCommandsInfo(abbOp);
        }

        /// <summary>
        /// Overriden virtual method.
        /// Download Location ( commands, Gripper opening and location attributes) information part for robotic location.
        /// </summary>
        /// <param name="loc">Robotic location</param>
        protected override void DownloadLocationInformation(COlpUtilLocation loc)
        {
            CApGalleTorLocation abbLoc = loc as CApGalleTorLocation;
            m_progFileWriter.AddLocationAndCommandsInfo(abbLoc);
        }

        /// <summary>
        /// Called after stating download process.
        /// </summary>
        protected override bool PerformPostDownloadActions()
        {            
            //handle need for IdleCommand at the end of the program.
            m_progFileWriter.AddLastOperationInfo();

            return true; //all ok
        }

        /// <summary>
        /// Overriden Function.
        /// Write program files to a determined positions in the hard disk.
        /// </summary>
        /// <returns>True if ok, false on error.</returns>
        protected override bool WriteProgramFilesToDisk()
        {
            // write, main program file to the disk
            if (!m_progFileWriter.WriteFileToDisk(MainProgramFileName))
            {
                return false;
            }
            m_generatedTabsAndFiles.Add(new CUiOlpUtilMultiFilesViewer.tOlpUtilTabAndFile(Path.GetFileName(MainProgramFileName), MainProgramFileName));

            return true; // all ok
        }
        #endregion
    }
}
