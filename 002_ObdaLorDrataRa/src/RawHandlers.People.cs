using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
	// The Raw pre and page handlers for logging on, accounts, preferences and the people pages.
	internal partial class __Global : GlobalBase
	{
		// -------------------------------------------------------------
		// Log on (the main menu also carries the log on form for visitors)
		// -------------------------------------------------------------

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgLogon()
		{
			LogOnPage(false, false);
		}

		/// <summary>
		/// preLogon set errPassword; the log on form shows it.
		/// </summary>
		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgLogonInvalidPassword()
		{
			pg = "pgLogon";
			LogOnPage(true, false);
		}

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgLogonMultipleMatches()
		{
			pg = "pgLogon";
			LogOnPage(false, true);
		}

		/// <summary>
		/// The log on form on a page of its own, so a visitor can log on before the main menu
		/// would send him on (to the licence page of a site without licences, whose admin must
		/// log on to install them); someone logged on gets the main menu.
		/// </summary>
		private void LogOnPage(bool fLogonFailed, bool fMultipleMatches)
		{
			if (IsAnyUser())
			{
				MainMenu();
				return;
			}
			SideBarBegin(true);
			Response.Write("<ul class=\"menu\">");
			LogOn(fLogonFailed, fMultipleMatches, true);
			Response.Write("</ul>");
			SideBarEnd();
		}

		/// <summary>
		/// Another app asks whether the visitor is logged on here: it is sent to its
		/// sRedirectAlternateApp page when so, to sRedirectAlternateAppFailure when not.
		/// </summary>
		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgAlternateAppLogonCheck()
		{
			Apps().RedirectLogOnOff(IsAnyUser());
			RawpgLogon();
		}

		// -------------------------------------------------------------
		// Accounts and preferences
		// -------------------------------------------------------------

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgCreateAccount()
		{
			NewAccount(errName, ref errEmail, errPassword, errHomepage, errLicense, errAdmin);
		}

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgCreateAccountErrors()
		{
			NewAccount(errName, ref errEmail, errPassword, errHomepage, errLicense, errAdmin);
		}

		// prePrefs turned the person it saved inactive: pgPeople confirms it (ConfirmDeactivated).
		private bool fDeactivated;

		/// <summary>
		/// Saves the preferences form (prePrefs) or the first administrator's account
		/// (prePrefsAdmin) for the person it posts; a failed save shows the form again with the
		/// errors. The person timestamp keeps a form posted twice from saving twice.
		/// </summary>
		[CodeGenerator("defaultrunner", "Community,Normal"), UseAlias]
		internal void RawprePrefs_prePrefsAdmin()
		{
			CPerson person;

			pg = Request["pgBack"];
			if (Request["OK"] != FB_CANCEL && Conversion.CStr(DbSession()["personTimeStamp"]) != Request["persontimestamp"])
			{
				person = new CPerson();
				if (person.Load(IntRequest("ixPerson")))
				{
					fDeactivated = !person.fDeleted;
					person.LoadFromRequest();
					if (!person.Modify(person.ixPerson, default(bool?), default(bool?), default(bool?)))
					{
						PersonEditor().fCommitFail = true;
						pg = pre == "prePrefsAdmin" ? "pgPrefsAdminErrors" : "pgPrefsErrors";
					}
					else if (person.ixPerson == GetPersonID())
					{
						LoadLanguage();
					}
					fDeactivated = fDeactivated && person.fDeleted;
				}
				DbSession()["personTimeStamp"] = Request["persontimestamp"];
			}
		}

		/// <summary>
		/// The person the request names, the user himself when it names none.
		/// </summary>
		internal int IxPersonRequestOrMe()
		{
			int ixPerson = IntRequest("ixPerson");
			return ixPerson == int.MinValue ? GetPersonID() : ixPerson;
		}

		[CodeGenerator("defaultrunner", "Community,Normal"), UseAlias]
		internal void RawpgPrefs()
		{
			Preferences(IxPersonRequestOrMe(), errName, ref errEmail, errPassword, errAdmin, errHomepage, errLicense);
		}

		[CodeGenerator("defaultrunner", "Community,Normal"), UseAlias]
		internal void RawpgPrefsErrors()
		{
			Preferences(IxPersonRequestOrMe(), errName, ref errEmail, errPassword, errAdmin, errHomepage, errLicense);
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgPrefsAdminErrors()
		{
			AdminAccount(errName, ref errEmail, errPassword, errAdmin);
		}

		[CodeGenerator("defaultrunner", "Community,Normal"), UseAlias]
		internal void RawpgEditPerson()
		{
			Preferences(IxPersonRequestOrMe(), errName, ref errEmail, errPassword, errAdmin, errHomepage, errLicense);
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgPersonInfo()
		{
			AboutPerson(IntRequest("ixPerson"));
		}

		// -------------------------------------------------------------
		// People
		// -------------------------------------------------------------

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgPeople()
		{
			if (fDeactivated) ConfirmDeactivated(); else ListPeople();
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgAlaCartePeople()
		{
			ListPeopleAlaCarte();
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgClonePerson()
		{
			ClonePersonForm();
		}
	}
}
