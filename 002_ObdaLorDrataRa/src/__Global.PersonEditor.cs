/*
 * Renders the HTML for person pages: a sign-up and confirmation form for community accounts,
 * shared full-name and email dialog rows, and a read-only summary of an existing user that serves
 * as the template for copying new users. Each method writes markup straight to Response and calls
 * the Dlg helpers in begin, item, end order. The copy summary is assembled from preference, group
 * and per-section permission tables, each wrapped in an accordion box. PersonEditor lazily creates
 * one editor per __Global object. NewCommunityAccount reads that editor's fCommitFail flag,
 * together with the class's err strings, to decide whether to refill the form from posted values.
 */
using Wasabi.Runtime;
using Functional = Wasabi.Runtime.Functional;
using System;

namespace ObdaLor.DrataRa {
	internal partial class __Global : GlobalBase {
		/// <summary>
		/// Created on first use by PersonEditor and reused after that, so state set on it earlier
		/// in the request stays visible.
		/// </summary>
		private UI.CPersonEditor __PersonEditor_editor;
		/// <summary>
		/// Separate flag that records whether the editor has been created yet.
		/// </summary>
		private bool __PersonEditor_editor_inited = false;
		/// <summary>
		/// Text strings that the page methods write into the markup; none of these methods assigns
		/// them.
		/// </summary>
		public string FB_ADMINISTER;
		public string FB_ADMINISTRATOR;
		public string FB_AUTOMATIC_EMAIL;
		public string FB_AUTOMATIC_EMAIL_OFF;
		public string FB_AUTOMATIC_EMAIL_ON;
		public string FB_CANNOT_COPY_USER_EMAIL_OFF;
		public string FB_CANNOT_CREATE_COMMUNITY_EMAIL_OFF;
		public string FB_CASE_SORT;
		public string FB_CASE_SORT_NEWEST_FIRST;
		public string FB_CASE_SORT_OLDEST_FIRST;
		public string FB_CONFIRM_ACCOUNT;
		public string FB_CONFIRM_COMMUNITY_TIMEOUT;
		public string FB_COPY_USER;
		public string FB_COPY_USER_BOX_LABEL;
		public string FB_COPY_USER_INSTRUCT;
		public string FB_DISCUSSION_GROUPS;
		public string FB_EMAIL_PASSWORD_ON_CREATE;
		public string FB_EMAIL_PASSWORD_ON_CREATE_NOT_REQUIRED;
		public string FB_ENTER_PASSWORD_WE_EMAILED;
		public string FB_ESCALATION_REPORT;
		public string FB_ESCALATION_REPORT_DAILY;
		public string FB_ESCALATION_REPORT_IF_CASES_DUE;
		public string FB_GROUP_GROUP_NAME;
		public string FB_GROUPS;
		public string FB_HOMEPAGE;
		public string FB_HOMEPAGE_TIP;
		public string FB_LDAP_CONTACT_ADMIN;
		public string FB_LOCAL_DATE_FORMAT;
		public string FB_LOCAL_LANGUAGE;
		public string FB_MORE_INFORMATION;
		public string FB_NO_ESCALATION_REPORT;
		public string FB_NORMAL;
		public string FB_NOT_COPYABLE_USER;
		public string FB_PERMISSION;
		public string FB_PROJECT;
		public string FB_PROJECTS;
		public string FB_READ;
		public string FB_SIGN_UP_FOR_NEW_ACCOUNT;
		public string FB_SNIPPET_KEY;
		public string FB_SUBMIT_CASES;
		public string FB_TIME_ZONE_DRATARA_DEFAULT;
		public string FB_TIME_ZONE_SETTING;
		public string FB_TYPE;
		public string FB_USE_BROWSER;
		public string FB_USER_ACTIVE;
		public string FB_USER_INACTIVE;
		public string FB_USER_OPTION;
		public string FB_USER_OPTION_VALUE;
		public string FB_USER_OPTIONS;
		public string FB_USER_STATUS;
		public string FB_VIRTUAL;
		public string FB_WIKI;
		public string FB_WIKIS;
		public string FB_WRITE;

