/*
 * Runs end-to-end xUnit tests over HTTP through a BehindSite client, against the copy of the site
 * behind the licence check. The tests cover people and their kinds, groups and project
 * permissions, preferences, passwords, mailed reset links, sign-up settings, directory log-on and
 * the reassignment of cases. PostForm does most of the work: it finds the last matching form in
 * the current page, keeps the values a browser would send and applies the test's changes, so each
 * test first Gets the page whose form it posts. Tests that change site settings restore them in
 * finally blocks, since all tests share one database. QueuedLink and UntieLena reach that database
 * directly through BehindDb.
 */
using System;
using System.Collections.Generic;
using System.Net;
using MySql.Data.MySqlClient;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests.Behind
{
	// People, groups and permissions, preferences, passwords and accounts, on the copy of the site
	// behind the licence check: each job through its pages' own forms.
	public class PeopleTests
	{
		/// <summary>
		/// Takes the first 8 hex digits of a new Guid, so each run's names and addresses differ
		/// from those of people left by earlier runs in the shared database.
		/// </summary>
		static string Unique() { return Guid.NewGuid().ToString("N").Substring(0, 8); }

		// Posts the form of the last page whose action or hidden pre names sPre, with the fields as
		// the page fills them (checked radios and boxes, selected options) and the given changes
		// (name, value; a null value drops the field).
		internal static string PostForm(BehindSite site, string sPre, params string[] rgNameValue)
		{
			// mForm is overwritten on each match, so when several forms carry the same pre, the
			// last one in the page is used. A form matches when its action contains pre=sPre or
			// when it holds a hidden input named pre with that value.
			Match mForm = null;
			foreach (Match m in Regex.Matches(site.sBody, "<form\\b([^>]*)>(.*?)</form>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
				if (m.Groups[1].Value.Contains("pre=" + sPre) || Regex.IsMatch(m.Groups[2].Value, "<input[^>]*name=\"pre\"[^>]*value=\"" + sPre + "\""))
					mForm = m;
			Assert.True(mForm != null, "the page has the form of " + sPre);
			List<KeyValuePair<string, string>> rgField = new List<KeyValuePair<string, string>>();
			// The alternation captures inputs in group 1, select attributes and body in groups 2
			// and 3, and textarea attributes and body in groups 4 and 5. Only one branch succeeds
			// per match, so joining groups 1, 2 and 4 yields that element's attributes.
			foreach (Match m in Regex.Matches(mForm.Groups[2].Value, "<input\\b([^>]*)>|<select\\b([^>]*)>(.*?)</select>|<textarea\\b([^>]*)>(.*?)</textarea>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
			{
				string sAttrs = m.Groups[1].Value + m.Groups[2].Value + m.Groups[4].Value;
				string sName = Attr(sAttrs, "name"), sType = (Attr(sAttrs, "type") ?? "text").ToLower();
				// Nameless fields and submit, button and file inputs are left out; tests add
				// "OK","OK" themselves to stand for the pressed submit button.
				if (string.IsNullOrEmpty(sName) || sType == "submit" || sType == "button" || sType == "file") continue;
				// Unticked radios and check boxes are left out, so only the checked member of a
				// radio group is sent.
				if ((sType == "radio" || sType == "checkbox") && !Regex.IsMatch(sAttrs, "\\bchecked\\b")) continue;
				string sValue = Attr(sAttrs, "value") ?? "";
				if (m.Groups[2].Success)
				{
					// Takes the selected option, or else the first option; an option without a
					// value attribute gives an empty string.
					Match mOpt = Regex.Match(m.Groups[3].Value, "<option\\b[^>]*\\bselected\\b[^>]*>");
					if (!mOpt.Success) mOpt = Regex.Match(m.Groups[3].Value, "<option\\b[^>]*>");
					sValue = mOpt.Success ? Attr(mOpt.Value, "value") ?? "" : "";
				}
				else if (m.Groups[4].Success) sValue = Regex.Replace(WebUtility.HtmlDecode(m.Groups[5].Value), "^\r?\n", "");  // as a browser reads a text area
				rgField.Add(new KeyValuePair<string, string>(sName, sValue));
			}
			// rgNameValue holds alternating names and values and must have an even length. Each
			// name first removes every field of that name, then adds itself unless its value is
			// null. For example, ("bPassword", null) drops the box entirely, and ("nType", "1")
			// replaces the checked radio's value.
			for (int i = 0; i < rgNameValue.Length; i += 2)
			{
				rgField.RemoveAll(kv => kv.Key == rgNameValue[i]);
				if (rgNameValue[i + 1] != null) rgField.Add(new KeyValuePair<string, string>(rgNameValue[i], rgNameValue[i + 1]));
			}
			// The fields are flattened into alternating name and value for site.Post; the page's
			// own fields keep their order, and the changed ones come last.
			List<object> rgPost = new List<object>();
			foreach (KeyValuePair<string, string> kv in rgField) { rgPost.Add(kv.Key); rgPost.Add(kv.Value); }
			// The action is HTML-decoded so that &amp; becomes &; a missing or empty action falls
			// back to default.asp.
			string sAction = WebUtility.HtmlDecode(Attr(mForm.Groups[1].Value, "action") ?? "default.asp");
			return site.Post(sAction.Length == 0 ? "default.asp" : sAction, rgPost.ToArray());
		}

		static string Attr(string sAttrs, string sName)
		{
			// Matches only double-quoted attributes, regardless of case. It returns null when the
			// attribute is missing, so callers can tell a missing attribute from an empty one.
			Match m = Regex.Match(sAttrs, "\\b" + sName + "\\s*=\\s*\"([^\"]*)\"", RegexOptions.IgnoreCase);
			return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
		}

		// A new person through pgCreateAccount (nType 0 normal, 1 administrator, 2 community, 3
		// virtual); his id from the list of people.
		internal static int NewPerson(BehindSite admin, string sName, string sEmail, int nType, string sPassword)
		{
			// A form posted twice with the same persontimestamp saves once: one form a second. The
			// password box is ticked with a password typed, as the page's script ticks it.
			System.Threading.Thread.Sleep(1000);
			// The page is fetched first so that PostForm finds the signup form and posts its
			// hidden fields with it.
			admin.Get("default.asp?pg=pgCreateAccount&pgBack=pgPeople");
			// With an empty password, bPassword is dropped, so the person is made without one; the
			// virtual person is created this way.
			PostForm(admin, "preSignup", "sFullName", sName, "sEmail", sEmail, "nType", nType.ToString(),
				"bPassword", sPassword.Length > 0 ? "1" : null, "sPassword1", sPassword, "sPassword2", sPassword, "OK", "OK");
			Assert.Equal(200, admin.nStatus);
			// The number is looked up by full name, so names must be unique; Unique() ensures
			// that.
			return IxPerson(admin, sName);
		}

		internal static int IxPerson(BehindSite admin, string sName)
		{
			// The filters list people of every status and kind. The regex requires the closing
			// quote right after the name, so a longer name that begins with sName does not match.
			admin.Get("default.asp?pg=pgPeople&fPeopleStatus=3&fPeopleNormal=1&fPeopleCommunity=1&fPeopleVirtual=1&fRefine=1&sPeopleName=" + WebUtility.UrlEncode(sName));
			Match m = Regex.Match(admin.sBody, "ixPerson=(\\d+)\"\\s*title=\"[^\"]*: " + Regex.Escape(sName) + "\"");
			Assert.True(m.Success, sName + " is in the list of people");
			return int.Parse(m.Groups[1].Value);
		}

		[Fact]
		public void APersonIsMadeEditedMadeInactiveAndLogsOnAsANormalUser()
		{
			BehindSite admin = BehindSite.Admin();
			string s = Unique(), sEmail = "p" + s + "@example.org";
			int ixPerson = NewPerson(admin, "Pat " + s, sEmail, 0, "Pw" + s);

			BehindSite pat = new BehindSite();
			Assert.True(pat.LogOn(sEmail, "Pw" + s), "the new person logs on with his password");
			Assert.Contains("Pat " + s, pat.sBody);
			pat.Get("default.asp?pg=pgPeople");
			// The "Add new person" link serves as the sign of administrator rights throughout
			// these tests.
			Assert.DoesNotContain("Add new person", pat.sBody);
			// A normal user's own preferences cannot make him an administrator.
			pat.Get("default.asp?pg=pgPrefs");
			// Posts nType=1 from the person's own preferences; the test expects this to have no
			// effect.
			PostForm(pat, "prePrefs", "nType", "1", "OK", "OK");
			pat.Get("default.asp?pg=pgPeople");
			Assert.DoesNotContain("Add new person", pat.sBody);

			// Waits a second so this form's persontimestamp differs from the previous save, as
			// NewPerson explains.
			System.Threading.Thread.Sleep(1000);
			admin.Get("default.asp?pg=pgEditPerson&pgBack=pgPeople&ixPerson=" + ixPerson);
			PostForm(admin, "prePrefs", "sFullName", "Pat Edited " + s, "sPhone", "555-" + s, "OK", "OK");
			admin.Get("default.asp?pg=pgPersonInfo&ixPerson=" + ixPerson);
			Assert.Contains("Pat Edited " + s, admin.sBody);
			Assert.Contains("555-" + s, admin.sBody);

			System.Threading.Thread.Sleep(1000);
			admin.Get("default.asp?pg=pgEditPerson&pgBack=pgPeople&ixPerson=" + ixPerson);
			// fDeleted=1 deactivates the person. The test then expects the name under status 1 no
			// longer and under status 2 instead, and expects the log-on to be refused.
			PostForm(admin, "prePrefs", "fDeleted", "1", "OK", "OK");
			admin.Get("default.asp?pg=pgPeople&fPeopleStatus=1&fPeopleNormal=1&fRefine=1&sPeopleName=" + s);
			Assert.DoesNotContain("Pat Edited " + s, admin.sBody);
			admin.Get("default.asp?pg=pgPeople&fPeopleStatus=2&fPeopleNormal=1&fRefine=1&sPeopleName=" + s);
			Assert.Contains("Pat Edited " + s, admin.sBody);
			Assert.False(new BehindSite().LogOn(sEmail, "Pw" + s), "an inactive person does not log on");
		}

		[Fact]
		public void AdministratorsCommunityAndVirtualPeopleAndAnEmptyName()
		{
			BehindSite admin = BehindSite.Admin();
			string s = Unique();
			NewPerson(admin, "Adm " + s, "a" + s + "@example.org", 1, "Pw" + s);
			NewPerson(admin, "Com " + s, "c" + s + "@example.org", 2, "Pw" + s);
			NewPerson(admin, "Vir " + s, "v" + s + "@example.org", 3, "");
			// admin.sBody is still the people list that NewPerson's IxPerson fetched for the
			// virtual person.
			Assert.Contains("Virtual user", admin.sBody);
			BehindSite adm = new BehindSite();
			Assert.True(adm.LogOn("a" + s + "@example.org", "Pw" + s));
			adm.Get("default.asp?pg=pgPeople");
			Assert.Contains("Add new person", adm.sBody);
			Assert.False(new BehindSite().LogOn("v" + s + "@example.org", ""), "a virtual user does not log on");

			// A form posted twice with the same persontimestamp saves once: one form a second.
			System.Threading.Thread.Sleep(1000);
			admin.Get("default.asp?pg=pgCreateAccount&pgBack=pgPeople");
			// Posts an empty full name and expects the name error label rather than a new account.
			PostForm(admin, "preSignup", "sFullName", "", "sEmail", "e" + s + "@example.org", "sPassword1", "x", "sPassword2", "x", "OK", "OK");
			Assert.Contains("class=\"errorLabel\">Enter full name", admin.sBody);
		}

		// The site's mail server through pgSiteConfigure (cloning and forgotten passwords need one).
		internal static void SetSmtp(BehindSite admin, string sServer)
		{
			Configure(admin, "sSMTPServer", sServer);
		}

		// Site settings through pgSiteConfigure's form; it answers with a redirect.
		internal static void Configure(BehindSite admin, params string[] rgNameValue)
		{
			// Configure appends "OK","OK" to the given settings. It expects the 302 redirect, so a
			// setting the page rejects fails the test at this point.
			admin.Get("default.asp?pg=pgSiteConfigure");
			List<string> rg = new List<string>(rgNameValue) { "OK", "OK" };
			PostForm(admin, "preConfigure", rg.ToArray());
			Assert.Equal(302, admin.nStatus);
		}

		[Fact]
		public void AClonedPersonIsOfTheSameKindAndIsMailedToChooseHisPassword()
		{
			BehindSite admin = BehindSite.Admin();
			string s = Unique();
			int ixTemplate = NewPerson(admin, "Tem " + s, "t" + s + "@example.org", 1, "Pw" + s);
			// Cloning mails the new person, so a mail server is set; the finally block sets it
			// back to "NONE".
			SetSmtp(admin, "localhost");
			try
			{
				System.Threading.Thread.Sleep(1000);
				admin.Get("default.asp?pg=pgClonePerson&pgBack=pgPeople&ixPerson=" + ixTemplate);
				PostForm(admin, "preClonePerson", "sNewUserArea", "not an address", "OK", "OK");
				Assert.Contains("class=\"errorLabel\">No email address", admin.sBody);
				System.Threading.Thread.Sleep(1000);
				admin.Get("default.asp?pg=pgClonePerson&pgBack=pgPeople&ixPerson=" + ixTemplate);
				// sNewUserArea takes a name followed by an address in angle brackets; a text
				// without an address gives the error checked above.
				PostForm(admin, "preClonePerson", "sNewUserArea", "Clo " + s + " <k" + s + "@example.org>", "OK", "OK");
				admin.Get("default.asp?pg=pgEditPerson&pgBack=pgPeople&ixPerson=" + IxPerson(admin, "Clo " + s));
				// The template was made with type 1, so the clone's administrator radio must be
				// checked.
				Assert.Matches("id=\"rdo_admin\" value=\"1\"\\s+checked", admin.sBody);
			}
			finally
			{
				SetSmtp(admin, "NONE");
			}
		}

		static int IxFromLink(BehindSite site, string sIxName, string sName)
		{
			// Takes the number from a link whose text is exactly sName.
			Match m = Regex.Match(site.sBody, sIxName + "=(\\d+)\">" + Regex.Escape(sName) + "</a>");
			Assert.True(m.Success, sName + " is listed");
			return int.Parse(m.Groups[1].Value);
		}

		[Fact]
		public void OnlyTheMembersOfAGroupReadTheProjectItMayRead()
		{
			BehindSite admin = BehindSite.Admin();
			string s = Unique();
			int ixMember = NewPerson(admin, "Mem " + s, "m" + s + "@example.org", 0, "Pw" + s);
			NewPerson(admin, "Non " + s, "n" + s + "@example.org", 0, "Pw" + s);

			admin.Get("default.asp?pg=pgGroups&sView=Create&fCommunity=0");
			// An empty group name must be refused before the real name is posted on the same page.
			PostForm(admin, "preEditGroup", "sName", "", "OK", "OK");
			Assert.Contains("errormsg\">Enter name", admin.sBody);
			PostForm(admin, "preEditGroup", "sName", "Grp " + s, "OK", "OK");
			admin.Get("default.asp?pg=pgGroups");
			int ixGroup = IxFromLink(admin, "ixPermissionGroup", "Grp " + s);
			admin.Get("default.asp?pg=pgGroups&sView=AddMemberDialog&ixPermissionGroup=" + ixGroup);
			PostForm(admin, "preEditGroup", "ixPerson", ixMember.ToString(), "OK", "OK");
			admin.Get("default.asp?pg=pgGroups&sView=Edit&ixPermissionGroup=" + ixGroup);
			Assert.Contains("Mem " + s, admin.sBody);

			admin.Get("default.asp?pg=pgEditProject&ixProject=-1");
			PostForm(admin, "preNewProject", "sProject", "Prj " + s, "nCloneOption", "0", "OK", "OK");
			admin.Get("default.asp?pg=pgProjects");
			int ixProject = IxFromLink(admin, "ixProject", "Prj " + s);
			admin.Get("default.asp?pg=pgPermissions&aclSect=0&sView=AddMember&ixSection=" + ixProject + "&fCommunity=0");
			// The "Group" prefix before the number chooses the group rather than a person with the
			// same number.
			PostForm(admin, "preEditPermissions", "sixPersonOrGroup", "Group" + ixGroup, "OK", "OK");
			Assert.Equal(302, admin.nStatus);
			// The project page's permission table: the group reads only.
			admin.Get("default.asp?pg=pgEditProject&ixProject=" + ixProject);
			// The project page links each permission row; iPermission=1 is the row the test
			// expects for a group that may only read.
			Match mRead = Regex.Match(admin.sBody, "(default.asp\\?pg=pgPermissions[^\"']*?sixPersonOrGroup=Group" + ixGroup + "&amp;iPermission=1&amp;fCommunity=0)");
			Assert.True(mRead.Success, "the group has a row in the permissions of the project");
			// fAlaCarte=1 is added to the decoded link before it is fetched.
			admin.Get(WebUtility.HtmlDecode(mRead.Groups[1].Value) + "&fAlaCarte=1");
			Assert.Contains("Grp " + s, admin.sBody);
			admin.Get("default.asp?pg=pgEditBug&command=new&ixProject=" + ixProject);
			PostForm(admin, "preSubmitBug", "sTitle", "Case " + s, "ixProject", ixProject.ToString(), "OK", "OK");
			string sIxBug = Regex.Match(admin.sBody, "ixBug=(\\d+)").Groups[1].Value;

			BehindSite member = new BehindSite(), other = new BehindSite();
			Assert.True(member.LogOn("m" + s + "@example.org", "Pw" + s));
			member.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + sIxBug);
			Assert.Contains("Case " + s, member.sBody);
			Assert.True(other.LogOn("n" + s + "@example.org", "Pw" + s));
			other.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + sIxBug);
			Assert.DoesNotContain("Case " + s, other.sBody);
			Assert.Contains("No permission on case: " + sIxBug, other.sBody);

			// Opened with no parameters, pgPermissions still answers 200, but shows "Invalid URL".
			admin.Get("default.asp?pg=pgPermissions");
			Assert.Equal(200, admin.nStatus);
			Assert.Contains("Invalid URL", admin.sBody);
		}

		// The error the form shows beside a field (the page's script holds the texts too).
		static void AssertFieldError(BehindSite site, string sError)
		{
			// The error must be the first error label inside the sIDOldErrList container.
			Assert.Matches("sIDOldErrList\">\\s*<div class=\"errorLabel\">" + Regex.Escape(sError), site.sBody);
		}

		[Fact]
		public void PreferencesKeepTheDateFormatAndTheMailChoiceAndChangeThePassword()
		{
			BehindSite admin = BehindSite.Admin();
			string s = Unique(), sEmail = "r" + s + "@example.org";
			NewPerson(admin, "Rae " + s, sEmail, 0, "Pw" + s);
			BehindSite rae = new BehindSite();
			Assert.True(rae.LogOn(sEmail, "Pw" + s));
			admin.Get("default.asp?pg=pgEditBug&command=new&ixProject=1");
			PostForm(admin, "preSubmitBug", "sTitle", "Dated " + s, "OK", "OK");
			string sIxBug = Regex.Match(admin.sBody, "ixBug=(\\d+)").Groups[1].Value;
			rae.Get("default.asp?pg=pgPrefs");
			// Sets the de-de locale and turns off mail notification, then reads the page back to
			// see both kept.
			PostForm(rae, "prePrefs", "sLocale", "de-de", "fNotify", "0", "OK", "OK");
			rae.Get("default.asp?pg=pgPrefs");
			Assert.Contains("<option selected value=\"de-de\">", rae.sBody);
			Assert.Contains("id=\"NotifyOff\" value=\"0\" checked", rae.sBody);
			rae.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + sIxBug);
			Assert.Contains("Dated " + s, rae.sBody);
			// The case was made today, so its date must appear in today's UTC date in
			// day.month.year order.
			Assert.Contains(System.DateTime.UtcNow.ToString("dd.MM.yyyy"), rae.sBody);

			// Each try gives the old password, then the confirmation of "New"+s, then the expected
			// error. The first try mismatches the confirmation, the second gives a wrong old
			// password, and the third succeeds with no error. The successful change comes last so
			// that the earlier tries still use the old password.
			foreach (string[] rgTry in new string[][] { new[] { "Pw" + s, "Other" + s, "Must match" }, new[] { "wrong", "New" + s, "The name or password you entered is not correct." }, new[] { "Pw" + s, "New" + s, null } })
			{
				System.Threading.Thread.Sleep(1000);
				rae.Get("default.asp?pg=pgPrefs");
				PostForm(rae, "prePrefs", "bPassword", "1", "sPassword", rgTry[0], "sPassword1", "New" + s, "sPassword2", rgTry[1], "OK", "OK");
				if (rgTry[2] != null) AssertFieldError(rae, rgTry[2]);
			}
			Assert.False(new BehindSite().LogOn(sEmail, "Pw" + s), "the old password is refused");
			Assert.True(new BehindSite().LogOn(sEmail, "New" + s), "the new password logs on");
		}

		// The link of the last mail queued for sEmail, read right after the request (a heartbeat
		// would send it): the queue keeps the headers in sHeaders and the body in sMessage.
		static string QueuedLink(string sEmail)
		{
			using (MySqlConnection conn = BehindDb())
			{
				// Takes the newest queued mail whose headers contain "To: " and the address.
				// Headers and body are joined so the link is found in either.
				MySqlCommand cmd = new MySqlCommand("SELECT CONCAT(sHeaders, sMessage) FROM MailQueue WHERE sHeaders LIKE @sTo ORDER BY ixMailQueue DESC LIMIT 1", conn);
				cmd.Parameters.AddWithValue("@sTo", "%To: " + sEmail + "%");
				// With no such mail, ExecuteScalar gives null, Convert.ToString turns that into an
				// empty string, and the assertion below fails with its message.
				Match m = Regex.Match(Convert.ToString(cmd.ExecuteScalar()), "default\\.asp\\?RP\\d+X\\S+");
				Assert.True(m.Success, "a mail with a link is queued for " + sEmail);
				return m.Value;
			}
		}

		// The database of the copy of the site behind the licence check, open.
		static MySqlConnection BehindDb()
		{
			// The server comes from DRATARA_TEST_DB or a local default, and the database name from
			// BEHIND_DB. The connection is returned open, and callers dispose of it.
			MySqlConnectionStringBuilder csb = new MySqlConnectionStringBuilder(Environment.GetEnvironmentVariable("DRATARA_TEST_DB") ?? "Server=127.0.0.1;Uid=dratara;Pwd=dratara");
			csb.Database = Environment.GetEnvironmentVariable("BEHIND_DB") ?? "dratara_behind";
			MySqlConnection conn = new MySqlConnection(csb.ConnectionString);
			conn.Open();
			return conn;
		}

		[Fact]
		public void AForgottenPasswordIsSetAgainThroughTheMailedLink()
		{
			BehindSite admin = BehindSite.Admin();
			string s = Unique(), sEmail = "f" + s + "@example.org";
			NewPerson(admin, "For " + s, sEmail, 0, "Pw" + s);
			SetSmtp(admin, "localhost");
			try
			{
				BehindSite visitor = new BehindSite();
				visitor.Get("default.asp?pg=pgForgotPassword");
				// An unknown address must give an error on the same page, with no redirect.
				PostForm(visitor, "preForgotPassword", "sPerson", "nobody" + s + "@example.org", "OK", "OK");
				Assert.Contains("No matching name or email", visitor.sBody);
				PostForm(visitor, "preForgotPassword", "sPerson", sEmail, "OK", "OK");
				// A known address redirects with fEmailSent=1, and the mail waits in the queue for
				// QueuedLink to read.
				Assert.Contains("fEmailSent=1", visitor.sLocation);
				visitor.Get(QueuedLink(sEmail));
				PostForm(visitor, "preResetPassword", "sPassword1", "Re" + s, "sPassword2", "Other" + s, "OK", "OK");
				AssertFieldError(visitor, "Must match");
				PostForm(visitor, "preResetPassword", "sPassword1", "Re" + s, "sPassword2", "Re" + s, "OK", "OK");
				Assert.Equal(302, visitor.nStatus);
				Assert.True(new BehindSite().LogOn(sEmail, "Re" + s), "the new password logs on");
				visitor = new BehindSite();
				// A fresh client opens the same link again and must be refused, so the link works
				// only once.
				visitor.Get(QueuedLink(sEmail));
				Assert.Contains("Unable to reset password", visitor.sBody);
			}
			finally
			{
				SetSmtp(admin, "NONE");
			}
		}

		[Fact]
		public void VisitorsMakeAccountsWhenTheSettingLetsThem()
		{
			BehindSite admin = BehindSite.Admin();
			string s = Unique();
			BehindSite visitor = new BehindSite();
			try
			{
				// With fNewUserControl 0, visitors only see that administrators create people.
				// With 1, they sign up with a password. With 2 and a mail server, they make a
				// community account and confirm it through a mailed link. The finally block sets
				// back both settings.
				Configure(admin, "fNewUserControl", "0");
				visitor.Get("default.asp?pg=pgCreateAccount");
				Assert.Contains("Admin create people", visitor.sBody);
				Configure(admin, "fNewUserControl", "1");
				visitor.Get("default.asp?pg=pgCreateAccount");
				PostForm(visitor, "preSignup", "sFullName", "Vis " + s, "sEmail", "v" + s + "@example.org", "bPassword", "1", "sPassword1", "Pw" + s, "sPassword2", "Pw" + s, "OK", "OK");
				Assert.True(new BehindSite().LogOn("v" + s + "@example.org", "Pw" + s), "the visitor's account logs on");

				Configure(admin, "sSMTPServer", "localhost", "fNewUserControl", "2");
				visitor = new BehindSite();
				visitor.Get("default.asp?pg=pgCreateAccount");
				PostForm(visitor, "preSignup", "sFullName", "Cmy " + s, "sEmail", "c" + s + "@example.org", "OK", "OK");
				Assert.Contains("fConfirmCommunity=1", visitor.sLocation);
				visitor.Get(QueuedLink("c" + s + "@example.org"));
				PostForm(visitor, "preResetPassword", "sPassword1", "Pw" + s, "sPassword2", "Pw" + s, "OK", "OK");
				Assert.True(new BehindSite().LogOn("c" + s + "@example.org", "Pw" + s), "the community account logs on");
				admin.Get("default.asp?pg=pgEditPerson&pgBack=pgPeople&ixPerson=" + IxPerson(admin, "Cmy " + s));
				Assert.Matches("id=\"rdo_community\" value=\"2\"\\s+checked", admin.sBody);
			}
			finally
			{
				Configure(admin, "fNewUserControl", "0", "sSMTPServer", "NONE");
			}
		}

		[Fact]
		public void PasswordsTurnedOnAgainAreSetUpFirst()
		{
			BehindSite admin = BehindSite.Admin();
			try
			{
				// Turning fLogOnMethod to 2 and then back to 3 must redirect to pgSetupPasswords,
				// where the administrator's password is set again.
				Configure(admin, "fLogOnMethod", "2");
				Configure(admin, "fLogOnMethod", "3");
				Assert.Contains("pg=pgSetupPasswords", admin.sLocation);
				admin.Get("default.asp?pg=pgSetupPasswords");
				PostForm(admin, "preSetupPasswords", "sPassword1", BehindSite.sAdminPassword, "sPassword2", "other", "OK", "OK");
				AssertFieldError(admin, "Must match");
				PostForm(admin, "preSetupPasswords", "sPassword1", BehindSite.sAdminPassword, "sPassword2", BehindSite.sAdminPassword, "OK", "OK");
				Assert.False(new BehindSite().LogOn(BehindSite.sAdminEmail, "wrong"), "a wrong password is refused");
				Assert.True(new BehindSite().LogOn(BehindSite.sAdminEmail, BehindSite.sAdminPassword));
			}
			finally
			{
				// The method is restored even when the test failed part way. If that redirects to
				// the setup page again, the administrator's password is set there, so later tests
				// can still log on.
				Configure(admin, "fLogOnMethod", "3");
				if ((admin.sLocation ?? "").Contains("pgSetupPasswords"))
				{
					admin.Get("default.asp?pg=pgSetupPasswords");
					PostForm(admin, "preSetupPasswords", "sPassword1", BehindSite.sAdminPassword, "sPassword2", BehindSite.sAdminPassword, "OK", "OK");
				}
			}
		}

		// The directory of ./ldap-host.sh: one person, lena (cn "Lena Ldap").
		static readonly string sLdapPassword = Environment.GetEnvironmentVariable("LDAP_PASSWORD") ?? "LdapPass1";

		// Log-on through that directory, with the settings rgNameValue besides.
		static void ConfigureLdap(BehindSite admin, params string[] rgNameValue)
		{
			List<string> rg = new List<string> { "iAuthType", "2", "sLDAPCustomUrl", "LDAP://127.0.0.1:" + (Environment.GetEnvironmentVariable("LDAP_PORT") ?? "3389") + "/o=example",
				"sLDAPCustomUserTemplate", "uid=^USER,ou=people,o=example", "sLDAPCustomValidateFilter", "(uid=^USER)",
				"sLDAPCustomNameAttribute", "cn", "sLDAPCustomTelephoneAttribute", "telephoneNumber", "sLDAPCustomEmailAttribute", "mail" };
			rg.AddRange(rgNameValue);
			Configure(admin, rg.ToArray());
			Assert.Contains("pg=pgSetupLDAP", admin.sLocation);
		}

		[Fact]
		public void ADirectoryPersonLogsOnWithTheDirectoryPassword()
		{
			BehindSite admin = BehindSite.Admin();
			string sPassword = sLdapPassword;
			try
			{
				ConfigureLdap(admin);
				admin.Get("default.asp?pg=pgSetupLDAP&iAuthType=2");
				// A wrong directory password on the setup page must give the error label, and the
				// setup stays unfinished.
				PostForm(admin, "preSetupLDAP", "sPerson", "lena", "sPassword", "wrong", "OK", "OK");
				Assert.Contains("class=\"errorLabel\">The name or password you entered is not correct.", admin.sBody);
				// The administrator's account becomes the directory's lena.
				PostForm(admin, "preSetupLDAP", "sPerson", "lena", "sPassword", sPassword, "OK", "OK");
				BehindSite lena = new BehindSite();
				Assert.True(lena.LogOn("lena", sPassword), "lena logs on with the directory's password");
				// Her page shows the administrator's full name, since the setup tied her to the
				// administrator's account.
				Assert.Contains("Ada Admin", lena.sBody);
				Assert.False(new BehindSite().LogOn("lena", "wrong"), "a wrong directory password is refused");
			}
			finally
			{
				// Type 0 restores the program's own log-on for the tests that follow.
				Configure(admin, "iAuthType", "0");
			}
		}

		// Ties the directory's lena to no account, as on a fresh site (the test above ties her to
		// the administrator, the one below to the account it makes).
		static void UntieLena()
		{
			// Clears sLDAPUid for every person tied to lena, whichever account it is.
			using (MySqlConnection conn = BehindDb())
				new MySqlCommand("UPDATE Person SET sLDAPUid = '' WHERE sLDAPUid = 'lena'", conn).ExecuteNonQuery();
		}

		[Fact]
		public void ADirectoryPersonWhoseNameIsTakenLogsOnUnderTheProgramsName()
		{
			BehindSite admin = BehindSite.Admin();
			// A person with the directory's full name is made first, so the name is already taken
			// when her account is created.
			NewPerson(admin, "Lena Ldap", "l" + Unique() + "@example.org", 0, "Pw" + Unique());
			UntieLena();
			try
			{
				ConfigureLdap(admin, "fLDAPCustomCanCreateAccounts", "1");
				// The first log-on makes her account. The copy behind the licence check has its licence
				// counts set before each request, so an account made within one logs on from the next.
				BehindSite lena = new BehindSite();
				lena.LogOn("lena", sLdapPassword);
				Assert.True(lena.LogOn("lena", sLdapPassword), "lena logs on with the account made for her");
				// The test expects her account under the same name followed by a number in
				// parentheses.
				Assert.Matches("Lena Ldap \\([0-9]+\\)", lena.sBody);
			}
			finally
			{
				Configure(admin, "iAuthType", "0");
				UntieLena();
			}
		}

		[Fact]
		public void DeactivatingAPersonWithCasesOffersToReassignThem()
		{
			BehindSite admin = BehindSite.Admin();
			string s = Unique();
			int ixNina = NewPerson(admin, "Nina " + s, "n" + s + "@example.org", 0, "Pw" + s);
			// The case is assigned to the new person, so that deactivating her leaves a case to
			// reassign.
			int ixBug = CaseTests.NewCase(admin, "Case of Nina " + s, "ixPersonAssignedTo", ixNina.ToString());
			System.Threading.Thread.Sleep(1000);
			admin.Get("default.asp?pg=pgEditPerson&pgBack=pgPeople&ixPerson=" + ixNina);
			PostForm(admin, "prePrefs", "fDeleted", "1", "OK", "OK");
			Assert.Contains("Deactivated: Nina " + s, admin.sBody);
			// The tip's link starts preReassignDeactivated and is decoded before it is fetched.
			Match m = Regex.Match(admin.sBody, "href=\"(default.asp\\?pre=preReassignDeactivated[^\"]*)\">Person has cases single<");
			Assert.True(m.Success, "the tip links to the reassignment of her case");
			admin.Get(WebUtility.HtmlDecode(m.Groups[1].Value));
			// Posts the reassignment form, identified by formWithProject, with the administrator's
			// option value in ixPersonAssignedTo.
			CaseTests.PostForm(admin, "formWithProject", "ixPersonAssignedTo", CaseTests.Option(admin, "ixPersonAssignedTo", "Ada Admin"), "OK", "OK");
			admin.Get("default.asp?pg=pgEditBug&command=view&ixBug=" + ixBug);
			Assert.Contains("Assigned to</label><div  class=\"content \">Ada Admin</div>", admin.sBody);
		}

		[Fact]
		public void TheReassignLinkOfAPersonWithoutCasesOpensThePage()
		{
			BehindSite admin = BehindSite.Admin();
			string s = Unique();
			int ixOlga = NewPerson(admin, "Olga " + s, "o" + s + "@example.org", 0, "Pw" + s);
			// Opens the reassignment for a person with no cases directly and expects the page,
			// status 200, rather than an error status.
			admin.Get("default.asp?pre=preReassignDeactivated&command=assign&ixPerson=" + ixOlga);
			Assert.Equal(200, admin.nStatus);
		}
	}
}
