using System;
using System.Collections.Generic;
using System.Web;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// A notice or error shown at the top of the page this request renders: a one-line
	/// description, with details (HTML) that open under it when fExpandable.
	/// </summary>
	internal class CPageNotification
	{
		internal string sDescription;
		internal string sDetailsHtml;
		internal bool fExpandable;
		internal bool fError;
	}

	internal class CPageNotificationList
	{
		private readonly List<CPageNotification> list = new List<CPageNotification>();

		internal void Add(string sDescription, string sDetailsHtml, bool fExpandable, bool fError)
		{
			CPageNotification n = new CPageNotification();
			n.sDescription = sDescription;
			n.sDetailsHtml = sDetailsHtml ?? "";
			n.fExpandable = fExpandable && n.sDetailsHtml.Length > 0;
			n.fError = fError;
			list.Add(n);
		}

		internal int Count()
		{
			return list.Count;
		}

		/// <summary>
		/// The notices as HTML, errors first; each expandable one opens its details when its
		/// description is clicked.
		/// </summary>
		internal string RenderHtml()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			int i = 0;
			if (list.Count == 0) return "";
			sb.Append("<div class=\"pageNotifications\">");
			foreach (bool fError in new bool[] { true, false })
			{
				foreach (CPageNotification n in list)
				{
					string sId = "idPageNotification" + (i++);
					if (n.fError != fError) continue;
					sb.Append("<div class=\"" + (n.fError ? "pageError" : "pageNotification") + "\">");
					if (n.fExpandable)
					{
						sb.Append("<a href=\"#\" onclick=\"var el = document.getElementById('" + sId + "'); el.style.display = (el.style.display == 'none' ? '' : 'none'); return false;\">" + n.sDescription + "</a>");
						sb.Append("<div id=\"" + sId + "\" class=\"pageNotificationDetails\" style=\"display:none\">" + n.sDetailsHtml + "</div>");
					}
					else
					{
						sb.Append(n.sDescription);
						if (n.sDetailsHtml.Length > 0) sb.Append("<div class=\"pageNotificationDetails\">" + n.sDetailsHtml + "</div>");
					}
					sb.Append("</div>");
				}
			}
			return sb.Append("</div>").ToString();
		}

		/// <summary>
		/// The notices as &lt;PageNotification&gt; elements for the XML replies.
		/// </summary>
		internal void RenderXml()
		{
			foreach (CPageNotification n in list)
			{
				__Global.__Current.Response.Write("<PageNotification><fError>" + (n.fError ? "1" : "0") + "</fError><fExpandable>" + (n.fExpandable ? "1" : "0")
					+ "</fExpandable><sDescription><![CDATA[" + CData(n.sDescription) + "]]></sDescription><sDetailsHtml><![CDATA[" + CData(n.sDetailsHtml) + "]]></sDetailsHtml></PageNotification>");
			}
		}

		private static string CData(string s)
		{
			return (s ?? "").Replace("]]>", "]]]]><![CDATA[>");
		}
	}

	/// <summary>
	/// Errors caught while a part of the page rendered: the page goes on and shows them on top.
	/// </summary>
	internal static class PageErrors
	{
		internal static void Add(string sError, System.Exception ex, CPlugin plugin)
		{
			__Global.__Current.AddPageError(sError, ex == null ? "" : "<pre>" + HttpUtility.HtmlEncode(ex.ToString()) + "</pre>", true);
		}

		internal static void Add(string sError, string sDetailsHtml, CPlugin plugin = null)
		{
			__Global.__Current.AddPageError(sError, sDetailsHtml, true);
		}
	}

	internal partial class __Global : Wasabi.Runtime.GlobalBase
	{
		private CPageNotificationList g_pagenotifications;

		internal CPageNotificationList GetPageNotificationList()
		{
			if (g_pagenotifications == null) g_pagenotifications = new CPageNotificationList();
			return g_pagenotifications;
		}

		internal void AddPageError(string sDescription, string sDetailsHtml, bool fExpandable)
		{
			GetPageNotificationList().Add(sDescription, sDetailsHtml, fExpandable, true);
		}

		internal void AddPageNotification(string sDescription, string sDetailsHtml, bool fExpandable)
		{
			GetPageNotificationList().Add(sDescription, sDetailsHtml, fExpandable, false);
		}

		internal void ShowPageNotifications()
		{
			Response.Write(GetPageNotificationList().RenderHtml());
		}

		/// <summary>
		/// How many notifications wait for the site's administrators (pgNotifications); 0 for
		/// anybody else.
		/// </summary>
		internal int AdminNotificationCount()
		{
			if (!IsSiteAdmin()) return 0;
			return NullToZero(GetCmd("SELECT COUNT(*) FROM Notification").ExecuteScalarDef(0));
		}

		internal void CPageNotificationList_was()
		{
		}
	}
}