		/// <summary>
		/// Writes one form that works in two modes. Sign-up mode collects name, email and
		/// optionally a homepage. Confirmation mode shows a loaded community account read-only and
		/// asks for its emailed password. The mode is decided from the request, and the same flag
		/// then drives every later branch.
		/// </summary>
		internal void NewCommunityAccount() {
			int ixPersonCommunity;
			bool fConfirmCommunity;
			bool fConfirmedCommunity;
			CPerson cpCommunity;
			string sError = null;
			// Without site email the form is not offered at all; only the message is written.
			if (!CanSiteSendEmail()) {
				Response.Write(FB_CANNOT_CREATE_COMMUNITY_EMAIL_OFF);
			} else {
				ixPersonCommunity = IntRequest("ixPerson");
				if (Strings.Len(ixPersonCommunity) == 0)
					ixPersonCommunity = -1;
				// Only the exact value 1 counts as a confirmation request.
				fConfirmCommunity = IntRequest("fConfirmCommunity") == 1;
				// Confirmation mode needs a non-negative id, the flag, and a successful Load. For
				// example, ixPerson=12 with fConfirmCommunity=1 and a successful load gives
				// confirmation mode; the same flag with ixPerson=-1 falls through to the timeout
				// error below.
				fConfirmedCommunity = (ixPersonCommunity > -1) && fConfirmCommunity;
				cpCommunity = new CPerson();
				fConfirmedCommunity = fConfirmedCommunity && cpCommunity.Load(ixPersonCommunity);
				if (fConfirmedCommunity) {
					// With no password error, an account that is not a community one, or is
					// already confirmed, needs no confirmation and is sent to the logon page.
					if ((Strings.Len(errPassword) == 0) && (!cpCommunity.fCommunity || cpCommunity.IsConfirmedCommunity())) {
						Response.Redirect("default.asp?pg=pgLogon");
					} else if (cpCommunity.IsTimedOutCommunity()) {
						sError = FB_CONFIRM_COMMUNITY_TIMEOUT;
						fConfirmedCommunity = false;
					}
					// When neither passwords nor LDAP are in use, the account is logged on with an
					// empty password, and success goes straight to the home page.
					if (!PasswordsOrLDAP()) {
						if (CPersonList.Logon(cpCommunity.ixPerson, "", false)) {
							Response.Redirect("default.asp");
						}
					}
				} else if (fConfirmCommunity) {
					sError = FB_CONFIRM_COMMUNITY_TIMEOUT;
					fConfirmedCommunity = false;
				}
				// In sign-up mode, a URL remembered in the fbcookie_sURL cookie prefills the
				// homepage field.
				if (!fConfirmedCommunity) {
					// Attempt to find URL from persons cookie
					if (Strings.Len(GetRequestCookie("fbcookie_sURL")) > 0) {
						cpCommunity.sHomepage = GetRequestCookie("fbcookie_sURL");
					}
				}
				// After a failed commit or any field error, the posted values replace the loaded
				// ones so the user does not retype them.
				if (PersonEditor().fCommitFail || Strings.Len(errName + errEmail + errPassword + errHomepage + errLicense) > 0) {
					// We returned here after submitting form but there
					// are errors with the data we submitted... pre-fill form
					// with same data we used during submission.
					cpCommunity.sFullName = Request["sFullName"];
					cpCommunity.sEmail = Request["sEmail"];
					cpCommunity.sHomepage = Request["sHomepage"];
				}
				SimpleError(errLicense);
				SimpleError(errPassword);
				SimpleError(sError);
				// Always have a form since we could be coming back here
				// from having been logged on
				Response.Write("<p class=\"dlg\">");
				Response.Write(sIif(fConfirmedCommunity, FB_CONFIRM_ACCOUNT, FB_SIGN_UP_FOR_NEW_ACCOUNT));
				Response.Write("</p>");
				if (fConfirmedCommunity) {
					DlgInstructions(FB_ENTER_PASSWORD_WE_EMAILED);
				}
				Response.Write("<br/>");
				Response.Write("<form method=\"post\" action=\"default.asp\" name=\"formWithCommunity\">");
				// pgBack = last page before signup tasks
				Response.Write(ProtectedFormPre(sIif(fConfirmedCommunity, "preLogon", "preSignup")));
				Response.Write("<input type=\"hidden\" name=\"pgBack\" value=\"");
				Response.Write(UnicodeClean(Request["pgBack"]));
				Response.Write("\" />");
				Response.Write("<input type=\"hidden\" name=\"persontimestamp\" value=\"");
				Response.Write(Dates.UTCNow());
				Response.Write("\" />");
				Response.Write("<input type=\"hidden\" name=\"nType\" value=\"");
				// Posts the numeric value of the Community type so the created account gets that
				// type.
				Response.Write((int)CPerson.eType.Community);
				Response.Write("\" />");
				Response.Write("<input type=\"hidden\" name=\"fCreateCommunity\" value=\"1\" />");
				// In confirmation mode, name, email and homepage are shown as plain text, so
				// hidden copies carry them with the post.
				if (fConfirmedCommunity) {
					Response.Write("<input type=\"hidden\" name=\"fConfirmCommunity\" value=\"1\" />");
					Response.Write("<input type=\"hidden\" name=\"ixPerson\" value=\"");
					Response.Write(ixPersonCommunity);
					Response.Write("\" />");
					Response.Write("<input type=\"hidden\" name=\"sFullName\" value=\"");
					Response.Write(UnicodeClean(cpCommunity.sFullName));
					Response.Write("\" />");
					Response.Write("<input type=\"hidden\" name=\"sEmail\" value=\"");
					Response.Write(UnicodeClean(cpCommunity.sEmail));
					Response.Write("\" />");
					Response.Write("<input type=\"hidden\" name=\"sHomepage\" value=\"");
					Response.Write(UnicodeClean(cpCommunity.sHomepage));
					Response.Write("\" />");
				}
				DlgBegin("");
				DlgItemBegin(FB_ENTER_FULL_NAME);
				if (fConfirmedCommunity) {
					Response.Write(UnicodeClean(cpCommunity.sFullName));
				} else {
					Response.Write("<input type=\"text\" ");
					Response.Write("size=\"40\" ");
					Response.Write("maxlength=\"50\" ");
					Response.Write("name=\"sFullName\" ");
					Response.Write("value=\"");
					Response.Write(UnicodeClean(cpCommunity.sFullName));
					Response.Write("\" ");
					Response.Write("class=\"dlgText ");
					Response.Write(DlgEditClass(errName));
					Response.Write("\" ");
					Response.Write("autocomplete=\"off\"");
					Response.Write("style=\"width:300px\" />");
					DlgEditError(errName);
				}
				DlgItemEnd();
				DlgItemBegin(FB_ENTER_EMAIL);
				if (fConfirmedCommunity) {
					Response.Write(UnicodeClean(cpCommunity.sEmail));
				} else {
					Response.Write("<input type=\"text\" ");
					Response.Write("size=\"40\" ");
					Response.Write("maxlength=\"");
					// The email length limit comes from GetEmailFieldLenMax rather than a fixed
					// value, unlike the name limit of 50.
					Response.Write(GetEmailFieldLenMax());
					Response.Write("\" ");
					Response.Write("name=\"sEmail\" ");
					Response.Write("value=\"");
					Response.Write(UnicodeClean(cpCommunity.sEmail));
					Response.Write("\" ");
					Response.Write("class=\"dlgText ");
					Response.Write(DlgEditClass(errEmail));
					Response.Write("\" ");
					Response.Write("autocomplete=\"off\"");
					Response.Write("style=\"width:300px\" />");
					DlgEditError(errEmail);
				}
				DlgItemEnd();
				// The homepage field is only offered for a new sign-up and only when the DrataRa
				// app is enabled.
				if (Apps().DrataRa.IsEnabled() && !fConfirmedCommunity) {
					DlgItemBegin(FB_HOMEPAGE + ":");
					Response.Write("<input type=\"text\" ");
					Response.Write("size=\"40\" ");
					Response.Write("maxlength=\"255\" ");
					Response.Write("name=\"sHomepage\" ");
					Response.Write("value=\"");
					Response.Write(sIif(Strings.Len(cpCommunity.sHomepage) > 0, UnicodeClean(cpCommunity.sHomepage), "http://"));
					Response.Write("\" ");
					Response.Write("class=\"dlgText ");
					Response.Write(DlgEditClass(errHomepage));
					Response.Write("\" ");
					Response.Write("autocomplete=\"off\"");
					Response.Write("style=\"width:300px\" />");
					DlgEditError(errHomepage);
					DlgInstructions(FB_HOMEPAGE_TIP);
					DlgItemEnd();
				}
				// Confirmation asks for the emailed password; sign-up only explains, by auth mode,
				// how a password will be supplied.
				if (fConfirmedCommunity) {
					PasswordPrompt(cpCommunity, true, errPassword, true);
				} else {
					DlgItemBegin("&nbsp;");
					if (PasswordsOrLDAP()) {
						DlgInstructions(Swap1(FB_EMAIL_PASSWORD_ON_CREATE, Conversion.CStr(48)));
					} else {
						DlgInstructions(FB_EMAIL_PASSWORD_ON_CREATE_NOT_REQUIRED);
					}
					DlgItemEnd();
				}
				// Confirmation offers OK only; sign-up offers OK and Cancel.
				if (fConfirmedCommunity) {
					DlgOK();
				} else {
					DlgOKCancel();
				}
				DlgEnd();
				Response.Write("\r\n" +
"	</form>\r\n" +
"	\r\n" +
"	");
				Response.Write("\r\n" +
"	<script language=\"JavaScript\" type=\"text/javascript\">\r\n" +
"	<!--\r\n" +
"		var oFocusStart = document.formWithCommunity.");
				// The script variable names the password field in confirmation mode and the name
				// field in sign-up mode, matching the first editable input of each mode.
				Response.Write(sIif(fConfirmedCommunity, "sPassword", "sFullName"));
				Response.Write(";\r\n" +
"	//-->\r\n" +
"	</script>\r\n");
			}
		}

