/*
 * Writes the HTML for the log-on, session, new-user and community sections of a settings dialog
 * straight into the response. RenderAuthOptions emits four dialog items in a fixed order. First
 * comes a tab block that picks the authentication type, with each tab's fields filled from
 * g_config. Next are a remember-me select, the new-user select built by NewUserControlSelect, and
 * a community on/off tab block that is hidden when unlicensed. Every Begin helper is closed by its
 * matching End helper, and the literal writes between them add the raw markup and whitespace, so
 * reordering calls breaks the nesting. The public string fields supply the visible label, option
 * and instruction text.
 */
namespace ObdaLor.DrataRa {
    
    
    internal partial class __Global : Wasabi.Runtime.GlobalBase {
        
        /// <summary>
        /// Label of the second authentication tab and title of its detail panel.
        /// </summary>
        public string FB_ACTIVE_DIRECTORY;
        
        public string FB_ANYBODY_NEW;
        
        public string FB_ANYBODY_NEW_COMMUNITY;
        
        public string FB_COMMUNITY_OFF_NO_LICENSE;
        
        public string FB_COMMUNITY_OFF_WITH_LICENSE;
        
        public string FB_COMMUNITY_USERS;
        
        public string FB_COMMUNITY_USERS_ON;
        
        public string FB_LDAP;
        
        /// <summary>
        /// Instruction text for the first tab; Swap1 fills the current brand name into it before it
        /// is written.
        /// </summary>
        public string FB_LDAP_ALLOW_DRATARA;
        
        public string FB_LDAP_CREATE_ACCOUNTS_AUTO;
        
        public string FB_LDAP_DOMAIN;
        
        public string FB_LDAP_ENTER_CUSTOM_URL;
        
        public string FB_LDAP_ENTER_EMAIL_ATTRIBUTE;
        
        public string FB_LDAP_ENTER_FILTER;
        
        public string FB_LDAP_ENTER_TELEPHONE_ATTRIBUTE;
        
        public string FB_LDAP_ENTER_USER_ATTRIBUTE;
        
        public string FB_LDAP_ENTER_USER_TEMPLATE;
        
        public string FB_LDAP_PASSWORD_URL;
        
        public string FB_LDAP_SERVER_NAME;
        
        public string FB_LDAP_USE_WINDOWS;
        
        /// <summary>
        /// Written twice, once after the user template input and once after the validate filter
        /// input.
        /// </summary>
        public string FB_LDAP_USER_WILL_BE_REPLACED;
        
        /// <summary>
        /// Shown in place of all directory fields in both directory tabs whenever LDAPExists
        /// returns false.
        /// </summary>
        public string FB_LDAP_WARNING;
        
        public string FB_LOG_ON_AUTOMATICALLY;
        
        /// <summary>
        /// This and the next two fields label options 1, 2 and 3 of the fLogOnMethod select, in
        /// that order.
        /// </summary>
        public string FB_LOG_ON_DEFAULT;
        
        public string FB_LOG_ON_METHOD;
        
        public string FB_LOG_ON_NO_PASSWORD;
        
        public string FB_LOG_ON_TEXTBOX;
        
        public string FB_NEW_USER_CONTROL;
        
        public string FB_OFF;
        
        public string FB_ON;
        
        public string FB_ONLY_ADMIN_NEW;
        
        public string FB_REMEMBER_ME_ALLOWED;
        
        public string FB_REMEMBER_ME_NOT_ALLOWED;
        
        public string FB_SESSION_CONTROL;
        
        /// <summary>
        /// Passed through Swap1 with FB_LOG_ON_AUTOMATICALLY before it is written under the
        /// remember-me select.
        /// </summary>
        public string FB_SESSION_CONTROL_TIP;
        
