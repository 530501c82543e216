/*
 * Renders the HTML for setting up source-control repositories: per-type script download links, the
 * new/edit/delete panes of the repository table, and the first-edit panes for each repository
 * type. ScriptDownloadLinks picks its content from repo.Type and either writes a single link or
 * message, or builds rows that drive a tab block. ScriptLink and ScriptLinkDisplay build each
 * download anchor, and the RepositoryFirstEdit methods wrap ScriptDownloadLinks and the diff/log
 * link rows in dialog items. Every method writes straight to Response, so the order of calls is
 * the order of the markup, and each Begin call must be matched by its End call.
 */
using System;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
internal partial class __Global
{
	[Picture]
	internal void ScriptDownloadLinks(CRepository repo, int cWidth, string sMarginTop)
	{
        // Filled only by the CVS, SVN and Perforce branches. Each row has five columns: tab id,
        // tab caption, instructions, download links, and trailing instructions; the rendering
        // below reads all five by index.
        string[][] rgTabs = null;
        // Index of the tab that opens selected; the branches set it to 0 (Windows tab) when
        // Information.IsRunningWindows() is true, else 1 (Unix/Linux/OS X tab).
        int idefault = 0;
        RepositoryType ixType = repo.Type;

        // The Unknown, VSS, Vault, Mercurial and TFS branches write their content and return, so
        // cWidth and sMarginTop are used only on the tab path. The CVS, SVN and Perforce branches
        // fill rgTabs and fall through to it.
        if (ixType == RepositoryType.Unknown)
        {
            // A sample submit URL shown to the user: the bold words are placeholders the user
            // replaces, and only the repository id is filled in. It is substituted into the
            // instructions, then the nested InsertURL calls add the help link first and the
            // download-script page link second.
            string sPostcommit = "<tt>" + GetURLPrefixRequest() + "/cvsSubmit.asp?ixBug=<b>bugID</b>&sFile=<b>file</b>&sPrev=<b>x</b>&sNew=<b>y</b>&ixRepository=" + repo.ixRepository + "</tt>";
            Response.Write(InsertURL(InsertURL(Swap1(FB_GENERIC_SOURCE_CONTROL_INSTRUCTIONS, sPostcommit), "http://support.example/questions/4437/"), "default.asp?pg=pgDownloadScript"));
            return;
        }
        else if (ixType == RepositoryType.CVS)
		{
			string[][] rows = new string[2][];
			rows[0] = new string[] {"windowsTab", FB_WINDOWS, FB_CVS_INSTRUCTIONS, ScriptLink("CVS/logBugData.vbs", repo.ixRepository, "logBugData.vbs"), 
                InsertJSURL(FB_CVS_INSTRUCTIONS_2, "http://support.example/questions/4421/", HelpJS("http://support.example/questions/4421/"))};
			rows[1] = new string[] {"posixTab", FB_UNIXLINUXOSX, FB_CVS_INSTRUCTIONS_UNIX, ScriptLink("CVS/logBugData.pl", repo.ixRepository, "logBugData.pl"), 
                InsertJSURL(FB_CVS_INSTRUCTIONS_UNIX_2, "http://support.example/questions/4421/", HelpJS("http://support.example/questions/4421/"))};
            rgTabs = rows;
            
            idefault = Information.IsRunningWindows() ? 0 : 1;
		}
        else if (ixType == RepositoryType.SVN)
        {
            string[][] rows = new string[2][];
            // Both SVN rows put two links in the links column, joined by a line break, and leave
            // the last column empty; the help link sits in the instructions column.
            rows[0] = new string[] { "windowsTab", FB_WINDOWS, InsertJSURL(FB_SVN_INSTRUCTIONS, "http://support.example/questions/4423/", HelpJS("http://support.example/questions/4423/")),
                ScriptLink("Subversion/logBugDataSVN.vbs", repo.ixRepository, "logBugDataSVN.vbs") + "<br />" + 
                ScriptLink("Subversion/post-commit.bat", repo.ixRepository, "post-commit.bat"), "" };
            rows[1] = new string[] { "posixTab", FB_UNIXLINUXOSX, InsertJSURL(FB_SVN_INSTRUCTIONS_UNIX, "http://support.example/questions/4423/", HelpJS("http://support.example/questions/4423/")), 
                ScriptLink("Subversion/logBugDataSVN.pl", repo.ixRepository, "logBugDataSVN.pl") + "<br />" + 
                ScriptLink("Subversion/post-commit", repo.ixRepository, "post-commit"), "" };
            rgTabs = rows;
            
            idefault = Information.IsRunningWindows() ? 0 : 1;
        }
		else if (ixType == RepositoryType.Perforce)
		{
            CPlugin pluginP4Dtg = PluginCache(null, null).PluginById("perforcedtgintegration@obdalor.com");
            // The && chain stops at the first false test, so a missing plugin (null) never has
            // fEnabled or Works() called on it.
            bool fDtgSupported = pluginP4Dtg != null && pluginP4Dtg.fEnabled && pluginP4Dtg.Works();
			// Two rows, or three when the plugin test passes; the foreach loops and the UBound
			// below follow this length, so the extra tab needs no other change.
			string[][] rows = new string[2 + (fDtgSupported ? 1 : 0)][];
			rows[0] = new string[] {"windowsTab", FB_WINDOWS, FB_SOURCECTL_INSTRUCTIONS, ScriptLink("Perforce/logBugDataP4.vbs", repo.ixRepository,"logBugDataP4.vbs"),
                InsertJSURL(FB_SOURCECTL_INSTRUCTIONS_2, "http://support.example/questions/4427/", HelpJS("http://support.example/questions/4427/"))};
			rows[1] = new string[] {"posixTab", FB_UNIXLINUXOSX, FB_SOURCECTL_INSTRUCTIONS, ScriptLink("Perforce/logBugDataP4.pl", repo.ixRepository, "logBugDataP4.pl"),
                InsertJSURL(FB_SOURCECTL_INSTRUCTIONS_2, "http://support.example/questions/4427/", HelpJS("http://support.example/questions/4427/"))};
			if (fDtgSupported)
				rows[2] = new string[] {"dtgTab", FB_DTG, FB_SOURCECTL_FOLLOW_INSTRUCTIONS + ":", 
					ScriptLinkDisplay(
									 Url.PluginPageUrl(pluginP4Dtg.ixPlugin)
									 + "&" + PluginPrefix(pluginP4Dtg.ixPlugin)
									 + "ixRepository=" + repo.ixRepository
									 ,
									 pluginP4Dtg.SDisplayName), 
                    InsertJSURL(FB_SOURCECTL_INSTRUCTIONS_2, "http://support.example/questions/4427/", HelpJS("http://support.example/questions/4427/"))};
            rgTabs = rows;
            
            idefault = Information.IsRunningWindows() ? 0 : 1;
        }
        else if (ixType == RepositoryType.VSS)
        {
            Response.Write( ScriptLink("VSS/vss_fbupdate.wsf", repo.ixRepository, "vss_fbupdate.wsf"));
            return;
        }
        else if (ixType == RepositoryType.Vault)
        {
            Response.Write(FB_VAULT_NO_SCRIPTS);
            return;
        }
        else if (ixType == RepositoryType.Mercurial)
        {
            // Passes 0 as the repository id, so this link is the same for every Mercurial
            // repository.
            Response.Write(ScriptLink("Mercurial/dratara.py", 0, "dratara.py"));
            return;
        }
        else if (ixType == RepositoryType.TFS)
        {
            Response.Write(ScriptLink("TFS/register-dratara.bat", repo.ixRepository, "register-dratara.bat"));
            return;
        }

		   	// Click script handed to every tab header and to TabJS, so switching tabs runs the
		   	// same call on the repository table.
		   	string sJSClick = "EditableTableManager.fixShadow('RepositoryTable');";
	
			// Tab headers go out first, then one detail block per row, then TabJS; the row order
			// in rgTabs sets both the tab order and the order of the ids given to TabJS.
			TabBlockBegin("scriptDialog",cWidth,sMarginTop);
			
			TabBegin();
			int iTab = 0;
			foreach (string[] row in rgTabs)
			{
				// Only the row whose index equals idefault is passed true for the selected flag;
				// iTab counts rows because foreach gives no index.
				TabItem("scriptDialog",row[0],row[1],"","",iTab == idefault,null,sJSClick,null);
				iTab++;
			}
			TabEnd();
			foreach (string[] row in rgTabs)
			{
				TabDetailBegin(row[0],row[1]);
				// Writes the row's instructions, its links inside a paragraph, then the trailing
				// text, reading columns 2, 3 and 4.
				Response.Write("\r\n\t\t\t");
				Response.Write(row[2]);
				Response.Write("\r\n\t\t\t<p>");
				Response.Write(row[3]);
				Response.Write("</p>\r\n");
				Response.Write("\t\t\t");
				Response.Write(row[4]);
				Response.Write("\r\n\t\t\t");
				TabDetailEnd();
			}
			TabBlockEnd();
			// UBound returns the last index, so the array is sized bound + 1: with three Perforce
			// rows bound is 2 and rParent holds three tab ids.
			int bound = Information.UBound(rgTabs, null);
			string[] rParent = new string[bound + 1];
			for (int iRow = 0; iRow <= bound; iRow++)
			{
				rParent[iRow] = rgTabs[iRow][0];
			}
			TabJS("scriptDialog",rParent,sJSClick);
		}
		
