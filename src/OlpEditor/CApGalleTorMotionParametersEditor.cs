/*
 * Edits the motion parameters of robot locations and operations as table columns.
 * GetComplexRepresentation turns the current motion object's state into the cell text for a column
 * header, GetComplexComboItems supplies the choices for that cell, and OnComplexValueChanged sends
 * the chosen string to a per-column handler that writes it back into the motion object. All three
 * dispatch on the same literal column headers. The labels built for the combos are the same
 * literals the handlers switch on, so a label must be changed in both places together. The motion
 * object and the robot are cast again on every access, so a missing motion object turns most cells
 * into blank or null text and most handlers into no-ops; headers not handled here go to the base
 * editor.
 */
namespace TxEuGalleTor.OlpEditor
{
    #region Namespaces
    using System;
    using System.Collections.Specialized;
    using System.Windows.Forms;

    using Tecnomatix.Engineering;
    using Tecnomatix.Engineering.Olp;

    using TxEuOlpUtil;
    using TxEuGalleTor.Common;
    using TxEuGalleTor.TeachPendant;

    using TxRRSMotionType = Tecnomatix.Engineering.TxRRSMotionType;
    #endregion

    /// <summary>
    /// The motion parameter editor for ABB RAPID motions
    /// </summary>
    public class CApGalleTorMotionParametersEditor : COlpUtilMotionParametersEditor
    {
        #region Implementation
        internal const string C_STR_UNRESOLVED_DATA = "*";
        /// <summary>
        /// Column header shared by GetComplexComboItems and GetComplexRepresentation for the
        /// mechanical unit cell; OnComplexValueChanged has no case for it, so edits in that column
        /// go to the base editor.
        /// </summary>
        private const string C_STR_MECHANICAL_UNIT = "Mechanical Unit";
        /// <summary>
        /// Column header for the payload flag, also checked by GetComplexMinRange and
        /// GetComplexMaxRange to bound its cell to 0..1; value changes for it go to the base
        /// editor.
        /// </summary>
        private const string C_STR_PAYLOAD_IN_WRIST = "PayloadsInWristCoords";
        /// <summary>
        /// Whitespace-only text returned where a column does not apply to the current object or
        /// controller; unlike the null returns elsewhere it is a real, non-empty string.
        /// </summary>
        private const string C_STR_NOT_APPLICABLE = "             ";
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="app"> a reference to the operation editor</param>
        public CApGalleTorMotionParametersEditor(COlpUtilOperationEditor app)
            :
            base(app)
        {
        }

        /// <summary>
        /// Returns the OlpUtil parametrized object as a parametrized object with commands
        /// </summary>
        /// <returns>A pointer to the object as a parametrized object with commands;
        /// or null if not existent</returns>
        private IApGalleTorMotionParametrizableObjectWithCommands MotionObj
        {
            get
            {
                // A failed cast yields null rather than throwing, which is why most methods here
                // begin with a null check on this property.
                return m_motionObj as IApGalleTorMotionParametrizableObjectWithCommands;
            }
        }

        /// <summary>
        /// Retrieves robot system
        /// </summary>
        private CApGalleTorRobot Robot
        {
            get
            {
                // Null when the application's robot system is of another type; callers here
                // dereference it without a check, so this editor relies on the robot system being
                // of this type.
                return m_app.RobotSystem as CApGalleTorRobot;
            }
        }

        /// <summary>
        /// Representation of motion type
        /// </summary>
        /// <returns>String representation</returns>
        private string GetMotionTypeRepresentation()
        {
            #region Safety
            if (null == MotionObj)
            {
                return null;
            }
            #endregion
            // An object whose motion type is not defined shows an empty cell instead of a default
            // type.
            if (!MotionObj.IsRrsMotionTypeDefined)
            {
                return null;
            }

            // Customized objects use the process-type label format, so the shown value has the
            // same form as the strings GetCustomizedMotionTypeComboItems offers.
            if (MotionObj.IsCustomized)
            {
                return BuildCustomizedMotionTypeString(MotionObj.RrsMotionType, MotionObj.CustomizedProcessType);
            }
            return MotionObj.MotionTypeString;
        }

        /// <summary>
        /// Retrieves the items in the combo for a given column.
        /// </summary>
        /// <param name="sCustomProcessType">The customized process type</param>
        /// <returns>The items in the combo for the given customized process type</returns>
        private StringCollection GetCustomizedMotionTypeComboItems(string sCustomProcessType)
        {
            StringCollection comboItems = new StringCollection();
            // Only locations can report supported motion types; for operations the empty
            // collection makes GetComplexComboItems fall back to the base list.
            CApGalleTorLocation abbLocation = MotionObj as CApGalleTorLocation;
            if (null == abbLocation)
            {
                return comboItems;
            }

            // Each supported type becomes one entry, e.g. process type P supporting Joint and
            // Linear gives "P (J)" and "P (L)".
            TxRRSMotionType[] aSupportedMotionTypes = abbLocation.GetSupportedMotionTypes(sCustomProcessType);
            foreach (TxRRSMotionType moType in aSupportedMotionTypes)
            {
                comboItems.Add(BuildCustomizedMotionTypeString(moType, sCustomProcessType));
            }
            return comboItems;
        }

        /// <summary>
        /// Builds the label for a customized motion: the process type, a space and a bracketed
        /// code. Joint, Linear and Circle get one-letter codes that
        /// ExtractMotionTypeFromCustomizedMotionTypeString can parse back; any other type is
        /// written with its full enum name, which that parser does not recognize, so picking such
        /// an entry leaves the motion type unchanged.
        /// </summary>
        private string BuildCustomizedMotionTypeString(TxRRSMotionType moType, string sCustomProcessType)
        {
            string motionTypeStr;
            switch (moType)
            {
                case TxRRSMotionType.Joint:
                    {
                        motionTypeStr = "(J)";
                        break;
                    }
                case TxRRSMotionType.Linear:
                    {
                        motionTypeStr = "(L)";
                        break;
                    }
                case TxRRSMotionType.Circle:
                    {
                        motionTypeStr = "(C)";
                        break;
                    }
                default:
                    {
                        motionTypeStr = "(" + moType.ToString() + ")";
                        break;
                    }
            }
            return sCustomProcessType + " " + motionTypeStr;
        }

        /// <summary>
        /// Inverse of BuildCustomizedMotionTypeString that looks only at the suffix, so the process
        /// type part is ignored: "P (C)" yields Circle and true.
        /// </summary>
        private bool ExtractMotionTypeFromCustomizedMotionTypeString(string sCustomizedMotionType, out TxRRSMotionType moType)
        {
            if (sCustomizedMotionType.EndsWith("(J)"))
            {
                moType = TxRRSMotionType.Joint;
                return true;
            }
            else if (sCustomizedMotionType.EndsWith("(L)"))
            {
                moType = TxRRSMotionType.Linear;
                return true;
            }
            else if (sCustomizedMotionType.EndsWith("(C)"))
            {
                moType = TxRRSMotionType.Circle;
                return true;
            }
            // Joint here only fills the out parameter; the false return tells
            // MotionTypeValueChanged not to apply it.
            moType = TxRRSMotionType.Joint;
            return false;
        }

