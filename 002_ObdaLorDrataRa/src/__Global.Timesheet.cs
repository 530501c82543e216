/*
 * Renders and processes a person's timesheet of time intervals against cases: the HTML table, an
 * inline editing pane and form, a delete confirmation, and the XML answers to a posted timesheet.
 * Edits arrive either one at a time through SubmitEditInterval or as one packed string through
 * PostTimesheet. Both paths put intervals into a WasabiDictionary keyed by running counts. Then
 * LoadPotentialConflicts adds the person's stored intervals for the affected days,
 * ResolveTimesheetConflicts checks every pair, and CommitTimesheet acts on the ixInterval and
 * fToDelete values left on each entry. The order matters: overlaps with stored intervals can only
 * be found after those intervals are loaded into the dictionary.
 */
using System;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
namespace ObdaLor.DrataRa {
	using DateTime = System.DateTime;
internal partial class __Global : GlobalBase {
	/// <summary>
	/// Reads the end column's width in em from the text field FB_CSS_TIMESHEET_END_TIME_EM through
	/// CLng, so this width is kept as a string, not a constant.
	/// </summary>
	[ExecuteAnywhere] internal int TIMESHEET_END_TIME_EM() {
		int functionReturnValueTIMESHEET_END_TIME_EM;
		functionReturnValueTIMESHEET_END_TIME_EM = Conversion.CLng(FB_CSS_TIMESHEET_END_TIME_EM);
		return functionReturnValueTIMESHEET_END_TIME_EM;
	}//end of function TIMESHEET_END_TIME_EM

	/// <summary>
	/// Adds up the widths of the six columns that TimesheetDisplay writes in its header, in the
	/// same order: edit, delete 6, start 6, end, case 6, title 25. For example, an edit width of 4
	/// and an end width of 8 give 4+6+6+8+6+25 = 55 em.
	/// </summary>
	[ExecuteAnywhere] internal int TIMESHEET_FRAME_EM() {
		int functionReturnValueTIMESHEET_FRAME_EM;
		functionReturnValueTIMESHEET_FRAME_EM = TIMESHEET_EDIT_EM() + 6 + 6 + TIMESHEET_END_TIME_EM() + 6 + 25;
		return functionReturnValueTIMESHEET_FRAME_EM;
	}//end of function TIMESHEET_FRAME_EM

	/// <summary>
	/// Texts written into this file's markup, XML errors and messages; FB_CSS_TIMESHEET_END_TIME_EM
	/// is the only one read as a number.
	/// </summary>
	public string FB_ADD_INTERVAL;
	public string FB_AUTO_RESOLVE;
	public string FB_CSS_TIMESHEET_END_TIME_EM;
	public string FB_DELETE_INTERVAL;
	public string FB_END;
	public string FB_END_BEFORE_START;
	public string FB_INTERVALS_CONFLICT;
	public string FB_NO_ESTIMATE_ENTERED;
	public string FB_NO_INTERVALS_FOR_DATE;
	public string FB_START;
	/// <summary>
	/// Writes the client-side pane set named TimesheetTable: an edit pane holding a default
	/// EditIntervalForm, and a confirmation pane whose empty idTimesheetConfirmMsg span is left for
	/// the page's script to fill. Both cancel buttons hide the pane through
	/// EditableTableManager.hidePane('TimesheetTable'), so that name must stay the same as the one
	/// passed to EditableTablePaneBegin.
	/// </summary>
	[Picture]
	[ExecuteAnywhere] internal void EditIntervalPane() {
		// Each Begin call here is closed by a matching PaneEnd or EditableTablePaneEnd further
		// down, in reverse order, so the markup nests correctly.
		EditableTablePaneBegin("TimesheetTable");
		EditablePaneBegin();
		EditableTableSize(300);
		// Called with no arguments, so every parameter is null and the form falls back to today's
		// date, the current time, no case and no errors.
		EditIntervalForm();
		Response.Write("\r\n\t");
		PaneEnd();
		DeletePaneBegin();
		Response.Write("\r\n\t\t\t<form onsubmit=\"return false;\">\r\n\t\t\t");
		DlgInstructions("<span id=\"idTimesheetConfirmMsg\"></span><br /><span id=\"idTimesheetResolveMsg\">" + FB_AUTO_RESOLVE + "</span>");
		Response.Write("\r\n\t\t\t<br/>\r\n\t\t\t<input type=\"submit\" id=\"idTimesheetConfirmOk\" cHotKey=\"o\" id=\"Button_Cancel\" value=\"");
		Response.Write(FB_OK);
		Response.Write("\" class=\"dlgButton\" NAME=\"ok_TimesheetTable\" />\r\n\t\t\t<input type=\"button\" id=\"idTimesheetConfirmCancel\" cHotKey=\"c\" value=\"");
		Response.Write(FB_CANCEL);
		Response.Write("\" class=\"dlgButton\" onclick=\"EditableTableManager.hidePane('TimesheetTable');return false;\" NAME=\"cancel_TimesheetTable\" />\r\n\t\t\t</form>\r\n\t\t");
		PaneEnd();
		EditableTablePaneEnd();
	}//end of function EditIntervalPane

