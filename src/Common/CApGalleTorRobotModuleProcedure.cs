/*
 * Parses a robot procedure's source lines into a return type, an argument list, separate switch
 * and optional parameter lists, and a body without header or end lines. The constructor runs the
 * parse once, and ParametersAnalyse splits each header's argument text. GetBody later uses the
 * switch and optional lists to rewrite the body for one call. According to which of those
 * parameters the call supplies, it turns Present(...) tests into TRUE or FALSE and rewrites or
 * drops the "\name?arg" forwarding forms.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
	public class CApGalleTorRobotModuleProcedure : COlpUtilRobotModuleProcedure
	{
		/// <summary>
		/// Typed array patterns capture the name in group 1; the generic one captures the element
		/// type in group 1 and the name in group 2.
		/// </summary>
		private static readonly Regex C_REGEX_TYPE_ARRAY_NUM = new Regex("VAR\\s+num\\s+(\\w+)\\s*\\{\\S+\\}");
		private static readonly Regex C_REGEX_TYPE_ARRAY_BOOL = new Regex("VAR\\s+bool\\s+(\\w+)\\s*\\{\\S+\\}");
		private static readonly Regex C_REGEX_TYPE_ARRAY_STRING = new Regex("VAR\\s+string\\s+(\\w+)\\s*\\{\\S+\\}");
		private static readonly Regex C_REGEX_TYPE_ARRAY_DATA = new Regex("VAR\\s+(\\w+)\\s+(\\w+)\\s*\\{\\S+\\}");
		private static readonly Regex C_REGEX_TYPE_TWO_DIM_ARRAY_STRING = new Regex("string\\s+(\\w+)\\s*\\{\\S+,\\S+\\}");
		/// <summary>
		/// Remove a comma left behind after an argument is dropped: one right after "(" and one
		/// right after a line's leading word.
		/// </summary>
		private static readonly Regex C_REGEX_PARENTH_COMMA = new Regex("\\(\\s*,");
		private static readonly Regex C_REGEX_CALL_COMMA = new Regex("^(\\s*\\w+\\s*),");

		/// <summary>
		/// Both lists grow with every header line parsed and are never cleared here.
		/// </summary>
		private StringCollection m_switchParams = new StringCollection();
		private ArrayList m_optionalParams = new ArrayList();

		private const string C_STR_TYPE_NUM = "num";
		private const string C_STR_TYPE_BOOL = "bool";
		private const string C_STR_TYPE_STRING = "string";
		/// <summary>
		/// Each format takes a parameter name and gives a pattern: Present(name) with any inner
		/// spacing, or a backslash, the name, "?" and a captured word.
		/// </summary>
		private const string C_STR_PRESENT_PATTERN_FMT = "Present\\s*\\(\\s*{0}\\s*\\)";
		private const string C_STR_QUESTION_MARK_PARAM_PATTERN_FMT = "\\\\{0}\\?(\\w+)";
		private const string C_STR_QUESTION_MARK_SWITCH_PARAM_REPLACEMENT_FMT = "\\{0}";
		/// <summary>
		/// $1 restores the word captured after "?", so "\Speed?spd" becomes "\Speed:=spd".
		/// </summary>
		private const string C_STR_QUESTION_MARK_OPTIONAL_PARAM_REPLACEMENT_FMT = "\\{0}:=$1";



		public CApGalleTorRobotModuleProcedure(COlpUtilApplicationLayer app, COlpUtilRobotModule module, string name, StringCollection buffer, bool bDummy = false)
			: base(app, name, module, bDummy)
		{
			// ReturnType, Arguments, both parameter lists and m_body are all set here, before any
			// GetBody call.
			ExtractParametersAndContents(buffer);
		}
		protected override StringCollection GetBody(COlpUtilMopSim simLayer, IOlpUtilRobotModuleProcedureAdditionalCallInfo additionalCallInfo)
		{
			StringCollection scResult = m_body;
			// A null or differently typed call info makes every switch and optional parameter
			// count as absent.
			CApGalleTorRobotModuleProcedureAdditionalCallInfo additionalInfo = additionalCallInfo as CApGalleTorRobotModuleProcedureAdditionalCallInfo;

			List<Regex> listToReplace = new List<Regex>();
			List<string> listWithReplacements = new List<string>();

			// Each parameter adds two patterns and two replacements in the same order, so every
			// pattern lines up with the replacement at its position.
			foreach (string s in m_switchParams)
			{
				listToReplace.Add(new Regex(string.Format(C_STR_PRESENT_PATTERN_FMT, s), RegexOptions.IgnoreCase));
				listToReplace.Add(new Regex(string.Format(C_STR_QUESTION_MARK_PARAM_PATTERN_FMT, s), RegexOptions.IgnoreCase));
				// A passed switch turns Present(name) into TRUE and "\name?x" into "\name";
				// otherwise Present(name) becomes FALSE and the forwarding text is removed.
				if (additionalInfo != null && CGalleTorUtils.IsStringInStringCollection(s, additionalInfo.SwitchParameters))
				{
					listWithReplacements.Add("TRUE");
					listWithReplacements.Add(string.Format(C_STR_QUESTION_MARK_SWITCH_PARAM_REPLACEMENT_FMT, s));
				}
				else
				{
					listWithReplacements.Add("FALSE");
					listWithReplacements.Add(string.Empty);
				}
			}

			foreach (COlpUtilProcedureParameter optionalParam in m_optionalParams)
			{
				listToReplace.Add(new Regex(string.Format(C_STR_PRESENT_PATTERN_FMT, optionalParam.Name), RegexOptions.IgnoreCase));
				listToReplace.Add(new Regex(string.Format(C_STR_QUESTION_MARK_PARAM_PATTERN_FMT, optionalParam.Name), RegexOptions.IgnoreCase));

				bool bPresent = false;
				if (additionalInfo != null)
				{
					foreach (CApGalleTorRobotModuleProcedureAdditionalCallInfo.tNameAndValue nameAndValue in additionalInfo.OptionalParameters)
					{
						// Optional names are compared ignoring case.
						if (nameAndValue.Name.ToLower() == optionalParam.Name.ToLower())
						{
							bPresent = true;
							break;
						}
					}
				}
				if (bPresent)
				{
					listWithReplacements.Add("TRUE");
					listWithReplacements.Add(string.Format(C_STR_QUESTION_MARK_OPTIONAL_PARAM_REPLACEMENT_FMT, optionalParam.Name));
				}
				else
				{
					listWithReplacements.Add("FALSE");
					listWithReplacements.Add(string.Empty);
				}
			}
			scResult = ReplaceParameters(scResult, listToReplace, listWithReplacements);

			// Removal can leave "Proc(, a)" or "Proc , a"; these replacements give "Proc( a)" and
			// "Proc  a".
			StringCollection scFinal = new StringCollection();
			foreach (string s in scResult)
			{
				string str = C_REGEX_PARENTH_COMMA.Replace(s, "(");
				str = C_REGEX_CALL_COMMA.Replace(str, "$1");
				scFinal.Add(str);
			}
			return scFinal;
		}

		internal StringCollection SwitchParams
		{
			get { return m_switchParams; }
		}
		internal ArrayList OptionalParams
		{
			get { return m_optionalParams; }
		}
		/// <summary>
		/// A procedure header has its arguments parsed, a function header also sets ReturnType, and
		/// other lines go to the body unless they match the end pattern.
		/// </summary>
		private bool ExtractParametersAndContents(StringCollection buffer)
		{
			foreach (string s in buffer)
			{
				Match match;
				match = CGalleTorConst.C_REGEX_PROC_PARAM_ONE_LINE.Match(s);
				if (match != null && match.Success)
				{
					Group gpArgs = match.Groups[2];	//2nd group: Arguments
					if (gpArgs.Value != "")
						ParametersAnalyse(gpArgs.Value);
					continue;
				}

				match = CGalleTorConst.C_REGEX_FUNC_PARAM_ONE_LINE.Match(s);
				if (match != null && match.Success)
				{
					string type = match.Groups[1].Value;							//1st group: Type of return value
					string args = match.Groups[3].Value;							//3rd group: Arguments

					// Typed array patterns come before the generic one, whose type group would
					// also match num, bool and string.
					match = C_REGEX_TYPE_ARRAY_NUM.Match(type);
					if (match != null && match.Success)
						ReturnType = EnumOlpUtilReturnType.DOUBLE_ARRAY;
					else
					{
						match = C_REGEX_TYPE_ARRAY_BOOL.Match(type);
						if (match != null && match.Success)
							ReturnType = EnumOlpUtilReturnType.BOOL_ARRAY;
						else
						{
							match = C_REGEX_TYPE_ARRAY_STRING.Match(type);
							if (match != null && match.Success)
								ReturnType = EnumOlpUtilReturnType.STRING_ARRAY;
							else
							{
								match = C_REGEX_TYPE_ARRAY_DATA.Match(type);
								if (match != null && match.Success)
									ReturnType = EnumOlpUtilReturnType.DATA_ARRAY;
								else
								{
									// Scalar types match case-sensitively; an empty type means no
									// return value, and any other name is a data type.
									switch (type)
									{
										case C_STR_TYPE_NUM:
											ReturnType = EnumOlpUtilReturnType.DOUBLE;
											break;
										case C_STR_TYPE_BOOL:
											ReturnType = EnumOlpUtilReturnType.BOOL;
											break;
										case C_STR_TYPE_STRING:
											ReturnType = EnumOlpUtilReturnType.STRING;
											break;
										case "":
											ReturnType = EnumOlpUtilReturnType.NONE;
											break;
										default:
											ReturnType = EnumOlpUtilReturnType.DATA;
											break;
									}
								}
							}
						}
					}
					if (args != "")
						ParametersAnalyse(args);
					continue;
				}

				match = CGalleTorConst.C_REGEX_END_PROC_LINE.Match(s);
				// A failed Match has length 0, so every line except the end line is kept.
				if (match != null && match.Length == 0)
					m_body.Add(s);
			}
			return true;
		}	
		/// <summary>
		/// Splits one header's argument text and stores its non-optional parameters as Arguments,
		/// replacing any earlier list. Example: "num x, \num y" becomes "num x, ,\num y"; the split
		/// gives "num x", an empty item that is skipped, and "\num y", an optional num y.
		/// </summary>
		private bool ParametersAnalyse(string paramLine)
		{
			paramLine = paramLine.Replace("\\", ",\\").TrimStart(new char[] { ',' });
			// Each bar starts its own item: "\num a | num b" becomes "\num a ,|num b", and both
			// parts count as optional.
			paramLine = Regex.Replace(paramLine, "\\|\\s*", ",|");
			// A "*,*" sequence is shielded as "*@*" so the comma split keeps it whole; it is
			// restored per item.
			paramLine = Regex.Replace(paramLine, "\\*\\s*,\\s*\\*", "*@*");
			string[] parameters = paramLine.Trim().Split(new char[] { ',' });
			List<COlpUtilProcedureParameter> listParams = new List<COlpUtilProcedureParameter>();

			foreach (string s in parameters)
			{
				string param = s.Trim();
				if (param == string.Empty)
					continue;
				param = param.Replace("*@*", "*,*");

				Match match;

				// The note is reported only for a COlpUtilMopSim application. The method returns
				// before Arguments is set, though switch and optional parameters found earlier
				// stay in their lists.
				match = C_REGEX_TYPE_TWO_DIM_ARRAY_STRING.Match(param);
				if (match != null && match.Success)
				{
					if (m_app is COlpUtilMopSim)
					{
						m_app.ReportNote("ABB_ROBOT_MODULE_TWO_DIM_STRING_ARRAY_PARAMETER_TYPE_NOT_SUPPORTED", m_name, match.Groups[1].Value);
					}
					return false;
				}

				match = C_REGEX_TYPE_ARRAY_NUM.Match(param);
				if (match != null && match.Success)
				{
					listParams.Add(new COlpUtilProcedureDoubleArrayParameter(match.Groups[1].Value, EnumOlpUtilParameterDirection.In));
				}
				else
				{
					match = C_REGEX_TYPE_ARRAY_BOOL.Match(param);
					if (match != null && match.Success)
					{
						listParams.Add(new COlpUtilProcedureBoolArrayParameter(match.Groups[1].Value, EnumOlpUtilParameterDirection.In));
					}
					else
					{
						match = C_REGEX_TYPE_ARRAY_STRING.Match(param);
						if (match != null && match.Success)
						{
							listParams.Add(new COlpUtilProcedureStringArrayParameter(match.Groups[1].Value, EnumOlpUtilParameterDirection.In));
						}
						else
						{
							match = C_REGEX_TYPE_ARRAY_DATA.Match(param);
							if (match != null && match.Success)
							{
								listParams.Add(new COlpUtilProcedureDataArrayParameter(match.Groups[2].Value, EnumOlpUtilParameterDirection.In, match.Groups[1].Value));
							}
							else
							{
								string[] tab_Params = Regex.Split(param, "\\s+");
								// A first word ending in "switch" marks a switch; "\switch On"
								// adds On.
								if (tab_Params[0].ToLower().EndsWith("switch"))
									m_switchParams.Add(tab_Params[1]);
								else
								{
									bool bIsOptional = false;
									// A leading backslash or bar marks the parameter optional and
									// is stripped.
									if (tab_Params[0][0] == '\\' || tab_Params[0][0] == '|')
									{
										bIsOptional = true;
										tab_Params[0] = tab_Params[0].Remove(0, 1);
									}
									if (tab_Params[0].ToUpperInvariant() == "PERS" ||
										tab_Params[0].ToUpperInvariant() == "VAR" ||
										tab_Params[0].ToUpperInvariant() == "CONST")
									{
										// Shifting drops the storage word; the last entry stays
										// duplicated, but only the first two are read.
										for (int i = 0; i < tab_Params.Length - 1; i++)
											tab_Params[i] = tab_Params[i + 1];
									}

									EnumOlpUtilParameterDirection direction = EnumOlpUtilParameterDirection.In;
									if (tab_Params[0].ToUpperInvariant() == "INOUT")
										direction = EnumOlpUtilParameterDirection.InOut;

									// Example: "\INOUT num val" is optional and InOut, and after
									// the shift it reads ["num", "val", "val"].
									if (tab_Params[0].ToUpperInvariant() == "IN" || tab_Params[0].ToUpperInvariant() == "INOUT")
									{
										for (int i = 0; i < tab_Params.Length - 1; i++)
											tab_Params[i] = tab_Params[i + 1];
									}

									COlpUtilProcedureParameter param2 = null;
									// Type names match case-sensitively, so "Num" becomes a data
									// parameter of type Num.
									switch (tab_Params[0])
									{
										case C_STR_TYPE_NUM:
											param2 = new COlpUtilProcedureDoubleParameter(tab_Params[1], direction, false);
											break;
										case C_STR_TYPE_BOOL:
											param2 = new COlpUtilProcedureBoolParameter(tab_Params[1], direction, false);
											break;
										case C_STR_TYPE_STRING:
											param2 = new COlpUtilProcedureStringParameter(tab_Params[1], direction, false, null);
											break;
										default:
											param2 = new COlpUtilProcedureDataParameter(tab_Params[1], direction, tab_Params[0], false);
											break;
									}

									if (param2 != null)
									{
										// Optional parameters are kept out of Arguments.
										if (bIsOptional)
											m_optionalParams.Add(param2);
										else
											listParams.Add(param2);
									}
								}
							}
						}
					}
				}
			}
			Arguments = listParams;
			return true;
		}
	}
}
