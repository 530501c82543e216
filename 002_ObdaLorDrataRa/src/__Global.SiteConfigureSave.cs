/*
 * Renders the site configuration page's tab block, saves the posted configuration form into the
 * shared g_config, and writes confirmation forms for resetting search, resetting the sorter and
 * unlocking the full-text index. SiteConfigureTabBlock writes the tab headers, then each tab's
 * body through a lambda, then the tab script, numbering each block with a counter kept on this
 * instance. SaveConfiguration reads Request fields in stages and commits g_config several times,
 * so earlier stages stay saved even when a later check returns false. The three confirmation
 * writers share one form shape that posts to default.asp with pgBack set to pgSiteConfigure.
 */
namespace ObdaLor.DrataRa {
	internal partial class __Global : Wasabi.Runtime.GlobalBase {
		/// <summary>
		/// Number of tab blocks written so far on this instance, used as the tab set id suffix so
		/// blocks on one page get distinct ids, e.g. "optionset_0" then "optionset_1".
		/// </summary>
		private int __SiteConfigureTabBlock_cTabBlocks;
		/// <summary>
		/// Lets the counter be zeroed lazily on the first call instead of in a constructor.
		/// </summary>
		private bool __SiteConfigureTabBlock_cTabBlocks_inited;
		public string FB_EXTRA_FIELDS_NAME_REQUIRED;
		public string FB_LANGUAGE;
		public string FB_NEED_VALID_RETURN_EMAIL;
		public string FB_SURE_RESET_SEARCH;
		public string FB_SURE_RESET_SORTER;
		public string FB_SURE_UNLOCK_FULL_TEXT_INDEX;
		/// <summary>
		/// Cleared after the main settings are committed, so fragments rendered from old settings
		/// are not served again.
		/// </summary>
		public CFragmentCache g_oFragmentCache;

		[Wasabi.Runtime.PictureAttribute()]
		internal void SiteConfigureTabBlock(SiteConfigTab[] rgTabs, string sTab, bool fInitial) {
			string sTabSetId;
			Wasabi.Runtime.Functional.Sub<SiteConfigTab> DrawTab;
			if (!__SiteConfigureTabBlock_cTabBlocks_inited) {
				__SiteConfigureTabBlock_cTabBlocks = 0;
				__SiteConfigureTabBlock_cTabBlocks_inited = true;
			}
			sTabSetId = "optionset_" + Wasabi.Runtime.Conversion.CStr(__SiteConfigureTabBlock_cTabBlocks);
			// The lambda captures this instance and fInitial and is invoked once per tab to write
			// that tab's body.
			DrawTab = new Lambda_SiteConfigureTabBlock_61().__Create(this, fInitial);
			Response.Write("<br/>");
			TabBlockBegin(sTabSetId, 680);
			TabBegin();
			foreach (SiteConfigTab oTab in rgTabs) {
				// The item id is "opt" plus the tab's sId, matching the ids later handed to TabJS;
				// the item is selected when its sId equals sTab, and the last argument is true
				// only when the tab has an app that is not enabled and the tab is not marked
				// fAlwaysShow.
				TabItem(sTabSetId, "opt" + oTab.sId, oTab.sDisplay, "", "", oTab.sId == sTab, null, null, oTab.app != null && !oTab.app.IsEnabled() && !(oTab.fAlwaysShow));
			}
			TabEnd();
			for (int i = 0; i <= Wasabi.Runtime.Information.UBound(rgTabs); i += 1) {
				DrawTab.Invoke(rgTabs[i]);
			}
			TabBlockEnd();
			// Sized UBound plus one, i.e. one slot per tab, with ids built exactly as in the
			// header loop so the script and the headers agree.
			string[] rgTabIds = new string[1 + Wasabi.Runtime.Information.UBound(rgTabs)];
			for (int i = 0; i <= Wasabi.Runtime.Information.UBound(rgTabs); i += 1) {
				rgTabIds[i] = "opt" + rgTabs[i].sId;
			}
			TabJS(sTabSetId, rgTabIds);
			// Incremented only after the whole block is written, so the next call on this instance
			// gets a new tab set id.
			__SiteConfigureTabBlock_cTabBlocks = __SiteConfigureTabBlock_cTabBlocks + 1;
		}