		/// <summary>
		/// The panes of the repository table, as the edit, new and delete icons open them: each a
		/// form that posts its own pre action and token (name and kind of a new repository; name,
		/// diff and log URLs of one; the one to delete).
		/// </summary>
		internal void RepositoryPanes()
		{
			// The new and edit forms share one editable pane and the delete form gets its own
			// delete pane; each pane is closed with PaneEnd before the next opens.
			EditableTablePaneBegin("RepositoryTable");
			EditablePaneBegin();
			// ProtectedFormPre adds the pre action named for this form to the posted fields, next
			// to the hidden pg value that picks the handling page.
			Response.Write("<form method=\"post\" action=\"default.asp\" id=\"formNewRepository\"><input type=\"hidden\" name=\"pg\" value=\"pgNewRepository\" />" + ProtectedFormPre("preNewRepository"));
			DlgBegin(FB_CREATE_NEW_REPOSITORY);
			DlgItemBegin(FB_NAME);
			Response.Write("<input type=\"text\" size=\"40\" name=\"sName\" value=\"\" class=\"dlg dlgText\" />");
			DlgEditError(errGlobal);
			DlgItemEnd();
			DlgItemBegin(FB_TYPE);
			// One radio button per entry of rgRepositoryTypes. The value is the enum's integer,
			// and the ids nType_0, nType_1, ... tie each label to its button; index 0 is checked
			// so a type is always chosen.
			for (int i = 0; i <= Information.UBound(rgRepositoryTypes); i++)
			{
				Response.Write("<input type=\"radio\" name=\"nType\" id=\"nType_" + i + "\" value=\"" + (int)rgRepositoryTypes[i] + "\"" + sIif(i == 0, " checked", "") + " /><label for=\"nType_" + i + "\">" + RepositorySTypeFromType(rgRepositoryTypes[i], FB_UNKNOWN) + "</label> ");
			}
			DlgItemEnd();
			DlgItemBegin("");
			// Both buttons post under the name OK, so the posted value (OK or Cancel text) is what
			// tells the two apart.
			Response.Write("<input type=\"submit\" name=\"OK\" value=\"" + FB_OK + "\" class=\"dlgButton\" /> <input type=\"submit\" name=\"OK\" value=\"" + FB_CANCEL + "\" class=\"dlgButton\" />");
			DlgItemEnd();
			DlgEnd();
			// The edit form starts with an empty hidden ixRepository and empty fields carrying ids
			// (sTitle, sName, sDiffURL, sLogURL), so they can be reached by id to fill in one
			// repository.
			Response.Write("</form><form method=\"post\" action=\"default.asp\" id=\"formEditRepository\"><input type=\"hidden\" name=\"pg\" value=\"pgEditRepository\" />" + ProtectedFormPre("preEditRepository") + "<input type=\"hidden\" name=\"ixRepository\" id=\"ixRepository\" value=\"\" />");
			DlgBegin("<span id=\"sTitle\">" + FB_EDIT_REPOSITORY + "</span>");
			DlgItemBegin(FB_NAME);
			Response.Write("<input type=\"text\" size=\"40\" name=\"sName\" id=\"sName\" value=\"\" class=\"dlg dlgText\" />");
			DlgEditError(errGlobal);
			DlgItemEnd();
			DlgItemBegin(FB_DIFF_URL + ":");
			// Diff and log URLs are capped at 240 characters by maxlength, here and on the
			// first-edit pane for unknown repositories.
			Response.Write("<input type=\"text\" size=\"40\" maxlength=\"240\" name=\"sDiffURL\" id=\"sDiffURL\" value=\"\" class=\"dlg dlgText\" />");
			DlgItemEnd();
			DlgItemBegin(FB_LOG_URL + ":");
			Response.Write("<input type=\"text\" size=\"40\" maxlength=\"240\" name=\"sLogURL\" id=\"sLogURL\" value=\"\" class=\"dlg dlgText\" />");
			DlgItemEnd();
			DlgItemBegin("");
			Response.Write("<input type=\"submit\" name=\"OK\" value=\"" + FB_OK + "\" class=\"dlgButton\" /> <input type=\"submit\" name=\"OK\" value=\"" + FB_CANCEL + "\" class=\"dlgButton\" />");
			DlgItemEnd();
			DlgEnd();
			Response.Write("</form>");
			PaneEnd();
			DeletePaneBegin();
			// The confirm text gets an empty span, sToDelete, through Swap1, and the repository id
			// goes in the hidden ixToDelete; both start blank.
			Response.Write("<form method=\"post\" action=\"default.asp\" id=\"formDeleteRepository\"><input type=\"hidden\" name=\"pg\" value=\"pgDeleteRepository\" />" + ProtectedFormPre("preDeleteRepository") + "<p class=\"headline\">" + Swap1(FB_SURE_DELETE, "<span id=\"sToDelete\">&nbsp;</span>") + "</p><input type=\"hidden\" name=\"ixRepository\" id=\"ixToDelete\" value=\"\" />"
				+ "<input type=\"submit\" name=\"OK\" value=\"" + FB_YES + "\" class=\"dlgButton\" /> <input type=\"submit\" name=\"OK\" value=\"" + FB_NO + "\" class=\"dlgButton\" /></form>");
			PaneEnd();
			EditableTablePaneEnd();
		}

