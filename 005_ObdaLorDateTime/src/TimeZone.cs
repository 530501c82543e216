using System;

namespace ObdaLor.DateTime
{
	using DateTime = System.DateTime;

	/// <summary>
	/// The TimeZone class provides additional information on the TimeZone class.
	/// For instance, it not only tells you the offset between the time zone and Greenwich Mean Time,
	/// but it also provides for multiple Timezone standard names
	/// </summary>
	/// <remarks>
	/// We need this timezone class because of Daylight Savings time.
	/// When &quot;read&quot; from the client code, some of the daylight properties are invalid
	/// Because we had to add this class to support client based timezone information,
	/// we added info that isn't exposed in the native .net timezone class
	/// </remarks>
	[Serializable]
	public abstract class TimeZone : System.TimeZone
	{
		#region Abstract implementations
		/// <summary>
		/// The Standard timezone 
		/// </summary>
		public abstract string ShortStandardName {
			get;
		}

		/// <summary>
		/// The Daylight Savings timezone 
		/// </summary>
		public abstract string ShortDaylightName {
			get;
		}

		/// <summary>
		/// The Display name
		/// </summary>
		public abstract string DisplayName {
			get;
		}

		/// <summary>
		/// Computed name of the TimeZone. Generally it is the last part of the registry path.
		/// </summary>
		public abstract string TimeZoneKey {
			get;
		}

		/// <summary>
		/// Base TimeSpan for this timezone
		/// </summary>
		public abstract TimeSpan Bias {
			get;
		}
		#endregion Abstract implementations

		#region Worker Methods
		/// <summary>
		/// Utility routine to create a short name based on a position within GMT
		/// </summary>
		/// <param name="bias"></param>
		/// <returns></returns>
		protected string GetShortName(TimeSpan bias)
		{
			// TimeSpan.Hours and Minutes carry the sign of the bias, so a bias of -5:30 gives -5
			// and -30; the sign is taken from Ticks and the parts are printed as absolute values.
			int hours = bias.Hours;
			int minutes = bias.Minutes;
			if (hours == 0 && minutes == 0) {
				return "(GMT)";
			}

			
			// Ticks decides the sign because hours can be zero while minutes are negative, as in
			// -0:30, which must print "(GMT-00:30)".
			string sign = (bias.Ticks < 0) ? "-" : "+";
			string h = Math.Abs(hours).ToString();
			string m = Math.Abs(minutes).ToString();
			if (h.Length == 1) {
				h = "0" + h;
			}

			if (m.Length == 1) {
				m = "0" + m;
			}
			// A bias of 5:45 gives "(GMT+05:45)"; days of the span are ignored, so only offsets
			// under 24 hours print correctly.
			return string.Format("(GMT{0}{1}:{2})", sign, h, m);
		}

		/// <summary>
		/// Adds the zone's standard bias to the framework's start, end and delta, so one object
		/// carries everything needed to compute an offset.
		/// </summary>
		protected class InternalDaylightTime : System.Globalization.DaylightTime
		{
			public readonly TimeSpan Bias;

			public InternalDaylightTime(TimeSpan bias, DateTime start, DateTime end, TimeSpan delta) : base(start, end, delta)
			{
				Bias = bias;
			}
		}

		/// <summary>
		/// Returns the standard bias, plus the daylight delta when the time falls in daylight
		/// saving.
		/// </summary>
		protected TimeSpan InternalGetUtcOffset(DateTime time, InternalDaylightTime wdt)
		{
			TimeSpan res = wdt.Bias;
			try
			{
				if (IsDaylightSavingTime(time))
				{
					res += wdt.Delta;
				}
			}
			catch (ArgumentOutOfRangeException)
			{
				// An out-of-range error is swallowed only when the year has no end transition
				// (MinValue), meaning the zone has no daylight saving; any other case rethrows.
				if (DateTime.MinValue != GetDaylightChanges(time.Year).End)
				{
					throw;
				}
			}
			return res;
		}

		#endregion WorkerMethods
	}


	/// <summary>
	/// Both factories must return a zone from CurrentTimeZone; Lookup may return null.
	/// </summary>
	internal interface ITimeZoneFactory
	{
		TimeZone CurrentTimeZone {
			get;
		}


		TimeZone Lookup(string sTimeZoneKey);
		TimeZone[] AllTimeZones {
			get;
		}
	}
}
