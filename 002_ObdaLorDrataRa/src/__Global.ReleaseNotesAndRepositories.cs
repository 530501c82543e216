/*
 * Builds the release-notes pages and the repository list by writing markup straight to Response.
 * ListReleaseNotes draws a picker form and then hands the comma-separated milestone ids to
 * ListReleaseNotesResults. That method loads each milestone, lists its resolved cases, and wraps
 * the rows in ListReleaseNotesTableStart and ListReleaseNotesTableEnd. The table end holds a
 * render form whose request parameters match those of ReleaseNotesHTML and ReleaseNotesExport,
 * which repeat the same per-milestone loop to produce a standalone HTML or XML document.
 * DoListRepositories writes an editable repository grid, and ListRepositoriesAlaCarte either wraps
 * that grid in an XML reply or reports field errors in its place.
 */
namespace ObdaLor.DrataRa {
   using System;
   using Wasabi.Runtime;
   using Wasabi.Runtime.ADO;
   using Wasabi.Runtime.Functional;

   partial class __Global {
      public const String msgContentDisposition = "Content-Disposition";

      /// <summary>
      /// Passed to DlgInstructions together with the sort-order text when the results table starts;
      /// that is its only use here.
      /// </summary>
      public const Int32 MAX_EMAIL_TO_DELETE_OVERFLOW = 500;

      /// <summary>
      /// DoListRepositories emits one nType_i entry per element and uses element 0 as the default
      /// type for a new repository, so the array must hold at least one element before that method
      /// runs.
      /// </summary>
      public RepositoryType[] rgRepositoryTypes;
      /// <summary>
      /// Labels, headings and messages for the release-note and repository pages. FB_NUM_REFERENCES
      /// is a template that Swap1 fills with a repository's case count.
      /// </summary>
      public String FB_ADVERT_IN_RELEASE_NOTES;
      public String FB_ALL_PROJECTS;
      public String FB_CASES_WITH_ANYTHING;
      public String FB_CASES_WITH_WORK_DONE;
      public String FB_CHOOSE_A_PROJECT;
      public String FB_CHOOSE_A_RELEASE;
      public String FB_CHOOSE_RELEASE_NOTE_STYLE;
      public String FB_CREATE_NEW_REPOSITORY;
      public String FB_EDIT_REPOSITORY;
      public String FB_NO_CASES_IN_RELEASE;
      public String FB_NUM_REFERENCES;
      public String FB_REFERENCED_BY;
      public String FB_RELEASE;
      public String FB_RELEASE_NOTE_GENERATE;
      public String FB_RELEASE_NOTE_RESULTS;
      public String FB_RELEASE_NOTE_SHOW_RESULTS;
      public String FB_RELEASE_NOTE_TITLE;
      public String FB_RELEASE_NOTE_UPDATE_RESULTS;
      public String FB_RELEASE_NOTES_INFO;
      public String FB_RELEASE_NOTES_SORT_ORDER;
      public String FB_REPOSITORY;
      public String FB_SELECT_AT_LEAST_ONE_MILESTONE;
      public String FB_STATUS;
      public String FB_TITLE;


