/*
 * Renders the admin pages for wiki templates, saves template edits, and dispatches wiki page
 * requests, writing HTML directly to Response. ShowTemplateList writes one table row per template
 * through PrintTemplateListItem. ShowTemplate settles which revision to show and hands off to
 * ShowEditTemplate or the history view; the edit form posts back to SaveTemplateFromRequest, which
 * commits directly or merges against a newer stored revision. The error fields errMain, errName
 * and errConflict are shared state: saving sets them, and ShowTemplate reads them to redisplay the
 * submitted values and warnings. ShowWikiPage first narrows the requested command to what the
 * user's read and write rights allow, then picks a view.
 */
using System.Collections;
using Wasabi.Runtime;
using ObdaLor.DrataRa.UI;

namespace ObdaLor.DrataRa {
	internal partial class __Global : Wasabi.Runtime.GlobalBase {
		public CTemplate oTemplate;
		/// <summary>
		/// Created fresh on each SaveTemplateFromRequest call; it wraps the multipart upload
		/// request, so the form's buttons are read through FormInput rather than the plain request.
		/// </summary>
		public CRequestWrapper g_CReqWrap;
		/// <summary>
		/// Backing value for WikiEditor; the separate flag records whether it has been created.
		/// </summary>
		private CWikiEditor __WikiEditor_editor;
		private bool __WikiEditor_editor_inited;
		/// <summary>
		/// Text written into the pages. FB_SAVE_AND_CLOSE is also compared with the submitted OK
		/// button value to choose where to redirect after a save.
		/// </summary>
		public string FB_ATTACHMENTS;
		public string FB_CHANGE_HEADER;
		public string FB_CONFIGURE;
		public string FB_CONTENT;
		public string FB_COPY;
		public string FB_COULD_NOT_FIND_WIKI;
		public string FB_CREATE_NEW_TEMPLATE;
		public string FB_CSS;
		public string FB_DEFAULT_CHANGED;
		public string FB_DEFAULT_NOT_CHANGED;
		public string FB_DELETE_TEMPLATE;
		public string FB_EDIT_TEMPLATE;
		public string FB_HTML;
		public string FB_IN_USE;
		public string FB_LEARN_MORE_LINK;
		public string FB_NEW_TEMPLATE;
		public string FB_NO_WIKIPAGE;
		public string FB_RESOLVE_CONFLICTS;
		public string FB_SAVE_AND_CLOSE;
		public string FB_SURE_DELETE_TEMPLATE;
		public string FB_TEMPLATE;
		public string FB_TEMPLATE_ATTACHMENT_INSTRUCTIONS;
		public string FB_TEMPLATE_COMMENT_NOTE;
		public string FB_TEMPLATE_CONFLICT;
		public string FB_TEMPLATE_CSS_INSTRUCTIONS;
		public string FB_TEMPLATE_HISTORY;
		public string FB_TEMPLATE_HTML_FORBIDDEN_TAGS;
		public string FB_TEMPLATE_HTML_INSTRUCTIONS;
		public string FB_TEMPLATE_NOTE;
		public string FB_TEMPLATE_SAVED;
		public string FB_TEMPLATES;
		public string FB_VARIABLE;
		public string FB_WHAT_DID_YOU_CHANGE;
		public string FB_WIKI_ACCESS_DENIED;
		public string FB_WIKI_REVISION_LOAD_FAILURE;

