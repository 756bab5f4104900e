/*
 * Wraps a robotic location operation as an ABB-style motion location for offline programming. It
 * maps RAPID motion data (speed, zone, tool, work object, spot, gun, load, bead, seam, weld, weave
 * and trigger data) to named location attributes or to frames. It turns the location's motion
 * type, process and continuous-process role into a RAPID instruction keyword. It converts
 * configuration and external-axis values between ABB text and the simulation's data in both
 * directions. Almost every member goes through the private Robot property, which casts the owning
 * robot to CApGalleTorRobot, so the location must belong to such a robot for the lookups by name
 * to work.
 */
namespace TxEuGalleTor.Common
{
    using System;
    using System.Text.RegularExpressions;
    using System.Collections.Specialized;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Windows.Forms;
    using Tecnomatix.Engineering;
    using Tecnomatix.Engineering.Ui;
    using TxEuOlpUtil;
    using TxEuGalleTor;

    #region Location-Objects

    /// <summary>
    /// Location that represents a single robot motion
    ///
    ///   Attributes of an ABB location : 
    /// 
    /// TYPE_    |  Name   | Speed   | ZONE
    /// --------  ---------  ---------  -------------
    /// MoveJ |            |         | Fine, Z10, ...
    ///       |  [Via\]    | v20[\T..] |  Z1[\Z2..]
    /// --------  ---------  ---------  -------------
    /// MoveL |            |  v20[\V]  | Fine, Z10, ...
    ///       |  [Via\]    | v20[\T..] |  Z1[\Z2..]
    /// --------   ---------  ---------  -------------
    /// SpotJ |            |     | Fine, Z10, ...
    ///       |  Spot    |     |  Z1[\Z2..]
    /// --------  ---------  ---------  -------------
    /// SpotL |            |  v20[\V]  | Fine, Z10, ...
    ///       |  Spot    |     |  Z1[\Z2..]
    /// --------  ---------  ---------  -------------
    /// </summary>