		/// <summary>
		/// Writes the full-name and email rows shared by account dialogs. An LDAP-linked account
		/// (LDAP auth and a non-empty sLDAPUid) shows its values read-only with a contact-admin
		/// note. Otherwise the name is editable only for new accounts or admins. The email is
		/// editable except for community users editing an existing account.
		/// </summary>
		internal void FullnameEmailRows(CPerson cp, bool bNewAccount, string errName, string errEmail) {
			Response.Write("\r\n" +
"		");
			DlgItemBegin(FB_ENTER_FULL_NAME, "idRowFullname", "70%");
			Response.Write("\r\n" +
"\r\n" +
"			");
			// LDAP-linked names display as text with a hidden copy, so the field is still posted.
			if (IsLDAPAuthType(g_config.iAuthType) && Strings.Len(cp.sLDAPUid) > 0) {
				Response.Write("\r\n" +
"				");
				Response.Write(UnicodeClean(cp.sFullName));
				Response.Write("\r\n" +
"				<input type=\"hidden\" name=\"sFullName\" value=\"");
				Response.Write(UnicodeClean(cp.sFullName));
				Response.Write("\" />\r\n" +
"				");
				DlgInstructions(FB_LDAP_CONTACT_ADMIN);
				Response.Write("\r\n" +
"			");
			} else if (((bNewAccount) || (IsAdmin()))) {
				Response.Write("\r\n" +
"				<input type=\"text\" \r\n" +
"						size=\"40\" \r\n" +
"						maxlength=\"50\" \r\n" +
"						name=\"sFullName\" \r\n" +
"						value=\"");
				Response.Write(UnicodeClean(cp.sFullName));
				Response.Write("\"\r\n" +
"						class=\"dlgText ");
				Response.Write(DlgEditClass(errName));
				Response.Write("\"\r\n" +
"						autocomplete=\"off\"\r\n" +
"						style=\"width:300px\" />\r\n" +
"				");
				DlgEditError(errName);
				Response.Write("\r\n" +
"			");
			} else {
				Response.Write("\r\n" +
"				");
				Response.Write(UnicodeClean(cp.sFullName));
				Response.Write("\r\n" +
"				<input type=\"hidden\" name=\"sFullName\" value=\"");
				Response.Write(UnicodeClean(cp.sFullName));
				Response.Write("\" />\r\n" +
"			");
			}
			Response.Write("\r\n" +
"\r\n" +
"		");
			DlgItemEnd();
			Response.Write("\r\n" +
"\r\n" +
"		");
			DlgItemBegin(FB_ENTER_EMAIL, "idRowEmailAddr");
			Response.Write("\r\n" +
"\r\n" +
"			");
			// Community accounts keep an editable email even when LDAP-linked, because of the
			// fCommunity check.
			if (IsLDAPAuthType(g_config.iAuthType) && Strings.Len(cp.sLDAPUid) > 0 && !cp.fCommunity) {
				Response.Write("\r\n" +
"				");
				Response.Write(UnicodeClean(cp.sEmail));
				Response.Write("\r\n" +
"				<input type=\"hidden\" name=\"sEmail\" value=\"");
				Response.Write(UnicodeClean(cp.sEmail));
				Response.Write("\" />\r\n" +
"				");
				DlgInstructions(FB_LDAP_CONTACT_ADMIN);
				Response.Write("\r\n" +
"			");
			} else {
				Response.Write("\r\n" +
"				<input type=\"text\" \r\n" +
"					size=\"40\" \r\n" +
"					maxlength=\"");
				Response.Write(GetEmailFieldLenMax());
				Response.Write("\" \r\n" +
"					name=\"sEmail\"\r\n" +
"					");
				// A disabled input is not submitted by the browser, so a community user editing an
				// existing account posts no sEmail.
				if ((!(bNewAccount)) && IsCommunityUser()) {
					Response.Write("disabled");
				}
				Response.Write("\r\n" +
"					value=\"");
				Response.Write(UnicodeClean(cp.sEmail));
				Response.Write("\"\r\n" +
"					class=\"dlgText ");
				Response.Write(DlgEditClass(errEmail));
				Response.Write("\"\r\n" +
"					autocomplete=\"off\"\r\n" +
"					style=\"width:300px\" />\r\n" +
"				");
				DlgEditError(errEmail);
				Response.Write("\r\n" +
"				");
				// Same condition as the disabled attribute: the tip is omitted when the field
				// cannot be changed.
				bool disableAdminEmail = IsCommunityUser() && !bNewAccount;
				if (!(disableAdminEmail)) {
					DlgInstructions(FB_ENTER_EMAIL_TIP);
				}
				Response.Write("\r\n" +
"			");
			}
			Response.Write("		\r\n" +
"		");
			DlgItemEnd();
			Response.Write("\r\n");
		}

