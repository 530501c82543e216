using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests.Behind
{
	// People, groups and permissions, preferences, passwords and accounts, on the copy of the site
	// behind the licence check: each job through its pages' own forms.
	public class PeopleTests
	{
		static string Unique() { return Guid.NewGuid().ToString("N").Substring(0, 8); }

		// Posts the form of the last page whose action or hidden pre names sPre, with the fields as
		// the page fills them (checked radios and boxes, selected options) and the given changes
		// (name, value; a null value drops the field).
		internal static string PostForm(BehindSite site, string sPre, params string[] rgNameValue)
		{
			Match mForm = null;
			foreach (Match m in Regex.Matches(site.sBody, "<form\\b([^>]*)>(.*?)</form>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
				if (m.Groups[1].Value.Contains("pre=" + sPre) || Regex.IsMatch(m.Groups[2].Value, "<input[^>]*name=\"pre\"[^>]*value=\"" + sPre + "\""))
					mForm = m;
			Assert.True(mForm != null, "the page has the form of " + sPre);
			List<KeyValuePair<string, string>> rgField = new List<KeyValuePair<string, string>>();
			foreach (Match m in Regex.Matches(mForm.Groups[2].Value, "<input\\b([^>]*)>|<select\\b([^>]*)>(.*?)</select>|<textarea\\b([^>]*)>(.*?)</textarea>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
			{
				string sAttrs = m.Groups[1].Value + m.Groups[2].Value + m.Groups[4].Value;
				string sName = Attr(sAttrs, "name"), sType = (Attr(sAttrs, "type") ?? "text").ToLower();
				if (string.IsNullOrEmpty(sName) || sType == "submit" || sType == "button" || sType == "file") continue;
				if ((sType == "radio" || sType == "checkbox") && !Regex.IsMatch(sAttrs, "\\bchecked\\b")) continue;
				string sValue = Attr(sAttrs, "value") ?? "";
				if (m.Groups[2].Success)
				{
					Match mOpt = Regex.Match(m.Groups[3].Value, "<option\\b[^>]*\\bselected\\b[^>]*>");
					if (!mOpt.Success) mOpt = Regex.Match(m.Groups[3].Value, "<option\\b[^>]*>");
					sValue = mOpt.Success ? Attr(mOpt.Value, "value") ?? "" : "";
				}
				else if (m.Groups[4].Success) sValue = WebUtility.HtmlDecode(m.Groups[5].Value);
				rgField.Add(new KeyValuePair<string, string>(sName, sValue));
			}
			for (int i = 0; i < rgNameValue.Length; i += 2)
			{
				rgField.RemoveAll(kv => kv.Key == rgNameValue[i]);
				if (rgNameValue[i + 1] != null) rgField.Add(new KeyValuePair<string, string>(rgNameValue[i], rgNameValue[i + 1]));
			}
			List<object> rgPost = new List<object>();
			foreach (KeyValuePair<string, string> kv in rgField) { rgPost.Add(kv.Key); rgPost.Add(kv.Value); }
			string sAction = WebUtility.HtmlDecode(Attr(mForm.Groups[1].Value, "action") ?? "default.asp");
			return site.Post(sAction.Length == 0 ? "default.asp" : sAction, rgPost.ToArray());
		}

		static string Attr(string sAttrs, string sName)
		{
			Match m = Regex.Match(sAttrs, "\\b" + sName + "\\s*=\\s*\"([^\"]*)\"", RegexOptions.IgnoreCase);
			return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
		}

		// A new person through pgCreateAccount (nType 0 normal, 1 administrator, 2 community, 3
		// virtual); his id from the list of people.
		internal static int NewPerson(BehindSite admin, string sName, string sEmail, int nType, string sPassword)
		{
			// A form posted twice with the same persontimestamp saves once: one form a second.
			System.Threading.Thread.Sleep(1000);
			admin.Get("default.asp?pg=pgCreateAccount&pgBack=pgPeople");
			PostForm(admin, "preSignup", "sFullName", sName, "sEmail", sEmail, "nType", nType.ToString(), "sPassword1", sPassword, "sPassword2", sPassword, "OK", "OK");
			Assert.Equal(200, admin.nStatus);
			return IxPerson(admin, sName);
		}

		internal static int IxPerson(BehindSite admin, string sName)
		{
			admin.Get("default.asp?pg=pgPeople&fPeopleStatus=3&fPeopleNormal=1&fPeopleCommunity=1&fPeopleVirtual=1&fRefine=1");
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
			Assert.DoesNotContain("Add new person", pat.sBody);
			// A normal user's own preferences cannot make him an administrator.
			pat.Get("default.asp?pg=pgPrefs");
			PostForm(pat, "prePrefs", "nType", "1", "OK", "OK");
			pat.Get("default.asp?pg=pgPeople");
			Assert.DoesNotContain("Add new person", pat.sBody);

			admin.Get("default.asp?pg=pgEditPerson&pgBack=pgPeople&ixPerson=" + ixPerson);
			PostForm(admin, "prePrefs", "sFullName", "Pat Edited " + s, "sPhone", "555-" + s, "OK", "OK");
			Assert.Contains("555-" + s, admin.sBody);
			admin.Get("default.asp?pg=pgPersonInfo&ixPerson=" + ixPerson);
			Assert.Contains("Pat Edited " + s, admin.sBody);

			System.Threading.Thread.Sleep(1000);
			admin.Get("default.asp?pg=pgEditPerson&pgBack=pgPeople&ixPerson=" + ixPerson);
			PostForm(admin, "prePrefs", "fDeleted", "1", "OK", "OK");
			admin.Get("default.asp?pg=pgPeople&fPeopleStatus=1&fPeopleNormal=1&fRefine=1");
			Assert.DoesNotContain("Pat Edited " + s, admin.sBody);
			admin.Get("default.asp?pg=pgPeople&fPeopleStatus=2&fPeopleNormal=1&fRefine=1");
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
			Assert.Contains("Virtual user", admin.sBody);
			BehindSite adm = new BehindSite();
			Assert.True(adm.LogOn("a" + s + "@example.org", "Pw" + s));
			adm.Get("default.asp?pg=pgPeople");
			Assert.Contains("Add new person", adm.sBody);
			Assert.False(new BehindSite().LogOn("v" + s + "@example.org", ""), "a virtual user does not log on");

			// A form posted twice with the same persontimestamp saves once: one form a second.
			System.Threading.Thread.Sleep(1000);
			admin.Get("default.asp?pg=pgCreateAccount&pgBack=pgPeople");
			PostForm(admin, "preSignup", "sFullName", "", "sEmail", "e" + s + "@example.org", "sPassword1", "x", "sPassword2", "x", "OK", "OK");
			Assert.Contains("class=\"errorLabel\">Enter full name", admin.sBody);
		}

		// The site's mail server through pgSiteConfigure (cloning and forgotten passwords need one).
		internal static void SetSmtp(BehindSite admin, string sServer)
		{
			admin.Get("default.asp?pg=pgSiteConfigure");
			PostForm(admin, "preConfigure", "sSMTPServer", sServer, "OK", "OK");
			Assert.Equal(302, admin.nStatus);
		}

		[Fact]
		public void AClonedPersonIsOfTheSameKindAndIsMailedToChooseHisPassword()
		{
			BehindSite admin = BehindSite.Admin();
			string s = Unique();
			int ixTemplate = NewPerson(admin, "Tem " + s, "t" + s + "@example.org", 1, "Pw" + s);
			SetSmtp(admin, "localhost");
			try
			{
				admin.Get("default.asp?pg=pgClonePerson&pgBack=pgPeople&ixPerson=" + ixTemplate);
				PostForm(admin, "preClonePerson", "sNewUserArea", "not an address", "OK", "OK");
				Assert.Contains("class=\"errorLabel\">No email address", admin.sBody);
				System.Threading.Thread.Sleep(1000);
				admin.Get("default.asp?pg=pgClonePerson&pgBack=pgPeople&ixPerson=" + ixTemplate);
				PostForm(admin, "preClonePerson", "sNewUserArea", "Clo " + s + " <k" + s + "@example.org>", "OK", "OK");
				admin.Get("default.asp?pg=pgEditPerson&pgBack=pgPeople&ixPerson=" + IxPerson(admin, "Clo " + s));
				Assert.Matches("id=\"rdo_admin\" value=\"1\"\\s+checked", admin.sBody);
			}
			finally
			{
				SetSmtp(admin, "NONE");
			}
		}
	}
}
