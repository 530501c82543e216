/*
 * Drives the help desk site over HTTP the way a browser would, and checks the mail it receives and
 * sends through local SMTP and POP3 hosts. Form, Attr and Action read a form from the last fetched
 * page, and Submit fetches a page and posts that form with chosen fields replaced. Most tests
 * first point the site at the SMTP host (AdminWithMail) and make a mailbox (NewMailbox), then send
 * mail in with SendMail. Next they run heartbeat.asp so the site fetches and sends its mail, and
 * read what it sent from the catch-all Maildir with SentMail. Each test builds its names from a
 * new Guid so that data left by earlier runs cannot match, and a test that breaks a site setting
 * restores it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Xunit;

namespace Tests.Behind
{
	// Mail through the mail hosts that mail-hosts.sh starts (SMTP MAIL_SMTP_PORT, POP3
	// MAIL_POP3_PORT, any account name logs on with MAIL_PASSWORD; mail the program sends lands in
	// MAIL_RUN/mail/catchall/Maildir), on the copy of the site behind the licence check.
	public class MailTests
	{
		/// <summary>
		/// Each setting falls back to its default when its environment variable is unset; SentMail
		/// reads the catch-all Maildir under sRun.
		/// </summary>
		internal static readonly string sRun = Environment.GetEnvironmentVariable("MAIL_RUN") ?? "/tmp/dratara-mail";
		static readonly string sSmtpPort = Environment.GetEnvironmentVariable("MAIL_SMTP_PORT") ?? "2525";
		static readonly string sPop3Port = Environment.GetEnvironmentVariable("MAIL_POP3_PORT") ?? "1110";
		static readonly string sPassword = Environment.GetEnvironmentVariable("MAIL_PASSWORD") ?? "dratara";
		/// <summary>
		/// Every mailbox address is the account name at this domain, so mail sent to it lands in
		/// the POP3 account of the same name, whose name is also the logon.
		/// </summary>
		const string sDomain = "dratara.test";

		// The fields of the form on the last page whose tag or fields hold sMark, as a browser posts
		// them (checked boxes and radios, the selected or first option), with the given ones instead.
		static object[] Form(BehindSite site, string sMark, params string[] rgsOver)
		{
			// The mark must be on the page: the form is located around its first occurrence.
			int ich = site.sBody.IndexOf(sMark);
			// The form runs from the nearest "<form" before the mark to the first "</form>" after
			// it, so the mark may sit in the form tag itself or in any of its fields.
			int ichStart = site.sBody.LastIndexOf("<form", ich), ichEnd = site.sBody.IndexOf("</form>", ich);
			string sForm = site.sBody.Substring(ichStart, ichEnd - ichStart);
			List<object> rg = new List<object>();
			// Opening tags are taken in page order; group 1 is the tag name and group 2 the raw
			// attribute text.
			foreach (Match m in Regex.Matches(sForm, "<(input|select|textarea)\\b([^>]*)>"))
			{
				// A field with no type counts as text, and the type is lowercased so that a
				// mixed-case type is still recognised.
				string sAttrs = m.Groups[2].Value, sName = Attr(sAttrs, "name"), sType = (Attr(sAttrs, "type") ?? "text").ToLower(), sValue;
				// For select and textarea, the inner text runs up to the first closing tag of the
				// same kind after the opening tag; an input has none.
				string sInner = m.Groups[1].Value == "input" ? "" : sForm.Substring(m.Index + m.Length, sForm.IndexOf("</" + m.Groups[1].Value, m.Index) - m.Index - m.Length);
				// Skips what a browser leaves out: nameless fields, submit buttons, and radios or
				// checkboxes without a standalone checked attribute. Callers add buttons such as
				// OK themselves through the overrides.
				if (sName == null || sName == "" || sType == "submit" || (sType == "radio" || sType == "checkbox") && !Regex.IsMatch(sAttrs, "\\schecked(\\s|=|/|$)"))
					continue;
				if (m.Groups[1].Value == "select")
				{
					// The selected attribute may come before or after value, so the value lands in
					// group 1 or group 2 depending on which alternative matched.
					Match o = Regex.Match(sInner, "<option[^>]*value=\"([^\"]*)\"[^>]*selected|<option[^>]*selected[^>]*value=\"([^\"]*)\"");
					// With nothing selected, the first option that has a value is posted, as a
					// browser would post the first option.
					o = o.Success ? o : Regex.Match(sInner, "<option[^>]*value=\"([^\"]*)\"");
					// A select with no valued option adds no field.
					if (!o.Success) continue;
					sValue = HttpUtility.HtmlDecode(o.Groups[1].Success ? o.Groups[1].Value : o.Groups[2].Value);
				}
				else
					sValue = m.Groups[1].Value == "textarea" ? HttpUtility.HtmlDecode(Regex.Replace(sInner, "^\\r?\\n", "")) : HttpUtility.HtmlDecode(Attr(sAttrs, "value") ?? "");
				// Pairs are kept flat as name, value; a name such as several checked boxes can
				// appear more than once.
				rg.Add(sName); rg.Add(sValue);
			}
			for (int i = 0; i < rgsOver.Length; i += 2)
			{
				// An override removes the first pair found for its name and appends its own pair,
				// so a name the form lacks is simply added. For example, overrides sEvent "x", OK
				// "OK" on a form holding sEvent "" yield the other fields, then sEvent x, OK OK.
				int j = rg.IndexOf(rgsOver[i]);
				if (j >= 0) rg.RemoveRange(j, 2);
				rg.Add(rgsOver[i]); rg.Add(rgsOver[i + 1]);
			}
			// Returned as object[] to match the name, value params that site.Post takes.
			return rg.ToArray();
		}

		static string Attr(string sAttrs, string sName)
		{
			// Only double-quoted values are read, and the name must follow whitespace so that a
			// longer attribute ending in the name does not match; otherwise the result is null.
			Match m = Regex.Match(sAttrs, "\\s" + sName + "=\"([^\"]*)\"");
			return m.Success ? m.Groups[1].Value : null;
		}

		static string Action(BehindSite site, string sMark)
		{
			// Finds the form the same way as Form; the first action attribute after "<form" is the
			// form tag's own action.
			string sHead = site.sBody.Substring(site.sBody.LastIndexOf("<form", site.sBody.IndexOf(sMark)));
			// Decoded because the action is written HTML-encoded in the page.
			return HttpUtility.HtmlDecode(Regex.Match(sHead, "action=\"([^\"]*)\"").Groups[1].Value);
		}

		// Gets sPage, then posts its form that holds sMark with the given fields changed.
		static string Submit(BehindSite site, string sPage, string sMark, params string[] rgsOver)
		{
			site.Get(sPage);
			// Posts to the form's own action, so the pre and page parameters it carries in its URL
			// go along.
			return site.Post(Action(site, sMark), Form(site, sMark, rgsOver));
		}

		// The site sends its mail through the SMTP host (pgSiteConfigure).
		internal static BehindSite AdminWithMail()
		{
			BehindSite site = BehindSite.Admin();
			// An empty sSMTPServer together with a custom server and port makes the site send
			// through the local SMTP host without a user name.
			Submit(site, "default.asp?pg=pgSiteConfigure", "name=\"formWithSettings\"", "sSMTPServer", "", "sSMTPServerCustom", "127.0.0.1",
				"nSMTPPort", sSmtpPort, "sSMTPUser", "", "OK", "OK");
			// Saved settings answer with a redirect, so any other status means the form was
			// refused.
			Assert.Equal(302, site.nStatus);
			return site;
		}

		// A new mail account and a mailbox for it (pgCreateDispatcho): its account name.
		static string NewMailbox(BehindSite site, params string[] rgsOver)
		{
			// An "m" and ten hex characters make a fresh account name on each call.
			string sAccount = "m" + Guid.NewGuid().ToString("N").Substring(0, 10);
			// The caller's overrides follow the defaults, so Form applies them later and they win;
			// for example, fAutoSort "1" replaces the default "0".
			Submit(site, "default.asp?pg=pgCreateDispatcho&pgBack=pgDispatcho", "preChangeDispatcho", new string[] {
				"sEmail", sAccount + "@" + sDomain, "sFullName", "Support " + sAccount, "sUser", sAccount, "sPass", sPassword,
				"sServer", "127.0.0.1", "sPort", sPop3Port, "fAutoSort", "0", "OK", "OK" }.Concat(rgsOver).ToArray());
			// The new address must show on the page the post lands on.
			Assert.Contains(sAccount + "@" + sDomain, site.sBody);
			return sAccount;
		}

		// The ixMailbox of the account's mailbox, from the mailbox list.
		static string IxMailbox(BehindSite site, string sAccount)
		{
			// Takes the ixMailbox of the list link whose title holds the account name; the result
			// is an empty string if there is none.
			return Regex.Match(site.Get("default.asp?pg=pgDispatcho"), "ixMailbox=(\\d+)\"[^>]*\\s+title=\"[^\"]*" + sAccount).Groups[1].Value;
		}

		static void SendMail(string sFrom, string sTo, string sSubject, string sBody)
		{
			// Sends through the local SMTP host with no credentials, the same host the site sends
			// through.
			using (SmtpClient smtp = new SmtpClient("127.0.0.1", int.Parse(sSmtpPort)))
				smtp.Send(new MailMessage(sFrom, sTo, sSubject, sBody));
		}

		// One heartbeat that runs (one holding the lock answers "#"): its answer.
		internal static string Heartbeat(BehindSite site)
		{
			// While the answer is "#", another heartbeat holds the lock: it retries once a second
			// up to 60 times, then returns the last answer even if it is still "#".
			for (int i = 0; i < 60 && site.Get("heartbeat.asp").Trim() == "#"; i++) Thread.Sleep(1000);
			Assert.Equal(200, site.nStatus);
			return site.sBody.Trim();
		}

		// The mail the program sent to sTo holding sText (in the catch-all account), waiting for it.
		internal static string SentMail(string sTo, string sText = "")
		{
			// Up to 50 passes, 200 ms apart (about ten seconds), and every pass re-reads all files
			// in new/. The sleep sits in the increment, so it runs after each empty pass.
			for (int i = 0; i < 50; i++, Thread.Sleep(200))
				foreach (string sFile in Directory.GetFiles(Path.Combine(sRun, "mail/catchall/Maildir/new")))
				{
					string s = File.ReadAllText(sFile);
					// Matching the whole Envelope-to line up to its newline stops one address from
					// matching a longer one that ends with it; the default empty sText accepts any
					// mail to sTo.
					if (s.Contains("Envelope-to: " + sTo + "\n") && s.Contains(sText)) return s;
				}
			return null;
		}

		// A case made from a mail to a new mailbox (which auto-replies): its number.
		internal static string NewCaseByMail(BehindSite site, string sCustomer, string sTitle, params string[] rgsMailbox)
		{
			// rgsMailbox are overrides for the new mailbox's form, such as auto-sort settings.
			string sAccount = NewMailbox(site, rgsMailbox);
			SendMail(sCustomer, sAccount + "@" + sDomain, sTitle, "Help with " + sTitle);
			// A heartbeat fetches the mail, the same or a later one sends the auto-reply.
			string sReply = null;
			// Up to five heartbeats, each followed by a wait of up to about ten seconds for a
			// reply to the customer.
			for (int i = 0; i < 5 && sReply == null; i++)
			{
				Heartbeat(site);
				sReply = SentMail(sCustomer);
			}
			// The case number comes from "(Case N)" in the reply's subject; it is an empty string
			// when no reply arrived.
			return Regex.Match(sReply ?? "", "Subject: \\(Case (\\d+)\\)").Groups[1].Value;
		}

		[Fact]
		public void AMailboxIsKeptListedEditedAndDeleted()
		{
			BehindSite site = BehindSite.Admin();
			string sAccount = NewMailbox(site, "ixProject", "1", "ixArea", "2", "ixPersonAssignedTo", "2", "fAutoReply", "1", "sReplySubject", "Thanks");
			string ixMailbox = IxMailbox(site, sAccount);
			site.Get("default.asp?pg=pgEditDispatcho&pgBack=pgDispatcho&ixMailbox=" + ixMailbox);
			Assert.Equal("127.0.0.1", site.Field("sServer"));
			// Singleline lets .*? cross line breaks, and being lazy it stops at the area select's
			// own </select>.
			Assert.Contains("<option selected value=\"2\"", Regex.Match(site.sBody, "name=\"ixArea\".*?</select>", RegexOptions.Singleline).Value);
			Assert.Equal("Thanks", site.Field("sReplySubject"));
			// The edit form posts back every value it shows, with only the alias added.
			Submit(site, "default.asp?pg=pgEditDispatcho&pgBack=pgDispatcho&ixMailbox=" + ixMailbox, "preChangeDispatcho", "sAliases", "alias-" + sAccount + "@" + sDomain, "OK", "OK");
			Assert.Contains("alias-" + sAccount, site.sBody);
			// A wrong password is refused with the POP3 server's answer; an address is required.
			Submit(site, "default.asp?pg=pgCreateDispatcho&pgBack=pgDispatcho", "preChangeDispatcho", "sEmail", "x" + sAccount + "@" + sDomain, "sUser", "x" + sAccount,
				"sPass", "wrong", "sServer", "127.0.0.1", "sPort", sPop3Port, "OK", "OK");
			// The refusal text carries the POP3 server's own answer.
			Assert.Contains("Dispatcho error login[AUTH] Authentication failed.", site.sBody);
			Submit(site, "default.asp?pg=pgCreateDispatcho&pgBack=pgDispatcho", "preChangeDispatcho", "sEmail", "", "OK", "OK");
			Assert.Contains("No email address", site.sBody);
			Submit(site, "default.asp?pg=pgDeleteDispatcho&ixMailbox=" + ixMailbox, "preDeleteDispatcho", "OK", "Yes");
			Assert.DoesNotContain(sAccount, site.Get("default.asp?pg=pgDispatcho"));
		}

		// A manual mailbox's form opened while the site had no Inbox project offers it (-1); saved
		// once the Inbox project exists, the mailbox goes to that project.
		[Fact]
		public void AManualMailboxSavedForTheInboxOnceItExistsGoesToTheInboxProject()
		{
			BehindSite site = BehindSite.Admin();
			NewMailbox(site, "ixProject", "-1");
			string sAccount = NewMailbox(site, "ixProject", "-1");
			site.Get("default.asp?pg=pgEditDispatcho&pgBack=pgDispatcho&ixMailbox=" + IxMailbox(site, sAccount));
			// The project select must show a project named Inbox as selected, not the -1 the
			// mailbox was saved with.
			Assert.Matches("<option selected value=\"\\d+\">Inbox<", Regex.Match(site.sBody, "name=\"ixProject\".*?</select>", RegexOptions.Singleline).Value);
		}

		[Fact]
		public void MailBecomesACaseWithAnAutoReplyAndAReplyJoinsIt()
		{
			BehindSite site = AdminWithMail();
			// {title} and {case} in the reply settings are filled in, as the subject and body
			// checks below show.
			string sAccount = NewMailbox(site, "sReplySubject", "Got {title}", "sReplyMessage", "Case {case} is open.");
			string sCustomer = "carol-" + sAccount + "@example.com";
			SendMail("Carol <" + sCustomer + ">", sAccount + "@" + sDomain, "Printer " + sAccount, "The printer is on fire.");
			Heartbeat(site);
			string sReply = SentMail(sCustomer);
			Assert.NotNull(sReply);
			string ixBug = Regex.Match(sReply, "Subject: \\(Case (\\d+)\\) Got Printer " + sAccount).Groups[1].Value;
			Assert.Contains("Case " + ixBug + " is open.", sReply);
			// Multiline makes ^ match at each line, so exactly one From header line must appear in
			// the reply.
			Assert.Single(Regex.Matches(sReply, "^From: ", RegexOptions.Multiline).Cast<Match>());
			site.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + ixBug);
			Assert.Contains("Printer " + sAccount, site.sBody);
			Assert.Contains("The printer is on fire.", site.sBody);
			Assert.Contains(sCustomer, site.sBody);
			// The customer answers the case's reply (through another mailbox, checked at once): it joins the case.
			Submit(site, "default.asp?pg=pgEditBug&command=reply&ixBug=" + ixBug, "preSubmitBug", "sEvent", "Unplug it.", "OK", "Send");
			Heartbeat(site);
			// The subject of the mail carrying the reply, with "Re: " in front, is what the
			// customer answers with.
			string sSubject = Regex.Match(SentMail(sCustomer, "Unplug it.") ?? "", "^Subject: ([^\r\n]*)", RegexOptions.Multiline).Groups[1].Value;
			string sAccount2 = NewMailbox(site);
			SendMail(sCustomer, sAccount2 + "@" + sDomain, "Re: " + sSubject, "Still burning.");
			Heartbeat(site);
			Assert.Contains("Still burning.", site.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + ixBug));
		}

		[Fact]
		public void ABounceMakesNoCaseAndTheAdministratorIsTold()
		{
			BehindSite site = BehindSite.Admin();
			string sAccount = NewMailbox(site);
			// A MAILER-DAEMON sender marks the mail as a bounce.
			SendMail("MAILER-DAEMON@example.com", sAccount + "@" + sDomain, "Undeliverable " + sAccount, "No such user.");
			Heartbeat(site);
			site.Get("default.asp?pg=pgNotifications");
			Assert.Contains(sAccount + "@" + sDomain + ": 1 emails were bounced", site.sBody);
			site.Get("default.asp?pg=pgList&search=2&searchFor=" + sAccount);
			Assert.DoesNotContain("Undeliverable " + sAccount, site.sBody);
		}
	
		[Fact]
		public void ARepliesAndNotificationsGoOutThroughSmtp()
		{
			BehindSite site = AdminWithMail();
			string sId = Guid.NewGuid().ToString("N").Substring(0, 10), sCustomer = "dave-" + sId + "@example.com", sBob = "bob-" + sId + "@example.com";
			string ixBug = NewCaseByMail(site, sCustomer, "Lamp " + sId);
			Submit(site, "default.asp?pg=pgCreateAccount&pgBack=pgPeople", "name=\"sFullName\"", "sFullName", "Bob " + sId, "sEmail", sBob,
				"bPassword", "1", "sPassword1", "Secret123", "sPassword2", "Secret123", "OK", "OK");
			BehindSite bob = new BehindSite();
			// Bob uses his own session, apart from the administrator's.
			Assert.True(bob.LogOn(sBob, "Secret123"));
			// The case's subscribe link (SubscribeLink2).
			bob.Get("default.asp?pre=preSubscribe&pg=pgEditBug&command=view&ixBug=" + ixBug);
			Submit(site, "default.asp?pg=pgEditBug&command=reply&ixBug=" + ixBug, "preSubmitBug", "sEvent", "We are on it.", "OK", "Send");
			Heartbeat(site);
			string sReply = SentMail(sCustomer, "We are on it.");
			Assert.Contains("Subject: (Case " + ixBug + ") Lamp " + sId, sReply);
			Assert.Contains("Subject: (Case " + ixBug + ") Lamp " + sId, SentMail(sBob, "We are on it."));
			// Bob's person number is read from his option on the assign page.
			string ixBob = Regex.Match(site.Get("default.asp?pg=pgEditBug&command=assign&ixBug=" + ixBug), "value=\"(\\d+)\"[^>]*>Bob " + sId + "<").Groups[1].Value;
			Submit(site, "default.asp?pg=pgEditBug&command=assign&ixBug=" + ixBug, "preSubmitBug", "ixPersonAssignedTo", ixBob, "sEvent", "Bob, yours.");
			Heartbeat(site);
			Assert.Contains("Bugevent email assigned: Bob " + sId, SentMail(sBob, "Bob, yours."));
		}

		[Fact]
		public void MailTheSmtpServerRefusesIsReportedAndCanBeDeleted()
		{
			BehindSite site = AdminWithMail();
			string sId = Guid.NewGuid().ToString("N").Substring(0, 10), sCustomer = "erin-" + sId + "@example.com";
			string ixBug = NewCaseByMail(site, sCustomer, "Fan " + sId);
			try
			{
				// SMTP port 1 makes the site's connection fail; the finally block restores the
				// working settings with a fresh administrator session.
				Submit(site, "default.asp?pg=pgSiteConfigure", "name=\"formWithSettings\"", "nSMTPPort", "1", "OK", "OK");
				Submit(site, "default.asp?pg=pgEditBug&command=reply&ixBug=" + ixBug, "preSubmitBug", "sEvent", "Lost " + sId, "OK", "Send");
				Heartbeat(site);
				Heartbeat(site);
			}
			finally
			{
				AdminWithMail();
			}
			site.Get("default.asp?pg=pgNotifications");
			Assert.Contains("Connection refused", site.sBody);
			// The notification's delete link is written HTML-encoded, hence the decode before it
			// is fetched.
			Match m = Regex.Match(site.sBody, "href=\"(default.asp\\?pre=preDeleteMessage[^\"]*)\"[^>]*>[^<]*Subject: \\(Case " + ixBug + "\\) Fan " + sId);
			Assert.True(m.Success);
			site.Get(HttpUtility.HtmlDecode(m.Groups[1].Value));
			Assert.DoesNotContain("Subject: (Case " + ixBug + ") Fan " + sId, site.Get("default.asp?pg=pgNotifications"));
			Assert.Contains("(outgoing message deleted by site administrator)", site.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + ixBug));
		}
	
		[Fact]
		public void AnMboxOfTwoMailsMakesTwoCasesAndATestMailOne()
		{
			BehindSite site = AdminWithMail();
			string sAccount = NewMailbox(site, "sReplySubject", "{title}"), ixMailbox = IxMailbox(site, sAccount);
			// Messages are split at lines starting "From "; the ">From" body line is expected back
			// on the case as "From the start.".
			string sMbox = "From x@example.com Mon Dec 14 00:00:00 2026\nFrom: ann-" + sAccount + "@example.com\nSubject: One " + sAccount + "\n\nFirst body.\n>From the start.\n\n"
				+ "From y@example.com Mon Dec 14 00:00:01 2026\nFrom: ben-" + sAccount + "@example.com\nSubject: Two " + sAccount + "\n\nSecond body.\n";
			Submit(site, "default.asp?pg=pgImportMbox", "name=\"sMbox\"", "ixMailbox", ixMailbox, "sMbox", sMbox, "OK", "OK");
			// The page reports how many mails were imported.
			Assert.Contains("<p>2</p>", site.sBody);
			Submit(site, "default.asp?pg=pgImportTestMail", "name=\"sMessage\"", "ixMailbox", ixMailbox, "sMessage", "From: cy-" + sAccount + "@example.com\nSubject: Three " + sAccount + "\n\nThird body.\n", "OK", "OK");
			Assert.Contains("<p>1</p>", site.sBody);
			Heartbeat(site);
			// Each entry is "sender subject|body"; the body's CRLF shows as <br> on the case page.
			foreach (string s in new string[] { "ann One|First body.\r\nFrom the start.", "ben Two|Second body.", "cy Three|Third body." })
			{
				string[] rgs = s.Split('|'), rgsWho = rgs[0].Split(' ');
				// The auto-reply subject is just {title}, so the case number is followed by the
				// subject's first word.
				string ixBug = Regex.Match(SentMail(rgsWho[0] + "-" + sAccount + "@example.com") ?? "", "Subject: \\(Case (\\d+)\\) " + rgsWho[1]).Groups[1].Value;
				site.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + ixBug);
				Assert.Contains(rgsWho[1] + " " + sAccount, site.sBody);
				Assert.Contains(rgs[1].Replace("\r\n", "<br>"), site.sBody);
			}
		}

		[Fact]
		public void MassMailGoesToEachAddressAndABadOneIsNamed()
		{
			BehindSite site = AdminWithMail();
			string sId = Guid.NewGuid().ToString("N").Substring(0, 10), sTo1 = "kim-" + sId + "@example.com", sTo2 = "lee-" + sId + "@example.com";
			// Both addresses go in one comma-separated To field.
			Submit(site, "default.asp?pg=pgComposeMassMail", "formWithEmail", "sTo", sTo1 + ", " + sTo2, "sSubject", "Mass " + sId, "sMessage", "Hello all.", "OK", "Send");
			Assert.Equal(200, site.nStatus);
			Heartbeat(site);
			foreach (string sTo in new string[] { sTo1, sTo2 })
			{
				string sMail = SentMail(sTo, "Subject: Mass " + sId);
				Assert.Contains("Hello all.", sMail);
				// Each mail's To line holds only its own address, so every address gets a mail of
				// its own.
				Assert.Contains("To: " + sTo + "\n", sMail);
			}
			Submit(site, "default.asp?pg=pgComposeMassMail", "formWithEmail", "sTo", "not an address", "sSubject", "Mass " + sId, "sMessage", "x", "OK", "Send");
			Assert.Contains("Invalid e-mail address: not an address", site.sBody);
		}
	
		[Fact]
		public void ACaseMovedInAnAutoSortedProjectTrainsTheSorterAndTheSorterResets()
		{
			BehindSite site = AdminWithMail();
			string sId = Guid.NewGuid().ToString("N").Substring(0, 10);
			string ixBug = NewCaseByMail(site, "olga-" + sId + "@example.com", "Invoice " + sId, "fAutoSort", "1", "ixProjectAlternate", "-1");
			site.Get("default.asp?pg=pgEditBug&command=edit&ixBug=" + ixBug);
			// Another area of the case's project (the inbox the mailbox sorts into).
			string sAreas = Regex.Match(site.sBody, "name=\"ixArea\".*?</select>", RegexOptions.Singleline).Value;
			// The project of the case's current area, from the selected option.
			string ixProject = Regex.Match(sAreas, "<option selected value=\"\\d+\" ixProject=\"(\\d+)\"").Groups[1].Value;
			// The double space matches an option with no selected attribute, so this is another
			// area of the same project.
			Match area = Regex.Match(sAreas, "<option  value=\"(\\d+)\" ixProject=\"" + ixProject + "\">([^<]*)<");
			Assert.True(area.Success);
			Submit(site, "default.asp?pg=pgEditBug&command=edit&ixBug=" + ixBug, "preSubmitBug", "ixArea", area.Groups[1].Value, "sEvent", "Billing.");
			Assert.Equal(302, site.nStatus);
			// The heartbeat does the training request the move left.
			Heartbeat(site);
			// The case page shows the new area after an en dash.
			Assert.Contains("&#8211; " + area.Groups[2].Value + "</div>", site.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + ixBug));
			site.Get("default.asp?pg=pgResetSorter");
			Assert.Contains("Sure reset sorter", site.sBody);
			Submit(site, "default.asp?pg=pgResetSorter", "preResetSorter", "OK", "Yes");
			Assert.Contains("name=\"formWithSettings\"", site.sBody);
		}
	
		[Fact]
		public void TheHeartbeatRunsTheDailyTasksAndAnotherWhileItRunsAnswersLocked()
		{
			BehindSite site = AdminWithMail();
			string sEsc = "esc-" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@example.com";
			Submit(site, "default.asp?pg=pgCreateAccount&pgBack=pgPeople", "name=\"sFullName\"", "sFullName", "Esc " + sEsc, "sEmail", sEsc, "fEscalationReport", "1", "OK", "OK");
			// The daily tasks queue the person's escalation report; the next heartbeat sends it.
			Heartbeat(site);
			Heartbeat(site);
			Assert.NotNull(SentMail(sEsc, "Subject: Escalation report subject"));
			// Four heartbeats run at once, each in a new session.
			string[] rgs = System.Threading.Tasks.Task.WhenAll(Enumerable.Range(0, 4).Select(i =>
				System.Threading.Tasks.Task.Run(() => new BehindSite().Get("heartbeat.asp").Trim()))).Result;
			// At least one must find the lock held and answer "#", and at least one must run and
			// answer "-" or "+".
			Assert.Contains(rgs, s => s.StartsWith("#"));
			Assert.Contains(rgs, s => s == "-" || s == "+");
		}
	}
}
