/*
 * Turns parsed robot program motion lines into locations by collecting per-motion parameters in
 * instance fields and then applying them to a location. For each motion, the parameters are reset
 * and filled from the line: motion type, speed, zone, tool, wobj, load, gun state and the
 * pose-target flag. The abstract SetAllParameters then applies them, and SetBasicParameters is the
 * shared step for this: it validates data names through the shared upload application and loads
 * coordinates from inline target text or from named robtarget or jointtarget data. Commands such
 * as VelSet, AccSet, SingArea, ConfL/ConfJ, acceleration limits, motion process modes and paint
 * triggers are recorded as pending motion properties while they are read.
 * AssignStoredMotionProperties later moves them onto a location, deletes their original commands
 * and clears them. CopyStoredMotionPropertiesTo passes them to another uploader instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

using Tecnomatix.Engineering;
using Tecnomatix.Engineering.Olp;

using TxEuGalleTor;
using TxEuGalleTor.Common;
using TxEuOlpUtil;

namespace TxEuGalleTor.Upload
{
    /// <summary>
    /// ResetParameters clears only the per-motion fields. The pending motion-property fields are
    /// separate and are cleared only by ResetMotionProperties, so they carry over from the lines
    /// that precede a motion to the location made for it.
    /// </summary>
    public abstract class CApGalleTorLocationUploader
    {
        /// <summary>
        /// Matches a location name that is one whole bracketed literal, such as
        /// "[[500,0,600],[1,0,0,0],...]". Such a name is treated as inline target data and is not
        /// looked up as a declared target.
        /// </summary>
        private static readonly Regex C_REGEX_INLINE_TARGET = new Regex(@"^\[.+\]$", RegexOptions.Compiled);
        /// <summary>
        /// Matches a frame argument that starts with wobj in any letter case, such as
        /// "WObj:=wobj1", inside ExtractToolAndWobj.
        /// </summary>
        private static readonly Regex C_REGEX_WOBJ = new Regex(@"^wobj", RegexOptions.IgnoreCase);
        /// <summary>
        /// Matches a frame argument that starts with TLoad in any letter case, such as
        /// "TLoad:=load1".
        /// </summary>
        private static readonly Regex C_REGEX_LOAD = new Regex(@"^TLoad", RegexOptions.IgnoreCase);

        /// <summary>
        /// Wraps an inline joint literal in a declaration so it can be parsed like declared data.
        /// {0} is the parent operation name in upper case, {1} the running inline index and {2} the
        /// literal, so operation "Op1" with index 3 gives "PERS jointtarget OP1_POS3:=[...];".
        /// </summary>
        private const string C_STR_INLINE_JOINTTARGET_DEFINITION_FMT = "PERS jointtarget {0}_POS{1}:={2};";
        /// <summary>
        /// The robtarget counterpart: the generated name is "p" plus the inline index, so index 7
        /// gives "PERS robtarget p7:=[...];".
        /// </summary>
        private const string C_STR_INLINE_ROBTARGET_DEFINITION_FMT = "PERS robtarget p{0}:={1};";

        /// <summary>
        /// Shared upload application: it validates data names and holds the robot, the file being
        /// uploaded and the inline counters. Errors and notes are also reported through it.
        /// </summary>
        protected CApGalleTorUpload m_app = null;

        /// <summary>
        /// Operation that receives the current location; its upper-case name prefixes generated
        /// inline joint target names.
        /// </summary>
        protected COlpUtilRoboticOperation m_parentOp = null;

        protected TxRRSMotionType m_motionType;
        /// <summary>
        /// Set by a "Pose Target" parameter; it sends SetBasicParameters down the jointtarget
        /// branch instead of the robtarget branch.
        /// </summary>
        protected bool m_bIsPoseTarget = false;

        /// <summary>
        /// Data of the motion being uploaded. Null means the line gave no value, and the matching
        /// location property is then left as it is.
        /// </summary>
        protected CApGalleTorSpeed m_speed = null;
        protected CApGalleTorZone m_zone = null;
        protected string m_sToolDataName = null;
        protected string m_sWobjDataName = null;
        protected string m_sLoadDataName = null;

        /// <summary>
        /// Pending motion properties read before the next motion. Each value is paired with the
        /// command it came from, so that command can be deleted once the value moves onto a
        /// location. Null objects and UNDEFINED enum values mean nothing is pending.
        /// </summary>
        private CApGalleTorVelSet m_velSet = null;
        private COlpUtilRoboticCommand m_velSetCmd = null;
        private CApGalleTorAccSet m_accSet = null;
        private COlpUtilRoboticCommand m_accSetCmd = null;
        private EnumOlpUtilOnOff m_confL = EnumOlpUtilOnOff.UNDEFINED;
        private COlpUtilRoboticCommand m_confLCmd = null;
        private EnumOlpUtilOnOff m_confJ = EnumOlpUtilOnOff.UNDEFINED;
        private COlpUtilRoboticCommand m_confJCmd = null;
        private CApGalleTorPathAccLim m_pathAccLim = null;
        private COlpUtilRoboticCommand m_pathAccLimCmd = null;
        private CApGalleTorWorldAccLim m_worldAccLim = null;
        private COlpUtilRoboticCommand m_worldAccLimCmd = null;
        private EnumGalleTorMotionProcessMode m_motionProcessModeSet = EnumGalleTorMotionProcessMode.UNDEFINED;
        private COlpUtilRoboticCommand m_motionProcessModeSetCmd = null;
        private EnumOlpUtilRrsOrientationInterpolationMode m_singArea = EnumOlpUtilRrsOrientationInterpolationMode.UNDEFINED;
        private COlpUtilRoboticCommand m_singAreaCmd = null;

        /// <summary>
        /// UNDEFINED and C_DOUBLE_UNINITIALIZED mark an unset gun state and gun position;
        /// SetBasicParameters does not write these to the location.
        /// </summary>
        protected EnumOlpUtilSwGunState m_eGunState = EnumOlpUtilSwGunState.UNDEFINED;
        protected double m_dGunPosition;

        /// <summary>
        /// Applies the collected fields to one location. bIsAdditionalLocation is true for the
        /// extra pre and post locations of a customized command; UploadCustomizedLocation ignores
        /// the returned value.
        /// </summary>
        protected abstract bool SetAllParameters(CApGalleTorLocation loc, bool bIsAdditionalLocation);

        /// <summary>
        /// Paint trigger commands, either read as their own lines or built from E1-E3 speed
        /// arguments. They are turned into triggers in the order they were stored.
        /// </summary>
        private List<COlpUtilRoboticCommand> m_paintTriggerCommands = new List<COlpUtilRoboticCommand>();

        /// <summary>
        /// Names of custom-type data referenced by a customized command, kept without duplicates;
        /// SetBasicParameters validates each one.
        /// </summary>
        protected StringCollection m_scCustomTypeDataNames = new StringCollection();

        public CApGalleTorLocationUploader(CApGalleTorUpload app)
        {
            this.m_app = app;
        }

        /// <summary>
        /// A null location gives null; any other location is wrapped in a new CApGalleTorLocation.
        /// </summary>
        protected virtual CApGalleTorLocation WrapLocation(COlpUtilLocation loc)
        {
            if (loc == null)
            {
                return null;
            }
            else
            {
                return new CApGalleTorLocation(loc);
            }
        }

        /// <summary>
        /// Runs before each motion so that values from the previous motion do not leak into the
        /// next; the motion type falls back to joint. Pending motion properties are not touched
        /// here.
        /// </summary>
        protected virtual void ResetParameters()
        {
            this.m_parentOp = null;
            this.m_motionType = TxRRSMotionType.RRS_MOTION_JOINT;
            this.m_bIsPoseTarget = false;
            this.m_speed = null;
            this.m_zone = null;
            this.m_sToolDataName = null;
            this.m_sWobjDataName = null;
            this.m_sLoadDataName = null;
            m_eGunState = EnumOlpUtilSwGunState.UNDEFINED;
            m_dGunPosition = COlpUtilMisc.C_DOUBLE_UNINITIALIZED;
            m_scCustomTypeDataNames.Clear();
        }

        /// <summary>
        /// Applies the collected parameters to loc and loads its coordinates. Each data name is
        /// written only when the app accepts it, and the name the app returns is the one stored.
        /// Lookup failures are reported through the app and the method still returns true.
        /// </summary>
        protected virtual bool SetBasicParameters(CApGalleTorLocation loc)
        {
            loc.RrsMotionType = m_motionType;
            String sValidObjectName;

            // A wobj held by the robot attaches the location to the robot flange. A wobj that is
            // not programmed attaches it to its mechanical unit, and that unit's frame becomes the
            // dynamic reference frame of the current operation. Any other wobj leaves the location
            // unattached.
            if ((m_sWobjDataName != null) && m_app.CheckWobjData(m_sWobjDataName, out sValidObjectName))
            {
                loc.WobjDataName = sValidObjectName;

                CApGalleTorWobjData wobj = loc.WobjData;
                if ((wobj != null) && wobj.RobotHold)
                {
                    loc.AttachTo(m_app.Robot.Flange as ITxLocatableObject);
                }
                else if ((wobj != null) && (!wobj.UfProg))
                {
                    loc.AttachToMechanicalUnit(wobj.UfMec);
                    // When the robot returns no frame for the unit, the location stays attached to
                    // the unit but no reference frame is assigned.
                    TxFrame mu_frame = m_app.Robot.GetMechanicalUnitObjectFrame(wobj.UfMec);
                    if (mu_frame != null)
                    {
                        m_app.AssignDynamicReferenceFrameToCurrentOperation(mu_frame);
                    }
                }
            }

            if ((m_sToolDataName != null) && m_app.CheckToolData(m_sToolDataName, out sValidObjectName))
            {
                loc.ToolDataName = sValidObjectName;
            }

            // This is evaluated before the target branches because the inline branches replace
            // loc.Name with a generated name.
            Boolean bIsInline = C_REGEX_INLINE_TARGET.IsMatch(loc.Name);

            // Gun values are written only when the motion supplied them, so the location keeps its
            // own values otherwise.
            if (m_eGunState != EnumOlpUtilSwGunState.UNDEFINED)
            {
                loc.SwGunState = m_eGunState;
            }

            if (m_dGunPosition != COlpUtilMisc.C_DOUBLE_UNINITIALIZED)
            {
                loc.SwGunPosition = m_dGunPosition;
            }

            // For a pose target, coordinates come from jointtarget data. The sources are tried in
            // this order: the inline literal, the program file, an existing robot pose, and the
            // robot's system data.
            if (m_bIsPoseTarget == true)
            {
                CApGalleTorJointTargetData jointTarget = null;

                // set inline data as jointtarget                
                if (bIsInline == true)
                {
                    // The post-increment takes the index before parsing, so a literal that then
                    // fails to parse still uses up its index.
                    String sJointTargetDefinition = String.Format(C_STR_INLINE_JOINTTARGET_DEFINITION_FMT,
                                                                     m_parentOp.Name.ToUpper(),
                                                                     m_app.InlineJointTargetIndex++,
                                                                     loc.Name);

                    try
                    {
                        jointTarget = new CApGalleTorJointTargetData(sJointTargetDefinition, m_app.CurrentUploadedFile, m_app);
                        // The location takes the generated name, such as OP1_POS3, in place of the
                        // bracketed literal, and is marked as inline storage.
                        loc.Name = jointTarget.Name;
                        loc.StorageType = EnumGalleTorDataDeclarationRange.INLINE;
                    }
                    catch
                    {
                        // jointTarget stays null here, so the coordinates-not-found error below is
                        // reported as well, using the literal as the name.
                        m_app.ReportError("UP_INVALID_DATA_DEFINITION", "jointtarget", loc.Name);
                    }
                }
                else // get jointtarget from module
                {
                    // The declaration in the uploaded program file is looked up first.
                    jointTarget = m_app.GetJointTargetDataByNameFromProgramFile(loc.Name);

                    if (jointTarget == null)
                    {
                        // check if the joint target exists as a robot pose
                        TxPose pose = m_app.Robot.GetPoseByName(loc.Name);
                        // If the file has no declaration, a robot pose of the same name is turned
                        // into joint target data.
                        if (pose != null)
                        {
                            jointTarget = new CApGalleTorJointTargetData(pose, m_app);
                        }

                        if (jointTarget == null)
                        {
                            // The robot's system data is tried last. A local declaration found
                            // there is dropped, and a note names the module that a kept value came
                            // from.
                            jointTarget = m_app.Robot.GetJointTargetDataByName(loc.Name);
                            if ((jointTarget != null) && jointTarget.LocalFlag)
                            {
                                // local data can't exists on upload
                                jointTarget = null;
                            }
                            if (jointTarget != null)
                            {
                                m_app.ReportNote("ABB_UP_JOINTTARGET_DEFINITION_FROM_SYSTEM_MODULE", jointTarget.Module);
                            }
                        }
                        else // check if need to replace external axes value
                        {
                            // A target built from a robot pose keeps its joint values. When the
                            // robot has external axes and the pose's externals text is exactly the
                            // six-value string below, the externals are taken from system data of
                            // the same name, if such data exists.
                            if (m_app.Robot.NumExtAxes > 0)
                            {
                                if (jointTarget.ExternalsString == "9E+09,9E+09,9E+09,9E+09,9E+09,9E+09")
                                {
                                    CApGalleTorJointTargetData sysModuleJointTarget = m_app.Robot.GetJointTargetDataByName(loc.Name);
                                    if (sysModuleJointTarget != null)
                                    {
                                        jointTarget.ExternalsString = sysModuleJointTarget.ExternalsString;
                                    }
                                }
                            }
                        }
                    }
                }

                if (jointTarget != null)
                {
                    // Joint values are held in degrees and converted to radians for the pose. A
                    // null conversion skips pose creation without an error, but the externals and
                    // the storage type are still copied.
                    double[] dJtValues = m_app.Robot.ConvertJointCoordinatesFromDegToRad(jointTarget.JointValues);
                    if (dJtValues != null)
                    {
                        // Gets the robot pose with this name or creates it with these values; null
                        // means neither worked and an error is reported.
                        TxPose robotPose = m_app.Robot.GetCreatePose(jointTarget.Name, dJtValues);
                        if (robotPose != null)
                        {
                            loc.PoseTarget = robotPose;
                        }
                        else
                        {
                            m_app.ReportError("FAILED_TO_CREATE_ROBOT_POSE", jointTarget.Name);
                        }
                    }
                    loc.AbbUpDownExternalsString = jointTarget.ExternalsString;

                    // Inline targets stay INLINE; any other target takes the storage range of the
                    // place where its data was declared.
                    if (loc.StorageType != EnumGalleTorDataDeclarationRange.INLINE)
                    {
                        loc.StorageType = jointTarget.DeclRange;
                    }
                }
                else
                {
                    m_app.ReportError("UP_LOCATION_COORDINATES_NOT_FOUND", loc.Name);
                }
            }
            else
            {
                // For a Cartesian target the scheme is the same: the inline literal, then the
                // program file, then the robot's system data. Robot poses are not consulted here.
                CApGalleTorRobTargetData robTargetData = null;

                // set inline data as robtarget
                if (bIsInline == true)
                {
                    String sRobTargetDefinition = String.Format(C_STR_INLINE_ROBTARGET_DEFINITION_FMT,
                                                                    m_app.InlineRobTargetIndex++,
                                                                    loc.Name);

                    try
                    {
                        robTargetData = new CApGalleTorRobTargetData(sRobTargetDefinition, m_app.CurrentUploadedFile, m_app);
                        // The location takes the generated name, such as p7, in place of the
                        // literal.
                        loc.Name = robTargetData.Name;
                        loc.StorageType = EnumGalleTorDataDeclarationRange.INLINE;
                    }
                    catch
                    {
                        m_app.ReportError("UP_INVALID_DATA_DEFINITION", "robtarget", loc.Name);
                    }
                }
                else
                {
                    robTargetData = m_app.GetRobTargetDataByNameFromProgramFile(loc.Name);

                    if (robTargetData == null)
                    {
                        robTargetData = m_app.Robot.GetRobTargetDataByName(loc.Name);
                        if ((robTargetData != null) && robTargetData.LocalFlag)
                        {
                            // local data can't exists on upload
                            robTargetData = null;
                        }
                        if (robTargetData != null)
                        {
                            m_app.ReportNote("ABB_UP_ROBTARGET_DEFINITION_FROM_SYSTEM_MODULE", robTargetData.Module);
                        }
                    }
                }

                if (robTargetData != null)
                {
                    // Position, externals text, configuration text and the data's comment are all
                    // copied from the robtarget data.
                    loc.RelativeCoordinates = robTargetData.Position.TxTransformation;
                    loc.AbbUpDownExternalsString = robTargetData.ExternalsString;
                    loc.AbbUpDownConfigString = robTargetData.ConfigString;

                    String sTargetComment = robTargetData.CommentString;
                    loc.Comment = sTargetComment;

                    // When the robot is set to use comments as names and the comment is not empty,
                    // the location is renamed after it. For example, target p10 with comment
                    // "Approach" becomes "Approach"; this also replaces a generated inline name.
                    if ((m_app.Robot.UseCommentAsLocationName == EnumOlpUtilBool.TRUE) &&
                        (sTargetComment != null) && (sTargetComment != String.Empty))
                    {
                        loc.Name = sTargetComment;
                    }
                    if (loc.StorageType != EnumGalleTorDataDeclarationRange.INLINE)
                    {
                        loc.StorageType = robTargetData.DeclRange;
                    }
                }
                else
                {
                    m_app.ReportError("UP_LOCATION_COORDINATES_NOT_FOUND", loc.Name);
                }
            }

            // The speed object and its validated name are set together, so a rejected name leaves
            // both unset. The zone follows the same rule.
            if ((m_speed != null) && m_app.CheckSpeedData(m_speed.Data, out sValidObjectName))
            {
                loc.Speed = m_speed;
                loc.SpeedDataName = sValidObjectName;
            }

            if ((m_zone != null) && m_app.CheckZoneData(m_zone.Data, out sValidObjectName))
            {
                loc.Zone = m_zone;
                loc.ZoneDataName = sValidObjectName;
            }

            if ((m_sLoadDataName != null) && m_app.CheckLoadData(m_sLoadDataName, out sValidObjectName))
            {
                loc.LoadDataName = sValidObjectName;
            }

            // Custom data names are only checked; the results are not stored on the location.
            if (m_scCustomTypeDataNames.Count > 0)
            {
                foreach (String sDataName in m_scCustomTypeDataNames)
                {
                    m_app.CheckCustomData(sDataName, out sValidObjectName);
                }
            }
            return true;
        }

        /// <summary>
        /// Moves each pending motion property onto loc and deletes the command it came from, so the
        /// setting is carried by the location rather than by a separate command. The value is
        /// applied even when no command is recorded. At the end every pending property is cleared,
        /// so it applies to this location only.
        /// </summary>
        protected virtual void AssignStoredMotionProperties(CApGalleTorLocation loc)
        {
            if (m_velSet != null)
            {
                loc.VelSet = m_velSet;

                if (m_velSetCmd != null)
                {
                    m_velSetCmd.TxCommand.Delete();
                }
            }

            if (m_pathAccLim != null)
            {
                loc.PathAccLim = m_pathAccLim;

                if (m_pathAccLimCmd != null)
                {
                    m_pathAccLimCmd.TxCommand.Delete();
                }
            }

            if (m_worldAccLim != null)
            {
                loc.WorldAccLim = m_worldAccLim;

                if (m_worldAccLimCmd != null)
                {
                    m_worldAccLimCmd.TxCommand.Delete();
                }
            }

            if (m_motionProcessModeSet != EnumGalleTorMotionProcessMode.UNDEFINED)
            {
                loc.MotionProcessModeSet = m_motionProcessModeSet;

                if (m_motionProcessModeSetCmd != null)
                {
                    m_motionProcessModeSetCmd.TxCommand.Delete();
                }
            }

            if (m_accSet != null)
            {
                loc.AccSet = m_accSet;

                if (m_accSetCmd != null)
                {
                    m_accSetCmd.TxCommand.Delete();
                }
            }

            if (m_singArea != EnumOlpUtilRrsOrientationInterpolationMode.UNDEFINED)
            {
                loc.RrsOrientationInterpolationMode = m_singArea;

                if (m_singAreaCmd != null)
                {
                    m_singAreaCmd.TxCommand.Delete();
                }
            }

            // A ConfL or ConfJ command with neither \On nor \Off leaves UNDEFINED, so it is not
            // applied and its command is not deleted here. The same holds for a SingArea command
            // with neither \Wrist nor \Off.
            if (m_confL != EnumOlpUtilOnOff.UNDEFINED)
            {
                loc.ConfLFlag = m_confL;

                if (m_confLCmd != null)
                {
                    m_confLCmd.TxCommand.Delete();
                }
            }

            if (m_confJ != EnumOlpUtilOnOff.UNDEFINED)
            {
                loc.ConfJFlag = m_confJ;

                if (m_confJCmd != null)
                {
                    m_confJCmd.TxCommand.Delete();
                }
            }

            // Each stored paint trigger command becomes a trigger on loc, in the order stored. The
            // command is deleted only when a platform command stands behind it, and it is deleted
            // even when AddPaintTrigger fails.
            if (m_paintTriggerCommands.Count > 0)
            {
                foreach (COlpUtilRoboticCommand cmd in m_paintTriggerCommands)
                {
                    AddPaintTrigger(loc, cmd.Text.Trim());

                    if (cmd.TxCommand != null)
                    {
                        cmd.TxCommand.Delete();
                    }
                }
            }

            ResetMotionProperties();
        }

        /// <summary>
        /// Collects the values of string elements whose type begins with "CustomData:" into
        /// m_scCustomTypeDataNames and skips names already present. Elements of other kinds are
        /// ignored.
        /// </summary>
        protected void ExtractCustomizedCustomDataParameters(TxOlpUploadCustomizedMotionCommandData commandData)
        {
            foreach (TxRoboticCompositeCommandElement element in commandData.CommandCreationData.Elements)
            {
                TxRoboticCompositeCommandStringElement dataNameElement = element as TxRoboticCompositeCommandStringElement;
                if (dataNameElement != null)
                {
                    if (dataNameElement.Type.StartsWith("CustomData:"))
                    {
                        if (!m_scCustomTypeDataNames.Contains(dataNameElement.Value))
                        {
                            m_scCustomTypeDataNames.Add(dataNameElement.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the motion type and each recognised dynamic parameter into the per-motion fields.
        /// Unknown parameter names and unknown gun state values are ignored. "Pose Target" only
        /// sets the flag here; its value was already used as the location name by
        /// UploadCustomizedLocation.
        /// </summary>
        protected virtual void ExtractCustomizedDynamicParameters(TxOlpUploadCustomizedMotionCommandData commandData)
        {
            m_motionType = commandData.MotionType;

            foreach (TxOlpDynamicParameter param in commandData.DynamicParameters)
            {
                switch (param.Name)
                {
                    case "Speed Data":
                        ExtractSpeed(param.Value);
                        break;

                    case "Zone Data":
                        ExtractZone(param.Value);
                        break;

                    case "Wobj Data":
                        m_sWobjDataName = param.Value;
                        break;

                    case "Tool Data":
                        m_sToolDataName = param.Value;
                        break;

                    case "Load Data":
                        m_sLoadDataName = param.Value;
                        break;

                    case "Gun State":
                        switch (param.Value)
                        {
                            case "Open":
                                m_eGunState = EnumOlpUtilSwGunState.OPEN;
                                break;
                            case "SemiOpen":
                                m_eGunState = EnumOlpUtilSwGunState.SEMIOPEN;
                                break;
                            case "Close":
                                m_eGunState = EnumOlpUtilSwGunState.CLOSE;
                                break;
                        }
                        break;

                    case "Gun Position":
                        // The gun position text is converted to a number; SetBasicParameters
                        // writes it only if it is not the uninitialized marker.
                        m_dGunPosition = COlpUtilMisc.StringToDouble(param.Value);
                        break;

                    case "Pose Target":
                        m_bIsPoseTarget = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Uploads one customized motion command in this order: reset the parameters, make sure a
        /// location name exists, let the app create the main location and its pre and post
        /// locations, extract the parameters, then apply them to every created location. Returns
        /// null when no name is found or creation fails.
        /// </summary>
        public virtual CApGalleTorLocation UploadCustomizedLocation(COlpUtilRoboticOperation parentOp, TxOlpUploadCustomizedMotionCommandData commandData, string sLine)
        {
            ResetParameters();
            m_parentOp = parentOp;

            String sPoseTarget = m_app.FindDynamicParameterValueByName(commandData.DynamicParameters, "Pose Target");
            String sLocName = m_app.FindDynamicParameterValueByName(commandData.DynamicParameters, "Loc Name");

            // With no "Loc Name", the "Pose Target" value names the location and is added as a
            // "Loc Name" parameter before the app creates the location. For example, "Pose Target"
            // HOME with no name gives a location called HOME.
            if (sLocName == null && sPoseTarget != null)
            {
                sLocName = sPoseTarget;

                commandData.DynamicParameters.Add(new TxOlpDynamicParameter("Loc Name", sLocName));
            }

            // Without either parameter the command cannot name a location; the error quotes the
            // source line and the process type.
            if (sLocName == null)
            {
                m_app.ReportError("ABB_UP_CUSTOMIZED_LOC_NAME_AND_POSE_TARGET_MISSING", sLine, commandData.ProcessType);
                return null;
            }

            ArrayList al_PreAccLocations, al_PostAccLocations;
            COlpUtilLocation locMainLocation;

            if (!m_app.CreateAndAppendCustomizedLocation(parentOp, commandData, out locMainLocation, out al_PreAccLocations, out al_PostAccLocations))
            {
                return null;
            }

            // Extraction runs after creation and before any SetAllParameters call, so every
            // created location receives the same collected values.
            ExtractCustomizedDynamicParameters(commandData);
            ExtractCustomizedCustomDataParameters(commandData);
            m_app.CheckCustomizedLocationAdditionalData(commandData);

            SetAllParameters(locMainLocation as CApGalleTorLocation, false);

            // Pre and post locations get the same parameters, marked as additional locations.
            foreach (CApGalleTorLocation locPreAcc in al_PreAccLocations)
            {
                SetAllParameters(locPreAcc, true);
            }

            foreach (CApGalleTorLocation locPostAcc in al_PostAccLocations)
            {
                SetAllParameters(locPostAcc, true);
            }

            return locMainLocation as CApGalleTorLocation;
        }

        /// <summary>
        /// sFrameParams = [ToolData][\WObj]
        /// </summary>
        protected void ExtractToolAndWobj(String sFrameParams)
        {
            // Parses a tool argument list split on backslashes. The first token is the tool name;
            // later tokens that start with wobj or TLoad contribute the text after ":=". For
            // example, "tool1\WObj:=wobj1\TLoad:=load2" gives tool1, wobj1 and load2. Wobj and
            // load are cleared first, so any that are absent end as null; a null input leaves all
            // three unchanged.
            if (sFrameParams == null)
            {
                return;
            }

            String[] asTokens = sFrameParams.Split('\\');

            if (asTokens != null)
            {
                for (int i = 0; i < asTokens.Length; i++)
                {
                    asTokens[i] = asTokens[i].Trim();
                }
            }

            m_sToolDataName = asTokens[0].Trim();
            m_sWobjDataName = null;

            // check second if exists
            m_sLoadDataName = null;
            if (asTokens.Length >= 2)
            {
                // i runs from 2 to Length and reads token i-1, so tokens 1 through Length-1 are
                // checked; a later match overwrites an earlier one.
                for (int i = 2; i <= asTokens.Length; i++)
                {
                    if (C_REGEX_WOBJ.IsMatch(asTokens[i - 1]))
                    {
                        m_sWobjDataName = asTokens[i - 1].Substring(asTokens[i - 1].IndexOf(":=") + ":=".Length).Trim();
                    }
                    else
                        if (C_REGEX_LOAD.IsMatch(asTokens[i - 1]))
                        {
                            m_sLoadDataName = asTokens[i - 1].Substring(asTokens[i - 1].IndexOf(":=") + ":=".Length).Trim();
                        }
                }
            }
        }

        /// <summary>
        /// Parses a speed argument list. The first token is the speed data name. \T and \V give a
        /// motion time or a TCP speed, and when both appear the last one wins. \E1 to \E3 event
        /// data become stored paint trigger commands. For example, "v500\V:=800" gives speed v500
        /// with TCP speed 800. A null input leaves m_speed unchanged.
        /// </summary>
        protected void ExtractSpeed(String sFrameParams)
        {
            if (sFrameParams == null)
            {
                return;
            }

            String[] asTokens = sFrameParams.Split('\\');

            if (asTokens != null)
            {
                for (int i = 0; i < asTokens.Length; i++)
                {
                    asTokens[i] = asTokens[i].Trim();
                }
            }

            String sDataName = asTokens[0];

            EnumGalleTorSpeedAdditionalParamType eAdditionalParamType = EnumGalleTorSpeedAdditionalParamType.UNDEFINED;
            double dAdditionalParamValue = COlpUtilMisc.C_DOUBLE_UNINITIALIZED;

            for (int i = 1; i < asTokens.Length; i++)
            {
                String sParam = asTokens[i];
                int iColonEqualIndex = sParam.IndexOf(":=");

                String sKey;
                String sValue;

                // A key needs at least one character before ":="; otherwise the whole token is the
                // key and the value is null.
                if (iColonEqualIndex > 0)
                {
                    sKey = sParam.Substring(0, iColonEqualIndex);
                    sValue = sParam.Substring(sKey.Length + ":=".Length);
                }
                else
                {
                    sKey = sParam;
                    sValue = null;
                }

                // Keys are compared in upper case, so \t and \T are treated alike.
                sKey = sKey.Trim().ToUpperInvariant();

                if (sValue != null)
                {
                    sValue = sValue.Trim();
                }

                switch (sKey)
                {
                    // extract T/V
                    case "T":
                        eAdditionalParamType = EnumGalleTorSpeedAdditionalParamType.MOTION_TIME;
                        dAdditionalParamValue = COlpUtilMisc.StringToDouble(sValue);
                        break;

                    case "V":
                        eAdditionalParamType = EnumGalleTorSpeedAdditionalParamType.TCP_SPEED;
                        dAdditionalParamValue = COlpUtilMisc.StringToDouble(sValue);
                        break;

                    // extract EventData/SetBrush
                    case "E1":
                    case "E2":
                    case "E3":
                        // A null conversion means the event data could not be turned into a
                        // SetBrush command; an error is reported and nothing is stored.
                        String sCommand = CApGalleTorPaintTrigger.EventDataToSetBrush(sValue);
                        if (sCommand != null)
                        {
                            COlpUtilRoboticCommand cmd = new COlpUtilRoboticCommand(sCommand, m_app);
                            StorePaintTriggerCommand(cmd);
                        }
                        else
                        {
                            m_app.ReportError("UP_INVALID_COMMAND_SYNTAX", "EventData", sParam);
                        }
                        break;
                }
            }

            // create Speed         
            if (eAdditionalParamType != EnumGalleTorSpeedAdditionalParamType.UNDEFINED)
            {
                m_speed = new CApGalleTorSpeed(sDataName, eAdditionalParamType, dAdditionalParamValue);
            }
            else
            {
                m_speed = new CApGalleTorSpeed(sDataName);
            }
        }

        /// <summary>
        /// sFrameParams = zonedata
        /// </summary>
        protected void ExtractZone(String sFrameParams)
        {
            // Parses a zone argument. The first token is the zone name. With exactly one extra
            // token, its text after ":=" is read as the path resolution, so "z10\X:=0.5" gives z10
            // with 0.5. Any other token count uses the name alone, and a null input leaves m_zone
            // unchanged.
            if (sFrameParams == null)
            {
                return;
            }
            
            String[] asTokens = sFrameParams.Split('\\');

            if (asTokens != null)
            {
                for (int i = 0; i < asTokens.Length; i++)
                {
                    asTokens[i] = asTokens[i].Trim();
                }
            }

            if (asTokens.Length == 2)
            {
                double dPathResolution = COlpUtilMisc.StringToDouble(asTokens[1].Substring(asTokens[1].IndexOf(":=") + ":=".Length));
                m_zone = new CApGalleTorZone(asTokens[0], dPathResolution);
            }
            else
            {
                m_zone = new CApGalleTorZone(asTokens[0]);
            }
        }

        #region Motion properties section

        /// <summary>
        /// Tells whether a line is one of the commands StoreMotionProperty records; a line that
        /// matches the comment pattern never counts. Matching is by substring, so a line containing
        /// "VelSet" anywhere counts.
        /// </summary>
        public bool IsMotionProperty(String sLine)
        {
            if (CGalleTorConst.C_REGEX_ABB_COMMENT.IsMatch(sLine))
            {
                return false;
            }

            if ((sLine.IndexOf("VelSet") != -1) ||
                (sLine.IndexOf("AccSet") != -1) ||
                (sLine.IndexOf("SingArea") != -1) ||
                (sLine.IndexOf("ConfL") != -1) ||
                (sLine.IndexOf("ConfJ") != -1) ||
                (CApGalleTorPaintTrigger.IsPaintTriggerCommand(sLine)) ||
                (CApGalleTorPathAccLim.IsPathAccLimInstruction(sLine)) ||
                (CApGalleTorWorldAccLim.IsWorldAccLimInstruction(sLine)) ||
                (sLine.IndexOf("OPTIMAL_CYCLE_TIME_MODE") != -1) ||
                (sLine.IndexOf("LOW_SPEED_ACCURACY_MODE") != -1) ||
                (sLine.IndexOf("LOW_SPEED_STIFF_MODE") != -1))
            {
                return true;
            }
            return false;
        }

        public void StoreMotionProperty(COlpUtilRoboticCommand cmd)
        {
            // Trailing semicolons are removed only for these tests; the Store methods read
            // cmd.Text itself.
            String sLine = cmd.Text.TrimEnd(';');

            // The tests follow the same order as IsMotionProperty, so a line that matches several
            // of them goes to the first.
            if (sLine.IndexOf("VelSet") != -1)
            {
                StoreVelSet(cmd);
            }
            else if (sLine.IndexOf("AccSet") != -1)
            {
                StoreAccSet(cmd);
            }
            else if (sLine.IndexOf("SingArea") != -1)
            {
                StoreSingArea(cmd);
            }
            else if (sLine.IndexOf("ConfL") != -1)
            {
                StoreConfL(cmd);
            }
            else if (sLine.IndexOf("ConfJ") != -1)
            {
                StoreConfJ(cmd);
            }
            else if (CApGalleTorPaintTrigger.IsPaintTriggerCommand(sLine))
            {
                StorePaintTriggerCommand(cmd);
            }
            else if (CApGalleTorPathAccLim.IsPathAccLimInstruction(sLine))
            {
                StorePathAccLim(cmd);
            }
            else if (CApGalleTorWorldAccLim.IsWorldAccLimInstruction(sLine))
            {
                StoreWorldAccLim(cmd);
            }
            else if ((sLine.IndexOf("OPTIMAL_CYCLE_TIME_MODE") != -1) ||
                (sLine.IndexOf("LOW_SPEED_ACCURACY_MODE") != -1) ||
                (sLine.IndexOf("LOW_SPEED_STIFF_MODE") != -1))
            {
                StoreMotionProcessModeSet(cmd);
            }
        }

        /// <summary>
        /// Hands the pending properties to another uploader, overwriting only the ones set here,
        /// and then clears this uploader's own. Paint triggers replace the target's list with a
        /// copy of this list, so clearing this list afterwards does not empty the target's.
        /// </summary>
        public void CopyStoredMotionPropertiesTo(CApGalleTorLocationUploader targetUploader)
        {
            if (m_confJ != EnumOlpUtilOnOff.UNDEFINED)
            {
                targetUploader.m_confJ = m_confJ;
                targetUploader.m_confJCmd = m_confJCmd;
            }

            if (m_confL != EnumOlpUtilOnOff.UNDEFINED)
            {
                targetUploader.m_confL = m_confL;
                targetUploader.m_confLCmd = m_confLCmd;
            }

            if (m_accSet != null)
            {
                targetUploader.m_accSet = m_accSet;
                targetUploader.m_accSetCmd = m_accSetCmd;
            }

            if (m_velSet != null)
            {
                targetUploader.m_velSet = m_velSet;
                targetUploader.m_velSetCmd = m_velSetCmd;
            }

            if (m_worldAccLim != null)
            {
                targetUploader.m_worldAccLim = m_worldAccLim;
                targetUploader.m_worldAccLimCmd = m_worldAccLimCmd;
            }

            if (m_pathAccLim != null)
            {
                targetUploader.m_pathAccLim = m_pathAccLim;
                targetUploader.m_pathAccLimCmd = m_pathAccLimCmd;
            }

            if (m_singArea != EnumOlpUtilRrsOrientationInterpolationMode.UNDEFINED)
            {
                targetUploader.m_singArea = m_singArea;
                targetUploader.m_singAreaCmd = m_singAreaCmd;
            }

            if (m_motionProcessModeSet != EnumGalleTorMotionProcessMode.UNDEFINED)
            {
                targetUploader.m_motionProcessModeSet = m_motionProcessModeSet;
                targetUploader.m_motionProcessModeSetCmd = m_motionProcessModeSetCmd;
            }

            if (m_paintTriggerCommands.Count > 0)
            {
                targetUploader.m_paintTriggerCommands = new List<COlpUtilRoboticCommand>(m_paintTriggerCommands);
            }

            ResetMotionProperties();
        }

        /// <summary>
        /// Drops every pending property and its command reference without deleting the commands.
        /// </summary>
        internal void ResetMotionProperties()
        {
            m_velSet = null;
            m_velSetCmd = null;

            m_pathAccLim = null;
            m_pathAccLimCmd = null;

            m_worldAccLim = null;
            m_worldAccLimCmd = null;

            m_motionProcessModeSet = EnumGalleTorMotionProcessMode.UNDEFINED;
            m_motionProcessModeSetCmd = null;

            m_accSet = null;
            m_accSetCmd = null;

            m_singArea = EnumOlpUtilRrsOrientationInterpolationMode.UNDEFINED;
            m_singAreaCmd = null;

            m_confL = EnumOlpUtilOnOff.UNDEFINED;
            m_confLCmd = null;

            m_confJ = EnumOlpUtilOnOff.UNDEFINED;
            m_confJCmd = null;

            m_paintTriggerCommands.Clear();
        }

        /// <summary>
        /// Parses "VelSet override, max speed" into two numbers. When the current culture's decimal
        /// separator is not "." and four tokens result, the tokens are rejoined in pairs. For
        /// example, with "," as separator, "VelSet 50,5,800,25" gives 50.5 and 800.25.
        /// </summary>
        private void StoreVelSet(COlpUtilRoboticCommand cmd)
        {
            String[] asTokens = cmd.Text.Replace("VelSet", "").Trim().Split(',');

            if (asTokens != null)
            {
                for (int i = 0; i < asTokens.Length; i++)
                {
                    asTokens[i] = asTokens[i].Trim();
                }
            }

            // These parses assume at least two tokens after the keyword.
            double dOverride = COlpUtilMisc.StringToDouble(asTokens[0]);
            double dMaxSpeed = COlpUtilMisc.StringToDouble(asTokens[1]);

            if ((asTokens.Length == 4) && (NumberFormatInfo.CurrentInfo.NumberDecimalSeparator != "."))
            {
                dOverride = COlpUtilMisc.StringToDouble(asTokens[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + asTokens[1]);
                dMaxSpeed = COlpUtilMisc.StringToDouble(asTokens[2] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + asTokens[3]);
            }

            m_velSet = new CApGalleTorVelSet(dOverride, dMaxSpeed);
            m_velSetCmd = cmd;
        }

        /// <summary>
        /// The limit object parses the command text itself; the command is kept so it can be
        /// deleted later.
        /// </summary>
        private void StorePathAccLim(COlpUtilRoboticCommand cmd)
        {
            m_pathAccLim = new CApGalleTorPathAccLim(cmd.Text);
            m_pathAccLimCmd = cmd;
        }

        private void StoreWorldAccLim(COlpUtilRoboticCommand cmd)
        {
            m_worldAccLim = new CApGalleTorWorldAccLim(cmd.Text);
            m_worldAccLimCmd = cmd;
        }

        /// <summary>
        /// The first of the three mode names found in the text decides the mode;
        /// StoreMotionProperty calls this only when one of them is present.
        /// </summary>
        private void StoreMotionProcessModeSet(COlpUtilRoboticCommand cmd)
        {
            String sLine = cmd.Text;

            if (sLine.IndexOf("OPTIMAL_CYCLE_TIME_MODE") != -1)
            {
                m_motionProcessModeSet = EnumGalleTorMotionProcessMode.OPTIMAL_CYCLE_TIME_MODE;
            }
            else if (sLine.IndexOf("LOW_SPEED_ACCURACY_MODE") != -1)
            {
                m_motionProcessModeSet = EnumGalleTorMotionProcessMode.LOW_SPEED_ACCURACY_MODE;
            }
            else if (sLine.IndexOf("LOW_SPEED_STIFF_MODE") != -1)
            {
                m_motionProcessModeSet = EnumGalleTorMotionProcessMode.LOW_SPEED_STIFF_MODE;
            }

            m_motionProcessModeSetCmd = cmd;
        }

        /// <summary>
        /// Parses "AccSet override, acceleration" the same way as VelSet, including the rejoining
        /// of four tokens for a non-dot decimal separator.
        /// </summary>
        private void StoreAccSet(COlpUtilRoboticCommand cmd)
        {
            String[] asTokens = cmd.Text.Replace("AccSet", "").Trim().Split(',');

            if (asTokens != null)
            {
                for (int i = 0; i < asTokens.Length; i++)
                {
                    asTokens[i] = asTokens[i].Trim();
                }
            }

            double dOverride = COlpUtilMisc.StringToDouble(asTokens[0]);
            double dAcceleration = COlpUtilMisc.StringToDouble(asTokens[1]);

            if ((asTokens.Length == 4) && (NumberFormatInfo.CurrentInfo.NumberDecimalSeparator != "."))
            {
                dOverride = COlpUtilMisc.StringToDouble(asTokens[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + asTokens[1]);
                dAcceleration = COlpUtilMisc.StringToDouble(asTokens[2] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + asTokens[3]);
            }

            m_accSet = new CApGalleTorAccSet(dOverride, dAcceleration);
            m_accSetCmd = cmd;
        }

        /// <summary>
        /// \Wrist maps to constant orientation and \Off to interpolating to the end orientation,
        /// checked in that order. Anything else leaves UNDEFINED, which
        /// AssignStoredMotionProperties does not apply.
        /// </summary>
        private void StoreSingArea(COlpUtilRoboticCommand cmd)
        {
            String sParams = cmd.Text;
            sParams = sParams.Replace("SingArea", "").Trim();

            if (sParams.IndexOf("\\Wrist") != -1)
            {
                m_singArea = EnumOlpUtilRrsOrientationInterpolationMode.CONSTANT_ORIENTATION;
            }
            else if (sParams.IndexOf("\\Off") != -1)
            {
                m_singArea = EnumOlpUtilRrsOrientationInterpolationMode.INTERPOLATE_END_ORIENTATION;
            }
            else
            {
                m_singArea = EnumOlpUtilRrsOrientationInterpolationMode.UNDEFINED;
            }

            m_singAreaCmd = cmd;
        }

        /// <summary>
        /// \On is checked before \Off; with neither, the flag is UNDEFINED and is not applied to a
        /// location.
        /// </summary>
        private void StoreConfL(COlpUtilRoboticCommand cmd)
        {
            String sParams = cmd.Text;
            sParams = sParams.Replace("ConfL", "").Trim();

            if (sParams.IndexOf("\\On") != -1)
            {
                m_confL = EnumOlpUtilOnOff.ON;
            }
            else if (sParams.IndexOf("\\Off") != -1)
            {
                m_confL = EnumOlpUtilOnOff.OFF;
            }
            else
            {
                m_confL = EnumOlpUtilOnOff.UNDEFINED;
            }

            m_confLCmd = cmd;
        }

        /// <summary>
        /// Same rules as StoreConfL, applied to joint motions.
        /// </summary>
        private void StoreConfJ(COlpUtilRoboticCommand cmd)
        {
            String sParams = cmd.Text;
            sParams = sParams.Replace("ConfJ", "").Trim();

            if (sParams.IndexOf("\\On") != -1)
            {
                m_confJ = EnumOlpUtilOnOff.ON;
            }
            else if (sParams.IndexOf("\\Off") != -1)
            {
                m_confJ = EnumOlpUtilOnOff.OFF;
            }
            else
            {
                m_confJ = EnumOlpUtilOnOff.UNDEFINED;
            }

            m_confJCmd = cmd;
        }

        private void StorePaintTriggerCommand(COlpUtilRoboticCommand cmd)
        {
            m_paintTriggerCommands.Add(cmd);
        }

        /// <summary>
        /// Creates one paint trigger on loc from a SetBrush-style command, using the app's current
        /// brush table to read the action, event axis and position, brush number and applicator.
        /// Returns false after reporting an error when parsing or trigger creation fails.
        /// </summary>
        private bool AddPaintTrigger(CApGalleTorLocation loc, String sPaintTriggerCommand)
        {
            // Triggers are numbered after the ones already on the location, so a location p10 that
            // has two gets "p10_tr3".
            int iPaintTriggerIndex = loc.NumRoboticTriggers + 1;

            String sPaintTriggerName = String.Format("{0}_tr{1}", loc.Name, iPaintTriggerIndex);

            EnumOlpUtilPaintAction ePaintAction;
            tOlpUtilEventAxisAndPosition eAxisAndPos;
            int iDefaultBrushNumber;
            int iDefaultApplicator;

            if (!CApGalleTorPaintTrigger.ExtractPaintTriggerInformation(
                m_app,
                sPaintTriggerCommand,
                m_app.CurrentPaintBrushTable,
                out ePaintAction,
                out eAxisAndPos,
                out iDefaultBrushNumber,
                out iDefaultApplicator))
            {
                m_app.ReportError("UP_INVALID_COMMAND_SYNTAX", "SetBrush", sPaintTriggerCommand);
                return false;
            }

            CApGalleTorPaintTrigger pti = null;

            switch (ePaintAction)
            {
                case EnumOlpUtilPaintAction.OpenBrush:
                    // Triggers are created with a default-constructed transformation; their
                    // placement comes from the event axis and position set below.
                    pti = loc.CreateAndAppendOpenPaintTrigger(sPaintTriggerName, new TxTransformation()) as CApGalleTorPaintTrigger;
                    break;

                case EnumOlpUtilPaintAction.CloseBrush:
                    pti = loc.CreateAndAppendClosePaintTrigger(sPaintTriggerName, new TxTransformation()) as CApGalleTorPaintTrigger;
                    // A close trigger carries a brush number only when the brush table defines
                    // more than one close brush number.
                    if ((m_app.CurrentPaintBrushTable != null) && (m_app.CurrentPaintBrushTable.NumCloseBrushNumbers > 1))
                    {
                        pti.BrushNumber = iDefaultBrushNumber;
                    }
                    break;

                case EnumOlpUtilPaintAction.ChangeBrush:
                    pti = loc.CreateAndAppendChangeBrushPaintTrigger(sPaintTriggerName, iDefaultBrushNumber.ToString(), new TxTransformation()) as CApGalleTorPaintTrigger;
                    break;
            }

            // This is also reached when the parsed action is none of the three handled cases.
            if (pti == null)
            {
                m_app.ReportError("FAILED_TO_CREATE_PAINT_TRIGGER", sPaintTriggerCommand);
                return false;
            }

            pti.EventAxisAndPosition = eAxisAndPos;

            // The applicator is set only when parsing returned one.
            if (iDefaultApplicator != COlpUtilMisc.C_INT_UNINITIALIZED)
            {
                pti.Applicator = iDefaultApplicator;
            }

            return true;
        }
        #endregion
    }
}
