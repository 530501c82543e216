/*
 * Runs the site's daily housekeeping. PerformTask first mails escalation reports when DrataRa is
 * enabled; each person is gated by their own dtLastDailyTask. Once 86400 seconds have passed since
 * the site-wide dtLastDailyTask setting, it runs the rest: batched spam and inquiry deletion,
 * token purging, file, cache, wiki, index and session cleanup, a disk check, logon-counter resets,
 * stamping the setting, ship-date calculation, plugin updates and plugin daily tasks. Both
 * deletion methods share GetDeletionEligibleString. It caps each batch at
 * g_config.cMaxEmailToDelete and feeds the eligible count to AdjustMaxEmailConstant, which moves
 * that cap for the next batch.
 */
using Wasabi.Runtime;
using System;
using System.Collections;
using System.Text;
namespace ObdaLor.DrataRa
{
  using DateTime = System.DateTime;
  /// <summary>
  /// Keeps no fields of its own; every step reads and writes through the shared __Global.__Current
  /// context and the database.
  /// </summary>
  internal class CDailyTask
{

		#region "Methods"

		internal CDailyTask()		{
		}

 		/// <summary>
 		/// sError is assigned only when escalation mailing or token purging throws, and a purge
 		/// failure replaces an earlier mailing message. Steps without their own catch let
 		/// exceptions propagate, which stops every later step, including the setting write.
 		/// </summary>
 		public void PerformTask(ref string sError, string sURL)
    {
      CSetting oSetting = null;
      DateTime dt = default(DateTime);
      int i = 0;
      CPurger oPurger = null;

      //check for email from escalation report
      if (__Global.__Current.Apps().DrataRa.IsEnabled())
      {
        try
        {
          // Runs on every call, before the 24-hour check, because EscalationPeople already skips
          // anyone whose own dtLastDailyTask is under a day old.
          MailEscalationReport();
        }
        catch (System.Exception exc)
        {
          sError = "Problem mailing escalation report: " + exc.Message;
        }
      }

      //load setting object
      oSetting = new CSetting();

      //check to see if 24 hours have elapsed
      dt = oSetting.ReadDateDef("dtLastDailyTask", Dates.DateAdd("d", -1d, Dates.UTCNow()));

      long lSecondsElapsed = Dates.DateDiff("s", dt, Dates.UTCNow(), null, null);
      // The daily work runs once at least 86400 seconds (24 hours) have passed since
      // dtLastDailyTask. When the setting is missing, it defaults to exactly one day ago, which
      // reaches 86400. The first run therefore goes ahead at once.
      if (lSecondsElapsed >= 86400L)
      {

        //delete some SPAM
        i = 0;
        // DeleteSPAM is evaluated before i < 10, so it is still called when i reaches 10. While it
        // keeps returning true, it runs 11 times: i goes 0 to 10, and the eleventh result ends the
        // loop.
        while (DeleteSPAM() && i < 10)
        {
          i++;
        }

        //delete some old inquiries
        i = 0;
        // Same batching as the spam loop: each DeleteInquiries call removes at most
        // cMaxEmailToDelete cases, and it is called at most 11 times per day.
        while (DeleteInquiries() && i < 10)
        {
          i++;
        }

        try
        {

          //delete old tokens
          oPurger = new CPurger();
          // A purge failure is recorded in sError and the remaining daily steps still run.
          oPurger.Purge();

        }
        catch (System.Exception exc)
        {
          sError = "Problem purging tokens: " + exc.Message;
        }

        //clean up bad screenshots
        CleanUpScreenshots();

        //clean up community users
        CleanUpCommunityUsers();

        //clean fragment cache
        CleanUpFragmentCache();

        //clean up some wiki pages
        CleanUpWikiPages();

        //delete unindexed entities
        CleanupUnindexed();

        //delete expired sessions
        CDbSession.DeleteExpired();

        //check for low disk
        CheckDiskSpace();

        //reset failed logon attempts
        ResetFailedAttempts();

        //update setting dtLastDailyTask
        oSetting.WriteDate("dtLastDailyTask", __Global.__Current.GetSiteDailyTaskDate());

        //calculate ship dates
        CalculateShipDates();

        //check for updates
        if (oSetting.ReadBoolDef("fCheckForUpdates", __Global.__Current.SFromBool(true)))
        {
          // fCheckForUpdates defaults to true when absent. The site dtLastDailyTask has already
          // been written above, so a failure here or in the plugin tasks still counts the day as
          // done.
          CPlugin.UpdateFromRepo();
        }

        //plugin tasks
        PluginDailyTasks();
      }
    }

    /// <summary>
    /// Runs DailyTask on every cached plugin registered for IPluginDailyTask. It skips a plugin
    /// only when neither DrataRa nor an app enabling that plugin is active.
    /// </summary>
    private void PluginDailyTasks()
    {
      CPlugin[] rgplugin = null;
      CPlugin plugin = null;
      IEnumerator enum0 = null;
      ObdaLor.DrataRa.Plugins.Interfaces.IPluginDailyTask idailytask = null;

      // The lookup is by interface name string, so the cast below depends on the cache returning
      // only plugins that implement IPluginDailyTask.
      rgplugin = __Global.__Current.PluginCache().PluginsForInterface("IPluginDailyTask");

      enum0 = rgplugin.GetEnumerator();
      while (enum0.MoveNext())
      {
        plugin = (CPlugin)enum0.Current;


        //This code makes sure plugin events are not fired if
        //neither DrataRa nor the plugin are activated
        if (__Global.__Current.Apps().DrataRa.IsEnabled() || __Global.__Current.Apps().IsPluginEnabledByApp(plugin))
        {
          idailytask = (ObdaLor.DrataRa.Plugins.Interfaces.IPluginDailyTask)plugin.Instance;
          try
          {
            idailytask.DailyTask();
          }
          catch (System.Exception exc)
          {
            // The exception is recorded against the plugin and the loop continues, so one failing
            // plugin does not stop the others.
            UI.PluginErrors.Add(exc, plugin);
          }
        }
      }

    }

