using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
	internal partial class __Global
	{
		/// <summary>The link class of wiki page ixWikiPage: "unread" when it changed since the user last saw it.</summary>
		internal string WikiPageLinkClass(int ixWikiPage)
		{
			CWikiPage page = new CWikiPage();
			return page.Load(ixWikiPage, false, false, true) ? page.LinkClass : "";
		}

		/// <summary>The project of the user's current filter, -1 for all projects.</summary>
		internal int GetFilterProject()
		{
			return GetMyFilter().ixProject;
		}

		/// <summary>The wording of a workflow rule's assignee choice; a chosen person shows by name, so gets "".</summary>
		internal string WorkflowAssignToString(int nWorkflowAssignTo)
		{
			switch ((WorkflowAssignTo)nWorkflowAssignTo)
			{
				case WorkflowAssignTo.PrimaryContact: return FB_PRIMARY_CONTACT;
				case WorkflowAssignTo.Opener: return FB_CASE_OPENER;
				case WorkflowAssignTo.Resolver: return FB_CASE_RESOLVER;
				case WorkflowAssignTo.Closer: return FB_CASE_CLOSER;
				case WorkflowAssignTo.NoChange: return FB_NO_CHANGE;
				default: return "";
			}
		}

		/// <summary>
		/// The community (when community is on) and public permission cells of a row of the wiki
		/// list, matching the headers written above it.
		/// </summary>
		internal void ColumnsSimpleOrGroupPermissions(CWiki oWiki)
		{
			PermissionCells(oWiki.nPermissionCommunity, oWiki.nPermissionPublic, FB_EDIT);
		}

		/// <summary>The same cells for a row of the discussion group list.</summary>
		internal void ColumnsSimpleOrGroupPermissions(CDiscussGroup oGroup)
		{
			PermissionCells(oGroup.nPermissionCommunity, oGroup.nPermissionPublic, FB_POST);
		}

		private void PermissionCells(int nCommunity, int nPublic, string sWrite)
		{
			if (IsCommunityOn())
			{
				Response.Write("<td>" + PermissionWord(nCommunity, sWrite) + "</td>");
			}
			Response.Write("<td>" + PermissionWord(nPublic, sWrite) + "</td>");
		}

		private string PermissionWord(int nPermission, string sWrite)
		{
			return nPermission <= 0 ? FB_NONE : nPermission == 1 ? FB_READ : sWrite;
		}
		/// <summary>
		/// A typed title word as the title word index keeps words (punctuation trimmed off its
		/// ends, at most 30 characters), to be matched as the start of indexed words.
		/// </summary>
		internal string StripTitleWordPrefix(string sWord)
		{
			return Strings.Left((sWord ?? "").Trim(".,;:!?\"'()[]{}<>".ToCharArray()), 30);
		}
		/// <summary>
		/// Whether sURLName can name a discussion group in its addresses ("default.asp?NAME",
		/// "NAME.group.topic"): up to 32 letters, digits, "_" and "-", starting with a letter, so
		/// that it is never read as a case number and holds no dot.
		/// </summary>
		internal bool IsValidDiscussURL(string sURLName)
		{
			return System.Text.RegularExpressions.Regex.IsMatch(sURLName ?? "", "^[A-Za-z][A-Za-z0-9_-]{0,31}$");
		}
	}
}
