using System.Collections.Generic;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	internal partial class __Global : GlobalBase
	{
		// -------------------------------------------------------------
		// Notification mail about case events
		// -------------------------------------------------------------

		/// <summary>
		/// Mails the people who follow the case about event evt: the person it is assigned to and
		/// those subscribed to it, except the person who made the event; each one who wants
		/// notifications (fNotify), has an address, is not deleted and is under his daily limit
		/// (EmailLog). The mail (the event's header, the case's address and the event's text) is
		/// queued as an EventNotification; the heartbeat sends it.
		/// </summary>
		internal void NotifyOfBugEvent(CBug bug, CBugEvent evt)
		{
			List<int> rgixPerson = new List<int>();
			CCmd cmd;
			RecordSet rs;
			CPerson person;
			CEmailLog log;
			string sText, sError = "";
			if (bug.ixPersonAssignedTo > 0)
				rgixPerson.Add(bug.ixPersonAssignedTo);
			cmd = GetCmd("SELECT ixPerson FROM Subscriptions WHERE ixBug = ?", "I");
			cmd.SetParam(1, bug.ixBug);
			for (rs = cmd.Execute(); !rs.EOF; rs.MoveNext())
				if (!rgixPerson.Contains(NullToZero(rs["ixPerson"])))
					rgixPerson.Add(NullToZero(rs["ixPerson"]));
			CloseRS(ref rs);
			sText = evt.ParseEmail() ? evt.sUnescapedBodyText : evt.s;
			foreach (int ixPerson in rgixPerson)
			{
				person = new CPerson();
				if (ixPerson == evt.ixPerson || !person.Load(ixPerson) || !person.fNotify || person.fDeleted || IsNothingOrEmpty(person.sEmail))
					continue;
				log = new CEmailLog(ixPerson, evt);
				log.Commit();
				if (!log.fSent)
					continue;
				SendEmail(g_config.sReplyEmail, FormatEmailAddress(person.sFullName, person.sEmail),
					"(" + FB_CASE_InSiteLanguage() + " " + g_config.sCasePrefix + bug.ixBug + ") " + bug.sTitle,
					BugEventHeaderContent(evt.evt, evt.fExternal, evt.ixPerson, evt.ixPersonAssignedTo, evt.sStatus, evt.sVerb, bug.ixBug, false, true)
						+ "\r\n\r\n" + GetURLPrefix() + "/default.asp?" + bug.ixBug + "\r\n\r\n" + sText,
					MailType.EventNotification, bug.ixBug, ref sError);
			}
		}
	}
}
