/*
 * Renders the person-related HTML of the web UI by writing markup and inline script straight to
 * Response. It covers the account-type tab picker, the password entry rows with a client-side
 * strength meter, a read-only person summary, and the entry points for editing preferences or
 * creating accounts. IsPasswordUpgrade decides whether moving a person to a given account type
 * needs a new password. PersonTypeTabs uses that answer both for visible warnings and for jQuery
 * handlers that tick or untick the bPassword checkbox. Both password layouts end in
 * PasswordPrompt2Rows, and the scripts find elements by names and ids written elsewhere here
 * (pwrow0–pwrow2, bPassword, sPassword1, sPassword2), so those must stay in step.
 */
using System;
using System.DirectoryServices;
using System.Web;
using System.Web.UI.WebControls;


namespace ObdaLor.DrataRa {
	using Wasabi.Runtime;

	partial class __Global
    {
        /// <summary>
        /// Answers whether giving this person the account type sAccountType requires a new
        /// password. That can be true only for a person whose original type was community or
        /// virtual. sAccountType is compared with the display constants FB_VIRTUAL and
        /// FB_COMMUNITY, so callers must pass those same constants. Example: a person with
        /// fVirtualOrig set and target FB_NORMAL passes the first two tests, and FB_NORMAL differs
        /// from FB_VIRTUAL while fCommunityOrig is false, so the result is true.
        /// </summary>
        internal bool IsPasswordUpgrade(CPerson cp, string sAccountType)
        {
            bool _functionReturnValue = false;
            // A person who started as neither community nor virtual never needs an upgrade,
            // whatever the target type.
            if (!(cp.fCommunityOrig | cp.fVirtualOrig))
            {
                _functionReturnValue = false;
            }
            else if (cp.fCommunityOrig && !g_config.fFBPasswordPolicy)
            {
                // Community-origin accounts need an upgrade only when the fFBPasswordPolicy
                // setting is on.
                _functionReturnValue = false;
            }
            else
            {
                // Staying virtual is never an upgrade, and a community-origin person staying
                // community is not one either. A virtual-origin person moving to community gets
                // true, because the first test passes and fCommunityOrig is false.
                _functionReturnValue = sAccountType != FB_VIRTUAL && (!cp.fCommunityOrig | sAccountType != FB_COMMUNITY);
            }
            return _functionReturnValue;
        }

        /// <summary>
        /// Writes a break and then hands the warning text to the caller's writer, so the caller
        /// controls the layout. PersonTypeTabs passes its InstructionLabel here.
        /// </summary>
        internal void PasswordUpgradeWarning(CPerson cp, string sAccountType, Wasabi.Runtime.Functional.Sub<string> fxnInstructions)
        {
            if (IsPasswordUpgrade(cp, sAccountType))
            {
                Response.Write("<br />");
                fxnInstructions(FB_PASSWORD_UPGRADE_WARNING);
            }
        }