      /// <summary>
      /// Streams an XML document with one bug element for each resolved case that has non-empty
      /// release notes, across every listed milestone that loads. If the id list fails
      /// IsNumberList, the method returns before any header or body is written.
      /// </summary>
      internal void ReleaseNotesExport(String srgsixFixFor, String sReleaseTitle, Int32 ixProject, Boolean fShowAnyStatus) {
         if (!IsNumberList(srgsixFixFor)) { return; }
         // The string is split on commas, so "12,15" gives the two ids 12 and 15, and each is
         // converted with CLng in the loop.
         String[] rgsixFixFor = Strings.Split(srgsixFixFor, ",");
         String sExportFilename = "ReleaseNotes.xml";
         CBugList cBugList = new CBugList();
         CBug cBug = new CBug();
         Response.ContentType = "text/xml";
         Response.Addheader(msgContentDisposition, "inline; filename=\"" + sExportFilename + "\"");

         Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
         Response.Write("\r\n" +
"	<ReleaseNotes>\r\n" +
"	<sReleaseTitle>" + EncXML(sReleaseTitle) + "</sReleaseTitle>\r\n" +
"	"
);
         foreach (String sixFixFor in rgsixFixFor) {
            Int32 ixFixFor = Conversion.CLng(sixFixFor);
            CFixFor cFixFor = new CFixFor();
            // An id whose milestone does not load is skipped without output, so it contributes no
            // bug elements.
            if (cFixFor.Load(ixFixFor)) {
               RecordSet rs = cBugList.ListResolvedByFixFor(ixFixFor, fShowAnyStatus);
               while (!(rs.EOF)) {
                  // NullToBlank turns a database null into an empty string so that the length test
                  // below can reject it.
                  String sReleaseNotes = NullToBlank(rs["sReleaseNotes"]);
                  // Rows with empty notes are dropped. An ixProject of -1 keeps every project;
                  // otherwise only rows with a matching ixProject pass, so with ixProject 3 a row
                  // from project 5 is skipped.
                  if (Strings.Len(sReleaseNotes) > 0 && (ixProject == -1 || ixProject == (Int32)rs["ixProject"].Value)) {
                     Response.Write(
"\r\n" +
"					<bug>\r\n" +
"					<ixBug>");
                        // The numeric id is written as is, while the category name, title and
                        // notes go through EncXML.
                        Response.Write((Int32)rs["ixBug"].Value);
                        Response.Write(
"</ixBug>\r\n" +
"					<sCategory>"); Response.Write(EncXML(CategoryName((Int32)rs["ixCategory"].Value))); Response.Write("</sCategory>\r\n" +
"					<sTitle>"); Response.Write(EncXML((String)rs["sTitle"].Value)); Response.Write("</sTitle>\r\n" +
"					<sReleaseNotes>"); Response.Write(EncXML(sReleaseNotes)); Response.Write("</sReleaseNotes>\r\n" +
"					</bug>\r\n" +
"				"
);
                  }
                  // MoveNext runs whether or not the row was written; without it the loop would
                  // never reach EOF.
                  rs.MoveNext();
               }
               // Each milestone's record set is closed before the next milestone is loaded.
               CloseRS(ref rs);
            }
         }
         Response.Write("\r\n" +
"	</ReleaseNotes>\r\n" +
"	"
);
      }

      /// <summary>
      /// Produces the same case selection as ReleaseNotesExport, but as a styled HTML page. Each
      /// case becomes a heading and a paragraph, with text passed through UnicodeClean instead of
      /// EncXML.
      /// </summary>
      internal void ReleaseNotesHTML(String srgsixFixFor, String sReleaseTitle, Int32 ixProject, Boolean fShowAnyStatus) {
         if (!IsNumberList(srgsixFixFor)) { return; }
         String[] rgsixFixFor = Strings.Split(srgsixFixFor, ",");
         String sExportFilename = "ReleaseNotes.html";
         CBugList cBugList = new CBugList();
         CBug cBug = new CBug();
         // The charset is declared in the header because the inline page carries no meta charset
         // tag.
         Response.Addheader(msgContentType, "text/html;charset=utf-8");
         Response.Addheader(msgContentDisposition, "inline; filename=\"" + sExportFilename + "\"");

         Response.Write(
"\r\n" +
"	<html>\r\n" +
"		<head>\r\n" +
"			<title>"); Response.Write(FB_RELEASE_NOTES); Response.Write("</title>\r\n" +
"			<style type=\"text/css\">\r\n" +
"				<!--\r\n" +
"				.DrataRaReleaseNotes     { font-family: Verdana,Arial,sans-serif }\r\n" +
"				.DrataRaReleaseNotes h1  { border-bottom: 1px solid #449; font-size: 1.2em; color: #449; }\r\n" +
"				.DrataRaReleaseNotes h2  { font-size: 1em; }\r\n" +
"				.DrataRaReleaseNotes p   { font-family: Georgia,'Times New Roman',serif; margin-left: 0.5in; font-size: 0.9em; }\r\n" +
"				#DrataRaFooter           { font-size: 10px; text-align:center }\r\n" +
"				-->\r\n" +
"			</style>\r\n" +
"		</head><body>\r\n" +
"		<div class=\"DrataRaReleaseNotes\">\r\n" +
"		<h1>"); Response.Write(UnicodeClean(sReleaseTitle)); Response.Write("</h1>\r\n" +
"	"
);
         foreach (String sixFixFor in rgsixFixFor) {
            Int32 ixFixFor = Conversion.CLng(sixFixFor);
            CFixFor cFixFor = new CFixFor();
            if (cFixFor.Load(ixFixFor)) {
               RecordSet rs = cBugList.ListResolvedByFixFor(ixFixFor, fShowAnyStatus);
               while (!(rs.EOF)) {
                  String sReleaseNotes = NullToBlank(rs["sReleaseNotes"]);
                  if (Strings.Len(sReleaseNotes) > 0 && (ixProject == -1 || ixProject == (Int32)rs["ixProject"].Value)) {
                     // The heading joins id and title, so case 42 titled "Crash on save" shows as
                     // "42: Crash on save".
                     Response.Write("<h2>" + (Int32)rs["ixBug"].Value + ": " + UnicodeClean((String)rs["sTitle"].Value) + "</h2>" + Strings.vbCrLf);
                     Response.Write("<p>" + UnicodeClean(sReleaseNotes) + "</p>" + Strings.vbCrLf);
                  }
                  rs.MoveNext();
               }
               CloseRS(ref rs);
            }
         }
         // The footer text is written without UnicodeClean.
         Response.Write(
"\r\n" +
"		<div id=\"DrataRaFooter\">"); Response.Write(FB_ADVERT_IN_RELEASE_NOTES); Response.Write("</div>\r\n" +
"	</div>\r\n" +
"	</body></html>\r\n" +
"	"
);
      }

