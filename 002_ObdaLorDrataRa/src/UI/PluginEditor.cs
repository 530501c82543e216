/*
 * Renders and processes the plugin administration page. HandlePre handles posted actions: install
 * an uploaded file, reload, delete, enable or disable. It then either redirects to the plugin list
 * or leaves a view name in g.g_sPluginEditorView, and HandlePg renders that view or, when it is
 * empty, the view named by the sView request value. The default view is an editable table with one
 * row per plugin, whose popup dialogs are built from templates holding {placeholders} and filled
 * from per-plugin hashtables keyed by ixPlugin. The same dialog builders also serve the standalone
 * pages, and the URL helpers build the links that lead back into these views and actions.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Web;
using ObdaLor.DrataRa.UI.Dialog;
using ObdaLor.DrataRa.UI.EditableTable;
using Wasabi.Runtime.Functional;

namespace ObdaLor.DrataRa.UI
{
	using Exception = System.Exception;
	/// <summary>
	/// Static helpers with no fields of their own; per-request data is reached through g, and the
	/// values passed from HandlePre to HandlePg are g.g_sPluginEditorView and
	/// g.errPluginEditorInstall.
	/// </summary>
	class PluginEditor
	{
		/// <summary>
		/// PRE is the pre value posted by every dialog built on Dialog, and the name given to
		/// g.ActionToken and g.ProtectedURLPre; PG is the pg value in the plugin-page URLs.
		/// </summary>
		public const string PRE = "preEditPlugin";
		public const string PG = "pgPlugins";

		/// <summary>
		/// Values of the sAction request field, compared against the request in HandlePre and
		/// posted back by the dialogs.
		/// </summary>
		public const string ACTION_INSTALL	= "Install";
		public const string ACTION_DELETE	= "Delete";
		public const string ACTION_DISABLE	= "Disable";
		public const string ACTION_RELOAD	= "Reload";

		/// <summary>
		/// Values of the sView field that HandlePg switches on; any other value, empty included,
		/// renders the plugin table.
		/// </summary>
		public const string VIEW_INSTALL_DIALOG	= "InstallDialog";
		public const string VIEW_CONFIRM_DELETE	= "ConfirmDelete";
		public const string VIEW_CONFIRM_DISABLE	= "ConfirmDisable";
		public const string VIEW_ERROR			= "ShowError";
		public const string VIEW_UPGRADE		= "Upgrade";
		public const string VIEW_BLACKLIST		= "Blacklist";

		/// <summary>
		/// Request field names shared by the URL builders, the dialogs and the two handlers.
		/// </summary>
		public const string KEY_ACTION		= "sAction";
		public const string KEY_VIEW			= "sView";
		public const string KEY_SHOW_HELP	= "fShowHelp";

		/// <summary>
		/// Shortcut to the current request's global state; every member below reads and writes
		/// through it.
		/// </summary>
		private static __Global g { get { return __Global.__Current; } }

		/// <summary>
		/// Fills {0}-style slots in order through the runtime's string formatter.
		/// </summary>
		private static string Fmt(string fmt, params object[] args)
		{
			return Wasabi.Runtime.Strings.FormatString(fmt, args);
		}

		public static void HandlePre()
		{
			CPlugin plugin = null;
			// plugin is null when the request names no known plugin; install and reload do not use
			// it, while delete and disable stop at the null check below.
			plugin = g.PluginCache().PluginByIx(g.PluginIDRequest());
			// && binds tighter than ||, so the request is abandoned on Cancel, for a protected
			// plugin, or for an app plugin when fConfirmAppDelete is not set. Emptying the view
			// lets HandlePg fall back to the sView request value.
			if (g.FB_CANCEL == g.Request["OK"] || g.Apps().IsPluginProtected(plugin) || g.Apps().IsAnyAppPlugin(plugin) && !g.BoolRequest("fConfirmAppDelete")) {
				g.g_sPluginEditorView = "";
			} else if (g.Request[KEY_ACTION] == ACTION_INSTALL) {
				try {
					// The file field name matches the filePlugin input in DialogInstall;
					// PluginCache(true) rebuilds the cache so the new plugin appears in the list.
					CPluginModule.AddPluginFromPostedFile(g.Request.Files["filePlugin"]);
					g.PluginCache(true);
					// The browser is redirected to the plugin list only outside a la carte mode.
					if (!g.fAlaCarte) RedirectToPluginsPage();
				} catch (Exception e) {
					// On failure the message is kept for the error slot of DialogInstall, and the
					// view is set so HandlePg shows the install dialog again instead of the table.
					g.errPluginEditorInstall = Fmt(e.Message);
					g.g_sPluginEditorView = VIEW_INSTALL_DIALOG;
				}
			} else if (g.Request[KEY_ACTION] == ACTION_RELOAD) {
				// Reload only rebuilds the plugin cache; ReloadUrl and the error dialog link here.
				g.PluginCache(true);
				if (!g.fAlaCarte) RedirectToPluginsPage();
			} else {
				// Delete and disable need an existing plugin, so an unknown ixPlugin ends here
				// without output; any other sAction value matches no case and does nothing.
				if (null == plugin) return;
				switch (g.Request[KEY_ACTION]) {
					case ACTION_DELETE:
						plugin.Delete();
						g.PluginCache(true);
						if (!g.fAlaCarte) RedirectToPluginsPage();
						break;
					case ACTION_DISABLE:
						// The new state is read from the posted fEnabled field, which
						// DialogDisable fills from {fEnabledNew}. Commit saves it before the cache
						// is rebuilt.
						plugin.fEnabled = g.BoolRequest("fEnabled");
						plugin.Commit();
						g.PluginCache(true);
						if (!g.fAlaCarte) RedirectToPluginsPage();
						break;
				}
			}
		}

		public static void HandlePg()
		{
			CPlugin plugin = null;
			plugin = g.PluginCache().PluginByIx(g.PluginIDRequest());
			// A protected plugin gets no output from this page, whatever the view.
			if (g.Apps().IsPluginProtected(plugin)) return;

			// A view set earlier in the request by HandlePre takes precedence over the sView
			// request value.
			if (g.IsNothingOrEmpty(g.g_sPluginEditorView)) g.g_sPluginEditorView = g.Request[KEY_VIEW];
			switch (g.g_sPluginEditorView) {
				case VIEW_INSTALL_DIALOG:
					// A la carte requests get the install dialog as XML between AlaCarteStart and
					// AlaCarteStop. Other requests get HTML inside a multipart form that posts the
					// file to the install action URL.
					if (g.fAlaCarte) {
						g.AlaCarteStart();
						g.Response.Write(CEditableTable.RenderErrorDialogXml(DialogInstall(true), new System.Collections.Hashtable()));
						g.AlaCarteStop();
					} else {
						g.Response.Write("<form method=\"post\" enctype=\"multipart/form-data\" action=\"");
						g.Response.Write(g.HtmlAttributeEncode(FormActionUrl()));
						g.Response.Write("\">\r\n\t\t\t\t\t\t");
						g.Response.Write(CDialogTemplate.RenderDialogHtml(DialogInstall(false), new System.Collections.Hashtable()));
						g.Response.Write("\r\n\t\t\t\t\t</form>");
					}
					break;
				case VIEW_CONFIRM_DELETE:
					// Confirm renders the standalone form; the fAppPlugin flag it passes picks the
					// app-plugin wording for the delete title.
					Confirm(
						g.PluginIDRequest(),
						fxDialog: (fAlaCarte, fAppPlugin) => DialogDelete(fAlaCarte, fAppPlugin),
						fxDialogData: (pluginConfirm) => DialogDeleteData(pluginConfirm)
						);
					break;
				case VIEW_CONFIRM_DISABLE:
					// The table popup sets fEnabledNew to the opposite of the current state. This
					// page overrides it with the fEnabled parameter that DisableUrl put into the
					// link.
					Function<CPlugin, Hashtable> fxDialogData = (pluginConfirm) => { var data = DialogDisableData(pluginConfirm); data["fEnabledNew"] = g.IntFromBool(g.BoolRequest("fEnabled")); return data; };
					Confirm(
						g.PluginIDRequest(),
						fxDialog: (fAlaCarte, fAppPlugin) => DialogDisable(fAlaCarte),
						fxDialogData: fxDialogData
						);
					break;
				case VIEW_ERROR:
					// The error, upgrade and blacklist pages write nothing for an unknown plugin.
					if (null == plugin) return;
					g.Response.Write(CDialogTemplate.RenderDialogHtml(DialogError(g.fAlaCarte), DialogErrorData(plugin)));
					break;
				case VIEW_UPGRADE:
					if (null == plugin) return;
					g.Response.Write(CDialogTemplate.RenderDialogHtml(DialogUpgrade(g.fAlaCarte), DialogUpgradeData(plugin)));
					break;
				case VIEW_BLACKLIST:
					if (null == plugin) return;
					g.Response.Write(CDialogTemplate.RenderDialogHtml(DialogBlacklist(g.fAlaCarte), DialogBlacklistData(plugin)));
					break;
				default:
					if (g.fAlaCarte) {
						g.AlaCarteStart();
						g.Response.Write(PluginTable().RenderXml(g.PluginIDRequest().ToString()));
						g.AlaCarteStop();
					} else {
						g.Response.Write("\r\n\t\t\t\t\t<div class=\"pgPlugins\">\r\n\t\t\t\t\t<span class=\"headline\">");
						g.Response.Write(g.FB_PLUGINS);
						g.Response.Write("</span>\r\n\t\t\t\t\t<span>");
						g.Response.Write("(API " + g.FB_VERSION + " " + 3 + "." + 18 + ")");
						g.Response.Write("</span>\r\n\t\t\t\t\t");
						// Failsafe and registry warnings are written above the repository link and
						// the table.
						if (g.g_config.fPluginFailsafe) {
							g.Response.Write("<p><span class=\"error\">");
							g.Response.Write(g.InsertURL(g.FB_PLUGINS_NO_PLUGINS_MODE, "diagnostics.asp?sStep=TestPlugins"));
							g.Response.Write("</span></p>");
						}
						if (CPluginCache.DisabledInRegistry()) {
							g.Response.Write("<p><span class=\"error\">");
							g.Response.Write(g.Swap1(g.FB_PLUGINS_DISABLED_REGISTRY, "fDisablePlugins"));
							g.Response.Write("</span></p>");
						}
						g.Response.Write(PluginRepoLink());
						g.Response.Write(PluginTable().RenderHtml());
						// When the upload directory is unavailable, a dotted link leads to
						// PluginsUrlShowHelp. Its onclick toggles the help block in place, and the
						// block starts visible only when fShowHelp is in the request.
						if (g.PluginCache().UploadDirDisabled()) {
							g.Response.Write("<p>");
							g.Response.Write(g.InsertJsClassURL(g.FB_PLUGINS_UPLOAD_DIR_DISABLED, PluginsUrlShowHelp(), "onclick=\"toggleVisibleById('idShowHelp'); return false;\"", "dotted"));
							g.Response.Write("</p>");
							g.Response.Write("<div id=\"idShowHelp\" class=\"editInstructions\" style=\"margin-left: 20px; width: 400px; ");
							g.Response.Write(g.BoolRequest(KEY_SHOW_HELP) ? "" : "display: none;");
							g.Response.Write("\">");
							g.Response.Write("<p>");
							g.Response.Write(g.FB_PLUGINS_UPLOAD_DIR_DISABLED_HELP + ":");
							g.Response.Write("</p>");
							// Shows the cache's recorded upload-directory error if there is one,
							// and otherwise the general permissions hint.
							if (g.IsNothingOrEmpty(g.PluginCache().sUploadDirError)) {
								g.Response.Write("<p>");
								g.Response.Write(g.FB_PLUGINS_UPLOAD_DIR_PERMS);
								g.Response.Write("</p>");
							} else {
								g.Response.Write("<p class=\"error\">");
								g.Response.Write(g.PluginCache().sUploadDirError);
								g.Response.Write("</p>");
							}
							g.Response.Write("<p>");
							g.Response.Write(g.InsertURL(g.FB_PLUGINS_UPLOAD_DIR_RELOAD, ReloadUrl()));
							g.Response.Write("</p>");
							g.Response.Write("</div>");
						}
						g.Response.Write("</div>");
					}
					break;
			}
		}

		public static string PluginRepoLink()
		{
			string sRepoLink, sRepoLinkSnippet;
			// {0} appears twice, so the icon and the text link share one URL; the text anchor is
			// left open for the caller to close.
			const string fmt = @"<a href=""{0}""><img src=""{1}""/></a> <a href=""{0}"">";

			sRepoLink = Fmt(fmt, g.HtmlAttributeEncode(Url.PluginRepoUrl()), g.StaticContentUrl("images/gear.gif"));
			// The localized text marks its link with [ and ]: [ becomes the icon link plus an
			// opening anchor, and ] becomes </a>.
			sRepoLinkSnippet = @"<p class=""plugin-repo"">" + Wasabi.Runtime.Strings.Replace(Wasabi.Runtime.Strings.Replace(g.FB_VISIT_PLUGIN_REPO, "[", sRepoLink, null, null, null), "]", "</a>", 1, 1, null) + "</p>";

			return sRepoLinkSnippet;
		}

		private static void RedirectToPluginsPage()
		{
			g.Response.Redirect(PluginsUrl());
		}

		private static CEditableTable PluginTable()
		{
			// Local cell factory; a null colspan means 1.
			Function<string, string, int?, CEditableTableCell> Cell = (sClass, sHtml, iColspan) => new CEditableTableCell { sCssClass = sClass, sHtml = sHtml, iColspan = iColspan ?? 1 };
			var table = new CEditableTable("PluginTable");
			table.Header.AddCell(g.FB_DELETE);
			table.Header.AddCell(g.FB_ENABLED);
			table.Header.AddCell(g.FB_PLUGIN);
			table.Header.AddCell(g.FB_CONFIGURE);
			table.Header.AddCell(g.FB_VERSION);
			table.Header.AddCell(g.FB_AUTHOR);
			table.Header.AddCell(g.FB_DESCRIPTION);

			// create dialog templates
			var dlgTemplateInstall = new CDialogTemplate { Template = DialogInstall(true) };
			// All popup templates are built for a la carte posting; the delete template uses the
			// non-app title, and each {placeholder} is filled from the data added per plugin in
			// the loop.
			var dlgTemplateDelete = new CDialogTemplate { Template = DialogDelete(true, false) };
			var dlgTemplateDisable = new CDialogTemplate { Template = DialogDisable(true) };
			var dlgTemplateError = new CDialogTemplate { Template = DialogError(true) };
			var dlgTemplateUpgrade = new CDialogTemplate { Template = DialogUpgrade(true) };
			var dlgTemplateBlacklist = new CDialogTemplate { Template = DialogBlacklist(true) };

			// add templates to the table
			table.AddDialogTemplate("install", dlgTemplateInstall);
			// Only these four are registered before the loop; upgrade and blacklist are registered
			// after it, and only if some row gave them data.
			table.AddDialogTemplate("disable", dlgTemplateDisable);
			table.AddDialogTemplate("delete", dlgTemplateDelete);
			table.AddDialogTemplate("error", dlgTemplateError);

			// Each row id and each template-data key is ixPlugin as a string, so a dialog link on
			// a row finds that row's data.
			foreach (CPlugin plugin in CPlugin.SortArray(g.PluginCache().AllPlugins())) {

				// plugin data to dialog templates
				dlgTemplateDelete.AddTemplateData(plugin.ixPlugin.ToString(), DialogDeleteData(plugin));
				dlgTemplateDisable.AddTemplateData(plugin.ixPlugin.ToString(), DialogDisableData(plugin));

				CEditableTableRow row = new CEditableTableRow(plugin.ixPlugin.ToString());
				// Delete
				if (g.Apps().IsPluginProtected(plugin)) {
					// just put up a blank cell
					row.Cells.Add(Cell("", "&nbsp;", null));
				} else if (g.PluginCache().IsBuiltInPlugin(plugin.sPluginId)) {
					// A built-in plugin cannot be deleted; this cell spans two columns and covers
					// the Enabled column, which is why no enable cell is added for it below.
					row.Cells.Add(Cell("more-results", g.FB_BUILT_IN_PLUGIN, 2));
				} else {
					row.Cells.Add(Cell("center", CEditableTable.LinkShowDialogDeleteIcon("PluginTable", "delete", plugin.ixPlugin.ToString(), DeleteUrl(plugin.ixPlugin)), null));
				}

				// Enable/Disable
				if (plugin.Works() || (false == plugin.fEnabled)) {
					if (g.Apps().IsAnyAppPlugin(plugin)) {
						// blank cell
						row.Cells.Add(Cell("", "&nbsp;", null));
					} else if (g.PluginCache().IsBuiltInPlugin(plugin.sPluginId)) {
						// Built-in plugins can't be disabled; the delete cell above spans this column
					} else {
						// The link asks to flip the state, since DisableUrl gets !fEnabled, while
						// the cell text shows Yes or No for the current state.
						row.Cells.Add(Cell("center", CEditableTable.LinkShowDialog("PluginTable", "disable", plugin.ixPlugin.ToString(), DisableUrl(plugin.ixPlugin, !plugin.fEnabled), g.sIif(plugin.fEnabled, g.FB_YES, g.FB_NO)), null));
					}
				} else {
					// error
					dlgTemplateError.AddTemplateData(plugin.ixPlugin.ToString(), DialogErrorData(plugin));
					row.Cells.Add(Cell("center", "<nobr>" + CEditableTable.LinkShowDialog("PluginTable", "error", plugin.ixPlugin.ToString(), ErrorUrl(plugin.ixPlugin), g.FB_PLUGINS_LOAD_ERROR) + "</nobr>", null));
				}

				// Plugin
				row.AddCell(PluginNameDisplay(plugin, dlgTemplateBlacklist));

				// Configure
				if (plugin.Works() && plugin.fEnabled && plugin.HasInterface("IPluginConfigPageDisplay")) {
					// The configure icon appears only for a working, enabled plugin that has
					// IPluginConfigPageDisplay, and links to pgPluginConfig for that ixPlugin.
					row.Cells.Add(Cell("center", g.Response.PictureOf<string, string>(g.EditIcon, g.HtmlAttributeEncode("?pg=pgPluginConfig&ixPlugin=" + plugin.ixPlugin), null), null));
				} else {
					row.Cells.Add(Cell("center", "&nbsp;", null));
				}

				// Version, author and description are only available if the plugin can be succesfully loaded
				if (null != plugin.Attributes) {
					row.AddCell(PluginVersionDisplay(plugin, dlgTemplateUpgrade));
					row.AddCell(PluginAuthorDisplay(plugin));
					row.AddCell(g.UnicodeClean(plugin.Attributes.sDescription));
				} else {
					// Three blank cells stand in for version, author and description: ix takes 0,
					// 1 and 2, keeping the row as wide as the header.
					for (int ix = 0; (ix <= 2); ix += 1) {
						row.AddCell("&nbsp;");
					}
				}

				// apply suitable effect to disabled and erroneous plugins
				row.sCssClass = CSSClassFromPluginStatus(plugin);

				table.Body.Rows.Add(row);
			}

			// We only want one copy, hence this hash code outside the foreach
			dlgTemplateInstall.AddTemplateData("0", new Hashtable());

			// Upgrade and blacklist data are added inside PluginVersionDisplay and
			// PluginNameDisplay during the loop, so these counts are read only after it.
			if (dlgTemplateUpgrade.TemplateDataCollection.Count > 0)
				table.AddDialogTemplate("upgrade", dlgTemplateUpgrade);
			if (dlgTemplateBlacklist.TemplateDataCollection.Count > 0)
				table.AddDialogTemplate("blacklist", dlgTemplateBlacklist);

			// The install links fill the footer as one cell spanning every header column, seven
			// here.
			table.Footer.AddCellWithColspan(InstallUrl(), table.Header.Cells.Count);

			return table;
		}

		private static string PluginAuthorDisplay(CPlugin plugin)
		{
			string sDecorated, sAuthor;

			// The cleaned author name is wrapped in a new-window link when a website is set, and
			// an email icon link is put in front when an email is set. With both set, the result
			// is the icon link, a space, then the linked name.
			sDecorated = g.UnicodeClean(plugin.Attributes.sAuthor);
			const string fmt1 = "<a href=\"{0}\" target=\"_blank\">{1}</a>";
			const string fmt2 = "<a href=\"mailto:{0}\"><img class=\"email\" src=\"{2}\" alt=\"{1}\"/></a> ";

			if (!g.IsNothingOrEmpty(plugin.Attributes.sWebsite))
				sDecorated = Fmt(fmt1, g.HtmlAttributeEncode(plugin.Attributes.sWebsite), sDecorated);

			if (!g.IsNothingOrEmpty(plugin.Attributes.sEmail))
				sDecorated = Fmt(fmt2, g.HtmlAttributeEncode(plugin.Attributes.sEmail), g.FB_ICON_EMAIL, g.StaticContentUrl("images/Email.gif")) + sDecorated;

			sAuthor = "<nobr>" + sDecorated + "</nobr>";

			return sAuthor;
		}

		private static string PluginNameDisplay(CPlugin plugin, CDialogTemplate dlgTemplateBlacklist)
		{
			string sTitle;

			sTitle = g.UnicodeClean(plugin.SDisplayName);

			if (plugin.fBlacklisted) {
				dlgTemplateBlacklist.AddTemplateData(plugin.ixPlugin.ToString(), DialogBlacklistData(plugin));
				// A blacklisted plugin gets an error icon that opens the blacklist dialog for this
				// row. Its data is added here, so PluginTable will register that template.
				sTitle = CEditableTable.LinkShowDialog("PluginTable", "blacklist", plugin.ixPlugin.ToString(), BlacklistUrl(plugin.ixPlugin), Icons.ErrorSmallIcon()) + sTitle;
			} else {
				// Otherwise a hover title shows the plugin's ixPlugin.
				sTitle = "<span title=\"ixPlugin " + plugin.ixPlugin + "\">" + sTitle + "</span>";
			}

			sTitle = "<nobr>" + sTitle + "</nobr>";

			return sTitle;
		}

		private static string PluginVersionDisplay(CPlugin plugin, CDialogTemplate dlgTemplateUpgrade)
		{
			string sVersionCurrent, sVersionLatest, sHtml;

			sVersionCurrent = plugin.Attributes.sVersion;
			sVersionLatest = plugin.sVersionLatest;

			sHtml = g.UnicodeClean(plugin.Attributes.sVersion);

			// An upgrade is offered only when a latest version is known, differs from the
			// installed one and g.VersionCompare ranks it higher; an equal or older latest version
			// leaves the plain version text.
			if (!g.IsNothingOrEmpty(sVersionLatest) && sVersionLatest != sVersionCurrent && g.VersionCompare(sVersionCurrent, sVersionLatest) < 0) {
				// Besides the row icon, a page notification is added with the upgrade text filled
				// in for this plugin.
				g.AddPageNotification(g.Swap1(g.FB_NEW_VERSION_OF_X_AVAILABLE, plugin.SDisplayName), UpgradeDisplay(plugin), true);
				dlgTemplateUpgrade.AddTemplateData(plugin.ixPlugin.ToString(), DialogUpgradeData(plugin));
				sHtml = "<nobr>" + CEditableTable.LinkShowDialog("PluginTable", "upgrade", plugin.ixPlugin.ToString(), UpgradeUrl(plugin.ixPlugin), Icons.InformationSmallIcon()) + sHtml + "</nobr>";
			}

			return sHtml;
		}

		private static string InstallUrl()
		{
			string sUrl;

			// The icon and the text both open the install dialog under template key 0, the single
			// entry PluginTable adds for it.
			sUrl = CEditableTable.LinkShowDialog("PluginTable", "install", 0.ToString(), InstallDialogUrl(), Icons.NewIcon()) + " " + CEditableTable.LinkShowDialog("PluginTable", "install", 0.ToString(), InstallDialogUrl(), g.FB_PLUGINS_UPLOAD);

			return sUrl;
		}

		private static string CSSClassFromPluginStatus(CPlugin plugin)
		{
			string sCss;

			// Disabled takes precedence, so a disabled plugin that also fails to load gets
			// "disabled", not "error".
			if (!plugin.fEnabled)
				sCss = "disabled";
			else if (!plugin.Works())
				sCss = "error";
			else
				sCss = "";

			return sCss;
		}

		// show a confirmation page for disabling or deleting a plugin
		private static void Confirm(int ixPlugin, Function<bool, bool, ObdaLor.DrataRa.UI.Dialog.CDialog> fxDialog, Function<CPlugin, Hashtable> fxDialogData)
		{
			// Nothing is written for an unknown ixPlugin. fxDialog receives false for a la carte
			// and whether the plugin belongs to an app, and fxDialogData supplies the values for
			// the dialog's placeholders.
			CPlugin plugin = g.PluginCache().PluginByIx(ixPlugin);
			if (null == plugin) return;

			g.Response.Write("\r\n\t\t<form method=\"post\" action=\"default.asp\">\r\n\t\t\t");
			g.Response.Write(CDialogTemplate.RenderDialogHtml(fxDialog(false, g.Apps().IsAnyAppPlugin(plugin)), fxDialogData(plugin)));
			g.Response.Write("\r\n\t\t</form>\r\n\t\t");
		}

		// urls

		internal static string PluginsUrl([Optional] string pg)
		{
			// A missing pg means the plugin page, so PluginsUrl() gives default.asp?pg=pgPlugins.
			if (null == (object)(pg)) pg = PG;
			string sUrl;
			const string fmt = "default.asp?pg={0}";

			sUrl = Fmt(fmt, pg);

			return sUrl;
		}

		private static string ViewUrl(string sView, [Optional] string pg)
		{
			if (null == (object)(pg)) pg = PG;
			const string fmt = "&{0}={1}";
			string sUrl;

			sUrl = PluginsUrl(pg) + Fmt(fmt, KEY_VIEW, sView);

			return sUrl;
		}

		private static string ViewPluginUrl(string sView, int ixPlugin, [Optional] string pg)
		{
			if (null == (object)(pg)) pg = PG;
			const string fmt = "&ixPlugin={0}";
			string sUrl;

			// Example: ViewPluginUrl(VIEW_ERROR, 7) gives
			// default.asp?pg=pgPlugins&sView=ShowError&ixPlugin=7.
			sUrl = ViewUrl(sView, pg) + Fmt(fmt, ixPlugin);

			return sUrl;
		}

		private static string InstallDialogUrl()
		{
			string sUrl;

			sUrl = ViewUrl(VIEW_INSTALL_DIALOG);

			return sUrl;
		}

		private static string DeleteUrl(int ixPlugin)
		{
			string sUrl;

			sUrl = ViewPluginUrl(VIEW_CONFIRM_DELETE, ixPlugin);

			return sUrl;
		}

		private static string DisableUrl(int ixPlugin, bool fEnabledNew)
		{
			const string fmt = "&fEnabled={0}";
			string sUrl;

			// Appends the wanted state as the integer form of fEnabledNew, which the
			// confirm-disable view reads back through BoolRequest.
			sUrl = ViewPluginUrl(VIEW_CONFIRM_DISABLE, ixPlugin) + Fmt(fmt, g.IntFromBool(fEnabledNew));

			return sUrl;
		}

		private static string ErrorUrl(int ixPlugin)
		{
			string sUrl;

			sUrl = ViewPluginUrl(VIEW_ERROR, ixPlugin);

			return sUrl;
		}

		private static string UpgradeUrl(int ixPlugin)
		{
			string sUrl;

			sUrl = ViewPluginUrl(VIEW_UPGRADE, ixPlugin);

			return sUrl;
		}

		private static string BlacklistUrl(int ixPlugin)
		{
			string sUrl;

			sUrl = ViewPluginUrl(VIEW_BLACKLIST, ixPlugin);

			return sUrl;
		}

		private static string ActionUrl(string sAction)
		{
			string sUrl;
			const string fmt = "default.asp?{0}&{1}={2}&pg={3}";

			// Action links put the protected part from g.ProtectedURLPre(PRE) ahead of sAction and
			// pg, followed for a reload by &sAction=Reload&pg=pgPlugins.
			sUrl = Fmt(fmt, g.ProtectedURLPre(PRE), KEY_ACTION, sAction, PG);

			return sUrl;
		}

		private static string ReloadUrl()
		{
			string sUrl;

			sUrl = ActionUrl(ACTION_RELOAD);

			return sUrl;
		}

		private static string FormActionUrl()
		{
			return ActionUrl(ACTION_INSTALL);
		}

		private static string PluginsUrlShowHelp()
		{
			string sUrl;
			const string fmt = "&{0}={1}";

			// Adds fShowHelp=1 so the upload-help block on the plugin list renders visible.
			sUrl = PluginsUrl() + Fmt(fmt, KEY_SHOW_HELP, 1);

			return sUrl;
		}

		private static string PluginsUrlShowError()
		{
			string sUrl;
			// force an error to show itself to the user
			sUrl = PluginsUrl() + "&pre=preShowError";

			return sUrl;
		}

		// dialogs
		private static CDialog Dialog(bool fAlaCartePost, string sAction)
		{
			CDialog dlg;

			dlg = new CSingleColumnDialog();
			// Base of every action dialog. The hidden fields carry the pre name, a token from
			// g.ActionToken(PRE), the page, the sAction value that HandlePre switches on, and
			// fAlaCarte as an integer.
			dlg.Items.Add(CDialogItem.HiddenInput("pre", PRE));
			dlg.Items.Add(CDialogItem.HiddenInput("sActionToken", g.ActionToken(PRE)));
			dlg.Items.Add(CDialogItem.HiddenInput("pg", PG));
			dlg.Items.Add(CDialogItem.HiddenInput(KEY_ACTION, sAction));
			dlg.Items.Add(CDialogItem.HiddenInput("fAlaCarte", g.IntFromBool(fAlaCartePost).ToString()));

			return dlg;
		}

		private static CDialog DialogUpdate(bool fAlaCartePost, string sAction)
		{
			CDialog dlg;

			dlg = Dialog(fAlaCartePost, sAction);
			// The literal {ixPlugin} is a placeholder, replaced per plugin from the DialogData
			// hashtable.
			dlg.Items.Add(CDialogItem.HiddenInput("ixPlugin", "{ixPlugin}"));

			return dlg;
		}

		private static CDialog DialogInstall(bool fAlaCartePost)
		{
			CDialog dlg;
			CDialogItem item;

			dlg = Dialog(fAlaCartePost, ACTION_INSTALL);
			dlg.sTitle = g.FB_PLUGINS_UPLOAD;
			dlg.sWidth = "350px";
			item = new CDialogItem();
			// Shows the message HandlePre stored after a failed install; the input name filePlugin
			// is the one HandlePre reads from Request.Files.
			item.sErrorMessage = g.errPluginEditorInstall;
			item.sContent = @"<input type=""file"" name=""filePlugin"" size=""40"">";
			item.sInstructions = "<p>" + g.FB_PLUGINS_UPLOAD_INSTRUCTIONS + "</p>" + "<p>" + g.FB_PLUGINS_UPLOAD_INSTRUCTIONS_REPO + "</p>";
			dlg.Items.Add(item);
			dlg.Items.Add(CEditableTable.DialogItemOkCancel("PluginTable", "OK"));

			return dlg;
		}

		private static CDialog DialogDelete(bool fAlaCartePost, bool fAppPlugin)
		{
			CDialog dlg;
			string sPragraphFormat;

			dlg = DialogUpdate(fAlaCartePost, ACTION_DELETE);
			// The title keeps {sName} as a placeholder filled from DialogData; fAppPlugin picks
			// the app-specific wording.
			dlg.sTitle = g.SwapN(fAppPlugin ? g.FB_PLUGINS_CONFIRM_DELETE_APP : g.FB_PLUGINS_CONFIRM_DELETE, "{sName}");
			
			sPragraphFormat = "<p>{0}</p>";
			sPragraphFormat += "<p style=\"margin-bottom: 1.5em;\">{1}</p>";
			dlg.Items.Add(new CDialogItem(null, null, Fmt(sPragraphFormat, g.FB_PLUGINS_DELETE_WARNING, g.FB_PLUGINS_UPGRADE_DO_NOT_DELETE)));

			// The fConfirmAppDelete checkbox is hidden by {sStyleAppPlugin} unless the plugin
			// belongs to an app; HandlePre abandons an app plugin's action when it is not ticked.
			dlg.Items.Add(new CDialogItem(null, null, "<span style=\"{sStyleAppPlugin}\"><input type=\"checkbox\" name=\"fConfirmAppDelete\" value=\"1\"/> " + g.Swap1(g.FB_PLUGINS_CONFIRM_DELETE_CHECKBOX, "{sName}") + "</span>"));
			dlg.Items.Add(CEditableTable.DialogItemOkCancel("PluginTable", "OK"));

			return dlg;
		}

		private static CDialog DialogDisable(bool fAlaCartePost)
		{
			CDialog dlg;
			CDialogItem item;

			dlg = DialogUpdate(fAlaCartePost, ACTION_DISABLE);
			// The title, blacklist warning and new state all come from DialogDisableData; the
			// warning item is hidden through the class in {sBlacklistHiddenClass} when the plugin
			// is not blacklisted.
			dlg.sTitle = "{sEnableDisable}";
			item = new CDialogItem(@"{sBlacklist}");
			item.SetHidden("{sBlacklistHiddenClass}");
			dlg.Items.Add(item);
			dlg.Items.Add(CDialogItem.HiddenInput("fEnabled", "{fEnabledNew}"));
			dlg.Items.Add(CEditableTable.DialogItemOkCancel("PluginTable", "OK"));

			return dlg;
		}

		private static CDialog DialogError(bool fPopup)
		{
			CDialog dlg;
			CDialogItem item;

			dlg = new CSingleColumnDialog();
			dlg.sWidth = "600px";
			dlg.sTitle = g.SwapN(g.FB_PLUGINS_LOAD_ERROR_FOR_PLUGIN, "{sName}");
			item = new CDialogItem(@"{sErrLoad}");
			item.AddCssClass("error");
			dlg.Items.Add(item);
			// Offers a reload and a direct disable action for this plugin; the {ixPlugin}
			// placeholder is filled from the error data.
			dlg.Items.Add(new CDialogItem(g.InsertURL(g.FB_PLUGINS_RELOAD_LINK, ReloadUrl()) + " - " + g.InsertURL(g.FB_PLUGINS_DISABLE_LINK, ActionUrl(ACTION_DISABLE) + "&ixPlugin={ixPlugin}")));
			// A popup gets a dismiss button, while a standalone page gets a link back to the
			// plugin list; the upgrade and blacklist dialogs make the same choice.
			if (fPopup)
				dlg.Items.Add(CEditableTable.DialogItemDismissDialog("PluginTable", g.FB_OK));
			else
				dlg.Items.Add(new CDialogItem(g.InsertURL(g.FB_PLUGINS_RETURN_TO_PLUGINS_LINK, PluginsUrl())));

			return dlg;
		}

		private static CDialog DialogUpgrade(bool fPopup)
		{
			CDialog dlg;

			dlg = new CSingleColumnDialog();
			dlg.sWidth = "400px";
			dlg.sTitle = "New Version Available";
			// UpgradeDisplay with no plugin returns text holding the {sName}, {sVersionCurrent},
			// {sVersionLatest} and {sPluginIdUrl} placeholders, filled later from
			// DialogUpgradeData.
			dlg.Items.Add(new CDialogItem(UpgradeDisplay()));
			if (fPopup)
				dlg.Items.Add(CEditableTable.DialogItemDismissDialog("PluginTable", g.FB_OK));
			else
				dlg.Items.Add(new CDialogItem(g.InsertURL(g.FB_PLUGINS_RETURN_TO_PLUGINS_LINK, PluginsUrl())));

			return dlg;
		}

		private static CDialog DialogBlacklist(bool fPopup)
		{
			CDialog dlg;

			dlg = new CSingleColumnDialog();
			dlg.sWidth = "400px";
			dlg.sTitle = g.FB_WARNING_BLACKLISTED_PLUGIN_TITLE;
			dlg.Items.Add(new CDialogItem(BlacklistDisplay()));
			if (fPopup)
				dlg.Items.Add(CEditableTable.DialogItemDismissDialog("PluginTable", g.FB_OK));
			else
				dlg.Items.Add(new CDialogItem(g.InsertURL(g.FB_PLUGINS_RETURN_TO_PLUGINS_LINK, PluginsUrl())));

			return dlg;
		}

		private static string UpgradeDisplay([Optional] CPlugin plugin)
		{
			string sName, sVersionCurrent, sVersionLatest, sPluginId, sContent;
			const string fmt = "<p>{0}</p><p>{1}: {2}<br/>{3}: {4}</p><p>{5}</p>";

			// Each value is either the plugin's own or a placeholder of the same name as a key in
			// DialogUpgradeData. One method thus serves both the page notification and the dialog
			// template.
			sName = (plugin == null ? "{sName}" : plugin.SDisplayName);
			sVersionCurrent = (plugin == null ? "{sVersionCurrent}" : plugin.sVersion);
			sVersionLatest = (plugin == null ? "{sVersionLatest}" : plugin.sVersionLatest);
			sPluginId = (plugin == null ? "{sPluginIdUrl}" : Url.UrlEncode(plugin.sPluginId));
			sContent = Fmt(fmt, g.Swap1(g.FB_NEW_VERSION_OF_X_AVAILABLE_REPO, sName), g.FB_INSTALLED_VERSION, sVersionCurrent, g.FB_LATEST_VERSION, sVersionLatest, g.InsertPropURL(g.FB_VISIT_DOWNLOAD_PAGE, Url.PluginRepoPluginUrlNoEscape(sPluginId), "target=\"_blank\""));

			return sContent;
		}

		private static string BlacklistDisplay([Optional] CPlugin plugin)
		{
			string sPluginId, sContent;
			const string fmt = "<p class=\"error\">{0}</p><p>{1}</p><p>{2}</p>";

			// Same placeholder-or-value scheme as UpgradeDisplay; the placeholder {sPluginIdUrl}
			// matches the key set in DialogBlacklistData.
			sPluginId = (plugin == null ? "{sPluginIdUrl}" : Url.UrlEncode(plugin.sPluginId));

			sContent = Fmt(fmt, g.FB_WARNING_BLACKLISTED_PLUGIN, g.FB_WARNING_BLACKLISTED_PLUGIN_DETAIL, g.InsertPropURL(g.FB_SEE_PLUGIN_PAGE, Url.PluginRepoPluginUrlNoEscape(sPluginId), "target=\"_blank\""));

			return sContent;
		}

		// dialog template data
		private static Hashtable DialogData(CPlugin plugin)
		{
			Hashtable hash;

			hash = new Hashtable();
			hash["ixPlugin"] = plugin.ixPlugin;
			hash["sName"] = plugin.SDisplayName;
			// An empty style shows the app-delete checkbox; display:none hides it for a plugin
			// that belongs to no app.
			hash["sStyleAppPlugin"] = g.Apps().IsAnyAppPlugin(plugin) ? "" : "display:none;";

			return hash;
		}

		private static Hashtable DialogDeleteData(CPlugin plugin)
		{
			Hashtable hash;

			// Delete needs only the shared keys ixPlugin, sName and sStyleAppPlugin.
			hash = DialogData(plugin);

			return hash;
		}

		private static Hashtable DialogDisableData(CPlugin plugin)
		{
			Hashtable hash;
			string sDisableConfirm;

			hash = DialogData(plugin);
			// The title asks to disable an enabled plugin or enable a disabled one, and
			// fEnabledNew is the opposite of the current state.
			sDisableConfirm = plugin.fEnabled ? g.FB_PLUGINS_CONFIRM_DISABLE : g.FB_PLUGINS_CONFIRM_ENABLE;
			hash["sEnableDisable"] = g.Swap1(sDisableConfirm, plugin.SDisplayName);
			hash["fEnabledNew"] = g.IntFromBool(!plugin.fEnabled);
			// Both blacklist keys are set in either branch, so both placeholders in DialogDisable
			// get a value.
			if (plugin.fBlacklisted) {
				hash["sBlacklistHiddenClass"] = "";
				hash["sBlacklist"] = BlacklistDisplay(plugin);
			} else {
				hash["sBlacklist"] = "";
				hash["sBlacklistHiddenClass"] = "dialog-item-hidden";
			}

			return hash;
		}

		private static Hashtable DialogBlacklistData(CPlugin plugin)
		{
			Hashtable hash;

			hash = DialogData(plugin);
			hash["sPluginIdUrl"] = Url.UrlEncode(plugin.sPluginId);

			return hash;
		}

		private static Hashtable DialogErrorData(CPlugin plugin)
		{
			Hashtable hash;

			hash = DialogData(plugin);
			// An empty load error falls back to the general unknown-error text; otherwise the
			// cleaned message is passed through sCrToBr.
			hash["sErrLoad"] = g.sCrToBr(g.IsNothingOrEmpty(plugin.sErrLoad) ? g.FB_PLUGINS_UNKNOWN_LOAD_ERROR : g.UnicodeClean(plugin.sErrLoad));

			return hash;
		}

		private static Hashtable DialogUpgradeData(CPlugin plugin)
		{
			Hashtable hash;

			hash = DialogData(plugin);
			// Supplies the placeholders left in the text of UpgradeDisplay(), with the plugin id
			// URL-encoded as in the direct call.
			hash["sPluginIdUrl"] = Url.UrlEncode(plugin.sPluginId);
			hash["sVersionCurrent"] = plugin.sVersion;
			hash["sVersionLatest"] = plugin.sVersionLatest;

			return hash;
		}
	}
}