        /// <summary>
        /// Writes the account-type item of the person dialog and returns true only when a type
        /// choice was rendered. Editing yourself shows fixed text, and the last active
        /// administrator gets a hidden nType of 1. Everyone else gets four tabs posting nType 0
        /// (normal), 1 (admin), 2 (community) or 3 (virtual).
        /// </summary>
        internal bool PersonTypeTabs(CPerson cp)
        {
            int cxNormalLabel = 0;
            int cxAdminLabel = 0;
            // The lambda captures cxNormalLabel as a variable, not as a value. It therefore uses
            // the width assigned further down, even though it is declared before that assignment.
            // Its text div is 25px narrower than cxNormalLabel.
            Wasabi.Runtime.Functional.Sub<string> InstructionLabel = delegate (string str) {
                Response.Write(TD().Call("dlg", "padding:4px 10px 4px 0px"));
                Response.Write("&nbsp;");
                Response.Write("<div class=\"dlgText requiredField\" style=\"width:" + (cxNormalLabel - 25) + "px\">");
                Response.Write(str);
                Response.Write(TDx);
            };
            bool fCommunityEnabled = false;
            bool fVirtualEnabled = false;
            bool fCommunityLicensed = false;
            bool fVirtualLicensed = false;
            int iSelected = 0;
            Wasabi.Runtime.Functional.Sub<string, string> showOrHideScriptFunc = default;
            bool fSomethingToChoose = false;
            cxNormalLabel = MAX_EMAIL_TO_DELETE_OVERFLOW;
            // The tab block is 25px wider than the normal label width, leaving room around the
            // narrowed instruction divs.
            cxAdminLabel = cxNormalLabel + 25;
            Response.Write(("\r\n\t"));
            DlgItemBegin(FB_TYPE+":");
            Response.Write(("\r\n\r\n\t\t"));
            // A person editing their own record cannot change their own type. This branch writes
            // no nType input at all.
            if (cp.ixPerson==GetMe().ixPerson)
            {
                Response.Write(("\r\n\t\t\t"));
                fSomethingToChoose= false;
                Response.Write(("\r\n\t\t\t"));
                Response.Write((FB_ADMINISTRATOR+"<br />"));
                Response.Write(("\r\n\t\t\t"));
                DlgInstructions(FB_NO_CHANGE_OWN_STATUS);
                Response.Write(("\r\n\r\n\t\t"));
            }
            else if (cp.fAdministrator && AdminCount()<2 && !cp.fDeleted)
            {
                Response.Write(("\r\n\t\t\t"));
                // Reached only for an administrator who is not deactivated, when AdminCount() is
                // below 2. The hidden nType of 1 keeps them administrator, so the form cannot
                // demote the only remaining one.
                fSomethingToChoose= false;
                Response.Write(("\r\n\t\t\t<input type=\"hidden\" name=\"nType\" value=\""));
                Response.Write(1);
                Response.Write(("\" />\r\n\t\t\t"));
                DlgInstructions(FB_NO_DEACTIVATE_ADMIN);
                Response.Write(("\r\n\r\n\t\t"));
            }
            else
            {
                Response.Write(("\r\n\r\n\t\t\t"));
                // The person's current type is ORed in, so someone already community or virtual
                // keeps that tab usable even when the feature is off or unlicensed.
                fCommunityEnabled=Apps().DrataRa.IsEnabled() || cp.fCommunity;
                fVirtualEnabled=Apps().DrataRa.IsEnabled() || cp.fVirtual;
                fCommunityLicensed=IsCommunityOn() || cp.fCommunity;
                fVirtualLicensed = IsVirtualLicensed() || cp.fVirtual;
                Response.Write(("\r\n\r\n\t\t\t"));
                fSomethingToChoose= true;
                Response.Write(("\r\n\t\t\t"));
                // Picks which tab starts selected, in priority order admin, community, virtual,
                // normal. The numbers match the nType values posted by the TabItem calls below.
                if (cp.fAdministrator)
                {
                    iSelected= 1;
                }
                else if (cp.fCommunity)
                {
                    iSelected= 2;
                }
                else if (cp.fVirtual)
                {
                    iSelected= 3;
                }
                else
                {
                    iSelected= 0;
                }
                Response.Write(("\r\n\r\n\t\t\t"));
                TabBlockBegin("nTypeTab", cxAdminLabel);
                Response.Write(("\r\n\t\t\t\t"));
                TabBegin();
                Response.Write(("\r\n\t\t\t\t\t"));
                TabItem("nTypeTab", "normal", FB_NORMAL, "nType", Convert.ToString(0), iSelected == 0);
                Response.Write(("\r\n\t\t\t\t\t"));
                TabItem("nTypeTab", "admin", FB_ADMINISTRATOR, "nType", Convert.ToString(1), iSelected == 1);
                Response.Write(("\r\n\t\t\t\t\t"));
                TabItem("nTypeTab", "community", FB_COMMUNITY, "nType", Convert.ToString(2), iSelected == 2, !fCommunityLicensed, null, !fCommunityEnabled);
                Response.Write(("\r\n\t\t\t\t\t"));
                TabItem("nTypeTab", "virtual", FB_VIRTUAL, "nType", Convert.ToString(3), iSelected == 3, !fVirtualLicensed, null, !fVirtualEnabled);
                Response.Write(("\r\n\t\t\t\t"));
                TabEnd();
                Response.Write(("\r\n\t\t\t\t"));
                TabDetailBegin("normal", FB_NORMAL);
                Response.Write(("\r\n\t\t\t\t\t"));
                InstructionLabel(Swap1(FB_NORMAL_USER_NOTE, AppPlans().CurrentBrandName));
                Response.Write(("\r\n\t\t\t\t\t"));
                PasswordUpgradeWarning(cp, FB_NORMAL, InstructionLabel);
                Response.Write(("\r\n\t\t\t\t"));
                TabDetailEnd();
                Response.Write(("\r\n\r\n\t\t\t\t"));
                TabDetailBegin("admin", FB_ADMINISTRATOR);
                Response.Write(("\r\n\t\t\t\t\t"));
                // Chooses one of three administrator notes by asking two plans in turn whether
                // they are current, and falls back to the default note.
                InstructionLabel(AppPlans().Bundle.IsCurrentPlan() ? FB_ADMIN_USER_NOTE_BUNDLE : AppPlans().Kiln.IsCurrentPlan() ? FB_ADMIN_USER_NOTE_KILN : FB_ADMIN_USER_NOTE);
                Response.Write(("\r\n\t\t\t\t\t"));
                PasswordUpgradeWarning(cp, FB_ADMINISTRATOR, InstructionLabel);
                Response.Write(("\r\n\t\t\t\t"));
                TabDetailEnd();
                Response.Write(("\r\n\r\n\t\t\t\t"));
                TabDetailBegin("community", FB_COMMUNITY);
                Response.Write(("\r\n\t\t\t\t\t"));
                InstructionLabel(FB_COMMUNITY_USER_NOTE);
                PasswordUpgradeWarning(cp, FB_COMMUNITY, InstructionLabel);
                Response.Write(("\r\n\t\t\t\t"));
                TabDetailEnd();
                Response.Write(("\r\n\r\n\t\t\t\t"));
                TabDetailBegin("virtual", FB_VIRTUAL);
                Response.Write(("\r\n\t\t\t\t\t"));
                InstructionLabel(FB_VIRTUAL_USER_NOTE);
                Response.Write(("\r\n\t\t\t\t\t"));
                if (cp.ixPerson==GetPersonID())
                {
                    Response.Write(("\r\n\t\t\t\t\t\t<br/>\r\n\t\t\t\t\t\t"));
                    DlgInstructionsWidth("<strong>"+FB_VIRTUAL_USER_WARNING+"</strong>",Convert.ToString(cxNormalLabel));
                    Response.Write(("\r\n\t\t\t\t\t"));
                }
                Response.Write(("\r\n\t\t\t\t"));
                TabDetailEnd();
                Response.Write(("\r\n\r\n\t\t\t"));
                TabBlockEnd();
                Response.Write(("\r\n\t\t\t"));
                // The ids passed here must match the names used in the TabItem and TabDetailBegin
                // calls above, in the same order.
                TabJS("nTypeTab",new[] {"normal",
"admin",
"community",
"virtual"});
                Response.Write(("\r\n\r\n\t\t\t"));
                // Writes a click binding for the element #rdo_<radio>. The choice between fxnCheck
                // and fxnUncheck is made on the server at render time, so each tab gets a fixed
                // handler. Example: for a virtual-origin person, the normal and admin tabs get
                // fxnCheck and the virtual tab gets fxnUncheck.
                showOrHideScriptFunc= (string radio,string sName) => {
                    Response.Write(("\r\n\t\t\t\t\t$('#rdo_"));
                    Response.Write(radio);
                    Response.Write(("').click("));
                    Response.Write((IsPasswordUpgrade(cp, sName) ? "fxnCheck" : "fxnUncheck"));
                    Response.Write((");\r\n\t\t\t\t\t"));
                };

                Response.Write(("\r\n\t\t\t<script language=\"javascript\" type=\"text/javascript\">\r\n\t\t\t\tjQuery(document).ready(function () {\r\n\t\t\t\t\tvar pwCheckBox = $('#bPassword');\r\n\r\n\t\t\t\t\tvar fxnCheck = function ()\r\n\t\t\t\t\t{\r\n\t\t\t\t\t\tif (!pwCheckBox.attr('checked'))\r\n\t\t\t\t\t\t{\r\n\t\t\t\t\t\t\tpwCheckBox.click();\r\n\t\t\t\t\t\t\tfHasAutoChecked = true;\r\n\t\t\t\t\t\t}\r\n\t\t\t\t\t}\t\r\n\t\t\t\t\tvar fxnUncheck = function()\r\n\t\t\t\t\t{\r\n\t\t\t\t\t\tif (pwCheckBox.attr('checked'))\r\n\t\t\t\t\t\t{\r\n\t\t\t\t\t\t\tvar s1 = $('[name=sPassword1]').val();\r\n\t\t\t\t\t\t\tvar s2 = $('[name=sPassword2]').val();\r\n\t\t\t\t\t\t\tif (s1 == \"\" && s2 == \"\")\r\n\t\t\t\t\t\t\t{\r\n\t\t\t\t\t\t\t\tpwCheckBox.click();\r\n\t\t\t\t\t\t\t}\r\n\t\t\t\t\t\t}\r\n\t\t\t\t\t}\r\n\t\t\t\t\t"));
                showOrHideScriptFunc("normal", FB_NORMAL);
                showOrHideScriptFunc("admin", FB_ADMINISTRATOR);
                showOrHideScriptFunc("community", FB_COMMUNITY);
                showOrHideScriptFunc("virtual", FB_VIRTUAL);
                Response.Write(("\r\n\t\t\t\t});\r\n\t\t\t</script>\r\n\r\n\t"));
            }
            Response.Write(("\r\n\r\n\t"));
            DlgItemEnd();
            Response.Write(("\r\n"));
            // Stays false for the two fixed-type branches, so callers can tell whether a type
            // choice is on the page.
            return fSomethingToChoose;
        }