		/// <summary>
		/// Requires Wiki ACL level 3 through AssertAny; without it the method returns having
		/// written nothing.
		/// </summary>
		internal void ShowTemplateList() {
			if (!GetSecurityToken().AssertAny(ACLSection.Wiki, 3)) {
				return;
			}

			// Used as a cursor: ListNow fills it sorted by Template.sTemplate, and each MoveNext
			// advances to the next row to print.
			CTemplate oList = new CTemplate(null);
			// Read once so every row can compare its own id with it when deciding which default
			// radio to check.
			int ixDefault = CTemplate.GetDefaultIxTemplate();

			Response.Write("<p class=\"headline\">");
			Response.Write(FB_TEMPLATES);
			Response.Write("</p>");
			Response.Write(InsertURL(FB_TEMPLATE_NOTE, "default.asp?pg=pgListWikis"));
			Response.Write("<br /><br />");
			if (Strings.Len(errMain) > 0) {
				BugTip(FB_WARNING_HEADLINE, errMain, true);
			}
			Response.Write("<table class=\"biglist\" cellspacing=\"0\">");
			Response.Write("<thead><tr>");
			Response.Write("<th>");
			Response.Write(FB_CONFIGURE);
			Response.Write("</th><th>");
			Response.Write(FB_COPY);
			Response.Write("</th><th>");
			Response.Write(FB_DELETE);
			Response.Write("</th><th>");
			Response.Write(FB_DEFAULT);
			Response.Write("</th><th>");
			Response.Write(FB_TEMPLATE);
			Response.Write("</th><th>");
			Response.Write(FB_IN_USE);
			Response.Write("</th>");
			Response.Write("</tr></thead><tbody>");

			oList.ListNow(null, "Template.sTemplate", null, null, null);
			while (oList.MoveNext()) {
				PrintTemplateListItem(oList, ixDefault);
			}

			// The footer link passes ixTemplate=-1, the id ShowTemplate uses for a template that
			// does not exist yet.
			Response.Write("<tr class=\"");
			Response.Write(ZebraFooterClass());
			Response.Write("\">\r\n\t\t<th align=\"left\">\r\n\t\t\t");
			NewIcon("default.asp?pg=pgEditTemplate&amp;ixTemplate=-1");
			Response.Write("\r\n\t\t</th>\r\n\t\t<th colspan=\"5\" align=\"left\">\r\n\t\t\t<a href=\"default.asp?pg=pgEditTemplate&amp;ixTemplate=-1\">");
			Response.Write(FB_CREATE_NEW_TEMPLATE);
			Response.Write("</a>\r\n\t\t</th>\r\n\t</tr>");
			Response.Write("</tbody></table>");
			// When a default radio changes, the script posts preSetDefaultTemplate with that row's
			// data-ixTemplate. A reply with no sError element shows the changed message; otherwise
			// it shows the not-changed message. In Internet Explorer, clicks blur and refocus the
			// radio so the change event fires.
			Response.Write("<script type='text/javascript'>\r\n\t$(document).ready(function() {\r\n\t\t$(\".defaultTemplateButton\").change(function() {\r\n\t\t\tInfo.hide();\r\n\t\t\tvar ixTemplate = $(this).attr(\"data-ixTemplate\");\r\n\t\t\t$.post(sDefaultURI,\r\n\t\t\t{\r\n\t\t\t\tfAlaCarte: 1,\r\n\t\t\t\tpre: \"preSetDefaultTemplate\",\r\n\t\t\t\tixTemplate: ixTemplate\r\n\t\t\t},\r\n\t\t\tfunction(jXML) {\r\n\t\t\t\tif($(\"sError\", jXML).length === 0) {\r\n\t\t\t\t\tInfo.showBriefly(\"");
			Response.Write(FB_DEFAULT_CHANGED);
			Response.Write("\");\r\n\t\t\t\t} else {\r\n\t\t\t\t\tInfo.showBriefly(\"");
			Response.Write(FB_DEFAULT_NOT_CHANGED);
			Response.Write("\");\r\n\t\t\t\t}\r\n\t\t\t});\r\n\t\t});\r\n\t\t\r\n\t\t// IE doesn't fire the change event until a blur happens: http://notes.example/2009/03/24/jQueryIE\r\n\t\tif($.browser.msie) {\r\n\t\t\t$(\".defaultTemplateButton\").click(function() {\r\n\t\t\t\tthis.blur();\r\n\t\t\t\tthis.focus();\r\n\t\t\t});\r\n\t\t}\r\n\t});\r\n\t</script>");
		}

