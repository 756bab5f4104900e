/*
 * Supplies the values, drop-down choices, numeric limits and edit handlers for ABB process columns
 * of the path editor (seam, weld, weave, bead, trigg, gun, spot, weld program number and comment)
 * for the currently selected motion object. Each request carries a column header string:
 * GetComplexRepresentation routes it to a per-column Get...Representation method,
 * GetComplexComboItems builds the choices, GetComplexMinRange and GetComplexMaxRange bound the
 * numeric columns, and OnComplexValueChanged routes the user's pick to a private ...ValueChanged
 * setter that writes it back to the motion object. A column that does not apply to the current
 * object or process shows a blank placeholder, and headers not handled here fall through to the
 * base class. Paint triggers on locations get their own applicator and axis-coordinate menu and
 * dialogs.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using System.Windows.Forms;

using Tecnomatix.Engineering;
using Tecnomatix.Engineering.Olp;

using TxEuOlpUtil;
using TxEuGalleTor.Common;

namespace TxEuGalleTor.OlpEditor
{
    /// <summary>
    /// This class is the process parameters editor for the Abb Motion Command.
    /// </summary>
    public class CApGalleTorProcessParametersEditor : COlpUtilProcessParametersEditor
    {
        /// <summary>
        /// Limits reported for the "Bead Distance" column by GetComplexMinRange and
        /// GetComplexMaxRange; the range runs both sides of zero, so negative distances are
        /// accepted.
        /// </summary>
        private const double C_DOUBLE_BEAD_DIST_MIN = -999d;
        private const double C_DOUBLE_BEAD_DIST_MAX = 999d;
        /// <summary>
        /// Limits for the "Weld Program Number" column; the lower bound of 1 keeps zero and
        /// negative numbers out of the offered range.
        /// </summary>
        private const double C_DOUBLE_WELD_PROGRAM_NUMBER_MIN = 1d;
        private const double C_DOUBLE_WELD_PROGRAM_NUMBER_MAX = 9999999d;

        /// <summary>
        /// These menu texts both build the paint-trigger drop-down in GetTriggerComplexComboItems
        /// and are matched as case labels in PaintTriggerValueChanged, so the text the user picks
        /// must equal these strings exactly to be handled here.
        /// </summary>
        private const string C_STR_TRIGGER_SET_APPLICATOR = "Set Applicator...";
        private const string C_STR_TRIGGER_EDIT_APPLICATOR = "Edit Applicator...";
        private const string C_STR_TRIGGER_CLEAR_APPLICATOR = "Clear Applicator...";
        private const string C_STR_TRIGGER_EDIT_AXIS_COORDINATE = "Edit Axis Coordinate...";
        private const string C_STR_TRIGGER_APPLICATOR = "Applicator";
        /// <summary>
        /// Label format for the axis-coordinate dialog; {0} is filled with the trigger's event
        /// axis, so axis 2 gives "Axis 2".
        /// </summary>
        private const string C_STR_TRIGGER_AXIS = "Axis {0}";
        /// <summary>
        /// Upper bound of the applicator dialog; its lower bound is set to 1 where the dialog is
        /// built.
        /// </summary>
        private const int C_INT_TRIGGER_APPLICATOR_MAX = 999;

        /// <summary>
        /// Header of the comment column, matched in both GetComplexRepresentation and
        /// OnComplexValueChanged; it is internal so other classes in the assembly can use the same
        /// header text.
        /// </summary>
        internal const string C_STR_COMMENT_PARAM_NAME = "Comment";

        /// <summary>
        /// All state comes from the base class; the properties below read m_motionObj and m_app on
        /// every call, so they always reflect the current selection.
        /// </summary>
        public CApGalleTorProcessParametersEditor(COlpUtilOperationEditor app)
            : base(app)
        {
        }

        /// <summary>
        /// Returns a pointer to the motion object. We return this object if the type matches the required interface - null otherwise
        /// </summary>
        private IApGalleTorMotionParametrizableObjectWithCommands MotionObj
        {
            get
            {
                // The as-cast yields null when the selected object lacks this interface, which is
                // why the methods below test MotionObj for null before touching it.
                return m_motionObj as IApGalleTorMotionParametrizableObjectWithCommands;
            }
        }

        /// <summary>
        /// Returns a pointer to the ABB Robot.
        /// </summary>
        private CApGalleTorRobot Robot
        {
            get
            {
                // The cast to COlpUtilApplicationLayer is a direct cast and throws if m_app is of
                // another type; the final as-cast yields null when the robot system is not a
                // CApGalleTorRobot.
                return ((COlpUtilApplicationLayer)m_app).RobotSystem as CApGalleTorRobot;
            }
        }

        //----------------------------------------------
        // Common Function Overrides
        //----------------------------------------------

        public virtual string GetBeadDistanceRepresentation()
        {
            // A value is shown only for a seam that is not a robotic operation and whose process
            // is BEAD; a seam with process WELD_SEAM, for example, gets the blank placeholder.
            if (this.MotionObj == null || this.MotionObj is COlpUtilRoboticOperation)
            {
                return "             "; // placeholder for our column
            }

            else if (this.MotionObj.IsSeam == false)
            {
                return "             "; // placeholder for our column
            }

            else if (this.MotionObj.Process != EnumOlpUtilProcess.BEAD)
            {
                return "             "; // placeholder for our column
            }
           
            else
            {
                // The distance is formatted through COlpUtilMisc.DoubleToString.
                return COlpUtilMisc.DoubleToString(this.MotionObj.BeadDistance);
            }
        }

        public virtual string GetGunNumberRepresentation()
        {
            // Unlike most other columns, this one returns null rather than the blank placeholder
            // when there is nothing to show, and it applies no operation, weld or process test.
            if (this.MotionObj == null)
            {
                return null;
            }

            // check if this is not defined
            if (this.MotionObj.GunNumber == COlpUtilMisc.C_INT_UNINITIALIZED)
            {
                return null;
            }
           
            else
            {
                return this.MotionObj.GunNumber.ToString();
            }
        }
                
        public virtual string GetGunRepresentation()
        {
            // Gun data is shown only for a weld object whose process is arc weld, spot weld,
            // plasma cut or laser weld/cut; a stud weld, for example, falls through to the
            // placeholder.
            if (MotionObj == null || this.MotionObj is COlpUtilRoboticOperation)
            {
                return "             "; // placeholder for our column
            }

            else if (this.MotionObj.IsWeld == false)
            {
                return "             "; // placeholder for our column
            }

            else if ((this.MotionObj.Process != EnumOlpUtilProcess.ARC_WELD) &&
                     (this.MotionObj.Process != EnumOlpUtilProcess.SPOT_WELD) &&
                     (this.MotionObj.Process != EnumOlpUtilProcess.PLASMA_CUT) &&
                     (this.MotionObj.Process != EnumOlpUtilProcess.LASER_WELD_CUT))
            {
                return "             "; // placeholder for our column
            }

            else
            {
                return MotionObj.GunDataName;
            }
        }

        public string GetBeadDataRepresentation()
        {
            // A seam shows bead data when its process is BEAD or when it is customized; a
            // customized seam therefore also shows seam, weld and weave data regardless of its
            // process.
            if (this.MotionObj == null || this.MotionObj is COlpUtilRoboticOperation)
            {
                return "             "; // placeholder for our column
            }

            else if (this.MotionObj.IsSeam == false)
            {
                return "             "; // placeholder for our column
            }

            else if ((this.MotionObj.Process != EnumOlpUtilProcess.BEAD) &&
                     (MotionObj.IsCustomized == false))
            {
                return "             "; // placeholder for our column
            }
           
            else
            {
                return MotionObj.BeadDataName;
            }
        }

        public string GetTriggDataRepresentation()
        {
            // Same tests as the bead distance column, with one more: a controller older than RW50
            // also gets the blank placeholder.
            if (this.MotionObj == null || this.MotionObj is COlpUtilRoboticOperation)
            {
                return "             "; // placeholder for our column
            }

            else if (this.MotionObj.IsSeam == false)
            {
                return "             "; // placeholder for our column
            }

            else if (this.MotionObj.Process != EnumOlpUtilProcess.BEAD)
            {
                return "             "; // placeholder for our column
            }

            else if (this.Robot.ControllerVersion < EnumGalleTorControllerVersion.RW50)
            {
                return "             ";
            }

            else
            {
                return MotionObj.TriggDataName;
            }
        }

        public string GetSeamDataRepresentation()
        {
            // Seam, weld and weave data share one rule: a seam with process WELD_SEAM, or any
            // customized seam.
            if (this.MotionObj == null || this.MotionObj is COlpUtilRoboticOperation)
            {
                return "             "; // placeholder for our column
            }

            else if (this.MotionObj.IsSeam == false)
            {
                return "             "; // placeholder for our column
            }

            else if ((this.MotionObj.Process != EnumOlpUtilProcess.WELD_SEAM) &&
                     (MotionObj.IsCustomized == false))
            {
                return "             "; // placeholder for our column
            }

            else
            {
                return MotionObj.SeamDataName;
            }
        }

        public string GetWeldDataRepresentation()
        {
            if (this.MotionObj == null || this.MotionObj is COlpUtilRoboticOperation)
            {
                return "             "; // placeholder for our column
            }

            else if (this.MotionObj.IsSeam == false)
            {
                return "             "; // placeholder for our column
            }

            else if ((this.MotionObj.Process != EnumOlpUtilProcess.WELD_SEAM) &&
                     (MotionObj.IsCustomized == false))
            {
                return "             "; // placeholder for our column
            }

            else
            {
                return MotionObj.WeldDataName;
            }
        }

        public string GetWeaveDataRepresentation()
        {
            if (this.MotionObj == null || this.MotionObj is COlpUtilRoboticOperation)
            {
                return "             "; // placeholder for our column
            }

            else if (this.MotionObj.IsSeam == false)
            {
                return "             "; // placeholder for our column
            }

            else if ((this.MotionObj.Process != EnumOlpUtilProcess.WELD_SEAM) &&
                     (MotionObj.IsCustomized == false))
            {
                return "             "; // placeholder for our column
            }

            else
            {
                return MotionObj.WeaveDataName;
            }
        }

        public override string GetProcessRepresentation()
        {
            // A seam reports its CntProcess text in place of the base representation; non-seam
            // objects use the base result.
            if (MotionObj == null)
            {
                return null;
            }

            else if (this.MotionObj.IsSeam == true)
            {
                return MotionObj.CntProcess;
            }
                     
            else
            {
                return base.GetProcessRepresentation();
            }
        }
                
        public virtual string GetSpotRepresentation()
        {
            // Spot data applies only to a weld object whose process is arc weld or spot weld.
            if (MotionObj == null || this.MotionObj is COlpUtilRoboticOperation)
            {
                return "             "; // placeholder for our column
            }

            else if (this.MotionObj.IsWeld == false)
            {
                return "             "; // placeholder for our column
            }

            else if ((this.MotionObj.Process != EnumOlpUtilProcess.ARC_WELD) &&
                          (this.MotionObj.Process != EnumOlpUtilProcess.SPOT_WELD))
            {
                return "             "; // placeholder for our column
            }

            // see if there are any spot data definition at all
            else if (Robot.GetAllAvailableSpotDataNames().Count == 0)
            {
                return ""; // we are using the empty representation
            }

            else
            {
                return MotionObj.SpotDataName;
            }
        }

        public virtual string GetWeldProgramNumberRepresentation()
        {
            // Only a stud weld shows a program number; an unset number (the C_INT_UNINITIALIZED
            // sentinel) gives null, and any other number is printed with ToString.
            if (MotionObj == null || this.MotionObj is COlpUtilRoboticOperation)
            {
                return "             "; // placeholder for our column
            }

            else if ((this.MotionObj.IsWeld == false) ||
                          (this.MotionObj.Process != EnumOlpUtilProcess.STUD_WELD))
            {
                return "             "; // placeholder for our column
            }

            // check if this is not defined
            else if (MotionObj.WeldProgramNumber == COlpUtilMisc.C_INT_UNINITIALIZED)
            {
                return null;
            }

            else
            {
                return MotionObj.WeldProgramNumber.ToString();
            }
        }

        public string GetCommentRepresentation()
        {
            // Robotic operations and locations stored INLINE get the placeholder; any other motion
            // object, including one that is not a CApGalleTorLocation, shows its Comment.
            if (this.MotionObj == null || (this.MotionObj is COlpUtilRoboticOperation))
            {
                return "             "; // placeholder for our column
            }
            // Starting at UNDEFINED means an object that is not a location can never take the
            // INLINE branch.
            EnumGalleTorDataDeclarationRange storage = EnumGalleTorDataDeclarationRange.UNDEFINED;
            CApGalleTorLocation loc = MotionObj as CApGalleTorLocation;
            if (loc != null)
            {
                storage = loc.StorageType;
            }
            
            if (storage == EnumGalleTorDataDeclarationRange.INLINE)
            {
                return "             ";
            }
            return MotionObj.Comment;
        }

   
        /// <summary>
        /// Builds the choice list for one header. If the list ends up non-empty it is copied to an
        /// array, with the module part of data names stripped outside the Command layer view; an
        /// empty list falls back to the base class.
        /// </summary>
        public override string[] GetComplexComboItems(string columnHeader)
        {
            // build a list of the items
            StringCollection items = new StringCollection();
            // With no motion object, null is returned before any list is built and the base class
            // is not consulted.
            if (this.MotionObj == null)
            {
                return null;
            }

            // add the right set
            switch (columnHeader)
            {
                case "Gun Number":

                    // Only via objects are offered gun numbers, listed from 1 up to
                    // Robot.MaxGunNumber; a MaxGunNumber of 3 gives "1", "2" and "3", while a
                    // value below 1 leaves the list empty and the base class answers.
                    if (this.MotionObj.IsVia == true)
                    {
                        int gunNr = 1;
                        while (gunNr <= Robot.MaxGunNumber)
                        {
                            items.Add(String.Format("{0}", gunNr));
                            ++gunNr;
                        }
                    }
                    break;

                case "Gun Data":

                    if (this.MotionObj.IsWeld == true)
                    {
                        // The robot's list of gun data names replaces the empty list; objects that
                        // are not welds keep the empty list and fall through to the base class.
                        items = Robot.GetAllAvailableGunDataNames();
                    }
                    break;

                case "Spot Data":

                    if (this.MotionObj.IsWeld == true)
                    {
                        items = Robot.GetAllAvailableSpotDataNames();
                    }
                    break;

                case "Bead Data":

                    if ((this.MotionObj.Process == EnumOlpUtilProcess.BEAD) ||
                        ((this.MotionObj.IsSeam == true) && (this.MotionObj.IsCustomized)))
                    {
                        items = Robot.GetAllAvailableBeadDataNames();
                    }
                    break;

                case "Trigg Data":

                    // No process or seam test is applied here, so every motion object is offered
                    // trigg data together with the leading empty entry.
                    items = Robot.GetAllAvailableTriggDataNames();
             
                    // we allow the user to clear this value out by making the first value an empty string
                    items.Insert(0, "");
                    break;

                case "Seam Data":

                    if ((this.MotionObj.Process == EnumOlpUtilProcess.WELD_SEAM) ||
                        ((this.MotionObj.IsSeam == true) && (this.MotionObj.IsCustomized)))
                    {
                        items = Robot.GetAllAvailableSeamDataNames();
                    }
                    break;

                case "Weld Data":

                    if ((this.MotionObj.Process == EnumOlpUtilProcess.WELD_SEAM) ||
                        ((this.MotionObj.IsSeam == true) && (this.MotionObj.IsCustomized)))
                    {
                        items = Robot.GetAllAvailableWeldDataNames();
                    }
                    break;

                case "Weave Data":

                    if ((this.MotionObj.Process == EnumOlpUtilProcess.WELD_SEAM) ||
                        ((this.MotionObj.IsSeam == true) && (this.MotionObj.IsCustomized)))
                    {
                        items = Robot.GetAllAvailableWeaveDataNames();
                    }

                    // Weave is optional for RW5
                    if (Robot.ControllerVersion >= EnumGalleTorControllerVersion.RW50)
                    {
                        items.Add(String.Empty);
                    }
                    break;

                default:
                    // A header of the form "CustomData:<type>" or "CustomData:<type>:<suffix>" is
                    // cut at its last colon to get the type name; "CustomData:a:b:c" gives type
                    // "a:b", and "CustomData:a" gives "a". The list starts with an empty entry, so
                    // such a header never falls back to the base class.
                    if (columnHeader.StartsWith("CustomData:"))
                    {
                        String str = columnHeader.Substring("CustomData:".Length);
                        int i = str.LastIndexOf(':');
                        if (i < 0)
                            i = str.Length;
                        String pDataTypeName = str.Substring(0, i);
                        CApGalleTorCustomData[] cds = Robot.GetCustomDataByDataTypeName(pDataTypeName);
                        items.Add("");
                        if (cds != null)
                            foreach (CApGalleTorCustomData cd in cds)
                            {
                                items.Add(cd.Name);
                            }
                    }
                    break;
            }

            // make sure we have something
            if (items.Count > 0)
            {
                // convert the stringCollection to an array
                String[] retVals = new string[items.Count];
                items.CopyTo(retVals, 0);

                // strip off unique part of names dependent on layer representation
                switch (columnHeader)
                {
                    case "Gun Data":
                    case "Spot Data":
                    case "Bead Data":
                    case "Trigg Data":
                    case "Seam Data":
                    case "Weld Data":
                    case "Weave Data":
                        // The module part is stripped only for these data-name columns and only
                        // when the layer is not shown as Command; gun numbers and custom data
                        // names are returned as they are.
                        if (LayerRepresentation != TxOlpCommandLayerRepresentation.Command)
                        {
                            for (int i = 0; i < retVals.Length; i++)
                            {
                                retVals[i] = CApGalleTorData.StripOffModuleName(retVals[i]);
                            }
                        }
                        break;
                    // Nothing to strip off for these representations
                    default:
                        break;
                }

                return retVals;
            }

            // Reached only with an empty list, for example "Gun Data" on a non-weld object or an
            // unknown header.
            return base.GetComplexComboItems(columnHeader);
        }

        /// <summary>
        /// Only bead distance and weld program number have their own limits; every other header
        /// uses the base class limits.
        /// </summary>
        public override double GetComplexMinRange(string columnHeader)
        {
            switch (columnHeader)
            {
                case "Bead Distance":
                    return C_DOUBLE_BEAD_DIST_MIN;

                case "Weld Program Number":
                    return C_DOUBLE_WELD_PROGRAM_NUMBER_MIN;
            }
            return base.GetComplexMinRange(columnHeader);
        }

        public override double GetComplexMaxRange(string columnHeader)
        {
            switch (columnHeader)
            {
                case "Bead Distance":
                    return C_DOUBLE_BEAD_DIST_MAX;

                case "Weld Program Number":
                    return C_DOUBLE_WELD_PROGRAM_NUMBER_MAX;
            }
            return base.GetComplexMaxRange(columnHeader);
        }
                
        /// <summary>
        /// This allows us to return a representation of this value for the given column
        /// </summary>
        /// <param name="columnHeader">The column header that describes the value</param>
        /// <returns>The string representation for the value, if any</returns>
        public override string GetComplexRepresentation(string columnHeader)
        {
            // These headers match the cases in OnComplexValueChanged, so a column displayed here
            // can also be edited there.
            switch (columnHeader)
            {
                case "Seam Data": return GetSeamDataRepresentation();
                case "Weld Data": return GetWeldDataRepresentation();
                case "Weave Data": return GetWeaveDataRepresentation();
                case "Bead Data": return GetBeadDataRepresentation();
                case "Bead Distance": return GetBeadDistanceRepresentation();
                case "Trigg Data": return GetTriggDataRepresentation();
                case "Gun Number": return GetGunNumberRepresentation();
                case "Gun Data": return GetGunRepresentation();
                case "Spot Data": return GetSpotRepresentation();
                case "Weld Program Number": return GetWeldProgramNumberRepresentation();
                case C_STR_COMMENT_PARAM_NAME: return GetCommentRepresentation();
                default: return base.GetComplexRepresentation(columnHeader);
            }
        }
        public override string GetGunStateRepresentation()
        {
            // The gun state column is blanked for weld objects; all other objects use the base
            // representation.
            if (this.MotionObj != null && this.MotionObj.IsWeld == true)
            {
                return "             "; // placeholder for our column
            }

            else
            {
                return base.GetGunStateRepresentation();
            }
        }

        
        /// <summary>
        /// This function is called when the user makes a selection of 1 of our complex values.
        /// For ABB Robots, this function takes the current selection from the combo box and sets it to the operation.
        /// </summary>
        /// <param name="columnHeader">the field type that was selected</param>
        /// <param name="sNewValue">the new value in SI units</param>
        public override bool OnComplexValueChanged(string columnHeader, string sNewValue)
        {
            // Every header handled here returns true once its setter has run, even when the setter
            // returns early for lack of a motion object; Bead Distance is converted with
            // StringToDouble before it is stored.
            switch (columnHeader)
            {
                case "Seam Data":
                    SeamDataValueChanged(sNewValue);
                    return true;

                case "Weld Data":
                    WeldDataValueChanged(sNewValue);
                    return true;

                case "Weave Data":
                    WeaveDataValueChanged(sNewValue);
                    return true;

                case "Bead Data":
                    BeadDataValueChanged(sNewValue);
                    return true;

                case "Bead Distance":
                    BeadDistanceValueChanged(COlpUtilMisc.StringToDouble(sNewValue));
                    return true;

                case "Trigg Data":
                    TriggDataValueChanged(sNewValue);
                    return true;

                case "Gun Number":
                    GunNumberValueChanged(sNewValue);
                    return true;

                case "Gun Data":
                    GunValueChanged(sNewValue);
                    return true;

                case "Spot Data":
                    SpotValueChanged(sNewValue);
                    return true;

                case "Weld Program Number":
                    WeldProgramNumberValueChanged(sNewValue);
                    return true;

                case C_STR_COMMENT_PARAM_NAME:
                    CommentValueChanged(sNewValue);
                    return true;

                default:
                    return base.OnComplexValueChanged(columnHeader, sNewValue);
            }
        }


        /// <summary>
        /// This function returns a list of items that we want to add to our drop down. 
        /// </summary>
        /// <param name="iTriggerNumber">The trigger number we want to return the items for</param>
        /// <returns>a string array of items, or null if there are none</returns>
        protected override string[] GetTriggerComplexComboItems(int iTriggerNumber)
        {
            // The custom menu applies only to a CApGalleTorLocation whose trigger at this number
            // is a CApGalleTorPaintTrigger; any other case goes to the base class.
            CApGalleTorLocation loc  = MotionObj as CApGalleTorLocation;
            if (loc == null)
            {
                return base.GetTriggerComplexComboItems(iTriggerNumber);
            }
            if (iTriggerNumber > loc.NumRoboticTriggers)
            {
                return base.GetTriggerComplexComboItems(iTriggerNumber);
            }
            // Trigger numbers are 1-based, so trigger 2 reads RoboticTriggers[1]; numbers above
            // NumRoboticTriggers were already sent to the base class.
            CApGalleTorPaintTrigger trigger = loc.RoboticTriggers[iTriggerNumber - 1] as CApGalleTorPaintTrigger;
            if (trigger == null)
            {
                return base.GetTriggerComplexComboItems(iTriggerNumber);
            }
            // An applicator still at the uninitialized sentinel is offered "Set"; an applicator
            // that is set is offered "Edit" and "Clear", and "Edit..." and the axis-coordinate
            // item appear in both cases.
            if (trigger.Applicator == COlpUtilMisc.C_INT_UNINITIALIZED)
            {
                string[] items = new string[3];
                items[0] = "Edit...";
                items[1] = C_STR_TRIGGER_SET_APPLICATOR;
                items[2] = C_STR_TRIGGER_EDIT_AXIS_COORDINATE;
                return items;
            }
            else
            {
                string[] items = new string[4];
                items[0] = "Edit...";
                items[1] = C_STR_TRIGGER_EDIT_APPLICATOR;
                items[2] = C_STR_TRIGGER_CLEAR_APPLICATOR;
                items[3] = C_STR_TRIGGER_EDIT_AXIS_COORDINATE;
                return items;
            }
        }

        /// <summary>
        /// This function is called when the intergrator has changed the value in the process editor.
        /// This function allows us to set the new value for the trigger.
        /// </summary>
        /// <param name="trigger">The trigger that this value is capturing</param>
        /// <param name="sComboItem">The new value of this item in string form</param>
        protected override void PaintTriggerValueChanged(COlpUtilPaintTrigger trigger, string sComboItem)
        {
            // Items we do not handle are passed on to the base class
            CApGalleTorPaintTrigger commandTrigger = trigger as CApGalleTorPaintTrigger;
            
            switch (sComboItem)
            {
                case C_STR_TRIGGER_CLEAR_APPLICATOR:
                    // Resetting to the sentinel makes GetTriggerComplexComboItems offer "Set
                    // Applicator..." again; locations have their path editor refreshed so the
                    // change is shown.
                    commandTrigger.Applicator = COlpUtilMisc.C_INT_UNINITIALIZED;
                    if (this.MotionObj is COlpUtilLocation)
                    {
                        (this.MotionObj as COlpUtilLocation).RefreshPathEditor();
                    }
                    break;

                case C_STR_TRIGGER_SET_APPLICATOR:
                case C_STR_TRIGGER_EDIT_APPLICATOR:
                    // Set and Edit share one dialog, seeded with the current applicator and
                    // limited to 1..C_INT_TRIGGER_APPLICATOR_MAX; the value the dialog holds when
                    // it closes is written to the trigger.
                    CUiOlpUtilIntValueSelector appDlg = new CUiOlpUtilIntValueSelector(C_STR_TRIGGER_SET_APPLICATOR, C_STR_TRIGGER_APPLICATOR, commandTrigger.Applicator);
                    appDlg.Min = 1;
                    appDlg.Max = C_INT_TRIGGER_APPLICATOR_MAX;

                    appDlg.ShowDialog();

                    commandTrigger.Applicator = appDlg.Value;
                    if (this.MotionObj is COlpUtilLocation)
                    {
                        (this.MotionObj as COlpUtilLocation).RefreshPathEditor();
                    }
                    break;

                case C_STR_TRIGGER_EDIT_AXIS_COORDINATE:
                    // The dialog is labelled with the trigger's event axis, starts at the current
                    // position and shows three decimal places.
                    CUiOlpUtilDoubleValueSelector ofAxisDlg = new CUiOlpUtilDoubleValueSelector(C_STR_TRIGGER_EDIT_AXIS_COORDINATE, String.Format(C_STR_TRIGGER_AXIS, commandTrigger.EventAxisAndPosition.Axis), commandTrigger.EventAxisAndPosition.Position);
                    ofAxisDlg.DecimalPlaces = 3;
                    ofAxisDlg.ShowDialog();
                    // The axis-and-position value is read into a local, its Position is changed,
                    // and it is assigned back through the property so the trigger receives the new
                    // position.
                    tOlpUtilEventAxisAndPosition eventAxisAndPosition = commandTrigger.EventAxisAndPosition;
                    eventAxisAndPosition.Position = ofAxisDlg.Value;
                    commandTrigger.EventAxisAndPosition = eventAxisAndPosition;
                    // This branch refreshes the whole display rather than the path editor.
                    TxApplication.RefreshDisplay();
                    break;

                default:
                    base.PaintTriggerValueChanged(trigger, sComboItem);
                    break;
            }

        }

        //----------------------------------------------
        // Local ValueChanged Functions
        //----------------------------------------------

        private void SeamDataValueChanged(string sNewValue)
        {
            // A null value clears the seam data name; any other value has its module part stripped
            // first, so the stored name never carries it, whatever layer view supplied it. The
            // weld, weave, bead and trigg setters below follow the same rule.
            if (this.MotionObj == null)
            {
                return;
            }

            // special case for the empty value
            else if (sNewValue == null)
            {
                this.MotionObj.SeamDataName = null;
            }

            else
            {
                this.MotionObj.SeamDataName = CApGalleTorData.StripOffModuleName(sNewValue);
            }
        }

        private void WeldDataValueChanged(string sNewValue)
        {
            if (this.MotionObj == null)
            {
                return;
            }

            // special case for the empty value
            else if (sNewValue == null)
            {
                this.MotionObj.WeldDataName = null;
            }

            else
            {
                this.MotionObj.WeldDataName = CApGalleTorData.StripOffModuleName(sNewValue);
            }
        }

        private void WeaveDataValueChanged(string sNewValue)
        {
            if (this.MotionObj == null)
            {
                return;
            }

            // special case for the empty value
            else if (sNewValue == null)
            {
                this.MotionObj.WeaveDataName = null;
            }

            else
            {
                this.MotionObj.WeaveDataName = CApGalleTorData.StripOffModuleName(sNewValue);
            }
        }

        private void BeadDataValueChanged(string sNewValue)
        {
            if (this.MotionObj == null)
            {
                return;
            }

            // special case for the empty value
            if (sNewValue == null)
            {
                this.MotionObj.BeadDataName = null;
            }

            else
            {
                this.MotionObj.BeadDataName = CApGalleTorData.StripOffModuleName(sNewValue);
            }
        }

        /// <summary>
        /// The distance is stored as given, with no range check in this method.
        /// </summary>
        private void BeadDistanceValueChanged(double dNewValue)
        {
            if (this.MotionObj == null)
            {
                return;
            }

            this.MotionObj.BeadDistance = dNewValue;
        }

        private void TriggDataValueChanged(string sNewValue)
        {
            if (this.MotionObj == null)
            {
                return;
            }

            else if (sNewValue == null)
            {
                this.MotionObj.TriggDataName= null;
            }

            else
            {
                this.MotionObj.TriggDataName = CApGalleTorData.StripOffModuleName(sNewValue);
            }
        }

        /// <summary>
        /// The text is converted with COlpUtilMisc.StringToInt before it is stored; the weld
        /// program number setter converts the same way.
        /// </summary>
        private void GunNumberValueChanged(string sNewValue)
        {
            if (this.MotionObj == null)
            {
                return;
            }

            this.MotionObj.GunNumber= COlpUtilMisc.StringToInt(sNewValue);
        }

        /// <summary>
        /// Gun and spot data names are stored exactly as given, without the null branch or the
        /// module stripping used by the other data-name setters.
        /// </summary>
        private void GunValueChanged(string sNewValue)
        {
            if (this.MotionObj == null)
            {
                return;
            }

            this.MotionObj.GunDataName= sNewValue;
        }

        private void SpotValueChanged(string sNewValue)
        {
            if (this.MotionObj == null)
            {
                return;
            }

            this.MotionObj.SpotDataName = sNewValue;
        }

        private void WeldProgramNumberValueChanged(string sNewValue)
        {
            if (this.MotionObj == null)
            {
                return;
            }

            this.MotionObj.WeldProgramNumber= COlpUtilMisc.StringToInt(sNewValue);
        }

        /// <summary>
        /// The comment is stored as given, null included.
        /// </summary>
        private void CommentValueChanged(string sNewValue)
        {
            if (this.MotionObj == null)
            {
                return;
            }

            this.MotionObj.Comment = sNewValue;
        }
    }
}
