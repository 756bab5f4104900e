/*
 * Uploads a robot program file into the simulation as a compound operation with one robotic
 * operation per procedure. UploadProgram creates a compound named after the main file and loads
 * the file's data definitions into m_progData. It then splits the file text into procedures with a
 * regex and hands each one to UploadProcedure, followed by any procedures queued in
 * m_auxiliaryProceduresToUpload. UploadProcedure scans the body for weld, pick-and-place, seam or
 * via motions to choose one of four operation uploaders. The public Check...Data methods compare
 * each named data item against the program file and the robot's definitions, and return the name
 * to use. Because m_progData feeds those checks, it must be read before any procedure is parsed;
 * subclasses can reshape procedure bodies through PreAnalyzeProcedureBody.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections;
using System.Reflection;
using System.Collections.Specialized;
using System.Collections.Generic;
using Tecnomatix.Engineering;
using Tecnomatix.Engineering.Olp;
using TxEuOlpUtil;
using TxEuGalleTor.Common;

namespace TxEuGalleTor.Upload
{
    /// <summary>
    /// Abstract uploader bound to the OPSIM simulation engine through the base constructor;
    /// subclasses can override CheckBeadData, CheckOlpCommandData, CheckPotentialDynamicComboData
    /// and PreAnalyzeProcedureBody.
    /// </summary>
    public abstract class CApGalleTorUpload : COlpUtilUpload
    {
        #region Constants
        /// <summary>
        /// Open-file dialog filter in the usual description|pattern form, with two entries: module
        /// files (.mod and .modx) and program files (.prg).
        /// </summary>
        private const string
            C_STR_PROGRAM_FILE_FILTER = "Abb module (*.mod;*.modx)|*.mod;*.modx|Abb program (*.prg)|*.prg";
        #endregion

        #region Public functions
        /// <summary>
        /// Registers the named message resource from this assembly so the report keys used below
        /// can be resolved, then creates the four operation uploaders, each given this instance as
        /// its owner.
        /// </summary>
        public CApGalleTorUpload() : base(EnumOlpUtilSimulationEngine.OPSIM) 
        {
            InitMessageHandler("TxEuGalleTor.Common.GalleTorMessages",
                Assembly.GetExecutingAssembly());

            m_weldOperationUploader = new CApGalleTorWeldOperationUploader(this);
            m_schedulerOperationUploader = new CApGalleTorSchedulerOperationUploader(this);
            m_pickAndPlaceOperationUploader = new CApGalleTorPickAndPlaceOperationUploader(this);
            m_continuousOperationUploader = new CApGalleTorContinuousOperationUploader(this);
        }
        #endregion
        
        //---------------------- Robot -----------------------//

        #region Robot Property

        public CApGalleTorRobot Robot
        {
            get
            {
                // The "as" cast yields null when m_robotSystem is not a CApGalleTorRobot, and
                // every Check method dereferences Robot without testing it, so such a robot must
                // be in place before any check runs.
                return (m_robotSystem as CApGalleTorRobot);
            }
        }

        #endregion

        #region Files Filter

        public override string FilesFilter
        {
            get
            {
                return C_STR_PROGRAM_FILE_FILTER;
            }
        }

        #endregion

        #region Get data by name from the program file

        /// <summary>
        /// The typed lookups below only cast the result of the name-only search, so each returns
        /// null when the name is missing or belongs to another data type; for example, if "v100"
        /// names a zonedata in the file, the speed-data lookup returns null even though the name
        /// exists.
        /// </summary>
        public CApGalleTorRobTargetData
            GetRobTargetDataByNameFromProgramFile(string name)
        {
            return (GetDataByNameFromProgramFile(name) as CApGalleTorRobTargetData);
        }

        public CApGalleTorJointTargetData
            GetJointTargetDataByNameFromProgramFile(string name)
        {
            return (GetDataByNameFromProgramFile(name) as CApGalleTorJointTargetData);
        }

        private CApGalleTorBeadData GetBeadDataByNameFromProgramFile(string name)
        {
            return (GetDataByNameFromProgramFile(name) as CApGalleTorBeadData);
        }
        private CApGalleTorTriggData GetTriggDataByNameFromProgramFile(string name)
        {
            return (GetDataByNameFromProgramFile(name) as CApGalleTorTriggData);
        }
        private CApGalleTorSeamData GetSeamDataByNameFromProgramFile(string name)
        {
            return (GetDataByNameFromProgramFile(name) as CApGalleTorSeamData);
        }

        private CApGalleTorWeldData GetWeldDataByNameFromProgramFile(string name)
        {
            return (GetDataByNameFromProgramFile(name) as CApGalleTorWeldData);
        }
        private CApGalleTorWeaveData GetWeaveDataByNameFromProgramFile(string name)
        {
            return (GetDataByNameFromProgramFile(name) as CApGalleTorWeaveData);
        }

        private CApGalleTorSpotData GetSpotDataByNameFromProgramFile(string name)
        {
            return (GetDataByNameFromProgramFile(name) as CApGalleTorSpotData);
        }
        private CApGalleTorGunData GetGunDataByNameFromProgramFile(string name)
        {
            return (GetDataByNameFromProgramFile(name) as CApGalleTorGunData);
        }

        private CApGalleTorSpeedData GetSpeedDataByNameFromProgramFile(string name)
        {
            return (GetDataByNameFromProgramFile(name) as CApGalleTorSpeedData);
        }
        private CApGalleTorZoneData GetZoneDataByNameFromProgramFile(string name)
        {
            return (GetDataByNameFromProgramFile(name) as CApGalleTorZoneData);
        }
        private CApGalleTorLoadData GetLoadDataByNameFromProgramFile(string name)
        {
            return (GetDataByNameFromProgramFile(name) as CApGalleTorLoadData);
        }

        private CApGalleTorToolData GetToolDataByNameFromProgramFile(string name)
        {
            return (GetDataByNameFromProgramFile(name) as CApGalleTorToolData);
        }
        private CApGalleTorWobjData GetWobjDataByNameFromProgramFile(string name)
        {
            return (GetDataByNameFromProgramFile(name) as CApGalleTorWobjData);
        }

        #endregion

        #region Check return commands in curly braces {A}

        /// <summary>
        /// Replaces line with regex group 1 only when the default-controller-command pattern
        /// matches; otherwise the line is left unchanged.
        /// </summary>
        public void CheckDefaultControllerCommand(ref string line)
        {
            Match match = CGalleTorConst.C_REGEX_DEFAULT_CONTROLLER_COMMANDS.Match(line);
            if (match != null && match.Success)
            {
                line = (match.Groups[1]).Value;
            }
        }

        #endregion

        //---------------------- Actual data -----------------------//
        #region Check (and add if necessary) SpeedData

        public bool CheckSpeedData(string dataName, out string sExactDataName)
        {
            // Fails, with an error and a null name, only when neither the program file nor the
            // robot defines the name. Otherwise it returns true and CheckUploadData chooses the
            // name and decides whether the program definition is stored, so a true result always
            // comes with a non-null name. The UpdateLocalMotionData flag decides whether a
            // differing program definition replaces a robot-local one.
            bool bRet = true;

            CApGalleTorSpeedData progSpdData = GetSpeedDataByNameFromProgramFile(dataName);
            CApGalleTorSpeedData robSpdData = Robot.GetSpeedDataByName(dataName);
            if (robSpdData == null && progSpdData == null)
            {
                ReportError("ABB_UP_DATA_DEFINITION_NOT_FOUND",
                    new object[] { "speeddata", dataName });
                sExactDataName = null;
                bRet = false;
            }
            else
            {
                CheckUploadData(progSpdData, robSpdData, Robot.UpdateLocalMotionData, out sExactDataName);
            }
            return bRet;
        }

        #endregion

        #region Check (and add if necessary) ZoneData

        /// <summary>
        /// Same flow as CheckSpeedData; zone data shares the UpdateLocalMotionData overwrite flag
        /// with speed data.
        /// </summary>
        public bool CheckZoneData(string dataName, out string sExactDataName)
        {
            bool bRet = true;

            CApGalleTorZoneData progZndData = GetZoneDataByNameFromProgramFile(dataName);
            CApGalleTorZoneData robZndData = Robot.GetZoneDataByName(dataName);
            if (robZndData == null && progZndData == null)
            {
                ReportError("ABB_UP_DATA_DEFINITION_NOT_FOUND",
                    new object[] { "zonedata", dataName });
                bRet = false;
                sExactDataName = null;
            }
            else
            {
                CheckUploadData(progZndData, robZndData, Robot.UpdateLocalMotionData, out sExactDataName);
            }
            return bRet;
        }

        #endregion

        #region Check (and add if necessary) ToolData

        /// <summary>
        /// Same flow as CheckSpeedData; tool data uses its own UpdateLocalToolData overwrite flag.
        /// </summary>
        public bool CheckToolData(string dataName, out string sExactDataName)
        {
            bool bRet = true;

            CApGalleTorToolData progTooData = GetToolDataByNameFromProgramFile(dataName);
            CApGalleTorToolData robTooData = Robot.GetToolDataByName(dataName);
            if (robTooData == null && progTooData == null)
            {
                ReportError("ABB_UP_DATA_DEFINITION_NOT_FOUND",
                    new object[] { "tooldata", dataName });
                bRet = false;
                sExactDataName = null;
            }
            else
            {
                CheckUploadData(progTooData, robTooData, Robot.UpdateLocalToolData, out sExactDataName);
            }
            return bRet;
        }

        #endregion

        #region Check (and add if necessary) WobjData

        /// <summary>
        /// Same flow as CheckSpeedData; work-object data uses the UpdateLocalWobjData overwrite
        /// flag.
        /// </summary>
        public bool CheckWobjData(string dataName, out string sExactDataName)
        {
            bool bRet = true;

            CApGalleTorWobjData progWobData = GetWobjDataByNameFromProgramFile(dataName);
            CApGalleTorWobjData robWobData = Robot.GetWobjDataByName(dataName);
            if (robWobData == null && progWobData == null)
            {
                ReportError("ABB_UP_DATA_DEFINITION_NOT_FOUND",
                    new object[] { "wobjdata", dataName });
                bRet = false;
                sExactDataName = null;
            }
            else
            {
                CheckUploadData(progWobData, robWobData, Robot.UpdateLocalWobjData, out sExactDataName);
            }
            return bRet;
        }

        #endregion

        #region Check (and add if necessary) SpotData

        /// <summary>
        /// Same flow as CheckSpeedData; spot data is one of several process types that share the
        /// UpdateLocalProcessData flag.
        /// </summary>
        public bool CheckSpotData(string dataName, out string sExactDataName)
        {
            bool bRet = true;

            CApGalleTorSpotData progSptData = GetSpotDataByNameFromProgramFile(dataName);
            CApGalleTorSpotData robSptData = Robot.GetSpotDataByName(dataName);
            if (robSptData == null && progSptData == null)
            {
                ReportError("ABB_UP_DATA_DEFINITION_NOT_FOUND",
                    new object[] { "spotdata", dataName });
                bRet = false;
                sExactDataName = null;
            }
            else
            {
                CheckUploadData(progSptData, robSptData, Robot.UpdateLocalProcessData, out sExactDataName);
            }
            return bRet;
        }

        #endregion

        #region Check (and add if necessary) GunData

        /// <summary>
        /// Same flow as CheckSpeedData, using the shared UpdateLocalProcessData flag.
        /// </summary>
        public bool CheckGunData(string dataName, out string sExactDataName)
        {
            bool bRet = true;

            CApGalleTorGunData progGunData = GetGunDataByNameFromProgramFile(dataName);
            CApGalleTorGunData robGunData = Robot.GetGunDataByName(dataName);
            if (robGunData == null && progGunData == null)
            {
                ReportError("ABB_UP_DATA_DEFINITION_NOT_FOUND",
                    new object[] { "gundata", dataName });
                bRet = false;
                sExactDataName = null;
            }
            else
            {
                CheckUploadData(progGunData, robGunData, Robot.UpdateLocalProcessData, out sExactDataName);
            }
            return bRet;
        }

        #endregion

        #region Check (and add if necessary) CustomData

        /// <summary>
        /// Unlike the typed checks, the robot side uses the general GetDataByName and casts the
        /// result, so a same-named item of another type counts as missing on that side.
        /// </summary>
        public bool CheckCustomData(string sDataName, out string sExactDataName)
        {
            bool bRet = true;

            CApGalleTorCustomData progCuData = GetDataByNameFromProgramFile(sDataName) as CApGalleTorCustomData;

            CApGalleTorCustomData robCuData = Robot.GetDataByName(sDataName) as CApGalleTorCustomData;

            if (robCuData == null && progCuData == null)
            {
                ReportError("ABB_UP_DATA_DEFINITION_NOT_FOUND",
                    new object[] { "CustomData", sDataName });
                bRet = false;
                sExactDataName = null;
            }
            else
            {
                CheckUploadData(progCuData, robCuData, Robot.UpdateLocalCustomData, out sExactDataName);
            }
            return bRet;
        }

        #endregion

        #region Check (and add if necessary) BeadData

        /// <summary>
        /// Virtual so subclasses can handle bead data differently; the base flow matches
        /// CheckSpeedData and uses UpdateLocalProcessData.
        /// </summary>
        public virtual bool CheckBeadData(string dataName, out string sExactDataName)
        {
            bool bRet = true;

            CApGalleTorBeadData progBeaData = GetBeadDataByNameFromProgramFile(dataName);
            CApGalleTorBeadData robBeaData = Robot.GetBeadDataByName(dataName);
            if (robBeaData == null && progBeaData == null)
            {
                ReportError("ABB_UP_DATA_DEFINITION_NOT_FOUND",
                    new object[] { "beaddata", dataName });
                bRet = false;
                sExactDataName = null;
            }
            else
            {
                CheckUploadData(progBeaData, robBeaData, Robot.UpdateLocalProcessData, out sExactDataName);
            }
            return bRet;
        }

        #endregion

        #region Check (and add if necessary) TriggData

        /// <summary>
        /// Same flow as CheckSpeedData, using UpdateLocalProcessData.
        /// </summary>
        public bool CheckTriggData(string dataName, out string sExactDataName)
        {
            bool bRet = true;

            CApGalleTorTriggData progTruData = GetTriggDataByNameFromProgramFile(dataName);
            CApGalleTorTriggData robTruData = Robot.GetTriggDataByName(dataName);
            if (robTruData == null && progTruData == null)
            {
                ReportError("ABB_UP_DATA_DEFINITION_NOT_FOUND",
                    new object[] { "triggdata", dataName });
                bRet = false;
                sExactDataName = null;
            }
            else
            {
                CheckUploadData(progTruData, robTruData, Robot.UpdateLocalProcessData, out sExactDataName);
            }
            return bRet;
        }

        #endregion

        #region Check (and add if necessary) SeamData

        /// <summary>
        /// Same flow as CheckSpeedData, using UpdateLocalProcessData.
        /// </summary>
        public bool CheckSeamData(string dataName, out string sExactDataName)
        {
            bool bRet = true;

            CApGalleTorSeamData progSeaData = GetSeamDataByNameFromProgramFile(dataName);
            CApGalleTorSeamData robSeaData = Robot.GetSeamDataByName(dataName);
            if (robSeaData == null && progSeaData == null)
            {
                ReportError("ABB_UP_DATA_DEFINITION_NOT_FOUND",
                    new object[] { "seamdata", dataName });
                bRet = false;
                sExactDataName = null;
            }
            else
            {
                CheckUploadData(progSeaData, robSeaData, Robot.UpdateLocalProcessData, out sExactDataName);
            }
            return bRet;
        }

        #endregion

        #region Check (and add if necessary) WeldData

        /// <summary>
        /// Same flow as CheckSpeedData, using UpdateLocalProcessData.
        /// </summary>
        public bool CheckWeldData(string dataName, out string sExactDataName)
        {
            bool bRet = true;

            CApGalleTorWeldData progWelData = GetWeldDataByNameFromProgramFile(dataName);
            CApGalleTorWeldData robWelData = Robot.GetWeldDataByName(dataName);
            if (robWelData == null && progWelData == null)
            {
                ReportError("ABB_UP_DATA_DEFINITION_NOT_FOUND",
                    new object[] { "welddata", dataName });
                bRet = false;
                sExactDataName = null;
            }
            else
            {
                CheckUploadData(progWelData, robWelData, Robot.UpdateLocalProcessData, out sExactDataName);
            }
            return bRet;
        }

        #endregion

        #region Check (and add if necessary) WeaveData

        /// <summary>
        /// Same flow as CheckSpeedData, using UpdateLocalProcessData.
        /// </summary>
        public bool CheckWeaveData(string dataName, out string sExactDataName)
        {
            bool bRet = true;

            CApGalleTorWeaveData progWevData = GetWeaveDataByNameFromProgramFile(dataName);
            CApGalleTorWeaveData robWevData = Robot.GetWeaveDataByName(dataName);
            if (robWevData == null && progWevData == null)
            {
                ReportError("ABB_UP_DATA_DEFINITION_NOT_FOUND",
                    new object[] { "weavedata", dataName });
                bRet = false;
                sExactDataName = null;
            }
            else
            {
                CheckUploadData(progWevData, robWevData, Robot.UpdateLocalProcessData, out sExactDataName);
            }
            return bRet;
        }

        #endregion

        #region Check (and add if necessary) LoadData

        /// <summary>
        /// Same flow as CheckSpeedData; load data uses its own UpdateLocalLoadData flag, and
        /// CheckOlpCommandData also calls it for grip-load commands.
        /// </summary>
        public bool CheckLoadData(string dataName, out string sExactDataName)
        {
            bool bRet = true;

            CApGalleTorLoadData progLodData = GetLoadDataByNameFromProgramFile(dataName);
            CApGalleTorLoadData robLodData =
                Robot.GetLoadDataByName(dataName);
            if (robLodData == null && progLodData == null)
            {
                ReportError("ABB_UP_DATA_DEFINITION_NOT_FOUND",
                    new object[] { "loaddata", dataName });
                bRet = false;
                sExactDataName = null;
            }
            else
            {
                CheckUploadData(progLodData, robLodData, Robot.UpdateLocalLoadData, out sExactDataName);
            }
            return bRet;
        }

        #endregion

        #region Motion Command

        /// <summary>
        /// Checks every string parameter of a customized motion for its side effects only: reports
        /// and additions to local data. The exact name is discarded, so the element values keep
        /// their original spelling, unlike CheckCustomizedOlpCommandData.
        /// </summary>
        public void CheckCustomizedLocationAdditionalData(TxOlpUploadCustomizedMotionCommandData motionCommandData)
        {
            foreach (TxRoboticCompositeCommandElement element in motionCommandData.CommandCreationData.Elements)
            {
                TxRoboticCompositeCommandStringElement stringElement =
                    element as TxRoboticCompositeCommandStringElement;
                if (stringElement != null)
                {
                    // Removes the optional index suffix from the element type so that it equals
                    // one of the labels switched on in CheckPotentialDynamicComboData.
                    string sDataType = 
                        COlpUtilConst.C_REGEX_DYNAMIC_COMBO_PARAMETER_OPTIONAL_INDEX_SUFFIX.Replace(stringElement.Type,
                            string.Empty);
                    string sDataName = stringElement.Value;
                    string sExactDataName = null;

                    CheckPotentialDynamicComboData(sDataType, sDataName, out sExactDataName);
                }
            }
        }

        #endregion

        #region Customized Olp Command

        public void CheckCustomizedOlpCommandData(TxOlpUploadCustomizedOlpCommandData olpCommandData)
        {
            // Set when at least one element value is renamed, so the creation data is rebuilt only
            // when something changed.
            bool bRebuildCommandData = false;

            ArrayList originalNewElements = olpCommandData.CommandCreationData.Elements;
            foreach (TxRoboticCompositeCommandElement element in originalNewElements)
            {
                TxRoboticCompositeCommandStringElement stringElement =
                    element as TxRoboticCompositeCommandStringElement;
                if (stringElement != null)
                {
                    string sDataType =
                        COlpUtilConst.C_REGEX_DYNAMIC_COMBO_PARAMETER_OPTIONAL_INDEX_SUFFIX.Replace(stringElement.Type,
                            string.Empty);
                    string sDataName = stringElement.Value;
                    string sExactDataName = null;

                    CheckPotentialDynamicComboData(sDataType, sDataName, out sExactDataName);
                    // A value is rewritten only when a definition was found under a different
                    // spelling. For example, an element "V100" with only a program definition
                    // "v100" matches because the program-file search ignores case, so the element
                    // becomes "v100".
                    if (sExactDataName != null && sDataName != sExactDataName)
                    {
                        stringElement.Value = sExactDataName;
                        bRebuildCommandData = true;
                    }
                }
            }

            // The element objects were changed in place; the command is rebuilt from that same
            // list, and the command name is saved first and set again on the new creation data.
            if (bRebuildCommandData)
            {
                string sCommandName = olpCommandData.CommandCreationData.Name;
                olpCommandData.CommandCreationData = new TxRoboticCompositeCommandCreationData(originalNewElements);
                olpCommandData.CommandCreationData.Name = sCommandName;
            }
        }

        #endregion

        #region Olp Command

        public virtual void CheckOlpCommandData(ref string commandText)
        {
            // For a grip-load command, group 1 is the load-data name; the text is only rewritten
            // when CheckLoadData succeeds, and Replace swaps every occurrence of that name in the
            // command text.
            Match foundMatch = CGalleTorConst.C_REGEX_GRIPLOAD.Match(commandText);
            if (foundMatch != null && foundMatch.Success)
            {
                string sExactDataName;
                string sDataName = foundMatch.Groups[1].Value;
                if (CheckLoadData(sDataName, out sExactDataName))
                {
                    commandText = commandText.Replace(sDataName, sExactDataName);
                }
            }

            // The brush table selected here stays current for later commands until another match
            // replaces it; when the table is not found, the field becomes null and a warning is
            // issued.
            foundMatch = CGalleTorConst.C_REGEX_USEBRUSHTAB.Match(commandText);
            if (foundMatch != null && foundMatch.Success)
            {
                string sBrushTableName = foundMatch.Groups[1].Value;
                m_currentPaintBrushTable = Robot.GetBrushDataArrayByName(sBrushTableName);
                if (m_currentPaintBrushTable == null)
                {
                    ReportWarning("ABB_BRUSHTABLE_NOT_FOUND", new object[] { sBrushTableName });
                }
            }
        }

        #endregion

        //---------------------- Abstract Method Implementation -----------------------//
        #region Abstract Method Implementation

        #region Must be implemented

        protected override string LicenseKey
        {
            get { return CGalleTorConst.LicenseKey; }
        }

        #endregion

        #region Program

        /// <summary>
        /// The order matters: the compound must exist before ExtractProcedures reads its name, and
        /// program data must be read before any procedure is parsed so the Check methods can see
        /// the file's definitions.
        /// </summary>
        protected override bool UploadProgram()
        {
            string mainCompoundName = Path.GetFileNameWithoutExtension(MainProgramFileName);
            m_progCompound = m_rootUploadCompoundOperation.CreateAndAppendCompoundOperation(
                        mainCompoundName, null);
            if (m_progCompound == null)
            {
                ReportError("FAILED_TO_CREATE_COMPOUND_OPERATION", new object[] { mainCompoundName });
                return false;
            }

            ReadProgramData();

            // Null means the file could not be opened or extraction threw, and both cases have
            // already been reported; an empty list returns false without a further message.
            List<tOlpUtilProcedureNameAndBody> procAndBodyList = ExtractProcedures();
            if (procAndBodyList == null || procAndBodyList.Count == 0)
            {
                return false;
            }

            // Procedure selection is only offered when the option is on and there is more than one
            // procedure to choose from.
            if (Robot.UpOptionSelectiveUpload && procAndBodyList.Count > 1)
            {
                procAndBodyList = SelectProcedures(procAndBodyList);
            }

            foreach (tOlpUtilProcedureNameAndBody procNameAndBodyFrom in procAndBodyList)
            {
                // A failed procedure is reported, but the remaining procedures are still uploaded
                // and the method still returns true.
                if (!UploadProcedure(procNameAndBodyFrom, m_progCompound.Name))
                {
                    ReportError("UPLOAD_PROCEDURE_FAILED", new object[] { procNameAndBodyFrom.Name });
                }
            }

            // Count is read on each pass, so procedures appended to the auxiliary list while
            // earlier ones upload are also processed; each one passes its own name as the compound
            // name given to PreAnalyzeProcedureBody.
            for (int i = 0; i < m_auxiliaryProceduresToUpload.Count; i++)
            {
                tOlpUtilProcedureNameAndBody procNameAndBodyFrom =
                    (tOlpUtilProcedureNameAndBody)m_auxiliaryProceduresToUpload[i];

                if (!UploadProcedure(procNameAndBodyFrom, procNameAndBodyFrom.Name))
                {
                    ReportError("UPLOAD_PROCEDURE_FAILED", new object[] { procNameAndBodyFrom.Name });
                }
            }

            // Clears the current operation and location so that nothing from the last procedure
            // stays current after the upload.
            CurrentUploadedOperation = null;
            CurrentUploadedLocation = null;

            return true;
        }

        #endregion

        #region Roboter program

        /// <summary>
        /// Creates programs under the compound made by UploadProgram, so it relies on
        /// m_progCompound having been set first.
        /// </summary>
        protected override COlpUtilRoboticProgram GenerateRoboticProgramForUpload(string progName)
        {
            return m_progCompound.GenerateRoboticProgram(progName);
        }

        #endregion

        #region Dynamic combo parameter

        /// <summary>
        /// Maps a parameter type label to its check. Any label not listed, other than those
        /// starting with "CustomData:", leaves the name null with no report. The checks' bool
        /// results are ignored, so callers detect failure only through a null name.
        /// </summary>
        protected internal virtual void CheckPotentialDynamicComboData(string sDataType, string sDataName, out string sExactDataName)
        {
            sExactDataName = null;
            switch (sDataType)
            {
                case "Speed Data":
                    CheckSpeedData(sDataName, out sExactDataName);
                    break;
                case "Zone Data":
                    CheckZoneData(sDataName, out sExactDataName);
                    break;
                case "Tool Data":
                    CheckToolData(sDataName, out sExactDataName);
                    break;
                case "Wobj Data":
                    CheckWobjData(sDataName, out sExactDataName);
                    break;
                case "Load Data":
                    CheckLoadData(sDataName, out sExactDataName);
                    break;
                case "Spot Data":
                    CheckSpotData(sDataName, out sExactDataName);
                    break;
                case "Gun Data":
                    CheckGunData(sDataName, out sExactDataName);
                    break;
                case "Bead Data":
                    CheckBeadData(sDataName, out sExactDataName);
                    break;
                case "Trigg Data":
                    CheckTriggData(sDataName, out sExactDataName);
                    break;
                case "Seam Data":
                    CheckSeamData(sDataName, out sExactDataName);
                    break;
                case "Weld Data":
                    CheckWeldData(sDataName, out sExactDataName);
                    break;
                case "Weave Data":
                    CheckWeaveData(sDataName, out sExactDataName);
                    break;
                default:
                    // Every label with the "CustomData:" prefix goes through the same untyped
                    // custom-data check; the text after the prefix is not used here.
                    if (sDataType.StartsWith("CustomData:"))
                    {
                        CheckCustomData(sDataName, out sExactDataName);
                    }
                    break;
            }
        }

        #endregion

        #endregion

        #region protected Functions

        #region PreAnalyzeProcedureBody

        /// <summary>
        /// No-op hook. It runs once per procedure in ExtractProcedures, where it may replace the
        /// single entry with several, and again in UploadProcedure, where only the first entry is
        /// kept afterwards.
        /// </summary>
        protected virtual void PreAnalyzeProcedureBody(ref ArrayList procs, string mainCompoundOperationName)
        {
        }

        #endregion

        #region CheckUploadData

        /// <summary>
        /// Decides which definition a program reference resolves to and whether the program's
        /// definition is stored on the robot. It sets a non-null name whenever at least one of the
        /// two definitions exists, and leaves it null only when both are null.
        /// </summary>
        protected void CheckUploadData(CApGalleTorData progData,
            CApGalleTorData robData,
            bool mustBeOverwritten,
            out string sExactDataName)
        {
            sExactDataName = null;

            //if data on robot
            if (robData != null)
            {
                //Check whether or not different
                if (progData != null)
                {
                    // Identical definitions, or a definition that exists only on the robot,
                    // resolve to the robot's name with nothing stored.
                    if (!robData.Equals(progData))
                    {
                        //If one is global and another one is local show warning
                        //Otherwise --> ignore
                        if (robData.Module == null || robData.Module == string.Empty)
                        {
                            // A robot definition with a null or empty Module counts as local. When
                            // it differs from the program's definition, the flag decides whether
                            // the program version is stored. The program's name is returned either
                            // way; for example, a local "z10" that differs from the file's "z10",
                            // with the flag false, is noted and left unchanged on the robot.
                            if (mustBeOverwritten)
                            {
                                ReportWarning("ABB_UP_PROGRAM_DATA_WILL_OVERWRITE_LOCAL_DATA",
                                    new object[] { robData.DataType, robData.Name });
                                Robot.AddLocalData(progData);
                            }
                            else
                            {
                                ReportNote("ABB_UP_PROGRAM_DATA_WILL_NOT_OVERWRITE_LOCAL_DATA",
                                    new object[] { robData.DataType, robData.Name });
                            }

                            sExactDataName = progData.Name;
                        }
                        else
                        {
                            // A differing definition that belongs to a module is kept as it is,
                            // and the program's version is only warned about.
                            ReportWarning("ABB_UP_PROGRAM_DATA_DIFFERENT_FROM_EXISTING_LIB_DATA_NEW_DEFINITION_IGNORED",
                                new object[] { robData.DataType, robData.Name });

                            sExactDataName = robData.Name; ;
                        }
                    }
                    else
                    {
                        sExactDataName = robData.Name;

                    }
                }
                else
                {
                    sExactDataName = robData.Name;
                }
            }
            // Only the program defines the item: it is added as local data, and the flag is set so
            // applications are told to reload data definitions. That flag is not set on the
            // overwrite path above.
            if (robData == null && progData != null)
            {
                ReportNote("ABB_UP_PROGRAM_DATA_ADDED_TO_LOCAL_DATA_DEFINITIONS",
                    new object[] { progData.DataType, progData.Name });
                Robot.AddLocalData(progData);
                m_bNotifyAllApplicationsToReloadDataDefinitionsRequired = true;
                sExactDataName = progData.Name;
            }
        }
        #endregion

        #region GetDataByNameFromProgramFile

        /// <summary>
        /// Case-insensitive search of the definitions read from the main program file; the first
        /// match wins when names repeat.
        /// </summary>
        protected CApGalleTorData GetDataByNameFromProgramFile(string sName)
        {
            // An empty name, or a list that has not been read or is empty, returns null instead of
            // searching.
            if (sName == null || sName == string.Empty)
            {
                return null;
            }

            if (m_progData == null || m_progData.Count == 0)
            {
                return null;
            }

            // The search key is trimmed and lowered, but stored names are only lowered, so a
            // stored name with surrounding spaces never matches.
            string sNameBeingSearched = sName.Trim().ToLower();
            foreach (CApGalleTorData program_data in m_progData)
            {
                if (program_data.Name.ToLower() == sNameBeingSearched)
                {
                    return program_data;
                }
            }
            return null;
        }
        #endregion

        #endregion

        #region Internal

        /// <summary>
        /// Null until a brush-table command names a table the robot has, and set back to null when
        /// a later command names one that is missing.
        /// </summary>
        internal CApGalleTorBrushDataArray CurrentPaintBrushTable
        {
            get
            {
                return m_currentPaintBrushTable;
            }
        }

        /// <summary>
        /// Starts at 1; only this setter changes it, and UploadProgram does not reset it between
        /// uploads.
        /// </summary>
        internal int InlineRobTargetIndex
        {
            get
            {
                return m_iInlineRobTargetIndex;
            }
            set
            {
                m_iInlineRobTargetIndex = value;
            }
        }

        /// <summary>
        /// Starts at 1; only this setter changes it, and UploadProgram does not reset it between
        /// uploads.
        /// </summary>
        internal int InlineJointTargetIndex
        {
            get
            {
                return m_iInlineJointTargetIndex;
            }
            set
            {
                m_iInlineJointTargetIndex = value;
            }
        }

        /// <summary>
        /// Handles lines with comments ...
        /// </summary>
        internal string GetFullCommand(string sLine, COlpUtilStringReader re, ref bool bIsMultiLineIf)
        {
            // Comment lines, lines with trailing comments, instructions that need no semicolon and
            // THEN lines are returned alone; they also end any multi-line IF state.
            if (CGalleTorConst.C_REGEX_ABB_COMMENT.IsMatch(sLine) ||
                CGalleTorConst.C_REGEX_ABB_TRAILING_COMMENT.IsMatch(sLine) ||
                CGalleTorConst.C_REGEX_INSTRUCTIONS_WITHOUT_TRAILING_SEMI_COLON.IsMatch(sLine) ||
                CGalleTorConst.C_REGEX_THEN.IsMatch(sLine))
            {
                bIsMultiLineIf = false;
                return sLine;
            }
            else if (CGalleTorConst.C_REGEX_IF.IsMatch(sLine) &&
                !sLine.EndsWith(";"))
            {
                // An IF line without a terminating semicolon enters multi-line IF state, so the
                // lines after it are returned unchanged until one of the patterns above resets the
                // state.
                bIsMultiLineIf = true;
                return sLine;
            }
            else if (bIsMultiLineIf)
            {
                // Inside a multi-line IF, a line is returned without being joined to the lines
                // that follow it.
                return sLine;
            }

            // Other statements are joined with single spaces until the text ends with ";". For
            // example, "MoveL p1," followed by "v100, z10, tool0;" becomes "MoveL p1, v100, z10,
            // tool0;". The joined lines are consumed from the reader.
            string fullCommand = sLine;
            while (!fullCommand.EndsWith(";"))
            {
                string nextLineFromReader = re.NextCleanLine;

                // When the reader runs out, the partial command is returned without a semicolon.
                if (nextLineFromReader == null)
                {
                    break;
                }

                fullCommand = fullCommand + " " + nextLineFromReader;
            }
            return fullCommand;
        }

        #endregion

        #region Private
        #region Func
        #region ReadProgramData


        /// <summary>
        /// Clears the list first so that definitions from a previous upload cannot match names in
        /// this file.
        /// </summary>
        private void ReadProgramData()
        {
            m_progData.Clear();
            Robot.ReadDataDefinitions(MainProgramFileName, ref m_progData, false, true);
        }

        #endregion

        #region ExtractProcedures

        /// <summary>
        /// Reads the whole main file and returns one entry per regex match, with group 2 as the
        /// procedure name and group 3 as its body, or null after an error has been reported.
        /// </summary>
        private List<tOlpUtilProcedureNameAndBody> ExtractProcedures()
        {
            COlpUtilFileReader sr = new COlpUtilFileReader(this);
            if (!sr.OpenFile(MainProgramFileName))
            {
                ReportError("CANNOT_OPEN_FILE_FOR_READING", new object[] { MainProgramFileName });
                return null;
            }

            string strFileContent = sr.FullContents;
            sr.Close();

            List<tOlpUtilProcedureNameAndBody> procNamesAndBodies =
                new List<tOlpUtilProcedureNameAndBody>();

            // Created again on each extraction; SetStorageType reads it later, so extraction must
            // run before any procedure is uploaded.
            m_dicoProcStorageType = new HybridDictionary();
            EnumGalleTorOperationStorageType eProcType = EnumGalleTorOperationStorageType.UNDEFINED;

            try
            {
                for (Match match = CGalleTorConst.C_REGEX_PROC_TO_END_PROC.Match(strFileContent);
                    match != null && match.Success;
                    match = match.NextMatch())
                {
                    // A non-empty group 1 marks the procedure as local storage; otherwise it is
                    // stored as a plain procedure.
                    if ((match.Groups[1]).Value != string.Empty)
                    {
                        eProcType = EnumGalleTorOperationStorageType.LOCAL_PROC;
                    }
                    else
                    {
                        eProcType = EnumGalleTorOperationStorageType.PROC;
                    }

                    string procName = (match.Groups[2]).Value;
                    string procBody = (match.Groups[3]).Value;

                    ArrayList originalProcInfo = new ArrayList();
                    originalProcInfo.Add(new tOlpUtilProcedureNameAndBody(
                            procName, procBody, EnumOlpUtilReturnType.UNDEFINED, null));
                    // HybridDictionary.Add throws on a duplicate key, so two procedures with the
                    // same name end up in the catch block: the whole extraction returns null and
                    // UploadProgram returns false.
                    m_dicoProcStorageType.Add(procName, eProcType);

                    // Uses the name of the compound created in UploadProgram; the hook may expand
                    // one procedure into several entries, and all of them are kept.
                    PreAnalyzeProcedureBody(ref originalProcInfo, m_progCompound.Name);

                    foreach (tOlpUtilProcedureNameAndBody procNameAndBodyFrom in originalProcInfo)
                    {
                        procNamesAndBodies.Add(procNameAndBodyFrom);
                    }
                }
            }
            catch
            {
                ReportInternalError("Fail to extract procedures from {0}", new object[] { MainProgramFileName });
                return null;
            }
            return procNamesAndBodies;
        }
        #endregion

        #region UploadProcedure

        private bool UploadProcedure(tOlpUtilProcedureNameAndBody proc, string mainCompoundName)
        {
            ArrayList originalProcInfo = new ArrayList(1);
            originalProcInfo.Add(proc);

            // The hook runs a second time here with a one-element list, and only element 0 is kept
            // afterwards.
            PreAnalyzeProcedureBody(ref originalProcInfo, mainCompoundName);

            proc = (tOlpUtilProcedureNameAndBody)originalProcInfo[0];

            EnumOlpUtilProcess eProcess;
            // The flags come from scans of the body text; eProcess is written by both the weld
            // scan and the seam scan.
            bool bIsWeldingProgram = m_weldOperationUploader.DoesBufferContainWeldMotionLines(proc.Body, out eProcess);
            bool bIsViaProgram = m_weldOperationUploader.DoesBufferContainViaMotionLines(proc.Body);
            bool bIsPickAndPlaceProgram = m_pickAndPlaceOperationUploader.
                DoesBufferContainPickAndPlaceMotionLines(proc.Body);
            bool bIsContinuousProgram = m_continuousOperationUploader.DoesBufferContainSeamMotionLines(
                proc.Body, out eProcess);

            // Lets customized location types set or clear the flags before the checks below.
            GetCustomizedLocType(proc.Body,
                                 ref bIsViaProgram,
                                 ref bIsWeldingProgram,
                                 ref bIsContinuousProgram,
                                 ref bIsPickAndPlaceProgram);

            //Checks
            if ((bIsWeldingProgram && bIsPickAndPlaceProgram) ||
                (bIsWeldingProgram && bIsContinuousProgram) ||
                (bIsPickAndPlaceProgram && bIsContinuousProgram))
            {
                // Weld, pick-and-place and continuous motions are mutually exclusive in one
                // procedure; via motions can be combined with any of them.
                ReportError("UPLOAD_FAILED_MIX_OF_DIFFERENT_OPERATION_TYPES",
                    new object[] { proc.Name });
                return false;
            }
            // Weld motions are rejected when COlpUtilMisc.IsRobotExpertPlatform is true.
            if (COlpUtilMisc.IsRobotExpertPlatform && bIsWeldingProgram)
            {
                ReportError("UPLOAD_FAILED_WELD_MOTIONS_NOT_SUPPORTED_IN_ROBOT_EXPERT",
                    new object[] { proc.Name });
                return false;
            }

            //Upload as scheduler if need be:
            COlpUtilRoboticOperation rootOp = null;

            // Chooses the uploader in this order of precedence: weld, pick-and-place, continuous,
            // via, then scheduler for bodies with none of these motions.
            if (bIsWeldingProgram)
            {
                rootOp = m_weldOperationUploader.UploadOperation(
                    m_progCompound, proc.Name, proc.Body);
            }
            else if (bIsPickAndPlaceProgram)
            {
                rootOp = m_pickAndPlaceOperationUploader.UploadOperation(
                    m_progCompound, proc.Name, proc.Body);
            }
            else if (bIsContinuousProgram)
            {
                rootOp = m_continuousOperationUploader.UploadOperation(
                    m_progCompound, proc.Name, proc.Body);
            }
            else if (bIsViaProgram)
            {
                // Via-only procedures use the weld uploader as well.
                rootOp = m_weldOperationUploader.UploadOperation(
                    m_progCompound, proc.Name, proc.Body);
            }
            else
            {
                rootOp = m_schedulerOperationUploader.UploadOperation(
                    m_progCompound, proc.Name, proc.Body);
            }

            // The uploaded operation is wrapped so its storage type can be set; failure means a
            // null operation and a false result.
            if (rootOp != null)
            {
                CApGalleTorRoboticOperation op = WrapOperation(rootOp);
                SetStorageType(op);
            }

            return (rootOp != null);
        }

        private void SetStorageType(CApGalleTorRoboticOperation op)
        {
            // Operations whose name was not recorded during extraction, such as auxiliary
            // procedures added later, keep their default storage type.
            if (m_dicoProcStorageType.Contains(op.Name))
            {
                op.OperationStorageType = (EnumGalleTorOperationStorageType)m_dicoProcStorageType[op.Name];
            }
        }
        #endregion

        #region WrapOperation

        /// <summary>
        /// Passes null through, and otherwise creates a new wrapper on each call around the given
        /// operation.
        /// </summary>
        internal CApGalleTorRoboticOperation WrapOperation(COlpUtilRoboticOperation op)
        {
            if (op == null)
            {
                return null;
            }
            return new CApGalleTorRoboticOperation(op);
        }
        #endregion

        #endregion

        #region Members
        /// <summary>
        /// Parent compound for this upload, named after the main program file and set by
        /// UploadProgram.
        /// </summary>
        protected COlpUtilCompoundOperation m_progCompound;
        /// <summary>
        /// Definitions read from the main program file; ReadProgramData fills it and
        /// GetDataByNameFromProgramFile searches it.
        /// </summary>
        protected ArrayList m_progData = new ArrayList();
        protected CApGalleTorWeldOperationUploader m_weldOperationUploader;
        protected CApGalleTorSchedulerOperationUploader m_schedulerOperationUploader;
        protected CApGalleTorPickAndPlaceOperationUploader m_pickAndPlaceOperationUploader;
        protected CApGalleTorContinuousOperationUploader m_continuousOperationUploader;
        /// <summary>
        /// Maps each extracted procedure name to its storage type; null until ExtractProcedures
        /// runs.
        /// </summary>
        protected HybridDictionary m_dicoProcStorageType;

        private CApGalleTorBrushDataArray m_currentPaintBrushTable;

        /// <summary>
        /// Both inline target counters start at 1.
        /// </summary>
        private int m_iInlineRobTargetIndex = 1;
        private int m_iInlineJointTargetIndex = 1;
        #endregion
        #endregion
    }
}
