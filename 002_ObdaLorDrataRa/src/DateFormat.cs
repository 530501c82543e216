using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ObdaLor.DrataRa
{
	internal partial class __Global : Wasabi.Runtime.GlobalBase
	{
		private static readonly System.DateTime s_dtEpoch = new System.DateTime(1970, 1, 1);
		private CWorkingSchedule g_workingschedule;

		private static bool IsInvalidDate(System.DateTime dt)
		{
			return dt == Wasabi.Runtime.Information.vbInvalidDate;
		}

		// ------------------------------------------------------------------
		// Dates: CTZ is the time zone of the person signed in, STZ the site's, XTZ a given one;
		// "Internals" functions take a date already in the zone to show.
		// ------------------------------------------------------------------

		/// <summary>
		/// The short date of the user's locale ("11/22/2001").
		/// </summary>
		internal string InternalsDateRaw(System.DateTime dt)
		{
			return IsInvalidDate(dt) ? "" : dt.ToString("d", CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Days from 1 Jan 1970 to the day of dt.
		/// </summary>
		internal long daysSinceEpoch(System.DateTime dt)
		{
			return (long)(dt.Date - s_dtEpoch).TotalDays;
		}

		/// <summary>
		/// "today", "yesterday" or "tomorrow" for a day near the user's today, "past" for an
		/// earlier day when fDecoratePast; "" for any other day.
		/// </summary>
		internal string InternalsDateDecorator(System.DateTime ctzdt, bool fDecoratePast)
		{
			long nToday = daysSinceEpoch(CTZNow());
			long nDay = daysSinceEpoch(ctzdt);
			if (nDay == nToday) return FB_DATE_TODAY;
			if (nDay == nToday - 1) return FB_DATE_YESTERDAY;
			if (nDay == nToday + 1) return FB_DATE_TOMORROW;
			if (nDay < nToday && fDecoratePast) return FB_DATE_PAST;
			return "";
		}

		internal string CTZsDateRawFromUTC(System.DateTime dt)
		{
			return InternalsDateRaw(CTZFromUTC(dt));
		}

		internal string XTZsDateRawFromUTC(System.DateTime dt, string sTimeZoneKey)
		{
			return InternalsDateRaw(XTZFromUTC(dt, sTimeZoneKey));
		}

		/// <summary>
		/// The date in the user's zone, with "(today)", "(yesterday)" or "(tomorrow)" after a near
		/// day; "" for no date.
		/// </summary>
		internal string CTZsDateFromUTC(System.DateTime dt)
		{
			System.DateTime ctzdt;
			string sDecorator;
			if (IsInvalidDate(dt)) return "";
			ctzdt = CTZFromUTC(dt);
			sDecorator = InternalsDateDecorator(ctzdt, false);
			return InternalsDateRaw(ctzdt) + (IsNothingOrEmpty(sDecorator) ? "" : " (" + sDecorator + ")");
		}

		internal string CTZsDateTimeFromUTC(System.DateTime dt)
		{
			if (IsInvalidDate(dt)) return "";
			return CTZsDateFromUTC(dt) + " " + CTZsTimeFromUTC(dt);
		}

		/// <summary>
		/// A short form for lists: the time for today, else the date without the year in this
		/// year, else the short date.
		/// </summary>
		internal string CTZsDateSmallFromUTC(System.DateTime dt)
		{
			System.DateTime ctzdt;
			System.DateTime ctzdtNow;
			if (IsInvalidDate(dt)) return "";
			ctzdt = CTZFromUTC(dt);
			ctzdtNow = CTZNow();
			if (ctzdt.Date == ctzdtNow.Date) return InternalsTime(ctzdt);
			if (ctzdt.Year == ctzdtNow.Year) return ctzdt.ToString(CultureInfo.CurrentCulture.DateTimeFormat.MonthDayPattern, CultureInfo.CurrentCulture);
			return InternalsDateRaw(ctzdt);
		}

		/// <summary>
		/// Date and time in the site's zone with the zone's short name, for texts that go to
		/// several people.
		/// </summary>
		internal string STZsDateTimeWithTZIDFromUTC(System.DateTime dt)
		{
			System.DateTime stzdt;
			if (IsInvalidDate(dt)) return "";
			stzdt = STZFromUTC(dt);
			return InternalsDateRaw(stzdt) + " " + InternalsTime(stzdt) + " " + GetTimeZoneShortDisplayNameAdjusted(g_config.sTimeZoneKey, dt, true);
		}

		/// <summary>
		/// A milestone's name with its date, as the milestone lists show it.
		/// </summary>
		internal string CTZFixForVersionFromUTC(string sFixFor, System.DateTime dt)
		{
			if (IsInvalidDate(dt)) return sFixFor;
			return sFixFor + ": " + CTZsDateRawFromUTC(dt);
		}

		/// <summary>
		/// Milliseconds from 1 Jan 1970 to dt shown in the user's zone, as script dates take them.
		/// </summary>
		internal double CTZmsSinceEpochFromUTC(System.DateTime dt)
		{
			return Math.Round((CTZFromUTC(dt) - s_dtEpoch).TotalMilliseconds);
		}

		/// <summary>
		/// { year, month (0-11), day, hour, minute, second }, the arguments of a script Date.
		/// </summary>
		internal int[] DateAsArray(System.DateTime dt)
		{
			return new int[] { dt.Year, dt.Month - 1, dt.Day, dt.Hour, dt.Minute, dt.Second };
		}

		internal System.DateTime DayStart(System.DateTime dt)
		{
			return dt.Date;
		}

		/// <summary>
		/// The last minute of the day of dt.
		/// </summary>
		internal System.DateTime DayEnd(System.DateTime dt)
		{
			return dt.Date.AddMinutes(24 * 60 - 1);
		}

		internal bool DayStartAndEnd(System.DateTime dtStart, System.DateTime dtEnd)
		{
			return dtStart == DayStart(dtStart) && dtEnd == DayEnd(dtEnd);
		}

		/// <summary>
		/// The user's date format as the date fields show it when empty: "mm/dd/yyyy" and the like.
		/// </summary>
		internal string GetLocaleDate()
		{
			string s = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
			s = Regex.Replace(s, "d+", "dd");
			s = Regex.Replace(s, "M+", "mm");
			return Regex.Replace(s, "y+", "yyyy");
		}

		/// <summary>
		/// The user's time format as the time fields show it when empty: "hh:mm AM" or "HH:mm".
		/// </summary>
		internal string GetLocaleTime()
		{
			string s = CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
			s = Regex.Replace(s, "h+", "hh");
			s = Regex.Replace(s, "H+", "HH");
			s = Regex.Replace(s, "m+", "mm");
			return Regex.Replace(s, "t+", "AM");
		}

		internal string GetLocaleDecimalDelimiter()
		{
			return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
		}

		// ------------------------------------------------------------------
		// Hours
		// ------------------------------------------------------------------

		/// <summary>
		/// The working schedule of the person signed in (the site's for nobody), read once a
		/// request.
		/// </summary>
		internal CWorkingSchedule GetWorkingSchedule()
		{
			if (g_workingschedule == null)
			{
				g_workingschedule = new CWorkingSchedule();
				g_workingschedule.Load(Math.Max(GetPersonID(), 0));
			}
			return g_workingschedule;
		}

		/// <summary>
		/// Hours as shown and typed: "1 hour", "2.5 hours", or with fShort "2.5h". Rounded to
		/// two places.
		/// </summary>
		internal string SFromHours(double hrs, bool? fShort = null)
		{
			string sNumber = Math.Round(hrs, 2).ToString("0.##", CultureInfo.CurrentCulture);
			if (fShort.GetValueOrDefault()) return sNumber + FB_HOUR_CODE;
			return sNumber + " " + (Math.Round(hrs, 2) == 1 ? FB_HOUR : FB_HOURS).ToLower(CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// SFromHours, blank for no hours (an estimate not given yet).
		/// </summary>
		internal string SFromHoursOrBlank(double hrs)
		{
			return hrs <= 0 ? "" : SFromHours(hrs);
		}

		/// <summary>
		/// The hours a typed amount means: a number alone is hours; one followed by a minute,
		/// hour, day or week word (or its first letter) is taken in that unit, a day being the
		/// working hours of cws (the user's schedule when null) and a week five days. Several
		/// amounts add up ("1h 30m"). Text that is no amount gives 0.
		/// </summary>
		internal double HoursFromS(string s, CWorkingSchedule cws = null)
		{
			double hrs = 0;
			double n;
			string sUnit;
			if (cws == null) cws = GetWorkingSchedule();
			foreach (Match m in Regex.Matches((s ?? "").ToLower(CultureInfo.CurrentCulture), "([0-9]+(?:[.,][0-9]*)?|[.,][0-9]+)\\s*([^\\s0-9.,]*)"))
			{
				if (!double.TryParse(m.Groups[1].Value, NumberStyles.Float, CultureInfo.CurrentCulture, out n)
					&& !double.TryParse(m.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out n)) continue;
				sUnit = m.Groups[2].Value;
				if (UnitIs(sUnit, FB_MINUTE_CODE, FB_MINUTES, "m")) n = n / 60;
				else if (UnitIs(sUnit, FB_DAY_STEM, FB_DAYS, "d")) n = n * cws.HoursPerDay();
				else if (UnitIs(sUnit, FB_WEEK_STEM, "w", "w")) n = n * 5 * cws.HoursPerDay();
				hrs += n;
			}
			return hrs;
		}

		// Whether the unit typed is one of the words given or starts like it (one letter will do).
		private static bool UnitIs(string sUnit, params string[] rgsWords)
		{
			if (sUnit.Length == 0) return false;
			foreach (string sWord in rgsWords)
			{
				string sLower = (sWord ?? "").ToLowerInvariant();
				if (sLower.Length > 0 && (sLower.StartsWith(sUnit) || sUnit.StartsWith(sLower))) return true;
			}
			return false;
		}
	}
}
