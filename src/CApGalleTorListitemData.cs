/*
 * Holds a listitem value, a text of the form ["icon","item"], together with a name and a
 * declaration range. IconName and ItemName parse that text with C_REGEX_ITEM_FORMAT on each call.
 * ToString rebuilds a full declaration from the range description, the type keyword, the name and
 * the raw value.
 */
using System.Text.RegularExpressions;

using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
	/// <summary>
	/// Listitem type (old palletizing only)
	/// </summary>
	public class CApGalleTorListitemData : CApGalleTorScalarData
	{
		#region Managed string management
		public const string C_STR_LISTITEMDATA_DEFINITION_FMT = "{0} {1} {2}:={3};";
		#endregion

		#region Member variables
		private string			m_sVal;
		#endregion

		#region Regular expression definition
		/// <summary>
		/// Group 1 is the icon and group 2 the item, so '["a.gif","box"]' gives 'a.gif' and 'box'.
		/// Both groups are greedy: '["a","b","c"]' gives 'a","b' and 'c'.
		/// </summary>
		private static readonly Regex	C_REGEX_ITEM_FORMAT = new Regex( @"^\[\s*""(.*)""\s*,\s*""(.*)""\s*\]$", RegexOptions.IgnoreCase );
		#endregion

		#region Constructors and destructors
		public CApGalleTorListitemData( string definition, string module, COlpUtilApplicationLayer app )
			: base( definition, module, app )
		{
			m_sVal	= GetDataDefinitionRightTerm( definition );
		}
		/// <summary>
		/// Builds an unnamed item, as used for array elements.
		/// </summary>
		public CApGalleTorListitemData( COlpUtilApplicationLayer app, EnumGalleTorDataDeclarationRange decl, string sVal )
			: this( null, app, decl, sVal )
		{
		}
		public CApGalleTorListitemData( string name, COlpUtilApplicationLayer app, string sVal )
			: base ( name, app )
		{
			m_sVal			= sVal;
			// Defaults to CONST; the overload that takes a range replaces this unless UNDEFINED is
			// passed.
			m_decl			= EnumGalleTorDataDeclarationRange.CONST;
		}
		public CApGalleTorListitemData( string name, COlpUtilApplicationLayer app, EnumGalleTorDataDeclarationRange decl, string sVal )
			: this( name, app, sVal )
		{
			if ( decl != EnumGalleTorDataDeclarationRange.UNDEFINED )
			{
				m_decl = decl;
			}
		}
		#endregion

		#region Properties
		public string Value
		{
			get { return m_sVal; }
		}
		public string IconName
		{
			get
			{
				Match match = C_REGEX_ITEM_FORMAT.Match( m_sVal );
				if ( match != null && match.Success )
				{
					return match.Groups[1].Value;
				}
				else
				{
					// A value not in the two-string bracket form gives null here and in ItemName.
					return null;
				}
			}
		}
		public string ItemName
		{
			get
			{
				Match match = C_REGEX_ITEM_FORMAT.Match( m_sVal );
				if ( match != null && match.Success )
				{
					return match.Groups[2].Value;
				}
				else
				{
					return null;
				}
			}
		}
		public override string DataType
		{
			get { return "listitem"; }
		}
		public override string DataDefinition
		{
			get
			{
				return string.Format( "{0}", m_sVal );
			}
		}
		#endregion

		#region Virtual functions
		public override string ToString()
		{
			// With name li1 and value ["a","b"] this gives '<range description> listitem
			// li1:=["a","b"];'.
			return string.Format( C_STR_LISTITEMDATA_DEFINITION_FMT,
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
			CApGalleTorListitemData stringData = refData as CApGalleTorListitemData;
			if ( stringData == null ) return false;
			// Only the value is copied; the name and the declaration range stay as they were.
			m_sVal				= stringData.Value;

			return true;
		}
		/// <summary>
		/// Tests if another object equals this
		/// </summary>
		/// <param name="refData">object to compare</param>
		/// <returns>true if both objects are equal otherwise false.</returns>
		public override bool Equals( CApGalleTorData refData )
		{
			CApGalleTorListitemData stringData = refData as CApGalleTorListitemData;
			if ( stringData == null ) return false;
			if ( m_sVal != stringData.Value ) return false;

			// Names are not compared, so two items with equal value and range count as equal.
			if ( refData.DeclRange != DeclRange ) return false;

			return true;
		}
		#endregion
	}
}
