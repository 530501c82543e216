/*
 * Renders the server-side HTML pages for managing wikis: the wiki list, the create and edit
 * dialog, the delete and undelete screens, per-wiki page and attachment lists, and the search box
 * and results. Each static method writes markup directly to __Global.__Current.Response, and
 * several return early with no output when the viewer lacks the needed right. IPluginWikiDisplay
 * plugins can add list columns, row cells or dialog items, and any plugin exception is recorded in
 * UI.PluginErrors so the rest of the page still renders. The undelete flow spans two requests:
 * UndeleteWikiPost stores its outcome in the Flash store, then UndeleteWikis shows a stored error
 * or ListWikis highlights the restored row.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.Core;
using ObdaLor.DrataRa.Database.Entity;
using ObdaLor.DrataRa.Plugins.Interfaces;
using ObdaLor.DrataRa.UI;
using ObdaLor.DrataRa.UI.Dialog;
using Strings = Wasabi.Runtime.Strings;
 
namespace ObdaLor.DrataRa {
	/// <summary>
	/// Holds no per-wiki state. All page-producing members are static, and the only instance field
	/// is the commit-failure flag, which EditWiki reads through __Global.__Current.WikiEditor().
	/// </summary>
	class CWikiEditor {
		/// <summary>
		/// When true, EditWiki refills its form from the posted request values instead of the
		/// stored wiki, so a failed save shows what the user typed. Nothing in this class sets it
		/// to true.
		/// </summary>
		public bool fCommitFail;

		/// <summary>
		/// Starts with no failed commit, so EditWiki shows stored values unless errName is set.
		/// </summary>
		public CWikiEditor() : base() {
			fCommitFail = false;
		}
		
		/// <summary>
		/// Writes the wiki list page. The header row and every data row must emit the same columns
		/// in the same order. Configure/delete and the permission/template cells appear only in an
		/// fAdmin view, plugin headers and cells come from each IPluginWikiDisplay, and the tagline
		/// is always last. Rows the user administers get real controls, while other rows in an
		/// fAdmin view get &amp;nbsp; cells so the columns stay aligned.
		/// </summary>
		internal static void ListWikis() {
			var oWiki = new CWiki();
			// Counts plugin header cells across all plugins. The site-admin footer adds this count
			// to its colspan.
			int ct = 0;

			bool fAdmin;
			bool fCommunity;
			CPlugin oPlugin;
			IEnumerator __enum2;
			IPluginWikiDisplay plugwiki;
			string[] rgsHeaders;
			string sHeader;
			IEnumerator __enum4;
			CWikiPage wp;
			CTemplate tpl;
			IEnumerator __enum5;
			string[] rgsFields;
			string sField;
			IEnumerator __enum6;
			string sTagline;

			// Loads all wikis ordered by name. EOF is checked before iterating, and the row loop
			// advances with MoveNext.
			oWiki.ListNow(null, "Wiki.sWiki");
			ct = 0;
			__Global.__Current.Response.Write("<p class=\"headline\">");
			__Global.__Current.Response.Write(__Global.__Current.FB_WIKIS);
			__Global.__Current.Response.Write("</p>");
			__Global.__Current.Response.Write(__Global.__Current.FB_WIKI_NOTE);
			__Global.__Current.Response.Write("<br /><br />");
			// True when the token passes AssertAny for the wiki section at level 3. This widens
			// the header, but the per-row controls still depend on IsWikiAdmin for that particular
			// wiki.
			fAdmin = __Global.__Current.GetSecurityToken().AssertAny(ACLSection.Wiki, 3);
			// Decides whether a community column is emitted, both in the header and in the blank
			// cells of rows the user cannot administer.
			fCommunity = __Global.__Current.IsCommunityOn();

			// The no-documentation message appears only when there are no wikis and IsAdmin is
			// false. When IsAdmin is true, the table is drawn even if it is empty.
			if (! ((!oWiki.EOF) || __Global.__Current.IsAdmin())) {
				__Global.__Current.Response.Write(__Global.__Current.FB_NO_DOCUMENTATION);
			}
			else {
				__Global.__Current.Response.Write(
					"<table class=\"biglist\" cellspacing=\"0\">");
				__Global.__Current.Response.Write(
					"<thead><tr>");
				// These two header cells pair with the edit and delete cells written for each row
				// further down.
				if (fAdmin)
				{
					__Global.__Current.Response.Write(
						"<th>");
					__Global.__Current.Response.Write(__Global.__Current.FB_CONFIGURE);
					__Global.__Current.Response.Write(
						"</th><th>");
					__Global.__Current.Response.Write(__Global.__Current.FB_DELETE);
					__Global.__Current.Response.Write(
						"</th>");
				}
				__Global.__Current.Response.Write(
					"<th>");
				__Global.__Current.Response.Write(__Global.__Current.FB_WIKI);
				__Global.__Current.Response.Write(
					"</th>");
				// Each row matches these headers either through ColumnsSimpleOrGroupPermissions
				// plus the template cell, or through the blank cells in the else branch.
				if (fAdmin)
				{
					if (fCommunity) {
						__Global.__Current.Response.Write(
							"<th><nobr>");
						__Global.__Current.Response.Write(__Global.__Current.FB_PERMISSIONS_COMMUNITY);
						__Global.__Current.Response.Write(
							"</nobr></th>");					
					}
					__Global.__Current.Response.Write(
						"<th><nobr>");
					__Global.__Current.Response.Write(__Global.__Current.FB_PERMISSIONS_PUBLIC);
					__Global.__Current.Response.Write(
						"</nobr></th>");
					__Global.__Current.Response.Write(
						"<th>");
					__Global.__Current.Response.Write(__Global.__Current.FB_TEMPLATE);
					__Global.__Current.Response.Write(
						"</th>");
				}

				// Each plugin may add header cells; a null array adds none. An exception is
				// recorded against that plugin, and the remaining plugins still run. ct grows by
				// one per header written: two plugins returning one and two headers give ct = 3.
				for (__enum2 = __Global.__Current.PluginCache().PluginsForInterface("IPluginWikiDisplay").GetEnumerator();__enum2.MoveNext();)
				{
					oPlugin = (CPlugin)__enum2.Current;
					plugwiki = (IPluginWikiDisplay)(oPlugin.Instance);
					try {
						rgsHeaders = plugwiki.WikiDisplayListHeaders();
						if (rgsHeaders != null) {
							for (__enum4 = ((IEnumerable)rgsHeaders).GetEnumerator();__enum4.MoveNext();) {
								sHeader = (string)__enum4.Current;
								ct++;
								__Global.__Current.Response.Write("<th>");
								__Global.__Current.Response.Write(sHeader);
								__Global.__Current.Response.Write("</th>");
							}
						}
					}
					catch (System.Exception e) {
						UI.PluginErrors.Add(e, oPlugin);
					}
				}
				__Global.__Current.Response.Write(
					"<th>");
				__Global.__Current.Response.Write(__Global.__Current.FB_TAGLINE);
				__Global.__Current.Response.Write(
					"</th>");
				__Global.__Current.Response.Write(
					"</tr></thead><tbody>");

				// An empty list still gets a body row from EmptyRow(8), written before the loop,
				// which then runs zero times.
				if (oWiki.EOF)
				{
					__Global.__Current.EmptyRow(8);
				}

				// One page object and one template object are reused for every row, and each Load
				// replaces the previous wiki's data.
				wp = new CWikiPage();
				tpl = new CTemplate();
				while (oWiki.MoveNext()) {
					// A wiki is listed only if its root page loads and the viewer can read the
					// wiki. If either check fails, the whole row is skipped, so no partial row is
					// written.
					if (wp.Load(oWiki.ixWikiPageRoot) && oWiki.CanRead()) {
						// The row id ixWiki<n> is what the undelete highlight script at the end of
						// this method selects.
						__Global.__Current.Response.Write("<tr id=\"ixWiki");
						__Global.__Current.Response.Write(oWiki.ixWiki);
						__Global.__Current.Response.Write("\" ");
						__Global.__Current.Response.Write(__Global.__Current.ZebraClass());
						__Global.__Current.Response.Write(">");
						// Wiki admins get the edit icon. The delete icon also requires site admin;
						// otherwise a non-breaking space keeps the cell in place.
						if (__Global.__Current.IsWikiAdmin(oWiki.ixWiki))
						{
							__Global.__Current.Response.Write("<td>");
							__Global.__Current.EditIcon("default.asp?pg=pgEditWiki&amp;ixWiki=" + oWiki.ixWiki );
							__Global.__Current.Response.Write("</td>");
							__Global.__Current.Response.Write("<td>");
							if (__Global.__Current.IsSiteAdmin()) {
								__Global.__Current.DeleteIcon("default.asp?pg=pgDeleteWiki&amp;ixWiki=" + oWiki.ixWiki );
							}
							else {		
								__Global.__Current.Response.Write("&nbsp;");
							}
							__Global.__Current.Response.Write("</td>");
						}
						else {
							// These two blank cells keep alignment with the configure and delete
							// headers that fAdmin already caused to be written.
							if (fAdmin)
							{
								__Global.__Current.Response.Write("<td>&nbsp;</td>");
								__Global.__Current.Response.Write("<td>&nbsp;</td>");
							}
						}

						__Global.__Current.Response.Write("<td>");
						// The wiki name links to the root page loaded above, passing that page's
						// current and last-viewed revision numbers.
						__Global.__Current.Response.Write(__Global.__Current.WikiPageLink(wp.ixWikiPage, oWiki.sWiki, wp.ixRevision, wp.ixRevisionLastView));
						__Global.__Current.Response.Write("</td>");

						if (__Global.__Current.IsWikiAdmin(oWiki.ixWiki))
						{
							// Writes the permission cells for this wiki. The template cell that
							// follows is a link only when the template is not read-only and the
							// viewer administers it. Otherwise it shows the cleaned name as plain
							// text, or &nbsp; when the template fails to load.
							__Global.__Current.ColumnsSimpleOrGroupPermissions(oWiki);

							__Global.__Current.Response.Write("<td>");
							if (tpl.Load(oWiki.ixTemplate)) {
								if (!tpl.fReadOnly && __Global.__Current.IsTemplateAdmin(tpl.ixTemplate)) {
									__Global.__Current.Response.Write("<a href=\"default.asp?pg=pgEditTemplate&amp;ixTemplate=");
									__Global.__Current.Response.Write(tpl.ixTemplate);
									__Global.__Current.Response.Write("\">");
									__Global.__Current.Response.Write(__Global.__Current.UnicodeClean(tpl.sTemplate));
									__Global.__Current.Response.Write("</a>");
								}
								else {
									__Global.__Current.Response.Write(__Global.__Current.UnicodeClean(tpl.sTemplate));
								}
							}
							else {
								__Global.__Current.Response.Write("&nbsp;");
							}
							__Global.__Current.Response.Write("</td>");

						}
						else {
							// These blank cells mirror the community (when on), public and
							// template headers, in that order.
							if (fAdmin)
							{
								if (fCommunity) {
									__Global.__Current.Response.Write("<td>&nbsp;</td>");
								}
								__Global.__Current.Response.Write("<td>&nbsp;</td>");
								__Global.__Current.Response.Write("<td>&nbsp;</td>");
							}
						}
						// Plugin cells are fetched per row, with the current wiki passed through
						// CWiki.WrapWithProxy. To keep the columns aligned, a plugin should return
						// as many cells as it returned headers; a plugin that throws contributes
						// nothing to this row.
						for (__enum5 = __Global.__Current.PluginCache().PluginsForInterface("IPluginWikiDisplay").GetEnumerator();__enum5.MoveNext();)
						{
							oPlugin = (CPlugin)__enum5.Current;
							plugwiki = (IPluginWikiDisplay)(oPlugin.Instance);
							try {
								rgsFields = plugwiki.WikiDisplayListFields(CWiki.WrapWithProxy(oWiki));
								if (rgsFields != null)
								{
									for (__enum6 = ((IEnumerable)rgsFields).GetEnumerator();__enum6.MoveNext();) {
										sField = (string)__enum6.Current;
										__Global.__Current.Response.Write("<td>");
										__Global.__Current.Response.Write(sField);
										__Global.__Current.Response.Write("</td>");
									}
								}
							}
							catch (System.Exception e) 							{
								UI.PluginErrors.Add(e, oPlugin);
							}
						}

						// The tagline is stored as HTML. Only its text is extracted, then passed
						// through QuickSnip with a limit of 100 and cleaned with carriage returns
						// turned into spaces before it is written.
						sTagline = HtmlParser.HtmlParser.ExtractText(oWiki.sTagLineHTML);
						sTagline = __Global.__Current.UnicodeCleanCrToSpace(ObdaLor.Core.Strings.QuickSnip(sTagline, 100));

						__Global.__Current.Response.Write("<td>");
						// An empty tagline becomes &nbsp; so the cell is still drawn.
						__Global.__Current.Response.Write(__Global.__Current.sIif(Strings.Len((sTagline)) > 0, sTagline, "&nbsp;"));
						__Global.__Current.Response.Write("</td>");
						__Global.__Current.Response.Write("</tr>");
					}
				}

				// Only site admins get the create-new footer. Its first header cell holds the icon
				// and the second spans 6 + ct columns; with two plugin headers, ct is 2 and the
				// colspan is 8.
				if (__Global.__Current.IsSiteAdmin(__Global.__Current.GetPersonID())) {
					__Global.__Current.Response.Write("<tr class=\"");
					__Global.__Current.Response.Write(__Global.__Current.ZebraFooterClass());
					__Global.__Current.Response.Write("\">\r\n"
						+ "\t\t\t\t\t<th align=\"left\">\r\n"
						+ "\t\t\t\t\t\t");
					__Global.__Current.NewIcon("default.asp?pg=pgEditWiki&amp;ixWiki=-1");
					__Global.__Current.Response.Write("\r\n"
						+ "\t\t\t\t\t</th>\r\n"
						+ "\t\t\t\t\t<th colspan=\"");
					__Global.__Current.Response.Write(Wasabi.Runtime.Conversion.CStr(6 + ct));
					__Global.__Current.Response.Write("\" align=\"left\">\r\n"
						+ "\t\t\t\t\t\t<a href=\"default.asp?pg=pgEditWiki&amp;ixWiki=-1\">");
					__Global.__Current.Response.Write(__Global.__Current.FB_CREATE_NEW_WIKI);
					__Global.__Current.Response.Write("</a>\r\n"
						+ "\t\t\t\t\t</th>\r\n"
						+ "\t\t\t</tr>");
				}				
				__Global.__Current.Response.Write("</tbody></table>");
				__Global.__Current.Response.Write("<br/>");
				// The template, importer and undelete links are shown only in an fAdmin view.
				if (fAdmin)
				{
					__Global.__Current.Response.Write(__Global.__Current.InsertURL(__Global.__Current.FB_EDIT_TEMPLATE_TEASER, "default.asp?pg=pgListTemplates"));
					__Global.__Current.Response.Write("<br />");
					__Global.__Current.Response.Write(__Global.__Current.InsertURL(__Global.__Current.FB_DOWNLOAD_WIKI_IMPORTERS, "default.asp?pg=pgWikiImport"));
					__Global.__Current.Response.Write("<br />");

					__Global.__Current.Response.Write(__Global.__Current.InsertURL(__Global.__Current.FB_UNDELETE_WIKIS_LINK, "default.asp?pg=pgUndeleteWikis"));
				}

				// The id comes from Flash, as stored by UndeleteWikiPost, and must match a row id
				// written in the loop above for the script to find the row.
				var sUndeletedWikiId = __Global.__Current.Flash()["sUndeleteWikiIx"];
				if (sUndeletedWikiId != null) {
					/*
					 * Flag to JS that there's a wiki we just undeleted, and it should be
					 * yellow-faded-in
					 */
					__Global.__Current.Response.Write(@"
				<script type=""text/javascript"">
					$(function(){
						$(""#ixWiki" + sUndeletedWikiId + @""").yft();
					});
				</script>
			");
					__Global.__Current.Flash().Invalidate();
				}
			}
		}

		/// <summary>
		/// Handles the undelete form post. A positive ixWiki with a valid preUndeleteWiki token
		/// triggers CWiki.Undelete. On failure, the formatted message goes into Flash (plus details
		/// for a top-level duplicate name) for UndeleteWikis to show, followed by a redirect to the
		/// undelete list. On success, the wiki id goes into Flash for ListWikis to highlight. A
		/// missing or zero id, or a failed token check, goes straight to the wiki list redirect.
		/// </summary>
		internal static void UndeleteWikiPost() {
			var ixWiki = __Global.__Current.IntRequest("ixWiki", 0);
			if (ixWiki > 0 && __Global.__Current.CheckRequestToken("preUndeleteWiki")) {
				var wiki = new CWiki(ixWiki);
				if (!wiki.Undelete()) {
					// errName is read right after the failed Undelete and fills the second
					// placeholder, after the wiki name. When it equals
					// FB_WIKI_TOPLEVEL_DUPLICATE_NAME the details string is stored; otherwise an
					// empty string is stored.
					var sError = string.Format(__Global.__Current.FB_UNDELETE_DUPLICATE_WIKI,
						wiki.sWiki, __Global.__Current.errName);
					var fTopLevel = (__Global.__Current.errName == __Global.__Current.FB_WIKI_TOPLEVEL_DUPLICATE_NAME);
					__Global.__Current.Flash()["sUndeleteError"] = sError;
					__Global.__Current.Flash()["sUndeleteErrorDetails"] = fTopLevel ? __Global.__Current.FB_UNDELETE_DUPLICATE_WIKI_DETAILS : "";
					__Global.__Current.Response.Redirect("default.asp?pg=pgUndeleteWikis");
				} else {
					__Global.__Current.Flash()["sUndeleteWikiIx"] = Wasabi.Runtime.Conversion.CStr(wiki.ixWiki);
				}
			}
			__Global.__Current.Response.Redirect("default.asp?pg=pgListWikis");
		}

		/// <summary>
		/// Writes a POST form that resubmits one wiki id with the preUndeleteWiki token, to be
		/// handled by UndeleteWikiPost. An omitted or null fHidden is treated as false.
		/// UndeleteWikis passes true for list rows, where a link click submits the hidden form by
		/// script, and null for the single-wiki confirmation page.
		/// </summary>
		[Picture]
		internal static void UndeleteForm(int ixWiki, [Optional] bool? fHidden) {
			if (!fHidden.HasValue) fHidden = false;
			__Global.__Current.Response.Write(@"
			<form method=""post"" class=""undelete-form"" " + ((fHidden.Value) ? @"style=""display: none""" : "") + @">
				<input type=""hidden"" name=""ixWiki"" value=""" + ixWiki + @""">
				" + __Global.__Current.ProtectedFormPre("preUndeleteWiki") + @"
				<input type=""submit"" value=""" + __Global.__Current.FB_UNDELETE + @""">
			</form>
		");
		}

		/// <summary>
		/// Shows deleted wikis so they can be restored. With no id, it first shows and clears any
		/// error left in Flash by UndeleteWikiPost, then lists every wiki with fDeleted = 1,
		/// ordered by name. Each row has an undelete link followed by a hidden form. With an id, it
		/// shows a heading for that wiki and a visible form instead.
		/// </summary>
		internal static void UndeleteWikis() {
			/*
			 * If no ixWiki is specified, then we're listing the deleted wikis.
			 */
			var ixWiki = __Global.__Current.IntRequest("ixWiki", 0);
			if (ixWiki == 0) {
				var wikis = CWiki.ListArray("fDeleted = 1", "Wiki.sWiki", true);
				// Both Flash keys are written together by UndeleteWikiPost. The details value is
				// empty unless the failure was a top-level duplicate name.
				var sError = __Global.__Current.Flash()["sUndeleteError"];
				if (sError != null) {
					PageErrors.Add(sError, __Global.__Current.Flash()["sUndeleteErrorDetails"]);
					__Global.__Current.Flash().Invalidate();
				}
				__Global.__Current.Response.Write(@"<p class=""headline"">");
				__Global.__Current.Response.Write(__Global.__Current.FB_UNDELETE_WIKIS);
				__Global.__Current.Response.Write(@"</p>");
				if (wikis.Count == 0) {
					__Global.__Current.Response.Write(@"<p>");
					__Global.__Current.Response.Write(__Global.__Current.FB_UNDELETE_NO_DELETED_WIKIS);
					__Global.__Current.Response.Write(@"</p>");
				} else {
					__Global.__Current.Response.Write(@"<table class=""biglist"" cellspacing=""0"">");
					__Global.__Current.Response.Write(@"<thead>
						<tr><th>");
					__Global.__Current.Response.Write(__Global.__Current.FB_UNDELETE);
					__Global.__Current.Response.Write(@"</th><th>");
					__Global.__Current.Response.Write(__Global.__Current.FB_HEADLINE);
					__Global.__Current.Response.Write(@"</th></tr>
					</thead><tbody>");
					// Each link points to the single-wiki confirmation page, which works without
					// script. The hidden form rendered right after it is what the click script
					// submits.
					foreach (CWiki wiki in wikis) {
						__Global.__Current.Response.Write(@"<tr ");
						__Global.__Current.Response.Write(__Global.__Current.ZebraClass());
						__Global.__Current.Response.Write(@">
							<td>
								<a class=""undelete-wiki"" href=""?pg=pgUndeleteWikis&ixWiki=");
						__Global.__Current.Response.Write(wiki.ixWiki);
						__Global.__Current.Response.Write(@""">");
						__Global.__Current.Response.Write(__Global.__Current.FB_UNDELETE);
						__Global.__Current.Response.Write(@"</a>
								");
						// PictureOf renders UndeleteForm into a value that is written inline here;
						// passing true keeps the form hidden.
						__Global.__Current.Response.Write(__Global.__Current.Response.PictureOf<int, bool?>(UndeleteForm, wiki.ixWiki, true));
						__Global.__Current.Response.Write(@"
							</td>
							<td>");
						__Global.__Current.Response.Write(__Global.__Current.UnicodeClean(wiki.sWiki));
						__Global.__Current.Response.Write(@"</td>
						</tr>");
					}
					__Global.__Current.Response.Write(@"</tbody></table>");
					// A click submits the form that immediately follows the link and cancels
					// navigation, so with script the undelete posts directly. jQuery's next() only
					// finds the form if it is the link's immediate next sibling, so the link and
					// form must stay adjacent.
					__Global.__Current.Response.Write(@"
					<script type=""text/javascript"">
						$(function(){
							$("".undelete-wiki"").click(function(evt){
								$(this).next("".undelete-form"").submit();
								return evt.preventDefault();
							});
						});
					</script>
				");
				}
			} else {
				// A single wiki gets a heading with its cleaned name and a visible form (null for
				// fHidden).
				var wiki = new CWiki(ixWiki);
				__Global.__Current.Response.Write(@"<p class=""headline"">");
				__Global.__Current.Response.Write(string.Format(__Global.__Current.FB_UNDELETE_THE_WIKI, __Global.__Current.UnicodeClean(wiki.sWiki)));
				__Global.__Current.Response.Write(@"</p>");
				__Global.__Current.Response.Write(__Global.__Current.Response.PictureOf<int, bool?>(UndeleteForm, ixWiki, null));
			}
		}

		/// <summary>
		/// Renders the create or edit dialog for a wiki. A negative id on the loaded wiki means a
		/// new wiki. Only site admins may create one, and only admins of a non-deleted wiki may
		/// edit one; otherwise nothing is written. The form posts to default.asp with the
		/// preSaveWiki token and pgBack set to pgListWikis. A set errName or fCommitFail makes this
		/// method redisplay the posted values.
		/// </summary>
		internal static void EditWiki(int ixWiki)
		{
			CWiki oWiki;
			bool fNew;
			string sCaption;
			CTemplate oTemp;
			CPlugin oPlugin;
			IEnumerator enumPlugins;
			IPluginWikiDisplay plugwiki;
			CDialogItem[] rgdlgi;
			CDialogItem dlgi;
			IEnumerator enumDlgi;

			// Non-numeric ids fall back to -1, which takes the new-wiki path.
			if (!__Global.__Current.OurIsNumeric(ixWiki)) {
				ixWiki = -1;
			}

			oWiki = new CWiki(ixWiki);
			// New versus existing is decided from the id on the loaded object, not from the
			// argument; for example, -1 yields fNew true.
			fNew = (Wasabi.Runtime.Conversion.CLng(oWiki.ixWiki) < 0);

			if (fNew) {
				if (!__Global.__Current.IsSiteAdmin(__Global.__Current.GetPersonID())) {
					return;
				}
			}
			else {
				// Deleted wikis are not edited here, even by their admins.
				if (!__Global.__Current.IsWikiAdmin(ixWiki) || oWiki.fDeleted)
				{
					return;
				}
			}

			if (fNew)
			{
				sCaption = __Global.__Current.FB_NEW_WIKI;
			}
			else
			{ 
			    sCaption = __Global.__Current.FB_EDIT_WIKI;
			}

			// After a failed save, the name, tagline and template come from the request, so the
			// user's input is kept. The name field then shows errName through DlgEditClass and
			// DlgEditError.
			if(__Global.__Current.WikiEditor().fCommitFail || Strings.Len(__Global.__Current.errName) > 0)
			{
				oWiki.sWiki = __Global.__Current.Request["sWiki"];
				oWiki.sTagLineHTML = __Global.__Current.Request["sTagLineHTML"];
				oWiki.ixTemplate = __Global.__Current.IntRequest("ixTemplate", null);
			}

			__Global.__Current.Response.Write("\r\n"
				+ "\t\t<form method=\"post\" action=\"default.asp\" name=\"formWithWiki\" id=\"formWithWiki\" enctype=\"multipart/form-data\">\r\n"
				+ "\t\t");
			__Global.__Current.DlgBegin(sCaption);
			__Global.__Current.Response.Write("\r\n"
				+ "\t\t\t<input type=\"hidden\" name=\"pgBack\" value=\"pgListWikis\" />\r\n"
				+ "\t\t\t");
			// Writes the preSaveWiki request token into the form. ixWiki is echoed as passed in,
			// or -1 after the numeric check, so the post identifies a new wiki the same way.
			__Global.__Current.Response.Write(__Global.__Current.ProtectedFormPre("preSaveWiki"));
			__Global.__Current.Response.Write("\r\n"
				+ "\t\t\t<input type=\"hidden\" name=\"ixWiki\" value=\"");
			__Global.__Current.Response.Write(ixWiki);
			__Global.__Current.Response.Write("\" />\r\n"
				+ "\t\t\r\n"
				+ "\t\t\t");
			__Global.__Current.DlgItemBegin(__Global.__Current.FB_NAME + ":", null, null, null, null, null);
			__Global.__Current.Response.Write("\r\n"
				+ "\t\t\t\t<input type=\"text\" name=\"sWiki\" value=\"");
			__Global.__Current.Response.Write(__Global.__Current.UnicodeClean(oWiki.sWiki));
			__Global.__Current.Response.Write("\" class=\"dlgText ");
			__Global.__Current.Response.Write(__Global.__Current.DlgEditClass(__Global.__Current.errName));
			__Global.__Current.Response.Write("\" size=\"40\" maxlength=\"128\" />\r\n"
				+ "\t\t\t\t");
			__Global.__Current.DlgEditError(__Global.__Current.errName);
			__Global.__Current.Response.Write("\r\n"
				+ "\t\t\t\t");
			__Global.__Current.DlgInstructions(__Global.__Current.FB_WIKI_TITLE_NOTE);
			__Global.__Current.Response.Write("\r\n"
				+ "\t\t\t");
			__Global.__Current.DlgItemEnd();
			__Global.__Current.Response.Write("\r\n"
				+ "\r\n"
				+ "\t\t\t");
			__Global.__Current.DlgItemBegin(__Global.__Current.FB_TAGLINE + ":", null, null, null, null, null);
			__Global.__Current.Response.Write("\r\n"
				+ "\t\t\t<textarea class=\"dlg\"\r\n"
				+ "\t\t\t\t\t  name=\"sTagLineHTML\" \r\n"
				+ "\t\t\t\t\t  style=\"width:500px\"\r\n"
				+ "\t\t\t\t\t  rows=\"4\" \r\n"
				+ "\t\t\t\t\t  cols=\"60\" \r\n"
				+ "\t\t\t\t\t  wrap=\"virtual\">");
			__Global.__Current.Response.Write(__Global.__Current.UnicodeCleanTextArea(oWiki.sTagLineHTML));
			__Global.__Current.Response.Write("</textarea>\r\n"
				+ "\t\t\t\t");
			__Global.__Current.DlgInstructions(__Global.__Current.FB_WIKI_TAGLINE_INSTRUCT);
			__Global.__Current.Response.Write("\r\n"
				+ "\t\t\t");
			__Global.__Current.DlgItemEnd();
			__Global.__Current.Response.Write("\r\n"
				+ "\r\n"
				+ "\t\t\t");
			// Writes the group, all-users, community and public permission choices. The block
			// below then adds the initial-permission cloner only for a new wiki, and the full
			// permission editor only for an existing one.
			__Global.__Current.DlgPermissions(oWiki, __Global.__Current.FB_WIKI_FOR_GROUP, __Global.__Current.FB_WIKI_ALL_USERS, __Global.__Current.FB_COMMUNITY_USERS_CAN, __Global.__Current.FB_PUBLIC_USERS_CAN, __Global.__Current.FB_READ, __Global.__Current.FB_EDIT);
			__Global.__Current.Response.Write("\r\n"
				+ "\r\n"
				+ "\t\t\t");
			if (fNew)
			{
				__Global.__Current.Response.Write("\r\n"
					+ "\t\t\t\t");
				__Global.__Current.DlgItemBegin(__Global.__Current.FB_INITIAL_PERMISSIONS + ":", null, null, null, null, null);
				__Global.__Current.Response.Write("\r\n"
					+ "\t\t\t\t\t");
				UI.PermissionEditor.CloneUI(ACLSection.Wiki);
				__Global.__Current.Response.Write("\r\n"
					+ "\t\t\t\t");
				__Global.__Current.DlgItemEnd();
				__Global.__Current.Response.Write("\r\n"
					+ "\t\t\t");
			}
			else
			{
				__Global.__Current.Response.Write("\r\n"
					+ "\t\t\t\t");
				__Global.__Current.DlgItemBegin(__Global.__Current.FB_PERMISSIONS + ":", null, null, null, null, null);
				__Global.__Current.Response.Write("\r\n"
					+ "\t\t\t\t\t");
				UI.PermissionEditor.EditUI(ACLSection.Wiki, ixWiki);
				__Global.__Current.Response.Write("\r\n"
					+ "\t\t\t\t");
				__Global.__Current.DlgItemEnd();
				__Global.__Current.Response.Write("\r\n"
					+ "\t\t\t");
			}
			__Global.__Current.Response.Write("\r\n"
				+ "\r\n"
				+ "\t\t\t");
			__Global.__Current.DlgItemBegin(__Global.__Current.FB_TEMPLATE + ":", null, null, null, null, null);
			__Global.__Current.Response.Write("\r\n"
				+ "\t\t\t\t<select name=\"ixTemplate\" id=\"ixTemplate\" class=\"filter\">\r\n"
				+ "\t\t\t\t");
			// The first option, with value -1, stands for creating a new template. Existing
			// templates follow, ordered by name, and the one matching the wiki's ixTemplate is
			// selected by comparing the two values as strings.
			oTemp = new CTemplate();
			oTemp.ListNow(null, "Template.sTemplate");
			__Global.__Current.Response.Write("<option value=\"");
			__Global.__Current.Response.Write(-1);
			__Global.__Current.Response.Write("\">-- ");
			__Global.__Current.Response.Write(__Global.__Current.FB_CREATE_NEW_TEMPLATE);
			__Global.__Current.Response.Write(" --</option>");
			while (oTemp.MoveNext())
			{
				__Global.__Current.Response.Write("<option value=\"");
				__Global.__Current.Response.Write(oTemp.ixTemplate);
				__Global.__Current.Response.Write("\" ");
				__Global.__Current.Response.Write(__Global.__Current.SelectedIfSame(Wasabi.Runtime.Conversion.CStr(oTemp.ixTemplate), Wasabi.Runtime.Conversion.CStr(oWiki.ixTemplate)));
				__Global.__Current.Response.Write(">");
				__Global.__Current.Response.Write(__Global.__Current.UnicodeClean(oTemp.sTemplate));
				__Global.__Current.Response.Write("</option>");
			}
			__Global.__Current.Response.Write("\r\n"
				+ "\t\t\t\t</select><script>DLCL();</script>\r\n"
				+ "\t\t\t\t");
			__Global.__Current.DlgInstructions(__Global.__Current.InsertURL(__Global.__Current.FB_TEMPLATE_TEASER, "default.asp?pg=pgListTemplates"));
			__Global.__Current.Response.Write("\r\n"
				+ "\t\t\t");
			__Global.__Current.DlgItemEnd();
			__Global.__Current.Response.Write("\r\n"
				+ "\r\n"
				+ "\t\t\t");
			// The page, orphan and attachment links need an existing wiki id, so they are skipped
			// for a new wiki.
			if (!fNew)
			{
				__Global.__Current.Response.Write("\r\n"
					+ "\t\t\t\t");
				__Global.__Current.DlgItemBegin(__Global.__Current.FB_ALL_WIKIPAGES + ":", null, null, null, null, null);
				__Global.__Current.Response.Write("\r\n"
					+ "\t\t\t\t\t");
				__Global.__Current.Response.Write(__Global.__Current.InsertURL(__Global.__Current.FB_LIST_ALL_WIKIPAGES_IN_WIKI, "default.asp?pg=pgWikiPageList&ixWiki=" + ixWiki));
				__Global.__Current.Response.Write("\r\n"
					+ "\t\t\t\t\t");
				__Global.__Current.DlgInstructions(__Global.__Current.FB_LIST_ALL_WIKIPAGES_NOTE);
				__Global.__Current.Response.Write("\r\n"
					+ "\t\t\t\t");
				__Global.__Current.DlgItemEnd();
				__Global.__Current.Response.Write("\r\n"
					+ "\r\n"
					+ "\t\t\t\t");
				__Global.__Current.DlgItemBegin(__Global.__Current.FB_ORPHANED_WIKIPAGES + ":", null, null, null, null, null);
				__Global.__Current.Response.Write("\r\n"
					+ "\t\t\t\t\t");
				__Global.__Current.Response.Write(__Global.__Current.InsertURL(__Global.__Current.FB_LIST_ALL_ORPHANED_WIKIPAGES, "default.asp?pg=pgWikiPageList&bOrphansOnly=1&ixWiki=" + ixWiki));
				__Global.__Current.Response.Write("\r\n"
					+ "\t\t\t\t\t");
				__Global.__Current.DlgInstructions(__Global.__Current.FB_ORPHANED_ARTICLES_NOTE);
				__Global.__Current.Response.Write("\r\n"
					+ "\t\t\t\t");
				__Global.__Current.DlgItemEnd();
				__Global.__Current.Response.Write("\r\n"
					+ "\r\n"
					+ "\t\t\t\t");
				__Global.__Current.DlgItemBegin(__Global.__Current.FB_ATTACHMENTS + ":", null, null, null, null, null);
				__Global.__Current.Response.Write("\r\n"
					+ "\t\t\t\t\t");
				__Global.__Current.Response.Write(__Global.__Current.InsertURL(__Global.__Current.FB_LIST_ALL_WIKI_ATTACHMENTS, "default.asp?pg=pgWikiAttachmentList&ixWiki=" + ixWiki));
				__Global.__Current.Response.Write("\r\n"
					+ "\t\t\t\t\t");
				__Global.__Current.DlgInstructions(__Global.__Current.FB_WIKI_ATTACHMENTS_NOTE);
				__Global.__Current.Response.Write("\r\n"
					+ "\t\t\t\t");
				__Global.__Current.DlgItemEnd();
				__Global.__Current.Response.Write("\t\t\t\r\n"
					+ "\t\t\t");
			}
			__Global.__Current.Response.Write("\r\n"
				+ "\r\n"
				+ "\t\t\t");
			// Plugins may add dialog items, each written as a table row through
			// DialogItemTableHtml. A plugin exception is recorded, and the remaining plugins and
			// the OK/Cancel row still render.
			for (enumPlugins = __Global.__Current.PluginCache().PluginsForInterface("IPluginWikiDisplay").GetEnumerator();enumPlugins.MoveNext();)
			{
				oPlugin = (CPlugin)enumPlugins.Current;
				plugwiki = (IPluginWikiDisplay)(oPlugin.Instance);
				try {
					rgdlgi = plugwiki.WikiDisplayEdit(CWiki.WrapWithProxy(oWiki));
					if (rgdlgi != null)
					{
						for (enumDlgi = ((IEnumerable)rgdlgi).GetEnumerator();enumDlgi.MoveNext();)
						{
							dlgi = (ObdaLor.DrataRa.UI.Dialog.CDialogItem)enumDlgi.Current;
							__Global.__Current.Response.Write(__Global.__Current.DialogItemTableHtml(dlgi));
						}
					}
				}
				catch (System.Exception e) 				{
					UI.PluginErrors.Add(e, oPlugin);
				}
			}

			__Global.__Current.Response.Write("\r\n"
				+ "\r\n"
				+ "\t\t\t");
			__Global.__Current.DlgOKCancel();
			__Global.__Current.Response.Write("\r\n"
				+ "\t\t");
			__Global.__Current.DlgEnd();
			__Global.__Current.Response.Write("\r\n"
				+ "\r\n"
				+ "\t\t</form>\r\n"
				+ "\t\t");
			// The reference depends on the form being named formWithWiki and on its sWiki input,
			// both written above.
			__Global.__Current.Response.Write("\r\n"
				+ "\t\t<script language=\"JavaScript\" type=\"text/javascript\">\r\n"
				+ "\t\t<!--\r\n"
				+ "\t\t\tvar oFocusStart = document.formWithWiki.sWiki;\r\n"
				+ "\t\t//-->\r\n"
				+ "\t\t</script>\r\n"
				+ "\t");
		}

		/// <summary>
		/// Shows the delete-wiki confirmation. A wiki that fails to load gets the not-found
		/// message; a viewer who is not a site admin gets nothing after that. The note is filled
		/// with GetArticleCount(false). The Yes/No form posts ixWiki, pgBack set to pgListWikis,
		/// and the preDeleteWiki token.
		/// </summary>
		internal static void ShowDeleteWiki(int ixWiki)
		{
			CWiki oWiki;

			oWiki = new CWiki();
			if (! oWiki.Load(ixWiki))
			{
				__Global.__Current.Response.Write(__Global.__Current.FB_COULD_NOT_FIND_WIKI);
				return;
			}

			if (!__Global.__Current.IsSiteAdmin(__Global.__Current.GetPersonID()))
			{
				return;
			}		
			__Global.__Current.Response.Write("\r\n"
				+ "\t\t\t<p class=\"headline\">");
			__Global.__Current.Response.Write(__Global.__Current.FB_DELETE_WIKI);
			__Global.__Current.Response.Write("</p>\r\n"
				+ "\t\t\t<p>");
			__Global.__Current.Response.Write(__Global.__Current.Swap1(__Global.__Current.FB_SURE_DELETE_WIKI, __Global.__Current.UnicodeClean(oWiki.sWiki)));
			__Global.__Current.Response.Write("</p>\r\n"
				+ "\t\t\t");
			__Global.__Current.DlgInstructions(Strings.FormatString(__Global.__Current.FB_DELETE_WIKI_NOTE, oWiki.GetArticleCount(false)));
			__Global.__Current.Response.Write("\r\n"
				+ "\t\t\t<br />\r\n"
				+ "\t\t\t");
			__Global.__Current.DlgInstructions(__Global.__Current.FB_DELETE_WIKI_ROOT_NOTE);
			__Global.__Current.Response.Write("\r\n"
				+ "\t\t\t<br />\r\n"
				+ "\t\t\t<form method=\"post\" action=\"default.asp\">\r\n"
				+ "\t\t\t\t<input type=\"hidden\" name=\"ixWiki\" value=\"");
			__Global.__Current.Response.Write(ixWiki);
			__Global.__Current.Response.Write("\" />\r\n"
				+ "\t\t\t\t<input type=\"hidden\" name=\"pgBack\" value=\"pgListWikis\" />\r\n"
				+ "\t\t\t\t");
			__Global.__Current.Response.Write(__Global.__Current.ProtectedFormPre("preDeleteWiki"));
			__Global.__Current.Response.Write("\r\n"
				+ "\t\t\t\t<table border=\"0\" cellspacing=\"0\">\r\n"
				+ "\t\t\t\t\t<tbody>\r\n"
				+ "\t\t\t\t\t");
			__Global.__Current.DlgYesNo();
			__Global.__Current.Response.Write("\r\n"
				+ "\t\t\t\t\t</tbody>\r\n"
				+ "\t\t\t\t</table>\r\n"
				+ "\t\t\t</form>\r\n"
				+ "\t\t\r\n"
				+ "\t\t");
		}
		/// <summary>
		/// Lists a wiki's attachments for its admins. It returns with no output for a non-admin or
		/// for a wiki that fails to load. The back link returns to the edit dialog, and
		/// DlgListOfAttachments draws the list keyed by ixWiki, naming pgWikiAttachmentList as its
		/// page.
		/// </summary>
		internal static void ShowWikiAttachmentList(int ixWiki)
		{
			CWiki oWiki;
			CAttachmentList oAttList;

			if (! __Global.__Current.IsWikiAdmin(ixWiki))
			{
				return;
			}

			oWiki = new CWiki();
			if (! oWiki.Load(ixWiki))
			{
				return;
			}

			__Global.__Current.Response.Write("<p class=\"headline\">");
			__Global.__Current.Response.Write(__Global.__Current.Swap1(__Global.__Current.FB_ALL_ATTACHMENTS_IN, __Global.__Current.UnicodeClean(oWiki.sWiki)));
			__Global.__Current.Response.Write("</p>");

			__Global.__Current.Response.Write(__Global.__Current.InsertURL(__Global.__Current.FB_BACK_TO_CUSTOMIZE, "default.asp?pg=pgEditWiki&ixWiki=" + ixWiki));
			__Global.__Current.Response.Write("<br/><br/>");

			oAttList = new CAttachmentList();
			oAttList.ListNowForWiki(ixWiki);
			__Global.__Current.DlgListOfAttachments(ixWiki, "ixWiki", "", __Global.__Current.FB_WIKI_ATTACHMENTS_NOTE_EXTENDED, "pgWikiAttachmentList");
		}
		/// <summary>
		/// Produces an XML fragment rather than a page: an ixWikiPage element, then an sHtml CDATA
		/// section. The section holds links to the pages that link to this one, or FB_NONE when the
		/// page did not load, when ListInboundLinks returns false, or when the list is empty. Each
		/// link goes through WikiPageLink with the linking page's headline and revisions.
		/// </summary>
		internal static void ShowInboundLinksAlaCarte(int ixWikiPage)
		{
			CWikiPage oWP;
			
			oWP = new CWikiPage(ixWikiPage);

			__Global.__Current.XMLElement("ixWikiPage", Wasabi.Runtime.Conversion.CStr(ixWikiPage));

			// The CDATA section is opened before the checks and closed after them, so every
			// branch's output lands inside it.
			__Global.__Current.XMLCDataStart("sHtml");

			if (!oWP.fLoaded) {
				__Global.__Current.Response.Write(__Global.__Current.FB_NONE);
			}
			else if (! oWP.ListInboundLinks())	{
				__Global.__Current.Response.Write(__Global.__Current.FB_NONE);
			}
			else {
				oWP.ListInboundLinks();
				if (oWP.EOF)
				{			
					__Global.__Current.Response.Write(__Global.__Current.FB_NONE);
				}
				while (oWP.MoveNext()) {
					__Global.__Current.Response.Write("<span class=\"editInstructions\">");
					__Global.__Current.Response.Write(__Global.__Current.WikiPageLink(oWP.ixWikiPage, oWP.sHeadline, oWP.ixRevision, oWP.ixRevisionLastView));
					__Global.__Current.Response.Write("</span><br/>");
				}
			}

			__Global.__Current.XMLCDataStop("sHtml");

		}

		/// <summary>
		/// Lists the pages of one wiki for its admins: every page, or only orphans when
		/// bOrphansOnly is set. Both modes use a three-column table: headline, last updated, then
		/// either a delete icon or an inbound-link count. The finally block closes the record set
		/// only if it was opened, so the early returns for a non-numeric id, a non-admin or an
		/// unloadable wiki close nothing.
		/// </summary>
		internal static void ShowWikiPageList(int ixWiki, bool bOrphansOnly)
		{
			Error errLocal;
			CWiki oWiki;
			CWikiPageQuery query;
			RecordSet rs = null;
			bool fRSOpen = false;
			string sHeader;
			int cRec;
			CWikiPage oWP;
			string sDivId;

			errLocal = new Error();
			try
			{
				if (! __Global.__Current.OurIsNumeric(ixWiki)) {
					return;
				}
				if (! __Global.__Current.IsWikiAdmin(ixWiki)) {
					return;
				}

				oWiki = new CWiki();
				if (! oWiki.Load(ixWiki)) {
					return;
				}

				// fRSOpen is set only after Execute returns, so finally never passes an unopened
				// record set to CloseRS.
				query = CWikiPage.QueryByWiki(oWiki, bOrphansOnly);
				rs = query.GetCommand().Execute();
				fRSOpen = true;

				sHeader = __Global.__Current.sIif(bOrphansOnly, __Global.__Current.Swap1(__Global.__Current.FB_ALL_ORPHANED_WIKIPAGES_IN, __Global.__Current.UnicodeClean(oWiki.sWiki)), __Global.__Current.Swap1(__Global.__Current.FB_ALL_WIKIPAGES_IN, __Global.__Current.UnicodeClean(oWiki.sWiki)));

				__Global.__Current.Response.Write("\r\n"
					+ "\t\t<p class=\"headline\">");
				__Global.__Current.Response.Write(sHeader);
				__Global.__Current.Response.Write("</p>\r\n"
					+ "\t\t");
				__Global.__Current.Response.Write(__Global.__Current.InsertURL(__Global.__Current.FB_BACK_TO_CUSTOMIZE, "default.asp?pg=pgEditWiki&ixWiki=" + ixWiki));
				__Global.__Current.Response.Write("<br/><br/>\r\n"
					+ "\t\t<table class=\"biglist\" cellspacing=\"0\">\r\n"
					+ "\t\t<thead>\r\n"
					+ "\t\t<tr>\r\n"
					+ "\t\t<th align=\"left\">");
				__Global.__Current.Response.Write(__Global.__Current.FB_HEADLINE);
				__Global.__Current.Response.Write("</th><th>");
				__Global.__Current.Response.Write(__Global.__Current.FB_LAST_UPDATED);
				__Global.__Current.Response.Write("</th>\r\n"
					+ "\t\t");
				if (bOrphansOnly)
				{
					__Global.__Current.Response.Write("\r\n"
						+ "\t\t\t<th>");
					__Global.__Current.Response.Write(__Global.__Current.FB_DELETE);
					__Global.__Current.Response.Write("</th>\r\n"
						+ "\t\t");
				}
				else
				{
					__Global.__Current.Response.Write("\r\n"
						+ "\t\t\t<th>");
					__Global.__Current.Response.Write(__Global.__Current.FB_INBOUND_LINKS);
					__Global.__Current.Response.Write("</th>\r\n"
						+ "\t\t");
				}
				__Global.__Current.Response.Write("\r\n"
					+ "\t\t</tr>\r\n"
					+ "\t\t</thead><tbody>\r\n"
					+ "\t\t");
				cRec = 0;
				// Each row builds a fresh CWikiPage from the current record. The rs.MoveNext at
				// the bottom of the loop is what eventually ends it at EOF.
				while (!rs.EOF) {
					oWP = new CWikiPage();
					oWP.LoadFromRS(rs);

					// Base for the inbound-link anchor id; with the _link suffix it becomes, for
					// page 42, containerInboundLinks_42_link.
					sDivId = "containerInboundLinks_" + oWP.ixWikiPage;

					__Global.__Current.Response.Write("\r\n"
						+ "\t\t\t<tr ");
					__Global.__Current.Response.Write(__Global.__Current.ZebraClass());
					__Global.__Current.Response.Write(">\r\n"
						+ "\t\t\t<td>\r\n"
						+ "\t\t\t");
					__Global.__Current.Response.Write(__Global.__Current.WikiPageLink(oWP.ixWikiPage, oWP.sHeadline, oWP.ixRevision, oWP.ixRevisionLastView));
					__Global.__Current.Response.Write("\r\n"
						+ "\t\t\t");
					// The root page is flagged with *, which the footnote written after the table
					// explains.
					if (oWiki.ixWikiPageRoot == oWP.ixWikiPage)
					{
						__Global.__Current.Response.Write("*");
					}
					__Global.__Current.Response.Write("\r\n"
						+ "\t\t\t</td><td>");
					__Global.__Current.Response.Write(__Global.__Current.CTZsDateFromUTC(oWP.dtLatestRevision));
					__Global.__Current.Response.Write("</td>\r\n"
						+ "\t\t\t");
					if (bOrphansOnly)
					{
						__Global.__Current.Response.Write("\r\n"
							+ "\t\t\t\t<td>");
						__Global.__Current.DeleteIcon(("default.asp?pg=pgDeleteWikiPage&amp;ixWikiPage=" + oWP.ixWikiPage));
						__Global.__Current.Response.Write("</td>\r\n"
							+ "\t\t\t");
					}
					else
					{
						__Global.__Current.Response.Write("\r\n"
							+ "\t\t\t\t<td><a id=\"");
						__Global.__Current.Response.Write(sDivId);
						// The click calls showInboundLinks with the page id, the headline cleaned
						// and escaped as a script argument, and the anchor itself. The visible
						// text is the cInboundLink query field, with null shown as 0.
						__Global.__Current.Response.Write("_link\" href=\"javascript: void 0;\" onclick=\"showInboundLinks(");
						__Global.__Current.Response.Write(oWP.ixWikiPage);
						__Global.__Current.Response.Write(", ");
						__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(__Global.__Current.UnicodeClean(oWP.sHeadline)));
						__Global.__Current.Response.Write(", this); return false;\">");
						__Global.__Current.Response.Write(Conversion.NullToZero(oWP.QueryField("cInboundLink")));
						__Global.__Current.Response.Write("</a>");
						// Only the first row carries the click-to-list hint, which works because
						// cRec is incremented after the row is written.
						if (cRec == 0)
						{
							__Global.__Current.Response.Write("&nbsp;(");
							__Global.__Current.Response.Write(__Global.__Current.FB_CLICK_TO_LIST);
							__Global.__Current.Response.Write(")");
						}
						__Global.__Current.Response.Write("</td>\r\n"
							+ "\t\t\t");
					}
					__Global.__Current.Response.Write("\r\n"
						+ "\t\t\t</tr>\r\n"
						+ "\t\t");
					cRec++;
					rs.MoveNext();
				}
				// When there are no rows, a filler row is written for the three columns; the
				// footer spans the same three.
				if (cRec == 0)
				{
					__Global.__Current.EmptyRow(3);
				}
				__Global.__Current.Response.Write("\r\n"
					+ "\t\t<tr class=\"");
				__Global.__Current.Response.Write(__Global.__Current.ZebraFooterClass());
				__Global.__Current.Response.Write("\"><th colspan=\"3\"></th></tr>\r\n"
					+ "\t\t</tbody></table>\r\n"
					+ "\t\t");
				if (bOrphansOnly)
				{
					__Global.__Current.DlgInstructions(__Global.__Current.FB_ORPHANED_ARTICLES_NOTE);
				}
				else
				{
					__Global.__Current.DlgInstructions("* " + __Global.__Current.Swap1(__Global.__Current.FB_ROOT_ARTICLE_NOTE, __Global.__Current.UnicodeClean(oWiki.sWiki)));
				}

			}
			finally
			{
				if (fRSOpen)
				{
					__Global.__Current.CloseRS(ref rs);
				}
			}
		}

		/// <summary>
		/// Confirms deleting one wiki page. It requires a numeric id, a page that loads, and a
		/// viewer who administers the page's wiki. The headline links to the page, with the URL
		/// attribute-encoded and the headline HTML-encoded before both go into the format string.
		/// The Yes/No form posts ixWikiPage, ixWiki, bOrphansOnly=1 and the preDeleteWikiPage
		/// token.
		/// </summary>
		internal static void ConfirmDeleteWikiPage(int ixWikiPage)
		{
			CWikiPage oWP;

			if (! __Global.__Current.OurIsNumeric(ixWikiPage)) {
				return;
			}

			oWP = new CWikiPage(ixWikiPage);
			if (!oWP.fLoaded) {
				return;
			}
			if (! __Global.__Current.IsWikiAdmin(oWP.ixWiki)) {
				return;
			}

			__Global.__Current.Response.Write("\r\n"
				+ "\t\t<p class=\"headline\">");
			__Global.__Current.Response.Write(__Global.__Current.FB_DELETE_WIKIPAGE);
			__Global.__Current.Response.Write("</p>\r\n"
				+ "\t\t<p>");
			__Global.__Current.Response.Write(Strings.FormatString(__Global.__Current.FB_SURE_DELETE_WIKIPAGE, ("<a href=\"" + System.Web.HttpUtility.HtmlAttributeEncode(oWP.URL()) + "\">" + System.Web.HttpUtility.HtmlEncode(oWP.sHeadline) + "</a>")));
			__Global.__Current.Response.Write("</p>\r\n"
				+ "\t\t<form method=\"post\" action=\"default.asp\">\r\n"
				+ "\t\t<table border=\"0\" cellspacing=\"0\">\r\n"
				+ "\t\t\t<input type=\"hidden\" name=\"ixWikiPage\" value=\"");
			__Global.__Current.Response.Write(oWP.ixWikiPage);
			__Global.__Current.Response.Write("\" />\r\n"
				+ "\t\t\t<input type=\"hidden\" name=\"ixWiki\" value=\"");
			__Global.__Current.Response.Write(oWP.ixWiki);
			__Global.__Current.Response.Write("\" />\r\n"
				+ "\t\t\t<input type=\"hidden\" name=\"bOrphansOnly\" value=\"1\" />\r\n"
				+ "\t\t\t");
			__Global.__Current.Response.Write(__Global.__Current.ProtectedFormPre("preDeleteWikiPage"));
			__Global.__Current.Response.Write("\r\n"
				+ "\t\t\t<tbody>\r\n"
				+ "\t\t\t");
			__Global.__Current.DlgYesNo();
			__Global.__Current.Response.Write("\r\n"
				+ "\t\t\t</tbody>\r\n"
				+ "\t\t</table>\r\n"
				+ "\t\t</form>\r\n"
				+ "\t\t");
		}

		/// <summary>
		/// Runs a search in one wiki and shows the outcome inside its root page through
		/// ViewNonArticleWikiPage. It returns with no output if the wiki fails to load or the
		/// viewer cannot read it. When SearchArticles reports no success, an empty search string
		/// gets the search-error message and anything else the no-articles message; a null string
		/// is not equal to "", so it gets the latter.
		/// </summary>
		internal static void SearchWiki(int ixWiki, string sSearchFor)
		{
			CWiki oWiki;
			string sMsg;
			CWikiPage oWikiPage;

            oWiki = new CWiki();

			if(!oWiki.Load(ixWiki))
			{
				return;
			}

			if(!oWiki.CanRead())
			{
				return;
			}

			sMsg = "";

			oWikiPage = new CWikiPage();

			// The search runs from the root page object. ShowArticleList walks results of this
			// kind with MoveNextSearch.
			oWikiPage.Load(oWiki.ixWikiPageRoot);

			if(oWikiPage.SearchArticles(sSearchFor))
			{
				__Global.__Current.ViewNonArticleWikiPage(oWikiPage, true);
			}
			else
			{
				//"Empty Search"
				if(sSearchFor == "")
				{
					sMsg = __Global.__Current.FB_SEARCH_ERROR;
				}
				
				//"No Results"
				if(Strings.Len(sMsg) == 0)
				{
					sMsg = __Global.__Current.FB_NO_ARTICLES_FOUND;
				}
				
				__Global.__Current.ViewNonArticleWikiPage(oWikiPage, true, sMsg);

			}

		}

		/// <summary>
		/// Writes search hits as an unordered list, one RenderWikiPageListItem per result. It
		/// advances with MoveNextSearch, the cursor over search results, so a page with no results
		/// produces an empty list.
		/// </summary>
		[Picture]
		internal static void ShowArticleList(CWikiPage wikiPage) {
			__Global.__Current.Response.Write("<ul class=\"wikiArticleList\">");
			while(wikiPage.MoveNextSearch()) {
				CWikiPage.RenderWikiPageListItem(wikiPage);
			}
			__Global.__Current.Response.Write("</ul>");
		}

		/// <summary>
		/// Writes a GET form to default.asp that sends ixWiki, pg=pgSearchWiki and the query as
		/// qWiki. The text field is prefilled with the current request's cleaned qWiki value and
		/// carries FB_SEARCH_THIS_WIKI in its data-sDefaultText attribute.
		/// </summary>
		[Picture]
		internal static void WikiSearchBox(int ixWiki)
		{
			__Global.__Current.Response.Write("<form method=\"get\" action=\"default.asp\" class=\"noBorder\">");
			__Global.__Current.Response.Write("<input type=\"hidden\" name=\"ixWiki\" value=\"");
			__Global.__Current.Response.Write(ixWiki);
			__Global.__Current.Response.Write("\" />");
			__Global.__Current.Response.Write("<input type=\"hidden\" name=\"pg\" value=\"pgSearchWiki\" />");

			__Global.__Current.Response.Write("<input type=\"text\" name=\"qWiki\" class=\"dlgText wiki-page-search-field\" id=\"wikiSearchFor\" data-sDefaultText=\"");

			__Global.__Current.Response.Write(__Global.__Current.FB_SEARCH_THIS_WIKI);
			__Global.__Current.Response.Write("\" value=\"");
			__Global.__Current.Response.Write(__Global.__Current.UnicodeClean(__Global.__Current.Request["qWiki"]));

			__Global.__Current.Response.Write("\"/><span>&nbsp;</span><input type=\"submit\" value=\"");

			__Global.__Current.Response.Write(__Global.__Current.FB_OK);
			__Global.__Current.Response.Write("\" class=\"skinnyButton wiki-page-search-button\" /><span>&nbsp;</span>");

			__Global.__Current.Response.Write("</form>");
		}

	}
}
