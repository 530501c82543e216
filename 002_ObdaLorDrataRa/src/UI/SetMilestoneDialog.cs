using System.Collections.Generic;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The "set milestone" dialog of the case list: it puts the cases sBugs in the milestone
	/// chosen (ixFixFor). A case of another project than a project's milestone moves to that
	/// project, into its top area. The pre action and the page answering it share the request's
	/// one dialog (TheSetMilestoneDialog), so the answer reports what SetMilestone changed and
	/// the cases it could not change.
	/// </summary>
	internal class SetMilestoneDialog
	{
		internal string sBugs;
		internal int ixFixForNew;
		// The milestone's project (below 1 for a milestone of every project) and its top area.
		internal int ixProject = -1;
		internal int ixArea = -1;
		internal string[] rgIxBugsAffected = new string[0];
		internal string[] rgIxBugsNewProject = new string[0];
		private readonly List<string> listErrors = new List<string>();

		private static __Global g
		{
			get { return __Global.__Current; }
		}

		internal SetMilestoneDialog(string sBugs)
		{
			CFixFor fixfor;
			CProject project;
			this.sBugs = sBugs;
			ixFixForNew = g.IntRequest("ixFixFor");
			fixfor = g.GetCFixFor(ixFixForNew);
			if (fixfor != null && fixfor.ixProject > 0)
			{
				ixProject = fixfor.ixProject;
				project = g.GetCProject(ixProject);
				if (project != null)
				{
					ixArea = project.GetTopIxArea();
				}
			}
		}

		/// <summary>
		/// Puts the cases in the milestone, those the user may change: the milestone must be one
		/// he can see, and a case moving to its project needs that project writable too.
		/// </summary>
		internal void SetMilestone()
		{
			List<string> listAffected = new List<string>();
			List<string> listNewProject = new List<string>();
			CFixFor fixfor = g.GetCFixFor(ixFixForNew);
			CBug bug;

			if (fixfor == null || !fixfor.IsReadable())
			{
				listErrors.Add(g.Swap1(g.FB_CANNOT_LOAD_MILESTONE, ixFixForNew));
				return;
			}
			foreach (string sBug in Strings.Split(sBugs ?? "", ","))
			{
				bug = new CBug();
				if (!Information.IsNumeric(sBug) || !bug.Load(Strings.Trim(sBug)))
				{
					continue;
				}
				if (!g.GetMe().CanWrite(ACLSection.Project, bug.ixProject) || (ixProject > 0 && bug.ixProject != ixProject && !g.GetMe().CanWrite(ACLSection.Project, ixProject)))
				{
					listErrors.Add(g.Swap1(g.FB_NO_PERMISSION_ON_BUG, bug.ixBug));
					continue;
				}
				bug.ixFixFor = ixFixForNew;
				if (ixProject > 0 && bug.ixProject != ixProject)
				{
					bug.ixProject = ixProject;
					bug.ixArea = ixArea;
					listNewProject.Add(Conversion.CStr(bug.ixBug));
				}
				bug.Edit(g.GetPersonID(), "", "", false, false);
				listAffected.Add(Conversion.CStr(bug.ixBug));
			}
			rgIxBugsAffected = listAffected.ToArray();
			rgIxBugsNewProject = listNewProject.ToArray();
		}

		/// <summary>
		/// The cases SetMilestone could not change, as errors of the partial answer.
		/// </summary>
		internal void ErrorsAlaCarte()
		{
			foreach (string sError in listErrors)
			{
				g.Response.Write(ObdaLor.Core.Xml.Error(sError));
			}
		}

		/// <summary>
		/// The dialog: the milestones (of every project) and the buttons; it posts to
		/// preSetMilestone and is answered by pgSetMilestoneDialogAlaCarte.
		/// </summary>
		[Picture]
		internal void SetMilestoneDialogAlaCarte()
		{
			g.Response.Write("<form method=\"post\" action=\"default.asp\" id=\"idSetMilestoneForm\" onsubmit=\"return GridSetMilestone.submit(this);\">");
			g.Response.Write(g.ProtectedFormPre("preSetMilestone"));
			g.Response.Write("<input type=\"hidden\" name=\"pg\" value=\"pgSetMilestoneDialogAlaCarte\" /><input type=\"hidden\" name=\"fAlaCarte\" value=\"1\" />");
			g.Response.Write("<input type=\"hidden\" name=\"sBugs\" value=\"" + g.HtmlAttributeEncode(sBugs) + "\" />");
			g.DlgBegin(g.FB_SET_MILESTONE_BUTTON_LABEL);
			g.DlgItemBegin(g.FB_FIX_FOR);
			g.DlgListOfFixFors(ixFixForNew, "", false, false, -1, "dlg", 250, null, true, null);
			g.DlgItemEnd();
			g.DlgItemBegin("");
			g.Response.Write("<input type=\"submit\" name=\"OK\" class=\"dlgButton\" value=\"" + g.HtmlAttributeEncode(g.FB_OK) + "\" />&nbsp;"
				+ "<input type=\"button\" class=\"dlgButton\" value=\"" + g.HtmlAttributeEncode(g.FB_CANCEL) + "\" onclick=\"return GridSetMilestone.hide();\" />");
			g.DlgItemEnd();
			g.DlgEnd();
			g.Response.Write("</form>");
		}

		/// <summary>
		/// The script behind the list's "set milestone" button: it fetches the dialog for the
		/// ticked cases, posts it, and shows the list again once the milestones are set (or the
		/// first error).
		/// </summary>
		[Picture]
		internal static void SetMilestoneDialogJS()
		{
			g.Response.Write(@"var GridSetMilestone = {
	sBugs: function () { return $('input[name=ixBug]:checked').map(function () { return this.value; }).get().join(','); },
	show: function () {
		var sBugs = GridSetMilestone.sBugs();
		if (!sBugs) return false;
		$.get('default.asp', { pg: 'pgSetMilestoneDialogAlaCarte', fAlaCarte: 1, sBugs: sBugs }, function (xml) {
			GridSetMilestone.hide();
			$('<div id=""idSetMilestonePopup"" class=""popup""></div>').html($(xml).find('SetMilestoneDialog').text()).insertAfter('a[command=setmilestone]').show();
		});
		return false;
	},
	hide: function () { $('#idSetMilestonePopup').remove(); return false; },
	submit: function (form) {
		$.post('default.asp', $(form).serialize(), function (xml) {
			var sError = $(xml).find('sError').first().text();
			if (sError) alert(sError); else window.location.reload();
		});
		return false;
	}
};
$('a[command=setmilestone]').unbind('click.setmilestone').bind('click.setmilestone', GridSetMilestone.show);");
		}
	}
}