		/// <summary>
		/// Builds a list of project ids, then each project's active fix-fors with their dates in
		/// two parallel arrays, then all priority ids. It then commits one CShipDate per fix-for
		/// and priority pair; for example, 3 active fix-fors and 4 priorities give 12 commits.
		/// </summary>
		internal void CalculateShipDates()
		{
			CProjectList oProjectList = null;
			Wasabi.Runtime.ADO.RecordSet rs = null;
			CPriorityList oPriorityList = null;
			int[] rgixFixFor = null;
			DateTime[] rgdt = null;
			int i = 0;
			int[] rgixProject = null;
			int ixProject = 0;
			IEnumerator enum0 = null;
			Wasabi.Runtime.ADO.RecordSet rsFix = null;
			Wasabi.Runtime.ADO.RecordSet rsPriority = null;
			var rgixPriority = new int[] {};
			int ixFixFor = 0;
			DateTime dt = default(DateTime);
			int ix = 0;
			int lower = 0;
			int upper = 0;
			int step = 0;
			IEnumerator enum1 = null;
			int ixPriority = 0;
			CShipDate oShipDate = null;

			//get look up tables for sets of Projects, FixFors, and Priorities
			oProjectList = new CProjectList();
			rs = oProjectList.ListNow();
			oPriorityList = new CPriorityList();

			rgixFixFor = new int[] {};
			rgdt = new DateTime[] {};

      // Slot 0 holds -1, so the fix-for loop below also calls CFixForList.ListNow(-1) before the
      // real project ids.
      rgixProject = new int[] { -1 };
			while (!rs.EOF)
			{
				// Grows the array by one per row; after the -1 seed UBound is 0, so the first
				// project lands at index 1.
				i = Information.UBound(rgixProject) + 1;
				Array.Resize<int>(ref rgixProject, i + 1);
				rgixProject[i] = (int)rs["ixProject"].Value;
				rs.MoveNext();
			}

			__Global.__Current.CloseRS(ref rs);

			enum0 = rgixProject.GetEnumerator();
			while (enum0.MoveNext())
			{
				ixProject = (int)enum0.Current;
				rsFix = CFixForList.ListNow(ixProject);
				while (!rsFix.EOF)
				{
					// NullToZero makes a null fInactive count as active, so such fix-fors are
					// included.
					if (!(1 == __Global.__Current.NullToZero(rsFix["fInactive"])))
					{
						// rgixFixFor and rgdt are resized to the same index together, keeping
						// rgdt[ix] paired with rgixFixFor[ix] for the commit loop.
						i = Information.UBound(rgixFixFor) + 1;
						Array.Resize<int>(ref rgixFixFor, i + 1);
						rgixFixFor[i] = (int)rsFix["ixFixFor"].Value;
						Array.Resize<DateTime>(ref rgdt, i + 1);
						rgdt[i] = __Global.__Current.NullToInvalidDate(rsFix["dt"]);
					}
					rsFix.MoveNext();
				}

				__Global.__Current.CloseRS(ref rsFix);
			}

			rsPriority = oPriorityList.ListNow();
			rgixPriority = new int[] {};
			while (!rsPriority.EOF)
			{
				// On the empty array UBound is -1, so the first resize gives length 1 and the id
				// is written at the new upper bound, index 0.
				Array.Resize<int>(ref rgixPriority, 1 + (Information.UBound(rgixPriority) + 1));
				rgixPriority[Information.UBound(rgixPriority)] = (int)rsPriority["ixPriority"].Value;
				rsPriority.MoveNext();
			}

			__Global.__Current.CloseRS(ref rsPriority);

			//save a time stamp to use 
			dt = Dates.UTCNow();

			//for each fix calculate the counts for each priority
			lower = Information.LBound(rgixFixFor);
			// With no active fix-fors, upper is -1 and lower 0, so the loop body never runs.
			upper = Information.UBound(rgixFixFor);
			step = 1;
			ix = lower;
			for (; !(ix > upper); ix += step)
			{
				ixFixFor = rgixFixFor[ix];
				enum1 = rgixPriority.GetEnumerator();
				while (enum1.MoveNext())
				{
					ixPriority = (int)enum1.Current;
					// rgdt[ix] is the fix-for's own date, from NullToInvalidDate when the column
					// was null.
					oShipDate = new CShipDate(ixFixFor, ixPriority, dt, rgdt[ix]);
					oShipDate.Commit();
				}
			}

		}

