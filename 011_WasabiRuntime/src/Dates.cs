/*
 * Date and time helpers that take loosely typed values. Every accessor passes its argument through
 * DT, which keeps DateTime values and converts anything else, then reads or adjusts the resulting
 * DateTime. DateAdd and DateDiff pick the unit from a short interval code, where "m" means month
 * and "n" means minute. FormatDateTime chooses among the named-format constants declared at the
 * top. Timer keeps one lazily started stopwatch that all callers share.
 */
using System;
using System.Runtime.InteropServices;
using Wasabi.Runtime.Scripting;
using System.Web;
using System.Security.Cryptography;
using System.Threading;

namespace Wasabi.Runtime {
	[Global]
	public static class Dates {
		/// <summary>
		/// Named constants; the five vb...Date and vb...Time values are the codes FormatDateTime
		/// switches on, and vbSunday matches the numbering Weekday returns.
		/// </summary>
		public const int vbSunday = 1;
		public const int vbUseSystem = 0;
		public const int vbFirstJan1 = 1;
		public const int vbFirstFourDays = 2;
		public const int vbFirstFullWeek = 3;
		public const int vbGeneralDate = 0;
		public const int vbLongDate = 1;
		public const int vbShortDate = 2;
		public const int vbLongTime = 3;
		public const int vbShortTime = 4;
		/// <summary>
		/// DateTime ticks in one millisecond.
		/// </summary>
		public const long MS_TICKS = TimeSpan.TicksPerMillisecond;

		/// <summary>
		/// Boxed DateTime values are unboxed as they are; strings and other objects go through
		/// Convert.ToDateTime, which parses with the current culture and returns DateTime.MinValue
		/// for null.
		/// </summary>
		private static DateTime DT(object date) {
			return date is DateTime ? (DateTime)date : Convert.ToDateTime(date);
		}

		[AlsoExistsOnClient]
		public static int Year(object date) {
			return DT(date).Year;
		}

		[AlsoExistsOnClient]
		public static int Month(object date) {
			return DT(date).Month;
		}

		[AlsoExistsOnClient]
		public static int Day(object date) {
			return DT(date).Day;
		}

		[AlsoExistsOnClient]
		public static int Hour(object date) {
			return DT(date).Hour;
		}

		[AlsoExistsOnClient]
		public static int Minute(object date) {
			return DT(date).Minute;
		}

		[AlsoExistsOnClient]
		public static int Second(object date) {
			return DT(date).Second;
		}

		[AlsoExistsOnClient]
		public static int Weekday(object date) {
			// DayOfWeek numbers Sunday as 0, so adding one gives Sunday 1 through Saturday 7.
			return ((int)DT(date).DayOfWeek + 1);
		}

		[AlsoExistsOnClient]
		public static DateTime Date() {
			return DateTime.Today;
		}

		[Deprecated]
		[ExecuteAnywhere]
		public static DateTime Now() {
			return DateTime.Now;
		}

		[AlsoExistsOnClient]
		public static DateTime UTCNow() {
			// Same tick count as DateTime.UtcNow, but the Kind is Unspecified, so the value
			// carries no UTC marker.
			DateTime now = new DateTime(DateTime.UtcNow.Ticks, DateTimeKind.Unspecified);
			return now;
		}

		public static DateTime DateSerial(int year, int month, int day) {
			// The DateTime constructor does not roll over: month 13 or day 32 throws
			// ArgumentOutOfRangeException.
			return new DateTime(year, month, day);
		}

		/// <summary>
		/// Year and month counts are converted with Conversion.CLng before adding, while the other
		/// units accept fractional amounts; "ww" adds seven days per week. An unknown code throws
		/// NotImplementedException, which the catch below does not intercept.
		/// </summary>
		[AlsoExistsOnClient]
		public static DateTime DateAdd(string interval, double number, object date) {
			DateTime d = DT(date);

			try {
				switch (interval) {
					case "YYYY":
					case "yyyy":
						return d.AddYears(Conversion.CLng(number));
					case "M":
					case "m":
						return d.AddMonths(Conversion.CLng(number));
					case "D":
					case "d":
						return d.AddDays(number);
					case "H":
					case "h":
						return d.AddHours(number);
					case "N":
					case "n":
						return d.AddMinutes(number);
					case "S":
					case "s":
						return d.AddSeconds(number);
					case "MS":
					case "ms":
						return d.AddMilliseconds(number);
					case "WW":
					case "ww":
						return d.AddDays(number * 7);
					default:
						throw new NotImplementedException();
				}
			}
			catch (ArgumentOutOfRangeException) {
				// A result past either end of the DateTime range is clamped by the sign of number:
				// adding 10000 years to any date gives MaxValue, and a negative amount that
				// underflows gives MinValue.
				return number > 0 ? DateTime.MaxValue : DateTime.MinValue;
			}
		}

