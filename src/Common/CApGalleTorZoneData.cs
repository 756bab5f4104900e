/*
 * Models a zonedata item as a fine-point flag and six numeric zone sizes. It is built either from
 * a declaration's seven parameters or from values. Every field has a setter, so callers can adjust
 * the zone after construction, and CopyFields transfers all of them along with the declaration
 * range. DataDefinition prints the numbers with two decimals, and Equals accepts differences of up
 * to 0.01 per number.
 */
using System;
using System.Collections.Specialized;

using Tecnomatix.Engineering;

using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    public class CApGalleTorZoneData : CApGalleTorScalarData
    {
        /// <summary>
        /// Written first in the definition and compared exactly in Equals.
        /// </summary>
        bool m_finePoint;
        
        /// <summary>
        /// The six sizes are kept in the order they appear in the definition text, which both
        /// parsing and DataDefinition follow.
        /// </summary>
        double m_pathZoneTcp,
            m_pathZoneOri,
            m_pathZoneExt,
            m_zoneOri,
            m_zoneLinExt,
            m_zoneRotExt;

        public CApGalleTorZoneData(string definition, string module, COlpUtilApplicationLayer app)
            : base(definition, module, app)
        {
            if (!IsDefinedByReference)
            {
                StringCollection dataParams = GetDataParams(definition);

                // Seven parameters are read by position: the flag first, then the six sizes in
                // field declaration order.
                if (dataParams != null && dataParams.Count == 7)
                {
                    m_finePoint = COlpUtilMisc.StringToBool(dataParams[0]);
                    m_pathZoneTcp = COlpUtilMisc.StringToDouble(dataParams[1]);
                    m_pathZoneOri = COlpUtilMisc.StringToDouble(dataParams[2]);
                    m_pathZoneExt = COlpUtilMisc.StringToDouble(dataParams[3]);
                    m_zoneOri = COlpUtilMisc.StringToDouble(dataParams[4]);
                    m_zoneLinExt = COlpUtilMisc.StringToDouble(dataParams[5]);
                    m_zoneRotExt = COlpUtilMisc.StringToDouble(dataParams[6]);
                }
            }

            // Runs for reference-defined items as well, so the range always comes from the
            // definition's storage type.
            m_decl = GetStorageType(definition);
        }

        /// <summary>
        /// Without a range argument, the item is declared CONST.
        /// </summary>
        public CApGalleTorZoneData(string name, COlpUtilApplicationLayer app, bool finePoint, double pathZoneTcp,
            double pathZoneOri, double pathZoneExt, double zoneOri, double zoneLinExt, double zoneRotExt) : base (name, app)
        {
            m_finePoint = finePoint;
            m_pathZoneTcp = pathZoneTcp;
            m_pathZoneOri = pathZoneOri;
            m_pathZoneExt = pathZoneExt;
            m_zoneOri = zoneOri;
            m_zoneLinExt = zoneLinExt;
            m_zoneRotExt = zoneRotExt;

            m_decl = EnumGalleTorDataDeclarationRange.CONST;
        }

        public CApGalleTorZoneData(string name, COlpUtilApplicationLayer app,
            EnumGalleTorDataDeclarationRange decl, bool finePoint, double pathZoneTcp,
            double pathZoneOri, double pathZoneExt, double zoneOri, double zoneLinExt, double zoneRotExt) : base (name, app)
        {
            m_finePoint = finePoint;
            m_pathZoneTcp = pathZoneTcp;
            m_pathZoneOri = pathZoneOri;
            m_pathZoneExt = pathZoneExt;
            m_zoneOri = zoneOri;
            m_zoneLinExt = zoneLinExt;
            m_zoneRotExt = zoneRotExt;

            // UNDEFINED keeps the base constructor's range.
            if (decl != EnumGalleTorDataDeclarationRange.UNDEFINED)
                m_decl = decl;
        }

        /// <summary>
        /// The setters change the zone in place; Equals and DataDefinition read whatever values are
        /// current.
        /// </summary>
        public bool FinePoint
        {
            get { return m_finePoint; }
            set { m_finePoint = value; }
        }

        public double PathZoneTcp
        {
            get { return m_pathZoneTcp; }
            set { m_pathZoneTcp = value; }
        }

        public double PathZoneOri
        {
            get { return m_pathZoneOri; }
            set { m_pathZoneOri = value; }
        }

        public double PathZoneExt
        {
            get { return m_pathZoneExt; }
            set { m_pathZoneExt = value; }
        }

        public double ZoneOri
        {
            get { return m_zoneOri; }
            set { m_zoneOri = value; }
        }

        public double ZoneLinExt
        {
            get { return m_zoneLinExt; }
            set { m_zoneLinExt = value; }
        }

        public double ZoneRotExt
        {
            get { return m_zoneRotExt; }
            set { m_zoneRotExt = value; }
        }

        public override string DataType
        {
            get { return "zonedata"; }
        }

        public override string DataDefinition
        {
            get
            {
                // The flag prints as True or False and each size with two decimals; e.g. false
                // with sizes 10, 15, 15, 1.5, 15, 1.5 gives
                // False,10.00,15.00,15.00,1.50,15.00,1.50.
                string retVal =
                    m_finePoint + "," +
                    COlpUtilMisc.DoubleToString(m_pathZoneTcp, "f2") + "," +
                    COlpUtilMisc.DoubleToString(m_pathZoneOri, "f2") + "," +
                    COlpUtilMisc.DoubleToString(m_pathZoneExt, "f2") + "," +
                    COlpUtilMisc.DoubleToString(m_zoneOri, "f2") + "," +
                    COlpUtilMisc.DoubleToString(m_zoneLinExt, "f2") + "," +
                    COlpUtilMisc.DoubleToString(m_zoneRotExt, "f2");

                return retVal;
            }
        }

        /// <summary>
        /// Copies through the public getters; the flag and sizes are value types, so nothing is
        /// shared with refData.
        /// </summary>
        public override bool CopyFields(CApGalleTorData refData)
        {
            CApGalleTorZoneData refZone = refData as CApGalleTorZoneData;
            if (refZone == null)
                return false;

            m_finePoint = refZone.FinePoint;
            m_pathZoneTcp = refZone.PathZoneTcp;
            m_pathZoneOri = refZone.PathZoneOri;
            m_pathZoneExt = refZone.PathZoneExt;
            m_zoneOri = refZone.ZoneOri;
            m_zoneLinExt = refZone.ZoneLinExt;
            m_zoneRotExt = refZone.ZoneRotExt;
            // The range is read from refData, which is the same object as refZone.
            m_decl = refData.DeclRange;

            return true;
        }

        public override bool Equals(CApGalleTorData refData)
        {
            CApGalleTorZoneData refZone = refData as CApGalleTorZoneData;
            if (refZone == null)
                return false;
            // Reference-defined items use the base comparison, since their sizes were never
            // parsed.
            if (IsDefinedByReference || refZone.IsDefinedByReference)
                return base.Equals(refData);

            // Each size may differ by up to 0.01, so 10.004 against 10.0 passes and 10.02 against
            // 10.0 fails; the flag and the range must match exactly.
            if (m_finePoint != refZone.FinePoint ||
                Math.Abs(m_pathZoneTcp - refZone.PathZoneTcp) > 0.01 ||
                Math.Abs(m_pathZoneOri - refZone.PathZoneOri) > 0.01 ||
                Math.Abs(m_pathZoneExt - refZone.PathZoneExt) > 0.01 ||
                Math.Abs(m_zoneOri - refZone.ZoneOri) > 0.01 ||
                Math.Abs(m_zoneLinExt - refZone.ZoneLinExt) > 0.01 ||
                Math.Abs(m_zoneRotExt - refZone.ZoneRotExt) > 0.01 ||
                refData.DeclRange != DeclRange)
            {
                return false;
            }

            return true;
        }
    }
}
