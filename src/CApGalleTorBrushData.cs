/*
 * Represents a brushdata record with four integer settings: fluid, atom, shape and voltage. Each
 * setting sits at a fixed position in the parameter list held by CApGalleTorProcessData, and each
 * property reads its slot through GetIntParam.
 */
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
	/// <summary>
	/// brushdata type
	/// </summary>
	public class CApGalleTorBrushData : CApGalleTorProcessData
	{
		#region Private class members
		/// <summary>
		/// Fixed slot positions 0 to 3. The value-based constructor passes its four values in this
		/// same order, so the two must stay in step.
		/// </summary>
		private int		C_INDEX_FLUID		= 0;
		private int		C_INDEX_ATOM		= 1;
		private int		C_INDEX_SHAPE		= 2;
		private int		C_INDEX_VOLTAGE		= 3;
		#endregion

		#region Constructors and destructors
		/// <summary>
		/// Builds the record from declaration text with four parameter slots, taking the storage
		/// class from that same text.
		/// </summary>
		public CApGalleTorBrushData( string definition, string module, COlpUtilApplicationLayer app )
			: base( definition, module, 4, app )
		{
			m_decl = GetStorageType( definition );
		}
		public CApGalleTorBrushData( string definition, COlpUtilApplicationLayer app )
			: base( definition, app )
		{
		}
		/// <summary>
		/// Builds the record from values, keeping the given declaration range.
		/// </summary>
		public CApGalleTorBrushData( string name, COlpUtilApplicationLayer app, 
			EnumGalleTorDataDeclarationRange decl,
			int iFluid, int iAtom, int iShape, int iVoltage )
			: base( name, app, iFluid.ToString(), iAtom.ToString(), iShape.ToString(), iVoltage.ToString() )
		{
			m_decl	= decl;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Get fluid
		/// </summary>
		public int Fluid
		{
			get { return GetIntParam(C_INDEX_FLUID); }
		}

		/// <summary>
		/// Get atom
		/// </summary>
		public int Atom
		{
			get { return GetIntParam(C_INDEX_ATOM); }
		}

		/// <summary>
		/// Get shape
		/// </summary>
		public int Shape
		{
			get { return GetIntParam(C_INDEX_SHAPE); }
		}

		/// <summary>
		/// Get voltage
		/// </summary>
		public int Voltage
		{
			get { return GetIntParam(C_INDEX_VOLTAGE); }
		}
		public override string DataType
		{
			// Fixed type keyword for this record.
			get { return "brushdata"; }
		}
		#endregion
	}
}
