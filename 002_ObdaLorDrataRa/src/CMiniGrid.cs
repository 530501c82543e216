namespace ObdaLor.DrataRa
{
	using System.Text;
	using System.Web;

	/// <summary>
	/// The small list of the cases a bulk edit works on: one row per case, its number linking
	/// to it, its title, and a control that takes it out of the edit (wired up by
	/// HandleRemoveBug with the grid's id).
	/// </summary>
	internal class CMiniGrid
	{
		private string sTitle;
		private string sId;

		internal CMiniGrid(string sTitle, string sId)
		{
			this.sTitle = sTitle;
			this.sId = sId;
		}

		internal void RenderArray(CBug[] rgBug)
		{
			StringBuilder sb = new StringBuilder("<table class=\"miniGrid\" id=\"" + HttpUtility.HtmlAttributeEncode(sId) + "\"><caption>" + HttpUtility.HtmlEncode(sTitle) + "</caption>");
			foreach (CBug bug in rgBug)
			{
				if (bug == null)
					continue;
				sb.Append("<tr id=\"" + HttpUtility.HtmlAttributeEncode(sId + "_" + bug.ixBug) + "\"><td><a href=\"default.asp?" + bug.ixBug + "\">" + bug.ixBug + "</a></td><td>"
					+ HttpUtility.HtmlEncode(bug.sTitle ?? "") + "</td><td><a href=\"#\" class=\"removeBug\" name=\"" + bug.ixBug + "\">x</a></td></tr>");
			}
			__Global.__Current.Response.Write(sb.Append("</table>").ToString());
		}
	}
}