		/// <summary>
		/// Writes six cells in the same order as ShowTemplateList's header. A cell whose action is
		/// not allowed gets a blank placeholder so the columns stay aligned. Editing needs template
		/// admin rights and a writable template. Copying needs admin. Deleting needs admin, a
		/// writable template, and no current use.
		/// </summary>
		internal void PrintTemplateListItem(CTemplate oTemplate, int ixDefault) {
			bool fTemplateAdmin = IsTemplateAdmin(oTemplate.ixTemplate, null);
			bool fInUse = oTemplate.InUse();
			bool fWritable = !oTemplate.fReadOnly;

			Response.Write("<tr ");
			Response.Write(ZebraClass(null));
			Response.Write(">");

			if (fTemplateAdmin && fWritable) {
				Response.Write("<td>");
				EditIcon("default.asp?pg=pgEditTemplate&amp;ixTemplate=" + oTemplate.ixTemplate, null);
				Response.Write("</td>");
			} else {
				Response.Write("<td>&nbsp;</td>");
			}

			if (IsAdmin(null)) {
				Response.Write("<td>");
				CopyIcon("default.asp?pg=pgCopyTemplate&amp;ixTemplate=" + oTemplate.ixTemplate, FB_COPY);
				Response.Write("</td>");
			} else {
				Response.Write("<td>&nbsp;</td>");
			}

			if (IsAdmin(null) && fWritable && !fInUse) {
				Response.Write("<td>");
				DeleteIcon("default.asp?pg=pgDeleteTemplate&amp;ixTemplate=" + oTemplate.ixTemplate);
				Response.Write("</td>");
			} else {
				Response.Write("<td>&nbsp;</td>");
			}

			if (IsAdmin(null)) {
				// All radios share one name, so the browser keeps only one checked. The checked
				// one is the template whose id equals ixDefault.
				Response.Write("<td><input type=\"radio\" name=\"defaultTemplateButton\" class=\"defaultTemplateButton\" data-ixTemplate=\"");
				Response.Write(oTemplate.ixTemplate);
				Response.Write("\" ");
				Response.Write(oTemplate.ixTemplate == ixDefault ? "checked=\"checked\"" : "");
				Response.Write(" /></td>");
			} else {
				Response.Write("<td>&nbsp;</td>");
			}

			Response.Write("<td>");
			// The name is a link only when the edit icon is also shown, so read-only templates and
			// non-admins get plain text.
			if (fTemplateAdmin && fWritable) {
				Response.Write("<a href=\"default.asp?pg=pgEditTemplate&amp;ixTemplate=");
				Response.Write(oTemplate.ixTemplate);
				Response.Write("\">");
				Response.Write(UnicodeClean(oTemplate.sTemplate));
				Response.Write("</a>");
			} else {
				Response.Write(UnicodeClean(oTemplate.sTemplate));
			}
			Response.Write("</td>");
			Response.Write("<td>");
			Response.Write(sIif(fInUse, FB_YES, FB_NO));
			Response.Write("</td>");
			Response.Write("</tr>");
		}

		/// <summary>
		/// Takes the template id from g_ixTemplate and the revision from the request. A null body
		/// override becomes an empty string.
		/// </summary>
		internal void HandleTemplateRequest(string sCommand, string sBodyOverride = null) {
			if (sBodyOverride == null) {
				sBodyOverride = "";
			}
			int nRevision = GlobalIntRequest("nRevision");
			ShowTemplate(g_ixTemplate, nRevision, sCommand, sBodyOverride);
		}

