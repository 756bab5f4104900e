/*
 * Holds shared constants for the program-text layer. These cover license key selection, the
 * message resource name and the simulation engine, as well as regular expressions that recognise
 * and take apart lines of robot program text. The class also defines data type and motion keyword
 * spellings, parameter display names, format strings, and numeric limits, precisions and undefined
 * sentinels. Every member is const or static, so nothing needs an instance, and each Regex is
 * built once when the type initialises and then shared. Several members are meant to be used in
 * pairs: a format string writes text that a matching pattern reads back, and the external-axis
 * limit sits just below the default external value so that defaults can be detected. The file also
 * declares the exception thrown when such a default shows up in a transformation.
 */
using System;




using System.Text.RegularExpressions;


using Tecnomatix.Engineering;

using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    public class CGalleTorConst
    {
        private const string C_STR_PRD_LICENSE_KEY = @"PRD_PS_OLP_S4C";

        /// <summary>
        /// Evaluated on each read, so the key follows COlpUtilMisc.IsShopFloorLicensePlatform at
        /// the time of the call: the shop-floor key on that platform, C_STR_PRD_LICENSE_KEY
        /// otherwise.
        /// </summary>
        internal static string LicenseKey
        {
            get
            {
                if (COlpUtilMisc.IsShopFloorLicensePlatform)
                {
                    return @"prd_shopfloor";
                }
                else
                {
                    return C_STR_PRD_LICENSE_KEY;
                }
            }
        }

        internal const string C_STR_MESSAGES_RESOURCE_FILE = @"TxEuGalleTor.Common.GalleTorMessages";
        internal const EnumOlpUtilSimulationEngine C_CONTROLLER_SIMULATION_ENGINE = EnumOlpUtilSimulationEngine.Kawasaki;
 
        //movements
        internal static readonly Regex C_REGEX_INSTRUCTIONS_WITHOUT_TRAILING_SEMI_COLON = new Regex(@"^\s*(FOR|ENDFOR|WHILE|ENDWHILE|ELSEIF|ELSE|ENDIF|TEST|CASE|DEFAULT|ENDTEST|ERROR|\w+\s*:$)", RegexOptions.IgnoreCase);

        /// <summary>
        /// Matches THEN as a whole word at the end of a line, optionally followed by a semicolon,
        /// so both "IF a=1 THEN" and "IF a=1 THEN;" match.
        /// </summary>
        internal static readonly Regex C_REGEX_THEN = new Regex(@"\bTHEN\b\s*;?$", RegexOptions.IgnoreCase);
        /// <summary>
        /// Has no leading-whitespace allowance, so it only matches text whose first characters are
        /// IF; indented lines must be trimmed first.
        /// </summary>
        internal static readonly Regex C_REGEX_IF = new Regex(@"^IF\b", RegexOptions.IgnoreCase);

        /// <summary>
        /// string.Format with 10 gives "p10".
        /// </summary>
        internal const string C_STR_DEFAULT_LOC_NAME_PREFIX_FMT = @"p{0}";

        // ABB Comment
        public static readonly Regex C_REGEX_ABB_COMMENT = new Regex(@"^\s*!.*$");
        /// <summary>
        /// Matches from the semicolon to the end of the line, so in "MoveL p1, v100, z10, tool0; !
        /// approach" the match starts at the semicolon.
        /// </summary>
        public static readonly Regex C_REGEX_ABB_TRAILING_COMMENT = new Regex(@";\s*!.*$");

        public const string C_STR_ABB_COMMENT = "!";


        // is used to separate a absolute axis position string from a ptp position
        public const string C_STR_ABS_PTP_SEP = " : ";


        /// <summary>
        /// Matches a comment line whose text after "!" starts with "#", and captures from the "#"
        /// onward. For example, "! # STRLEN a b" captures "# STRLEN a b".
        /// </summary>
        public static readonly Regex C_REGEX_DEFAULT_CONTROLLER_COMMANDS = new Regex(@"^\s*!\s*(#\s*.*)");


        public const string C_STR_MORE = "More...";
        public const string C_STR_ADD_PARAM_SEPARATOR = ":=";
        public const string C_STR_MOC_CFG = @"MOC.CFG";
        public const string C_STR_SYS_CFG = @"SYS.CFG";
        public const Int32 C_INT_TEMPLATE_MOD_ID = 0;
        public const Int32 C_INT_TEMPLATE_PRG_ID = 1;

        public const string C_STR_ARC_DATA = @"Arc Data";
        public const string C_STR_GUN_PARAM_NAME = @"Gun Data";
        public const string C_STR_GUN_NUMBER_PARAM_NAME = @"Gun Number";
        public const string C_STR_SPOT_PARAM_NAME = @"Spot Data";
        public const string C_STR_BEAD_PARAM_NAME = @"Bead Data";
        public const string C_STR_BEAD_NUMBER_PARAM_NAME = @"Bead Number";
        public const string C_STR_TRIGG_NUMBER_PARAM_NAME = @"Trigg Number";
        public const string C_STR_SEAM_PARAM_NAME = @"Seam Data";
        public const string C_STR_WELD_PARAM_NAME = @"Weld Data";
        public const string C_STR_WEAVE_PARAM_NAME = @"Weave Data";
        public const string C_STR_BEAD_DISTANCE_PARAM = @"Bead Distance";

        
        /// <summary>
        /// Requires the semicolon; "GripLoad load1;" captures "load1".
        /// </summary>
        public static readonly Regex C_REGEX_GRIPLOAD = new Regex(@"^\s*GripLoad\s+(\w+)\s*;", RegexOptions.IgnoreCase);
        /// <summary>
        /// Anchored at the very start with no whitespace allowed, so only a bare call such as
        /// "MyProc;" matches, capturing "MyProc".
        /// </summary>
        public static readonly Regex C_REGEX_CALL = new Regex(@"^(\w+)\s*;");

        /// <summary>
        /// Accepts names that start with a letter followed by letters, digits or underscores: "p10"
        /// passes, "10p" and "p-1" fail.
        /// </summary>
        public static readonly Regex C_REGEX_DATA_CHECK = new Regex(@"^[A-Za-z]\w*$", RegexOptions.IgnoreCase);

        // Procedure parameters
        public static readonly Regex C_REGEX_PROC_PARAM_ONE_LINE = new Regex(@"^\s*PROC\s+(\w+)\s*\((.*)\)", RegexOptions.IgnoreCase);

        /// <summary>
        /// The greedy first group takes everything before the last name that precedes "(". "FUNC
        /// num StrLen(string s)" gives "num", "StrLen" and "string s".
        /// </summary>
        public static readonly Regex C_REGEX_FUNC_PARAM_ONE_LINE = new Regex(@"^\s*FUNC\s+(.+)\s+(\w+)\s*\((.*)\)", RegexOptions.IgnoreCase);

        /// <summary>
        /// Matches only the start of a header whose parameters continue on later lines.
        /// C_REGEX_PROC_PARAM_END_LINE then captures text up to the last ")" on the closing line.
        /// </summary>
        public static readonly Regex C_REGEX_PROC_PARAM_BEGIN_LINE = new Regex(@"^\s*PROC\s+(\w+)\s*\(", RegexOptions.IgnoreCase);

        public static readonly Regex C_REGEX_FUNC_PARAM_BEGIN_LINE = new Regex(@"^\s*FUNC\s+(.+)\s+(\w+)\s*\(", RegexOptions.IgnoreCase);

        public static readonly Regex C_REGEX_PROC_PARAM_END_LINE = new Regex(@"^\s*(.+)\)", RegexOptions.IgnoreCase);

        /// <summary>
        /// Not anchored, so ENDPROC or ENDFUNC anywhere in the line matches.
        /// </summary>
        public static readonly Regex C_REGEX_END_PROC_LINE = new Regex(@"END(PRO|FUN)C", RegexOptions.IgnoreCase);

        /// <summary>
        /// Singleline lets the lazy body group run across line breaks, and Multiline lets ^ match
        /// at each line start. The match therefore stops at the first ENDPROC after the header, and
        /// group 1 holds LOCAL when it is present.
        /// </summary>
        public static readonly Regex C_REGEX_PROC_TO_END_PROC = new Regex(@"^\s*(LOCAL)?\s*PROC\s+(\w+)\s*\(\s*.*?\s*\)\s*(.*?)\bENDPROC\b", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Singleline);

        // WaitWobj command
        public static readonly Regex C_REGEX_WAIT_WOBJ = new Regex(@"^WaitWObj\s+(\w+)(.*)$", RegexOptions.IgnoreCase);
        /// <summary>
        /// Captures the run of non-space characters after "\RelDist :=", with any spacing around
        /// ":=".
        /// </summary>
        public static readonly Regex C_REGEX_REL_DIST = new Regex(@"\\RelDist\s*:=\s*(\S+)", RegexOptions.IgnoreCase);


        /// <summary>
        /// The DropWObj, SetBrush and SetColor patterns end in $ with no optional semicolon, so
        /// they only match text whose semicolon has already been removed. UseBrushTab tolerates
        /// one.
        /// </summary>
        public static readonly Regex C_REGEX_DROP_WOBJ = new Regex(@"^DropWObj\s+(\w+)$", RegexOptions.IgnoreCase);
        public static readonly Regex C_REGEX_SET_BRUSH_CMD = new Regex(@"^SetBrush\s+(\d+)$", RegexOptions.IgnoreCase);
        /// <summary>
        /// Pairs with C_STR_SET_COLOR_FMT: "SetColor 'red'" captures "red", while an unquoted
        /// colour does not match.
        /// </summary>
        public static readonly Regex C_REGEX_SET_COLOR = new Regex(@"^SetColor\s+\'(\w+)\'$", RegexOptions.IgnoreCase);
        public static readonly Regex C_REGEX_USEBRUSHTAB = new Regex(@"^UseBrushTab\s+(\w+)\s*;?$", RegexOptions.IgnoreCase);


        //======
        // ABB specific data types
        //======
        // trajectory data
        public const string C_STR_SPEEDDATA = @"speeddata";
        public const string C_STR_SPEEDDATA_UC = @"SPEEDDATA";
        public const string C_STR_ZONEDATA = @"zonedata";
        public const string C_STR_ZONEDATA_UC = @"ZONEDATA";
        public const string C_STR_TOOLDATA = @"tooldata";
        public const string C_STR_TOOLDATA_UC = @"TOOLDATA";
        public const string C_STR_WOBJDATA = @"wobjdata";
        public const string C_STR_WOBJDATA_UC = @"WOBJDATA";
        public const string C_STR_LOADDATA = @"loaddata";
        public const string C_STR_LOADDATA_UC = @"LOADDATA";
        public const string C_STR_TRIGGDATA = @"triggdata";
        public const string C_STR_TRIGGDATA_UC = @"TRIGGDATA";
        public const string C_STR_JOINTTARGET = @"jointtarget";
        public const string C_STR_JOINTTARGET_UC = @"JOINTTARGET";

        // string data
        internal const string C_STR_NUMDATA = @"num";
        internal const string C_STR_NUMDATA_UC = @"NUM";
        internal const string C_STR_STRINGDATA = @"string";
        internal const string C_STR_STRINGDATA_UC = @"STRING";

        // string list data
        internal const string C_STR_LISTITEMDATA = @"listitem";
        internal const string C_STR_LISTITEMDATA_UC = @"LISTITEM";

        // robtarget data
        public const string C_STR_ROBTARGET = @"robtarget";
        public const string C_STR_ROBTARGET_UC = @"ROBTARGET";
        public const string C_STR_WELDROBTARGET = @"weldrobtarget";
        public const string C_STR_WELDROBTARGET_UC = @"WELDROBTARGET";
        public const string C_STR_VIAROBTARGET = @"viarobtarget";
        public const string C_STR_VIAROBTARGET_UC = @"VIAROBTARGET";
        public const string C_STR_SEAMROBTARGET = @"seamrobtarget";
        public const string C_STR_SEAMROBTARGET_UC = @"SEAMROBTARGET";
        public const string C_STR_PICKANDPLACEROBTARGET = @"pickandplacerobtarget";
        public const string C_STR_PICKANDPLACEROBTARGET_UC = @"PICKANDPLACEROBTARGET";

        // spot data
        public const string C_STR_SPOTDATA = @"spotdata";
        public const string C_STR_SPOTDATA_UC = @"SPOTDATA";

        // gun data
        public const string C_STR_GUNDATA = @"gundata";
        public const string C_STR_GUNDATA_UC = @"GUNDATA";
        /// <summary>
        /// The highest gun number.
        /// </summary>
        public const Int32 C_INT_MAX_GUN_NUMBER = 4;
        internal const string C_STR_WELD_PROGRAM_NUMBER_PARAM_NAME = @"Weld Program Number";

        // arc data
        public const string C_STR_GUN_BACKUP = @"GunBackup";
        public const string C_STR_ARCDATA = @"ArcData";

        // seam data
        public const string C_STR_SEAMDATA = "seamdata";
        public const string C_STR_TAG_SEAMDATA_STRUCTURE = @"SeamDataStructure";


        // weld data
        public const string C_STR_WELDDATA = "welddata";
        public const string C_STR_TAG_WELDDATA_STRUCTURE = @"WeldDataStructure";


        // weave data
        public const string C_STR_WEAVEDATA = "weavedata";
        public const string C_STR_TAG_WEAVEDATA_STRUCTURE = @"WeaveDataStructure";


        // custom data
        public const string C_STR_CUSTOMDATA = "customdata";
        public const string C_STR_TAG_CUSTOMDATA_TYPES = @"DataTypes";

        // robtarget with arc data;
        public const string C_STR_BEADDATA = "beaddata";
        public const string C_STR_BEADDATA_UC = "BEADDATA";

        // load data
        public const string C_STR_DEFAULT_LOAD_DATA = @"PERS loaddata Default:=[0.001,[0,0,0.001],[1,0,0,0],0,0,0];";

        // robtarget
        public const string C_STR_DEFAULT_FRAME = @"[[0,0,0],[1,0,0,0]]";

        // SPOT Equip PropertyNames
        public const string C_STR_NUM_DATA = "num";
        public const string C_STR_NUM_DATA_UC = @"NUM";


        public const string C_STR_BUTTONDATA_DATA = "buttondata";
        public const string C_STR_BUTTONDATA_DATA_UC = @"BUTTONDATA";


        public const string C_STR_BTNRES_DATA = "btnres";
        public const string C_STR_BTNRES_DATA_UC = @"BTNRES";


        public const string C_STR_DEFAULT = "Default value";

        public const string C_STR_TRUE = @"True";

        public const string C_STR_FALSE = @"False";

        // nested structure constant
        public const string C_STR_NESTEDDATA = @"nesteddata";

        // brush data
        public const string C_STR_BRUSHDATA = @"brushdata";
        public const string C_STR_BRUSHDATA_UC = @"BRUSHDATA";


        public const string C_STR_XML_COMBO_DEF = @"ComboDef";
        //======
        // parameter names
        //======
        public const string C_STR_MOTYPE_PARAM_NAME = @"Motion Type";
        public const string C_STR_FLAG_PARAM_NAME = @"Flags";
        public const string C_STR_SPEED_PARAM_NAME = @"Speed Data";
        public const string C_STR_ZONE_PARAM_NAME = @"Zone Data";
        public const string C_STR_TOOL_PARAM_NAME = @"Tool Data";
        public const string C_STR_WOBJ_PARAM_NAME = @"Wobj Data";
        public const string C_STR_LOAD_PARAM_NAME = @"Load Data";
        public const string C_STR_TRIGG_PARAM_NAME = @"Trigg Data";

        //======
        // ABB motion types
        //======
        public const string C_STR_VIA_MOTYPE_PTP = @"MoveJ";
        public const string C_STR_VIA_MOTYPE_ABS_PTP = @"MoveAbsJ";
        public const string C_STR_VIA_MOTYPE_LIN = @"MoveL";
        public const string C_STR_VIA_MOTYPE_CIRC = @"MoveC";
        public const string C_STR_WELD_MOTYPE_PTP = @"SpotJ";
        public const string C_STR_WELD_MOTYPE_LIN = @"SpotL";
        public const string C_STR_NUT_MOTYPE_LIN = @"NutL";
        public const string C_STR_STUD_MOTYPE_LIN = @"StudL";
        public const string C_STR_DISP_MOTYPE_CIRC = @"DispC";
        public const string C_STR_DISP_MOTYPE_LIN = @"DispL";
        public const string C_STR_HANDLING_MOTYPE_PTP = @"FrameJ";
        public const string C_STR_HANDLING_MOTYPE_LIN = @"FrameL";
        public const string C_STR_ARC_MOTYPE_CIRC = @"ArcC";
        public const string C_STR_ARC_MOTYPE_LIN = @"ArcL";
        public const string C_STR_ARC_MOTYPE_CIRC_START = @"ArcCStart";
        public const string C_STR_ARC_MOTYPE_CIRC_END = @"ArcCEnd";
        public const string C_STR_ARC_MOTYPE_LIN_START = @"ArcLStart";
        public const string C_STR_ARC_MOTYPE_LIN_END = @"ArcLEnd";
        public const string C_STR_PAINT_MOTYPE_CIRC = @"PaintC";
        public const string C_STR_PAINT_MOTYPE_LIN = @"PaintL";
        public const string C_STR_GUN_COMPENSATION_OFFSET_Z = @"Gun Compensation Offset Z";

        /// <summary>
        /// string.Format with "1,2" gives "[1,2]".
        /// </summary>
        public const string C_STR_BRACKETS_FMT = "[{0}]";

        //======
        // ABB flags
        //======
        // Motion type flags
        public const string C_STR_FLAG_CONC = @"\Conc";
        public const string C_STR_FLAG_CONC_UC = @"\CONC";
        public const string C_STR_WELD_FLAG_NOCONC = @"\NoConc";
        public const string C_STR_WELD_FLAG_NOCONC_UC = @"\NOCONC";
        public const string C_STR_WELD_FLAG_INPOS = @"\InPos";
        public const string C_STR_WELD_FLAG_INPOS_UC = @"\INPOS";
        public const string C_STR_WELD_FLAG_RETRACT = @"\Retract";
        public const string C_STR_WELD_FLAG_RETRACT_UC = @"\RETRACT";
        public const string C_STR_FLAG_CORR = @"\Corr";

        // Speed properties flags:
        public const string C_STR_VELSET_PROPERTY = "VelSet";
        public const string C_STR_ACCSET_PROPERTY = "AccSet";
        public const string C_STR_SINGAREA_PROPERTY = "SingArea";
        public const string C_STR_CONFL_PROPERTY = "ConfL";
        public const string C_STR_CONFJ_PROPERTY = "ConfJ";
        public const string C_STR_WRIST_PARAM = "\\Wrist";
        public const string C_STR_ON_PARAM = "\\On";
        public const string C_STR_OFF_PARAM = "\\Off";
        public const string C_STR_PATH_ACC_LIM_PROPERTY = "PathAccLim";
        public const string C_STR_WORLD_ACC_LIM_PROPERTY = "WorldAccLim";

        // Motion Process Mode properties flags:
        public const string C_STR_MOTION_PROCESS_MODE_SET_PROPERTY = "MotionProcessModeSet";
        /// <summary>
        /// string.Format with C_STR_LOW_SPEED_ACCURACY_MODE_PROPERTY gives "MotionProcessModeSet
        /// LOW_SPEED_ACCURACY_MODE".
        /// </summary>
        public const string C_STR_MOTION_PROCESS_MODE_SET_FMT = "MotionProcessModeSet {0}";
        public const string C_STR_OPTIMAL_CYCLE_TIME_MODE_PROPERTY = "OPTIMAL_CYCLE_TIME_MODE";
        public const string C_STR_LOW_SPEED_ACCURACY_MODE_PROPERTY = "LOW_SPEED_ACCURACY_MODE";
        public const string C_STR_LOW_SPEED_STIFF_MODE_PROPERTY = "LOW_SPEED_STIFF_MODE";

        // AWC commands
        public const string C_STR_WAIT_WOBJ = @"WaitWObj";
        /// <summary>
        /// This and the other format strings here produce commands without a semicolon, which is
        /// the form the matching patterns above accept.
        /// </summary>
        public const string C_STR_WAIT_WOBJ_FMT = @"WaitWObj {0}";
        public const string C_STR_DROP_WOBJ = @"DropWObj";
        public const string C_STR_DROP_WOBJ_FMT = @"DropWObj {0}";
        public const string C_STR_SET_BRUSH = @"SetBrush";
        public const string C_STR_SET_BRUSH_FMT = @"SetBrush {0}";
        public const string C_STR_SET_COLOR = @"SetColor";
        public const string C_STR_SET_COLOR_FMT = "SetColor '{0}'";
        public const string C_STR_ENABLE_EQUIP = @"EnableEquip";
        public const string C_STR_DISABLE_EQUIP = @"DisableEquip";
        public const string C_STR_USE_BRUSH_TAB = @"UseBrushTab";
        public const string C_STR_USE_BRUSH_TAB_FMT = @"UseBrushTab {0}";

        /// <summary>
        /// C_STR_DEFAULT_EXTERNAL_AXES_VALUES holds exactly this many (six) default entries.
        /// </summary>
        public const Int32 C_INT_MAX_EXT_AXES_NUMBER = 6;

        public const string C_STR_DEFAULT_EXT_VALUE = @"9E+09";

        /// <summary>
        /// Evaluates to 8.9E+09, just below the 9E+09 default external value.
        /// CGalleTorUtils.AbbStringToTxTransformation compares X, Y and Z against it and throws
        /// CGalleTor9E9ValueException for any coordinate above it.
        /// </summary>
        public const double C_DBL_MAX_EXT_AXIS_VALUE = 8.9E+08 * 10;

        // undefined values (the sentinels of the framework's conversions)
        public const double C_DBL_ABB_UNDEFINED = -999999.270471;
        public const Int32 C_INT_ABB_UNDEFINED = -99999;
        /// <summary>
        /// The same sentinel as C_DBL_ABB_UNDEFINED, but as a decimal for decimal-typed values.
        /// </summary>
        public const decimal C_DEC_ABB_UNDEFINED_VALUE = -999999.270471m;

        public const Int32 C_INT_MAX_DECIMAL_PLACES = 6;

        public const Int32 C_INT_MIN_DECIMAL_PLACES_LINEAR = 2;

        /// <summary>
        /// Formats 1.5 as "1.50". C_STR_DEG_PRECISION formats 90 as "90.000".
        /// </summary>
        public const string C_STR_MM_PRECISION = "f2";

        public const string C_STR_DEG_PRECISION = "f3";

        public const string C_STR_DEFAULT_ROBOT_CONFIG = @"-1,-1,-1,-1";

        public const string C_STR_DEFAULT_EXTERNAL_AXES_VALUES = @"9E+09,9E+09,9E+09,9E+09,9E+09,9E+09";

        public const string C_STR_UNIT_PERCENT = @"%";
        public const string C_STR_UNIT_MM = @"mm";

    }




    /// <summary>
    /// Thrown by CGalleTorUtils.AbbStringToTxTransformation when a position coordinate exceeds
    /// C_DBL_MAX_EXT_AXIS_VALUE. It adds no members of its own, so catching
    /// COlpUtilWrongStringFormatException also catches it.
    /// </summary>
    public class CGalleTor9E9ValueException : COlpUtilWrongStringFormatException 
    {
        public CGalleTor9E9ValueException() : base() { }
    }
}