		/// <summary>
		/// The dates are swapped when needed so every unit is computed on a non-negative span, and
		/// the sign is restored at the end. Years and months count calendar boundaries, so Dec 31
		/// to Jan 1 of the next year is 1 year, while the time units truncate, so a 47-hour span is
		/// 1 day.
		/// </summary>
		public static long DateDiff(string interval, object date1, object date2, [Optional] int? firstdayofweek, [Optional] int? firstweekofyear) {
			DateTime d1 = DT(date1);
			DateTime d2 = DT(date2);
			long answer = 0;

			bool negate = false;

			DateTime temp;
			if (d1 > d2) {
				negate = true;
				temp = d1;
				d1 = d2;
				d2 = temp;
			}

			switch (interval) {
				case "YYYY":
				case "yyyy":
					answer = d2.Year - d1.Year;
					break;
				case "M":
				case "m":
					answer = 12 * (d2.Year - d1.Year) + (d2.Month - d1.Month);
					break;
				case "D":
				case "d":
					TimeSpan ts = d2 - d1;
					answer = (long)ts.TotalDays;
					break;
				case "H":
				case "h":
					ts = d2 - d1;
					answer = (long)ts.TotalHours;
					break;
				case "N":
				case "n":
					ts = d2 - d1;
					answer = (long)ts.TotalMinutes;
					break;
				case "S":
				case "s":
					ts = d2 - d1;
					answer = (long)ts.TotalSeconds;
					break;
				case "MS":
				case "ms":
					answer = (long)(d2 - d1).TotalMilliseconds;
					break;
				default:
					throw new NotImplementedException();
			}

			return negate ? -answer : answer;
		}

		public static string FormatDateTime(object date, [Optional] int? namedFormat) {
			DateTime d = DT(date);
			// A missing namedFormat falls back to vbGeneralDate; values outside 0 to 4 throw.
			namedFormat = namedFormat.HasValue ? namedFormat : vbGeneralDate;

			switch (namedFormat.Value) {
				case 0: // vbGeneralDate
					// Midnight values print as a date only; this is checked first, so midnight
					// today is still a date. Other times on today print as a time only, and
					// anything else prints both.
					if (d == d.Date) {
						return d.ToShortDateString();
					}
					else if (d.Date == DateTime.Today) {
						return d.ToShortTimeString();
					}
					else {
						return d.ToShortDateString() + " " + d.ToShortTimeString();
					}
				case 1: // vbLongDate
					return d.ToLongDateString();
				case 3: // vbLongTime
					return d.ToLongTimeString();
				case 2: // vbShortDate
					return d.ToShortDateString();
				case 4: // vbShortTime
					return d.ToShortTimeString();
				default:
					throw new ArgumentOutOfRangeException("namedFormat");
			}
		}

		private static DateTime InternalTimeValue(DateTime dt) {
			return DateTime.Today.Add(dt.TimeOfDay);
		}

		public static string TimeValue(object date) {
			// Returns the long time text of the value as a string, not a DateTime.
			return DT(date).ToLongTimeString();
		}

		public static DateTime DateValue(object date) {
			return DT(date).Date;
		}

		private static System.Diagnostics.Stopwatch internalTimer = null;
		/// <summary>
		/// The stopwatch starts on the first call, so that call returns about 0 and later calls
		/// return seconds elapsed since then, shared by every caller in the process.
		/// </summary>
		public static double Timer() {
			if (Dates.internalTimer == null) {
				Dates.internalTimer = new System.Diagnostics.Stopwatch();
				Dates.internalTimer.Start();
			}
			return Dates.internalTimer.Elapsed.TotalSeconds;
		}
	}
}