    /// <summary>
    /// Tries two WHERE clauses in turn. For each, it selects candidate mailbox cases that were
    /// never replied to or forwarded and takes one capped batch. It then deletes their BugEvent,
    /// Bug and Prediction rows, returning true if either clause deleted anything.
    /// </summary>
    private bool DeleteSPAM()
    {

      CAreaList oAreaList = null;
      string sAreaWhere = null;
      string sInactiveAreaWhere = null;
      string[] rgsWhereClauses = null;
      IEnumerator enum0 = null;
      string sWhere = null;
      CCmd cmd = null;
      string sDeletionEligible = null;

      bool fSomeDeleted = false;

      fSomeDeleted = false;
      oAreaList = new CAreaList();

      // The first clause matches cases in the areas from GetRgIxSpamArea once dtOpened plus the
      // mailbox's nDeleteSPAM days is earlier than the parameter. The second matches closed cases
      // with the listed category and status, measured from dtClosed. For example, with nDeleteSPAM
      // = 7 a case opened on day 1 qualifies once the midnight parameter is after day 8.
      sAreaWhere = " Bug.ixArea IN (" + Strings.Join(oAreaList.GetRgIxSpamArea(), ",") + ") AND ? > " + __Global.__Current.GetSqlDATEADD(__Global.__Current.SQL_DAY, "Mailbox.nDeleteSPAM", "Bug.dtOpened");
      sInactiveAreaWhere = " Bug.fOpen = 0 AND Bug.ixCategory = 3 AND Bug.ixStatus = 13 AND ? >" + __Global.__Current.GetSqlDATEADD(__Global.__Current.SQL_DAY, "Mailbox.nDeleteSPAM", "Bug.dtClosed");
      rgsWhereClauses = new[] { sAreaWhere, sInactiveAreaWhere };

      enum0 = rgsWhereClauses.GetEnumerator();
      while (enum0.MoveNext())
      {
        sWhere = (string)enum0.Current;

        cmd = __Global.__Current.GetCmd(
          "     SELECT DISTINCT Bug.ixBug AS ixBug " + 
          "       FROM ( Bug " + 
          "              INNER JOIN Mailbox " + 
          "          ON Bug.ixMailbox = Mailbox.ixMailbox) " + 
          "   INNER JOIN Area " + 
          "          ON Bug.ixArea = Area.ixArea " + 
          "       WHERE  Bug.ixMailbox <> 0 " + 
          "         AND Mailbox.nDeleteSPAM > 0 " + 
          "         AND Bug.fReplied = 0 " + 
          "         AND Bug.fForwarded = 0 " + 
          "\t  AND " + sWhere + " " + 
          "   ORDER BY Bug.ixBug", "D");
        // The cutoff is midnight in the configured time zone, converted to UTC, so ages are
        // measured from that midnight rather than the current instant.
        cmd.SetParam(1, __Global.__Current.GetCTZMidnightDateInUTC());
        // Besides building the id list, this removes each listed case from the full-text index and
        // adjusts cMaxEmailToDelete.
        sDeletionEligible = GetDeletionEligibleString(cmd);

        // Deletes only when BugCount reports at least one case in the comma-separated list.
        if (__Global.__Current.BugCount(sDeletionEligible) > 0)
        {
          //delete email and pick up comments for these cases
          __Global.__Current.dbGlobal.ExecuteNonQuery(" DELETE FROM BugEvent " + 
            "   WHERE BugEvent.ixBug IN (" + sDeletionEligible + ")");
          // Child BugEvent rows are removed first, then the cases, then their Prediction rows, all
          // using the same id list.
          __Global.__Current.dbGlobal.ExecuteNonQuery(" DELETE FROM Bug " + 
            "   WHERE Bug.ixBug IN (" + sDeletionEligible + ")");
          __Global.__Current.dbGlobal.ExecuteNonQuery(" DELETE FROM Prediction " + 
            "   WHERE Prediction.ixBug IN (" + sDeletionEligible + ")");

          fSomeDeleted = true;

        }


      }

      return fSomeDeleted;
    }

		/// <summary>
		/// Deletes one capped batch of closed cases with the listed category. The cases come from
		/// mailboxes with a positive nDeleteInquiries, and qualify once dtClosed plus that many
		/// days is earlier than the midnight cutoff. It returns true when a batch was deleted, so
		/// PerformTask calls it again.
		/// </summary>
		internal bool DeleteInquiries()
		{
			string sEventTable = null;
			string sBugTable = null;
			string sExtraJoin = null;
			CCmd cmd = null;
			string sDeletionEligible = null;
			bool fSomeDeleted = false;

			fSomeDeleted = false;

			sEventTable = "BugEvent";
			sBugTable = "Bug";
			sExtraJoin = "";

			if (!__Global.__Current.g_fMSSQL && !__Global.__Current.g_fMySQL)
			{
				sEventTable = "BugEvent.*";
				sBugTable = "Bug.*";
				// On engines other than SQL Server and MySQL, the query gains an explicit NOT
				// IsNull check on Mailbox.nDeleteInquiries.
				sExtraJoin = " AND (NOT IsNull(Mailbox.nDeleteInquiries)) ";
			}

			cmd = __Global.__Current.GetCmd(
				" SELECT Bug.ixBug AS ixBug " +
				"   FROM Bug " +
				"   INNER JOIN Mailbox " +
				"      ON Bug.ixMailbox = Mailbox.ixMailbox " +
				"   WHERE Bug.ixCategory = 3 " +
				"     AND Bug.fOpen = 0 " +
				"     AND Mailbox.nDeleteInquiries > 0 " +
				sExtraJoin +
				"    AND ? > " + __Global.__Current.GetSqlDATEADD(__Global.__Current.SQL_DAY, "Mailbox.nDeleteInquiries", "Bug.dtClosed") + 

				"  ORDER BY Bug.ixBug", "D");
			cmd.SetParam(1, __Global.__Current.GetCTZMidnightDateInUTC());
			sDeletionEligible = GetDeletionEligibleString(cmd);


			//delete real email at customer's request
			if (__Global.__Current.BugCount(sDeletionEligible) > 0)
			{

				//delete cases and their content
				__Global.__Current.dbGlobal.ExecuteNonQuery(" DELETE FROM Bug " + "   WHERE Bug.ixBug IN (" + sDeletionEligible + ")");
				__Global.__Current.dbGlobal.ExecuteNonQuery(" DELETE FROM BugEvent " + "   WHERE BugEvent.ixBug IN (" + sDeletionEligible + ")");

				// Signals PerformTask that another batch may remain.
				fSomeDeleted = true;

			}

			return fSomeDeleted;
		}