        /// <summary>
        /// Create the mechanical unit representation.
        /// </summary>
        private string GetMechanicalUnitRepresentation()
        {
            #region Safety
            if (null == MotionObj)
            {
                return C_STR_NOT_APPLICABLE;
            }
            #endregion
            // Null here, unlike the padded not-applicable text above, means the column applies but
            // has no value: no work object name or a name the robot does not know.
            string sWobjDataName = MotionObj.WobjDataName;
            if (null == sWobjDataName)
            {
                return null;
            }

            CApGalleTorWobjData oWobjData = Robot.GetWobjDataByName(sWobjDataName);
            if (null == oWobjData)
            {
                return null;
            }
            // The mechanical unit comes from the work object the motion object references, not
            // from the motion object itself, so changing the work object changes this cell.
            return oWobjData.UfMec;
        }
        
        /// <summary>
        /// Create the representation of PayloadsInWristCoords.
        /// </summary>
        /// <returns>A character to represent whether the flag is set or not</returns>
        private string GetPayloadsInWristCoordsRepresentation()
        {
            #region Safety
            // The flag is shown only for controllers at RW604 or later; older controllers, like a
            // missing object, get the not-applicable text.
            if (null == MotionObj || (Robot.ControllerVersion < EnumGalleTorControllerVersion.RW604))
            {
                return C_STR_NOT_APPLICABLE;
            }
            #endregion
            // Shown as "1" only when the flag is TRUE; UNDEFINED and any other value show "0",
            // matching the 0..1 range from GetComplexMinRange and GetComplexMaxRange.
            return ((MotionObj.PayloadsInWristCoords == EnumOlpUtilBool.TRUE) ? 1 : 0).ToString();
        }

        /// <summary>
        /// Returns a complete list of items for the MotionType combo box
        /// </summary>
        /// <returns>A list of motion types</returns>
        protected virtual StringCollection GetMotionTypeComboItems()
        {
            // Builds the non-customized motion type list from the object's role (via, weld, seam
            // or handling), its process and the controller version; an object with none of these
            // roles gets an empty list, which makes GetComplexComboItems use the base list. Each
            // label added here has a matching case in MotionTypeValueChanged. MotionObj is read
            // without a check, so the caller must ensure it is set.
            StringCollection comboItems = new StringCollection();
            
            // Via points and via-paint points share one list.
            if (MotionObj.IsVia || MotionObj.IsViaPaint)
            {
                comboItems.Add("MoveJ"); // Move Joint
                comboItems.Add("MoveL"); // Move Linear
                comboItems.Add("MoveC"); // Move Circular
                // Each robot pose adds a "MoveAbsJ : <pose name>" entry; MotionTypeValueChanged
                // recognizes these through the robot and takes the pose name from after the " : "
                // marker.
                foreach (ITxObject item in Robot.PoseList)
                {
                    TxPose pose = (TxPose)item;
                    comboItems.Add("MoveAbsJ : " + pose.Name); // Move to a Pose
                }
                
                // Paint motions are offered on via points only when the active gun is a layer gun;
                // choosing one sets IsViaPaint in MotionTypeValueChanged.
                if (EnumOlpUtilGunType.LAYER_GUN == MotionObj.ActiveGunType)
                {
                    comboItems.Add("PaintL");
                    comboItems.Add("PaintC");
                }
            }
            else if (MotionObj.IsWeld)
            {
                // Spot welds get joint and linear variants, stud welds only a linear one, and any
                // other weld process falls back to plain moves.
                switch (MotionObj.Process)
                {
                    case EnumOlpUtilProcess.SPOT_WELDING:
                        {
                            comboItems.Add("SpotJ"); // Spot joint
                            comboItems.Add("SpotL"); // Spot linear
                            break;
                        }
                    case EnumOlpUtilProcess.STUD_WELDING:
                        {
                            comboItems.Add("StudL"); // Stud linear
                            break;
                        }
                    default:
                        {
                            comboItems.Add("MoveJ"); // Move Joint
                            comboItems.Add("MoveL"); // Move Linear
                            comboItems.Add("MoveC"); // Move Circular
                            break;
                        }
                }
            }
            else if (MotionObj.IsSeam)
            {
                // Seam processes offer process-specific instructions whose On/Off or Start/End
                // variants MotionTypeValueChanged maps to start and end points of the continuous
                // process.
                switch (MotionObj.Process)
                {
                    case EnumOlpUtilProcess.LASER_WELDING:
                        {
                            comboItems.Add("MoveL"); // Move Linear
                            comboItems.Add("MoveC"); // Move Circular
                            comboItems.Add("DispL"); // Dispense Linear
                            comboItems.Add("DispL\\On"); // Dispense Linear On
                            comboItems.Add("DispL\\Off"); // Dispense Linear Off
                            comboItems.Add("DispC"); // Dispense Circular
                            comboItems.Add("DispC\\On"); // Dispense Circular On
                            comboItems.Add("DispC\\Off"); // Dispense Circular Off
                            break;
                        }
                    case EnumOlpUtilProcess.ARC_WELDING:
                        {
                            comboItems.Add("MoveL"); // Move Linear
                            comboItems.Add("MoveC"); // Move Circular
                            comboItems.Add("ArcL"); //Arc Linear
                            // The arc instruction set depends on the controller: below RW50 the
                            // list uses the On/Off forms, from RW50 on the Start/End forms; ArcL
                            // and ArcC appear in both.
                            if (Robot.ControllerVersion < EnumGalleTorControllerVersion.RW50)
                            {
                                comboItems.Add("ArcL\\On"); // Arc Linear On
                                comboItems.Add("ArcL\\Off"); // Arc Linear Off
                                comboItems.Add("ArcC"); //Arc Circular
                                comboItems.Add("ArcC\\On"); // Arc Circular On
                                comboItems.Add("ArcC\\Off"); // Arc Circular Off
                            }
                            else
                            {
                                comboItems.Add("ArcLStart"); // Arc Linear Start
                                comboItems.Add("ArcLEnd"); // Arc Linear End
                                comboItems.Add("ArcC"); //Arc Circular
                                comboItems.Add("ArcCStart"); // Arc Circular Start
                                comboItems.Add("ArcCEnd"); // Arc Circular End
                            }
                            break;
                        }
                    case EnumOlpUtilProcess.PAINT:
                        {
                            comboItems.Add("PaintL"); // Paint Linear
                            comboItems.Add("PaintC"); // Paint Circular
                            break;
                        }
                    default:
                        {
                            comboItems.Add("MoveJ"); // Move Joint
                            comboItems.Add("MoveL"); // Move Linear
                            comboItems.Add("MoveC"); // Move Circular
                            break;
                        }
                }
            }
            else if (MotionObj.IsHandling)
            {
                // Only the HANDLE_ADV process gets frame motions; every other handling process
                // gets plain moves.
                EnumOlpUtilProcess enProcess = MotionObj.Process;
                if (EnumOlpUtilProcess.HANDLE_ADV == enProcess)
                {
                    comboItems.Add("FrameJ"); // Frame Joint
                    comboItems.Add("FrameL");  // Frame Linear
                }
                else
                {
                    comboItems.Add("MoveJ"); // Move Joint
                    comboItems.Add("MoveL"); // Move Linear
                    comboItems.Add("MoveC"); // Move Circular
                }
            }
            return comboItems;
        }