	/// <summary>
	/// Fills the edit form in three layers. It starts with the current UTC time, replaces that with
	/// the stored interval when ixInterval is above 0, and then lets any non-empty request field
	/// override each value. For example, a request with ixInterval=12 and only dtEndTime set shows
	/// interval 12's start and case, with the end time taken from the request.
	/// </summary>
	internal void EditIntervalRequest() {
		DateTime dtStart;
		DateTime dtEnd;
		string ixBug;
		int ixInterval;
		CTimeInterval oti;
		DateTime dtStartEdit;
		DateTime dtStartTime;
		DateTime dtEndEdit;
		DateTime dtEndTime;
		dtStart = Dates.UTCNow();
		dtEnd = Dates.UTCNow();
		ixBug = "";
		ixInterval = IntRequest("ixInterval");
		// IntRequest's int.MinValue is treated as an absent number and becomes 0, so the form then
		// describes a new interval.
		if (ixInterval == int.MinValue) {
			ixInterval = 0;
		}
		if (ixInterval > 0) {
			oti = new CTimeInterval();
			oti.Load(ixInterval);
			dtStart = oti.dtStart;
			// An interval with no end gets vbInvalidDate as its end. EditIntervalForm recognises
			// that value: it leaves out the end time field and sends -1 as the end date.
			dtEnd = dtIif(oti.Ends(), oti.dtEnd, Information.vbInvalidDate);
			ixBug = Conversion.CStr(oti.ixBug);
		}
		// Each date or time comes from the request only when that field is non-empty; otherwise it
		// keeps the stored value or the current time.
		dtStartEdit = dtIif(!IsNothingOrEmpty(Request["dtStartEdit"]), DateRequest("dtStartEdit"), dtStart);
		dtStartTime = dtIif(!IsNothingOrEmpty(Request["dtStartTime"]), DateRequest("dtStartTime"), dtStart);
		dtEndEdit = dtIif(!IsNothingOrEmpty(Request["dtEndEdit"]), DateRequest("dtEndEdit"), dtEnd);
		dtEndTime = dtIif(!IsNothingOrEmpty(Request["dtEndTime"]), DateRequest("dtEndTime"), dtEnd);
		// The case number is replaced only by a non-empty request value, so a blank field keeps
		// the stored interval's case.
		ixBug = sIif((Strings.Len(Request["ixBug"]) > 0), Request["ixBug"], ixBug);
		// errDate and errMain are not locals; they are members of this class. SubmitEditInterval
		// writes errDate directly, so messages set while submitting reach the redrawn form.
		EditIntervalForm(ixInterval: ixInterval, dtStartEdit: dtStartEdit, dtStartTime: dtStartTime, dtEndEdit: dtEndEdit, dtEndTime: dtEndTime, ixBug: ixBug, errDate: errDate, errMain: errMain);
	}//end of function EditIntervalRequest

