/*
 * Turns simulated robot operations into one robot program text by collecting lines in memory and
 * then filling the named tags of a program template. After the constructor runs Reset, the caller
 * makes one AddOperationAndCommandsInfo call per operation, then feeds that operation's locations
 * through AddLocationAndCommandsInfo, and calls AddLastOperationInfo after the final operation.
 * Each procedure body builds up in m_procMovBlockBody and is moved into m_procMovBlock only when
 * the next operation starts or the last one is closed, so one operation stays open between calls.
 * As the targets and data records are gathered, they are deduplicated by name or by list
 * membership. WriteFileToDisk then folds in any template-merger data and writes the declaration
 * blocks, the data blocks, the main procedure and the procedure bodies into the template.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Collections.Specialized;
using System.Collections;

using Tecnomatix.Engineering;

using TxEuOlpUtil;

using TxEuGalleTor.Common;

namespace TxEuGalleTor.Download
{
  /// <summary>
  /// The template (m_programTemplate) and the download application (m_app) are inherited members.
  /// In merge mode Init replaces the template with one read from the merger's template file, so
  /// Init has to run before WriteFileToDisk in that mode.
  /// </summary>
  public class CApGalleTorProgramFileWriter : COlpUtilProgramFileWriter
  {
    // Constants -------------------------------------------------------------

    protected const string C_STR_ABB_DOWN_COMMENT_SHARP = "!--";

    /// <summary>
    /// Statement terminator. AddCommandInfo, the motion property lines, paint triggers and the
    /// motion line itself append it when it is missing.
    /// </summary>
    private const string C_STR_END_CMD = ";";
    private const string C_STR_COMA = ",";
    /// <summary>
    /// Assignment sign for optional named arguments, giving texts such as \Wobj:=wobj1 or
    /// \TLoad:=load1.
    /// </summary>
    private const string C_STR_EQUAL = ":=";

    private const int C_MAX_INDENT_LEVEL = 5;
    private const string C_STR_INDENT = "   ";

    /// <summary>
    /// In merge mode WriteControllerSpecificTags writes this tag once for each linked operation,
    /// passing that operation's stored body.
    /// </summary>
    private const string C_STR_TAG_BODY = "Body";

    /// <summary>
    /// Init chooses between the two default template names from the robot's program type. PRG
    /// selects the .tprg name; every other type keeps the .tmod name.
    /// </summary>
    protected const string C_STR_DEFAULT_MOD_PROGRAM_TEMPLATE = "default.tmod";
    protected const string C_STR_DEFAULT_PRG_PROGRAM_TEMPLATE = "default.tprg";

    protected const string C_STR_XML_PROGRAM_TEMPLATE_MOD_FILE_TYPE = "mod";
    protected const string C_STR_XML_PROGRAM_TEMPLATE_PRG_FILE_TYPE = "prg";

    /// <summary>
    /// The tag that receives m_procMovBlock, the text of all completed procedures.
    /// CheckTemplateTags only warns when it is absent, and accepts its absence without a warning in
    /// merge mode.
    /// </summary>
    protected const string C_STR_TAG_MOV_BLOCK_BODY = "MoveBlockBody";

    // tags that we write their content
    protected internal const string C_STR_TAG_ROBTARGET = "Robtarget";
    /// <summary>
    /// Each category robtarget tag has a matching Title tag. WriteRobtargetBlock fills the title
    /// with a banner only when that category collected at least one definition; otherwise it writes
    /// empty text.
    /// </summary>
    protected internal const string C_STR_TAG_WELDROBTARGET = "Weldrobtarget";
    protected internal const string C_STR_TAG_WELDROBTARGET_TITLE = "WeldrobtargetTitle";
    protected internal const string C_STR_TAG_VIAROBTARGET = "Viarobtarget";
    protected internal const string C_STR_TAG_VIAROBTARGET_TITLE = "ViarobtargetTitle";
    protected internal const string C_STR_TAG_SEAMROBTARGET = "Seamrobtarget";
    protected internal const string C_STR_TAG_SEAMROBTARGET_TITLE = "SeamrobtargetTitle";
    protected internal const string C_STR_TAG_PICKANDPLACEROBTARGET = "Pickandplacerobtarget";
    protected internal const string C_STR_TAG_PICKANDPLACEROBTARGET_TITLE = "PickandplacerobtargetTitle";
    protected internal const string C_STR_TAG_JOINTTARGET = "Jointtarget";

    protected const string C_STR_TAG_MAIN_BLOCK_BODY = "MainBlockBody";

    protected internal const string C_STR_TAG_WOBJDATA_TITLE = "WobjdataTitle";
    protected internal const string C_STR_TAG_WOBJDATA = "Wobjdata";
    protected internal const string C_STR_TAG_GUNDATA_TITLE = "GundataTitle";
    protected internal const string C_STR_TAG_GUNDATA = "Gundata";
    protected internal const string C_STR_TAG_TOOLDATA_TITLE = "TooldataTitle";
    protected internal const string C_STR_TAG_TOOLDATA = "Tooldata";
    protected internal const string C_STR_TAG_LOADDATA_TITLE = "LoaddataTitle";
    protected internal const string C_STR_TAG_LOADDATA = "Loaddata";
    protected internal const string C_STR_TAG_SPEEDDATA_TITLE = "SpeeddataTitle";
    protected internal const string C_STR_TAG_SPEEDDATA = "Speeddata";
    protected internal const string C_STR_TAG_ZONEDATA_TITLE = "ZonedataTitle";
    protected internal const string C_STR_TAG_ZONEDATA = "Zonedata";
    protected internal const string C_STR_TAG_SPOTDATA_TITLE = "SpotdataTitle";
    protected internal const string C_STR_TAG_SPOTDATA = "Spotdata";
    protected internal const string C_STR_TAG_BEADDATA_TITLE = "BeaddataTitle";
    protected internal const string C_STR_TAG_BEADDATA = "Beaddata";
    protected internal const string C_STR_TAG_TRIGGDATA_TITLE = "TriggdataTitle";
    protected internal const string C_STR_TAG_TRIGGDATA = "Triggdata";
    protected internal const string C_STR_TAG_SEAMDATA_TITLE = "SeamdataTitle";
    protected internal const string C_STR_TAG_SEAMDATA = "Seamdata";
    protected internal const string C_STR_TAG_WELDDATA_TITLE = "WelddataTitle";
    protected internal const string C_STR_TAG_WELDDATA = "Welddata";
    protected internal const string C_STR_TAG_WEAVEDATA_TITLE = "WeavedataTitle";
    protected internal const string C_STR_TAG_WEAVEDATA = "Weavedata";
    protected internal const string C_STR_TAG_CUSTOMDATA_TITLE = "CustomdataTitle";
    protected internal const string C_STR_TAG_CUSTOMDATA = "Customdata";

    /// <summary>
    /// The procedure header: a storage-type keyword, a space, then the procedure name followed by
    /// empty parentheses. GetProcedureTitleFormat supplies both values.
    /// </summary>
    protected const string C_STR_PROC_TITLE = "{0} {1}()";
    protected const string C_STR_PROG_PROC_END = "ENDPROC";

    /// <summary>
    /// The banner placed above each data block: a blank line, then three comment lines with the
    /// block name in the middle one. For example, {0} = "SPEED DATA" gives a middle line of "!#
    /// ------ SPEED DATA".
    /// </summary>
    protected internal const string C_STR_DATA_TITLE = "\n!# -----------------------------------------------\n!# ------ {0}\n!# -----------------------------------------------";
    protected internal const string C_STR_SPEED_DATA = "SPEED DATA";
    protected internal const string C_STR_ZONE_DATA = "ZONE DATA";
    protected internal const string C_STR_GUN_DATA = "GUN DATA";
    protected internal const string C_STR_BEAD_DATA = "BEAD DATA";
    protected internal const string C_STR_TRIGG_DATA = "TRIGG DATA";
    protected internal const string C_STR_TOOL_DATA = "TOOL DATA";
    protected internal const string C_STR_LOAD_DATA = "LOAD DATA";
    protected internal const string C_STR_WOBJ_DATA = "WOBJ DATA";
    protected internal const string C_STR_SPOT_DATA = "SPOT DATA";
    protected internal const string C_STR_SEAM_DATA = "SEAM DATA";
    protected internal const string C_STR_WELD_DATA = "WELD DATA";
    protected internal const string C_STR_WEAVE_DATA = "WEAVE DATA";
    protected internal const string C_STR_CUSTOM_DATA = "CUSTOM DATA";
    protected internal const string C_STR_WELDROBTARGET_DATA = "WELD ROBTARGET";
    protected internal const string C_STR_VIAROBTARGET_DATA = "VIA ROBTARGET";
    protected internal const string C_STR_SEAMROBTARGET_DATA = "SEAM ROBTARGET";
    protected internal const string C_STR_PICKANDPLACEROBTARGET_DATA = "PICK AND PLACE ROBTARGET";

    /// <summary>
    /// Written in place of a required argument that could not be found. Every helper that returns
    /// it also sets its isMissing flag, so the finished motion line is also commented out with
    /// C_STR_ABB_DOWN_COMMENT_SHARP.
    /// </summary>
    protected const string C_STR_MISSING_PARAM = "?";

    // Regexs -------------------------------------------------
    private static readonly Regex C_REGEX_ABB_CALL_COMMANDS = new Regex(@"^\s*#\s+(CallProg|CallPath|Macro)\s+(.*)$");

    // Data members ----------------------------------------------------------

    private string[] C_LIST_RECOMMENDED_TEMPLATE_TAGS =
        new string[] { C_STR_TAG_ROBTARGET,
                       C_STR_TAG_MOV_BLOCK_BODY };

    /// <summary>
    /// Template name and file type for the ASCII and XML templates. Init sets both again on every
    /// call, so values from an earlier Init call do not carry over.
    /// </summary>
    protected string m_sDefaultAsciiProgramTemplate = C_STR_DEFAULT_MOD_PROGRAM_TEMPLATE;
    protected string m_sXmlProgramTemplateFileType = C_STR_XML_PROGRAM_TEMPLATE_MOD_FILE_TYPE;

    /// <summary>
    /// The main procedure as separate lines: its header first and ENDPROC last.
    /// AddOperationAndCommandsInfo inserts each call at Count - 1, which relies on ENDPROC staying
    /// the final entry.
    /// </summary>
    protected StringCollection m_mainBlock = new StringCollection();

    /// <summary>
    /// Holds every non-inline robtarget definition once per lower-case name, together with template
    /// robtargets in merge mode. The four category blocks below hold copies of the same definition
    /// strings, split by the location's process.
    /// </summary>
    protected StringCollection m_robtargetBlock = new StringCollection();
    protected StringCollection m_weldrobtargetBlock = new StringCollection();
    protected StringCollection m_viarobtargetBlock = new StringCollection();
    protected StringCollection m_seamrobtargetBlock = new StringCollection();
    protected StringCollection m_pickandplacerobtargetBlock = new StringCollection();
    /// <summary>
    /// Jointtarget definitions. WriteJointTargetBlock writes them only when m_isJointTargetBuilt is
    /// set.
    /// </summary>
    protected StringCollection m_jointtargetBlock = new StringCollection();

    /// <summary>
    /// All finished procedures in output order: markups, titles, indented bodies, ENDPROC lines and
    /// blank separators. Lines given to AddToMainBody before the first operation also land here.
    /// </summary>
    protected StringCollection m_procMovBlock = new StringCollection();
    /// <summary>
    /// The unindented body of the operation that is currently open. It stays null until the first
    /// AddOperationAndCommandsInfo call, and AddToMainBody relies on that null to decide where a
    /// line goes.
    /// </summary>
    protected StringCollection m_procMovBlockBody;

    /// <summary>
    /// Maps an operation's original name to its body collection. Merge mode uses it to fill each
    /// operation's Body tag. The capacity comes from the number of operations in the program being
    /// downloaded.
    /// </summary>
    protected HybridDictionary m_allProcMovBlocks;

    /// <summary>
    /// Incremented once for each location passed to AddLocationAndCommandsInfo, including held
    /// circular via points. Reset sets it back to zero.
    /// </summary>
    protected int m_currLocIdx;

    /// <summary>
    /// The location being processed. AddLocationAndCommandsInfo sets it before anything else, and
    /// most of the Get* helpers read it instead of taking a parameter.
    /// </summary>
    protected CApGalleTorLocation m_currLoc;

    // last Op info
    protected COlpUtilRoboticOperation m_precOp = null;
    /// <summary>
    /// Holds the first point of a circular move until the next location arrives. That next location
    /// writes a MoveC line naming both points, then the field is cleared.
    /// </summary>
    protected CApGalleTorLocation m_viaLoc = null;

    /// <summary>
    /// Set when a jointtarget is declared or a template jointtarget is merged in. It decides
    /// whether WriteJointTargetBlock writes the block or empty text.
    /// </summary>
    protected bool m_isJointTargetBuilt = false;

    protected string m_currLocName;

    /// <summary>
    /// Map of lower-case target name to the first target data declared under it. It is used to drop
    /// repeats and to compare a repeat against the first definition.
    /// </summary>
    protected HybridDictionary m_robTargets = new HybridDictionary();
    protected HybridDictionary m_jointTargets = new HybridDictionary();
    /// <summary>
    /// The data lists below gather records to declare in this program. They only take entries whose
    /// Module is empty and that the list does not already contain, so records that already live in
    /// a module are not declared again.
    /// </summary>
    protected ArrayList m_gunData = new ArrayList();
    protected ArrayList m_spotData = new ArrayList();
    protected ArrayList m_speedData = new ArrayList();
    protected ArrayList m_zoneData = new ArrayList();
    protected ArrayList m_toolData = new ArrayList();
    protected ArrayList m_wobjData = new ArrayList();
    protected ArrayList m_beadData = new ArrayList();
    protected ArrayList m_triggData = new ArrayList();
    protected ArrayList m_loadData = new ArrayList();
    protected ArrayList m_seamData = new ArrayList();
    protected ArrayList m_weldData = new ArrayList();
    protected ArrayList m_weaveData = new ArrayList();
    protected ArrayList m_customData = new ArrayList();

    /// <summary>
    /// The brush table chosen by the most recent command matching the UseBrushTab pattern. It is
    /// used when formatting later paint triggers and is null when that lookup failed.
    /// </summary>
    private CApGalleTorBrushDataArray m_currentPaintBrushTable = null;

    /// <summary>
    /// Set by Init when the program type is MERGE. It turns on the template-data merge in
    /// WriteFileToDisk and the Body tags in WriteControllerSpecificTags.
    /// </summary>
    private bool m_isTemplateMerger = false;

    // Constructor(s) --------------------------------------------------------

    public CApGalleTorProgramFileWriter(CApGalleTorDownload app)
      : base(app)
    {
      // The operation count is only a capacity hint, since the dictionary grows as needed.
      m_allProcMovBlocks = new HybridDictionary(app.RoboticOperationsInCurrentDownloadedProgram.Count);

      // Reset reads App.MainProgramBaseName, so it can run only after the base constructor has
      // stored the application.
      Reset();
    }

    // Properties ------------------------------------------------------------

    private CApGalleTorDownload App
    {
      get
      {
        // The cast yields null if the application is not a CApGalleTorDownload, and every App.*
        // access relies on it being one.
        return m_app as CApGalleTorDownload;
      }
    }

    /// <summary>
    /// True when the downloaded program will have a main scheduler procedure: the program contains
    /// a scheduler, or the robot is set to download the main block. GetProcedureTitleFormat uses it
    /// to choose between PROC and LOCAL_PROC.
    /// </summary>
    private bool WillCurrentDownloadedProgramContainAMainSchedulerProcedure
    {
      get
      {
        COlpUtilRoboticProgram program = m_app.CurrentDownloadedProgram as COlpUtilRoboticProgram;
        if (program == null)
        {
          // When the current program is not a COlpUtilRoboticProgram, the answer depends only on
          // the main-block setting.
          return App.Robot.DownloadMainBlock;
        }
        else
        {
          return program.ContainsScheduler || App.Robot.DownloadMainBlock;
        }
      }
    }

    private CApGalleTorRobot Robot
    {
      get
      {
        return App.Robot;
      }
    }

    // Public Methods --------------------------------------------------------

    public override void Reset()
    {
      // The main procedure is rebuilt as just a header and ENDPROC, so operation calls can be
      // inserted between them. For example, main name "Main" gives "PROC Main()" then "ENDPROC".
      m_mainBlock.Clear();
      m_mainBlock.Add(string.Format("PROC {0}()", App.MainProgramBaseName));
      m_mainBlock.Add(C_STR_PROG_PROC_END);

      m_procMovBlock.Clear();

      m_robtargetBlock.Clear();
      m_weldrobtargetBlock.Clear();
      m_viarobtargetBlock.Clear();
      m_seamrobtargetBlock.Clear();
      m_pickandplacerobtargetBlock.Clear();
      m_jointtargetBlock.Clear();

      m_robTargets.Clear();
      m_jointTargets.Clear();

      m_gunData.Clear();
      m_spotData.Clear();
      m_speedData.Clear();
      m_zoneData.Clear();
      m_toolData.Clear();
      m_wobjData.Clear();
      m_beadData.Clear();
      m_triggData.Clear();
      m_seamData.Clear();
      m_weldData.Clear();
      m_weaveData.Clear();
      m_loadData.Clear();
      m_customData.Clear();

      // Reset does not touch m_precOp, m_procMovBlockBody, m_allProcMovBlocks, m_viaLoc,
      // m_isJointTargetBuilt or the current brush table, so those keep their values across a
      // Reset.
      m_currLocIdx = 0;
    }

    /// <summary>
    /// Returns false without writing anything when there is no template or when CheckTemplateTags
    /// fails. Otherwise it returns whatever the template's own disk write reports.
    /// </summary>
    public override bool WriteFileToDisk(string filename)
    {
      if (m_programTemplate == null)
      {
        return false;
      }

      if (!CheckTemplateTags())
      {
        return false;
      }

      // Merge-mode Body tags are written before any merged data is folded in or any block is
      // written.
      WriteControllerSpecificTags();

      if (m_isTemplateMerger == true)
      {
        // Template data is merged after all locations have been collected, so a record the
        // locations already added keeps its place and a template record with the same name is
        // skipped. Records whose runtime class does not match their DataType string fail the "as"
        // cast and are dropped without a report.
        ArrayList templateFileData = App.ProgramTemplateMerger.SubstitutionInfo.ProgramFileData;
        if (templateFileData != null)
        {
          foreach (CApGalleTorData templateData in templateFileData)
          {
            string dataType = templateData.DataType;

            switch (dataType)
            {
              // Template jointtargets are appended without being checked against m_jointTargets,
              // and they set the flag so the jointtarget block is written.
              case "jointtarget":
                m_jointtargetBlock.Add(templateData.ToString());
                m_isJointTargetBuilt = true;
                break;
              case "robtarget":
                // The lookup uses the lower-case name, so a template "P10" is skipped when "p10"
                // was already declared from a location.
                if (m_robTargets.Contains(templateData.Name.ToLower()))
                {
                  // there should be only a single definition per robtarget
                  // don't override the found robtarget
                  continue;
                }

                // A template robtarget goes only into the general Robtarget block, not into any
                // category block, so a template that uses only category tags does not show it.
                m_robtargetBlock.Add(templateData.ToString());
                m_robTargets.Add(templateData.Name.ToLower(), templateData);
                break;
              case "gundata":
                // The "as" check guards against a record whose DataType says gundata but whose
                // object is of another class. Such a record is left out.
                CApGalleTorGunData gundata = templateData as CApGalleTorGunData;
                if (gundata == null)
                {
                  break;
                }

                AddTemplateData(m_gunData, gundata);
                break;
              case "speeddata":
                CApGalleTorSpeedData speeddata = templateData as CApGalleTorSpeedData;
                if (speeddata == null)
                {
                  break;
                }

                AddTemplateData(m_speedData, speeddata);
                break;
              case "zonedata":
                CApGalleTorZoneData zonedata = templateData as CApGalleTorZoneData;
                if (zonedata == null)
                {
                  break;
                }

                AddTemplateData(m_zoneData, zonedata);
                break;
              case "tooldata":
                CApGalleTorToolData tooldata = templateData as CApGalleTorToolData;
                if (tooldata == null)
                {
                  break;
                }

                AddTemplateData(m_toolData, tooldata);
                break;
              case "loaddata":
                CApGalleTorLoadData loaddata = templateData as CApGalleTorLoadData;
                if (loaddata == null)
                {
                  break;
                }

                AddTemplateData(m_loadData, loaddata);
                break;
              case "wobjdata":
                CApGalleTorWobjData wobjdata = templateData as CApGalleTorWobjData;
                if (wobjdata == null)
                {
                  break;
                }

                AddTemplateData(m_wobjData, wobjdata);
                break;
              case "beaddata":
                CApGalleTorBeadData beaddata = templateData as CApGalleTorBeadData;
                if (beaddata == null)
                {
                  break;
                }

                AddTemplateData(m_beadData, beaddata);
                break;
              case "triggdata":
                CApGalleTorTriggData triggdata = templateData as CApGalleTorTriggData;
                if (triggdata == null)
                {
                  break;
                }

                AddTemplateData(m_triggData, triggdata);
                break;
              case "seamdata":
                CApGalleTorSeamData seamdata = templateData as CApGalleTorSeamData;
                if (seamdata == null)
                {
                  break;
                }

                AddTemplateData(m_seamData, seamdata);
                break;
              case "welddata":
                CApGalleTorWeldData welddata = templateData as CApGalleTorWeldData;
                if (welddata == null)
                {
                  break;
                }

                AddTemplateData(m_weldData, welddata);
                break;
              case "weavedata":
                CApGalleTorWeaveData weavedata = templateData as CApGalleTorWeaveData;
                if (weavedata == null)
                {
                  break;
                }

                AddTemplateData(m_weaveData, weavedata);
                break;
              case "customdata":
                // Custom data goes through the same name-based dedupe as the other data types,
                // into m_customData.
                CApGalleTorCustomData customData = templateData as CApGalleTorCustomData;

                if (customData != null)
                {
                  AddTemplateData(m_customData, customData);
                }
                break;
            }
          }
        }
      }

      // Declarations first, then the data blocks, then the main and motion bodies. Each of these
      // calls writes into its own set of tags.
      WriteRobtargetBlock();
      WriteJointTargetBlock();
      WriteDataBlock();

      // With main-block download off, the tag is filled with empty text, so no main procedure
      // appears in the output.
      if (App.Robot.DownloadMainBlock == true)
      {
        m_programTemplate.WriteTag(C_STR_TAG_MAIN_BLOCK_BODY, m_mainBlock);
      }
      else
      {
        m_programTemplate.WriteTag(C_STR_TAG_MAIN_BLOCK_BODY, string.Empty);
      }

      // All collected procedures are written here, so AddLastOperationInfo must already have
      // closed the last operation or its body will be missing.
      m_programTemplate.WriteTag(C_STR_TAG_MOV_BLOCK_BODY, m_procMovBlock);

      return m_programTemplate.WriteProgramToDisk(filename);

    }

    /// <summary>
    /// Closes the operation still open after the last AddOperationAndCommandsInfo call. It loops
    /// over m_procMovBlockBody and passes m_precOp to AddEndOfProc, so it needs at least one
    /// earlier operation call.
    /// </summary>
    public virtual void AddLastOperationInfo()
    {
      // The Contains check keeps a repeated operation name from adding a second entry. The first
      // stored body is the one merge mode will use.
      if (m_precOp != null && !m_allProcMovBlocks.Contains(m_precOp.Name))
      {
        m_allProcMovBlocks.Add(m_precOp.Name, m_procMovBlockBody);
      }

      foreach (string line in m_procMovBlockBody)
      {
        // Body lines are indented one level only when they are copied into the procedure text. The
        // copy kept in m_allProcMovBlocks stays unindented.
        m_procMovBlock.Add(line.IndentLine(1));
      }

      AddEndOfProc(m_precOp);
    }

    /// <summary>
    /// Starts a new procedure. It first closes the previous operation, then writes the header of
    /// this one and turns its robotic commands into body lines. Locations fed afterwards add to
    /// this body until the next call.
    /// </summary>
    public virtual void AddOperationAndCommandsInfo(COlpUtilRoboticOperation op)
    {
      string opName = op.Name;
      // Names that fail the data-name check have every non-word character replaced with an
      // underscore, and a warning is raised. For example, "Op-1 A" becomes "Op_1_A".
      Match name_match = CGalleTorConst.C_REGEX_DATA_CHECK.Match(opName);
      if (name_match == null || !name_match.Success)
      {
        string validOpName = Regex.Replace(opName, @"\W", "_");
        m_app.ReportOperationWarning("ABB_NOT_SUPPORTED_CHARS_IN_OP_NAME", opName, validOpName);
        opName = validOpName;
      }

      // A name equal to the main procedure's name, ignoring case, gets a MOV_ prefix to avoid a
      // clash. With main name "Main" and operation "main" the procedure becomes "MOV_main".
      if (opName.ToLower() == App.MainProgramBaseName.ToLower())
      {
        opName = @"MOV_" + opName;
      }

      // The call goes just before ENDPROC, so calls keep operation order. After Op1 and Op2 the
      // block reads: header, "   Op1;", "   Op2;", ENDPROC (assuming IndentLine(1) adds one indent
      // step).
      m_mainBlock.Insert(m_mainBlock.Count - 1, (opName + ";").IndentLine(1));

      if (m_precOp != null)
      {
        // The previous body is stored under that operation's original Name, not its cleaned
        // opName, because merge mode looks operations up by Name.
        m_allProcMovBlocks.Add(m_precOp.Name, m_procMovBlockBody);

        foreach (string line in m_procMovBlockBody)
        {
          m_procMovBlock.Add(line.IndentLine(1));
        }

        AddEndOfProc(m_precOp);
      }

      // A blank line goes between procedures, but not before the first one.
      if (m_precOp != null)
      {
        m_procMovBlock.Add(string.Empty);
      }

      if (App.InsertSimulationMarkups)
      {
        m_procMovBlock.Add(op.DownSimulationStartMarkup);
      }

      // The "as" cast passes null when the operation is not a CApGalleTorRoboticOperation, and
      // GetProcedureTitleFormat reads its properties without checking.
      m_procMovBlock.Add(GetProcedureTitleFormat(op as CApGalleTorRoboticOperation, opName));

      // A fresh collection is needed because the old one stays referenced from m_allProcMovBlocks.
      // Clearing it would wipe that stored body.
      m_procMovBlockBody = new System.Collections.Specialized.StringCollection();

      // The multi-line IF state is kept only across this operation's own commands. Each location
      // starts again with its own flag.
      bool bDummyIsMultiLineIf = false;
      foreach (COlpUtilRoboticCommand command in ((COlpUtilRobotSystemRoboticOperation)op).RoboticCommands)
      {
        // A null buffer makes AddCommandInfo write into m_procMovBlockBody.
        AddCommandInfo(new CApGalleTorRoboticCommand(command), null, ref bDummyIsMultiLineIf);
      }

      // Remembered so that the next operation call, AddLastOperationInfo and the circular-move
      // check can all reach this operation.
      m_precOp = op;
    }

    /// <summary>
    /// Handles one location of the open operation. It either holds the location as the first point
    /// of a circular move, or writes its declaration, data, triggers, motion lines and then its
    /// command lines into the current body.
    /// </summary>
    public virtual void AddLocationAndCommandsInfo(CApGalleTorLocation loc)
    {
      m_currLoc = loc;
      // m_currLoc must be set before any helper runs, because they all read it.
      ++m_currLocIdx;

      // Only the first CIRCULAR_VIA of a pair is held. A second CIRCULAR_VIA that arrives while
      // m_viaLoc is already set is treated as the end point of the MoveC.
      if (loc.RrsMotionType == TxRRSMotionType.CIRCULAR_VIA && m_viaLoc == null)
      {
        // TA of following location is the TP defining the circle
        if (m_precOp.GetNextLocation(loc) == null)
        {
          // location is last in operation
          m_app.ReportError("CIRCULAR_MOTIONS_MUST_CONSIST_OF_TWO_LOCATIONS");
          // With no following location the circle cannot be completed. The location is downgraded
          // to linear and then handled below as an ordinary location.
          loc.RrsMotionType = TxRRSMotionType.LINEAR;
          m_app.ReportWarning("MOTION_TYPE_FORCED_TO_LINEAR");
        }
        else
        {
          // virtual loc
          m_viaLoc = loc;
          // The via point still needs its own declaration, even though no motion line is written
          // for it now.
          AddLocationInfoInDeclarationBlock();

          if (loc.HasCommands)
          {
            App.ReportWarning("COMMANDS_IGNORED_ON_CIRC_VIA_LOCS");
          }

          // Returns early, so the via point's commands are not written and m_viaLoc is kept for
          // the next location.
          return;
        }
      }

      // A held via followed by a non-circular location is an incomplete pair. Only when simulation
      // markups are off is the location's type changed to CIRCULAR_VIA to finish the MoveC.
      if (m_viaLoc != null && loc.RrsMotionType != TxRRSMotionType.CIRCULAR_VIA)
      {
        App.ReportError("CIRCULAR_MOTIONS_MUST_CONSIST_OF_TWO_LOCATIONS");
        if (!m_app.InsertSimulationMarkups)
        {
          loc.RrsMotionType = TxRRSMotionType.CIRCULAR_VIA;
          App.ReportNote("MOTION_TYPE_FORCED_TO_CIRCULAR");
        }
      }

      // At a seam start, string parameters on the parent operation can name data records, and
      // those records are collected for declaration.
      if (loc.IsSeamStart)
      {
        AddPotentialDynamicComboDataDefinedOnSeamOperation(loc.ParentOperation);
      }

      // The via, when present, is still held at this point, so the motion line built here names
      // both points.
      AddCurrLocationInfo();

      // Command lines come after the motion line, so in the output they follow the move.
      bool bDummyIsMultiLineIf = false;
      foreach (COlpUtilRoboticCommand command in loc.RoboticCommands)
      {
        AddCommandInfo(new CApGalleTorRoboticCommand(command), null, ref bDummyIsMultiLineIf);
      }

      // Clearing here makes each held via point feed exactly one following location.
      m_viaLoc = null;
    }

    /// <summary>
    /// Adds an external line to the program text. Before the first operation it goes straight into
    /// the procedure text; after that it goes into the open operation's body. Operation
    /// simulation-start markups are dropped.
    /// </summary>
    public void AddToMainBody(string sLine)
    {
      if (IsOpDownSimulationStartMarkup(sLine))
      {
        return;
      }

      if (m_procMovBlockBody == null)
      {
        m_procMovBlock.Add(sLine);
      }
      else
      {
        m_procMovBlockBody.Add(sLine);
      }
    }

    /// <summary>
    /// Picks the template defaults from the robot's program type. MERGE also turns on merge mode
    /// and loads the merger's template into m_programTemplate.
    /// </summary>
    public virtual void Init()
    {
      m_sDefaultAsciiProgramTemplate = C_STR_DEFAULT_MOD_PROGRAM_TEMPLATE;
      m_sXmlProgramTemplateFileType = C_STR_XML_PROGRAM_TEMPLATE_MOD_FILE_TYPE;

      if (App.Robot.ProgramType == EnumGalleTorDownloadProgramType.PRG)
      {
        m_sDefaultAsciiProgramTemplate = C_STR_DEFAULT_PRG_PROGRAM_TEMPLATE;
        m_sXmlProgramTemplateFileType = C_STR_XML_PROGRAM_TEMPLATE_MOD_FILE_TYPE;

      }
      else if (App.Robot.ProgramType == EnumGalleTorDownloadProgramType.MERGE)
      {
        // Init does not set this flag back to false on later calls with other program types.
        m_isTemplateMerger = true;
        m_programTemplate = new COlpUtilAsciiProgramTemplate(App.ProgramTemplateMerger.SubstitutionInfo.TemplateFile, m_app);
        // The merger template has to be read now, because CheckTemplateTags and WriteTag query it
        // later.
        m_programTemplate.ReadContents();
      }
    }

    /// <summary>
    /// A location with a pose target name is declared as a jointtarget, which also makes the
    /// jointtarget block get written. Any other location is declared as a robtarget.
    /// </summary>
    protected void AddLocationInfoInDeclarationBlock()
    {
      if (m_currLoc.PoseTargetName != null)
      {
        m_isJointTargetBuilt = true;
        AddCurrLocationInfoInJointtargetBlock();
      }
      else
      {
        AddCurrLocationInfoInRobtargetBlock();
      }
    }

    /// <summary>
    /// Chooses the procedure keyword. An explicit storage type on the operation wins. Otherwise
    /// scheduler operations get PROC, and so does everything when no main scheduler will exist. The
    /// rest get LOCAL_PROC, which keeps them local beside a scheduler.
    /// </summary>
    protected string GetProcedureTitleFormat(CApGalleTorRoboticOperation op, string opName)
    {
      if (op.OperationStorageType != EnumGalleTorOperationStorageType.UNDEFINED)
      {
        return string.Format(C_STR_PROC_TITLE, op.OperationStorageType.GetDescription(), opName);
      }
      else if (op.IsScheduler() || this.WillCurrentDownloadedProgramContainAMainSchedulerProcedure == false)
      {
        return string.Format(C_STR_PROC_TITLE, EnumGalleTorOperationStorageType.PROC.GetDescription(), opName);
      }
      else
      {
        return string.Format(C_STR_PROC_TITLE, EnumGalleTorOperationStorageType.LOCAL_PROC.GetDescription(), opName);
      }
    }

    /// <summary>
    /// Ends a procedure with the operation's end markup, when markups are on, followed by ENDPROC.
    /// </summary>
    protected virtual void AddEndOfProc(COlpUtilRoboticOperation op)
    {
      if (App.InsertSimulationMarkups)
      {
        m_procMovBlock.Add(op.DownSimulationEndMarkup);
      }

      m_procMovBlock.Add(C_STR_PROG_PROC_END);
    }

    /// <summary>
    /// Only a missing MainBlockBody tag, while the main block is being downloaded, makes this
    /// return false. The other missing tags just produce a warning.
    /// </summary>
    protected virtual bool CheckTemplateTags()
    {
      // Check if every tag exist --------------
      foreach (string strTag in C_LIST_RECOMMENDED_TEMPLATE_TAGS)
      {
        if (!m_programTemplate.IsTagInTemplate(strTag))
        {
          // In merge mode the motion block tag may be missing, because operation bodies can go
          // into Body tags instead.
          if ((strTag == C_STR_TAG_MOV_BLOCK_BODY) &&
              (Robot.ProgramType == EnumGalleTorDownloadProgramType.MERGE))
          {
            continue; // "MoveBlockBody" TAG may be missing in merger's mode, since it is optional
          }
          else if ((strTag == C_STR_TAG_ROBTARGET) &&
              ( m_programTemplate.IsTagInTemplate(C_STR_TAG_WELDROBTARGET ) ||
                m_programTemplate.IsTagInTemplate(C_STR_TAG_VIAROBTARGET ) ||
                m_programTemplate.IsTagInTemplate(C_STR_TAG_SEAMROBTARGET ) ||
                m_programTemplate.IsTagInTemplate(C_STR_TAG_PICKANDPLACEROBTARGET)))
          {
            continue; // "Robtarget" TAG may be missing when a specific robtarget TAG is used
          }
          else
          {
            // The warning does not stop the download. The missing tag is just never filled.
            m_app.ReportWarning("DOWN_TAG_MISSING_IN_PROGRAM_TEMPLATE", strTag);
          }
        }
      }

      // Without this tag the main procedure would have nowhere to go, so the whole write stops.
      if (App.Robot.DownloadMainBlock && !m_programTemplate.IsTagInTemplate(C_STR_TAG_MAIN_BLOCK_BODY))
      {
        m_app.ReportError("DOWN_TAG_MISSING_IN_PROGRAM_TEMPLATE", C_STR_TAG_MAIN_BLOCK_BODY);
        return false; // Can't go on. ( if no tag found break)
      }

      return true;
    }

    /// <summary>
    /// Order: declare the target, collect the data records it uses, then write its motion lines.
    /// </summary>
    protected virtual void AddCurrLocationInfo()
    {
      AddLocationInfoInDeclarationBlock();
      CheckLocalDataOnLocation();
      AddCurrLocationInfoInProcMovBlock();
    }

    /// <summary>
    /// Converts one robotic command into output lines. When buffer is null the lines go unindented
    /// into the open body; otherwise they go into buffer indented one level. bIsMultiLineIf carries
    /// open-IF state between lines and calls, so that ';' is not appended inside a multi-line IF.
    /// </summary>
    protected virtual void AddCommandInfo(CApGalleTorRoboticCommand command, StringCollection buffer, ref bool bIsMultiLineIf)
    {
      string[] downloadRepresenation = null;

      if (App.InsertSimulationMarkups)
      {
        // The command's simulation markup comes before its own lines and goes to the same
        // destination.
        string markup = command.DownSimulationMarkup;

        if (markup != null)
        {
          if (buffer == null)
          {
            m_procMovBlockBody.Add(markup);
          }
          else
          {
            buffer.Add(markup);
          }
        }
      }

      try
      {
        downloadRepresenation = command.DownloadRepresentation;
      }
      catch
      {
        // A command whose representation throws is reported and skipped. Because of the return,
        // its composite elements are not scanned for data either.
        m_app.ReportError("INVALID_ROBOTIC_COMMAND");
        return;
      }

      if (downloadRepresenation != null)
      {
        foreach (string commandLine in downloadRepresenation)
        {
          // A line matching the IF pattern sets the flag. A line matching THEN, or ending with
          // ';', clears it. The clear is checked second, so a line matching both patterns leaves
          // the flag cleared.
          Match matchIf = CGalleTorConst.C_REGEX_IF.Match(commandLine);
          if (matchIf != null && matchIf.Success)
          {
            bIsMultiLineIf = true;
          }
          Match matchThen = CGalleTorConst.C_REGEX_THEN.Match(commandLine);
          if ((matchThen!= null && matchThen.Success ) 
            || commandLine.EndsWith(C_STR_END_CMD ))
          {
            bIsMultiLineIf = false;
          } 

          string curCommandLine = commandLine;

          // Simulation-only commands. Call and macro lines are rewritten as plain calls; for
          // example "# CallProg Foo" becomes "Foo;". With markups on, any other simulation command
          // is kept as it is. With markups off it is either commented out with "!" or dropped,
          // depending on the robot's setting.
          if (COlpUtilRoboticCommand.IsSimulationCommandStringFromDefaultController(curCommandLine))
          {
            Match match = C_REGEX_ABB_CALL_COMMANDS.Match(curCommandLine);
            if (match != null && match.Success)
            {
              curCommandLine = match.Groups[2].Value + ";"; // Adding end semicolon
            }
            else if (!App.InsertSimulationMarkups)
            {
              if (App.Robot.SimCommandsDownloadType == EnumOlpUtilSimCommandsDownloadType.AS_COMMENTS)
              {
                curCommandLine = "!" + curCommandLine;
              }
              else
              {
                // continue skips both the output and the GripLoad and brush-table scans for this
                // line.
                continue;
              }
            }
          }
          else if (!command.IsCustomizedCommand && !CGalleTorConst.C_REGEX_ABB_COMMENT.IsMatch(curCommandLine))
          {
            Match match = CGalleTorConst.C_REGEX_INSTRUCTIONS_WITHOUT_TRAILING_SEMI_COLON.Match(curCommandLine.Trim());
            if ((match != null && match.Success) || CGalleTorConst.C_REGEX_THEN.IsMatch(curCommandLine))
            {
              if (curCommandLine.EndsWith(C_STR_END_CMD))
              {
                // TrimEnd removes every trailing ';', so "abc;;" becomes "abc".
                curCommandLine = curCommandLine.TrimEnd(';'); //strip the semicolon
              }
            }
            else if (!curCommandLine.EndsWith(C_STR_END_CMD) && !CGalleTorConst.C_REGEX_THEN.IsMatch(curCommandLine) && !bIsMultiLineIf)
            {
              // For example, "x:=1" becomes "x:=1;", provided it matches neither pattern and no
              // multi-line IF is open.
              curCommandLine += C_STR_END_CMD;
            }
          }

          if (buffer == null)
          {
            m_procMovBlockBody.Add(curCommandLine);
          }
          else
          {
            buffer.Add(curCommandLine.IndentLine(1));
          }

          // A GripLoad command that names load data marks that load data for declaration, if it is
          // not module-based and not already collected.
          Match m1 = CGalleTorConst.C_REGEX_GRIPLOAD.Match(curCommandLine);
          if (m1 != null && m1.Success)
          {
            string strLoadDataName = m1.Groups[1].Value;
            CApGalleTorLoadData loaddata = App.Robot.GetLoadDataByName(strLoadDataName);
            if ((loaddata != null) && string.IsNullOrEmpty(loaddata.Module) && (!m_loadData.Contains(loaddata)))
            {
              m_loadData.Add(loaddata);
            }
          }

          Match m2 = CGalleTorConst.C_REGEX_USEBRUSHTAB.Match(curCommandLine);
          if (m2 != null && m2.Success)
          {
            string strBrushTableName = m2.Groups[1].Value;
            // The brush table changes state for every paint trigger written later. A name that
            // cannot be found leaves it null and raises a warning.
            m_currentPaintBrushTable = App.Robot.GetBrushDataArrayByName(strBrushTableName);

            if (m_currentPaintBrushTable == null)
            {
              App.ReportWarning("ABB_BRUSHTABLE_NOT_FOUND", strBrushTableName);
            }
          }
        }
      }

      // For customized commands, each string element's type, with any index suffix removed, is
      // used as a data-type label and its value as a data name. AddPotentialDynamicComboData then
      // collects the matching record.
      if (command.IsCustomizedCommand)
      {
        ArrayList compositeCommandElements = command.CompositeCommandElements;
        int count = compositeCommandElements.Count;
        for (int i = 0; i < count; ++i)
        {
          TxRoboticCompositeCommandStringElement stringElement = compositeCommandElements[i] as TxRoboticCompositeCommandStringElement;
          if (stringElement != null)
          {
            string strMatch = COlpUtilConst.C_REGEX_DYNAMIC_COMBO_PARAMETER_OPTIONAL_INDEX_SUFFIX.Replace(stringElement.Type, string.Empty);
            string strValue = stringElement.Value;
            AddPotentialDynamicComboData(strMatch, strValue);
          }
        }
      }
    }

    /// <summary>
    /// Declares the current location as a robtarget, unless it is inline or already defined the
    /// same way in a system module. It files the definition in the general block and in one
    /// category block.
    /// </summary>
    protected virtual void AddCurrLocationInfoInRobtargetBlock()
    {
      CApGalleTorRobTargetData robTarget = new CApGalleTorRobTargetData(GetDeclarationType(m_currLoc), m_currLoc, m_app);

      // Only global targets are checked against system modules. An identical definition there
      // skips the declaration completely; a different one gives a warning, and the local
      // definition is still written.
      if (!robTarget.LocalFlag)
      {
        CApGalleTorRobTargetData robTargetInSystemModule = App.Robot.GetRobTargetDataByName(robTarget.Name);

        if (robTargetInSystemModule != null && !robTargetInSystemModule.LocalFlag && robTargetInSystemModule.Module != string.Empty)
        {
          if (robTarget.Equals(robTargetInSystemModule))
          {
            m_app.ReportNote("ABB_DOWN_GLOBAL_ROBTARGET_SKIPPED_SINCE_ALREADY_DEFINED_IN_SYSTEM_MODULE", robTargetInSystemModule.Module);
            return;
          }
          else
          {
            m_app.ReportWarning("ABB_DOWN_GLOBAL_ROBTARGET_DIFFERENTLY_DEFINED_IN_SYSTEM_MODULE", robTargetInSystemModule.Module);
          }
        }
      }

      // A location without configuration data is still declared, after a warning that it was not
      // taught.
      if (m_currLoc.TxLocation.RobotConfigurationData == null)
      {
        m_app.ReportWarning("S4_LOCATION_NOT_TEACHED");
      }

      // An all -1 configuration string is reported as corrupt, but the target is still declared.
      if (m_currLoc.TxLocation.RobotConfigurationData != null && robTarget.ConfigString == "-1,-1,-1,-1")
      {
        m_app.ReportWarning("ABB_DOWN_LOCATION_WITH_CORRUPTED_ROBOT_CONFIGURATION");
      }

      // Inline targets get no declaration. GetFullMotionLineWithLocationMotionAndProcessParameters
      // writes their full value in brackets inside the motion line instead.
      if (robTarget.DeclRange != EnumGalleTorDataDeclarationRange.INLINE)
      {
        string robtargetDefinition = robTarget.ToString();

        string potentialComment = m_currLoc.Comment;

        if (potentialComment != null && potentialComment != string.Empty)
        {
          // The location's comment is appended straight after the definition text, with no
          // separator added here.
          robtargetDefinition = string.Format("{0}{1}", robtargetDefinition, potentialComment);
        }

        // Only the first definition for each lower-case name is kept. The category is chosen in
        // priority order: seam, then weld, then pick or place, and anything else counts as via.
        if (!m_robTargets.Contains(robTarget.Name.ToLower()))
        {
          m_robtargetBlock.Add(robtargetDefinition);
          m_robTargets.Add(robTarget.Name.ToLower(), robTarget);

          if (m_currLoc.IsSeam)
          {
            m_seamrobtargetBlock.Add(robtargetDefinition);
          }
          else if (m_currLoc.IsWeld)
          {
            m_weldrobtargetBlock.Add(robtargetDefinition);
          }
          else if (m_currLoc.IsPick || m_currLoc.IsPlace)
          {
            m_pickandplacerobtargetBlock.Add(robtargetDefinition);
          }
          else
          {
            m_viarobtargetBlock.Add(robtargetDefinition);
          }
        }
        else
        {
          // A repeat name with equal data is dropped without a report. With different data the
          // error is fatal, naming both definitions and the operations they came from.
          CApGalleTorRobTargetData prevDefaultedRobTarget = m_robTargets[robTarget.Name.ToLower()] as CApGalleTorRobTargetData;
          if (!robTarget.Equals(prevDefaultedRobTarget))
          {
            App.ReportFatalError("ABB_DOWN_DUPLICATED_ROBTARGET_WITH_DIFFERENT_COORDINATES",
                                  robTarget.Name,
                                  prevDefaultedRobTarget.ToString(),
                                  prevDefaultedRobTarget.ParentRoboticOperation.Name,
                                  robTarget.ToString(),
                                  robTarget.ParentRoboticOperation.Name);
          }
        }
      }
    }

    /// <summary>
    /// Same rules as the robtarget case, for locations that have a pose target name: system-module
    /// check, inline skip, then deduplication by lower-case name, with a fatal error when the data
    /// differs.
    /// </summary>
    protected virtual void AddCurrLocationInfoInJointtargetBlock()
    {
      CApGalleTorJointTargetData jointTarget = new CApGalleTorJointTargetData(GetDeclarationType(m_currLoc), m_currLoc, m_app);

      if (!jointTarget.LocalFlag)
      {
        CApGalleTorJointTargetData jointTargetInSystemModule = App.Robot.GetJointTargetDataByName(jointTarget.Name);

        if (jointTargetInSystemModule != null && !jointTargetInSystemModule.LocalFlag && jointTargetInSystemModule.Module != string.Empty)
        {
          if (jointTarget.Equals(jointTargetInSystemModule))
          {
            m_app.ReportNote("ABB_DOWN_GLOBAL_JOINTTARGET_SKIPPED_SINCE_ALREADY_DEFINED_IN_SYSTEM_MODULE", jointTarget.Name, jointTargetInSystemModule.Module);
            return;
          }
          else
          {
            m_app.ReportWarning("ABB_DOWN_GLOBAL_JOINTTARGET_DIFFERENTLY_DEFINED_IN_SYSTEM_MODULE", jointTarget.Name, jointTargetInSystemModule.Module);
          }
        }
      }

      if (jointTarget.DeclRange != EnumGalleTorDataDeclarationRange.INLINE)
      {
        if (!m_jointTargets.Contains(jointTarget.Name.ToLower()))
        {
          m_jointtargetBlock.Add(jointTarget.ToString());
          m_jointTargets.Add(jointTarget.Name.ToLower(), jointTarget);
        }
        else
        {
          CApGalleTorJointTargetData prevJointTarget = m_jointTargets[jointTarget.Name.ToLower()] as CApGalleTorJointTargetData;
          if (!jointTarget.Equals(prevJointTarget))
          {
            App.ReportFatalError("ABB_DOWN_DUPLICATED_JOINTTARGET_WITH_DIFFERENT_COORDINATES", jointTarget.Name);
          }
        }
      }
    }

    /// <summary>
    /// Collects every data record the current location references, as long as it is not defined in
    /// a module and not already collected. ArrayList.Contains compares with Equals, so how
    /// duplicates are spotted depends on each data class.
    /// </summary>
    protected virtual void CheckLocalDataOnLocation()
    {
      if ((m_currLoc.GunData != null) && (string.IsNullOrEmpty(m_currLoc.GunData.Module)) && (!m_gunData.Contains(m_currLoc.GunData)))
      {
        m_gunData.Add(m_currLoc.GunData);
      }

      if ((m_currLoc.SpotData != null) && (string.IsNullOrEmpty(m_currLoc.SpotData.Module)) && (!m_spotData.Contains(m_currLoc.SpotData)))
      {
        m_spotData.Add(m_currLoc.SpotData);
      }

      if ((m_currLoc.SpeedData != null) && (string.IsNullOrEmpty(m_currLoc.SpeedData.Module)) && (!m_speedData.Contains(m_currLoc.SpeedData)))
      {
        m_speedData.Add(m_currLoc.SpeedData);
      }

      if ((m_currLoc.ZoneData != null) && (string.IsNullOrEmpty(m_currLoc.ZoneData.Module)) && (!m_zoneData.Contains(m_currLoc.ZoneData)))
      {
        m_zoneData.Add(m_currLoc.ZoneData);
      }

      if ((m_currLoc.ToolData != null) && (string.IsNullOrEmpty(m_currLoc.ToolData.Module)) && (!m_toolData.Contains(m_currLoc.ToolData)))
      {
        m_toolData.Add(m_currLoc.ToolData);
      }

      if ((m_currLoc.WobjData != null) && (string.IsNullOrEmpty(m_currLoc.WobjData.Module)) && (!m_wobjData.Contains(m_currLoc.WobjData)))
      {
        m_wobjData.Add(m_currLoc.WobjData);
      }

      if ((m_currLoc.LoadData != null) && (string.IsNullOrEmpty(m_currLoc.LoadData.Module)) && (!m_loadData.Contains(m_currLoc.LoadData)))
      {
        m_loadData.Add(m_currLoc.LoadData);
      }

      if ((m_currLoc.BeadData != null) && (string.IsNullOrEmpty(m_currLoc.BeadData.Module)) && (!m_beadData.Contains(m_currLoc.BeadData)))
      {
        m_beadData.Add(m_currLoc.BeadData);
      }

      if ((m_currLoc.TriggData != null) && (string.IsNullOrEmpty(m_currLoc.TriggData.Module)) && (!m_triggData.Contains(m_currLoc.TriggData)))
      {
        m_triggData.Add(m_currLoc.TriggData);
      }

      if ((m_currLoc.SeamData != null) && (string.IsNullOrEmpty(m_currLoc.SeamData.Module)) && (!m_seamData.Contains(m_currLoc.SeamData)))
      {
        m_seamData.Add(m_currLoc.SeamData);
      }

      if ((m_currLoc.WeldData != null) && (string.IsNullOrEmpty(m_currLoc.WeldData.Module)) && (!m_weldData.Contains(m_currLoc.WeldData)))
      {
        m_weldData.Add(m_currLoc.WeldData);
      }

      if ((m_currLoc.WeaveData != null) && (string.IsNullOrEmpty(m_currLoc.WeaveData.Module)) && (!m_weaveData.Contains(m_currLoc.WeaveData)))
      {
        m_weaveData.Add(m_currLoc.WeaveData);
      }

      // Customized locations can also name data through string parameters, which are resolved the
      // same way as composite command elements.
      if (m_currLoc.IsCustomized)
      {
        foreach (TxRoboticParam param in m_currLoc.Parameters)
        {
          TxRoboticStringParam stringParam = param as TxRoboticStringParam;

          if (stringParam != null)
          {
            string strMatch = COlpUtilConst.C_REGEX_DYNAMIC_COMBO_PARAMETER_OPTIONAL_INDEX_SUFFIX.Replace(stringParam.Type, string.Empty);
            string strValue = stringParam.Value;
            AddPotentialDynamicComboData(strMatch, strValue);
          }
        }
      }
    }

    /// <summary>
    /// Writes the current location's lines into the open body in this order: the via's paint
    /// triggers, then the location's own paint triggers, then motion-setting instructions, then the
    /// motion line or the customized lines.
    /// </summary>
    protected virtual void AddCurrLocationInfoInProcMovBlock()
    {
      if (m_viaLoc != null)
      {
        // The held via point's triggers go out here, because no lines were written when it was
        // held.
        AddTriggersInProcMovBlock(m_viaLoc);
      }

      AddTriggersInProcMovBlock(m_currLoc);

      foreach (string strLine in GetLocationMotionProperties())
      {
        m_procMovBlockBody.Add(strLine);
      }

      // For locations with a customized process type, the lines returned by the application
      // replace the generated motion line completely. Null adds nothing.
      if (m_currLoc.CustomizedProcessType != null)
      {
        string[] customizedLines = this.m_app.CreateCustomizedMotion(m_currLoc);

        if (customizedLines != null)
        {
          // add customized lines returned from user
          for (int i = 0; i < customizedLines.Length; i++)
          {
            m_procMovBlockBody.Add(customizedLines[i]);
          }
        }
      }
      else
      {
        string moTypeStr = "";
        string sMotionLine = "";

        // Process locations use their own motion type string. Via locations map their RRS type,
        // and any other RRS type leaves the string empty.
        if (!m_currLoc.IsVia)
        {
          moTypeStr = GetProcessMotionTypeString();
        }
        else
        {
          switch (m_currLoc.RrsMotionType)
          {
            case TxRRSMotionType.JOINT_VIA:
              moTypeStr = GetViaJointMotionTypeString();
              break;
            case TxRRSMotionType.LINEAR:
              moTypeStr = GetViaLinearMotionTypeString();
              break;
            case TxRRSMotionType.CIRCULAR_VIA:
              moTypeStr = string.Format(@"{0} ", @"MoveC");
              break;
          }
        }

        // May return null only if a subclass override does; the base version always builds a
        // string.
        sMotionLine = GetFullMotionLineWithLocationMotionAndProcessParameters(moTypeStr);

        if (sMotionLine != null)
        {
          m_procMovBlockBody.Add(sMotionLine);
        }

        // The backup gun line is written only for via locations whose active gun is not a servo
        // gun, and only when GetPneumGunParameters returns a non-empty line.
        if (!m_currLoc.IsActiveGunAServoGun && m_currLoc.IsVia)
        {
          string sPnumGunCommand = GetPneumGunParameters();
          if (sPnumGunCommand != string.Empty)
          {
            m_procMovBlockBody.Add(sPnumGunCommand);
          }
        }
      }
    }

    /// <summary>
    /// Adds the separator that comes after the instruction word. A string containing a backslash
    /// switch ends with a comma, anything else with a space. For example, "MoveL" gives "MoveL "
    /// and "MoveL\Conc" gives "MoveL\Conc,".
    /// </summary>
    protected virtual string GetProcessMotionTypeString()
    {
      string moTypeStr = m_currLoc.MotionTypeString;

      if (moTypeStr == null)
      {
        // The null is passed on, so the motion line is built with nothing in front of the location
        // name.
        return null;
      }

      if (moTypeStr.Contains(@"\"))
      {
        moTypeStr = moTypeStr + C_STR_COMA;
      }
      else
      {
        moTypeStr = moTypeStr + " ";
      }

      return moTypeStr;
    }

    /// <summary>
    /// A location with a pose target gets an absolute joint move whose target is already part of
    /// the returned string, e.g. "MoveAbsJ j10,". Inline targets put their bracketed data there
    /// instead. Any other location gets "MoveJ ".
    /// </summary>
    protected virtual string GetViaJointMotionTypeString()
    {
      if (m_currLoc.PoseTargetName != null)
      {
        string poseTargetName = m_currLoc.PoseTargetName;

        if (GetDeclarationType(m_currLoc) == EnumGalleTorDataDeclarationRange.INLINE)
        {
          CApGalleTorJointTargetData jointTargetData = new CApGalleTorJointTargetData(EnumGalleTorDataDeclarationRange.INLINE, m_currLoc, m_app);
          if (jointTargetData != null)
          {
            poseTargetName = string.Format("[{0}]", jointTargetData.DataDefinition);
          }
        }

        return string.Format(@"{0} {1},", @"MoveAbsJ", poseTargetName);
      }
      else
      {
        return string.Format(@"{0} ", @"MoveJ");
      }
    }

    protected virtual string GetViaLinearMotionTypeString()
    {
      return string.Format(@"{0} ", @"MoveL");
    }

    /// <summary>
    /// Builds a commented backup gun line for open or semi-open gun states; any other state gives
    /// an empty string. For example, OPEN with wait ON and gun 2 gives "! GunBackup Open,Wait,2;".
    /// SEMI_OPEN with an undefined gun gives "! GunBackup SemiOpen,No Wait,1;".
    /// </summary>
    protected virtual string GetPneumGunParameters()
    {
      string sGunParameters = "";
      string sOpenParams = "";

      switch (m_currLoc.SwGunState)
      {
        case EnumOlpUtilSwGunState.OPEN:
          sOpenParams = @"Open";
          break;
        case EnumOlpUtilSwGunState.SEMI_OPEN:
          sOpenParams = @"SemiOpen";
          break;
        default:
          break;
      }

      if (sOpenParams == "")
      {
        return sGunParameters;
      }

      string sGunNumber = "";

      if (m_currLoc.GunNumber != CGalleTorConst.C_INT_ABB_UNDEFINED)
      {
        sGunNumber = m_currLoc.GunNumber.ToString();
      }
      else
      {
        // An undefined gun number falls back to gun 1.
        sGunNumber = "1";
      }

      string sWaitParams = "";

      switch (m_currLoc.SwGunWait)
      {
        case EnumOlpUtilBool.ON:
          sWaitParams = @"Wait";
          break;
        default:
          sWaitParams = @"No Wait";
          break;
      }

      sGunParameters = string.Format(@"{0} {1} {2},{3},{4};", @"!", @"GunBackup", sOpenParams, sWaitParams, sGunNumber);

      return sGunParameters;
    }

    /// <summary>
    /// Returns the motion-setting instructions that go before the move, in a fixed order: velocity,
    /// path acceleration limit, acceleration, world acceleration limit, motion process mode,
    /// singularity area, then linear and joint configuration supervision. Each one is ended with
    /// ';'.
    /// </summary>
    protected virtual StringCollection GetLocationMotionProperties()
    {
      StringCollection locationMotionProperties = new StringCollection();

      if (m_currLoc.VelSet != null)
      {
        locationMotionProperties.Add(m_currLoc.VelSet.ToString() + C_STR_END_CMD);
      }

      // The acceleration limits and the motion process mode are written only for controller
      // version RW60 or later.
      if ((m_currLoc.PathAccLim != null) &&
           (Robot.ControllerVersion >= EnumGalleTorControllerVersion.RW60))
      {
        locationMotionProperties.Add(m_currLoc.PathAccLim.ToString() + C_STR_END_CMD);
      }

      if (m_currLoc.AccSet != null)
      {
        locationMotionProperties.Add(m_currLoc.AccSet.ToString() + C_STR_END_CMD);
      }

      if ((m_currLoc.WorldAccLim != null) &&
          (Robot.ControllerVersion >= EnumGalleTorControllerVersion.RW60))
      {
        locationMotionProperties.Add(m_currLoc.WorldAccLim.ToString() + C_STR_END_CMD);
      }

      if ((m_currLoc.MotionProcessModeSet != EnumGalleTorMotionProcessMode.UNDEFINED) &&
          (Robot.ControllerVersion >= EnumGalleTorControllerVersion.RW60))
      {
        string sMotionProcessModeSet = string.Format("{0} {1}", "MotionProcessModeSet", m_currLoc.MotionProcessModeSet.GetDescription());
        locationMotionProperties.Add(sMotionProcessModeSet + C_STR_END_CMD);
      }

      // The two SingArea cases are separate ifs, but a location has only one interpolation mode,
      // so at most one of them is written.
      if (m_currLoc.RrsOrientationInterpolationMode == EnumOlpUtilRrsOrientationInterpolationMode.SINGULARITY_AVOIDANCE)
      {
        locationMotionProperties.Add(@"SingArea\Wrist" + C_STR_END_CMD);
      }
      if (m_currLoc.RrsOrientationInterpolationMode == EnumOlpUtilRrsOrientationInterpolationMode.SINGULARITY_AVOIDANCE_OFF)
      {
        locationMotionProperties.Add(@"SingArea\Off" + C_STR_END_CMD);
      }

      if (m_currLoc.ConfLFlag == EnumOlpUtilOnOff.ON)
      {
        locationMotionProperties.Add(@"ConfL\On" + C_STR_END_CMD);
      }

      if (m_currLoc.ConfLFlag == EnumOlpUtilOnOff.OFF)
      {
        locationMotionProperties.Add(@"ConfL\Off" + C_STR_END_CMD);
      }

      if (m_currLoc.ConfJFlag == EnumOlpUtilOnOff.ON)
      {
        locationMotionProperties.Add(@"ConfJ\On" + C_STR_END_CMD);
      }

      if (m_currLoc.ConfJFlag == EnumOlpUtilOnOff.OFF)
      {
        locationMotionProperties.Add(@"ConfJ\Off" + C_STR_END_CMD);
      }

      return locationMotionProperties;
    }

    /// <summary>
    /// Builds one complete motion instruction. The instruction word comes from moTypeStr, followed
    /// by the optional via, the target, speed, zone and the process, tool, work object, load and
    /// trigger arguments, ended with ';'. If any required argument was missing, the result is
    /// commented out.
    /// </summary>
    protected virtual string GetFullMotionLineWithLocationMotionAndProcessParameters(string moTypeStr)
    {
      string sMotionLine;
      bool bSpeedDataMissing = false;
      bool bToolDataMissing = false;
      bool bZoneDataMissing = false;
      bool bProcDataMissing = false;
      bool bGunDataMissing = false;
      bool bWobjDataMissing = false;
      string viaLocationName = string.Empty;

      // Each getter reports its own warning and sets its flag. Empty or "?" values are still
      // placed in the line, which is then commented out.
      string sSpeed = GetSpeed(out bSpeedDataMissing);
      string sTool = GetTool(out bToolDataMissing);
      string sWobj = GetProcessSpecificWobjFormat(out bWobjDataMissing);
      string sZone = GetZone(out bZoneDataMissing);
      string sOptionalLoadData = GetOptionalLoadData();
      string sOptionalTriggData = GetOptionalTriggData();
      string locationName = m_currLoc.Name;
      if (m_currLoc.PoseTargetName != null)
      {
        // For joint targets the pose target name is used. In the via branch that name is already
        // part of moTypeStr.
        locationName = m_currLoc.PoseTargetName;
      }

      // Insert full-Rapid-syntax robtarget
      if (GetDeclarationType(m_currLoc) == EnumGalleTorDataDeclarationRange.INLINE)
      {
        CApGalleTorRobTargetData robTargetData = new CApGalleTorRobTargetData(EnumGalleTorDataDeclarationRange.INLINE, m_currLoc, m_app);
        // Inline targets replace the name with their full data in brackets, so no declaration is
        // needed.
        locationName = string.Format("[{0}]", robTargetData.DataDefinition);
      }
      else
      {
        // Named targets go through the robot's name check, which may change the name in place.
        Robot.CheckLocationName(ref locationName, true);
      }

      if (m_viaLoc != null)
      {
        // The circular via point is named by the same rules as the target itself.
        viaLocationName = m_viaLoc.Name;
        if (m_viaLoc.PoseTargetName != null)
        {
          viaLocationName = m_viaLoc.PoseTargetName;
        }

        // Insert full-Rapid-syntax robtarget
        if (GetDeclarationType(m_viaLoc) == EnumGalleTorDataDeclarationRange.INLINE)
        {
          CApGalleTorRobTargetData robTargetData = new CApGalleTorRobTargetData(EnumGalleTorDataDeclarationRange.INLINE, m_viaLoc, m_app);
          viaLocationName = string.Format("[{0}]", robTargetData.DataDefinition);
        }
        else
        {
          Robot.CheckLocationName(ref viaLocationName, true);
        }
      }

      // Via locations and seam retract locations use the plain syntax: target, speed, zone, tool
      // and optional switches, with no process data.
      if (m_currLoc.IsVia || (m_currLoc.IsSeam && (m_currLoc.ContinuousProcessLocType == EnumOlpUtilContinuousProcessLocType.RETRACT)))
      {
        // via-loc/retr-loc motionlines have a predefined syntax, so process-specific parameters should not be the same as for regular locs.
        string sFlagsStr;

        // The flags belong right after the instruction word. MoveAbsJ already carries its target
        // in moTypeStr, so the string is split at the first space and the flags inserted before
        // it.
        sFlagsStr = GetViaFlags();

        sMotionLine = string.Format(@"{0}", moTypeStr);

        if (sFlagsStr != "")
        {
          // the flags follow the instruction word (MoveAbsJ's motion type string holds its target too)
          string[] sMotionWords = sMotionLine.Split(new char[] { ' ' }, 2);
          // For example, "MoveL " with \Conc becomes "MoveL\Conc,". Then "P1,v100,z10,tool0" is
          // appended and ';' added, giving "MoveL\Conc,P1,v100,z10,tool0;" (assuming the name
          // check leaves P1 unchanged).
          sMotionLine = string.Format(@"{0}{1},{2}", sMotionWords[0], sFlagsStr, sMotionWords.Length > 1 ? sMotionWords[1] : "");
        }

        if (m_currLoc.PoseTargetName != null)
        {
          // The target is already in moTypeStr, so this starts at speed. The work object, load and
          // trigger strings begin with a backslash and are appended without commas.
          sMotionLine += string.Format(@"{0},{1},{2}{3}{4}{5}",
                                  sSpeed,
                                  sZone,
                                  sTool,
                                  sWobj,
                                  sOptionalLoadData,
                                  sOptionalTriggData);
        }
        else if (m_viaLoc == null)
        {
          sMotionLine += string.Format(@"{0},{1},{2},{3}{4}{5}{6}",
                                   locationName,
                                   sSpeed,
                                   sZone,
                                   sTool,
                                   sWobj,
                                   sOptionalLoadData,
                                   sOptionalTriggData);
        }
        else
        {
          // For circular moves the via point comes before the target, giving e.g. "MoveC
          // P1,P2,v100,z10,tool0;".
          sMotionLine += string.Format(@"{0},{1},{2},{3},{4}{5}{6}{7}",
                                   viaLocationName,
                                   locationName,
                                   sSpeed,
                                   sZone,
                                   sTool,
                                   sWobj,
                                   sOptionalLoadData,
                                   sOptionalTriggData);
        }
      }
      else
      {
        // Process-specific parameters
        string sProcStr;
        // Process locations add process data, flags and gun, in an order that depends on the
        // process type (see GetProcessSpecificMotionLine).
        sProcStr = GetStandardProcessDataName(out bProcDataMissing);

        string sFlagsStr;
        sFlagsStr = GetStandardProcessFlags();

        string sGunStr;
        sGunStr = GetGun(out bGunDataMissing);

        // Composing motion line
        if (m_currLoc.PoseTargetName != null)
        {
          // The joint-target name is already in moTypeStr, so the line goes straight on to speed.
          sMotionLine = string.Format(@"{0}{1}", moTypeStr, sSpeed);
        }
        else if (m_viaLoc == null)
        {
          sMotionLine = string.Format(@"{0}{1},{2}", moTypeStr, locationName, sSpeed);
        }
        else
        {
          sMotionLine = string.Format(@"{0}{1},{2},{3}", moTypeStr, viaLocationName, locationName, sSpeed);
        }

        sMotionLine += GetProcessSpecificMotionLine(sZone, sProcStr, sFlagsStr, sGunStr, sTool, sWobj, sOptionalLoadData, sOptionalTriggData);
      }

      // Add "end of command" terminating sign
      sMotionLine += @";";

      // Add out-of-range-warning flag if needed (place comment-out in front of the motion line )
      if (bSpeedDataMissing || bToolDataMissing || bZoneDataMissing || bProcDataMissing || bGunDataMissing || bWobjDataMissing)
      {
        // A missing speed leaves an empty slot, e.g. "!--MoveL P1,,z10,tool0;". The whole
        // instruction becomes a comment so an incomplete line is never run.
        sMotionLine = C_STR_ABB_DOWN_COMMENT_SHARP + sMotionLine;
      }

      return sMotionLine;
    }

    /// <summary>
    /// Adds the arguments that come after speed, in the order each process type needs. Empty values
    /// are left out. Zone, process data, gun and tool get a leading comma; work object, load,
    /// trigger and flag strings already begin with a backslash and are appended directly.
    /// </summary>
    protected virtual string GetProcessSpecificMotionLine(string zone, string proc, string flags, string gun, string tool, string wobj, string load, string trigg)
    {
      string sMotionLine = "";

      switch (m_currLoc.Process)
      {
        case EnumOlpUtilProcess.SPOT_WELD:
          {
            // For spot welds GetZone returns an empty string unless the location is a via, so no
            // zone is written on ordinary spot-weld lines.
            if (zone != "")
            {
              sMotionLine += string.Format(@",{0}", zone);
            }

            // From RW50 on, or from RW40 with a servo gun, the gun comes before the spot data.
            // Older set-ups put the spot data and flags first and the gun after them.
            if ((Robot.ControllerVersion >= EnumGalleTorControllerVersion.RW50) ||
                 (Robot.ControllerVersion >= EnumGalleTorControllerVersion.RW40 && m_currLoc.IsActiveGunAServoGun))
            {
              if (gun != "")
              {
                sMotionLine += string.Format(@",{0}", gun);
              }
              if (proc != "")
              {
                sMotionLine += string.Format(@",{0}", proc);
              }
              if (flags != "")
              {
                sMotionLine += string.Format(@"{0}", flags);
              }
            }
            else
            {
              if (proc != "")
              {
                sMotionLine += string.Format(@",{0}", proc);
              }
              if (flags != "")
              {
                sMotionLine += string.Format(@"{0}", flags);
              }
              if (gun != "")
              {
                sMotionLine += string.Format(@",{0}", gun);
              }
            }

            if (tool != "")
            {
              sMotionLine += string.Format(@",{0}", tool);
            }
            if (wobj != "")
            {
              sMotionLine += string.Format(@"{0}", wobj);
            }
            if (load != "")
            {
              sMotionLine += string.Format(@"{0}", load);
            }
          }
          break;
        // This process writes no zone, flags or gun. Its process value is the weld program number
        // from GetStandardProcessDataName.
        case EnumOlpUtilProcess.DISPENSE_ICON:
          {
            if (proc != "")
            {
              sMotionLine += string.Format(@",{0}", proc);
            }
            if (tool != "")
            {
              sMotionLine += string.Format(@",{0}", tool);
            }
            if (wobj != "")
            {
              sMotionLine += string.Format(@"{0}", wobj);
            }
            if (load != "")
            {
              sMotionLine += string.Format(@" {0}", load);
            }
          }
          break;
        case EnumOlpUtilProcess.ARC_WELD:
          {
            if (zone != "")
            {
              sMotionLine += string.Format(@",{0}", zone);
            }
            if (proc != "")
            {
              sMotionLine += string.Format(@",{0}", proc);
            }
            if (flags != "")
            {
              sMotionLine += string.Format(@"{0}", flags);
            }
            if (gun != "")
            {
              sMotionLine += string.Format(@",{0}", gun);
            }
            if (tool != "")
            {
              sMotionLine += string.Format(@",{0}", tool);
            }
            if (wobj != "")
            {
              sMotionLine += string.Format(@"{0}", wobj);
            }
            if (load != "")
            {
              sMotionLine += string.Format(@"{0}", load);
            }
          }
          break;
        // Seam lines put the process data (seam, weld and optional weave) before the zone, and the
        // correction flag comes last.
        case EnumOlpUtilProcess.SEAM:
          {
            if (proc != "")
            {
              sMotionLine += string.Format(@",{0}", proc);
            }
            if (zone != "")
            {
              sMotionLine += string.Format(@",{0}", zone);
            }
            if (tool != "")
            {
              sMotionLine += string.Format(@",{0}", tool);
            }
            if (wobj != "")
            {
              sMotionLine += string.Format(@"{0}", wobj);
            }
            if (flags != "")
            {
              sMotionLine += string.Format(@"{0}", flags);
            }
          }
          break;
        // Dispense is the only process here that writes trigger data, and it writes it before the
        // correction flag.
        case EnumOlpUtilProcess.DISPENSE:
          {
            if (proc != "")
            {
              sMotionLine += string.Format(@",{0}", proc);
            }
            if (zone != "")
            {
              sMotionLine += string.Format(@",{0}", zone);
            }
            if (tool != "")
            {
              sMotionLine += string.Format(@",{0}", tool);
            }
            if (wobj != "")
            {
              sMotionLine += string.Format(@"{0}", wobj);
            }
            if (load != "")
            {
              sMotionLine += string.Format(@"{0}", load);
            }
            if (trigg != "")
            {
              sMotionLine += string.Format(@"{0}", trigg);
            }
            if (flags != "")
            {
              sMotionLine += string.Format(@"{0}", flags);
            }
          }
          break;
        // Processes without their own case use the arc-weld order but leave out load data.
        default:
          {
            if (zone != "")
            {
              sMotionLine += string.Format(@",{0}", zone);
            }
            if (proc != "")
            {
              sMotionLine += string.Format(@",{0}", proc);
            }
            if (flags != "")
            {
              sMotionLine += string.Format(@"{0}", flags);
            }
            if (gun != "")
            {
              sMotionLine += string.Format(@",{0}", gun);
            }
            if (tool != "")
            {
              sMotionLine += string.Format(@",{0}", tool);
            }
            if (wobj != "")
            {
              sMotionLine += string.Format(@"{0}", wobj);
            }
          }
          break;
      }

      return sMotionLine;
    }

    /// <summary>
    /// Writes a speed data name the robot does not know exactly as given. A known name whose TCP
    /// speed differs from the stored data's VTcp is written out in full through Speed.ToString().
    /// Otherwise the name is used. A missing speed returns an empty string and sets isMissing.
    /// </summary>
    protected virtual string GetSpeed(out bool isMissing)
    {
      string sSpeed = "";

      isMissing = false;

      if (m_currLoc.Speed == null)
      {
        m_app.ReportWarning("S4_SPEEDDATA_NOT_SET");
        isMissing = true;
        return sSpeed;
      }

      if (Robot.GetSpeedDataByName(m_currLoc.Speed.Data) == null)
      {
        sSpeed = m_currLoc.Speed.Data;
      }
      else if (m_currLoc.Speed.TcpSpeed != m_currLoc.SpeedData.VTcp)
      {
        sSpeed = m_currLoc.Speed.ToString();
      }
      else
      {
        sSpeed = m_currLoc.Speed.Data;
      }

      return sSpeed;
    }

    /// <summary>
    /// Returns the tool name. When the tool data or its name is missing, it warns and returns an
    /// empty string with isMissing set.
    /// </summary>
    protected virtual string GetTool(out bool isMissing)
    {
      string sTool = "";

      isMissing = false;

      if ((m_currLoc.ToolData == null) || (m_currLoc.ToolDataName == null))
      {
        m_app.ReportWarning("S4_TOOL_NOT_SET");
        isMissing = true;
        return sTool;
      }
      else
      {
        sTool = m_currLoc.ToolDataName;
      }

      return sTool;
    }

    /// <summary>
    /// Returns a zone only for via locations and for the processes listed. Others, such as spot
    /// weld, get an empty string and are never counted as missing. A listed location without a zone
    /// gives "?" and sets isMissing.
    /// </summary>
    protected virtual string GetZone(out bool isMissing)
    {
      string sZone = "";

      isMissing = false;

      if (m_currLoc.IsVia || m_currLoc.Process == EnumOlpUtilProcess.ARC_WELD
        || m_currLoc.Process == EnumOlpUtilProcess.DISPENSE
        || m_currLoc.Process == EnumOlpUtilProcess.SEAM
        || m_currLoc.Process == EnumOlpUtilProcess.NO_PROCESS
        || m_currLoc.Process == EnumOlpUtilProcess.PICK
        || m_currLoc.Process == EnumOlpUtilProcess.PLACE
        || m_currLoc.Process == EnumOlpUtilProcess.PLACE_NO_RELEASE)
      {
        if (m_currLoc.Zone == null)
        {
          m_app.ReportWarning("S4_ZONEDATA_NOT_SET");
          isMissing = true;
          sZone = C_STR_MISSING_PARAM;
        }
        else
        {
          sZone = m_currLoc.Zone.ToString();
        }
      }

      return sZone;
    }

    /// <summary>
    /// Writes load data as an optional argument, but only for RW515 and later and only when both
    /// the data and its name are set, e.g. "\TLoad:=load1".
    /// </summary>
    protected virtual string GetOptionalLoadData()
    {
      string sOptionalLoad = string.Empty;
      if ((Robot.ControllerVersion >= EnumGalleTorControllerVersion.RW515) &&
          (m_currLoc.LoadData != null) &&
          (m_currLoc.LoadDataName != null))
      {
        sOptionalLoad = string.Format(@"\{0}{1}{2}", "TLoad", C_STR_EQUAL, m_currLoc.LoadDataName);
      }

      return sOptionalLoad;
    }

    /// <summary>
    /// Optional trigger argument for RW50 and later, e.g. "\T1:=trigg1".
    /// GetProcessSpecificMotionLine writes it only for dispense lines, but the via syntax also
    /// carries it.
    /// </summary>
    protected virtual string GetOptionalTriggData()
    {
      string sOptionalTrigg = string.Empty;
      if ((Robot.ControllerVersion >= EnumGalleTorControllerVersion.RW50) &&
          (m_currLoc.TriggData != null) &&
          (m_currLoc.TriggDataName != null))
      {
        sOptionalTrigg = string.Format(@"\{0}{1}{2}", "T1", C_STR_EQUAL, m_currLoc.TriggDataName);
      }

      return sOptionalTrigg;
    }

    /// <summary>
    /// Returns the process-data argument for the current location's process. Processes without
    /// their own case return an empty string, which is not counted as missing.
    /// </summary>
    protected string GetStandardProcessDataName(out bool isMissing)
    {
      string ret = string.Empty;

      isMissing = false;

      switch (m_currLoc.Process)
      {
        case EnumOlpUtilProcess.SPOT_WELD:
          {
            if ((m_currLoc.SpotData == null) || (m_currLoc.SpotDataName == null))
            {
              m_app.ReportWarning("S4_SPOTDATA_NOT_SET");
              isMissing = true;
              ret = C_STR_MISSING_PARAM;
            }
            else
            {
              ret = m_currLoc.SpotDataName;
            }
          }
          break;
        case EnumOlpUtilProcess.DISPENSE_ICON:
          {
            if (m_currLoc.WeldProgramNumber == CGalleTorConst.C_INT_ABB_UNDEFINED)
            {
              m_app.ReportWarning("ABB_WELD_PROGRAM_NUMBER_NOT_SET");
              isMissing = true;
              ret = C_STR_MISSING_PARAM;
            }
            else
            {
              ret = m_currLoc.WeldProgramNumber.ToString();
            }
          }
          break;
        case EnumOlpUtilProcess.DISPENSE:
          {
            if (!IfControllerSpecificBeadDataSetOnLocation() || (m_currLoc.BeadDataName == null))
            {
              m_app.ReportWarning("ABB_BEADDATA_NOT_SET");
              isMissing = true;
              ret = C_STR_MISSING_PARAM;
            }
            else
            {
              if (m_currLoc.BeadDistance != CGalleTorConst.C_DBL_ABB_UNDEFINED)
              {
                // With a bead distance set, the distance is added as a switch, e.g. "bead1\D:=5".
                ret = string.Format(@"{0}\{1}{2}{3}", m_currLoc.BeadDataName, "D", C_STR_EQUAL, m_currLoc.BeadDistance);
              }
              else
              {
                ret = m_currLoc.BeadDataName;
              }
            }
          }
          break;
        case EnumOlpUtilProcess.SEAM:
          {
            // isMissing starts true and is cleared as soon as one of seam, weld or weave data is
            // found, so a seam line counts as missing only when nothing at all was found.
            isMissing = true;
            string sSeamDataName = C_STR_MISSING_PARAM;
            string sWeldDataName = C_STR_MISSING_PARAM;
            string sWeaveDataName = C_STR_MISSING_PARAM;

            if ((m_currLoc.SeamData == null) || (m_currLoc.SeamDataName == null))
            {
              m_app.ReportWarning("ABB_SEAMDATA_NOT_SET");
            }
            else
            {
              sSeamDataName = m_currLoc.SeamDataName;
              isMissing = false;
            }

            if ((m_currLoc.WeldData == null) || (m_currLoc.WeldDataName == null))
            {
              m_app.ReportWarning("ABB_WELDDATA_NOT_SET");
            }
            else
            {
              sWeldDataName = m_currLoc.WeldDataName;
              isMissing = false;
            }

            if ((m_currLoc.WeaveData == null) || (m_currLoc.WeaveDataName == null))
            {
              if (App.Robot.ControllerVersion <= EnumGalleTorControllerVersion.RW40)
              {
                m_app.ReportWarning("ABB_WEAVEDATA_NOT_SET");
              }
              else
              {
                // After RW40 weave data is optional, so without it the line is missing only when
                // seam and weld data are both absent. For example, with seam s1 and weld w1 set
                // the result is "s1,w1" and isMissing is false.
                isMissing = (sSeamDataName == C_STR_MISSING_PARAM) && (sWeldDataName == C_STR_MISSING_PARAM);
              }
            }
            else
            {
              sWeaveDataName = m_currLoc.WeaveDataName;
              isMissing = false;
            }

            if (App.Robot.ControllerVersion <= EnumGalleTorControllerVersion.RW40)
            {
              // Up to RW40 all three names are positional, and "?" fills any that are absent, e.g.
              // "s1,?,?".
              ret = string.Format(@"{0},{1},{2}", sSeamDataName, sWeldDataName, sWeaveDataName);
            }
            else
            {
              if (sWeaveDataName != C_STR_MISSING_PARAM)
              {
                // Later versions pass weave data as an optional switch, e.g. "s1,w1\Weave:=v1".
                ret = string.Format(@"{0},{1}\{2}{3}{4}", sSeamDataName, sWeldDataName, "Weave", C_STR_EQUAL, sWeaveDataName);
              }
              else
              {
                ret = string.Format(@"{0},{1}", sSeamDataName, sWeldDataName);
              }
            }
          }
          break;
      }

      return ret;
    }

    /// <summary>
    /// A virtual hook, so a controller-specific subclass can decide whether bead data counts as
    /// set.
    /// </summary>
    protected virtual bool IfControllerSpecificBeadDataSetOnLocation()
    {
      return (m_currLoc.BeadData != null);
    }

    /// <summary>
    /// Gun data is needed only for spot and stud welds. When it is absent there, the result is "?"
    /// with isMissing set; every other process gets an empty string.
    /// </summary>
    protected virtual string GetGun(out bool isMissing)
    {
      string sGunData = "";

      isMissing = false;

      if (m_currLoc.Process == EnumOlpUtilProcess.SPOT_WELD || m_currLoc.Process == EnumOlpUtilProcess.STUD_WELD)
      {
        if (m_currLoc.GunData == null)
        {
          m_app.ReportWarning("ABB_GUN_DATA_NOT_SET");
          isMissing = true;
          sGunData = C_STR_MISSING_PARAM;
          return sGunData;
        }
        else
        {
          sGunData = m_currLoc.GunDataName;
        }
      }

      return sGunData;
    }

    /// <summary>
    /// The work object is optional and never counted as missing. When set it becomes e.g.
    /// "\Wobj:=wobj1".
    /// </summary>
    protected virtual string GetProcessSpecificWobjFormat(out bool isMissing)
    {
      string ret = "";

      isMissing = false;

      if ((m_currLoc.WobjData != null) && (m_currLoc.WobjDataName != null))
      {
        ret = string.Format(@"\{0}{1}{2}", "Wobj", C_STR_EQUAL, m_currLoc.WobjDataName);
      }

      return ret;

    }

    /// <summary>
    /// The only via flag is \Conc, which lets the controller run the following instructions while
    /// this move executes.
    /// </summary>
    protected virtual string GetViaFlags()
    {
      string sFlags = "";

      if (m_currLoc.ConcFlag == EnumOlpUtilBool.ON)
      {
        sFlags = @"\Conc";
      }

      return sFlags;
    }

    /// <summary>
    /// Spot, dispense and seam locations have flags. Any other process gets an empty string.
    /// </summary>
    protected string GetStandardProcessFlags()
    {
      string sFlags = "";

      switch (m_currLoc.Process)
      {
        case EnumOlpUtilProcess.SPOT_WELD:
          {
            sFlags = GetSpotWeldFlags();
          }
          break;
        case EnumOlpUtilProcess.DISPENSE:
          {
            sFlags = GetDispFlags();
          }
          break;
        case EnumOlpUtilProcess.SEAM:
          {
            sFlags = GetArcFlags();
          }
          break;
      }

      return sFlags;
    }

    /// <summary>
    /// Switches are concatenated with no separator. A non-servo gun with InPos, NoConc and an open
    /// gun gives "\InPos\NoConc\Retract". A servo gun can only add \Conc after \InPos.
    /// </summary>
    protected virtual string GetSpotWeldFlags()
    {
      string sFlags = "";

      if (m_currLoc.InPosFlag == EnumOlpUtilBool.ON)
      {
        sFlags += @"\InPos";
      }

      if (!m_currLoc.IsActiveGunAServoGun)
      {
        if (m_currLoc.NoConcFlag == EnumOlpUtilBool.ON)
        {
          sFlags += @"\NoConc";
        }

        if (m_currLoc.SwGunState == EnumOlpUtilSwGunState.OPEN)
        {
          sFlags += @"\Retract";
        }
      }
      else
      {
        if (m_currLoc.ConcFlag == EnumOlpUtilBool.ON)
        {
          sFlags += @"\Conc";
        }
      }

      return sFlags;
    }

    protected virtual string GetDispFlags()
    {
      return GetCorrFlags();
    }


    protected virtual string GetArcFlags()
    {
      return GetCorrFlags();
    }

    /// <summary>
    /// Dispense and seam share this single correction switch.
    /// </summary>
    private string GetCorrFlags()
    {
      string sFlags = "";

      if (m_currLoc.CorrFlag == EnumOlpUtilBool.ON)
      {
        sFlags = @"\Corr";
      }

      return sFlags;
    }

    /// <summary>
    /// The location's own storage type wins; only when it is UNDEFINED is the default storage type
    /// used. The result decides between inline, local and global declaration.
    /// </summary>
    private EnumGalleTorDataDeclarationRange GetDeclarationType(CApGalleTorLocation loc)
    {
      EnumGalleTorDataDeclarationRange dataType = loc.StorageType;
      if (dataType == EnumGalleTorDataDeclarationRange.UNDEFINED)
      {
        dataType = loc.DefaultStorageType;
      }

      return dataType;
    }

    /// <summary>
    /// Only paint triggers are written; other trigger types are passed over. Each one is formatted
    /// with the current brush table, which may be null, and ended with ';' when its text does not
    /// already end that way.
    /// </summary>
    private void AddTriggersInProcMovBlock(CApGalleTorLocation loc)
    {
      foreach (COlpUtilRoboticTrigger trigger in loc.RoboticTriggers)
      {
        CApGalleTorPaintTrigger paintTrigger = trigger as CApGalleTorPaintTrigger;
        if (paintTrigger != null)
        {
          string strPaintTrig = paintTrigger.ToString(m_currentPaintBrushTable);
          if (!strPaintTrig.EndsWith(C_STR_END_CMD))
          {
            strPaintTrig = strPaintTrig + C_STR_END_CMD;
          }

          m_procMovBlockBody.Add(strPaintTrig);
        }
      }
    }

    /// <summary>
    /// Adds a template record unless the list already has one with exactly the same name; this
    /// comparison is case-sensitive, unlike the robtarget lookup. Records collected from locations
    /// are already in the list, so they take precedence.
    /// </summary>
    private void AddTemplateData(ArrayList dataList, CApGalleTorData templateData)
    {
      foreach (CApGalleTorData data in dataList)
      {
        if (data.Name == templateData.Name)
        {
          return;
        }
      }

      dataList.Add(templateData);
    }

    /// <summary>
    /// Seam operations can name data records through string parameters. Each parameter's type, with
    /// the index suffix removed, is taken as the data-type label.
    /// </summary>
    private void AddPotentialDynamicComboDataDefinedOnSeamOperation(COlpUtilRoboticOperation seamOperation)
    {
      if (seamOperation == null)
      {
        return;
      }

      foreach (TxRoboticParam param in seamOperation.Parameters)
      {
        TxRoboticStringParam stringParam = param as TxRoboticStringParam;

        if (stringParam != null)
        {
          string strMatch = COlpUtilConst.C_REGEX_DYNAMIC_COMBO_PARAMETER_OPTIONAL_INDEX_SUFFIX.Replace(stringParam.Type, string.Empty);
          string strValue = stringParam.Value;
          AddPotentialDynamicComboData(strMatch, strValue);
        }
      }
    }

    /// <summary>
    /// Maps a parameter's data-type label to a lookup on the robot and collects the record it finds
    /// if it is not module-based and not yet collected. Names the robot does not know, and labels
    /// with no case here, are ignored; only custom data reports an error when the lookup fails.
    /// </summary>
    protected virtual void AddPotentialDynamicComboData(string sDataType, string sDataName)
    {
      switch (sDataType)
      {
        case "Speed Data":
          {
            CApGalleTorSpeedData speedData = App.Robot.GetSpeedDataByName(sDataName);

            if ((speedData != null) && (string.IsNullOrEmpty(speedData.Module)) && (!m_speedData.Contains(speedData)))
            {
              m_speedData.Add(speedData);
            }
          }
          break;
        case "Tool Data":
          {
            CApGalleTorToolData toolData = App.Robot.GetToolDataByName(sDataName);

            if ((toolData != null) && (string.IsNullOrEmpty(toolData.Module)) && (!m_toolData.Contains(toolData)))
            {
              m_toolData.Add(toolData);
            }
          }
          break;
        case "Wobj Data":
          {
            CApGalleTorWobjData wobjData = App.Robot.GetWobjDataByName(sDataName);

            if ((wobjData != null) && (string.IsNullOrEmpty(wobjData.Module)) && (!m_wobjData.Contains(wobjData)))
            {
              m_wobjData.Add(wobjData);
            }
          }
          break;
        case "Zone Data":
          {
            CApGalleTorZoneData zoneData = App.Robot.GetZoneDataByName(sDataName);

            if ((zoneData != null) && (string.IsNullOrEmpty(zoneData.Module)) && (!m_zoneData.Contains(zoneData)))
            {
              m_zoneData.Add(zoneData);
            }
          }
          break;
        case "Load Data":
          {
            CApGalleTorLoadData loadData = App.Robot.GetLoadDataByName(sDataName);

            if ((loadData != null) && (string.IsNullOrEmpty(loadData.Module)) && (!m_loadData.Contains(loadData)))
            {
              m_loadData.Add(loadData);
            }
          }
          break;
        case "Trigg Data":
          {
            CApGalleTorTriggData triggData = App.Robot.GetTriggDataByName(sDataName);

            if ((triggData != null) && (string.IsNullOrEmpty(triggData.Module)) && (!m_triggData.Contains(triggData)))
            {
              m_triggData.Add(triggData);
            }
          }
          break;
        default:
          {
            // Labels that begin with "CustomData:" are looked up by name through the general data
            // lookup. A result that is not CApGalleTorCustomData counts as undefined.
            if (sDataType.StartsWith("CustomData:"))
            {
              CApGalleTorCustomData customData =
                App.Robot.GetDataByName(sDataName) as CApGalleTorCustomData;
              if (customData == null)
              {
                m_app.ReportError("ABB_MISSING_DATATYPE_XML_DEFINITION_FILE", @"", sDataName);
              }
              else
              {
                if (string.IsNullOrEmpty(customData.Module) && (!m_customData.Contains(customData)))
                {
                  m_customData.Add(customData);
                }
              }
            }
            break;
          }
      }
    }

    /// <summary>
    /// Every category pair of tags is written only when the template contains that tag, and an
    /// empty category is written as empty text. The general Robtarget tag gets the full block
    /// without a title.
    /// </summary>
    protected virtual void WriteRobtargetBlock()
    {
      if (m_programTemplate.IsTagInTemplate(C_STR_TAG_WELDROBTARGET_TITLE))
      {
        if (m_weldrobtargetBlock.Count > 0)
        {
          m_programTemplate.WriteTag(C_STR_TAG_WELDROBTARGET_TITLE, string.Format(C_STR_DATA_TITLE, C_STR_WELDROBTARGET_DATA));
        }
        else
        {
          m_programTemplate.WriteTag(C_STR_TAG_WELDROBTARGET_TITLE, string.Empty);
        }
      }

      if (m_programTemplate.IsTagInTemplate(C_STR_TAG_WELDROBTARGET))
      {
        if (m_weldrobtargetBlock.Count > 0)
        {
          m_programTemplate.WriteTag(C_STR_TAG_WELDROBTARGET, m_weldrobtargetBlock);
        }
        else
        {
          m_programTemplate.WriteTag(C_STR_TAG_WELDROBTARGET, string.Empty);
        }
      }

      if (m_programTemplate.IsTagInTemplate(C_STR_TAG_VIAROBTARGET_TITLE))
      {
        if (m_viarobtargetBlock.Count > 0)
        {
          m_programTemplate.WriteTag(C_STR_TAG_VIAROBTARGET_TITLE, string.Format(C_STR_DATA_TITLE, C_STR_VIAROBTARGET_DATA));
        }
        else
        {
          m_programTemplate.WriteTag(C_STR_TAG_VIAROBTARGET_TITLE, string.Empty);
        }
      }

      if (m_programTemplate.IsTagInTemplate(C_STR_TAG_VIAROBTARGET))
      {
        if (m_viarobtargetBlock.Count > 0)
        {
          m_programTemplate.WriteTag(C_STR_TAG_VIAROBTARGET, m_viarobtargetBlock);
        }
        else
        {
          m_programTemplate.WriteTag(C_STR_TAG_VIAROBTARGET, string.Empty);
        }
      }

      if (m_programTemplate.IsTagInTemplate(C_STR_TAG_SEAMROBTARGET_TITLE))
      {
        if (m_seamrobtargetBlock.Count > 0)
        {
          m_programTemplate.WriteTag(C_STR_TAG_SEAMROBTARGET_TITLE, string.Format(C_STR_DATA_TITLE, C_STR_SEAMROBTARGET_DATA));
        }
        else
        {
          m_programTemplate.WriteTag(C_STR_TAG_SEAMROBTARGET_TITLE, string.Empty);
        }
      }

      if (m_programTemplate.IsTagInTemplate(C_STR_TAG_SEAMROBTARGET))
      {
        if (m_seamrobtargetBlock.Count > 0)
        {
          m_programTemplate.WriteTag(C_STR_TAG_SEAMROBTARGET, m_seamrobtargetBlock);
        }
        else
        {
          m_programTemplate.WriteTag(C_STR_TAG_SEAMROBTARGET, string.Empty);
        }
      }

      if (m_programTemplate.IsTagInTemplate(C_STR_TAG_PICKANDPLACEROBTARGET_TITLE))
      {
        if (m_pickandplacerobtargetBlock.Count > 0)
        {
          m_programTemplate.WriteTag(C_STR_TAG_PICKANDPLACEROBTARGET_TITLE, string.Format(C_STR_DATA_TITLE, C_STR_PICKANDPLACEROBTARGET_DATA));
        }
        else
        {
          m_programTemplate.WriteTag(C_STR_TAG_PICKANDPLACEROBTARGET_TITLE, string.Empty);
        }
      }

      if (m_programTemplate.IsTagInTemplate(C_STR_TAG_PICKANDPLACEROBTARGET))
      {
        if (m_pickandplacerobtargetBlock.Count > 0)
        {
          m_programTemplate.WriteTag(C_STR_TAG_PICKANDPLACEROBTARGET, m_pickandplacerobtargetBlock);
        }
        else
        {
          m_programTemplate.WriteTag(C_STR_TAG_PICKANDPLACEROBTARGET, string.Empty);
        }
      }

      if (m_programTemplate.IsTagInTemplate(C_STR_TAG_ROBTARGET))
      {
        m_programTemplate.WriteTag(C_STR_TAG_ROBTARGET, m_robtargetBlock);
      }
    }

    /// <summary>
    /// The tag is written whether or not the template contains it; how WriteTag treats a missing
    /// tag is decided by the template class.
    /// </summary>
    protected virtual void WriteJointTargetBlock()
    {
      if (m_isJointTargetBuilt)
      {
        m_programTemplate.WriteTag(C_STR_TAG_JOINTTARGET, m_jointtargetBlock);
      }
      else
      {
        m_programTemplate.WriteTag(C_STR_TAG_JOINTTARGET, string.Empty);
      }
    }

    /// <summary>
    /// Writes the data blocks in this order and then calls the controller-specific hook, which lets
    /// subclasses add further blocks after the standard ones.
    /// </summary>
    protected virtual void WriteDataBlock()
    {
      WriteSpeedDataBlock();
      WriteZoneDataBlock();
      WriteGunDataBlock();
      WriteSpotDataBlock();
      WriteToolDataBlock();
      WriteLoadDataBlock();
      WriteTriggDataBlock();
      WriteWobjDataBlock();
      WriteBeadDataBlock();
      WriteSeamDataBlock();
      WriteWeldDataBlock();
      WriteWeaveDataBlock();
      WriteCustomDataBlock();

      WriteControllerSpecificDataBlock();
    }

    /// <summary>
    /// Empty in this class; subclasses override it to write extra data blocks.
    /// </summary>
    protected virtual void WriteControllerSpecificDataBlock()
    {
    }

    /// <summary>
    /// In merge mode, each linked operation that produced a body gets that body written into its
    /// Body tag. Operations that never produced a body are skipped.
    /// </summary>
    protected virtual void WriteControllerSpecificTags()
    {
      if (m_isTemplateMerger)
      {
        foreach (COlpUtilRoboticOperation op in App.ProgramTemplateMerger.SubstitutionInfo.RoboticOpLinked)
        {
          if (m_allProcMovBlocks.Contains(op.Name))
          {
            m_programTemplate.WriteTag(C_STR_TAG_BODY, op, m_allProcMovBlocks[op.Name] as StringCollection);
          }
        }
      }
    }

    /// <summary>
    /// This pattern repeats for the other fixed data types: with records, the title banner is
    /// written and then, if the body tag exists, the records are written there. A missing body tag
    /// reports an error after the title has already been written, and returns. Without records,
    /// both tags are written as empty text.
    /// </summary>
    protected virtual void WriteSpeedDataBlock()
    {
      StringCollection sc = new StringCollection();

      if (m_speedData.Count > 0)
      {
        foreach (CApGalleTorSpeedData data in m_speedData)
        {
          sc.Add(data.ToString());
        }

        // The title goes in before the body tag is checked, so a template with only the title tag
        // gets a banner with nothing under it.
        m_programTemplate.WriteTag(C_STR_TAG_SPEEDDATA_TITLE, string.Format(C_STR_DATA_TITLE, C_STR_SPEED_DATA));

        if (!m_programTemplate.IsTagInTemplate(C_STR_TAG_SPEEDDATA))
        {
          m_app.ReportError("DOWN_TAG_MISSING_IN_PROGRAM_TEMPLATE", C_STR_TAG_SPEEDDATA);
          return;
        }

        m_programTemplate.WriteTag(C_STR_TAG_SPEEDDATA, sc);
      }
      else
      {
        m_programTemplate.WriteTag(C_STR_TAG_SPEEDDATA_TITLE, string.Empty);
        m_programTemplate.WriteTag(C_STR_TAG_SPEEDDATA, string.Empty);
      }
    }

    protected virtual void WriteZoneDataBlock()
    {
      StringCollection sc = new StringCollection();

      if (m_zoneData.Count > 0)
      {
        foreach (CApGalleTorZoneData data in m_zoneData)
        {
          sc.Add(data.ToString());
        }

        m_programTemplate.WriteTag(C_STR_TAG_ZONEDATA_TITLE, string.Format(C_STR_DATA_TITLE, C_STR_ZONE_DATA));

        if (!m_programTemplate.IsTagInTemplate(C_STR_TAG_ZONEDATA))
        {
          m_app.ReportError("DOWN_TAG_MISSING_IN_PROGRAM_TEMPLATE", C_STR_TAG_ZONEDATA);
          return;
        }

        m_programTemplate.WriteTag(C_STR_TAG_ZONEDATA, sc);
      }
      else
      {
        m_programTemplate.WriteTag(C_STR_TAG_ZONEDATA_TITLE, string.Empty);
        m_programTemplate.WriteTag(C_STR_TAG_ZONEDATA, string.Empty);
      }
    }

    /// <summary>
    /// Gun data follows the same title, check and body steps as speed data.
    /// </summary>
    protected virtual void WriteGunDataBlock()
    {
      StringCollection sc = new StringCollection();

      if (m_gunData.Count > 0)
      {
        foreach (CApGalleTorGunData data in m_gunData)
        {
          sc.Add(data.ToString());
        }

        m_programTemplate.WriteTag(C_STR_TAG_GUNDATA_TITLE, string.Format(C_STR_DATA_TITLE, C_STR_GUN_DATA));

        if (!m_programTemplate.IsTagInTemplate(C_STR_TAG_GUNDATA))
        {
          m_app.ReportError("DOWN_TAG_MISSING_IN_PROGRAM_TEMPLATE", C_STR_TAG_GUNDATA);
          return;
        }

        m_programTemplate.WriteTag(C_STR_TAG_GUNDATA, sc);
      }
      else
      {
        m_programTemplate.WriteTag(C_STR_TAG_GUNDATA_TITLE, string.Empty);
        m_programTemplate.WriteTag(C_STR_TAG_GUNDATA, string.Empty);
      }
    }

    /// <summary>
    /// Tool data follows the same steps.
    /// </summary>
    protected virtual void WriteToolDataBlock()
    {
      StringCollection sc = new StringCollection();

      if (m_toolData.Count > 0)
      {
        foreach (CApGalleTorToolData data in m_toolData)
        {
          sc.Add(data.ToString());
        }

        m_programTemplate.WriteTag(C_STR_TAG_TOOLDATA_TITLE, string.Format(C_STR_DATA_TITLE, C_STR_TOOL_DATA));

        if (!m_programTemplate.IsTagInTemplate(C_STR_TAG_TOOLDATA))
        {
          m_app.ReportError("DOWN_TAG_MISSING_IN_PROGRAM_TEMPLATE", C_STR_TAG_TOOLDATA);
          return;
        }

        m_programTemplate.WriteTag(C_STR_TAG_TOOLDATA, sc);
      }
      else
      {
        m_programTemplate.WriteTag(C_STR_TAG_TOOLDATA_TITLE, string.Empty);
        m_programTemplate.WriteTag(C_STR_TAG_TOOLDATA, string.Empty);
      }
    }

    protected virtual void WriteWobjDataBlock()
    {
      StringCollection sc = new StringCollection();

      if (m_wobjData.Count > 0)
      {
        foreach (CApGalleTorWobjData data in m_wobjData)
        {
          sc.Add(data.ToString());
        }

        m_programTemplate.WriteTag(C_STR_TAG_WOBJDATA_TITLE, string.Format(C_STR_DATA_TITLE, C_STR_WOBJ_DATA));

        if (!m_programTemplate.IsTagInTemplate(C_STR_TAG_WOBJDATA))
        {
          m_app.ReportError("DOWN_TAG_MISSING_IN_PROGRAM_TEMPLATE", C_STR_TAG_WOBJDATA);
          return;
        }

        m_programTemplate.WriteTag(C_STR_TAG_WOBJDATA, sc);
      }
      else
      {
        m_programTemplate.WriteTag(C_STR_TAG_WOBJDATA_TITLE, string.Empty);
        m_programTemplate.WriteTag(C_STR_TAG_WOBJDATA, string.Empty);
      }
    }

    /// <summary>
    /// Load data includes the records added from GripLoad commands and from dynamic combo
    /// parameters, along with those from locations.
    /// </summary>
    protected virtual void WriteLoadDataBlock()
    {
      StringCollection sc = new StringCollection();

      if (m_loadData.Count > 0)
      {
        foreach (CApGalleTorLoadData data in m_loadData)
        {
          sc.Add(data.ToString());
        }

        m_programTemplate.WriteTag(C_STR_TAG_LOADDATA_TITLE, string.Format(C_STR_DATA_TITLE, C_STR_LOAD_DATA));

        if (!m_programTemplate.IsTagInTemplate(C_STR_TAG_LOADDATA))
        {
          m_app.ReportError("DOWN_TAG_MISSING_IN_PROGRAM_TEMPLATE", C_STR_TAG_LOADDATA);
          return;
        }

        m_programTemplate.WriteTag(C_STR_TAG_LOADDATA, sc);
      }
      else
      {
        m_programTemplate.WriteTag(C_STR_TAG_LOADDATA_TITLE, string.Empty);
        m_programTemplate.WriteTag(C_STR_TAG_LOADDATA, string.Empty);
      }
    }

    protected virtual void WriteTriggDataBlock()
    {
      StringCollection sc = new StringCollection();

      if (m_triggData.Count > 0)
      {
        foreach (CApGalleTorTriggData data in m_triggData)
        {
          sc.Add(data.ToString());
        }

        m_programTemplate.WriteTag(C_STR_TAG_TRIGGDATA_TITLE, string.Format(C_STR_DATA_TITLE, C_STR_TRIGG_DATA));

        if (!m_programTemplate.IsTagInTemplate(C_STR_TAG_TRIGGDATA))
        {
          m_app.ReportError("DOWN_TAG_MISSING_IN_PROGRAM_TEMPLATE", C_STR_TAG_TRIGGDATA);
          return;
        }

        m_programTemplate.WriteTag(C_STR_TAG_TRIGGDATA, sc);
      }
      else
      {
        m_programTemplate.WriteTag(C_STR_TAG_TRIGGDATA_TITLE, string.Empty);
        m_programTemplate.WriteTag(C_STR_TAG_TRIGGDATA, string.Empty);
      }
    }

    protected virtual void WriteSpotDataBlock()
    {
      StringCollection sc = new StringCollection();

      if (m_spotData.Count > 0)
      {
        foreach (CApGalleTorSpotData data in m_spotData)
        {
          sc.Add(data.ToString());
        }

        m_programTemplate.WriteTag(C_STR_TAG_SPOTDATA_TITLE, string.Format(C_STR_DATA_TITLE, C_STR_SPOT_DATA));

        if (!m_programTemplate.IsTagInTemplate(C_STR_TAG_SPOTDATA))
        {
          m_app.ReportError("DOWN_TAG_MISSING_IN_PROGRAM_TEMPLATE", C_STR_TAG_SPOTDATA);
          return;
        }

        m_programTemplate.WriteTag(C_STR_TAG_SPOTDATA, sc);
      }
      else
      {
        m_programTemplate.WriteTag(C_STR_TAG_SPOTDATA_TITLE, string.Empty);
        m_programTemplate.WriteTag(C_STR_TAG_SPOTDATA, string.Empty);
      }
    }

    /// <summary>
    /// Sends each custom record to the tag named after its own DataType when the template has one,
    /// with an optional "&lt;DataType&gt;Title" banner. Records without such a tag go to the
    /// general Customdata tag. For example, types "mydata" (which has a tag) and "other" (which has
    /// none) send "mydata" records to "mydata" and "other" records to Customdata.
    /// </summary>
    protected virtual void WriteCustomDataBlock()
    {
      if (m_customData.Count > 0)
      {
        List<string> specificDataTypes = new List<string>();
        bool bWriteCustomData = false;

        foreach (CApGalleTorCustomData data in m_customData)
        {
          if (m_programTemplate.IsTagInTemplate(data.DataType))
          {
            specificDataTypes.Add(data.DataType);

            if (m_programTemplate.IsTagInTemplate(data.DataType + "Title"))
            {
              // The banner is written once for every record of that type, not once for the type.
              m_programTemplate.WriteTag(data.DataType + "Title", string.Format(C_STR_DATA_TITLE, data.DataType));
            }
          }
          else
          {
            bWriteCustomData = true;
          }
        }

        if (bWriteCustomData)
        {
          m_programTemplate.WriteTag(C_STR_TAG_CUSTOMDATA_TITLE, string.Format(C_STR_DATA_TITLE, C_STR_CUSTOM_DATA));
        }

        if (specificDataTypes.Count > 0)
        {
          foreach (string strDataType in specificDataTypes)
          {
            StringCollection sc = new StringCollection();

            foreach (CApGalleTorCustomData data in m_customData)
            {
              if (data.DataType == strDataType)
              {
                sc.Add(data.ToString());
              }
            }

            // A type appears in specificDataTypes once per record, so it is written once per
            // record, each time with the same complete collection.
            m_programTemplate.WriteTag(strDataType, sc);
          }
        }

        if (bWriteCustomData)
        {
          StringCollection sc = new StringCollection();

          foreach (CApGalleTorCustomData data in m_customData)
          {
            // Only records without their own tag go into the general block, so no record is
            // written twice.
            if (specificDataTypes.Contains(data.DataType) == false)
            {
              sc.Add(data.ToString());
            }
          }

          if (!m_programTemplate.IsTagInTemplate(C_STR_TAG_CUSTOMDATA))
          {
            // As with the other blocks, the title has already been written when the body tag turns
            // out to be missing.
            m_app.ReportError("DOWN_TAG_MISSING_IN_PROGRAM_TEMPLATE", C_STR_TAG_CUSTOMDATA);
            return;
          }

          m_programTemplate.WriteTag(C_STR_TAG_CUSTOMDATA, sc);
        }
      }
      else
      {
        m_programTemplate.WriteTag(C_STR_TAG_CUSTOMDATA_TITLE, string.Empty);
        m_programTemplate.WriteTag(C_STR_TAG_CUSTOMDATA, string.Empty);
      }
    }

    protected virtual void WriteBeadDataBlock()
    {
      StringCollection sc = new StringCollection();

      if (m_beadData.Count > 0)
      {
        foreach (CApGalleTorBeadData data in m_beadData)
        {
          sc.Add(data.ToString());
        }

        m_programTemplate.WriteTag(C_STR_TAG_BEADDATA_TITLE, string.Format(C_STR_DATA_TITLE, C_STR_BEAD_DATA));

        if (!m_programTemplate.IsTagInTemplate(C_STR_TAG_BEADDATA))
        {
          m_app.ReportError("DOWN_TAG_MISSING_IN_PROGRAM_TEMPLATE", C_STR_TAG_BEADDATA);
          return;
        }

        m_programTemplate.WriteTag(C_STR_TAG_BEADDATA, sc);
      }
      else
      {
        m_programTemplate.WriteTag(C_STR_TAG_BEADDATA_TITLE, string.Empty);
        m_programTemplate.WriteTag(C_STR_TAG_BEADDATA, string.Empty);
      }
    }

    /// <summary>
    /// Seam, weld and weave data follow the fixed-type pattern. Whether their names show up in
    /// motion lines depends on the controller version, but they are declared as long as they were
    /// collected.
    /// </summary>
    protected virtual void WriteSeamDataBlock()
    {
      StringCollection sc = new StringCollection();

      if (m_seamData.Count > 0)
      {
        foreach (CApGalleTorSeamData data in m_seamData)
        {
          sc.Add(data.ToString());
        }

        m_programTemplate.WriteTag(C_STR_TAG_SEAMDATA_TITLE, string.Format(C_STR_DATA_TITLE, C_STR_SEAM_DATA));

        if (!m_programTemplate.IsTagInTemplate(C_STR_TAG_SEAMDATA))
        {
          m_app.ReportError("DOWN_TAG_MISSING_IN_PROGRAM_TEMPLATE", C_STR_TAG_SEAMDATA);
          return;
        }

        m_programTemplate.WriteTag(C_STR_TAG_SEAMDATA, sc);
      }
      else
      {
        m_programTemplate.WriteTag(C_STR_TAG_SEAMDATA_TITLE, string.Empty);
        m_programTemplate.WriteTag(C_STR_TAG_SEAMDATA, string.Empty);
      }
    }

    protected virtual void WriteWeldDataBlock()
    {
      StringCollection sc = new StringCollection();

      if (m_weldData.Count > 0)
      {
        foreach (CApGalleTorWeldData data in m_weldData)
        {
          sc.Add(data.ToString());
        }

        m_programTemplate.WriteTag(C_STR_TAG_WELDDATA_TITLE, string.Format(C_STR_DATA_TITLE, C_STR_WELD_DATA));

        if (!m_programTemplate.IsTagInTemplate(C_STR_TAG_WELDDATA))
        {
          m_app.ReportError("DOWN_TAG_MISSING_IN_PROGRAM_TEMPLATE", C_STR_TAG_WELDDATA);
          return;
        }

        m_programTemplate.WriteTag(C_STR_TAG_WELDDATA, sc);
      }
      else
      {
        m_programTemplate.WriteTag(C_STR_TAG_WELDDATA_TITLE, string.Empty);
        m_programTemplate.WriteTag(C_STR_TAG_WELDDATA, string.Empty);
      }
    }

    protected virtual void WriteWeaveDataBlock()
    {
      StringCollection sc = new StringCollection();

      if (m_weaveData.Count > 0)
      {
        foreach (CApGalleTorWeaveData data in m_weaveData)
        {
          sc.Add(data.ToString());
        }

        m_programTemplate.WriteTag(C_STR_TAG_WEAVEDATA_TITLE, string.Format(C_STR_DATA_TITLE, C_STR_WEAVE_DATA));

        if (!m_programTemplate.IsTagInTemplate(C_STR_TAG_WEAVEDATA))
        {
          m_app.ReportError("DOWN_TAG_MISSING_IN_PROGRAM_TEMPLATE", C_STR_TAG_WEAVEDATA);
          return;
        }

        m_programTemplate.WriteTag(C_STR_TAG_WEAVEDATA, sc);
      }
      else
      {
        m_programTemplate.WriteTag(C_STR_TAG_WEAVEDATA_TITLE, string.Empty);
        m_programTemplate.WriteTag(C_STR_TAG_WEAVEDATA, string.Empty);
      }
    }
  }
}