        /// <summary>
        /// Create the location name representation.
        /// </summary>
        /// <returns> the location name or the inline target data</returns>
        protected override string GetLocNameRepresentation()
        {
            // Operations and other non-location objects show the not-applicable text.
            CApGalleTorLocation oLocation = MotionObj as CApGalleTorLocation;
            #region Safety
            if (null == oLocation)
            {
                return C_STR_NOT_APPLICABLE;
            }
            #endregion

            // A location counts as inline either when its storage type says so or when its storage
            // is undefined and its default is inline; GetPoseTargetRepresentation uses the same
            // test.
            if ((EnumGalleTorDataDeclarationRange.INLINE == oLocation.StorageType) ||
                (EnumGalleTorDataDeclarationRange.UNDEFINED == oLocation.StorageType &&
                EnumGalleTorDataDeclarationRange.INLINE == oLocation.DefaultStorageType))
            {
                // An inline target has no name to show, so target data is built from the location
                // on each call and its definition text is shown in brackets.
                CApGalleTorRobTargetData oRobTargetData = new CApGalleTorRobTargetData(oLocation.StorageType, oLocation, m_app);
                return "[" + oRobTargetData.DataDefinition + "]";
            }
            else
            {
                // The name is checked through the robot by reference on a local copy, so any
                // change it makes affects only the text shown here.
                string locationName = oLocation.Name;
                Robot.CheckLocationName(ref locationName, false);
                return locationName;
            }
        }

        /// <summary>
        /// Create the pose target representation.
        /// </summary>
        /// <returns> the pose target name</returns>
        protected override string GetPoseTargetRepresentation()
        {
            CApGalleTorLocation oLocation = MotionObj as CApGalleTorLocation;
            #region Safety
            // Without a pose target name there is no pose motion, so the cell is blank.
            if (null == oLocation || null == oLocation.PoseTargetName)
            {

                return C_STR_NOT_APPLICABLE;
            }
            #endregion

            // Same inline test as for the location name, but the bracketed text comes from joint
            // target data built from the location.
            if ((EnumGalleTorDataDeclarationRange.INLINE == oLocation.StorageType) ||
                (EnumGalleTorDataDeclarationRange.UNDEFINED == oLocation.StorageType &&
                EnumGalleTorDataDeclarationRange.INLINE == oLocation.DefaultStorageType))
            {
                CApGalleTorJointTargetData oJointTargetData = new CApGalleTorJointTargetData(oLocation.StorageType, oLocation, m_app);
                return "[" + oJointTargetData.DataDefinition + "]";
            }
            else
            {
                return oLocation.PoseTargetName;
            }
        }
        
        /// <summary>
        /// Create the flags string.
        /// </summary>
        /// <returns> the flags string </returns>
        public virtual string GetFlagsRepresentation()
        {
            // Produces the flag text that the flag combo toggles: a via point shows at most \Conc,
            // a weld can stack several flags, and a seam whose process value is 1001 or 1002 shows
            // at most \Corr.
            if (null == MotionObj)
            {
                return null;
            }
            // A via point whose ConcFlag is not TRUE falls through to the final null.
            if (MotionObj.IsVia)
            {
                if (EnumOlpUtilBool.TRUE == MotionObj.ConcFlag)
                {
                    return "\\Conc";
                }
            }
            else if (MotionObj.IsWeld)
            {
                // Weld flags are concatenated in a fixed order: InPos TRUE, a non-servo gun,
                // NoConc TRUE and gun state OPEN give "\InPos\NoConc\Retract"; with nothing set
                // the result is an empty string, not null.
                string sFlags = "";
                if (EnumOlpUtilBool.TRUE == MotionObj.InPosFlag)
                {
                    sFlags += "\\InPos";
                }
                // Non-servo guns use NoConc and Retract, servo guns use Conc instead, the same
                // split GetComplexComboItems offers.
                if (!MotionObj.IsActiveGunAServoGun)
                {
                    if (EnumOlpUtilBool.TRUE == MotionObj.NoConcFlag)
                    {
                        sFlags += "\\NoConc";
                    }
                    if (EnumOlpUtilSwGunState.OPEN == MotionObj.SwGunState)
                    {
                        sFlags += "\\Retract";
                    }
                }
                else if (EnumOlpUtilBool.TRUE == MotionObj.ConcFlag)
                {
                    sFlags += "\\Conc";
                }
                return sFlags;
            }
            else if (MotionObj.IsSeam &&
                     ((int)MotionObj.Process == 1002 || (int)MotionObj.Process == 1001)) // LaserWelding or ArcWelding
            {
                // Only seams whose process casts to 1001 or 1002 reach this test; other seams
                // return null.
                if (EnumOlpUtilBool.TRUE == MotionObj.CorrFlag)
                {
                    return "\\Corr";
                }
            }
            return null;
        }

        /// <summary>
        /// Create the speed representation.
        /// </summary>
        /// <returns> the speed representation </returns>
        public virtual string GetSpeedRepresentation()
        {
            // Speed shows the data name alone when the name resolves and its TCP speed agrees with
            // the stored one, and the full text of the speed object otherwise.
            if (null == MotionObj)
            {
                return null;
            }
            string sSpeed = "";
            // A null Speed skips the lookup and leaves the empty string.
            if (null != MotionObj.Speed)
            {
                // An unknown data name is still shown, marked with a trailing asterisk.
                CApGalleTorSpeedData speedData = Robot.GetSpeedDataByName(MotionObj.Speed.Data);
                if (null == speedData)
                {
                    sSpeed = MotionObj.Speed.Data + "*";
                }
                else if (MotionObj.Speed.TcpSpeed == speedData.VTcp)
                {
                    // A TcpSpeed equal to the named data's VTcp means nothing is overridden, so
                    // the plain name is enough.
                    sSpeed = MotionObj.Speed.Data;
                }
                else
                {
                    // A differing TCP speed is shown through the speed object's own ToString, so
                    // the override stays visible.
                    sSpeed = MotionObj.Speed.ToString();
                }
            }
            return sSpeed;
        }

        /// <summary>
        /// Create the tool representation.
        /// </summary>
        /// <returns> the tool representation </returns>
        public virtual string GetToolRepresentation()
        {
            if (null == MotionObj)
            {
                return null;
            }
            return MotionObj.ToolDataName;
        }

