/*
 * Abstract base for scalar data records. It adds static helpers that parse a definition line with
 * the scalar definition pattern and pull out its value parameters or trailing comment. Both
 * helpers return empty results when the definition does not match.
 */
using System;

using Tecnomatix.Engineering;
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
	/// <summary>
	/// CApGalleTorScalarData - Base class for all scalar type data.
	/// </summary>
	public abstract class CApGalleTorScalarData : CApGalleTorData
	{
		public CApGalleTorScalarData(string definition, string module, COlpUtilApplicationLayer app)
			: base(definition, module, app)
		{
		}

		public CApGalleTorScalarData(string name, COlpUtilApplicationLayer app)
			: base(name, app)
		{

		}

		#region Static Methods

		/// <summary>
		/// GetDataParams
		/// </summary>
		/// <param name="definition"></param>
		/// <returns></returns>
		public static System.Collections.Specialized.StringCollection
			GetDataParams(string definition)
		{
			System.Collections.Specialized.StringCollection strCol
				= new System.Collections.Specialized.StringCollection();
			System.Text.RegularExpressions.Match match;
			match = C_REGEX_SCALAR_DATA_DEFINITION.Match(definition);
			if (match != null && match.Success)
			{
				// Group 5 holds the value part, which is trimmed and then split into parameters by
				// ExplodeToParams. A definition that does not match yields an empty collection
				// rather than null.
				strCol = CApGalleTorData.ExplodeToParams(match.Groups[5].Value.Trim());
			}
			return strCol;
		}

		/// <summary>
		/// GetOptionalDataComment
		/// </summary>
		/// <param name="definition"></param>
		/// <returns></returns>
		public static string GetOptionalDataComment(string definition)
		{
			string strOptionalComment = string.Empty;
			System.Text.RegularExpressions.Match match;
			match = C_REGEX_SCALAR_DATA_DEFINITION.Match(definition);
			if (match != null && match.Success)
			{
				// Group 6 is the trailing comment; the result is empty when the comment is absent
				// or the definition does not match.
				strOptionalComment = match.Groups[6].Value;
			}
			return strOptionalComment;
		}

		#endregion
	}
}