    /// <summary>
    /// Moves the batch cap 20 toward the eligible count, clamped to 200..500, and leaves it alone
    /// when they are equal. For example, cap 300 with 450 eligible becomes 320, cap 490 with 600
    /// becomes 500, and cap 210 with 50 becomes 200. A cap of 100 with 50 eligible also becomes
    /// 200, because the floor applies even when decreasing.
    /// </summary>
    private void AdjustMaxEmailConstant(int cDeletionEligible)
    {
      int lNewMax = 0;

      lNewMax = Convert.ToInt32(__Global.__Current.g_config.cMaxEmailToDelete);

      //if the number eligible to delete is bigger then we're deleting, increase the number we're deleting
      if (cDeletionEligible > lNewMax)
      {
        if (lNewMax + 20 < 500)
        {
          lNewMax = lNewMax + 20;
        }
        else
        {
          lNewMax = 500;
        }
        //the number eligible is smaller then we're deleting, decrease the number we're deleting
      }
      else
        if (cDeletionEligible < lNewMax)
      {
        if (lNewMax - 20 > 200)
        {
          lNewMax = lNewMax - 20;
        }
        else
        {
          lNewMax = 200;
        }
      }

      //if our max e-mail constant is different, then let's adjust it.
      if (Convert.ToInt32(lNewMax) != Convert.ToInt32(__Global.__Current.g_config.cMaxEmailToDelete))
      {
        // Written and committed only when the value changed, so a steady cap causes no config
        // write.
        __Global.__Current.g_config.cMaxEmailToDelete = Convert.ToInt32(lNewMax);
        __Global.__Current.g_config.Commit();
      }

    }

		/// <summary>
		/// Reads up to cMaxEmailToDelete rows into a comma-separated id list, then counts further
		/// rows until EOF or the count passes 500. That count goes to AdjustMaxEmailConstant. For
		/// example, with cap 200 and 350 rows the list holds 200 ids, the count is 350 and the cap
		/// rises to 220; with 1000 rows the count stops at 501.
		/// </summary>
		private string GetDeletionEligibleString(CCmd cmd)
		{
			var sBug = default(Wasabi.Runtime.ADO.RecordSet);
			var sTempDeletionEligible = "";
			var i = 0;

			var sDeletionEligible = "";
			sBug = cmd.Execute();

			sTempDeletionEligible = "";
			i = 0;
			while ((!(sBug.EOF || i >= Convert.ToInt32((int)__Global.__Current.g_config.cMaxEmailToDelete))))
			{
				sTempDeletionEligible += Convert.ToString((int)sBug["ixBug"].Value);

				// Index removal happens here, while building the list and before the caller issues
				// any DELETE.
				CFullTextIndexer.RemoveFromIndex((int)sBug["ixBug"].Value, null);

				sBug.MoveNext();

				// A comma is added only when another id will follow: not at EOF and not after the
				// last slot of the cap, so with cap 200 no comma follows the id at i = 199.
				if ((!(sBug.EOF || i == (Convert.ToInt32((int)__Global.__Current.g_config.cMaxEmailToDelete) - 1))))
				{
					sTempDeletionEligible += ",";

				}

				i += 1;
			}


			// These rows are skipped only to measure how many were eligible; the count stops just
			// past 500, the cap's ceiling.
			while ((!(sBug.EOF || i > 500)))
			{
				i += 1;
				sBug.MoveNext();
			}

			__Global.__Current.CloseRS(ref sBug);
			// i now holds the eligible count (capped at 501), not the number of ids in the list.
			AdjustMaxEmailConstant(i);
			sDeletionEligible = sTempDeletionEligible;

			return sDeletionEligible;
		}

    /// <summary>
    /// Returns non-deleted persons with a nonzero fEscalationReport whose dtLastDailyTask is at
    /// least 86400 seconds old, per GetSecondDiffClause.
    /// </summary>
    private CPerson[] EscalationPeople()
    {

      //returns people who have escalation enabled and 
      //whose last daily task was more than a day ago.
      ObdaLor.DrataRa.Database.Entity.CPersonQuery query = default(ObdaLor.DrataRa.Database.Entity.CPersonQuery);
      CPerson[] rgpersons = null;

      query = new ObdaLor.DrataRa.Database.Entity.CPersonQuery();
      // The WHERE clause is added inside the DontValidate delegate, and ListUnsafe then returns
      // the matching persons.
      query.DontValidate(delegate()
      {

        query.AddWhere("fDeleted = 0 AND fEscalationReport <> 0 AND " + 
          __Global.__Current.GetSecondDiffClause("dtLastDailyTask", 86400, false));
      });
      rgpersons = query.ListUnsafe();

      return rgpersons;

    }

