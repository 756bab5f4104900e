/*
 * Speed data record with four numeric components. A record is parsed from a definition line, built
 * from values, or copied from another record, and is written back as a comma-separated definition.
 * Equals compares the components with a 0.01 tolerance plus the declaration range. It falls back
 * to the base comparison when either side is defined by reference.
 */
using System;
using Tecnomatix.Engineering;
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
	public class CApGalleTorSpeedData : CApGalleTorScalarData
	{
		/// <summary>
		/// All four values stay at the undefined marker when the definition is a reference or lacks
		/// exactly four parameters.
		/// </summary>
		private double m_vTcp = CApGalleTorConst.C_DOUBLE_UNDEFINED;
		private double m_vOri = CApGalleTorConst.C_DOUBLE_UNDEFINED;
		private double m_vLinExt = CApGalleTorConst.C_DOUBLE_UNDEFINED;
		private double m_vRotExt = CApGalleTorConst.C_DOUBLE_UNDEFINED;

		#region Constructors

		public CApGalleTorSpeedData(string definition, string module, COlpUtilApplicationLayer app)
			: base(definition, module, app)
		{
			if (!IsDefinedByReference)
			{
				System.Collections.Specialized.StringCollection strCol = GetDataParams(definition);
				// A parameter count other than four leaves every value undefined instead of
				// filling only some of them.
				if (strCol != null && strCol.Count == 4)
				{
					m_vTcp = COlpUtilMisc.StringToDouble(strCol[0]);
					m_vOri = COlpUtilMisc.StringToDouble(strCol[1]);
					m_vLinExt = COlpUtilMisc.StringToDouble(strCol[2]);
					m_vRotExt = COlpUtilMisc.StringToDouble(strCol[3]);
				}
			}

			// The declaration range is read from the definition in every case, reference
			// definitions included.
			m_decl = GetStorageType(definition);
		}

		public CApGalleTorSpeedData(string name, COlpUtilApplicationLayer app, double vTcp, double vOri, double vLinExt, double vRotExt)
			: base(name, app)
		{
			m_vTcp = vTcp;
			m_vOri = vOri;
			m_vLinExt = vLinExt;
			m_vRotExt = vRotExt;
			// Records built from values default to CONST; the overload below replaces that only
			// with a defined range.
			m_decl = EnumGalleTorDataDeclarationRange.CONST;
		}

		public CApGalleTorSpeedData(string name, COlpUtilApplicationLayer app, EnumGalleTorDataDeclarationRange decl, double vTcp, double vOri, double vLinExt, double vRotExt)
			: this(name, app, vTcp, vOri, vLinExt, vRotExt)
		{
			if (decl != EnumGalleTorDataDeclarationRange.UNDEFINED)
			{
				m_decl = decl;
			}
		}

		#endregion

		public double VTcp
		{
			get
			{
				return m_vTcp;
			}
			set
			{
				m_vTcp = value;
			}
		}

		public double VOri
		{
			get
			{
				return m_vOri;
			}
			set
			{
				m_vOri = value;
			}
		}

		public double VLinExt
		{
			get
			{
				return m_vLinExt;
			}
			set
			{
				m_vLinExt = value;
			}
		}

		public double VRotExt
		{
			get
			{
				return m_vRotExt;
			}
			set
			{
				m_vRotExt = value;
			}
		}

		#region Public Methods

		public override string DataType
		{
			get
			{
				return "speeddata";
			}
		}

		public override string DataDefinition
		{
			get
			{
				// Each value is written with two decimals using the "f2" format, so 100 becomes
				// roughly "100.00".
				return string.Format
					("{0},{1},{2},{3}",
					COlpUtilMisc.DoubleToString(m_vTcp, "f2"),
					COlpUtilMisc.DoubleToString(m_vOri, "f2"),
					COlpUtilMisc.DoubleToString(m_vLinExt, "f2"),
					COlpUtilMisc.DoubleToString(m_vRotExt, "f2"));
			}
		}

		public override bool CopyFields(CApGalleTorData refData)
		{
			CApGalleTorSpeedData srcData = refData as CApGalleTorSpeedData;
			if (srcData == null)
			{
				return false;
			}

			m_vTcp = srcData.VTcp;
			m_vOri = srcData.VOri;
			m_vLinExt = srcData.VLinExt;
			m_vRotExt = srcData.VRotExt;
			// The declaration range is copied along with the four values.
			m_decl = refData.DeclRange;
			return true;
		}

		public override bool Equals(CApGalleTorData refData)
		{
			CApGalleTorSpeedData targetData = refData as CApGalleTorSpeedData;
			if (targetData == null)
			{
				return false;
			}
			if (IsDefinedByReference || targetData.IsDefinedByReference)
				return base.Equals(refData);

			// The tolerance matches the two-decimal output. For example, 100.004 and 100.01 differ
			// by 0.006 and count as equal, while 100 and 100.02 do not.
			if (Math.Abs(m_vTcp - targetData.VTcp) > 0.01)
				return false;
			if (Math.Abs(m_vOri - targetData.VOri) > 0.01)
				return false;
			if (Math.Abs(m_vLinExt - targetData.VLinExt) > 0.01)
				return false;
			if (Math.Abs(m_vRotExt - targetData.VRotExt) > 0.01)
				return false;

			// Records with equal values but different declaration ranges still count as different.
			if (refData.DeclRange != DeclRange)
				return false;

			return true;
		}
		#endregion
	}
}
