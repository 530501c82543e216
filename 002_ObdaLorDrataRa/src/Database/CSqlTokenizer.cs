/*
 * Splits a SQL string into a flat list of token strings. TokenizeSql walks the text by 1-based
 * index, skips whitespace and hands each token start to AddToken, which picks a reader by the
 * first character and returns the index just past what it consumed. The word, parameter, comment
 * and line-comment readers share AddTokenUntil, which collects characters until a stop predicate
 * fires, and the multi-character readers add their text through AddTokenIfNotEmpty. Malformed
 * input, such as an unknown character, an unterminated string or an exponent with no digit, raises
 * ArgumentException.
 */
using System;
using System.Runtime.InteropServices;
using Wasabi.Runtime;
namespace ObdaLor.DrataRa.Database
{
	internal class CSqlTokenizer
	{
		#region Public Methods
		internal static CSqlTokenList TokenizeSql(String s)
		{
			Int32 ix = 0;
			System.Collections.ArrayList listTokens = null;
			CSqlTokenList tokListResult = null;

			ix = 1;
			listTokens = new System.Collections.ArrayList();
			// Each AddToken call consumes at least one character, so the loop always advances;
			// whitespace between tokens is dropped here, while whitespace inside strings and
			// comments is kept by their readers.
			while (ix <= Strings.Len(s))
			{
				if (Char.IsWhiteSpace(Strings.CharAt(s, ix)))
				{
					ix++;
				}
				else
				{
					ix = AddToken(s, ix, listTokens);
				}
			}
			// Copies the collected tokens into a string array for the returned CSqlTokenList.
			tokListResult = new CSqlTokenList(ObdaLor.Core.Arrays.ArrayFromICollectionString(listTokens));
			return tokListResult;
		}
		#endregion

		#region Private Methods
		private static Int32 AddToken(String s, Int32 ix, System.Collections.ArrayList listTokens)
		{
			Char c = '\0';
			String sToken = null;
			Boolean fHandled = false;
			Char cNext = '\0';
			Int32 ixResult = 0;

			c = Strings.CharAt(s, ix);
			sToken = Conversion.CStr(c);
			if (Strings.InStr("(),*=;+%\"?&|~^", sToken) > 0)
			{
				listTokens.Add(sToken);
				ixResult = ix + 1;
			}
			else if (c == '-')
			{
				// A second '-' starts a line comment: "--" is emitted, then the rest of the line
				// becomes one token. The bounds check keeps a trailing '-' from reading past the
				// end.
				if (ix + 1 <= Strings.Len(s)
					&& Strings.CharAt(s, ix + 1) == '-')
				{
					listTokens.Add("--");
					ix = ix + 2;
					ixResult = AddToEndOfLineToken(s, ix, listTokens);
				}
				else
				{
					listTokens.Add("-");
					ixResult = ix + 1;
				}
			}
			else if (c == '/')
			{
				if (ix + 1 <= Strings.Len(s)
					&& Strings.CharAt(s, ix + 1) == '*')
				{
					listTokens.Add("/*");
					ix = ix + 2;
					ixResult = AddCommentToken(s, ix, listTokens);
				}
				else
				{
					listTokens.Add("/");
					ixResult = ix + 1;
				}
			}
			else if (c == '<' || c == '>')
			{
				fHandled = false;
				if (ix + 1 <= Strings.Len(s))
				{
					cNext = Strings.CharAt(s, ix + 1);
					// '<=', '>=' and '<>' become one token; '><' does not, since only '<' may pair
					// with '>'.
					if (cNext == '=' || (c == '<' && cNext == '>'))
					{
						listTokens.Add(sToken + Conversion.CStr(cNext));
						ixResult = ix + 2;
						fHandled = true;
					}
				}
				if (!fHandled)
				{
					listTokens.Add(sToken);
					ixResult = ix + 1;
				}
			}
			else if (c == '@')
			{
				ixResult = AddParameterToken(s, ix, listTokens);
			}
			else if (c == '\'')
			{
				ixResult = AddStringToken(s, ix, listTokens);
			}
			else if (c == '.' && (ix + 1 > Strings.Len(s) || !Char.IsDigit(Strings.CharAt(s, ix + 1))))
			{
				// A '.' not followed by a digit is a separator, as in "t.col"; ".5" falls through
				// to the number reader.
				listTokens.Add(sToken);
				ixResult = ix + 1;
			}
			else if (Char.IsDigit(c) || c == '.')
			{
				ixResult = AddNumberToken(s, ix, listTokens);
			}
			else if (Char.IsLetter(c) || c == '_')
			{
				ixResult = AddWordToken(s, ix, listTokens);
			}
			else
			{
				// No reader claims this character, for example '#' or '[', so tokenizing stops
				// here.
				throw new ArgumentException(Strings.FormatString("Invalid Sql Token: '{0}'", sToken));
			}

			return ixResult;
		}