        /// <summary>
        /// Create the wobj representation.
        /// </summary>
        /// <returns> the wobj representation </returns>
        public virtual string GetWobjRepresentation()
        {
            if (null == MotionObj)
            {
                return null;
            }
            return MotionObj.WobjDataName;
        }

        /// <summary>
        /// Create the zone representation.
        /// </summary>
        /// <returns> the zone representation </returns>
        public virtual string GetZoneRepresentation()
        {
            // The null and operation checks come first, so MotionObj is known to exist before
            // IsWeld is read; welds have no zone cell.
            if (null == MotionObj || MotionObj is COlpUtilRoboticOperation)
            {
                return C_STR_NOT_APPLICABLE;
            }
            else if (MotionObj.IsWeld)
            {
                return C_STR_NOT_APPLICABLE;
            }
            // A missing zone gives null, an empty cell, unlike the blank text for objects that
            // have no zone column.
            if (null != MotionObj.Zone)
            {
                return MotionObj.Zone.ToString();
            }
            return null;
        }

        /// <summary>
        /// Create the load data representation.
        /// </summary>
        /// <returns> the load data representation </returns>
        public virtual string GetLoadRepresentation()
        {
            if (null == MotionObj || MotionObj is COlpUtilRoboticOperation)
            {
                return C_STR_NOT_APPLICABLE;
            }
            // Load data is shown for any customized object. Otherwise it is blank on controllers
            // below RW515, and on later controllers it is shown only for via points and for
            // HANDLE_ADV, SPOT_WELDING, STUD_WELDING, RIVETING, ARC_SENSORS or a process whose
            // value is 1002. For example, a non-customized spot weld shows its load name on RW515
            // or later and blank on an older controller.
            if (!MotionObj.IsCustomized &&
                (Robot.ControllerVersion < EnumGalleTorControllerVersion.RW515 ||
                 (!MotionObj.IsVia && EnumOlpUtilProcess.HANDLE_ADV != MotionObj.Process &&
                  EnumOlpUtilProcess.SPOT_WELDING != MotionObj.Process &&
                  EnumOlpUtilProcess.STUD_WELDING != MotionObj.Process &&
                  EnumOlpUtilProcess.RIVETING != MotionObj.Process &&
                  EnumOlpUtilProcess.ARC_SENSORS != MotionObj.Process &&
                  ((int)MotionObj.Process) != 1002)))
            {
                return C_STR_NOT_APPLICABLE;
            }
            return MotionObj.LoadDataName;
        }

        /// <summary>
        /// Create the GunCompensationOffsetZ representation.
        /// </summary>
        /// <returns> the GunCompensationOffsetZ representation </returns>
        public virtual string GetGunCompensationOffsetZRepresentation()
        {
            // Only weld locations get a value; operations, other locations and a missing object
            // get the blank text.
            if (null == MotionObj || MotionObj is COlpUtilRoboticOperation || !MotionObj.IsWeld)
            {
                return C_STR_NOT_APPLICABLE;
            }
            // With gun compensation off the offset is shown as 0 whatever OffsetZ holds.
            string numberString = "0";
            if (EnumOlpUtilOnOff.ON == Robot.GunCompensation)
            {
                numberString = COlpUtilMisc.DoubleToString(Robot.OffsetZ);
            }
            // The unit is appended only in nomenclature representation, e.g. compensation off
            // gives "0 mm" there and "0" otherwise.
            if (TxOlpCommandLayerRepresentation.NOMENCLATURE == LayerRepresentation)
            {
                numberString += " mm";
            }
            return numberString;
        }

        /// <summary>
        /// Create the storage type representation.
        /// </summary>
        /// <returns> the storage type representation</returns>
        public virtual string GetStorageTypeRepresentation()
        {
            if (null == MotionObj)
            {
                return C_STR_NOT_APPLICABLE;
            }
            // Locations and operations use different storage enums, each shown by its description
            // text; any other object gives null.
            CApGalleTorLocation oLocation = MotionObj as CApGalleTorLocation;
            if (null != oLocation)
            {
                return COlpUtilMisc.GetDescription(oLocation.StorageType);
            }

            CApGalleTorRoboticOperation oOperation = MotionObj as CApGalleTorRoboticOperation;
            if (null != oOperation)
            {
                return COlpUtilMisc.GetDescription(oOperation.OperationStorageType);
            }
            return null;
        }

