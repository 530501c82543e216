/*
 * Draws the two forms of the discussion area that a visitor writes in: the public post or reply
 * form, and the private e-mail reply form. RawpgDiscussPost hands the page-wide ixDiscussGroup and
 * ixDiscussTopicParent to DiscussPost, which checks the group before writing anything. Both forms
 * post to default.asp through a protected pre step (preDiscussSubmitReply or preDiscussEmailReply)
 * and carry their ids in hidden fields. Every field is refilled from Request, so a post that the
 * pre step refused comes back with its text and with the error strings that step set.
 */
using Wasabi.Runtime;
using ObdaLor.DrataRa.UI;

namespace ObdaLor.DrataRa
{
	internal partial class __Global : GlobalBase
	{
		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgDiscussPost()
		{
			// Passes the page-wide values on, so DiscussPost can also be called with other ids.
			DiscussPost(ixDiscussGroup, ixDiscussTopicParent);
		}

		/// <summary>
		/// The form that posts a new topic of group ixDiscussGroup (ixDiscussTopicParent 0) or a
		/// reply to thread ixDiscussTopicParent, through preDiscussSubmitReply, with the errors
		/// of a post it refused. A visitor not logged on gives a name, email and homepage.
		/// </summary>
		internal void DiscussPost(int ixDiscussGroup, int ixDiscussTopicParent)
		{
			CDiscussGroup dg = GetReadonlyDiscussGroup(ixDiscussGroup);
			// The checks short-circuit, so DiscussLayoutBegin runs only for a group that exists
			// and can be written to. If any check fails, only the not-accessible page is written.
			if (dg == null || !dg.CanWrite() || !DiscussLayoutBegin(ixDiscussGroup, ixDiscussTopicParent))
			{
				DiscussNotAccessible(ixDiscussGroup);
				return;
			}
			// Shows the errors the pre step left for a refused post. An empty error writes
			// nothing.
			foreach (string sErr in new string[] { errHeadline, errPost, errFullName })
			{
				if (Strings.Len(sErr) > 0) Response.Write("<h3 style=\"color:red\">" + sErr + "</h3>");
			}
			// VeryUniqueID gives a new value on each render, so two renders of the form never
			// share an sUniquePost.
			Response.Write("<form method=\"post\" action=\"default.asp\">" + ProtectedFormPre("preDiscussSubmitReply")
				+ Forms.HiddenInput("ixDiscussGroup", Conversion.CStr(ixDiscussGroup)) + Forms.HiddenInput("ixDiscussTopicParent", Conversion.CStr(ixDiscussTopicParent))
				+ Forms.HiddenInput("sUniquePost", VeryUniqueID()));
			HoneyPotFields();
			DlgBegin(ixDiscussTopicParent == 0 ? FB_NEW_TOPIC : FB_REPLY_TO_THIS_TOPIC);
			// Only a visitor who is not logged on is asked for a name, e-mail and homepage.
			if (!IsAnyUser())
			{
				DlgItemBegin(FB_NAME);
				Response.Write("<input type=\"text\" class=\"dlgText\" name=\"sFullName\" size=\"40\" value=\"" + HtmlAttributeEncode(Request["sFullName"] ?? "") + "\" />");
				DlgItemEnd();
				DlgItemBegin(FB_EMAIL);
				Response.Write("<input type=\"text\" class=\"dlgText\" name=\"sEmail\" size=\"40\" value=\"" + HtmlAttributeEncode(Request["sEmail"] ?? "") + "\" />");
				DlgItemEnd();
				DlgItemBegin(FB_HOMEPAGE);
				Response.Write("<input type=\"text\" class=\"dlgText\" name=\"sURL\" size=\"40\" value=\"" + HtmlAttributeEncode(Request["sURL"] ?? "") + "\" />");
				DlgItemEnd();
			}
			DlgItemBegin(FB_HEADLINE);
			// A reply's headline is read-only but is still refilled and submitted.
			Response.Write("<input type=\"text\" class=\"dlgText\" name=\"sHeadline\" size=\"60\" maxlength=\"128\" value=\"" + HtmlAttributeEncode(Request["sHeadline"] ?? "") + "\""
				+ (ixDiscussTopicParent == 0 ? "" : " readonly=\"readonly\"") + " />");
			DlgItemEnd();
			DlgItemBegin(FB_MESSAGE);
			Response.Write("<textarea class=\"dlg\" name=\"sPost\" rows=\"12\" cols=\"60\">" + UnicodeCleanTextArea(Request["sPost"] ?? "") + "</textarea>");
			DlgInstructions(dg.sPostHelpHTML);
			DlgItemEnd();
			DlgOKCancel();
			DlgEnd();
			Response.Write("</form>");
			// Closes the layout that DiscussLayoutBegin opened. This line is reached only when
			// that call returned true.
			DiscussLayoutEnd();
		}

		/// <summary>
		/// The form of a private reply to post ixDiscussTopic (preDiscussEmailReply, which goes back
		/// to thread ixDiscussTopicParent of group ixDiscussGroup), with the error of one refused.
		/// </summary>
		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgComposeEmailReply()
		{
			foreach (string sErr in new string[] { errMain, errEmail })
			{
				if (Strings.Len(sErr) > 0) Response.Write("<h3 style=\"color:red\">" + sErr + "</h3>");
			}
			// The hidden pg sends the browser to the thread page after the pre step.
			// ixDiscussTopic is read from the request because it is not a page-wide value.
			Response.Write("<form method=\"post\" action=\"default.asp\">" + ProtectedFormPre("preDiscussEmailReply") + Forms.HiddenInput("pg", "pgDiscussThread")
				+ Forms.HiddenInput("ixDiscussGroup", Conversion.CStr(ixDiscussGroup)) + Forms.HiddenInput("ixDiscussTopicParent", Conversion.CStr(ixDiscussTopicParent))
				+ Forms.HiddenInput("ixDiscussTopic", Conversion.CStr(IntRequest("ixDiscussTopic"))) + Forms.HiddenInput("sUniqueEmail", VeryUniqueID()));
			DlgBegin(FB_SEND_EMAIL);
			// Each pair is a row label and the name of the field that Request refills.
			foreach (string[] rgs in new string[][] { new string[] { FB_NAME, "sFullName" }, new string[] { FB_YOUR_EMAIL, "sFrom" }, new string[] { FB_SUBJECT, "sSubject" } })
			{
				DlgItemBegin(rgs[0]);
				Response.Write("<input type=\"text\" class=\"dlgText\" name=\"" + rgs[1] + "\" size=\"60\" value=\"" + HtmlAttributeEncode(Request[rgs[1]] ?? "") + "\" />");
				DlgItemEnd();
			}
			DlgItemBegin(FB_MESSAGE);
			Response.Write("<textarea class=\"dlg\" name=\"sMessage\" rows=\"12\" cols=\"60\">" + UnicodeCleanTextArea(Request["sMessage"] ?? "") + "</textarea>");
			DlgItemEnd();
			DlgOKCancel();
			DlgEnd();
			Response.Write("</form>");
		}
	}
}
