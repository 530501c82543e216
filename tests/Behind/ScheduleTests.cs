/*
 * Drives the site through its own pages and forms to check the working schedule and holidays,
 * timesheet intervals and the elapsed time they add to a case, estimates and the ship date graphs
 * they feed, and the share of a person's time given to each project. Each test logs on as the
 * admin with BehindSite and reads results back from the page bodies, so the order of a test's
 * requests matters. The helpers at the end make uniquely named cases and milestones, clear and set
 * percent times, and read a ship date out of the graph data. Any ids the tests need are parsed out
 * of links and script data with regular expressions.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests.Behind
{
	// Time and schedules behind the licence check: the working schedule and holidays, timesheets,
	// estimates and ship dates, project percent time, graphs.
	public class ScheduleTests
	{
		[Fact]
		public void TheWorkingScheduleAndItsHolidaysAreKept()
		{
			// The page is fetched first so its action token can be read; both schedule posts below
			// reuse that one token.
			BehindSite site = BehindSite.Admin();
			site.Get("default.asp?pg=pgWorkingSchedule");
			string sToken = site.ActionToken();
			// A workday starting at 3:00 PM and ending at 9:00 AM ends before it starts, so the
			// save is refused and the page shows the error.
			site.Post("default.asp", "pre", "preSaveWorkingSchedule", "sActionToken", sToken, "pg", "pgWorkingSchedule", "pgBack", "pgWorkingSchedule",
				"ixPerson", "0", "fMonday", "1", "fTuesday", "1", "fWednesday", "1", "fThursday", "1", "fFriday", "1",
				"nWorkdayStarts", "3:00 PM", "nWorkdayEnds", "9:00 AM", "hrsLunchLength", "1", "OK", "OK");
			Assert.Contains("Workday ends at", site.sBody);
			// A valid schedule (9:00 AM to 6:00 PM, lunch at noon for an hour) is then saved and
			// read back from the schedule page's selected options.
			site.Post("default.asp", "pre", "preSaveWorkingSchedule", "sActionToken", sToken, "pg", "pgWorkingSchedule", "pgBack", "pgWorkingSchedule",
				"ixPerson", "0", "fMonday", "1", "fTuesday", "1", "fWednesday", "1", "fThursday", "1", "fFriday", "1",
				"nWorkdayStarts", "9:00 AM", "nWorkdayEnds", "6:00 PM", "fHasLunch", "1", "nLunchStarts", "12:00 PM", "hrsLunchLength", "1", "OK", "OK");
			site.Get("default.asp?pg=pgWorkingSchedule");
			Assert.Contains("<option selected value=\"9:00 AM\">", site.sBody);
			Assert.Contains("<option selected value=\"6:00 PM\">", site.sBody);

			// Eight hex characters of a new Guid keep the holiday name unique across runs, so the
			// later Contains checks cannot match an older holiday.
			string sHoliday = "Hol" + Guid.NewGuid().ToString("N").Substring(0, 8);
			// A three-day all-day holiday, 12/24/2030 to 12/26/2030, for everyone (ixPersonToEdit
			// 0); the answer echoes the new holiday's name.
			site.Post("default.asp", "pre", "preNewHoliday", "pg", "pgEditHoliday", "fAlaCarte", "1", "ixPersonToEdit", "0",
				"sHolidayToEdit", sHoliday, "dtHolidayToEdit", "12/24/2030", "dtHolidayEndToEdit", "12/26/2030", "fAllDay", "1");
			Assert.Contains(sHoliday, site.sBody);
			// The same form with an empty name is refused, and the answer names the offending
			// field by its id in CDATA.
			site.Post("default.asp", "pre", "preNewHoliday", "pg", "pgEditHoliday", "fAlaCarte", "1", "ixPersonToEdit", "0",
				"sHolidayToEdit", "", "dtHolidayToEdit", "12/24/2030", "dtHolidayEndToEdit", "12/24/2030", "fAllDay", "1");
			Assert.Contains("<sId><![CDATA[sHolidayToEdit]]></sId>", site.sBody);
			site.Get("default.asp?pg=pgWorkingSchedule");
			Assert.Contains(sHoliday, site.sBody);
		}

		[Fact]
		public void AWorkdayStartingAtTwentyPastIsSaved()
		{
			BehindSite site = BehindSite.Admin();
			site.Get("default.asp?pg=pgWorkingSchedule");
			string sToken = site.ActionToken();
			// The 8:20 AM start must be saved without the end-before-start error, and the second
			// pass leaves the schedule at a 9:00 AM start.
			foreach (string sStarts in new[] { "8:20 AM", "9:00 AM" })
			{
				site.Post("default.asp", "pre", "preSaveWorkingSchedule", "sActionToken", sToken, "pg", "pgWorkingSchedule", "pgBack", "pgWorkingSchedule",
					"ixPerson", "0", "fMonday", "1", "fTuesday", "1", "fWednesday", "1", "fThursday", "1", "fFriday", "1",
					"nWorkdayStarts", sStarts, "nWorkdayEnds", "6:00 PM", "fHasLunch", "1", "nLunchStarts", "12:00 PM", "hrsLunchLength", "1", "OK", "OK");
				Assert.DoesNotContain("Workday ends at", site.sBody);
			}
		}

		[Fact]
		public void AnIntervalOnACaseIsAddedEditedAndDeletedAndTheElapsedTimeFollows()
		{
			BehindSite site = BehindSite.Admin();
			// The case goes into milestone 1 with a 5 hour estimate; only its elapsed time is
			// checked here.
			int ixBug = NewCase(site, 1, "5");
			// A random day within about 1800 days of 1 January 2020, in MM/dd/yyyy, so the
			// intervals of different runs usually land on different timesheet days.
			string sDay = new System.DateTime(2020, 1, 1).AddDays(new Random().Next(1800)).ToString("MM/dd/yyyy");
			// The shared query ends with ixBug, so text added to the end of this string lengthens
			// the case number.
			string sInterval = "default.asp?pre=preEditInterval&pg=pgTimesheet&dt=" + sDay + "&dtStartEdit=" + sDay + "&dtEndEdit=" + sDay + "&OK=OK&ixBug=" + ixBug;
			// ixInterval 0 adds a new interval, 9:00 to 10:30 AM.
			site.Get(sInterval + "&ixInterval=0&dtStartTime=9:00+AM&dtEndTime=10:30+AM");
			Assert.Contains("9:00 AM", site.sBody);
			// The new interval's id is read from its edit link on the timesheet.
			int ixInterval = int.Parse(Regex.Match(site.sBody, "pgEditInterval&amp;ixInterval=(\\d+)").Groups[1].Value);
			// 9:00 to 10:30 AM is 1.5 hours, which the case page reports in its script data.
			Assert.Contains("hrsElapsed:1.5,", site.Get("default.asp?pg=pgEditBug&ixBug=" + ixBug));

			// Editing the same interval to 10:00 AM to 1:00 PM gives 3 hours, not 4.5, so the edit
			// replaced the first times instead of adding to them.
			site.Get(sInterval + "&ixInterval=" + ixInterval + "&dtStartTime=10:00+AM&dtEndTime=1:00+PM");
			Assert.Contains("1:00 PM", site.sBody);
			Assert.Contains("hrsElapsed:3,", site.Get("default.asp?pg=pgEditBug&ixBug=" + ixBug));
			// An end before the start is refused with the page's error message.
			site.Get(sInterval + "&ixInterval=" + ixInterval + "&dtStartTime=3:00+PM&dtEndTime=2:00+PM");
			Assert.Contains(">End before start</div>", site.sBody);
			// Appending 999999 after the ixBug turns, for example, case 12 into case 12999999,
			// which does not exist, so the page reports that case as deleted.
			site.Get(sInterval + "999999&ixInterval=0&dtStartTime=3:00+PM&dtEndTime=4:00+PM");
			Assert.Contains("Case deleted: " + ixBug + "999999", site.sBody);

			// The delete page only asks for confirmation; the interval goes with the post that
			// follows.
			site.Get("default.asp?pg=pgDeleteInterval&ixInterval=" + ixInterval);
			Assert.Contains("name=\"btnDelete\"", site.sBody);
			site.Post("default.asp", "ixInterval", ixInterval, "pre", "preDeleteInterval", "dt", sDay, "btnDelete", "Yes");
			// The closing quote in the searched text stops a longer id such as 123 from matching
			// interval 12.
			Assert.DoesNotContain("ixInterval=" + ixInterval + "\"", site.Get("default.asp?pg=pgTimesheet&dt=" + sDay));
			// With its only interval gone, the case's elapsed time is back to 0.
			Assert.Contains("hrsElapsed:0,", site.Get("default.asp?pg=pgEditBug&ixBug=" + ixBug));
		}

		[Fact]
		public void AMilestoneWithEstimatedWorkHasAShipDateForecastAndOneWithoutSaysSo()
		{
			BehindSite site = BehindSite.Admin();
			// Two new milestones: only the first gets a case with work, and the second stays empty
			// for the no-data check.
			int ixFixFor = NewMilestone(site), ixEmpty = NewMilestone(site);
			int ixBug = NewCase(site, ixFixFor, "1");
			site.Get("default.asp?pg=pgAlaCartePopupContent&fAlaCarte=1&fList=1");
			// The estimate form's token is the first sActionToken after the grid estimate form's
			// id; Singleline lets the lazy match run across lines.
			string sToken = Regex.Match(site.sBody, "idGridEstimateForm.*?name=\"sActionToken\" value=\"([0-9a-f]+)\"", RegexOptions.Singleline).Groups[1].Value;
			// "9h 30m" is entered in hours and minutes and is stored as 9.5 hours.
			site.Post("default.asp", "pre", "preEnterEstimate", "sActionToken", sToken, "pg", "pgList", "ixBug", ixBug, "hrsCurrEst", "9h 30m");
			Assert.Contains("hrsCurrEst:9.5,", site.Get("default.asp?pg=pgEditBug&ixBug=" + ixBug));
			// The graph variables come back form-encoded, so the plus signs in "Ship+date" stand
			// for spaces.
			site.Get("default.asp?pg=pgGraphVars&nGraphType=1&ixPriority=7&ixFixFor=" + ixFixFor);
			Assert.StartsWith("xml=", site.sBody);
			Assert.Contains("Ship+date", site.sBody);
			Assert.StartsWith("xml=", site.Get("default.asp?pg=pgGraphVars&nGraphType=4&ixPriority=7&ixFixFor=" + ixFixFor));
			// A milestone with no estimated work answers with the no-data message rather than
			// graph XML.
			Assert.StartsWith("sMessage=Graph+no+data&", site.Get("default.asp?pg=pgGraphVars&nGraphType=1&ixPriority=7&ixFixFor=" + ixEmpty));
		}

		[Fact]
		public void GraphVariablesWithoutAMilestoneAnswerWithTheNoDataMessage()
		{
			BehindSite site = BehindSite.Admin();
			site.Get("default.asp?pg=pgGraphVars");
			// A missing milestone is not an error status: the page answers 200 with the no-data
			// message.
			Assert.Equal(200, site.nStatus);
			Assert.StartsWith("sMessage=Graph+no+data&", site.sBody);
		}

		[Fact]
		public void AProjectGetsAPercentOfAPersonsTime()
		{
			BehindSite site = BehindSite.Admin();
			// Clearing first means the person has no earlier percent times that could change the
			// page or the checks below.
			string ixPerson = PercentTimesCleared(site), sSchedule = "default.asp?pg=pgWorkingSchedule&ixPerson=" + ixPerson;
			// ixProjectPercentTime -1 opens the form for a new entry.
			site.Get("default.asp?pg=pgEditProjectPercentTime&ixPerson=" + ixPerson + "&ixProjectPercentTime=-1");
			Assert.Contains("name=\"nPercent\"", site.sBody);
			string sEdit = "default.asp?pg=pgEditProjectPercentTime&ixPerson=" + ixPerson + "&ixProjectPercentTime=-1";
			// 150 percent is outside 0 to 100 and is refused with the range message.
			site.Post(sEdit, "pre", "preEditProjectPercentTime", "pg", "pgEditProjectPercentTime", "ixProjectPercentTime", "-1", "fAlaCarte", "0",
				"ixPerson", ixPerson, "ixProject", "1", "nPercent", "150", "OK", "OK");
			Assert.Contains("% time err between 0 100", site.sBody);
			site.Post(sEdit, "pre", "preEditProjectPercentTime", "pg", "pgEditProjectPercentTime", "ixProjectPercentTime", "-1", "fAlaCarte", "0",
				"ixPerson", ixPerson, "ixProject", "1", "nPercent", "35", "OK", "OK");
			// An accepted entry answers with a redirect (302) instead of the form.
			Assert.Equal(302, site.nStatus);
			site.Get(sSchedule);
			// Collapsing all whitespace to single spaces lets the table cell match however the
			// page lays it out.
			Assert.Contains("<td > 35% </td>", Regex.Replace(site.sBody, "\\s+", " "));
		}

		[Fact]
		public void APersonsPercentOfTimeOnAProjectBringsItsMilestoneIn()
		{
			BehindSite site = BehindSite.Admin();
			int ixFixFor = NewMilestone(site);
			// A 40 hour case gives the milestone work whose ship date can move.
			NewCase(site, ixFixFor, "40");
			string ixPerson = PercentTimesCleared(site);
			// First only the "all other projects" entry (ixProjectPercentTime 0, ixProject 0) is
			// set, at 20 percent, and the ship date is measured.
			SetPercentTime(site, ixPerson, "0", "0", "20");
			double dtAllOther = ShipDate(site, ixFixFor);
			// Then a new 80 percent entry for project 1 is added and the others are set to 20
			// again; with more of the person's time on project 1 the 50 percent ship date must
			// come earlier.
			SetPercentTime(site, ixPerson, "-1", "1", "80");
			SetPercentTime(site, ixPerson, "0", "0", "20");
			Assert.True(ShipDate(site, ixFixFor) < dtAllOther);
		}

		// Deletes the logged-on person's project percent times through their schedule page; his ixPerson.
		static string PercentTimesCleared(BehindSite site)
		{
			// This page answers with a redirect to the person's schedule page, whose address
			// carries ixPerson.
			site.Get("default.asp?pg=pgProjectPercentTimes");
			Assert.Equal(302, site.nStatus);
			string ixPerson = Regex.Match(site.sLocation, "ixPerson=(\\d+)").Groups[1].Value;
			// The location starts with a slash that Get does not take, so it is trimmed.
			site.Get(site.sLocation.TrimStart('/'));
			// Each delete link on the schedule page gives one percent time id, which is deleted by
			// posting its form.
			foreach (Match m in Regex.Matches(site.sBody, "pgDeleteProjectPercentTime&amp;ixPerson=\\d+&amp;ixProjectPercentTime=(\\d+)"))
				site.Post("default.asp?pg=pgDeleteProjectPercentTime", "pre", "preDeleteProjectPercentTime", "ixProjectPercentTime", m.Groups[1].Value,
					"fAlaCarte", "0", "ixPerson", ixPerson, "OK", "OK");
			return ixPerson;
		}

		// Posts the percent time form: a new one (-1) for ixProject, or 0 for all other projects.
		static void SetPercentTime(BehindSite site, string ixPerson, string ixProjectPercentTime, string ixProject, string nPercent)
		{
			// The same form both adds (-1) and edits (0 for all other projects); a 302 answer
			// means it was accepted.
			site.Post("default.asp?pg=pgEditProjectPercentTime&ixPerson=" + ixPerson + "&ixProjectPercentTime=" + ixProjectPercentTime, "pre", "preEditProjectPercentTime",
				"pg", "pgEditProjectPercentTime", "ixProjectPercentTime", ixProjectPercentTime, "fAlaCarte", "0", "ixPerson", ixPerson, "ixProject", ixProject,
				"nPercent", nPercent, "OK", "OK");
			Assert.Equal(302, site.nStatus);
		}

		// When the milestone ships in half the simulations (ms), from its ship date graph.
		static double ShipDate(BehindSite site, int ixFixFor)
		{
			// The graph variables are URL-encoded, so they are decoded before the XML is searched.
			string sGraph = System.Web.HttpUtility.UrlDecode(site.Get("default.asp?pg=pgGraphVars&nGraphType=1&ixPriority=7&ixFixFor=" + ixFixFor));
			// The x of the point whose y is 50 is taken; invariant culture makes the decimal point
			// parse the same on any machine.
			return double.Parse(Regex.Match(sGraph, "<num name='x'>([0-9.]+)</num><num name='y'>50</num>").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
		}

		// A new case of Sample Project (1) in milestone ixFixFor with the estimate sHours, through the case form.
		static int NewCase(BehindSite site, int ixFixFor, string sHours)
		{
			// The unique title lets the new case be found in the answer without knowing its
			// number.
			string sTitle = "Timed " + Guid.NewGuid().ToString("N").Substring(0, 8);
			site.Get("default.asp?pg=pgEditBug&command=new");
			// The form's action carries its own query, with &amp; turned back into & before
			// posting.
			string sAction = Regex.Match(site.sBody, "action=\"(default.asp\\?pre=preSubmitBug[^\"]*)\"").Groups[1].Value.Replace("&amp;", "&");
			// dblTimeStamp comes from the new case form; the case goes to project 1, area 1,
			// person 2, with sHours as its estimate.
			site.Post(sAction, "command", "new", "dblTimeStamp", site.Field("dblTimeStamp"), "ixBug", "", "ixBugEventLatest", "0", "sTitle", sTitle,
				"ixProject", "1", "ixArea", "1", "ixFixFor", ixFixFor, "ixPersonAssignedTo", "2", "ixStatus", "1", "ixCategory", "1", "ixPriority", "3",
				"hrsCurrEstNew", sHours, "sEvent", "");
			// The case number is read from the answer's script data, next to the unique title of
			// the open case.
			return int.Parse(Regex.Match(site.sBody, "ixBug:(\\d+),fOpen:true,sTitle:\"" + sTitle).Groups[1].Value);
		}

		// A new milestone of Sample Project (1), through the milestone form; its id from the list.
		static int NewMilestone(BehindSite site)
		{
			// The unique name picks out the new milestone's row in the list later.
			string sFixFor = "Ms" + Guid.NewGuid().ToString("N").Substring(0, 8);
			site.Get("default.asp?pg=pgEditFixFor&ixProject=1&fAnyProject=0&ixFixForEditing=-1");
			// The token comes from the edit page fetched just before; the milestone is due
			// 01/31/2031 with no start date.
			site.Post("default.asp?ixProject=1", "pre", "preEditFixFor", "sActionToken", site.ActionToken(), "pg", "pgListFixFors", "ixFixForEditing", "-1",
				"fAlaCarte", "0", "ixProjectEditing", "1", "fAnyProject", "0", "sFixFor", sFixFor, "dt", "01/31/2031", "fInactive", "0", "dtStart", "",
				"sStartNote", "", "OK", "OK");
			// The list is cut at each "<tr" so that every piece holds one row, and the id is read
			// from the edit link in the row with the new name.
			foreach (string sRow in site.Get("default.asp?pg=pgListFixFors&ixProject=1").Split(new[] { "<tr" }, StringSplitOptions.None))
				if (sRow.Contains(sFixFor))
					return int.Parse(Regex.Match(sRow, "ixFixForEditing=(\\d+)").Groups[1].Value);
			// Reached only when no row carries the name, that is, when the milestone was not made.
			throw new Exception("no milestone " + sFixFor);
		}
	}
}
