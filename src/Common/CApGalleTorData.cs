using System;
using System.Collections.Specialized;
using System.Text;
using System.Text.RegularExpressions;

using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
	/// <summary>
	/// CApGalleTorData - Base class of all RAPID data (scalar and array).
	///
	/// A RAPID data is declared as such:
	/// <example>
	/// <para>LOCAL PERS tooldata t1:=[TRUE,[[0,0,100],[1,0,0,0]],[1,[0,0,1],[1,0,0,0],0,0,0]];</para>
	/// <para>CONST speeddata v100:=[100,500,5000,1000];</para>
	/// <para>PERS num n:=3;</para>
	/// <para>VAR string s{2}:=["a","b"];</para>
	/// <para>PERS tooldata t2:=t1; (defined by reference)</para>
	/// <para>PERS robtarget p1:=[[..],[..],[..],[..]]; ! optional comment</para>
	/// </example>
	/// The base class holds what every declaration has: declaration range, data type, name,
	/// module (empty for local data) and the by-reference state.
	/// </summary>
	public abstract class CApGalleTorData
	{
		#region Managed strings and regular expressions

		/// <summary>
		/// Format of a full data declaration: {0} declaration range, {1} data type, {2} name,
		/// {3} data definition (value without the enclosing brackets).
		/// </summary>
		protected const string C_STR_DATA_DEFINITION_FMT = "{0} {1} {2}:=[{3}];";

		/// <summary>
		/// Format of a declaration whose value is another data: {0} declaration range, {1} data type,
		/// {2} name, {3} referenced data name.
		/// </summary>
		private const string C_STR_DATA_REFERENCE_FMT = "{0} {1} {2}:={3};";

		/// <summary>
		/// Format of a declaration without value: {0} declaration range, {1} data type, {2} name.
		/// </summary>
		private const string C_STR_DATA_NO_VALUE_FMT = "{0} {1} {2};";

		/// <summary>
		/// Format of a decorated name: {0} data name, {1} module.
		/// </summary>
		private const string C_STR_DECORATED_NAME_FMT = "{0} ({1})";

		/// <summary>
		/// Leading declaration range words of a declaration.
		/// Group 1: the declaration range (INLINE, CONST, LOCAL CONST, TASK PERS ...)
		/// </summary>
		public static readonly Regex C_REGEX_DECLARATION_RANGE = new Regex(
			@"^\s*(INLINE|(?:(?:LOCAL|TASK)\s+)?(?:CONST|PERS|VAR))\s+",
			RegexOptions.IgnoreCase);

		/// <summary>
		/// Scalar data declaration.
		/// Groups: 1 LOCAL/TASK, 2 range word, 3 data type, 4 name, 5 value (right of ":="), 6 trailing comment.
		/// </summary>
		protected static readonly Regex C_REGEX_SCALAR_DATA_DEFINITION = new Regex(
			@"^\s*(?:(LOCAL|TASK)\s+)?(INLINE|CONST|PERS|VAR)\s+(\w+)\s+(\w+)\s*" +
			@"(?::=\s*((?:""[^""]*""|[^"";!])*?))?\s*;?\s*(?:!\s*(.*?))?\s*$",
			RegexOptions.IgnoreCase | RegexOptions.Singleline);

		/// <summary>
		/// Array data declaration.
		/// Groups: 1 LOCAL/TASK, 2 range word, 3 data type, 4 name, 5 first dimension, 6 second dimension,
		/// 7 elements (right of ":="), 8 trailing comment.
		/// </summary>
		protected static readonly Regex C_REGEX_ARRAY_DATA_DEFINITION = new Regex(
			@"^\s*(?:(LOCAL|TASK)\s+)?(INLINE|CONST|PERS|VAR)\s+(\w+)\s+(\w+)\s*" +
			@"\{\s*(\w+|\*)\s*(?:,\s*(\w+|\*)\s*)?(?:,\s*(?:\w+|\*)\s*)?\}\s*" +
			@"(?::=\s*((?:""[^""]*""|[^"";!])*?))?\s*;?\s*(?:!\s*(.*?))?\s*$",
			RegexOptions.IgnoreCase | RegexOptions.Singleline);

		/// <summary>
		/// A definition enclosed in brackets, e.g. "[1,2,3]".
		/// </summary>
		protected static readonly Regex C_REGEX_DEFINITION_IN_BRACKETS = new Regex(
			@"^\s*\[.*\]\s*$",
			RegexOptions.Singleline);

		/// <summary>
		/// A value which is the name of another data (definition by reference).
		/// </summary>
		private static readonly Regex C_REGEX_REFERENCE_VALUE = new Regex(
			@"^[A-Za-z]\w*$");

		/// <summary>
		/// A decorated name: "name (module)".
		/// </summary>
		private static readonly Regex C_REGEX_DECORATED_NAME = new Regex(
			@"^\s*(.*?)\s*\((.*)\)\s*$",
			RegexOptions.Singleline);

		#endregion

		#region Member variables

		/// <summary>declaration range</summary>
		protected EnumGalleTorDataDeclarationRange m_decl = EnumGalleTorDataDeclarationRange.UNDEFINED;
		/// <summary>data name</summary>
		protected string m_name;
		/// <summary>module in which the data is declared (empty for local data)</summary>
		protected string m_module = string.Empty;
		/// <summary>application layer (messages, robot)</summary>
		protected COlpUtilApplicationLayer m_app;
		/// <summary>data type as read from the declaration</summary>
		protected string m_sDataType = string.Empty;
		/// <summary>true when the data is declared LOCAL to its module</summary>
		protected bool m_localFlag;

		/// <summary>name of the data this one is defined by (null if defined by value)</summary>
		private string m_sRefVarName;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor from a RAPID declaration.
		/// Fills the declaration range, the local flag, the data type, the name, the module and the
		/// by-reference state. The value is left to the derived classes.
		/// </summary>
		/// <param name="definition">RAPID declaration, e.g. "PERS num n:=3;"</param>
		/// <param name="module">module in which the data is declared; null or empty for local data</param>
		/// <param name="app">application layer</param>
		public CApGalleTorData(string definition, string module, COlpUtilApplicationLayer app)
		{
			m_app = app;
			m_module = (module != null) ? module : string.Empty;

			if (definition == null)
			{
				return;
			}

			string sValue = null;
			Match match = C_REGEX_SCALAR_DATA_DEFINITION.Match(definition);
			if (match.Success)
			{
				sValue = match.Groups[5].Value;
			}
			else
			{
				match = C_REGEX_ARRAY_DATA_DEFINITION.Match(definition);
				if (match.Success)
				{
					sValue = match.Groups[7].Value;
				}
			}

			m_decl = GetStorageType(definition);

			if (match.Success)
			{
				m_localFlag = string.Compare(match.Groups[1].Value, "LOCAL", StringComparison.OrdinalIgnoreCase) == 0;
				m_sDataType = match.Groups[3].Value;
				m_name = match.Groups[4].Value;

				sValue = sValue.Trim();
				if (C_REGEX_REFERENCE_VALUE.IsMatch(sValue)
					&& string.Compare(sValue, "TRUE", StringComparison.OrdinalIgnoreCase) != 0
					&& string.Compare(sValue, "FALSE", StringComparison.OrdinalIgnoreCase) != 0)
				{
					m_sRefVarName = sValue;
				}
			}
		}

		/// <summary>
		/// Constructor from a name (data created in Process Simulate).
		/// </summary>
		/// <param name="name">data name; may be null (inline data, array elements)</param>
		/// <param name="app">application layer</param>
		public CApGalleTorData(string name, COlpUtilApplicationLayer app)
		{
			m_name = name;
			m_app = app;
			m_module = string.Empty;
			m_localFlag = false;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Data name.
		/// </summary>
		public string Name
		{
			get { return m_name; }
		}

		/// <summary>
		/// Module in which the data is declared; empty for local data.
		/// </summary>
		public string Module
		{
			get { return m_module; }
		}

		/// <summary>
		/// Declaration range (CONST, PERS, LOCAL VAR ...).
		/// </summary>
		public EnumGalleTorDataDeclarationRange DeclRange
		{
			get { return m_decl; }
		}

		/// <summary>
		/// True when the data is declared LOCAL to its module.
		/// </summary>
		public bool LocalFlag
		{
			get { return m_localFlag; }
		}

		/// <summary>
		/// True when the data value is another data (e.g. "PERS tooldata t2:=t1;").
		/// </summary>
		public bool IsDefinedByReference
		{
			get { return !string.IsNullOrEmpty(m_sRefVarName); }
		}

		/// <summary>
		/// Name of the data this one is defined by; null when defined by value.
		/// </summary>
		public string RefVarName
		{
			get { return m_sRefVarName; }
		}

		/// <summary>
		/// Name shown to the user: the name for local data, "name (module)" for data of a module.
		/// <see cref="StripOffModuleName"/> gives the name back.
		/// </summary>
		public string DecoratedName
		{
			get
			{
				if (string.IsNullOrEmpty(m_module))
				{
					return m_name;
				}
				return string.Format(C_STR_DECORATED_NAME_FMT, m_name, m_module);
			}
		}

		/// <summary>
		/// RAPID data type (tooldata, speeddata ...).
		/// </summary>
		public abstract string DataType
		{
			get;
		}

		/// <summary>
		/// Data value, without the enclosing brackets.
		/// </summary>
		public abstract string DataDefinition
		{
			get;
		}

		/// <summary>
		/// The robot as CApGalleTorRobot.
		/// </summary>
		protected CApGalleTorRobot Robot
		{
			get { return m_app.RobotSystem as CApGalleTorRobot; }
		}

		#endregion

		#region Virtual methods

		/// <summary>
		/// Copy the content of another data of the same type into this one.
		/// </summary>
		/// <param name="refData">data to copy</param>
		/// <returns>true if the copy was done</returns>
		public virtual bool CopyFields(CApGalleTorData refData)
		{
			if (refData == null || refData.GetType() != GetType())
			{
				return false;
			}

			m_decl = refData.DeclRange;
			m_sRefVarName = refData.RefVarName;
			return true;
		}

		/// <summary>
		/// Compare the content (type, declaration range, value) of another data with this one.
		/// </summary>
		/// <param name="refData">data to compare</param>
		/// <returns>true if both data are equal</returns>
		public virtual bool Equals(CApGalleTorData refData)
		{
			if (refData == null || refData.GetType() != GetType())
			{
				return false;
			}

			if (IsDefinedByReference != refData.IsDefinedByReference)
			{
				return false;
			}

			if (IsDefinedByReference)
			{
				if (RefVarName != refData.RefVarName)
				{
					return false;
				}
			}
			else if (DataDefinition != refData.DataDefinition)
			{
				return false;
			}

			return m_decl == refData.DeclRange;
		}

		/// <summary>
		/// Full RAPID declaration of the data:
		/// <para>"{range} {type} {name}:=[{definition}];"</para>
		/// <para>"{range} {type} {name}:={reference};" for data defined by reference</para>
		/// <para>"{range} {type} {name};" for data without value</para>
		/// </summary>
		public override string ToString()
		{
			string sDecl = COlpUtilMisc.GetDescription(m_decl);
			string sFmt;
			string sValue;

			if (IsDefinedByReference)
			{
				sFmt = C_STR_DATA_REFERENCE_FMT;
				sValue = m_sRefVarName;
			}
			else
			{
				sValue = DataDefinition;
				sFmt = string.IsNullOrEmpty(sValue) ? C_STR_DATA_NO_VALUE_FMT : C_STR_DATA_DEFINITION_FMT;
			}

			string sDeclaration = string.Format(sFmt, sDecl, DataType, m_name, sValue);
			return string.IsNullOrEmpty(sDecl) ? sDeclaration.TrimStart() : sDeclaration;
		}

		#endregion

		#region Static methods

		/// <summary>
		/// Declaration range of a RAPID declaration.
		/// </summary>
		/// <param name="definition">RAPID declaration, e.g. "LOCAL PERS num n:=3;"</param>
		/// <returns>the declaration range; UNDEFINED if the declaration has none</returns>
		public static EnumGalleTorDataDeclarationRange GetStorageType(string definition)
		{
			if (definition == null)
			{
				return EnumGalleTorDataDeclarationRange.UNDEFINED;
			}

			Match match = C_REGEX_DECLARATION_RANGE.Match(definition);
			if (!match.Success)
			{
				return EnumGalleTorDataDeclarationRange.UNDEFINED;
			}

			string sRange = Regex.Replace(match.Groups[1].Value.Trim(), @"\s+", " ").ToUpperInvariant();
			return (EnumGalleTorDataDeclarationRange)COlpUtilMisc.GetEnumFromDescription(
				typeof(EnumGalleTorDataDeclarationRange), sRange);
		}

		/// <summary>
		/// Split a RAPID value into its parameters.
		/// One pair of enclosing brackets is removed, then the value is split on the commas which are
		/// neither inside inner brackets nor inside quoted strings. Parameters are trimmed; inner brackets
		/// and quotes are kept.
		/// <example>"[1,[2,3],"a,b"]" gives "1", "[2,3]", "\"a,b\""</example>
		/// </summary>
		/// <param name="definition">RAPID value</param>
		/// <returns>the parameters (empty for an empty value)</returns>
		public static StringCollection ExplodeToParams(string definition)
		{
			StringCollection sParams = new StringCollection();
			if (definition == null)
			{
				return sParams;
			}

			string sDef = definition.Trim();
			if (HasSurroundingBrackets(sDef))
			{
				sDef = sDef.Substring(1, sDef.Length - 2);
			}

			if (sDef.Trim().Length == 0)
			{
				return sParams;
			}

			return COlpUtilMisc.LineToStringCollection(sDef, ',', '[', ']', '"');
		}

		/// <summary>
		/// Enclose a value in brackets: "1,2" gives "[1,2]".
		/// </summary>
		public static string AddSurroundingBrackets(string definition)
		{
			return "[" + definition + "]";
		}

		/// <summary>
		/// Remove one pair of enclosing brackets: "[1,2]" gives "1,2". A value not enclosed in
		/// brackets is returned trimmed.
		/// </summary>
		public static string RemoveSurroundingBrackets(string definition)
		{
			if (definition == null)
			{
				return null;
			}

			string sDef = definition.Trim();
			if (HasSurroundingBrackets(sDef))
			{
				return sDef.Substring(1, sDef.Length - 2).Trim();
			}
			return sDef;
		}

		/// <summary>
		/// Raw text right of ":=" in a declaration, without the closing ";" and the trailing comment.
		/// <example>"VAR string s:="a;b"; ! text" gives "\"a;b\""</example>
		/// </summary>
		/// <param name="definition">RAPID declaration</param>
		/// <returns>the value text; empty if the declaration has no value</returns>
		public static string GetDataDefinitionRightTerm(string definition)
		{
			if (definition == null)
			{
				return string.Empty;
			}

			int iStart = IndexOfOutsideQuotes(definition, ":=", 0);
			if (iStart < 0)
			{
				return string.Empty;
			}
			iStart += 2;

			int iEnd = IndexOfOutsideQuotes(definition, ";", iStart);
			int iComment = IndexOfOutsideQuotes(definition, "!", iStart);
			if (iEnd < 0 || (iComment >= 0 && iComment < iEnd))
			{
				iEnd = iComment;
			}
			if (iEnd < 0)
			{
				iEnd = definition.Length;
			}

			return definition.Substring(iStart, iEnd - iStart).Trim();
		}

		/// <summary>
		/// Name of a data from its decorated name: "name (module)" gives "name".
		/// A name that isn't decorated is returned trimmed.
		/// </summary>
		/// <param name="decoratedName">decorated name (see <see cref="DecoratedName"/>)</param>
		/// <returns>the data name</returns>
		public static string StripOffModuleName(string decoratedName)
		{
			if (decoratedName == null)
			{
				return null;
			}

			Match match = C_REGEX_DECORATED_NAME.Match(decoratedName);
			if (match.Success)
			{
				return match.Groups[1].Value;
			}
			return decoratedName.Trim();
		}

		#endregion

		#region Private helpers

		/// <summary>
		/// True if the (trimmed) value starts with "[" whose matching "]" is the last character.
		/// </summary>
		private static bool HasSurroundingBrackets(string sDef)
		{
			if (sDef.Length < 2 || sDef[0] != '[' || sDef[sDef.Length - 1] != ']')
			{
				return false;
			}

			int iDepth = 0;
			bool bInQuotes = false;
			for (int i = 0; i < sDef.Length; i++)
			{
				char c = sDef[i];
				if (c == '"')
				{
					bInQuotes = !bInQuotes;
				}
				else if (!bInQuotes)
				{
					if (c == '[')
					{
						iDepth++;
					}
					else if (c == ']')
					{
						iDepth--;
						if (iDepth == 0)
						{
							return i == sDef.Length - 1;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Index of a token which is not inside a quoted string; -1 if none.
		/// </summary>
		private static int IndexOfOutsideQuotes(string s, string token, int startIndex)
		{
			bool bInQuotes = false;
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '"')
				{
					bInQuotes = !bInQuotes;
				}
				else if (!bInQuotes && i >= startIndex && string.CompareOrdinal(s, i, token, 0, token.Length) == 0)
				{
					return i;
				}
			}
			return -1;
		}

		#endregion
	}
}
