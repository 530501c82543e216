using System.Text;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Confines a wiki's style sheet to the wiki's container: every selector gets the
	/// container's selector in front, so the styles reach nothing outside it.
	/// </summary>
	internal class CCSSScrubber
	{
		/// <summary>
		/// sCss with sSelector and a space put before each selector of each rule ("a, b {" becomes
		/// "S a,S  b {"). Comments, white space and declarations stay as they are; the rules
		/// inside a block at-rule such as @media get the selector, the at-rule itself does not,
		/// and other at-rules (@import ...; @font-face { }) are kept whole.
		/// </summary>
		internal string PrependSelector(string sCss, string sSelector)
		{
			StringBuilder sb = new StringBuilder();
			string s = sCss ?? "";
			int i = 0, iEnd;
			while (i < s.Length)
			{
				char ch = s[i];
				if (ch == '/' && i + 1 < s.Length && s[i + 1] == '*')
				{
					iEnd = s.IndexOf("*/", i + 2);
					iEnd = iEnd < 0 ? s.Length : iEnd + 2;
					sb.Append(s, i, iEnd - i);
					i = iEnd;
				}
				else if (char.IsWhiteSpace(ch) || ch == '}')
				{
					// A "}" here closes a block at-rule.
					sb.Append(ch);
					i++;
				}
				else
				{
					int iBrace = s.IndexOf('{', i);
					int iSemi = s.IndexOf(';', i);
					if (iBrace < 0 || (ch == '@' && iSemi >= 0 && iSemi < iBrace))
					{
						// What is left has no block, or is an at-rule ended by ";".
						iEnd = iBrace < 0 ? s.Length : iSemi + 1;
						sb.Append(s, i, iEnd - i);
						i = iEnd;
						continue;
					}
					string sSelectors = s.Substring(i, iBrace - i);
					if (ch == '@')
					{
						sb.Append(sSelectors).Append('{');
						i = iBrace + 1;
						if (!IsBlockOfRules(sSelectors))
						{
							iEnd = s.IndexOf('}', i);
							iEnd = iEnd < 0 ? s.Length : iEnd + 1;
							sb.Append(s, i, iEnd - i);
							i = iEnd;
						}
						continue;
					}
					string[] rgs = sSelectors.Split(',');
					for (int j = 0; j < rgs.Length; j++)
					{
						sb.Append(j > 0 ? "," : "").Append(sSelector).Append(' ').Append(rgs[j]);
					}
					// The declarations, through the "}" that closes them.
					iEnd = s.IndexOf('}', iBrace);
					iEnd = iEnd < 0 ? s.Length : iEnd + 1;
					sb.Append(s, iBrace, iEnd - iBrace);
					i = iEnd;
				}
			}
			return sb.ToString();
		}

		private static bool IsBlockOfRules(string sAtRule)
		{
			string s = sAtRule.TrimStart('@').TrimStart().ToLowerInvariant();
			return s.StartsWith("media") || s.StartsWith("supports") || s.StartsWith("document");
		}
	}
}