     /// <summary>
     /// Entry point for the interactive page: a heading, then the picker form, then the results.
     /// </summary>
     internal void ListReleaseNotes(String srgsixFixFor, Int32 ixProject, Boolean fShowAnyStatus) {
         Response.Write("<p class=\"dlg\">" + FB_RELEASE_NOTES + "</p>");
         String[] rgsixFixFor = null;
         // An empty id string passes this guard and still draws the form. A non-empty string that
         // is not a number list stops the page after the heading.
         if (Strings.Len(srgsixFixFor) > 0 && !IsNumberList(srgsixFixFor)) { return; }
         rgsixFixFor = Strings.Split(srgsixFixFor, ",");
         ListReleaseNotesForm(rgsixFixFor, ixProject, fShowAnyStatus);
         ListReleaseNotesResults(rgsixFixFor, srgsixFixFor, ixProject, fShowAnyStatus);
         // The prompt to pick a milestone appears only when srgsixFixFor is null and ixProject
         // differs from Int32.MinValue.
         if (srgsixFixFor == null && ixProject != Int32.MinValue) {
            Response.Write("<div style=\"color:red;\">");
            Response.Write(FB_SELECT_AT_LEAST_ONE_MILESTONE);
            Response.Write("</div>");
         }
      }

      /// <summary>
      /// Unlike the two export methods, this listing does not skip cases with empty notes, so those
      /// cases appear with a blank notes cell and can be edited. fStarted makes the results heading
      /// appear once, as soon as the first milestone loads. fTableWriting defers the table header
      /// until a row actually matches the project filter.
      /// </summary>
      internal void ListReleaseNotesResults(String[] rgsixFixFor, String srgsixFixFor, Int32 ixProject, Boolean fShowAnyStatus) {
         CBugList cBugList = new CBugList();
         Boolean fStarted = false;
         Boolean fTableWriting = false;
         foreach (String sixFixFor in rgsixFixFor) {
            Int32 ixFixFor = Conversion.CLng(sixFixFor);
            CFixFor cFixFor = new CFixFor();
            if (cFixFor.Load(ixFixFor)) {
               // Rows show the milestone as "project: milestone", taken from the loaded CFixFor.
               String sMilestoneTitle = cFixFor.sProject + ": " + cFixFor.sFixFor;
               RecordSet rs = cBugList.ListResolvedByFixFor(ixFixFor, fShowAnyStatus);
               if (!(fStarted)) {
                  fStarted = true;
                  Response.Write("<br /><p class=\"dlg\">");
                  Response.Write(FB_RELEASE_NOTE_RESULTS);
                  Response.Write("</p>");
               }
               while (!(rs.EOF)) {
                  if (ixProject == -1 || (Int32)rs["ixProject"].Value == ixProject) {
                     if (!(fTableWriting)) {
                        fTableWriting = true;
                        ListReleaseNotesTableStart();
                     }
                     // A null fOpen counts as 0, so such a case is treated as closed when its
                     // status name is looked up.
                     Boolean fClosed = (NullToZero(rs["fOpen"]) == 0);
                     ListReleaseNotesSingleRow(NullToBlank(rs["sReleaseNotes"]),(Int32)rs["ixBug"].Value, (String)rs["sTitle"].Value, (Int32)rs["ixCategory"].Value, (Int32)rs["ixStatus"].Value, fClosed, sMilestoneTitle,(Int32)rs["ixProject"].Value);
                  }
                  rs.MoveNext();
               }
               CloseRS(ref rs);
            }
         }
         // If no milestone loaded, nothing is written. If milestones loaded but no row matched,
         // the no-cases message replaces the table, and TableEnd, with its render form, is not
         // called.
         if (fStarted == true) {
            if (fTableWriting) {
               ListReleaseNotesTableEnd(srgsixFixFor, ixProject, fShowAnyStatus);
            } else {
               Response.Write("<div style=\"color:red;\">");
               Response.Write(FB_NO_CASES_IN_RELEASE);
               Response.Write("</div>");
            }
         }
      }