		internal void ShowTemplate(int ixTemplate, int nRevisionRequest, string sCommand, string sBodyOverride = null) {
			if (sBodyOverride == null) {
				sBodyOverride = "";
			}
			// Any id below 1 is treated as -1, the new-template case.
			if (ixTemplate < 1) {
				ixTemplate = -1;
			}
			if (!IsTemplateAdmin(ixTemplate, null)) {
				Response.Redirect("default.asp?pg=pgListTemplates");
				return;
			}
			// Any command other than "history" is handled as "edit".
			if (sCommand != "history") {
				sCommand = "edit";
			}

			CTemplate oTpl = new CTemplate(null);
			oTpl.Load(ixTemplate);
			if (oTpl.fDeleted || oTpl.fReadOnly) {
				Response.Redirect("default.asp?pg=pgListTemplates");
				return;
			}

			// Clamps the requested revision to the range 1 to the latest revision. With latest 5:
			// a request of 0 becomes 5, a request of 9 becomes 5, and a request of 3 stays 3.
			if (!OurIsNumeric(nRevisionRequest)) {
				nRevisionRequest = oTpl.nRevision;
			}
			if (nRevisionRequest < 1) {
				nRevisionRequest = oTpl.nRevision;
			}
			if (oTpl.nRevision < nRevisionRequest) {
				nRevisionRequest = oTpl.nRevision;
			}

			// fNew is true when Load found no template. In that case the headline and revision
			// handling treat the page as a new template.
			bool fNew = !oTpl.fLoaded;
			// Captured before any older revision is loaded, so the form posts the latest revision.
			// SaveTemplateFromRequest compares against this value to detect edits saved in the
			// meantime.
			int nRevisionLatest = oTpl.nRevision;
			if (!fNew && sCommand != "history") {
				if (oTpl.nRevision > nRevisionRequest) {
					oTpl.LoadOldRevision(nRevisionRequest);
				}
			}
			if (!oTpl.fLoaded) {
				oTpl.SetSafeName(null);
			}

			// After a merge conflict, the conflicting text passed in replaces the stored body.
			// Otherwise a general warning is shown, or, after a save redirect with fSaved=1, a
			// brief saved notice.
			if (Strings.Len(errConflict) > 0 && Strings.Len(sBodyOverride) > 0) {
				BugTip(FB_RESOLVE_CONFLICTS, errConflict, true);
				oTpl.sBody = sBodyOverride;
			} else if (Strings.Len(errMain) > 0) {
				BugTip(FB_WARNING_HEADLINE, errMain, true);
			} else if (GlobalIntRequest("fSaved") == 1) {
				ShowJSInfo(FB_TEMPLATE_SAVED);
			}

			string sHtml = oTpl.Html;
			string sCss = oTpl.Css;
			string sComment = "";
			// When a name or general error exists, the submitted name, HTML, CSS and comment are
			// shown instead of the stored ones, so the user's input is not lost.
			if (Strings.Len(errName + errMain) > 0) {
				oTpl.sTemplate = GlobalRequest("sTemplate");
				sHtml = GlobalRequest("sHtml");
				sCss = GlobalRequest("sCss");
				sComment = GlobalRequest("sComment");
			}

			string sFormPre = "";
			// Only edit mode gets a protected save action. History mode writes no form at all.
			if (sCommand == "edit") {
				sFormPre = EncodedProtectedUrlPre("preSaveTemplate");
			}

			string sHeadline;
			if (sCommand == "history") {
				sHeadline = FB_TEMPLATE_HISTORY;
			} else if (fNew) {
				sHeadline = FB_NEW_TEMPLATE;
			} else {
				sHeadline = FB_EDIT_TEMPLATE;
			}

			Response.Write("<p class=\"headline\">");
			Response.Write(sHeadline);
			Response.Write("</p>");
			if (sCommand != "history") {
				Response.Write("<form method=\"POST\" action=\"default.asp?");
				Response.Write(sFormPre);
				Response.Write("\" style=\"display:inline;\" name=\"formWithTemplate\" enctype=\"multipart/form-data\">");
			}
			// These hidden fields are written in both modes. SaveTemplateFromRequest reads
			// ixTemplate and nRevisionLatest from them.
			Response.Write("<input type=\"hidden\" id=\"ixTemplate\" name=\"ixTemplate\" value=\"");
			Response.Write(oTpl.ixTemplate);
			Response.Write("\"/>");
			Response.Write("<input type=\"hidden\" id=\"nRevisionLatest\" name=\"nRevisionLatest\" value=\"");
			Response.Write(nRevisionLatest);
			Response.Write("\"/>");
			if (sCommand == "history") {
				Response.Write("<h1 style=\"display:inline;\">");
				Response.Write(UnicodeClean(oTpl.sTemplate));
				Response.Write("</h1>");
				ShowHistoryOf(oTpl, false);
			} else {
				ShowEditTemplate(oTpl.ixTemplate, oTpl.sTemplate, sHtml, sCss, sComment);
			}
			if (sCommand != "history") {
				Response.Write("</form>");
			}
		}

		/// <summary>
		/// Wraps the variable name in dollar signs, so a variable named Title is shown as $Title$.
		/// Both the name and the description are passed through UnicodeClean.
		/// </summary>
		internal void TemplateVariableRow(string sVariable, string sContent) {
			Response.Write("\r\n\t<tr>\r\n\t\t<td class=\"bold\">$");
			Response.Write(UnicodeClean(sVariable));
			Response.Write("$</td>\r\n\t\t<td>");
			Response.Write(UnicodeClean(sContent));
			Response.Write("</td>\r\n\t</tr>\r\n");
		}

