using System;
using System.Collections;
using Wasabi.Runtime;
using ObdaLor.DrataRa.Globalization;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Fill routines of columns added to existing tables. A new column already holds its default
	/// (CColumn.Create sets it on every row); these give existing rows the value they should have.
	/// On a new database they run right after the table's own fill routine and leave its rows as
	/// they are.
	/// </summary>
	internal partial class CDispatcher
	{
		/// <summary>
		/// Sets sSet on the rows of sTable whose sColumn holds one of the texts rgtxt, in the
		/// current language or in English.
		/// </summary>
		private static void UpdateWhereText(string sTable, string sSet, string sColumn, CText[] rgtxt)
		{
			ArrayList listValues = new ArrayList();
			CLocalizer lang = LanguageNow();
			foreach (CText txt in rgtxt)
			{
				listValues.Add(txt.In(lang));
				listValues.Add(txt.sEnglish);
			}
			Exec("UPDATE " + sTable + " SET " + sSet + " WHERE " + sColumn + " IN (" + string.Join(", ", (string[])ArrayList.Repeat("?", listValues.Count).ToArray(typeof(string))) + ")",
				new string('S', listValues.Count), listValues.ToArray());
		}

		// -------------------------------------------------------------
		// Category, Status, Priority
		// -------------------------------------------------------------

		/// <summary>The standard categories get their plural names, the others their own name.</summary>
		internal void PopulateCategorySPlural()
		{
			CLocalizer lang = LanguageNow();
			for (int i = 0; i < rgtxtCategory.Length; i++)
			{
				Exec("UPDATE Category SET sPlural = ? WHERE sPlural = '' AND sCategory IN (?, ?)", "SSS", rgtxtCategoryPlural[i].In(lang), rgtxtCategory[i].In(lang), rgtxtCategory[i].sEnglish);
			}
			g.g_SQLRunner.RunSQL("UPDATE Category SET sPlural = sCategory WHERE sPlural = ''");
		}

		/// <summary>Categories keep the order of their keys until one is ordered.</summary>
		internal void PopulateCategoryIOrder()
		{
			if (g.GetCmd("SELECT MAX(iOrder) FROM Category").ExecuteScalarInt32(0) == 0)
			{
				g.g_SQLRunner.RunSQL("UPDATE Category SET iOrder = ixCategory");
			}
		}

		/// <summary>
		/// The built-in icon of each category (CategoryIconType): its own for bug, feature and
		/// inquiry, the schedule item's for schedule items, the bug's for the rest.
		/// </summary>
		internal void PopulateCategoryNCategoryIcon()
		{
			g.g_SQLRunner.RunSQL("UPDATE Category SET nIconType = CASE WHEN fIsScheduleItem = 1 THEN 4 WHEN ixCategory BETWEEN 1 AND 3 THEN ixCategory ELSE 1 END WHERE nIconType = 0 AND ixAttachmentIcon = 0");
		}

		/// <summary>The statuses that stand for finished work (fixed, implemented, responded, completed).</summary>
		internal void PopulateStatusFWorkDone()
		{
			ArrayList list = new ArrayList();
			foreach (CText[] rgtxt in rgrgtxtStatus)
			{
				list.Add(rgtxt[1]);
			}
			UpdateWhereText("Status", "fWorkDone = 1", "sStatus", (CText[])list.ToArray(typeof(CText)));
		}

		internal void PopulateStatusFDuplicate()
		{
			UpdateWhereText("Status", "fDuplicate = 1", "sStatus", new CText[] { txtDuplicate });
		}

		/// <summary>Statuses keep the order of their keys until one is ordered.</summary>
		internal void PopulateStatusIOrder()
		{
			if (g.GetCmd("SELECT MAX(iOrder) FROM Status").ExecuteScalarInt32(0) == 0)
			{
				g.g_SQLRunner.RunSQL("UPDATE Status SET iOrder = ixStatus");
			}
		}

		/// <summary>Priority 3, the least urgent "must fix", is the default unless one is set.</summary>
		internal void SetDefaultPriority()
		{
			if (g.GetCmd("SELECT COUNT(*) FROM Priority WHERE fDefault = 1").ExecuteScalarInt32(0) == 0)
			{
				Exec("UPDATE Priority SET fDefault = 1 WHERE ixPriority = ?", "I", 3);
			}
		}

		/// <summary>
		/// A built-in status that applies to every category (ixCategory -1) becomes one status per
		/// category; cases, filters and the categories' defaults move to the copy of their
		/// category, then the shared status is deleted.
		/// </summary>
		internal void ConvertGlobalStatuses()
		{
			ArrayList listCategory = Rows("SELECT ixCategory FROM Category", "");
			int ixNew, ixFirstNew;
			foreach (object[] rgStatus in Rows("SELECT ixStatus, sStatus, fWorkDone, fResolved, fDuplicate, fDeleted, iOrder FROM Status WHERE ixCategory = -1", ""))
			{
				ixFirstNew = 0;
				foreach (object[] rgCategory in listCategory)
				{
					Exec("INSERT INTO Status (sStatus, ixCategory, fWorkDone, fResolved, fDuplicate, fDeleted, iOrder) VALUES (?, ?, ?, ?, ?, ?, ?)", "SIIIIII",
						rgStatus[1], rgCategory[0], rgStatus[2] ?? 0, rgStatus[3] ?? 0, rgStatus[4] ?? 0, rgStatus[5] ?? 0, rgStatus[6] ?? 0);
					ixNew = MaxIx("Status", "ixStatus");
					if (ixFirstNew == 0)
					{
						ixFirstNew = ixNew;
					}
					Exec("UPDATE Bug SET ixStatus = ? WHERE ixStatus = ? AND ixCategory = ?", "III", ixNew, rgStatus[0], rgCategory[0]);
					Exec("UPDATE Category SET ixStatusDefault = ? WHERE ixStatusDefault = ? AND ixCategory = ?", "III", ixNew, rgStatus[0], rgCategory[0]);
					Exec("UPDATE Category SET ixStatusDefaultActive = ? WHERE ixStatusDefaultActive = ? AND ixCategory = ?", "III", ixNew, rgStatus[0], rgCategory[0]);
				}
				if (ixFirstNew > 0)
				{
					Exec("UPDATE Filter SET ixStatus = ? WHERE ixStatus = ?", "II", ixFirstNew, rgStatus[0]);
					Exec("UPDATE Person SET FILTER_ixStatus = ? WHERE FILTER_ixStatus = ?", "II", ixFirstNew, rgStatus[0]);
					Exec("DELETE FROM Status WHERE ixStatus = ?", "I", rgStatus[0]);
				}
			}
		}

		// -------------------------------------------------------------
		// The built-in names in another language (site configuration)
		// -------------------------------------------------------------

		/// <summary>
		/// Gives the rows of sTable whose sWhereColumn is nWhere and whose sColumn still holds the
		/// English or current name of txt its name in langNew.
		/// </summary>
		private static void Rename(string sTable, string sColumn, CText txt, CLocalizer langNew, string sWhereColumn, int nWhere)
		{
			Exec("UPDATE " + sTable + " SET " + sColumn + " = ? WHERE " + sWhereColumn + " = ? AND " + sColumn + " IN (?, ?, ?)", "SISSS",
				txt.In(langNew), nWhere, txt.sEnglish, txt.In(LanguageOf("en-US")), txt.In(LanguageNow()));
		}

		/// <summary>The standard categories (ixCategory 1 to 4), still named as set up, in sLanguage.</summary>
		internal void UpdateCategory(string sLanguage, string sLocale)
		{
			CLocalizer lang = LanguageOf(sLanguage);
			for (int i = 0; i < rgtxtCategory.Length; i++)
			{
				Rename("Category", "sPlural", rgtxtCategoryPlural[i], lang, "ixCategory", i + 1);
				Rename("Category", "sCategory", rgtxtCategory[i], lang, "ixCategory", i + 1);
			}
		}

		/// <summary>The standard statuses, still named as set up, in sLanguage.</summary>
		internal void UpdateStatus(string sLanguage, string sLocale)
		{
			CLocalizer lang = LanguageOf(sLanguage);
			for (int i = 0; i < rgrgtxtStatus.Length; i++)
			{
				foreach (CText txt in rgrgtxtStatus[i])
				{
					Rename("Status", "sStatus", txt, lang, "ixCategory", i + 1);
				}
			}
		}

		/// <summary>The undecided milestone (ixFixFor 1) in the site's language.</summary>
		internal void UpdateUndecidedFixFor()
		{
			Exec("UPDATE FixFor SET sFixFor = ? WHERE ixFixFor = 1", "S", txtUndecided.In(LanguageNow()));
		}

		/// <summary>The e-mail sorter's areas (nType 1 to 3), still named as set up, in the site's language.</summary>
		internal void UpdateUndecidedAreas()
		{
			for (int nType = 1; nType <= rgtxtSortArea.Length; nType++)
			{
				Rename("Area", "sArea", rgtxtSortArea[nType - 1], LanguageNow(), "nType", nType);
			}
		}

		// -------------------------------------------------------------
		// Discussion groups, posts, revisions
		// -------------------------------------------------------------

		/// <summary>Groups that existed before approval was asked for go on without it.</summary>
		internal void PopulateDiscussGroupFRequireApproval()
		{
			g.g_SQLRunner.RunSQL("UPDATE DiscussGroup SET fRequireApproval = 0");
		}

		/// <summary>Each group sorts undecided posts into the undecided area of its spam area's project.</summary>
		internal void PopulateDiscussGroupIxAreaUndecided()
		{
			int ixArea;
			CCmd cmd;
			foreach (object[] rgRow in Rows("SELECT ixDiscussGroup, ixAreaSpam FROM DiscussGroup WHERE ixAreaUndecided = -1", ""))
			{
				cmd = g.GetCmd("SELECT MIN(a2.ixArea) FROM Area a1 INNER JOIN Area a2 ON a2.ixProject = a1.ixProject WHERE a1.ixArea = ? AND a2.nType = 2 AND a2.fDeleted = 0", "I");
				cmd.SetParam(1, rgRow[1] ?? 0);
				ixArea = cmd.ExecuteScalarInt32(0);
				if (ixArea > 0)
				{
					Exec("UPDATE DiscussGroup SET ixAreaUndecided = ? WHERE ixDiscussGroup = ?", "II", ixArea, rgRow[0]);
				}
			}
		}

		internal void PopulateDiscussGroupSPostHelpHTML()
		{
			FillNull("DiscussGroup", "sPostHelpHTML", "", "S");
		}

		internal void PopulateDiscussTopicUserAgent()
		{
			FillNull("DiscussTopic", "sUserAgent", "Unrecorded", "S");
		}

		/// <summary>The subnet of each post's address: an IPv4 address without its last number.</summary>
		internal void StartBackFillDiscussTopicIPs()
		{
			string sIP;
			foreach (object[] rgRow in Rows("SELECT ixDiscussTopic, sRemoteIP FROM DiscussTopic WHERE sRemoteIP IS NOT NULL AND sRemoteIP <> '0.0.0.0'", ""))
			{
				sIP = Conversion.CStr(rgRow[1]);
				if (sIP.IndexOf('.') > 0)
				{
					Exec("UPDATE DiscussTopic SET sRemoteSubNetIP = ? WHERE ixDiscussTopic = ?", "SI", sIP.Substring(0, sIP.LastIndexOf('.')), rgRow[0]);
				}
			}
		}

		/// <summary>Mail sent through a discussion group takes the address its sender posted from.</summary>
		internal void BackFillDiscussEmailIPs()
		{
			string sMatch = " FROM DiscussTopic WHERE DiscussTopic.sUniqueID = DiscussEmail.sUniqueID AND DiscussTopic.sRemoteIP <> '0.0.0.0'";
			g.g_SQLRunner.RunSQL("UPDATE DiscussEmail SET sRemoteIP = (SELECT MAX(DiscussTopic.sRemoteIP)" + sMatch + ") WHERE sUniqueID <> '' AND EXISTS (SELECT 1" + sMatch + ")");
		}

		/// <summary>Revisions made before addresses were kept have none: the unknown address.</summary>
		internal void BackFillRevisionIPs()
		{
			FillNull("Revision", "sRemoteIP", "0.0.0.0", "S");
		}

		/// <summary>Each revision's strength as CRevision.Strength computes it.</summary>
		internal void StartBackfillRevisionStrength()
		{
			CRevision rev;
			foreach (object[] rgRow in Rows("SELECT ixRevision FROM Revision WHERE dblStrength < 0 ORDER BY ixRevision", ""))
			{
				rev = new CRevision();
				if (rev.Load(Conversion.CLng(rgRow[0])))
				{
					Exec("UPDATE Revision SET dblStrength = ? WHERE ixRevision = ?", "FI", rev.Strength(), rgRow[0]);
				}
			}
		}

		/// <summary>Drafts saved before nRevision was kept cannot be matched to a revision: dropped.</summary>
		internal void ClearDrafts()
		{
			g.g_SQLRunner.RunSQL("DELETE FROM Draft");
		}

		// -------------------------------------------------------------
		// Filters, milestones, holidays, mailboxes, people, schedules, sorter
		// -------------------------------------------------------------

		/// <summary>Filters with no owner were the shared ones.</summary>
		internal void PopulateFilterFGlobal()
		{
			g.g_SQLRunner.RunSQL("UPDATE Filter SET fGlobal = 1 WHERE ixPerson IS NULL OR ixPerson < 1");
		}

		/// <summary>Deleted milestones take no more cases.</summary>
		internal void PopulateFixforInactive()
		{
			g.g_SQLRunner.RunSQL("UPDATE FixFor SET fInactive = 1 WHERE fDeleted = 1");
		}

		/// <summary>A holiday without an end lasts one day.</summary>
		internal void PopulateHolidayDtHolidayEnd()
		{
			g.g_SQLRunner.RunSQL("UPDATE Holiday SET dtHolidayEnd = " + g.GetSqlDATEADD(g.SQL_DAY, 1, "dtHoliday") + " WHERE dtHolidayEnd IS NULL");
		}

		internal void PopulateMailboxFTrialMailbox()
		{
			FillNull("Mailbox", "fTrialMailbox", 0, "I");
		}

		internal void PopulatePersonDtDailyTask()
		{
			FillNull("Person", "dtLastDailyTask", new System.DateTime(2000, 1, 1, 1, 0, 0), "D");
		}

		/// <summary>Schedule maintenance has never run for anyone yet.</summary>
		internal void PopulatePersonDtLastScheduleMaint()
		{
			FillNull("Person", "dtLastScheduleMaint", new System.DateTime(2000, 1, 1), "D");
		}

		internal void PopulatePersonFILTER_sFilterName()
		{
			FillNull("Person", "FILTER_sFilterName", "", "S");
		}

		internal void PopulatePersonsSnippetKey()
		{
			Exec("UPDATE Person SET sSnippetKey = ? WHERE sSnippetKey IS NULL OR sSnippetKey = ''", "S", "`");
		}

		internal void PopulateWorkingScheduleAutoClock()
		{
			FillNull("WorkingSchedule", "fAutoClock", 1, "I");
		}

		internal void PopulateWorkingScheduleLastUpdated()
		{
			FillNull("WorkingSchedule", "dtLastUpdated", Dates.UTCNow(), "D");
		}

		/// <summary>What each person's protected project time leaves for all other projects.</summary>
		internal void PopulateWorkingSchedulenPercentTimeAllOtherProjects()
		{
			g.g_SQLRunner.RunSQL("UPDATE WorkingSchedule SET nPercentTimeAllOtherProjects = 100 - (SELECT COALESCE(SUM(nPercent), 0) FROM ProjectPercentTime WHERE ProjectPercentTime.ixPerson = WorkingSchedule.ixPerson) WHERE ixPerson > 0");
		}

		/// <summary>
		/// The e-mail sorter tells tokens apart by case: on MySQL the column compares as binary.
		/// Other databases keep their collation.
		/// </summary>
		internal void AddTokenCaseSensitivity()
		{
			if (g.g_fMySQL)
			{
				g.g_SQLRunner.RunSQL("ALTER TABLE SorterToken MODIFY sToken varchar(40) BINARY NULL");
			}
		}
	}
}