		/// <summary>
		/// Shows the form that copies a template user into new users typed into a text area. Beside
		/// it the form lists the template's type, status, preferences, groups and section
		/// permissions, so the admin sees what the copies inherit.
		/// </summary>
		internal void ClonePersonForm() {
			int ixPerson;
			string sNewUserTextArea;
			CPerson cpTemplate;
			string sEditClass;
			CPerson cp;
			CProject proj;
			CDiscussGroup disc;
			CWiki wiki;
			// When copying is not possible, only a message is written, with a link to site
			// configuration.
			if (!CanClonePerson()) {
				Response.Write(InsertURL(FB_CANNOT_COPY_USER_EMAIL_OFF, "default.asp?pg=pgSiteConfigure"));
			} else {
				ixPerson = IntRequest("ixPerson");
				sNewUserTextArea = Request["sNewUserArea"];
				cpTemplate = new CPerson();
				// An id equal to int.MinValue or a failed Load writes the not-copyable error in
				// place of the form.
				if (ixPerson == int.MinValue || !cpTemplate.Load(ixPerson)) {
					DlgEditError(FB_NOT_COPYABLE_USER);
				} else {
					Response.Write("	\r\n" +
"	<form method=\"post\" action=\"default.asp?");
					Response.Write(EncodedProtectedUrlPre("preClonePerson"));
					Response.Write("\" name=\"formWithClone\">\r\n" +
"	<input type=\"hidden\" name=\"ixPerson\" value=\"");
					Response.Write(ixPerson);
					Response.Write("\" />\r\n" +
"	<input type=\"hidden\" name=\"pgBack\" value=\"pgPeople\" />\r\n" +
"	<input type=\"hidden\" name=\"persontimestamp\" value=\"");
					Response.Write(Dates.UTCNow());
					Response.Write("\" />\r\n" +
"	");
					DlgBegin(Swap1(FB_COPY_USER, UnicodeClean(cpTemplate.sFullName)));
					// The five error strings are concatenated, so any one non-empty message
					// decides the text area's class.
					sEditClass = DlgEditClass(errName + errEmail + errAdmin + errLicense + errNewUserCreate);
					DlgItemBegin(FB_COPY_USER_BOX_LABEL);
					Response.Write("<textarea class=\"dlg ");
					Response.Write(sEditClass);
					Response.Write("\"\r\n" +
"				name=\"sNewUserArea\" \r\n" +
"				style=\"width:500px\"\r\n" +
"				rows=\"20\" \r\n" +
"				cols=\"60\" \r\n" +
"				wrap=\"virtual\">");
					// Re-emits the previously posted text so a failed submission keeps the list
					// the admin typed.
					Response.Write(UnicodeCleanTextArea(sNewUserTextArea));
					Response.Write("</textarea>");
					DlgEditError(errName);
					DlgEditError(errEmail);
					DlgEditError(errAdmin);
					DlgEditError(errLicense);
					DlgEditError(errNewUserCreate);
					DlgInstructions(FB_COPY_USER_INSTRUCT);
					DlgItemEnd();
					DlgItemBegin(FB_TYPE + ":");
					cp = cpTemplate;
					// Type label precedence is administrator, then community, then virtual, then
					// normal; a template flagged both administrator and community shows
					// administrator.
					if (cp.fAdministrator) {
						Response.Write(FB_ADMINISTRATOR);
					} else if (cp.fCommunity) {
						Response.Write(FB_COMMUNITY);
					} else if (cp.fVirtual) {
						Response.Write(FB_VIRTUAL);
					} else {
						Response.Write(FB_NORMAL);
					}
					DlgItemEnd();
					DlgItemBegin(FB_USER_STATUS + ":");
					if (cpTemplate.fDeleted) {
						Response.Write(FB_USER_INACTIVE);
					} else {
						Response.Write(FB_USER_ACTIVE);
					}
					DlgItemEnd();
					DlgItemBegin(FB_MORE_INFORMATION + ":");
					ClonerPrefs(cpTemplate);
					// Group and section lists are also skipped for virtual templates.
					if (Apps().DrataRa.IsEnabled()) {
						// Group and section lists are skipped for virtual users and when DrataRa
						// is disabled.
						if (!cpTemplate.fVirtual) {
							GroupListDlgItem(cpTemplate);
							// Project "layout"
							proj = new CProject();
							// Each pair of lambdas shares one object: fxnGetSection loads into it
							// and fxnGetName reads from it, so the name is only valid right after
							// a successful load.
							SectionListDlgItem(ACLSection.Project, FB_PROJECTS, FB_PROJECT, (ixProject) => proj.Load(ixProject), () => proj.sProject, cpTemplate, "cloneProject");
							disc = new CDiscussGroup();
							SectionListDlgItem(ACLSection.DiscussGroup, FB_DISCUSSION_GROUPS, FB_DISCUSSION_GROUP, (ixDiscussGroup) => disc.Load(ixDiscussGroup), () => disc.sFullName, cpTemplate, "cloneDiscuss");
							wiki = new CWiki();
							SectionListDlgItem(ACLSection.Wiki, FB_WIKIS, FB_WIKI, (ixWiki) => wiki.Load(ixWiki), () => wiki.sWiki, cpTemplate, "cloneWiki");
						}
					}
					DlgItemEnd();
					DlgOKCancel();
					DlgEnd();
					Response.Write("</form>");
				}
			}
		}