		/// <summary>
		/// The input names sTemplate, sHtml, sCss and sComment are the same keys ShowTemplate reads
		/// back from the request when redisplaying after an error.
		/// </summary>
		internal void ShowEditTemplate(int ixTemplate, string sTemplate, string sHtml, string sCss, string sComment) {
			Response.Write("\r\n\t<table cellspacing=\"0\" width=\"100%\">\r\n\t<tbody><tr><td style=\"padding:5px;\">\r\n\t");
			DlgBegin("");
			Response.Write("\r\n\r\n\t");
			DlgItemBegin(FB_TEMPLATE + ":", null, null, null, null, null);
			Response.Write("\r\n\t\t<input type=\"text\" size=\"30\" maxlength=\"128\" class=\"dlgText ");
			Response.Write(DlgEditBorderClass(errName));
			Response.Write("\" name=\"sTemplate\" id=\"sTemplate\" value=\"");
			Response.Write(UnicodeClean(sTemplate));
			Response.Write("\" />\r\n\t\t");
			DlgEditError(errName);
			Response.Write("\r\n\t");
			DlgItemEnd();
			Response.Write("\r\n\r\n\t");
			DlgItemBeginWithWidth(FB_HTML + ":", "100%");
			Response.Write("\r\n\t<textarea name=\"sHtml\" rows=\"16\" style=\"width:98%\">");
			Response.Write(UnicodeCleanTextArea(sHtml));
			Response.Write("</textarea><br/>\r\n\t");
			// The learn-more link toggles the hidden variable table below it and also toggles
			// visibility of the link's own parent element.
			string sInstructions = Swap1(FB_TEMPLATE_HTML_INSTRUCTIONS, FB_TEMPLATE_HTML_FORBIDDEN_TAGS) + "<br/><span>" + FB_LEARN_MORE_LINK + "</span>";
			Response.Write("\r\n\t");
			DlgInstructions(InsertJSURL(sInstructions, "javascript: void 0;", "onclick=\"toggleVisibleById('idTemplateHtmlDetails');toggleVisible(this.parentNode);\""), null);
			Response.Write("\r\n\t<div id=\"idTemplateHtmlDetails\" style=\"display:none;\"><br/>\r\n\t\t<table class=\"biglist\">\r\n\t\t\t<tr>\r\n\t\t\t\t<th>");
			Response.Write(FB_VARIABLE);
			Response.Write("</th>\r\n\t\t\t\t<th>");
			Response.Write(FB_CONTENT);
			Response.Write("</th>\r\n\t\t\t</tr>\r\n\t\t\t");

			// Builds the variable reference table. Each built-in placeholder is listed under the
			// last entry of its alias array; for aliases ["a", "b"], the row shows b. Plugin
			// placeholders are then added by sId and overwrite a built-in entry with the same key.
			// The keys are sorted before the rows are written.
			CTemplate oPlaceholders = new CTemplate(null);
			WasabiDictionary<string> dictVariables = new WasabiDictionary<string>();
			foreach (string sKey in (IEnumerable)oPlaceholders.DictPlaceholderAliases.Keys()) {
				string sDescription = oPlaceholders.DictPlaceholderDescriptions[sKey];
				string[] rgAliases = oPlaceholders.DictPlaceholderAliases[sKey];
				string sAlias = rgAliases[rgAliases.Length - 1];
				dictVariables[sAlias] = sDescription;
			}
			foreach (CWikiTemplatePlaceholder oPlaceholder in (IEnumerable)oPlaceholders.PluginTemplatePlaceholders.Items()) {
				dictVariables[oPlaceholder.sId] = oPlaceholder.sDescription;
			}
			foreach (string sKey in (IEnumerable)ObdaLor.Core.Arrays.SortString(dictVariables.Keys())) {
				string sDescription = dictVariables[sKey];
				TemplateVariableRow(sKey, sDescription);
			}

			Response.Write("\r\n\t\t</table>\r\n\t</div>\r\n\t");
			DlgItemEnd();
			Response.Write("\r\n\t\r\n\t");
			DlgItemBeginWithWidth(FB_CSS + ":", "100%");
			Response.Write("\r\n\t<textarea name=\"sCss\" rows=\"16\" style=\"width:98%\">");
			Response.Write(UnicodeCleanTextArea(sCss));
			Response.Write("</textarea><br/>\r\n\t");
			DlgInstructions(FB_TEMPLATE_CSS_INSTRUCTIONS + "<br/>", null);
			Response.Write("\r\n\t");
			DlgItemEnd();
			Response.Write("\r\n\r\n\t");
			DlgListOfAttachments(ixTemplate, "ixTemplate", FB_ATTACHMENTS, Swap1(FB_TEMPLATE_ATTACHMENT_INSTRUCTIONS, CopyLinkText()), "pgEditTemplate", true);
			Response.Write("\r\n\r\n\t");
			DlgItemBegin(FB_CHANGE_HEADER + ":", null, null, null, null, null);
			Response.Write("\r\n\t<input type=\"text\" class=\"dlgText\" name=\"sComment\" id=\"sComment\" maxlength=\"250\" size=\"60\" value=\"");
			Response.Write(UnicodeClean(sComment));
			Response.Write("\"/>\r\n\t");
			DlgInstructions(FB_WHAT_DID_YOU_CHANGE + "<br/>" + FB_TEMPLATE_COMMENT_NOTE, null);
			Response.Write("\r\n\t");
			DlgItemEnd();
			Response.Write("\r\n\r\n\t");
			DlgSaveCloseCancel();
			Response.Write("\r\n\t");
			DlgEnd();
			Response.Write("\r\n\t</td></tr></tbody></table>\r\n\t");
			// Points oFocusStart at the template name field.
			Response.Write("\r\n\t<script language=\"JavaScript\" type=\"text/javascript\">\r\n\t<!--\r\n\t\tvar oFocusStart = elById('sTemplate');\r\n\t//-->\r\n\t</script>\r\n\r\n\t");
		}

