using System;
using System.Text.RegularExpressions;
using TxEuGalleTor.Common;
using TxEuOlpUtil;

namespace TxEuGalleTor.Upload
{
    public class CApGalleTorWeldLocationUploader : CApGalleTorLocationUploader
    {
        #region Constructors
        public CApGalleTorWeldLocationUploader(CApGalleTorUpload app)
            : base(app)
        {
        }
        #endregion

        #region Public Methods

        public virtual bool IsWeldMotionLine(string line, out EnumOlpUtilProcess process)
        {
            Match match = C_REGEX_WELD_MOTION_LINE.Match(line);
            if (match != null && match.Success)
            {
                string sprocess = match.Groups[1].Value.ToUpperInvariant().TrimEnd('J', 'L');

                if (sprocess.Contains(COlpUtilMisc.GetDescription(EnumOlpUtilProcess.Rivet)))
                {
                    process = EnumOlpUtilProcess.Rivet;
                }
                else if (sprocess.Contains(COlpUtilMisc.GetDescription(EnumOlpUtilProcess.NutRun)))
                {
                    process = EnumOlpUtilProcess.NutRun;
                }
                else if (sprocess.Contains("MEAS"))
                {
                    process = EnumOlpUtilProcess.Measure;
                }
                else if (sprocess.Contains("FLOWD"))
                {
                    process = EnumOlpUtilProcess.FlowD;
                }
                else
                {
                    process = (EnumOlpUtilProcess)COlpUtilMisc.GetEnumFromDescription(typeof(EnumOlpUtilProcess), sprocess);
                }

                return true;
            }

            process = (EnumOlpUtilProcess)C_INT_UNKNOWN;
            return false;
        }

        public virtual bool DoesBufferContainWeldMotionLines(string buffer, out EnumOlpUtilProcess process)
        {
            Match match = C_REGEX_WELD_MOTION_LINE_MULTILINE.Match(buffer);
            if (match != null && match.Success)
            {
                string sprocess = match.Groups[1].Value.ToUpperInvariant().TrimEnd('J', 'L');

                process = (EnumOlpUtilProcess)COlpUtilMisc.GetEnumFromDescription(typeof(EnumOlpUtilProcess), sprocess);
                return true;
            }

            process = (EnumOlpUtilProcess)C_INT_UNKNOWN;
            return false;
        }

        public virtual CApGalleTorLocation UploadLocation(COlpUtilRoboticOperation parentOp, string sLine, EnumOlpUtilProcess process)
        {
            ResetParameters();

            m_parentOp = parentOp;

            var parms = COlpUtilMisc.LineToStringCollection(sLine.TrimEnd(';'), ',', '[', ']', '"');

            string sParam = COlpUtilMisc.PopStringCollection(ref parms);
            string sMotion = C_REGEX_WELD_MOTION_LINE.Match(sParam).Groups[1].Value.ToUpperInvariant();
            if (C_REGEX_SPOTJ.IsMatch(sParam) || sMotion.EndsWith("J"))
            {
                m_motionType = Tecnomatix.Engineering.TxRRSMotionType.Joint;
            }
            else if (C_REGEX_SPOTL.IsMatch(sParam) || C_REGEX_STUDL.IsMatch(sParam) || sMotion.EndsWith("L"))
            {
                m_motionType = Tecnomatix.Engineering.TxRRSMotionType.Linear;
            }
            else
            {
                m_app.ReportError("ABB_UP_UNKNOWN_MOTION_TYPE", sParam);
                return null;
            }

            string sLocName = C_REGEX_WELD_MOTION_LINE.Replace(sParam, "").Trim();

            ExtractSpeed(COlpUtilMisc.PopStringCollection(ref parms));
            ExtractProcessData(process, ref parms);
            ExtractToolAndWobj(COlpUtilMisc.PopStringCollection(ref parms));

            CApGalleTorLocation loc = CreateLocation(sLocName, process);
            if (loc == null)
                return null;

            SetAllParameters(loc, false);
            return loc;
        }

