using System;
using System.Collections;
using System.Globalization;
using Wasabi.Runtime;
using ObdaLor.DrataRa.Globalization;
using RecordSet = Wasabi.Runtime.ADO.RecordSet;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Fill routines of the tables a new database starts with. They run once every table exists,
	/// in the order the tables were created, so a row of one table may point at a row another
	/// routine adds later by its fixed key: the first rows of Project, Workflow, Template and
	/// FixFor get key 1 (Bug.ixCategory, Project.ixWorkflow and Wiki.ixTemplate default to 1, the
	/// undecided milestone is ixFixFor 1); the administrator is person 2, after the anonymous user.
	/// Names come from the FB_SETUP_ texts of the loaded language, English where it has none.
	/// </summary>
	internal partial class CDispatcher
	{
		// -------------------------------------------------------------
		// Helpers
		// -------------------------------------------------------------

		/// <summary>Runs sSql with the values rgValue (types sTypes, as GetCmd takes them).</summary>
		private static int Exec(string sSql, string sTypes, params object[] rgValue)
		{
			CCmd cmd = g.GetCmd(sSql, sTypes);
			for (int i = 0; i < rgValue.Length; i++)
			{
				cmd.SetParam(i + 1, rgValue[i]);
			}
			return cmd.ExecuteNonQuery();
		}

		/// <summary>The rows of sSql, each as the array of its column values (DBNull as null).</summary>
		private static ArrayList Rows(string sSql, string sTypes, params object[] rgValue)
		{
			ArrayList list = new ArrayList();
			CCmd cmd = g.GetCmd(sSql, sTypes);
			RecordSet rs = null;
			object[] rgRow;
			for (int i = 0; i < rgValue.Length; i++)
			{
				cmd.SetParam(i + 1, rgValue[i]);
			}
			try
			{
				rs = cmd.Execute();
				while (!rs.EOF)
				{
					rgRow = new object[rs.Fields.Count];
					for (int i = 0; i < rgRow.Length; i++)
					{
						rgRow[i] = rs[i].Value is DBNull ? null : rs[i].Value;
					}
					list.Add(rgRow);
					rs.MoveNext();
				}
			}
			finally
			{
				g.CloseRS(ref rs);
			}
			return list;
		}

		private static int MaxIx(string sTable, string sColumn)
		{
			return g.GetCmd("SELECT MAX(" + sColumn + ") FROM " + sTable).ExecuteScalarInt32(0);
		}

		/// <summary>Sets sColumn to value where it is null (a column added with no default).</summary>
		private static void FillNull(string sTable, string sColumn, object value, string sType)
		{
			Exec("UPDATE " + sTable + " SET " + sColumn + " = ? WHERE " + sColumn + " IS NULL", sType, value);
		}

		// ACL.iPermission: 0 none, 1 read-only, 2 read/write, 3 admin.
		private const int iPermissionReadWrite = ACLPermission.Write;
		// The administrator PopulatePerson makes (after the anonymous user, key 1).
		private const int ixPersonAdministrator = 2;

		/// <summary>Whether sTable has a column sColumn: a query that reads none of it succeeds.</summary>
		private static bool ColumnExists(string sTable, string sColumn)
		{
			RecordSet rs = null;
			try
			{
				rs = g.dbGlobal.Execute("SELECT " + sColumn + " FROM " + sTable + " WHERE 0 = 1");
			}
			catch (System.Exception)
			{
				return false;
			}
			g.CloseRS(ref rs);
			return true;
		}

		/// <summary>A text of lang, or sEnglish when that language lacks it.</summary>
		private sealed class CText
		{
			private readonly Func<CLocalizer, string> fx;
			internal readonly string sEnglish;

			internal CText(Func<CLocalizer, string> fx, string sEnglish)
			{
				this.fx = fx;
				this.sEnglish = sEnglish;
			}

			internal string In(CLocalizer lang)
			{
				string s = lang == null ? null : fx(lang);
				return string.IsNullOrEmpty(s) ? sEnglish : s;
			}
		}

		/// <summary>The texts of sLanguage ("en-US"...), English where it has none.</summary>
		private static CLocalizer LanguageOf(string sLanguage)
		{
			CLocalizer lang = new CLocalizer();
			g.InternalLoadLanguageInto(sLanguage, true, lang);
			return lang;
		}

		/// <summary>The texts of the language this request runs in.</summary>
		private static CLocalizer LanguageNow()
		{
			return g.g_lang ?? LanguageOf("en-US");
		}

		// The built-in categories, by ixCategory - 1.
		private static readonly CText[] rgtxtCategory = {
			new CText(l => l.sFB_SETUP_CATEGORY_BUG, "Bug"),
			new CText(l => l.sFB_SETUP_CATEGORY_FEATURE, "Feature"),
			new CText(l => l.sFB_SETUP_CATEGORY_INQUIRY, "Inquiry"),
			new CText(l => l.sFB_SETUP_CATEGORY_SCHEDULE_ITEM, "Schedule Item") };
		private static readonly CText[] rgtxtCategoryPlural = {
			new CText(l => l.sFB_SETUP_CATEGORY_BUGS, "Bugs"),
			new CText(l => l.sFB_SETUP_CATEGORY_FEATURES, "Features"),
			new CText(l => l.sFB_SETUP_CATEGORY_INQUIRIES, "Inquiries"),
			new CText(l => l.sFB_SETUP_CATEGORY_SCHEDULE_ITEMS, "Schedule Items") };

		private static readonly CText txtActive = new CText(l => l.sFB_SETUP_STATUS_ACTIVE, "Active");
		private static readonly CText txtDuplicate = new CText(l => l.sFB_SETUP_STATUS_DUPLICATE, "Resolved (Duplicate)");
		private static readonly CText txtPostponed = new CText(l => l.sFB_SETUP_STATUS_POSTPONED, "Resolved (Postponed)");

		/// <summary>
		/// The built-in statuses of each category (by ixCategory - 1), in display order: first the
		/// active one, then the resolved ones, the first of them being the category's default
		/// resolution and the one that counts as work done.
		/// </summary>
		private static readonly CText[][] rgrgtxtStatus = {
			new CText[] { txtActive, new CText(l => l.sFB_SETUP_STATUS_FIXED, "Resolved (Fixed)"), new CText(l => l.sFB_SETUP_STATUS_NOREPRO, "Resolved (Not Reproducible)"), txtDuplicate, txtPostponed, new CText(l => l.sFB_SETUP_STATUS_WONTFIX, "Resolved (Won't Fix)"), new CText(l => l.sFB_SETUP_STATUS_BYDESIGN, "Resolved (By Design)") },
			new CText[] { txtActive, new CText(l => l.sFB_SETUP_STATUS_IMPLEMENTED, "Resolved (Implemented)"), new CText(l => l.sFB_SETUP_STATUS_WONTIMPLEMENT, "Resolved (Won't Implement)"), new CText(l => l.sFB_SETUP_STATUS_EXISTS, "Resolved (Already Exists)"), txtDuplicate, txtPostponed },
			new CText[] { txtActive, new CText(l => l.sFB_SETUP_STATUS_RESPONDED, "Resolved (Responded)"), new CText(l => l.sFB_SETUP_STATUS_WONTRESPOND, "Resolved (Won't Respond)"), new CText(l => l.sFB_SETUP_STATUS_SPAM, "Resolved (SPAM)"), new CText(l => l.sFB_SETUP_STATUS_WAITING, "Resolved (Waiting For Info)"), txtDuplicate, txtPostponed },
			new CText[] { txtActive, new CText(l => l.sFB_SETUP_STATUS_COMPLETED, "Resolved (Completed)"), new CText(l => l.sFB_SETUP_STATUS_CANCELED, "Resolved (Canceled)") } };

		private static readonly CText txtUndecided = new CText(l => l.sFB_UNDECIDED, "Undecided");

		// The areas of the e-mail sorter by nType - 1 (as CProject.CreateAutoSortAreas names them).
		private static readonly CText[] rgtxtSortArea = {
			new CText(l => l.sFB_INBOX, "Inbox"), txtUndecided, new CText(l => l.sFB_SPAM, "Spam") };

		// -------------------------------------------------------------
		// Tables
		// -------------------------------------------------------------

		/// <summary>
		/// Marks the settings table usable: CSiteConfiguration saves settings only once it can
		/// read fRegistryCleanedFor40, and moves any settings still in the registry into the
		/// table while the flag is off.
		/// </summary>
		internal void PopulateSetting()
		{
			new CSetting().Write("fRegistryCleanedFor40", g.SFromBool(false));
		}

		/// <summary>
		/// The anonymous user (key 1, which the person lists leave out; no password hashes to its
		/// empty one, so it cannot log on), then the first administrator (key 2), primary contact
		/// of the sample project. He logs on with the placeholder address admin@example.com and an
		/// empty password; the main menu then sends him to set his address and password
		/// (pgPrefsAdminErrors).
		/// </summary>
		internal void PopulatePerson()
		{
			CLocalizer lang = LanguageNow();
			string sInsert = "INSERT INTO Person (sFullName, sEmail, sPassword, fAdministrator, fNotify, fDeleted, fVirtual, dtRegistered) VALUES (?, ?, ?, ?, ?, 0, ?, ?)";
			Exec(sInsert, "SSSIIID", new CText(l => l.sFB_ANONYMOUS_USER, "Anonymous User").In(lang), "", "", 0, 0, 1, Dates.UTCNow());
			Exec(sInsert, "SSSIIID", new CText(l => l.sFB_ADMINISTRATOR, "Administrator").In(lang), "admin@example.com", g.EncryptPassword("", "", g.GetUniqueID(g.SaltLength(""))), 1, 1, 0, Dates.UTCNow());
		}

		/// <summary>
		/// The sample project (key 1), owned by the administrator, with the default workflow; all
		/// normal users may read and edit its cases.
		/// </summary>
		internal void PopulateProject()
		{
			int ixProject;
			Exec("INSERT INTO Project (sProject, ixPersonOwner, fDeleted, fInbox, ixWorkflow) VALUES (?, ?, 0, 0, 1)", "SI",
				new CText(l => l.sFB_SETUP_PROJECT_SAMPLE, "Sample Project").In(LanguageNow()), ixPersonAdministrator);
			ixProject = MaxIx("Project", "ixProject");
			Exec("INSERT INTO ACL (ixPerson, ixPermissionGroup, ixDiscussGroup, ixWiki, ixProject, iPermission) VALUES (0, ?, 0, 0, ?, ?)", "III",
				CPermissionGroup.IxHavePermProject, ixProject, iPermissionReadWrite);
		}

		/// <summary>The areas of the sample project (ixProject 1); its primary contact owns them.</summary>
		internal void PopulateArea()
		{
			CLocalizer lang = LanguageNow();
			foreach (CText txt in new CText[] { new CText(l => l.sFB_SETUP_AREA_CODE, "Code"), new CText(l => l.sFB_SETUP_AREA_DOCUMENTATION, "Documentation"), new CText(l => l.sFB_SETUP_AREA_MISC, "Misc"), new CText(l => l.sFB_SETUP_AREA_UI, "User Interface") })
			{
				Exec("INSERT INTO Area (ixProject, ixPersonOwner, sArea, fDeleted, nType, cDoc) VALUES (1, -1, ?, 0, 0, 0)", "S", txt.In(lang));
			}
		}

		/// <summary>The undecided milestone (ixFixFor 1): open to every project, with no date.</summary>
		internal void PopulateFixFor()
		{
			Exec("INSERT INTO FixFor (sFixFor, fDeleted, ixProject, fInactive) VALUES (?, 0, -1, 0)", "S", txtUndecided.In(LanguageNow()));
		}

		/// <summary>
		/// The standard categories: bug (ixCategory 1, the default of new cases), feature,
		/// inquiry and schedule item. Their default statuses are set by PopulateStatus.
		/// </summary>
		internal void PopulateCategory()
		{
			CLocalizer lang = LanguageNow();
			for (int i = 0; i < rgtxtCategory.Length; i++)
			{
				Exec("INSERT INTO Category (sCategory, sPlural, ixStatusDefault, fIsScheduleItem, fDeleted, iOrder, nIconType, ixAttachmentIcon, ixStatusDefaultActive) VALUES (?, ?, 0, ?, 0, ?, ?, 0, 0)", "SSIII",
					rgtxtCategory[i].In(lang), rgtxtCategoryPlural[i].In(lang), i == 3 ? 1 : 0, i + 1, i + 1);
			}
		}

		/// <summary>
		/// The standard statuses of each standard category, and each category's default active
		/// and resolved status.
		/// </summary>
		internal void PopulateStatus()
		{
			CLocalizer lang = LanguageNow();
			CText[] rgtxt;
			int ixCategory;
			for (int i = 0; i < rgrgtxtStatus.Length; i++)
			{
				ixCategory = i + 1;
				rgtxt = rgrgtxtStatus[i];
				for (int j = 0; j < rgtxt.Length; j++)
				{
					Exec("INSERT INTO Status (sStatus, ixCategory, fWorkDone, fResolved, fDuplicate, fDeleted, iOrder) VALUES (?, ?, ?, ?, ?, 0, ?)", "SIIIII",
						rgtxt[j].In(lang), ixCategory, j == 1 ? 1 : 0, j > 0 ? 1 : 0, rgtxt[j] == txtDuplicate ? 1 : 0, j);
					if (j < 2)
					{
						Exec("UPDATE Category SET " + (j == 0 ? "ixStatusDefaultActive" : "ixStatusDefault") + " = ? WHERE ixCategory = ?", "II", MaxIx("Status", "ixStatus"), ixCategory);
					}
				}
			}
		}

		/// <summary>
		/// The seven priorities: 1 to 3 must be fixed, 4 to 6 fixed if there is time, 7 not
		/// fixed. SetDefaultPriority picks the default.
		/// </summary>
		internal void PopulatePriority()
		{
			CLocalizer lang = LanguageNow();
			CText txtMust = new CText(l => l.sFB_SETUP_PRIORITY_MUSTFIX, "Must Fix");
			CText txtIfTime = new CText(l => l.sFB_SETUP_PRIORITY_FIXIFTIME, "Fix If Time");
			CText txtDont = new CText(l => l.sFB_SETUP_PRIORITY_DONTFIX, "Don't Fix");
			for (int ix = 1; ix <= 7; ix++)
			{
				Exec("INSERT INTO Priority (sPriority, fDefault) VALUES (?, 0)", "S", (ix <= 3 ? txtMust : ix <= 6 ? txtIfTime : txtDont).In(lang));
			}
		}

		/// <summary>The default workflow (ixWorkflow 1), the workflow of new projects.</summary>
		internal void PopulateWorkflow()
		{
			Exec("INSERT INTO Workflow (sWorkflow, fDeleted) VALUES (?, 0)", "S", new CText(l => l.sFB_SETUP_DEFAULT_WORKFLOW, "Default Workflow").In(LanguageNow()));
		}

		/// <summary>The default wiki template (ixTemplate 1, the template of new wikis).</summary>
		internal void PopulateTemplate()
		{
			new CTemplate(null).Commit();
		}

		/// <summary>
		/// The site's default grid columns (ixPerson -1), those the list view draws; a person
		/// with no columns of his own is given them (CopyDefaultGlobalsToPerson).
		/// </summary>
		internal void PopulateGridColumn()
		{
			for (int i = 0; i < CListView.rgListViewTypes.Length; i++)
			{
				new CGridColumn().Create(-1, -1, -1, (int)CListView.rgListViewTypes[i], i, 0, true);
			}
		}

		/// <summary>The client or department group every site starts with.</summary>
		internal void PopulatePermissionGroups()
		{
			Exec("INSERT INTO PermissionGroup (sName, sNotes, fDeleted, fCommunity) VALUES (?, ?, 0, 0)", "SS",
				new CText(l => l.sFB_SETUP_GROUPS_INTERNAL, "Internal").In(LanguageNow()), "");
		}

		/// <summary>
		/// A repository for the source-control check-ins recorded before there were repositories
		/// (CVS rows), with the site's diff and log addresses.
		/// </summary>
		internal void PopulateRepository()
		{
			if (g.GetCmd("SELECT COUNT(*) FROM CVS").ExecuteScalarInt32(0) == 0)
			{
				return;
			}
			Exec("INSERT INTO Repository (sName, nType, sDiffURL, sLogURL, sRandomKey, sRepo, fDeleted) VALUES (?, 0, ?, ?, '', '', 0)", "SSS",
				new CText(l => l.sFB_REPOSITORY, "Repository").In(LanguageNow()), g.g_config.sCVSDiff ?? "", g.g_config.sCVSView ?? "");
			Exec("UPDATE CVS SET ixRepository = ? WHERE ixRepository = 0", "I", MaxIx("Repository", "ixRepository"));
		}

		/// <summary>
		/// Every specific culture as a locale; those with a strings file in this assembly are
		/// also offered as languages (sLangFile).
		/// </summary>
		internal void PopulateLanguage()
		{
			ArrayList listFiles = new ArrayList(typeof(CLocalizer).Assembly.GetManifestResourceNames());
			string sCode, sFile;
			foreach (CultureInfo ci in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
			{
				sCode = ci.Name.ToLowerInvariant();
				if (sCode.Length == 0 || sCode.Length > 11)
				{
					continue;
				}
				sFile = "strings." + sCode + ".txt";
				Exec("INSERT INTO FBLanguage (sName, sLCID, sLangFile, sLocaleCode, sGenericLocaleCode) VALUES (?, ?, ?, ?, ?)", "SSSSS",
					Strings.Left(ci.EnglishName, 50), Conversion.CStr(ci.LCID), listFiles.Contains(sFile) ? sFile : null, sCode, Strings.Left(ci.TwoLetterISOLanguageName, 5));
			}
		}

		/// <summary>
		/// All normal users may read and edit each existing project, wiki and discussion group
		/// (ACL is new: before it, everyone could).
		/// </summary>
		internal void PopulateACL()
		{
			foreach (string sSection in new string[] { "Project", "Wiki", "DiscussGroup" })
			{
				foreach (object[] rgRow in Rows("SELECT ix" + sSection + " FROM " + sSection, ""))
				{
					Exec("INSERT INTO ACL (ixPerson, ixPermissionGroup, ixDiscussGroup, ixWiki, ixProject, iPermission) VALUES (0, ?, ?, ?, ?, ?)", "IIIII",
						CPermissionGroup.IxHavePermProject, sSection == "DiscussGroup" ? rgRow[0] : 0, sSection == "Wiki" ? rgRow[0] : 0, sSection == "Project" ? rgRow[0] : 0, iPermissionReadWrite);
				}
			}
		}

		/// <summary>
		/// The attachments of case events from before AttachmentReference, when Attachment still
		/// carried their ixBugEvent.
		/// </summary>
		internal void PopulateAttachmentReference()
		{
			if (!ColumnExists("Attachment", "ixBugEvent"))
			{
				return;
			}
			foreach (object[] rgRow in Rows("SELECT ixAttachment, ixBugEvent FROM Attachment WHERE ixBugEvent > 0", ""))
			{
				Exec("INSERT INTO AttachmentReference (ixAttachment, ixWikiPage, ixTemplate, fLatest, ixBugEvent) VALUES (?, -1, -1, 0, ?)", "II", rgRow[0], rgRow[1]);
			}
		}

		/// <summary>Each person has viewed each case as of the latest event they recorded on it.</summary>
		internal void PopulateBugView()
		{
			g.g_SQLRunner.RunSQL("INSERT INTO BugView (ixPerson, ixBug, ixBugEvent, dt) SELECT ixPerson, ixBug, MAX(ixBugEvent), MAX(dt) FROM BugEvent WHERE ixPerson > 0 GROUP BY ixPerson, ixBug");
		}

		/// <summary>Each person has viewed each wiki page as of the latest revision they made.</summary>
		internal void PopulateWikiPageView()
		{
			g.g_SQLRunner.RunSQL("INSERT INTO WikiPageView (ixPerson, ixWikiPage, ixRevision, dt) SELECT ixPerson, ixWikiPage, MAX(ixRevision), MAX(dt) FROM Revision WHERE ixPerson > 0 AND ixWikiPage > 0 GROUP BY ixPerson, ixWikiPage");
		}

		/// <summary>Each person has viewed each thread as of the latest post they made in it.</summary>
		internal void PopulateDiscussTopicView()
		{
			string sFirst = "(CASE WHEN ixDiscussTopicParent > 0 THEN ixDiscussTopicParent ELSE ixDiscussTopic END)";
			g.g_SQLRunner.RunSQL("INSERT INTO DiscussTopicView (ixPerson, ixDiscussTopicFirst, ixDiscussTopicLast, dt) SELECT ixPerson, " + sFirst + ", MAX(ixDiscussTopic), MAX(dt) FROM DiscussTopic WHERE ixPerson > 0 GROUP BY ixPerson, " + sFirst);
		}

		/// <summary>The words of every case title (TitleWord), for title suggestions.</summary>
		internal void StartBackfillTitleWords()
		{
			FillTitleWords("SELECT ixBug, sTitle FROM Bug", "TitleWord", "ixBug");
		}

		/// <summary>The words of every wiki page headline (WikiTitleWord).</summary>
		internal void StartBackfillWikiTitleWords()
		{
			FillTitleWords("SELECT ixWikiPage, sHeadline FROM WikiPage", "WikiTitleWord", "ixWikiPage");
		}

		/// <summary>
		/// Links each item of sSelect (id, title) to the words of its title, space-separated and
		/// trimmed of punctuation, each kept once in TitleWordWord (at most 30 characters).
		/// </summary>
		private static void FillTitleWords(string sSelect, string sTable, string sIxColumn)
		{
			Hashtable dictWord = new Hashtable(StringComparer.OrdinalIgnoreCase);
			Hashtable setSeen;
			string sWord;
			foreach (object[] rgWord in Rows("SELECT ixWord, sWord FROM TitleWordWord", ""))
			{
				dictWord[Conversion.CStr(rgWord[1])] = rgWord[0];
			}
			foreach (object[] rgRow in Rows(sSelect, ""))
			{
				setSeen = new Hashtable(StringComparer.OrdinalIgnoreCase);
				foreach (string s in Conversion.CStr(rgRow[1] ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
				{
					sWord = Strings.Left(s.Trim(".,;:!?\"'()[]{}<>".ToCharArray()), 30);
					if (sWord.Length == 0 || setSeen.ContainsKey(sWord))
					{
						continue;
					}
					setSeen[sWord] = true;
					if (!dictWord.ContainsKey(sWord))
					{
						Exec("INSERT INTO TitleWordWord (sWord) VALUES (?)", "S", sWord);
						dictWord[sWord] = MaxIx("TitleWordWord", "ixWord");
					}
					Exec("INSERT INTO " + sTable + " (" + sIxColumn + ", ixWord) VALUES (?, ?)", "II", rgRow[0], dictWord[sWord]);
				}
			}
		}

		/// <summary>
		/// One BugEmail row per distinct customer address of the cases ("Name &lt;address&gt;"
		/// gives the name), and each case's ixBugEmail pointing at it.
		/// </summary>
		internal void StartBackfillBugEmail()
		{
			Hashtable dictIx = new Hashtable(StringComparer.OrdinalIgnoreCase);
			string sFull, sEmail, sName;
			foreach (object[] rgRow in Rows("SELECT DISTINCT sCustomerEmail FROM Bug WHERE sCustomerEmail IS NOT NULL AND sCustomerEmail <> ''", ""))
			{
				sFull = Conversion.CStr(rgRow[0]);
				sEmail = g.ExtractEmail(sFull);
				if (Strings.Len(sEmail) == 0)
				{
					continue;
				}
				if (!dictIx.ContainsKey(sEmail))
				{
					sName = sFull.IndexOf('<') > 0 ? sFull.Substring(0, sFull.IndexOf('<')).Trim().Trim('"') : "";
					Exec("INSERT INTO BugEmail (sEmail, sFullName) VALUES (?, ?)", "SS", Strings.Left(sEmail, 255), Strings.Left(sName, 255));
					dictIx[sEmail] = MaxIx("BugEmail", "ixBugEmail");
				}
				Exec("UPDATE Bug SET ixBugEmail = ? WHERE sCustomerEmail = ?", "IS", dictIx[sEmail], sFull);
			}
		}

		/// <summary>The links between cases that the case events mention ("case 12").</summary>
		internal void StartBackfillBugRelation()
		{
			foreach (object[] rgRow in Rows("SELECT ixBug, s FROM BugEvent WHERE s IS NOT NULL ORDER BY ixBugEvent", ""))
			{
				CBugRelationList.AddBugRelations(Conversion.CLng(rgRow[0]), Conversion.CStr(rgRow[1]));
			}
		}
	}
}
