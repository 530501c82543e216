using System.Text.RegularExpressions;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Functional;
using Wasabi.Runtime.Mail;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The heartbeat's mail task. Each mailbox whose interval (minutes) since it was last checked
	/// has passed, longest waiting first, is read through POP or IMAP: each message not taken in
	/// before becomes an inquiry in the mailbox's project, or an e-mail on the case its subject
	/// names ("(Case 12)" in the site's language, the number after the site's case prefix);
	/// bounced mail is only counted. Failed logins, bounces and messages
	/// that cannot be taken in are reported through fnLogError (text, URL); a good login clears
	/// the mailbox's login error. A new case is due when the mailbox says so. The task stops when
	/// its time (seconds) is up.
	/// </summary>
	internal class CHeartbeatTask
	{
		private static readonly Regex reDeliveryReport = new Regex("^Content-Type:[ \\t]*multipart/report;(?:[^\\r\\n]|\\r?\\n[ \\t])*delivery-status", RegexOptions.Multiline | RegexOptions.IgnoreCase);

		private bool fMoreWork;

		static private __Global g { get { return __Global.__Current; } }

		/// <summary>True when a mailbox was checked.</summary>
		internal bool PerformTask(Function<string, string, int> fnLogError, int nEmailTimeout)
		{
			double dStart = Dates.Timer();
			bool fChecked = false;
			CMailbox mailbox;
			RecordSet rs = new CMailboxList().ListNow(false, true);
			fMoreWork = false;
			try
			{
				for (; !rs.EOF && !fMoreWork; rs.MoveNext())
				{
					mailbox = new CMailbox();
					if (!mailbox.Load(g.NullToZero(rs["ixMailbox"])) || Dates.DateAdd("n", mailbox.nInterval, mailbox.dtLastChecked) > Dates.UTCNow())
						continue;
					fChecked = true;
					CheckMailbox(mailbox, fnLogError, dStart, nEmailTimeout);
				}
			}
			finally
			{
				g.CloseRS(ref rs);
			}
			return fChecked;
		}

		/// <summary>True when the last PerformTask ran out of time before all mail was read.</summary>
		internal bool IsMoreWork()
		{
			return fMoreWork;
		}

		private void CheckMailbox(CMailbox mailbox, Function<string, string, int> fnLogError, double dStart, int nEmailTimeout)
		{
			string sURL = "default.asp?pg=pgEditDispatcho&ixMailbox=" + mailbox.ixMailbox, sUid;
			int cBounced = 0;
			IMailClient client = mailbox.fIMAP
				? (IMailClient)new ImapClient(mailbox.sServer, mailbox.sUser, mailbox.sPass, Conversion.CLng(mailbox.sPort), mailbox.fDeleteMessages)
				: new PopClient(mailbox.sServer, mailbox.sUser, mailbox.sPass, Conversion.CLng(mailbox.sPort));
			client.Timeout = 60000;
			try
			{
				client.Login();
			}
			catch (System.Exception e)
			{
				fnLogError(mailbox.FormatMailErrorInfo(e.Message), sURL);
				return;
			}
			mailbox.SuccessfulLogin();
			try
			{
				for (int i = 1; i <= client.Count; i++)
				{
					if (Dates.Timer() - dStart >= nEmailTimeout)
					{
						fMoreWork = true;
						break;
					}
					sUid = client.GetUidl(i);
					if (mailbox.IsBadMessage(sUid))
						continue;
					// Marked seen first, so a message that fails is not tried again.
					mailbox.AddSeenMessage(sUid);
					try
					{
						if (TakeMessage(mailbox, client.FetchSource(i)))
							cBounced++;
					}
					catch (System.Exception e)
					{
						fnLogError(mailbox.sEmail + ": " + e.Message, sURL);
					}
					// POP deletes it; IMAP marks it seen, and deleted only with fDeleteMessages.
					client.Delete(i);
				}
			}
			finally
			{
				client.Logout();
				// Seen ids no longer on the server are dropped only after a whole pass.
				if (!fMoreWork)
					mailbox.ClearOldSeenMessages();
				mailbox.dtLastChecked = Dates.UTCNow();
				mailbox.Commit();
			}
			if (cBounced > 0)
				fnLogError(mailbox.sEmail + ": " + cBounced + " emails were bounced", sURL);
		}

		/// <summary>
		/// Takes in one message (its source): true, doing nothing, when it is a bounce (a delivery
		/// report, or from the mailer daemon or postmaster).
		/// </summary>
		internal static bool TakeMessage(CMailbox mailbox, string sRaw)
		{
			MailMessage msg = new MailMessage();
			CBug bug = new CBug();
			string sFrom, sSubject, sHeaders;
			System.Text.RegularExpressions.Match m;
			int ich = sRaw.IndexOf("\r\n\r\n");
			sHeaders = ich < 0 ? sRaw : sRaw.Substring(0, ich);
			msg.ParseEmail(sRaw, false, true);
			sFrom = msg.From == null ? "" : msg.From.Address;
			if (reDeliveryReport.IsMatch(sHeaders) || Regex.IsMatch(sFrom, "^(mailer-daemon|postmaster)@", RegexOptions.IgnoreCase))
				return true;
			sSubject = (msg.Subject ?? "").Trim();
			m = Regex.Match(sSubject, "\\(" + Regex.Escape(g.FB_CASE_InSiteLanguage()) + " " + Regex.Escape(g.g_config.sCasePrefix ?? "") + "(\\d+)\\)", RegexOptions.IgnoreCase);
			if (m.Success && bug.Load(m.Groups[1].Value))
			{
				if (bug.fOpen)
					bug.Edit(mailbox.ixPersonOpenedBy, sRaw, "", true, true);
				else
					bug.Reopen(mailbox.ixPersonOpenedBy, sRaw, "", true, true);
				return false;
			}
			bug = new CBug();
			bug.sTitle = sSubject.Length == 0 ? sFrom : (sSubject.Length > 128 ? sSubject.Substring(0, 124) + "..." : sSubject);
			bug.ixProject = mailbox.ixProject;
			bug.ixArea = mailbox.ixArea;
			bug.ixFixFor = mailbox.ixFixFor;
			bug.ixPriority = mailbox.ixPriority;
			bug.ixPersonAssignedTo = mailbox.ixPersonAssignedTo;
			// Category 3: inquiry.
			bug.ixCategory = 3;
			bug.ixMailbox = mailbox.ixMailbox;
			bug.sCustomerEmail = msg.From == null ? "" : msg.From.ToString();
			// Due nDue hours (nDueTime 1), working hours (2), days (3) or working days (4) from now.
			if (mailbox.fDueDate)
				bug.dtDue = (mailbox.nDueTime == 2 || mailbox.nDueTime == 4)
					? g.WorkingDateAdd(mailbox.nDueTime == 4 ? "d" : "h", mailbox.nDue, Dates.UTCNow())
					: Dates.DateAdd(mailbox.nDueTime == 3 ? "d" : "h", mailbox.nDue, Dates.UTCNow());
			bug.Create(mailbox.ixPersonOpenedBy, sRaw, "", true, true);
			// The auto-reply goes from the mailbox to the correspondent, its subject naming the new
			// case (so a reply to it comes back to the case), with the placeholders filled.
			if (mailbox.fAutoReply && sFrom.Length > 0)
			{
				string sError = "";
				g.SendEmail(g.FormatEmailAddress(mailbox.sFullName, mailbox.sEmail), sFrom,
					"(" + g.FB_CASE_InSiteLanguage() + " " + g.g_config.sCasePrefix + bug.ixBug + ") " + g.ReplacePlaceHolders(mailbox.sReplySubject, bug.sTicket, bug.ixBug, sFrom, bug.sTitle),
					g.ReplacePlaceHolders(mailbox.sReplyMessage, bug.sTicket, bug.ixBug, sFrom, bug.sTitle), MailType.AutoReply, bug.ixBug, ref sError);
			}
			return false;
		}
	}

	internal partial class __Global : GlobalBase
	{
		internal void CHeartbeatTask_was() { }
	}
}