        /// <summary>
        /// Writes the password entry area. A null fDhtmlHideCheckbox counts as false. A new account
        /// with the DHTML option gets the tabbed generate/manual layout; every other case gets the
        /// checkbox or hidden-field layout plus the two entry rows.
        /// </summary>
        internal void PasswordPrompt(CPerson cp, bool fExistingAccount, string errPassword, bool? fDhtmlHideCheckbox = null)
        {
            string iPasswordSize = null;
            if (!fDhtmlHideCheckbox.HasValue)
            {
                fDhtmlHideCheckbox=false;
            }
            if (fDhtmlHideCheckbox.Value && !fExistingAccount)
            {
                PasswordPromptTabs(cp, errPassword);
            }
            else
            {
                // The error text is kept in iPasswordSize. When it is non-empty, the checkbox is
                // written ticked and the hiding script is skipped, so the rows carrying the error
                // stay visible.
                iPasswordSize = errPassword;
                // The old-password row appears only when an existing account is edited by a
                // non-administrator. Otherwise an empty span still carries the id pwrow0 for the
                // hiding script to look up.
                if (fExistingAccount && !IsAdmin())
                {
                    Response.Write(("\r\n\t\t<tr id=\"pwrow0\">\r\n\t\t\t<th class=\"dlg\" style=\"border-top: 0px; padding-bottom: 0\">\r\n\t\t\t\t"));
                    Response.Write(sIif(fDhtmlHideCheckbox.Value, FB_PASSWORD, FB_OLD_PASSWORD));
                    Response.Write(("\r\n\t\t\t</th>\r\n\t\t\t<td class=\"dlg\" style=\"border-top: 0px; padding-bottom: 0\">\r\n\t\t\t\t<input type=\"password\" size=\"40\" name=\"sPassword\" value=\"\" style=\"width:300px\" class=\"dlgText "));
                    Response.Write(DlgEditClass(iPasswordSize));
                    Response.Write(("\" />\r\n\t\t\t</td>\r\n\t\t</tr>\r\n\t"));
                }
                else
                {
                    Response.Write(("\r\n\t\t<span id=\"pwrow0\"></span>\r\n\t"));
                }
                Response.Write(("\r\n\t\r\n\t"));
                if (fDhtmlHideCheckbox.Value)
                {
                    DlgItemBegin("&nbsp;");
                    Response.Write(("<input type=\"checkbox\" "));
                    Response.Write(("name=\"bPassword\" "));
                    Response.Write(("id=\"bPassword\" "));
                    Response.Write(("value=\"1\" "));
                    // Ticked when there is a password error, so the user sees the fields the error
                    // refers to.
                    Response.Write(CheckedIfTrue(Strings.Len(iPasswordSize) > 0));
                    Response.Write((" "));
                    // The inline toggle of pwrow1 and pwrow2 is written only when g_fIE4 is set.
                    if (g_fIE4)
                    {
                        Response.Write(("onclick=\"document.getElementById('pwrow1').style.display=document.getElementById('pwrow2').style.display=this.checked?'':'none';\" "));
                    }
                    Response.Write(("/>"));
                    Response.Write(("<label for=\"bPassword\">"));
                    Response.Write(fExistingAccount ? FB_CHANGE_PASSWORD_NOW : FB_CHANGE_PASSWORD);
                    Response.Write(("</label>"));
                    DlgItemEnd();
                }
                else if (!fExistingAccount)
                {
                    // A new account without the checkbox always posts bPassword=1, so a password
                    // is always expected.
                    Response.Write(("<input type=\"hidden\" name=\"bPassword\" value=\"1\" />"));
                }
                PasswordPrompt2Rows(cp, fExistingAccount, iPasswordSize);
                // The hiding script is needed only when the checkbox can start unticked, the
                // g_fIE4 flag is set and there is no error to show. Resizing is asked for only
                // when an existing account is edited with the DHTML option.
                if ((fExistingAccount || fDhtmlHideCheckbox.Value) && g_fIE4 && Strings.Len(iPasswordSize) == 0)
                {
                    PasswordPromptHideyJS(fExistingAccount && fDhtmlHideCheckbox.Value);
                }
            }
        }


