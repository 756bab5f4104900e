using System.Collections.Specialized;
using System.Windows.Forms;
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
	/// <summary>
	/// Scalar type Num
	/// </summary>
	public class CApGalleTorNumData : CApGalleTorScalarData
	{
		#region Managed string management
		public const string C_STR_NUMDATA_DEFINITION_FMT = "{0} {1} {2}:={3};";
		#endregion

		#region Member variables
		/// <summary>
		/// The undefined marker stays in place until a definition is parsed or a value is given.
		/// </summary>
		private decimal				m_dVal			= CGalleTorConst.C_DEC_ABB_UNDEFINED_VALUE;
		#endregion

		#region Constructors and destructors
		// construct from a data definition
		public CApGalleTorNumData( string definition, string module, COlpUtilApplicationLayer app )
			: base( definition, module, app )
		{
			// Data defined by reference keeps the undefined marker as its value.
			if ( IsDefinedByReference == false )
			{
				StringCollection refs = GetDataParams( definition );
				// initialize the occurrences
				if ( refs != null && refs.Count == 1 )
				{
					m_dVal = COlpUtilMisc.StringToDecimal( refs[0] );
				}
			}
			m_decl = GetStorageType( definition );
		}
		public CApGalleTorNumData( string name, COlpUtilApplicationLayer app, decimal dVal )
			: base ( name, app )
		{
			m_dVal			= dVal;
			// Declaration range defaults to CONST, and UNDEFINED in the next constructor keeps it.
			m_decl			= EnumGalleTorDataDeclarationRange.CONST;
		}
		public CApGalleTorNumData( string name, COlpUtilApplicationLayer app, EnumGalleTorDataDeclarationRange decl, decimal dVal )
			: this( name, app, dVal )
		{
			if ( decl != EnumGalleTorDataDeclarationRange.UNDEFINED )
			{
				m_decl = decl;
			}
		}
		#endregion

		#region Properties
		public decimal Value
		{
			get { return m_dVal; }
		}
		public override string DataType
		{
			get { return "num"; }
		}
		public override string DataDefinition
		{
			get
			{
				return string.Format( "{0}", COlpUtilMisc.DecimalToString(m_dVal) );
			}
		}
		#endregion

		#region Virtual functions
		public override string ToString()
		{
			return string.Format( C_STR_NUMDATA_DEFINITION_FMT,
				COlpUtilMisc.GetDescription( m_decl ),
				DataType,
				m_name,
				DataDefinition );
		}
		/// <summary>
		/// Copy the content of another object of same type
		/// </summary>
		/// <param name="refData">reference data to copy</param>
		/// <returns>true if copy is successful</returns>
		public override bool CopyFields( CApGalleTorData refData )
		{
			CApGalleTorNumData numData = refData as CApGalleTorNumData;
			if ( numData == null )
			{
				return false;
			}
			// Only the value is copied. Name and declaration range stay unchanged.
			m_dVal = numData.Value;
			return true;
		}
		/// <summary>
		/// Tests if another data equals this
		/// </summary>
		/// <param name="refData">data to compare</param>
		/// <returns>true if both data are equal otherwise false.</returns>
		public override bool Equals( CApGalleTorData refData )
		{
			CApGalleTorNumData numData = refData as CApGalleTorNumData;
			if ( numData == null ) return false;
			// If either side is defined by reference, its stored value is not meaningful, so the
			// base comparison decides.
			if ( IsDefinedByReference || numData.IsDefinedByReference ) return base.Equals( refData );
			if ( m_dVal != numData.Value ) return false;

			// The name is not part of equality.
			if ( refData.DeclRange != DeclRange ) return false;

			return true;
		}
		#endregion
	}
}