        /// <summary>
        /// Produces no return value; all output goes to Response in call order. Settings come from
        /// g_config, and licence state comes from IsCommunityOn and IsCommunityLicensed.
        /// </summary>
        internal void RenderAuthOptions(bool fInitial) {
            // These locals stay false until they are assigned just before the community item,
            // after the new-user select has already queried IsCommunityOn on its own.
            bool fCommunityOn = false;
            bool fCommunityLicensed = false;
            // Opens the log-on method item, which is closed by the DlgItemEnd call after the tab
            // script.
            DlgItemBegin(FB_LOG_ON_METHOD + ":", null, null, null, default(System.Nullable<bool>), null);
            this.Response.Write("\r\n\r\n\t\t\t\t");
            // The block id "auth" must match the first argument of each TabItem below and the
            // sAuthBlock value given to TabJS, or the tabs and their script will not line up.
            TabBlockBegin("auth", 380, null);
            this.Response.Write("\r\n\t\t\t\t\t");
            TabBegin();
            this.Response.Write("\r\n\t\t\t\t\t\t");
            // All three tabs submit under iAuthType with values "0", "1" and "2". This tab is
            // marked current when IsLDAPAuthType reports false for the stored type, while the
            // other two compare iAuthType directly against 1 and 2.
            TabItem("auth", "dratara", AppPlans().CurrentBrandName, "iAuthType", Wasabi.Runtime.Conversion.CStr(0), !IsLDAPAuthType(this.g_config.iAuthType), default(System.Nullable<bool>), null, default(System.Nullable<bool>));
            this.Response.Write("\r\n\t\t\t\t\t\t");
            TabItem("auth", "activeDirectory", this.FB_ACTIVE_DIRECTORY, "iAuthType", Wasabi.Runtime.Conversion.CStr(1), (this.g_config.iAuthType == 1), default(System.Nullable<bool>), null, default(System.Nullable<bool>));
            this.Response.Write("\r\n\t\t\t\t\t\t");
            TabItem("auth", "ldap", this.FB_LDAP, "iAuthType", Wasabi.Runtime.Conversion.CStr(2), (this.g_config.iAuthType == 2), default(System.Nullable<bool>), null, default(System.Nullable<bool>));
            this.Response.Write("\r\n\t\t\t\t\t");
            TabEnd();
            this.Response.Write("\r\n\t\t\t\t\t\r\n\t\t\t\t\t");
            // Detail ids "dratara", "activeDirectory" and "ldap" must equal the tab ids above and
            // the entries of rgTabs in the same order.
            TabDetailBegin("dratara", AppPlans().CurrentBrandName);
            this.Response.Write("\r\n\t\t\t\t\t\t");
            DlgInstructionsWidthMargin(Swap1(this.FB_LDAP_ALLOW_DRATARA, AppPlans().CurrentBrandName), 300, 0);
            this.Response.Write("<br />\r\n\t\t\t\t\t\t<select name=\"fLogOnMethod\" \r\n\t\t\t\t\t\t\t\tclass=\"dlg\"\r\n\t\t\t\t\t\t\t\tsize=\"1\"\r\n\t\t\t\t\t\t\t\tstyle=\"width:275px\" \r\n\t\t\t\t\t\t\t\t >\r\n\t\t\t\t\t\t\t<option ");
            // Both sides go through CStr, so the check compares strings: a stored LogOnMethod of 3
            // marks only the option whose value is "3".
            this.Response.Write(SelectedIfSame(Wasabi.Runtime.Conversion.CStr(this.g_config.LogOnMethod()), Wasabi.Runtime.Conversion.CStr(1)));
            this.Response.Write(" value=\"1\">");
            this.Response.Write(this.FB_LOG_ON_DEFAULT);
            this.Response.Write("</option>\r\n\t\t\t\t\t\t\t<option ");
            this.Response.Write(SelectedIfSame(Wasabi.Runtime.Conversion.CStr(this.g_config.LogOnMethod()), Wasabi.Runtime.Conversion.CStr(2)));
            this.Response.Write(" value=\"2\">");
            this.Response.Write(this.FB_LOG_ON_NO_PASSWORD);
            this.Response.Write("</option>\r\n\t\t\t\t\t\t\t<option ");
            this.Response.Write(SelectedIfSame(Wasabi.Runtime.Conversion.CStr(this.g_config.LogOnMethod()), Wasabi.Runtime.Conversion.CStr(3)));
            this.Response.Write(" value=\"3\">");
            this.Response.Write(this.FB_LOG_ON_TEXTBOX);
            // DLCL is emitted right after each select in this method and in NewUserControlSelect.
            this.Response.Write("</option>\r\n\t\t\t\t\t\t</select><script>DLCL();</script>\r\n\t\t\t\t\t\t<br><br>\r\n\t\t\t\t\t\t");
            // The password policy markup lands inside the first tab's detail panel, so it appears
            // with the built-in log-on options.
            RenderFBPasswordPolicy();
            this.Response.Write("\r\n\r\n\t\t\t\t\t");
            TabDetailEnd();
            this.Response.Write("\r\n\r\n\t\t\t\t\t");
            TabDetailBegin("activeDirectory", this.FB_ACTIVE_DIRECTORY);
            this.Response.Write("\r\n\t\t\t\t\t\r\n\t\t\t\t\t\t");
            // When LDAPExists is false, this panel writes only the warning. None of the sLDAP
            // inputs or the create-accounts checkbox are written, so those names are absent from
            // the form.
            if (LDAPExists()) {
                this.Response.Write("\r\n\t\t\t\t\t\t\t");
                DlgInstructionsWidthMargin(this.FB_LDAP_USE_WINDOWS, 370, 5);
                this.Response.Write("<br />\r\n\t\t\t\t\t\t\t");
                DlgInstructionsWidthMargin(this.FB_LDAP_SERVER_NAME, 370, 5);
                this.Response.Write("\r\n\t\t\t\t\t\t\t<input type=\"text\" \r\n\t\t\t\t\t\t\t\tsize=\"60\" \r\n\t\t\t\t\t\t\t\tmaxlength=\"128\" \r\n\t\t\t\t\t\t\t\tclass=\"dlg dlgText\"\r\n\t\t\t\t\t\t\t\tautocomplete=\"off\"\r\n\t\t\t\t\t\t\t\tname=\"sLDAPServer\" \r\n\t\t\t\t\t\t\t\tvalue=\"");
                // Each stored value passes through UnicodeClean before it is placed inside the
                // quoted value attribute.
                this.Response.Write(UnicodeClean(this.g_config.sLDAPServer));
                this.Response.Write("\"\r\n\t\t\t\t\t\t\t\tstyle=\"width:300px; margin-left:5px;\" ID=\"Text1\"\r\n\t\t\t\t\t\t\t\t /><br /><br />\r\n\t\t\t\t\t\t\t");
                DlgInstructionsWidthMargin(this.FB_LDAP_DOMAIN, 370, 5);
                this.Response.Write("\r\n\t\t\t\t\t\t\t<input type=\"text\" \r\n\t\t\t\t\t\t\t\tsize=\"60\" \r\n\t\t\t\t\t\t\t\tmaxlength=\"128\" \r\n\t\t\t\t\t\t\t\tclass=\"dlg dlgText\"\r\n\t\t\t\t\t\t\t\tname=\"sLDAPDomain\" \r\n\t\t\t\t\t\t\t\tautocomplete=\"off\"\r\n\t\t\t\t\t\t\t\tvalue=\"");
                this.Response.Write(UnicodeClean(this.g_config.sLDAPDomain));
                this.Response.Write("\"\r\n\t\t\t\t\t\t\t\tstyle=\"width:300px; margin-left:5px;\" ID=\"Text2\"\r\n\t\t\t\t\t\t\t\t /><br /><br />\r\n\t\t\t\t\t\t\t");
                DlgInstructionsWidthMargin(this.FB_LDAP_PASSWORD_URL, 370, 5);
                this.Response.Write("\r\n\t\t\t\t\t\t\t<input type=\"text\" \r\n\t\t\t\t\t\t\t\tsize=\"60\" \r\n\t\t\t\t\t\t\t\tmaxlength=\"128\" \r\n\t\t\t\t\t\t\t\tclass=\"dlg dlgText\"\r\n\t\t\t\t\t\t\t\tname=\"sLDAPPasswordURL\" \r\n\t\t\t\t\t\t\t\tautocomplete=\"off\"\r\n\t\t\t\t\t\t\t\tvalue=\"");
                this.Response.Write(UnicodeClean(this.g_config.sLDAPPasswordURL));
                this.Response.Write("\"\r\n\t\t\t\t\t\t\t\tstyle=\"width:300px; margin-left:5px;\" ID=\"Text3\"\r\n\t\t\t\t\t\t\t\t /><br /><br />\r\n\r\n\t\t\t\t\t\t\t<input type=\"checkbox\"\r\n\t\t\t\t\t\t\t\tname=\"fLDAPCanCreateAccounts\"\r\n\t\t\t\t\t\t\t\tid=\"fLDAPCanCreateAccounts\"\r\n\t\t\t\t\t\t\t\tvalue=\"1\"\r\n\t\t\t\t\t\t\t\tclass=\"dlg\"\r\n\t\t\t\t\t\t\t\t");
                // CheckedIfTrue supplies the checked marker from fLDAPCanCreateAccounts. Under
                // HTML form rules the box sends "1" only when it is ticked and sends nothing
                // otherwise.
                this.Response.Write(CheckedIfTrue(this.g_config.fLDAPCanCreateAccounts));
                this.Response.Write(" \r\n\t\t\t\t\t\t\t\t />\r\n\t\t\t\t\t\t\t<label for=\"fLDAPCanCreateAccounts\" class=\"editInstructions\">");
                this.Response.Write(this.FB_LDAP_CREATE_ACCOUNTS_AUTO);
                this.Response.Write("</label>\r\n\t\t\t\t\t\t");
            }
            else {
                this.Response.Write("\r\n\t\t\t\t\t\t\t");
                DlgInstructionsWidthMargin(this.FB_LDAP_WARNING, 370, 5);
                this.Response.Write("<br />\r\n\t\t\t\t\t\t");
            }
            this.Response.Write("\r\n\r\n\t\t\t\t\t");
            TabDetailEnd();
            this.Response.Write("\r\n\r\n\t\t\t\t\t");
            // This panel's inputs use the sLDAPCustom names and read the matching g_config fields.
            // They are separate from the Active Directory inputs above, so both sets of stored
            // values are written at once.
            TabDetailBegin("ldap", this.FB_LDAP);
            this.Response.Write("\r\n\t\t\t\t\t\t");
            // This uses the same LDAPExists gate as the previous panel; the else branch again
            // shows only the warning.
            if (LDAPExists()) {
                this.Response.Write("\r\n\t\t\t\t\t\t\t");
                DlgInstructionsWidthMargin("Use a custom LDAP configuration", 370, 5);
                this.Response.Write("<br />\r\n\r\n\t\t\t\t\t\t\t");
                DlgInstructionsWidthMargin(this.FB_LDAP_ENTER_CUSTOM_URL, 370, 5);
                this.Response.Write("\r\n\t\t\t\t\t\t\t<input type=\"text\" \r\n\t\t\t\t\t\t\t\tsize=\"60\" \r\n\t\t\t\t\t\t\t\tmaxlength=\"128\" \r\n\t\t\t\t\t\t\t\tclass=\"dlg dlgText\"\r\n\t\t\t\t\t\t\t\tname=\"sLDAPCustomUrl\" \r\n\t\t\t\t\t\t\t\tautocomplete=\"off\"\r\n\t\t\t\t\t\t\t\tvalue=\"");
                this.Response.Write(UnicodeClean(this.g_config.sLDAPCustomURL));
                this.Response.Write("\"\r\n\t\t\t\t\t\t\t\tstyle=\"width:300px; margin-left:5px;\" ID=\"Text3\"\r\n\t\t\t\t\t\t\t\t /><br /><br />\r\n\r\n\r\n\t\t\t\t\t\t\t");
                // The template and filter inputs are each followed by the replacement note instead
                // of a line break pair.
                DlgInstructionsWidthMargin(this.FB_LDAP_ENTER_USER_TEMPLATE, 370, 5);
                this.Response.Write("\r\n\t\t\t\t\t\t\t<input type=\"text\" \r\n\t\t\t\t\t\t\t\tsize=\"60\" \r\n\t\t\t\t\t\t\t\tmaxlength=\"128\" \r\n\t\t\t\t\t\t\t\tclass=\"dlg dlgText\"\r\n\t\t\t\t\t\t\t\tname=\"sLDAPCustomUserTemplate\" \r\n\t\t\t\t\t\t\t\tautocomplete=\"off\"\r\n\t\t\t\t\t\t\t\tvalue=\"");
                this.Response.Write(UnicodeClean(this.g_config.sLDAPCustomUserTemplate));
                this.Response.Write("\"\r\n\t\t\t\t\t\t\t\tstyle=\"width:300px; margin-left:5px;\" ID=\"Text3\"\r\n\t\t\t\t\t\t\t\t />\r\n\t\t\t\t\t\t\t");
                DlgInstructionsWidthMargin(this.FB_LDAP_USER_WILL_BE_REPLACED, 370, 5);
                this.Response.Write("<br />                            \r\n\r\n\t\t\t\t\t\t\t");
                DlgInstructionsWidthMargin(this.FB_LDAP_ENTER_FILTER, 370, 5);
                this.Response.Write("\r\n\t\t\t\t\t\t\t<input type=\"text\" \r\n\t\t\t\t\t\t\t\tsize=\"60\" \r\n\t\t\t\t\t\t\t\tmaxlength=\"128\" \r\n\t\t\t\t\t\t\t\tclass=\"dlg dlgText\"\r\n\t\t\t\t\t\t\t\tname=\"sLDAPCustomValidateFilter\" \r\n\t\t\t\t\t\t\t\tautocomplete=\"off\"\r\n\t\t\t\t\t\t\t\tvalue=\"");
                this.Response.Write(UnicodeClean(this.g_config.sLDAPCustomValidateFilter));
                this.Response.Write("\"\r\n\t\t\t\t\t\t\t\tstyle=\"width:300px; margin-left:5px;\" ID=\"Text3\"\r\n\t\t\t\t\t\t\t\t />\r\n\t\t\t\t\t\t\t");
                DlgInstructionsWidthMargin(this.FB_LDAP_USER_WILL_BE_REPLACED, 370, 5);
                this.Response.Write("<br />                            \r\n\r\n\t\t\t\t\t\t\t");
                DlgInstructionsWidthMargin(this.FB_LDAP_ENTER_USER_ATTRIBUTE, 370, 5);
                this.Response.Write("\r\n\t\t\t\t\t\t\t<input type=\"text\" \r\n\t\t\t\t\t\t\t\tsize=\"60\" \r\n\t\t\t\t\t\t\t\tmaxlength=\"128\" \r\n\t\t\t\t\t\t\t\tclass=\"dlg dlgText\"\r\n\t\t\t\t\t\t\t\tname=\"sLDAPCustomNameAttribute\" \r\n\t\t\t\t\t\t\t\tautocomplete=\"off\"\r\n\t\t\t\t\t\t\t\tvalue=\"");
                this.Response.Write(UnicodeClean(this.g_config.sLDAPCustomNameAttribute));
                this.Response.Write("\"\r\n\t\t\t\t\t\t\t\tstyle=\"width:300px; margin-left:5px;\" ID=\"Text3\"\r\n\t\t\t\t\t\t\t\t /><br /><br />\r\n\r\n\t\t\t\t\t\t\t");
                DlgInstructionsWidthMargin(this.FB_LDAP_ENTER_TELEPHONE_ATTRIBUTE, 370, 5);
                this.Response.Write("\r\n\t\t\t\t\t\t\t<input type=\"text\" \r\n\t\t\t\t\t\t\t\tsize=\"60\" \r\n\t\t\t\t\t\t\t\tmaxlength=\"128\" \r\n\t\t\t\t\t\t\t\tclass=\"dlg dlgText\"\r\n\t\t\t\t\t\t\t\tname=\"sLDAPCustomTelephoneAttribute\" \r\n\t\t\t\t\t\t\t\tautocomplete=\"off\"\r\n\t\t\t\t\t\t\t\tvalue=\"");
                this.Response.Write(UnicodeClean(this.g_config.sLDAPCustomTelephoneAttribute));
                this.Response.Write("\"\r\n\t\t\t\t\t\t\t\tstyle=\"width:300px; margin-left:5px;\" ID=\"Text3\"\r\n\t\t\t\t\t\t\t\t /><br /><br />\r\n\r\n\t\t\t\t\t\t\t");
                DlgInstructionsWidthMargin(this.FB_LDAP_ENTER_EMAIL_ATTRIBUTE, 370, 5);
                this.Response.Write("\r\n\t\t\t\t\t\t\t<input type=\"text\" \r\n\t\t\t\t\t\t\t\tsize=\"60\" \r\n\t\t\t\t\t\t\t\tmaxlength=\"128\" \r\n\t\t\t\t\t\t\t\tclass=\"dlg dlgText\"\r\n\t\t\t\t\t\t\t\tname=\"sLDAPCustomEmailAttribute\" \r\n\t\t\t\t\t\t\t\tautocomplete=\"off\"\r\n\t\t\t\t\t\t\t\tvalue=\"");
                this.Response.Write(UnicodeClean(this.g_config.sLDAPCustomEmailAttribute));
                this.Response.Write("\"\r\n\t\t\t\t\t\t\t\tstyle=\"width:300px; margin-left:5px;\" ID=\"Text3\"\r\n\t\t\t\t\t\t\t\t /><br /><br />\r\n\r\n\t\t\t\t\t\t\t");
                DlgInstructionsWidthMargin(this.FB_LDAP_PASSWORD_URL, 370, 5);
                this.Response.Write("\r\n\t\t\t\t\t\t\t<input type=\"text\" \r\n\t\t\t\t\t\t\t\tsize=\"60\" \r\n\t\t\t\t\t\t\t\tmaxlength=\"128\" \r\n\t\t\t\t\t\t\t\tclass=\"dlg dlgText\"\r\n\t\t\t\t\t\t\t\tname=\"sLDAPCustomPasswordURL\" \r\n\t\t\t\t\t\t\t\tautocomplete=\"off\"\r\n\t\t\t\t\t\t\t\tvalue=\"");
                this.Response.Write(UnicodeClean(this.g_config.sLDAPCustomPasswordURL));
                this.Response.Write("\"\r\n\t\t\t\t\t\t\t\tstyle=\"width:300px; margin-left:5px;\" ID=\"Text3\"\r\n\t\t\t\t\t\t\t\t /><br /><br />\r\n\r\n\t\t\t\t\t\t\t<input type=\"checkbox\"\r\n\t\t\t\t\t\t\t\tname=\"fLDAPCustomCanCreateAccounts\"\r\n\t\t\t\t\t\t\t\tid=\"fLDAPCustomCanCreateAccounts\"\r\n\t\t\t\t\t\t\t\tvalue=\"1\"\r\n\t\t\t\t\t\t\t\tclass=\"dlg\"\r\n\t\t\t\t\t\t\t\t");
                this.Response.Write(CheckedIfTrue(this.g_config.fLDAPCanCreateAccounts));
                this.Response.Write(" \r\n\t\t\t\t\t\t\t\t />\r\n\t\t\t\t\t\t\t<label for=\"fLDAPCustomCanCreateAccounts\" class=\"editInstructions\">");
                this.Response.Write(this.FB_LDAP_CREATE_ACCOUNTS_AUTO);
                this.Response.Write("</label>\r\n\t\t\t\t\t\t");
            }
            else {
                this.Response.Write("\r\n\t\t\t\t\t\t\t");
                DlgInstructionsWidthMargin(this.FB_LDAP_WARNING, 370, 5);
                this.Response.Write("<br />\r\n\t\t\t\t\t\t");
            }
            this.Response.Write("\r\n\t\t\t\t\t\t\r\n\t\t\t\t\t");
            TabDetailEnd();
            this.Response.Write("\r\n\r\n\t\t\t\t");
            // Closes the "auth" block; the detail panels must all be written before this call.
            TabBlockEnd();
            this.Response.Write("\r\n\t\t\t\t");
            // rgTabs lists the three detail ids in tab order for TabJS; the array is replaced
            // later for the community block.
            string sAuthBlock = "auth";
            string[] rgTabs = new string[3];
            rgTabs[0] = "dratara";
            rgTabs[1] = "activeDirectory";
            rgTabs[2] = "ldap";
            TabJS(sAuthBlock, rgTabs, null);
            // initLogonControlTab is written after the TabJS output and before the item closes.
            this.Response.Write("\r\n\r\n\t\t\t\t<script>initLogonControlTab();</script>\r\n\r\n\t\t\t");
            DlgItemEnd();
            // Second item: whether log-ins may be remembered.
            DlgItemBegin(this.FB_SESSION_CONTROL + ":", null, null, null, default(System.Nullable<bool>), null);
            this.Response.Write("\r\n\r\n\t\t\t\t<select name=\"fRememberMeAllowed\" \r\n\t\t\t\t\t\tclass=\"dlg\"\r\n\t\t\t\t\t\tsize=\"1\"\r\n\t\t\t\t\t\tstyle=\"width:300px\">\r\n\t\t\t\t\t<option ");
            // The stored boolean and the literal true and false all pass through CStr. The option
            // matching the stored flag gets the selected marker, and the option posts "1" or "0".
            this.Response.Write(SelectedIfSame(Wasabi.Runtime.Conversion.CStr(this.g_config.fRememberMeAllowed), Wasabi.Runtime.Conversion.CStr(true)));
            this.Response.Write(" value=\"1\">");
            this.Response.Write(this.FB_REMEMBER_ME_ALLOWED);
            this.Response.Write("</option>\r\n\t\t\t\t\t<option ");
            this.Response.Write(SelectedIfSame(Wasabi.Runtime.Conversion.CStr(this.g_config.fRememberMeAllowed), Wasabi.Runtime.Conversion.CStr(false)));
            this.Response.Write(" value=\"0\">");
            this.Response.Write(this.FB_REMEMBER_ME_NOT_ALLOWED);
            this.Response.Write("</option>\r\n\t\t\t\t</select><script>DLCL();</script>\r\n\t\t\t\t");
            DlgInstructionsNoWidth(Swap1(this.FB_SESSION_CONTROL_TIP, this.FB_LOG_ON_AUTOMATICALLY));
            this.Response.Write("\r\n\t\t\t\t\r\n\t\t\t");
            DlgItemEnd();
            this.Response.Write("\r\n\r\n\t\t\t");
            this.Response.Write("\r\n\r\n\t\t\t");
            // Third item: who may create accounts.
            DlgItemBegin((this.FB_NEW_USER_CONTROL + ":"), null, null, null, default(System.Nullable<bool>), null);
            // The span with id idNewUserControlSpan wraps the select, giving it a fixed element
            // around the generated markup.
            this.Response.Write("\r\n\t\t\t\t<span id=\"idNewUserControlSpan\">");
            // fShowAnybodyCan is true only when the stored iAuthType is exactly 0. For types 1 and
            // 2, the anybody option is left out of the list.
            NewUserControlSelect((this.g_config.iAuthType == 0), this.g_config.fAnybodyCanCreateAccounts, IsCommunityOn(), this.g_config.fAnybodyCanCreateCommunityAccounts);
            this.Response.Write("</span>\r\n\t\t\t\t<br/>\r\n\t\t\t\t");
            // Any errNewUserCreate message is written below the select, inside the same item.
            DlgEditError(this.errNewUserCreate);
            this.Response.Write("\r\n\t\t\t");
            DlgItemEnd();
            this.Response.Write("\r\n\r\n\t\t\t");
            // Both values are read once here and reused for the tab selection, the seventh TabItem
            // argument and the licence text below.
            fCommunityOn = IsCommunityOn();
            fCommunityLicensed = IsCommunityLicensed();
            this.Response.Write("\r\n\r\n\t\t\t");
            // An unlicensed site still gets the full community markup, with "noDisplay" as the
            // item's last argument; a licensed one gets an empty string there.
            DlgItemBegin(this.FB_COMMUNITY_USERS + ":", null, null, null, default(System.Nullable<bool>), (fCommunityLicensed ? "" : "noDisplay"));
            this.Response.Write("\r\n\r\n\t\t\t\t");
            TabBlockBegin("community", 285, null);
            this.Response.Write("\r\n\t\t\t\t\t");
            TabBegin();
            this.Response.Write("\r\n\t\t\t\t\t\t");
            // The "on" tab passes the negated licence flag as its seventh argument, while the
            // "off" tab passes no value there. The two tabs post "1" or "0" under fCommunity.
            TabItem("community", "on", this.FB_ON, "fCommunity", Wasabi.Runtime.Conversion.CStr(1), fCommunityOn, new System.Nullable<bool>((!fCommunityLicensed)), null, default(System.Nullable<bool>));
            this.Response.Write("\r\n\t\t\t\t\t\t");
            TabItem("community", "off", this.FB_OFF, "fCommunity", Wasabi.Runtime.Conversion.CStr(0), !fCommunityOn, default(System.Nullable<bool>), null, default(System.Nullable<bool>));
            this.Response.Write("\r\n\t\t\t\t\t");
            TabEnd();
            this.Response.Write("\r\n\t\t\t\t\t\r\n\t\t\t\t\t");
            TabDetailBegin("on", this.FB_ON);
            this.Response.Write("\r\n\t\t\t\t\t");
            DlgInstructionsWidthMargin(this.FB_COMMUNITY_USERS_ON, 275, 5);
            this.Response.Write("\r\n\t\t\t\t\t");
            TabDetailEnd();
            this.Response.Write("\r\n\r\n\t\t\t\t\t");
            TabDetailBegin("off", this.FB_OFF);
            this.Response.Write("\r\n\t\t\t\t\t\t");
            // The off panel text depends on the licence. In the unlicensed case, InsertURL adds a
            // shop address into FB_COMMUNITY_OFF_NO_LICENSE before it is written.
            if (fCommunityLicensed) {
                this.Response.Write("\r\n\t\t\t\t\t\t\t");
                DlgInstructionsWidthMargin(this.FB_COMMUNITY_OFF_WITH_LICENSE, 275, 5);
                this.Response.Write("\r\n\t\t\t\t\t\t");
            }
            else {
                this.Response.Write("\r\n\t\t\t\t\t\t\t");
                DlgInstructionsWidthMargin(InsertURL(this.FB_COMMUNITY_OFF_NO_LICENSE, "http://shop.example/DrataRa/"), 275, 5);
                this.Response.Write("\r\n\t\t\t\t\t\t");
            }
            this.Response.Write("\r\n\t\t\t\t\t");
            TabDetailEnd();
            this.Response.Write("\r\n\r\n\t\t\t\t");
            // Closes the "community" block opened with width 285.
            TabBlockEnd();
            this.Response.Write("\r\n\t\t\t\t");
            string sCommunityBlock = "community";
            // This is a fresh two-element array whose ids must match the "on" and "off" detail
            // panels.
            rgTabs = new string[2];
            rgTabs[0] = "on";
            rgTabs[1] = "off";
            TabJS(sCommunityBlock, rgTabs, null);
            // initCommunityTab runs after TabJS has written the community tab script.
            this.Response.Write("\r\n\t\t\t\t<script>initCommunityTab();</script>\r\n\t\t\t\t\r\n\t\t\t");
            DlgItemEnd();
        }
        