        /// <summary>
        /// Offers a choice between a generated password (bPassword 0) and a manual one (bPassword
        /// 1). The manual tab starts selected when s1 holds an error, so the error appears beside
        /// the fields; otherwise the generated tab does. s2 is the instruction width and s3 is the
        /// tab block width, 25px wider.
        /// </summary>
        internal void PasswordPromptTabs(CPerson cp, string errPassword)
        {
            string s1=null;
            int s2=0;
            int s3=0;
            s1=errPassword;s2 =MAX_EMAIL_TO_DELETE_OVERFLOW;s3=s2+25;
            DlgItemBegin(FB_PASSWORD+":");
            TabBlockBegin("nPasswordTab", s3);
            TabBegin();
            TabItem("nPasswordTab","pwGenerate",FB_AUTOPASSWORD_TITLE,"bPassword","0",Strings.Len(s1)==0);
            TabItem("nPasswordTab","pwManual",FB_MANUAL_PASSWORD_TITLE,"bPassword","1",Strings.Len(s1)>0);
            TabEnd();
            TabDetailBegin("pwGenerate",FB_AUTOPASSWORD_TITLE);
            DlgInstructionsWidth(FB_AUTOPASSWORD_INSTRUCTIONS,Convert.ToString(s2));
            TabDetailEnd();
            TabDetailBegin("pwManual",FB_MANUAL_PASSWORD_TITLE);
            DlgInstructionsWidth(FB_MANUAL_PASSWORD_INSTRUCTIONS,Convert.ToString(s2));
            // PasswordPrompt2Rows writes table rows, so they are wrapped in their own table inside
            // the tab detail. false gives the new-password wording.
            Response.Write(("<br/><table>"));
            PasswordPrompt2Rows(cp, false, s1);
            Response.Write(("</table>"));
            TabDetailEnd();
            TabBlockEnd();
            TabJS("nPasswordTab",new[] {"pwGenerate",
"pwManual"});
            DlgItemEnd();
        }