		   /// <summary>
		   /// Builds a download-page URL for a script file under the source-control scripts and
		   /// wraps it with ScriptLinkDisplay. The file path is URL-encoded because it holds
		   /// slashes, such as "Subversion/post-commit", and the id becomes text through CStr.
		   /// </summary>
		   internal string ScriptLink(string sScriptName, int ixRepository, string sDisplayName)
		{
			string sUrl;
			string sScriptLink;
			sUrl="default.asp?pg=pgDownload&pgType=pgSourceControlScript&file=" + Url.UrlEncode(sScriptName) + "&ixRepository=" + Conversion.CStr(ixRepository);
			sScriptLink=ScriptLinkDisplay(sUrl,sDisplayName);
			return sScriptLink;
		}
		
		/// <summary>
		/// Returns an icon and a name that both link to sUrl in a new window. The same opening
		/// anchor is used twice because the icon and the name are two separate anchors.
		/// </summary>
		internal string ScriptLinkDisplay(string sUrl, string sDisplayName)
		{
			string sReturn;
			string fixMeOpenUrl;
			// The URL is attribute-encoded because it goes inside a quoted href; the display name
			// goes through UnicodeClean before it is written as text.
			fixMeOpenUrl="<a href=\"" + HtmlAttributeEncode(sUrl) + "\" target=\"_blank\" >";
			sReturn=
            "<span class=\"sourcectllink\">" +
            fixMeOpenUrl  +
			"<img border=\"0\" src=\""+
			StaticContentUrl("images/file.gif") +
			"\" width=\"12\" height=\"16\" alt=\"\" /></a>" +
			"  " +
			fixMeOpenUrl +
			UnicodeClean(sDisplayName) + "</a></span>";
			return sReturn;
		}
		