        /// <summary>
        /// Writes the fNewUserControl select with up to three options valued 0, 1 and 2. Option 0
        /// is always written; options 1 and 2 appear only when their show flags are true. Each
        /// option's selected marker comes from SelectedIfTrue on its own flag. For example, with
        /// fAnybodyCanCreateAccounts true and fShowAnybodyCan false, option 0 is unmarked and
        /// option 1 is not written, so no written option carries the marker.
        /// </summary>
        [Wasabi.Runtime.PictureAttribute()]
        [Wasabi.Runtime.ExecuteAnywhereAttribute()]
        internal void NewUserControlSelect(bool fShowAnybodyCan, bool fAnybodyCanCreateAccounts, bool fShowCommunity, bool fAnybodyCanCreateCommunityAccounts) {
            this.Response.Write("\r\n\t<select name=\"fNewUserControl\" \r\n\t\t\tid=\"idNewUserControl\"\r\n\t\t\tsize=\"1\"\r\n\t\t\tclass=\"dlg\"\r\n\t\t\tstyle=\"width:300px\">\r\n\t\t<option ");
            // Option 0 is marked only when neither account-creation flag is set; for example,
            // false and false marks it, while either flag true leaves it unmarked.
            this.Response.Write(SelectedIfTrue(((fAnybodyCanCreateAccounts == false) 
                            && (fAnybodyCanCreateCommunityAccounts == false))));
            this.Response.Write(" \r\n\t\t\t\tvalue=\"");
            this.Response.Write(0);
            this.Response.Write("\">");
            this.Response.Write(this.FB_ONLY_ADMIN_NEW);
            this.Response.Write("</option>\r\n");
            this.Response.Write("\r\n\t\t");
            // Option 1 is tied to fAnybodyCanCreateAccounts and is written only when
            // fShowAnybodyCan is true.
            if ((fShowAnybodyCan == true)) {
                this.Response.Write("\r\n\t\t\t<option ");
                this.Response.Write(SelectedIfTrue(fAnybodyCanCreateAccounts));
                this.Response.Write(" value=\"");
                this.Response.Write(1);
                this.Response.Write("\">");
                this.Response.Write(this.FB_ANYBODY_NEW);
                this.Response.Write("</option>\r\n\t\t");
            }
            this.Response.Write("\r\n");
            this.Response.Write("\r\n\t\t");
            // Option 2 is tied to fAnybodyCanCreateCommunityAccounts and is written only when
            // fShowCommunity is true.
            if ((fShowCommunity == true)) {
                this.Response.Write("\r\n\t\t\t<option ");
                this.Response.Write(SelectedIfTrue(fAnybodyCanCreateCommunityAccounts));
                this.Response.Write(" value=\"");
                this.Response.Write(2);
                this.Response.Write("\">");
                this.Response.Write(this.FB_ANYBODY_NEW_COMMUNITY);
                this.Response.Write("</option>\r\n\t\t");
            }
            // Closes the select and emits DLCL, matching the other selects this document writes.
            this.Response.Write("\r\n\t</select><script>DLCL();</script>\r\n");
        }
    }
}