        /// <summary>
        /// Writes the two table rows pwrow1 and pwrow2 for the password and its repeat, so the
        /// caller must already have a table open. The server-side error goes in sIDOldErrList. The
        /// strength bar and sIDPwErrList start hidden; only the script from
        /// PasswordPromptStrengthBar makes them visible and hides the old list, so without script
        /// the server error alone is shown.
        /// </summary>
        internal void PasswordPrompt2Rows(CPerson cp, bool fExistingAccount, string errPasswordBelowCheck)
        {
            Response.Write(("\r\n\t<tr id=\"pwrow1\">\r\n\t\t<th class=\"dlg\" style=\"border-top: 0px; padding-bottom: 0\">\r\n\t\t\t"));
            if (fExistingAccount)
            {
                Response.Write(("\r\n\t\t\t\t"));
                Response.Write(FB_NEW_PASSWORD);
                Response.Write(("\r\n\t\t\t"));
            }
            else
            {
                Response.Write(("\r\n\t\t\t\t"));
                Response.Write(FB_ENTER_PASSWORD);
                Response.Write(("\r\n\t\t\t"));
            }
            Response.Write(("\r\n\t\t</th>\r\n\t\t<td class=\"dlg\" style=\"border-top: 0px; padding-bottom: 0\">\r\n\t\t\t<input type=\"password\" size=\"40\" name=\"sPassword1\" value=\"\" style=\"width:300px\" class=\"dlgText "));
            Response.Write(DlgEditClass(errPasswordBelowCheck));
            Response.Write(("\" />\r\n\t\t</td>\r\n\t</tr>\r\n\r\n\t<tr id=\"pwrow2\">\r\n\t\t<th class=\"dlg\" style=\"border-top: 0px\">\r\n\t\t\t"));
            Response.Write(FB_REENTER_PASSWORD);
            Response.Write(("\r\n\t\t</th>\r\n\t\t<td class=\"dlg\" style=\"border-top: 0px\">\r\n\t\t\t<input type=\"password\" size=\"40\" name=\"sPassword2\" value=\"\" style=\"width:300px\" class=\"dlgText "));
            Response.Write(DlgEditClass(errPasswordBelowCheck));
            Response.Write(("\" />\r\n\t\t\t<div id=\"sIDOldErrList\">\r\n\t\t\t\t"));
            DlgEditError(errPasswordBelowCheck);
            Response.Write(("\r\n\t\t\t</div>\r\n\t\t\t<div title=\""));
            Response.Write(FB_PASSWORD_STRENGTH_INSTRUCTIONS);
            Response.Write(("\" style=\"visibility:hidden; margin-top:3px; margin-bottom:3px; width:305px; height:3px\" align=\"left\" id=\"sIDStrengthBarContainer\">\r\n\t\t\t\t<div style=\"width:inherit; background:#dddddd; height:3px;\" >\r\n\t\t\t\t\t<div style=\"width:0%; background:#429421; height:3px;\" id=\"sIDStrengthBar\"></div>\r\n\t\t\t\t</div>\r\n\t\t\t</div>\r\n\t\t\t<ul style=\"visibility:hidden;\" id=\"sIDPwErrList\"></ul>\r\n\t\t</td>\r\n\t</tr>\r\n\t"));
            // Passes the policy setting and the person's original community flag, which the script
            // needs when no community radio is on the page.
            PasswordPromptStrengthBar("sPassword1", "sPassword2", "sIDStrengthBar", "sIDPwErrList", "sIDOldErrList", g_config.fFBPasswordPolicy, cp.fCommunityOrig);
        }