		private static Int32 AddStringToken(String s, Int32 ix, System.Collections.ArrayList listTokens)
		{
			System.Text.StringBuilder sb = null;
			Char c = '\0';
			Int32 ixResult = 0;

			sb = new System.Text.StringBuilder();

			// Skips the opening quote. A doubled quote inside the literal stands for one quote, so
			// 'it''s' becomes the token 'it's', still wrapped in single quotes.
			if (Strings.CharAt(s, ix) == '\'')
			{
				ix += 1;
			}
			if (ix <= Strings.Len(s))
			{
				c = Strings.CharAt(s, ix);
				while (ix <= Strings.Len(s))
				{
					c = Strings.CharAt(s, ix);
					if (c == '\'')
					{
						if (ix + 1 <= Strings.Len(s) && Strings.CharAt(s, ix + 1) == '\'')
						{
							sb.Append("'");
							ix = ix + 2;
						}
						else
						{
							AddTokenIfNotEmpty(listTokens, "'" + sb.ToString() + "'");
							ixResult = ix + 1;
							return ixResult;
						}
					}
					else
					{
						sb.Append(Conversion.CStr(c));
						ix += 1;
					}
				}
			}
			// Reached only when the text ends before a closing quote.
			throw new ArgumentException(Strings.FormatString("Invalid syntax: Unterminated string literal '{0}'", sb.ToString()));
		}

		private static Int32 AddNumberToken(String s, Int32 ix, System.Collections.ArrayList listTokens)
		{
			System.Text.StringBuilder sbNumber = null;
			Char c = '\0';
			Boolean fExpectingRadix = false;
			Boolean fExpectingE = false;
			Boolean fExpectingSign = false;
			Boolean fExpectingFinalDigit = false;
			Char cNextChar = '\0';
			Int32 ixResult = 0;

			sbNumber = new System.Text.StringBuilder();

			c = Strings.CharAt(s, ix);
			// fExpectingRadix allows one '.', fExpectingE allows 'E' only after a digit, and
			// fExpectingSign blocks a second 'E'. A character that breaks these rules ends the
			// number without being consumed.
			fExpectingRadix = true;
			fExpectingE = false;
			fExpectingSign = false;
			while (ix <= Strings.Len(s))
			{
				if (c == '.')
				{
					if (!fExpectingRadix)
					{
						break;
					}
					fExpectingRadix = false;
					sbNumber.Append(".");
					ix += 1;
				}
				else if (c == 'e' || c == 'E')
				{
					if (fExpectingSign || !fExpectingE)
					{
						break;
					}
					// The exponent is normalized: "1.5e3" becomes "1.5E+3" because a digit right
					// after 'E' gets an explicit '+', while "2e-4" keeps its sign as "2E-4". That
					// digit is not consumed here; the next loop pass appends it.
					fExpectingSign = true;
					sbNumber.Append("E");
					ix += 1;
					fExpectingFinalDigit = false;
					if (ix <= Strings.Len(s))
					{
						cNextChar = Strings.CharAt(s, ix);
						if (Char.IsDigit(cNextChar))
						{
							sbNumber.Append("+");
							fExpectingFinalDigit = true;
						}
						else if (cNextChar == '+' || cNextChar == '-')
						{
							sbNumber.Append(Conversion.CStr(cNextChar));
							ix += 1;
							fExpectingFinalDigit = ix <= Strings.Len(s) && Char.IsDigit(Strings.CharAt(s, ix));
						}
					}
					// Thrown for input such as "5e", "5e+" or "5ex".
					if (!fExpectingFinalDigit)
					{
						throw new ArgumentException("Invalid floating point number: expected digit after 'E'");
					}
				}
				else if (Char.IsDigit(c))
				{
					fExpectingE = true;
					sbNumber.Append(Conversion.CStr(c));
					ix += 1;
				}
				else
				{
					break;
				}
				if (ix <= Strings.Len(s))
				{
					c = Strings.CharAt(s, ix);
				}
			}

			AddTokenIfNotEmpty(listTokens, sbNumber.ToString());

			ixResult = ix;
			return ixResult;
		}

