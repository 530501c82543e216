/*
 * Serves a wiki view page. It finds a plugin-supplied view by the sView request value and checks
 * that the wiki exists and can be read. It then renders one page of the view's results, either
 * inside the wiki's root page with filter controls and paging links, or, for an "a la carte"
 * request, as XML elements holding the body and the page number. Views are gathered from every
 * IPluginWikiView plugin on each lookup, and plugin exceptions are added to PluginErrors instead
 * of escaping. RenderWikiViewBody calls RenderWikiViewPagination directly, so both output paths
 * share the same paging markup.
 */
using System;
using System.Web;
using System.Collections;
using ObdaLor.DrataRa.Plugins.Interfaces;
using ObdaLor.Core;
using ObdaLor.DrataRa.UI;
using ObdaLor.DrataRa.Plugins;
using Wasabi.Runtime;
using Wasabi.Runtime.Functional;

namespace ObdaLor.DrataRa
{
	partial class CWikiViewIndex
	{
		public CWikiViewIndex() { }

		public static void HandlePre()
		{
		}

		/// <summary>
		/// If no view matches sView, sTitleOut is left as the caller passed it, so the default
		/// title stands.
		/// </summary>
		public static void GetPageTitle(ref string sTitleOut)
		{
			string sViewId = null;
			CWikiView view = null;
			
			sViewId = cx.Request["sView"];
			view = FindView(sViewId);

			if (view != null)
			{
				sTitleOut = view.sName + " - " + cx.FB_DRATARA;
			}
		}

		public static void HandlePg()
		{
			int ixWiki = 0;
			bool fAlaCarte = false;
			CWiki Wiki = null;
			CWikiPage WikiPage = null;

			// Prepare parameters
			ixWiki = cx.IntRequest("ixWiki", -1);
			// Any value other than 1 means a full-page request, and this flag chooses between HTML
			// page output and XML output for the rest of the method.
			fAlaCarte = cx.IntRequest("fAlaCarte", 0) == 1;
			Wiki = new CWiki();

			// Short-circuit order matters: an ixWiki below 1, including the default -1 when the
			// parameter is missing, skips Load, and CanRead is only asked of a wiki that loaded;
			// full-page requests fall back to the main menu and XML requests get an Error element.
			if (ixWiki < 1 || !Wiki.Load(ixWiki) || !Wiki.CanRead())
			{
				if (!fAlaCarte)
				{
					cx.MainMenu();
				}
				else
				{
					cx.XMLElement("Error", "Invalid Request");
				}
				return;
			}

			WikiPage = new CWikiPage();
			// The root page is the frame in which the view's output is shown by
			// ViewNonArticleWikiPage.
			WikiPage.Load(Wiki.ixWikiPageRoot);

			// These defaults are what the page shows when no view matches or the view throws
			// before they are replaced.
			string sResultTitle = cx.FB_WIKI_VIEW,
				sOut = cx.FB_NO_ACTIVE_VIEW;

			string sViewId = cx.Request["sView"];
			CWikiView view = FindView(sViewId);

			// ixPage defaults to 1 and fShowIncomplete defaults to on; neither is range-checked
			// here.
			int ixPage = cx.IntRequest("ixPage", 1);
			string sFilterText = cx.Request["sFilterText"];
			bool fShowIncomplete = cx.IntRequest("fShowIncomplete", 1) == 1;

			if (view != null)
			{
				try
				{
					sResultTitle = view.sName;
					// Page count and rendering take the same filter arguments, so the paging links
					// agree with the rendered results.
					int cPages = view.PageCount(ixWiki, sFilterText, fShowIncomplete);
					sOut = view.Render(ixWiki, ixPage, sFilterText, fShowIncomplete);
					if (!fAlaCarte)
					{
						// The result replaces sOut; RenderWikiViewBody embeds the view's HTML
						// together with the filter controls and paging.
						sOut = cx.Response.PictureOf<CWikiView, string, int, int, string, int, string, bool>(RenderWikiViewBody, view, sOut,
							ixWiki, ixPage, sViewId, cPages, sFilterText, fShowIncomplete);
					}
					else
					{
						// The XML path appends only the paging markup to the rendered results.
						sOut += cx.Response.PictureOf<CWikiView, int, int, int, string, bool>(RenderWikiViewPagination, view,
							ixWiki, ixPage, cPages, sFilterText, fShowIncomplete);
					}
				}
				catch (System.Exception exc)
				{
					// The exception is recorded against the view's plugin; sResultTitle may
					// already be the view name, and sOut keeps the raw render if only the wrapping
					// step failed.
					PluginErrors.Add(exc, view.ixPlugin);
				}
			}

			if (!fAlaCarte)
			{
				cx.JSPackageTag("WikiViews");
				cx.ViewNonArticleWikiPage(WikiPage, sHeadline: sResultTitle, sBody: sOut);
			}
			else
			{
				// The body goes in CDATA because it is HTML, and ixPage is echoed back so the
				// client knows which page it holds.
				cx.XMLCDataElement("sBody", sOut);
				cx.XMLElement("ixPage", Conversion.CStr(ixPage));
			}
		}
		
