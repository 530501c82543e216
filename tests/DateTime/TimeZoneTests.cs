using System;
using ObdaLor.DateTime;
using Xunit;

namespace Tests.DateTime
{
	using DateTime = System.DateTime;

	/// <summary>
	/// Without the Windows registry (or when forced) the helper reads the zones embedded in the
	/// part: the Unix path.
	/// </summary>
	public class TimeZoneTests
	{
		[Fact]
		public void ListsZonesWithDisplayNamesAndOffsets()
		{
			var tzh = new TimeZoneHelper(true, true);
			string[] rgsKey = tzh.ListTimeZones();
			Assert.Contains("Eastern Standard Time", rgsKey);
			Assert.True(Array.IndexOf(rgsKey, "Hawaiian Standard Time") < Array.IndexOf(rgsKey, "Tokyo Standard Time"));
			Assert.Equal("(UTC-05:00) Eastern Time (New York)", tzh.GetTimeZoneDisplayName("Eastern Standard Time"));
			Assert.Equal(-5 * 3600, tzh.GetClientTimeZoneOffsetAdjusted("Eastern Standard Time", new DateTime(2026, 1, 15, 12, 0, 0), true));
			Assert.Equal(-4 * 3600, tzh.GetClientTimeZoneOffsetAdjusted("eastern standard time", new DateTime(2026, 7, 15, 12, 0, 0), true));
			Assert.Equal("(GMT-04:00)", tzh.GetTimeZoneShortDisplayNameAdjusted("Eastern Standard Time", new DateTime(2026, 7, 15), false));
		}

		[Fact]
		public void DaylightSavingFollowsTheZonesWeekdayRules()
		{
			var tzh = new TimeZoneHelper();
			// London: from the last Sunday of March to the last Sunday of October; in October 2026
			// that is the 25th, as the month has only four Sundays.
			Assert.Equal(0, tzh.GetClientTimeZoneOffsetAdjusted("GMT Standard Time", new DateTime(2026, 3, 28, 12, 0, 0), false));
			Assert.Equal(3600, tzh.GetClientTimeZoneOffsetAdjusted("GMT Standard Time", new DateTime(2026, 3, 29, 12, 0, 0), false));
			Assert.Equal(3600, tzh.GetClientTimeZoneOffsetAdjusted("GMT Standard Time", new DateTime(2026, 10, 24, 12, 0, 0), false));
			Assert.Equal(0, tzh.GetClientTimeZoneOffsetAdjusted("GMT Standard Time", new DateTime(2026, 10, 25, 12, 0, 0), false));
			Assert.Equal(11 * 3600, tzh.GetClientTimeZoneOffsetForDaylightTime("AUS Eastern Standard Time"));
			Assert.Equal(10 * 3600, tzh.GetClientTimeZoneOffsetForStandardTime("AUS Eastern Standard Time"));
		}

		[Fact]
		public void UnknownKeyFallsBackToTheServerZone()
		{
			var tzh = new TimeZoneHelper();
			Assert.Equal(tzh.GetServerTimeZoneDisplayName(), tzh.GetTimeZoneDisplayName("No Such Zone"));
			Assert.Equal(tzh.GetServerTimeZoneOffsetAdjusted(new DateTime(2026, 7, 15), false), tzh.GetClientTimeZoneOffsetAdjusted("No Such Zone", new DateTime(2026, 7, 15), false));
		}
	}
}