	/// <summary>
	/// Writes the interval editor as a GET form to default.asp with pre=preEditInterval, which
	/// Timesheet.submitEditor intercepts. Each null parameter takes the default noted beside it.
	/// The dates travel in hidden fields in the raw form made by CTZsDateRawFromUTC, while the
	/// visible boxes hold only the times. Error texts are passed through UnicodeClean before they
	/// are shown.
	/// </summary>
	[Picture]
	[ExecuteAnywhere] internal void EditIntervalForm(/* WAS_OPTIONAL: DefaultParameterValue(0) */ Nullable<int> ixInterval = null, /* WAS_OPTIONAL: DefaultParameterValue( DateValue(UTCNow()) ) */ Nullable<DateTime> dtStartEdit = null, /* WAS_OPTIONAL: DefaultParameterValue( UTCNow() ) */ Nullable<DateTime> dtStartTime = null, /* WAS_OPTIONAL: DefaultParameterValue( DateValue(UTCNow()) ) */ Nullable<DateTime> dtEndEdit = null, /* WAS_OPTIONAL: DefaultParameterValue( UTCNow() ) */ Nullable<DateTime> dtEndTime = null, /* WAS_OPTIONAL: DefaultParameterValue("") */ string ixBug = null, /* WAS_OPTIONAL: DefaultParameterValue("") */ string errDate = null, /* WAS_OPTIONAL: DefaultParameterValue("") */ string errMain = null) {
		string zsEndRaw;
		if (ixInterval == null) {
			ixInterval = 0;
		}
		if (dtStartEdit == null) {
			dtStartEdit = Dates.DateValue(Dates.UTCNow());
		}
		if (dtStartTime == null) {
			dtStartTime = Dates.UTCNow();
		}
		if (dtEndEdit == null) {
			dtEndEdit = Dates.DateValue(Dates.UTCNow());
		}
		if (dtEndTime == null) {
			dtEndTime = Dates.UTCNow();
		}
		if (ixBug == null) {
			ixBug = "";
		}
		if (errDate == null) {
			errDate = "";
		}
		if (errMain == null) {
			errMain = "";
		}
		// "-1" is sent as dtEndEdit when the interval has no end; otherwise the end date is sent
		// in raw form.
		zsEndRaw = "-1";
		if (!(dtEndEdit.Value == Information.vbInvalidDate)) {
			zsEndRaw = CTZsDateRawFromUTC(dtEndEdit.Value);
		}
		Response.Write("\r\n\t<form method=\"get\" action=\"default.asp\" onSubmit=\"return Timesheet.submitEditor();\">\r\n\t\t<input type=\"hidden\" name=\"pre\" value=\"preEditInterval\" />\r\n\t\t<input type=\"hidden\" name=\"pg\" value=\"pgTimesheet\" />\r\n\t\t<input type=\"hidden\" name=\"ixInterval\" value=\"");
		Response.Write(UnicodeClean(Conversion.CStr(ixInterval.Value)));
		Response.Write("\" />\r\n\t\t<input type=\"hidden\" name=\"dt\" value=\"");
		// dt and dtStartEdit both carry the start date.
		Response.Write(CTZsDateRawFromUTC(dtStartEdit.Value));
		Response.Write("\" />\r\n\t\t<input type=\"hidden\" name=\"dtStartEdit\" value=\"");
		Response.Write(CTZsDateRawFromUTC(dtStartEdit.Value));
		Response.Write("\" />\r\n\t\t<input type=\"hidden\" name=\"dtEndEdit\" value=\"");
		Response.Write(zsEndRaw);
		Response.Write("\" />\r\n\t\t<div id=\"timesheet_edit_alignment\">\r\n\t\t\t<div>\r\n\t\t\t\t<p class=\"dlg\" style=\"display:inline;\"><span id=\"sTimesheetEdit\"></span></p>\r\n\t\t\t</div>\r\n\t\t\t<div style=\"float:left; margin:0.25em;\">\r\n\t\t\t\t");
		DlgInstructionsWidth(FB_START, Conversion.CStr(50));
		ShowTime("dtStartTime", dtStartTime.Value, "timesheetEditing", false);
		Response.Write("\r\n\t\t\t</div>\r\n\t\t\t<div id=\"idTimesheetEditorEndTime\" style=\"float:left; margin:0.25em;\">\r\n\t\t\t\t");
		// The end label and time box are written only when an end exists, so an open interval is
		// edited without an end field.
		if (!(dtEndEdit.Value == Information.vbInvalidDate)) {
			Response.Write("\r\n\t\t\t\t\t");
			DlgInstructionsWidth(FB_END, Conversion.CStr(50));
			ShowTime("dtEndTime", dtEndTime.Value, "timesheetEditing", false);
			Response.Write("\r\n\t\t\t\t");
		}
		Response.Write("\r\n\t\t\t</div>\r\n\t\t\t<div style=\"clear:left; margin:0.25em;\">");
		// Date errors appear under the start and end times; case errors appear under the case
		// search box.
		DlgEditErrorContainer("dtEditError", UnicodeClean(errDate));
		Response.Write("</div>\r\n\t\t\t<div style=\"margin:0.25em;\">\r\n\t\t\t\t");
		DlgInstructionsWidth(FB_CASE, Conversion.CStr(50));
		Response.Write("\r\n\t\t\t\t");
		DlgBugSearchTextBox("ixBugEdit", "ixBug", UnicodeClean(ixBug), "");
		Response.Write("\r\n\t\t\t\t");
		DlgEditErrorContainer("ixBugEditError", UnicodeClean(errMain));
		Response.Write("\r\n\t\t\t</div>\r\n\t\t\t<div style=\"margin:0.25em; margin-top:0.5em;\">\r\n\t\t\t\t<input type=\"submit\" name=\"OK\" id=\"timesheet_edit_ok\" cHotKey=\"o\" value=\"");
		Response.Write(FB_OK);
		Response.Write("\" class=\"dlgButton\"/>\r\n\t\t\t\t<input type=\"submit\" id=\"timesheet_edit_cancel\" cHotKey=\"c\" value=\"");
		Response.Write(FB_CANCEL);
		Response.Write("\" onclick=\"EditableTableManager.hidePane('TimesheetTable'); return false;\" name=\"cancel_TimesheetTable\" class=\"dlgButton\"/>\r\n\t\t\t</div>\r\n\t\t</div>\r\n\t</form>\r\n\t");
	}//end of function EditIntervalForm