		/// <summary>
		/// Renders the Wiki view within the WikiArticle scope
		/// </summary>
		/// <param name="view">Active view</param>
		/// <param name="sHtmlBody">HTML output from view</param>
		/// <param name="ixWiki">ixWiki of active Wiki</param>
		/// <param name="ixPage">Active page index</param>
		/// <param name="sView">Identifier of the active view</param>
		/// <param name="cPages">Number of pages</param>
		/// <param name="sFilterText">Filtered search text</param>
		/// <param name="fShowIncomplete">Are we showing incomplete pages in this view?</param>
		[Picture]
		public static void RenderWikiViewBody(CWikiView view, string sHtmlBody, int ixWiki, int ixPage, string sView, int cPages, string sFilterText, bool fShowIncomplete)
		{
			// The placeholder text fills the box when no filter is active.
			string sSearchValue = String.IsNullOrEmpty(sFilterText) ? cx.FB_FILTER_RESULTS : sFilterText;

			// Writes ixWiki, ixPage and sView into a script object; sView comes from the request,
			// so it is JS-string-encoded.
			cx.Response.Write("\r\n\t\t<script type=\"text/javascript\">\r\n\t\t\tvar g_wikiViewData = {\r\n\t\t\t\tixWiki: ");
			cx.Response.Write(ixWiki);
			cx.Response.Write(",\r\n\t\t\t\tixPage: ");
			cx.Response.Write(ixPage);
			cx.Response.Write(",\r\n\t\t\t\tsView: \"");
			cx.Response.Write(JavaScript.JsStringEncode(sView));
			cx.Response.Write("\"\r\n\t\t\t};\r\n\t\t</script>\r\n\t\t\r\n\t\t");

			// The controls appear only when the view enables at least one filter; they start
			// hidden and are shown by the inline script at the end of the block.
			if (view.fFilterBar || view.fFilterIncomplete)
			{
				cx.Response.Write("\r\n\t\t\t<div id=\"wikiViewControls\" style=\"display: none;\" class=\"");
				// Reaching this point without fFilterIncomplete means fFilterBar is set, so
				// "fullFilterBar" marks a bar whose only control is the search box.
				cx.Response.Write(view.fFilterIncomplete ? "" : "fullFilterBar");
				cx.Response.Write("\">\r\n\t\t\t\t<div id=\"wikiViewControlsInner\">\r\n\t\t\t\t");

				if (view.fFilterBar)
				{
					cx.Response.Write("\r\n\t\t\t\t\t<div id=\"wikiViewSearch\">\r\n\t\t\t\t\t\t<input data-sDefaultText=\"");
					cx.Response.Write(cx.FB_FILTER_RESULTS);
					cx.Response.Write("\" type=\"text\" id=\"wikiViewFilter\" name=\"wikiViewFilter\" value=\"");
					// The value may echo user-entered filter text, so it is attribute-encoded.
					cx.Response.Write(HttpUtility.HtmlAttributeEncode(sSearchValue));
					cx.Response.Write("\" />\r\n\t\t\t\t\t\t<div style=\"display: none;\" id=\"wikiViewLoading\"><img src=\"");
					cx.Response.Write(cx.StaticContentUrl("images/throbber.gif"));
					cx.Response.Write("\" alt=\"");
					cx.Response.Write(cx.FB_LOADING);
					cx.Response.Write("\" /></div>\r\n\t\t\t\t\t</div>\r\n\t\t\t\t");
				}

				cx.Response.Write("\r\n\t\t\t\t\r\n\t\t\t\t");

				if (view.fFilterIncomplete)
				{
					cx.Response.Write("\r\n\t\t\t\t\t<div id=\"wikiViewShowIncomplete\">\r\n\t\t\t\t\t\t<label for=\"wikiViewShowIncompleteCheck\">");
					cx.Response.Write(cx.FB_SHOW_INCOMPLETE_PAGES);
					cx.Response.Write("</label>\r\n\t\t\t\t\t\t<input type=\"checkbox\" id=\"wikiViewShowIncompleteCheck\" name=\"wikiViewShowIncompleteCheck\" ");
					cx.Response.Write(fShowIncomplete ? "checked" : "");
					cx.Response.Write(" />\r\n\t\t\t\t\t</div>\r\n\t\t\t\t");
				}

				cx.Response.Write("\r\n\t\t\t\t</div>\r\n\t\t\t</div>\r\n\t\t\t<script type=\"text/javascript\"> $(\"#wikiViewControls\").show(); </script>\r\n\t\t");
			}

			cx.Response.Write("\r\n\t\t\r\n\t\t<div id=\"wikiViewContent\">\r\n\t\t\t");
			cx.Response.Write(sHtmlBody);
			cx.Response.Write("\r\n\t\t\t");
			// Called directly rather than through PictureOf, so the paging markup lands in the
			// same output as the rest of this body.
			RenderWikiViewPagination(view, ixWiki, ixPage, cPages, sFilterText, fShowIncomplete);
			cx.Response.Write("\r\n\t\t</div>\r\n\t\t");
		}
		
