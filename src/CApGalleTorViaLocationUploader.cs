using System;
using System.Text.RegularExpressions;
using TxEuGalleTor.Common;
using TxEuOlpUtil;

namespace TxEuGalleTor.Upload
{
    public class CApGalleTorViaLocationUploader : CApGalleTorLocationUploader
    {
        #region Constructors
        public CApGalleTorViaLocationUploader(CApGalleTorUpload app)
            : base(app)
        {
        }
        #endregion

        #region Public Methods

        public virtual bool IsViaMotionLine(string sLine)
        {
            return C_REGEX_VIA_MOTION_LINE.IsMatch(sLine);
        }

        public virtual bool DoesBufferContainViaMotionLines(string buffer)
        {
            return C_REGEX_VIA_MOTION_LINE_MULTILINE.IsMatch(buffer);
        }

        public virtual bool IsGunStateLine(string line)
        {
            return C_REGEX_GUN_STATE_LINE.IsMatch(line);
        }

        public virtual void AssignGunStateParametersToUploadedViaLocation(string line, IOlpUtilMotionParametrizableObjectWithCommands loc)
        {
            Match match = C_REGEX_GUN_STATE_LINE.Match(line);
            if (match != null && match.Success)
            {
                switch (match.Groups[1].Value)
                {
                    case "Open":
                        loc.SwGunState = EnumOlpUtilSwGunState.Open;
                        break;

                    case "SemiOpen":
                        loc.SwGunState = EnumOlpUtilSwGunState.SemiOpen;
                        break;

                    default:
                        loc.SwGunState = EnumOlpUtilSwGunState.Close;
                        break;
                }

                switch (match.Groups[2].Value)
                {
                    case "Wait":
                        loc.SwGunWait = EnumOlpUtilBool.True;
                        break;
                    case "No Wait":
                    default:
                        loc.SwGunWait = EnumOlpUtilBool.False;
                        break;
                }

                loc.GunNumber = COlpUtilMisc.StringToInt(match.Groups[3].Value);
            }
        }

        public virtual CApGalleTorLocation UploadSeamViaLocation(COlpUtilRoboticOperation seamOp, string sLine)
        {
            string sFirstLocName;
            string sSecondLocName = null;
            if (!ExtractAllParameters(sLine, seamOp, out sFirstLocName, out sSecondLocName))
                return null;

            CApGalleTorLocation firstLoc = CreateSeamViaLocation(sFirstLocName);
            if (firstLoc == null)
                return null;

            CApGalleTorLocation secondLoc = null;
            if (sSecondLocName != null)
            {
                secondLoc = CreateSeamViaLocation(sSecondLocName);
                if (secondLoc == null)
                    return null;
            }

            SetAllParameters(firstLoc, secondLoc != null);
            if (sSecondLocName != null)
                SetAllParameters(secondLoc, false);

            return sSecondLocName == null ? firstLoc : secondLoc;
        }

        public virtual CApGalleTorLocation UploadLocation(COlpUtilRoboticOperation parentOp, string sLine)
        {
            string sFirstLocName;
            string sSecondLocName = null;
            if (!ExtractAllParameters(sLine, parentOp, out sFirstLocName, out sSecondLocName))
                return null;

            CApGalleTorLocation firstLoc = CreateLocation(sFirstLocName);
            if (firstLoc == null)
                return null;

            CApGalleTorLocation secondLoc = null;
            if (sSecondLocName != null)
            {
                secondLoc = CreateLocation(sSecondLocName);
                if (secondLoc == null)
                    return null;
            }

            SetAllParameters(firstLoc, secondLoc != null);
            if (sSecondLocName != null)
                SetAllParameters(secondLoc, false);

            return sSecondLocName == null ? firstLoc : secondLoc;
        }
        #endregion

        #region Protected Methods

        protected override void ResetParameters()
        {
            base.ResetParameters();
            m_bConcFlag = false;
        }

        protected CApGalleTorLocation CreateLocation(string sLocName)
        {
            CApGalleTorLocation loc = WrapLocation(m_parentOp.CreateAndAppendViaLocation(sLocName, new Tecnomatix.Engineering.TxTransformation(), null));
            if (loc == null)
            {
                m_app.ReportError("FAILED_TO_CREATE_VIA_LOCATION", sLocName, m_parentOp.Name);
                return null;
            }

            m_app.CurrentUploadedLocation = loc;
            return loc;
        }

        protected CApGalleTorLocation CreateSeamViaLocation(string sLocName)
        {
            if (sLocName == null)
                return null;

            CApGalleTorLocation loc = WrapLocation(m_parentOp.CreateAndAppendSeamLocation(sLocName, new Tecnomatix.Engineering.TxTransformation()));
            if (loc == null)
            {
                m_app.ReportError("FAILED_TO_CREATE_SEAM_LOCATION", sLocName, m_parentOp.Name);
                return null;
            }

            m_app.CurrentUploadedLocation = loc;
            return loc;
        }

