////////////////////////////////////////////////////////////////////////////////
//
//  massmail.cs
// 
//  File contains GetAddresses, GetAdminAddresses, ComposeMassMail, SendMassMail,
//  SendAdminMail
//
/////////////////////////////////////////////////////////////////////////////////

using Wasabi;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Mail;
using Wasabi.Runtime.Web;
using ObdaLor.DrataRa.UI;

using System.Collections;
using System.Collections.Generic;

namespace ObdaLor.DrataRa
{
    partial class __Global : GlobalBase
    {
        /// <summary>
        /// Builds a comma-separated list of assignee emails. When fBugs is true it lists them for
        /// the case numbers in rgBug; otherwise it uses the current user's filter, and rgBug is not
        /// read, so it may be null. Rows with a blank email are skipped. For example, rows "a@x",
        /// "" and "b@x" give "a@x,b@x". If there are no addresses, the result is "".
        /// </summary>
        internal string GetAddresses(string[] rgBug /*As String()*/, bool fBugs) /*As String*/
        {
            var oBugList = new CBugList();
            RecordSet rs = null;
            CFilter oFilter = null;
            string sAddresses = null;

            if (fBugs)
            {
                rs = oBugList.ListAssignedEmailsByBugs(rgBug);
            }
            else
            {
                oFilter = GetMyFilter();
                rs = oBugList.ListAssignedEmailsByFilter(oFilter);
            }

            sAddresses = "";
            while (!(rs.EOF))
            {
                if (Strings.Len(NullToBlank(rs["sEmail"])) > 0)
                {
                    // Every kept address is followed by a comma; the last comma is removed after
                    // the loop.
                    sAddresses = sAddresses + (string)rs["sEmail"].Value + ",";
                }

                rs.MoveNext();
            }

            if ((Strings.Len(sAddresses) > 0))
            {
                // Drops that trailing comma. The length check keeps Left from being given -1 when
                // nothing was collected.
                sAddresses = Strings.Left(sAddresses, Strings.Len(sAddresses) - 1);
            }

            // The record set is closed before returning on every path.
            CloseRS(ref rs);
            return sAddresses;
        }

        internal string GetAdminAddresses() /*As String*/
        {
            RecordSet rs = null;
            string sAddresses = null;

            // Unlike GetAddresses, this loop does not skip blank emails.
            rs = CPersonList.ListAdminEmails();

            sAddresses = "";
            while (!(rs.EOF))
            {
                sAddresses += (string)rs["sEmail"].Value;
                rs.MoveNext();
                // The separator is added only when another row follows, so no trailing comma needs
                // trimming. Two rows "a" and "b" give "a,b".
                if (!(rs.EOF)) sAddresses += ",";
            }

            CloseRS(ref rs);
            return sAddresses;
        }