		/// <summary>
		/// Returns false with a message in one of the ref strings when a check fails; returns true
		/// both on success and when the caller is not allowed to save.
		/// </summary>
		internal bool SaveConfiguration(bool fInitial, ref string errMain, ref string errDB, ref string errNewUserCreate) {
			string sOldLanguage;
			string sOldLocale;
			string sNewLanguage = null;
			string sNewLocale = null;
			bool fLanguageChanged;
			CDispatcher oD;
			int iAuthType;
			string sEmail;
			CAttachment oAttachment;
			int n1LogoId;
			bool fValid;
			fValid = true;
			// Saving runs only for admins, or when fInitial is true and the initial configuration
			// has not yet been marked done; otherwise nothing changes and true is returned.
			if ((!fInitial || g_config.fInitialConfigDone) && !IsAdmin()) {
			} else {
				// A language change is detected when a reset is requested or the posted language
				// differs from the stored one.
				fLanguageChanged = BoolRequest("fResetLanguage") || g_config.sLanguage != Request["sLanguage"];
				if (fLanguageChanged) {
					// Temporarily loads the requested language to capture its language string and
					// locale, restores the stored g_config values, then reloads the old language
					// so the rest of this request still uses the old strings; the captured values
					// are passed to the dispatcher later.
					sOldLanguage = FB_LANGUAGE;
					sOldLocale = Wasabi.Runtime.Strings.GetLocale();
					string sConfigLanguage = g_config.sLanguage;
					string sConfigLocale = g_config.sLocale;
					g_config.sLanguage = Request["sLanguage"];
					g_config.sLocale = Request["sLocale"];
					LoadSiteLanguage();
					g_config.sLanguage = sConfigLanguage;
					g_config.sLocale = sConfigLocale;
					sNewLanguage = FB_LANGUAGE;
					sNewLocale = Wasabi.Runtime.Strings.GetLocale();
					LoadLanguageExplicit(sOldLanguage, sOldLocale);
				}
				// A chosen server from the list wins; the custom text field is used only when the
				// list value is empty.
				if (Wasabi.Runtime.Strings.Len(Request["sSMTPServer"]) > 0) {
					g_config.sSMTPServer = Wasabi.Runtime.Strings.Trim(Request["sSMTPServer"]);
				}
				else {
					g_config.sSMTPServer = Wasabi.Runtime.Strings.Trim(Request["sSMTPServerCustom"]);
				}
				// The reply address is validated only when the site can send email, and a bad
				// address returns before anything is committed.
				if (CanSiteSendEmail()) {
					g_config.sReplyEmail = Wasabi.Runtime.Strings.Trim(Request["sReplyEmail"]);
					sEmail = ExtractEmail(g_config.sReplyEmail);
					if (!WellFormedEmail(sEmail)) {
						errMain = FB_NEED_VALID_RETURN_EMAIL;
						fValid = false;
						return fValid;
					}
				}
				g_config.nSMTPPort = IntRequest("nSMTPPort");
				g_config.fSMTPSSL = BoolRequest("fSMTPSSL");
				g_config.sSMTPUser = Wasabi.Runtime.Strings.Trim(Request["sSMTPUser"]);
				// The stored password is replaced only when bPassword is "1", so a blank password
				// box keeps the old one.
				if (Request["bPassword"] == "1") {
					g_config.sSMTPPassword = Request["sSMTPPassword"];
				}
				// An empty SMTP user always clears the password, even one just posted.
				if (Wasabi.Runtime.Strings.Len(g_config.sSMTPUser) == 0) {
					g_config.sSMTPPassword = "";
				}
				// The initial setup and non-admin paths stop after this commit, so they save only
				// the mail settings above.
				g_config.fInitialConfigDone = true;
				g_config.Commit();
				if (fInitial) {
					return fValid;
				}
				if (!IsAdmin()) {
					return fValid;
				}
				// Method 2 turns password logon off and method 3 sets the text box flag; other
				// values leave fPasswordEnable as it was.
				if (IntRequest("fLogOnMethod") == 2) {
					g_config.fPasswordEnable = false;
				}
				g_config.fLogOnTextBox = IntRequest("fLogOnMethod") == 3;
				iAuthType = Wasabi.Runtime.Conversion.CLng(Request["iAuthType"]);
				// With no choice posted, the existing auth type is kept (0 is the built-in one). The
				// LDAP create-accounts flag below still uses this local value.
				if (Wasabi.Runtime.Strings.Len(Request["iAuthType"]) == 0) {
					// Leave it
				}
				else {
					g_config.iAuthType = iAuthType;
				}
				g_config.cbUploadMax = Wasabi.Runtime.Conversion.CLng(Request["cbUploadMax"]);
				g_config.fCheckForUpdates = IntRequest("fCheckForUpdates") == 1;
				g_config.sURL = Wasabi.Runtime.Strings.Trim(Request["sURL"]);
				g_config.sURLPrefixEmail = Wasabi.Runtime.Strings.Trim(Request["sURLPrefixEmail"]);
				while (Wasabi.Runtime.Strings.Right(g_config.sURLPrefixEmail, 1) == "/") {
					g_config.sURLPrefixEmail = Wasabi.Runtime.Strings.Left(g_config.sURLPrefixEmail, Wasabi.Runtime.Strings.Len(g_config.sURLPrefixEmail) - 1);
				}
				g_config.sLDAPServer = Request["sLDAPServer"];
				g_config.sLDAPDomain = Request["sLDAPDomain"];
				g_config.sLDAPPasswordURL = Request["sLDAPPasswordURL"];
				// Auth type 1 reads the plain LDAP checkbox and type 2 the custom LDAP one; any
				// other type yields false.
				g_config.fLDAPCanCreateAccounts = iAuthType == 1 && IntRequest("fLDAPCanCreateAccounts") == 1 || iAuthType == 2 && IntRequest("fLDAPCustomCanCreateAccounts") == 1;
				g_config.fAnybodyCanCreateAccounts = IntRequest("fNewUserControl") == 1;
				g_config.sLDAPCustomURL = Request["sLDAPCustomURL"];
				g_config.sLDAPCustomUserTemplate = Request["sLDAPCustomUserTemplate"];
				g_config.sLDAPCustomValidateFilter = Request["sLDAPCustomValidateFilter"];
				g_config.sLDAPCustomNameAttribute = Request["sLDAPCustomNameAttribute"];
				g_config.sLDAPCustomTelephoneAttribute = Request["sLDAPCustomTelephoneAttribute"];
				g_config.sLDAPCustomEmailAttribute = Request["sLDAPCustomEmailAttribute"];
				g_config.sLDAPCustomPasswordURL = Request["sLDAPCustomPasswordURL"];
				g_config.ixWikiLandingPage = IntRequest("ixWikiLandingPage");
				g_config.fFBPasswordPolicy = BoolRequest("fFBPasswordPolicy");
				g_config.sSafeExtList = Request["sSafeExtList"];
				g_config.fProtectActions = IntRequest("fProtectActions") == 1;
				g_config.fRememberMeAllowed = IntRequest("fRememberMeAllowed") == 1;
				g_config.sLanguage = Request["sLanguage"];
				g_config.sLocale = Request["sLocale"];
				g_config.sTimeZoneKey = Request["sTimeZoneKey"];
				g_config.sReplyEmail = Wasabi.Runtime.Strings.Trim(Request["sReplyEmail"]);
				g_config.sCasePrefix = Request["sCasePrefix"];
				g_config.fCustom1Visible = IntRequest("fCustom1Visible") == 1;
				g_config.sCustom1Help = Request["sCustom1Help"];
				g_config.fCustom1Persist = IntRequest("fCustom1Persist") == 1;
				g_config.fCustom2Visible = IntRequest("fCustom2Visible") == 1;
				// Community mode stays off unless the site is community licensed, whatever was
				// posted.
				g_config.fCommunity = IntRequest("fCommunity") == 1 && IsCommunityLicensed();
				g_config.sCustom2Help = Request["sCustom2Help"];
				g_config.fCustom2Persist = IntRequest("fCustom2Persist") == 1;
				oAttachment = new CAttachment();
				// The logo is replaced only when the upload yields an id above zero; otherwise the
				// existing logo is kept.
				n1LogoId = oAttachment.BuildFromRequest();
				if (n1LogoId > 0) {
					g_config.ixAttachmentLogo = n1LogoId;
				}
				// Community self sign-up needs email; without it this returns false before the
				// next commit, so the settings assigned since the first commit are not committed
				// here.
				if (IntRequest("fNewUserControl") == 2 && g_config.fCommunity) {
					if (CanSiteSendEmail()) {
						g_config.fAnybodyCanCreateCommunityAccounts = true;
					} else {
						errNewUserCreate = FB_CANNOT_CREATE_COMMUNITY_EMAIL_OFF;
						fValid = false;
						return fValid;
					}
				} else {
					g_config.fAnybodyCanCreateCommunityAccounts = false;
				}
				g_config.Commit();
				g_oFragmentCache.ClearAll();
				// On a language change the new site language is loaded and the dispatcher is given
				// the language and locale captured before the save.
				if (fLanguageChanged) {
					oD = new CDispatcher();
					LoadSiteLanguage();
					oD.UpdateCategory(sNewLanguage, sNewLocale);
					oD.UpdateStatus(sNewLanguage, sNewLocale);
					oD.UpdateUndecidedFixFor();
					oD.UpdateUndecidedAreas();
				}
				LoadLanguage();
				// Connection settings are read only when local-machine-only settings are allowed;
				// "Access" and "SQL" build the connection from their fields, any other type takes
				// the raw string.
				if (AllowLocalMachineOnlySettings()) {
					string sConnectionStringOld;
					sConnectionStringOld = g_config.sConnectionString;
					string sConnectionType;
					sConnectionType = Request["iConnectionType"];
					if (sConnectionType == "Access") {
						g_config.LetsAccessFile(Request["sAccessFileName"]);
					}
					else if (sConnectionType == "SQL") {
						g_config.SetSQLServer(Request["sSQLServerName"], Request["sSQLServerDatabase"]);
					}
					else {
						g_config.sConnectionString = Request["sConnectionString"];
					}
					string errMainTmp;
					string errDBTmp;
					errMainTmp = "";
					errDBTmp = "";
					// The test gets the previous connection string; temporaries keep errMain and
					// errDB untouched unless the test fails, and on failure the new connection is
					// not committed.
					if (!g_config.TestDBConfig(sConnectionStringOld, ref errMainTmp, ref errDBTmp)) {
						fValid = false;
						errMain = errMainTmp;
						errDB = errDBTmp;
						return fValid;
					}
					g_config.Commit();
				}
				// A visible custom field needs a name; on failure only the two names are left
				// unsaved, since everything before was already committed.
				if (g_config.fCustom1Visible && Wasabi.Runtime.Strings.Len(Request["sCustom1"]) == 0 || g_config.fCustom2Visible && Wasabi.Runtime.Strings.Len(Request["sCustom2"]) == 0) {
					errMain = FB_EXTRA_FIELDS_NAME_REQUIRED;
					fValid = false;
				} else {
					g_config.sCustom1 = Request["sCustom1"];
					g_config.sCustom2 = Request["sCustom2"];
					g_config.Commit();
				}
			}
			return fValid;
		}