      /// <summary>
      /// Opens the results table and must be paired with ListReleaseNotesTableEnd. It writes the
      /// instructions and the form holding the editable note pane, then the grid and a seven-column
      /// header that matches the seven cells written by ListReleaseNotesSingleRow.
      /// </summary>
      internal void ListReleaseNotesTableStart() {
         DlgInstructions(FB_RELEASE_NOTES_SORT_ORDER, MAX_EMAIL_TO_DELETE_OVERFLOW);
         Response.Write(
"\r\n" +
"	<form id=\"releaseNoteForm\">\r\n" +
"		"
);
         EditableReleaseNotePane();
         Response.Write(
"\r\n" +
"	</form>\r\n" +
"	\r\n" +
"	"
);
         StartKBGridSpan();
         EditableTableBodyBegin("ReleaseNotes");
         Response.Write(
"\r\n" +
"		<thead>\r\n" +
"			<tr>\r\n" +
"				<th>&nbsp;</th>\r\n" +
"				<th align=\"left\">"); Response.Write(FB_CASE); Response.Write("</th>\r\n" +
"				<th align=\"left\" style=\"width: 300px\">"); Response.Write(FB_TITLE); Response.Write("</th>\r\n" +
"				<th align=\"left\">"); Response.Write(FB_STATUS); Response.Write("</th>\r\n" +
"				<th align=\"left\">"); Response.Write(FB_RELEASE); Response.Write("</th>\r\n" +
"				<th align=\"left\">"); Response.Write(FB_RELEASE_NOTES); Response.Write("</th>\r\n" +
"				<th align=\"left\">&nbsp;</th>\r\n" +
"			</tr>\r\n" +
"		</thead>\r\n" +
"\r\n" +
"		<tbody>\r\n" +
"	"
);
      }

      /// <summary>
      /// Closes what ListReleaseNotesTableStart opened, in reverse order, then adds the render
      /// dialog. The GET form opens in a new window and carries pg, pgType, the raw id list,
      /// ixProject and fShowAnyStatus as 0 or 1. Both submit buttons share the name pgExportType,
      /// so the value HTML or XML tells which output was chosen.
      /// </summary>
      internal void ListReleaseNotesTableEnd(String srgsixFixFor, Int32 ixProject, Boolean fShowAnyStatus) {
         Response.Write(
"\r\n" +
"		</tbody>\r\n" +
"	"
);
         EditableTableBodyEnd();
         EndKBGridSpan();
         DlgBegin("");
         Response.Write("<form id=\"releaseNoteRender\" action=\"default.asp\" name=\"releaseNoteRenderPane\" method=\"GET\" target=\"_blank\">");
         Response.Write(
"\r\n" +
"		<input type=\"hidden\" id=\"releaseNoteRenderPg\" name=\"pg\" value=\"pgDownload\" />\r\n" +
"		<input type=\"hidden\" id=\"releaseNoteRenderSrgsixFixFor\" name=\"srgsixFixFor\" value=\""); Response.Write(srgsixFixFor); Response.Write("\" />\r\n" +
"		<input type=\"hidden\" id=\"releaseNoteRenderPgType\" name=\"pgType\" value=\"pgReleaseNotesExport\" />\r\n" +
"		<input type=\"hidden\" id=\"releaseNoteRenderIxProject\" name=\"ixProject\" value=\""); Response.Write(ixProject); Response.Write("\" />\r\n" +
"		<input type=\"hidden\" id=\"fShowAnyStatus_Render\" name=\"fShowAnyStatus\" value=\""); Response.Write(IntFromBool(fShowAnyStatus)); Response.Write("\" />\r\n" +
"		\r\n" +
"		"
);
         DlgItemBegin(FB_RELEASE_NOTE_TITLE);
         // The title box is filled in from ReleaseTitleFromRequest, given the id list.
         Response.Write(
"\r\n" +
"		<input type=\"text\" id=\"releaseNoteRenderTitle\" name=\"sReleaseTitle\" value=\""); Response.Write(ReleaseTitleFromRequest(srgsixFixFor)); Response.Write("\" style=\"width: 300px\" /><br/>\r\n" +
"		"
);
         DlgItemEndNoNbsp();
         Response.Write(
"\r\n" +
"		\r\n" +
"		"
);
         DlgItemBegin(FB_RELEASE_NOTE_GENERATE);
         Response.Write(
"\r\n" +
"		<input type=\"submit\" id=\"releaseNoteRenderHTML\" name=\"pgExportType\" value=\"HTML\" class=\"skinnyOrangeButton\" />\r\n" +
"		&nbsp;\r\n" +
"		<input type=\"submit\" id=\"releaseNoteRenderXML\" name=\"pgExportType\" value=\"XML\" class=\"skinnyOrangeButton\" />\r\n" +
"		"
);
         DlgItemEndNoNbsp();
         Response.Write(
"\r\n" +
"	</form><br/>"
);
         DlgEnd();
      }

