using System;
using System.Collections.Specialized;

using Tecnomatix.Engineering;

using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
	/// <summary>
	/// tApGalleTorLoadDataVal - Value of a RAPID loaddata:
	/// [mass,[cog x,cog y,cog z],[aom q1,q2,q3,q4],ix,iy,iz]
	/// (mass in kg, center of gravity in mm, axes of moment as quaternion, moments of inertia in kgm2).
	/// </summary>
	public struct tApGalleTorLoadDataVal
	{
		#region Constants

		private const double C_DBL_MASS_PRECISION = 1e-6;
		private const double C_DBL_COG_PRECISION = 0.001;
		private const double C_DBL_AOM_PRECISION = 1e-6;
		private const double C_DBL_INERTIA_PRECISION = 1e-6;

		#endregion

		#region Member variables

		private double m_mass;
		private TxVector m_cog;
		private TxTransformation m_aom;
		private TxVector m_inertia;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor from a RAPID value, e.g. "[0.001,[0,0,0.001],[1,0,0,0],0,0,0]".
		/// </summary>
		/// <param name="definition">RAPID loaddata value, with or without the enclosing brackets</param>
		/// <exception cref="COlpUtilWrongStringFormatException">the value hasn't 6 parameters</exception>
		public tApGalleTorLoadDataVal(string definition)
			: this(CApGalleTorData.ExplodeToParams(definition))
		{
		}

		/// <summary>
		/// Constructor from the 6 parameters of a RAPID loaddata value.
		/// </summary>
		/// <param name="dataParams">mass, [cog], [aom], ix, iy, iz</param>
		/// <exception cref="COlpUtilWrongStringFormatException">there aren't 6 parameters</exception>
		public tApGalleTorLoadDataVal(StringCollection dataParams)
		{
			if (dataParams == null || dataParams.Count != 6)
			{
				throw new COlpUtilWrongStringFormatException();
			}

			StringCollection cogParams = CApGalleTorData.ExplodeToParams(dataParams[1]);
			StringCollection aomParams = CApGalleTorData.ExplodeToParams(dataParams[2]);
			if (cogParams.Count != 3 || aomParams.Count != 4)
			{
				throw new COlpUtilWrongStringFormatException();
			}

			m_mass = COlpUtilMisc.StringToDouble(dataParams[0]);
			m_cog = new TxVector(
				COlpUtilMisc.StringToDouble(cogParams[0]),
				COlpUtilMisc.StringToDouble(cogParams[1]),
				COlpUtilMisc.StringToDouble(cogParams[2]));
			m_aom = COlpUtilMath.QuaternionToTransformation(new TxVector(),
				COlpUtilMisc.StringToDouble(aomParams[0]),
				COlpUtilMisc.StringToDouble(aomParams[1]),
				COlpUtilMisc.StringToDouble(aomParams[2]),
				COlpUtilMisc.StringToDouble(aomParams[3]));
			m_inertia = new TxVector(
				COlpUtilMisc.StringToDouble(dataParams[3]),
				COlpUtilMisc.StringToDouble(dataParams[4]),
				COlpUtilMisc.StringToDouble(dataParams[5]));
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public tApGalleTorLoadDataVal(tApGalleTorLoadDataVal load)
			: this(load.Mass, load.CenterOfGravity, load.AxesOfMoment, load.Inertia)
		{
		}

		/// <summary>
		/// Constructor from values.
		/// </summary>
		/// <param name="mass">mass (kg)</param>
		/// <param name="cog">center of gravity (mm)</param>
		/// <param name="aom">axes of moment (rotation only)</param>
		/// <param name="inertia">moments of inertia ix, iy, iz (kgm2)</param>
		public tApGalleTorLoadDataVal(double mass, TxVector cog, TxTransformation aom, TxVector inertia)
		{
			m_mass = mass;
			m_cog = CopyVector(cog);
			m_aom = CopyTransformation(aom);
			m_inertia = CopyVector(inertia);
		}

		#endregion

		#region Properties

		/// <summary>Mass (kg)</summary>
		public double Mass
		{
			get { return m_mass; }
			set { m_mass = value; }
		}

		/// <summary>Center of gravity (mm)</summary>
		public TxVector CenterOfGravity
		{
			get { return CopyVector(m_cog); }
			set { m_cog = CopyVector(value); }
		}

		/// <summary>Axes of moment</summary>
		public TxTransformation AxesOfMoment
		{
			get { return CopyTransformation(m_aom); }
			set { m_aom = CopyTransformation(value); }
		}

		/// <summary>Moments of inertia ix, iy, iz (kgm2)</summary>
		public TxVector Inertia
		{
			get { return CopyVector(m_inertia); }
			set { m_inertia = CopyVector(value); }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// RAPID value without the enclosing brackets: "mass,[x,y,z],[q1,q2,q3,q4],ix,iy,iz".
		/// </summary>
		public override string ToString()
		{
			TxVector cog = CenterOfGravity;
			TxVector inertia = Inertia;
			TxVector translation;
			double q1, q2, q3, q4;
			COlpUtilMath.TransformationToQuaternion(AxesOfMoment, out translation, out q1, out q2, out q3, out q4);

			return string.Format("{0},[{1},{2},{3}],[{4},{5},{6},{7}],{8},{9},{10}",
				COlpUtilMisc.DoubleToString(m_mass),
				COlpUtilMisc.DoubleToString(cog.X),
				COlpUtilMisc.DoubleToString(cog.Y),
				COlpUtilMisc.DoubleToString(cog.Z),
				COlpUtilMisc.DoubleToString(q1, "f6"),
				COlpUtilMisc.DoubleToString(q2, "f6"),
				COlpUtilMisc.DoubleToString(q3, "f6"),
				COlpUtilMisc.DoubleToString(q4, "f6"),
				COlpUtilMisc.DoubleToString(inertia.X),
				COlpUtilMisc.DoubleToString(inertia.Y),
				COlpUtilMisc.DoubleToString(inertia.Z));
		}

		/// <summary>
		/// Compare with another load value.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is tApGalleTorLoadDataVal))
			{
				return false;
			}

			tApGalleTorLoadDataVal load = (tApGalleTorLoadDataVal)obj;
			return Math.Abs(m_mass - load.Mass) < C_DBL_MASS_PRECISION
				&& AreVectorsEqual(CenterOfGravity, load.CenterOfGravity, C_DBL_COG_PRECISION)
				&& COlpUtilMath.AreMatricesEqual(AxesOfMoment, load.AxesOfMoment, C_DBL_AOM_PRECISION)
				&& AreVectorsEqual(Inertia, load.Inertia, C_DBL_INERTIA_PRECISION);
		}

		/// <summary>
		/// Hash code (mass only, values are compared with tolerances).
		/// </summary>
		public override int GetHashCode()
		{
			return Math.Round(m_mass, 3).GetHashCode();
		}

		#endregion

		#region Private helpers

		private static TxVector CopyVector(TxVector v)
		{
			return (v != null) ? new TxVector(v.X, v.Y, v.Z) : new TxVector(0, 0, 0);
		}

		private static TxTransformation CopyTransformation(TxTransformation t)
		{
			return (t != null) ? new TxTransformation(t) : new TxTransformation();
		}

		private static bool AreVectorsEqual(TxVector a, TxVector b, double precision)
		{
			return Math.Abs(a.X - b.X) < precision
				&& Math.Abs(a.Y - b.Y) < precision
				&& Math.Abs(a.Z - b.Z) < precision;
		}

		#endregion
	}

	/// <summary>
	/// CApGalleTorLoadData - RAPID loaddata.
	/// <example>
	/// <para>PERS loaddata Default:=[0.001,[0,0,0.001],[1,0,0,0],0,0,0];</para>
	/// </example>
	/// </summary>
	public class CApGalleTorLoadData : CApGalleTorScalarData
	{
		#region Member variables

		private tApGalleTorLoadDataVal m_val;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor from a RAPID declaration.
		/// </summary>
		/// <param name="definition">RAPID declaration, e.g. "PERS loaddata l1:=[1,[0,0,1],[1,0,0,0],0,0,0];"</param>
		/// <param name="module">module of the declaration; empty for local data</param>
		/// <param name="app">application layer</param>
		/// <exception cref="COlpUtilWrongStringFormatException">the value hasn't 6 parameters</exception>
		public CApGalleTorLoadData(string definition, string module, COlpUtilApplicationLayer app)
			: base(definition, module, app)
		{
			if (!IsDefinedByReference)
			{
				m_val = new tApGalleTorLoadDataVal(GetDataParams(definition));
			}

			m_decl = GetStorageType(definition);
		}

		/// <summary>
		/// Constructor from values.
		/// </summary>
		/// <param name="name">data name</param>
		/// <param name="app">application layer</param>
		/// <param name="decl">declaration range (PERS if UNDEFINED)</param>
		/// <param name="mass">mass (kg)</param>
		/// <param name="cog">center of gravity (mm)</param>
		/// <param name="aom">axes of moment</param>
		/// <param name="inertia">moments of inertia (kgm2)</param>
		public CApGalleTorLoadData(string name, COlpUtilApplicationLayer app, EnumGalleTorDataDeclarationRange decl,
			double mass, TxVector cog, TxTransformation aom, TxVector inertia)
			: base(name, app)
		{
			m_val = new tApGalleTorLoadDataVal(mass, cog, aom, inertia);
			m_decl = EnumGalleTorDataDeclarationRange.PERS;

			if (decl != EnumGalleTorDataDeclarationRange.UNDEFINED)
			{
				m_decl = decl;
			}
		}

		#endregion

		#region Properties

		/// <summary>Load value</summary>
		public tApGalleTorLoadDataVal Val
		{
			get { return new tApGalleTorLoadDataVal(m_val); }
		}

		/// <summary>Mass (kg)</summary>
		public double Mass
		{
			get { return m_val.Mass; }
		}

		/// <summary>Center of gravity (mm)</summary>
		public TxVector CenterOfGravity
		{
			get { return m_val.CenterOfGravity; }
		}

		/// <summary>Axes of moment</summary>
		public TxTransformation AxesOfMoment
		{
			get { return m_val.AxesOfMoment; }
		}

		/// <summary>Moments of inertia ix, iy, iz (kgm2)</summary>
		public TxVector Inertia
		{
			get { return m_val.Inertia; }
		}

		/// <summary>
		/// RAPID data type
		/// </summary>
		public override string DataType
		{
			get { return "loaddata"; }
		}

		/// <summary>
		/// Value without the enclosing brackets: "mass,[x,y,z],[q1,q2,q3,q4],ix,iy,iz".
		/// </summary>
		public override string DataDefinition
		{
			get { return m_val.ToString(); }
		}

		#endregion

		#region Virtual methods

		/// <summary>
		/// Copy the content of another load data into this one.
		/// </summary>
		public override bool CopyFields(CApGalleTorData refData)
		{
			CApGalleTorLoadData refLoad = refData as CApGalleTorLoadData;
			if (refLoad == null)
			{
				return false;
			}

			m_val = refLoad.Val;
			m_decl = refLoad.DeclRange;
			return true;
		}

		/// <summary>
		/// Compare another load data with this one (value and declaration range).
		/// </summary>
		public override bool Equals(CApGalleTorData refData)
		{
			CApGalleTorLoadData refLoad = refData as CApGalleTorLoadData;
			if (refLoad == null)
			{
				return false;
			}

			if (IsDefinedByReference || refLoad.IsDefinedByReference)
			{
				return RefVarName == refLoad.RefVarName && m_decl == refLoad.DeclRange;
			}

			return m_val.Equals(refLoad.Val) && m_decl == refLoad.DeclRange;
		}

		#endregion
	}
}
