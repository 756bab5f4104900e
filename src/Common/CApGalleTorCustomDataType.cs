/*
 * Holds one data type read from an XML definition file: its name, a standard-type flag, a brackets
 * flag, and its parameters, each keyed by name and carrying a position index. ReadDefinitionFile
 * loads the file and, through Read, builds one type per element. Read turns each Param element
 * into an attribute dictionary, and Add converts that dictionary into a typed parameter object
 * (int, int64, double, string or combo). Positions follow first appearance; AllParamNames rebuilds
 * that order from the stored indices, and GetCustomDataParam looks a parameter up by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml;
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
	/// <remarks>
	/// Custom Data type defined in an XML configuration files.
	/// </remarks>
	public class CApGalleTorCustomDataType
	{
		/// <summary>
		/// Parameters keyed by name; each value is a CGalleTorCustomDataParam subclass. Add gives
		/// new names the current Count and lets replaced names keep their index, so the stored
		/// indices run from 0 to Count-1 without gaps.
		/// </summary>
		private HybridDictionary m_dicoParam = new HybridDictionary();
		/// <summary>
		/// Index for the parameter being added. It is set by every Add call that gets past the Name
		/// and ValueType checks, even when the type is not recognised and nothing is stored.
		/// </summary>
		private int m_iParamIndex = -1;
		private string m_sName;
		private bool m_bIsStandardDataType;
		private bool m_bUseBrackets;

		private const string C_STR_IDENT_NAME = "Name";
		private const string C_STR_VALUETYPE = "ValueType";
		private const string C_STR_TAG_PARAM = "Param";
		private const string C_STR_TAG_DATA_TYPE = "DataType";
		private const string C_STR_USE_BRACKETS = "UseBrackets";


		public string Name { get { return m_sName; } }
		public bool UseBrackets { get { return m_bUseBrackets; } }
		/// <summary>
		/// Places each name at its stored Index rather than in enumeration order, so the array
		/// follows definition order. Example: Params A (int), B (double), then A again (string)
		/// give A index 0 and B index 1, and the result is ["A", "B"].
		/// </summary>
		public string[] AllParamNames
		{
			get
			{
				// A type with no parameters yields an empty array, not null.
				if (m_dicoParam.Count == 0)
					return new string[0];

				string[] asParamName = new string[m_dicoParam.Count];
				System.Collections.IEnumerator it = m_dicoParam.GetEnumerator();
				while (it.MoveNext())
				{
					string name = ((DictionaryEntry)it.Current).Key.ToString();
					int index = (m_dicoParam[name] as CGalleTorCustomDataParam).Index;
					asParamName[index] = name;
				}
				return asParamName;
			}
		}
		public int NumberOfParameters { get { return m_dicoParam.Count; } }
		public bool IsStandardDataType { get { return m_bIsStandardDataType; } }


		public CApGalleTorCustomDataType(string sName, bool bIsStandard, bool bUseBrackets)
		{
			m_sName = sName;
			m_bIsStandardDataType = bIsStandard;
			m_bUseBrackets = bUseBrackets;
		}


		/// <summary>
		/// Turns one Param element's attributes into a typed parameter. Without Name or ValueType
		/// the call returns and nothing is stored. A ValueType other than int, int64, double,
		/// string or combo (any letter case) is ignored too. Attributes left out keep the parameter
		/// class's own defaults.
		/// </summary>
		public void Add(HybridDictionary hdParam)
		{
			string sName = hdParam[C_STR_IDENT_NAME] as string;
			if (sName == null)
				return;

			String sValueType = hdParam[C_STR_VALUETYPE] as string;
			if (sValueType == null)
				return;
			// A ComboDef entry forces the combo kind whatever ValueType says, though ValueType
			// must still be present to pass the check above.
			if (hdParam["ComboDef"] != null)
				sValueType = "combo";
			// Re-adding an existing name keeps its position and replaces the parameter object; a
			// new name goes to the end. Example: with A and B stored, adding C gives index 2,
			// while adding A again gives 0.
			m_iParamIndex = m_dicoParam.Contains(sName) ? (m_dicoParam[sName] as CGalleTorCustomDataParam).Index : m_dicoParam.Count;
			switch (sValueType.ToLower())
			{
				case "int":
					CGalleTorCustomDataParamInt aInt = new CGalleTorCustomDataParamInt(sName, m_iParamIndex);
					object obj = hdParam["MinVal"];
					if (obj != null)
						aInt.MinVal = COlpUtilMisc.StringToInt(obj as String);
					obj = hdParam["MaxVal"];
					if (obj != null)
						aInt.MaxVal = COlpUtilMisc.StringToInt(obj as String);
					obj = hdParam["Default"];
					if (obj != null)
						aInt.Default = COlpUtilMisc.StringToInt(obj as String);
					obj = hdParam["Unit"];
					if (obj != null)
						aInt.Unit = obj as string;
					m_dicoParam[sName] = aInt;
					break;

				case "int64":
					CGalleTorCustomDataParamInt64 aInt64 = new CGalleTorCustomDataParamInt64(sName, m_iParamIndex);
					obj = hdParam["MinVal"];
					if (obj != null)
						aInt64.MinVal = COlpUtilMisc.StringToInt64(obj as string);
					obj = hdParam["MaxVal"];
					if (obj != null)
						aInt64.MaxVal = COlpUtilMisc.StringToInt64(obj as string);
					obj = hdParam["Default"];
					if (obj != null)
						aInt64.Default = COlpUtilMisc.StringToInt64(obj as string);
					obj = hdParam["Unit"];
					if (obj != null)
						aInt64.Unit = obj as string;
					m_dicoParam[sName] = aInt64;
					break;

				case "double":
					CGalleTorCustomDataParamDouble aDouble = new CGalleTorCustomDataParamDouble(sName, m_iParamIndex);
					obj = hdParam["MinVal"];
					if (obj != null)
						aDouble.MinVal = COlpUtilMisc.StringToDouble(obj as string);
					obj = hdParam["MaxVal"];
					if (obj != null)
						aDouble.MaxVal = COlpUtilMisc.StringToDouble(obj as string);
					obj = hdParam["Default"];
					if (obj != null)
						aDouble.Default = COlpUtilMisc.StringToDouble(obj as string);
					obj = hdParam["Unit"];
					if (obj != null)
						aDouble.Unit = obj as string;
					m_dicoParam[sName] = aDouble;
					break;

				case "string":
					CGalleTorCustomDataParamString aString = new CGalleTorCustomDataParamString(sName, m_iParamIndex);
					obj = hdParam["Default"];
					if (obj != null)
						aString.Default = obj as string;
					m_dicoParam[sName] = aString;
					break;

				case "combo":
					CGalleTorCustomDataParamCombo aCombo = new CGalleTorCustomDataParamCombo(sName, m_iParamIndex);
					obj = hdParam["Default"];
					if (obj != null)
						aCombo.Default = obj as string;
					// The value list comes from Read and replaces the empty collection the combo
					// starts with.
					aCombo.Values = hdParam["ComboDef"] as StringCollection;
					m_dicoParam[sName] = aCombo;
					break;
			}
		}
		/// <summary>
		/// Reads a data type definition file. Each ArcData element (attribute Name) is an arc data structure: its
		/// SeamDataStructure, WeldDataStructure and WeaveDataStructure elements define the standard types seamdata,
		/// welddata and weavedata. Each DataType element (attributes Name, UseBrackets) of the DataTypes element is a
		/// custom type. Each Param element is one parameter: its attributes are what Add reads (Name, ValueType, MinVal,
		/// MaxVal, Default, Unit), its ComboDef elements the values of a combo parameter.
		/// </summary>
		public static void ReadDefinitionFile(string sFile,
			Dictionary<string, Dictionary<string, CApGalleTorCustomDataType>> arcDataStructures,
			Dictionary<string, CApGalleTorCustomDataType> customDataTypes)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(sFile);
			// Each ArcData element yields its own case-insensitive map, so seamdata, WeldData and
			// similar spellings find the same entry.
			foreach (XmlElement arc in doc.DocumentElement.SelectNodes(CGalleTorConst.C_STR_ARCDATA))
			{
				Dictionary<string, CApGalleTorCustomDataType> types = new Dictionary<string, CApGalleTorCustomDataType>(StringComparer.OrdinalIgnoreCase);
				// A structure element missing from the ArcData element leaves null under its key,
				// because Read returns null for a null element.
				types[CGalleTorConst.C_STR_SEAMDATA] = Read(arc[CGalleTorConst.C_STR_TAG_SEAMDATA_STRUCTURE], CGalleTorConst.C_STR_SEAMDATA, true, true);
				types[CGalleTorConst.C_STR_WELDDATA] = Read(arc[CGalleTorConst.C_STR_TAG_WELDDATA_STRUCTURE], CGalleTorConst.C_STR_WELDDATA, true, true);
				types[CGalleTorConst.C_STR_WEAVEDATA] = Read(arc[CGalleTorConst.C_STR_TAG_WEAVEDATA_STRUCTURE], CGalleTorConst.C_STR_WEAVEDATA, true, true);
				// A repeated Name replaces the earlier entry, including entries already in the
				// caller's dictionary; DataType names below behave the same way.
				arcDataStructures[arc.GetAttribute(C_STR_IDENT_NAME)] = types;
			}
			foreach (XmlElement type in doc.DocumentElement.SelectNodes(CGalleTorConst.C_STR_TAG_CUSTOMDATA_TYPES + "/" + C_STR_TAG_DATA_TYPE))
			{
				string sName = type.GetAttribute(C_STR_IDENT_NAME);
				// Brackets stay on unless UseBrackets reads "false" in any letter case. So "FALSE"
				// turns them off, while a missing attribute or any other value keeps them on.
				customDataTypes[sName] = Read(type, sName, false, type.GetAttribute(C_STR_USE_BRACKETS).ToLower() != "false");
			}
		}

		/// <summary>The type of one element of a definition file, one parameter per Param element (null: no element).</summary>
		private static CApGalleTorCustomDataType Read(XmlElement element, string sName, bool bIsStandard, bool bUseBrackets)
		{
			// A null element gives a null type rather than an empty one, and the caller stores
			// that null as is.
			if (element == null)
				return null;
			CApGalleTorCustomDataType type = new CApGalleTorCustomDataType(sName, bIsStandard, bUseBrackets);
			foreach (XmlElement param in element.SelectNodes(C_STR_TAG_PARAM))
			{
				HybridDictionary hdParam = new HybridDictionary();
				// Every attribute is copied as text under its own name, which is where Add finds
				// Name, ValueType, MinVal, MaxVal, Default and Unit.
				foreach (XmlAttribute attribute in param.Attributes)
					hdParam[attribute.Name] = attribute.Value;
				XmlNodeList comboDef = param.SelectNodes(CGalleTorConst.C_STR_XML_COMBO_DEF);
				// The list is stored only when at least one value element exists; otherwise the
				// key stays absent and Add keeps the declared ValueType.
				if (comboDef.Count > 0)
				{
					StringCollection values = new StringCollection();
					foreach (XmlElement value in comboDef)
						values.Add(value.InnerText.Trim());
					hdParam[CGalleTorConst.C_STR_XML_COMBO_DEF] = values;
				}
				// Params are added in document order, which fixes their indices.
				type.Add(hdParam);
			}
			return type;
		}

		/// <remarks>
		/// <returns>The custom data type parameter</returns>
		/// </remarks>
		public CGalleTorCustomDataParam GetCustomDataParam(string sParamName)
		{
			// Returns null for an unknown name. The result is typed as the base class; the
			// concrete subclass matches the ValueType the parameter was built from.
			if (m_dicoParam.Contains(sParamName))
			{
				return m_dicoParam[sParamName] as CGalleTorCustomDataParam;
			}
			return null;
		}
		#region CGalleTorCustomDataParam
		/// <summary>
		/// Base of every parameter kind: its name and its position within the owning type, both
		/// fixed at construction.
		/// </summary>
		public class CGalleTorCustomDataParam
		{
			private string m_sName;
			private int m_iIndex;


			public string Name { get { return m_sName; } }
			public int Index { get { return m_iIndex; } }


			public CGalleTorCustomDataParam(string sName, int iIndex)
			{
				m_sName = sName;
				m_iIndex = iIndex;
			}
		}
		#endregion
		#region CGalleTorCustomDataParamInt
		/// <remarks>
		/// <summary>
		/// Custom Data type int parameter from an XML configuration file.
		/// </summary>
		/// </remarks>
		public class CGalleTorCustomDataParamInt : CGalleTorCustomDataParam
		{
			/// <summary>
			/// Without MinVal or MaxVal the range spans the whole int domain.
			/// </summary>
			private int m_iMinVal = Int32.MinValue;
			private int m_iMaxVal = Int32.MaxValue;
			/// <summary>
			/// Default stays at the library's uninitialised marker when the definition gives none.
			/// </summary>
			private int m_iDefault = COlpUtilMisc.C_INT_UNINITIALIZED;
			private string m_sUnit = "";


			public int MinVal
			{
				get { return m_iMinVal; }
				set { m_iMinVal = value; }
			}
			public int MaxVal
			{
				get { return m_iMaxVal; }
				set { m_iMaxVal = value; }
			}
			public int Default
			{
				get { return m_iDefault; }
				set { m_iDefault = value; }
			}
			public string Unit
			{
				get { return m_sUnit; }
				set { m_sUnit = value; }
			}


			public CGalleTorCustomDataParamInt(string sName, int iIndex)
				: base(sName, iIndex)
			{ }
		}
		#endregion
		#region CGalleTorCustomDataParamInt64
		/// <remarks>
		/// <summary>
		/// Custom Data type Int64 parameter from an XML configuration file.
		/// </summary>
		/// </remarks>
		public class CGalleTorCustomDataParamInt64 : CGalleTorCustomDataParam
		{
			private long m_iMinVal = Int64.MinValue;
			private long m_iMaxVal = Int64.MaxValue;
			/// <summary>
			/// Uses the int uninitialised marker widened to long, so an unset Default still equals
			/// that marker.
			/// </summary>
			private long m_iDefault = COlpUtilMisc.C_INT_UNINITIALIZED;
			private string m_sUnit = "";


			public long MinVal
			{
				get { return m_iMinVal; }
				set { m_iMinVal = value; }
			}
			public long MaxVal
			{
				get { return m_iMaxVal; }
				set { m_iMaxVal = value; }
			}
			public long Default
			{
				get { return m_iDefault; }
				set { m_iDefault = value; }
			}
			public string Unit
			{
				get { return m_sUnit; }
				set { m_sUnit = value; }
			}


			public CGalleTorCustomDataParamInt64(string sName, int iIndex)
				: base(sName, iIndex)
			{ }
		}
		#endregion
		#region CGalleTorCustomDataParamDouble
		/// <remarks>
		/// <summary>
		/// Custom Data type double parameter from an XML configuration file.
		/// </summary>
		/// </remarks>
		public class CGalleTorCustomDataParamDouble : CGalleTorCustomDataParam
		{
			private double m_dMinVal = Double.MinValue;
			private double m_dMaxVal = Double.MaxValue;
			/// <summary>
			/// An unset Default holds the library's double uninitialised marker, and the range
			/// spans all finite doubles.
			/// </summary>
			private double m_dDefault = COlpUtilMisc.C_DOUBLE_UNINITIALIZED;
			private string m_sUnit = "";


			public double MinVal
			{
				get { return m_dMinVal; }
				set { m_dMinVal = value; }
			}
			public double MaxVal
			{
				get { return m_dMaxVal; }
				set { m_dMaxVal = value; }
			}
			public double Default
			{
				get { return m_dDefault; }
				set { m_dDefault = value; }
			}
			public string Unit
			{
				get { return m_sUnit; }
				set { m_sUnit = value; }
			}


			public CGalleTorCustomDataParamDouble(string sName, int iIndex)
				: base(sName, iIndex)
			{ }
		}
		#endregion
		#region CGalleTorCustomDataParamString
		/// <remarks>
		/// <summary>
		/// Custom Data type string parameter from an XML configuration file.
		/// </summary>
		/// </remarks>
		public class CGalleTorCustomDataParamString : CGalleTorCustomDataParam
		{
			private string m_sDefault;


			public string Default
			{
				get { return m_sDefault; }
				set { m_sDefault = value; }
			}


			public CGalleTorCustomDataParamString(string sName, int iIndex)
				: base(sName, iIndex)
			{ }
		}
		#endregion
		#region CGalleTorCustomDataParamCombo
		/// <remarks>
		/// <summary>
		/// Custom Data type combo parameter from an XML configuration file.
		/// </summary>
		/// </remarks>
		public class CGalleTorCustomDataParamCombo : CGalleTorCustomDataParam
		{
			/// <summary>
			/// Starts as an empty collection; Add replaces it with the list parsed from the
			/// ComboDef elements.
			/// </summary>
			private StringCollection m_scValues = new StringCollection();
			private string m_sDefault;


			public string Default
			{
				get { return m_sDefault; }
				set { m_sDefault = value; }
			}
			public StringCollection Values
			{
				get { return m_scValues; }
				set { m_scValues = value; }
			}


			public CGalleTorCustomDataParamCombo(string sName, int iIndex)
				: base(sName, iIndex)
			{ }
		}
		#endregion
	}
}
