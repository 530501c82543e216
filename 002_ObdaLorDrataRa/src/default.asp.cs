/*
 * Implements default.asp, the main page. StartDefault copies the request into the shared __Global
 * fields, resets per-request state, and hands off to RunDrataRa. The Rawpre handlers carry
 * defaultrunner code-generator attributes and act on posted forms. Each sets pg to choose the page
 * to show, or redirects or ends the response. All of them except RawpreLogon, RawpreLogOff and
 * RawpreUninstallKilnPlugin treat an OK value equal to FB_CANCEL as a cancel. RewriteURL
 * normalizes incoming paths so that .php and .aspx requests reach the .asp entry points.
 */
using Wasabi.Runtime;
using ObdaLor.Licensing;
using System;

using ObdaLor.DrataRa;
using System.Security.Cryptography;
using ObdaLor.Utilities;
using ObdaLor.Plugins;

namespace ObdaLor.DrataRa
{
partial class __Global : GlobalBase
{
	/// <summary>
	/// Strips a leading ~/ and replaces every .php and .aspx with .asp. For example, ~/default.aspx
	/// becomes default.asp. The replacement covers the whole string, including any query text.
	/// </summary>
	[WebEntryPointRewriterAttribute]
	internal string RewriteURL(string s)
	{
		string @as = null;

		@as = s;

		if (Strings.Left(@as, 2) == "~/")
		{
			@as = Strings.Right(@as, Strings.Len(@as) - 2);
		}

		@as = Strings.Replace(@as, ".php", ".asp", default(object), default(object), default(object));
		@as = Strings.Replace(@as, ".aspx", ".asp", default(object), default(object), default(object));

		return @as;
	}
	[WebEntryPointAttribute("default.asp")]
	internal void StartDefault()
	{
		// $This Attribute: Private

		StartPreHeader();

		// No expirations
		Response.Expires = GetExpiration();
		Response.ContentType = "text/html;charset=utf-8";

		ReportDrataRaVersionHeaders();
		ReportDrataRaLicenseStatus();

		sAjaxError = Request["sAjaxError"];
		// A non-empty sAjaxError is echoed back HTML-encoded and the response ends, skipping
		// everything below, including RunDrataRa.
		if (Strings.Len(sAjaxError) > 0)
		{
			Response.Write(System.Web.HttpUtility.HtmlEncode(sAjaxError));
			Response.End();
		}

		// gather needed form variables
		g_fJS = GetRequestCookie("fJS") == "1";
		RotateSiteSecrets();
		pg = Request["pg"];
		pre = Request["pre"];
		sCommand = GetReallyPlainText(Request["command"]);

		// sRedirect is passed by reference so this call can set it from the pgx value. RawpreLogon
		// redirects there after a successful logon.
		SetArgsForShortUrl(Strings.Trim(Request["pgx"]), ref sRedirect);

		sBugs = GetSBugs("ixBug");
		sTicket = GetReallyPlainText(Request["sTicket"]);
		ixDiscussTopicParent = IntRequest("ixDiscussTopicParent", default(int?));
		ixDiscussTopic = IntRequest("ixDiscussTopic", default(int?));
		ixDiscussTopicToReview = IntRequest("ixDiscussTopicToReview", default(int?));
		fReviewMode = IntRequest("fReviewMode", default(int?)) == 1;
		ixDiscussGroup = IntRequest("ixDiscussGroup", default(int?));
		g_ixWikiPage = IntRequest("ixWikiPage", default(int?));
		SetArgsForShortQuery(Request.QueryString[null]);
		g_ixTemplate = IntRequest("ixTemplate", default(int?));

		// Each flag is true only for the exact value 1; any other number or a missing parameter
		// gives false.
		fNewBugNotification = IntRequest("fNewBug", default(int?)) == 1;
		fPictureUpload = IntRequest("fPictureUpload", default(int?)) == 1;
		// These are reset on every request because the thread's __Global instance is reused.
		// Without the reset, values from an earlier request on the same thread would carry into
		// this one.
		fEmailSent = false;
		fAlaCarte = IntRequest("fAlaCarte", default(int?)) == 1;
		fSpeedyEntry = IntRequest("fSpeedyEntry", default(int?)) == 1;
		fHTMLWrap = IntRequest("fHTMLWrap", default(int?)) == 1;
		pgParentLoad = "";
		sParentLoadArgs = "";
		ixScreenshotTry = 0;

		sHTMLSQLResult = "";
		dictPreToPg = new WasabiDictionary<int>();
		RunDrataRa();
	}
	/// <summary>
	/// Switches pg to the license editor whenever errLicense is non-empty; its actual value is not
	/// used.
	/// </summary>
	internal void StartDrataRa()
	{
		// $This Attribute: Private

		if (Strings.Len(Request["errLicense"]) > 0)
		{
			pg = "pgEditLicense";
		}
	}