		/// <summary>
		/// Lays out the first-edit pane for a repository type that uses downloaded scripts: an
		/// optional label, the script links (420 wide, 36px top margin), optional follow-up
		/// instructions, the diff/log link rows the caller supplies, then OK and Cancel.
		/// </summary>
		internal void RepositoryFirstEditContent(CRepository repo, string sDownloadLabel, string sPostDownloadInstructions, string sDiffLogLinksContent)
		{
			Response.Write("\r\n\t");
			DlgItemBeginTabDialogContainer();
			Response.Write("\r\n\t\t");
			// A label or instruction of zero length writes nothing, not even its wrapper, so
			// callers can pass an empty string to leave either part out.
			if (Strings.Len(sDownloadLabel)>0)
			{
				Response.Write("\r\n\t\t\t");
				Response.Write(sDownloadLabel);
				Response.Write("\r\n\t\t");
			}
			Response.Write("\r\n\t\t<p>");
			ScriptDownloadLinks(repo, 420, "36px");
			Response.Write("</p>\r\n\t\t");
			if (Strings.Len(sPostDownloadInstructions)>0)
			{
				Response.Write("\r\n\t\t\t<p>");
				Response.Write(sPostDownloadInstructions);
				Response.Write("</p>\r\n\t\t");
			}
			Response.Write("\r\n\t");
			DlgItemEnd();
			DlgItemBegin(FB_DIFFLOGLINKS,null,null,null,null,null);
			Response.Write("\r\n\t\t");
			Response.Write(sDiffLogLinksContent);
			Response.Write("\r\n\t");
			DlgItemEnd();
			Response.Write("\r\n\t\r\n\t");
			DlgItemBeginTabDialogContainer();
			// OK disables the pane, then calls quickFirstEditRepository with the button; return
			// false stops the browser's own form submit. Cancel only hides the pane.
			Response.Write("\r\n\t\t<input type=\"submit\" \r\n\t\t\tid=\"ok_RepositoryTable_new2\" \r\n\t\t\tcHotKey=\"o\" \r\n\t\t\tvalue=\"");
			Response.Write(FB_OK);
			Response.Write("\" \r\n\t\t\tclass=\"dlgButton\" \r\n\t\t\tonclick=\"EditableTableManager.disablePaneForSubmit('RepositoryTable');quickFirstEditRepository(this);return false;\" />&nbsp;\r\n\t\t<input type=\"submit\" \r\n\t\t\tid=\"cancel_RepositoryTable_new2\" \r\n\t\t\tcHotKey=\"c\" \r\n\t\t\tvalue=\"");
			Response.Write(FB_CANCEL);
			Response.Write("\" \r\n\t\t\tclass=\"dlgButton\" \r\n\t\t\tonclick=\"EditableTableManager.hidePane('RepositoryTable');return false;\" />\r\n\t");
			DlgItemEnd();
			Response.Write("\r\n");
		}
		