		/// <summary>
		/// Requires the same Wiki ACL level 3 check as the list page.
		/// </summary>
		internal void SaveTemplateFromRequest(ref string pg) {
			if (!GetSecurityToken().AssertAny(ACLSection.Wiki, 3)) {
				return;
			}

			CAttachment oAttachment = null;
			g_CReqWrap = new CRequestWrapper();
			g_CReqWrap.MBRequest = PrepareFileUpload(GetTempUploadDirectory(null), null);
			// Attempts the File1 upload. A failed upload stores its error in errMain, which later
			// blocks the save from counting as successful.
			if (g_CReqWrap.MBRequest.Upload("File1")) {
				if (g_CReqWrap.MBRequest.UploadSuccessful) {
					oAttachment = new CAttachment();
					if (Strings.Len(g_CReqWrap.MBRequest.AbsolutePathToUploadedFile) > 0) {
						oAttachment.BuildFromUploadedFile(g_CReqWrap.MBRequest.AbsolutePathToUploadedFile);
					}
				} else {
					errMain = g_CReqWrap.MBRequest.LastError;
				}
			}

			bool fSaved = false;
			// The Cancel button skips saving and returns to the template list.
			if (g_CReqWrap.FormInput("OK") != FB_CANCEL) {
				int ixTemplate = GlobalIntRequest("ixTemplate");
				int nRevisionLatest = GlobalIntRequest("nRevisionLatest");
				CTemplate oTpl = new CTemplate(null);
				oTpl.Load(ixTemplate);
				if (oTpl.fDeleted || oTpl.fReadOnly) {
					return;
				}
				// Overlays the submitted fields onto the loaded template before the revision
				// check.
				oTpl.BuildFromRequest();
				// If the revision the editor started from is at least the template's current
				// revision, the template is committed as is. Otherwise the edits are merged: a
				// form started at revision 4 against current revision 6 is merged into g_sResult.
				// If no conflicts are found, the merged body is committed; if conflicts are found,
				// errConflict is set and nothing is committed.
				if (nRevisionLatest >= oTpl.nRevision) {
					fSaved = oTpl.Commit();
					ixTemplate = oTpl.ixTemplate;
				} else {
					g_sResult = oTpl.sBody;
					CDiffEngine oDiff = new CDiffEngine();
					if (!oDiff.MergeDetectConflictsTemplate(oTpl.ixTemplate, nRevisionLatest, oTpl.nRevision, ref g_sResult)) {
						oTpl.sBody = g_sResult;
						fSaved = oTpl.Commit();
					} else {
						errConflict = FB_TEMPLATE_CONFLICT;
					}
				}

				// A non-empty errMain, for example from a failed upload, makes fSaved false even
				// after a successful Commit. The edit page is then shown again and the uploaded
				// file is removed.
				fSaved = fSaved && Strings.Len(errMain) == 0;
				if (fSaved) {
					if (oAttachment != null) {
						// The attachment is linked only if it received a positive id.
						if (oAttachment.ixAttachment > 0) {
							oAttachment.AddTemplateReference(ixTemplate);
						}
					}
					// Save and Close goes back to the list. Other saves reload the editor with
					// fSaved=1 and the id, which a new template only has once Commit has run.
					if (g_CReqWrap.FormInput("OK") == FB_SAVE_AND_CLOSE) {
						Response.Redirect("default.asp?pg=pgListTemplates");
					} else {
						Response.Redirect("default.asp?pg=pgEditTemplate&fSaved=1&ixTemplate=" + ixTemplate);
					}
				} else {
					// Changing pg makes the caller render the edit page, and g_ixTemplate tells
					// HandleTemplateRequest which template to show.
					pg = "pgEditTemplate";
				}
				g_ixTemplate = ixTemplate;
			} else {
				Response.Redirect("default.asp?pg=pgListTemplates");
			}

			// Removes the uploaded file whenever the template was not saved, so it is not left
			// behind without a reference.
			if (!fSaved) {
				if (oAttachment != null) {
					oAttachment.DeleteFile();
				}
			}
		}