        /// <summary>
        /// The motion type was changed, update the ABB RAPID instance
        /// </summary>
        /// <param name="sNewValue">The new value as a string</param>
        public virtual void MotionTypeValueChanged(string sNewValue)
        {
            // Once an object is present, the pose target is cleared before any choice is applied,
            // so only the pose branch in the default case leaves one set and an earlier MoveAbsJ
            // target is dropped when another type is picked.
            if (null == MotionObj)
            {
                return;
            }
            
            // Initialize the pose target
            MotionObj.PoseTarget = null;

            // Set the motion type
            switch (sNewValue)
            {
            // Plain moves also clear IsViaPaint, undoing an earlier PaintL or PaintC choice on a
            // via point.
            case "MoveJ": // Move Joint
                {
                    if (MotionObj.IsSeam)
                    {   // If setting a motion type continuous process is no longer applicable
                        MotionObj.ContinuousProcessLocType = EnumOlpUtilContinuousProcessLocType.NOT_APPLICABLE;
                    }
                    MotionObj.RrsMotionType = TxRRSMotionType.Joint;
                    MotionObj.IsViaPaint = false;
                    break;
                }
            case "MoveL": // Move Linear
                {
                    if (MotionObj.IsSeam)
                    {   // If setting a motion type continuous process is no longer applicable
                        MotionObj.ContinuousProcessLocType = EnumOlpUtilContinuousProcessLocType.NOT_APPLICABLE;
                    }
                    MotionObj.RrsMotionType = TxRRSMotionType.Linear;
                    MotionObj.IsViaPaint = false;
                    break;
                }
            case "MoveC": // Move Circular
                {
                    if (MotionObj.IsSeam)
                    {   // If setting a motion type continuous process is no longer applicable
                        MotionObj.ContinuousProcessLocType = EnumOlpUtilContinuousProcessLocType.NOT_APPLICABLE;
                    }
                    MotionObj.RrsMotionType = TxRRSMotionType.Circle;
                    MotionObj.IsViaPaint = false;
                    break;
                }
            // Dispense and arc labels share cases: the plain label marks an intermediate process
            // point, On or Start a start point, Off or End an end point, and the letter L or C
            // selects Linear or Circle. These cases leave IsViaPaint untouched.
            case "DispL": // Dispense Linear
            case "ArcL": // Arc Linear
                {
                    MotionObj.ContinuousProcessLocType = EnumOlpUtilContinuousProcessLocType.INTERMEDIATE;
                    MotionObj.RrsMotionType = TxRRSMotionType.Linear;
                    break;
                }
            case "DispL\\On": // Dispense Linear On
            case "ArcL\\On": // Arc Linear On
            case "ArcLStart": // Arc Linear Start
                {
                    MotionObj.ContinuousProcessLocType = EnumOlpUtilContinuousProcessLocType.START;
                    MotionObj.RrsMotionType = TxRRSMotionType.Linear;
                    break;
                }
            case "DispL\\Off": // Dispense Linear Off
            case "ArcL\\Off": // Arc Linear Off
            case "ArcLEnd": // Arc Linear End
                {
                    MotionObj.ContinuousProcessLocType = EnumOlpUtilContinuousProcessLocType.END;
                    MotionObj.RrsMotionType = TxRRSMotionType.Linear;
                    break;
                }
            case "DispC": // Dispense Circular
            case "ArcC": //Arc Circular
                {
                    MotionObj.ContinuousProcessLocType = EnumOlpUtilContinuousProcessLocType.INTERMEDIATE;
                    MotionObj.RrsMotionType = TxRRSMotionType.Circle;
                    break;
                }
            case "DispC\\On": // Dispense Circular On
            case "ArcC\\On": // Arc Circular On
            case "ArcCStart": // Arc Circular Start
                {
                    MotionObj.ContinuousProcessLocType = EnumOlpUtilContinuousProcessLocType.START;
                    MotionObj.RrsMotionType = TxRRSMotionType.Circle;
                    break;
                }
            case "DispC\\Off": // Dispense Circular Off
            case "ArcC\\Off": // Arc Circular Off
            case "ArcCEnd": // Arc Circular End
                {
                    MotionObj.ContinuousProcessLocType = EnumOlpUtilContinuousProcessLocType.END;
                    MotionObj.RrsMotionType = TxRRSMotionType.Circle;
                    break;
                }
            // Paint motions set IsViaPaint only on via points; on a seam paint location only the
            // motion type changes.
            case "PaintL": // Paint Linear
                {
                    MotionObj.RrsMotionType = TxRRSMotionType.Linear;
                    if (MotionObj.IsVia)
                    {
                        MotionObj.IsViaPaint = true;
                    }
                    break;
                }
            case "PaintC": // Paint Circular
                {
                    MotionObj.RrsMotionType = TxRRSMotionType.Circle;
                    if (MotionObj.IsVia)
                    {
                        MotionObj.IsViaPaint = true;
                    }
                    break;
                }
            // Spot, stud and frame labels only set the motion type and leave the continuous
            // process state and IsViaPaint as they were.
            case "SpotJ": // Spot Joint
            case "FrameJ": // Frame Joint
                {
                    MotionObj.RrsMotionType = TxRRSMotionType.Joint;
                    break;
                }
            case "SpotL": // Spot Linear
            case "StudL": // Stud Linear
            case "FrameL":  // Frame Linear
                {
                    MotionObj.RrsMotionType = TxRRSMotionType.Linear;
                    break;
                }
            // A null value removes the motion type through RemoveRrsMotionType rather than setting
            // a default.
            case null:
                {
                    RemoveRrsMotionType();
                    MotionObj.IsViaPaint = false;
                    break;
                }
            default:
                {
                    // Pose entries are recognized by the robot rather than by a prefix check here;
                    // anything else is treated as a customized label.
                    if (Robot.IsJointToPoseMotion(sNewValue))
                    {
                        MotionObj.RrsMotionType = TxRRSMotionType.Joint;
                        MotionObj.IsViaPaint = false;
                        // Joint is set before the pose is looked up, so when the marker is missing
                        // or no pose matches, the object keeps Joint with no pose target and the
                        // later break ends the switch.
                        const string sMarker = " : ";
                        int iMarkerPos = sNewValue.IndexOf(sMarker);
                        if (0 <= iMarkerPos)
                        {
                            // For "MoveAbsJ : Home" the text after the marker is trimmed to
                            // "Home".
                            string poseName = sNewValue.Substring(iMarkerPos + sMarker.Length).Trim();
                            TxPose pose = Robot.GetPoseByName(poseName);
                            if (pose != null)
                            {
                                // The pose target is set before the optional jump and the display
                                // refresh, so both reflect the new target; neither runs unless a
                                // matching pose was found.
                                MotionObj.PoseTarget = pose;
                                // If In simulation then jump to this location
                                CApGalleTorLocation location = MotionObj as CApGalleTorLocation;
                                if (null != location && m_app.JumpToLocChecked)
                                {
                                    m_app.JumpToLocEngine.Jump(location);
                                }
                                //update robot pose by jump to location
                                TxApplication.RefreshDisplay();
                                break;
                            }
                        }
                    }
                    else
                    {   // Single motion type
                        // A customized label such as "P (L)" sets Linear; an unrecognized suffix
                        // leaves the motion type as it was.
                        TxRRSMotionType moType;
                        if (ExtractMotionTypeFromCustomizedMotionTypeString(sNewValue, out moType))
                        {
                            MotionObj.RrsMotionType = moType;
                        }
                    }
                    break;
                }
            }
        }
        
        /// <summary>
        /// The value of Flags was changed, update the ABB RAPID instance
        /// </summary>
        /// <param name="sNewValue"></param>
        public virtual void FlagsValueChanged(string sNewValue)
        {
            if (null == MotionObj)
            {
                return;
            }
            // An empty choice clears all four flags at once; the gun state is reset only for a
            // weld with an active gun, so other objects keep their state.
            if (null == sNewValue || string.Empty == sNewValue)
            {
                MotionObj.InPosFlag = EnumOlpUtilBool.UNDEFINED;
                MotionObj.ConcFlag = EnumOlpUtilBool.UNDEFINED;
                MotionObj.NoConcFlag = EnumOlpUtilBool.UNDEFINED;
                MotionObj.CorrFlag = EnumOlpUtilBool.UNDEFINED;
                if (MotionObj.IsWeld && EnumOlpUtilGunType.ACTIVE_GUN == MotionObj.ActiveGunType)
                {
                    MotionObj.SwGunState = EnumOlpUtilSwGunState.UNDEFINED;
                }
                return;
            }
            // Each flag has its own switch and a value names one flag, so one call changes at most
            // one flag and a value matching no case changes nothing. The " (clear)" forms are
            // offered by GetComplexComboItems when a flag is already set.
            switch (sNewValue)
            {
                case "\\Conc":
                    {
                        MotionObj.ConcFlag = EnumOlpUtilBool.TRUE;
                        break;
                    }
                case "\\Conc (clear)":
                    {
                        MotionObj.ConcFlag = EnumOlpUtilBool.UNDEFINED;
                        break;
                    }
            }
            switch (sNewValue)
            {
                case "\\NoConc":
                    {
                        MotionObj.NoConcFlag = EnumOlpUtilBool.TRUE;
                        break;
                    }
                case "\\NoConc (clear)":
                    {
                        MotionObj.NoConcFlag = EnumOlpUtilBool.UNDEFINED;
                        break;
                    }
            }
            switch (sNewValue)
            {
                case "\\InPos (clear)":
                    {
                        MotionObj.InPosFlag = EnumOlpUtilBool.UNDEFINED;
                        break;
                    }
                case "\\InPos":
                    {
                        MotionObj.InPosFlag = EnumOlpUtilBool.TRUE;
                        break;
                    }
            }
            switch (sNewValue)
            {
                // Clearing Retract sets the gun state to CLOSED rather than UNDEFINED, which makes
                // GetFlagsRepresentation drop \Retract.
                case "\\Retract (clear)":
                    {
                        MotionObj.SwGunState = EnumOlpUtilSwGunState.CLOSED;
                        break;
                    }
                case "\\Retract":
                    {
                        MotionObj.SwGunState = EnumOlpUtilSwGunState.OPEN;
                        break;
                    }
            }
            switch (sNewValue)
            {
                case "\\Corr":
                    {
                        MotionObj.CorrFlag = EnumOlpUtilBool.TRUE;
                        break;
                    }
                case "\\Corr (clear)":
                    {
                        MotionObj.CorrFlag = EnumOlpUtilBool.UNDEFINED;
                        break;
                    }
            }
        }
        