	/// <summary>
	/// Stores one edited or new interval. First it checks through CanWorkOn whether the current
	/// person may log time on the case, and turns a refusal into an errMain message. With no
	/// errors, it checks the dates, writes the interval, marks it fToChange and runs the load,
	/// resolve and commit steps on it. If ResolveTimesheetConflicts reports a conflict, the result
	/// of CommitTimesheet is returned; if not, true is returned, because the interval was already
	/// stored above. Any error returns false.
	/// </summary>
	internal bool SubmitEditInterval(DateTime dtStart, DateTime dtEnd, int ixBug, int ixInterval, ref string errMain) {
		bool functionReturnValue = false;
		CBug bug;
		CTimeInterval think;
		CTimeIntervalList ctil;
		WasabiDictionary<CTimeInterval> dictti;
		functionReturnValue = false;
		if (!Information.IsNumeric(ixBug)) {
			ixBug = -1;
		}
		bug = new CBug();
		int bugStatus;
		bugStatus = CanWorkOn(GetPersonID(), ixBug);
		// Status -1 reports a deleted case, -3 a missing estimate and -4 no permission. Status -2
		// sets no message, so the save goes ahead.
		if (bugStatus == -1) {
			errMain = Swap1(FB_BUG_DELETED, Conversion.CStr(ixBug));
		}
		else {
			if (bugStatus == -2) {
			}
			else {
				if (bugStatus == -3) {
					errMain = Swap1(FB_NO_ESTIMATE_ENTERED, Conversion.CStr(ixBug));
				}
				else {
					if (bugStatus == -4) {
						errMain = Swap1(FB_NO_PERMISSION_ON_BUG, Conversion.CStr(ixBug));
					}
				}
			}
		}
		// errDate is the class member here, so a date error set earlier in the same request also
		// stops the save.
		if (errDate == "" && errMain == "") {
			// Both an end before the start and a start in the future give FB_END_BEFORE_START. For
			// example, start 10:00 and end 09:30 fails, and so does any start later than now. The
			// IsDate check lets an interval with no end pass.
			if ((Information.IsDate(dtEnd) && dtStart > dtEnd) || dtStart > Dates.UTCNow()) {
				errDate = FB_END_BEFORE_START;
			}
			else {
				think = new CTimeInterval();
				if (Information.IsNumeric(ixInterval)) {
					// Loads the stored interval by its number, overwrites its times, person and
					// case, and commits it before the conflict pass.
					think.Load(Conversion.CLng(ixInterval));
					think.dtStart = dtStart;
					think.dtEnd = dtEnd;
					think.ixPerson = GetPersonID();
					think.ixBug = Conversion.CLng(ixBug);
					think.Commit();
				}
				else {
					think.Create(GetPersonID(), ixBug, dtStart, dtEnd);
				}
				// fToChange makes LoadPotentialConflicts fetch the stored intervals around this
				// one.
				think.fToChange = true;
				ctil = new CTimeIntervalList();
				dictti = new WasabiDictionary<CTimeInterval>();
				// The edited interval takes key "0". Entries added later are keyed by the
				// dictionary's count ("1", "2", and so on), so keys stay unique as long as nothing
				// is removed before those additions.
				dictti[Conversion.CStr(0)] = think;
				LoadPotentialConflicts(dictti);
				if (ResolveTimesheetConflicts(dictti)) {
					functionReturnValue = CommitTimesheet(dictti);
				}
				else {
					functionReturnValue = true;
				}
			}
		}
		return functionReturnValue;
	}//end of function SubmitEditInterval