		/// <summary>
		/// Builds a two-column option and value table for the template and writes it inside an
		/// accordion box. Built-in rows are added by account type: language, locale and time zone
		/// when not virtual; email notification when not community; snippet key, case sort and
		/// escalation report when neither. Plugin-supplied rows follow.
		/// </summary>
		internal void ClonerPrefs(CPerson cpTemplate) {
			UI.EditableTable.CEditableTable tone;
			Functional.Function<string, string, UI.EditableTable.CEditableTableCell> cellMaker;
			UI.EditableTable.CEditableTable tone2;
			Functional.Sub<string, string> addRow;
			CLanguage lLanguage;
			CLanguage Locale;
			CPlugin plug;
			Plugins.Interfaces.IPluginPersonDisplay pluginPersonDisplay;
			string[] headers;
			string[] fields;
			int i;
			string field;
			UI.CAccordionBox ac;
			// Preferences Table
			tone = new UI.EditableTable.CEditableTable("clonetable2");
			tone.sWidth = "100%";
			// Shared cell factory so header and body cells are built the same way with a CSS class
			// and HTML text.
			cellMaker = (sClass, sText) => {
				UI.EditableTable.CEditableTableCell _temp0 = new UI.EditableTable.CEditableTableCell();
				_temp0.sHtml = sText;
				_temp0.sCssClass = sClass;
				return _temp0;
			};
			// The addRow lambda adds rows through this alias; it refers to the same table that is
			// rendered at the end.
			tone2 = tone;
			tone2.Header.Cells.Add(cellMaker("nowrap", FB_USER_OPTION));
			tone2.Header.Cells.Add(cellMaker("cloneUserFixedWidthColumn", FB_USER_OPTION_VALUE));
			addRow = (sUserOption, sOptionValue) => {
				UI.EditableTable.CEditableTableRow _temp1 = new UI.EditableTable.CEditableTableRow();
				_temp1.Cells.Add(cellMaker("userOption", sUserOption));
				_temp1.Cells.Add(cellMaker("", sOptionValue));
				tone2.Body.Rows.Add(_temp1);
			};
			// "*" means the setting follows the browser, or the DrataRa default for the time zone,
			// instead of a stored value.
			if (!cpTemplate.fVirtual) {
				// "*" means the setting follows the browser, or the DrataRa default for the time
				// zone, instead of a stored value.
				if (cpTemplate.sLanguage == "*") {
					addRow(FB_LOCAL_LANGUAGE, FB_USE_BROWSER);
				} else {
					lLanguage = CLanguage.UserLoad("Language", cpTemplate.ixPerson);
					addRow(FB_LOCAL_LANGUAGE, UnicodeClean(lLanguage.sName));
				}
				if (cpTemplate.sLocale == "*") {
					addRow(FB_LOCAL_DATE_FORMAT, FB_USE_BROWSER);
				} else {
					Locale = CLanguage.UserLoad("Locale", cpTemplate.ixPerson);
					addRow(FB_LOCAL_DATE_FORMAT, UnicodeClean(Locale.sName));
				}
				if (cpTemplate.sTimeZoneKey == "*") {
					addRow(FB_TIME_ZONE_SETTING, FB_TIME_ZONE_DRATARA_DEFAULT);
				} else {
					addRow(FB_TIME_ZONE_SETTING, UnicodeClean(GetTimeZoneDisplayName(cpTemplate.sTimeZoneKey)));
				}
			}
			if (!cpTemplate.fVirtual && !cpTemplate.fCommunity) {
				addRow(FB_SNIPPET_KEY, UnicodeClean(cpTemplate.sSnippetKey));
			}
			if (!cpTemplate.fCommunity) {
				addRow(FB_AUTOMATIC_EMAIL, sIif(cpTemplate.fNotify, FB_AUTOMATIC_EMAIL_ON, FB_AUTOMATIC_EMAIL_OFF));
			}
			if (!cpTemplate.fVirtual && !cpTemplate.fCommunity) {
				addRow(FB_CASE_SORT, sIif(cpTemplate.fMostRecentEventFirst, FB_CASE_SORT_NEWEST_FIRST, FB_CASE_SORT_OLDEST_FIRST));
				// Escalation Report
				switch (cpTemplate.fEscalationReport) {
					case 0:
						addRow(FB_ESCALATION_REPORT, FB_NO_ESCALATION_REPORT);
						break;
					case 1:
						addRow(FB_ESCALATION_REPORT, FB_ESCALATION_REPORT_DAILY);
						break;
					case 2:
						addRow(FB_ESCALATION_REPORT, FB_ESCALATION_REPORT_IF_CASES_DUE);
						break;
				}
			}
			// Each plugin implementing IPluginPersonDisplay contributes rows that pair its headers
			// with its fields by index.
			foreach (CPlugin plug_loopVariable in PluginCache().PluginsForInterface("IPluginPersonDisplay")) {
				plug = plug_loopVariable;
				pluginPersonDisplay = (Plugins.Interfaces.IPluginPersonDisplay)plug.Instance;
				try {
					headers = pluginPersonDisplay.PersonDisplayListHeaders();
					if (headers != null) {
						fields = pluginPersonDisplay.PersonDisplayListFields(CPerson.WrapWithProxy(cpTemplate));
						// Rows are added only when both arrays exist and have equal length; for
						// example, 2 headers with 3 fields add nothing for that plugin.
						if (fields != null && headers.Length == fields.Length) {
							i = 0;
							foreach (string fieldLocalVar in fields) {
								field = fieldLocalVar;
								addRow(headers[i], field);
								i += 1;
							}
						}
					}
				} catch (System.Exception ex) {
					// A throwing plugin is recorded in PluginErrors and the loop moves on to the
					// next plugin, so one plugin cannot stop the page.
					UI.PluginErrors.Add(ex, plug);
				}
			}
			ac = new UI.CAccordionBox(FB_USER_OPTIONS, tone.RenderHtml(), true);
			Response.Write(ac.RenderHtml());
		}

