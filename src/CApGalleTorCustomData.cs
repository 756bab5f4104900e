/*
 * Holds a customdata record whose type is either a user type, resolved on the robot once at
 * construction, or a standard type, looked up again on each query. GetCustomDataType finds a
 * parameter descriptor by name. The descriptor's Index picks the stored value from the base
 * parameter list, and its class decides the .NET type reported. ToString returns the declaration
 * text, dropping the brackets around the value when the resolved type does not use them.
 */
using System;

using System.Collections.Specialized;

using Tecnomatix.Engineering;
using TxEuOlpUtil;
using System.Text.RegularExpressions;

namespace TxEuGalleTor.Common
{
	/// <summary>
	/// customdata type
	/// </summary>
	public class CApGalleTorCustomData : CApGalleTorProcessData
	{
		/// <summary>
		/// Stays null for standard custom data and for user types the robot does not know; DataType
		/// and GetCustomDataType then fall back on m_sDataType.
		/// </summary>
		private CApGalleTorCustomDataType m_dataType;
		private string m_sDefinition;
		/// <summary>
		/// Only set by the constructor that takes the parts separately; the parsing constructor
		/// leaves it null.
		/// </summary>
		private string m_sDataDefinition;
		private bool m_bIsStandardCustomData = false;

		public override string DataType
		{
			get
			{
				if ( m_dataType == null )
					return m_sDataType;
				else
					return m_dataType.Name;
			}
		}
		public override string DataDefinition
		{
			get 
			{
				return m_sDataDefinition;
			}
		}
		public override string ToString()
		{
			if (m_dataType == null || m_dataType.UseBrackets )
				return m_sDefinition;
			else
				return Regex.Replace( m_sDefinition, @"(.+\:\s*\=\s*)\[(.+)\]", @"$1$2" );
		}
		public CApGalleTorCustomData( string sDefinition, string sModule, bool bIsStandardCustomData, COlpUtilApplicationLayer app )
			: base( sDefinition, sModule, app )
		{
			m_sDefinition = sDefinition;
			m_bIsStandardCustomData = bIsStandardCustomData;
			// An unknown type name is reported but does not stop construction, so the object goes
			// on with m_dataType null.
			if (bIsStandardCustomData == false && m_sDataType != null && m_sDataType != "")
			{
				m_dataType = Robot.GetCustomDataTypeByName( m_sDataType );
				if ( m_dataType == null )
					m_app.ReportError( "ABB_UNKNOWN_CUSTOM_DATA_ON_ROBOT", "DataType: " + m_sDataType );
			}
		}
		public CApGalleTorCustomData( string sDefinition, EnumGalleTorDataDeclarationRange eStoreType,
			string sDataType, string sName, string sDataDefinition, string sModule, bool bIsStandardCustomData, COlpUtilApplicationLayer app )
			: base( sDefinition, sModule, app )
		{
			m_decl = eStoreType;
			m_name = sName;
			m_module = sModule;
			m_sDataType = sDataType;
			m_sDataDefinition = sDataDefinition;
			m_sDefinition = sDefinition;
			m_bIsStandardCustomData = bIsStandardCustomData;
			if (bIsStandardCustomData == false && m_sDataType != null && m_sDataType != "")
			{
				m_dataType = Robot.GetCustomDataTypeByName( m_sDataType );
				if ( m_dataType == null )
					m_app.ReportError( "ABB_UNKNOWN_CUSTOM_DATA_ON_ROBOT", "DataType: " + m_sDataType );
			}
		}
		public Type GetType( string sParamName )
		{
			CApGalleTorCustomDataType.CGalleTorCustomDataParam param = GetCustomDataType( sParamName );
			if ( param == null )
				return null;
			// Uses exact class comparison, so a class derived from one of these parameter kinds
			// gives null, as does a name with no parameter.
			if ( param.GetType() == typeof( CApGalleTorCustomDataType.CGalleTorCustomDataParamInt ))
				return typeof(int);
			else if ( param.GetType() == typeof( CApGalleTorCustomDataType.CGalleTorCustomDataParamInt64 ))
				return typeof(Int64);
			else if ( param.GetType() == typeof( CApGalleTorCustomDataType.CGalleTorCustomDataParamDouble ))
				return typeof(double);
			else if ( param.GetType() == typeof( CApGalleTorCustomDataType.CGalleTorCustomDataParamString ))
				return typeof(string);
			else if ( param.GetType() == typeof( CApGalleTorCustomDataType.CGalleTorCustomDataParamCombo ))
				return typeof(StringCollection);
			return null;
		}

		public CApGalleTorCustomDataType.CGalleTorCustomDataParam GetCustomDataType( string sParamName )
		{ 
			if ( m_dataType == null ) // standard type
			{
				CApGalleTorCustomDataType standardType = Robot.GetCustomDataTypeByName( m_sDataType );
				return standardType == null ? null : standardType.GetCustomDataParam( sParamName );
			}
			else
				return m_dataType.GetCustomDataParam( sParamName );
		}

		public string GetParamValueAsString( string sParamName )
		{
			CApGalleTorCustomDataType.CGalleTorCustomDataParam param = GetCustomDataType( sParamName );
			if ( param == null )
				return null;
			return GetParam(param.Index);
		}
	}
}
