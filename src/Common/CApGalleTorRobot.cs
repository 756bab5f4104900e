using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

using Tecnomatix.Engineering;
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
	/// <summary>
	/// CApGalleTorRobot - the ABB robot as the GalleTor package sees it: its settings (stored as parameters on
	/// the robot of the study), the RAPID data it knows (the data files of its folder, the explicitly uploaded data
	/// files and its local data definitions), its frames and its kinematic conversions.
	/// </summary>
	public class CApGalleTorRobot : COlpUtilRobotSystem
	{
		#region Constants
		// robot parameters
		private const string C_PARAM_CONTROLLER_VERSION = "ABB_CONTROLLER_VERSION";
		private const string C_PARAM_PROGRAM_TYPE = "ABB_PROGRAM_TYPE";
		private const string C_PARAM_DOWNLOAD_MAIN_BLOCK = "ABB_DOWNLOAD_MAIN_BLOCK";
		private const string C_PARAM_DEF_STORAGE_VIA = "ABB_DEF_STORAGE_TYPE_VIA_LOC";
		private const string C_PARAM_DEF_STORAGE_PROCESS = "ABB_DEF_STORAGE_TYPE_PROCESS_LOC";
		private const string C_PARAM_SIM_COMMANDS_DOWNLOAD_TYPE = "ABB_SIM_COMMANDS_DOWNLOAD_TYPE";
		private const string C_PARAM_SIM_PAYLOAD_IN_WRIST = "ABB_SIM_PAYLOAD_IN_WRIST_COORDS";
		private const string C_PARAM_GUN_COMPENSATION = "ABB_GUN_COMPENSATION";
		private const string C_PARAM_OFFSET_Z = "ABB_GUN_COMPENSATION_OFFSET_Z";
		private const string C_PARAM_SPOTWARE_TYPE = "ABB_SPOTWARE_TYPE";
		private const string C_PARAM_LOCAL_DATA_DEFINITIONS = "ABB_LOCAL_DATA_DEFINITIONS";
		private const string C_PARAM_EXPLICIT_DATA_FILES = "ABB_EXPLICITELY_UPLOADED_DATA_FILES";
		private const string C_PARAM_USE_COMMENT_AS_LOC_NAME = "ABB_USE_COMMENT_AS_LOCATION_NAME";
		private const string C_PARAM_SELECTIVE_UPLOAD = "ABB_SELECTIVE_UPLOAD";
		private const string C_PARAM_UPDATE_LOCAL_FMT = "ABB_UPDATE_LOCAL_{0}_DATA";
		private const string C_PARAM_RCS_VERSION = "RcsVersion";
		private const string C_PARAM_GUN_MAPPING_FMT = "ABB_GUN_MAPPED_TO_{0}";
		private const string C_PARAM_GRIPPER_MAPPING_FMT = "ABB_GRIPPER_MAPPED_TO_{0}";
		private const string C_PARAM_RCS_TURNED_OFF = "ABB_RCS_TURNED_OFF_FOR_NON_SIMULATION_ACTIONS";
		private const string C_PARAM_DOWN_SCHEDULE_TYPE = "ABB_DOWNLOAD_SCHEDULE_TYPE";
		private const string C_PARAM_RRS_DEBUG_MODE = "ABB_RRS_DEBUG_MODE";
		private const string C_PARAM_TIP_WEAR_OFFSET = "ABB_SIM_TIP_WEAR_OFFSET";
		private const string C_PARAM_SIM_SKIP_WELD = "ABB_SIM_SKIP_WELD_SIMULATION";
		private const string C_PARAM_LAST_BACKUP_FOLDER = "ABB_LAST_SELECTED_ROBOT_BACKUP_FOLDER";
		private const string C_PARAM_ARC_DATA_STRUCTURE = "ABB_SELECTED_ARC_DATA_STRUCTURE";
		private const string C_PARAM_VRC_SERVER_TYPE = "ABB_VRC_SERVER_TYPE";
		private const string C_PARAM_VRC_HOST_NAME = "ABB_VRC_HOST_NAME";
		private const string C_PARAM_VRC_PORT_NUMBER = "ABB_VRC_PORT_NUMBER";
		private const string C_PARAM_VRC_PROGRAM_POINTER = "ABB_VRC_PROGRAM_POINTER";
		private const string C_PARAM_VRC_NAME = "ABB_VRC_NAME";
		private const string C_PARAM_VRC_TASK_NAME = "ABB_VRC_TASK_NAME";
		private const string C_STR_DEFAULT_VRC_HOST_NAME = "localhost";
		private const string C_STR_DEFAULT_VRC_TASK_NAME = "T_ROB1";

		private const int C_INT_MAX_RAPID_NAME_LENGTH = 32;
		private const string C_STR_MECH_UNIT_BASE_FRAME_FMT = "{0}_BASE";
		private const string C_STR_MECH_UNIT_OBJECT_FRAME_FMT = "{0}_OBJECT";
		private const string C_STR_MADA_BASE_FRAME = "MADA_BASE";
		private const string C_STR_DUMMY_FRAME = "DUMMY_FRAME";
		private const string C_STR_USER_FRAME_FMT = "{0}_uframe";
		// folders and files of the robot's folder
		private const string C_STR_SYSTEM_FILES_FOLDER = "SystemFiles";
		private const string C_STR_MODULES_FOLDER = "Modules";
		private const string C_STR_SYS_CFG_FILE = "SYS.CFG";
		/// <summary>The definitions of the arc data structures and custom data types: in the robot's folder, else the package's.</summary>
		private const string C_STR_DATA_TYPES_FILE = "GalleTorDataTypes.xml";

		private static readonly Regex C_REGEX_MODULE_NAME = new Regex(@"^\s*MODULE\s+(\w+)", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_ROUTINE_START = new Regex(@"^\s*(LOCAL\s+)?(PROC|FUNC|TRAP)\b", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_ROUTINE_END = new Regex(@"^\s*END(PROC|FUNC|TRAP)\b", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_DATA_DECLARATION_START =
			new Regex(@"^\s*((LOCAL|TASK)\s+)?(CONST|PERS|VAR)\s+(\w+)\s+(\w+)", RegexOptions.IgnoreCase);
		private static readonly Regex C_REGEX_INVALID_NAME_CHARS = new Regex(@"[^A-Za-z0-9_]");
		/// <summary>The PayloadsInWristCoords option of SYS.CFG, with its value (group 1) if it has one.</summary>
		private static readonly Regex C_REGEX_PAYLOAD_IN_WRIST =
			new Regex(@"-Name\s+""PayloadsInWristCoords""[ \t]*(?:\\\s*)?(?:-Value\s+""?(\w+))?", RegexOptions.IgnoreCase);
		#endregion

		#region Members
		private readonly List<CApGalleTorData> m_libData = new List<CApGalleTorData>();
		private readonly List<CApGalleTorData> m_localData = new List<CApGalleTorData>();
		private bool m_bDataRead;
		private readonly Dictionary<string, TxFrame> m_toolFrames = new Dictionary<string, TxFrame>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, TxFrame> m_objectFrames = new Dictionary<string, TxFrame>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, TxFrame> m_userFrames = new Dictionary<string, TxFrame>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, TxFrame> m_systemFrames = new Dictionary<string, TxFrame>(StringComparer.OrdinalIgnoreCase);
		private CApGalleTorMechanicalUnitHandler m_mechanicalUnitHandler;
		private Dictionary<string, Dictionary<string, CApGalleTorCustomDataType>> m_arcDataStructures;
		private Dictionary<string, CApGalleTorCustomDataType> m_customDataTypes;
		/// <summary>The robots (of every application) told when the data definitions of their host robot change.</summary>
		private static readonly List<WeakReference> s_dataDefinitionsReloadListeners = new List<WeakReference>();
		#endregion

		#region Constructor
		public CApGalleTorRobot(TxRobot robot, COlpUtilApplicationLayer app)
			: base(robot, app)
		{
			s_dataDefinitionsReloadListeners.Add(new WeakReference(this));
		}
		#endregion

		#region Settings
		/// <summary>The controller version the programs are written for.</summary>
		public EnumGalleTorControllerVersion ControllerVersion
		{
			get { return GetEnumParameter(C_PARAM_CONTROLLER_VERSION, EnumGalleTorControllerVersion.RW60); }
			set { SetStringParameter(C_PARAM_CONTROLLER_VERSION, COlpUtilMisc.GetDescription(value)); }
		}

		public EnumGalleTorDownloadProgramType ProgramType
		{
			get { return GetEnumParameter(C_PARAM_PROGRAM_TYPE, EnumGalleTorDownloadProgramType.MOD); }
			set { SetStringParameter(C_PARAM_PROGRAM_TYPE, value.ToString()); }
		}

		public bool DownloadMainBlock
		{
			get { return GetIntParameter(C_PARAM_DOWNLOAD_MAIN_BLOCK) == 1; }
			set { SetIntParameter(C_PARAM_DOWNLOAD_MAIN_BLOCK, value ? 1 : 0); }
		}

		public EnumGalleTorDataDeclarationRange DefStorageTypeForViaLoc
		{
			get { return GetEnumParameter(C_PARAM_DEF_STORAGE_VIA, EnumGalleTorDataDeclarationRange.UNDEFINED); }
			set { SetStringParameter(C_PARAM_DEF_STORAGE_VIA, COlpUtilMisc.GetDescription(value)); }
		}

		public EnumGalleTorDataDeclarationRange DefStorageTypeForProcessLoc
		{
			get { return GetEnumParameter(C_PARAM_DEF_STORAGE_PROCESS, EnumGalleTorDataDeclarationRange.UNDEFINED); }
			set { SetStringParameter(C_PARAM_DEF_STORAGE_PROCESS, COlpUtilMisc.GetDescription(value)); }
		}

		public EnumOlpUtilSimCommandsDownloadType SimCommandsDownloadType
		{
			get { return GetEnumParameter(C_PARAM_SIM_COMMANDS_DOWNLOAD_TYPE, EnumOlpUtilSimCommandsDownloadType.AS_COMMENTS); }
			set { SetStringParameter(C_PARAM_SIM_COMMANDS_DOWNLOAD_TYPE, value.ToString()); }
		}

		public EnumOlpUtilBool SimOptionPayloadInWristCoords
		{
			get { return GetEnumParameter(C_PARAM_SIM_PAYLOAD_IN_WRIST, EnumOlpUtilBool.FALSE); }
			set { SetStringParameter(C_PARAM_SIM_PAYLOAD_IN_WRIST, value.ToString()); }
		}

		public EnumOlpUtilOnOff GunCompensation
		{
			get { return GetEnumParameter(C_PARAM_GUN_COMPENSATION, EnumOlpUtilOnOff.OFF); }
			set { SetStringParameter(C_PARAM_GUN_COMPENSATION, value.ToString()); }
		}

		public double OffsetZ
		{
			get
			{
				double d = GetDoubleParameter(C_PARAM_OFFSET_Z);
				return d == COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE ? 0.0 : d;
			}
			set { SetDoubleParameter(C_PARAM_OFFSET_Z, value); }
		}

		public EnumGalleTorSpotWareType SpotWareType
		{
			get { return GetEnumParameter(C_PARAM_SPOTWARE_TYPE, EnumGalleTorSpotWareType.STANDARD); }
			set { SetStringParameter(C_PARAM_SPOTWARE_TYPE, COlpUtilMisc.GetDescription(value)); }
		}

		public EnumOlpUtilBool UseCommentAsLocationName
		{
			get { return GetEnumParameter(C_PARAM_USE_COMMENT_AS_LOC_NAME, EnumOlpUtilBool.FALSE); }
			set { SetStringParameter(C_PARAM_USE_COMMENT_AS_LOC_NAME, value.ToString()); }
		}

		public bool UpOptionSelectiveUpload
		{
			get { return GetIntParameter(C_PARAM_SELECTIVE_UPLOAD) == 1; }
			set { SetIntParameter(C_PARAM_SELECTIVE_UPLOAD, value ? 1 : 0); }
		}

		/// <summary>How the programs are downloaded: a module each, or merged into a template.</summary>
		public EnumOlpUtilDownloadOptionScheduleType DownOptionScheduleType
		{
			get { return GetEnumParameter(C_PARAM_DOWN_SCHEDULE_TYPE, EnumOlpUtilDownloadOptionScheduleType.Mod); }
			set { SetStringParameter(C_PARAM_DOWN_SCHEDULE_TYPE, value.ToString()); }
		}

		/// <summary>The RRS debug output of the simulation.</summary>
		public TxRRSDebugOption RrsDebugMode
		{
			get { return GetEnumParameter(C_PARAM_RRS_DEBUG_MODE, TxRRSDebugOption.Off); }
			set { SetStringParameter(C_PARAM_RRS_DEBUG_MODE, value.ToString()); }
		}

		/// <summary>The tip wear offset (mm) the simulation applies to the TCP; 0 for none.</summary>
		public int TipWearOffset
		{
			get
			{
				int i = GetIntParameter(C_PARAM_TIP_WEAR_OFFSET);
				return i == COlpUtilMisc.C_INT_UNINITIALIZED ? 0 : i;
			}
			set { SetIntParameter(C_PARAM_TIP_WEAR_OFFSET, value); }
		}

		public override bool SimOptionSkipWeldSimulation
		{
			get { return GetIntParameter(C_PARAM_SIM_SKIP_WELD) == 1; }
			set { SetIntParameter(C_PARAM_SIM_SKIP_WELD, value ? 1 : 0); }
		}

		/// <summary>The folder the user last picked a robot backup from.</summary>
		public string LastSelectedRobotBackupFolder
		{
			get { return GetStringParameter(C_PARAM_LAST_BACKUP_FOLDER); }
			set { SetStringParameter(C_PARAM_LAST_BACKUP_FOLDER, value); }
		}

		/// <summary>The arc data structure the user selected (null: none, the arc data can't be edited).</summary>
		public string SelectedArcDataStructure
		{
			get { return GetStringParameter(C_PARAM_ARC_DATA_STRUCTURE); }
			set { SetStringParameter(C_PARAM_ARC_DATA_STRUCTURE, value); }
		}

		/// <summary>
		/// How the simulation reaches the robot's virtual controller: the server type, the host name and port of its
		/// service, and the routine the program pointer is set to when no program is simulated.
		/// </summary>
		internal tGalleTorVrcConnectionSettings VrcConnectionSettings
		{
			get
			{
				int iPort = GetIntParameter(C_PARAM_VRC_PORT_NUMBER);
				return new tGalleTorVrcConnectionSettings(
					GetEnumParameter(C_PARAM_VRC_SERVER_TYPE, EnumGalleTorVrcConnectionServerType.STANDALONE_REAL_TIME),
					GetStringParameter(C_PARAM_VRC_HOST_NAME) ?? C_STR_DEFAULT_VRC_HOST_NAME,
					iPort == COlpUtilMisc.C_INT_UNINITIALIZED ? 0 : iPort,
					GetStringParameter(C_PARAM_VRC_PROGRAM_POINTER));
			}
			set
			{
				SetStringParameter(C_PARAM_VRC_SERVER_TYPE, COlpUtilMisc.GetDescription(value.ServerType));
				SetStringParameter(C_PARAM_VRC_HOST_NAME, value.HostName);
				SetIntParameter(C_PARAM_VRC_PORT_NUMBER, value.PortNumber);
				SetStringParameter(C_PARAM_VRC_PROGRAM_POINTER, string.IsNullOrEmpty(value.ProgramPointer) ? null : value.ProgramPointer);
			}
		}

		/// <summary>The robot's mechanism name in the virtual controller (by default the robot's name).</summary>
		public string VrcName
		{
			get { return GetStringParameter(C_PARAM_VRC_NAME) ?? Name; }
			set { SetStringParameter(C_PARAM_VRC_NAME, value); }
		}

		/// <summary>The virtual controller's task that runs the robot's program.</summary>
		public string VrcTaskName
		{
			get { return GetStringParameter(C_PARAM_VRC_TASK_NAME) ?? C_STR_DEFAULT_VRC_TASK_NAME; }
			set { SetStringParameter(C_PARAM_VRC_TASK_NAME, value); }
		}

		public bool UpdateLocalMotionData { get { return GetUpdateLocal("MOTION"); } set { SetUpdateLocal("MOTION", value); } }
		public bool UpdateLocalToolData { get { return GetUpdateLocal("TOOL"); } set { SetUpdateLocal("TOOL", value); } }
		public bool UpdateLocalWobjData { get { return GetUpdateLocal("WOBJ"); } set { SetUpdateLocal("WOBJ", value); } }
		public bool UpdateLocalProcessData { get { return GetUpdateLocal("PROCESS"); } set { SetUpdateLocal("PROCESS", value); } }
		public bool UpdateLocalCustomData { get { return GetUpdateLocal("CUSTOM"); } set { SetUpdateLocal("CUSTOM", value); } }
		public bool UpdateLocalLoadData { get { return GetUpdateLocal("LOAD"); } set { SetUpdateLocal("LOAD", value); } }

		/// <summary>The RAPID text of the robot's local data definitions.</summary>
		public string LocalDataDefinitions
		{
			get { return GetStringParameter(C_PARAM_LOCAL_DATA_DEFINITIONS); }
			set { SetStringParameter(C_PARAM_LOCAL_DATA_DEFINITIONS, value); }
		}

		/// <summary>The data files the user uploaded explicitly, besides those of the robot's folder.</summary>
		public override StringCollection ExplicitelyUploadedDataDefinitionFiles
		{
			get
			{
				string s = GetStringParameter(C_PARAM_EXPLICIT_DATA_FILES);
				StringCollection files = new StringCollection();
				if (!string.IsNullOrEmpty(s)) files.AddRange(s.Split('|'));
				return files;
			}
			set
			{
				string[] files = new string[value == null ? 0 : value.Count];
				if (value != null) value.CopyTo(files, 0);
				SetStringParameter(C_PARAM_EXPLICIT_DATA_FILES, files.Length == 0 ? null : string.Join("|", files));
			}
		}

		/// <summary>The robot's private folder (its folder in the study).</summary>
		public string PrivateFolder
		{
			get { return Robot.RobotPathName; }
		}

		/// <summary>The folder of the robot's system (data) files: SystemFiles in the robot's folder.</summary>
		public string SystemFilesPrivateFolder
		{
			get { return PrivateFolder == null ? null : Path.Combine(PrivateFolder, C_STR_SYSTEM_FILES_FOLDER); }
		}

		/// <summary>The RCS module is used for simulation only (the robot's RCS decoupling setting).</summary>
		public bool IsRCSTurnedOffForNonSimulationActions()
		{
			return GetIntParameter(C_PARAM_RCS_TURNED_OFF) == 1;
		}

		public string SeamDataTypeName { get { return CGalleTorConst.C_STR_SEAMDATA; } }
		public string WeldDataTypeName { get { return CGalleTorConst.C_STR_WELDDATA; } }
		public string WeaveDataTypeName { get { return CGalleTorConst.C_STR_WEAVEDATA; } }
		#endregion

		#region Controller
		/// <summary>The version of the robot's controller (RCS) module, as the module states it.</summary>
		public string RcsVersionString
		{
			get
			{
				try
				{
					return RrsServicesProvider.GetRCSData(TxRRSStorageType.TxRRS_CELL, C_PARAM_RCS_VERSION).Contents.Trim();
				}
				catch (TxRRSException)
				{
					return null;
				}
			}
		}

		/// <summary>The controller version of the RCS module; false if it is unknown.</summary>
		public bool GetRcsVersion(out EnumGalleTorControllerVersion version)
		{
			version = EnumGalleTorControllerVersion.RW60;
			string sVersion = RcsVersionString;
			if (string.IsNullOrEmpty(sVersion)) return false;
			foreach (EnumGalleTorControllerVersion v in Enum.GetValues(typeof(EnumGalleTorControllerVersion)))
			{
				string sDesc = COlpUtilMisc.GetDescription(v);
				if (sDesc == sVersion || sDesc.Split(' ')[0] == sVersion.Split(' ')[0])
				{
					version = v;
					return true;
				}
			}
			return false;
		}

		/// <summary>Stops the robot's controller (RCS) module; RestartRcs starts it again.</summary>
		public void TerminateRcs()
		{
			RrsServicesProvider.Terminate();
		}

		/// <summary>The robot's conveyors, as the package's conveyors (their frames are the mechanical units').</summary>
		public new CApGalleTorConveyor[] Conveyors
		{
			get { return Array.ConvertAll(base.Conveyors, c => new CApGalleTorConveyor(c)); }
		}

		/// <summary>The robot's first conveyor; null if it has none.</summary>
		public CApGalleTorConveyor FirstConveyor
		{
			get { return NumConveyors > 0 ? Conveyors[0] : null; }
		}

		/// <summary>The mechanical units of the controller, mapped to the study's devices.</summary>
		public CApGalleTorMechanicalUnitHandler MechanicalUnitHandler
		{
			get
			{
				if (m_mechanicalUnitHandler == null)
				{
					m_mechanicalUnitHandler = new CApGalleTorMechanicalUnitHandler(this);
				}
				return m_mechanicalUnitHandler;
			}
		}

		/// <summary>Maps the mechanical units again to the robot's external axes (after axes were added or removed).</summary>
		public void RefreshExternalAxesInfo()
		{
			MechanicalUnitHandler.Init();
		}
		#endregion

		#region Data registry
		/// <summary>Reads (once) the data of the robot's data files and its local data definitions.</summary>
		private void EnsureDataRead()
		{
			if (!m_bDataRead)
			{
				m_bDataRead = true;
				ReadAllLibDataFiles();
				ReadLocalDataDefinitions();
			}
		}

		/// <summary>
		/// Reads the data declared in the robot's data files: the system modules (.sys) of the robot's folder and the
		/// files uploaded explicitly (a file listed without folder is one of the robot's system files folder).
		/// </summary>
		public void ReadAllLibDataFiles()
		{
			m_bDataRead = true;
			m_libData.Clear();
			ArrayList all = new ArrayList();
			string sFolder = Robot.RobotPathName;
			if (sFolder != null && Directory.Exists(sFolder))
			{
				string[] files = Directory.GetFiles(sFolder, "*.sys");
				Array.Sort(files, StringComparer.OrdinalIgnoreCase);
				foreach (string file in files)
				{
					ReadDataDefinitions(file, ref all, true, true);
				}
			}
			foreach (string sListedFile in ExplicitelyUploadedDataDefinitionFiles)
			{
				string file = Path.IsPathRooted(sListedFile) || SystemFilesPrivateFolder == null ? sListedFile : Path.Combine(SystemFilesPrivateFolder, sListedFile);
				if (!File.Exists(file))
				{
					App.ReportError("CANNOT_OPEN_FILE_FOR_READING", file);
				}
				ReadDataDefinitions(file, ref all, true, true);
			}
			foreach (CApGalleTorData data in all)
			{
				m_libData.Add(data);
			}
		}

		/// <summary>Reads the robot's local data definitions (data without module).</summary>
		public void ReadLocalDataDefinitions()
		{
			m_bDataRead = true;
			m_localData.Clear();
			ArrayList all = new ArrayList();
			ParseDataDefinitions(LocalDataDefinitions, string.Empty, ref all, true, true);
			foreach (CApGalleTorData data in all)
			{
				m_localData.Add(data);
			}
		}

		/// <summary>Reads the data files and the local data definitions again.</summary>
		public void ReloadDataDefinitions()
		{
			ReadAllLibDataFiles();
			ReadLocalDataDefinitions();
		}

		/// <summary>
		/// Tells the other applications' robots of this host robot that its data definitions changed: each reads
		/// them again when next asked for data.
		/// </summary>
		public void NotifyAllApplicationsToReloadDataDefinitions()
		{
			s_dataDefinitionsReloadListeners.RemoveAll(r => !r.IsAlive);
			foreach (WeakReference listener in s_dataDefinitionsReloadListeners)
			{
				CApGalleTorRobot other = listener.Target as CApGalleTorRobot;
				if (other != null && other != this && other.Robot == Robot) other.m_bDataRead = false;
			}
		}

		/// <summary>This robot is no longer told when the data definitions change.</summary>
		public void UnRegisterToDataDefinitionsReloadNotification()
		{
			s_dataDefinitionsReloadListeners.RemoveAll(r => !r.IsAlive || r.Target == this);
		}

		/// <summary>
		/// Reads the RAPID data declarations of a file and adds each, built as the class of its type, to the list.
		/// </summary>
		/// <param name="file">the RAPID module (nothing is read from a missing file; its readers report it)</param>
		/// <param name="dataList">the list the data is added to</param>
		/// <param name="filterDupsByName">a data whose name is already in the list is not added</param>
		/// <param name="dontParseLocalSym">the data declared inside routines is not read</param>
		public void ReadDataDefinitions(string file, ref ArrayList dataList, bool filterDupsByName, bool dontParseLocalSym)
		{
			if (dataList == null) dataList = new ArrayList();
			if (file == null || !File.Exists(file))
			{
				return;
			}
			string sContents = File.ReadAllText(file);
			Match match = C_REGEX_MODULE_NAME.Match(sContents);
			string sModule = match.Success ? match.Groups[1].Value : Path.GetFileNameWithoutExtension(file);
			ParseDataDefinitions(sContents, sModule, ref dataList, filterDupsByName, dontParseLocalSym);
		}

		/// <summary>Parses the data declarations of a RAPID text.</summary>
		private void ParseDataDefinitions(string sContents, string sModule, ref ArrayList dataList, bool filterDupsByName, bool dontParseLocalSym)
		{
			if (string.IsNullOrEmpty(sContents)) return;
			bool bInRoutine = false;
			StringBuilder declaration = null;
			foreach (string sRawLine in sContents.Replace("\r", "").Split('\n'))
			{
				string sLine = sRawLine.Trim();
				if (declaration != null)
				{
					declaration.Append(sLine);
					if (IsDeclarationComplete(declaration.ToString()))
					{
						AddData(declaration.ToString(), sModule, dataList, filterDupsByName);
						declaration = null;
					}
					continue;
				}
				if (C_REGEX_ROUTINE_START.IsMatch(sLine)) { bInRoutine = true; continue; }
				if (C_REGEX_ROUTINE_END.IsMatch(sLine)) { bInRoutine = false; continue; }
				if (bInRoutine && dontParseLocalSym) continue;
				if (!C_REGEX_DATA_DECLARATION_START.IsMatch(sLine)) continue;
				if (IsDeclarationComplete(sLine))
				{
					AddData(sLine, sModule, dataList, filterDupsByName);
				}
				else
				{
					declaration = new StringBuilder(sLine);
				}
			}
		}

		/// <summary>A declaration is complete at its ';' outside quotes.</summary>
		private static bool IsDeclarationComplete(string sDeclaration)
		{
			bool bInQuotes = false;
			foreach (char c in sDeclaration)
			{
				if (c == '"') bInQuotes = !bInQuotes;
				else if (c == ';' && !bInQuotes) return true;
			}
			return false;
		}

		private void AddData(string sDeclaration, string sModule, ArrayList dataList, bool filterDupsByName)
		{
			CApGalleTorData data;
			try
			{
				data = CreateData(sDeclaration, sModule);
			}
			catch (COlpUtilWrongStringFormatException)
			{
				App.ReportError("UP_INVALID_DATA_DEFINITION", "data", sDeclaration);
				return;
			}
			if (data == null) return;
			if (filterDupsByName)
			{
				foreach (CApGalleTorData other in dataList)
				{
					if (string.Equals(other.Name, data.Name, StringComparison.OrdinalIgnoreCase)) return;
				}
			}
			dataList.Add(data);
		}

		/// <summary>Builds a RAPID data declaration as the class of its type; null for a type the package does not handle.</summary>
		public CApGalleTorData CreateData(string sDeclaration, string sModule)
		{
			Match match = C_REGEX_DATA_DECLARATION_START.Match(sDeclaration);
			if (!match.Success) return null;
			string sType = match.Groups[4].Value.ToLowerInvariant();
			bool bArray = Regex.IsMatch(sDeclaration, @"^[^:]*\w+\s*\{");
			if (bArray)
			{
				switch (sType)
				{
					case CGalleTorConst.C_STR_STRINGDATA: return new CApGalleTorStringDataArray(sDeclaration, sModule, App);
					case CGalleTorConst.C_STR_LISTITEMDATA: return new CApGalleTorListitemDataArray(sDeclaration, sModule, App);
					case CGalleTorConst.C_STR_BRUSHDATA: return new CApGalleTorBrushDataArray(sDeclaration, sModule, App);
					default: return null;
				}
			}
			switch (sType)
			{
				case CGalleTorConst.C_STR_SPEEDDATA: return new CApGalleTorSpeedData(sDeclaration, sModule, App);
				case CGalleTorConst.C_STR_ZONEDATA: return new CApGalleTorZoneData(sDeclaration, sModule, App);
				case CGalleTorConst.C_STR_TOOLDATA: return new CApGalleTorToolData(sDeclaration, sModule, App);
				case CGalleTorConst.C_STR_WOBJDATA: return new CApGalleTorWobjData(sDeclaration, sModule, App);
				case CGalleTorConst.C_STR_LOADDATA: return new CApGalleTorLoadData(sDeclaration, sModule, App);
				case CGalleTorConst.C_STR_TRIGGDATA: return new CApGalleTorTriggData(sDeclaration, sModule, App);
				case CGalleTorConst.C_STR_JOINTTARGET: return new CApGalleTorJointTargetData(sDeclaration, sModule, App);
				case CGalleTorConst.C_STR_ROBTARGET: return new CApGalleTorRobTargetData(sDeclaration, sModule, App);
				case CGalleTorConst.C_STR_NUMDATA: return new CApGalleTorNumData(sDeclaration, sModule, App);
				case CGalleTorConst.C_STR_STRINGDATA: return new CApGalleTorStringData(sDeclaration, sModule, App);
				case CGalleTorConst.C_STR_LISTITEMDATA: return new CApGalleTorListitemData(sDeclaration, sModule, App);
				case CGalleTorConst.C_STR_SPOTDATA: return new CApGalleTorSpotData(sDeclaration, sModule, App);
				case CGalleTorConst.C_STR_GUNDATA:
					if (SpotWareType == EnumGalleTorSpotWareType.STANDARD)
						return new CApGalleTorGunData(sDeclaration, sModule, App);
					return new CApGalleTorSoftEqGunData(sDeclaration, sModule, App);
				case CGalleTorConst.C_STR_BEADDATA: return new CApGalleTorBeadData(sDeclaration, sModule, App);
				case CGalleTorConst.C_STR_BRUSHDATA: return new CApGalleTorBrushData(sDeclaration, sModule, App);
			}
			if (sType == SeamDataTypeName) return new CApGalleTorSeamData(sDeclaration, sModule, App);
			if (sType == WeldDataTypeName) return new CApGalleTorWeldData(sDeclaration, sModule, App);
			if (sType == WeaveDataTypeName) return new CApGalleTorWeaveData(sDeclaration, sModule, App);
			if (GetCustomDataTypeByName(sType) != null) return new CApGalleTorCustomData(sDeclaration, sModule, false, App);
			return null;
		}

		/// <summary>Adds a data to the local data definitions, replacing a local data of that name.</summary>
		public void AddLocalData(CApGalleTorData data)
		{
			EnsureDataRead();
			if (data == null) return;
			RemoveLocalData(data.Name);
			CApGalleTorData local = CreateData(data.ToString(), string.Empty) ?? data;
			m_localData.Add(local);
			WriteLocalDataDefinitions();
		}

		/// <summary>Adds data read from a file to the local data; returns the errors (data already defined).</summary>
		public StringCollection AddAdditionalLocalData(ArrayList dataList)
		{
			StringCollection errors = new StringCollection();
			foreach (CApGalleTorData data in dataList)
			{
				if (GetDataByName(data.Name) != null)
				{
					errors.Add(string.Format("{0} {1} is already defined", data.DataType, data.Name));
					continue;
				}
				AddLocalData(data);
			}
			return errors;
		}

		/// <summary>Removes a local data; true if there was one of that name.</summary>
		public bool RemoveLocalDataByName(string sName)
		{
			EnsureDataRead();
			// a decorated name names the data of a module, never a local data
			bool bRemoved = CApGalleTorData.StripOffModuleName(sName) == sName.Trim() && RemoveLocalData(sName.Trim());
			if (bRemoved) WriteLocalDataDefinitions();
			return bRemoved;
		}

		private bool RemoveLocalData(string sName)
		{
			return m_localData.RemoveAll(d => string.Equals(d.Name, sName, StringComparison.OrdinalIgnoreCase)) > 0;
		}

		private void WriteLocalDataDefinitions()
		{
			StringBuilder sb = new StringBuilder();
			foreach (CApGalleTorData data in m_localData)
			{
				sb.AppendLine(data.ToString());
			}
			LocalDataDefinitions = sb.ToString();
		}

		/// <summary>
		/// A data of the robot by its name: local data first, then the data files'; a decorated name (name (module))
		/// names the data of that module.
		/// </summary>
		public CApGalleTorData GetDataByName(string sName)
		{
			if (string.IsNullOrEmpty(sName)) return null;
			EnsureDataRead();
			string sPlainName = CApGalleTorData.StripOffModuleName(sName);
			bool bDecorated = sPlainName != sName.Trim();
			foreach (List<CApGalleTorData> list in new[] { m_localData, m_libData })
			{
				foreach (CApGalleTorData data in list)
				{
					if (string.Equals(data.Name, sPlainName, StringComparison.OrdinalIgnoreCase)
						&& (!bDecorated || string.Equals(data.DecoratedName, sName.Trim(), StringComparison.OrdinalIgnoreCase))) return data;
				}
			}
			return null;
		}

		private T GetDataByName<T>(string sName) where T : CApGalleTorData
		{
			return GetDataByName(sName) as T;
		}

		public CApGalleTorSpeedData GetSpeedDataByName(string sName) { return GetDataByName<CApGalleTorSpeedData>(sName); }
		public CApGalleTorZoneData GetZoneDataByName(string sName) { return GetDataByName<CApGalleTorZoneData>(sName); }
		public CApGalleTorToolData GetToolDataByName(string sName) { return GetDataByName<CApGalleTorToolData>(sName); }
		public CApGalleTorWobjData GetWobjDataByName(string sName) { return GetDataByName<CApGalleTorWobjData>(sName); }
		public CApGalleTorLoadData GetLoadDataByName(string sName) { return GetDataByName<CApGalleTorLoadData>(sName); }
		public CApGalleTorTriggData GetTriggDataByName(string sName) { return GetDataByName<CApGalleTorTriggData>(sName); }
		public CApGalleTorSpotData GetSpotDataByName(string sName) { return GetDataByName<CApGalleTorSpotData>(sName); }
		public CApGalleTorGunData GetGunDataByName(string sName) { return GetDataByName<CApGalleTorGunData>(sName); }
		public CApGalleTorBeadData GetBeadDataByName(string sName) { return GetDataByName<CApGalleTorBeadData>(sName); }
		public CApGalleTorSeamData GetSeamDataByName(string sName) { return GetDataByName<CApGalleTorSeamData>(sName); }
		public CApGalleTorWeldData GetWeldDataByName(string sName) { return GetDataByName<CApGalleTorWeldData>(sName); }
		public CApGalleTorWeaveData GetWeaveDataByName(string sName) { return GetDataByName<CApGalleTorWeaveData>(sName); }
		public CApGalleTorRobTargetData GetRobTargetDataByName(string sName) { return GetDataByName<CApGalleTorRobTargetData>(sName); }
		public CApGalleTorJointTargetData GetJointTargetDataByName(string sName) { return GetDataByName<CApGalleTorJointTargetData>(sName); }
		public CApGalleTorBrushDataArray GetBrushDataArrayByName(string sName) { return GetDataByName<CApGalleTorBrushDataArray>(sName); }
		public CApGalleTorStringDataArray GetStringDataArrayByName(string sName) { return GetDataByName<CApGalleTorStringDataArray>(sName); }
		public CApGalleTorListitemDataArray GetListitemDataArrayByName(string sName) { return GetDataByName<CApGalleTorListitemDataArray>(sName); }

		private ArrayList GetAllAvailableData<T>() where T : CApGalleTorData
		{
			EnsureDataRead();
			ArrayList res = new ArrayList();
			foreach (List<CApGalleTorData> list in new[] { m_localData, m_libData })
			{
				foreach (CApGalleTorData data in list)
				{
					if (data is T) res.Add(data);
				}
			}
			return res;
		}

		private StringCollection GetAllAvailableDataNames<T>() where T : CApGalleTorData
		{
			StringCollection res = new StringCollection();
			foreach (CApGalleTorData data in GetAllAvailableData<T>())
			{
				res.Add(data.DecoratedName);
			}
			return res;
		}

		public ArrayList GetAllAvailableSpeedData() { return GetAllAvailableData<CApGalleTorSpeedData>(); }
		public ArrayList GetAllAvailableZoneData() { return GetAllAvailableData<CApGalleTorZoneData>(); }
		public ArrayList GetAllAvailableToolData() { return GetAllAvailableData<CApGalleTorToolData>(); }
		public ArrayList GetAllAvailableWobjData() { return GetAllAvailableData<CApGalleTorWobjData>(); }
		public ArrayList GetAllAvailableLoadData() { return GetAllAvailableData<CApGalleTorLoadData>(); }
		public ArrayList GetAllAvailableGunData() { return GetAllAvailableData<CApGalleTorGunData>(); }
		public ArrayList GetAllAvailableSpotData() { return GetAllAvailableData<CApGalleTorSpotData>(); }
		public StringCollection GetAllAvailableSpeedDataNames() { return GetAllAvailableDataNames<CApGalleTorSpeedData>(); }
		public StringCollection GetAllAvailableZoneDataNames() { return GetAllAvailableDataNames<CApGalleTorZoneData>(); }
		public StringCollection GetAllAvailableToolDataNames() { return GetAllAvailableDataNames<CApGalleTorToolData>(); }
		public StringCollection GetAllAvailableWobjDataNames() { return GetAllAvailableDataNames<CApGalleTorWobjData>(); }
		public StringCollection GetAllAvailableLoadDataNames() { return GetAllAvailableDataNames<CApGalleTorLoadData>(); }
		public StringCollection GetAllAvailableGunDataNames() { return GetAllAvailableDataNames<CApGalleTorGunData>(); }
		public StringCollection GetAllAvailableSpotDataNames() { return GetAllAvailableDataNames<CApGalleTorSpotData>(); }
		public StringCollection GetAllAvailableTriggDataNames() { return GetAllAvailableDataNames<CApGalleTorTriggData>(); }
		public StringCollection GetAllAvailableBeadDataNames() { return GetAllAvailableDataNames<CApGalleTorBeadData>(); }
		public StringCollection GetAllAvailableSeamDataNames() { return GetAllAvailableDataNames<CApGalleTorSeamData>(); }
		public StringCollection GetAllAvailableWeldDataNames() { return GetAllAvailableDataNames<CApGalleTorWeldData>(); }
		public StringCollection GetAllAvailableWeaveDataNames() { return GetAllAvailableDataNames<CApGalleTorWeaveData>(); }

		/// <summary>The decorated names of the robot's data of a custom (or arc) data type.</summary>
		public StringCollection GetAllAvailableCustomDataNames(string sDataType)
		{
			StringCollection res = new StringCollection();
			foreach (CApGalleTorData data in GetAllAvailableData<CApGalleTorData>())
			{
				if (string.Equals(data.DataType, sDataType, StringComparison.OrdinalIgnoreCase)) res.Add(data.DecoratedName);
			}
			return res;
		}

		/// <summary>
		/// The names of the custom data types the robot supports: the arc data types are the standard ones, the custom
		/// ones are those of the data types file (see GetCustomDataTypeByName).
		/// </summary>
		public StringCollection GetSupportedCustomDataTypes(EnumGalleTorCustomDataType type)
		{
			StringCollection res = new StringCollection();
			if (type != EnumGalleTorCustomDataType.CUSTOM) res.AddRange(new[] { SeamDataTypeName, WeldDataTypeName, WeaveDataTypeName });
			if (type != EnumGalleTorCustomDataType.STANDARD)
			{
				EnsureDataTypesRead();
				foreach (string sName in m_customDataTypes.Keys) res.Add(sName);
			}
			return res;
		}

		/// <summary>The arc data structures the user can select: those of the data types file.</summary>
		public StringCollection AvailableArcDataStructures
		{
			get
			{
				EnsureDataTypesRead();
				StringCollection res = new StringCollection();
				foreach (string sName in m_arcDataStructures.Keys) res.Add(sName);
				return res;
			}
		}

		/// <summary>
		/// The data type of that name: seamdata, welddata and weavedata as the selected arc data structure defines them,
		/// a custom type as the data types file does; null if there is none.
		/// </summary>
		public CApGalleTorCustomDataType GetCustomDataTypeByName(string sName)
		{
			if (string.IsNullOrEmpty(sName)) return null;
			EnsureDataTypesRead();
			Dictionary<string, CApGalleTorCustomDataType> arcTypes;
			CApGalleTorCustomDataType type;
			string sStructure = SelectedArcDataStructure;
			if (sStructure != null && m_arcDataStructures.TryGetValue(sStructure, out arcTypes) && arcTypes.TryGetValue(sName, out type)) return type;
			return m_customDataTypes.TryGetValue(sName, out type) ? type : null;
		}

		/// <summary>Reads the data types file once: the robot's folder's, else the package's (beside its assembly).</summary>
		private void EnsureDataTypesRead()
		{
			if (m_customDataTypes != null) return;
			m_arcDataStructures = new Dictionary<string, Dictionary<string, CApGalleTorCustomDataType>>(StringComparer.OrdinalIgnoreCase);
			m_customDataTypes = new Dictionary<string, CApGalleTorCustomDataType>(StringComparer.OrdinalIgnoreCase);
			string sPackageFolder = Path.GetDirectoryName(new Uri(typeof(CApGalleTorRobot).Assembly.CodeBase).LocalPath);
			foreach (string sFolder in new[] { PrivateFolder, sPackageFolder })
			{
				if (sFolder == null || !File.Exists(Path.Combine(sFolder, C_STR_DATA_TYPES_FILE))) continue;
				try
				{
					CApGalleTorCustomDataType.ReadDefinitionFile(Path.Combine(sFolder, C_STR_DATA_TYPES_FILE), m_arcDataStructures, m_customDataTypes);
				}
				catch (System.Xml.XmlException x)
				{
					App.ReportError("ABB_INVALID_DATA_TYPES_FILE", Path.Combine(sFolder, C_STR_DATA_TYPES_FILE), x.Message);
				}
				return;
			}
		}

		/// <summary>The robot's num data that are not LOCAL to their module.</summary>
		public ArrayList GetAllAvailableGlobalNumData()
		{
			return GetAllAvailableGlobalData<CApGalleTorNumData>();
		}

		/// <summary>The robot's string data that are not LOCAL to their module.</summary>
		public ArrayList GetAllAvailableGlobalStringData()
		{
			return GetAllAvailableGlobalData<CApGalleTorStringData>();
		}

		private ArrayList GetAllAvailableGlobalData<T>() where T : CApGalleTorData
		{
			ArrayList res = new ArrayList();
			foreach (CApGalleTorData data in GetAllAvailableData<T>())
			{
				if (!data.LocalFlag) res.Add(data);
			}
			return res;
		}
		#endregion

		#region Global variables
		/// <summary>A variable the robot's tasks share: its name, its type and its value as RAPID text.</summary>
		public class CGlobalVarData
		{
			public CGlobalVarData(string sName, EnumOlpUtilExpressionType type, string sStringVal)
			{
				Name = sName;
				Type = type;
				StringVal = sStringVal;
			}

			public string Name { get; private set; }
			public EnumOlpUtilExpressionType Type { get; private set; }
			public string StringVal { get; private set; }
		}

		/// <summary>
		/// The variables the robot's tasks share: its PERS data (neither LOCAL nor TASK), num and string data by
		/// value, the others by their RAPID value.
		/// </summary>
		public List<CGlobalVarData> AllGlobalVariables
		{
			get
			{
				List<CGlobalVarData> res = new List<CGlobalVarData>();
				foreach (CApGalleTorData data in GetAllAvailableData<CApGalleTorData>())
				{
					if (data.DeclRange != EnumGalleTorDataDeclarationRange.PERS) continue;
					if (data is CApGalleTorNumData) res.Add(new CGlobalVarData(data.Name, EnumOlpUtilExpressionType.NUM, data.DataDefinition));
					else if (data is CApGalleTorStringData) res.Add(new CGlobalVarData(data.Name, EnumOlpUtilExpressionType.STRING, ((CApGalleTorStringData)data).Value));
					else res.Add(new CGlobalVarData(data.Name, EnumOlpUtilExpressionType.DATA, data.DataDefinition));
				}
				return res;
			}
		}
		#endregion

		#region Device mapping
		/// <summary>The data mapped to a gun or a gripper.</summary>
		public ArrayList DataWithDeviceMappings
		{
			get
			{
				ArrayList res = new ArrayList();
				foreach (CApGalleTorData data in GetAllAvailableData<CApGalleTorData>())
					if (GetGunMappedToData(data) != null || GetGripperMappedToData(data) != null) res.Add(data);
				return res;
			}
		}

		public ITxGun GetGunMappedToData(CApGalleTorData data)
		{
			return data == null ? null : GetObjParameter(string.Format(C_PARAM_GUN_MAPPING_FMT, data.Name)) as ITxGun;
		}

		public ITxGripper GetGripperMappedToData(CApGalleTorData data)
		{
			return data == null ? null : GetObjParameter(string.Format(C_PARAM_GRIPPER_MAPPING_FMT, data.Name)) as ITxGripper;
		}

		public void SetGunMappingToData(string sDataName, ITxGun gun)
		{
			SetObjParameter(string.Format(C_PARAM_GUN_MAPPING_FMT, sDataName), gun);
		}

		public void SetGripperMappingToData(string sDataName, ITxGripper gripper)
		{
			SetObjParameter(string.Format(C_PARAM_GRIPPER_MAPPING_FMT, sDataName), gripper);
		}
		#endregion

		#region Frames
		/// <summary>The tool data whose frame the location uses.</summary>
		public CApGalleTorToolData GetToolDataByWorkToolOrFrame(COlpUtilWorkToolOrFrame workToolOrFrame)
		{
			if (workToolOrFrame == null) return null;
			foreach (KeyValuePair<string, TxFrame> entry in m_toolFrames)
			{
				if (entry.Value == workToolOrFrame.Frame) return GetToolDataByName(entry.Key);
			}
			return null;
		}

		/// <summary>The wobj data whose object frame the location uses.</summary>
		public CApGalleTorWobjData GetWobjDataByObjectFrame(TxFrame frame)
		{
			if (frame == null) return null;
			foreach (KeyValuePair<string, TxFrame> entry in m_objectFrames)
			{
				if (entry.Value == frame) return GetWobjDataByName(entry.Key);
			}
			return null;
		}

		/// <summary>
		/// The frame of a tool data: on the flange for a robot-held tool, else (stationary tool) in the world frame.
		/// </summary>
		public COlpUtilWorkToolOrFrame GetCreateToolFrame(CApGalleTorToolData toolData)
		{
			if (toolData == null) return null;
			TxFrame frame = FindDataFrame(m_toolFrames, toolData.Name, toolData.Name);
			if (frame == null)
			{
				frame = new TxFrame(toolData.Name);
				m_toolFrames[toolData.Name] = frame;
			}
			ITxLocatableObject reference = toolData.RobotHold ? Robot.Flange : RrsWorldFrame;
			frame.Detach();
			frame.AbsoluteLocation = reference.AbsoluteLocation * toolData.Tcp;
			if (toolData.RobotHold) frame.AttachTo(reference);
			return new COlpUtilWorkToolOrFrame(this, frame);
		}

		/// <summary>The frame of a tool data as it stands; created (at the data's value) when missing.</summary>
		public COlpUtilWorkToolOrFrame GetToolFrame(CApGalleTorToolData toolData)
		{
			TxFrame frame = toolData == null ? null : FindDataFrame(m_toolFrames, toolData.Name, toolData.Name);
			if (frame != null && frame.IsValid()) return new COlpUtilWorkToolOrFrame(this, frame);
			return GetCreateToolFrame(toolData);
		}

		/// <summary>The object frame of a wobj data moves with a mechanical unit (ufprog FALSE, ufmec set).</summary>
		public bool IsMovingObjectFrame(CApGalleTorWobjData wobjData)
		{
			return wobjData != null && !wobjData.UfProg && !string.IsNullOrEmpty(wobjData.UfMec);
		}

		/// <summary>The user frame of a wobj data: in the world frame, or on the flange for a robot-held wobj.</summary>
		public TxFrame GetCreateUserFrame(CApGalleTorWobjData wobjData)
		{
			if (wobjData == null) return null;
			TxFrame frame = FindDataFrame(m_userFrames, wobjData.Name, string.Format(C_STR_USER_FRAME_FMT, wobjData.Name));
			if (frame == null)
			{
				frame = new TxFrame(string.Format(C_STR_USER_FRAME_FMT, wobjData.Name));
				m_userFrames[wobjData.Name] = frame;
			}
			ITxLocatableObject reference = wobjData.RobotHold ? Robot.Flange : RrsWorldFrame;
			frame.Detach();
			frame.AbsoluteLocation = reference.AbsoluteLocation * wobjData.UFrame;
			frame.AttachTo(reference);
			return frame;
		}

		/// <summary>The object frame of a wobj data: its object frame in its user frame.</summary>
		public TxFrame GetCreateObjectFrame(CApGalleTorWobjData wobjData)
		{
			if (wobjData == null) return null;
			TxFrame userFrame = GetCreateUserFrame(wobjData);
			TxFrame frame = FindDataFrame(m_objectFrames, wobjData.Name, wobjData.Name);
			if (frame == null)
			{
				frame = new TxFrame(wobjData.Name);
				m_objectFrames[wobjData.Name] = frame;
			}
			frame.Detach();
			frame.AbsoluteLocation = userFrame.AbsoluteLocation * wobjData.OFrame;
			frame.AttachTo(userFrame);
			return frame;
		}

		/// <summary>
		/// Creates or moves the frames of the robot's tool and wobj data (tool frames, user and object frames) to their
		/// data's values; a frame deleted from the study is created again.
		/// </summary>
		public void UpdateCellFrames()
		{
			foreach (Dictionary<string, TxFrame> frames in new[] { m_toolFrames, m_userFrames, m_objectFrames })
			{
				foreach (string sName in new List<string>(frames.Keys))
				{
					if (!frames[sName].IsValid()) frames.Remove(sName);
				}
			}
			UpdateDataFrames(true);
		}

		/// <summary>Moves the existing frames of the robot's tool and wobj data to their data's values; none is created.</summary>
		public void MoveExistingSystemFrames()
		{
			UpdateDataFrames(false);
		}

		/// <summary>Creates (bCreate) or moves the frames of the tool and wobj data the robot's data names.</summary>
		private void UpdateDataFrames(bool bCreate)
		{
			foreach (CApGalleTorToolData toolData in GetAllAvailableToolData())
			{
				if (GetToolDataByName(toolData.Name) != toolData) continue;
				if (bCreate || HasValidFrame(m_toolFrames, toolData.Name, toolData.Name)) GetCreateToolFrame(toolData);
			}
			foreach (CApGalleTorWobjData wobjData in GetAllAvailableWobjData())
			{
				if (GetWobjDataByName(wobjData.Name) != wobjData) continue;
				if (bCreate || HasValidFrame(m_objectFrames, wobjData.Name, wobjData.Name)) GetCreateObjectFrame(wobjData);
				else if (HasValidFrame(m_userFrames, wobjData.Name, string.Format(C_STR_USER_FRAME_FMT, wobjData.Name))) GetCreateUserFrame(wobjData);
			}
		}

		private static bool HasValidFrame(Dictionary<string, TxFrame> frames, string sName, string sFrameName)
		{
			TxFrame frame = FindDataFrame(frames, sName, sFrameName);
			return frame != null && frame.IsValid();
		}

		/// <summary>
		/// The frame of a data: the one made for it, else the study's frame of that name (a study saved earlier holds
		/// it), which becomes the data's frame; null when there is none.
		/// </summary>
		private static TxFrame FindDataFrame(Dictionary<string, TxFrame> frames, string sName, string sFrameName)
		{
			TxFrame frame;
			if (frames.TryGetValue(sName, out frame)) return frame;
			foreach (ITxObject o in TxApplication.ActiveDocument.Objects)
			{
				frame = o as TxFrame;
				if (frame != null && frame.IsValid() && string.Equals(frame.Name, sFrameName, StringComparison.OrdinalIgnoreCase))
				{
					frames[sName] = frame;
					return frame;
				}
			}
			return null;
		}

		/// <summary>A frame of the study that is none of the robot's (the editors show the frame being edited with it).</summary>
		public TxFrame CreateDummyFrame(string sName)
		{
			return new TxFrame(sName ?? C_STR_DUMMY_FRAME);
		}

		/// <summary>The base frame of a mechanical unit (created when missing).</summary>
		public TxFrame GetMechanicalUnitBaseFrame(string sMechUnitName)
		{
			return GetCreateSystemFrame(string.Format(C_STR_MECH_UNIT_BASE_FRAME_FMT, sMechUnitName.ToUpperInvariant()));
		}

		/// <summary>The object (moving) frame of a mechanical unit (created when missing).</summary>
		public TxFrame GetMechanicalUnitObjectFrame(string sMechUnitName)
		{
			return GetCreateSystemFrame(string.Format(C_STR_MECH_UNIT_OBJECT_FRAME_FMT, sMechUnitName.ToUpperInvariant()));
		}

		/// <summary>The frame where the controller expects the robot's base, if one was created.</summary>
		public TxFrame GetMadaBaseFrame()
		{
			TxFrame frame;
			return m_systemFrames.TryGetValue(C_STR_MADA_BASE_FRAME, out frame) && frame.IsValid() ? frame : null;
		}

		public TxFrame CreateMadaBaseFrame()
		{
			m_systemFrames.Remove(C_STR_MADA_BASE_FRAME);
			return GetCreateSystemFrame(C_STR_MADA_BASE_FRAME);
		}

		/// <summary>Attaches a system frame to the robot, so that it follows it.</summary>
		public void AttachFrame(TxFrame frame)
		{
			frame.AttachTo(Robot);
		}

		/// <summary>Makes a mechanical unit's object frame the moving frame of its conveyor.</summary>
		public void SetSystemFrameAsConveyorMovingFrame(TxFrame frame, COlpUtilConveyor conveyor)
		{
			if (conveyor == null) return;
			conveyor.TxConveyor.MovingFrame = frame;
			frame.AttachTo(conveyor.TxConveyor);
		}

		private TxFrame GetCreateSystemFrame(string sName)
		{
			TxFrame frame;
			if (!m_systemFrames.TryGetValue(sName, out frame) || !frame.IsValid())
			{
				frame = new TxFrame(sName);
				m_systemFrames[sName] = frame;
			}
			return frame;
		}
		#endregion

		#region Locations
		/// <summary>Operations handed to the package are CApGalleTorRoboticOperation objects.</summary>
		public override void WrapOperation(ref COlpUtilRoboticOperation op)
		{
			if (op != null && !(op is CApGalleTorRoboticOperation))
			{
				op = new CApGalleTorRoboticOperation(op);
			}
		}

		/// <summary>Paint triggers handed to the package are CApGalleTorPaintTrigger objects.</summary>
		public override COlpUtilPaintTrigger WrapTrigger(COlpUtilPaintTrigger trigger)
		{
			return trigger is CApGalleTorPaintTrigger ? trigger : new CApGalleTorPaintTrigger(trigger);
		}

		/// <summary>Locations handed to the package are CApGalleTorLocation objects.</summary>
		public override void WrapLocation(ref COlpUtilLocation loc)
		{
			if (loc != null && !(loc is CApGalleTorLocation))
			{
				loc = new CApGalleTorLocation(loc);
			}
		}

		/// <summary>
		/// Makes a location name a RAPID name: letters, digits and '_', starting with a letter, 32 characters at
		/// most. Reports the change unless bSilent.
		/// </summary>
		public void CheckLocationName(ref string sName, bool bSilent)
		{
			if (sName == null) return;
			string sRapidName = C_REGEX_INVALID_NAME_CHARS.Replace(sName, "_");
			if (sRapidName.Length == 0 || !char.IsLetter(sRapidName[0]))
			{
				sRapidName = string.Format(CGalleTorConst.C_STR_DEFAULT_LOC_NAME_PREFIX_FMT, sRapidName);
			}
			if (sRapidName.Length > C_INT_MAX_RAPID_NAME_LENGTH)
			{
				sRapidName = sRapidName.Substring(0, C_INT_MAX_RAPID_NAME_LENGTH);
			}
			if (sRapidName != sName && !bSilent)
			{
				App.ReportWarning("ABB_LOCATION_NAME_MODIFIED", sName, sRapidName);
			}
			sName = sRapidName;
		}

		/// <summary>The ABB configuration string (cf1,cf4,cf6,cfx) of a location's configuration data.</summary>
		public string ConfigDataToConfigString(CApGalleTorLocation loc, TxRobotConfigurationData confData, string sDefault)
		{
			if (confData == null || string.IsNullOrEmpty(confData.Text)) return sDefault;
			return confData.Text;
		}

		/// <summary>The configuration data of an ABB configuration string.</summary>
		public TxRobotConfigurationData ConfigStringToConfigData(CApGalleTorLocation loc, string sConfig, string sOriginal,
			out bool bLocationNotReachable, out bool bConfigurationDataModified)
		{
			bLocationNotReachable = false;
			bConfigurationDataModified = false;
			return ManualConfigStringToConfigData(sConfig);
		}

		/// <summary>The configuration data of four integers cf1,cf4,cf6,cfx; null if the string is not such.</summary>
		public TxRobotConfigurationData ManualConfigStringToConfigData(string sConfig)
		{
			if (sConfig == null) return null;
			string[] parts = sConfig.Trim('[', ']', ' ').Split(',');
			if (parts.Length != 4) return null;
			foreach (string part in parts)
			{
				int i;
				if (!int.TryParse(part.Trim(), out i)) return null;
			}
			return new TxRobotConfigurationData(string.Join(",", Array.ConvertAll(parts, p => p.Trim())));
		}


		/// <summary>The work tool of that name mounted on the robot; null if there is none.</summary>
		public TxRobotWorkTool GetWorkToolByName(string sName)
		{
			foreach (ITxObject tool in Robot.MountedTools)
			{
				if (tool is TxRobotWorkTool && string.Equals(tool.Name, sName, StringComparison.OrdinalIgnoreCase)) return (TxRobotWorkTool)tool;
			}
			return null;
		}

		/// <summary>Robots with a hollow wrist (paint robots) use the configuration -1,-1,-1,-1 too.</summary>
		public bool HasHollowWrist
		{
			get { return false; }
		}
		#endregion

		#region Programs
		/// <summary>The robotic programs of the study that the robot runs.</summary>
		public TxObjectList RoboticPrograms
		{
			get
			{
				TxObjectList programs = new TxObjectList();
				foreach (ITxObject o in TxApplication.ActiveDocument.Objects)
				{
					TxRoboticProgram program = o as TxRoboticProgram;
					if (program != null && program.Robot == Robot) programs.Add(program);
				}
				return programs;
			}
		}

		/// <summary>Writes the robot's programs to RAPID files with the package's download.</summary>
		public CApGalleTorProgramDownloader DownloaderInterface
		{
			get { return new CApGalleTorProgramDownloader(); }
		}

		/// <summary>Downloads one robotic program to a RAPID file.</summary>
		public class CApGalleTorProgramDownloader
		{
			/// <summary>
			/// Downloads the program to the file (a module named after the program); an existing file is replaced only
			/// with bOverwrite. Returns whether the file was written.
			/// </summary>
			public bool Download(ITxObject program, string sFileName, bool bOverwrite)
			{
				if (File.Exists(sFileName) && !bOverwrite) return false;
				string sFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
				Directory.CreateDirectory(sFolder);
				try
				{
					TxEuGalleTor.Download.CApGalleTorDownload download = new TxEuGalleTor.Download.CApGalleTorAbbDownload();
					download.Init(new TxObjectList { program });
					List<string> files = download.DownloadPrograms(sFolder);
					if (files.Count == 0) return false;
					File.Copy(files[0], sFileName, true);
					return true;
				}
				finally
				{
					Directory.Delete(sFolder, true);
				}
			}
		}
		#endregion

		#region Files
		/// <summary>The names of the files of the robot's modules folder (Modules in the robot's folder).</summary>
		public StringCollection AllRobotModuleNames
		{
			get
			{
				StringCollection res = new StringCollection();
				string sFolder = PrivateFolder == null ? null : Path.Combine(PrivateFolder, C_STR_MODULES_FOLDER);
				if (sFolder == null || !Directory.Exists(sFolder)) return res;
				foreach (string file in Directory.GetFiles(sFolder)) res.Add(Path.GetFileName(file));
				return res;
			}
		}

		/// <summary>
		/// The PayloadsInWristCoords option of the SYS.CFG of the robot's folder: TRUE if it is set (without value or
		/// with a value other than 0 / FALSE), else FALSE; NOT_INITIALIZED if there is no SYS.CFG.
		/// </summary>
		public EnumOlpUtilBool ReadSysCfgFile()
		{
			string sFile = PrivateFolder == null || !Directory.Exists(PrivateFolder) ? null : Array.Find(Directory.GetFiles(PrivateFolder),
				f => string.Equals(Path.GetFileName(f), C_STR_SYS_CFG_FILE, StringComparison.OrdinalIgnoreCase));
			if (sFile == null) return EnumOlpUtilBool.NOT_INITIALIZED;
			Match match = C_REGEX_PAYLOAD_IN_WRIST.Match(File.ReadAllText(sFile));
			if (!match.Success) return EnumOlpUtilBool.FALSE;
			string sValue = match.Groups[1].Value;
			return sValue == "0" || string.Equals(sValue, "FALSE", StringComparison.OrdinalIgnoreCase) ? EnumOlpUtilBool.FALSE : EnumOlpUtilBool.TRUE;
		}

		public void DeleteFile(string sFile)
		{
			File.Delete(sFile);
		}

		/// <summary>Deletes a folder (with its contents if bRecursive); nothing if it doesn't exist.</summary>
		public void DeleteDirectory(string sFolder, bool bRecursive)
		{
			if (Directory.Exists(sFolder)) Directory.Delete(sFolder, bRecursive);
		}

		/// <summary>Writes a text file (replacing it).</summary>
		public void WriteFullFile(string sFile, string sContents)
		{
			File.WriteAllText(sFile, sContents);
		}
		#endregion

		#region Joints and poses
		public double[] ConvertJointCoordinatesFromRadToDeg(double[] values)
		{
			return ConvertJointCoordinates(values, true);
		}

		public double[] ConvertJointCoordinatesFromDegToRad(double[] values)
		{
			return ConvertJointCoordinates(values, false);
		}

		/// <summary>Rotational joints of the robot and of its external axes are converted; prismatic ones are not.</summary>
		private double[] ConvertJointCoordinates(double[] values, bool bToDeg)
		{
			List<TxJoint> joints = new List<TxJoint>();
			foreach (TxJoint j in Robot.DrivingJoints) joints.Add(j);
			foreach (TxJoint j in ExternalAxes) joints.Add(j);
			double[] res = new double[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				bool bRotational = i >= joints.Count || joints[i].Type == TxJoint.TxJointType.rotational;
				res[i] = !bRotational ? values[i] : bToDeg ? COlpUtilMath.RadToDeg(values[i]) : COlpUtilMath.DegToRad(values[i]);
			}
			return res;
		}

		/// <summary>The joint values of a pose of the robot.</summary>
		public TxPoseData GetPoseData(TxPose pose)
		{
			return pose == null ? null : pose.PoseData;
		}

		public TxPose GetPoseByName(string sName)
		{
			return Robot.GetPoseByName(sName);
		}

		/// <summary>The pose of that name, created with these joint values (radians, mm) when missing.</summary>
		public TxPose GetCreatePose(string sName, double[] values)
		{
			TxPose pose = GetPoseByName(sName);
			if (pose == null)
			{
				pose = Robot.AddPose(sName, values);
			}
			else
			{
				pose.PoseData = new TxPoseData(new ArrayList(values));
			}
			return pose;
		}

		/// <summary>Puts every external axis at zero.</summary>
		public void SetExternalsToZero()
		{
			foreach (TxJoint joint in ExternalAxes)
			{
				joint.CurrentValue = 0.0;
			}
		}

		/// <summary>The joints of the robot itself.</summary>
		public TxObjectList DrivingJoints
		{
			get { return Robot.DrivingJoints; }
		}

		/// <summary>The types of the robot's joints, then of its external axes.</summary>
		public List<TxJoint.TxJointType> RobotAndExternalJointTypes
		{
			get { return RobotAndExternalJoints.ConvertAll(j => j.Type); }
		}

		/// <summary>The current values (radians, mm) of the robot's joints, then of its external axes.</summary>
		public List<double> CurrentPoseWithExternals
		{
			get { return RobotAndExternalJoints.ConvertAll(j => j.CurrentValue); }
		}

		private List<TxJoint> RobotAndExternalJoints
		{
			get
			{
				List<TxJoint> joints = new List<TxJoint>();
				foreach (TxJoint j in Robot.DrivingJoints) joints.Add(j);
				foreach (TxJoint j in ExternalAxes) joints.Add(j);
				return joints;
			}
		}
		#endregion

		#region Private helpers
		private T GetEnumParameter<T>(string sName, T defaultValue)
		{
			string s = GetStringParameter(sName);
			if (s == null) return defaultValue;
			object o = COlpUtilMisc.GetEnumFromDescription(typeof(T), s);
			return o == null ? defaultValue : (T)o;
		}

		private bool GetUpdateLocal(string sKind)
		{
			return GetIntParameter(string.Format(C_PARAM_UPDATE_LOCAL_FMT, sKind)) == 1;
		}

		private void SetUpdateLocal(string sKind, bool value)
		{
			SetIntParameter(string.Format(C_PARAM_UPDATE_LOCAL_FMT, sKind), value ? 1 : 0);
		}
		#endregion

		#region OLP editor
		/// <summary>The motion to a robot pose, as the OLP editor names it: "MoveAbsJ : pose".</summary>
		private static readonly Regex C_REGEX_JOINT_TO_POSE_MOTION = new Regex(@"^\s*MoveAbsJ\s*:");

		/// <summary>The robot's poses (TxPose), the targets of MoveAbsJ motions.</summary>
		public TxObjectList PoseList
		{
			get { return Robot.PoseList; }
		}

		/// <summary>The highest gun number a location can address (gun 1 and gun 2, see EnumGalleTorGunNo).</summary>
		public int MaxGunNumber
		{
			get { return (int)EnumGalleTorGunNo.GUN2; }
		}

		/// <summary>A motion type of the OLP editor that moves the robot to a pose ("MoveAbsJ : pose").</summary>
		public bool IsJointToPoseMotion(string sMotionType)
		{
			return sMotionType != null && C_REGEX_JOINT_TO_POSE_MOTION.IsMatch(sMotionType);
		}

		/// <summary>The decorated names of the robot's tool data held (or not) by the robot.</summary>
		public StringCollection GetAllAvailableToolDataNamesByRobotHold(bool bRobotHold)
		{
			StringCollection res = new StringCollection();
			foreach (CApGalleTorToolData data in GetAllAvailableToolData())
			{
				if (data.RobotHold == bRobotHold) res.Add(data.DecoratedName);
			}
			return res;
		}

		/// <summary>The decorated names of the robot's wobj data held (or not) by the robot.</summary>
		public StringCollection GetAllAvailableWobjDataNamesByRobotHold(bool bRobotHold)
		{
			StringCollection res = new StringCollection();
			foreach (CApGalleTorWobjData data in GetAllAvailableWobjData())
			{
				if (data.RobotHold == bRobotHold) res.Add(data.DecoratedName);
			}
			return res;
		}

		/// <summary>The robot's custom data of a data type.</summary>
		public CApGalleTorCustomData[] GetCustomDataByDataTypeName(string sDataType)
		{
			List<CApGalleTorCustomData> res = new List<CApGalleTorCustomData>();
			foreach (CApGalleTorData data in GetAllAvailableData<CApGalleTorCustomData>())
			{
				if (string.Equals(data.DataType, sDataType, StringComparison.OrdinalIgnoreCase)) res.Add((CApGalleTorCustomData)data);
			}
			return res.ToArray();
		}
		#endregion
	}
}