		   [Picture]
		   internal void RepositoryStandardDiffLogLinkRows(string sLinkSystemName, string sLinkSystemLink, string sLinkSystemExampleURL, string sLinkSystemBasePathLabel)
		{
		   	// The checkbox, checked at first, sets the disabled state of every input with class
		   	// loglinks to the opposite of its checked state, so unchecking it turns off the
		   	// base-path field.
		   	Response.Write("\r\n\t<table border=\"0\" cellspacing=\"0\" cellpadding=\"0\" class=\"diffloglinks\">\r\n\t<tr>\r\n\t\t<td style=\"padding-right: 0;\">\r\n\t\t\t<input type=\"checkbox\" \r\n\t\t\t\tname=\"fLinksEnabled\" \r\n\t\t\t\tvalue=\"1\" \r\n\t\t\t\tchecked=\"checked\" \r\n\t\t\t\tid=\"newWizard_fLinksEnabled\"\r\n\t\t\t\tonclick=\"$('input.loglinks').attr('disabled', !this.checked);\" />\r\n\t\t</td>\r\n\t\t<td colspan=\"2\">\r\n\t\t\t<label for=\"newWizard_fLinksEnabled\">\r\n\t\t\t ");
            // The linked system name is wrapped in brackets, turned into a link that opens in a
            // new window, and put into the enable-links text by Swap1.
            Response.Write(Swap1(FB_ENABLE_DIFF_LOG_LINKS, InsertPropURL("[" + sLinkSystemName + "]",sLinkSystemLink,"target=\"_blank\"")));
		   	Response.Write("\r\n\t\t\t</label>\r\n\t\t</td>\r\n\t</tr>\r\n\t<tr>\r\n\t\t<td>&nbsp;</td>\r\n\t\t<td>");
		   	Response.Write(sLinkSystemBasePathLabel);
			Response.Write("</td>\r\n\t\t<td>\r\n\t\t\t<input class=\"loglinks\" \r\n\t\t\t\ttype=\"text\" \r\n\t\t\t\tname=\"sBasePath\" \r\n\t\t\t\tid=\"sBasePath\" \r\n\t\t\t\tvalue=\"");
			// The example URL is the field's starting value.
			Response.Write(sLinkSystemExampleURL);
			Response.Write("\" \r\n\t\t\t\tonkeypress=\"");
			// Pressing a key in the field runs the script from DisableAndSubmitPaneJS, which is
			// built around the same quickFirstEditRepository call the OK button uses.
			Response.Write(DisableAndSubmitPaneJS("RepositoryTable", "quickFirstEditRepository(this);"));
			Response.Write("\"\r\n\t\t\t\tstyle=\"width: 180px;\" />\r\n\t\t</td>\r\n\t</tr>\r\n\t<tr>\r\n\t\t<td colspan=\"2\"></td>\r\n\t\t<td>");
			// With fAlaCarte the server error goes in a container with id error_sServer and width
			// 180; otherwise DlgEditError writes errServer.
			if (fAlaCarte)
				DlgEditErrorContainer("error_sServer",null,180);
			else
				DlgEditError(errServer);
			Response.Write("</td>\r\n\t</tr>\r\n\t</table>\r\n");
		}	
		