	[UseAliasAttribute]
	[CodeGeneratorAttribute("defaultrunner", "Public")]
	[CodeGeneratorAttribute("defaultrunner", "Public")]
	internal void RawpreLogon()
	{
		// With Resume set, err collects exceptions from each logon attempt instead of letting them
		// propagate. Each catch overwrites it, so only the latest failure is reported below.
		Wasabi.Runtime.Error err = new Wasabi.Runtime.Error();
		bool fMultipleMatches = false;
		bool fLoggedOn = false;
		string sPerson = null;
		CPerson person = null;

		err.Resume = true;
		fMultipleMatches = false;
		fLoggedOn = false;
		sPerson = "";

		try
		{
			// Three paths: LDAP, with a name-based fallback only when community is on; name and
			// password from the text box; or the ixPerson chosen on the form. The fallback passes
			// true as its last argument where the text-box path passes false.
			if (IsLDAPAuthType(g_config.iAuthType))
			{
				try
				{
					fLoggedOn = CPersonList.LogonLDAP(Request["sPerson"], Request["sPassword"], BoolRequest("fRememberPassword"));
				}
				catch (System.Exception ex)
				{
					err.LoadFromException(ex);
				}
				if (!fLoggedOn && IsCommunityOn())
				{
					sPerson = Request["sPerson"];
					if (Strings.Len(sPerson) == 0)
					{
						sPerson = Request["sFullName"];
					}
					try
					{
						fLoggedOn = CPersonList.LogonWithName(sPerson, Request["sPassword"], BoolRequest("fRememberPassword"), ref fMultipleMatches, true);
					}
					catch (System.Exception ex)
					{
						err.LoadFromException(ex);
					}
				}
			}
			else if (g_config.fLogOnTextBox && g_config.fPasswordEnable)
			{
				sPerson = Request["sPerson"];
				if (Strings.Len(sPerson) == 0)
				{
					sPerson = Request["sFullName"];
				}
				try
				{
					fLoggedOn = CPersonList.LogonWithName(sPerson, Request["sPassword"], BoolRequest("fRememberPassword"), ref fMultipleMatches, false);
				}
				catch (System.Exception ex)
				{
					err.LoadFromException(ex);
				}
			}
			else
			{
				try
				{
					fLoggedOn = CPersonList.Logon(IntRequest("ixPerson", default(int?)), Request["sPassword"], BoolRequest("fRememberPassword"));
				}
				catch (System.Exception ex)
				{
					err.LoadFromException(ex);
				}
			}
		}
		catch (System.Exception ex)
		{
			err.LoadFromException(ex);
		}

		// On failure, several matching names lead to pgLogonMultipleMatches. Any other failure
		// sets errPassword and pgLogonInvalidPassword.
		if (!fLoggedOn)
		{
			if (fMultipleMatches)
			{
				pg = "pgLogonMultipleMatches";
			}
			else
			{
				errPassword = FB_NOT_PROPER_PASSWORD;
				pg = "pgLogonInvalidPassword";
			}
		}

		// A recorded error overrides the page chosen above with pgBugError and sets errMain
		// according to the error number. For number 2 mentioning ldap_get_entries, the LDAP advice
		// is appended to errMain rather than replacing it.
		if (err.Number != 0)
		{
			try
			{
				if (err.Number == -1610612735)
				{
					errMain = InsertURL(InsertURL(FB_LICENSE_ERROR, "default.asp?pg=pgEditLicense"), "http://www.obdalor.example");
				}
				else if (err.Number == 2)
				{
					if (Strings.InStr(err.Description, "ldap_get_entries", default(object)) > 0)
					{
						errMain += "LDAP integration requires that your BASE DC is set in the /etc/openldap/ldap.conf file. e.g. BASE dc=example,dc=org";
					}
					else
					{
						errMain = err.Description;
					}
				}
				else
				{
					errMain = err.Source + ": " + err.Description;
				}
			}
			catch (System.Exception ex)
			{
				err.LoadFromException(ex);
			}
			pg = "pgBugError";
		}
		err.Resume = false;
		err.Clear();

		if (fLoggedOn)
		{
			// The new person's profile is updated from the form only when fCreateCommunity and
			// bPassword are both 1. If that update fails, the person is logged off again and sent
			// back to pgCreateAccount.
			if (IntRequest("fCreateCommunity", default(int?)) == 1 && IntRequest("bPassword", default(int?)) == 1)
			{
				person = GetMe();
				person.LoadFromRequest();
				if (!person.Modify(GetPersonID(), default(bool?), default(bool?), default(bool?)))
				{
					LogOff();
					PersonEditor().fCommitFail = true;
					pg = "pgCreateAccount";
				}
			}
			if (Strings.Len(sRedirect) > 0)
			{
				Response.Redirect(sRedirect);
			}
			LoadLanguage();
		}
		// Only when GetPersonID converts to an empty string is IE6CookieBug checked, which can
		// replace pg with pgIE6CookieBug.
		if (Conversion.CStr(GetPersonID()) == "")
		{
			if (IE6CookieBug())
			{
				pg = "pgIE6CookieBug";
			}
		}
		// RedirectLogOnOff is skipped when several names matched, leaving pg as
		// pgLogonMultipleMatches.
		if (!fMultipleMatches)
		{
			Apps().RedirectLogOnOff(fLoggedOn);
		}
	}