		/// <summary>
		/// Renders only the pagination for a Wiki view
		/// </summary>
		/// <param name="view">Active Wiki view</param>
		/// <param name="ixWiki">ixWiki of active Wiki</param>
		/// <param name="ixPage">Active page index</param>
		/// <param name="cPages">Number of pages</param>
		/// <param name="sFilterText">Filtered search text</param>
		/// <param name="fShowIncomplete">Are we showing incomplete pages in this view?</param>
		[Picture]
		public static void RenderWikiViewPagination(CWikiView view, int ixWiki, int ixPage, int cPages, string sFilterText, bool fShowIncomplete)
		{
			// With zero or one page nothing is written, not even the page-status line.
			if (cPages <= 1)
				return;
		
			// Example: filter "a b" with incomplete pages shown and ixPage 3 gives base
			// &sFilterText=a+b&fShowIncomplete=1, a previous link with ixPage=2 and a next link
			// with ixPage=4.
			string
				sBaseUrl = String.Format("{0}&sFilterText={1}&fShowIncomplete={2}",
					view.Url(ixWiki), HttpUtility.UrlEncode(sFilterText), fShowIncomplete ? 1 : 0),
				sPreviousUrl = sBaseUrl + "&ixPage=" + (ixPage - 1),
				sNextUrl = sBaseUrl + "&ixPage=" + (ixPage + 1);

			cx.Response.Write("\r\n\t\t<ul id=\"wikiViewPaging\">\r\n\t\t\t");

			// Previous appears only after page 1 and Next only before cPages; with ixPage 1 and
			// cPages 3, only Next is written.
			if (ixPage > 1)
			{
				cx.Response.Write("\r\n\t\t\t\t<li class=\"previousPage\"><a href=\"");
				cx.Response.Write(HttpUtility.HtmlAttributeEncode(sPreviousUrl));
				cx.Response.Write("\">&laquo; ");
				cx.Response.Write(cx.FB_PREVIOUS_PAGE);
				cx.Response.Write("</a></li>\r\n\t\t\t");
			}

			cx.Response.Write("\r\n\t\t\t\r\n\t\t\t");

			if (ixPage < cPages)
			{
				cx.Response.Write("\r\n\t\t\t\t<li class=\"nextPage\"><a href=\"");
				cx.Response.Write(HttpUtility.HtmlAttributeEncode(sNextUrl));
				cx.Response.Write("\">");
				cx.Response.Write(cx.FB_NEXT_PAGE);
				cx.Response.Write(" &raquo;</a></li>\r\n\t\t\t");
			}

			cx.Response.Write("\r\n\t\t</ul>\r\n\t\t<p class=\"pagingPageNumber\">");
			// Swap2 fills the status text with the current page and the total, for example 2 and
			// 5.
			cx.Response.Write(cx.Swap2(cx.FB_PAGE_STATUS, Conversion.CStr(ixPage), Conversion.CStr(cPages)));
			cx.Response.Write("</p>\r\n\t\t");
		}