		   [Picture]
		   internal void RepositorySVNDiffLogLinkRows()
		   {
		   	// Three radio buttons share the name nSVNLinks: value 1 (first link system, checked at
		   	// first), value 2 (second link system) and value 0 (links off).
		   	Response.Write("\r\n\t<table border=\"0\" cellspacing=\"0\" cellpadding=\"0\" class=\"diffloglinks\">\r\n\t<tr>\r\n\t\t<td style=\"padding-right: 0;\">\r\n\t\t\t<input type=\"radio\" \r\n\t\t\t\tname=\"nSVNLinks\" \r\n\t\t\t\tvalue=\"1\" \r\n\t\t\t\tchecked=\"checked\" \r\n\t\t\t\tid=\"newWizard_nSVNLinks_1\" />\r\n\t\t</td>\r\n\t\t<td colspan=\"2\">\r\n\t\t\t<label for=\"newWizard_nSVNLinks_1\">\r\n\t\t\t ");
			Response.Write(Swap1(FB_ENABLE_DIFF_LOG_LINKS, InsertPropURL("[WebSVN]", "http://websvn.tigris.org/","target=\"_blank\"")));
			Response.Write("\r\n\t\t\t</label>\r\n\t\t</td>\r\n\t</tr>\r\n\t<tr>\r\n\t\t<td>&nbsp;</td>\r\n\t\t<td>");
			Response.Write(FB_WEBSVN_PATH);
			// The two options use separate field names, sBasePath_1 and sBasePath_2, so both paths
			// are posted, each with the suffix of its radio value.
			Response.Write("</td>\r\n\t\t<td>\r\n\t\t\t<input class=\"loglinks_1\" \r\n\t\t\t\ttype=\"text\" \r\n\t\t\t\tname=\"sBasePath_1\" \r\n\t\t\t\tid=\"sBasePath_1\" \r\n\t\t\t\tvalue=\"http://www.example.org/websvn\" \r\n\t\t\t\tonkeypress=\"");
			Response.Write(DisableAndSubmitPaneJS("RepositoryTable", "quickFirstEditRepository(this);"));
			Response.Write("\"\r\n\t\t\t\tstyle=\"width: 180px;\" />\r\n\t\t</td>\r\n\t</tr>\r\n\t<tr>\r\n\t\t<td>&nbsp;</td>\r\n\t\t<td>");
			Response.Write(FB_WEBSVN_REPONAME);
			// Repository name for option 1, with no key handler, unlike the base-path fields.
			Response.Write("</td>\r\n\t\t<td><input class=\"loglinks_1\" type=\"text\" name=\"sWebSVNRepoName\" id=\"sWebSVNRepoName\" value=\"\" style=\"width: 180px;\" /></td>\r\n\t</tr>\r\n\t<tr>\r\n\t\t<td colspan=\"2\">&nbsp;</td>\r\n\t\t<td>");
			DlgInstructions(FB_WEBSVN_REPONAME_INSTRUCTIONS,180);
			Response.Write("</td>\r\n\t</tr>\r\n\t<tr>\r\n\t\t<td style=\"padding-right: 0;\">\r\n\t\t\t<input type=\"radio\" \r\n\t\t\t\tname=\"nSVNLinks\" \r\n\t\t\t\tvalue=\"2\" \r\n\t\t\t\tid=\"newWizard_nSVNLinks_2\" />\r\n\t\t</td>\r\n\t\t<td colspan=\"2\">\r\n\t\t\t<label for=\"newWizard_nSVNLinks_2\">\r\n\t\t\t ");
			Response.Write(Swap1(FB_ENABLE_DIFF_LOG_LINKS, InsertPropURL("[Trac]", "http://trac.edgewall.org/","target=\"_blank\"")));
			Response.Write("\r\n\t\t\t</label>\r\n\t\t</td>\r\n\t</tr>\r\n\t<tr>\r\n\t\t<td>&nbsp;</td>\r\n\t\t<td>");
			Response.Write(FB_TRAC_PATH);
			Response.Write("</td>\r\n\t\t<td>\r\n\t\t\t<input class=\"loglinks_2\" \r\n\t\t\t\ttype=\"text\" \r\n\t\t\t\tname=\"sBasePath_2\" \r\n\t\t\t\tid=\"sBasePath_2\" \r\n\t\t\t\tvalue=\"http://trac.example.org/\" \r\n\t\t\t\tonkeypress=\"");
			Response.Write(DisableAndSubmitPaneJS("RepositoryTable", "quickFirstEditRepository(this);"));
			Response.Write("\"\r\n\t\t\t\tstyle=\"width: 180px;\" />\r\n\t\t</td>\r\n\t</tr>\r\n\t<tr>\r\n\t\t<td style=\"padding-right: 0;\">\r\n\t\t\t<input type=\"radio\" \r\n\t\t\t\tname=\"nSVNLinks\" \r\n\t\t\t\tvalue=\"0\" \r\n\t\t\t\tid=\"newWizard_nSVNLinks_0\" />\r\n\t\t</td>\r\n\t\t<td colspan=\"2\">\r\n\t\t\t<label for=\"newWizard_nSVNLinks_0\">\r\n\t\t\t ");
			Response.Write(FB_DISABLE_DIFF_LOG_LINKS);
			Response.Write("\r\n\t\t\t</label>\r\n\t\t</td>\r\n\t</tr>\r\n\t<tr>\r\n\t\t<td></td>\r\n\t\t<td colspan=\"2\">");
			if (fAlaCarte)
				DlgEditErrorContainer("error_sServer",null,180);
			else
				DlgEditError(errServer);
			Response.Write("</td>\r\n\t</tr>\r\n\t</table>\r\n");
		}
		