      /// <summary>
      /// Posts back to pgListReleaseNotes with the chosen project, milestones and style, so a
      /// re-submit reruns ListReleaseNotes with the new values.
      /// </summary>
      internal void ListReleaseNotesForm(String[] rgsixFixFor, Int32 ixProject, Boolean fShowAnyStatus) {
         Response.Write(FB_RELEASE_NOTES_INFO);
         Response.Write(
"<br /><br />\r\n" +
"	<form action=\"default.asp?pg=pgListReleaseNotes\" name=\"formWithMultiFixFor\" id=\"formWithMultiFixFor\" method=\"POST\">\r\n" +
"    "
);
         JSPackageTag("BugEdit");
         DlgBegin("");
         DlgItemBegin(FB_CHOOSE_A_PROJECT);
         DlgListOfProjects(1, ixProject, false, FB_ALL_PROJECTS, false, "", 225);
         DlgItemEnd();
         DlgItemBegin(FB_CHOOSE_A_RELEASE);
         // The milestone multi-list receives the current ids, so earlier choices stay selected,
         // and ixProject.
         DlgMultiListOfFixFors(rgsixFixFor, "", false, true, ixProject, "", 225);
         DlgItemEnd();
         DlgLinkMultiListOfFixFors("", false, true, ixProject, "", 225);
         Response.Write("<script>DLCL();</script>");
         DlgItemBegin(FB_CHOOSE_RELEASE_NOTE_STYLE + ":");
         // Option values 0 and 1 map to false and true for fShowAnyStatus, and the current value
         // is marked selected.
         Response.Write(
"\r\n" +
"		<select name=\"fShowAnyStatus\">\r\n" +
"			<option value=\"0\" "); Response.Write(SelectedIfTrue(!fShowAnyStatus)); Response.Write(">"); Response.Write(FB_CASES_WITH_WORK_DONE); Response.Write("</option>\r\n" +
"			<option value=\"1\" "); Response.Write(SelectedIfTrue(fShowAnyStatus)); Response.Write(">"); Response.Write(FB_CASES_WITH_ANYTHING); Response.Write("</option>\r\n" +
"		</select><script>DLCL();</script>\r\n" +
"	"
);
         DlgItemEnd();
         Response.Write("<script>DLCL();</script>");
         // When the id array has any element, the button reads as an update; otherwise it reads as
         // a first show.
         DlgButtons(Information.UBound(rgsixFixFor) >= 0 ? FB_RELEASE_NOTE_UPDATE_RESULTS : FB_RELEASE_NOTE_SHOW_RESULTS);
         DlgEnd();
         Response.Write("</form>");
      }