        /// <summary>
        /// The speed was changed, update the ABB RAPID instance
        /// </summary>
        /// <param name="sNewValue"></param>
        internal void SpeedValueChanged(string sNewValue)
        {
            if (null == MotionObj)
            {
                return;
            }
            // An empty choice removes the speed entirely.
            if (null == sNewValue || string.Empty == sNewValue)
            {
                MotionObj.Speed = null;
                return;
            }
            // "More..." is the last entry of the speed list; it opens a dialog seeded with the
            // current speed and applies the result only when the dialog returns OK.
            if (sNewValue == "More...")
            {
                // Open the speed editor
                CUiGalleTorSpeedEditor oSpeedEditor =
                    new CUiGalleTorSpeedEditor(m_app, MotionObj.Speed);
                if (null != oSpeedEditor)
                {
                    // Check whether the speed was updated.
                    if (DialogResult.OK == oSpeedEditor.ShowDialog())
                    {
                        MotionObj.Speed = oSpeedEditor.Speed;
                    }
                }
                else // Raise property change 
                {
                    CApGalleTorSpeed origSpeed = MotionObj.Speed;
                    MotionObj.Speed = null;
                    MotionObj.Speed = origSpeed;
                }
            }
            else
            {
                // A chosen name may carry a module prefix in nomenclature view, so it is stripped
                // before a new speed object is created from the bare name; this replaces any
                // custom speed values.
                string sSpeedDataName = CApGalleTorData.StripOffModuleName(sNewValue);
                CApGalleTorSpeed newSpeed = new CApGalleTorSpeed(sSpeedDataName);
                MotionObj.Speed = newSpeed;
            }
        }

        /// <summary>
        /// The tool was changed, update the ABB RAPID instance
        /// </summary>
        /// <param name="sNewValue"></param>
        internal void ToolValueChanged(string sNewValue)
        {
            if (null == MotionObj)
            {
                return;
            }
            // An empty choice clears only the tool name; no attachment is updated in that case.
            if (null == sNewValue || string.Empty == sNewValue)
            {
                MotionObj.ToolDataName = null;
                return;
            }

            // The name is stored before the lookup, so an unknown tool name is still kept on the
            // object.
            string sNewToolName = CApGalleTorData.StripOffModuleName(sNewValue);
            MotionObj.ToolDataName = sNewToolName;

            CApGalleTorToolData oNewToolData = Robot.GetToolDataByName(sNewToolName);
            if (null != oNewToolData)
            {
                // Only tools whose RobotHold is false update the object's attachment.
                if (!oNewToolData.RobotHold)
                {
                    MotionObj.UpdateAttachment(oNewToolData);
                }
            }
        }
        
        /// <summary>
        /// The wobj was changed, update the ABB RAPID instance
        /// </summary>
        /// <param name="sNewValue"></param>
        internal void WobjValueChanged(string sNewValue)
        {
            if (null == MotionObj)
            {
                return;
            }
            if (null == sNewValue || string.Empty == sNewValue)
            {
                MotionObj.WobjDataName = null;
                return;
            }

            // As with tools, the stripped name is stored even when no matching work object exists.
            string sNewWobjName = CApGalleTorData.StripOffModuleName(sNewValue);
            MotionObj.WobjDataName = sNewWobjName;
            
            CApGalleTorWobjData oNewWobjData = Robot.GetWobjDataByName(sNewWobjName);
            if (null != oNewWobjData)
            {
                // The attachment follows the work object when it is robot-held or when UfProg is
                // false; otherwise only the name changes.
                if (oNewWobjData.RobotHold || !oNewWobjData.UfProg)
                {
                    MotionObj.UpdateAttachment(oNewWobjData);
                }
            }
        }

        /// <summary>
        /// The zone was changed, update the ABB RAPID instance
        /// </summary>
        /// <param name="sNewValue"></param>
        internal void ZoneValueChanged(string sNewValue)
        {
            if (null == MotionObj)
            {
                return;
            }
            if (null == sNewValue || string.Empty == sNewValue)
            {
                MotionObj.Zone = null;
                return;
            }
            // Same pattern as speed: "More..." opens a zone dialog seeded with the current zone,
            // and the result is applied only on OK.
            if (sNewValue == "More...")
            {
                // Open the zone editor
                CUiGalleTorZoneEditor oZoneEditor =
                    new CUiGalleTorZoneEditor(m_app, MotionObj.Zone);
                if (null != oZoneEditor)
                {
                    // Check whether the zone was updated.
                    if (DialogResult.OK == oZoneEditor.ShowDialog())
                    {
                        MotionObj.Zone = oZoneEditor.Zone;
                    }
                }
                else // Raise property change 
                {
                    CApGalleTorZone origZone = MotionObj.Zone;
                    MotionObj.Zone = null;
                    MotionObj.Zone = origZone;
                }
            }
            else
            {
                // A chosen name creates a new zone object from the stripped name, dropping any
                // custom zone values.
                string sZoneName = CApGalleTorData.StripOffModuleName(sNewValue);
                CApGalleTorZone newZone = new CApGalleTorZone(sZoneName);
                MotionObj.Zone = newZone;
            }
        }

        /// <summary>
        /// The load data was changed, update the ABB RAPID instance
        /// </summary>
        /// <param name="sNewValue"></param>
        internal void LoadValueChanged(string sNewValue)
        {
            if (null == MotionObj)
            {
                return;
            }
            if (null == sNewValue || string.Empty == sNewValue)
            {
                MotionObj.LoadDataName = null;
                return;
            }

            // Unlike tool and work object, a load change stores only the name and touches no
            // attachment.
            string sLoadDataName = CApGalleTorData.StripOffModuleName(sNewValue);
            MotionObj.LoadDataName = sLoadDataName;
        }