	/// <summary>
	/// Writes a confirmation form that posts pre=preDeleteInterval with the interval's number. The
	/// interval is loaded only to send its start date as dt. Both buttons are named btnDelete, so
	/// the handler can tell yes from no only by the value posted, FB_YES or FB_NO.
	/// </summary>
	internal void DeleteInterval(int ixInterval) {
		CTimeInterval think;
		think = new CTimeInterval();
		think.Load(ixInterval);
		Response.Write("\r\n\t<form method=\"post\" action=\"default.asp\">\r\n\t\t<input type=\"hidden\" value=\"");
		Response.Write(ixInterval);
		Response.Write("\" name=\"ixInterval\" />\r\n\t\t<input type=\"hidden\" value=\"preDeleteInterval\" name=\"pre\" />\r\n\t\t<input type=\"hidden\" name=\"dt\" value=\"");
		Response.Write(CTZsDateRawFromUTC(think.dtStart));
		Response.Write("\" />\r\n\t\t");
		Response.Write(FB_DELETE_INTERVAL);
		Response.Write("<br />\r\n\t\t<br />\r\n\t\t<input type=\"submit\" class=\"dlgButton\" value=\"");
		Response.Write(FB_YES);
		Response.Write("\" name=\"btnDelete\" />\r\n\t\t<input type=\"submit\" class=\"dlgButton\" value=\"");
		Response.Write(FB_NO);
		Response.Write("\" name=\"btnDelete\" />\r\n\t</form>\r\n");
	}//end of function DeleteInterval

	/// <summary>
	/// Parses sData as intervals separated by "|", with fields inside each interval separated by
	/// "!!!". A part with fewer than five fields (UBound below 4) is skipped. For example,
	/// "a!!!b!!!c!!!d!!!e|x" yields one interval, and "x" is dropped. The batch is committed only
	/// when fCommit is set and no conflict was found; a failed commit adds fCommitFail=1. Every
	/// entry is then serialized, including stored intervals pulled in by the conflict search, so
	/// the client receives the whole resolved set.
	/// </summary>
	internal void PostTimesheet(string sData, bool fAlaCarte, bool fCommit) {
		bool fSomeIntervalConflict;
		string[] rgsIntervals;
		string sIV;
		WasabiDictionary<CTimeInterval> dictti;
		CTimeInterval think;
		fSomeIntervalConflict = false;
		dictti = new WasabiDictionary<CTimeInterval>();
		foreach (string sPart in Strings.Split(sData, "|")) {
			sIV = sPart;
			rgsIntervals = Strings.Split(sIV, "!!!");
			if (Information.UBound(rgsIntervals) >= 4) {
				think = new CTimeInterval();
				think.FromRg(rgsIntervals);
				// Keys follow arrival order, "0", "1", "2" and so on, matching the count at the
				// time each interval is added.
				dictti[Conversion.CStr(dictti.Count)] = think;
			}
		}//end of for each
		LoadPotentialConflicts(dictti);
		fSomeIntervalConflict = ResolveTimesheetConflicts(dictti);
		if (fCommit && !fSomeIntervalConflict) {
			if (!CommitTimesheet(dictti)) {
				XMLElement("fCommitFail", "1");
			}
		}
		foreach (CTimeInterval tiItem in dictti.Items()) {
			think = tiItem;
			SerializeTimeInterval(think);
		}//end of for each
		if (fSomeIntervalConflict) {
			XMLError(FB_INTERVALS_CONFLICT + " " + FB_AUTO_RESOLVE);
		}
	}//end of function PostTimesheet

