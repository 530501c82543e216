using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
	// The Raw pre and page handlers of time keeping: what the user works on, time intervals and
	// the timesheet, estimates, working schedules, holidays and project percent time.
	internal partial class __Global : GlobalBase
	{
		// -------------------------------------------------------------
		// Working on
		// -------------------------------------------------------------

		/// <summary>
		/// The case the user starts working on ("1234: headline" or a number); 0 stops work.
		/// </summary>
		internal int IxBugWorkOnRequest()
		{
			int ixBug = IntPrefixRequest("ixBug");
			return ixBug == int.MinValue ? 0 : ixBug;
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreWorkOn()
		{
			SetWorkingOn(GetPersonID(), IxBugWorkOnRequest());
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreChangeWorkOnAlaCarte()
		{
			SetWorkingOn(GetPersonID(), IxBugWorkOnRequest());
		}

		// -------------------------------------------------------------
		// Time intervals and the timesheet
		// -------------------------------------------------------------

		/// <summary>
		/// A date field and a time field of the user's time zone, as one UTC time; vbInvalidDate
		/// when the date is missing.
		/// </summary>
		internal System.DateTime UTCDateTimeRequest(string sDate, string sTime)
		{
			System.DateTime dt = DateRequest(sDate);
			System.DateTime dtTime = DateRequest(sTime);
			if (dt == Information.vbInvalidDate)
			{
				return Information.vbInvalidDate;
			}
			if (dtTime != Information.vbInvalidDate)
			{
				dt = dt.Date + dtTime.TimeOfDay;
			}
			return UTCFromCTZ(dt);
		}

		/// <summary>
		/// Saves the interval form (a new interval when ixInterval is missing); the timesheet of
		/// its day shows after, or the form again with its errors.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreEditInterval()
		{
			if (!SubmitEditInterval(UTCDateTimeRequest("dtStartEdit", "dtStartTime"), UTCDateTimeRequest("dtEndEdit", "dtEndTime"), IntPrefixRequest("ixBug"), IntRequest("ixInterval"), ref errMain))
			{
				pg = "pgEditInterval";
			}
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreDeleteInterval()
		{
			CTimeInterval oInterval = new CTimeInterval();

			if (Request["btnDelete"] == FB_YES && oInterval.Load(IntRequest("ixInterval")) && (oInterval.ixPerson == GetPersonID() || IsAdmin()))
			{
				oInterval.fDeleted = true;
				oInterval.Commit();
			}
		}

		/// <summary>
		/// Ends the user's open interval now, so he stops working on its case.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreCloseTimeInterval()
		{
			CTimeInterval oInterval = new CTimeInterval();

			if (oInterval.Load(IntRequest("ixInterval")) && oInterval.ixPerson == GetPersonID() && !oInterval.Ends())
			{
				oInterval.dtEnd = Dates.UTCNow();
				oInterval.Commit();
			}
			SetWorkingOn(GetPersonID(), 0);
		}

		/// <summary>
		/// Checks the timesheet's changed intervals (sData) for conflicts without saving them.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreCheckIntervalEdit()
		{
			AlaCarteStart();
			PostTimesheet(Request["sData"], true, false);
			AlaCarteStop();
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawprePostTimesheet()
		{
			AlaCarteStart();
			PostTimesheet(Request["sData"], true, true);
			AlaCarteStop();
		}

		// -------------------------------------------------------------
		// Estimates: the change is kept in hrsCurrentChange and hrsRemainingChange for the
		// estimate page (RawpgEstimate)
		// -------------------------------------------------------------

		/// <summary>
		/// Gives each case of sBugs the estimate typed (hrsCurrEst), when the user can write it.
		/// </summary>
		internal void SetEstimateFromRequest()
		{
			// An estimate is written as the case form's is ("3 hours", "2 days"); none typed is none entered.
			double hrsNew = Strings.Len(Strings.Trim(Request["hrsCurrEst"] ?? "")) == 0 ? -1 : HoursFromS(Request["hrsCurrEst"]);
			CBug bug;

			hrsCurrentChange = 0;
			hrsRemainingChange = 0;
			if (hrsNew < 0)
			{
				errMain = Swap1(FB_NO_ESTIMATE_ENTERED, sBugs);
				return;
			}
			foreach (string sBug in Strings.Split(sBugs, ","))
			{
				bug = new CBug();
				if (bug.Load(sBug) && GetProject(bug.ixProject).CanWriteBugs())
				{
					hrsCurrentChange += hrsNew - bug.hrsCurrEst;
					hrsRemainingChange += hrsNew - bug.hrsCurrEst;
					bug.hrsCurrEst = hrsNew;
					bug.Edit(GetPersonID(), "", "", false, false);
				}
			}
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreEnterEstimate()
		{
			SetEstimateFromRequest();
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreEditEstimate()
		{
			SetEstimateFromRequest();
		}

		/// <summary>
		/// Drops an estimate typed but not saved: nothing changes.
		/// </summary>
		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreDiscardEst()
		{
			hrsCurrentChange = 0;
			hrsRemainingChange = 0;
		}

		// -------------------------------------------------------------
		// Working schedules, holidays, percent time
		// -------------------------------------------------------------

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreSaveWorkingSchedule()
		{
			pg = Request["pgBack"];
			if (!SaveWorkingSchedule(ref errSchedule))
			{
				pg = "pgWorkingSchedule";
			}
		}

		/// <summary>
		/// The holiday the edit pane posts (the ...ToEdit fields), checked; the errors go to
		/// errName, errDate and errDate2.
		/// </summary>
		internal bool SaveHolidayFromRequest(CHoliday holiday)
		{
			holiday.sHoliday = Request["sHolidayToEdit"] ?? "";
			holiday.dtHoliday = UTCDateTimeRequest("dtHolidayToEdit", "dtTimeToEdit");
			holiday.dtHolidayEnd = UTCDateTimeRequest("dtHolidayEndToEdit", "dtEndTimeToEdit");
			if (!OurIsDate(holiday.dtHoliday, ref errDate) | !OurIsDate(holiday.dtHolidayEnd, ref errDate2))
			{
				return false;
			}
			if (BoolRequest("fAllDay"))
			{
				holiday.AllDay();
			}
			return holiday.CheckFields(ref errName, ref errDate2) && holiday.Commit();
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreNewHoliday()
		{
			CHoliday holiday = new CHoliday();
			int ixPerson = IntRequest("ixPersonToEdit");

			holiday.ixPerson = ixPerson == int.MinValue ? 0 : ixPerson;
			SaveHolidayFromRequest(holiday);
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreEditHoliday()
		{
			CHoliday holiday = new CHoliday();

			if (holiday.Load(IntRequest("ixHolidayToEdit")))
			{
				SaveHolidayFromRequest(holiday);
			}
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreDeleteHoliday()
		{
			CHoliday holiday = new CHoliday();

			if (holiday.Load(IntRequest("ixToDelete")))
			{
				holiday.Delete();
			}
		}

		/// <summary>
		/// The holidays of a schedule (ixPerson, 0 for the site's) as the list answers an edit:
		/// ala carte, the table or the errors; else the page with the edit pane.
		/// </summary>
		internal void ShowHolidaysAfterEdit()
		{
			int ixPerson = IntRequest("ixPerson");

			if (ixPerson == int.MinValue)
			{
				ixPerson = IntRequest("ixPersonToEdit") == int.MinValue ? 0 : IntRequest("ixPersonToEdit");
			}
			if (fAlaCarte)
			{
				AlaCarteStart();
				ListHolidaysAlaCarte(ixPerson, IntRequest("idEditableRow"), errName, errDate, errDate2, Request["pgBack"]);
				AlaCarteStop();
			}
			else
			{
				EditableHolidayPane(ixPerson);
				ListHolidays(ixPerson, Request["pgBack"]);
			}
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgEditHoliday()
		{
			ShowHolidaysAfterEdit();
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpgDeleteHoliday()
		{
			ShowHolidaysAfterEdit();
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreEditProjectPercentTime()
		{
			PercentTimeEditor(IntRequest("ixPerson")).PreEditProjectPercentTime();
		}

		[CodeGenerator("defaultrunner", "Normal"), UseAlias]
		internal void RawpreDeleteProjectPercentTime()
		{
			PercentTimeEditor(IntRequest("ixPerson")).PreDeleteProjectPercentTime();
		}
	}
}
