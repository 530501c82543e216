/*
 * Writes a dialog row that lists the permission groups a person belongs to. The groups are fetched
 * through the CPermissionGroup list query, limited to ones not marked deleted, and sorted by name.
 * Each group is written as a link to its edit page, with the names joined by commas. When there
 * are no groups, the row holds the "none" text instead, and a deleted-groups warning can be added
 * below it.
 */
using ObdaLor.DrataRa.Database;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa.UI {
internal class CPersonEditor {

	public
	CPersonEditor()
	{
		fCommitFail=false;
		return;
	}


	public
	bool
	fCommitFail;

	internal static CPermissionGroup GetPermissionGroupList(int ixPerson)
	{
		CSelectQuery query = null;
		CPermissionGroup lstGroups = null;
		CPermissionGroup retval = default(CPermissionGroup);

		// Only rows with fDeleted = 0 are kept, and the list is ordered by group name.
		query = CPermissionGroup.ListPermissionGroupsQuery(ixPerson, false);
		query.AddWhere("PermissionGroup.fDeleted = 0");
		query.AddOrderBy("PermissionGroup.sName");
		lstGroups = new CPermissionGroup();
		lstGroups.List(query);

		retval = lstGroups;
		return retval;
	} // GetPermissionGroupList

	/// <summary>Renders dialog row showing which (user) permission groups a person belongs to.</summary>
	internal static void RenderGroupDialog(int ixPerson, [System.Runtime.InteropServices.Optional] bool? fIncludeGroupsDeletedError) {
		CPermissionGroup groups = null;
		bool fHasGroups = default(bool);
		StringBuilder sbNames = null;

		if (!(null != fIncludeGroupsDeletedError)) {
			fIncludeGroupsDeletedError = false;
		}
		__Global.__Current.DlgItemBeginWithId(__Global.__Current.FB_GROUPS + ":", "idRowGroupMembership");
		groups = CPersonEditor.GetPermissionGroupList(ixPerson);
		fHasGroups = false;
		sbNames = new StringBuilder();

		// fHasGroups doubles as the separator flag. It puts a comma before every name except the
		// first, so groups A and B give "A, B".
		while (groups.MoveNext())
		{
			if (fHasGroups) {
				sbNames.Append(", ");
			} else {
				fHasGroups = true;
			}
			// Each group name is passed through UnicodeClean before it goes into the link text.
			sbNames.Append(Wasabi.Runtime.Strings.FormatString("<a href=\"{0}\">{1}</a>", GroupEditor.EditUrl(groups.ixPermissionGroup),
						__Global.__Current.UnicodeClean(groups.sName)));
		}
		// if we don't print anything out, the javascript can't tell
		// the difference between the message not getting loaded and
		// the person not being in any groups.
		__Global.__Current.Response.Write("<div style=\"vertical-align:top;\">");
		if (fHasGroups) {
			__Global.__Current.Response.Write(sbNames.ToString());
		} else {
			__Global.__Current.Response.Write(__Global.__Current.FB_NONE);
		}
		__Global.__Current.Response.Write("</div>\r\n\t\t");
		// The warning appears only when the caller asks for it and the person has at least one
		// group left.
		if (fHasGroups && fIncludeGroupsDeletedError.Value) {
			__Global.__Current.Response.Write("\r\n\t\t<div class=\"error\" id=\"idDivGroupsDeletedError\">\r\n\t\t\t");
			__Global.__Current.Response.Write(__Global.__Current.FB_PERSON_GROUPS_DELETED_WARNING);
			__Global.__Current.Response.Write("\t\r\n\t\t</div>");
		}
		__Global.__Current.DlgItemEnd();
	} // RenderGroupDialog
} // CPersonEditor
}