	[UseAliasAttribute]
	[CodeGeneratorAttribute("defaultrunner", "Public")]
	[CodeGeneratorAttribute("defaultrunner", "Public")]
	internal void RawpreLogOff()
	{
		LogOff();
		LoadLanguage();
		Apps().RedirectLogOnOff(true);
	}

	[UseAliasAttribute]
	[CodeGeneratorAttribute("defaultrunner", "Public")]
	[CodeGeneratorAttribute("defaultrunner", "Public")]
	internal void RawpreSignup()
	{
		bool fCommunity = false;
		bool fPassword = false;
		CPerson person = null;
		bool fCommitted = false;

		// pg starts as pgBack, so a cancel or a repeated post returns to the previous page.
		pg = Request["pgBack"];
		if (Request["OK"] != FB_CANCEL)
		{
			// The session's personTimeStamp keeps one form post from being handled twice. Work
			// happens only when the posted persontimestamp differs from the stored value, which is
			// then updated.
			if (Conversion.CStr(DbSession()["personTimeStamp"]) != Request["persontimestamp"])
			{
				fCommunity = IntRequest("fCreateCommunity", default(int?)) == 1;
				// Unless anybody may create accounts, a non-admin's signup is forced to be a
				// community account.
				if (!g_config.fAnybodyCanCreateAccounts && !IsAdmin(default(int?)))
				{
					fCommunity = true;
				}
				fPassword = IntRequest("bPassword", default(int?)) == 1;
				person = new CPerson();
				person.LoadFromRequest();
				// Arguments come from the two flags. fCommunity true gives (-1, true, false,
				// true). fCommunity false with fPassword true gives (-1, false, false, null), and
				// with both false it gives (-1, true, true, null).
				fCommitted = person.Modify(-1, fCommunity || !fPassword, !fCommunity && !fPassword, fCommunity ? true : default(bool?));
				if (!fCommitted)
				{
					PersonEditor().fCommitFail = true;
					pg = "pgCreateAccountErrors";
				}
				DbSession()["personTimeStamp"] = Request["persontimestamp"];
				if (fCommitted && !IsNormalUser(default(int?)) && person.IsUnconfirmedCommunity())
				{
					Response.Redirect("default.asp?pg=pgCreateAccount&fConfirmCommunity=1&ixPerson=" + person.ixPerson);
				}
			}
		}
	}

