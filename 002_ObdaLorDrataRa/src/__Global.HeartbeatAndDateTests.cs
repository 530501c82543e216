/*
 * Runs one pass of a background heartbeat in stages (Bayesian training, heartbeat tasks, full-text
 * indexing, schedule maintenance, mail queue, daily tasks, plugin heartbeats and cleanup), and
 * SkipStep lets each stage be bypassed by a flag of the same name. The first stage group and the
 * mail queue each return whether work remains, so a caller can decide to run another pass.
 * Failures are reported through CNotification under the category strings held in the
 * FB_NOTIFICATION_* fields. The rest registers self-tests with AddTest, pairing each test function
 * with the exact string it must return.
 */
using System.Collections.Generic;
using System;
using System.Web;
using System.Threading;
using Wasabi.Runtime;
using Wasabi.Runtime.Functional;
using ObdaLor.DrataRa.UI;

namespace ObdaLor.DrataRa
{
  using DateTime = System.DateTime;
  internal partial class __Global : GlobalBase
  {
    /// <summary>
    /// Built by testDictionary: Adam Clayton's value is overwritten to Bass, and John Darnielle is
    /// added and then removed, so he is absent. The keys and items appear in the order they were
    /// first added.
    /// </summary>
    public const string testDictionaryExpected = @"The Edge is in the band. He does: Lead Guitar<br><br>--Keys--<br>Bono<br>The Edge<br>Adam Clayton<br><br>--Items--<br>Vocals<br>Lead Guitar<br>Bass<br>";
    /// <summary>
    /// Category string used when the daily task reports an error.
    /// </summary>
    public string FB_NOTIFICATION_DAILY_TASK;
    /// <summary>
    /// Category string used once a queued mail message has failed at least twice.
    /// </summary>
    public string FB_NOTIFICATION_EMAIL;
    /// <summary>
    /// Category string passed to LogAdminNotifications at the end of cleanup.
    /// </summary>
    public string FB_NOTIFICATION_MAINTENANCE;
    /// <summary>
    /// Runs training, heartbeat tasks, indexing and schedule maintenance in that order. It returns
    /// true if any of the first three stages reports that work remains; schedule maintenance never
    /// affects the result.
    /// </summary>
    internal bool SingleHeartbeatDrataRa(int cMaxBayesianRequests, int cMaxMailMessages, int nEmailTimeout)
    {
      bool SingleHeartbeatDrataRaRet = default(bool);
      bool fMoreWork = false;
      CNotification oNotification = null;
      string sEmailURLtoLog = null;
      string sMessageToLog = null;
      CTrainingRequest oRequest = null;
      int j = 0;
      CHeartbeatTask oHeartbeat = null;
      Function<string, string, int> fHeartbeat = null;
      CFullTextIndexer oIndexer = null;
      bool fResult = default(bool);
      fMoreWork = false;
      Logger().LogIt("START Bayesian Training");
      //Bayesian Training
      oNotification = new CNotification();
      if (SkipStep("fSkipBayesianTraining")) 
      {
        Logger().LogIt("Skipping Bayesian Training");
      }
      else 
      {
        oRequest = new CTrainingRequest();
        // Stops after cMaxBayesianRequests requests or when no request is left. With a limit of 3,
        // j runs 0, 1, 2. With a limit of 0 or less, the && short-circuits and LoadNextRequest is
        // never called.
        for(j = 0; j <= cMaxBayesianRequests - 1 && oRequest.LoadNextRequest(); j++)
        {
          oRequest.PerformRequest();
          // A single processed request that returns rows is enough to report more work.
          fMoreWork = fMoreWork || oRequest.RowCount() > 0;
        }
      }
      //Heartbeat Tasks
      Logger().LogIt("END Bayesian Training - START Heartbeat Tasks");
      if (SkipStep("fSkipHeartbeatTasks")) 
      {
        Logger().LogIt("Skipping Heartbeat Tasks");
      }
      else 
      {
        oHeartbeat = new CHeartbeatTask();
        sEmailURLtoLog = "";
        sMessageToLog = "";
        // The lambda captures this global object and the shared notification, so heartbeat work
        // can add notifications to it.
        fHeartbeat = new Lambda_SingleHeartbeatDrataRa_145().__Create(this, oNotification);
        // IsMoreWork is consulted only when PerformTask returns true; a false return leaves
        // fMoreWork unchanged.
        if (oHeartbeat.PerformTask(fHeartbeat, nEmailTimeout)) 
        {
          fMoreWork = fMoreWork || oHeartbeat.IsMoreWork();
        }
      }
      Logger().LogIt("END Hearbeat Tasks");
      //FullText indexer
      Logger().LogIt("START Fulltext Indexer");
      if (SkipStep("fSkipFulltextIndexer")) 
      {
        Logger().LogIt("Skipping Fulltext Indexer");
      }
      else 
      {
        oIndexer = new CFullTextIndexer();
        // The indexer can only raise fMoreWork to true and never clears a true value set by an
        // earlier stage.
        fMoreWork = oIndexer.HeartbeatUpdateIndex(oNotification, sMessageToLog) ? true : fMoreWork;
      }
      Logger().LogIt("END Fulltext Indexer - START Schedule Maintenance");
      //Schedule Maintenance
      if (SkipStep("fSkipScheduleMaint")) 
      {
        Logger().LogIt("Skipping ScheduleMaint");
      }
      else 
      {
        ScheduleMaint();
      }
      Logger().LogIt("END Schedule Maintenance");
      // Logs "+" when more work remains and "-" otherwise.
      Logger().LogIt("Returning: " + (fMoreWork ? "+" : "-"));
      fResult = fMoreWork;
      SingleHeartbeatDrataRaRet = fResult;
      return SingleHeartbeatDrataRaRet;
    }
    internal bool SingleHeartbeatMailQueue(int cMaxBayesianRequests, int cMaxMailMessages, int nEmailTimeout)
    {
      bool SingleHeartbeatMailQueueRet = default(bool);
      CMailQueue oMailQueue = default(CMailQueue);
      string sErrorMessage = default(string);
      string sURLToLog = default(string);
      bool fContinue = default(bool);
      double ndTimeStamp = default(double);
      int cMessages = default(int);
      int iMessageNo = default(int);
      int cFailedAttempt = default(int);
      CNotification oNotification = default(CNotification);
      bool fResult = default(bool);
      Logger().LogIt("START Mail Queue");
      fResult = false;
      if (SkipStep("fSkipMailQueue")) 
      {
        Logger().LogIt("Skipping Mail Queue");
      }
      else 
      {
        oMailQueue = new CMailQueue();
        sErrorMessage = "";
        sURLToLog = "";
        fContinue = true;
        // nEmailTimeout is compared with the difference of two Dates.Timer readings, so it must be
        // in the same unit as Dates.Timer.
        ndTimeStamp = Dates.Timer();
        // Counted once. The loop decrements this count on every attempt, success or failure, so a
        // message that keeps failing still uses up the budget and cannot loop forever.
        cMessages = oMailQueue.CountMessagesToSend();
        // Sending stops when the time budget runs out, the counted messages are used up, or
        // CanSiteSendEmail turns false. That last check is made before each message.
        while (((Dates.Timer() - ndTimeStamp) < nEmailTimeout) && (cMessages > 0) && ((fContinue != false) && CanSiteSendEmail()))
        {
          cMessages--;
          // Always sends the lowest-numbered queued message next.
          iMessageNo = oMailQueue.MinMessageInQueue();
          oMailQueue.SendMessage(iMessageNo, ref sErrorMessage, ref sURLToLog);
          if (Strings.Len(sErrorMessage) > 0) 
          {
            cFailedAttempt = oMailQueue.FailedAttempt(iMessageNo);
            // The first failure of a message is silent; from the second failed attempt on, a
            // notification is raised with that message's URL.
            if (cFailedAttempt >= 2) 
            {
              oNotification = new CNotification();
              oNotification.AddNotificationUniqueURL(FB_NOTIFICATION_EMAIL, sErrorMessage, sURLToLog);
            }
          }
          else 
          {
            // Records whether counted messages remain after the latest successful send. With 3
            // messages all sent, the last success leaves cMessages at 0, so the result is false.
            // If the timeout stops the loop after the first success, the result is true. A failed
            // send leaves fResult as it was.
            fResult = cMessages > 0;
          }
        }
      }
      Logger().LogIt("END Mail Queue");
      SingleHeartbeatMailQueueRet = fResult;
      return SingleHeartbeatMailQueueRet;
    }
    internal void SingleHeartbeatDailyTasks()
    {
      string ADailyURLToLog = null;
      string ADailyError = null;
      CDailyTask oDailyTask = null;
      CNotification oNote = null;
      Logger().LogIt("START Daily Tasks");
      if (SkipStep("fSkipDailyTasks")) 
      {
        Logger().LogIt("Skipping Daily Tasks");
      }
      else 
      {
        ADailyURLToLog = "";
        ADailyError = "";
        oDailyTask = new CDailyTask();
        // ADailyURLToLog is passed without ref, so the notification below receives the empty
        // string it was set to.
        oDailyTask.PerformTask(ref ADailyError, ADailyURLToLog);
        if (Strings.Len(ADailyError) > 0) 
        {
          oNote = new CNotification();
          oNote.AddNotification(FB_NOTIFICATION_DAILY_TASK, ADailyError, ADailyURLToLog);
        }
      }
      Logger().LogIt("END Daily Tasks");
    }
    internal void SingleHeartbeatPlugins()
    {
      CPlugin[] pluginsWithBackgroundTask = null;
      CPlugin plugin = default(CPlugin);
      IEnumerator<CPlugin> ze = default(IEnumerator<CPlugin>);
      DrataRa.Plugins.Interfaces.IPluginHeartbeatTask heartbeat = null;
      Logger().LogIt("START Plugin Heartbeat Tasks");
      if (SkipStep("fSkipPluginHeartbeatTasks")) 
      {
        Logger().LogIt("Skipping Plugin Heartbeat Tasks");
      }
      else 
      {
        // Plugins are selected by the interface name given as a string.
        pluginsWithBackgroundTask = PluginCache().PluginsForInterface("IPluginHeartbeatTask");
        ze = ((IEnumerable<CPlugin>)pluginsWithBackgroundTask).GetEnumerator();
        while (ze.MoveNext())
        {
          plugin = ze.Current;
          Logger().LogIt("Running heartbeat for plugin " + plugin.SDisplayName);
          // A plugin runs when the DrataRa app is enabled, or when the app enables that plugin
          // specifically.
          if (Apps().DrataRa.IsEnabled() || Apps().IsPluginEnabledByApp(plugin)) 
          {
            heartbeat = ((DrataRa.Plugins.Interfaces.IPluginHeartbeatTask)(plugin.Instance));
            // An exception from one plugin is recorded against that plugin, and the loop goes on
            // to the next plugin.
            try 
            {
              heartbeat.HeartbeatTask();
            }
            catch (System.Exception e) 
            {
              PluginErrors.Add(e, plugin);
            }
          }
        }
      }
      //Install Default Plugins
      Logger().LogIt("END Plugin Heartbeat Tasks - START Install Default Plugins");
      Logger().LogIt("END Install Default Plugins");
    }
    internal void SingleHeartbeatCleanup()
    {
      CNotification oNote = null;
      int nTZOffsetOld = 0;
      int nTzOffsetNew = 0;
      CSetting oSetting = null;
      Logger().LogIt("START Cleanup");
      if (SkipStep("fSkipCleanup")) 
      {
        Logger().LogIt("Skipping Heartbeat Cleanup");
      }
      else 
      {
        // The configuration is reloaded before dtLastHeartbeat is stamped with the current UTC
        // time and committed.
        g_config.Load();
        g_config.dtLastHeartbeat = Dates.UTCNow();
        g_config.Commit();
        //Heartbeat cleanup
        oNote = new CNotification();
        // Heartbeat errors recorded earlier are deleted once a cleanup pass is reached.
        if (oNote.HeartbeatErrorOccurred()) 
        {
          oNote.DeleteHeartbeatErrors();
        }
        nTZOffsetOld = g_config.nTZOffsetLast;
        nTzOffsetNew = GetServerTimeZoneOffset();
        // The offsets are compared as strings. If the stored offset is 0 and the server now
        // reports -300, the fragment cache is cleared and -300 is saved as nTZOffsetLast, so the
        // clearing happens once for each change.
        if (Conversion.CStr(nTZOffsetOld) != Conversion.CStr(nTzOffsetNew)) 
        {
          g_oFragmentCache.ClearAll();
          oSetting = new CSetting();
          oSetting.Write("nTZOffsetLast", Conversion.CStr(nTzOffsetNew));
        }
        LogAdminNotifications(FB_NOTIFICATION_MAINTENANCE);
      }
      Logger().LogIt("END Cleanup");
    }
    internal bool SkipStep(string sStep)
    {
      bool SkipStepRet = default(bool);
      bool fResult = default(bool);
      // A step is skipped when either the request flag or the special config flag with that name
      // is true.
      fResult = BoolRequest(sStep) || ReadSpecialConfigFlag(sStep);
      SkipStepRet = fResult;
      return SkipStepRet;
    }
    internal void singleHeartbeat_was()
    {
    }
    /// <summary>
    /// Registers the date tests and always reports the framework as passed.
    /// </summary>
    internal bool StartTestDate()
    {
      bool StartTestDateRet = default(bool);
      bool fFrameworkPassed = default(bool);
      fFrameworkPassed = true;
      AddTest("testLocaleDateConsistency", TestLocaleDateConsistency, "All consistent");
      // The expected value is 1439 minutes, so DayEnd must fall in the last minute of the day that
      // DayStart begins.
      AddTest("testDayStartEnd", TestDayStartEnd, Conversion.CStr(24 * 60 - 1));
      StartTestDateRet = fFrameworkPassed;
      return StartTestDateRet;
    }
    internal string TestLocaleDateConsistency()
    {
      string TestLocaleDateConsistencyRet = default(string);
      Error err = new Error();
      string sLocaleOld = null;
      DateTime dtTime = default(DateTime);
      string localeTest = null;
      DateTime dayStart = default(DateTime);
      DateTime dayEnd = default(DateTime);
      string sResult = null;
      IEnumerator<string> ze = default(IEnumerator<string>);
      string sFormattedTime = null;
      bool fHasHour = default(bool);
      sResult = "";
      // The current locale is saved here and restored after every locale has been tried.
      sLocaleOld = Strings.GetLocale();
      dtTime = Conversion.CDate("2007-11-22");
      // DayStart and DayEnd are computed under the starting locale, as the baseline that each
      // other locale must match.
      dayStart = DayStart(dtTime);
      dayEnd = DayEnd(dtTime);
      ze = ((IEnumerable<string>)g_config.GetLocaleCodeList()).GetEnumerator();
      while (ze.MoveNext())
      {
        localeTest = ze.Current;
        // With Resume set, each failure is loaded into err. A locale that cannot be set leaves
        // err.Number nonzero, and that locale is skipped.
        err.Resume = true;
        try 
        {
          Strings.SetLocale(localeTest);
        }
        catch (System.Exception ex) 
        {
          err.LoadFromException(ex);
        }
        if (err.Number == 0) 
        {
          try 
          {
            sFormattedTime = OurFormatDateTime(dtTime, 2);
          }
          catch (System.Exception ex) 
          {
            err.LoadFromException(ex);
          }
          try 
          {
            // The test date's month is 11, so formats that show the month as digits contain "11".
            // Only those formats go on to the round-trip checks.
            fHasHour = Strings.InStr(sFormattedTime, "11") > 0;
          }
          catch (System.Exception ex) 
          {
            err.LoadFromException(ex);
          }
          if (fHasHour && localeTest != "bg-bg" && localeTest != "th-th" && localeTest != "ar-sa") 
          {
            try 
            {
              // Formatting the date and parsing it back must give the same date; otherwise the
              // locale and its formatted text are appended to the result.
              if (dtTime != Conversion.CDate(sFormattedTime)) 
              {
                sResult = sResult + " " + localeTest + ": " + sFormattedTime;
              }
            }
            catch (System.Exception ex) 
            {
              err.LoadFromException(ex);
            }
            try 
            {
              // Day boundaries computed under the test locale must equal the baseline values.
              if (DayStart(dtTime) != dayStart || DayEnd(dtTime) != dayEnd) 
              {
                sResult = sResult + " " + localeTest + ": START " + DayStart(dtTime) + " - END " + DayEnd(dtTime);
              }
            }
            catch (System.Exception ex) 
            {
              err.LoadFromException(ex);
            }
          }
        }
        // The error state is reset, so a failure in one locale does not skip the checks for the
        // next one.
        err.Resume = false;
        err.Clear();
      }
      // An empty result becomes "All consistent", the exact string the registered test expects.
      if (sResult == "") 
      {
        sResult = "All consistent";
      }
      Strings.SetLocale(sLocaleOld);
      TestLocaleDateConsistencyRet = sResult;
      return TestLocaleDateConsistencyRet;
    }
    internal string TestDayStartEnd()
    {
      string TestDayStartEndRet = default(string);
      string sResult = null;
      // Counts the minutes ("n") from DayStart to DayEnd on 2008-01-01.
      sResult = Conversion.CStr(Dates.DateDiff("n", DayStart(Dates.DateSerial(2008, 1, 1)), DayEnd(Dates.DateSerial(2008, 1, 1))));
      TestDayStartEndRet = sResult;
      return TestDayStartEndRet;
    }
    internal void testDate_was()
    {
    }
    internal bool StartTestDictionary()
    {
      bool StartTestDictionaryRet = default(bool);
      bool fFrameworkPassed = default(bool);
      AddTest("testDictionary", testDictionary, testDictionaryExpected);
      fFrameworkPassed = true;
      StartTestDictionaryRet = fFrameworkPassed;
      return StartTestDictionaryRet;
    }
    internal string testDictionary()
    {
      string testDictionaryRet = default(string);
      WasabiDictionary<string> oHash = null;
      string i = null;
      IEnumerator<string> ze = default(IEnumerator<string>);
      string item = null;
      IEnumerator<string> ze1 = default(IEnumerator<string>);
      string result = null;
      result = "";
      oHash = new WasabiDictionary<string>();
      oHash.Add("Bono", "Vocals");
      oHash.Add("The Edge", "Lead Guitar");
      oHash.Add("Adam Clayton", "Drums -- Oh, no wait");
      // The indexer overwrites the existing key instead of adding a second entry.
      oHash["Adam Clayton"] = "Bass";
      oHash.Add("John Darnielle", "Singer/Songwriter");
      oHash.Remove("John Darnielle");
      if (oHash.Exists("The Edge")) 
      {
        result = result + "The Edge is in the band. He does: " + oHash["The Edge"] + "<br><br>";
      }
      result = result + "--Keys--<br>";
      // Keys are listed first and items second, each followed by <br>, which matches the layout of
      // testDictionaryExpected.
      ze = ((IEnumerable<string>)oHash.Keys()).GetEnumerator();
      while (ze.MoveNext())
      {
        i = ze.Current;
        result = result + i + "<br>";
      }
      result = result + "<br>--Items--<br>";
      ze1 = ((IEnumerable<string>)oHash.Items()).GetEnumerator();
      while (ze1.MoveNext())
      {
        item = ze1.Current;
        result = result + item + "<br>";
      }
      testDictionaryRet = result;
      return testDictionaryRet;
    }
    internal void testDictionary_was()
    {
    }
    internal bool StartTestDiffPatch()
    {
      bool StartTestDiffPatchRet = default(bool);
      bool fFrameworkPassed = default(bool);
      //functions should start with Stest
      AddTest("testDiffPatch", StestDiffPatch, Conversion.CStr(true));
      fFrameworkPassed = true;
      StartTestDiffPatchRet = fFrameworkPassed;
      return StartTestDiffPatchRet;
    }
    internal string StestDiffPatch()
    {
      string StestDiffPatchRet = default(string);
      string sResult = null;
      // Turns the boolean result of testDiffPatch into the same CStr text used as the expected
      // value.
      sResult = sIif(testDiffPatch(), Conversion.CStr(true), Conversion.CStr(false));
      StestDiffPatchRet = sResult;
      return StestDiffPatchRet;
    }
  }
}