        /// <summary>
        /// The storage type was changed, update the ABB RAPID instance
        /// </summary>
        /// <param name="sNewValue"></param>
        internal void StorageTypeValueChanged(string sNewValue)
        {
            // Both casts are tried independently; a null MotionObj fails both, so no null check is
            // needed.
            CApGalleTorLocation oLocation = MotionObj as CApGalleTorLocation;
            if (null != oLocation)
            {
                // A null choice resets the storage type to UNDEFINED, which the inline test in
                // GetLocNameRepresentation then resolves through DefaultStorageType.
                if (null == sNewValue)
                {
                    oLocation.StorageType = EnumGalleTorDataDeclarationRange.UNDEFINED;
                }
                else
                {
                    // The description text shown in the combo is mapped back to the enum, so the
                    // combo labels must stay the descriptions from
                    // COlpUtilMisc.GetAllDescriptions.
                    oLocation.StorageType = (EnumGalleTorDataDeclarationRange)COlpUtilMisc.GetEnumFromDescription(typeof(EnumGalleTorDataDeclarationRange), sNewValue);
                }
            }

            CApGalleTorRoboticOperation oOperation = MotionObj as CApGalleTorRoboticOperation;
            if (null != oOperation)
            {
                if (null == sNewValue)
                {
                    oOperation.OperationStorageType = EnumGalleTorOperationStorageType.UNDEFINED;
                }
                else
                {
                    // Same description-to-enum mapping for operations, using the operation storage
                    // enum.
                    oOperation.OperationStorageType = (EnumGalleTorOperationStorageType)COlpUtilMisc.GetEnumFromDescription(typeof(EnumGalleTorOperationStorageType), sNewValue);
                }
            }
        }

        /// <summary>
        /// Retrieves the items in the combo for a given column.
        /// </summary>
        /// <param name="columnHeader">The header of the column in the table</param>
        /// <returns>The items in the combo for the given column</returns>
        public override string[] GetComplexComboItems(string columnHeader)
        {
            // Builds the choices for one column; a column that ends up with no items, including an
            // unknown header or a missing object, falls back to the base editor's list.
            StringCollection comboItems = new StringCollection();
            CApGalleTorLocation oLocation = MotionObj as CApGalleTorLocation;
            CApGalleTorRoboticOperation oOperation = MotionObj as CApGalleTorRoboticOperation;
            switch (columnHeader)
            {
                case "Flags":
                    {
                        if (MotionObj == null)
                        {
                            break; // do nothing
                        }
                        // Flag choices toggle: a set flag is offered in its " (clear)" form, an
                        // unset one in its plain form, and FlagsValueChanged applies either. For a
                        // weld with InPos TRUE on a non-servo gun with NoConc UNDEFINED and gun
                        // state OPEN the items are \InPos (clear), \NoConc and \Retract (clear).
                        if (MotionObj.IsVia)
                        {
                            if (EnumOlpUtilBool.TRUE == MotionObj.ConcFlag)
                            {
                                comboItems.Add("\\Conc (clear)");
                            }
                            else
                            {
                                comboItems.Add("\\Conc");
                            }
                        }
                        else if (MotionObj.IsWeld)
                        {
                            // Here a weld flag counts as set whenever it is not UNDEFINED, while
                            // GetFlagsRepresentation shows it only when it is TRUE.
                            if (MotionObj.InPosFlag == EnumOlpUtilBool.UNDEFINED)
                            {
                                comboItems.Add("\\InPos");
                            }
                            else
                            {
                                comboItems.Add("\\InPos (clear)");
                            }
                            if (!MotionObj.IsActiveGunAServoGun)
                            {
                                if (MotionObj.NoConcFlag == EnumOlpUtilBool.UNDEFINED)
                                {
                                    comboItems.Add("\\NoConc");
                                }
                                else
                                {
                                    comboItems.Add("\\NoConc (clear)");
                                }
                                if (EnumOlpUtilSwGunState.OPEN == MotionObj.SwGunState)
                                {
                                    comboItems.Add("\\Retract (clear)");
                                }
                                else
                                {
                                    comboItems.Add("\\Retract");
                                }
                            }
                            else
                            {
                                // Servo guns get only a Conc choice besides InPos.
                                if (MotionObj.ConcFlag == EnumOlpUtilBool.UNDEFINED)
                                {
                                    comboItems.Add("\\Conc");
                                }
                                else
                                {
                                    comboItems.Add("\\Conc (clear)");
                                }
                            }
                        }
                        else if (MotionObj.IsSeam &&
                                 ((int)MotionObj.Process == 1002 || (int)MotionObj.Process == 1001)) // LaserWelding or ArcWelding
                        {
                            // Only seams with process value 1001 or 1002 get a Corr choice, the
                            // same test GetFlagsRepresentation uses.
                            if (EnumOlpUtilBool.TRUE == MotionObj.CorrFlag)
                            {
                                comboItems.Add("\\Corr (clear)");
                            }
                            else
                            {
                                comboItems.Add("\\Corr");
                            }
                        }
                        break;
                    }
                case "Motion Type":
                    {
                        if (null != MotionObj)
                        {
                            // Customized objects get the supported types of their process type,
                            // others the role-based list; an empty result falls back to the base
                            // list.
                            if ((MotionObj.IsCustomized))
                            {
                                comboItems = GetCustomizedMotionTypeComboItems(MotionObj.CustomizedProcessType);
                            }
                            else
                            {
                                comboItems = GetMotionTypeComboItems();
                            }
                        }
                        break;
                    }
                case "Speed Data":
                    {
                        comboItems = Robot.GetAllAvailableSpeedDataNames();
                        // The empty first entry lets the user clear the value; SpeedValueChanged
                        // treats it as removing the speed.
                        comboItems.Insert(0, string.Empty);
                        // "More..." makes SpeedValueChanged open the speed dialog instead of
                        // naming speed data.
                        comboItems.Add("More...");
                        break;
                    }
                case "Tool Data":
                    {
                        comboItems = Robot.GetAllAvailableToolDataNames();
                        // When a work object is set and found, the tool list is replaced by one
                        // filtered on the negation of the work object's RobotHold, so the tools
                        // offered depend on the current work object.
                        if (null != MotionObj && null != MotionObj.WobjDataName)
                        {
                            CApGalleTorWobjData oWobjData = Robot.GetWobjDataByName(MotionObj.WobjDataName);
                            if (null != oWobjData)
                            {
                                comboItems = Robot.GetAllAvailableToolDataNamesByRobotHold(!oWobjData.RobotHold);
                            }
                        }
                        comboItems.Insert(0, string.Empty);
                        break;
                    }
                case "Wobj Data":
                    {
                        // The work object list is filtered the same way, by the negated RobotHold
                        // of the current tool.
                        comboItems = Robot.GetAllAvailableWobjDataNames();
                        if (null != MotionObj && null != MotionObj.ToolDataName)
                        {
                            CApGalleTorToolData oToolData = Robot.GetToolDataByName(MotionObj.ToolDataName);
                            if (null != oToolData)
                            {
                                comboItems = Robot.GetAllAvailableWobjDataNamesByRobotHold(!oToolData.RobotHold);
                            }
                        }
                        comboItems.Insert(0, string.Empty);
                        break;
                    }
                case "Zone Data":
                    {
                        // Zone items end up as an empty entry, the zone names, then "More...", the
                        // same order as for speed.
                        comboItems = Robot.GetAllAvailableZoneDataNames();
                        comboItems.Add("More...");
                        comboItems.Insert(0, string.Empty);
                        break;
                    }
                case "Load Data":
                    {
                        comboItems = Robot.GetAllAvailableLoadDataNames();
                        comboItems.Insert(0, string.Empty);
                        break;
                    }
                case "Storage Type":
                    {
                        // Locations and operations offer different storage enums; any other object
                        // gets an empty list and therefore the base list.
                        if (null != oLocation)
                        {
                            comboItems = COlpUtilMisc.GetAllDescriptions(typeof(EnumGalleTorDataDeclarationRange));
                        }
                        else if (null != oOperation)
                        {
                            comboItems = COlpUtilMisc.GetAllDescriptions(typeof(EnumGalleTorOperationStorageType));
                        }
                        break;
                    }
                case C_STR_MECHANICAL_UNIT:
                    {
                        // Names of the robot's mechanical units; a null array leaves the list
                        // empty.
                        CApGalleTorMechanicalUnit[] mus = Robot.MechanicalUnitHandler.MechanicalUnits;
                        if (mus != null)
                        {
                            foreach (CApGalleTorMechanicalUnit mu in mus)
                            {
                                comboItems.Add(mu.Name);
                            }
                        }
                        break;
                    }
                default:
                    break;
            }

            if (comboItems.Count > 0)
            {
                // Unless nomenclature is shown, remove the module name from the complex data
                if ((columnHeader == "Speed Data") || (columnHeader == "Tool Data") || (columnHeader == "Wobj Data") || (columnHeader == "Zone Data") || (columnHeader == "Load Data"))
                {
                    // Outside nomenclature view each entry is shown without its module name; the
                    // value handlers apply the same stripping to whatever is chosen.
                    if (TxOlpCommandLayerRepresentation.NOMENCLATURE != LayerRepresentation)
                    {
                        for (int i = 0; i < comboItems.Count; i++)
                        {
                            comboItems[i] = CApGalleTorData.StripOffModuleName(comboItems[i]);
                        }
                    }
                }
                // The StringCollection is copied into an array because the overridden method
                // returns string[].
                string[] comboItemsArray = new string[comboItems.Count];
                comboItems.CopyTo(comboItemsArray, 0);
                return comboItemsArray;
            }
            return base.GetComplexComboItems(columnHeader);
        }