      /// <summary>
      /// Writes one row of the results table. sEditRow is a JavaScript array of field descriptors
      /// that ShowEditPaneJS uses to fill the edit pane: the case id, the page to post to, the id
      /// of the cell to refresh, the notes textarea, and the case and title spans. Text values are
      /// escaped with SingleQuoteForJavascript so they fit inside single quotes. For case 42 the
      /// target cell is containerNote42.
      /// </summary>
      internal void ListReleaseNotesSingleRow(String sReleaseNotes, Int32 ixBug, String sTitle, Int32 ixCategory, Int32 ixStatus, Boolean fClosed, String sMilestoneTitle, Int32 ixProject) {
         String sBodyEditor = sReleaseNotes;
         String sEditRow = ("[{'sId' : 'ixToEdit', 'sTag' : 'input', 'value' : " + ixBug + "}, {'sId' : 'pgToEdit', 'sTag' : 'input', 'value' : 'pgAlaCarteReleaseNote'}, {'sId' : 'sContainerId', 'sTag' : 'input', 'value' : 'containerNote" + ixBug + "'}, {'sId' : 'sReleaseNotesToEdit', 'sTag' : 'textarea', 'value' : '" + SingleQuoteForJavascript(UnicodeCleanTextArea(sBodyEditor)) + "'}, {'sId' : 'ixCase', 'sTag' : 'span', 'value' : '" + ixBug + "'}, {'sId' : 'sTitle', 'sTag' : 'span', 'value' : '" + SingleQuoteForJavascript(UnicodeClean(sTitle)) + "'}]");
         Response.Write(
"\r\n" +
"		<tr "); Response.Write(ZebraClass()); Response.Write(" "); Response.Write(EditableRowId("ReleaseNotes", Conversion.CStr(ixBug))); Response.Write(">\r\n" +
"			<td style=\"width: 16px\">\r\n" +
"				"
);
         CategoryIcon(ixCategory, "");
         Response.Write(
"\r\n" +
"			</td>\r\n" +
"			<td>\r\n" +
"				<a href=\"default.asp?"); Response.Write(ixBug); Response.Write("\" "); Response.Write(CaseIdHoverJS(Conversion.CStr(ixBug))); Response.Write(" >\r\n" +
"					"); Response.Write(ixBug); Response.Write(
"\r\n" +
"				</a>\r\n" +
"			</td>\r\n" +
"			<td style=\"width: 300px\">\r\n" +
"				<a href=\"default.asp?"); Response.Write(ixBug); Response.Write("\">\r\n" +
"					"); Response.Write(UnicodeClean(sTitle)); Response.Write(
"\r\n" +
"				</a>\r\n" +
"			</td>\r\n" +
"			<td nowrap=\"true\">\r\n" +
"				"
);
         Response.Write(UnicodeClean(StatusName(ixStatus, fClosed)));
         Response.Write(
"\r\n" +
"			</td>\r\n" +
"			<td>\r\n" +
"				"
);
         Response.Write(UnicodeClean(sMilestoneTitle));
         Response.Write(
"\r\n" +
"			</td>\r\n" +
"			<td>\r\n" +
"				<span id=\"containerNote"); Response.Write(ixBug); Response.Write("\" style=\"height:100%\">\r\n" +
"				"
);
         // An empty note writes a non-breaking space so the cell keeps content. A note longer than
         // MAX_HIT_STEP_COUNT characters is cut to that length and ends with "...", while the edit
         // pane still gets the full text through sEditRow.
         Int32 iCount = Strings.Len(sBodyEditor);
         if (iCount == 0) {
            Response.Write("&nbsp;");
         } else {
            if (Strings.Len(sBodyEditor) > MAX_HIT_STEP_COUNT) {
                  Response.Write(UnicodeClean(Strings.Left(sBodyEditor, MAX_HIT_STEP_COUNT)) + "...");
            } else {
                  Response.Write(UnicodeClean(sBodyEditor));
            }
         }
         Response.Write(
"\r\n" +
"				</span>\r\n" +
"			</td>\r\n" +
"			<td>\r\n" +
"				<span id=\"containerNote"); Response.Write(ixBug); Response.Write("Link\" >\r\n" +
"				"
);
         // The edit icon appears only when the security token asserts the given access level for
         // the case's project; otherwise the cell holds a space. The surrounding span id is
         // containerNote plus the id plus "Link", for example containerNote42Link.
         if (GetSecurityToken().Assert(ACLSection.Project, ixProject, 2)) {
            EditIconJS("default.asp?pg=pgEditReleaseNotes&amp;pgBack=pgListReleaseNotes&amp;ixBug=" + ixBug, ShowEditPaneJS("ReleaseNotes", sEditRow));
         } else {
            Response.Write("&nbsp;");
         }
         Response.Write(
"\r\n" +
"				</span>\r\n" +
"			</td>\r\n" +
"		</tr>\r\n"
);
      }


       internal void editReleaseNotes_was() {
       }

