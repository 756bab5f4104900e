/*
 * Spot data record whose four parameters are read through overlapping accessors. Parameter 1 reads
 * as TipNo or TipForce, parameter 2 as GunPressure or PlateThickness, and parameter 3 as TimerNo
 * or PlateTolerance. DataDefinition chooses which reading to write back according to whether the
 * force and thickness readings are defined.
 */
namespace TxEuGalleTor.Common
{
	public class CApGalleTorSpotData : CApGalleTorProcessData
	{
		#region Constructors

		public CApGalleTorSpotData
			(string definition, string module, TxEuOlpUtil.COlpUtilApplicationLayer app)
			: base(definition, module, 4, app)
		{
			m_decl = GetStorageType(definition);
		}

		public CApGalleTorSpotData
			(string definition, string module, int nbParams,
			TxEuOlpUtil.COlpUtilApplicationLayer app)
			: base(definition, module, nbParams, app)
		{
			m_decl = GetStorageType(definition);
		}

		public CApGalleTorSpotData
			(string name, TxEuOlpUtil.COlpUtilApplicationLayer app,
			EnumGalleTorDataDeclarationRange decl, long prgNo, int p1,
			double p2, int p3)
			: base(name, app, prgNo.ToString(), p1.ToString(), TxEuOlpUtil.COlpUtilMisc.DoubleToString(p2), p3.ToString())
		{

			if (decl != EnumGalleTorDataDeclarationRange.UNDEFINED)
			{
				m_decl = decl;
			}
		}

		public CApGalleTorSpotData
			(string name, TxEuOlpUtil.COlpUtilApplicationLayer app, params string[] parms)
			: base(name, app, parms)
		{
		}

		#endregion

		public long PrgNo
		{
			get
			{
				return GetInt64Param(0);
			}
		}

		public int TipNo
		{
			get
			{
				// When the integer reading is undefined, the accessor falls back to converting the
				// raw parameter text with StringToInt.
				if (GetIntParam(1) != CApGalleTorConst.C_INT_UNDEFINED)
				{
					return GetIntParam(1);
				}
				return TxEuOlpUtil.COlpUtilMisc.StringToInt(GetParam(1));
			}
		}

		public int TipForce
		{
			get
			{
				return GetIntParam(1);
			}
		}

		public int GunPressure
		{
			get
			{
				if (GetIntParam(2) != CApGalleTorConst.C_INT_UNDEFINED)
				{
					return GetIntParam(2);
				}
				return TxEuOlpUtil.COlpUtilMisc.StringToInt(GetParam(2));
			}
		}

		public double PlateThickness
		{
			get
			{
				return GetDoubleParam(2);
			}
		}

		public int TimerNo
		{
			get
			{
				return GetIntParam(3);
			}
		}

		public int PlateTolerance
		{
			get
			{
				return GetIntParam(3);
			}
		}

		public virtual int ReleaseDistance
		{
			get
			{
				// Always the undefined integer marker here; only an override can report a value.
				return CApGalleTorConst.C_INT_UNDEFINED;
			}
		}

		#region Public Members

		public override string DataType
		{
			get
			{
				return "spotdata";
			}
		}

		public override string DataDefinition
		{
			get
			{
				// When both the integer force and the double thickness are defined, parameters 1
				// and 2 are written as force and thickness. Otherwise they are written as tip
				// number and pressure. Parameter 3 is written as its integer reading in both
				// cases.
				if (TipForce != CApGalleTorConst.C_INT_UNDEFINED
					&& PlateThickness != CApGalleTorConst.C_DOUBLE_UNDEFINED)
				{
					return string.Format("{0},{1},{2},{3}",
						PrgNo, TipForce, TxEuOlpUtil.COlpUtilMisc.DoubleToString(PlateThickness), GetIntParam(3));
				}
				return string.Format("{0},{1},{2},{3}",
					PrgNo, TipNo, GunPressure, GetIntParam(3));
			}
		}

		#endregion

	}
}