	//  Load all existing timeintervals that conflict with those in dictti and add them to dictti.
	internal void LoadPotentialConflicts(WasabiDictionary<CTimeInterval> dictti) {
		// Only entries flagged fToChange query the store, over their own start-to-end day range
		// for the current person. A stored row is added only when no entry already has the same
		// ixInterval, so an interval being edited is not loaded a second time. Added entries are
		// keyed by the current count, like those in PostTimesheet.
		CTimeIntervalList ctil;
		CTimeInterval thinkA;
		CTimeInterval thinkB;
		RecordSet rs;
		bool fAlreadyInDict;
		ctil = new CTimeIntervalList();
		foreach (CTimeInterval tiOuter in dictti.Items()) {
			thinkA = tiOuter;
			if (thinkA.fToChange) {
				rs = ctil.ListDayRangeIntervals(GetPersonID(), thinkA.dtStart, thinkA.dtEnd);
				while (!rs.EOF) {
					fAlreadyInDict = false;
					foreach (CTimeInterval tiInner in dictti.Items()) {
						thinkB = tiInner;
						if (thinkB.ixInterval == (int)rs["ixInterval"].Value) {
							fAlreadyInDict = true;
						}
					}//end of for each
					if (!fAlreadyInDict) {
						thinkA = new CTimeInterval();
						thinkA.Load(rs);
						dictti[Conversion.CStr(dictti.Count)] = thinkA;
					}
					rs.MoveNext();
				}
			}
		}//end of for each
	}//end of function LoadPotentialConflicts

	/// <summary>
	/// Tests every ordered pair of distinct entries, comparing by reference, with Conflicts; n
	/// entries give n×(n−1) tests, so 3 entries give 6. Any conflict makes the result true, so true
	/// means an overlap was found, not that anything failed. When ResolveConflict returns an
	/// interval, it is appended to the dictionary under the next count.
	/// </summary>
	internal bool ResolveTimesheetConflicts(WasabiDictionary<CTimeInterval> dictti) {
		bool functionReturnValue = false;
		CTimeInterval thinkA;
		CTimeInterval thinkB;
		CTimeInterval thinkNew;
		functionReturnValue = false;
		foreach (CTimeInterval tiOuter in dictti.Items()) {
			thinkA = tiOuter;
			foreach (CTimeInterval tiInner in dictti.Items()) {
				thinkB = tiInner;
				if (thinkA != thinkB && thinkA.Conflicts(thinkB)) {
					functionReturnValue = true;
					thinkNew = thinkA.ResolveConflict(thinkB);
					if (thinkNew != null) {
						dictti[Conversion.CStr(dictti.Count)] = thinkNew;
					}
				}
			}//end of for each
		}//end of for each
		return functionReturnValue;
	}//end of function ResolveTimesheetConflicts

