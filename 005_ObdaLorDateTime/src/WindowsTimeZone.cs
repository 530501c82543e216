/*
 * Turns one registry time zone entry into a TimeZone: the constructor reads the names, the binary
 * TZI rule and, when a Dynamic DST subkey exists, one rule per year. GetDaylightChanges and
 * GetUtcOffset choose the rule for the requested year through GetTZI, and GetChanges turns that
 * rule's two SYSTEMTIME transitions into dates for the year.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace ObdaLor.DateTime
{
	using DateTime = System.DateTime;

	[Serializable]
	internal class WindowsTimeZone : TimeZone
	{
		private string standardName;
		private string daylightName;
		private string displayName;
		private string timeZoneKey;
		//from RE/tzi (and dlt,std)
		private WindowsTimeZoneFactory.REG_TZI_FORMAT tzi;
		//sk from TZ/1990 (int to tzi)
		private Dictionary<int, WindowsTimeZoneFactory.REG_TZI_FORMAT> tziMap;
		private int firstYear;
		private int lastYear;

		public WindowsTimeZone(RegistryKey reg)
		{
			standardName = (string) reg.GetValue("Std");
			daylightName = (string) reg.GetValue("Dlt");
			displayName = (string) reg.GetValue("Display");
			timeZoneKey = GetKey(reg);

			tzi = this.Unpack<WindowsTimeZoneFactory.REG_TZI_FORMAT>((byte[])(reg.GetValue("TZI")));

			foreach(string sub in reg.GetSubKeyNames()) {
				if(sub == "Dynamic DST") {
					RegistryKey dyn = reg.OpenSubKey(sub);
					// tziMap is only created here, so a null map marks a zone with one fixed rule.
					tziMap = new Dictionary<int, WindowsTimeZoneFactory.REG_TZI_FORMAT>();

					firstYear = (int) dyn.GetValue("FirstEntry");
					lastYear = (int) dyn.GetValue("LastEntry");
					// Every year from FirstEntry to LastEntry inclusive is expected to have its
					// own value, named by the year number.
					for(int i = firstYear; i <= lastYear; i++) {
						tziMap.Add(i, this.Unpack<WindowsTimeZoneFactory.REG_TZI_FORMAT>((byte[])(dyn.GetValue(i.ToString()))));
					}
				}
			}
		}

		private string GetKey(RegistryKey reg) {
			string[] parts = reg.Name.Split('\\');
			return parts[parts.Length - 1];
		}

		/// <summary>
		/// Pins the array so the garbage collector cannot move it while Marshal.PtrToStructure
		/// reads it through a raw pointer; the handle is freed even if marshalling throws.
		/// </summary>
		private T Unpack<T>(byte[] p) where T : struct 
		{
			GCHandle pinnedPacket = GCHandle.Alloc(p, GCHandleType.Pinned); 
			try { 
				IntPtr packet = pinnedPacket.AddrOfPinnedObject(); 
				return (T)Marshal.PtrToStructure(packet, typeof(T)); 
			} 
			finally { 
				pinnedPacket.Free(); 
			} 
		}

		public override string ShortStandardName
		{
			get {
				// Built from the base tzi and the fixed year 2008, so Dynamic DST entries are
				// ignored: a -5 hour bias gives (GMT-05:00), and the daylight name adds Delta for
				// (GMT-04:00).
				InternalDaylightTime st = GetChanges(tzi, 2008);
				return GetShortName(st.Bias);
			}
		}

		public override string ShortDaylightName
		{
			get {
				InternalDaylightTime st = GetChanges(tzi, 2008);
				return GetShortName(st.Bias + st.Delta);
			}
		}

		public override string DisplayName
		{
			get {
				return displayName;
			}
		}

		public override TimeSpan Bias {
			get {
				// Registry biases are minutes added to local time to get UTC, so they are negated:
				// Bias 300 with StandardBias 0 gives -5 hours.
				return TimeSpan.FromMinutes(-tzi.Bias - tzi.StandardBias);
			}
		}

		public override DaylightTime GetDaylightChanges(int year)
		{
			var tziF = GetTZI(year);
			return GetChanges(tziF, year);
		}

		private WindowsTimeZoneFactory.REG_TZI_FORMAT GetTZI(int year) {
			if(tziMap == null) // not a Dynamic TimeZone
				return tzi;
			// Years outside the dynamic range reuse the nearest end entry: with entries 2006 to
			// 2010, a request for 2003 gets the 2006 rule.
			if (year <= firstYear)
				return tziMap[firstYear];

			if (year >= lastYear)
				return tziMap[lastYear];

			if(tziMap.ContainsKey(year))
				return tziMap[year];

			// count back until we find one.
			for(int i = year - 1; i > firstYear; i--) {
				if(tziMap.ContainsKey(i))
					return tziMap[i];
			}

			// Currently we must have a Start/End date for every entry.  
			throw new InvalidProgramException();
		}

		private InternalDaylightTime GetChanges(WindowsTimeZoneFactory.REG_TZI_FORMAT tzi, int year) 
		{
			DateTime start = GetTransitionDateTime(tzi, year, true);
			DateTime end = GetTransitionDateTime(tzi, year, false);
			TimeSpan delta = TimeSpan.FromMinutes(-tzi.DaylightBias + tzi.StandardBias);
			// wMonth 0 on both transitions means no daylight saving, so the shift, otherwise e.g.
			// +60 minutes for DaylightBias -60, is forced to zero.
			if ((DateTime.MinValue == start) && (DateTime.MinValue == end))
			{
				delta = new TimeSpan(0);
			}
			InternalDaylightTime wdt = new InternalDaylightTime(TimeSpan.FromMinutes(-tzi.Bias - tzi.StandardBias), start, end, delta);
			return wdt;
		}

		private DateTime GetTransitionDateTime(WindowsTimeZoneFactory.REG_TZI_FORMAT tzi, int year, bool fStart) {
			WindowsTimeZoneFactory.SYSTEMTIME sysTD = fStart ? tzi.DaylightDate : tzi.StandardDate;
			if(sysTD.wMonth == 0) return DateTime.MinValue;
			DateTime date = new DateTime(year, sysTD.wMonth, 1, sysTD.wHour, sysTD.wMinute, sysTD.wSecond, sysTD.wMilliseconds, DateTimeKind.Unspecified);
			// Recurring rule: wDay is the week number and wDayOfWeek the weekday. For the second
			// Sunday of March 2008, March 1 is a Saturday, so klugedelta goes -5, then 2, then 9,
			// giving March 9.
			if(sysTD.wYear == 0) { // n-th weekday of the month
				DayOfWeek day = (DayOfWeek) sysTD.wDayOfWeek;
				int klugedelta = (int) day - (int) date.DayOfWeek + 1;
				if(klugedelta < 1) // shift it into the right range; we'll tweak it later
					klugedelta += 7;
				klugedelta += (sysTD.wDay - 1) * 7;
				// It is possible for wDay to be 5.  That indicates the last such day of the month.
				// In that case, just move back enough days that you find yourself in the
				// month again
				int monthdays = DateTime.DaysInMonth(year, date.Month);
				// wDay 5 means the last such weekday: for October 2008 the Sunday count reaches
				// 33, exceeds 31 days, and drops to 26, giving October 26.
				while(monthdays < klugedelta)
				{
					klugedelta -= 7;
				}
				date = date.AddDays(klugedelta - 1);
			} else { // fixed date - just add the appropriate number of days as per the dmy structure
				date = date.AddDays(sysTD.wDay - 1);
			}
			
			return date;
		}

		public override TimeSpan GetUtcOffset(DateTime time) {
			// The year of time selects both the rule and its transition dates;
			// InternalGetUtcOffset adds the daylight shift when IsDaylightSavingTime reports true.
			return InternalGetUtcOffset(time, GetChanges(GetTZI(time.Year), time.Year));
		}

		public override string StandardName
		{
			get {
				return standardName;
			}
		}

		public override string DaylightName{
			get {
				return daylightName;
			}
		}

		public override string TimeZoneKey {
			get {
				return timeZoneKey;
			}
		}

		public override bool IsDaylightSavingTime(DateTime dt)
		{
			// Same ticks with Kind set to Unspecified, so the base check sees the value the same
			// way whatever Kind the caller passed.
			DateTime ltime = new DateTime(dt.Ticks, DateTimeKind.Unspecified);

			return base.IsDaylightSavingTime(ltime);
		}
		
	}
}