        /// <summary>
        /// Writes the client-side strength meter. pctPasswordStrength scores length times 4 plus
        /// bonuses for digits, special characters, mixed case and mixtures, minus 10 for word
        /// characters only, clamped to 0–100. Example: "abc123" scores 24, +5 for three digits, +15
        /// for letters and digits, then −10 for word characters only, giving 34, which is drawn
        /// orange.
        /// </summary>
        internal void PasswordPromptStrengthBar(string sPassword1FieldName, string sPassword2FieldName, string sBarID, string sErrListID, string sIDOldErrList, bool fFBPP, bool fCommunity)
        {
            Response.Write(("\r\n<script language=\"javascript\" type=\"text/javascript\">\r\n\r\n\t// Inspired by http://blog.example/2007/04/08/password-strength-meter-a-jquery-plugin/\r\n\t// Adapted for the use of Sample Software by Alex Sample alex@sample.example\r\n\tfunction pctPasswordStrength(sPassword)\r\n\t{\r\n\t\tvar pct = 0;\r\n\t\t\r\n\t\t//sPassword length\r\n\t\tpct += sPassword.length * 4;\r\n\t\t\r\n\t\t//sPassword has 3 numbers\r\n\t\tif (sPassword.match(/(.*[0-9].*[0-9].*[0-9])/))\r\n\t\t\tpct += 5;\r\n\t\t\r\n\t\t//sPassword has 2 special characters\r\n\t\tif (sPassword.match(/(.*[^A-Za-z0-9\\s].*[^A-Za-z0-9\\s])/)) \r\n\t\t\tpct += 5 ;\r\n\t\t\r\n\t\t//sPassword has characters of mixed case\r\n\t\tif (sPassword.match(/([a-z].*[A-Z])|([A-Z].*[a-z])/))  \r\n\t\t\tpct += 10;\r\n\t\t\r\n\t\t//sPassword has numbers and characters\r\n\t\tif (sPassword.match(/([a-zA-Z])/) && sPassword.match(/([0-9])/))  \r\n\t\t\tpct += 15;\r\n\t\t\r\n\t\t//sPassword has a number and a special character\r\n\t\tif (sPassword.match(/([^A-Za-z0-9\\s])/) && sPassword.match(/([0-9])/))  \r\n\t\t\tpct += 15;\r\n\t\t\r\n\t\t//sPassword has a character and a special character\r\n\t\tif (sPassword.match(/([^A-Za-z0-9\\s])/) && sPassword.match(/([a-zA-Z])/))  \r\n\t\t\tpct += 15;\r\n\t\t\r\n\t\t//sPassword is only numbers or characters, no mixing.\r\n\t\tif (sPassword.match(/^\\w+$/) || sPassword.match(/^\\d+$/) )  \r\n\t\t\tpct -= 10; \r\n\r\n\t\treturn pct > 100 ? 100 : (pct < 0 ? 0 : pct);\r\n\t}\r\n\tvar fActivePwMeter = false;\r\n\r\n\tjQuery(document).ready(function () {\r\n\t\t\r\n\t\t//Javascript is enabled, so show the bar and hide the old stuff.\r\n\t\t$('#"));
			// These three writes run only when script runs, switching from the server error list
			// to the live meter and list.
			Response.Write(sBarID);Response.Write(("Container').css(\"visibility\",\"visible\");\r\n\t\t$('#"));
			Response.Write(sErrListID);Response.Write(("').css(\"visibility\",\"visible\");\r\n\t\t$('#"));
			Response.Write(sIDOldErrList);Response.Write(("').hide();\r\n\r\n\t\tvar fxnPasswordMeter = function () {\r\n\t\t\tvar sPw = $('[name="));
			Response.Write(sPassword1FieldName);Response.Write(("]').val();\r\n\t\t\tvar sPw2 = $('[name="));
			// The meter stays idle until the first field has been non-empty once. After that it
			// keeps updating even if the field is cleared.
			Response.Write(sPassword2FieldName);Response.Write(("]').val();\r\n\r\n\t\t\tfActivePwMeter = fActivePwMeter || (sPw != \"\");\r\n\t\t\tif (!fActivePwMeter)  return;\r\n\r\n\t\t\t//get the strength\r\n\t\t\tvar pct = pctPasswordStrength(sPw);\r\n\r\n\t\t\t//Validate the password and update the list of errors\r\n\t\t\tvar fFBPP = "));
			Response.Write((fFBPP?"true":"false"));
			// The policy is waived when the community radio is checked. It is also waived when
			// there is no such radio and the person was already community, because fCommunity is
			// written in as a literal.
			Response.Write((";\r\n\t\t\tif (fFBPP)\r\n\t\t\t{\r\n\t\t\t\t//FBPP doesn't apply if I'm a community account.\r\n\t\t\t\t//I'm a community account if the community radio is checked, or if I already was and there is no account-changing radio to be found.\r\n\t\t\t\tvar maybeFCommChecked = $('#rdo_community').attr('checked');\r\n\t\t\t\tfFBPP = !(maybeFCommChecked || ("));
			Response.Write(fCommunity?"true":"false");
			Response.Write((" && IsEmpty(maybeFCommChecked)));\r\n\t\t\t}\r\n\t\t\tvar rgsErr = ValidatePassword(sPw, sPw, fFBPP);\r\n\t\t\t//remove the old errors\r\n\t\t\t$('#"));
			Response.Write(sErrListID);
			// The mismatch error appears only once the repeat field has text that differs, so it
			// is not shown while the user is still typing the first field.
			Response.Write((" li').remove();\r\n\t\t\t//add the new ones\r\n\t\t\t//Only display the mismatch error if pw2 exists.\r\n\t\t\tif (sPw2 != \"\" && sPw2 != sPw)\r\n\t\t\t{\r\n\t\t\t\t$('#"));
			Response.Write(sErrListID);
			Response.Write(("').append('<li><div class=\"errorLabel\">"));
			Response.Write(FB_MUST_MATCH);
			Response.Write(("</div></li>');\r\n\t\t\t}\r\n\t\t\tif(rgsErr != null)\r\n\t\t\t{\r\n\t\t\t\tfor (var ix = 0; ix < rgsErr.length; ix++)\r\n\t\t\t\t{\r\n\t\t\t\t\t$('#"));
			Response.Write(sErrListID);
			// When validation reports any error the score is capped at 74, one below the 75 needed
			// for green, so a password failing the policy never looks strong.
			Response.Write(("').append('<li><div class=\"errorLabel\" style=\"font-weight:normal;\">'+rgsErr[ix]+'</div></li>');\r\n\t\t\t\t}\r\n\t\t\t\tif (pct > 74) pct = 74; //If doesn't pass policy, meter may not exceed 74%.\r\n\t\t\t}\r\n\r\n\t\t\t//update the bar\r\n\t\t\t$('#"));
			Response.Write(sBarID);
			// Colour bands: below 25 red, 25–49 orange, 50–74 yellow, 75 and up green.
			Response.Write(("').css(\"width\",pct+\"%\");\r\n\t\t\tvar color = \"#C7352C\"; // red\r\n\t\t\tif (pct >= 75)\r\n\t\t\t\tcolor = \"#429421\"; //green\r\n\t\t\telse if (pct >= 50)\r\n\t\t\t\tcolor = \"#FCCE02\"; //yellow\r\n\t\t\telse if (pct >= 25)\r\n\t\t\t\tcolor = \"#F47819\"; // orange\r\n\t\t\t$('#"));
			Response.Write(sBarID);
			Response.Write(("').css(\"background\",color);\r\n\t\t};\r\n\t\t//update quickly on a keyup\r\n\t\t$('[name="));
			Response.Write(sPassword1FieldName);
			// Keyup covers normal typing. The 100ms interval catches changes that fire no keyup,
			// such as pasting. The final call draws the meter once at load.
			Response.Write(("]').keyup(fxnPasswordMeter);\r\n\t\t//update slowly on non-standard stuff (like a copy-paste)\r\n\t\twindow.setInterval(fxnPasswordMeter, 100);\r\n\t\t//Initialize the meter\r\n\t\tfxnPasswordMeter();\r\n\t});\r\n</script>\r\n\r\n"));
        }