		/// <summary>
		/// Returns without output if the id is not numeric, the user is not a template admin, the
		/// template fails to load, or it is read-only. Otherwise it writes a yes/no form that posts
		/// preDeleteTemplate with pgBack set to the template list.
		/// </summary>
		internal void ConfirmDeleteTemplate(int ixTemplate) {
			if (!OurIsNumeric(ixTemplate)) {
				return;
			}
			if (!IsTemplateAdmin(ixTemplate, null)) {
				return;
			}
			CTemplate oTpl = new CTemplate(null);
			if (!oTpl.Load(ixTemplate)) {
				return;
			}
			if (oTpl.fReadOnly) {
				return;
			}

			Response.Write("\r\n\t<p class=\"headline\">");
			Response.Write(FB_DELETE_TEMPLATE);
			Response.Write("</p>\r\n\t<p>");
			Response.Write(Swap1(FB_SURE_DELETE_TEMPLATE, UnicodeClean(oTpl.sTemplate)));
			Response.Write("</p>\r\n\t<form method=\"POST\" action=\"default.asp\">\r\n\t<table border=\"0\" cellspacing=\"0\">\r\n\t\t<input type=\"hidden\" name=\"ixTemplate\" value=\"");
			Response.Write(oTpl.ixTemplate);
			Response.Write("\" />\r\n\t\t<input type=\"hidden\" name=\"pgBack\" value=\"pgListTemplates\" />\r\n\t\t");
			Response.Write(ProtectedFormPre("preDeleteTemplate"));
			Response.Write("\r\n\t\t<tbody>\r\n\t\t");
			DlgYesNo();
			Response.Write("\r\n\t\t</tbody>\r\n\t</table>\r\n\t</form>\r\n\t");
		}

		/// <summary>
		/// Applies the same admin, load and read-only checks as deletion before handing the
		/// revision pair to ShowSourceDiff.
		/// </summary>
		internal void ShowTemplateDiff(int ixTemplate, int nRevision1, int nRevision2) {
			if (!IsTemplateAdmin(ixTemplate, null)) {
				return;
			}
			CTemplate oTpl = new CTemplate(null);
			if (!oTpl.Load(ixTemplate)) {
				return;
			}
			if (oTpl.fReadOnly) {
				return;
			}
			ShowSourceDiff(ixTemplate, nRevision1, nRevision2, false);
		}

		/// <summary>
		/// Returns false when any check fails or the template is deleted; otherwise it returns the
		/// result of SetDefault.
		/// </summary>
		internal bool SetDefaultTemplate(int ixTemplate) {
			if (!OurIsNumeric(ixTemplate)) {
				return false;
			}
			if (!IsTemplateAdmin(ixTemplate, null)) {
				return false;
			}
			CTemplate oTpl = new CTemplate(null);
			if (!oTpl.Load(ixTemplate)) {
				return false;
			}
			if (oTpl.fDeleted) {
				return false;
			}
			return oTpl.SetDefault();
		}

		/// <summary>
		/// CopyInternal returns the new copy, and the redirect opens that copy, not the original,
		/// for editing.
		/// </summary>
		internal void CopyTemplate(int ixTemplate) {
			if (!OurIsNumeric(ixTemplate)) {
				return;
			}
			if (!IsTemplateAdmin(ixTemplate, null)) {
				return;
			}
			CTemplate oTpl = new CTemplate(null);
			if (!oTpl.Load(ixTemplate)) {
				return;
			}
			oTpl = oTpl.CopyInternal();
			Response.Redirect("default.asp?pg=pgEditTemplate&ixTemplate=" + oTpl.ixTemplate);
		}

		internal void editTemplate_was() {
		}

		/// <summary>
		/// Creates the editor on first call and returns the same instance afterwards.
		/// </summary>
		internal CWikiEditor WikiEditor() {
			if (!__WikiEditor_editor_inited) {
				__WikiEditor_editor = new CWikiEditor();
				__WikiEditor_editor_inited = true;
			}
			return __WikiEditor_editor;
		}

		internal void editWiki_was() {
		}

		/// <summary>
		/// nRevision and fConfirmed come from the request; fConfirmed is true only when it equals
		/// 1. If no page id is set, only the could-not-find message is written.
		/// </summary>
		internal void HandleWikiPageRequest(string sCommand) {
			int nRevision = IntRequest("nRevision", null);
			bool fConfirmed = IntRequest("fConfirmed", null) == 1;
			if (Strings.Len(g_ixWikiPage) > 0) {
				ShowWikiPage(g_ixWikiPage, nRevision, sCommand, fConfirmed);
			} else {
				Response.Write(FB_COULD_NOT_FIND_WIKI);
			}
		}

