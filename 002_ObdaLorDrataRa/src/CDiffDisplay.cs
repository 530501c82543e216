namespace ObdaLor.DrataRa
{
	using System.Collections.Generic;
	using System.Text;
	using System.Web;

	/// <summary>
	/// Shows two versions of a text side by side: lines only in the old one marked as deleted,
	/// lines only in the new one as inserted, the rest as they are.
	/// </summary>
	internal class CDiffDisplay
	{
		/// <summary>Texts with more lines than this are shown as wholly replaced.</summary>
		private const int kcMaxLines = 3000;

		private static string[] Lines(string s)
		{
			return (s ?? "").Replace("\r\n", "\n").Replace("\r", "\n").Split('\n');
		}

		/// <summary>
		/// The two texts as HTML: lines of the old one not kept are in del, lines of the new one
		/// not in the old are in ins, kept lines in span class "same", one per line.
		/// </summary>
		internal static void DiffToHTML(string sOld, string sNew, ref string sOldHTMLOut, ref string sNewHTMLOut)
		{
			string[] rgOld = Lines(sOld), rgNew = Lines(sNew);
			int n = rgOld.Length, m = rgNew.Length;
			bool[] rgfKeptOld = new bool[n], rgfKeptNew = new bool[m];
			if (n <= kcMaxLines && m <= kcMaxLines)
			{
				// Longest common subsequence of lines, read off from the end.
				int[,] lcs = new int[n + 1, m + 1];
				for (int i = n - 1; i >= 0; i--)
					for (int j = m - 1; j >= 0; j--)
						lcs[i, j] = rgOld[i] == rgNew[j] ? lcs[i + 1, j + 1] + 1 : System.Math.Max(lcs[i + 1, j], lcs[i, j + 1]);
				for (int i = 0, j = 0; i < n && j < m; )
				{
					if (rgOld[i] == rgNew[j])
					{
						rgfKeptOld[i++] = true;
						rgfKeptNew[j++] = true;
					}
					else if (lcs[i + 1, j] >= lcs[i, j + 1])
						i++;
					else
						j++;
				}
			}
			sOldHTMLOut = Markup(rgOld, rgfKeptOld, "del");
			sNewHTMLOut = Markup(rgNew, rgfKeptNew, "ins");
		}

		private static string Markup(string[] rgs, bool[] rgfKept, string sTag)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < rgs.Length; i++)
			{
				string s = HttpUtility.HtmlEncode(rgs[i]);
				sb.Append(rgfKept[i] ? "<span class=\"same\">" + s + "</span>" : "<" + sTag + ">" + s + "</" + sTag + ">");
				sb.Append("<br />\n");
			}
			return sb.ToString();
		}

		/// <summary>Writes the side-by-side table of two wiki page revisions, the older first.</summary>
		internal void PrettyPrintFromRevisions(CRevision oUpper, CRevision oLower)
		{
			PrettyPrint(oUpper, oLower, true);
		}

		internal void PrettyPrintTemplateFromRevisions(CRevision oUpper, CRevision oLower)
		{
			PrettyPrint(oUpper, oLower, false);
		}

		private void PrettyPrint(CRevision oUpper, CRevision oLower, bool fWikiPage)
		{
			__Global g = __Global.__Current;
			IDiffable oOld = g.NewIDiffable(fWikiPage), oNew = g.NewIDiffable(fWikiPage);
			string sOldHTML = "", sNewHTML = "", sOldTitle = "", sNewTitle = "";
			oUpper.TransferStateTo(oOld, fWikiPage);
			oLower.TransferStateTo(oNew, fWikiPage);
			DiffToHTML(oOld.sBody, oNew.sBody, ref sOldHTML, ref sNewHTML);
			DiffToHTML(oUpper.sTitle, oLower.sTitle, ref sOldTitle, ref sNewTitle);
			g.Response.Write("<table class=\"diffTable\"><tr><th>" + HttpUtility.HtmlEncode(g.FB_REVISION + " " + oUpper.nRevision) + "</th><th>"
				+ HttpUtility.HtmlEncode(g.FB_REVISION + " " + oLower.nRevision) + "</th></tr><tr><td class=\"diffTitle\">" + sOldTitle + "</td><td class=\"diffTitle\">"
				+ sNewTitle + "</td></tr><tr><td class=\"diffOld\">" + sOldHTML + "</td><td class=\"diffNew\">" + sNewHTML + "</td></tr></table>");
		}
	}
}