        /// <summary>
        /// Writes an inline script that runs as soon as it is parsed, not on document ready. It
        /// must therefore follow the bPassword checkbox and the pwrow elements, which is why
        /// PasswordPrompt calls it after PasswordPrompt2Rows. Rows are hidden when bPassword is
        /// unchecked.
        /// </summary>
        internal void PasswordPromptHideyJS(bool fResizeBeforeShow)
        {
            Response.Write(("\r\n\t\t<script language=\"JavaScript\" type=\"text/javascript\">\r\n\t\t<!--\r\n\t\t\tvar cstyle = '';\r\n\t\t\tif(elById('bPassword').checked === false)\r\n\t\t\t\tcstyle = 'none';\r\n\t\t\tvar oR0 = elById('pwrow0');\r\n\t\t\tvar oR1 = elById('pwrow1');\r\n\t\t\tvar oR2 = elById('pwrow2');\r\n\t\t\t"));
            if (!fResizeBeforeShow)
            {
                Response.Write(("\r\n\t\t\t\tif (oR0)\r\n\t\t\t\t\toR0.style.display = cstyle;\r\n\t\t\t"));
            }
            else
            {
                // Instead of hiding pwrow0, it first fixes the first column to the widest of the
                // three header cells. offsetWidth is measured while rows 1 and 2 are still
                // displayed, because hidden rows report zero width.
                Response.Write(("\r\n\t\t\t\tif (oR0 && oR1 && oR2)\r\n\t\t\t\t{\r\n\t\t\t\t\tvar oC0 = oR0.cells[0];\r\n\t\t\t\t\tvar oC1 = oR1.cells[0];\r\n\t\t\t\t\tvar oC2 = oR2.cells[0];\r\n\t\t\t\t\toC0.style.width = Math.max(Math.max(oC0.offsetWidth, oC1.offsetWidth), oC2.offsetWidth) + 'px';\r\n\t\t\t\t}\r\n\t\t\t"));
            }
            Response.Write(("\r\n\t\t\tif (oR1)\r\n\t\t\t\toR1.style.display = cstyle;\r\n\t\t\tif (oR2)\r\n\t\t\t\toR2.style.display = cstyle;\r\n\t\t//-->\r\n\t\t</script>\r\n\t"));
        }