		/// <summary>
		/// Lists the names of the template's permission groups in a table and counts them while
		/// iterating with MoveNext. The count goes into the box title, for example "Groups (3)" for
		/// three groups.
		/// </summary>
		internal void GroupListDlgItem(CPerson cpTemplate) {
			CPermissionGroup groups;
			int numGroups;
			UI.EditableTable.CEditableTable table;
			UI.EditableTable.CEditableTableRow row;
			UI.CAccordionBox ac;
			groups = UI.CPersonEditor.GetPermissionGroupList(cpTemplate.ixPerson);
			numGroups = 0;
			table = new UI.EditableTable.CEditableTable("CloneGroups");
			table.sWidth = "100%";
			table.Header.AddCell(FB_GROUP_GROUP_NAME, null);
			while (groups.MoveNext()) {
				row = new UI.EditableTable.CEditableTableRow();
				row.AddCell(UnicodeClean(groups.sName));
				table.Body.Rows.Add(row);
				numGroups += 1;
			}
			ac = new UI.CAccordionBox(Strings.FormatString("{0} ({1})", FB_GROUPS, numGroups), table.RenderHtml(), true);
			Response.Write(ac.RenderHtml());
		}

		/// <summary>
		/// Lists the undeleted sections of one kind that the template can reach, with one
		/// permission label per row. The title shows how many rows were added. Callers supply a
		/// loader that returns whether the id loaded, and a name getter that reads from the same
		/// loaded object.
		/// </summary>
		internal void SectionListDlgItem(ACLSection aclSect, string sTitle, string sSection, Functional.Function<int, bool> fxnGetSection, Functional.Function<string> fxnGetName, CPerson cpTemplate, string sId) {
			string sIds;
			string[] ids;
			int numSections;
			UI.EditableTable.CEditableTable t;
			Functional.Function<string, string, UI.EditableTable.CEditableTableCell> cellMaker;
			int id;
			UI.EditableTable.CEditableTableRow row;
			UI.CAccordionBox ac;
			sIds = GetPermissionManager().UnsafeGetUndeletedSectionIDsForPerson(aclSect, cpTemplate.ixPerson, 1);
			// The ids arrive as one comma-separated string; CLng below converts each piece.
			ids = Strings.Split(sIds, ",");
			numSections = 0;
			t = new UI.EditableTable.CEditableTable("clonetable3");
			t.sWidth = "100%";
			cellMaker = (sClass, sText) => {
				UI.EditableTable.CEditableTableCell _temp2 = new UI.EditableTable.CEditableTableCell();
				_temp2.sHtml = sText;
				_temp2.sCssClass = sClass;
				return _temp2;
			};
			t.Header.Cells.Add(cellMaker("nowrap", sSection));
			t.Header.Cells.Add(cellMaker("cloneUserFixedWidthColumn", FB_PERMISSION));
			if (Information.UBound(ids) - Information.LBound(ids) > 0) {
				foreach (string id_loopVariable in ids) {
					id = Conversion.CLng(id_loopVariable);
					// An id of -1 is skipped.
					if (!(id == -1)) {
						// Ids that fail to load are skipped and not counted, so the title count
						// can be lower than the number of ids.
						if (fxnGetSection(id)) {
							numSections += 1;
							row = new UI.EditableTable.CEditableTableRow();
							row.Cells.Add(cellMaker("", UnicodeClean(fxnGetName())));
							// For a community template, the zero ACLSection value shows
							// submit-cases; otherwise the label follows the precedence administer,
							// then write, then read.
							if (aclSect == 0 && cpTemplate.fCommunity) {
								row.Cells.Add(cellMaker("cloneUserFixedWidthColumn", FB_SUBMIT_CASES));
							} else if (cpTemplate.IsSectionAdmin(aclSect, id)) {
								row.Cells.Add(cellMaker("cloneUserFixedWidthColumn", FB_ADMINISTER));
							} else if (cpTemplate.CanWrite(aclSect, id)) {
								row.Cells.Add(cellMaker("cloneUserFixedWidthColumn", FB_WRITE));
							} else {
								row.Cells.Add(cellMaker("cloneUserFixedWidthColumn", FB_READ));
							}
							t.Body.Rows.Add(row);
						}
					}
				}
			}
			// The count is appended to the title, for example "Projects (2)".
			ac = new UI.CAccordionBox(sTitle + " (" + numSections + ")", t.RenderHtml(), true);
			Response.Write(ac.RenderHtml());
		}

		/// <summary>
		/// Returns the same editor on every call for this __Global object, creating it on the first
		/// call.
		/// </summary>
		internal UI.CPersonEditor PersonEditor() {
			UI.CPersonEditor functionReturnValue;
			if (!__PersonEditor_editor_inited) {
				__PersonEditor_editor = new UI.CPersonEditor();
				__PersonEditor_editor_inited = true;
			}
			functionReturnValue = __PersonEditor_editor;
			return functionReturnValue;
		}

		internal void editPerson_was() {
		}
	}
}
