// Stand-in for the host's OLP framework (TxEuOlpUtil): the expressions of simulated commands. Values are decimal,
// bool or string; operators (low to high): OR || XOR, AND &&, NOT, comparisons (== = <> != < > <= >=), | ^ &,
// << >>, + - (strings concatenate), * / DIV MOD, unary -; parentheses; a few functions (Abs, Sqrt, Round, Trunc,
// StrLen); names (array elements as name{i}) are resolved by the caller.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace TxEuOlpUtil
{
	/// <summary>The failure of an expression: syntax, unknown name or function, wrong type.</summary>
	public class COlpUtilSimExpressionException : Exception
	{
		public COlpUtilSimExpressionException(string message) : base(message) { }
	}

	/// <summary>Evaluates an expression; names are resolved through the given function (null: unknown name).</summary>
	public class COlpUtilSimExpression
	{
		private readonly List<string> m_tokens = new List<string>();
		private readonly Func<string, object> m_resolve;
		private int m_pos;

		private COlpUtilSimExpression(string text, Func<string, object> resolve)
		{
			m_resolve = resolve;
			Tokenize(text ?? "");
		}

		public static object Evaluate(string text, Func<string, object> resolve)
		{
			COlpUtilSimExpression e = new COlpUtilSimExpression(text, resolve);
			if (e.m_tokens.Count == 0) throw new COlpUtilSimExpressionException("empty expression");
			object v = e.ParseOr();
			if (e.m_pos < e.m_tokens.Count) throw new COlpUtilSimExpressionException("unexpected '" + e.m_tokens[e.m_pos] + "'");
			return v;
		}

		#region Conversions
		public static decimal ToDecimal(object v)
		{
			if (v is decimal) return (decimal)v;
			if (v is bool) return (bool)v ? 1 : 0;
			if (v is int || v is double) return Convert.ToDecimal(v, CultureInfo.InvariantCulture); // the host's signal values
			decimal d;
			if (v is string && decimal.TryParse((string)v, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
			throw new COlpUtilSimExpressionException("a number is expected: " + ToText(v));
		}
		public static bool ToBool(object v)
		{
			if (v is bool) return (bool)v;
			if (v is decimal) return (decimal)v != 0;
			string s = v as string;
			if (s != null && (s.Equals("TRUE", StringComparison.OrdinalIgnoreCase) || s == "1")) return true;
			if (s != null && (s.Equals("FALSE", StringComparison.OrdinalIgnoreCase) || s == "0")) return false;
			throw new COlpUtilSimExpressionException("a bool is expected: " + ToText(v));
		}
		/// <summary>A value as written in an expression: numbers invariant, bools TRUE/FALSE, strings quoted.</summary>
		public static string ToText(object v)
		{
			if (v is bool) return (bool)v ? "TRUE" : "FALSE";
			if (v is decimal) return COlpUtilMisc.DecimalToString((decimal)v);
			if (v is string) return "\"" + v + "\"";
			return v == null ? "" : Convert.ToString(v, CultureInfo.InvariantCulture);
		}
		/// <summary>A value as shown to the user (strings unquoted).</summary>
		public static string ToDisplay(object v) { return v is string ? (string)v : ToText(v); }
		#endregion

		#region Tokens
		private static readonly string[] s_operators = { "==", "!=", "<>", "<=", ">=", "&&", "||", "<<", ">>", ":=" };

		private void Tokenize(string s)
		{
			int i = 0;
			while (i < s.Length)
			{
				char c = s[i];
				if (char.IsWhiteSpace(c)) { i++; continue; }
				if (c == '"')
				{
					StringBuilder sb = new StringBuilder("\"");
					i++;
					while (i < s.Length && !(s[i] == '"' && (i + 1 >= s.Length || s[i + 1] != '"'))) { if (s[i] == '"') i++; sb.Append(s[i++]); }
					if (i >= s.Length) throw new COlpUtilSimExpressionException("unterminated string");
					i++;
					m_tokens.Add(sb.ToString());
					continue;
				}
				if (char.IsDigit(c) || (c == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1])))
				{
					int start = i;
					while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
					if (i < s.Length && (s[i] == 'e' || s[i] == 'E') && i + 1 < s.Length && (char.IsDigit(s[i + 1]) || ((s[i + 1] == '-' || s[i + 1] == '+') && i + 2 < s.Length && char.IsDigit(s[i + 2]))))
					{
						i += 2;
						while (i < s.Length && char.IsDigit(s[i])) i++;
					}
					m_tokens.Add(s.Substring(start, i - start));
					continue;
				}
				if (char.IsLetter(c) || c == '_')
				{
					int start = i;
					while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_')) i++;
					if (i < s.Length && s[i] == '{')
					{
						int close = s.IndexOf('}', i);
						if (close < 0) throw new COlpUtilSimExpressionException("unterminated index");
						i = close + 1;
					}
					m_tokens.Add(s.Substring(start, i - start));
					continue;
				}
				string op = null;
				foreach (string o in s_operators) if (string.CompareOrdinal(s, i, o, 0, o.Length) == 0) { op = o; break; }
				if (op == null)
				{
					if ("+-*/()<>=&|^,".IndexOf(c) < 0) throw new COlpUtilSimExpressionException("unexpected '" + c + "'");
					op = c.ToString();
				}
				m_tokens.Add(op);
				i += op.Length;
			}
		}

		private string Peek { get { return m_pos < m_tokens.Count ? m_tokens[m_pos] : null; } }
		private bool Accept(params string[] ops)
		{
			string t = Peek;
			if (t == null) return false;
			foreach (string o in ops) if (string.Equals(t, o, StringComparison.OrdinalIgnoreCase)) { m_pos++; return true; }
			return false;
		}
		private void Expect(string op)
		{
			if (!Accept(op)) throw new COlpUtilSimExpressionException("'" + op + "' expected");
		}
		#endregion

		#region Grammar
		private object ParseOr()
		{
			object v = ParseAnd();
			while (true)
			{
				if (Accept("OR", "||")) { object r = ParseAnd(); v = ToBool(v) | ToBool(r); }
				else if (Accept("XOR")) { object r = ParseAnd(); v = ToBool(v) ^ ToBool(r); }
				else return v;
			}
		}
		private object ParseAnd()
		{
			object v = ParseNot();
			while (Accept("AND", "&&")) { object r = ParseNot(); v = ToBool(v) & ToBool(r); }
			return v;
		}
		private object ParseNot()
		{
			if (Accept("NOT")) return !ToBool(ParseNot());
			return ParseComparison();
		}
		private object ParseComparison()
		{
			object v = ParseBitOr();
			string op = Peek;
			if (op == "==" || op == "=" || op == "<>" || op == "!=" || op == "<" || op == ">" || op == "<=" || op == ">=")
			{
				m_pos++;
				object r = ParseBitOr();
				int cmp;
				if (v is string || r is string) cmp = string.CompareOrdinal(ToDisplay(v), ToDisplay(r));
				else if (v is bool && r is bool) cmp = ((bool)v).CompareTo((bool)r);
				else cmp = ToDecimal(v).CompareTo(ToDecimal(r));
				switch (op)
				{
					case "==": case "=": return cmp == 0;
					case "<>": case "!=": return cmp != 0;
					case "<": return cmp < 0;
					case ">": return cmp > 0;
					case "<=": return cmp <= 0;
					default: return cmp >= 0;
				}
			}
			return v;
		}
		private object ParseBitOr()
		{
			object v = ParseShift();
			while (true)
			{
				if (Accept("|")) v = (decimal)(ToLong(v) | ToLong(ParseShift()));
				else if (Accept("^")) v = (decimal)(ToLong(v) ^ ToLong(ParseShift()));
				else if (Accept("&")) v = (decimal)(ToLong(v) & ToLong(ParseShift()));
				else return v;
			}
		}
		private object ParseShift()
		{
			object v = ParseAdditive();
			while (true)
			{
				if (Accept("<<")) v = (decimal)(ToLong(v) << (int)ToLong(ParseAdditive()));
				else if (Accept(">>")) v = (decimal)(ToLong(v) >> (int)ToLong(ParseAdditive()));
				else return v;
			}
		}
		private static long ToLong(object v) { return (long)decimal.Truncate(ToDecimal(v)); }
		private object ParseAdditive()
		{
			object v = ParseMultiplicative();
			while (true)
			{
				if (Accept("+"))
				{
					object r = ParseMultiplicative();
					v = v is string || r is string ? (object)(ToDisplay(v) + ToDisplay(r)) : ToDecimal(v) + ToDecimal(r);
				}
				else if (Accept("-")) v = ToDecimal(v) - ToDecimal(ParseMultiplicative());
				else return v;
			}
		}
		private object ParseMultiplicative()
		{
			object v = ParseUnary();
			while (true)
			{
				if (Accept("*")) v = ToDecimal(v) * ToDecimal(ParseUnary());
				else if (Accept("/")) v = Divide(ToDecimal(v), ToDecimal(ParseUnary()));
				else if (Accept("DIV")) v = decimal.Truncate(Divide(ToDecimal(v), ToDecimal(ParseUnary())));
				else if (Accept("MOD")) { decimal r = ToDecimal(ParseUnary()); if (r == 0) throw new COlpUtilSimExpressionException("division by zero"); v = ToDecimal(v) % r; }
				else return v;
			}
		}
		private static decimal Divide(decimal a, decimal b)
		{
			if (b == 0) throw new COlpUtilSimExpressionException("division by zero");
			return a / b;
		}
		private object ParseUnary()
		{
			if (Accept("-")) return -ToDecimal(ParseUnary());
			if (Accept("+")) return ToDecimal(ParseUnary());
			return ParsePrimary();
		}
		private object ParsePrimary()
		{
			string t = Peek;
			if (t == null) throw new COlpUtilSimExpressionException("operand expected");
			if (Accept("("))
			{
				object v = ParseOr();
				Expect(")");
				return v;
			}
			m_pos++;
			if (t.StartsWith("\"")) return t.Substring(1);
			if (char.IsDigit(t[0]) || t[0] == '.')
			{
				decimal d;
				if (!decimal.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) throw new COlpUtilSimExpressionException("bad number " + t);
				return d;
			}
			if (!(char.IsLetter(t[0]) || t[0] == '_')) throw new COlpUtilSimExpressionException("operand expected instead of '" + t + "'");
			if (t.Equals("TRUE", StringComparison.OrdinalIgnoreCase)) return true;
			if (t.Equals("FALSE", StringComparison.OrdinalIgnoreCase)) return false;
			if (Peek == "(") return CallFunction(t);
			object value = m_resolve == null ? null : m_resolve(t);
			if (value == null) throw new COlpUtilSimExpressionException("unknown name " + t);
			return value;
		}
		private object CallFunction(string name)
		{
			Expect("(");
			List<object> args = new List<object>();
			if (!Accept(")"))
			{
				do args.Add(ParseOr()); while (Accept(","));
				Expect(")");
			}
			Func<int, decimal> num = i => ToDecimal(args[i]);
			switch (name.ToUpperInvariant())
			{
				case "ABS": return Math.Abs(num(0));
				case "SQRT": return (decimal)Math.Sqrt((double)num(0));
				case "ROUND": return Math.Round(num(0), args.Count > 1 ? (int)num(1) : 0, MidpointRounding.AwayFromZero);
				case "TRUNC": return args.Count > 1 ? decimal.Truncate(num(0) * Pow10((int)num(1))) / Pow10((int)num(1)) : decimal.Truncate(num(0));
				case "STRLEN": return (decimal)ToDisplay(args[0]).Length;
				default: throw new COlpUtilSimExpressionException("unknown function " + name);
			}
		}
		private static decimal Pow10(int n) { decimal p = 1; for (int i = 0; i < n; i++) p *= 10; return p; }
		#endregion
	}
}