		/// <summary>
		/// Writes a yes/no form whose protected pre value is "preResetSearch".
		/// </summary>
		internal void ResetSearch() {
			Response.Write("\r\n\r\n\t<p>");
			Response.Write(FB_SURE_RESET_SEARCH);
			Response.Write("</p>\r\n\t<form method=\"post\" action=\"default.asp\">\r\n\t\t<input type=\"hidden\" name=\"pgBack\" value=\"pgSiteConfigure\" />\r\n\t\t");
			Response.Write(ProtectedFormPre("preResetSearch"));
			Response.Write("\r\n\t\t<table border=\"0\" cellspacing=\"0\">\r\n\t\t\t<tbody>\r\n\t\t\t");
			DlgYesNo();
			Response.Write("\r\n\t\t\t</tbody>\r\n\t\t</table>\r\n\t</form>\r\n\t\r\n");
		}

		/// <summary>
		/// Same form as ResetSearch, with the sorter prompt and "preResetSorter".
		/// </summary>
		internal void ResetSorter() {
			Response.Write("\r\n\r\n\t<p>");
			Response.Write(FB_SURE_RESET_SORTER);
			Response.Write("</p>\r\n\t<form method=\"post\" action=\"default.asp\">\r\n\t\t<input type=\"hidden\" name=\"pgBack\" value=\"pgSiteConfigure\" />\r\n\t\t");
			Response.Write(ProtectedFormPre("preResetSorter"));
			Response.Write("\r\n\t\t<table border=\"0\" cellspacing=\"0\">\r\n\t\t\t<tbody>\r\n\t\t\t");
			DlgYesNo();
			Response.Write("\r\n\t\t\t</tbody>\r\n\t\t</table>\r\n\t</form>\r\n\t\r\n");
		}

		/// <summary>
		/// Same form shape, but the pre value "preForceUnlockSearch" is written as a plain hidden
		/// field instead of through ProtectedFormPre.
		/// </summary>
		internal void UnlockSearch() {
			Response.Write("\r\n\r\n\t<p>");
			Response.Write(FB_SURE_UNLOCK_FULL_TEXT_INDEX);
			Response.Write("</p>\r\n\t<form method=\"post\" action=\"default.asp\">\r\n\t\t<input type=\"hidden\" name=\"pgBack\" value=\"pgSiteConfigure\" />\r\n\t\t<input type=\"hidden\" name=\"pre\" value=\"preForceUnlockSearch\" />\r\n\t\t<table border=\"0\" cellspacing=\"0\">\r\n\t\t\t<tbody>\r\n\t\t\t");
			DlgYesNo();
			Response.Write("\r\n\t\t\t</tbody>\r\n\t\t</table>\r\n\t</form>\r\n\t\r\n");
		}

		/// <summary>
		/// Reports LDAP as present unconditionally.
		/// </summary>
		internal bool LDAPExists() {
			return true;
		}

		internal void siteconfigure_was() {
		}
	}
}