		   [Picture]
		   internal void RepositoryVSSDiffLogLinkRows()
		   {
		   	// Three radio buttons share the name nVSSLinks: value 1 (checked at first, no path to
		   	// fill), value 2 with the sBasePath field, and value 0 for links off.
		   	Response.Write("\r\n\t<table border=\"0\" cellspacing=\"0\" cellpadding=\"0\" class=\"diffloglinks\">\r\n\t<tr>\r\n\t\t<td style=\"padding-right: 0;\">\r\n\t\t\t<input type=\"radio\" \r\n\t\t\t\tname=\"nVSSLinks\" \r\n\t\t\t\tvalue=\"1\" \r\n\t\t\t\tchecked=\"checked\" \r\n\t\t\t\tid=\"newWizard_nVSSLinks_1\" />\r\n\t\t</td>\r\n\t\t<td colspan=\"2\">\r\n\t\t\t<label for=\"newWizard_nVSSLinks_1\">\r\n\t\t\t ");
			Response.Write(FB_VSS_FB);
			Response.Write("\r\n\t\t\t</label>\r\n\t\t</td>\r\n\t</tr>\r\n\t<tr>\r\n\t\t<td>&nbsp;</td>\r\n\t\t<td colspan=\"2\">");
            // Option 1 has no input field, only an explanation with a help link.
            DlgInstructionsNoWidth(InsertJSURL(FB_VSS_FB_EXPLAIN, "http://support.example/questions/4429/", HelpJS("http://support.example/questions/4429/")));
			Response.Write("</td>\r\n\t</tr>\r\n\t<tr>\r\n\t\t<td style=\"padding-right: 0;\">\r\n\t\t\t<input type=\"radio\" \r\n\t\t\t\tname=\"nVSSLinks\" \r\n\t\t\t\tvalue=\"2\" \r\n\t\t\t\tid=\"newWizard_nVSSLinks_2\" />\r\n\t\t</td>\r\n\t\t<td colspan=\"2\">\r\n\t\t\t<label for=\"newWizard_nVSSLinks_2\">\r\n\t\t\t ");
			Response.Write(InsertPropURL(FB_VSS_REMOTING,"http://www.sourceremoting.com/","target=\"_blank\""));
			Response.Write("\r\n\t\t\t</label>\r\n\t\t</td>\r\n\t</tr>\r\n\t<tr>\r\n\t\t<td>&nbsp;</td>\r\n\t\t<td>");
			Response.Write(FB_VSS_REMOTING_PATH);
			// Only option 2 has a path field, and it uses the plain name sBasePath, unlike the
			// suffixed names on the SVN rows.
			Response.Write("</td>\r\n\t\t<td>\r\n\t\t\t<input class=\"loglinks_2\" \r\n\t\t\t\ttype=\"text\" \r\n\t\t\t\tname=\"sBasePath\" \r\n\t\t\t\tid=\"sBasePath\" \r\n\t\t\t\tvalue=\"https://remoting.example.org/\" \r\n\t\t\t\tonkeypress=\"");
			Response.Write(DisableAndSubmitPaneJS("RepositoryTable", "quickFirstEditRepository(this);"));
			Response.Write("\"\r\n\t\t\t\tstyle=\"width: 180px;\" />\r\n\t\t</td>\r\n\t</tr>\r\n\t<tr>\r\n\t\t<td style=\"padding-right: 0;\">\r\n\t\t\t<input type=\"radio\" \r\n\t\t\t\tname=\"nVSSLinks\" \r\n\t\t\t\tvalue=\"0\" \r\n\t\t\t\tid=\"newWizard_nVSSLinks_0\" />\r\n\t\t</td>\r\n\t\t<td colspan=\"2\">\r\n\t\t\t<label for=\"newWizard_nVSSLinks_0\">\r\n\t\t\t ");
			Response.Write(FB_DISABLE_DIFF_LOG_LINKS);
			Response.Write("\r\n\t\t\t</label>\r\n\t\t</td>\r\n\t</tr>\r\n\t<tr>\r\n\t\t<td></td>\r\n\t\t<td colspan=\"2\">");
			// Same error placement rule as the other link-row tables: fAlaCarte selects the
			// error_sServer container.
			if (fAlaCarte)
				DlgEditErrorContainer("error_sServer",null,180);
			else
				DlgEditError(errServer);		
			Response.Write("</td>\r\n\t</tr>\r\n\t</table>\r\n");
		}
		
		   /// <summary>
		   /// The Vault pane gives only instructions and a Close button that hides the pane; it has
		   /// no fields and no OK.
		   /// </summary>
		   internal void RepositoryFirstEditVault()
		{
			Response.Write("\r\n\t");
			DlgItemBeginTabDialogContainer();
			Response.Write("\r\n\t\t");
            // The instructions get the request's URL prefix, passed through UnicodeClean, through
            // Swap1, and then a help link.
            Response.Write(InsertJSURL(Swap1(FB_VAULT_INSTRUCTIONS, UnicodeClean(GetURLPrefixRequest())), "http://support.example/questions/4431/", HelpJS("http://support.example/questions/4431/")));
			Response.Write("\r\n\t");
			DlgItemEnd();
			Response.Write("\r\n\t\r\n\t");
			DlgItemBeginTabDialogContainer();
			Response.Write("\r\n\t\t<input type=\"submit\" \r\n\t\t\tid=\"close_RepositoryTable_new2\" \r\n\t\t\tcHotKey=\"c\" \r\n\t\t\tvalue=\"");
			Response.Write(FB_CLOSE);
			Response.Write("\" \r\n\t\t\tclass=\"dlgButton\" \r\n\t\t\tonclick=\"EditableTableManager.hidePane('RepositoryTable');return false;\" />\r\n\t");
			DlgItemEnd();
			Response.Write("\r\n");
		}
		