		/// <summary>
		/// For each escalation person, switches to that person's language and builds two sections:
		/// open cases due before today's midnight and open cases due today. It mails the report
		/// according to fEscalationReport, then stamps the person's dtLastDailyTask so
		/// EscalationPeople skips them for the next day.
		/// </summary>
		internal void MailEscalationReport()
		{
			var er = new Wasabi.Runtime.Error();
			Wasabi.Runtime.ADO.RecordSet rsOpen = null;
			Wasabi.Runtime.ADO.RecordSet rsClosed = null;
			CCmd cmd = null;
			var fHaveRecords = new System.Boolean();
			var fHaveRecordsAtAll = new System.Boolean();
			var fHaveRecordsTotal = new System.Boolean();
			var sErrorMsg = "";
			var rgpersons = default(CPerson[]);
			var cCases = 0;
			int cMaxCasesDisplay = 0;
			string sLanguage = null;
			string sLocale = null;
			var person = default(CPerson);
			IEnumerator enum0 = null;
			string sProjects = null;
			var dtMidnight = new System.DateTime();
			var dtMidnightTomorrow = new System.DateTime();
			var fDoRS1 = new System.Boolean();
			var sText = new System.Text.StringBuilder();
			string sPerson = null;
			int i = 0;
			var fDoRS2 = new System.Boolean();
			DateTime dtDailyTaskDate = default(DateTime);
			CCmd cmdUpdDailyTimeUpdate = null;

			try
			{


				//do the escalation stuff
				rgpersons = EscalationPeople();


				//always show up to 100 cases.
				cCases = 0;
				// Each section lists at most 100 cases; the COUNT(*) result picks singular or
				// plural wording and adds the "top N" note when above 100.
				cMaxCasesDisplay = 100;

				//save off the current language and locale
				sLanguage = __Global.__Current.FB_LANGUAGE;
				// Restored only after the loop completes; the finally block closes record sets and
				// does not reload the language.
				sLocale = Strings.GetLocale();

				enum0 = rgpersons.GetEnumerator();
				while (enum0.MoveNext())
				{
					person = (CPerson)enum0.Current;

					//load for person's language
					__Global.__Current.LoadLanguageForPerson(person.ixPerson);

					// Both sections are limited to the project list SQLUsersProjects returns for
					// this person.
					sProjects = __Global.__Current.SQLUsersProjects(1, person.ixPerson);

					//midnight today and tomorrow in the person's time zone
          dtMidnight = __Global.__Current.GetMidnightDate(person.sTimeZoneKey);
					// Today is the interval from dtMidnight up to, but not including,
					// dtMidnightTomorrow in the person's time zone; overdue means dtDue before
					// dtMidnight.
					dtMidnightTomorrow = Dates.DateAdd("d", 1d, dtMidnight);

					//***open due yesterday and earlier
					cmd = __Global.__Current.GetCmd(
            "SELECT COUNT(*) From Bug WHERE  Bug.dtDue < ? " + 
            " AND fOpen = 1 AND ixProject IN (" + sProjects + ")", "D");
					cmd.SetParam(1, dtMidnight);
					cCases = cmd.ExecuteScalarInt32();

					cmd = __Global.__Current.GetCmd(
            "SELECT ixBug, sTitle, sFullName From Bug " + 
            " INNER JOIN Person on Bug.ixPersonAssignedTo = Person.ixPerson " + 
            "WHERE  Bug.dtDue < ? " + 
            " AND fOpen = 1 AND ixProject IN (" + sProjects + ") " + 
            "ORDER BY ixPersonAssignedTo", "D");
					cmd.SetParam(1, dtMidnight);
					// Ordered by assignee so the assignee heading below is printed once per
					// consecutive group.
					rsOpen = cmd.Execute();
					fDoRS1 = true;

					sText = new System.Text.StringBuilder();
					fHaveRecords = false;

					//set up the top part of the email
					if ((cCases == 1))
					{
						sText.Append(__Global.__Current.Swap1(__Global.__Current.FB_ESCALATION_REPORT_BODY1_SINGULAR, __Global.__Current.XTZsDateLongFromUTC(dtMidnight, person.sTimeZoneKey)) + Strings.vbCrLf + Strings.vbCrLf);

					}
					else
					{
						sText.Append(__Global.__Current.Swap1(__Global.__Current.FB_ESCALATION_REPORT_BODY1_PLURAL, __Global.__Current.XTZsDateLongFromUTC(dtMidnight, person.sTimeZoneKey)) + Strings.vbCrLf + Strings.vbCrLf);
					}

					if ((cCases > cMaxCasesDisplay))
					{
						sText.Append(__Global.__Current.Swap1(__Global.__Current.FB_SHOWING_TOP_N_CASES, Convert.ToString((int)cMaxCasesDisplay)) + Strings.vbCrLf);
					}

					sPerson = "";
					i = 0;
					while ((!(rsOpen.EOF || i >= cMaxCasesDisplay)))
					{
						// A new heading is printed whenever sFullName changes from the previous
						// row.
						if (sPerson != (string)rsOpen["sFullName"].Value)
						{
							sPerson = (string)rsOpen["sFullName"].Value;
							sText.Append(Strings.vbCrLf + __Global.__Current.Swap1(__Global.__Current.FB_ASSIGNED_TO_PERSON, sPerson) + Strings.vbCrLf);
						}

						sText.Append(__Global.__Current.FB_CASE + " " + Convert.ToString((int)rsOpen["ixBug"].Value) + " - \"" + (string)rsOpen["sTitle"].Value + "\"" + Strings.vbCrLf);

						fHaveRecords = true;

						rsOpen.MoveNext();
						i += 1;
					}



					__Global.__Current.CloseRS(ref rsOpen);

					//if no records, output none
					if ((!fHaveRecords))
					{
						sText.Append(__Global.__Current.FB_NONE + Strings.vbCrLf);
					}


					//stick in footer
					sText.Append(Strings.vbCrLf);

					// Recomputed after the due-today section; that later value chooses the subject
					// and the send decision.
					fHaveRecordsTotal = fHaveRecords ? true : fHaveRecordsAtAll;
					sText.Append(__Global.__Current.Swap1(__Global.__Current.FB_ESCALATION_REPORT_BODY3, __Global.__Current.GetURLPrefix() + "/default.asp?pre=preSaveFilterPastDue&pg=pgList") + Strings.vbCrLf + Strings.vbCrLf);

					//************open, due today
					fHaveRecordsAtAll = false;
					cmd = __Global.__Current.GetCmd(
            "SELECT COUNT(*) From Bug WHERE  Bug.dtDue >= ? AND Bug.dtDue < ? " + 
            " AND fOpen = 1 AND ixProject IN (" + sProjects + ")", "DD");
					cmd.SetParam(1, dtMidnight);
					cmd.SetParam(2, dtMidnightTomorrow);
					cCases = cmd.ExecuteScalarInt32();

					cmd = __Global.__Current.GetCmd(
            "SELECT ixBug, sTitle, sFullName From Bug " + 
            " INNER JOIN Person on Bug.ixPersonAssignedTo = Person.ixPerson " + 
            "WHERE  Bug.dtDue >= ? " + 
            "   AND Bug.dtDue < ? " + 
            " AND fOpen = 1 AND ixProject IN (" + sProjects + ") " + 
            "ORDER BY ixPersonAssignedTo", "DD");
					cmd.SetParam(1, dtMidnight);
					cmd.SetParam(2, dtMidnightTomorrow);
					rsClosed = cmd.Execute();
					fDoRS2 = true;


					//fill out heading
					if ((cCases == 1))
					{
						sText.Append(__Global.__Current.Swap1(__Global.__Current.FB_ESCALATION_REPORT_BODY2_SINGULAR, __Global.__Current.XTZsDateLongFromUTC(dtMidnight, person.sTimeZoneKey)) + Strings.vbCrLf + Strings.vbCrLf);

					}
					else
					{
						sText.Append(__Global.__Current.Swap1(__Global.__Current.FB_ESCALATION_REPORT_BODY2_PLURAL, __Global.__Current.XTZsDateLongFromUTC(dtMidnight, person.sTimeZoneKey)) + Strings.vbCrLf + Strings.vbCrLf);
					}

					if ((cCases > cMaxCasesDisplay))
					{
						sText.Append(__Global.__Current.Swap1(__Global.__Current.FB_SHOWING_TOP_N_CASES, Convert.ToString((int)cMaxCasesDisplay)) + Strings.vbCrLf);
					}

					sPerson = "";
					i = 0;
					while ((!(rsClosed.EOF || i >= cMaxCasesDisplay)))
					{
						if (sPerson != (string)rsClosed["sFullName"].Value)
						{
							sPerson = (string)rsClosed["sFullName"].Value;
							sText.Append(Strings.vbCrLf + __Global.__Current.Swap1(__Global.__Current.FB_ASSIGNED_TO_PERSON, sPerson) + Strings.vbCrLf);
						}

						sText.Append(__Global.__Current.FB_CASE + " " + Convert.ToString((int)rsClosed["ixBug"].Value) + " - \"" + (string)rsClosed["sTitle"].Value + "\"" + Strings.vbCrLf);

						fHaveRecordsAtAll = true;

						rsClosed.MoveNext();
						i += 1;
					}

					__Global.__Current.CloseRS(ref rsClosed);

					//if no records, output none
					if ((!fHaveRecordsAtAll))
					{
						sText.Append(__Global.__Current.FB_NONE + Strings.vbCrLf);
					}


					//stick in footer
					sText.Append(Strings.vbCrLf);

					// True when either section listed at least one case.
					fHaveRecordsTotal = fHaveRecords ? true : fHaveRecordsAtAll;

					sText.Append(__Global.__Current.Swap1(__Global.__Current.FB_ESCALATION_REPORT_BODY3, __Global.__Current.GetURLPrefix() + "/default.asp?pre=preSaveFilterDueToday&pg=pgList") + Strings.vbCrLf + Strings.vbCrLf + __Global.__Current.Swap1(__Global.__Current.FB_ESCALATION_REPORT_BODY4, __Global.__Current.GetURLPrefix() + "/default.asp?pg=pgPrefs"));

					//always send if escalation is 1, or if it's 2 and there are cases to report
					if ((!(person.fEscalationReport != 1 && (person.fEscalationReport != 2 || !fHaveRecordsTotal))))
					{
						// Sends when fEscalationReport is 1, or when it is 2 and some case was
						// listed; any other value sends nothing. The subject switches to the
						// "none" variant when nothing was listed.
						__Global.__Current.SendEmail(__Global.__Current.g_config.sReplyEmail, person.sEmail, __Global.__Current.sIif(fHaveRecordsTotal, __Global.__Current.FB_ESCALATION_REPORT_SUBJECT, __Global.__Current.FB_ESCALATION_REPORT_SUBJECT_NONE), sText.ToString(), MailType.Other, 0, ref sErrorMsg);
					}

					//update person's dtLastDailyTask
					dtDailyTaskDate = __Global.__Current.GetDailyTaskDate(person.sTimeZoneKey);
					// The stamp is written whether or not mail was sent, so every processed person
					// waits another day.
					cmdUpdDailyTimeUpdate = __Global.__Current.GetCmd("UPDATE Person SET dtLastDailyTask = ? WHERE ixPerson = ?", "DI");
					cmdUpdDailyTimeUpdate.SetParam(1, dtDailyTaskDate);
					cmdUpdDailyTimeUpdate.SetParam(2, person.ixPerson);
					cmdUpdDailyTimeUpdate.ExecuteNonQuery();


				}

				//change back to original language
				__Global.__Current.LoadLanguageExplicit(sLanguage, sLocale);
			}
			finally
			{
				//don't call build error because this is mailing out from the scheduler or daily task, not the web interface
				if ((fDoRS1))
				{
					// The fDoRS flags make sure only record sets that were opened get closed here.
					__Global.__Current.CloseRS(ref rsOpen);
				}

				if ((fDoRS2))
				{
					__Global.__Current.CloseRS(ref rsClosed);
				}
			}

		}

