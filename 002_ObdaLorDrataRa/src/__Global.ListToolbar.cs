/*
 * Renders the case-list toolbar and its popups as HTML written straight to Response: the save and
 * More links, the actions popup, the views popup, the search-term and save-as popups, and the
 * saved-filter dropdown. Tool lists start with two built-in entries (RSS and permalink) and then
 * add items gathered from plugins through PluginFilterTools. PluginFilterTools records each
 * plugin's exception in PluginErrors and moves on to the next plugin. The views menu merges three
 * built-in views with plugin views, groups them by category and writes them in a fixed category
 * order. Each item's link comes from a delegate, so filter and search pages share the same
 * rendering. Each popup is wrapped in a PopupBegin/PopupEnd pair that takes the same id, and
 * output order is page order.
 */
namespace ObdaLor.DrataRa {
    using System;
    using System.Collections;
    using ObdaLor.DrataRa.Plugins;
    using ObdaLor.DrataRa.Plugins.Entity;
    using ObdaLor.DrataRa.Plugins.Interfaces;
    using Wasabi.Runtime;
    using System.Web;
    using Wasabi.Runtime.ADO;
    using Wasabi.Runtime.Web;
    using Wasabi.Runtime.Functional;
    using ObdaLor.Core;
    using ObdaLor.Search;
    using ObdaLor.Utilities;
    using ObdaLor.AppDomainTools;
    using ObdaLor.DrataRa.UI;
    using ObdaLor.DiffPatch;
    using ObdaLor.DiffPatch;
    using System.Xml.Serialization;
    internal partial class __Global : GlobalBase {
        /// <summary>
        /// Writes the toolbar's save link (normal users only), the More link and a div of options
        /// for the current view. Link names passed to LinkPopHtml match the suffixes of popup ids
        /// written elsewhere here: "SaveCurrentAs" and "ToolbarActions".
        /// </summary>
        [Picture]
        internal void ListToolbarNew(bool fSearch, bool fFilterContentAndViewSaved, CFilter filter) {
            string filterContentAndViewSaved = null;
            string buttonCaption = null;
            // Users who fail IsNormalUser get neither the save link nor its separator, so their
            // toolbar starts at the More link.
            if (IsNormalUser()) {
                filterContentAndViewSaved = FB_SAVE;
                // While a search is active the icon argument is forced to false whatever
                // fFilterContentAndViewSaved says. For example, fSearch true with a saved filter
                // passes false, and fSearch false with a saved filter passes true.
                buttonCaption = Response.PictureOf(new Sub<bool>(DiskSmallIcon), fSearch ? false : fFilterContentAndViewSaved);
                Response.Write(CFilter.LinkPopHtml("<span class=\"saveIcon\">" + buttonCaption + "</span><span class=\"dotted\">" + filterContentAndViewSaved + "</span>", "SaveCurrentAs", null, null, "novisited"));
                Response.Write("&nbsp;|&nbsp;");
            }
            Response.Write(CFilter.LinkPopHtml("<span class=\"dotted\">" + FB_MORE + "</span>" + ObdaLor.DrataRa.UI.Icons.NavArrowBlueSmall(), "ToolbarActions", null, null, "novisited"));
            Response.Write("<div class=\"viewMoreOptions\">");

            // Pull in tool menu options from plugins
            if((filter.sView != "" && filter.sView != "grid-outline" && filter.sView != "grid-flat" && filter.sView != "list")) {
                // Reached for any sView other than "", "grid-outline", "grid-flat" and "list", so
                // any plugin-supplied view id lands here. The three built-in ids and the empty
                // string go to the else branch.
                Response.Write(CFilter.GetPluginOptionsAsText(filter, false, true));
            } else {
                // Select Columns only applies to gridview
                if(filter.sView != "list") {
                    // Written for "", "grid-outline" and "grid-flat". The onclick chains with ||:
                    // it opens columnPopup positioned offsetHeight + 2 pixels below the span. If
                    // that returns a falsy value it tries KeyManager.browsePopup, and then the
                    // column-link enabler.
                    ListToolbarLink("javascript:void 0;", FB_SELECT_COLUMNS, "", "mainColumnPopupLink", "return theMgr.showPopup('columnPopup', elById('mainColumnPopupLink_span'), 0, elById('mainColumnPopupLink_span').offsetHeight + 2, null, true) || KeyManager.browsePopup('smallColumnContainer') || " + JsFxn(JS_GRIDCONTROL_ENABLECOLLINKS) + "();", true);
                }
            }
            Response.Write("</div>");
            // On document ready, #listNav is made visible. The element mainColumnPopupLink_span is
            // made visible only when at least one #bugGrid element exists on the page.
            Response.Write(@"<script type=""text/javascript"">
		$(document).ready(function() {
			// Toolbar is hidden by default from non-JS users
			$(""#listNav"").css(""visibility"", ""visible"");

			// Only show the select column link if there are no bug results BUGZID:1926114
			if($('#bugGrid').size() > 0) {
				$('#mainColumnPopupLink_span').css(""visibility"", ""visible"");
			}
		});
	</script>");
        }

        /// <summary>
        /// Builds the actions list for a filter page in this order: RSS, permalink,
        /// IPluginFilterToolbar items, then IPluginFilterToolbarMenu items with false as the second
        /// argument. The result feeds ListToolbarActionsPopup.
        /// </summary>
        internal CFilterTool[] GetFilterTools(bool fGridView, int ixFilterSaved, CFilter filterCurrent) {
            ArrayList rgfilt = null;
            ObdaLor.DrataRa.Plugins.Entity.CFilter filterProxy = null;
            CFilterTool[] rgFilterTool = null;
            rgfilt = new ArrayList();
            // RssUrlFilter points at the saved filter when ixFilterSaved is positive; otherwise it
            // serialises the whole current filter into the URL.
            rgfilt.Add(RssFilterTool(RssUrlFilter(ixFilterSaved, filterCurrent)));
            rgfilt.Add(PermalinkFilterTool(filterCurrent.ToUrl()));
            rgfilt.AddRange(PluginFilterTools("IPluginFilterToolbar", new Function<Plugin, CFilterTool[]>((Plugin plugin) => ((IPluginFilterToolbar)plugin).FilterToolbarItems(fGridView))));
            // Menu plugins receive this proxy rather than filterCurrent. The lambda on the next
            // line captures the variable, so it must be assigned before PluginFilterTools invokes
            // the lambda.
            filterProxy = CFilter.WrapWithProxy(filterCurrent);
            rgfilt.AddRange(PluginFilterTools("IPluginFilterToolbarMenu", new Function<Plugin, CFilterTool[]>((Plugin plugin) => ((IPluginFilterToolbarMenu)plugin).FilterToolbarMenuItems(filterProxy, false))));
            rgFilterTool = (CFilterTool[]) ObdaLor.Core.Arrays.ArrayFromICollectionCFilterTool(rgfilt);
            return rgFilterTool;
        }

        /// <summary>
        /// Same shape as GetFilterTools, but the RSS and permalink URLs are built from the search
        /// text and toolbar items come from IPluginSearchToolbar. FilterToolbarMenuItems is called
        /// with true instead of false.
        /// </summary>
        internal CFilterTool[] GetSearchTools(string sSearchFor, CFilter filterCurrent) {
            ArrayList rgfilt = null;
            ObdaLor.DrataRa.Plugins.Entity.CFilter filterProxy = null;
            CFilterTool[] rgFilterTool = null;
            rgfilt = new ArrayList();
            rgfilt.Add(RssFilterTool(RssUrlSearch(sSearchFor)));
            rgfilt.Add(PermalinkFilterTool(PermalinkUrlSearch(sSearchFor)));
            rgfilt.AddRange(PluginFilterTools("IPluginSearchToolbar", new Function<Plugin, CFilterTool[]>((Plugin plugin) => ((IPluginSearchToolbar)plugin).SearchToolbarItems(sSearchFor))));
            filterProxy = CFilter.WrapWithProxy(filterCurrent);
            rgfilt.AddRange(PluginFilterTools("IPluginFilterToolbarMenu", new Function<Plugin, CFilterTool[]>((Plugin plugin) => ((IPluginFilterToolbarMenu)plugin).FilterToolbarMenuItems(filterProxy, true))));
            rgFilterTool = (CFilterTool[]) ObdaLor.Core.Arrays.ArrayFromICollectionCFilterTool(rgfilt);
            return rgFilterTool;
        }

        /// <summary>
        /// Returns the three built-in views (grid-outline, grid-flat, list) followed by each
        /// IPluginFilterView plugin's views, in PluginCache order. A plugin whose Instance is null,
        /// whose ViewMenuItems throws, or which returns null contributes nothing. A thrown
        /// exception is recorded in PluginErrors and does not stop the loop.
        /// </summary>
        [UseAlias]
        [CodeGenerator("memoizable", "")]
        [CodeGenerator("memoizable", "")]
        internal CViewMenuItem[] RawGetViews() {
            ArrayList viewsFromPlugins = null;
            CPlugin plugin = null;
            IEnumerator pluginEnumerator;
            IPluginFilterView pluginAsView = null;
            CViewMenuItem[] pluginViews = null;
            CViewMenuItem[] views = null;
            viewsFromPlugins = new ArrayList();
            viewsFromPlugins.Add(new CViewMenuItem("grid-outline", FB_OUTLINE_NOTE, ViewMenuCategory.CaseList, FB_FILTER_GRIDVIEW + " - " + FB_OUTLINE, StaticContentUrl("images/outline.gif"), StaticContentUrl("images/outline_large.png"), default(bool?)));
            viewsFromPlugins.Add(new CViewMenuItem("grid-flat", FB_FLAT_NOTE, ViewMenuCategory.CaseList, FB_FILTER_GRIDVIEW + " - " + FB_FLAT, StaticContentUrl("images/flat.gif"), StaticContentUrl("images/flat_large.png"), default(bool?)));
            viewsFromPlugins.Add(new CViewMenuItem("list", FB_LIST_VIEW_DESCRIPTION, ViewMenuCategory.CaseList, FB_FILTER_LISTVIEW, StaticContentUrl("images/list.png"), StaticContentUrl("images/list_large.png"), default(bool?)));
            pluginEnumerator = ((IEnumerable)PluginCache().PluginsForInterface("IPluginFilterView")).GetEnumerator();
            while (pluginEnumerator.MoveNext()) {
                plugin = (CPlugin)pluginEnumerator.Current;
                pluginAsView = (IPluginFilterView)plugin.Instance;
                if(pluginAsView != null) {
                    pluginViews = null;
                    try {
                        pluginViews = pluginAsView.ViewMenuItems();
                    } catch(System.Exception e) {
                        ObdaLor.DrataRa.UI.PluginErrors.Add(e, plugin);
                    }
                    if(pluginViews != null) {
                        viewsFromPlugins.AddRange(pluginViews);
                    }
                }
            }
            // Passing the element type to ToArray produces a typed CViewMenuItem[] instead of
            // object[], which is what lets the cast succeed.
            views = (CViewMenuItem[]) viewsFromPlugins.ToArray(System.Type.GetType("ObdaLor.DrataRa.UI.CViewMenuItem"));
            return views;
        }

        /// <summary>
        /// Linear scan of GetViews for an exact, case-sensitive sView match. Any miss falls back to
        /// the "grid-outline" view. For example, "Grid-Flat" matches nothing, because the stored id
        /// is "grid-flat", and so returns the outline view.
        /// </summary>
        [UseAlias]
        [CodeGenerator("memoizable", "")]
        [CodeGenerator("memoizable", "")]
        internal CViewMenuItem RawGetView(string sView) {
            CViewMenuItem view = null;
            IEnumerator viewEnumerator;
            viewEnumerator = ((IEnumerable)GetViews()).GetEnumerator();
            while (viewEnumerator.MoveNext()) {
                view = (CViewMenuItem)viewEnumerator.Current;
                if(view.sView == sView) {
                    return view;
                }
            }
            return GetView("grid-outline");
        }

        /// <summary>
        /// Calls fxnLink on every plugin registered under the interface name sType and concatenates
        /// the non-null arrays, keeping plugin order. The callers' lambdas cast plugin.Instance
        /// inside this try, so a failed cast is logged to PluginErrors like any other exception and
        /// the remaining plugins still run.
        /// </summary>
        internal CFilterTool[] PluginFilterTools(string sType, Function<Plugin, CFilterTool[]> fxnLink) {
            ArrayList rgfilt = null;
            CPlugin plugin = null;
            IEnumerator pluginEnumerator;
            CFilterTool[] rgFilterTool = null;
            CFilterTool[] tools = null;
            rgfilt = new ArrayList();
            pluginEnumerator = ((IEnumerable)PluginCache().PluginsForInterface(sType)).GetEnumerator();
            while (pluginEnumerator.MoveNext()) {
                plugin = (CPlugin)pluginEnumerator.Current;
                try {
                    rgFilterTool = fxnLink.Invoke(plugin.Instance);
                    if(rgFilterTool != null) {
                        rgfilt.AddRange(rgFilterTool);
                    }
                } catch(System.Exception e) {
                    ObdaLor.DrataRa.UI.PluginErrors.Add(e, plugin);
                }
            }
            tools = (CFilterTool[]) ObdaLor.Core.Arrays.ArrayFromICollectionCFilterTool(rgfilt);
            return tools;
        }

        /// <summary>
        /// Writes the permalink anchor with id idPermalink. The URL and title are attribute-encoded
        /// because they sit inside quoted attributes, and the title serves as both the tooltip and
        /// the alt text.
        /// </summary>
        internal void ListPermalink(string sUrl, string sTitle) {
            Response.Write("<a id=\"idPermalink\" href=\"");
            Response.Write(HtmlAttributeEncode(sUrl));
            Response.Write("\"><img height=\"16\" width=\"16\" border=\"0\" class=\"permalink\" title=\"");
            Response.Write(HtmlAttributeEncode(sTitle));
            Response.Write("\" alt=\"");
            Response.Write(HtmlAttributeEncode(sTitle));
            Response.Write("\" src=\"");
            Response.Write(StaticContentUrl("images/link.gif"));
            Response.Write("\"/></a>");
        }

        /// <summary>
        /// Writes each tool as an icon plus text link inside popup idFilterOptToolbarActions. The
        /// PopupBegin and PopupEnd calls must use the same id. An empty array yields an empty inner
        /// div.
        /// </summary>
        internal void ListToolbarActionsPopup(CFilterTool[] rgFilterTool) {
            CFilterTool filterTool = null;
            IEnumerator toolEnumerator;
            PopupBegin("idFilterOptToolbarActions", true);
            Response.Write("<div id=\"idFilterOptInnerToolbarActions\">");
            toolEnumerator = ((IEnumerable)rgFilterTool).GetEnumerator();
            while (toolEnumerator.MoveNext()) {
                filterTool = (CFilterTool)toolEnumerator.Current;
                Response.Write("<nobr><a href=\"");
                // The URL and image source go into attributes and are attribute-encoded, while the
                // visible text is passed through UnicodeClean instead.
                Response.Write(HtmlAttributeEncode(filterTool.sUrl));
                Response.Write("\" onclick=\"doPopupClick();\">");
                Response.Write("<img src=\"");
                Response.Write(HtmlAttributeEncode(filterTool.sImageSrc));
                Response.Write("\" width=\"16\" height=\"16\"/>");
                Response.Write(UnicodeClean(filterTool.sText));
                Response.Write("</a></nobr>");
            }
            Response.Write("</div>");
            PopupEnd("idFilterOptToolbarActions", true);
        }

        /// <summary>
        /// Groups views by category, keyed by CStr of the enum value, keeping input order inside
        /// each group. Categories with no views get no key. For example, the three built-in
        /// CaseList views become one "CaseList" entry holding three items, ahead of any plugin
        /// views in that category.
        /// </summary>
        internal WasabiDictionary<ArrayList> GroupViewsByCategory(CViewMenuItem[] rgViews) {
            WasabiDictionary<ArrayList> GroupedViews = null;
            CViewMenuItem view = null;
            IEnumerator viewEnumerator;
            ViewMenuCategory category = ViewMenuCategory.None;
            string categoryKey = null;
            WasabiDictionary<ArrayList> result = null;
            GroupedViews = new WasabiDictionary<ArrayList>();
            viewEnumerator = ((IEnumerable)rgViews).GetEnumerator();
            while (viewEnumerator.MoveNext()) {
                view = (CViewMenuItem)viewEnumerator.Current;
                category = view.nCategory;
                categoryKey = CStr(category);
                // The first view of a category creates its list; the null test relies on the
                // dictionary indexer returning null for an absent key.
                if(GroupedViews[categoryKey] == null) {
                    GroupedViews[categoryKey] = new ArrayList();
                }
                GroupedViews[categoryKey].Add(view);
            }
            result = GroupedViews;
            return result;
        }

        /// <summary>
        /// Writes the heading text for a category. None and any other unlisted value write
        /// FB_UNKNOWN.
        /// </summary>
        internal void FilterCategoryLabel(ViewMenuCategory nCategory) {
            switch (nCategory) {
                case ViewMenuCategory.Chart:
                    Response.Write(FB_CHART);
                    break;
                case ViewMenuCategory.CaseList:
                    Response.Write(FB_CASE_LIST);
                    break;
                case ViewMenuCategory.ChangesOverTime:
                    Response.Write(FB_CHANGES_OVER_TIME);
                    break;
                default:
                    Response.Write(FB_UNKNOWN);
                    break;
            }
        }

        /// <summary>
        /// The search page always passes true, so any view without search support is rendered
        /// disabled.
        /// </summary>
        internal void SearchListViewsPopup() {
            ListViewsPopup(true, new Function<CViewMenuItem, string>(SearchViewPopupItemLink));
        }

        internal void FilterListViewsPopup(bool fHasSearch) {
            ListViewsPopup(fHasSearch, new Function<CViewMenuItem, string>(FilterViewPopupItemLink));
        }

        /// <summary>
        /// Renders the views popup. Only CaseList, Chart and ChangesOverTime are written, in that
        /// order, so views in any other category are grouped but never shown. A category with no
        /// views gets no headline. fxHref decides where each enabled item links.
        /// </summary>
        internal void ListViewsPopup(bool fHasSearch, Function<CViewMenuItem, string> fxHref) {
            ViewMenuCategory[] categories = null;
            WasabiDictionary<ArrayList> groupedViews = null;
            ViewMenuCategory category = ViewMenuCategory.None;
            CViewMenuItem view = null;
            string categoryKey = null;
            IEnumerator categoryEnumerator;
            IEnumerator viewEnumerator;
            PopupBegin("idFilterOptViews", true);
            // This array fixes both which categories appear and the order they appear in.
            categories = new ViewMenuCategory[] { ViewMenuCategory.CaseList, ViewMenuCategory.Chart, ViewMenuCategory.ChangesOverTime };
            groupedViews = GroupViewsByCategory(GetViews());
            Response.Write("<div id=\"idFilterOptInnerViews\">");
            categoryEnumerator = ((IEnumerable)categories).GetEnumerator();
            while (categoryEnumerator.MoveNext()) {
                category = (ViewMenuCategory)categoryEnumerator.Current;
                categoryKey = CStr(category);
                if(groupedViews[categoryKey] != null) {
                    Response.Write("<div class=\"popupHeadline\">");
                    FilterCategoryLabel(category);
                    Response.Write("</div>");
                    Response.Write("<div>");
                    viewEnumerator = ((IEnumerable)groupedViews[categoryKey]).GetEnumerator();
                    while (viewEnumerator.MoveNext()) {
                        view = (CViewMenuItem)viewEnumerator.Current;
                        ViewPopupItem(view, fHasSearch, fxHref);
                    }
                    Response.Write("</div>");
                }
            }
            Response.Write("</div>");
            PopupEnd("idFilterOptViews", true);
        }

        /// <summary>
        /// Writes one view entry. "list" is compared case-insensitively and always skipped, so the
        /// CaseList group can show only the two grid views under its headline.
        /// </summary>
        internal void ViewPopupItem(CViewMenuItem view, bool fHasSearch, Function<CViewMenuItem, string> fxHref) {
            string cssClasses = null;
            string disabledText = null;
            string onclickAttr = null;
            string hrefAttr = null;
            // user shouldn't see list view in this spot -- it's a user setting
            if((view.sView.ToLowerInvariant() == "list")) {
                return;
            }
            cssClasses = "";
            disabledText = "";
            onclickAttr = "";
            hrefAttr = "";
            // A view that can't serve searches, requested while searching, becomes an inert
            // javascript link with class "disabled", an appended note and no onclick. In every
            // other case the href comes from fxHref, attribute-encoded, and doPopupClick runs on
            // click.
            if(fHasSearch && !view.fSupportsSearch) {
                hrefAttr = "href=\"javascript: void 0;\"";
                disabledText = string.Format(" ({0})", FB_NOT_AVAILABLE_FOR_SEARCHES);
                cssClasses = "class=\"disabled\"";
            } else {
                hrefAttr = string.Format("href=\"{0}\"", HtmlAttributeEncode(fxHref.Invoke(view)));
                onclickAttr = "onclick=\"doPopupClick();\"";
            }
            Response.Write("<a ");
            Response.Write(hrefAttr);
            Response.Write(" ");
            Response.Write(cssClasses);
            Response.Write(" ");
            Response.Write(onclickAttr);
            Response.Write(">");
            Response.Write("<nobr>");
            Response.Write("<img src=\"");
            Response.Write(HtmlAttributeEncode(view.sSmallIconSrc));
            Response.Write("\" width=\"16\" height=\"16\"/>");
            Response.Write(UnicodeClean(view.sText));
            Response.Write("</nobr>");
            Response.Write(disabledText);
            Response.Write("<br />");
            Response.Write("<span class=\"editInstructions\">");
            Response.Write(UnicodeClean(view.sDescription));
            Response.Write("</span>");
            Response.Write("</a>");
        }

        /// <summary>
        /// Link for switching a saved filter's view, carrying PGX_SAVE_FILTER as pgx and the view
        /// id as sView.
        /// </summary>
        internal string FilterViewPopupItemLink(CViewMenuItem view) {
            return string.Format("default.asp?pgx={0}&sView={1}", PGX_SAVE_FILTER, view.sView);
        }

        internal string SearchViewPopupItemLink(CViewMenuItem view) {
            string popupUrl = null;
            // The two grid views stay in the search through preSearchChangeView, with fFlat set
            // from IntFromBool of whether the view is grid-flat. Any other view goes through
            // preSaveSearchAsFilter with the view id and the search string.
            if((view.sView.ToLowerInvariant() == "grid-flat" || view.sView.ToLowerInvariant() == "grid-outline")) {
                popupUrl = string.Format("default.asp?pre=preSearchChangeView&fFlat={0}&{1}&pg=pgList", IntFromBool(view.sView.ToLowerInvariant() == "grid-flat"), SearchString());
            } else {
                popupUrl = string.Format("default.asp?{0}&pg=pgList&sView={1}&searchFor={2}", ProtectedURLPre("preSaveSearchAsFilter"), view.sView, GetSearchString());
            }
            return popupUrl;
        }

        internal CFilterTool RssFilterTool(string sUrl) {
            return new CFilterTool(sUrl, FB_RSS_TITLE, StaticContentUrl("images/rss.gif"));
        }

        internal CFilterTool PermalinkFilterTool(string sUrl) {
            return new CFilterTool(sUrl, FB_FILTER_PERMALINK, StaticContentUrl("images/link.gif"));
        }

        /// <summary>
        /// A positive ixFilter references the saved filter. Zero or below adds fUnsavedFilter=1
        /// plus the current filter's parameters. For example, person 5 and filter 12 give
        /// "default.asp?pg=pgRss&amp;ixPerson=5&amp;ixFilter=12".
        /// </summary>
        internal string RssUrlFilter(int ixFilter, CFilter filterCurrent) {
            string modifiers = null;
            string RetValue = null;
            if(ixFilter > 0) {
                modifiers = "&ixFilter=" + CStr(ixFilter);
            } else {
                modifiers = "&fUnsavedFilter=1&" + filterCurrent.ToUrlParameters();
            }
            RetValue = "default.asp?pg=pgRss&ixPerson=" + CStr(GetPersonID()) + modifiers;
            return RetValue;
        }

        internal string RssUrlSearch(string sSearchFor) {
            // The search text is URL-encoded. This RSS URL sets search=2, while the permalink
            // below sets search=1.
            return "default.asp?pg=pgRss&ixPerson=" + CStr(GetPersonID()) + "&searchFor=" + UrlEncode(sSearchFor) + "&search=2";
        }

        internal string PermalinkUrlSearch(string sSearchFor) {
            return "default.asp?pg=pgList&searchFor=" + UrlEncode(sSearchFor) + "&search=1";
        }

        /// <summary>
        /// Writes two popups. idFilterOptTerm holds a GET form that reruns the search through
        /// preSearch with nSearchType as the search value. idFilterOptSaveCurrentAs holds a form
        /// that saves the current search as a named filter.
        /// </summary>
        internal void SearchPopups(string sSearchFor, int nSearchType) {
            PopupBegin("idFilterOptTerm", true, "popFilterOpt");
            Response.Write(@"
		<div id=""idFilterOptInnerTerm"">
			<div class=""center"" >
				<form action=""default.asp""
					method=""get"" 
					class=""noBorder"" >
					<input type=""hidden"" name=""pg"" value=""pgList"" />
					<input type=""hidden"" name=""pre"" value=""preSearch"" />
					<input type=""hidden"" name=""pgBack"" value=""pgSearch"" />
					<input type=""hidden"" name=""search"" value=""");
            Response.Write(nSearchType);
            Response.Write(@""" />
					<table class=""noBorder"">
						<tr><td><input type=""text"" id=""idPopTextTerm"" name=""searchFor"" class=""dlgText"" size=""35"" value=""");
            // The current search text pre-fills the box through UnicodeClean.
            Response.Write(UnicodeClean(sSearchFor));
            Response.Write("\" onkeypress=\"return ");
            Response.Write(JsFxn(JS_HANDLEFILTERCHANGEKEYDOWN));
            Response.Write(@"(this, event);""/></td></tr>
						<tr><td><button class=""dlgButton"" onclick=""handleFilterChangeClick(this); return false;"">");
            Response.Write(FB_OK);
            Response.Write(@"</button></td></tr>
					</table>
				</form>
			</div>
		</div>
		");
            PopupEnd("idFilterOptTerm", true, null);
            // This popup's id suffix matches the "SaveCurrentAs" link that ListToolbarNew writes
            // for normal users.
            PopupBegin("idFilterOptSaveCurrentAs", true, "popFilterOpt");
            Response.Write("<div id=\"idFilterOptInnerSaveCurrentAs\">");
            Response.Write("<div style=\"padding:4px;\">");
            Response.Write("<nobr style=\"padding:4px;\">");
            Response.Write(FB_SAVE_CURRENT_SEARCH_AS_PLAIN);
            Response.Write(":</nobr><br/>");
            Response.Write("<form style=\"display:inline;\">");
            Response.Write(ProtectedFormPre("preSaveSearchAsFilter"));
            Response.Write("<input type=\"hidden\" name=\"searchFor\" value=\"");
            Response.Write(UnicodeClean(sSearchFor));
            Response.Write("\" />");
            // maxlength 40 caps the filter name in the browser. The same keydown handler gets
            // false from this text box and true from the OK button.
            Response.Write("<input type=\"text\" name=\"sFilterName\" id=\"idPopTextSaveCurrentAs\" class=\"dlgText\" size=\"15\" maxlength=\"40\" onkeypress=\"return ");
            Response.Write(JsFxn(JS_HANDLEFILTERSAVEASKEYDOWN));
            Response.Write("(this, event, false);\" value=\"\" />");
            Response.Write("<br />");
            Response.Write("<nobr>");
            Response.Write("<button class=\"dlgButton\" onclick=\"return ");
            Response.Write(JsFxn(JS_HANDLEFILTERSAVEASCLICK));
            Response.Write("(this);\" onkeypress=\"return ");
            Response.Write(JsFxn(JS_HANDLEFILTERSAVEASKEYDOWN));
            Response.Write("(this, event, true);\">");
            Response.Write(FB_OK);
            Response.Write("</button>");
            // Cancel hides all popups, restores focus, then returns the cancel handler's result
            // for the click event.
            Response.Write("<button class=\"dlgButton\" onclick=\"");
            Response.Write(JsFxn(JS_THEMGR_HIDEALLPOPUPS));
            Response.Write("(); ");
            Response.Write(JsFxn(JS_REPAIRFOCUS));
            Response.Write("(this); return ");
            Response.Write(JsFxn(JS_CANCEL));
            Response.Write("(event);\">");
            Response.Write(FB_CANCEL);
            Response.Write("</button>");
            Response.Write("</nobr> ");
            Response.Write("</form>");
            Response.Write("</div>");
            Response.Write("</div>");
            PopupEnd("idFilterOptSaveCurrentAs", true, null);
        }

        /// <summary>
        /// Lists the filters ListUsable returns for the current person in a select that submits to
        /// preLoadFilter. If the recordset is empty nothing is written, but CloseRS still runs
        /// because it sits outside the if.
        /// </summary>
        internal void ShowFilterDropdown() {
            CFilterList filterList = null;
            RecordSet filters = null;
            filterList = new CFilterList();
            filters = filterList.ListUsable(GetPersonID());
            if(!filters.EOF) {
                Response.Write(@"
					
		<form method=""get"" action=""default.asp"">
			<input type=""hidden"" name=""pg"" value=""pgList"" />
			<input type=""hidden"" name=""pre"" value=""preLoadFilter"" />
			");
                DlgBegin("");
                Response.Write(@"
				");
                DlgItemBegin(FB_SAVED_FILTER_LIST + ":");
                Response.Write(@"
					<select name=""ixFilter"" size=""1"" style=""width:200px"">

						");
                while (!filters.EOF) {
                    Response.Write(@"
							<option value=""");
                    // Each option's value is the filter's integer id and its label is the cleaned
                    // filter name.
                    Response.Write((int)( filters[ "ixFilter" ].Value ));
                    Response.Write(@""">
								");
                    Response.Write(UnicodeClean((string)( filters[ "sFilterName" ].Value )));
                    Response.Write(@"
							</option>
							");
                    // MoveNext advances the recordset; the loop ends once EOF is reached.
                    filters.MoveNext();
                    Response.Write(@"
						");
                }
                Response.Write(@"

					</select><script>DLCL();</script>
					<input type=""submit"" value=""");
                Response.Write(FB_LOAD_FILTER);
                Response.Write(@""" class=""dlgButton"" />
				");
                DlgItemEnd();
                Response.Write(@"
			");
                DlgEnd();
                Response.Write(@"
		</form>
	");
            }
            CloseRS(ref filters);
        }
        /// <summary>
        /// Passed as pgx by FilterViewPopupItemLink.
        /// </summary>
        [ExecuteAnywhere]
        public const string PGX_SAVE_FILTER = "FS";
        /// <summary>
        /// These arrays are handed to JsFxn, which turns each one into the script function name
        /// written into an inline handler.
        /// </summary>
        public string[] JS_THEMGR_HIDEALLPOPUPS;
        public string[] JS_CANCEL;
        public string[] JS_HANDLEFILTERSAVEASKEYDOWN;
        public string[] JS_HANDLEFILTERSAVEASCLICK;
        public string[] JS_REPAIRFOCUS;
        public string[] JS_HANDLEFILTERCHANGEKEYDOWN;
        public string[] JS_GRIDCONTROL_ENABLECOLLINKS;
        /// <summary>
        /// Caption strings that the methods above write into the markup, read as instance fields at
        /// render time.
        /// </summary>
        public string FB_CASE_LIST;
        public string FB_CHANGES_OVER_TIME;
        public string FB_CHART;
        public string FB_FILTER_GRIDVIEW;
        public string FB_FILTER_LISTVIEW;
        public string FB_FILTER_PERMALINK;
        public string FB_FLAT;
        public string FB_FLAT_NOTE;
        public string FB_LIST_VIEW_DESCRIPTION;
        public string FB_LOAD_FILTER;
        public string FB_MORE;
        public string FB_NOT_AVAILABLE_FOR_SEARCHES;
        public string FB_OK;
        public string FB_OUTLINE;
        public string FB_OUTLINE_NOTE;
        public string FB_RSS_TITLE;
        public string FB_SAVE;
        public string FB_SAVE_CURRENT_SEARCH_AS_PLAIN;
        public string FB_SAVED_FILTER_LIST;
        public string FB_SELECT_COLUMNS;
        public string FB_UNKNOWN;
    }
}