        protected override bool SetAllParameters(CApGalleTorLocation loc, bool bIsAdditionalLocation)
        {
            SetBasicParameters(loc);
            if (!bIsAdditionalLocation)
                AssignStoredMotionProperties(loc);

            if (m_bConcFlag)
            {
                loc.ConcFlag = EnumOlpUtilBool.True;
            }
            return true;
        }

        protected virtual bool ExtractMotionType(string sParam)
        {
            if (C_REGEX_MOVEJ.IsMatch(sParam))
            {
                m_motionType = Tecnomatix.Engineering.TxRRSMotionType.Joint;
            }
            else if (C_REGEX_MOVEL.IsMatch(sParam))
            {
                m_motionType = Tecnomatix.Engineering.TxRRSMotionType.Linear;
            }
            else if (C_REGEX_MOVEC.IsMatch(sParam))
            {
                m_motionType = Tecnomatix.Engineering.TxRRSMotionType.Circular;
            }
            else if (C_REGEX_MOVEABSJ.IsMatch(sParam))
            {
                m_motionType = Tecnomatix.Engineering.TxRRSMotionType.Joint;
                m_bIsPoseTarget = true;
            }
            else
            {
                m_app.ReportError("ABB_UP_UNKNOWN_MOTION_TYPE", sParam);
                return false;
            }
            return true;
        }

        protected virtual bool ExtractAllParameters(string sLine, COlpUtilRoboticOperation parentOp, out string sFirstLocName, out string sSecondLocName)
        {
            ResetParameters();

            m_parentOp = parentOp;
            var parms = COlpUtilMisc.LineToStringCollection(sLine.TrimEnd(';'), ',', '[', ']', '"');
            sFirstLocName = null;
            sSecondLocName = null;

            string sParam = COlpUtilMisc.PopStringCollection(ref parms);
            if (!ExtractMotionType(sParam))
                return false;

            sParam = C_REGEX_VIA_MOTION_LINE.Replace(sParam, "").Trim();

            if (C_REGEX_CONC_FLAG.IsMatch(sParam))
            {
                m_bConcFlag = true;
                sParam = COlpUtilMisc.PopStringCollection(ref parms);
            }

            sParam = C_REGEX_NOEOFFS_FLAG.Replace(sParam, "");

            sFirstLocName = sParam.Trim();

            if (m_motionType == Tecnomatix.Engineering.TxRRSMotionType.Circular)
                sSecondLocName = COlpUtilMisc.PopStringCollection(ref parms);

            ExtractSpeed(COlpUtilMisc.PopStringCollection(ref parms));
            ExtractZone(COlpUtilMisc.PopStringCollection(ref parms));
            ExtractToolAndWobj(COlpUtilMisc.PopStringCollection(ref parms));

            return true;
        }
        #endregion

        #region Protected Readonly Vars
        // get motion line
        private static readonly Regex C_REGEX_VIA_MOTION_LINE = new Regex(@"^\s*(Move[JLC]|MoveAbsJ)\b", RegexOptions.IgnoreCase);
        private static readonly Regex C_REGEX_VIA_MOTION_LINE_MULTILINE = new Regex(@"^\s*(Move[JLC]|MoveAbsJ|SearchL)\b", RegexOptions.IgnoreCase | RegexOptions.Multiline);

        // analyze motion line
        private static readonly Regex C_REGEX_MOVEJ = new Regex("MoveJ", RegexOptions.IgnoreCase);
        private static readonly Regex C_REGEX_MOVEL = new Regex("MoveL", RegexOptions.IgnoreCase);
        private static readonly Regex C_REGEX_MOVEC = new Regex("MoveC", RegexOptions.IgnoreCase);
        private static readonly Regex C_REGEX_MOVEABSJ = new Regex("MoveAbsJ", RegexOptions.IgnoreCase);
        protected static readonly Regex C_REGEX_CONC_FLAG = new Regex(@"\\Conc", RegexOptions.IgnoreCase);

        // analyze gun state line
        private static readonly Regex C_REGEX_GUN_STATE_LINE = new Regex(@"^\s*!\s*GunBackup\s+(\w+)\s*,\s*(Wait|No wait)\s*,\s*(\d+)\s*;", RegexOptions.IgnoreCase);
        #endregion

        #region Protected Vars
        protected static readonly Regex C_REGEX_NOEOFFS_FLAG = new Regex(@"\\NoEOffs", RegexOptions.IgnoreCase);
        protected bool m_bConcFlag;
        #endregion
    }
}