		   /// <summary>
		   /// Instructions, the Mercurial script link (repository id 0), then more text, and a
		   /// Close button only, as for Vault.
		   /// </summary>
		   internal void RepositoryFirstEditMercurial()
		{
			Response.Write("\r\n\t");
			DlgItemBeginTabDialogContainer();
			Response.Write("\r\n\t\t");
			Response.Write(FB_MERCURIAL_INSTRUCTIONS);
			Response.Write("\r\n\t\t<p>");
			Response.Write(ScriptLink("Mercurial/dratara.py", 0,"dratara.py"));
            Response.Write("</p>\r\n\t\t");
            // Swap2 fills two slots in the second instructions: the cleaned URL prefix and a link
            // to the docs.
            Response.Write(Swap2(FB_MERCURIAL_INSTRUCTIONS_2, UnicodeClean(GetURLPrefixRequest()), InsertJSURL(FB_MERCURIAL_INSTRUCTIONS_DOCS, "http://support.example/questions/4433/", HelpJS("http://support.example/questions/4433/"))));
			Response.Write("\r\n\t");
			DlgItemEnd();
			Response.Write("\r\n\t\r\n\t");
			DlgItemBeginTabDialogContainer();
			Response.Write("\r\n\t\t<input type=\"submit\" \r\n\t\t\tid=\"close_RepositoryTable_new2\" \r\n\t\t\tcHotKey=\"c\" \r\n\t\t\tvalue=\"");
			Response.Write(FB_CLOSE);
			Response.Write("\" \r\n\t\t\tclass=\"dlgButton\" \r\n\t\t\tonclick=\"EditableTableManager.hidePane('RepositoryTable');return false;\" />\r\n\t");
			DlgItemEnd();
			Response.Write("\r\n");
		}
		
		   /// <summary>
		   /// For a repository of the Unknown type, ScriptDownloadLinks writes the generic
		   /// instructions and returns before the tab code, so the 420 width and "0px" margin have
		   /// no effect there.
		   /// </summary>
		   internal void RepositoryFirstEditUnknown(CRepository repo)
		{
			Response.Write("\r\n\t");
			DlgItemBeginTabDialogContainer();
			Response.Write("\r\n\t\t<p style=\"margin-top: 0;\">");
			ScriptDownloadLinks(repo, 420, "0px");
			Response.Write("</p>\r\n\t\t<p>");
			Response.Write(FB_GENERIC_SOURCE_CONTROL_INSTRUCTIONS_2);
			Response.Write("</p>\r\n\t");
			DlgItemEnd();
			Response.Write("\r\n\t\r\n\t");
			// Diff and log URL fields start empty, and a key press in either runs the same submit
			// script as the OK button below.
			DlgItemBegin(FB_DIFF_URL + ":",null,null,null,null,null);
			Response.Write("\r\n\t\t<input type=\"text\" \r\n\t\t\tsize=\"40\" \r\n\t\t\tmaxlength=\"240\" \r\n\t\t\tname=\"sDiffURL\" \r\n\t\t\tid=\"sDiffURL\" \r\n\t\t\tonkeypress=\"");
			Response.Write(DisableAndSubmitPaneJS("RepositoryTable", "quickFirstEditRepository(this);"));
			Response.Write("\"\r\n\t\t\tvalue=\"\"\r\n\t\t\tclass=\"dlg dlgText\"/>\r\n\t\t");
			DlgInstructions(FB_DIFF_URL_INSTRUCTIONS,null);
			Response.Write("\r\n\t");
			DlgItemEnd();
			Response.Write("\r\n\t");
			DlgItemBegin(FB_LOG_URL + ":",null,null,null,null,null);
			Response.Write("\r\n\t\t<input type=\"text\" \r\n\t\t\tsize=\"40\" \r\n\t\t\tmaxlength=\"240\" \r\n\t\t\tname=\"sLogURL\" \r\n\t\t\tid=\"sLogURL\" \r\n\t\t\tonkeypress=\"");
			Response.Write(DisableAndSubmitPaneJS("RepositoryTable", "quickFirstEditRepository(this);"));
			Response.Write("\"\r\n\t\t\tvalue=\"\"\r\n\t\t\tclass=\"dlg dlgText\"/>\r\n\t\t");
			DlgInstructions(FB_LOG_URL_INSTRUCTIONS,null);
			Response.Write("\r\n\t");
			DlgItemEnd();
			Response.Write("\r\n\t\r\n\t");
			DlgItemBeginTabDialogContainer();
			// OK and Cancel work as in RepositoryFirstEditContent: OK disables the pane and calls
			// quickFirstEditRepository, Cancel hides the pane, and both return false.
			Response.Write("\r\n\t\t<input type=\"submit\" \r\n\t\t\tid=\"ok_RepositoryTable_new2\" \r\n\t\t\tcHotKey=\"o\" \r\n\t\t\tvalue=\"");
			Response.Write(FB_OK);
			Response.Write("\" \r\n\t\t\tclass=\"dlgButton\" \r\n\t\t\tonclick=\"EditableTableManager.disablePaneForSubmit('RepositoryTable');quickFirstEditRepository(this);return false;\" />&nbsp;\r\n\t\t<input type=\"submit\" \r\n\t\t\tid=\"cancel_RepositoryTable_new2\" \r\n\t\t\tcHotKey=\"c\" \r\n\t\t\tvalue=\"");
			Response.Write(FB_CANCEL);
			Response.Write("\" \r\n\t\t\tclass=\"dlgButton\" \r\n\t\t\tonclick=\"EditableTableManager.hidePane('RepositoryTable');return false;\" />\r\n\t");
			DlgItemEnd();
			Response.Write("\r\n");
		}
    }
}