	//  Takes a list of timeintervals, deletes all ones that need to be deleted, commits ones that need to be changed, makes new ones
	//  that should be.  Returns false if anything goes wrong.
	internal bool CommitTimesheet(WasabiDictionary<CTimeInterval> dictti) {
		// An entry with ixInterval below 1 is not stored yet. It is set to -1 and then either
		// dropped, if it is marked for deletion, or created. A stored entry is deleted only when
		// it is both marked fToDelete and has an end; otherwise it is committed, so an open
		// interval marked for deletion is saved instead. The first Create or Commit that fails
		// returns false at once, and the writes already made stay in place.
		bool functionReturnValue = false;
		CTimeInterval thinkA;
		foreach (string dictKey in dictti.Keys()) {
			thinkA = dictti[dictKey];
			if (thinkA.ixInterval < 1) {
				thinkA.ixInterval = -1;
				if (thinkA.fToDelete) {
					dictti.Remove(dictKey);
				}
				else {
					if (!thinkA.Create(GetPersonID(), thinkA.ixBug, thinkA.dtStart, thinkA.dtEnd)) {
						functionReturnValue = false;
						return functionReturnValue;
					}
				}
			}
			else {
				if (thinkA.fToDelete && thinkA.Ends()) {
					thinkA.Delete();
					dictti.Remove(dictKey);
				}
				else {
					if (!thinkA.Commit()) {
						functionReturnValue = false;
						return functionReturnValue;
					}
				}
			}
		}//end of for each
		//  If we made it through the loop without returning, that means no errors.
		functionReturnValue = true;
		return functionReturnValue;
	}//end of function CommitTimesheet

	/// <summary>
	/// Serializes every interval the current person has on day dt. One CTimeInterval object is
	/// reloaded for each row and written out before the next row replaces its contents. The
	/// recordset is closed at the end.
	/// </summary>
	internal void AlaCarteLoadTimesheet(DateTime dt) {
		CTimeIntervalList ctil;
		CTimeInterval think;
		RecordSet rs;
		ctil = new CTimeIntervalList();
		think = new CTimeInterval();
		rs = ctil.ListDaysIntervals(GetPersonID(), dt);
		while (!rs.EOF) {
			think.Load(rs);
			SerializeTimeInterval(think);
			rs.MoveNext();
		}//end of while
		CloseRS(ref rs);
	}//end of function AlaCarteLoadTimesheet

	/// <summary>
	/// Wraps the interval's own serialized output in a TimeInterval CDATA element; the start and
	/// stop calls must stay paired around it.
	/// </summary>
	internal void SerializeTimeInterval(CTimeInterval oti) {
		XMLCDataStart("TimeInterval");
		oti.Serialize();
		XMLCDataStop("TimeInterval");
	}//end of function SerializeTimeInterval

	/// <summary>
	/// Writes a date picker form that posts pg=pgTimesheet with the chosen day as dt, set to now by
	/// default.
	/// </summary>
	internal void ChangeTimesheet() {
		Response.Write("<form method=\"post\" action=\"default.asp\">\r\n\t\t<input type=\"hidden\" name=\"pg\" value=\"pgTimesheet\" />\r\n\t\t");
		ShowCalendar("dt", "", Dates.UTCNow(), true, "dlg", Conversion.CStr(false), "");
		Response.Write("\r\n\t\t<br />\r\n\t\t<br />\r\n\t\t<input type=\"submit\" value=\"");
		Response.Write(FB_OK);
		Response.Write("\" />\r\n\t</form>\r\n\t");
	}//end of function ChangeTimesheet