		private static Int32 AddWordToken(String s, Int32 ix, System.Collections.ArrayList listTokens)
		{
			Int32 ixResult = 0;

			// The first character is already a letter or '_', so the word is never empty. It ends
			// at the first character that is not a letter, digit or '_'.
			ixResult = AddTokenUntil(delegate(String s2, Int32 ix2)
			{
				Char c2 = Strings.CharAt(s2, ix2);
				return !Char.IsLetter(c2) && !Char.IsDigit(c2) && c2 != '_';
			}, s, ix, listTokens);

			return ixResult;
		}

		private static Int32 AddParameterToken(String s, Int32 ix, System.Collections.ArrayList listTokens)
		{
			Int32 ixStart = 0;
			Int32 ixResult = 0;

			ixStart = ix;
			ixResult = AddTokenUntil(delegate(String s2, Int32 ix2)
			{
				Char c2 = Strings.CharAt(s2, ix2);
				// '@' is accepted only at the start position, so "@@x" yields "@" and then "@x" on
				// the next AddToken call.
				return !(c2 == '@' && ix2 == ixStart) && !Char.IsLetter(c2) && !Char.IsDigit(c2) && c2 != '_';
			}, s, ix, listTokens);
			return ixResult;
		}

		private static Int32 AddCommentToken(String s, Int32 ix, System.Collections.ArrayList listTokens)
		{
			Int32 ixResult = 0;

			ix = AddTokenUntil(delegate(String s2, Int32 ix2)
			{
				return Strings.CharAt(s2, ix2) == '*' && Strings.CharAt(s2, ix2 + 1) == '/';
			}, s, ix, listTokens, cLookAhead: 1);
			// The closing pair is emitted and skipped only when the stop position holds it.
			if (ix + 1 <= Strings.Len(s))
			{
				if (Strings.CharAt(s, ix) == '*' && Strings.CharAt(s, ix + 1) == '/')
				{
					listTokens.Add("*/");
					ix = ix + 2;
				}
			}
			ixResult = ix;
			return ixResult;
		}

		private static Int32 AddToEndOfLineToken(String s, Int32 ix, System.Collections.ArrayList listTokens)
		{
			Int32 ixResult = 0;

			// Stops before the CR or LF, leaving the line break for TokenizeSql to skip as
			// whitespace; "-- note" yields "--" and " note".
			ixResult = AddTokenUntil(delegate(String s2, Int32 ix2)
			{
				return Conversion.CStr(Strings.CharAt(s2, ix2)) == Strings.vbCr || Conversion.CStr(Strings.CharAt(s2, ix2)) == Strings.vbLf;
			}, s, ix, listTokens);
			return ixResult;
		}

		private static Int32 AddTokenUntil(Wasabi.Runtime.Functional.Function<String, Int32, Boolean> fxn, String s, Int32 ix, System.Collections.ArrayList listTokens, [Optional]Nullable<Int32> cLookAhead)
		{
			System.Text.StringBuilder sb = null;
			Int32 ixResult = 0;

			// A missing lookahead means 0, so the scan normally stays within the string's length.
			if (cLookAhead == null) { cLookAhead = 0; }
			
			sb = new System.Text.StringBuilder();
			while (ix <= (Strings.Len(s) + cLookAhead) && !fxn(s, ix))
			{
				sb.Append(Conversion.CStr(Strings.CharAt(s, ix)));
				ix += 1;
			}

			// The returned index is the character the predicate stopped on. That character is not
			// consumed.
			AddTokenIfNotEmpty(listTokens, sb.ToString());
			ixResult = ix;
			return ixResult;
		}

		private static void AddTokenIfNotEmpty(System.Collections.ArrayList listTokens, String sToken)
		{
			// Empty text is dropped, so a "--" directly before a line break adds no body token.
			if (!__Global.__Current.IsNothingOrEmpty(sToken))
			{
				listTokens.Add(sToken);
			}
		}
		#endregion
	}
}