    public class CApGalleTorLocation : COlpUtilLocation, 
        IApGalleTorMotionParametrizableObjectWithCommands
    {

        #region Constants

        // ATTRIBUTES
        private const String C_ATTR_SPEED_DATA_NAME = "S4_SPEED_NAME";
        /// <summary>
        /// Attribute keys read and written through the base class's Get/Set parameter helpers. Each
        /// key names one stored value, so renaming a key makes values already saved under the old
        /// key unreadable.
        /// </summary>
        private const String C_ATTR_MAX_SPEED       = "S4_MAX_SPEED";
        private const String C_ATTR_RAMP            = "S4_RAMP";
        private const String C_ATTR_CONFJ           = "S4_CONFJ";
        private const String C_ATTR_CONFL           = "S4_CONFL";
        private const String C_ATTR_TCP_ZONE        = "S4_TCP_ZONE";
        private const String C_ATTR_CONC            = "S4_CONC";
        private const String C_ATTR_NOCONC          = "S4_NOCONC";
        private const String C_ATTR_INPOS           = "S4_INPOS";
        private const String C_ATTR_CORR      = "S4_CORR";        
        private const String C_ATTR_GUN_DATA_NAME   = "S4_GUN";
        private const String C_ATTR_SPOT_DATA_NAME  = "S4_SPOT";
        private const String C_ATTR_LOAD_DATA_NAME  = "S4_LOAD";
        private const String C_ATTR_WELD_PROGRAM_NUMBER = "S4_WELD_PROGRAM_NUMBER";
        private const String C_ATTR_BEAD_NUMBER     = "S4_BEAD_NUMBER";
        private const String C_ATTR_TRIGG_NUMBER    = "S4_TRIGG_NUMBER";

        // STRINGS FOR CONFIGURTATION CONTROL
        private const String C_STR_CONF_ON  = "On";   // Confjdata.On
        /// <summary>
        /// StringToConfigControl and ConfigControlToString compare against these two strings with
        /// exact, case-sensitive equality. Any other stored text, such as "ON", reads back as
        /// UNDEFINED.
        /// </summary>
        private const String C_STR_CONF_OFF = "Off";  // Confjdata.Off 

        // DEFAULTS
        private const String C_STR_EXTERNALS_VALUES_PRECISION = "f1";

        // ATTRIBUTES
        private const String C_ATTR_BEAD_DATA_NAME  = "S4_BEAD";
        private const String C_ATTR_TRIGG_DATA_NAME = "S4_TRIGG";
        private const String C_ATTR_SEAM_DATA_NAME  = "S4_SEAM_NAME";
        private const String C_ATTR_WELD_DATA_NAME  = "S4_WELD_NAME";
        private const String C_ATTR_WEAVE_DATA_NAME = "S4_WEAVE_NAME";
        private const String C_ATTR_BEAD_DISTANCE   = "S4_BEAD_DISTANCE";
        /// <summary>
        /// Default prefix of CntProcess for every process that has no own branch there.
        /// </summary>
        private const String C_STR_GLUE_PROCESS     = "DISP";

        // ATTRIBUTES
        private const String C_ATTR_STORAGE_TYPE    = "ABB_RAPID_STORAGE_TYPE";

        // ATTRIBUTES
        private const String C_ATTR_SOFTEQ_SMEQ = "IRC515_SOFTEQ_SMEQ";
        private const String C_ATTR_SOFTEQ_QUICK_RELEASE = "IRC515_SOFTEQ_QUICK_RELEASE";
        private const String C_ATTR_PATH_ACC_LIM = "ABB_PATH_ACC_LIM"; 
        private const String C_ATTR_WORLD_ACC_LIM = "ABB_WORLD_ACC_LIM"; 
        /// <summary>
        /// These four keys hold the soft-equalizing flags and the acceleration-limit and
        /// motion-process-mode strings that are exposed further down.
        /// </summary>
        private const String C_ATTR_MOTION_PROCESS_MODE_SET = "ABB_MOTION_PROCESS_MODE_SET";

        /// <summary>
        /// Collapses any run of whitespace. AbbUpDownConfigString replaces each match with nothing,
        /// so "0, -1, 0, 0" becomes "0,-1,0,0".
        /// </summary>
        private static readonly Regex C_REGEX_BLANKS = new Regex("\\s+");

        #endregion

        #region IApGalleTorMotionParametrizableObject Members

        //...... CONSTRUCTORS....................................................

        public CApGalleTorLocation( COlpUtilLocation loc )
            : base( loc )
        {
        }

        /// <summary>
        /// Wraps a raw location operation. The third base argument is passed as null.
        /// </summary>
        public CApGalleTorLocation( ITxRoboticLocationOperation loc, COlpUtilApplicationLayer app )
            : base(loc, app, null)
        {
        }

        //...... FRAME ADAPTATION................................................


        protected override COlpUtilWorkToolOrFrame ReframeForCoords
        {
            // The frame is always paired with the Robot, so the result is never null even when the
            // robot supplies a null frame.
            get
            {
                /*
                 *  RrsObjectFrame != null --> return RrsObjectFrame
                 *  RrsObjectFrame == null -->
                 *      IsRTCP == true --> return the robot's tool frame
                 *      IsRTCP == false --> return the world frame
                 * */
                TxFrame result = this.RrsObjectFrame;
                if( result == null )
                {
                    if( this.IsRtcp )
                    {
                        result = Robot.Toolframe;
                    }
                    else
                    {
                        result = Robot.RrsWorldFrame;
                    }
                }
                // Pairs the chosen frame with the robot so callers get a work-tool-or-frame object
                // rather than a bare TxFrame.
                return new COlpUtilWorkToolOrFrame( Robot, result );

            }
        }

        //...... RAPID PROGRAM GENERATION........................................


        protected override TxFrame RrsFrameSpecificToMountedGun
        {
            get
            {
                // For this controller the mounted-gun frame is simply the location's RRS tool
                // frame.
                return this.RrsToolFrame;
            }
        }

        protected override String ControllerSpecificSimProgramView
        {
            get
            {
                /*
                 * assemble a standard rapid program line
                 * */
                string viaReference = "";

                // The keyword decides whether a via point is prepended. Only "MoveC" looks at the
                // previous location.
                string sMotionType = this.MotionTypeString;

                if (sMotionType == "MoveC")
                {
                    // A circular move in this view names two points: the previous location (when
                    // it is itself circular) and then this one. For example, with previous "P1"
                    // and this "P2" the line starts "MoveC P1 P2".
                    COlpUtilLocation prevLoc = this.ParentOperation.GetPreviousLocation(this);
                    if (prevLoc != null && prevLoc.RrsMotionType == TxRRSMotionType.Circular)
                    {
                        viaReference = prevLoc.Name + " ";
                    }
                }



                // Each optional part gets a leading space here, or becomes empty when missing.
                // This lets the format string concatenate the parts with no separators and no
                // doubled spaces.
                string speedData = this.Speed == null ? null : this.Speed.Data;
                speedData = speedData == null ? String.Empty : " " + speedData;

                // Trace: Speed.Data "v100", zone "z10", tool "tool0", work object "wobj1", RTCP
                // off gives "MoveL P2 v100 z10 tool0 wobj1". With RTCP on, the last part becomes
                // "wobj1 (rctp)".
                string zoneData = this.RrsZoneName;
                zoneData = zoneData == null ? String.Empty : " " + zoneData;

                string toolData = this.ToolData == null ? null : this.ToolData.Name;
                toolData = toolData == null ? String.Empty : " " + toolData;

                string wobjData = this.WobjData == null ? null : this.WobjData.Name;
                if (wobjData == null)
                {
                    wobjData = String.Empty;
                }
                else
                {
                    // for the reference frame we add " (rctp)" to clarify that won't be the object frame. e.g. because we use rtcp
                    wobjData = " " + wobjData + (this.IsRtcp ? " (rctp)" : "");
                }

                // The view is space separated, without the commas of real RAPID syntax. Slot {1}
                // already carries its own trailing space when a via point exists.
                string retString = String.Format("{0} {1}{2}{3}{4}{5}{6}",
                    sMotionType, viaReference, this.Name, speedData, zoneData, toolData, wobjData);

                return retString;

            }
        }

        public override EnumOlpUtilContinuousProcessLocType ContinuousProcessLocType
        {
            get
            {
                // An explicit type stored in the base wins. Only an undefined one is derived from
                // the process here.
                EnumOlpUtilContinuousProcessLocType type =
                    base.ContinuousProcessLocType;

                // Example: an undefined Seam location reports NoConc, and an undefined location of
                // any other process reports Conc. MotionTypeString and CntProcess both read this
                // derived value, not the raw base value.
                if (type == EnumOlpUtilContinuousProcessLocType.Undefined)
                {
                    // Handle this the way we usually did it: With the process id

                    if (this.Process == EnumOlpUtilProcess.Seam)
                    {
                        type = EnumOlpUtilContinuousProcessLocType.NoConc;
                    }
                    else
                    {
                        type = EnumOlpUtilContinuousProcessLocType.Conc;
                    }
                }

                return type;
            }
            set
            {
                // Writing goes straight to the base. Writing Undefined brings back the
                // process-based default on the next read.
                base.ContinuousProcessLocType = value;
            }
        }

        // ............. SPOT  . . . . . . . . . . . . . . . . . . . . . . . . . . . .

        public override String SpotDataName
        {
            get
            {
                // Returns whatever the attribute holds. SpotData treats a null name as "no spot
                // data" and skips the robot lookup.
                return this.GetStringParameter(C_ATTR_SPOT_DATA_NAME);
            }
            set
            {
                this.SetStringParameter(C_ATTR_SPOT_DATA_NAME, value);
            }
        }

        // ... Gun DATA NAME

        public virtual String GunDataName
        {
            get
            {
                // Stores only the name. GunData resolves it against the robot's gun data when
                // read.
                return this.GetStringParameter(C_ATTR_GUN_DATA_NAME);
            }
            set
            {
                this.SetStringParameter(C_ATTR_GUN_DATA_NAME, value);
            }
        }



        /// <summary>
        /// Stores only the name. LoadData resolves it against the robot's load data.
        /// </summary>
        public String LoadDataName
        {
            get
            {
                return this.GetStringParameter(C_ATTR_LOAD_DATA_NAME);
            }
            set
            {
                this.SetStringParameter(C_ATTR_LOAD_DATA_NAME, value);
            }
        }

        // ............. SPEED . . . . . . . . . . . . . . . . . . . . . . . . . . . .

        public override String SpeedDataName
        {
            get
            {
                // Speed and SpeedData read this name. Speed returns null while it is null, even if
                // a TCP speed or a motion time is stored.
                return this.GetStringParameter(C_ATTR_SPEED_DATA_NAME);
            }
            set
            {
                this.SetStringParameter(C_ATTR_SPEED_DATA_NAME, value);
            }
        }


        // ............. ZONE  . . . . . . . . . . . . . . . . . . . . . . . . . . . .

        public String ZoneDataName
        {
            // Unlike the other data names, the zone name is not kept in an attribute of its own.
            // It is an alias for the RRS zone name, which the program view also reads.
            get
            {
                return this.RrsZoneName;
            }
            set
            {
                this.RrsZoneName = value;
            }
        }

        // ............. TOOLFRAME . . . . . . . . . . . . . . . . . . . . . . . . . . . .

        /// <summary>
        /// Provides the querries for the tooldatas which is associated with this location
        /// Either the RrsToolFrame or the MountedWobjFrame should be set 
        /// to the tooldata's corresponding toolframe when this property is set
        /// </summary>
        /// <remarks>
        ///  The strings in MotionParamStringArray look like...
        /// 
        ///  Rrs.RobotProgram.LocationCommandArgs= MoveL StartingPos 10Cm_7_S v50 Fine tool0 
        ///  Rrs.RobotProgram.LocationCommandArgs= MoveL StartingPos 10Cm_7_S v50 z0 Gun1
        /// </remarks>
        public String ToolDataName
        {
            get
            {
                CApGalleTorToolData td;
                // With RTCP the robot carries the workpiece and the tool stands still, so the tool
                // data is found from the mounted-workpiece frame. Otherwise it is found from the
                // RRS tool frame.
                if (this.IsRtcp)
                {
                    if (this.WorkToolOrMountedWorkpieceFrame == null)
                    {
                        return null;
                    }
                    td = this.Robot.GetToolDataByWorkToolOrFrame(this.WorkToolOrMountedWorkpieceFrame);
                }
                else
                {
                    COlpUtilWorkToolOrFrame wtorframe = this.WorkToolOrRrsToolFrame;
                    if (wtorframe == null)
                    {
                        return null;
                    }
                    td = this.Robot.GetToolDataByWorkToolOrFrame(wtorframe);
                }

                // Returns null both when no frame is set and when the robot knows no tool data for
                // that frame. Callers cannot tell the two cases apart.
                if (td == null)
                {
                    return null;
                }

                return td.Name;
            }
            set
            {
                // Null clears both frames, so afterwards neither RTCP nor the normal path resolves
                // a tool name.
                if (value == null)
                {
                    this.WorkToolOrMountedWorkpieceFrame = null;
                    this.WorkToolOrRrsToolFrame = null;
                }
                else
                {
                    // An unknown name leaves both frames as they were, so a typo silently keeps
                    // the previous tool.
                    CApGalleTorToolData tooldata = this.Robot.GetToolDataByName(value);

                    if (tooldata != null)
                    {
                        // Exactly one frame is set and the other is cleared. A stationary tool
                        // (not robot-held) goes to the mounted-workpiece frame used under RTCP. A
                        // robot-held tool goes to the RRS tool frame. The getter picks its branch
                        // from IsRtcp, so the two must agree for the name to read back.
                        if (!tooldata.RobotHold)
                        {
                            this.WorkToolOrRrsToolFrame = null;
                            this.WorkToolOrMountedWorkpieceFrame =
                                this.Robot.GetCreateToolFrame(tooldata);
                        }
                        else
                        {
                            this.WorkToolOrMountedWorkpieceFrame = null;
                            this.WorkToolOrRrsToolFrame =
                                this.Robot.GetCreateToolFrame(tooldata);
                        }
                    }

                }
            } // set
        }




        // ............. Object frame . . . . . . . . . . . . . . . . . . . . . . . . . . . .


        public String WobjDataName
        {
            get
            {
                // The work object is derived from the object frame, not stored by name. A location
                // without an object frame has no work object data.
                if (this.RrsObjectFrame == null)
                {
                    return null;
                }

                CApGalleTorWobjData wd =
                    this.Robot.GetWobjDataByObjectFrame(this.RrsObjectFrame);
                if (wd == null)
                {
                    return null;
                }

                return wd.Name;
            }
            set
            {
                // Null clears the object frame. An unknown name leaves it unchanged. A known name
                // gets a frame from GetCreateObjectFrame, and WobjData and the program view then
                // see this frame.
                if (value == null)
                {
                    this.RrsObjectFrame = null;
                }
                else
                {
                    CApGalleTorWobjData wobjdata = this.Robot.GetWobjDataByName(value);

                    if (wobjdata != null)
                    {
                        this.RrsObjectFrame =
                            this.Robot.GetCreateObjectFrame(wobjdata);
                    }

                }
            }
        }

        public override String BeadDataName
        {
            get
            {
                return this.GetStringParameter(C_ATTR_BEAD_DATA_NAME);
            }
            set
            {
                this.SetStringParameter(C_ATTR_BEAD_DATA_NAME, value);
            }
        }

        public override String TriggDataName
        {
            get
            {
                return this.GetStringParameter(C_ATTR_TRIGG_DATA_NAME);
            }
            set
            {
                this.SetStringParameter(C_ATTR_TRIGG_DATA_NAME, value);
            }
        }

        public String SeamDataName
        {
            get
            {
                return this.GetStringParameter(C_ATTR_SEAM_DATA_NAME);
            }
            set
            {
                this.SetStringParameter(C_ATTR_SEAM_DATA_NAME, value);
            }
        }

        public String WeldDataName
        {
            get
            {
                return this.GetStringParameter(C_ATTR_WELD_DATA_NAME);
            }
            set
            {
                this.SetStringParameter(C_ATTR_WELD_DATA_NAME, value);
            }
        }

        public String WeaveDataName
        {
            get
            {
                return this.GetStringParameter(C_ATTR_WEAVE_DATA_NAME);
            }
            set
            {
                this.SetStringParameter(C_ATTR_WEAVE_DATA_NAME, value);
            }
        }

        public CApGalleTorBeadData BeadData
        {
            get
            {
                // The same pattern is used by every data getter below: read the stored name,
                // return null for a null name, otherwise return the robot's lookup result, which
                // may also be null for a name the robot does not declare.
                String sBd = this.BeadDataName;
                if (sBd == null)
                {
                    return null;
                }
                return this.Robot.GetBeadDataByName(sBd);
            }
        }

        public CApGalleTorTriggData TriggData
        {
            get
            {
                String sD = this.TriggDataName;
                if (sD == null)
                {
                    return null;
                }
                return this.Robot.GetTriggDataByName(sD);
            }
        }

        public CApGalleTorSeamData SeamData
        {
            get
            {
                String sD = this.SeamDataName;
                if (sD == null)
                {
                    return null;
                }
                return this.Robot.GetSeamDataByName(sD);
            }
        }

        public CApGalleTorWeldData WeldData
        {
            get
            {
                String sD = this.WeldDataName;
                if (sD == null)
                {
                    return null;
                }
                return this.Robot.GetWeldDataByName(sD);
            }
        }

        public CApGalleTorWeaveData WeaveData
        {
            get
            {
                String sD = this.WeaveDataName;
                if (sD == null)
                {
                    return null;
                }
                return this.Robot.GetWeaveDataByName(sD);
            }
        }

        /// <summary>
        /// Returns the distance attribute of a location
        /// 
        /// Remark: The property encapsulates
        ///         attribute access.
        /// </summary>
        public double BeadDistance
        {
            get
            {
                // Stored as a double attribute. Callers compare against C_UNDEFINED_DOUBLE_VALUE
                // to detect "not set", as VelSet and AccSet do for their values.
                return this.GetDoubleParameter(C_ATTR_BEAD_DISTANCE);
            }
            set
            {
                this.SetDoubleParameter(C_ATTR_BEAD_DISTANCE, value);
            }
        }

        /// <summary>
        /// Returns the bead number attribute of a location
        /// 
        /// Remark: The property encapsulates
        ///         attribute access.
        /// </summary>
        public int BeadNumber
        {
            get
            {
                // Integer attribute holding the bead number.
                return this.GetIntParameter(C_ATTR_BEAD_NUMBER);
            }
            set
            {
                this.SetIntParameter(C_ATTR_BEAD_NUMBER, value);
            }
        }

        public double MaxSpeed
        {
            get
            {
                // Second component of VelSet. Without it VelSet reads as null even if the override
                // speed is set.
                return this.GetDoubleParameter(C_ATTR_MAX_SPEED);
            }
            set
            {
                this.SetDoubleParameter(C_ATTR_MAX_SPEED, value);
            }
        }

        public CApGalleTorVelSet VelSet
        {
            get
            {
                CApGalleTorVelSet velset = null;


                // Both parts must be defined. For example, override 80 with an undefined max speed
                // yields null rather than a half-filled VelSet.
                if ((this.RrsOverrideSpeed != COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE) &&
                    (this.MaxSpeed != COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE))
                {
                    velset = new CApGalleTorVelSet(this.RrsOverrideSpeed,
                        this.MaxSpeed);

                }
                else
                {
                    velset = null;
                }

                return velset;
            }
            set
            {
                // A null value is ignored, so VelSet cannot be cleared through this setter. The
                // two underlying values must be reset individually.
                if (value != null)
                {
                    this.RrsOverrideSpeed = value.OverSpeed;
                    this.MaxSpeed = value.MaxSpeed;
                }
            }
        }

        /// <summary>
        /// Returns the acceleration ramp attribute of a location
        /// 
        /// Remark: The property encapsulates
        ///         attribute access.
        /// </summary>
        public double AccelerationRamp
        {
            get
            {
                // Ramp half of AccSet. Same undefined-value convention as MaxSpeed.
                return this.GetDoubleParameter(C_ATTR_RAMP);
            }
            set
            {
                this.SetDoubleParameter(C_ATTR_RAMP, value);
            }
        }

        /// <summary>
        /// Returns the AccSet - null in case the acceleration override or the ramp is undefined
        /// </summary>
        public CApGalleTorAccSet AccSet
        {
            get
            {
                CApGalleTorAccSet accset = null;

                // Pairs the RRS acceleration override with the stored ramp, returning null when
                // either one is undefined.
                if ((this.RrsOverrideAcceleration != COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE) &&
                    (this.AccelerationRamp != COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE))
                {
                    accset = new CApGalleTorAccSet(this.RrsOverrideAcceleration,
                        this.AccelerationRamp);
                }
                else
                {
                    accset = null;
                }

                return accset;
            }
            set
            {
                // As with VelSet, assigning null leaves the stored override and ramp untouched.
                if (value != null)
                {
                    this.RrsOverrideAcceleration = value.OverAcc;
                    this.AccelerationRamp = value.Ramp;
                }
            }
        }

        /// <summary>Returns the #ConfJFlag attribute of a location
        /// Remark: The property encapsulates
        ///         attribute access.
        /// </summary>
        public EnumOlpUtilOnOff ConfJFlag
        {
            get
            {
                // Stored as the text "On" or "Off". Any other content, including a missing
                // attribute, maps to UNDEFINED.
                return StringToConfigControl(this.GetStringParameter(C_ATTR_CONFJ));
            }
            set
            {
                // Writing UNDEFINED stores null, because ConfigControlToString only knows ON and
                // OFF.
                this.SetStringParameter(C_ATTR_CONFJ, ConfigControlToString(value));
            }
        }

        /// <summary>
        /// Returns the states of the #ConfLFlag attribute of a location
        /// 
        /// Remark: The property encapsulates
        ///         attribute access.
        /// </summary>
        public EnumOlpUtilOnOff ConfLFlag
        {
            get
            {
                return StringToConfigControl(this.GetStringParameter(C_ATTR_CONFL));
            }
            set
            {
                this.SetStringParameter(C_ATTR_CONFL, ConfigControlToString(value));
            }
        }


        /// <summary>
        /// Returns zone attribute of a location
        /// 
        /// Remark: The property encapsulates
        ///         attribute access.
        /// </summary>
        public double TcpZone
        {
            get
            {
                // Zone's TcpAccuracy is persisted here. Zone only adds it to the returned object
                // when it is defined.
                return this.GetDoubleParameter(C_ATTR_TCP_ZONE);
            }
            set
            {
                this.SetDoubleParameter(C_ATTR_TCP_ZONE, value);
            }
        }

        /// <summary>
        /// Returns tcp speed attribute of a location
        /// 
        /// Remark: The property encapsulates
        ///         attribute access.
        /// </summary>
        public double TcpSpeed
        {
            get
            {
                // An alias for the RRS Cartesian position speed, not a separate attribute. Speed
                // prefers it over the motion time when both are defined.
                return this.RrsCartesianPositionSpeed;
            }
            set
            {
                this.RrsCartesianPositionSpeed = value;
            }
        }

        /// <summary>
        /// Returns the #ConcFlag attribute of a location
        /// 
        /// Remark: The property encapsulates
        ///         attribute access.
        /// </summary>
        public EnumOlpUtilBool ConcFlag
        {
            get
            {
                // The four flags below are tri-state EnumOlpUtilBool attributes handled by the
                // base helpers, not plain booleans.
                return this.GetEnumOlpUtilBoolParameter(C_ATTR_CONC);
            }
            set
            {
                this.SetEnumOlpUtilBoolParameter(C_ATTR_CONC, value);
            }
        }

        /// <summary>
        /// Returns the #NoConcFlag attribute of a location
        /// 
        /// Remark: The property encapsulates
        ///         attribute access.
        /// </summary>
        public EnumOlpUtilBool NoConcFlag
        {
            get
            {
                return this.GetEnumOlpUtilBoolParameter(C_ATTR_NOCONC);
            }
            set
            {
                this.SetEnumOlpUtilBoolParameter(C_ATTR_NOCONC, value);
            }
        }

        /// <summary>Returns the #InPosFlag attribute of a location
        /// Remark: The property encapsulates
        ///         attribute access.
        /// </summary>
        public EnumOlpUtilBool InPosFlag
        {
            get
            {
                return this.GetEnumOlpUtilBoolParameter(C_ATTR_INPOS);
            }
            set
            {
                this.SetEnumOlpUtilBoolParameter(C_ATTR_INPOS, value);
            }
        }

        /// <summary>
        /// Returns the #CorrFlag attribute of a location
        /// Remark: The property encapsulates
        ///         attribute access.
        /// </summary>
        public EnumOlpUtilBool CorrFlag
        {
            get
            {
                return this.GetEnumOlpUtilBoolParameter(C_ATTR_CORR);
            }
            set
            {
                this.SetEnumOlpUtilBoolParameter(C_ATTR_CORR, value);
            }
        }

        public double GunCompensationOffsetZ
        {
            get
            {
                // The Z offset comes from the robot and applies only while its gun compensation is
                // ON. Both OFF and UNDEFINED give 0.0.
                if (this.Robot.GunCompensation == EnumOlpUtilOnOff.ON)
                {
                    return this.Robot.OffsetZ;
                }
                else
                {
                    return 0.0;
                }
            }
        }


        // Helper function to determine the ATTACHMENT
        public void UpdateAttachment(CApGalleTorWobjData wobjdata)
        {
            // Only via locations without an existing attachment parent are attached, so calling
            // this again never re-parents a location.
            if (wobjdata == null)
            {
                return;
            }
            if (this.IsVia)
            {
                if (this.AttachmentParent == null)
                {
                    // A robot-held work object moves with the flange, so the location follows the
                    // flange.
                    if (wobjdata.RobotHold)
                    {
                        this.AttachTo(this.Robot.Flange as ITxLocatableObject);
                    }
                    else
                    {
                        // Only work objects moved by a mechanical unit (UfProg false) get attached
                        // to that unit. Programmed user frames leave the location unattached.
                        if (!wobjdata.UfProg)
                        {
                            // It would be better, if we want to touch the locations state, if the
                            // robot jumps to all locations for positioning the locations. Than would
                            // be no need to store and restore the state. But we don't want to
                            // initialize all location's attachements at this point of time (in the middle
                            // of the program generation). That would destroy the current jump.
                            // If we would want to do it, we have to use the SetAllJointsNow() method to 
                            // stop the plc processing and set the position immediately.

                            this.Robot.StorePosition(false, true, false);
                            // The robot pose is saved first, then the externals and conveyors are
                            // set to this location's values. This way the attachment to the
                            // mechanical unit is made with the unit at this location's position.
                            // RestorePosition afterwards returns the robot to the pose that was in
                            // use before the call.
                            this.m_app.JumpToLocEngine.SetExternalsAndConveyors(this, true);


                            this.AttachToMechanicalUnit(wobjdata.UfMec);
                            this.Robot.RestorePosition();
                        }
                    }
                }
            }
        }

        public void UpdateAttachment(CApGalleTorToolData tooldata)
        {
            if (tooldata == null)
            {
                return;
            }
            if (this.IsVia)
            {
                // A stationary tool (not robot-held) means the robot carries the part, so a free
                // via location is tied to the flange. A robot-held tool needs no attachment.
                if ((this.AttachmentParent == null) && (!tooldata.RobotHold))
                {
                    // ensure the location is attannched to the flange
                    this.AttachTo(this.Robot.Flange as ITxLocatableObject);
                }
            }
        }

        #region ACC

        #region MANUALLY EDITABLE

        /// <summary>
        /// Setting/ returning ACC settings
        /// </summary> 
        public CApGalleTorPathAccLim PathAccLim
        {
            get
            {
                // Kept as one string attribute. A null or empty string means no limit is set.
                String sPathAccLimStr = this.GetStringParameter(C_ATTR_PATH_ACC_LIM);

                if ((sPathAccLimStr == null) || (sPathAccLimStr == String.Empty))
                {
                    return null;
                }
                else
                {
                    // Reading parses the stored text with the class's string constructor. The
                    // setter stores ToString(), so that constructor and ToString must share one
                    // format for the value to round-trip.
                    return new CApGalleTorPathAccLim(sPathAccLimStr);
                }
            }
            set
            {
                if (value != null)
                {
                    // Null clears the attribute by storing null.
                    this.SetStringParameter(C_ATTR_PATH_ACC_LIM, value.ToString());
                }
                else
                {
                    this.SetStringParameter(C_ATTR_PATH_ACC_LIM, null);
                }
            }
        }

        /// <summary>
        /// Setting/ returning ACC settings
        /// </summary> 
        public CApGalleTorWorldAccLim WorldAccLim
        {
            get
            {
                // Same string round-trip as PathAccLim, under its own attribute key.
                String sWorldAccLimStr = this.GetStringParameter(C_ATTR_WORLD_ACC_LIM);

                if ((sWorldAccLimStr == null) || (sWorldAccLimStr == String.Empty))
                {
                    return null;
                }
                else
                {
                    return new CApGalleTorWorldAccLim(sWorldAccLimStr);
                }
            }
            set
            {
                if (value != null)
                {
                    this.SetStringParameter(C_ATTR_WORLD_ACC_LIM, value.ToString());
                }
                else
                {
                    this.SetStringParameter(C_ATTR_WORLD_ACC_LIM, null);
                }
            }
        }

        #endregion

        #region USED INTERNALLY ONLY

        public EnumGalleTorMotionProcessMode MotionProcessModeSet
        {
            get
            {
                // Stored as the enum's description text. A missing attribute reads as UNDEFINED,
                // and any other text is passed to COlpUtilMisc.GetEnumFromDescription.
                string sMotionProMode = this.GetStringParameter(C_ATTR_MOTION_PROCESS_MODE_SET);
                if (sMotionProMode == null)
                {
                    return EnumGalleTorMotionProcessMode.UNDEFINED;
                }
                else
                {
                    return (EnumGalleTorMotionProcessMode) 
                        COlpUtilMisc.GetEnumFromDescription(typeof(EnumGalleTorMotionProcessMode), sMotionProMode);
                }
            }
            set
            {
                this.SetStringParameter(C_ATTR_MOTION_PROCESS_MODE_SET, COlpUtilMisc.GetDescription(value));
            }
        }

        public EnumOlpUtilBool PayloadsInWristCoords
        {
            get
            {
                // Read-only. Taken from the robot's simulation option rather than from the
                // location.
                return this.Robot.SimOptionPayloadInWristCoords;
            }
        }

        #endregion

        #endregion

        public virtual String MotionTypeString
        {
            get
            {
                /*
               * MoveC Via1, Position_1, v100, z10 ...
               * MoveJ Position_1, v100, z10 ...
               * MoveL Position_1, v100, z10 ...
               * SpotJ Position_1, Spot_2, Gun_1;
               * SpotL Position_1, Spot_2, Gun_1;
               * DispJ On|Off | ....
               * DispL On|Off ...
               * 
               * ArcCStart .....
               * ArcLStart .....
               * ArcLEnd .....
               * ArcCEnd .....
               * ArcC .....
               * ArcL .....
               * MoveC ....
               * MoveL ....
               * 
               * FrameJ
               * FrameL
               * 
               * */

                TxRRSMotionType motion;

                // Categories are checked in order: via, weld, handling, seam. The first that
                // applies decides the keyword, and a location in none of them yields null.
                if (IsVia)
                {
                    motion = this.RrsMotionType;

                    switch (motion)
                    {
                        case TxRRSMotionType.AxisAbsolute:
                            {
                                // An axis-absolute via that came from a named pose exports the
                                // pose name in the keyword, for example "MoveAbsJ : Home". Without
                                // a pose it falls back to "MoveJ".
                                string sPoseName = base.PoseTargetName;
                                if (sPoseName != null)
                                {
                                    // Remark : This is an extension that exports the name of the pose the location was imported
                                    // from as a motion parameter string
                                    // Rrs.RobotProgram.LocationCommandArgs= MoveJ Position_1, v100, z10
                                    // Rrs.RobotProgram.LocationCommandArgs= MoveL UIM_R5_Position_1, v100, z10
                                    return "MoveAbsJ : " + sPoseName;
                                }
                                else
                                {
                                    return "MoveJ";
                                }
                            }
                        case TxRRSMotionType.Cartesian:
                            return "MoveL";
                        case TxRRSMotionType.Circular:
                            return "MoveC";
                        default:
                            break;
                    }
                    // Any other motion type on a via point gives null. The program view then has
                    // no keyword to print.
                    return null;
                }

                if (IsWeld)
                {


                    // Spot welding has only joint and linear forms, so a circular spot location
                    // yields null. Other weld processes use the plain Move keywords.
                    if (this.Process == EnumOlpUtilProcess.SpotWeld)
                    {
                        motion = this.RrsMotionType;

                        switch (motion)
                        {
                            case TxRRSMotionType.AxisAbsolute:
                                return "SpotJ";
                            case TxRRSMotionType.Cartesian:
                                return "SpotL";

                            default:
                                break;
                        }
                        return null;

                    }
                    else
                    {
                        motion = this.RrsMotionType;

                        switch (motion)
                        {
                            case TxRRSMotionType.AxisAbsolute:
                                return "MoveJ";
                            case TxRRSMotionType.Cartesian:
                                return "MoveL";
                            case TxRRSMotionType.Circular:
                                return "MoveC";
                            default:
                                break;
                        }
                        return null;
                    }
                }

                if (this.IsHandling)
                {
                    // Positioner handling uses the Frame keywords. Any other handling process uses
                    // the plain Move keywords.
                    if (this.Process == EnumOlpUtilProcess.PositionerHandling)
                    {
                        motion = this.RrsMotionType;

                        switch (motion)
                        {
                            case TxRRSMotionType.AxisAbsolute:
                                return "FrameJ";
                            case TxRRSMotionType.Cartesian:
                                return "FrameL";

                            default:
                                break;
                        }
                        return null;

                    }
                    else
                    {
                        motion = this.RrsMotionType;

                        switch (motion)
                        {
                            case TxRRSMotionType.AxisAbsolute:
                                return "MoveJ";
                            case TxRRSMotionType.Cartesian:
                                return "MoveL";
                            case TxRRSMotionType.Circular:
                                return "MoveC";
                            default:
                                break;
                        }
                        return null;
                    }
                }

                if (this.IsSeam)
                {
                    // For seam processes the keyword depends on the process, the motion type and
                    // ContinuousProcessLocType, which defaults to NoConc for Seam and to Conc
                    // otherwise.
                    switch (this.Process)
                    {
                        case EnumOlpUtilProcess.Dispensing:
                            // Dispensing has no joint form: an axis-absolute dispensing location
                            // breaks out and yields null.
                            motion = this.RrsMotionType;
                            switch (motion)
                            {
                                case TxRRSMotionType.Cartesian:
                                    // "\On" and "\Off" are RAPID switch arguments appended to the
                                    // keyword, for example "DispL\On" for the point where
                                    // dispensing starts. A NoConc point moves without dispensing,
                                    // using MoveL.
                                    switch (this.ContinuousProcessLocType)
                                    {
                                        case EnumOlpUtilContinuousProcessLocType.SeamProcessOn:
                                            return "DispL\\On";
                                        case EnumOlpUtilContinuousProcessLocType.SeamProcessOff:
                                            return "DispL\\Off";
                                        case EnumOlpUtilContinuousProcessLocType.Conc:
                                            return "DispL";
                                        case EnumOlpUtilContinuousProcessLocType.NoConc:
                                            return "MoveL";
                                    }
                                    break;
                                case TxRRSMotionType.Circular:
                                    switch (this.ContinuousProcessLocType)
                                    {
                                        case EnumOlpUtilContinuousProcessLocType.SeamProcessOn:
                                            return "DispC\\On";
                                        case EnumOlpUtilContinuousProcessLocType.SeamProcessOff:
                                            return "DispC\\Off";
                                        case EnumOlpUtilContinuousProcessLocType.Conc:
                                            return "DispC";
                                        case EnumOlpUtilContinuousProcessLocType.NoConc:
                                            return "MoveC";
                                    }
                                    break;
                            }
                            break;
                        case EnumOlpUtilProcess.ArcWeld:
                            motion = this.RrsMotionType;
                            switch (motion)
                            {
                                case TxRRSMotionType.Cartesian:
                                    switch (this.ContinuousProcessLocType)
                                    {
                                        case EnumOlpUtilContinuousProcessLocType.SeamProcessOn:
                                            // Controllers older than RW50 use the switch form.
                                            // Newer ones use separate Start/End instructions.
                                            // Example: a linear SeamProcessOff location on RW50 or
                                            // later returns "ArcLEnd", and on an earlier version
                                            // it returns "ArcL\Off".
                                            if (this.Robot.ControllerVersion < EnumGalleTorControllerVersion.RW50)
                                            {
                                                return "ArcL\\On";
                                            }
                                            else
                                            {
                                                return "ArcLStart";
                                            }
                                        case EnumOlpUtilContinuousProcessLocType.SeamProcessOff:
                                            if (this.Robot.ControllerVersion < EnumGalleTorControllerVersion.RW50)
                                            {
                                                return "ArcL\\Off";
                                            }
                                            else
                                            {
                                                return "ArcLEnd";
                                            }
                                        case EnumOlpUtilContinuousProcessLocType.Conc:
                                            return "ArcL";
                                        case EnumOlpUtilContinuousProcessLocType.NoConc:
                                            // When we are at the border, move
                                            return "MoveL";
                                    }
                                    break;
                                case TxRRSMotionType.Circular:
                                    // Same scheme as the linear branch, for circular arcs:
                                    // "ArcC\On"/"ArcCStart", "ArcC\Off"/"ArcCEnd", "ArcC", and
                                    // "MoveC" for NoConc.
                                    switch (this.ContinuousProcessLocType)
                                    {
                                        case EnumOlpUtilContinuousProcessLocType.SeamProcessOn:
                                            if (this.Robot.ControllerVersion < EnumGalleTorControllerVersion.RW50)
                                            {
                                                return "ArcC\\On";
                                            }
                                            else
                                            {
                                                return "ArcCStart";
                                            }

                                        case EnumOlpUtilContinuousProcessLocType.SeamProcessOff:
                                            if (this.Robot.ControllerVersion < EnumGalleTorControllerVersion.RW50)
                                            {
                                                return "ArcC\\Off";
                                            }
                                            else
                                            {
                                                return "ArcCEnd";
                                            }
                                        case EnumOlpUtilContinuousProcessLocType.Conc:
                                            return "ArcC";
                                        case EnumOlpUtilContinuousProcessLocType.NoConc:
                                            // When we are at the border, move
                                            return "MoveC";
                                    }
                                    break;
                            }
                            break;
                        case EnumOlpUtilProcess.Paint:
                            motion = this.RrsMotionType;
                            // Paint supports only linear and circular moves, with no on/off
                            // variants. An axis-absolute paint location yields null.
                            switch (motion)
                            {
                                case TxRRSMotionType.Cartesian:
                                    return "PaintL";
                                case TxRRSMotionType.Circular:
                                    return "PaintC";
                            }
                            break;

                        default:
                            motion = this.RrsMotionType;

                            // Any other seam process uses the plain Move keywords and ignores the
                            // continuous-process type.
                            switch (motion)
                            {
                                case TxRRSMotionType.AxisAbsolute:
                                    return "MoveJ";
                                case TxRRSMotionType.Cartesian:
                                    return "MoveL";
                                case TxRRSMotionType.Circular:
                                    return "MoveC";
                            }
                            break;
                    }
                }

                return null;
            } // get
        } // MotionTypeString


        #endregion

        #region Accessors

        public CApGalleTorSpotData SpotData
        {
            get
            {
                // A null name skips the robot lookup. A name the robot does not declare is
                // resolved by GetSpotDataByName.
                String sD = this.SpotDataName;
                if (sD == null)
                {
                    return null;
                }

                return this.Robot.GetSpotDataByName(sD);
            }
        }

        public CApGalleTorGunData GunData
        {
            get
            {
                // Resolves GunDataName against the robot's gun data. A null name gives null
                // without a lookup.
                String sD = this.GunDataName;
                if (sD == null)
                {
                    return null;
                }

                return this.Robot.GetGunDataByName(sD);
            }
        }
        public CApGalleTorSpeedData SpeedData
        {
            get
            {
                // Resolves the stored speed name to the robot's speed data object.
                String sD = this.SpeedDataName;
                if (sD == null)
                {
                    return null;
                }

                return this.Robot.GetSpeedDataByName(sD);

            }
        }

        /// <summary>
        /// Fetches the location's speed TCP/time tuple as a CApAbbSpeed object from the
        /// location's attribute contents
        /// </summary>
        public CApGalleTorSpeed Speed
        {
            get
            {
                // Without a speed data name there is no Speed at all, even if a TCP speed or
                // motion time is stored.
                if (this.SpeedDataName == null)
                {
                    return null;
                }

                CApGalleTorSpeed speed = null;

                // The TCP speed wins over the motion time when both are defined. Neither is
                // required: with both undefined the Speed carries only the data name.
                if (this.TcpSpeed != COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE)
                {
                    speed = new CApGalleTorSpeed(this.SpeedDataName,
                        EnumGalleTorSpeedAdditionalParamType.TCP_SPEED, this.TcpSpeed);
                }
                else if (this.RrsMotionTime != COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE)
                {
                    speed = new CApGalleTorSpeed(this.SpeedDataName,
                        EnumGalleTorSpeedAdditionalParamType.MOTION_TIME, this.RrsMotionTime);
                }
                else
                {
                    speed = new CApGalleTorSpeed(this.SpeedDataName);
                }

                return speed;


            }
            set
            {
                if (value != null)
                {
                    // The name is stored even when the robot does not know it. In that case
                    // nothing else is written, and the previous TCP speed and motion time stay in
                    // place.
                    this.SpeedDataName = value.Data;

                    CApGalleTorSpeedData sd = this.Robot.GetSpeedDataByName(this.SpeedDataName);
                    if (sd != null)
                    {
                        // The TCP speed is stored only when it differs from the speed data's own
                        // VTcp. Example: data "v100" with VTcp 100 and a value TcpSpeed of 100
                        // leaves TcpSpeed unchanged, while 120 would be stored as an override.
                        if (value.TcpSpeed != sd.VTcp)
                        {
                            this.TcpSpeed = value.TcpSpeed;
                        }

                        // The motion time is copied whenever the speed data is found, including an
                        // undefined value, which clears a previous time.
                        this.RrsMotionTime = value.MotionTime;
                    }
                }
                else
                {
                    // A null Speed clears only the name. TcpSpeed and the motion time keep their
                    // values but become invisible to the getter.
                    this.SpeedDataName = null;
                }
            } // set
        } // Speed

        /// <summary>
        /// Fetches the ZoneData object from the location's attribute contents
        /// </summary>
        public CApGalleTorZoneData ZoneData
        {
            get
            {
                // The zone name comes from the RRS zone name, so this also resolves zones set by
                // other code through that property.
                String sD = this.ZoneDataName;
                if (sD == null)
                {
                    return null;
                }

                return this.Robot.GetZoneDataByName(sD);
            }
        }

        /// <summary>
        /// Returns the zone parameters of the location as a CApGalleTorZone object
        /// </summary>
        public CApGalleTorZone Zone
        {
            get
            {
                if (this.ZoneDataName == null)
                {
                    return null;
                }

                CApGalleTorZone zone = null;
                // The TCP accuracy is included only when it is defined, mirroring how Speed
                // handles its extra value.
                if (this.TcpZone != COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE)
                {
                    zone = new CApGalleTorZone(this.ZoneDataName, this.TcpZone);
                }
                else
                {
                    zone = new CApGalleTorZone(this.ZoneDataName);
                }

                return zone;
            }
            set
            {
                if (value != null)
                {
                    // Both the name and the accuracy are written, including an undefined accuracy,
                    // so no stale zone size remains.
                    this.ZoneDataName = value.Data;
                    this.TcpZone = value.TcpAccuracy;

                }
                else
                {
                    // Clearing resets the accuracy to the undefined marker together with the name.
                    this.ZoneDataName = null;
                    this.TcpZone = COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE;
                }

            }
        } // Zone

        public CApGalleTorToolData ToolData
        {
            get
            {
                // Goes through the frame-based ToolDataName. The tool data is found by frame,
                // turned into a name and looked up again by name.
                String sD = this.ToolDataName;
                if (sD == null)
                {
                    return null;
                }

                return this.Robot.GetToolDataByName(sD);
            }
        }

        public CApGalleTorWobjData WobjData
        {
            get
            {
                // Work object data is found through the object frame and its name, then looked up
                // by that name again.
                String sD = this.WobjDataName;
                if (sD == null)
                {
                    return null;
                }

                return this.Robot.GetWobjDataByName(sD);
            }
        }

        public CApGalleTorLoadData LoadData
        {
            get
            {
                // Resolves the stored load name with the robot's GetLoadDataByName.
                String sD = this.LoadDataName;
                if (sD == null)
                {
                    return null;
                }
                return this.Robot.GetLoadDataByName(sD);

            }
        }

        #endregion


        #region ABB 

        /// <summary>
        /// Returns the location's relative coordinates in ABB format
        /// </summary>
        public CApGalleTorAbbTransformation RelativeAbbCoordinates
        {
            get
            {
                // Wraps the relative coordinates in ABB's representation on every read. The getter
                // never returns null.
                return new CApGalleTorAbbTransformation(this.RelativeCoordinates);

            }
            set
            {
                // Null is ignored, so these coordinates cannot be cleared through this setter.
                if (value != null)
                {
                    this.RelativeCoordinates = value.TxTransformation;
                }
            }
        }

        /// <summary>
        /// Return an ABB formted string of the location's UFCONFIG 
        /// </summary>
        public String AbbUpDownConfigString
        {
            get
            {
                // A location without configuration data has no config string.
                if (this.TxLocation.RobotConfigurationData == null)
                {
                    return null;
                }
                // The robot turns the configuration data into text, and every whitespace run is
                // then removed so the string has one fixed form.
                String axConfStr = this.Robot.ConfigDataToConfigString(this, this.TxLocation.RobotConfigurationData, null);
                if (axConfStr != null)
                {
                    axConfStr = C_REGEX_BLANKS.Replace(axConfStr, "");
                }
                return axConfStr;
            }
            set
            {
                // Null, and for robots without a hollow wrist the string "-1,-1,-1,-1", both clear
                // the configuration data instead of converting it.
                if ((value == null) || ((!this.Robot.HasHollowWrist) && (value == "-1,-1,-1,-1")))
                {
                    this.TxLocation.RobotConfigurationData = null;
                    return;
                }

                bool locationNotReachable;
                bool configurationDataModified;
                // The robot converter reports through out parameters whether the location is
                // unreachable and whether it had to change the configuration.
                TxRobotConfigurationData confdata =
                    this.Robot.ConfigStringToConfigData(this, value, value, out locationNotReachable, out configurationDataModified);

                // If the robot converter fails, a manual conversion is tried, and its success is
                // reported as a warning.
                if (confdata == null)
                {
                    // try to convert manually

                    confdata = this.Robot.ManualConfigStringToConfigData(value);

                    if (confdata != null)
                    {
                        this.m_app.ReportWarning("UP_CONFIG_STRING_CONVERTED_TO_CONFIG_DATA_MANUALLY", value);
                    }

                }

                // When both conversions fail, the existing configuration data stays untouched. The
                // error names either unreachability or the failed conversion.
                if (confdata == null)
                {
                    if (locationNotReachable)
                    {
                        this.m_app.ReportError("LOCATION_NOT_REACHABLE");
                    }
                    else
                    {
                        this.m_app.ReportError("FAILED_TO_CONVERT_CONFIG_STRING_TO_CONFIG_DATA", value);
                    }

                    return;
                }

                this.TxLocation.RobotConfigurationData = confdata;

                // After a modified conversion the stored data is read back as a string. A warning
                // is raised only when that string differs from the input, showing both.
                if (configurationDataModified)
                {
                    String axConfStr = this.AbbUpDownConfigString;
                    if (axConfStr != value)
                    {
                        this.m_app.ReportWarning("UP_CONFIG_STRING_MODIFIED", value, axConfStr);
                    }
                }
            }
        }


        /// <summary>
        /// Return the externals values in an ABB compliant format for program gereation
        /// </summary>
        public String AbbUpDownExternalsString
        {
            get
            {
                // Builds a comma-separated list with one slot per possible external axis. Each
                // slot starts as "9E+09" and is filled only where this location has a defined
                // value.
                double[] externals = this.Externals;
                if (externals == null)
                {
                    return null;
                }

                string axeString = "";

                // Pairs each external value with its joint type, which is needed to decide below
                // whether a value must be converted from radians to degrees.
                COlpUtilJointTypeAndValue[] jointTypeAndValList =
                    COlpUtilMisc.BuildJointTypeAndValueList(
                        this.Robot.ExternalAxes, externals, 0, externals.Length);

                if (jointTypeAndValList == null)
                {
                    return null;
                }


                // creates a StringCollection with .Count = 6;
                StringCollection externalArr = new StringCollection();

                for (int i = 0; i < CGalleTorConst.C_INT_MAX_EXT_AXES_NUMBER; i++)
                {
                    externalArr.Add("9E+09");
                }

                for (int idx = 0; idx < jointTypeAndValList.Length; idx++)
                {
                    double eax = jointTypeAndValList[idx].Value;
                    if (jointTypeAndValList[idx].Type == TxJoint.TxJointType.rotational)
                    {
                        // Rotational values are kept in radians internally and written in degrees,
                        // with three decimals.
                        eax = COlpUtilMath.RadToDeg(eax);
                    }
                    int axNum = this.Robot.MechanicalUnitHandler.GetLogicalAxisNumFromRobotExternalAxisIndex(idx);
                    if (axNum != COlpUtilMechanicalUnit.C_UNDEFINED_INT_VALUE)
                    {
                        // Logical axis numbers count the robot's own axes first. Example: a 6-axis
                        // robot with an external whose logical number is 7 gets slot 7 - 6 - 1 =
                        // 0. Without a mechanical unit mapping, the external index is used as the
                        // slot.
                        axNum = axNum - this.Robot.NumAxes - 1;
                    }
                    else
                    {
                        axNum = idx;
                    }

                    // A slot past the last available one is reported as an error and its value is
                    // dropped. Undefined values keep the slot's default text.
                    if (axNum < externalArr.Count)
                    {
                        if (eax != COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE)
                        {
                            externalArr[axNum] = COlpUtilMisc.DoubleToString(eax, "f3");
                        }
                    }
                    else
                    {
                        this.m_app.ReportError("ABB_TOO_MANY_EXTERNALS_CONNECTED_TO_THE_ROBOT", CGalleTorConst.C_INT_MAX_EXT_AXES_NUMBER);
                    }
                }

                // For a robot on a rail with a conveyor, the conveyor's slot is written as "0".
                // The setter below reads the rail offset from that same slot.
                if ((this.Robot.NumConveyors > 0) && (this.Robot.IsOnRail))
                {
                    int axNum = this.Robot.MechanicalUnitHandler.GetConveyorLogicalAxisNum(this.Robot.Conveyors[0]);
                    if (axNum != COlpUtilMechanicalUnit.C_UNDEFINED_INT_VALUE)
                    {
                        axNum = axNum - this.Robot.NumAxes - 1;
                        externalArr[axNum] = "0";
                    }
                }

                for (int i = 0; i < CGalleTorConst.C_INT_MAX_EXT_AXES_NUMBER; i++)
                {
                    axeString += String.Format("{0}", externalArr[i]);
                    // Joins the slots with commas, without a comma after the last slot.
                    if (i != 5) axeString += ",";
                }


                return axeString;
            }
            set
            {
                String axeString = value;
                // Null removes all external values instead of parsing.
                if (axeString == null)
                {
                    // removes external axes completely
                    this.Externals = null;
                    return;
                }

                double[] arr = COlpUtilMisc.StringToDoubleList(axeString, ',');
                TxRobotExternalAxisData[] externalAxesData = this.Robot.ExternalAxesData;

                // A robot without external axes keeps its current externals. The parsed string is
                // discarded.
                if ((externalAxesData == null) || (externalAxesData.Length == 0))
                {
                    return;
                }

                // One entry per external axis of the robot, regardless of how many values the
                // string holds.
                double[] externals = new double[externalAxesData.Length];

                for (int idx = 0; idx < externalAxesData.Length; idx++)
                {
                    int axNum = this.Robot.MechanicalUnitHandler.GetLogicalAxisNumFromRobotExternalAxisIndex(idx);
                    if (axNum != COlpUtilMechanicalUnit.C_UNDEFINED_INT_VALUE)
                    {
                        // Same logical-number offset as in the getter, so the slot written by the
                        // getter is the slot read back here.
                        axNum = axNum - this.Robot.NumAxes - 1;
                    }
                    else
                    {
                        // Use the old implemntation, if this robot is not equipped with an mechanical unit
                        // group attribute, yet.

                        axNum = 0;
                        // Without a mapping, the idx-th value below the maximum is taken as
                        // belonging to external idx. Example: for "9E+09,120,9E+09,45" external 0
                        // reads position 1 (120) and external 1 reads position 3 (45). If no
                        // position matches, position 0 is used.
                        int curridx = -1;

                        for (int i = 0; i < arr.Length; i++)
                        {
                            if (arr[i] < CGalleTorConst.C_DBL_MAX_EXT_AXIS_VALUE)
                            {
                                curridx++;
                            }

                            if (curridx == idx)
                            {
                                axNum = i;
                                break;
                            }
                        }
                    }

                    double eax = arr[axNum];

                    if (eax > CGalleTorConst.C_DBL_MAX_EXT_AXIS_VALUE)
                    {
                        // values above 8.9E+09 mean undefined / disarmed
                        externals[idx] = COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE;
                    }
                    else
                    {
                        // Degrees from the string are converted back to radians for rotational
                        // joints. Linear values are taken as they are.
                        if (externalAxesData[idx].Joint.Type == TxJoint.TxJointType.rotational)
                        {
                            eax = COlpUtilMath.DegToRad(eax);
                        }
                        externals[idx] = eax;
                    }
                }

                COlpUtilConveyor conveyor = this.TrackingConveyor;
                if (conveyor != null)
                {
                    // Only a rail-mounted robot tracking a conveyor gets the correction: the
                    // conveyor's slot value is subtracted from the rail joint. Example: rail 1500
                    // with conveyor slot 500 stores 1000.
                    if (this.Robot.IsOnRail)
                    {
                        // now correct the external axis value for the rail position, which has always
                        // be added to the real axis value

                        int axNum = this.Robot.MechanicalUnitHandler.GetConveyorLogicalAxisNum(conveyor);
                        if (axNum != COlpUtilMechanicalUnit.C_UNDEFINED_INT_VALUE)
                        {
                            axNum = axNum - this.Robot.NumAxes - 1;

                            double vRail = arr[axNum];

                            // correct the rail position
                            for (int idx = 0; idx < externalAxesData.Length; idx++)
                            {
                                if (externalAxesData[idx].Joint == this.Robot.RailJoint)  // usually idx = 0 ...
                                {
                                    externals[idx] -= vRail;
                                }
                            }
                        }
                    }
                }

                // Written as one array, so all externals are replaced together, including
                // undefined markers for disarmed axes.
                this.Externals = externals;
            }
        }

        #endregion

        public String CntProcess
        {
            get
            {
                // Used in ABB programm generation. The former continuous internal location provided
                // this exported attribute as well 

                String startstopStr = C_STR_GLUE_PROCESS;
                // Process prefix of the continuous-process line. ArcWeld, Seam, LaserWeld and
                // Hemming use their enum description, and every other process keeps the default
                // "DISP".
                switch (this.Process)
                {
                    case EnumOlpUtilProcess.ArcWeld:
                    case EnumOlpUtilProcess.Seam:
                        startstopStr = COlpUtilMisc.GetDescription(this.Process);
                        break;
                    case EnumOlpUtilProcess.LaserWeld:
                    case EnumOlpUtilProcess.Hemming:
                        startstopStr = COlpUtilMisc.GetDescription(this.Process);
                        break;
                    default:
                        // nothing
                        break;
                }

                // Only start and stop points get a suffix, giving for example "DISP \On". Conc and
                // NoConc points return the bare prefix.
                switch (this.ContinuousProcessLocType)
                {
                    case EnumOlpUtilContinuousProcessLocType.SeamProcessOn:
                        startstopStr += String.Format(" {0}", "\\On");
                        break;
                    case EnumOlpUtilContinuousProcessLocType.SeamProcessOff:
                        startstopStr += String.Format(" {0}", "\\Off");
                        break;
                }
                return startstopStr;
            }
        }

        public int WeldProgramNumber
        {
            get
            {
                // Plain integer attribute holding the weld program number.
                return this.GetIntParameter(C_ATTR_WELD_PROGRAM_NUMBER);
            }
            set
            {
                this.SetIntParameter(C_ATTR_WELD_PROGRAM_NUMBER, value);
            }
        }

        // Helper Functions
        public COlpUtilConveyor TrackingConveyor
        {
            get
            {
                // Fetch the conveyor, which has represented the mec unit
                // if it's a conveyor tracking motion

                CApGalleTorWobjData wobjdata = this.WobjData;
                // Without work object data, or with a programmed user frame (UfProg), there is
                // nothing to track, so the result is null.
                if (wobjdata == null)
                {
                    return null;
                }
                
                if( wobjdata.UfProg )
                {
                    return null;
                }

                // Under the Visual Components engine the conveyor is found through the mechanical
                // unit named by the work object's UfMec. The result is null if that unit holds a
                // device rather than a conveyor. Other engines simply take the robot's first
                // conveyor.
                if (this.m_app.SimulationEngine == EnumOlpUtilSimulationEngine.VisualComponents)
                {
                    CApGalleTorMechanicalUnitHandler muh =
                        this.Robot.MechanicalUnitHandler;
                    if (muh == null)
                    {
                        return null;
                    }
                    CApGalleTorMechanicalUnit mu =
                        muh.GetMechanicalUnitByName(wobjdata.UfMec);

                    if (mu == null)
                    {
                        return null;
                    }

                    return mu.DeviceOrConveyor as COlpUtilConveyor;
                }
                else
                {
                    if (this.Robot.NumConveyors > 0)
                    {
                        return this.Robot.Conveyors[0];
                    }
                }
                return null;
            }
        }



        public EnumGalleTorDataDeclarationRange StorageType
        {
            get
            {
                // The stored integer is cast straight to the enum, so any stored number is
                // accepted as it is.
                return (EnumGalleTorDataDeclarationRange)this.GetIntParameter(C_ATTR_STORAGE_TYPE);

            }
            set
            {
                this.SetIntParameter(C_ATTR_STORAGE_TYPE, (int)value);
            }
        }


        public virtual EnumGalleTorDataDeclarationRange DefaultStorageType
        {
            get
            {
                EnumGalleTorDataDeclarationRange storagetype;

                // Via and process locations draw their default from separate robot-wide settings.
                if (IsVia)
                {
                    // Via location
                    storagetype = this.Robot.DefStorageTypeForViaLoc;
                }
                else
                {
                    // Non via location
                    storagetype = this.Robot.DefStorageTypeForProcessLoc;

                }
                // Example: a via location whose robot leaves DefStorageTypeForViaLoc UNDEFINED
                // gets LOCAL_CONST.
                if (storagetype == EnumGalleTorDataDeclarationRange.UNDEFINED)
                {
                    // Global setting to use default is also not defined, so use LOCAL as fall back
                    storagetype = EnumGalleTorDataDeclarationRange.LOCAL_CONST;
                }

                return storagetype;

            }
        }


        public EnumGalleTorOperationStorageType OperationStorageType
        {
            get
            {
                // Always reports UNDEFINED for a single location.
                return EnumGalleTorOperationStorageType.UNDEFINED;
            }
            set
            {
            }
        }

        /// <summary>
        /// Setting/ Returning the smooth edge - equality setting 
        /// remark: The property encapsulates attribute access
        /// </summary>
        public Boolean SMEQ
        {
            get
            {
                // Boolean attribute for the smooth-edge equality flag of soft equalizing.
                return this.GetBoolParameter(C_ATTR_SOFTEQ_SMEQ);
            }
            set
            {
                this.SetBoolParameter(C_ATTR_SOFTEQ_SMEQ, value);

            }
        }
        /// <summary>
        /// Setting/ Returning the soft equality quick release setting
        /// remark : The property encapsulates attribute access
        /// </summary>
        public Boolean QuickRelease
        {
            get
            {
                return this.GetBoolParameter(C_ATTR_SOFTEQ_QUICK_RELEASE);
            }
            set
            {
                this.SetBoolParameter(C_ATTR_SOFTEQ_QUICK_RELEASE, value);
            }
        }

        /// <summary>
        /// Attaches the location to the object frame of the given mechanical unit
        /// </summary>
        internal bool AttachToMechanicalUnit(String sMechUnitName)
        {
            // Returns true only when the robot provides the unit's object frame, has a mechanical
            // unit handler and knows a unit by that name. Otherwise it returns false and attaches
            // nothing.
            TxFrame mechUnitFrame = this.Robot.GetMechanicalUnitObjectFrame(sMechUnitName);
            if ((mechUnitFrame != null) && (this.Robot.MechanicalUnitHandler != null))
            {
                CApGalleTorMechanicalUnit mu =
                    this.Robot.MechanicalUnitHandler.GetMechanicalUnitByName(sMechUnitName);
                if (mu != null)
                {
                    // For a device, the location is attached to the frame's own attachment parent
                    // when there is one. For conveyors, or for a device frame without a parent,
                    // the location is attached to the frame itself.
                    if ((mu.DeviceOrConveyor is COlpUtilDevice) && (mechUnitFrame.AttachmentParent != null))
                    {
                        this.AttachTo(mechUnitFrame.AttachmentParent);
                    }
                    else
                    {
                        this.AttachTo(mechUnitFrame);
                    }
                    return true;
                }
            }
            return false;
        }

        private CApGalleTorRobot Robot
        {
            get
            {
                // A robot of any other type yields null, and the many members that dereference
                // Robot would then throw.
                return this.GetRobot() as CApGalleTorRobot;
            }
        }

        private EnumOlpUtilOnOff StringToConfigControl(String str)
        {
            // Exact string match only. Null or any other text maps to UNDEFINED.
            EnumOlpUtilOnOff conf = EnumOlpUtilOnOff.UNDEFINED;
            if (str == C_STR_CONF_ON)
            {
                conf = EnumOlpUtilOnOff.ON;
            }
            else if (str == C_STR_CONF_OFF)
            {
                conf = EnumOlpUtilOnOff.OFF;
            }
            return conf;
        }

        private String ConfigControlToString(EnumOlpUtilOnOff conf)
        {
            // Anything but ON or OFF, including UNDEFINED, maps to null, which the flag setters
            // store as it is.
            String str = null;
            switch (conf)
            {
                case EnumOlpUtilOnOff.ON:
                    str = C_STR_CONF_ON;
                    break;
                case EnumOlpUtilOnOff.OFF:
                    str = C_STR_CONF_OFF;
                    break;
            }
            return str;
        }

        #region OLP editor

        /// <summary>
        /// The motion types a customized motion of that process type supports: the joint, linear and circular
        /// moves of RAPID; none without a process type.
        /// </summary>
        /// <param name="sCustomProcessType">the customized process type</param>
        public TxRRSMotionType[] GetSupportedMotionTypes(string sCustomProcessType)
        {
            if (string.IsNullOrEmpty(sCustomProcessType))
            {
                return new TxRRSMotionType[0];
            }
            // Any non-empty process type gets the same three motion types. The actual value of the
            // type plays no part.
            return new TxRRSMotionType[] { TxRRSMotionType.Joint, TxRRSMotionType.Linear, TxRRSMotionType.Circle };
        }

        #endregion

    }// class
    #endregion
} // namespace
