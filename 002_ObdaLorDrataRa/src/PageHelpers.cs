using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The tips the pages show once to each person (numbered by the bits of tip): which ones a
	/// person has closed is kept in a cookie, so ShowTip writes a tip only until it is closed.
	/// </summary>
	internal static class HelpTip
	{
		internal const string COOKIE = "fbcookie_sHelpTipsSeen";

		/// <summary>
		/// Writes tip nTip (1, 2, 4, 8...) unless this person closed it; its close link marks it
		/// seen.
		/// </summary>
		internal static void ShowTip(int nTip)
		{
			__Global g = __Global.__Current;
			string sText = TipText(nTip);
			if ((Seen() & nTip) != 0 || g.IsNothingOrEmpty(sText)) return;
			g.Response.Write("<div class=\"helpTip\" id=\"idHelpTip" + nTip + "\">" + sText
				+ " <a href=\"#\" onclick=\"var n = parseInt(getCookie('" + COOKIE + "') || '0', 10) | " + nTip + "; setCookie('" + COOKIE + "', '' + n); document.getElementById('idHelpTip" + nTip + "').style.display = 'none'; return false;\">"
				+ g.FB_HIDE_NOTIFICATION + "</a></div>");
		}

		/// <summary>
		/// After an upgrade every tip shows again.
		/// </summary>
		internal static void ResetUpgradeTips()
		{
			HttpContext context = HttpContext.Current;
			if (context == null) return;
			HttpCookie cookie = new HttpCookie(COOKIE, "0");
			cookie.Expires = System.DateTime.UtcNow.AddDays(-1);
			context.Response.Cookies.Add(cookie);
		}

		private static int Seen()
		{
			int n;
			return int.TryParse(__Global.__Current.GetRequestCookie(COOKIE), out n) ? n : 0;
		}

		// The tips by their bit: 1 and 2 the estimates tip of the list (2 once estimates are kept
		// as effort), 4 and 8 the same for the schedule.
		private static string TipText(int nTip)
		{
			__Global g = __Global.__Current;
			switch (nTip)
			{
				case 1:
				case 2:
				case 4:
				case 8:
					return g.FB_ESTIMATING_TIPS;
			}
			return "";
		}
	}

	internal partial class __Global : Wasabi.Runtime.GlobalBase
	{
		private HashSet<string> g_setJSPackages;

		/// <summary>
		/// Where the site's machine-local settings are kept (ObdaLor.Utilities.Registry); each site
		/// folder has its own key under it.
		/// </summary>
		internal string RegistryKeyPrefix()
		{
			return "HKEY_LOCAL_MACHINE\\SOFTWARE\\ObdaLor Software\\DrataRa\\";
		}

		// ------------------------------------------------------------------
		// Diagnostics page
		// ------------------------------------------------------------------

		/// <summary>
		/// A line of the diagnostics page, with a link to the article that helps when sURL is
		/// given.
		/// </summary>
		internal void Info(string sHtml, string sURL = "")
		{
			Response.Write("<p class=\"diagnosticInfo\">" + sHtml + DiagnosticLink(sURL) + "</p>");
		}

		internal void DiagnosticError(string sHtml, string sURL = "")
		{
			Response.Write("<p class=\"diagnosticError\" style=\"color:red\"><b>Error:</b> " + sHtml + DiagnosticLink(sURL) + "</p>");
		}

		private string DiagnosticLink(string sURL)
		{
			if (IsNothingOrEmpty(sURL)) return "";
			return " <a href=\"" + HtmlAttributeEncode(sURL) + "\" target=\"_blank\">" + HttpUtility.HtmlEncode(sURL) + "</a>";
		}

		// ------------------------------------------------------------------
		// Page parts
		// ------------------------------------------------------------------

		/// <summary>
		/// Opens the body of a page with the side bar beside it (or without it); SideBarEnd closes
		/// it.
		/// </summary>
		internal void SideBarBegin(bool fShowSideBar, bool? fOldVersion = null)
		{
			Response.Write("<div id=\"sideBarPage\" class=\"" + (fShowSideBar ? "withSideBar" : "noSideBar") + (fOldVersion.GetValueOrDefault() ? " oldVersion" : "") + "\">");
		}

		internal void SideBarEnd()
		{
			Response.Write("</div>");
		}

		/// <summary>
		/// The version and copyright line at the foot of the menus.
		/// </summary>
		internal void VersionAndCopyright()
		{
			Response.Write("<p class=\"versionAndCopyright\">" + UnicodeClean(FB_DRATARA) + " " + FB_VERSION + " " + UnicodeClean(DrataRaVersion.sVersion) + "<br />"
				+ InsertURL(Swap1(FB_COPYRIGHT, System.DateTime.UtcNow.Year), "http://www.vendor.example") + "</p>");
		}

		/// <summary>
		/// A link of the navigation bar or of one of its menus (sText is HTML).
		/// </summary>
		internal void NavMenuLink(string sUrl, string sText)
		{
			Response.Write("<a class=\"navlink\" href=\"" + HtmlAttributeEncode(sUrl) + "\">" + sText + "</a>");
		}

		/// <summary>
		/// The name of the person signed in on the navigation bar, a link to their options.
		/// </summary>
		internal void NavPersonLink(string sName, string sUrl)
		{
			Response.Write("<a class=\"navlink navPerson\" id=\"Menu_Person\" href=\"" + HtmlAttributeEncode(sUrl) + "\">" + UnicodeClean(sName) + "</a>");
		}

		/// <summary>
		/// The end of a page HtmlHeader began: the header leaves only the document open.
		/// </summary>
		internal void HtmlFooter()
		{
			HtmlFooterEnd();
		}

		/// <summary>
		/// Closes the document any of the HtmlHeader functions opened.
		/// </summary>
		internal void HtmlFooterEnd()
		{
			Response.Write("</body></html>");
		}

		/// <summary>
		/// The script tag of a package of script files (staticJS.asp?sPackage=...), once a page.
		/// </summary>
		internal void JSPackageTag(string sPackage)
		{
			if (g_setJSPackages == null) g_setJSPackages = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			if (!g_setJSPackages.Add(sPackage)) return;
			Response.Write("<script type=\"text/javascript\" src=\"staticJS.asp?sPackage=" + HttpUtility.UrlEncode(sPackage) + "&amp;" + JS_VERSION + "\"></script>");
		}

		/// <summary>
		/// Writes the script file sFile of the site's js folder; a file that is not there is named
		/// in a script comment.
		/// </summary>
		internal void SendJSFile(string sFile)
		{
			string sPath = Server.MapPath("js/" + sFile);
			if (!File.Exists(sPath))
			{
				Response.Write("/* " + sFile.Replace("*/", "") + ": not found */\r\n");
				return;
			}
			Response.Write(File.ReadAllText(sPath));
			Response.Write("\r\n");
		}

		/// <summary>
		/// The style sheets of plugin sIxPlugin (a number, as styles.asp's rgixPlugins has it)
		/// joined, for CSSJoiner.
		/// </summary>
		internal string GetCssPathForPlugin(string sIxPlugin)
		{
			return GenPluginStaticCSS(Conversion.CLng(sIxPlugin));
		}

		// ------------------------------------------------------------------
		// The internal error page
		// ------------------------------------------------------------------

		internal string GetOSVersion()
		{
			return Environment.OSVersion.VersionString + (Environment.Is64BitOperatingSystem ? " (64-bit)" : "");
		}

		/// <summary>
		/// The runtime the site runs on: its version and, on Mono, Mono's own.
		/// </summary>
		internal string GetCLRVersions()
		{
			Type typeMono = Type.GetType("Mono.Runtime");
			string sMono = "";
			if (typeMono != null)
			{
				System.Reflection.MethodInfo mi = typeMono.GetMethod("GetDisplayName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
				sMono = mi == null ? "Mono" : "Mono " + Convert.ToString(mi.Invoke(null, null));
			}
			return Environment.Version.ToString() + (sMono.Length > 0 ? "; " + sMono : "");
		}

		/// <summary>
		/// The onclick of a link that opens a help article in the help window.
		/// </summary>
		internal string HelpJS(string sURL)
		{
			return "onclick=\"return popHelpWin(event, " + HtmlAttributeEncode(SingleQuote(sURL)) + ");\"";
		}

		internal string SingleQuote(string s)
		{
			return "'" + SingleQuoteForJavascript(s) + "'";
		}

		/// <summary>
		/// Whether the item (sType "Bug", "WikiPage" or "DiscussTopic") is on the favorites list of
		/// the person signed in.
		/// </summary>
		internal bool IsFavorite(string sType, int ixItem)
		{
			CCmd cmd;
			if (GetPersonID() <= 0) return false;
			cmd = GetCmd("SELECT COUNT(*) FROM DocListItem INNER JOIN DocList ON DocList.ixDocList = DocListItem.ixDocList WHERE DocList.ixPerson = ? AND DocList.fFavorites = 1 AND DocListItem.sType = ? AND DocListItem.ixItem = ?", "ISI");
			cmd.SetParam(1, GetPersonID());
			cmd.SetParam(2, sType);
			cmd.SetParam(3, ixItem);
			return NullToZero(cmd.ExecuteScalarDef(0)) > 0;
		}

		/// <summary>
		/// The star that marks an item (a case, wiki page or discussion) as a favorite of the person
		/// and unmarks it when clicked.
		/// </summary>
		internal void FavoriteToggleIcon(string sType, int ixItem, string sClass = null, bool? fFavorite = null, string sId = null)
		{
			bool f = fFavorite ?? IsFavorite(sType, ixItem);
			if (IsNothingOrEmpty(sId)) sId = "star" + sType + ixItem;
			Response.Write("<img src=\"" + StaticContentUrl(f ? "images/star-on.gif" : "images/star-off.gif") + "\" id=\"" + HtmlAttributeEncode(sId)
				+ "\" class=\"favoriteStar" + (IsNothingOrEmpty(sClass) ? "" : " " + HtmlAttributeEncode(sClass)) + "\" width=\"16\" height=\"16\" alt=\"*\" title=\"" + HtmlAttributeEncode(FB_STARRED_TOGGLE)
				+ "\" fFavorite=\"" + IntFromBool(f) + "\" onclick=\"return toggleFavorite(this, " + HtmlAttributeEncode(SingleQuote(sType)) + ", " + ixItem + ");\" />");
		}

		// ------------------------------------------------------------------
		// Request values of the case edit form
		// ------------------------------------------------------------------

		/// <summary>
		/// The tags typed in the form (comma-separated).
		/// </summary>
		internal string[] TagsRequest()
		{
			return SplitTagsThunk(GlobalRequest("sTags"));
		}

		/// <summary>
		/// The case numbers typed as subcases ("12, 30, #41"); null when the form has no such field.
		/// </summary>
		internal int[] SubcasesRequest()
		{
			List<int> list = new List<int>();
			int n;
			if (GlobalRequest("ixBugChildren") == null) return null;
			foreach (string s in GlobalRequest("ixBugChildren").Split(',', ';', ' '))
			{
				if (int.TryParse(s.Trim().TrimStart('#'), out n) && n > 0 && !list.Contains(n)) list.Add(n);
			}
			return list.ToArray();
		}

		/// <summary>
		/// The tags every case of the comma-separated list has.
		/// </summary>
		internal string[] IntersectTags(string sBugs)
		{
			List<string> list = null;
			int[] rgixBug = SplitInt(sBugs);
			if (rgixBug == null) return new string[0];
			foreach (int ixBug in rgixBug)
			{
				List<string> listBug = new List<string>(CTag.ListForBug(ixBug));
				if (list == null) list = listBug;
				else list.RemoveAll(s => !listBug.Exists(sBug => string.Equals(s, sBug, StringComparison.OrdinalIgnoreCase)));
			}
			return list.ToArray();
		}

		// ------------------------------------------------------------------
		// Discussion groups
		// ------------------------------------------------------------------

		private Dictionary<string, CDiscussGroup> g_dictReadonlyDiscussGroups;

		/// <summary>
		/// Discussion group ixDiscussGroup, loaded once a request for reading; null when there is
		/// none (or it is deleted, unless fAllowDeleted).
		/// </summary>
		internal CDiscussGroup GetReadonlyDiscussGroup(int ixDiscussGroup, bool? fAllowDeleted = null)
		{
			CDiscussGroup dg;
			string sKey = ixDiscussGroup + ":" + fAllowDeleted.GetValueOrDefault();
			if (g_dictReadonlyDiscussGroups == null) g_dictReadonlyDiscussGroups = new Dictionary<string, CDiscussGroup>();
			if (!g_dictReadonlyDiscussGroups.TryGetValue(sKey, out dg))
			{
				dg = new CDiscussGroup();
				if (!dg.Load(ixDiscussGroup, fAllowDeleted.GetValueOrDefault())) dg = null;
				g_dictReadonlyDiscussGroups[sKey] = dg;
			}
			return dg;
		}

		// ------------------------------------------------------------------
		// People
		// ------------------------------------------------------------------

		/// <summary>
		/// Whether person cp sees the public face of a case: nobody signed in, or a community
		/// account.
		/// </summary>
		internal bool IsPublic(CPerson cp)
		{
			return cp == null || cp.fCommunity;
		}

		/// <summary>
		/// Copying a person makes a new account whose password goes out by mail, so it needs a
		/// site that sends mail.
		/// </summary>
		internal bool CanClonePerson()
		{
			return CanSiteSendEmail();
		}

		/// <summary>
		/// The small log-on box of the main menu for a visitor not signed in.
		/// </summary>
		internal void MiniLogOn()
		{
			Response.Write("<div class=\"miniLogOn\"><p class=\"headline\">" + FB_LOG_ON + "</p><ul class=\"menu\">");
			LogOn(false, false, true);
			Response.Write("</ul></div>");
		}

		/// <summary>
		/// Whether the browser is IE 6 with more cookies for the site than it keeps (4 KB), so
		/// that signing in would fail without a word.
		/// </summary>
		internal bool IE6CookieBug()
		{
			return IsIE6() && (Request.ServerVariables["HTTP_COOKIE"] ?? "").Length >= 4096;
		}

		internal void SetResponseCookie(string sName, string sValue, System.DateTime? dtExpires = null)
		{
			HttpCookie cookie = new HttpCookie(sName, sValue);
			if (dtExpires.HasValue) cookie.Expires = dtExpires.Value;
			cookie.HttpOnly = true;
			cookie.Secure = g_config != null && g_config.fSecureCookies;
			Response.Cookies.Set(cookie);
		}

		/// <summary>
		/// The log-on form (as the items of a menu list): name or e-mail, or the list of the
		/// accounts the name fits when it fits several (fMultipleMatches), the password and
		/// "remember me"; after a failed try, the reason. fForgotLink adds the forgot-password
		/// link.
		/// </summary>
		internal void LogOn(bool fLogonFailed, bool fMultipleMatches, bool fForgotLink)
		{
			string sPerson = Request["sPerson"] ?? "";
			Response.Write("<li><form method=\"post\" action=\"default.asp\" name=\"formLogon\">" + ProtectedFormPre("preLogon"));
			if (fLogonFailed) Response.Write("<div class=\"errorMessage\">" + FB_BAD_PASSWORD + "</div>");
			DlgBegin("");
			if (fMultipleMatches)
			{
				DlgItemBegin(FB_USER + ":");
				DlgListOfLogins("sPerson", sPerson, "dlgText", 200);
				DlgInstructionsNoWidth(FB_MULTIPLE_MATCHES);
			}
			else
			{
				DlgItemBegin(FB_EMAIL + ":");
				Response.Write("<input type=\"text\" name=\"sPerson\" id=\"sPerson\" class=\"dlgText\" style=\"width:200px\" value=\"" + HtmlAttributeEncode(sPerson) + "\" />");
			}
			DlgItemEnd();
			DlgItemBegin(FB_PASSWORD + ":");
			Response.Write("<input type=\"password\" name=\"sPassword\" id=\"sPassword\" class=\"dlgText\" style=\"width:200px\" />");
			DlgItemEnd();
			if (g_config.fRememberMeAllowed)
			{
				DlgItemBegin("");
				Response.Write("<input type=\"checkbox\" name=\"fRememberPassword\" id=\"fRememberPassword\" value=\"1\" /><label for=\"fRememberPassword\">" + FB_LOG_ON_AUTOMATICALLY + "</label>");
				DlgItemEnd();
			}
			DlgButtons(FB_LOG_ON);
			DlgEnd();
			Response.Write("</form>");
			if (fForgotLink) Response.Write(InsertURL(FB_FORGOT_YOUR_PASSWORD, "default.asp?pg=pgForgotPassword"));
			Response.Write("</li>");
		}
	}
}