	/// <summary>
	/// Writes the timesheet table. Its header widths add up to TIMESHEET_FRAME_EM, one TimesheetRow
	/// is written per interval, and an add link opens a new interval on day dt. fPopup defaults to
	/// true and adds the element ids that the page's script looks up. The save and cancel buttons
	/// are written only when fButtons is set.
	/// </summary>
	[Picture]
	[ExecuteAnywhere] internal void TimesheetDisplay(CTimeInterval[] rgoti, bool fCheckboxes, bool fButtons, DateTime dt, /* WAS_OPTIONAL: DefaultParameterValue(true) */ Nullable<bool> fPopup = null) {
		int i;
		CTimeInterval think;
		int lBase;
		int lMax;
		int lStep;
		string sOnClick;
		string sLink;
		if (fPopup == null) {
			fPopup = true;
		}
		Response.Write("\r\n\t<table ");
		Response.Write(sIif(fPopup.Value, "id=\"idTimesheetTable\"", ""));
		Response.Write(" cellspacing=\"0\" class=\"biglist\">\r\n\t\t<tr>\r\n\t\t\t<th style=\"width: ");
		Response.Write(TIMESHEET_EDIT_EM());
		Response.Write("em; text-align:center;\">");
		Response.Write(FB_EDIT);
		Response.Write("</th>\r\n\t\t\t<th style=\"width: ");
		Response.Write(6);
		Response.Write("em; text-align:center;\">");
		Response.Write(FB_DELETE);
		Response.Write("</th>\r\n\t\t\t<th style=\"width: ");
		Response.Write(6);
		Response.Write("em;\">");
		Response.Write(FB_START);
		Response.Write("</th>\r\n\t\t\t<th style=\"width: ");
		Response.Write(TIMESHEET_END_TIME_EM());
		Response.Write("em;\">");
		Response.Write(FB_END);
		Response.Write("</th>\r\n\t\t\t<th style=\"width: ");
		Response.Write(6);
		Response.Write("em;\">");
		Response.Write(FB_CASE);
		Response.Write("</th>\r\n\t\t\t<th style=\"width: ");
		Response.Write(25);
		Response.Write("em;\">");
		Response.Write(FB_TITLE);
		Response.Write("</th>\r\n\t\t</tr>\r\n\t\t");
		// UBound below 0 means the array is empty, so a single message cell replaces the rows.
		if (Information.UBound(rgoti) < 0) {
			Response.Write("<td align=\"center\" colspan=\"5\">");
			Response.Write(FB_NO_INTERVALS_FOR_DATE);
			Response.Write("</td>");
		}
		lBase = 0;
		lMax = Information.UBound(rgoti);
		lStep = 1;
		for (i = lBase; i <= lMax; i += lStep) {
			think = rgoti[i];
			TimesheetRow(think, fCheckboxes);
		}
		sOnClick = "return Timesheet.showAdder(this);";
		// Puts the day, converted from UTC, into both dtStartEdit and dtEndEdit.
		// EditIntervalRequest reads these as overrides, so the new interval's dates default to the
		// displayed day.
		sLink = "default.asp?pg=pgEditInterval&amp;dtStartEdit=" + UnicodeClean(Conversion.CStr(CTZFromUTC(dt))) + "&amp;dtEndEdit=" + UnicodeClean(Conversion.CStr(CTZFromUTC(dt)));
		Response.Write("\r\n\t\t<tr>\r\n\t\t\t<th align=\"left\" colspan=\"6\">\r\n\t\t\t\t");
		NewIconJS(sLink, sOnClick);
		Response.Write("\r\n\t\t\t\t&nbsp;\r\n\t\t\t\t<a href=\"");
		Response.Write(sLink);
		Response.Write("\" ");
		Response.Write(sIif(fPopup.Value, "id=\"idNewTimeInterval\"", ""));
		Response.Write(" cHotKey=\"+\" onclick=\"");
		Response.Write(sOnClick);
		Response.Write("\">");
		Response.Write(FB_ADD_INTERVAL);
		Response.Write("</a>\r\n\t\t\t</th>\r\n\t\t</tr>\r\n\t\t");
		if (fButtons) {
			Response.Write("\r\n\t\t\t<tr>\r\n\t\t\t\t<td align=\"right\" colspan=\"6\" style=\"padding-top:1em;\">\r\n\t\t\t\t\t<input type=\"submit\" class=\"dlgButton\" name=\"btnScheduleWorkOn\" ");
			Response.Write(sIif(fPopup.Value, "id=\"timesheet_submit\"", ""));
			Response.Write(" cHotKey=\"o\" value=\"");
			Response.Write(FB_SAVE);
			Response.Write("\" /> \r\n\t\t\t\t\t<input type=\"button\" class=\"dlgButton\" ");
			Response.Write(sIif(fPopup.Value, "id=\"timesheet_cancel\"", ""));
			Response.Write(" cHotKey=\"c\" value=\"");
			Response.Write(FB_CANCEL);
			Response.Write("\" onclick=\"ClockPopup.hide(); return false;\" NAME=\"timesheet_cancel\"/>\r\n\t\t\t\t</td>\r\n\t\t\t</tr>\r\n\t\t");
		}
		Response.Write("\r\n\t</table>\r\n");
	}//end of function TimesheetDisplay
}

}