        /// <summary>
        /// Retrieves the representation for a given column.
        /// </summary>
        /// <param name="columnHeader">The header of the column in the table</param>
        /// <returns>The representation for the given column</returns>
        public override string GetComplexRepresentation(string columnHeader)
        {
            // Header strings must match those in GetComplexComboItems and OnComplexValueChanged;
            // the payload and mechanical unit headers use the shared constants.
            switch (columnHeader)
            {
                case "Flags":
                    {
                        return GetFlagsRepresentation();
                    }
                case "Motion Type":
                    {
                        return GetMotionTypeRepresentation();
                    }
                case "Speed Data":
                    {
                        return GetSpeedRepresentation();
                    }
                case "Tool Data":
                    {
                        return GetToolRepresentation();
                    }
                case "Wobj Data":
                    {
                        return GetWobjRepresentation();
                    }
                case "Zone Data":
                    {
                        return GetZoneRepresentation();
                    }
                case "Load Data":
                    {
                        return GetLoadRepresentation();
                    }
                case "Gun Compensation Offset Z":
                    {
                        return GetGunCompensationOffsetZRepresentation();
                    }
                case "Storage Type":
                    {
                        return GetStorageTypeRepresentation();
                    }
                case C_STR_MECHANICAL_UNIT:
                    {
                        return GetMechanicalUnitRepresentation();
                    }
                case C_STR_PAYLOAD_IN_WRIST:
                    {
                        return GetPayloadsInWristCoordsRepresentation();
                    }
                default:
                    {
                        return base.GetComplexRepresentation(columnHeader);
                    }
            }
        }

        /// <summary>
        /// The value of the column has changed, update the RAPID instance
        /// </summary>
        /// <param name="columnHeader">The heading of the column</param>
        /// <param name="sNewValue">The new value as a string</param>
        /// <returns>True if the value has been updated, false otherwise</returns>
        public override bool OnComplexValueChanged(string columnHeader, string sNewValue)
        {
            // Each header handled here returns true after its handler runs, even when the handler
            // ignored the value because no motion object is set; other headers, including the
            // mechanical unit and payload columns, are left to the base editor.
            switch (columnHeader)
            {
                case "Flags":
                    {
                        FlagsValueChanged(sNewValue);
                        return true;
                    }
                case "Motion Type":
                    {
                        MotionTypeValueChanged(sNewValue);
                        return true;
                    }
                case "Speed Data":
                    {
                        SpeedValueChanged(sNewValue);
                        return true;
                    }
                case "Tool Data":
                    {
                        ToolValueChanged(sNewValue);
                        return true;
                    }
                case "Wobj Data":
                    {
                        WobjValueChanged(sNewValue);
                        return true;
                    }
                case "Zone Data":
                    {
                        ZoneValueChanged(sNewValue);
                        return true;
                    }
                case "Load Data":
                    {
                        LoadValueChanged(sNewValue);
                        return true;
                    }
                case "Storage Type":
                    {
                        StorageTypeValueChanged(sNewValue);
                        return true;
                    }
                default:
                    {
                        return base.OnComplexValueChanged(columnHeader, sNewValue);
                    }
            }
        }

        /// <summary>
        /// Returns the lowest value for the given column.
        /// </summary>
        /// <param name="columnHeader">The column name.</param>
        /// <returns>The value for the column.</returns>
        public override double GetComplexMinRange(string columnHeader)
        {
            // Bounds the payload flag cell to 0..1, matching the "0" and "1" text from
            // GetPayloadsInWristCoordsRepresentation.
            if (columnHeader == C_STR_PAYLOAD_IN_WRIST)
            {
                return 0;
            }

            return base.GetComplexMinRange(columnHeader);
        }

        /// <summary>
        /// Returns the Highest value for the given column.
        /// </summary>
        /// <param name="columnHeader">The column name.</param>
        /// <returns>The value for the column.</returns>
        public override double GetComplexMaxRange(string columnHeader)
        {
            // The upper bound 1 is the value shown when the payload flag is TRUE.
            if (columnHeader == C_STR_PAYLOAD_IN_WRIST)
            {
                return 1;
            }

            return base.GetComplexMaxRange(columnHeader);
        }
        #endregion //Implementation
    }
}