		public static CWikiView[] GetWikiViews(WikiViewType nViewType)
		{
			// Plugins are queried on every call with no caching here, so FindView asks each plugin
			// twice.
			CPlugin[] _aPlugins = cx.PluginCache().PluginsForInterface("IPluginWikiView");
			ArrayList dynamicList = new ArrayList();
			foreach (CPlugin plugin in _aPlugins)
			{
				try
				{
					IPluginWikiView pluginWikiView = (IPluginWikiView)plugin.Instance;
					// If a plugin errors pulling the appended settings, let it go so it doesn't crash the page
					foreach (CWikiView view in pluginWikiView.WikiViews())
					{
						// Tagging each view with its plugin lets later failures in Render or
						// FindView be attributed to that plugin.
						view.ixPlugin = plugin.ixPlugin;
						cx.RemotingSponsor().Sponsor(view);
						dynamicList.Add(view);
					}
				}
				catch (System.Exception exc)
				{
					// Views this plugin added before the exception stay in the list.
					PluginErrors.Add(exc, plugin);
				}
			}
			// The sort uses the views' own comparison and runs before the type filter, so the
			// returned array keeps that order.
			dynamicList.Sort();

			CWikiView[] aViews = Arrays.ArrayFromICollectionCWikiView(dynamicList);
			aViews = Arrays.FilterCWikiView(aViews, view => view.nViewType == nViewType);

			return aViews;
		}

		/// <summary>
		/// Find the active Wiki view based on the identifier
		/// </summary>
		/// <param name="sId">Identifier for the Wiki view</param>
		/// <returns>The specified WikiView object, null if not found</returns>
		public static CWikiView FindView(string sId)
		{
			var views = new ArrayList();
			// PageCollection views are searched before Attribute views, and the first id match
			// wins, so a duplicate id resolves in that order.
			views.AddRange(GetWikiViews(WikiViewType.PageCollection));
			views.AddRange(GetWikiViews(WikiViewType.Attribute));
		
			foreach (CWikiView view in views)
			{
				try
				{
					// Reading sId can throw from plugin code; the error is recorded and the search
					// moves on to the next view.
					if (view.sId == sId)
						return view;
				}
				catch (System.Exception exc)
				{
					PluginErrors.Add(exc, view.ixPlugin);
				}
			}
			// Returns null when nothing matches, including when sView is missing and no view has a
			// null id.
			return null;
		}
	}
}
