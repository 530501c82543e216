namespace ObdaLor.DrataRa
{
	using Wasabi.Runtime;
	using Wasabi.Runtime.ADO;

	internal partial class __Global
		: Wasabi.Runtime.GlobalBase
	{

		/// <summary>
		/// Length caps written as maxlength attributes on the notes input and the replacement-text
		/// textarea, in both the inline pane and the full-page form in EditSnippet.
		/// </summary>
		public const int	SNIPPET_COMMENT_MAX_LENGTH = 80;
		public const int	SNIPPET_TEXT_MAX_LENGTH = 32000;

		[Wasabi.Runtime.ExecuteAnywhereAttribute]
		public const int	COLTYPE_WP_HEADLINE = 201;

		/// <summary>
		/// Display strings for labels, headings and messages; they are read here but not assigned
		/// in this code. FB_NO_SUCH_SNIPPET, FB_NO_PERMISSIONS_FOR_SNIPPET and
		/// FB_SNIPPET_NAME_INSTRUCTIONS are passed to Swap1 with one value, and
		/// FB_SNIPPET_REPLACEMENT_TEXT_INSTRUCTIONS is passed to Swap2 with two.
		/// </summary>
		public string	FB_COMMENT;
		public string	FB_CREATE_A_NEW_SNIPPET;
		public string	FB_CREATE_NEW_SNIPPET;
		public string	FB_DELETE_SNIPPET;
		public string	FB_EDIT_SNIPPET;
		public string	FB_NO_PERMISSIONS_FOR_SNIPPET;
		public string	FB_NO_SUCH_SNIPPET;
		public string	FB_NOTES;
		public string	FB_PERSONAL_SNIPPETS;
		public string	FB_REPLACED;
		public string	FB_REPLACEMENT_TEXT;
		public string	FB_SNIPPET;
		public string	FB_SNIPPET_COLON;
		public string	FB_SNIPPET_COMMENT_INSTRUCTIONS;
		public string	FB_SNIPPET_NAME_INSTRUCTIONS;
		public string	FB_SNIPPET_REPLACEMENT_TEXT_INSTRUCTIONS;
		public string	FB_SNIPPETS_FOR_EVERYBODY;


		/// <summary>
		/// Writes the hidden, client-filled pane markup that SnippetTable's scripts drive: one form
		/// holding an edit pane and a delete pane, both keyed "SnippetTable". Every input starts
		/// empty, and the element ids here (preToEdit, ixToEdit, fGlobalToEdit, ixPersonToEdit,
		/// sTitle, sNameToEdit, sToEdit, sCommentToEdit, ixToDelete, sToDelete, sToDelete2,
		/// sToDelete3) must match the ids named in SnippetTable's scripts. Renaming one on either
		/// side leaves that field unfilled.
		/// </summary>
		internal void EditableSnippetPane()
		{
			Response.Write("\r\n\t");
			EditableTablePaneBegin("SnippetTable");
			Response.Write("\t\r\n\t\t<form id=\"snippetPaneForm\">\r\n\t\t");
			EditableTableSize(650);
			Response.Write("\r\n\t\t");
			EditablePaneBegin();
			Response.Write("\r\n\t\t\t");
			// The title span starts as a non-breaking space and is filled from the 'sTitle' entry
			// of the script, so the same pane reads as create or edit.
			DlgBegin("<span id=\"sTitle\">&nbsp;</span>");
			Response.Write("\r\n\t\t\t\t");
			DlgEditErrorContainer("error_sGlobal");
			Response.Write("\r\n\t\t\t\t");
			DlgItemBegin(FB_SNIPPET_COLON);
			// These hidden inputs carry the action name, snippet id, global flag and owner id to
			// quickEditSnippets; the scripts set ixToEdit to -1 for a new snippet.
			Response.Write("\r\n\t\t\t\t\t<input type=\"hidden\" name=\"ixToEdit\" id=\"ixToEdit\" value=\"\" />\r\n\t\t\t\t\t<input type=\"hidden\" name=\"fGlobalToEdit\" id=\"fGlobalToEdit\" value=\"\" />\r\n\t\t\t\t\t<input type=\"hidden\" name=\"ixPersonToEdit\" id=\"ixPersonToEdit\" value=\"\" />\r\n\t\t\t\t\t<input type=\"hidden\" name=\"preToEdit\" id=\"preToEdit\" value=\"\" />\r\n\t\t\t\t\t<input type=\"text\" \r\n\t\t\t\t\t\tsize=\"");
			Response.Write(16);
			Response.Write("\" \r\n\t\t\t\t\t\tmaxlength=\"");
			Response.Write(16);
			Response.Write("\" \r\n\t\t\t\t\t\tname=\"sNameToEdit\" \r\n\t\t\t\t\t\tid=\"sNameToEdit\" \r\n\t\t\t\t\t\tonkeypress=\"");
			// The name input's keypress handler runs the pane's submit path, the same
			// quickEditSnippets call that the OK button uses.
			Response.Write(DisableAndSubmitPaneJS("SnippetTable", "quickEditSnippets(this);"));
			Response.Write("\"\r\n\t\t\t\t\t\tvalue=\"\"\r\n\t\t\t\t\t\tclass=\"dlg dlgText\"/>\r\n\t\t\t\t\t");
			DlgEditErrorContainer("error_sNameToEdit");
			Response.Write("\r\n\t\t\t\t\t");
			// The current snippet key is cleaned by UnicodeClean and put into the name
			// instructions; EditSnippet builds the same text for the full-page form.
			DlgInstructions(Swap1(FB_SNIPPET_NAME_INSTRUCTIONS, UnicodeClean(GetSnippetKey())));
			Response.Write("\r\n\t\t\t\t");
			DlgItemEnd();
			Response.Write("\r\n\t\t\t\t");
			DlgItemBegin(FB_REPLACEMENT_TEXT);
			Response.Write("\r\n\t\t\t\t\t<textarea name=\"sToEdit\"\r\n\t\t\t\t\t\t\tid=\"sToEdit\"\r\n\t\t\t\t\t\t\tcols=\"55\"\r\n\t\t\t\t\t\t\trows=\"8\"\r\n\t\t\t\t\t\t\tmaxlength=\"");
			Response.Write(SNIPPET_TEXT_MAX_LENGTH);
			Response.Write("\"\r\n\t\t\t\t\t\t\twrap=\"virtual\"\r\n\t\t\t\t\t\t\tonkeyup=\"adjustRows(this)\" onfocus=\"adjustRows(this)\"\r\n\t\t\t\t\t>\r\n\t\t\t\t\t</textarea>\r\n\t\t\t\t\t");
			Response.Write("\r\n\t\t\t\t\t");
			DlgEditErrorContainer("error_sToEdit");
			Response.Write("\r\n\t\t\t\t\t");
			// The two bracket strings are passed as the two values of the replacement-text
			// instructions template.
			DlgInstructions(Swap2(FB_SNIPPET_REPLACEMENT_TEXT_INSTRUCTIONS, "[[", "]]"));
			Response.Write("\r\n\t\t\t\t");
			DlgItemEnd();
			Response.Write("\r\n\t\t\t\t");
			DlgItemBegin(FB_NOTES + ":");
			Response.Write("\r\n\t\t\t\t\t<input type=\"text\" \r\n\t\t\t\t\t\tsize=\"40\" \r\n\t\t\t\t\t\tmaxlength=\"");
			Response.Write(SNIPPET_COMMENT_MAX_LENGTH);
			Response.Write("\" \r\n\t\t\t\t\t\tname=\"sCommentToEdit\" \r\n\t\t\t\t\t\tid=\"sCommentToEdit\" \r\n\t\t\t\t\t\tonkeypress=\"");
			Response.Write(DisableAndSubmitPaneJS("SnippetTable", "quickEditSnippets(this);"));
			Response.Write("\"\r\n\t\t\t\t\t\tvalue=\"\"\r\n\t\t\t\t\t\tclass=\"dlg dlgText\"/>\r\n\t\t\t\t\t");
			DlgEditErrorContainer("error_sCommentToEdit");
			Response.Write("\r\n\t\t\t\t\t");
			DlgInstructions(FB_SNIPPET_COMMENT_INSTRUCTIONS);
			Response.Write("\r\n\t\t\t\t");
			DlgItemEnd();
			Response.Write("\r\n\t\t\t\t");
			DlgItemBegin("");
			Response.Write("\r\n\t\t\t\t\t");
			PaneButtonsOkCancel("SnippetTable", "quickEditSnippets(this);");
			Response.Write("\r\n\t\t\t\t");
			DlgItemEnd();
			Response.Write("\r\n\t\t\t");
			DlgEnd();
			Response.Write("\r\n\t\t");
			PaneEnd();
			Response.Write("\r\n\t\t\r\n\t\t");
			// The delete pane shows only read-only spans; its text comes from
			// ShowDetailedDeletePaneJS in SnippetTable, which also sets ixToDelete.
			DeletePaneBegin();
			Response.Write("\r\n\t\t\t\r\n\t\t\t");
			DlgBegin(FB_DELETE_SNIPPET);
			Response.Write("\r\n\t\t\t");
			DlgItemBegin(FB_SNIPPET);
			Response.Write("\r\n\t\t\t\t<input type=\"hidden\" name=\"ixToDelete\" id=\"ixToDelete\" value=\"\" />\r\n\t\t\t\t<span id=\"sToDelete\">&nbsp;</span>\r\n\t\t\t");
			DlgItemEnd();
			Response.Write("\r\n\t\t\t");
			DlgItemBegin(FB_REPLACEMENT_TEXT);
			Response.Write("\r\n\t\t\t\t<span id=\"sToDelete2\">&nbsp;</span>\r\n\t\t\t");
			DlgItemEnd();
			Response.Write("\r\n\t\t\t");
			DlgItemBegin(FB_COMMENT + ":");
			Response.Write("\r\n\t\t\t\t<span id=\"sToDelete3\">&nbsp;</span>\r\n\t\t\t");
			DlgItemEnd();
			Response.Write("\r\n\t\t\t");
			DlgItemBegin("");
			Response.Write("\r\n\t\t\t\t");
			// Answering yes sends only the id held in the hidden ixToDelete field; the spans above
			// are for display.
			PaneButtonsYesNo("SnippetTable", "quickDeleteSnippet(this.form.ixToDelete.value);");
			Response.Write("\r\n\t\t\t");
			DlgItemEnd();
			Response.Write("\r\n\t\t\t");
			DlgEnd();
			Response.Write("\r\n\t\t\t\r\n\t\t");
			PaneEnd();
			Response.Write("\r\n\t\t\r\n\t\t");
			ErrorPane("SnippetTable");
			Response.Write("\r\n\t\t</form>\r\n\t");
			EditableTablePaneEnd();
			Response.Write("\r\n");
		}

		/// <summary>
		/// Writes one headed table of snippets from rs, reading rows forward until EOF, so the
		/// caller's record set is used up afterward. With fShowEditUI, each row gets edit and
		/// delete cells whose scripts fill EditableSnippetPane, and a footer row offers creating a
		/// new snippet. The link targets (pgEditSnippet, pgDeleteSnippet) lead to the full-page
		/// forms in EditSnippet and DeleteSnippet.
		/// </summary>
		internal void SnippetTable(Wasabi.Runtime.ADO.RecordSet rs, bool fGlobalSnippets, bool fShowEditUI)
		{
			string s;
			string href;
			string jsStr_sName;
			string jsStr_s;
			string jsStr_sComment;
			string script;
			string tableHeadline;
			string newHref;
			string newScript;

			// fGlobalSnippets picks the headline, which is also written as the anchor name just
			// below.
			tableHeadline = sIif(fGlobalSnippets, FB_SNIPPETS_FOR_EVERYBODY, FB_PERSONAL_SNIPPETS);

			// Element-id, tag and value triples that fill the pane for a new snippet: ixToEdit -1,
			// empty fields, and the current person as owner. The ids must match those in
			// EditableSnippetPane.
			newScript = 	"[{'sId' : 'preToEdit', 'sTag' : 'input', 'value' : 'preNewSnippet'}, "
							+ "{'sId' : 'ixToEdit', 'sTag' : 'input', 'value' : -1}, "
							+ "{'sId' : 'fGlobalToEdit', 'sTag' : 'input', 'value' : '" + SFromBool(fGlobalSnippets) + "'}, "
							+ "{'sId' : 'ixPersonToEdit', 'sTag' : 'input', 'value' : " + GetPersonID() + "}, "
							+ "{'sId' : 'sTitle', 'sTag' : 'span', 'value' : '" + FB_CREATE_A_NEW_SNIPPET + "'}, "
							+ "{'sId' : 'sNameToEdit', 'sTag' : 'input', 'value' : ''}, "
							+ "{'sId' : 'sToEdit', 'sTag' : 'textarea', 'value' : ''}, "
							+ "{'sId' : 'sCommentToEdit', 'sTag' : 'input', 'value' : ''}]";
							
			// The plain link used by the new icons and footer link: the full-page editor with
			// ixSnippet=-1. The ampersands are written as &amp; because the value goes into HTML
			// attributes.
			newHref = "default.asp?pg=pgEditSnippet&amp;pgBack=pgSnippets&amp;ixSnippet=-1&amp;fGlobal=" + sIif(fGlobalSnippets, "1", "0");

			Response.Write("\r\n\t<p class=\"headline\"><a name=\"");
			Response.Write(tableHeadline);
			Response.Write("\">");
			Response.Write(tableHeadline);
			Response.Write("&nbsp;</a>");
			if (fShowEditUI)
			{
				// The header icon, the footer icon and the footer link all pass the same newScript
				// and arguments, so each one opens the pane in the same state.
				NewIconJS(newHref, ShowEditPaneJS("SnippetTable", newScript, null, null, "'newsnip" + SFromBool(fGlobalSnippets) + "'", null));
			}
			Response.Write("</p>\r\n\t");
			EditableTableBodyBegin("SnippetTable");
			Response.Write("\r\n\t\t<thead>\r\n\t\t\t<tr>\r\n\t\t\t\t");
			if (fShowEditUI)
			{
				Response.Write("\r\n\t\t\t\t\t<th>");
				Response.Write(FB_EDIT);
				Response.Write("</th>\r\n\t\t\t\t\t<th>");
				Response.Write(FB_DELETE);
				Response.Write("</th>\r\n\t\t\t\t");
			}
			Response.Write("\r\n\t\t\t\t<th>");
			Response.Write(FB_SNIPPET);
			Response.Write("</th>\r\n\t\t\t\t<th>");
			Response.Write(FB_REPLACED);
			Response.Write("</th>\r\n\t\t\t\t<th>");
			Response.Write(FB_NOTES);
			Response.Write("</th>\r\n\t\t\t</tr>\r\n\t\t</thead>\r\n\t\t<tbody>\r\n\t\t\t");
			// An empty record set still gets one placeholder row, spanning 5 columns with edit UI
			// (edit, delete, snippet, replaced, notes) or 3 without.
			if (rs.EOF)
			{
				EmptyRow(nIif(fShowEditUI, 5, 3));
			}
			Response.Write("\r\n\t\t\t");
			while (!rs.EOF)
			{
				Response.Write("\r\n\t\t\t\t");
				// The text and comment go through NullToBlank and tolerate nulls, while sName and
				// the integer ids are cast directly, so those columns must be non-null.
				s = NullToBlank(rs["s"]);
				// Each value is cleaned and then escaped for a single-quoted JavaScript string,
				// because it is placed inside the quotes of the script below; the textarea content
				// uses the textarea variant of the cleaner.
				jsStr_sName = SingleQuoteForJavascript(UnicodeClean((string) rs["sName"].Value));
				jsStr_s = SingleQuoteForJavascript(UnicodeCleanTextArea(s));
				jsStr_sComment = SingleQuoteForJavascript(UnicodeClean(NullToBlank(rs["sComment"])));
				// Per-row fill script for the edit pane: preEditSnippet, the row's own id and
				// owner, and fGlobal through NullToZero, so a null flag is sent as 0.
				script = 	"[{'sId' : 'preToEdit', 'sTag' : 'input', 'value' : 'preEditSnippet'}, " 
							+ "{'sId' : 'ixToEdit', 'sTag' : 'input', 'value' : " + (int) rs["ixSnippet"].Value + "}, "
							+ "{'sId' : 'fGlobalToEdit', 'sTag' : 'input', 'value' : '" + NullToZero(rs["fGlobal"]) + "'}, "
							+ "{'sId' : 'ixPersonToEdit', 'sTag' : 'input', 'value' : " + (int) rs["ixPerson"].Value + "}, "
							+ "{'sId' : 'sTitle', 'sTag' : 'span', 'value' : '" + FB_EDIT_SNIPPET + "'}, "
							+ "{'sId' : 'sNameToEdit', 'sTag' : 'input', 'value' : '" + jsStr_sName + "'}, "
							+ "{'sId' : 'sToEdit', 'sTag' : 'textarea', 'value' : '" + jsStr_s + "'}, "
							+ "{'sId' : 'sCommentToEdit', 'sTag' : 'input', 'value' : '" + jsStr_sComment + "'}]";
				
				// The full-page edit link for this row; unlike newHref it carries no fGlobal, and
				// EditSnippet takes the flag from the stored snippet instead.
				href = 	"default.asp?pg=pgEditSnippet&amp;pgBack=pgSnippets&amp;ixSnippet=" + (int) rs["ixSnippet"].Value;	

				Response.Write("\r\n\r\n\t\t\t\t<tr ");
				Response.Write(ZebraClass());
				Response.Write(" ");
				// The row id is built from the table key and the snippet id, which ties the row to
				// its snippet for the editable-table code.
				Response.Write(EditableRowId("SnippetTable", Wasabi.Runtime.Conversion.CStr((int) rs["ixSnippet"].Value)));
				Response.Write(">\r\n\t\t\t\t");
				if (fShowEditUI)
				{
					Response.Write("\r\n\t\t\t\t\t<td align=\"left\" valign=\"top\">\r\n\t\t\t\t\t\t");
					EditIconJS(href, ShowEditPaneJS("SnippetTable", script, null, null, null, null));
					Response.Write("\r\n\t\t\t\t\t</td>\r\n\t\t\t\t\t<td align=\"left\" valign=\"top\">\r\n\t\t\t\t\t\t");
					// The delete cell links to the full delete page and, in script, fills the
					// delete pane with the id, the escaped name, a shortened preview of the text
					// and the escaped comment.
					DeleteIconJS("default.asp?pg=pgDeleteSnippet&amp;pgBack=pgSnippets&amp;ixSnippet=" + (int) rs["ixSnippet"].Value,
							ShowDetailedDeletePaneJS("SnippetTable", (int) rs["ixSnippet"].Value, jsStr_sName, ObdaLor.Core.Strings.QuickSnip(SingleQuoteForJavascript(UnicodeCleanCrToSpace(s)), MIN_GRAPH_HEIGHT), jsStr_sComment));
					Response.Write("\r\n\t\t\t\t\t</td>\r\n\t\t\t\t");
				}
				Response.Write("\r\n\t\t\t\t\t<td align=\"left\" valign=\"top\">\r\n\t\t\t\t\t\t<span class=\"snippetName\">\r\n\t\t\t\t\t\t\t");
				// The name, text and comment cells are written with UnicodeClean, not with the
				// JavaScript escaping used in the scripts.
				Response.Write(UnicodeClean((string) rs["sName"].Value));
				Response.Write("\r\n\t\t\t\t\t\t</span>\r\n\t\t\t\t\t</td>\r\n\t\t\t\t\t<td align=\"left\" valign=\"top\">\r\n\t\t\t\t\t\t<span class=\"snippetText\">\r\n\t\t\t\t\t\t\t");
				if (Wasabi.Runtime.Strings.Len(s) > 200)
					s = Wasabi.Runtime.Strings.Mid(s, 1, COLTYPE_WP_HEADLINE) + " . . .";
				Response.Write("\t\r\n\t\t\t\t\t\t\t");
				Response.Write(sOrSpace(UnicodeClean(s)));
				Response.Write("\r\n\t\t\t\t\t\t</span>\r\n\t\t\t\t\t</td>\r\n\t\t\t\t\t<td align=\"left\" valign=\"top\">\r\n\t\t\t\t\t\t<span class=\"snippetComment\">\r\n\t\t\t\t\t\t\t");
				Response.Write(sOrSpace(UnicodeClean(NullToBlank(rs["sComment"]))));
				Response.Write("\r\n\t\t\t\t\t\t</span>\r\n\t\t\t\t\t</td>\r\n\t\t\t\t</tr>\r\n\r\n\t\t\t\t");
				
				// Moving to the next row here is what ends the loop; rows come out in the record
				// set's order.
				rs.MoveNext();
				Response.Write("\r\n\r\n\t\t\t");
			}
			Response.Write("\r\n\t\t\t\r\n\t\t\t\r\n\t\t\t");
			// The footer has one icon cell and a cell spanning 4, matching the 5 columns of the
			// edit-UI header.
			if (fShowEditUI)
			{
				Response.Write("\r\n\t\t\t<tr class=\"");
				Response.Write(ZebraFooterClass());
				Response.Write("\">\r\n\t\t\t\t<th align=\"left\">\r\n\t\t\t\t\t");
				NewIconJS(newHref, ShowEditPaneJS("SnippetTable", newScript, null, null, "'newsnip" + SFromBool(fGlobalSnippets) + "'", null));
				Response.Write("\r\n\t\t\t\t</th>\r\n\t\t\t\t<th colspan=\"4\" align=\"left\">\r\n\t\t\t\t\t<a href=\"");
				Response.Write(newHref);
				Response.Write("\" onclick=\"");
				Response.Write(ShowEditPaneJS("SnippetTable", newScript, null, null, "'newsnip" + SFromBool(fGlobalSnippets) + "'", null));
				Response.Write("\">");
				Response.Write(FB_CREATE_NEW_SNIPPET);
				Response.Write("</a>\r\n\t\t\t\t</th>\r\n\t\t\t");
			}
			Response.Write("\r\n\t\t\t</tr>\r\n\r\n\t\t</tbody>\r\n\t");
			EditableTableBodyEnd();
			Response.Write("\r\n");
		}


		/// <summary>
		/// Loads the snippet into the object the caller passed in, then checks access. It returns
		/// false and writes an error message when the id does not load, or when the caller is
		/// neither an admin nor the snippet's owner. For example, a non-admin with person id 7
		/// asking for a snippet owned by 9 gets the no-permissions message with the snippet id.
		/// </summary>
		internal bool LoadSnippet(CSnippet snippet, int ixSnippet)
		{
			bool	result;

			result = false;
			if (!snippet.Load(ixSnippet))
			{
				DlgEditError(Swap1(FB_NO_SUCH_SNIPPET, Wasabi.Runtime.Conversion.CStr(ixSnippet)));
				result = false;
			}
			else if (!IsAdmin() && GetPersonID() != snippet.ixPerson)
			{
				DlgEditError(Swap1(FB_NO_PERMISSIONS_FOR_SNIPPET, Wasabi.Runtime.Conversion.CStr(ixSnippet)));
				result = false;
			}
			else
				result = true;

			return result;
		}


		/// <summary>
		/// Renders the full-page create/edit form. The four err strings are messages from an
		/// earlier validation; empty means no error for that field. On a failed load or access
		/// check it returns early, so only LoadSnippet's error is written.
		/// </summary>
		internal void EditSnippet(int ixSnippet, bool fGlobal, string errName, string errGlobal, string errText, string errComment)
		{
			int ixPerson;
			string sName;
			string s;
			string sComment;
			bool f;
			CSnippet snippet;


			// An id of -1 marks a new snippet, the same value that newHref and newScript send.
			f = Wasabi.Runtime.Conversion.CStr(ixSnippet) == "-1";
			snippet = new CSnippet();

			if (f)
			{
				ixPerson = GetPersonID();
				sName = "";
				s = "";
				sComment = "";

				// pre names the action the form posts, and it is written below into the hidden
				// "pre" input.
				pre = "preNewSnippet";

				DlgBegin(FB_CREATE_A_NEW_SNIPPET);
			}
			else
			{
				if (!LoadSnippet(snippet, ixSnippet))
				{
					return;
				}
				ixPerson = snippet.ixPerson;
				sName = snippet.sName;
				// For an existing snippet, the stored global flag replaces the fGlobal argument;
				// only new snippets take the argument.
				fGlobal = snippet.fGlobal;
				s = snippet.s;
				sComment = snippet.sComment;
				pre = "preEditSnippet";

				DlgBegin(FB_EDIT_SNIPPET);

			}
			// If any error is present, the form is refilled from the posted ixPerson, sName, s and
			// sComment, so a rejected submission shows what was typed. fGlobal is not re-read and
			// keeps the value chosen above.
			if (Wasabi.Runtime.Strings.Len(errGlobal) > 0 || Wasabi.Runtime.Strings.Len(errName) > 0 || Wasabi.Runtime.Strings.Len(errComment) > 0 || Wasabi.Runtime.Strings.Len(errText) > 0)
			{
				ixPerson = IntRequest("ixPerson");
				sName = Request["sName"];
				s = Request["s"];
				sComment = Request["sComment"];
			}
			Response.Write("\r\n\t<form method=\"post\" action=\"default.asp\">\r\n\t\t");
			DlgEditError(errGlobal);
			Response.Write("\r\n\t\t");
			DlgItemBegin(FB_SNIPPET_COLON);
			// These hidden fields post the snippet id, the global flag as 1 or 0, the owner, the
			// return page and the action name.
			Response.Write("\r\n\t\t\t<input type=\"hidden\" name=\"ixSnippet\" value=\"");
			Response.Write(ixSnippet);
			Response.Write("\" />\r\n\t\t\t<input type=\"hidden\" name=\"fGlobal\" value=\"");
			Response.Write(sIif(fGlobal, "1", "0"));
			Response.Write("\" />\r\n\t\t\t<input type=\"hidden\" name=\"ixPerson\" value=\"");
			Response.Write(ixPerson);
			Response.Write("\" />\r\n\t\t\t<input type=\"hidden\" name=\"pgBack\" value=\"pgSnippets\" />\r\n\t\t\t<input type=\"hidden\" name=\"pre\" value=\"");
			Response.Write(pre);
			Response.Write("\" />\r\n\t\t\t<input type=\"text\" \r\n\t\t\t\t   size=\"");
			Response.Write(16);
			Response.Write("\" \r\n\t\t\t\t   maxlength=\"");
			Response.Write(16);
			Response.Write("\" \r\n\t\t\t\t   name=\"sName\" \r\n\t\t\t\t   value=\"");
			// The name input has the same size and maxlength of 16 as sNameToEdit in the pane;
			// DlgEditClass takes errName for the input's class.
			Response.Write(UnicodeClean(sName));
			Response.Write("\"\r\n\t\t\t\t   class=\"");
			Response.Write(DlgEditClass(errName));
			Response.Write("\"/>\r\n\t\t\t");
			DlgEditError(errName);
			Response.Write("\r\n\t\t\t");
			DlgInstructions(Swap1(FB_SNIPPET_NAME_INSTRUCTIONS, UnicodeClean(GetSnippetKey())));
			Response.Write("\r\n\t\t");
			DlgItemEnd();
			Response.Write("\r\n\t\t");
			DlgItemBegin(FB_REPLACEMENT_TEXT);
			Response.Write("\r\n\t\t\t<textarea name=\"s\"\r\n\t\t\t\t\t  cols=\"55\"\r\n\t\t\t\t\t  rows=\"8\"\r\n\t\t\t\t\t  maxlength=\"");
			Response.Write(SNIPPET_TEXT_MAX_LENGTH);
			Response.Write("\"\r\n\t\t\t\t\t  wrap=\"virtual\"\r\n\t\t\t\t\t  onkeyup=\"adjustRows(this)\" onfocus=\"adjustRows(this)\"\r\n\t\t\t>\r\n");
			// The text is written between the textarea tags and cleaned with the textarea variant,
			// as the pane's script does for its textarea.
			Response.Write(UnicodeCleanTextArea(s));
			Response.Write("</textarea>\r\n\t\t\t");
			Response.Write("\r\n\t\t\t");
			DlgEditError(errText);
			Response.Write("\r\n\t\t\t");
			DlgInstructions(Swap2(FB_SNIPPET_REPLACEMENT_TEXT_INSTRUCTIONS, "[[", "]]"));
			Response.Write("\r\n\t\t");
			DlgItemEnd();
			Response.Write("\r\n\t\t");
			DlgItemBegin(FB_NOTES + ":");
			Response.Write("\r\n\t\t\t<input type=\"text\" \r\n\t\t\t\t   size=\"40\" \r\n\t\t\t\t   maxlength=\"");
			Response.Write(SNIPPET_COMMENT_MAX_LENGTH);
			Response.Write("\" \r\n\t\t\t\t   name=\"sComment\" \r\n\t\t\t\t   value=\"");
			Response.Write(UnicodeClean(sComment));
			Response.Write("\"\r\n\t\t\t\t   class=\"");
			Response.Write(DlgEditClass(errComment));
			Response.Write("\"/>\r\n\t\t\t");
			DlgEditError(errComment);
			Response.Write("\r\n\t\t\t");
			DlgInstructions(FB_SNIPPET_COMMENT_INSTRUCTIONS);
			Response.Write("\r\n\t\t");
			DlgItemEnd();
			Response.Write("\r\n\t\t\r\n\t\t");
			DlgOKCancel();
			Response.Write("\r\n\t</form>\r\n");
		}

		/// <summary>
		/// Renders the delete confirmation page for one snippet, and only if LoadSnippet succeeds,
		/// so ownership is checked before any content is shown. The form posts preDeleteSnippet
		/// with the id and owner, and displays the name, text and comment as read-only text with
		/// the delete and cancel buttons.
		/// </summary>
		internal void DeleteSnippet(int ixSnippet)
		{
			int ixPerson;
			string sName;
			string s;
			string sComment;
			CSnippet snippet;


			snippet = new CSnippet();
			
			if (!LoadSnippet(snippet, ixSnippet))
			{
				return;
			}

			ixPerson = snippet.ixPerson;
			sName = snippet.sName;
			s = snippet.s;
			sComment = snippet.sComment;

			Response.Write("\r\n\t<form method=\"post\" action=\"default.asp\">\r\n\t\t");
			DlgBegin(FB_DELETE_SNIPPET);
			Response.Write("\r\n\t\t");
			DlgItemBegin(FB_SNIPPET);
			Response.Write("\r\n\t\t\t<input type=\"hidden\" name=\"ixSnippet\" value=\"");
			Response.Write(ixSnippet);
			Response.Write("\" />\r\n\t\t\t<input type=\"hidden\" name=\"ixPerson\" value=\"");
			Response.Write(ixPerson);
			Response.Write("\" />\r\n\t\t\t<input type=\"hidden\" name=\"pgBack\" value=\"pgSnippets\" />\r\n\t\t\t<input type=\"hidden\" name=\"pre\" value=\"preDeleteSnippet\" />\r\n\t\t\t");
			Response.Write(UnicodeClean(sName));
			Response.Write("\r\n\t\t");
			DlgItemEnd();
			Response.Write("\r\n\t\t");
			DlgItemBegin(FB_REPLACEMENT_TEXT);
			Response.Write("\r\n\t\t\t");
			Response.Write(UnicodeClean(s));
			Response.Write("\r\n\t\t");
			DlgItemEnd();
			Response.Write("\r\n\t\t");
			DlgItemBegin(FB_COMMENT + ":");
			Response.Write("\r\n\t\t\t");
			Response.Write(UnicodeClean(sComment));
			Response.Write("\r\n\t\t");
			DlgItemEnd();
			Response.Write("\r\n\t\t");
			DlgDeleteCancel();
			Response.Write("\r\n\t</form>\r\n");
		}

		internal void editSnippets_was()
		{

		}
	}
}