        protected virtual void ExtractProcessData(EnumOlpUtilProcess process, ref System.Collections.Specialized.StringCollection parms)
        {
            switch (process)
            {
                case EnumOlpUtilProcess.Spot:
                case EnumOlpUtilProcess.WeldSpotPneu:
                    if ((process == EnumOlpUtilProcess.Spot) &&
                        ((m_app.Robot.ControllerVersion >= EnumGalleTorControllerVersion.RW60) ||
                         ((m_app.Robot.ControllerVersion >= EnumGalleTorControllerVersion.RW50) &&
                          (m_app.Robot.ServoGun != null))))
                    {
                        m_sGunDataName = COlpUtilMisc.PopStringCollection(ref parms);
                        var spotParams = COlpUtilMisc.PopStringCollection(ref parms).Split('\\');
                        if (spotParams != null)
                        {
                            for (int i = 0; i < spotParams.Length; ++i)
                                spotParams[i] = spotParams[i].Trim();
                        }
                        m_sSpotDataName = spotParams[0];                        
                        if (spotParams.Length > 1)
                        {
                            for (int i = 1; i < spotParams.Length; ++i)
                            {
                                switch (("\\" + spotParams[i]).ToUpperInvariant())
                                {
                                    case "\\NOCONC":
                                        m_bNoConcFlag = EnumOlpUtilBool.True;
                                        break;
                                    case "\\CONC":
                                        m_bConcFlag = EnumOlpUtilBool.True;
                                        break;
                                    case "\\RETRACT":
                                        m_bRetractFlag = EnumOlpUtilBool.True;
                                        break;
                                    case "\\INPOS":
                                        m_bInPosFlag = EnumOlpUtilBool.True;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        var spotPneuParams = COlpUtilMisc.PopStringCollection(ref parms).Split('\\');
                        if (spotPneuParams != null)
                        {
                            for (int i = 0; i < spotPneuParams.Length; ++i)
                                spotPneuParams[i] = spotPneuParams[i].Trim();
                        }
                        m_sSpotDataName = spotPneuParams[0];
                        if (spotPneuParams.Length > 1)
                        {
                            for (int i = 1; i < spotPneuParams.Length; ++i)
                            {
                                switch (("\\" + spotPneuParams[i]).ToUpperInvariant())
                                {
                                    case "\\NOCONC":
                                        m_bNoConcFlag = EnumOlpUtilBool.True;
                                        break;
                                    case "\\CONC":
                                        m_bConcFlag = EnumOlpUtilBool.True;
                                        break;
                                    case "\\RETRACT":
                                        m_bRetractFlag = EnumOlpUtilBool.True;
                                        break;
                                    case "\\INPOS":
                                        m_bInPosFlag = EnumOlpUtilBool.True;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        m_sGunDataName = COlpUtilMisc.PopStringCollection(ref parms);
                    }
                    break;

                case EnumOlpUtilProcess.Nut:
                    string prog = COlpUtilMisc.PopStringCollection(ref parms);
                    m_iWeldProgramNumber = COlpUtilMisc.StringToInt(prog);
                    break;

                default:
                    break;
            }
        }

        protected override bool SetAllParameters(CApGalleTorLocation loc, bool bIsAdditionalLocation)
        {
            SetBasicParameters(loc);
            if (!bIsAdditionalLocation)
                AssignStoredMotionProperties(loc);

            if (bIsAdditionalLocation)
                return true;

            string sUsedDataName;
            if (m_sSpotDataName != null && m_app.CheckSpotData(m_sSpotDataName, out sUsedDataName))
            {
                loc.SpotDataName = sUsedDataName;
            }
            if (m_sGunDataName != null && m_app.CheckGunData(m_sGunDataName, out sUsedDataName))
            {
                loc.GunDataName = sUsedDataName;
            }
            if (m_iWeldProgramNumber != C_INT_UNKNOWN)
            {
                loc.WeldProgramNumber = m_iWeldProgramNumber;
            }
            if (m_bConcFlag != EnumOlpUtilBool.Unknown)
            {
                loc.ConcFlag = m_bConcFlag;
            }
            if (m_bNoConcFlag != EnumOlpUtilBool.Unknown)
            {
                loc.NoConcFlag = m_bNoConcFlag;
            }
            if (m_bInPosFlag != EnumOlpUtilBool.Unknown)
            {
                loc.InPosFlag = m_bInPosFlag;
            }
            if (m_bRetractFlag == EnumOlpUtilBool.True)
            {
                loc.SwGunState = EnumOlpUtilSwGunState.Open;
            }
            else
            {
                loc.SwGunState = EnumOlpUtilSwGunState.SemiOpen;
            }

            return true;
        }

        protected override void ResetParameters()
        {
            base.ResetParameters();

            m_sSpotDataName = null;
            m_sGunDataName = null;
            m_bRetractFlag = EnumOlpUtilBool.Unknown;
            m_bConcFlag = EnumOlpUtilBool.Unknown;
            m_bNoConcFlag = EnumOlpUtilBool.Unknown;
            m_bInPosFlag = EnumOlpUtilBool.Unknown;
            m_iWeldProgramNumber = C_INT_UNKNOWN;
        }

        protected override void ExtractCustomizedDynamicParameters(Tecnomatix.Engineering.Olp.TxOlpUploadCustomizedMotionCommandData commandData)
        {
            base.ExtractCustomizedDynamicParameters(commandData);

            foreach (var parm in commandData.DynamicParameters)
            {
                switch (parm.Name)
                {
                    case "Spot Data":
                        m_sSpotDataName = parm.Value;
                        break;
                    case "Gun Data":
                        m_sGunDataName = parm.Value;
                        break;
                    case "Weld Program Number":
                        m_iWeldProgramNumber = COlpUtilMisc.StringToInt(parm.Value);
                        break;
                    default:
                        break;
                }
            }

        }

        protected CApGalleTorLocation CreateLocation(string sLocName, EnumOlpUtilProcess process)
        {
            CApGalleTorLocation loc = WrapLocation(m_parentOp.CreateAndAppendWeldLocation(sLocName, process, new Tecnomatix.Engineering.TxTransformation(), null));
            if (loc == null)
            {
                m_app.ReportError("FAILED_TO_CREATE_WELD_LOCATION", sLocName, m_parentOp.Name);
                return null;
            }

            m_app.CurrentUploadedLocation = loc;
            return loc;
        }
        #endregion

        #region Protected Readonly Vars
        private const int C_INT_UNKNOWN = -99999;

        // get motion line
        protected static readonly Regex C_REGEX_WELD_MOTION_LINE = new Regex(@"^\s*(Spot[JL]|Nut[JL]|StudL|NutRunL|SPRivetL|ClinchL|BoltL|FlowDL|Meas[JL]|MeasAbsJ)\b", RegexOptions.IgnoreCase);
        protected static readonly Regex C_REGEX_WELD_MOTION_LINE_MULTILINE = new Regex(@"^\s*(Spot[JL]|Nut[JL]|StudL|NutRunL|SPRivetL|ClinchL|BoltL|FlowDL|Meas[JL]|MeasAbsJ)\b", RegexOptions.IgnoreCase | RegexOptions.Multiline);

        // analyze motion line
        private static readonly Regex C_REGEX_SPOTJ = new Regex("SpotJ", RegexOptions.IgnoreCase);
        private static readonly Regex C_REGEX_SPOTL = new Regex("SpotL", RegexOptions.IgnoreCase);
        protected static readonly Regex C_REGEX_STUDL = new Regex("StudL", RegexOptions.IgnoreCase);
        #endregion

        #region Protected Vars
        protected string m_sSpotDataName;
        protected string m_sGunDataName;
        protected EnumOlpUtilBool m_bRetractFlag;
        protected EnumOlpUtilBool m_bConcFlag;
        protected EnumOlpUtilBool m_bNoConcFlag;
        protected EnumOlpUtilBool m_bInPosFlag;
        protected int m_iWeldProgramNumber;
        #endregion
    }
}
