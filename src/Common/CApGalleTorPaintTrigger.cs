using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using Tecnomatix.Engineering;
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    /// <summary>
    /// class representing paint trigger
    /// paint trigger is a special OLP trigger used to format paint action
    /// done in downstream SetBrush instructions and not as a RAPID trigger
    /// Therefore no I/O are used.
    /// </summary>
    public class CApGalleTorPaintTrigger : COlpUtilPaintTrigger
    {
        #region Constant Values

        internal const string C_STR_PAINT_TRIGGER_NAME_FMT = "{0}_tr{1}";
        private const int C_INT_DEFAULT_BRUSH_NUMBER        = 1;
        private const int C_INT_CLOSE_BRUSH_NUMBER          = 0;

        private const string C_ATTR_APPLICATOR              = "ABB_APPLICATOR";
        private const string C_ATTR_CLOSE_BRUSH_NUMBER      = "ABB_CLOSE_BRUSH_NUMBER";

        private const string C_STR_EVENT_AXIS_AND_POSITION_FMT  = "\\{0}:={1}";
        private const string C_STR_APPLICATOR_FMT               = "\\App:={0}";
        #endregion

        /// <summary>
        /// protected internal constructor 
        /// </summary>
        /// <param name="trigger"></param>
        protected internal CApGalleTorPaintTrigger(COlpUtilPaintTrigger trigger) : base(trigger) {}

        #region static methods
        /// <summary>
        /// determine if an RAPID instruction is a pain trigger instruction
        /// </summary>
        /// <param name="sLine"></param>
        /// <returns></returns>
        internal static bool IsPaintTriggerCommand(string sLine)
        {
            // a paint trigger is a SetBrush instruction with an event axis and position
            Match regMatch = C_REGEX_SET_BRUSH.Match(sLine.Trim());
            if (null == regMatch || !regMatch.Success) { return false; }
            return C_REGEX_EVENT_AXIS_AND_POSITION.IsMatch(regMatch.Groups[2].Value);
        }

        /// <summary>
        /// check if a buffer contains paint trigger
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        internal static bool DoesBufferContainPaintTriggerCommands(string buffer)
        {
            return C_REGEX_SET_BRUSH_MULTILINE.IsMatch(buffer);
        }

        /// <summary>
        /// Extract all paint trigger informations
        /// In reality we find this concept is not distinguished from paint trigger
        /// the only difference is one input.
        /// name, pointed location, event condition, i/o if, i/o value,
        /// Paint action, event position, brush table, brush number
        /// 
        /// </summary>
        /// <param name="app"></param>
        /// <param name="sLine"></param>
        /// <param name="currentPaintBrushTable"></param>
        /// <param name="paintAction"></param>
        /// <param name="eventAxisAndPosition"></param>
        /// <param name="iBrushNumber"></param>
        /// <param name="iApplicator"></param>
        /// <returns></returns>
        internal static bool ExtractPaintTriggerInformation(
            COlpUtilApplicationLayer app, string sLine, CApGalleTorBrushDataArray currentPaintBrushTable, 
            out EnumOlpUtilPaintAction paintAction, out tOlpUtilEventAxisAndPosition eventAxisAndPosition, 
            out int iBrushNumber, out int iApplicator)
        {
            paintAction = EnumOlpUtilPaintAction.UNDEFINED;
            eventAxisAndPosition.Axis       = EnumOlpUtilAxis.UNDEFINED;
            eventAxisAndPosition.Position   = COlpUtilMisc.C_DOUBLE_UNINITIALIZED;
            iBrushNumber                    = COlpUtilMisc.C_INT_UNINITIALIZED;
            iApplicator                     = COlpUtilMisc.C_INT_UNINITIALIZED;

            Match regMatch = C_REGEX_SET_BRUSH.Match(sLine);
            if (null == regMatch || !regMatch.Success) { return false; }

            // get brush number
            iBrushNumber = COlpUtilMisc.StringToInt(regMatch.Groups[1].Value);

            // guess paint action
            if (null != currentPaintBrushTable)
            {
                CApGalleTorBrushData sbData = currentPaintBrushTable.GetBrushDataAt(iBrushNumber - 1);
                if (null != sbData && 0 == sbData.Fluid) 
                {
                    app.ReportNote("ABB_CONVERTING_SET_BRUSH_TO_CLOSE_PAINT_TRIGGER", iBrushNumber, currentPaintBrushTable.Name);
                    paintAction = EnumOlpUtilPaintAction.CLOSE_HEAD;
                }
            }

            if (EnumOlpUtilPaintAction.UNDEFINED == paintAction)
            {
               if (C_INT_CLOSE_BRUSH_NUMBER == iBrushNumber) { paintAction = EnumOlpUtilPaintAction.CLOSE_HEAD; }
               else { paintAction = EnumOlpUtilPaintAction.SET_BRUSH; }
            }

            // get event axis and position
            Match regEvtAxisMatch = C_REGEX_EVENT_AXIS_AND_POSITION.Match(sLine);
            if (null == regEvtAxisMatch || !regEvtAxisMatch.Success) { return false; }

            eventAxisAndPosition.Axis     = (EnumOlpUtilAxis)COlpUtilMisc.GetEnumFromDescription(typeof(EnumOlpUtilAxis),
                                                regEvtAxisMatch.Groups[1].Value.ToUpperInvariant());
            eventAxisAndPosition.Position = COlpUtilMisc.StringToDouble(regEvtAxisMatch.Groups[2].Value);

            // get applicator number
            Match regAppMatch = C_REGEX_APPLICATOR.Match(sLine);
            if (null != regAppMatch && regAppMatch.Success)
            {
                iApplicator = COlpUtilMisc.StringToInt(regAppMatch.Groups[1].Value);
            }

            return true;
        }

        /// <summary>
        /// event data to set brush
        /// </summary>
        /// <param name="sEventData"></param>
        /// <returns></returns>
        internal static string EventDataToSetBrush(string sEventData)
        {
            StringCollection aParams = CApGalleTorData.ExplodeToParams(sEventData);

            // event axis, pos, number
            int iEvt = COlpUtilMisc.StringToInt(aParams[0]);
            EnumOlpUtilAxis eventAxis = EnumOlpUtilAxis.UNDEFINED;
            switch (iEvt)
            {
                case 0: eventAxis = EnumOlpUtilAxis.X_AXIS; break;
                case 1: eventAxis = EnumOlpUtilAxis.Y_AXIS; break;
                case 2: eventAxis = EnumOlpUtilAxis.Z_AXIS; break;
            }
            double dEvtPos = COlpUtilMisc.StringToDouble(aParams[1]);
            int iBrushNum = COlpUtilMisc.StringToInt(aParams[2]);

            return CreateSetBrushCommandSyntax(eventAxis, dEvtPos, iBrushNum, COlpUtilMisc.C_INT_UNINITIALIZED);
        }
        #endregion

        #region properties
        /// <summary>
        /// set brush number
        /// for convenience we store the brush number in trigger name
        /// </summary>
        public int BrushNumber
        {
            set 
            { 
                if (EnumOlpUtilPaintAction.CLOSE_HEAD == PaintAction)
                {
                    // store the number in parameters
                    // because brush name will be recalculated on close heads
                    ExplicitCloseBrushNumber = value; 
                }
                else
                {
                    BrushName = value.ToString();
                }
            }
        }

        /// <summary>
        /// event axis and position getter and setter
        /// the position is expressed relative to the parent location reference
        /// </summary>
        public tOlpUtilEventAxisAndPosition EventAxisAndPosition
        {
            get
            {
                EnumOlpUtilAxis axis = ComputeEventMainAxis();
                if (EnumOlpUtilAxis.UNDEFINED == axis)
                {
                    m_app.ReportInternalError("CApGalleTorPaintTrigger.EventAxisAndPosition[get]: cannot compute event main axis");
                    return new tOlpUtilEventAxisAndPosition(axis, 0);
                }

                // For ABB, we use pre-trigger robot location
                COlpUtilLocation parentLoc = ParentLocation;
                m_app.RobotSystem.WrapLocation(ref parentLoc);
                TxTransformation locRefInParentRef = COlpUtilMath.GetRelativeTransformation(parentLoc.AbsoluteLocation, AbsoluteLocation);

                // rel trigger loc = rel pre trigger loc * pre trigger loc to trigger loc 
                TxTransformation relTrigLoc = parentLoc.RelativeCoordinates * locRefInParentRef;

                double dRelPos = 0;
                switch (axis)
                {
                    case EnumOlpUtilAxis.X_AXIS: dRelPos = relTrigLoc.Translation.X; break;
                    case EnumOlpUtilAxis.Y_AXIS: dRelPos = relTrigLoc.Translation.Y; break;
                    case EnumOlpUtilAxis.Z_AXIS: dRelPos = relTrigLoc.Translation.Z; break;
                };

                return new tOlpUtilEventAxisAndPosition(axis, dRelPos);
            }
            set
            {
                COlpUtilLocation parentLoc = ParentLocation;

                // manage wrapped locations
                m_app.RobotSystem.WrapLocation(ref parentLoc);

                COlpUtilLocation prevParentLoc = parentLoc.ParentOperation.GetPreviousLocation(parentLoc) as COlpUtilLocation;
                if (null == prevParentLoc)
                {
                    m_app.ReportInternalError("CApGalleTorPaintTrigger.EventAxisAndPosition[set]: cannot get previous location");
                    return;
                }

                // manage wrapped locations
                m_app.RobotSystem.WrapLocation(ref prevParentLoc);

                TxTransformation prevRelLoc = prevParentLoc.RelativeCoordinates;
                TxTransformation parRelLoc = parentLoc.RelativeCoordinates;

                // compute ratio position
                double dRatioPos = ComputeTriggerRelativePositionOnSegment(value, prevRelLoc, parRelLoc);

                if (dRatioPos < 0  && TxRRSMotionType.Circular == parentLoc.RrsMotionType 
                    && TxRRSMotionType.Circular == prevParentLoc.RrsMotionType)
                {
                    // circular downstream locations, multiple self intersection can occur
                    // we only manage 2 self intersections by considering repeated locations
                    // if ratio < 0  => intersection is on previous segment
                    parentLoc = prevParentLoc;
                    prevParentLoc = parentLoc.ParentOperation.GetPreviousLocation(prevParentLoc) as COlpUtilLocation;
                    if (null == prevParentLoc)
                    {
                        m_app.ReportInternalError("CApGalleTorPaintTrigger.EventAxisAndPosition[set]: "
                            + "cannot get location n-2 required in a circular motion");
                        return;
                    }

                    parRelLoc = prevRelLoc;
                    prevRelLoc = prevParentLoc.RelativeCoordinates;
                    dRatioPos = ComputeTriggerRelativePositionOnSegment(value, prevRelLoc, parRelLoc);
                }

                // calculate trigger position
                TxVector prevToPar = parRelLoc.Translation - prevRelLoc.Translation;

                // trigger pos = prev pos + ratio * (par pos - prev pos)
                TxVector triggerPos = prevRelLoc.Translation + dRatioPos * prevToPar;

                // calculate trigger rotation
                // z axis = prev to par vector /norm
                TxVector zAxis = new TxVector(prevToPar);
                zAxis.Normalize();

                // y axis = idx min of (X,Y,Z) axis * Z
                // we use just world axis X, Y and Z
                // ensure not null
                TxVector xAxis = new TxVector(1,0,0);
                TxVector yAxis = new TxVector(0,1,0);

                double xx = Math.Abs(TxVector.DotProduct(zAxis, xAxis));
                double yy = Math.Abs(TxVector.DotProduct(zAxis, yAxis));
                if (xx < yy) { yAxis = xAxis; }
                // update y axis
                yAxis = TxVector.CrossProduct(zAxis, yAxis);
                yAxis.Normalize();

                // update x axis
                xAxis = TxVector.CrossProduct(yAxis, zAxis);
                xAxis.Normalize();

                TxTransformation trigLoc = new TxTransformation(xAxis, yAxis, zAxis, triggerPos);

                // change ref frame trigLoc => prevRelLoc and then to world
                TxTransformation rel = COlpUtilMath.GetRelativeTransformation(prevRelLoc, trigLoc);
                AbsoluteLocation = prevParentLoc.AbsoluteLocation * rel;
            }
        }

        /// <summary>
        /// Get/set applicator number
        /// </summary>
        public int Applicator
        {
            get { return GetIntParameter(C_ATTR_APPLICATOR); }
            set { SetIntParameter(C_ATTR_APPLICATOR, value); }
        }
        #endregion

        #region public member functions
        /// <summary>
        /// Get command in RAPID syntax
        /// Do nothing if event is not time or position
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return ToString(null);
        }

        /// <summary>
        /// get brush number
        /// </summary>
        /// <param name="currentPaintBrushTable"></param>
        /// <returns></returns>
        public int GetBrushNumber(CApGalleTorBrushDataArray currentPaintBrushTable)
        {
            int iBrushNumber;
            switch (PaintAction)
            {
                case EnumOlpUtilPaintAction.OPEN_HEAD:
                    if (null == currentPaintBrushTable)
                    {
                        iBrushNumber = C_INT_DEFAULT_BRUSH_NUMBER;
                    }
                    else
                    {
                        iBrushNumber = currentPaintBrushTable.FirstOpenGunBrushNumber;
                        if (COlpUtilMisc.C_INT_UNINITIALIZED == iBrushNumber)
                        {
                            iBrushNumber = C_INT_DEFAULT_BRUSH_NUMBER;
                        }
                        else
                        {
                            // converted to set brush
                            m_app.ReportNote("ABB_CONVERTING_OPEN_PAINT_TRIGGER_TO_SET_BRUSH", iBrushNumber, currentPaintBrushTable.Name);
                        }
                    }

                    break;

                case EnumOlpUtilPaintAction.CLOSE_HEAD:
                    iBrushNumber = ExplicitCloseBrushNumber;
                    if (COlpUtilMisc.C_INT_UNINITIALIZED == iBrushNumber)
                    {
                        // take first close gun brush
                        if (null == currentPaintBrushTable)
                        {
                            iBrushNumber = C_INT_CLOSE_BRUSH_NUMBER;
                        }
                        else
                        {
                            iBrushNumber = currentPaintBrushTable.FirstCloseGunBrushNumber;
                            if (COlpUtilMisc.C_INT_UNINITIALIZED == iBrushNumber)
                            {
                                // no close gun in current paint table => take default value
                                iBrushNumber = C_INT_CLOSE_BRUSH_NUMBER;
                            }
                            else
                            {
                                // converted to set brush
                                m_app.ReportNote("ABB_CONVERTING_CLOSE_PAINT_TRIGGER_TO_SET_BRUSH", iBrushNumber, currentPaintBrushTable.Name);
                            }
                        }

                    }
                    break;

                default:
                    iBrushNumber = COlpUtilMisc.GetTrailingNumber(BrushName);
                    if (COlpUtilMisc.C_INT_UNINITIALIZED == iBrushNumber)
                    {
                        m_app.ReportError("INVALID_BRUSH_NAME_ON_PAINT_TRIGGER", BrushName, Name);
                        return C_INT_DEFAULT_BRUSH_NUMBER;
                    }
                    break;
            }

            return iBrushNumber;
        }

        /// <summary>
        /// Get command in RAPID syntax
        /// Do nothing if event is not time or position
        /// </summary>
        /// <param name="currentPaintBrushTable"></param>
        /// <returns></returns>
        public string ToString(CApGalleTorBrushDataArray currentPaintBrushTable)
        {
            int iBrushNumber = GetBrushNumber(currentPaintBrushTable);
            int iApplicator = Applicator;
            tOlpUtilEventAxisAndPosition data = EventAxisAndPosition;
            return CreateSetBrushCommandSyntax(data.Axis, data.Position, iBrushNumber, iApplicator);
        }
        #endregion

        #region internal member functions
        /// <summary>
        /// used only for close head trigger to explicit
        /// the close brush number
        /// it is retain by the trigger due to brush recalculation
        /// on close heads
        /// </summary>
        internal int ExplicitCloseBrushNumber
        {
            get { return GetIntParameter(C_ATTR_CLOSE_BRUSH_NUMBER); }
            set { SetIntParameter(C_ATTR_CLOSE_BRUSH_NUMBER, value); }
        }
        #endregion

        #region private members
        /// <summary>
        /// create RAPID syntax
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="dPos"></param>
        /// <param name="iBrushNumber"></param>
        /// <param name="iApplicator"></param>
        /// <returns></returns>
        private static string CreateSetBrushCommandSyntax(EnumOlpUtilAxis axis, double dPos, 
                                int iBrushNumber, int iApplicator)
        {
            string sCmd = String.Format("SetBrush {0}", iBrushNumber);

            // event axis & pos
            sCmd += String.Format(C_STR_EVENT_AXIS_AND_POSITION_FMT, COlpUtilMisc.GetDescription(axis),
                COlpUtilMisc.DoubleToString(dPos));

            if (COlpUtilMisc.C_INT_UNINITIALIZED != iApplicator)
            {
                sCmd += String.Format(C_STR_APPLICATOR_FMT, iApplicator);
            }

            return sCmd;
        }

        /// <summary>
        /// compute the ratio of the event position on the segment loc1 => loc2
        /// along the event axis
        /// </summary>
        /// <param name="eventAxisAndCondition"></param>
        /// <param name="loc1InRef"></param>
        /// <param name="loc2InRef"></param>
        /// <returns></returns>
        private double ComputeTriggerRelativePositionOnSegment(tOlpUtilEventAxisAndPosition eventAxisAndCondition, 
                                                    TxTransformation loc1InRef, TxTransformation loc2InRef)
        {
            double dRatio = 0.0;
            switch (eventAxisAndCondition.Axis)
            {
                case EnumOlpUtilAxis.X_AXIS:
                    dRatio = (eventAxisAndCondition.Position - loc1InRef.Translation.X) / 
                        (loc2InRef.Translation.X - loc1InRef.Translation.X);
                    break;

                case EnumOlpUtilAxis.Y_AXIS:
                    dRatio = (eventAxisAndCondition.Position - loc1InRef.Translation.Y) / 
                        (loc2InRef.Translation.Y - loc1InRef.Translation.Y);
                    break;

                case EnumOlpUtilAxis.Z_AXIS:
                    dRatio = (eventAxisAndCondition.Position - loc1InRef.Translation.Z) / 
                        (loc2InRef.Translation.Z - loc1InRef.Translation.Z);
                    break;
            }

            return dRatio;
        }
        #endregion

        #region private inner data

        private static readonly Regex C_REGEX_SET_BRUSH =
              new System.Text.RegularExpressions.Regex(@"^\s*SetBrush\s+(\d+)\s*(.*)$",
                    RegexOptions.IgnoreCase);
        private static readonly Regex C_REGEX_SET_BRUSH_MULTILINE =
              new System.Text.RegularExpressions.Regex(@"^\s*SetBrush\s+(\d+)\s*(.*)$",
                    RegexOptions.IgnoreCase | RegexOptions.Multiline);
        private static readonly Regex C_REGEX_EVENT_AXIS_AND_POSITION =
              new System.Text.RegularExpressions.Regex(@"\\(X|Y|Z)\s*:=\s*([^\\;]+)",
                    RegexOptions.IgnoreCase);
        private static readonly Regex C_REGEX_APPLICATOR =
              new System.Text.RegularExpressions.Regex(@"\\App\s*:=\s*(\d+)",
                    RegexOptions.IgnoreCase);

        #endregion
    }

    public enum EnumGalleTorControllerVersion
    {
        [COlpUtilDescription("3.0 S4")]             RW30 = 30,
        [COlpUtilDescription("3.2 S4C")]            RW32 = 32,
        [COlpUtilDescription("4.0 S4C+")]           RW40 = 40,
        [COlpUtilDescription("5.0 IRC5")]           RW50 = 50,
        [COlpUtilDescription("5.15 IRC5")]          RW515 = 515,
        [COlpUtilDescription("6.0 RW6")]            RW60  = 600,
        VERSION_6 = RW60,
        [COlpUtilDescription("6.04 RW6")]           RW604 = 604,
        [COlpUtilDescription("6.11 RW6")]           RW611 = 611,
        [COlpUtilDescription("7.0 RW7")]            RW70  = 700

    }
    public enum EnumGalleTorCustomDataType
    {
        [COlpUtilDescription("all")]                 ALL = 0,
        [COlpUtilDescription("standard")]            STANDARD,
        [COlpUtilDescription("custom")]              CUSTOM
    }
}
