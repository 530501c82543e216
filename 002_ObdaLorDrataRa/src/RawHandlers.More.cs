using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;

namespace ObdaLor.DrataRa
{
	// The Raw handlers of setting up passwords and LDAP, copying people, repositories, importing
	// mail, tags and the SourceSafe views, and the mail permission CanSendEmail memoizes.
	internal partial class __Global : GlobalBase
	{
		// -------------------------------------------------------------
		// Passwords and LDAP (RawpreConfigure sends the admin here)
		// -------------------------------------------------------------

		/// <summary>
		/// Turns log on with passwords on, once the admin has given himself one, so that he is not
		/// locked out.
		/// </summary>
		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpreSetupPasswords()
		{
			CPerson me = GetMe();

			pg = Request["pgBack"];
			if (Request["OK"] == FB_CANCEL)
			{
				return;
			}
			if (!me.SetPassword(Request["sPassword1"], Request["sPassword2"]))
			{
				pg = "pgSetupPasswords";
				return;
			}
			me.Commit();
			g_config.fPasswordEnable = true;
			g_config.Commit();
		}

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpgSetupPasswords()
		{
			Response.Write("<form method=\"post\" action=\"default.asp\">");
			Response.Write(ProtectedFormPre("preSetupPasswords"));
			Response.Write("<input type=\"hidden\" name=\"pgBack\" value=\"pgSiteConfigure\" />");
			DlgBegin(FB_SET_PASSWORD_TITLE);
			PasswordPrompt(GetMe(), true, errPassword);
			DlgOKCancel();
			DlgEnd();
			Response.Write("</form>");
		}

		/// <summary>
		/// Tries the new LDAP settings with the admin's own directory name and password and, when
		/// the directory knows him, ties his account to that name, so he can still log on.
		/// </summary>
		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpreSetupLDAP()
		{
			CPerson me = GetMe();
			string sPerson = Strings.Trim(Request["sPerson"] ?? "");

			pg = Request["pgBack"];
			if (Request["OK"] == FB_CANCEL)
			{
				return;
			}
			if (sPerson.Length == 0 || FindLdap(sPerson, Request["sPassword"], sPerson, CLdapSettings.GetCurrentSettings()) == null)
			{
				errPassword = FB_BAD_PASSWORD;
				pg = "pgSetupLDAP";
				return;
			}
			me.sLDAPUid = GetDomainUser(sPerson);
			me.Commit();
		}

