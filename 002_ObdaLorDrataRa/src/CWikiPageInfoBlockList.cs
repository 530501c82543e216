namespace ObdaLor.DrataRa
{
	using System.Collections.Generic;
	using System.Text;
	using ObdaLor.DrataRa.UI;

	/// <summary>The blocks of a wiki page's info panel, in the order the plugins gave them.</summary>
	internal class CWikiPageInfoBlockList
	{
		private List<CWikiPageInfoBlock> list = new List<CWikiPageInfoBlock>();

		internal void Add(CWikiPageInfoBlock[] blocks)
		{
			foreach (CWikiPageInfoBlock block in blocks)
				if (block != null)
					list.Add(block);
		}

		/// <summary>Each block's title (plain text, encoded here) and its HTML.</summary>
		internal string RenderHtml()
		{
			StringBuilder sb = new StringBuilder("<div class=\"wikiInfo\">");
			foreach (CWikiPageInfoBlock block in list)
				sb.Append("<div class=\"wikiInfoBlock\"><h4>" + System.Web.HttpUtility.HtmlEncode(block.sTitle ?? "") + "</h4>" + block.sHtml + "</div>");
			return sb.Append("</div>").ToString();
		}
	}
}
