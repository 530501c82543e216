/*
 * Static helpers that pull date and time patterns or formatted strings from __Global.__Current.
 * The locale methods rewrite the returned patterns into .NET custom format strings, and
 * LocaleDateTimeString joins the two. The universal and hours methods pass straight through to
 * __Global.__Current helpers.
 */
using System;
using ObdaLor.DrataRa;
using ObdaLor.Core;

namespace ObdaLor.Core
{
	using DateTime = System.DateTime;
	public class DateTimes
	{
		#region Private constructor
		private DateTimes()
		{
		}
		#endregion

		#region Public methods
		
		public static bool IsValid(DateTime dt)
		{
			bool fRes;

			// A date counts as valid only if it differs from the Wasabi runtime's vbInvalidDate
			// value.
			fRes = dt != Wasabi.Runtime.Information.vbInvalidDate;
			return fRes;
		}

		public static string LocaleDateString()
		{
			string sRes;

			sRes = ConvertDateToDotnetFormat(__Global.__Current.GetLocaleDate());
			return sRes;
		}

		public static string LocaleTimeString()
		{
			string sRes;

			sRes = ConvertTimeToDotnetFormat(__Global.__Current.GetLocaleTime());
			return sRes;
		}

		public static string LocaleDateTimeString()
		{
			string sRes;

			// The combined pattern is the date pattern, then one space, then the time pattern.
			sRes = LocaleDateString() + " " + LocaleTimeString();
			return sRes;
		}

		public static string UniversalDateString(DateTime dt)
		{
			string sRes;

			sRes = __Global.__Current.YYYYMMDD(dt, true);
			return sRes;
		}

		public static string UniversalTimeString(DateTime dt)
		{
			string sRes;

			sRes = __Global.__Current.HHMMSS(dt, true);
			return sRes;
		}

		public static string UniversalDateTimeString(DateTime dt)
		{
			string sRes;

			sRes = __Global.__Current.YYYYMMDDHHMMSS(dt, true);
			return sRes;
		}
		
		public static string FormatDecimalHours(double hr)
		{
			string sRes;

			sRes = __Global.__Current.SFromHours(hr, null);
			return sRes;
		}
		#endregion

		#region Helper methods
		private static string ConvertDateToDotnetFormat(string sFmt)
		{
			string sRes;

			// In .NET patterns "m" means minutes, so every lowercase "m" becomes month "M";
			// "mm/dd/yyyy" turns into "MM/dd/yyyy".
			sRes = sFmt.Replace("m", "M");
			return sRes;
		}

		private static string ConvertTimeToDotnetFormat(string sFmt)
		{
			string sRes;

			// .NET writes the AM/PM designator as "tt", so "h:mm AM" becomes "h:mm tt".
			sRes = sFmt.Replace("AM", "tt");
			return sRes;
		}

		#endregion
	}
}