		/// <summary>
		/// Removes IndexDelta rows with fDeleted = 0 whose Bug, WikiPage or DiscussTopic no longer
		/// exists.
		/// </summary>
		private void CleanupUnindexed()
		{
			CCmd cmd = null;

			cmd = __Global.__Current.GetCmd("DELETE FROM IndexDelta WHERE sType = 'Bug' AND ix NOT IN (SELECT ixBug FROM Bug) AND fDeleted = 0");
			cmd.ExecuteNonQuery();
			cmd = __Global.__Current.GetCmd("DELETE FROM IndexDelta WHERE sType = 'WikiPage' AND ix NOT IN (SELECT ixWikiPage FROM WikiPage) AND fDeleted = 0");
			cmd.ExecuteNonQuery();
			cmd = __Global.__Current.GetCmd("DELETE FROM IndexDelta WHERE sType = 'DiscussTopic' AND ix NOT IN (SELECT ixDiscussTopic FROM DiscussTopic) AND fDeleted = 0");
			cmd.ExecuteNonQuery();
		}

    /// <summary>
    /// Zeroes cFailedLogons for every person and the cFailedTicketTries setting; any exception is
    /// swallowed so the daily run continues.
    /// </summary>
    internal void ResetFailedAttempts()
    {

      CCmd cmd = null;

      try
      {

        cmd = __Global.__Current.GetCmd("UPDATE Person SET cFailedLogons = 0");
        cmd.ExecuteNonQuery(CacheClear.None);

        cmd = __Global.__Current.GetCmd("UPDATE Setting SET sValue = '0' WHERE sKey = 'cFailedTicketTries'");
        cmd.ExecuteNonQuery();

      }
      catch (System.Exception)
      {

      }


    }

