namespace ObdaLor.DrataRa
{
	using System.Collections.Generic;
	using System.Text;

	/// <summary>
	/// A small titled table of the admin dashboard: rows of one or two cells, at most cMaxRows
	/// of them shown, with a footer and instructions under it. Cells are HTML.
	/// </summary>
	internal class CMiniTable
	{
		public string sId = "";
		public string sTitle = "";
		public string sFooter = "";
		public string sInstructions = "";
		public int cMaxRows = int.MaxValue;
		private List<string[]> listRows = new List<string[]>();

		public int cRows
		{
			get { return listRows.Count; }
		}

		internal void AddRow(string[] rgsCells)
		{
			listRows.Add(rgsCells);
		}

		/// <summary>The table; when rows are left out past cMaxRows, a last row says "...".</summary>
		internal string RenderHtml()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("<div class=\"miniTable\"" + (sId.Length > 0 ? " id=\"" + __Global.__Current.HtmlAttributeEncode(sId) + "\"" : "") + ">");
			sb.Append("<h3>" + sTitle + "</h3><table>");
			for (int i = 0; i < listRows.Count && i < cMaxRows; i++)
				sb.Append("<tr><td>" + string.Join("</td><td>", listRows[i]) + "</td></tr>");
			if (listRows.Count > cMaxRows)
				sb.Append("<tr><td>...</td></tr>");
			sb.Append("</table><div class=\"miniTableFooter\">" + sFooter + "</div>" + sInstructions + "</div>");
			return sb.ToString();
		}
	}
}
