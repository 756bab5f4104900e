/*
 * Builds a listitem array from a definition string. Unless the definition is by reference, each
 * element string becomes a CApGalleTorListitemData, and all of them share one declaration range.
 * The class then offers the elements' item names and bounds-checked access by index.
 */
using System;
using System.Collections.Specialized;
using Tecnomatix.Engineering;
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
	/// <summary>
	/// Listitem array type (old palletizing only)
	/// </summary>
	public class CApGalleTorListitemDataArray : CApGalleTorArrayData
	{
		#region Constructors and destructors
		public CApGalleTorListitemDataArray( string definition, string module, COlpUtilApplicationLayer app )
			: base( definition, module, app )
		{
			// For a definition by reference, this constructor creates no elements.
			if ( IsDefinedByReference == false )
			{
				// set decl range
				EnumGalleTorDataDeclarationRange decl = GetStorageType( definition );

				// Each element string yields one element, so m_elt has pointList.Count entries,
				// and an empty collection gives an empty array.
				StringCollection pointList = GetDataElements( definition );
				m_elt = new CApGalleTorListitemData[pointList.Count];
				int iIdx = 0;
				for ( iIdx = 0; iIdx < pointList.Count; ++iIdx )
				{
					m_elt[iIdx] = new CApGalleTorListitemData( app, decl, pointList[iIdx] );
				}
			}
		}
		#endregion

		#region Properties
		public override string DataType
		{
			get { return "listitem"; }
		}

		public StringCollection ItemNames
		{
			get
			{
				// A fresh collection is built on every read, and the names keep element order.
				StringCollection sc = new StringCollection();
				foreach ( CApGalleTorListitemData data in m_elt )
				{
					sc.Add( data.ItemName );
				}
				return sc;
			}
		}
		#endregion

		#region Item management
		/// <summary>
		/// Get item at index
		/// </summary>
		/// <param name="idx">item index</param>
		/// <returns>Listitem data if sucessful, otherwise null.</returns>
		public CApGalleTorListitemData GetStringDataAt( int idx )
		{
			// An out-of-range index returns null instead of throwing; for example, with Count 3,
			// an idx of 3 or -1 gives null.
			if ( idx < 0 || idx >= Count )
			{
				return null;
			}
			// The as cast gives null if the stored element is not a listitem.
			return m_elt[idx] as CApGalleTorListitemData;
		}
		#endregion
	}
}
