/*
 * Turns one seam motion instruction into one or two seam locations under a robotic operation. The
 * instruction is a DispL/DispC, ArcL/ArcC or PaintL/PaintC line with an optional \On, \Off, Start
 * or End flag. IsSeamMotionLine classifies a line into a process and a position in the seam.
 * UploadLocation then clears the per-line fields, lets CheckLocationMotionParameters split the
 * line on commas and fill the fields element by element, creates the locations and copies the
 * fields onto them through SetAllParameters. Every field holds data of the current line only, so
 * ResetParameters must run before each parse, and derived classes can swap the patterns and the
 * process-name mapping through the virtual members.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Specialized;

using Tecnomatix.Engineering;
using Tecnomatix.Engineering.Olp;

using TxEuOlpUtil;
using TxEuGalleTor.Common;

namespace TxEuGalleTor.Upload
{
    public class CApGalleTorSeamLocationUploader : CApGalleTorLocationUploader
    {
        // SeamMotionLine      = MotionType [ "\" On|Off | Start|End ] Robtarget [ Robtarget2 ], Speed, [ ProcessData, ] Zone, Tool {"\" Option};
        // MotionType          = Disp¦Arc¦Paint ( C¦L ); ( * - case insensitive)
        // ProcessData         = BeadData {"\" BeadDistance} ( Disp ) | SeamData, WeldData {"\" Weave:=WeaveData} [, WeaveData] ( Arc )
        // Option              = WObj:=<Wobj> | T1:=<TriggData> | Corr
        //==========================================================================
        const string    COMMAND_DISP                = "DISP";
        const string    COMMAND_ARC                 = "ARC";
        const string    COMMAND_SEAL                = "SEAL";
        const string    COMMAND_PAINT               = "PAINT";

        const string    ARG_ON                      = "ON";
        const string    ARG_OFF                     = "OFF";
        const string    ARG_START                   = "START";
        const string    ARG_END                     = "END";

        const string    COMMAND_SEAMDATA            = "Seam Data";
        const string    COMMAND_TRIGGDATA           = "Trigg Data";
        const string    COMMAND_WELDDATA            = "Weld Data";
        const string    COMMAND_WEAVEDATA           = "Weave Data";
        const string    COMMAND_BEADDATA            = "Bead Data";
        const string    COMMAND_BEADDISTANCE        = "Bead Distance";

        /// <summary>
        /// Matches a line that begins with one of the six motion words: group 2 holds the process
        /// word, group 4 an On/Off after a backslash, and group 5 a Start/End word. Nothing after
        /// the flag is checked, so "ArcL\On p10" matches with group 4 = "On".
        /// </summary>
        static readonly Regex   C_REGEX_SEAM_MOTION_LINE =
                                                            new Regex(@"^\s*((Disp|Arc|Paint)[CL])\s*((?:\\(On|Off))|(Start|End))?", (RegexOptions.IgnoreCase));

        /// <summary>
        /// Same pattern with Multiline, so ^ also matches after each newline and a whole buffer can
        /// be searched for its first seam motion line.
        /// </summary>
        static readonly Regex   C_REGEX_SEAM_MOTION_LINE_MULTILINE =
                                                            new Regex(@"^\s*((Disp|Arc|Paint)[CL])\s*((?:\\(On|Off))|(Start|End))?",
                                                                                                                    (RegexOptions.IgnoreCase |
                                                                                                                     RegexOptions.Multiline));

        /// <summary>
        /// The \On/\Off alternative is anchored at both ends, so it matches only when the remaining
        /// text is exactly the flag. Start/End only has to lead and end at a word boundary, and it
        /// leaves group 1 empty.
        /// </summary>
        protected static readonly Regex
                                C_REGEX_SEAM_ON_OFF_FLAG =
                                                            new Regex(@"^(\\(On|Off))$|^(Start|End)\b", (RegexOptions.IgnoreCase));

        protected static readonly Regex
                                C_REGEX_CORR_FLAG       =   new Regex(@"\\Corr", (RegexOptions.IgnoreCase));

        protected static readonly Regex
                                C_REGEX_TRIGG_FLAG      =   new Regex(@"\\T1", (RegexOptions.IgnoreCase));

        static readonly Regex   C_REGEX_DISPC           =   new Regex(@"DispC", (RegexOptions.IgnoreCase));
        static readonly Regex   C_REGEX_DISPL           =   new Regex(@"DispL", (RegexOptions.IgnoreCase));

        static readonly Regex   C_REGEX_ARC_C           =   new Regex(@"ArcC", (RegexOptions.IgnoreCase));
        static readonly Regex   C_REGEX_ARC_L           =   new Regex(@"ArcL", (RegexOptions.IgnoreCase));

        static readonly Regex   C_REGEX_PAINTL          =   new Regex(@"PaintL", (RegexOptions.IgnoreCase));
        static readonly Regex   C_REGEX_PAINTC          =   new Regex(@"PaintC", (RegexOptions.IgnoreCase));

        /// <summary>
        /// Splits a weld element such as "Weld250\Weave:=Weave1" into group 1 "Weld250" (no
        /// backslash, caret or whitespace) and group 2 "Weave1". A weld name without a \Weave
        /// option does not match.
        /// </summary>
        static readonly Regex   C_REGEX_WELD_WITH_WEAVE_OPTION
                                                        =   new Regex(@"([^\\^\s]+)(?:\\Weave\s*:=\s*(\S+))",
                                                                                                            (RegexOptions.IgnoreCase));

        /// <summary>
        /// Anchored at the start, so in ExtractTriggData only option parts beginning with T1 are
        /// read as the trigger option.
        /// </summary>
        static readonly Regex   C_REGEX_TRIGG           =   new Regex(@"^T1", (RegexOptions.IgnoreCase));

        //==========================================================================
        #region   data members

        private string      m_sSeamDataName             =   null;

        private string      m_sWeldDataName             =   null;
        private string      m_sWeaveDataName            =   null;

        private string      m_sBeadDataName             =   null;
        /// <summary>
        /// Holds COlpUtilMisc.C_DOUBLE_UNINITIALIZED after ResetParameters until a bead distance is
        /// parsed.
        /// </summary>
        private double      m_dBeadDistance;

        private string      m_sTriggDataName            =   null;

        private bool        m_bCorrFlag                 =   false;

        /// <summary>
        /// Set only by an \On or \Off flag; a Start or End word leaves it Undefined.
        /// </summary>
        private EnumOlpUtilOnOff
                            m_eOnOffFlag;
        #endregion // data members

        //==========================================================================
        #region   public

        //======================================================================
        public CApGalleTorSeamLocationUploader(CApGalleTorUpload app)
                                                        : base(app)
        {
        }
        #endregion // public

        //==========================================================================
        #region   protected

        //======================================================================
        protected virtual Regex     ArcCircularMotionTypeRegex  { get { return C_REGEX_ARC_C; } }
        /// <summary>
        /// Only the Arc patterns and the seam-line patterns are virtual; the Disp and Paint
        /// patterns used in CheckLocationMotionParameters are fixed.
        /// </summary>
        protected virtual Regex     ArcLinearMotionTypeRegex    { get { return C_REGEX_ARC_L; } }
        protected virtual Regex     SeamMotionLineRegex         { get { return C_REGEX_SEAM_MOTION_LINE; } }
        protected virtual Regex     SeamMotionLineMultilineRegex{ get { return C_REGEX_SEAM_MOTION_LINE_MULTILINE; } }

        //======================================================================
        public virtual bool IsSeamMotionLine(string line, out EnumOlpUtilProcess process, out EnumOlpUtilPositionInSeam position)
        {
            // Both outputs default to Undefined, so a false return still leaves them assigned; the
            // operation uploader relies on this for via lines.
            process     =  EnumOlpUtilProcess.Undefined;
            position    =  EnumOlpUtilPositionInSeam.Undefined;

            Match m     =  SeamMotionLineRegex.Match(line);

            if((m != null)  &&  (m.Success))
            {
                // Group 2 is the bare process word, e.g. "Arc" from "ArcC", uppercased so it can
                // be compared with the COMMAND_ constants after the overridable mapping.
                string  type_of_motion  =   m.Groups[2].Value.ToUpperInvariant();

                type_of_motion          =   GetControllerSpecificProcessDescription(type_of_motion);

                // A word that maps to none of the four constants still returns true, with process
                // Undefined. SEAL can only be reached through an overriding
                // GetControllerSpecificProcessDescription.
                if(type_of_motion == COMMAND_DISP)
                {
                    process =   EnumOlpUtilProcess.ElectricDispenser;
                }
                else
                if(type_of_motion == COMMAND_ARC)
                {
                    process =   EnumOlpUtilProcess.Arc;
                }
                else
                if(type_of_motion == COMMAND_SEAL)
                {
                    process     =  EnumOlpUtilProcess.Dispensing;
                }
                else
                if(type_of_motion == COMMAND_PAINT)
                {
                    process     =  EnumOlpUtilProcess.Paint;
                }

                // At most one of groups 4 and 5 is filled, so group 5 is read only when group 4 is
                // empty. With neither, the location lies inside the seam: "ArcL p20, ..." gives
                // In, while "ArcL End p30, ..." gives End.
                string  first_arg   =   m.Groups[4].Value.ToUpperInvariant();

                if(first_arg == string.Empty)
                    first_arg   =   m.Groups[5].Value.ToUpperInvariant();

                if(first_arg == ARG_ON  ||
                   first_arg == ARG_START)
                {
                    position    =   EnumOlpUtilPositionInSeam.Start;
                }
                else
                if(first_arg == ARG_OFF  ||
                   first_arg == ARG_END)
                {
                    position    =   EnumOlpUtilPositionInSeam.End;
                }
                else
                {
                    position    =   EnumOlpUtilPositionInSeam.In;
                }

                return true;
            }

            return false;
        }

        //======================================================================
        public virtual bool DoesBufferContainSeamMotionLines(string buffer, out EnumOlpUtilProcess process)
        {
            // The multiline search finds the first seam motion line in the buffer; its process
            // word goes through the overridable mapping and is then turned into an enum value by
            // description.
            Match m     =   SeamMotionLineMultilineRegex.Match(buffer);

            if(m != null  &&  m.Success)
            {
                string  type_of_motion  =   m.Groups[2].Value.ToUpperInvariant();

                type_of_motion          =   GetControllerSpecificProcessDescription(type_of_motion);

                process =   (EnumOlpUtilProcess) COlpUtilMisc.GetEnumFromDescription(typeof(EnumOlpUtilProcess), type_of_motion);

                return true;
            }
            else
            if(CApGalleTorPaintTrigger.DoesBufferContainPaintTriggerCommands(buffer))
            {
                // A buffer without any seam motion line still counts as Paint when it contains
                // paint trigger commands.
                process     =   EnumOlpUtilProcess.Paint;

                return true;
            }

            process         =   EnumOlpUtilProcess.Undefined;

            return false;
        }

        //======================================================================
        public virtual CApGalleTorLocation UploadLocation(COlpUtilRoboticOperation parentOp, string sLine, EnumOlpUtilProcess process, EnumOlpUtilPositionInSeam position)
        {
            // Clears the previous line's values first, because the parse below sets only the
            // fields whose parts this line has.
            ResetParameters();

            // CreateLocation appends to m_parentOp, so it must be set before any location is
            // created.
            m_parentOp          =   parentOp;

            string  additional_loc_name =   null;
            string  loc_name            =   null;

            // On an unknown motion type both names stay null, so CreateLocation returns null and
            // so does this method.
            CheckLocationMotionParameters(sLine, process, out loc_name, out additional_loc_name);

            CApGalleTorLocation  loc =   CreateLocation(loc_name, process);

            if(loc == null)
                return  null;

            CApGalleTorLocation  additional_loc  =   null;

            // A second name exists only for circular moves, whose line carries two robtargets.
            if(additional_loc_name != null)
            {
                additional_loc                      =   CreateLocation(additional_loc_name, process);

                if(additional_loc == null)
                    return  null;
            }

            // The flag is true for the first location of a circular move, so stored motion
            // properties go only to the second one. That second location is also the one returned,
            // and it becomes the owner of the commands that follow.
            SetAllParameters(loc, additional_loc != null);

            if(additional_loc_name != null)
                SetAllParameters(additional_loc, false);

            if(additional_loc_name != null)
                return  additional_loc;

            return  loc;
        }

        //======================================================================
        protected virtual string GetControllerSpecificProcessDescription(string process)
        {
            // Identity mapping; overrides can rename a controller-specific process word before it
            // is compared to DISP, ARC, SEAL or PAINT.
            return  process;
        }

        //======================================================================
        protected virtual void CheckLocationMotionParameters(string seamLine, EnumOlpUtilProcess process, out string sFirstLocName, out string sSecondLocName)
        {
            // Elements are popped in the instruction's fixed order: motion word with first
            // robtarget, optional second robtarget, speed, process data, zone, and then the tool
            // with its backslash options.
            sFirstLocName   =   null;
            sSecondLocName  =   null;

            // TrimEnd removes every trailing semicolon before the line is split on commas.
            StringCollection    line_info   =   COlpUtilMisc.LineToStringCollection(seamLine.TrimEnd(';'), ',', '[', ']', '\"');

            // start with "ArcL * "
            string  param               =   COlpUtilMisc.PopStringCollection(ref line_info);

            // The first element still contains the motion word, e.g. "ArcC p10"; circular patterns
            // are tested before linear ones.
            if(C_REGEX_DISPC.IsMatch(param) ||
               ArcCircularMotionTypeRegex.IsMatch(param) ||
               C_REGEX_PAINTC.IsMatch(param))
            {
                m_motionType    =   TxRRSMotionType.CircularMotion;
            }
            else
            if(C_REGEX_DISPL.IsMatch(param) ||
               ArcLinearMotionTypeRegex.IsMatch(param) ||
               C_REGEX_PAINTL.IsMatch(param))
            {
                m_motionType    =   TxRRSMotionType.LinearMotion;
            }
            else
            {
                // Returns with both names null, so no location is created for this line.
                m_app.ReportError("ABB_UP_UNKNOWN_MOTION_TYPE", param);
                return;
            }

            // keeps the on/off flag and the location name
            param                       =   SeamMotionLineRegex.Replace(param, "$3").Trim();

            // check all seam flags
            Match   m                   =   C_REGEX_SEAM_ON_OFF_FLAG.Match(param);

            // Example: "ArcL Start p10" became "Start p10" above. It matches here with group 1
            // empty, so the on/off flag stays Undefined, and it is stripped to "p10".
            if(m != null  &&  m.Success)
            {
                if(m.Groups[1].Value.ToUpperInvariant().EndsWith(ARG_ON))
                    m_eOnOffFlag        =   EnumOlpUtilOnOff.On;
                else
                if(m.Groups[1].Value.ToUpperInvariant().EndsWith(ARG_OFF))
                    m_eOnOffFlag        =   EnumOlpUtilOnOff.Off;

                param                   =   C_REGEX_SEAM_ON_OFF_FLAG.Replace(param, "").Trim();

                // When only the flag was in the first element, the robtarget name is the next
                // comma element.
                if(param == string.Empty)
                    param               =   COlpUtilMisc.PopStringCollection(ref line_info);
            }

            sFirstLocName   =   param;

            // Circular moves consume one more element for the second robtarget before the speed.
            if(m_motionType == TxRRSMotionType.CircularMotion)
            {
                // handles "ArcC *1 *2"
                sSecondLocName          =   COlpUtilMisc.PopStringCollection(ref line_info);
            }

            // handles rest of command: speed, process data, zone, tool and work object
            ExtractSpeed(COlpUtilMisc.PopStringCollection(ref line_info));

            // Only dispenser and arc lines carry process data; for paint and other processes the
            // element after the speed is the zone.
            if(process == EnumOlpUtilProcess.ElectricDispenser)
            {
                ExtractBeadData(COlpUtilMisc.PopStringCollection(ref line_info));
            }
            else
            if(process == EnumOlpUtilProcess.Arc)
            {
                ExtractArcData(ref line_info);  // extracts seam data, weld data, weave data
            }

            ExtractZone(COlpUtilMisc.PopStringCollection(ref line_info));

            // The last element holds the tool followed by backslash options such as \WObj:=...,
            // \T1:=... and \Corr, so it is handed to three parsers.
            param                       =   COlpUtilMisc.PopStringCollection(ref line_info);

            ExtractToolAndWobj(param);
            ExtractTriggData(param);

            if(param != null  &&  C_REGEX_CORR_FLAG.IsMatch(param))
                m_bCorrFlag     =   true;
        }

        //======================================================================
        protected override bool SetAllParameters(CApGalleTorLocation loc, bool bIsAdditionalLocation)
        {
            // Base parameters go on every location, but motion properties stored from earlier
            // commands go only on a location whose flag is false.
            SetBasicParameters(loc);

            if(!bIsAdditionalLocation)  // it should be done first for the main loc, where m_motionType is defined
                AssignStoredMotionProperties(loc);

            string  data_name;

            // Each data name is checked through the application, and only the name it hands back
            // is stored; a failed check leaves that property unset.
            if(m_sBeadDataName != null)
            {
                if(m_app.CheckBeadData(m_sBeadDataName, out data_name))
                {
                    loc.BeadDataName    =   data_name;
                    // The bead distance is copied only when the bead data name passes its check.
                    loc.BeadDistance    =   m_dBeadDistance;
                }

                // Corr is applied only inside the bead data branch, so it has no effect on lines
                // without bead data.
                if(m_bCorrFlag)
                    loc.CorrFlag        =   EnumOlpUtilBool.Yes;
            }

            if(m_sTriggDataName != null)
                if(m_app.CheckTriggData(m_sTriggDataName, out data_name))
                    loc.TriggDataName   =   data_name;

            if(m_sSeamDataName != null)
                if(m_app.CheckSeamData(m_sSeamDataName, out data_name))
                    loc.SeamDataName    =   data_name;

            if(m_sWeldDataName != null)
                if(m_app.CheckWeldData(m_sWeldDataName, out data_name))
                    loc.WeldDataName    =   data_name;

            if(m_sWeaveDataName != null)
                if(m_app.CheckWeaveData(m_sWeaveDataName, out data_name))
                    loc.WeaveDataName   =   data_name;

            // When loc.IsSeamStart is true and the line carried \Off, the location is marked End.
            // For Arc and ElectricDispenser, the operation uploader sets the type again afterwards
            // from the line position.
            if(loc.IsSeamStart)
                if(m_eOnOffFlag == EnumOlpUtilOnOff.Off)
                    loc.ContinuousProcessLocType    =   EnumOlpUtilContinuousProcessLocType.End;

            return  true;
        }

        //======================================================================
        protected override void ResetParameters()
        {
            // Base fields first, then every seam field, so no value from the previous line reaches
            // the next location.
            base.ResetParameters();

            m_sBeadDataName         =   null;
            m_dBeadDistance         =   COlpUtilMisc.C_DOUBLE_UNINITIALIZED;

            m_sTriggDataName        =   null;

            m_sSeamDataName         =   null;

            m_sWeldDataName         =   null;
            m_sWeaveDataName        =   null;

            m_bCorrFlag             =   false;

            m_eOnOffFlag            =   EnumOlpUtilOnOff.Undefined;
        }

        //======================================================================
        protected override void ExtractCustomizedDynamicParameters(TxOlpUploadCustomizedMotionCommandData commandData)
        {
            // Base handles the general parameters; the loop then copies the seam-specific ones by
            // exact, case-sensitive name and ignores names it does not know.
            base.ExtractCustomizedDynamicParameters(commandData);

            foreach(TxOlpDynamicParameter dynamic_parameter in commandData.DynamicParameters)
            {
                switch(dynamic_parameter.Name)
                {
                    case COMMAND_BEADDATA:          m_sBeadDataName     =   dynamic_parameter.Value;                        break;
                    // Bead Distance arrives as text and is parsed to a double; the other values
                    // are kept as names.
                    case COMMAND_BEADDISTANCE:      m_dBeadDistance     =   COlpUtilMisc.StringToDouble(dynamic_parameter.Value);   break;

                    case COMMAND_TRIGGDATA:         m_sTriggDataName    =   dynamic_parameter.Value;  break;

                    case COMMAND_SEAMDATA:          m_sSeamDataName     =   dynamic_parameter.Value;  break;

                    case COMMAND_WELDDATA:          m_sWeldDataName     =   dynamic_parameter.Value;  break;
                    case COMMAND_WEAVEDATA:         m_sWeaveDataName    =   dynamic_parameter.Value;  break;
                }
            }
        }

        //======================================================================
        protected CApGalleTorLocation CreateLocation(string sLocName, EnumOlpUtilProcess process)
        {
            // A null name comes from a failed parse; no location is made and no error is reported
            // here.
            if(sLocName == null)
                return  null;

            // The location is created with a default TxTransformation and appended to the parent
            // operation at once; its position is not set here.
            CApGalleTorLocation  loc =   WrapLocation(m_parentOp.CreateAndAppendSeamLocation(sLocName, new TxTransformation(), process));

            if(loc == null)
            {
                m_app.ReportError("FAILED_TO_CREATE_SEAM_LOCATION", sLocName, m_parentOp.Name);
                return  null;
            }

            m_app.CurrentUploadedLocation   =   loc;

            return  loc;
        }

        //======================================================================
        protected void ExtractArcData(ref StringCollection paramString)
        {
            // Arc process data is seam data, then weld data, which consumes two elements. On RW40
            // and older controllers, a third element is consumed for weave data when the weld
            // element has no inline \Weave option.
            m_sSeamDataName     =   COlpUtilMisc.PopStringCollection(ref paramString);
            m_sWeldDataName     =   COlpUtilMisc.PopStringCollection(ref paramString);

            Match   m           =   C_REGEX_WELD_WITH_WEAVE_OPTION.Match(m_sWeldDataName);

            if(m != null  &&  m.Success)
            {
                // in this case weave is defined inline in the weld name, e.g.
                //             ArcL Weld250\Weave := FlatWeaveSeven v100, z10;
                m_sWeldDataName =   m.Groups[1].Value;

                if(m.Groups[2].Value != string.Empty)
                    m_sWeaveDataName  =   m.Groups[2].Value;
            }
            else
            {
                // handles the case where weave is defined in the line:
                //             ArcL *, Seam100, Weld250 Weave1 v100, z10;

                if(m_app.Robot.ControllerVersion <= EnumGalleTorControllerVersion.RW40)
                    m_sWeaveDataName =   COlpUtilMisc.PopStringCollection(ref paramString);
            }
        }

        //======================================================================
        protected void ExtractBeadData(string sFrameParams)
        {
            // Without an element there is no bead data, and the fields keep their reset values.
            if(sFrameParams == null)
                return;

            // Example: "bead1\Dist:=12.5" splits into "bead1" and "Dist:=12.5". The name is the
            // first part and the distance is the text after ":=", giving 12.5.
            string[]    args    =   sFrameParams.Split('\\');

            if(args != null)
            {
                for(int i = 0; i < args.Length; ++i)
                    args[i] =   args[i].Trim();
            }

            m_sBeadDataName     =   args[0];

            // The distance is read only when there are exactly two parts; any other count leaves
            // it uninitialized.
            if(args.Length == 2)
                m_dBeadDistance =   COlpUtilMisc.StringToDouble(args[1].Substring(args[1].IndexOf(":=") + ":=".Length));
        }

        //======================================================================
        void ExtractTriggData(string sFrameParams)
        {
            if(sFrameParams == null)
                return;

            string[]    args            =   sFrameParams.Split('\\');

            if(args != null)
            {
                for(int i = 0; i < args.Length; ++i)
                    args[i]             =   args[i].Trim();
            }

            // Cleared here too, so a tool element without a T1 option ends with no trigger name.
            m_sTriggDataName            =   null;

            if(args.Length >= 2)
            {
                // i - 1 runs from 1 to the last index, skipping the tool name in part 0, and the
                // last part starting with T1 wins. Example: "tool0\WObj:=wobj1\T1:=trig1" gives
                // "trig1".
                for(int i = 2; i <= args.Length; ++i)
                    if(C_REGEX_TRIGG.IsMatch(args[i - 1]))
                        m_sTriggDataName=   args[i - 1].Substring(args[i - 1].IndexOf(":=") + ":=".Length).Trim();
            }
        }
        #endregion // protected
    }
}