		[CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
		internal void RawpgSetupLDAP()
		{
			Response.Write("<form method=\"post\" action=\"default.asp\">");
			Response.Write(ProtectedFormPre("preSetupLDAP"));
			Response.Write("<input type=\"hidden\" name=\"pgBack\" value=\"pgSiteConfigure\" />");
			DlgBegin(FB_LDAP);
			DlgItemBegin(FB_LDAP_ENTER_USER_ATTRIBUTE);
			Response.Write("<input type=\"text\" name=\"sPerson\" size=\"40\" class=\"dlgText " + DlgEditClass(errPassword) + "\" value=\"" + UnicodeClean(Request["sPerson"]) + "\" />");
			DlgItemEnd();
			DlgItemBegin(FB_PASSWORD);
			Response.Write("<input type=\"password\" name=\"sPassword\" size=\"40\" class=\"dlgText\" value=\"\" />");
			DlgEditError(errPassword);
			DlgItemEnd();
			DlgOKCancel();
			DlgEnd();
			Response.Write("</form>");
		}

		/// <summary>
		/// Makes the account of directory user sPerson, found with the admin's own directory name
		/// and password (sLDAPUser, sLDAPPassword).
		/// </summary>
		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpreCreateFromLDAP()
		{
			pg = Request["pgBack"];
			if (Request["OK"] == FB_CANCEL)
			{
				return;
			}
			if (FindCreateLDAP(Request["sLDAPUser"], Request["sLDAPPassword"], Strings.Trim(Request["sPerson"] ?? ""), true) == 0)
			{
				errName = FB_NO_MATCHING_NAME_OR_EMAIL;
				pg = "pgCreateAccountErrors";
			}
		}

		// -------------------------------------------------------------
		// Copying a person (ClonePersonForm)
		// -------------------------------------------------------------

		/// <summary>
		/// Makes one account for each line of sNewUserArea ("Full Name &lt;address&gt;" or an
		/// address) like person ixPerson: its kind, preferences, groups and section permissions.
		/// Each gets a mail to choose its password. The form comes back with the errors of the
		/// first line that fails.
		/// </summary>
		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpreClonePerson()
		{
			CPerson template = new CPerson();
			CPerson person;
			CPermissionGroup groups;
			System.Net.Mail.MailAddress address;

			pg = Request["pgBack"];
			if (Request["OK"] == FB_CANCEL || Conversion.CStr(DbSession()["personTimeStamp"]) == Request["persontimestamp"])
			{
				return;
			}
			DbSession()["personTimeStamp"] = Request["persontimestamp"];
			if (!template.Load(IntRequest("ixPerson")))
			{
				return;
			}
			foreach (string sLine in Strings.Split(Strings.Replace(Request["sNewUserArea"] ?? "", "\r", ""), "\n"))
			{
				if (Strings.Trim(sLine).Length == 0)
				{
					continue;
				}
				try
				{
					address = new System.Net.Mail.MailAddress(Strings.Trim(sLine));
				}
				catch (System.FormatException)
				{
					errEmail = FB_NO_EMAIL_ADDRESS;
					pg = "pgClonePerson";
					return;
				}
				person = new CPerson();
				person.sFullName = address.DisplayName.Length > 0 ? address.DisplayName : address.User;
				person.sEmail = address.Address;
				person.fAdministrator = template.fAdministrator;
				person.sLanguage = template.sLanguage;
				person.sLocale = template.sLocale;
				person.sTimeZoneKey = template.sTimeZoneKey;
				person.sSnippetKey = template.sSnippetKey;
				person.fNotify = template.fNotify;
				person.fMostRecentEventFirst = template.fMostRecentEventFirst;
				person.fEscalationReport = template.fEscalationReport;
				if (!person.Modify(-1, true, template.fVirtual, template.fCommunity))
				{
					pg = "pgClonePerson";
					return;
				}
				groups = UI.CPersonEditor.GetPermissionGroupList(template.ixPerson);
				while (groups.MoveNext())
				{
					CPermissionGroup.AddMembersToPermissionGroup(groups.ixPermissionGroup, new int[] { person.ixPerson });
				}
				GetPermissionManager().CloneSectionIdsForPerson(template.ixPerson, person.ixPerson);
				if (!person.fVirtual)
				{
					SendForgotPasswordEmail(person.ixPerson);
				}
			}
		}

		// -------------------------------------------------------------
		// Repositories (the editable RepositoryTable of DoListRepositories)
		// -------------------------------------------------------------

		/// <summary>
		/// Names and kinds a new repository; the list then comes back with its id as idEditableRow,
		/// for the first edit pane.
		/// </summary>
		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpreNewRepository()
		{
			CRepository repo = new CRepository();

			if (Request["OK"] == FB_CANCEL || !RepositoryFromRequest(repo))
			{
				return;
			}
			repo.nType = IntRequest("nType") == int.MinValue ? 0 : IntRequest("nType");
			repo.Commit();
			idEditableRow = repo.ixRepository;
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpreEditRepository()
		{
			CRepository repo = new CRepository(IntRequest("ixRepository"));

			if (Request["OK"] == FB_CANCEL || !repo.fLoaded || !RepositoryFromRequest(repo))
			{
				return;
			}
			repo.sDiffURL = Strings.Left(Strings.Trim(Request["sDiffURL"] ?? ""), 240);
			repo.sLogURL = Strings.Left(Strings.Trim(Request["sLogURL"] ?? ""), 240);
			repo.Commit();
		}

		/// <summary>
		/// The name of the repository form; false (errGlobal) when it is blank.
		/// </summary>
		internal bool RepositoryFromRequest(CRepository repo)
		{
			repo.sName = Strings.Trim(Request["sName"] ?? "");
			if (repo.sName.Length == 0)
			{
				errGlobal = FB_ENTER_NAME;
				return false;
			}
			return true;
		}

		/// <summary>
		/// The diff and log links the first edit pane chose for the repository's kind (see
		/// RepositoryFirstEditContent): built from a base address, or typed for an unknown kind.
		/// </summary>
		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpreFirstEditRepository()
		{
			CRepository repo = new CRepository(IntRequest("ixRepository"));
			int nLinks;
			bool fOk = true;

			if (Request["OK"] == FB_CANCEL || !repo.fLoaded)
			{
				return;
			}
			switch (repo.Type)
			{
				case RepositoryType.Unknown:
					repo.sDiffURL = Strings.Left(Strings.Trim(Request["sDiffURL"] ?? ""), 240);
					repo.sLogURL = Strings.Left(Strings.Trim(Request["sLogURL"] ?? ""), 240);
					break;
				case RepositoryType.SVN:
					nLinks = IntRequest("nSVNLinks");
					if (nLinks == 1 || nLinks == 2)
					{
						fOk = repo.AutoSetDiffLogURLs(Strings.Trim(Request["sBasePath_" + nLinks] ?? ""), ref errServer, nLinks, Strings.Trim(Request["sWebSVNRepoName"] ?? ""));
					}
					break;
				case RepositoryType.VSS:
					nLinks = IntRequest("nVSSLinks");
					if (nLinks == 1 || nLinks == 2)
					{
						fOk = repo.AutoSetDiffLogURLs(Strings.Trim(Request["sBasePath"] ?? ""), ref errServer, null, null, nLinks);
					}
					break;
				default:
					if (BoolRequest("fLinksEnabled"))
					{
						fOk = repo.AutoSetDiffLogURLs(Strings.Trim(Request["sBasePath"] ?? ""), ref errServer);
					}
					break;
			}
			if (fOk)
			{
				repo.Commit();
			}
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpreDeleteRepository()
		{
			CRepository repo = new CRepository(IntRequest("ixRepository"));

			if (Request["OK"] != FB_CANCEL && Request["OK"] != FB_NO && repo.fLoaded)
			{
				repo.Delete();
			}
		}

		/// <summary>
		/// The repositories as an edit leaves them: ala carte the table (or the errors), else the
		/// page, whose panes do the new, edit and delete.
		/// </summary>
		internal void ShowRepositoriesAfterEdit()
		{
			if (fAlaCarte)
			{
				RawpgAlaCarteRepositoryList();
			}
			else
			{
				RawpgRepositories();
			}
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgNewRepository()
		{
			ShowRepositoriesAfterEdit();
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgEditRepository()
		{
			ShowRepositoriesAfterEdit();
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgDeleteRepository()
		{
			ShowRepositoriesAfterEdit();
		}

		// -------------------------------------------------------------
		// Importing mail into cases, as a mailbox takes it (CHeartbeatTask.TakeMessage)
		// -------------------------------------------------------------

		/// <summary>
		/// Takes message sMessage (its source) into mailbox ixMailbox; with none, the form.
		/// </summary>
		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgImportTestMail()
		{
			ImportMail("sMessage", false);
		}

		/// <summary>
		/// Takes each message of the mbox text sMbox into mailbox ixMailbox; with none, the form.
		/// </summary>
		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgImportMbox()
		{
			ImportMail("sMbox", true);
		}

		internal void ImportMail(string sField, bool fMbox)
		{
			CMailbox mailbox = new CMailbox();
			string sText = Request[sField] ?? "";
			string[] rgsMessages;
			int c = 0;

			if (sText.Length == 0 || !mailbox.Load(IntRequest("ixMailbox")))
			{
				Response.Write("<form method=\"post\" action=\"default.asp\"><input type=\"hidden\" name=\"pg\" value=\"" + UnicodeClean(pg) + "\" />");
				DlgBegin(FB_MAILBOX);
				DlgItemBegin(FB_MAILBOX);
				Response.Write("<input type=\"text\" name=\"ixMailbox\" size=\"6\" class=\"dlgText\" />");
				DlgItemEnd();
				DlgItemBegin("");
				Response.Write("<textarea name=\"" + sField + "\" rows=\"20\" cols=\"80\" class=\"dlg\"></textarea>");
				DlgItemEnd();
				DlgOKCancel();
				DlgEnd();
				Response.Write("</form>");
				return;
			}
			sText = System.Text.RegularExpressions.Regex.Replace(sText, "\r?\n", "\r\n");
			rgsMessages = fMbox ? SplitMbox(sText) : new string[] { sText };
			foreach (string sRaw in rgsMessages)
			{
				CHeartbeatTask.TakeMessage(mailbox, sRaw);
				c++;
			}
			Response.Write("<p>" + c + "</p>");
		}

		/// <summary>
		/// The messages of an mbox: each starts at a line "From ..." (dropped); "&gt;From " lines
		/// inside a message lose their quoting "&gt;".
		/// </summary>
		internal static string[] SplitMbox(string sMbox)
		{
			System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
			System.Text.StringBuilder sb = null;

			foreach (string sLine in sMbox.Split(new string[] { "\r\n" }, System.StringSplitOptions.None))
			{
				if (sLine.StartsWith("From "))
				{
					if (sb != null)
					{
						list.Add(sb.ToString());
					}
					sb = new System.Text.StringBuilder();
					continue;
				}
				if (sb != null)
				{
					sb.Append(System.Text.RegularExpressions.Regex.IsMatch(sLine, "^>+From ") ? sLine.Substring(1) : sLine).Append("\r\n");
				}
			}
			if (sb != null)
			{
				list.Add(sb.ToString());
			}
			return list.ToArray();
		}

		/// <summary>
		/// The other addresses mail event ixBugEvent went to (its To and Cc); ala carte as sHTML.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgAlsoSentList()
		{
			CBugEvent bugEvent = new CBugEvent();
			string sHTML = "";

			if (bugEvent.Load(IntRequest("ixBugEvent")) && bugEvent.CanRead(null) && bugEvent.ParseEmail())
			{
				sHTML = FB_ALSO_SENT + ": " + UnicodeClean(Strings.Trim(bugEvent.sTo + (Strings.Len(bugEvent.sCC) > 0 ? ", " + bugEvent.sCC : "")));
			}
			if (fAlaCarte)
			{
				AlaCarteStart();
				XMLElement("sHTML", sHTML);
				AlaCarteStop();
			}
			else
			{
				Response.Write(sHTML);
			}
		}

		// -------------------------------------------------------------
		// Tags
		// -------------------------------------------------------------

		/// <summary>
		/// The tags of the cases the user can see, each with its count and a link to its history.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgTagReport()
		{
			CSelectQuery query = new CSelectQuery("Tag");
			RecordSet rs;

			query.AddSelect("Tag.ixTag, Tag.sTag, COUNT(*) AS c");
			query.AddInnerJoin("TagAssociation", "TagAssociation.ixTag = Tag.ixTag");
			query.AddInnerJoin("Bug", "Bug.ixBug = TagAssociation.ixBug");
			query.AddWhere("Bug.ixProject IN (" + SQLUsersProjects(UAP.CanSeeProject) + ")");
			query.AddGroupBy("Tag.ixTag, Tag.sTag");
			query.AddOrderBy("Tag.sTag");
			rs = query.GetCommand().Execute();
			Response.Write("<p class=\"headline\">" + FB_TAGS + "</p><table class=\"biglist\" cellspacing=\"0\"><tbody>");
			if (rs.EOF)
			{
				EmptyRow(2);
			}
			for (; !rs.EOF; rs.MoveNext())
			{
				Response.Write("<tr " + ZebraClass() + "><td><a href=\"default.asp?pg=pgTagHistory&amp;ixTag=" + NullToZero(rs["ixTag"]) + "\">" + UnicodeClean(NullToBlank(rs["sTag"])) + "</a></td><td>" + NullToZero(rs["c"]) + "</td></tr>");
			}
			CloseRS(ref rs);
			Response.Write("</tbody></table>");
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgAlaCarteTagReport()
		{
			AlaCarteStart();
			XMLCDataStart("sHTML");
			RawpgTagReport();
			XMLCDataStop("sHTML");
			AlaCarteStop();
		}

		/// <summary>
		/// When tag ixTag was added to or removed from the cases and wiki pages, newest first.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgTagHistory()
		{
			CTag tag = new CTag();
			RecordSet rs;
			bool fBug;

			if (!tag.Load(IntRequest("ixTag")))
			{
				BugError(FB_INVALID_URL);
				return;
			}
			rs = TagHistoryQuery(tag.ixTag, true).GetCommand().Execute();
			Response.Write("<p class=\"headline\">" + Swap1(FB_TAG_HISTORY_FOR, UnicodeClean(tag.sTag)) + "</p><table class=\"biglist\" cellspacing=\"0\"><tbody>");
			for (; !rs.EOF; rs.MoveNext())
			{
				fBug = NullToZero(rs["ixBug"]) > 0;
				Response.Write("<tr " + ZebraClass() + "><td>" + CTZsDateFromUTC(Conversion.CDate(fBug ? rs["dtBug"].Value : rs["dtWP"].Value)) + "</td><td>");
				Response.Write(UnicodeClean(NullToBlank(fBug ? rs["sNameBug"] : rs["sNameWP"])) + "</td><td>");
				Response.Write(Swap2(NullToZero(rs["fAdded"]) == 1 ? FB_ADDED_TAG_TO : FB_REMOVED_TAG_FROM, "'" + UnicodeClean(tag.sTag) + "'", fBug
					? "<a href=\"default.asp?" + NullToZero(rs["ixBug"]) + "\">" + FB_CASE + " " + NullToZero(rs["ixBug"]) + ": " + UnicodeClean(NullToBlank(rs["sBugTitle"])) + "</a>"
					: "<a href=\"default.asp?W" + NullToZero(rs["ixWikiPage"]) + "\">" + FB_ARTICLE + ": " + UnicodeClean(NullToBlank(rs["sWPHeadline"])) + "</a>"));
				Response.Write("</td></tr>");
			}
			CloseRS(ref rs);
			Response.Write("</tbody></table>");
		}

		/// <summary>
		/// The events of tag ixTag on the cases and wiki pages the user can read: fAdded, ixBug,
		/// sBugTitle, sNameBug, dtBug of a case event, ixWikiPage, sWPHeadline, sNameWP, dtWP of a
		/// page revision; in the order they happened, or newest first when fNewestFirst.
		/// </summary>
		internal CSelectQuery TagHistoryQuery(int ixTag, bool fNewestFirst = false)
		{
			CSelectQuery query = new CSelectQuery("TagEvent");

			query.AddSelect("TagEvent.fAdded, BugEvent.ixBug, Bug.sTitle AS sBugTitle, PersonBug.sFullName AS sNameBug, BugEvent.dt AS dtBug");
			query.AddSelect("Revision.ixWikiPage, WikiPage.sHeadline AS sWPHeadline, PersonWP.sFullName AS sNameWP, Revision.dt AS dtWP");
			query.AddLeftJoin("BugEvent", "BugEvent.ixBugEvent = TagEvent.ixBugEvent");
			query.AddLeftJoin("Bug", "Bug.ixBug = BugEvent.ixBug");
			query.AddLeftJoin("Person", "PersonBug.ixPerson = BugEvent.ixPerson", "PersonBug");
			query.AddLeftJoin("Revision", "Revision.ixRevision = TagEvent.ixRevision");
			query.AddLeftJoin("WikiPage", "WikiPage.ixWikiPage = Revision.ixWikiPage");
			query.AddLeftJoin("Person", "PersonWP.ixPerson = Revision.ixPerson", "PersonWP");
			query.AddWhere("TagEvent.ixTag = @ixTag");
			query.SetParamInt("ixTag", ixTag);
			query.AddWhere("(Bug.ixProject IN (" + SQLUsersProjects(UAP.CanSeeProject) + ") OR WikiPage.ixWiki IN (" + SQLUsersWikis(ACLPermission.Read) + "))");
			query.AddOrderBy(fNewestFirst ? "TagEvent.ixTagEvent DESC" : "TagEvent.ixTagEvent");
			return query;
		}

		// -------------------------------------------------------------
		// SourceSafe views: SourceSafe is not to be had, so its links end where invalid source
		// control links do.
		// -------------------------------------------------------------

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgShowVSSFileDiff()
		{
			RawpgInvalidSourceControl();
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgShowVSSFileHist()
		{
			RawpgInvalidSourceControl();
		}

		// -------------------------------------------------------------
		// Mail permission (memoized by CanSendEmail, cleared with the mailboxes)
		// -------------------------------------------------------------

		/// <summary>
		/// Whether the user can send mail from a case: some mailbox of a project he can write to
		/// sends it.
		/// </summary>
		[UseAlias, CodeGenerator("memoizable", "Mailbox")]
		internal bool RawCanSendEmail()
		{
			return new CMailboxList().CountSendable() > 0;
		}
	}
}
