using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
	/// <summary>
	/// CApGalleTorGunData - Spot welding gun data (SpotWare "gundata").
	///
	/// <example>
	/// <para>PERS gundata gun1:=[1,1,TRUE,TRUE,18,0,20000,20000,0.05,0.05,0.05,0.05,0.1,0.1,0.1,0.1,1];</para>
	/// </example>
	/// Parameters: nof_tips, nof_plevels, closure request, opening request, tip1 counter, tip2 counter,
	/// tip1 max, tip2 max, close time 1..4, build up pressure 1..4, open time 2.
	/// </summary>
	public class CApGalleTorGunData : CApGalleTorProcessData
	{
		#region Parameter indexes

		private const int C_INT_NB_PARAMS = 17;

		private const int C_INDEX_NB_OF_TIPS = 0;
		private const int C_INDEX_PLEVELS = 1;
		private const int C_INDEX_CLOSURE = 2;
		private const int C_INDEX_OPENING = 3;
		private const int C_INDEX_CNT_TIP1 = 4;
		private const int C_INDEX_CNT_TIP2 = 5;
		private const int C_INDEX_MAX_TIP1 = 6;
		private const int C_INDEX_MAX_TIP2 = 7;
		private const int C_INDEX_CLOSE_TIME1 = 8;
		private const int C_INDEX_CLOSE_TIME2 = 9;
		private const int C_INDEX_CLOSE_TIME3 = 10;
		private const int C_INDEX_CLOSE_TIME4 = 11;
		private const int C_INDEX_BUILD_UP_P1 = 12;
		private const int C_INDEX_BUILD_UP_P2 = 13;
		private const int C_INDEX_BUILD_UP_P3 = 14;
		private const int C_INDEX_BUILD_UP_P4 = 15;
		private const int C_INDEX_OPEN_TIME2 = 16;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor from a RAPID declaration; the gun data shall have 17 parameters.
		/// </summary>
		/// <param name="definition">RAPID declaration</param>
		/// <param name="module">module of the declaration; empty for local data</param>
		/// <param name="app">application layer</param>
		public CApGalleTorGunData(string definition, string module, COlpUtilApplicationLayer app)
			: base(definition, module, C_INT_NB_PARAMS, app)
		{
			m_decl = GetStorageType(definition);
		}

		/// <summary>
		/// Constructor from a RAPID declaration, checked against a given number of parameters.
		/// </summary>
		/// <param name="definition">RAPID declaration</param>
		/// <param name="module">module of the declaration; empty for local data</param>
		/// <param name="nbParams">number of parameters the data shall have</param>
		/// <param name="app">application layer</param>
		public CApGalleTorGunData(string definition, string module, int nbParams, COlpUtilApplicationLayer app)
			: base(definition, module, nbParams, app)
		{
			m_decl = GetStorageType(definition);
		}

		/// <summary>
		/// Constructor from values.
		/// </summary>
		public CApGalleTorGunData
			(string name, COlpUtilApplicationLayer app,
			EnumGalleTorDataDeclarationRange decl, int nbOfTips, int plevels,
			bool closure, bool opening, double cntTip1, double cntTip2,
			double maxTip1, double maxTip2, double closeTime1, double closeTime2, double closeTime3,
			double closeTime4, double buildUpP1, double buildUpP2, double buildUpP3,
			double buildUpP4, double openTime2)
			: base(name, app,
			nbOfTips.ToString(), plevels.ToString(),
			BoolToString(closure), BoolToString(opening),
			COlpUtilMisc.DoubleToString(cntTip1), COlpUtilMisc.DoubleToString(cntTip2),
			COlpUtilMisc.DoubleToString(maxTip1), COlpUtilMisc.DoubleToString(maxTip2),
			COlpUtilMisc.DoubleToString(closeTime1), COlpUtilMisc.DoubleToString(closeTime2),
			COlpUtilMisc.DoubleToString(closeTime3), COlpUtilMisc.DoubleToString(closeTime4),
			COlpUtilMisc.DoubleToString(buildUpP1), COlpUtilMisc.DoubleToString(buildUpP2),
			COlpUtilMisc.DoubleToString(buildUpP3), COlpUtilMisc.DoubleToString(buildUpP4),
			COlpUtilMisc.DoubleToString(openTime2))
		{
			if (decl != EnumGalleTorDataDeclarationRange.UNDEFINED)
			{
				m_decl = decl;
			}
		}

		#endregion

		#region Properties

		/// <summary>Number of tips</summary>
		public int NbOfTips
		{
			get { return GetIntParam(C_INDEX_NB_OF_TIPS); }
		}

		/// <summary>Number of pressure levels</summary>
		public int Plevels
		{
			get { return GetIntParam(C_INDEX_PLEVELS); }
		}

		/// <summary>Closure request</summary>
		public bool Closure
		{
			get { return GetBoolParam(C_INDEX_CLOSURE); }
		}

		/// <summary>Opening request</summary>
		public bool Opening
		{
			get { return GetBoolParam(C_INDEX_OPENING); }
		}

		/// <summary>Tip 1 counter</summary>
		public double CntTip1
		{
			get { return GetDoubleParam(C_INDEX_CNT_TIP1); }
		}

		/// <summary>Tip 2 counter</summary>
		public double CntTip2
		{
			get { return GetDoubleParam(C_INDEX_CNT_TIP2); }
		}

		/// <summary>Tip 1 maximum</summary>
		public double MaxTip1
		{
			get { return GetDoubleParam(C_INDEX_MAX_TIP1); }
		}

		/// <summary>Tip 2 maximum</summary>
		public double MaxTip2
		{
			get { return GetDoubleParam(C_INDEX_MAX_TIP2); }
		}

		/// <summary>Close time 1</summary>
		public double CloseTime1
		{
			get { return GetDoubleParam(C_INDEX_CLOSE_TIME1); }
		}

		/// <summary>Close time 2</summary>
		public double CloseTime2
		{
			get { return GetDoubleParam(C_INDEX_CLOSE_TIME2); }
		}

		/// <summary>Close time 3</summary>
		public double CloseTime3
		{
			get { return GetDoubleParam(C_INDEX_CLOSE_TIME3); }
		}

		/// <summary>Close time 4</summary>
		public double CloseTime4
		{
			get { return GetDoubleParam(C_INDEX_CLOSE_TIME4); }
		}

		/// <summary>Build up pressure 1</summary>
		public double BuildUpP1
		{
			get { return GetDoubleParam(C_INDEX_BUILD_UP_P1); }
		}

		/// <summary>Build up pressure 2</summary>
		public double BuildUpP2
		{
			get { return GetDoubleParam(C_INDEX_BUILD_UP_P2); }
		}

		/// <summary>Build up pressure 3</summary>
		public double BuildUpP3
		{
			get { return GetDoubleParam(C_INDEX_BUILD_UP_P3); }
		}

		/// <summary>Build up pressure 4</summary>
		public double BuildUpP4
		{
			get { return GetDoubleParam(C_INDEX_BUILD_UP_P4); }
		}

		/// <summary>Open time 2</summary>
		public double OpenTime2
		{
			get { return GetDoubleParam(C_INDEX_OPEN_TIME2); }
		}

		/// <summary>
		/// RAPID data type
		/// </summary>
		public override string DataType
		{
			get { return "gundata"; }
		}

		#endregion

		#region Private helpers

		/// <summary>
		/// RAPID spelling of a bool.
		/// </summary>
		private static string BoolToString(bool b)
		{
			return b ? "TRUE" : "FALSE";
		}

		#endregion
	}
}
