/*
 * Renders the HTML form for signing up a new person or editing an existing one's preferences. The
 * person is loaded from the store, and after a failed commit or any reported error, the values
 * just posted are laid back over it. The form is then written top to bottom: hidden bookkeeping
 * fields, name and email, admin-only type and status rows, the preference rows, rows contributed
 * by plugins, the password section, OK/Cancel, and finally an admin-only script that ties rows to
 * the person-type tabs. Most preference rows are either a visible control or a hidden field
 * carrying the current value, so each post still holds that field.
 */
using System;
using System.Collections;
using Wasabi.Runtime;
using ObdaLor.Plugins;
using ObdaLor.DrataRa.Plugins.Interfaces;
using ObdaLor.DrataRa.UI;
using ObdaLor.DrataRa.UI.Dialog;

namespace ObdaLor.DrataRa
{
	partial class __Global
	{
		/// <summary>
		/// An ixPerson of -1 selects the new-person form; any other value edits that person. Each
		/// err string is empty when there is nothing to report for that field. errEmail is passed
		/// by ref because this method may replace it before the email row is drawn, and the caller
		/// then sees that replacement. sInstructions is cleaned and shown as the dialog heading
		/// text.
		/// </summary>
		internal void Questionnaire(int ixPerson, string errName, ref string errEmail, string errPassword, string errAdmin, string errHomepage, string errLicense, string sInstructions)
		{
			bool fNew;
			CPerson somePerson;
			int nType;
			bool fTabs = false;
			int ixLocale;
			string[] rgsLocales;
			string[] rgsLocaleCodes;
			int ixLanguage;
			int nTimeZone;
			string[] rgsTimeZoneItems;
			string[] rgsLanguages;
			string[] rgsLanguageCodes;
			int iKey;
			string sSnippetKey;
			bool fLicenseMakesAddressesRequired;
			string sHomepage;
			IEnumerator pluginEnumerator;
			CPlugin pluginItem;
			IPluginPersonDisplay pluginPersonDisplay;
			CDialogItem[] displayItems;
			CDialogItem displayItem;
			IEnumerator displayItemEnumerator;

			// fNew drives most branches below: the form action, whether the date, zone and
			// language rows are selectable, and which password prompt is drawn.
			fNew = (ixPerson == -1);

			// get the existing or generic new user object
			somePerson = new CPerson();
			somePerson.Load(ixPerson);

			// Are we returning from a commit failure, or is there a fault to report?
			if (PersonEditor().fCommitFail ||
				(errName + errEmail + errPassword + errAdmin + errHomepage + errLicense).Length > 0)
			{
				//
				//	Give back what the user entered, including the
				//	non-text widget stuff.
				//

				somePerson.sFullName = Request["sFullName"];
				// Text fields are copied back verbatim from the request. They are cleaned only
				// where they are written out later.
				somePerson.sEmail = Request["sEmail"];
				somePerson.sHomepage = Request["sHomepage"];
				somePerson.sPhone = Request["sPhone"];
				somePerson.sSnippetKey = Request["sSnippetKey"];

				// Only a posted value of exactly 1 counts as true for these flags.
				// fEscalationReport is kept as a number because the escalation select below offers
				// the three values 0, 1 and 2.
				somePerson.fNotify = (IntRequest("fNotify") == 1);
				somePerson.fEscalationReport = IntRequest("fEscalationReport");
				somePerson.fExpert = (IntRequest("fExpert") == 1);
				somePerson.fDeleted = (IntRequest("fDeleted") == 1);

				// nType maps to at most one of the three type flags: 1 is administrator, 2 is
				// community, 3 is virtual. Any other value, for example 0, clears all three.
				nType = IntRequest("nType");
				somePerson.fAdministrator = (nType == 1);
				somePerson.fCommunity = (nType == 2);
				somePerson.fVirtual = (nType == 3);
			}

			// License and password errors are printed above the form. The name, email, admin and
			// homepage errors are instead shown beside their own rows further down.
			SimpleError(errLicense);
			SimpleError(errPassword);

			// A new person posts to preSignup. An existing person posts to prePrefs and also
			// carries ixPerson in a hidden field, so the handler knows whose record is being
			// saved.
			if (fNew)
			{
				Response.Write("\r\n");
				Response.Write("		<form method=\"post\" enctype=\"multipart/form-data\" action=\"default.asp?");
				Response.Write(EncodedProtectedUrlPre("preSignup"));
				Response.Write("\" name=\"formWithGroup\" id=\"formWithGroup\">\r\n");
				Response.Write("\r\n");
				Response.Write("	");
			}
			else
			{
				Response.Write("\r\n");
				Response.Write("		\r\n");
				Response.Write("		<form method=\"post\" enctype=\"multipart/form-data\" action=\"default.asp?");
				Response.Write(EncodedProtectedUrlPre("prePrefs"));
				Response.Write("\" name=\"formWithGroup\" id=\"formWithGroup\">\r\n");
				Response.Write("		<input type=\"hidden\" name=\"ixPerson\" value=\"");
				Response.Write(ixPerson);
				Response.Write("\" />\r\n");
				Response.Write("		");
				Apps().RedirectToAlternateAppHiddenInput();
				Response.Write("\r\n");
				Response.Write("\r\n");
				Response.Write("	");
			}

			Response.Write("\r\n");
			Response.Write("\r\n");
			Response.Write("	");
			if ((ixPerson == 2) &&
				(somePerson.sEmail == "admin@example.com"))
			{
				Response.Write("\r\n");
				Response.Write("		");
				errEmail = FB_SET_ADMIN_EMAIL;
				Response.Write("\r\n");
				Response.Write("		<input type=\"hidden\" name=\"pgBack\" value=\"pgMainMenu\" />\r\n");
				Response.Write("	");
			}
			else
			{
				Response.Write("\r\n");
				// Otherwise, the incoming pgBack is echoed through UnicodeClean, so the post
				// returns to the page it came from.
				Response.Write("		<input type=\"hidden\" name=\"pgBack\" value=\"");
				Response.Write(UnicodeClean(Request["pgBack"]));
				Response.Write("\" />\r\n");
				Response.Write("	");
			}
			Response.Write("\r\n");
			// The current UTC time is posted with the form as persontimestamp, recording when this
			// form was rendered.
			Response.Write("	<input type=\"hidden\" name=\"persontimestamp\" value=\"");
			Response.Write(Dates.UTCNow());
			Response.Write("\" />\r\n");
			Response.Write("	\r\n");
			Response.Write("	");
			// The copy-user link appears only for an admin editing an existing person, and only
			// when CanClonePerson allows it. Both branches open the same 60%-wide dialog, and only
			// the first adds the icon and link as a header widget.
			if (CanClonePerson() && IsAdmin() && !(fNew))
			{
				Response.Write("\r\n");
				Response.Write("	");
				string sClonePerson;
				// The link uses &amp; because it is placed inside HTML. It carries
				// pgBack=pgEditPerson and the edited ixPerson.
				sClonePerson = ("default.asp?pg=pgClonePerson&amp;pgBack=pgEditPerson&amp;ixPerson=" + ixPerson);
				DlgBeginWithWidgetAndWidth((UnicodeClean(sInstructions)), "60%", Response.PictureOf<string, string>(CopyIcon, sClonePerson, FB_COPY_USER_ICON_TITLE) + " <a href=\"" + sClonePerson + "\">" + FB_COPY_THIS_USER + "</a>");
				Response.Write("\r\n");
				Response.Write("	");
			}
			else
			{
				Response.Write("\r\n");
				Response.Write("	");
				DlgBeginWithWidth(UnicodeClean(sInstructions), "60%");
				Response.Write("\r\n");
				Response.Write("	");
			}
			Response.Write("\r\n");
			Response.Write("		\r\n");
			Response.Write("		\r\n");
			Response.Write("		");
			// errEmail here may be the replacement set above rather than the caller's original
			// value.
			FullnameEmailRows(somePerson, fNew, errName, errEmail);
			Response.Write("\r\n");
			Response.Write("\r\n");
			Response.Write("		");
			// Everything in this block is admin-only. fTabs is set only here, so for any non-admin
			// it stays false and the tab script at the end is skipped.
			if (IsAdmin())
			{
				Response.Write("\r\n");
				Response.Write("\r\n");
				Response.Write("			");
				fTabs = PersonTypeTabs(somePerson);
				Response.Write("\r\n");
				Response.Write("			");

				// The group dialog is given the loaded person's ixPerson rather than the
				// parameter.
				ObdaLor.DrataRa.UI.CPersonEditor.RenderGroupDialog(somePerson.ixPerson, fTabs);

				Response.Write("\r\n");
				Response.Write("			");
				DlgItemBegin(FB_USER_STATUS + ":", null, null, null, null, null);
				Response.Write("\r\n");
				Response.Write("				");
				// A person viewing their own record sees the status as active with an explanation.
				// No fDeleted input is written for this row in that case.
				if (somePerson.ixPerson == GetMe().ixPerson)
				{
					Response.Write((FB_ACTIVE + "<br />"));
					DlgInstructions(FB_NO_CHANGE_OWN_STATUS);
				}
				else
				{
					//
					//	Don't allow deactivating the only administrator.
					//	Otherwise you're sure to be locked out of DrataRa.
					//
					if (somePerson.fAdministrator && AdminCount() < 2 && !somePerson.fDeleted)
					{
						Response.Write("<input type=\"hidden\" name=\"fDeleted\" value=\"");
						Response.Write("0");
						Response.Write("\" />");
						DlgInstructions(FB_NO_DEACTIVATE_ADMIN);
					}
					else
					{
						Response.Write("\r\n");
						// Value 0 means active and 1 means inactive, matching the fDeleted parsing
						// above. errAdmin is shown only in this branch, and the explanation text
						// differs for new and existing people.
						Response.Write("					<input type=\"radio\" name=\"fDeleted\" id=\"DeletedOff\" value=\"");
						Response.Write("0");
						Response.Write("\" ");
						Response.Write(CheckedIfFalse(somePerson.fDeleted));
						Response.Write(" />\r\n");
						Response.Write("					<label for=\"DeletedOff\">");
						Response.Write(FB_USER_ACTIVE);
						Response.Write("</label>\r\n");
						Response.Write("					<input type=\"radio\" name=\"fDeleted\" id=\"DeletedOn\" value=\"");
						Response.Write("1");
						Response.Write("\" ");
						Response.Write(CheckedIfTrue(somePerson.fDeleted));
						Response.Write(" />\r\n");
						Response.Write("					<label for=\"DeletedOn\">");
						Response.Write(FB_USER_INACTIVE);
						Response.Write("</label>\r\n");
						Response.Write("					");
						DlgEditError(errAdmin);
						Response.Write("\r\n");
						Response.Write("					");
						DlgInstructions((fNew) ? (FB_EXPLAIN_INACTIVE_NEW_USER) : (FB_EXPLAIN_DELETING_PEOPLE));
						Response.Write("\r\n");
						Response.Write("				");
					}
				}
				Response.Write("\r\n");
				Response.Write("			");
				DlgItemEnd();
				Response.Write("\r\n");
				Response.Write("\r\n");
				Response.Write("		");
			}
			Response.Write("\r\n");
			Response.Write("\r\n");
			Response.Write("		");
			// For a new person, the notify flag is only carried as a hidden field. For an existing
			// one, IsNormalUser gets on/off radios, IsCommunityUser gets a hidden field, and when
			// neither holds, no fNotify field is written at all.
			if (fNew)
			{
				Response.Write("\r\n");
				Response.Write("			");
				DlgItemHidden("fNotify", Conversion.CStr(IntFromBool(somePerson.fNotify)));
				Response.Write("\r\n");
				Response.Write("		");
			}
			else
			{
				if (IsNormalUser())
				{
					Response.Write("\r\n");
					Response.Write("			");
					DlgItemBeginWithId(FB_AUTOMATIC_EMAIL, "idRowNotification");
					Response.Write("\r\n");
					Response.Write("\r\n");
					Response.Write("				<input type=\"radio\" name=\"fNotify\" id=\"NotifyOn\" value=\"");
					Response.Write("1");
					Response.Write("\" ");
					Response.Write(CheckedIfTrue(somePerson.fNotify));
					Response.Write(" />\r\n");
					Response.Write("				<label for=\"NotifyOn\">");
					Response.Write(FB_AUTOMATIC_EMAIL_ON);
					Response.Write("</label>\r\n");
					Response.Write("				<input type=\"radio\" name=\"fNotify\" id=\"NotifyOff\" value=\"");
					Response.Write("0");
					Response.Write("\" ");
					Response.Write(CheckedIfFalse(somePerson.fNotify));
					Response.Write(" />\r\n");
					Response.Write("				<label for=\"NotifyOff\">");
					Response.Write(FB_AUTOMATIC_EMAIL_OFF);
					Response.Write("</label>\r\n");
					Response.Write("				");
					DlgInstructions(FB_NOTIFICATION_TIP);
					Response.Write("\r\n");
					Response.Write("\r\n");
					Response.Write("			");
					DlgItemEnd();
					Response.Write("\r\n");
					Response.Write("		");
				}
				else
				{
					if (IsCommunityUser())
					{
						Response.Write("\r\n");
						Response.Write("			");
						DlgItemHidden("fNotify", Conversion.CStr(IntFromBool(somePerson.fNotify)));
						Response.Write("\r\n");
						Response.Write("		");
					}
				}
			}
			Response.Write("\r\n");
			Response.Write("\r\n");
			Response.Write("		");
			// A new person always posts "*" for locale. An existing person gets a select whose
			// first option is "*", followed by one option per configured locale.
			if (fNew)
			{
				DlgItemHidden("sLocale", "*");
				Response.Write("\r\n");
				Response.Write("		");
			}
			else
			{
				Response.Write("\r\n");
				Response.Write("			");
				DlgItemBeginWithId((FB_LOCAL_DATE_FORMAT + ":"), "idRowDateFormat");
				Response.Write("\r\n");
				Response.Write("\r\n");
				Response.Write("				<select name=\"sLocale\" \r\n");
				Response.Write("						size=\"1\"\r\n");
				Response.Write("						class=\"dlg\"\r\n");
				Response.Write("						style=\"width:300px\">\r\n");
				Response.Write("					<option ");
				Response.Write(SelectedIfSame(somePerson.sLocale, "*"));
				Response.Write(" value=\"*\">");
				Response.Write(FB_USE_BROWSER);
				Response.Write("</option>\r\n");
				Response.Write("					");
				rgsLocales = g_config.GetLocaleList();
				rgsLocaleCodes = g_config.GetLocaleCodeList();
				// rgsLocales holds display names and rgsLocaleCodes holds posted values at the
				// same index. The bounds come from rgsLocales alone, so the code list must be at
				// least as long. SelectedIfSame marks the option matching the stored locale.
				for (ixLocale = Information.LBound(rgsLocales, null); ixLocale <= Information.UBound(rgsLocales, null); ixLocale++)
				{
					Response.Write("\r\n");
					Response.Write("							<option ");
					Response.Write(SelectedIfSame(somePerson.sLocale, rgsLocaleCodes[ixLocale]));
					Response.Write(" value=\"");
					Response.Write(rgsLocaleCodes[ixLocale]);
					Response.Write("\">");
					Response.Write(rgsLocales[ixLocale]);
					Response.Write("</option>\r\n");
					Response.Write("						");
				}
				Response.Write("\r\n");
				Response.Write("				</select><script>DLCL();</script>\r\n");
				Response.Write("				");
				DlgInstructions(FB_LOCAL_DATE_FORMAT_TIP);
				Response.Write("\r\n");
				Response.Write("				\r\n");
				Response.Write("			");
				DlgItemEnd();
				Response.Write("\r\n");
				Response.Write("		");
			}
			Response.Write("\r\n");
			Response.Write("		\r\n");
			Response.Write("		");
			// The time zone row follows the locale pattern: a hidden "*" for a new person,
			// otherwise a select that starts with "*" for the default zone.
			if (fNew)
			{
				DlgItemHidden("sTimeZoneKey", "*");
				Response.Write("\r\n");
				Response.Write("		");
			}
			else
			{
				Response.Write("\r\n");
				Response.Write("			");
				DlgItemBeginWithId((FB_TIME_ZONE_SETTING + ":"), "idTimeZone");
				Response.Write("\r\n");
				Response.Write("			\r\n");
				Response.Write("				<select name=\"sTimeZoneKey\"\r\n");
				Response.Write("						size=\"1\"\r\n");
				Response.Write("						class=\"dlg\"\r\n");
				Response.Write("						style=\"width:300px\">\r\n");
				Response.Write("					<option ");
				Response.Write(SelectedIfSame(somePerson.sTimeZoneKey, "*"));
				Response.Write(" value=\"*\">");
				Response.Write(FB_TIME_ZONE_DRATARA_DEFAULT);
				Response.Write("</option>\r\n");
				Response.Write("					");
				rgsTimeZoneItems = ListTimeZones();
				// Each option's value is the zone key from ListTimeZones, and its label is that
				// key's display name. The option matching the stored sTimeZoneKey is marked
				// selected.
				for (nTimeZone = Information.LBound(rgsTimeZoneItems, null); nTimeZone <= Information.UBound(rgsTimeZoneItems, null); nTimeZone++)
				{
					Response.Write("\r\n");
					Response.Write("							<option ");
					Response.Write(SelectedIfSame(somePerson.sTimeZoneKey, rgsTimeZoneItems[nTimeZone]));
					Response.Write(" value=\"");
					Response.Write(rgsTimeZoneItems[nTimeZone]);
					Response.Write("\">");
					Response.Write(GetTimeZoneDisplayName(rgsTimeZoneItems[nTimeZone]));
					Response.Write("</option>\r\n");
					Response.Write("						");
				}
				Response.Write("\r\n");
				Response.Write("				</select><script>DLCL();</script>\r\n");
				Response.Write("				");
				// The tip names the zone that "*" resolves to. If the configured key is itself
				// "*", the server's zone name is used; otherwise the configured zone's display
				// name is substituted through Swap1.
				DlgInstructions(Swap1(FB_TIME_ZONE_OPTIONS_SETTING_TIP, (sIif(("*" == (g_config.sTimeZoneKey)), GetServerTimeZoneDisplayName(), (GetTimeZoneDisplayName(g_config.sTimeZoneKey))))));
				Response.Write("\r\n");
				Response.Write("			\r\n");
				Response.Write("			");
				DlgItemEnd();
				Response.Write("\r\n");
				Response.Write("		");
			}
			Response.Write("\r\n");
			Response.Write("\r\n");
			Response.Write("		");
			Response.Write("\r\n");
			Response.Write("		");
			// For a new account, or when the DrataRa app is off, every later preference row
			// becomes a hidden field holding the current value, so the post still holds each
			// field.
			fLicenseMakesAddressesRequired = ((fNew) || !Apps().DrataRa.IsEnabled());
			Response.Write("\r\n");
			Response.Write("\r\n");
			Response.Write("		");
			sHomepage = sIif((Strings.Len(somePerson.sHomepage) > 0), UnicodeClean(somePerson.sHomepage), "http://");
			// errHomepage affects the row only when it is visible. It adds an error class through
			// DlgEditClass and prints the message beneath the input.
			if (fLicenseMakesAddressesRequired)
			{
				DlgItemHidden("sHomepage", sHomepage);
			}
			else
			{
				DlgItemBeginWithId(FB_HOMEPAGE + ":", "idRowHomepage");
				Response.Write("<input type=\"text\" ");
				Response.Write("size=\"40\" ");
				Response.Write("maxlength=\"255\" ");
				Response.Write("name=\"sHomepage\" ");
				Response.Write("value=\"");
				Response.Write(sHomepage);
				Response.Write("\" ");
				Response.Write("class=\"dlgText ");
				Response.Write(DlgEditClass(errHomepage));
				Response.Write("\" ");
				Response.Write("style=\"width:300px\" />");
				DlgEditError(errHomepage);
				DlgInstructions(FB_HOMEPAGE_TIP);
				DlgItemEnd();
			}
			Response.Write("\r\n");
			Response.Write("\r\n");
			Response.Write("		");
			// Phone follows the same three-way split as notify. IsNormalUser gets an editable row,
			// IsCommunityUser gets a hidden field, and otherwise no field is written.
			if (fLicenseMakesAddressesRequired)
			{
				Response.Write("\r\n");
				Response.Write("			");
				DlgItemHidden("sPhone", UnicodeClean(somePerson.sPhone));
				Response.Write("\r\n");
				Response.Write("		");
			}
			else
			{
				if (IsNormalUser())
				{
					Response.Write("\r\n");
					Response.Write("			");
					DlgItemBeginWithId(FB_ENTER_PHONE, "idRowPhone");
					Response.Write("\r\n");
					Response.Write("\r\n");
					Response.Write("				");
					// When authentication is LDAP and the person has an LDAP uid, the phone is
					// shown as plain text. A hidden input still posts it unchanged, and the
					// instructions tell the user to contact an admin. Otherwise it is an editable
					// box of up to 32 characters.
					if (IsLDAPAuthType(g_config.iAuthType) && (Strings.Len(somePerson.sLDAPUid) > 0))
					{
						Response.Write("\r\n");
						Response.Write("					");
						Response.Write(UnicodeClean(somePerson.sPhone));
						Response.Write("\r\n");
						Response.Write("					<input type=\"hidden\" name=\"sPhone\" value=\"");
						Response.Write(UnicodeClean(somePerson.sPhone));
						Response.Write("\" />\r\n");
						Response.Write("					");
						DlgInstructions(FB_LDAP_CONTACT_ADMIN);
						Response.Write("\r\n");
						Response.Write("				");
					}
					else
					{
						Response.Write("\r\n");
						Response.Write("					<input type=\"text\" \r\n");
						Response.Write("							size=\"16\" \r\n");
						Response.Write("							maxlength=\"32\" \r\n");
						Response.Write("							name=\"sPhone\" \r\n");
						Response.Write("							value=\"");
						Response.Write(UnicodeClean(somePerson.sPhone));
						Response.Write("\"\r\n");
						Response.Write("							class=\"dlg dlgText\"\r\n");
						Response.Write("							style=\"width:300px\" />\r\n");
						Response.Write("					");
						DlgInstructions(FB_ENTER_PHONE_TITLE);
						Response.Write("\r\n");
						Response.Write("				");
					}
					Response.Write("\r\n");
					Response.Write("			");
					DlgItemEnd();
					Response.Write("\r\n");
					Response.Write("		");
				}
				else
				{
					if (IsCommunityUser())
					{
						Response.Write("\r\n");
						Response.Write("			");
						DlgItemHidden("sPhone", UnicodeClean(somePerson.sPhone));
						Response.Write("\r\n");
						Response.Write("		");
					}
				}
			}
			Response.Write("\r\n");
			Response.Write("\r\n");
			Response.Write("		");
			// The escalation value is compared as text, so a stored 2 becomes "2" and selects the
			// third option. A value outside 0 to 2 marks no option, and the browser then shows the
			// first one.
			if (fLicenseMakesAddressesRequired)
			{
				Response.Write("\r\n");
				Response.Write("			");
				DlgItemHidden("fEscalationReport", Conversion.CStr(somePerson.fEscalationReport));
				Response.Write("\r\n");
				Response.Write("		");
			}
			else
			{
				if (IsNormalUser())
				{
					Response.Write("\r\n");
					Response.Write("			");
					DlgItemBeginWithId(FB_ESCALATION_REPORT + ":", "idRowEscalation");
					Response.Write("\r\n");
					Response.Write("				<select name=\"fEscalationReport\" \r\n");
					Response.Write("						class=\"dlg\" style=\"width:300px\"\r\n");
					Response.Write("						id=\"idEscalationReport\" >\r\n");
					Response.Write("				<option value=\"0\" ");
					Response.Write(SelectedIfTrue(Conversion.CStr(somePerson.fEscalationReport) == "0"));
					Response.Write(" >");
					Response.Write(FB_NO_ESCALATION_REPORT);
					Response.Write("</option>\r\n");
					Response.Write("				<option value=\"1\" ");
					Response.Write(SelectedIfTrue(Conversion.CStr(somePerson.fEscalationReport) == "1"));
					Response.Write(" >");
					Response.Write(FB_ESCALATION_REPORT_DAILY);
					Response.Write("</option>\r\n");
					Response.Write("				<option value=\"2\" ");
					Response.Write(SelectedIfTrue(Conversion.CStr(somePerson.fEscalationReport) == "2"));
					Response.Write(" >");
					Response.Write(FB_ESCALATION_REPORT_IF_CASES_DUE);
					Response.Write("</option>\r\n");
					Response.Write("				</select><script>DLCL();</script>\r\n");
					Response.Write("				");
					DlgInstructions(FB_ESCALATION_REPORT_INFO);
					Response.Write("\r\n");
					Response.Write("			");
					DlgItemEnd();
					Response.Write("\r\n");
					Response.Write("		");
				}
				else
				{
					if (IsCommunityUser())
					{
						Response.Write("\r\n");
						Response.Write("			");
						DlgItemHidden("fEscalationReport", Conversion.CStr(somePerson.fEscalationReport));
						Response.Write("\r\n");
						Response.Write("		");
					}
				}
			}
			Response.Write("\r\n");
			Response.Write("		\r\n");
			Response.Write("		");
			// The sort flag is posted as 0 or 1. In the select, 0 is oldest first and 1 is newest
			// first.
			if (fLicenseMakesAddressesRequired)
			{
				Response.Write("\r\n");
				Response.Write("			");
				DlgItemHidden("fMostRecentEventFirst", Conversion.CStr(IntFromBool(somePerson.fMostRecentEventFirst)));
				Response.Write("\r\n");
				Response.Write("		");
			}
			else
			{
				if (IsNormalUser())
				{
					Response.Write("\r\n");
					Response.Write("			");
					DlgItemBeginWithId(FB_CASE_SORT + ":", "idRowSort");
					Response.Write("\r\n");
					Response.Write("\r\n");
					Response.Write("				<select name=\"fMostRecentEventFirst\" \r\n");
					Response.Write("						class=\"dlg\" style=\"width:300px\"\r\n");
					Response.Write("						id=\"fMostRecentEventFirst\" >\r\n");
					Response.Write("				<option value=\"0\" ");
					Response.Write(SelectedIfTrue(!(somePerson.fMostRecentEventFirst)));
					Response.Write(" >");
					Response.Write(FB_CASE_SORT_OLDEST_FIRST);
					Response.Write("</option>\r\n");
					Response.Write("				<option value=\"1\" ");
					Response.Write(SelectedIfTrue(somePerson.fMostRecentEventFirst));
					Response.Write(" >");
					Response.Write(FB_CASE_SORT_NEWEST_FIRST);
					Response.Write("</option>\r\n");
					Response.Write("				</select><script>DLCL();</script>\r\n");
					Response.Write("				");
					DlgInstructions(FB_CASE_SORT_TIP);
					Response.Write("\r\n");
					Response.Write("\r\n");
					Response.Write("			");
					DlgItemEnd();
					Response.Write("\r\n");
					Response.Write("		");
				}
				else
				{
					if (IsCommunityUser())
					{
						Response.Write("\r\n");
						Response.Write("			");
						DlgItemHidden("fMostRecentEventFirst", Conversion.CStr(IntFromBool(somePerson.fMostRecentEventFirst)));
						Response.Write("\r\n");
						Response.Write("		");
					}
				}
			}
			Response.Write("\r\n");
			Response.Write("\r\n");
			Response.Write("		");
			if (fLicenseMakesAddressesRequired)
			{
				// Hidden language is posted as "*" for a new account and as the stored value
				// otherwise, so an existing person keeps their language on this path.
				DlgItemHidden("sLanguage", (fNew) ? "*" : somePerson.sLanguage);
				Response.Write("\r\n");
				Response.Write("		");
			}
			else
			{
				Response.Write("\r\n");
				Response.Write("			");
				DlgItemBeginWithId((FB_LOCAL_LANGUAGE + ":"), "idRowLanguage");
				Response.Write("\r\n");
				Response.Write("\r\n");
				Response.Write("				<select name=\"sLanguage\" \r\n");
				Response.Write("						size=\"1\"\r\n");
				Response.Write("						class=\"dlg\"\r\n");
				Response.Write("						style=\"width:300px\">\r\n");
				Response.Write("					<option ");
				Response.Write(SelectedIfSame(somePerson.sLanguage, "*"));
				Response.Write(" value=\"*\">");
				Response.Write(FB_USE_BROWSER);
				Response.Write("</option>\r\n");
				Response.Write("					");
				rgsLanguages = g_config.GetLanguageList();
				rgsLanguageCodes = g_config.GetLanguageCodeList();
				// This uses the same parallel-array rule as locales: rgsLanguages supplies labels,
				// rgsLanguageCodes supplies values, and the bounds come from the label list.
				for (ixLanguage = Information.LBound(rgsLanguages, null); ixLanguage <= Information.UBound(rgsLanguages, null); ixLanguage++)
				{
					Response.Write("\r\n");
					Response.Write("							<option ");
					Response.Write(SelectedIfSame(somePerson.sLanguage, rgsLanguageCodes[ixLanguage]));
					Response.Write(" value=\"");
					Response.Write(rgsLanguageCodes[ixLanguage]);
					Response.Write("\">");
					Response.Write(rgsLanguages[ixLanguage]);
					Response.Write("</option>\r\n");
					Response.Write("						");
				}
				Response.Write("\r\n");
				Response.Write("				</select><script>DLCL();</script>\r\n");
				Response.Write("				");
				DlgInstructions(FB_LOCAL_LANGUAGE_TIP);
				Response.Write("\r\n");
				Response.Write("				\r\n");
				Response.Write("			");
				DlgItemEnd();
				Response.Write("\r\n");
				Response.Write("		");
			}
			Response.Write("\r\n");
			Response.Write("			\r\n");
			Response.Write("		");
			// Snippet key uses the same three-way split as phone and escalation, with a hidden
			// field carrying the stored key where no radios are drawn.
			if (fLicenseMakesAddressesRequired)
			{
				Response.Write("\r\n");
				Response.Write("			");
				DlgItemHidden("sSnippetKey", somePerson.sSnippetKey);
				Response.Write("\r\n");
				Response.Write("		");
			}
			else
			{
				if (IsNormalUser())
				{
					Response.Write("\t\r\n");
					Response.Write("			");
					DlgItemBeginWithId(FB_SNIPPET_KEY, "idRowSnippets");
					Response.Write("\r\n");
					Response.Write("				");
					// One radio is drawn for each character of SNIPPET_KEYS, using 1-based Mid. A
					// three-character constant gives iKey 1 to 3. Each character is both the radio
					// value and its id suffix, and the stored key decides which radio is checked.
					for (iKey = 1; iKey <= Strings.Len(SNIPPET_KEYS); iKey++)
					{
						sSnippetKey = Strings.Mid(SNIPPET_KEYS, iKey, 1);
						Response.Write("\r\n");
						Response.Write("\r\n");
						Response.Write("					<input type=\"radio\" name=\"sSnippetKey\" id=\"SnippetKey");
						Response.Write(sSnippetKey);
						Response.Write("\" value=\"");
						Response.Write(sSnippetKey);
						Response.Write("\" ");
						Response.Write(CheckedIfEquals(sSnippetKey, somePerson.sSnippetKey));
						Response.Write(" />\r\n");
						Response.Write("					<label for=\"SnippetKey");
						Response.Write(sSnippetKey);
						Response.Write("\">");
						Response.Write(sSnippetKey);
						Response.Write("</label>\r\n");
						Response.Write("					&nbsp;&nbsp;\r\n");
						Response.Write("				");
					}
					Response.Write("\r\n");
					Response.Write("				");
					DlgInstructions(FB_SNIPPET_KEY_INSTRUCTIONS);
					Response.Write("\r\n");
					Response.Write("			");
					DlgItemEnd();
					Response.Write("\r\n");
					Response.Write("		");
				}
				else
				{
					if (IsCommunityUser())
					{
						Response.Write("\r\n");
						Response.Write("			");
						DlgItemHidden("sSnippetKey", somePerson.sSnippetKey);
						Response.Write("\r\n");
						Response.Write("		");
					}
				}
			}
			Response.Write("\r\n");
			Response.Write("		\r\n");
			Response.Write("		");
			// The form always posts fExpert as 0, whatever the loaded value is.
			DlgItemHidden("fExpert", "0");
			Response.Write("\r\n");
			Response.Write("\r\n");
			Response.Write("		");
			// Each plugin implementing IPluginPersonDisplay receives a proxy around the person and
			// may return dialog items, which are written as table rows. A null result adds
			// nothing.
			pluginEnumerator = ((IEnumerable)PluginCache(null, null).PluginsForInterface("IPluginPersonDisplay")).GetEnumerator();
			while (pluginEnumerator.MoveNext())
			{
				pluginItem = (CPlugin)pluginEnumerator.Current;
				pluginPersonDisplay = (IPluginPersonDisplay)pluginItem.Instance;

				try
				{
					displayItems = pluginPersonDisplay.PersonDisplayEdit(CPerson.WrapWithProxy(somePerson));

					if (displayItems != null)
					{
						displayItemEnumerator = displayItems.GetEnumerator();
						while(displayItemEnumerator.MoveNext())
						{
							displayItem = (CDialogItem)displayItemEnumerator.Current;

							Response.Write(DialogItemTableHtml(displayItem, null));
						}
					}
				}
				catch (System.Exception e)
				{
					PluginErrors.Add(e, pluginItem);
				}
			}

			Response.Write("\r\n");
			Response.Write("			\r\n");
			Response.Write("		");
			// The password section appears when iAuthType is 0, or when IsAdmin or IsCommunityUser
			// holds. It is wrapped in idSectionPass so the tab script can tie it to person types.
			if ((g_config.iAuthType == 0) || IsAdmin() || IsCommunityUser())
			{
				Response.Write("\r\n");
				Response.Write("			<tbody id=\"idSectionPass\">\r\n");
				Response.Write("			");
				if (fNew)
				{
					Response.Write("\t\r\n");
					Response.Write("\r\n");
					Response.Write("				");
					// A new person gets the full prompt, with CanSiteSendEmail passed along.
					PasswordPrompt(somePerson, false, errPassword, CanSiteSendEmail());
					Response.Write("\r\n");
					Response.Write("				\r\n");
					Response.Write("			");
				}
				else
				{
					Response.Write("\r\n");
					Response.Write("\r\n");
					Response.Write("				");
					// An existing person gets a change-password checkbox. It is pre-checked when
					// errPassword is non-empty, so a failed change reopens the password rows. When
					// g_fIE4 is set, clicking it shows or hides the rows pwrow0 to pwrow2.
					DlgItemBegin(FB_PASSWORD + ":", null, null, null, null, null);
					Response.Write("\r\n");
					Response.Write("					<input type=\"checkbox\" \r\n");
					Response.Write("						name=\"bPassword\" \r\n");
					Response.Write("						id=\"bPassword\" \r\n");
					Response.Write("						value=\"1\"\r\n");
					Response.Write("						");
					Response.Write(CheckedIfTrue((Strings.Len(errPassword) > 0)));
					Response.Write("\r\n");
					Response.Write("						");
					if (g_fIE4)
					{
						Response.Write("\r\n");
						Response.Write("								onclick=\"elById('pwrow0').style.display=elById('pwrow1').style.display=elById('pwrow2').style.display=this.checked?'':'none';\"\r\n");
						Response.Write("						");
					}
					Response.Write("\r\n");
					Response.Write("					/>\r\n");
					Response.Write("					<label for=\"bPassword\">");
					Response.Write(FB_CHANGE_PASSWORD);
					Response.Write("</label>\r\n");
					Response.Write("				");
					DlgItemEnd();
					Response.Write("\r\n");
					Response.Write("\r\n");
					Response.Write("				");
					PasswordPrompt(somePerson, true, errPassword, null);
					Response.Write("\t\r\n");
					Response.Write("\r\n");
					Response.Write("			");
				}
				Response.Write("\r\n");
				Response.Write("\r\n");
				Response.Write("			");
				DlgItemEnd();
				Response.Write("\r\n");
				Response.Write("			</tbody>\r\n");
				Response.Write("		");
			}
			Response.Write("\r\n");
			Response.Write("			\r\n");
			Response.Write("		");
			// DlgEnd closes the dialog opened by either DlgBeginWithWidgetAndWidth or
			// DlgBeginWithWidth above.
			DlgOKCancel();
			Response.Write("\r\n");
			Response.Write("		\r\n");
			Response.Write("	");
			DlgEnd();
			Response.Write("\r\n");
			Response.Write("\r\n");
			Response.Write("	");
			// The tab script is written only when IsAdmin holds and PersonTypeTabs returned true.
			// Each TabTieJS call pairs a row id with the list of nTypeTab values named for it. The
			// calls come after the rows they refer to.
			if ((IsAdmin() && fTabs))
			{
				BeginTabTieJS();
				TabTieJS("nTypeTab", "normal,admin,community", "idRowGroupMembership");
				TabTieJS("nTypeTab", "normal,admin,community", "idRowHomepage");
				// The tab list for idDivGroupsDeletedError depends on the loaded type. A community
				// person gets normal, admin and virtual. A person who is neither community nor
				// virtual gets community and virtual. A virtual person gets an empty list.
				if (somePerson.fCommunity)
					TabTieJS("nTypeTab", "normal,admin,virtual", "idDivGroupsDeletedError");
				else
					if (!(somePerson.fVirtual))
					TabTieJS("nTypeTab", "community,virtual", "idDivGroupsDeletedError");
				else
					TabTieJS("nTypeTab", "", "idDivGroupsDeletedError");
				TabTieJS("nTypeTab", "normal,admin", "idRowPhone");
				TabTieJS("nTypeTab", "normal,admin,virtual", "idRowNotification");
				TabTieJS("nTypeTab", "normal,admin", "idRowEscalation");
				TabTieJS("nTypeTab", "normal,admin", "idRowSort");
				TabTieJS("nTypeTab", "normal,admin,community", "idRowLanguage");
				TabTieJS("nTypeTab", "normal,admin,community", "idRowDateFormat");
				TabTieJS("nTypeTab", "normal,admin", "idRowClients");
				TabTieJS("nTypeTab", "normal,admin", "idRowDepts");
				TabTieJS("nTypeTab", "normal,admin", "idRowSnippets");
				// Under LDAP authentication, the password section is tied only to the community
				// tab. Otherwise it is tied to normal, admin and community.
				TabTieJS("nTypeTab", (IsLDAPAuthType(g_config.iAuthType) ? "community" : "normal,admin,community"), "idSectionPass");
				TabTieJS("nTypeTab", "normal,admin,community", "idTimeZone");
				EndTabTieJS();
			}
			Response.Write("\r\n");
			Response.Write("\r\n");
			Response.Write("	</form>\r\n");
			Response.Write("	\r\n");
			Response.Write("	");
			Response.Write("\r\n");
			Response.Write("	");
			// For a new person or an admin, the script sets oFocusStart to the full-name field. It
			// does so only when that field exists and is not a hidden input.
			if (fNew || IsAdmin())
			{
				Response.Write("\r\n");
				Response.Write("		<script language=\"JavaScript\" type=\"text/javascript\">\r\n");
				Response.Write("		<!--\t\t\r\n");
				Response.Write("		if ( document.formWithGroup.sFullName )\r\n");
				Response.Write("		{\r\n");
				Response.Write("			if ( document.formWithGroup.sFullName.type != \"hidden\" )\r\n");
				Response.Write("				var oFocusStart = document.formWithGroup.sFullName;\r\n");
				Response.Write("		}\r\n");
				Response.Write("		//-->\r\n");
				Response.Write("		</script>\r\n");
				Response.Write("	");
			}
			Response.Write("\r\n");
			Response.Write("	\r\n");
			Response.Write("");
		}
	}
}