      /// <summary>
      /// If either error string is non-empty, only XML error elements are written, keyed to the
      /// sGlobal and sServer fields, and no table is built. Otherwise the row id element and the
      /// full table HTML inside a CDATA element named sHTML are written.
      /// </summary>
      internal void ListRepositoriesAlaCarte(Int32 idEditableRow, String errGlobal, String errServer) {
         if (Strings.Len(errGlobal + errServer) > 0) {
            if (Strings.Len(errGlobal) > 0) { XMLErrorSpecific(errGlobal, "sGlobal"); }
            if (Strings.Len(errServer) > 0) { XMLErrorSpecific(errServer, "sServer"); }
         } else {
            if (Information.IsNumeric(idEditableRow)) { XMLElement("idEditableRow", Conversion.CStr(idEditableRow)); }
            XMLCDataStart("sHTML");
            DoListRepositories();
            XMLCDataStop("sHTML");
         }
      }

      /// <summary>
      /// Lists repositories sorted by Repository.sName. fConnOpen is set only after ListNow
      /// returns, so the finally block calls CloseList only on a list that was opened; an exception
      /// inside ListNow propagates without that call.
      /// </summary>
      internal void DoListRepositories() {
         Error error = new Error();
         CRepository cRepository = null;
         Boolean fConnOpen = false;
         String sNewRepositoryURL = ("default.asp?pg=pgNewRepository");
         String sNewRepositoryJS = ("prepareNewRepository();");
         String sAutoProcessDelta = ("(new Date())");
         try {
            cRepository = new CRepository();
            cRepository.ListNow(null, "Repository.sName");
            fConnOpen = true;
            Response.Write(
"\r\n" +
"	"
);
            EditableTableBodyBegin("RepositoryTable", "");
            Response.Write(
"\r\n" +
"		<thead>\r\n" +
"			<tr>\r\n" +
"				<th>"); Response.Write(FB_EDIT); Response.Write("</th>\r\n" +
"				<th>"); Response.Write(FB_DELETE); Response.Write("</th>\r\n" +
"				<th>"); Response.Write(FB_REPOSITORY); Response.Write("</th>\r\n" +
"				<th>"); Response.Write(FB_TYPE); Response.Write("</th>\r\n" +
"				<th>"); Response.Write(FB_REFERENCED_BY); Response.Write("</th>\r\n" +
"			</tr>\r\n" +
"		</thead>\r\n" +
"		<tbody>\r\n" +
"			"
);
            // With no repositories, a single empty row spanning the five header columns is
            // written.
            if (cRepository.EOF) { EmptyRow(5); }
            Response.Write(
"\r\n" +
"			"
);
            while (cRepository.MoveNext()) {
               Response.Write(
"\r\n" +
"				"
);
               String sName = SingleQuoteForJavascript(UnicodeClean(cRepository.sName));
               // ScriptDownloadLinks is rendered for this repository through PictureOf. Single
               // quotes are escaped, and each double quote becomes \x22, so the markup can sit
               // inside a single-quoted JavaScript argument that is itself placed in a
               // double-quoted onclick attribute.
               String sRepositoryJS = ("prepareEditRepository('" + GetREGlobalIgnoreCaseCopy("\"").Replace(SingleQuoteForJavascript(Response.PictureOf<CRepository, Int32, String>(ScriptDownloadLinks, cRepository, 360, "")), "\\x22") + "');");
               // Field descriptors for the edit pane: the repository id, the pane title, and the
               // name, diff URL and log URL, with escaping applied to the text values.
               String sEditRow = ("[{'sId' : 'ixRepository', 'sTag' : 'input', 'value' : " + cRepository.ixRepository + "}, {'sId' : 'sTitle', 'sTag' : 'span', 'value' : '" + FB_EDIT_REPOSITORY + "'}, {'sId' : 'sName', 'sTag' : 'input', 'value' : '" + sName + "'},  {'sId' : 'sDiffURL', 'sTag' : 'input', 'value' : '" + SingleQuoteForJavascript(UnicodeClean(cRepository.sDiffURL)) + "'},  {'sId' : 'sLogURL', 'sTag' : 'input', 'value' : '" + SingleQuoteForJavascript(UnicodeClean(cRepository.sLogURL)) + "'}]");

               Response.Write(
"\r\n" +
"\r\n" +
"				<tr "); Response.Write(ZebraClass()); Response.Write(" "); Response.Write(EditableRowId("RepositoryTable", Conversion.CStr(cRepository.ixRepository))); Response.Write(">\r\n" +
"					<td align=\"center\">\r\n" +
"						"
);
               // The URL is the plain-link target. The script first runs prepareEditRepository
               // with the download markup and then opens the inline pane.
               EditIconJS("default.asp?pg=pgEditRepository&amp;ixRepository=" + Conversion.CStr(cRepository.ixRepository), sRepositoryJS + ShowEditPaneJS("RepositoryTable", sEditRow, null, null, sAutoProcessDelta));
               Response.Write(
"\r\n" +
"					</td>\r\n" +
"					<td align=\"center\">\r\n" +
"						"
);
               DeleteIconJS("default.asp?pg=pgDeleteRepository&amp;ixRepository=" + Conversion.CStr(cRepository.ixRepository), ShowDeletePaneJS("RepositoryTable", cRepository.ixRepository, sName), null);
               Response.Write(
"\r\n" +
"					</td>\r\n" +
"					<td style=\"padding-right: 20px;\">\r\n" +
"							"
);
               // A repository with an empty name is shown under FB_NO_TITLE.
               Response.Write(UnicodeClean(sIif(cRepository.sName == "", FB_NO_TITLE, cRepository.sName)));
               Response.Write(
"\r\n" +
"					</td>\r\n" +
"					<td style=\"padding-right: 20px;\">\r\n" +
"							"
);
               Response.Write(sOrSpace(UnicodeClean(RepositorySTypeFromType(cRepository.Type, ""))));
               Response.Write(
"\r\n" +
"					</td>\r\n" +
"					<td>\r\n" +
"							"
);
               // CountBugs supplies the number of cases that reference this repository, which is
               // then placed into the FB_NUM_REFERENCES template.
               Response.Write(UnicodeClean(Swap1(FB_NUM_REFERENCES, Conversion.CStr(cRepository.CountBugs()))));
               Response.Write(
"\r\n" +
"					</td>\r\n" +
"				</tr>\r\n" +
"				\r\n" +
"			"
);
            }
            Response.Write(
"\r\n" +
"			\r\n" +
"			"
);
            // Builds the descriptors for a new repository. There is one nType_i entry per
            // repository type, with only i == 0 set true, followed by a default name made of the
            // first type's name and FB_REPOSITORY. With two types this gives nType_0 set true,
            // nType_1 set false, and then sName.
            String sNewEditRow = "[";
            Boolean fFirst = false;
            Int32 iLimit = Information.UBound(rgRepositoryTypes);
            for (Int32 i = 0; i <= iLimit; i++) {
               sNewEditRow = (sNewEditRow + ("{'sId' : 'nType_" + Conversion.CStr(i) + "', 'sTag' : 'input', 'value' : " + SerializeBool(i == 0) + "},"));
            }
            sNewEditRow = (sNewEditRow + ("{'sId' : 'sName', 'sTag' : 'input', 'value' : '" + RepositorySTypeFromType(rgRepositoryTypes[0], null) + " " + FB_REPOSITORY + "'}]"));
            Response.Write(
"\r\n" +
"			\r\n" +
"			<tr class=\""); Response.Write(ZebraFooterClass()); Response.Write("\">\r\n" +
"				<th align=\"left\">\r\n" +
"					"
);
            // The icon and the text link in the footer row run the same script and pass
            // "staticRepositoryTable" to ShowEditPaneJS, while the href falls back to the
            // new-repository page.
            NewIconJS(sNewRepositoryURL, sNewRepositoryJS + ShowEditPaneJS("RepositoryTable", sNewEditRow, "staticRepositoryTable", null, sAutoProcessDelta));
            Response.Write(
"\r\n" +
"				</th>\r\n" +
"				<th colspan=\"4\" align=\"left\">\r\n" +
"					<a href=\""); Response.Write(sNewRepositoryURL); Response.Write("\" onclick=\"" + sNewRepositoryJS + ShowEditPaneJS("RepositoryTable", sNewEditRow, "staticRepositoryTable", null, sAutoProcessDelta) + "\">"); Response.Write(FB_CREATE_NEW_REPOSITORY); Response.Write("</a>\r\n" +
"				</th>\r\n" +
"			</tr>\r\n" +
"\r\n" +
"		</tbody>\r\n" +
"	"
);
            EditableTableBodyEnd();
            Response.Write(
"\r\n"
);
         } finally {
            if (fConnOpen) { cRepository.CloseList(); }
         }
      }

   }
}