	[UseAliasAttribute]
	[CodeGeneratorAttribute("defaultrunner", "Public")]
	[CodeGeneratorAttribute("defaultrunner", "Public")]
	internal void RawpreResetPassword()
	{
		int ixPerson = 0;
		CPerson person = null;
		CPasswordResetCode resetCode = null;

		if (Request["OK"] != FB_CANCEL)
		{
			pg = "pgResetPassword";
			ixPerson = IntRequest("ixPerson", default(int?));
			person = CPerson.GetPerson(ixPerson);
			resetCode = CPasswordResetCode.GetResetCode(ixPerson, Request["x"]);
			// Nothing happens unless both the person and a reset code matching ixPerson and x
			// exist, and SetPassword accepts the two passwords. Otherwise pg stays
			// pgResetPassword.
			if (resetCode != null && person != null)
			{
				if (person.SetPassword(Request["sPassword1"], Request["sPassword2"]))
				{
					CPersonList.Logon(person.ixPerson, person.sPassword1, false);
					// Deleting all of the person's reset codes after logon means none of them can
					// be used again.
					CPasswordResetCode.DeleteAllForPerson(ixPerson);
					Apps().TryRedirectToAlternateApp(true);
					Response.Redirect("default.asp");
				}
			}
		}
		else
		{
			pg = "pgMainMenu";
			Apps().TryRedirectToAlternateApp(default(bool?));
		}
	}

	[UseAliasAttribute]
	[CodeGeneratorAttribute("defaultrunner", "Public")]
	[CodeGeneratorAttribute("defaultrunner", "Public")]
	internal void RawpreForgotPassword()
	{
		bool fMultipleMatches = false;
		string sPerson = null;
		int ixPerson = 0;
		CPerson person = null;

		if (Request["OK"] != FB_CANCEL)
		{
			pg = "pgForgotPassword";
			fMultipleMatches = false;
			sPerson = Request["sPerson"];
			// fFullName equal to 1 switches the lookup from sPerson to sFullName.
			if (IntRequest("fFullName", default(int?)) == 1)
			{
				sPerson = Request["sFullName"];
			}
			ixPerson = CPersonList.GetIxWithNameOrEmailForLogin(sPerson, ref fMultipleMatches);
			person = new CPerson();
			// The branch is also entered on multiple matches even though Load failed; that case
			// redirects with the search text URL-encoded. LDAP users who are not community
			// accounts get pgLDAPForgotPassword instead of an email.
			if (person.Load(ixPerson) || fMultipleMatches)
			{
				if (fMultipleMatches)
				{
					Response.Redirect("default.asp?pg=pgForgotPassword&sSearchMultiple=" + Server.UrlEncode(sPerson));
				}
				else if (IsLDAPAuthType(g_config.iAuthType) && !person.fCommunity)
				{
					pg = "pgLDAPForgotPassword";
				}
				else
				{
					SendForgotPasswordEmail(ixPerson);
					Response.Redirect("default.asp?pg=pgForgotPassword&fEmailSent=1");
				}
			}
			else if (Strings.Len(sPerson) > 0)
			{
				errName = FB_NO_MATCHING_NAME_OR_EMAIL;
			}
			else
			{
				errName = FB_PROVIDE_NAME_OR_EMAIL;
			}
		}
		else
		{
			pg = "pgMainMenu";
		}
	}

	[UseAliasAttribute]
	[CodeGeneratorAttribute("defaultrunner", "Public")]
	[CodeGeneratorAttribute("defaultrunner", "Public")]
	internal void RawpreUninstallKilnPlugin()
	{
		CKilnApp kiln = null;

		// The cast throws if Apps().Kiln is not a CKilnApp. Response.End afterwards means no page
		// is rendered.
		kiln = (CKilnApp)Apps().Kiln;
		kiln.UninstallPlugin();
		Response.End();
	}

	[UseAliasAttribute]
	[CodeGeneratorAttribute("defaultrunner", "Public")]
	[CodeGeneratorAttribute("defaultrunner", "Public")]
	internal void RawpreInstallLicense()
	{
		if (Request["OK"] != FB_CANCEL)
		{
			InstallLicense();
		}
	}

	[UseAliasAttribute]
	[CodeGeneratorAttribute("defaultrunner", "Public")]
	[CodeGeneratorAttribute("defaultrunner", "Public")]
	internal void RawpreConfigureInitial()
	{
		if (Request["OK"] != FB_CANCEL)
		{
			// On a failed save the configuration page is shown again with fInitial set to 1
			// through dictPreToPg. errMain, errDB and errNewUserCreate keep whatever
			// SaveConfiguration set by reference.
			if (!SaveConfiguration(true, ref errMain, ref errDB, ref errNewUserCreate))
			{
				pg = "pgSiteConfigure";
				dictPreToPg["fInitial"] = 1;
			}
		}
	}
}
}