		internal void ShowWikiPage(int ixWikiPage, int nRevision, string sCommand, bool fConfirmed) {
			CWikiPage oPage = LoadWikiPage(ixWikiPage, false, sCommand == "edit" || sCommand == "history", null);
			bool fCanRead = oPage.CanRead();
			bool fCanWrite = oPage.CanWrite();

			// Narrows the command in order. An unknown command becomes view. A user who cannot
			// write always gets view. Info falls back to history when UseInfoPage is off.
			if (sCommand != "view" && sCommand != "history" && sCommand != "edit" && sCommand != "info" && sCommand != "restoreRevision") {
				sCommand = "view";
			}
			if (!fCanWrite) {
				sCommand = "view";
			}
			if (sCommand == "info" && !UseInfoPage()) {
				sCommand = "history";
			}

			// Editing a revision other than the current one redirects to a read-only view of that
			// revision.
			if (sCommand == "edit" && nRevision > 0 && nRevision != oPage.nRevision) {
				Response.Redirect("default.asp?pg=pgWiki&ixWikiPage=" + ixWikiPage + "&command=view&nRevision=" + nRevision);
			}

			if (sCommand == "edit" && fCanWrite) {
				EditWikiPage(oPage, nRevision);
				oPage.RecordView();
			} else if (sCommand == "history" && fCanWrite) {
				// History and info output is captured through PictureOf and then wrapped in the
				// page's template with the matching render type.
				WrapWithTemplate(oPage, Response.PictureOf<CWikiPage>(new Wasabi.Runtime.Functional.Sub<CWikiPage>(DoWikiHistory), oPage), WikiRenderType.History, false);
			} else if (sCommand == "info" && fCanWrite) {
				WrapWithTemplate(oPage, Response.PictureOf<CWikiPage>(new Wasabi.Runtime.Functional.Sub<CWikiPage>(ShowWikiInfo), oPage), WikiRenderType.Info, false);
			} else if (sCommand == "view" && fCanRead) {
				// With no nRevision in the query string, the current article is shown.
				if (Strings.Len(Request["nRevision"]) == 0) {
					ViewArticleWikiPage(oPage, null);
					return;
				}
				int nRevisionLatest = oPage.nRevision;
				// Out-of-range revisions redirect to the latest one; with latest 7, a request for
				// 9 goes to 7.
				if (nRevision <= 0 || nRevision > nRevisionLatest) {
					Response.Redirect("default.asp?pg=pgWiki&ixWikiPage=" + ixWikiPage + "&command=view&nRevision=" + nRevisionLatest);
					return;
				}
				CRevision oRevision = new CRevision();
				// Both the revision record and the page's old content must load. If either fails,
				// an error is recorded with the ids and a stack trace.
				if (oRevision.LoadByNRevision(ixWikiPage, nRevision, null) && oPage.LoadOldRevision(nRevision)) {
					RevisionViewHeader(ixWikiPage, nRevision, nRevisionLatest, oRevision.dt);
					ViewArticleWikiPage(oPage, nRevision);
				} else {
					string sDetails = string.Format("<pre>ixWikiPage={1}{0}nRevision={2}{0}{3}</pre>",
						Strings.vbLf,
						ixWikiPage,
						nRevision,
						UnicodeClean(new System.Diagnostics.StackTrace(true).ToString()));
					PageErrors.Add(FB_WIKI_REVISION_LOAD_FAILURE, sDetails, (CPlugin)null);
				}
			} else if (sCommand == "restoreRevision" && fCanWrite && nRevision > 0) {
				if (fConfirmed) {
					string sComment = Request["sComment"];
					if (Request["OK"] != FB_CANCEL) {
						oPage.CommitFromOldRevision(nRevision, sComment);
						Response.Redirect("default.asp?W" + ixWikiPage);
					} else {
						Response.Redirect("default.asp?W" + ixWikiPage + "&nRevision=" + nRevision);
					}
				} else {
					RestoreRevisionConfirmForm(ixWikiPage, nRevision);
				}
			} else if (IsAnyUser()) {
				if (oPage.fLoaded) {
					Response.Write(FB_WIKI_ACCESS_DENIED);
				} else {
					Response.Write(FB_NO_WIKIPAGE);
				}
			} else {
				MainMenu(null);
			}
		}
	}
}
