using System;
using System.Collections.Generic;

namespace ObdaLor.DrataRa.Database
{
	/// <summary>
	/// The tokens of one SQL fragment, read front to back by CSqlParser. "Next" is the token at
	/// the read position; all word tests ignore case.
	/// </summary>
	internal class CSqlTokenList
	{
		private static readonly HashSet<string> setAggregators = Set("COUNT", "SUM", "MIN", "MAX", "AVG");
		private static readonly HashSet<string> setSingle = Set("LOWER", "UPPER", "LCASE", "UCASE", "LEN", "LENGTH", "CHAR_LENGTH", "DATALENGTH", "ABS", "LTRIM", "RTRIM", "TRIM", "FLOOR", "CEILING", "SIGN", "YEAR", "MONTH", "DAY");
		private static readonly HashSet<string> setDouble = Set("ISNULL", "IFNULL", "COALESCE", "NULLIF", "ROUND", "LEFT", "RIGHT", "MOD", "CONCAT");
		private static readonly HashSet<string> setTriple = Set("DATEADD", "DATEDIFF", "TIMESTAMPDIFF", "SUBSTRING", "REPLACE");
		private static readonly HashSet<string> setKeywords = Set("SELECT", "FROM", "WHERE", "AND", "OR", "NOT", "NULL", "IS", "IN", "LIKE", "BETWEEN", "AS", "ON", "JOIN", "INNER", "OUTER", "ORDER", "GROUP", "BY", "ASC", "DESC", "UNION", "INSERT", "UPDATE", "DELETE", "INTO", "VALUES", "SET", "DROP", "CREATE", "ALTER", "TABLE", "EXEC", "EXECUTE", "HAVING", "DISTINCT", "TOP", "CASE", "WHEN", "THEN", "ELSE", "END", "INTERVAL", "EXISTS", "LIMIT", "OFFSET");
		private static readonly HashSet<string> setComparators = Set("=", "<>", "<", ">", "<=", ">=");
		private static readonly HashSet<string> setOperators = Set("+", "-", "*", "/", "%", "&", "|", "^");

		private readonly string[] rgsTokens;
		private int ixNext;

		internal CSqlTokenList(string[] rgsTokens)
		{
			this.rgsTokens = rgsTokens ?? new string[0];
			ixNext = 0;
		}

		private static HashSet<string> Set(params string[] rgs)
		{
			return new HashSet<string>(rgs, StringComparer.OrdinalIgnoreCase);
		}

		internal string[] ToArray()
		{
			return (string[])rgsTokens.Clone();
		}

		internal bool EOF()
		{
			return ixNext >= rgsTokens.Length;
		}

		internal void MoveNext()
		{
			if (!EOF())
			{
				ixNext++;
			}
		}

		private string PeekAt(int i)
		{
			return (ixNext + i < rgsTokens.Length) ? rgsTokens[ixNext + i] : null;
		}

		/// <summary>
		/// The next token, or "" at the end.
		/// </summary>
		internal string SafeGetNext()
		{
			return PeekAt(0) ?? "";
		}

		/// <summary>
		/// The next token, or "EOF" at the end (for error messages).
		/// </summary>
		internal string SafeGetNextOrEOF()
		{
			return PeekAt(0) ?? "EOF";
		}

		/// <summary>
		/// The tokens from the read position on, joined with spaces.
		/// </summary>
		internal string SafeGetRest()
		{
			if (EOF())
			{
				return "";
			}
			return string.Join(" ", rgsTokens, ixNext, rgsTokens.Length - ixNext);
		}

		internal bool NextIs(string s)
		{
			return string.Equals(PeekAt(0), s, StringComparison.OrdinalIgnoreCase);
		}

		internal void AssertNext(string s)
		{
			if (!NextIs(s))
			{
				throw new ArgumentException(string.Format("Invalid syntax: expected '{0}', found '{1}'", s, SafeGetNextOrEOF()));
			}
			MoveNext();
		}

		private bool NextIn(HashSet<string> set)
		{
			string s = PeekAt(0);
			return s != null && set.Contains(s);
		}

		/// <summary>
		/// A function is a known name followed by "(".
		/// </summary>
		private bool NextIsCallOf(HashSet<string> set)
		{
			return NextIn(set) && PeekAt(1) == "(";
		}

		internal bool NextIsBuiltInAggregator() { return NextIsCallOf(setAggregators); }
		internal bool NextIsBuiltInSingle() { return NextIsCallOf(setSingle); }
		internal bool NextIsBuiltInDouble() { return NextIsCallOf(setDouble); }
		internal bool NextIsBuiltInTriple() { return NextIsCallOf(setTriple); }
		internal bool NextIsMySQLDateAdd() { return NextIs("DATE_ADD") && PeekAt(1) == "("; }
		internal bool NextIsMySQLCast() { return NextIs("CAST") && PeekAt(1) == "("; }

		/// <summary>
		/// IIF, or IF, the MySQL spelling of the same function.
		/// </summary>
		internal bool NextIsIIF() { return (NextIs("IIF") || NextIs("IF")) && PeekAt(1) == "("; }

		internal bool NextIsFunctionCall()
		{
			return NextIsBuiltInAggregator() || NextIsBuiltInSingle() || NextIsBuiltInDouble() || NextIsBuiltInTriple()
				|| NextIsMySQLDateAdd() || NextIsMySQLCast() || NextIsIIF();
		}

		internal bool NextIsComparator()
		{
			return NextIn(setComparators);
		}

		/// <summary>
		/// Arithmetic and bit operators; inside a boolean argument (IIF's condition) also the
		/// comparators, AND and OR.
		/// </summary>
		internal bool NextIsOperator(bool? fIsBoolean)
		{
			if (NextIn(setOperators))
			{
				return true;
			}
			return (fIsBoolean ?? false) && (NextIsComparator() || NextIs("AND") || NextIs("OR"));
		}

		internal bool NextIsSign()
		{
			return NextIs("+") || NextIs("-");
		}

		internal bool NextIsNull()
		{
			return NextIs("NULL");
		}

		internal bool NextIsNumber()
		{
			string s = PeekAt(0);
			return !string.IsNullOrEmpty(s) && (char.IsDigit(s[0]) || (s[0] == '.' && s.Length > 1));
		}

		internal bool NextIsString()
		{
			string s = PeekAt(0);
			return !string.IsNullOrEmpty(s) && s[0] == '\'';
		}

		/// <summary>
		/// A named parameter (@name) or a positional one (?).
		/// </summary>
		internal bool NextIsParameter()
		{
			string s = PeekAt(0);
			return s == "?" || (!string.IsNullOrEmpty(s) && s[0] == '@' && s.Length > 1);
		}

		internal bool NextIsKeyword()
		{
			return NextIn(setKeywords);
		}

		internal bool NextIsIdentifier()
		{
			string s = PeekAt(0);
			if (string.IsNullOrEmpty(s) || !(char.IsLetter(s[0]) || s[0] == '_'))
			{
				return false;
			}
			foreach (char c in s)
			{
				if (!(char.IsLetterOrDigit(c) || c == '_'))
				{
					return false;
				}
			}
			return !NextIsKeyword();
		}
	}
}