        /// <summary>
        /// Writes a read-only summary of one person for any signed-in user. The same not-exist
        /// message is shown whether the person fails to load or the viewer may not see them.
        /// </summary>
        internal void AboutPerson(int sixPerson)
        {
            int ixPerson=0;
            CPerson cp= null;
            CPerson me = null;
            if (!IsAnyUser())
            {
                return;
            }
            if (!Information.IsNumeric(sixPerson))
            {
                return;
            }
            ixPerson = Conversion.CLng(sixPerson);
            cp= new CPerson();
            me = GetMe();
            if (cp.Load(ixPerson) && me.CanSee(ixPerson))
            {
                DlgBegin(UnicodeClean(cp.sFullName));
                DlgItemBegin(FB_EMAIL);
                Response.Write(("<a href=\"mailto:"));
                Response.Write(UnicodeClean(cp.sEmail));
                Response.Write(("\">"));
                Response.Write(UnicodeClean(cp.sEmail));
                Response.Write(("</a>&nbsp;"));
                EmailIcon(cp.sEmail);
                DlgItemEnd();
                if (Strings.Len(cp.sPhone)>0)
                {
                    DlgItemBegin(FB_PHONE);
                    Response.Write(UnicodeClean(cp.sPhone));
                    DlgItemEnd();
                }
                // Only one of the administrator, community or virtual sentences is written, in
                // that priority. The deactivated sentence is appended independently.
                if (cp.fAdministrator || cp.fVirtual || cp.fCommunity || cp.fDeleted)
                {
                    DlgItemBegin(FB_DESCRIPTION);
                    if (cp.fAdministrator)
                    {
                        Response.Write((UnicodeClean(Swap1(FB_USER_IS_ADMIN,cp.sFullName))+" "));
                    }
                    else if (cp.fCommunity)
                    {
                        Response.Write((UnicodeClean(Swap1(FB_USER_IS_COMMUNITY,cp.sFullName))+" "));
                    }
                    else if (cp.fVirtual)
                    {
                        Response.Write((UnicodeClean(Swap1(FB_USER_IS_VIRTUAL,cp.sFullName))+" "));
                    }
                    if (cp.fDeleted)
                    {
                        Response.Write((UnicodeClean(Swap1(FB_USER_IS_DEACTIVATED,cp.sFullName))+" "));
                    }
                    DlgItemEnd();
                }
                // The working schedule and estimate history link are shown only for people who are
                // neither community nor virtual.
                if(!cp.fCommunity && !cp.fVirtual)
                {
                    ReadOnlyWorkingSchedule(ixPerson);
                    DlgItemBegin(FB_ESTIMATE_HISTORY);
                    Response.Write(InsertURL("["+Swap1(FB_ESTIMATE_HISTORY_FOR,UnicodeClean(cp.sFullName))+"]",Url.EstimatorPageUrl(ixPerson)));
                    DlgItemEnd();
                }
                DlgEnd();
            }
            else
            {
                Response.Write(FB_PERSON_NOT_EXIST);
            }
            return;
        }


        /// <summary>
        /// Shows the preferences questionnaire for ixPerson. Callers that are not administrators
        /// may open only their own record; otherwise nothing is written. Example: user 5 asking for
        /// person 7 without admin rights gets an empty result. A person that fails to load also
        /// renders nothing.
        /// </summary>
        internal void Preferences(int sixPerson, string errName, ref string errEmail, string errPassword, string errAdmin, string errHomepage, string errLicense)
        {
            int ixPerson=0;
            CPerson cp= null;
            string sCaption=null;
            if (!IsAnyUser())
            {
                return;
            }
            if (!Information.IsNumeric(sixPerson))
            {
                sixPerson=-1;
            }
            ixPerson = Conversion.CLng(sixPerson);
            if (ixPerson!=GetPersonID() && !IsAdmin())
            {
                return;
            }
            cp= new CPerson();
            if (cp.Load(ixPerson))
            {
                sCaption=Swap1(FB_CHANGE_PREFS_FOR,cp.sFullName);
                Questionnaire(ixPerson, errName, ref errEmail, errPassword, errAdmin, errHomepage, errLicense, sCaption);
            }
        }

        /// <summary>
        /// Decides what an account-creation request shows, in order. Administrators, or anyone when
        /// open creation is allowed, get the LDAP form or a questionnaire with -1 standing for a
        /// new person. A visitor who is not signed in gets the community sign-up when that is
        /// enabled. A community user goes to the main menu, and everyone else sees a message.
        /// </summary>
        internal void NewAccount(string errName, ref string errEmail, string errPassword, string errHomepage, string errLicense, string errAdmin)
        {
            bool fDenyNewAccounts= !IsAdmin() && !g_config.fAnybodyCanCreateAccounts;
            if (!fDenyNewAccounts)
            {
                if (IsLDAPAuthType(g_config.iAuthType))
                {
                    NewLDAPUserForm(errPassword, errName, errLicense);
                }
                else
                {
                    Questionnaire(-1, errName, ref errEmail, errPassword, errAdmin, errHomepage, errLicense, FB_CREATE_INFO);
                }
            }
            else if (IsCommunityOn() && g_config.fAnybodyCanCreateCommunityAccounts && !IsAnyUser())
            {
                NewCommunityAccount();
            }
            else if (IsCommunityUser())
            {
                MainMenu();
            }
            else
            {
                Response.Write(FB_ADMIN_CREATE_PEOPLE);
            }
        }
    }

}
