using System;

namespace ObdaLor.DateTime
{
	using DateTime = System.DateTime;

	public sealed class TimeZoneHelper
	{
		private static object sync = new object();
		private static ITimeZoneFactory factory;

		/// <summary>
		/// Shares the cached factory and picks the platform automatically.
		/// </summary>
		public TimeZoneHelper() : this(false, false)
		{}


		/// <summary>
		/// Passing fReset drops the shared factory, so every helper created afterwards sees the
		/// rebuilt one. The static lock keeps two constructors from building factories at the same
		/// time.
		/// </summary>
		public TimeZoneHelper(bool fReset, bool fForceUnix)
		{
			lock(sync) {
				if (fReset) {
					factory = null;
				}

				if (factory == null)
				{	
					// On Unix, or when forced, zones come from the serialized data embedded as a
					// resource instead of the registry.
					if (!fForceUnix && Environment.OSVersion.Platform != PlatformID.Unix) {
						factory = new WindowsTimeZoneFactory(false);
					} else {
                        factory = new WindowsTimeZoneFactory(true);
					}
				}
			}
		}


		/// <summary>
		/// Compute the UTC offset for any arbitrary TimeZone, accounting for Daylight Savings.
		/// 
		/// When &quot;read&quot; from the client code, some of the daylight properties are invalid
		/// 
		/// Because we had to add this class to support client based timezone information,
		/// we added info that isn't exposed in the native .net timezone class
		/// </summary>
		/// <returns></returns>
		private int GetTimeZoneOffsetAdjusted(TimeZone tz, DateTime dt, bool fDtIsUTC)
		{
			// only convert the dateTime if it hasn't yet been converted in advance
			// we only do this if we don't have a min/max value
			if (fDtIsUTC && DateTime.MinValue != dt && DateTime.MaxValue != dt) {
				// ToLocalTime is skipped for MinValue and MaxValue because adding an offset to
				// them would overflow.
				dt = tz.ToLocalTime(dt);
			}

			// The result is in seconds east of UTC, so UTC+1 in summer gives 7200.
			return (int)tz.GetUtcOffset(dt).TotalSeconds;
		}


		private int GetStandardOffset(TimeZone tz)
		{
			// we use the day/time of the next daylight savings time beyond this year to ensure that
			// we get a value back that Office Coexistence is expecting.
			return (int) (tz.GetUtcOffset(tz.GetDaylightChanges(DateTime.Now.Year).End.AddDays(1)).TotalSeconds);
		}

		private int GetDaylightOffset(TimeZone tz)
		{
			// The day after daylight saving starts is used so that the offset already includes the
			// daylight delta. A MaxValue start is left unshifted because adding a day would
			// overflow.
			DateTime dt = tz.GetDaylightChanges(DateTime.Now.Year).Start;
			if (DateTime.MaxValue != dt)
			{
				dt = dt.AddDays(1);
			}
			return (int)tz.GetUtcOffset(dt).TotalSeconds;
		}


		public int GetServerTimeZoneOffset()
		{
			return GetTimeZoneOffsetAdjusted(factory.CurrentTimeZone, DateTime.Now, false);
		}

		public int GetClientTimeZoneOffsetAdjusted(string sTimeZoneKey, DateTime dt, bool fDtIsUTC)
		{
			// An unknown key falls back to the server's zone through Lookup rather than failing.
			return GetTimeZoneOffsetAdjusted(factory.Lookup(sTimeZoneKey), dt, fDtIsUTC);
		}

		public string[] ListTimeZones()
		{
			TimeZone[] allTimeZones = factory.AllTimeZones;
			string[] tzs = new string[allTimeZones.Length];
			for(int i = 0;  i < allTimeZones.Length; i++)
			{
				tzs[i] = allTimeZones[i].TimeZoneKey;
			}
			return tzs;
		}

		public string GetTimeZoneDisplayName(string sTimeZoneKey)
		{
			return factory.Lookup(sTimeZoneKey).DisplayName;
		}

		public string GetServerTimeZoneDisplayName()
		{
			return factory.CurrentTimeZone.DisplayName;
		}

		public int GetServerTimeZoneOffsetAdjusted(DateTime dt, bool fDtIsUTC)
		{
			return GetTimeZoneOffsetAdjusted(factory.CurrentTimeZone, dt, fDtIsUTC);
		}

		/// <summary>
		/// An unknown key yields the server zone's short name.
		/// </summary>
		public string GetTimeZoneShortDisplayNameAdjusted(string sTimeZoneKey, DateTime dt, bool fDtIsUTC)
		{
			TimeZone tz = factory.Lookup(sTimeZoneKey);
			if (fDtIsUTC && DateTime.MinValue != dt && DateTime.MaxValue != dt) {
				dt = tz.ToLocalTime(dt);
			}

			// Some time zones, like China, do not have a "standard/daylight saving" file in the registry
			// to specify which is which, so the names can wind up being reversed.  At this
			// time it appears that the mapping of C# -> Windows are correct, and the meaning of
			// the standard/daylight strings can be different.
			if (!factory.Lookup(sTimeZoneKey).IsDaylightSavingTime(dt)) {
				return tz.ShortStandardName;
			} else {
				return tz.ShortDaylightName;
			}
		}

		public int GetServerTimeZoneOffsetForDaylightTime()
		{
			return GetDaylightOffset(factory.CurrentTimeZone);
		}

		public int GetServerTimeZoneOffsetForStandardTime()
		{
			return GetStandardOffset(factory.CurrentTimeZone);
		}

		public DateTime GetServerTimeZoneDaylightStart()
		{
			return factory.CurrentTimeZone.GetDaylightChanges(DateTime.Now.Year).Start;
		}

		public DateTime GetServerTimeZoneStandardStart()
		{
			return factory.CurrentTimeZone.GetDaylightChanges(DateTime.Now.Year).End;
		}

		public int GetClientTimeZoneOffsetForDaylightTime(String sTimeZoneKey)
		{
			return GetDaylightOffset(factory.Lookup(sTimeZoneKey));
		}

		public int GetClientTimeZoneOffsetForStandardTime(String sTimeZoneKey)
		{
			return GetStandardOffset(factory.Lookup(sTimeZoneKey));
		}

		public DateTime GetClientTimeZoneDaylightStart(String sTimeZoneKey)
		{
			return factory.Lookup(sTimeZoneKey).GetDaylightChanges(DateTime.Now.Year).Start;
		}

		public DateTime GetClientTimeZoneStandardStart(String sTimeZoneKey)
		{
			return factory.Lookup(sTimeZoneKey).GetDaylightChanges(DateTime.Now.Year).End;
		}
	}
}