        internal void ComposeMassMail()
        {
            string[] sBugs_rgBugs = null;
            int i;
            bool fBugs;
            
            // Without a usable mail server, only a tip is shown and no form is written.
            if (!CanSiteSendEmail())
            {
                BugTip(FB_SMTP_SERVER, FB_MISSING_SMTP_SERVER, true);
                return;
            }

            // sBugs is a comma-separated list of case numbers. If any entry is not numeric, such
            // as "12,abc", the method returns before writing anything. This also keeps the values
            // safe to place into the case links below.
            if (Strings.Len(sBugs) > 0)
            {
                fBugs = true;

                sBugs_rgBugs = Strings.Split(sBugs, ",");

                int loopTo = Information.UBound(sBugs_rgBugs, 1);
                for (i = 0; i <= loopTo; ++i)
                {
                    if (!Information.IsNumeric(sBugs_rgBugs[i]))
                    {
                        return;
                    }
                }
            }
            else
            {
                // With no case list, recipients come from the current filter, and sBugs_rgBugs
                // stays null.
                fBugs = false;
            }

            Response.Write(@"
	<form action=""default.asp"" method=""post"" name=""formWithEmail"">
		");
            // The form posts back to pgList together with the protected-form fields for the
            // preSendMassMail action.
            Response.Write(ProtectedFormPre("preSendMassMail"));
            Response.Write(@"
		<input type=""hidden"" name=""pg"" value=""pgList"" />

		");
            DlgBegin(FB_EMAIL_REMINDER);
            Response.Write(@"

			");
            DlgItemBegin(FB_FROM + ":");
            Response.Write(@"
				<input class=""dlg"" 
					   type=""edit"" 
					   size=""60"" 
					   maxlength=""80"" 
					   name=""sFrom"" 
					   style=""width:500px""
					   value=""");
            // The From field defaults to the current person's email.
            Response.Write(UnicodeClean(LookupEnglish("Person", "sEmail", "ixPerson", GetPersonID())));
            Response.Write(@""" />
			");
            DlgItemEnd();
            Response.Write(@"

			");
            DlgItemBegin(FB_SUBJECT + ":");
            Response.Write(@"
				<input type=""edit"" 
					   class=""dlg""
					   size=""60"" 
					   maxlength=""80"" 
					   name=""sSubject"" 
					   style=""width:500px""
					   value=""");
            Response.Write(FB_MASSMAIL_DEFAULT_SUBJECT);
            Response.Write(@""" />
			");
            DlgItemEnd();
            Response.Write(@"

	
			");
            DlgItemBegin(FB_TO + ":");
            Response.Write(@"
				<input class=""dlg""
					   type=""edit"" 
					   size=""60"" 
					   name=""sTo"" 
					   style=""width:500px""
					   value=""");
            // The To field is prefilled from the same case list or filter chosen above.
            Response.Write(UnicodeClean(GetAddresses(sBugs_rgBugs, fBugs)));
            Response.Write(@""" />
			");
            DlgItemEnd();
            Response.Write(@"
				
			");
            DlgItemBegin(FB_MESSAGE + ":");
            Response.Write(@"

				");
            DlgInstructionsWidth(FB_REVIEW_EMAIL, Conversion.CStr(MAX_EMAIL_TO_DELETE_OVERFLOW));
            Response.Write(@"
				<textarea class=""dlg""
						  name=""sMessage"" 
						  style=""width:500px""
						  rows=""16"" 
						  cols=""60"" 
						  wrap=""virtual"">");
            // The message body is the instructions, then one line per case (for example "12:
            // <prefix>/default.asp?12"), then the sender's full name.
            Response.Write(Swap1(FB_EMAIL_INSTRUCTIONS, this.GetURLPrefix()) + Strings.vbCrLf + Strings.vbCrLf);
            if (fBugs)
            {
                int loopTo1 = Information.UBound(sBugs_rgBugs, 1);
                for (i = 0; i <= loopTo1; ++i)
                {
                    Response.Write(FB_CASE + " " + sBugs_rgBugs[i] + ": " + GetURLPrefix() + "/default.asp?" + sBugs_rgBugs[i] + Strings.vbCrLf);
                }
            }

            Response.Write(@"
				");
            Response.Write(Strings.vbCrLf + UnicodeClean(LookupEnglish("Person", "sFullName", "ixPerson", GetPersonID())));
            Response.Write(@"</textarea>
			");
            DlgItemEnd();
            Response.Write(@"

			");
            DlgItemBegin("&nbsp;");
            Response.Write(@"
					<input id=""Button_SendEmail"" class=""dlgButton"" type=""submit"" name=""OK"" value=""");
            // Both buttons are named OK, so the handler tells Send from Cancel only by the
            // submitted value, FB_SEND or FB_CANCEL.
            Response.Write(FB_SEND);
            Response.Write(@""" />
					<input id=""Button_CancelEmail"" class=""dlgButton"" type=""submit"" name=""OK"" value=""");
            Response.Write(FB_CANCEL);
            Response.Write(@""" />
			");
            DlgItemEnd();
            Response.Write(@"

		");
            DlgEnd();
            Response.Write(@"
	</form>
	
	<script language=""JavaScript"" type=""text/javascript"">
	<!--
		var oFocusStart = document.formWithEmail.sFrom;
	// -->
	</script>
");
        }

        /// <summary>
        /// Sends one separate email to each address parsed from sTo; blank entries are skipped.
        /// Each failure is appended to sError after a line break. The result is true only if sError
        /// is empty after the loop, so text already in sError on entry also makes it return false.
        /// Example: "a@x, b@x" where b fails leaves sError as a CRLF plus b's error, and the method
        /// returns false.
        /// </summary>
        internal bool SendMassMail(string sFrom, string sSubject, string sTo, string sMessage, ref string sError) /*As Boolean*/
        {
            List<string> address_list = null;
            string temp_error = null;
            string sTo_current = null;
            IEnumerator enumerator_to = null;
            bool fSent = false;

            address_list = global::Wasabi.Runtime.Mail.MailMessage.AddressListFromString(sTo);

            enumerator_to = address_list.GetEnumerator();
            while (enumerator_to.MoveNext())
            {
                sTo_current = (string)enumerator_to.Current;
                // Reset for each address, so only that send's error is appended.
                temp_error = "";
                if (Strings.Trim(sTo_current) != "")
                {
                    SendEmail(sFrom, Strings.Trim(sTo_current), sSubject, sMessage, MailType.Other, 0, ref temp_error);
                    if (temp_error != "")
                    {
                        sError = sError + Strings.vbCrLf + temp_error;
                    }
                }
            }

            if (Strings.Len(sError) == 0)
            {
                fSent = true;
            }
            return fSent;
        }

        internal void SendAdminMail(string sFrom, string sSubject, string sMessage, ref string sError)
        {
            var oPerson = default(CPerson);

            // The footer, holding the URL prefix and the requester's remote address, is added
            // before any sending.
            sMessage = sMessage + Swap2(FB_ADMIN_EMAIL_FOOTER, GetURLPrefix(), this.GetRemoteAddress());

            // A signed-in sender uses their own email address, and the sFrom argument is ignored.
            // SendMassMail's return value is discarded, so callers must check sError to detect
            // failures.
            if (IsAnyUser())
            {
                oPerson = GetMe();
                SendMassMail(oPerson.sEmail, sSubject, GetAdminAddresses(), sMessage, ref sError);
                return;
            }
            
            SendMassMail(sFrom, sSubject, GetAdminAddresses(), sMessage, ref sError);
        }

        internal void massmail_was()
        {
        }
    }
}