    /// <summary>
    /// Deletes files in the temp upload directory whose day difference from ServerNow exceeds 1,
    /// that is 2 or more. Failures are recorded on er instead of thrown, and the method returns
    /// quietly if the file system or folder cannot be opened.
    /// </summary>
    internal void CleanUpScreenshots()
    {
      var er = new Error();
      Wasabi.Runtime.Scripting.FileSystem fso = null;
      Wasabi.Runtime.Scripting.Folder folderTmp = null;
      Wasabi.Runtime.Scripting.File file = null;


      fso = null;
      // With Resume set, a failed FileSystem creation is only recorded; the null check below then
      // ends the method.
      er.Resume = true;

      try
      {
        fso = new Wasabi.Runtime.Scripting.FileSystem();
      }
      catch (System.Exception exc)
      {
        er.LoadFromException(exc);
      }

      er.Resume = false;
      er.Clear();

      if ((fso == null))
      {
        return;
      }

      folderTmp = null;
      er.Resume = true;

      try
      {
        folderTmp = fso.GetFolder(__Global.__Current.GetTempUploadDirectory());
      }
      catch (System.Exception exc)
      {
        er.LoadFromException(exc);
      }

      er.Resume = false;
      er.Clear();

      if ((folderTmp == null))
      {
        return;
      }

      er.Resume = true;

      try
      {
        foreach (Wasabi.Runtime.Scripting.File _file in folderTmp.Files)
        {
          file = _file;
          try
          {
            if (Dates.DateDiff("d", file.DateLastModified, __Global.__Current.ServerNow(), null, null) > 1L)
            {
              try
              {
                fso.DeleteFile(file.Path);
              }
              catch (System.Exception exc)
              {
                // A failed delete is recorded and the loop moves on to the next file.
                er.LoadFromException(exc);
              }
            }
          }
          catch (System.Exception exc)
          {
            if ((er.Resume))
            {
              er.LoadFromException(exc);
            }
            else
            {
              throw;
            }
          }
        }
      }
      catch (System.Exception exc)
      {
        if ((er.Resume))
        {
          er.LoadFromException(exc);
        }
        else
        {
          throw;
        }
      }
      er.Resume = false;
      er.Clear();

    }

