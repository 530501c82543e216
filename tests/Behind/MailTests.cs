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
		static readonly string sRun = Environment.GetEnvironmentVariable("MAIL_RUN") ?? "/tmp/dratara-mail";
		static readonly string sSmtpPort = Environment.GetEnvironmentVariable("MAIL_SMTP_PORT") ?? "2525";
		static readonly string sPop3Port = Environment.GetEnvironmentVariable("MAIL_POP3_PORT") ?? "1110";
		static readonly string sPassword = Environment.GetEnvironmentVariable("MAIL_PASSWORD") ?? "dratara";
		const string sDomain = "dratara.test";

		// The fields of the form on the last page whose tag or fields hold sMark, as a browser posts
		// them (checked boxes and radios, the selected or first option), with the given ones instead.
		static object[] Form(BehindSite site, string sMark, params string[] rgsOver)
		{
			int ich = site.sBody.IndexOf(sMark);
			int ichStart = site.sBody.LastIndexOf("<form", ich), ichEnd = site.sBody.IndexOf("</form>", ich);
			string sForm = site.sBody.Substring(ichStart, ichEnd - ichStart);
			List<object> rg = new List<object>();
			foreach (Match m in Regex.Matches(sForm, "<(input|select|textarea)\\b([^>]*)>"))
			{
				string sAttrs = m.Groups[2].Value, sName = Attr(sAttrs, "name"), sType = (Attr(sAttrs, "type") ?? "text").ToLower(), sValue;
				string sInner = m.Groups[1].Value == "input" ? "" : sForm.Substring(m.Index + m.Length, sForm.IndexOf("</" + m.Groups[1].Value, m.Index) - m.Index - m.Length);
				if (sName == null || sName == "" || sType == "submit" || (sType == "radio" || sType == "checkbox") && !Regex.IsMatch(sAttrs, "\\schecked(\\s|=|/|$)"))
					continue;
				if (m.Groups[1].Value == "select")
				{
					Match o = Regex.Match(sInner, "<option[^>]*value=\"([^\"]*)\"[^>]*selected|<option[^>]*selected[^>]*value=\"([^\"]*)\"");
					o = o.Success ? o : Regex.Match(sInner, "<option[^>]*value=\"([^\"]*)\"");
					if (!o.Success) continue;
					sValue = HttpUtility.HtmlDecode(o.Groups[1].Success ? o.Groups[1].Value : o.Groups[2].Value);
				}
				else
					sValue = m.Groups[1].Value == "textarea" ? HttpUtility.HtmlDecode(Regex.Replace(sInner, "^\\r?\\n", "")) : HttpUtility.HtmlDecode(Attr(sAttrs, "value") ?? "");
				rg.Add(sName); rg.Add(sValue);
			}
			for (int i = 0; i < rgsOver.Length; i += 2)
			{
				int j = rg.IndexOf(rgsOver[i]);
				if (j >= 0) rg.RemoveRange(j, 2);
				rg.Add(rgsOver[i]); rg.Add(rgsOver[i + 1]);
			}
			return rg.ToArray();
		}

		static string Attr(string sAttrs, string sName)
		{
			Match m = Regex.Match(sAttrs, "\\s" + sName + "=\"([^\"]*)\"");
			return m.Success ? m.Groups[1].Value : null;
		}

		static string Action(BehindSite site, string sMark)
		{
			string sHead = site.sBody.Substring(site.sBody.LastIndexOf("<form", site.sBody.IndexOf(sMark)));
			return HttpUtility.HtmlDecode(Regex.Match(sHead, "action=\"([^\"]*)\"").Groups[1].Value);
		}

		// Gets sPage, then posts its form that holds sMark with the given fields changed.
		static string Submit(BehindSite site, string sPage, string sMark, params string[] rgsOver)
		{
			site.Get(sPage);
			return site.Post(Action(site, sMark), Form(site, sMark, rgsOver));
		}

		// The site sends its mail through the SMTP host (pgSiteConfigure).
		static BehindSite AdminWithMail()
		{
			BehindSite site = BehindSite.Admin();
			Submit(site, "default.asp?pg=pgSiteConfigure", "name=\"formWithSettings\"", "sSMTPServer", "", "sSMTPServerCustom", "127.0.0.1",
				"nSMTPPort", sSmtpPort, "sSMTPUser", "", "OK", "OK");
			Assert.Equal(302, site.nStatus);
			return site;
		}

		// A new mail account and a mailbox for it (pgCreateDispatcho): its account name.
		static string NewMailbox(BehindSite site, params string[] rgsOver)
		{
			string sAccount = "m" + Guid.NewGuid().ToString("N").Substring(0, 10);
			Submit(site, "default.asp?pg=pgCreateDispatcho&pgBack=pgDispatcho", "preChangeDispatcho", new string[] {
				"sEmail", sAccount + "@" + sDomain, "sFullName", "Support " + sAccount, "sUser", sAccount, "sPass", sPassword,
				"sServer", "127.0.0.1", "sPort", sPop3Port, "fAutoSort", "0", "OK", "OK" }.Concat(rgsOver).ToArray());
			Assert.Contains(sAccount + "@" + sDomain, site.sBody);
			return sAccount;
		}

		static void SendMail(string sFrom, string sTo, string sSubject, string sBody)
		{
			using (SmtpClient smtp = new SmtpClient("127.0.0.1", int.Parse(sSmtpPort)))
				smtp.Send(new MailMessage(sFrom, sTo, sSubject, sBody));
		}

		// One heartbeat that runs (one holding the lock answers "#"): its answer.
		static string Heartbeat(BehindSite site)
		{
			for (int i = 0; i < 60 && site.Get("heartbeat.asp").Trim() == "#"; i++) Thread.Sleep(1000);
			Assert.Equal(200, site.nStatus);
			return site.sBody.Trim();
		}

		// The mail the program sent to sTo (in the catch-all account), waiting for its delivery.
		static string SentMail(string sTo)
		{
			for (int i = 0; i < 50; i++, Thread.Sleep(200))
				foreach (string sFile in Directory.GetFiles(Path.Combine(sRun, "mail/catchall/Maildir/new")))
				{
					string s = File.ReadAllText(sFile);
					if (s.Contains("Envelope-to: " + sTo + "\n")) return s;
				}
			return null;
		}

		[Fact]
		public void AMailboxIsKeptListedEditedAndDeleted()
		{
			BehindSite site = BehindSite.Admin();
			string sAccount = NewMailbox(site, "ixProject", "1", "ixArea", "2", "ixPersonAssignedTo", "2", "fAutoReply", "1", "sReplySubject", "Thanks");
			string ixMailbox = Regex.Match(site.sBody, "ixMailbox=(\\d+)\"[^>]*\\s+title=\"[^\"]*" + sAccount).Groups[1].Value;
			site.Get("default.asp?pg=pgEditDispatcho&pgBack=pgDispatcho&ixMailbox=" + ixMailbox);
			Assert.Equal("127.0.0.1", site.Field("sServer"));
			Assert.Contains("<option selected value=\"2\"", Regex.Match(site.sBody, "name=\"ixArea\".*?</select>", RegexOptions.Singleline).Value);
			Assert.Equal("Thanks", site.Field("sReplySubject"));
			Submit(site, "default.asp?pg=pgEditDispatcho&pgBack=pgDispatcho&ixMailbox=" + ixMailbox, "preChangeDispatcho", "sAliases", "alias-" + sAccount + "@" + sDomain, "OK", "OK");
			Assert.Contains("alias-" + sAccount, site.sBody);
			// A wrong password is refused with the POP3 server's answer; an address is required.
			Submit(site, "default.asp?pg=pgCreateDispatcho&pgBack=pgDispatcho", "preChangeDispatcho", "sEmail", "x" + sAccount + "@" + sDomain, "sUser", "x" + sAccount,
				"sPass", "wrong", "sServer", "127.0.0.1", "sPort", sPop3Port, "OK", "OK");
			Assert.Contains("Dispatcho error login[AUTH] Authentication failed.", site.sBody);
			Submit(site, "default.asp?pg=pgCreateDispatcho&pgBack=pgDispatcho", "preChangeDispatcho", "sEmail", "", "OK", "OK");
			Assert.Contains("No email address", site.sBody);
			Submit(site, "default.asp?pg=pgDeleteDispatcho&ixMailbox=" + ixMailbox, "preDeleteDispatcho", "OK", "Yes");
			Assert.DoesNotContain(sAccount, site.Get("default.asp?pg=pgDispatcho"));
		}

		[Fact]
		public void MailBecomesACaseWithAnAutoReplyAndAReplyJoinsIt()
		{
			BehindSite site = AdminWithMail();
			string sAccount = NewMailbox(site, "sReplySubject", "Got {title}", "sReplyMessage", "Case {case} is open.");
			string sCustomer = "carol-" + sAccount + "@example.com";
			SendMail("Carol <" + sCustomer + ">", sAccount + "@" + sDomain, "Printer " + sAccount, "The printer is on fire.");
			Heartbeat(site);
			string sReply = SentMail(sCustomer);
			Assert.NotNull(sReply);
			string ixBug = Regex.Match(sReply, "Subject: \\(Case (\\d+)\\) Got Printer " + sAccount).Groups[1].Value;
			Assert.Contains("Case " + ixBug + " is open.", sReply);
			Assert.Single(Regex.Matches(sReply, "^From: ", RegexOptions.Multiline).Cast<Match>());
			site.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + ixBug);
			Assert.Contains("Printer " + sAccount, site.sBody);
			Assert.Contains("The printer is on fire.", site.sBody);
			Assert.Contains(sCustomer, site.sBody);
			// The reply goes to another mailbox: its subject names the case, so it joins the case.
			string sAccount2 = NewMailbox(site);
			SendMail(sCustomer, sAccount2 + "@" + sDomain, "RE: (Case " + ixBug + ") Got Printer " + sAccount, "Still burning.");
			Heartbeat(site);
			Assert.Contains("Still burning.", site.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + ixBug));
		}

		[Fact]
		public void ABounceMakesNoCaseAndTheAdministratorIsTold()
		{
			BehindSite site = BehindSite.Admin();
			string sAccount = NewMailbox(site);
			SendMail("MAILER-DAEMON@example.com", sAccount + "@" + sDomain, "Undeliverable " + sAccount, "No such user.");
			Heartbeat(site);
			site.Get("default.asp?pg=pgNotifications");
			Assert.Contains(sAccount + "@" + sDomain + ": 1 emails were bounced", site.sBody);
			site.Get("default.asp?pg=pgList&search=2&searchFor=" + sAccount);
			Assert.DoesNotContain("Undeliverable " + sAccount, site.sBody);
		}
	}
}
