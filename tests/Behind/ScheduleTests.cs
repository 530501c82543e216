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
			BehindSite site = BehindSite.Admin();
			site.Get("default.asp?pg=pgWorkingSchedule");
			string sToken = site.ActionToken();
			site.Post("default.asp", "pre", "preSaveWorkingSchedule", "sActionToken", sToken, "pg", "pgWorkingSchedule", "pgBack", "pgWorkingSchedule",
				"ixPerson", "0", "fMonday", "1", "fTuesday", "1", "fWednesday", "1", "fThursday", "1", "fFriday", "1",
				"nWorkdayStarts", "3:00 PM", "nWorkdayEnds", "9:00 AM", "hrsLunchLength", "1", "OK", "OK");
			Assert.Contains("Workday ends at", site.sBody);
			site.Post("default.asp", "pre", "preSaveWorkingSchedule", "sActionToken", sToken, "pg", "pgWorkingSchedule", "pgBack", "pgWorkingSchedule",
				"ixPerson", "0", "fMonday", "1", "fTuesday", "1", "fWednesday", "1", "fThursday", "1", "fFriday", "1",
				"nWorkdayStarts", "9:00 AM", "nWorkdayEnds", "6:00 PM", "fHasLunch", "1", "nLunchStarts", "12:00 PM", "hrsLunchLength", "1", "OK", "OK");
			site.Get("default.asp?pg=pgWorkingSchedule");
			Assert.Contains("<option selected value=\"9:00 AM\">", site.sBody);
			Assert.Contains("<option selected value=\"6:00 PM\">", site.sBody);

			string sHoliday = "Hol" + Guid.NewGuid().ToString("N").Substring(0, 8);
			site.Post("default.asp", "pre", "preNewHoliday", "pg", "pgEditHoliday", "fAlaCarte", "1", "ixPersonToEdit", "0",
				"sHolidayToEdit", sHoliday, "dtHolidayToEdit", "12/24/2030", "dtHolidayEndToEdit", "12/26/2030", "fAllDay", "1");
			Assert.Contains(sHoliday, site.sBody);
			site.Post("default.asp", "pre", "preNewHoliday", "pg", "pgEditHoliday", "fAlaCarte", "1", "ixPersonToEdit", "0",
				"sHolidayToEdit", "", "dtHolidayToEdit", "12/24/2030", "fAllDay", "1");
			Assert.Contains("<sId><![CDATA[sHolidayToEdit]]></sId>", site.sBody);
			site.Get("default.asp?pg=pgWorkingSchedule");
			Assert.Contains(sHoliday, site.sBody);
		}
	}
}