		/// <summary>
		/// Delegates entirely to CPersonList.DeleteUnconfirmedCommunity.
		/// </summary>
		internal void CleanUpCommunityUsers()
		{
			CPersonList.DeleteUnconfirmedCommunity();
		}

		/// <summary>
		/// Deletes FragmentCache rows whose dt is outside the 30-day window from GetDateDiffClause,
		/// then calls Clear("FixFor") on the in-memory g_oFragmentCache.
		/// </summary>
		internal void CleanUpFragmentCache()
		{
			CCmd cmd = null;

			cmd = __Global.__Current.GetCmd("DELETE FROM FragmentCache WHERE " + __Global.__Current.GetDateDiffClause("dt", 30, false));
			cmd.ExecuteNonQuery();

			__Global.__Current.g_oFragmentCache.Clear("FixFor");
		}

    /// <summary>
    /// Selects pages at revision 1 or lower whose dt is outside a 2-day window. It deletes a page
    /// only when no WikiLink points to it, no Wiki uses it as root, it loads, is unchanged and has
    /// no draft.
    /// </summary>
    internal void CleanUpWikiPages()
    {
      Error er = new Error();

      CCmd cmd = default(CCmd);
      Wasabi.Runtime.ADO.RecordSet rs = null;
      bool fDoClose = false;
      CWikiPage oOldPage = default(CWikiPage);

      try
      {

        //select first-revision wiki pages to clean up disconnected ones
        cmd = __Global.__Current.GetCmd
          (" SELECT "
            + "  WikiPage.ixWikiPage AS ixWikiPage, WikiLink.ixWikiPageTo As ixWikiPageTo, Wiki.ixWikiPageRoot As ixWikiPageRoot "
            + "  FROM (((WikiPage  INNER JOIN Revision "
            + "    ON WikiPage.ixRevision = Revision.ixRevision)"
            + "  LEFT JOIN WikiLink "
            + "    ON WikiLink.ixWikiPageTo = WikiPage.ixWikiPage)"
            + "  LEFT JOIN Wiki "
            + "    ON Wiki.ixWikiPageRoot = WikiPage.ixWikiPage) "
            + "  WHERE nRevision <= 1 "
            + "    AND " + __Global.__Current.GetDateDiffClause("dt", 2, false));

        // The LEFT JOINs can return several rows per page, one per incoming link; only pages with
        // no link and no root have both columns null.
        rs = cmd.Execute();
        fDoClose = true;

        while (!rs.EOF)
        {

          //check to see if we can delete free associated pages
          if (rs["ixWikiPageTo"].IsNull && rs["ixWikiPageRoot"].IsNull)
          {
            oOldPage = new CWikiPage((int)rs["ixWikiPage"].Value);

            // Pages that fail to load are skipped.
            if (oOldPage.fLoaded)
            {
              if (oOldPage.IsUnchanged() && !oOldPage.HasDraft())
              {
                oOldPage.Delete();
              }
            }

          }

          rs.MoveNext();
        }
      }
      finally
      {
        // Closes the record set only if Execute succeeded and set fDoClose.
        if (fDoClose)
        {
          __Global.__Current.CloseRS(ref rs);
        }
      }

    }

		/// <summary>
		/// On non-Unix hosts, finds the drive whose letter matches the first character of
		/// MapPath(".") and adds a low-disk notification when it is ready and has under 100 MB
		/// free. Only UnauthorizedAccessException is caught; other exceptions reach PerformTask.
		/// </summary>
		internal void CheckDiskSpace()
		{
			Wasabi.Runtime.Scripting.FileSystem fso = null;
			IEnumerator enum0 = null;
			Wasabi.Runtime.Scripting.Drive _drive = null;
			var oNotification = default(CNotification);

			try
			{
				if ((!Information.IsRunningUnix()))
				{

					fso = new Wasabi.Runtime.Scripting.FileSystem();
					enum0 = ((IEnumerable)fso.Drives).GetEnumerator();
					while (enum0.MoveNext())
					{
						_drive = (Wasabi.Runtime.Scripting.Drive)enum0.Current;
						if ((_drive.IsReady))
						{
							// The drive letter and path character are compared in lower case, so
							// case differences do not matter.
							if ((Strings.LCase(_drive.DriveLetter) == Strings.LCase(Strings.Left(__Global.__Current.Server.MapPath("."), 1))))
							{
								if (_drive.FreeSpaceInMB < 100)
								{
									oNotification = new CNotification();
									oNotification.AddNotification(__Global.__Current.FB_LOW_DISK, __Global.__Current.FB_LOW_DISK_INFO, "");
								}
							}
						}
					}


				}
			}
			catch (UnauthorizedAccessException)
			{
			}
		}

    #endregion


  }
}
