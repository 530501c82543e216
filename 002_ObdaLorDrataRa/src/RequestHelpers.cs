using System;
using System.Globalization;
using System.Web;

namespace ObdaLor.DrataRa
{
	internal partial class __Global : Wasabi.Runtime.GlobalBase
	{
		/// <summary>
		/// The request value sName as a number; nDefault (or int.MinValue without one) when it is
		/// missing or not a whole number.
		/// </summary>
		internal int IntRequest(string sName, int? nDefault = null)
		{
			return IntFromString(Request[sName], nDefault);
		}

		private static int IntFromString(string s, int? nDefault)
		{
			int n;
			if (s != null && int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) return n;
			return nDefault ?? int.MinValue;
		}

		/// <summary>
		/// True when the request value sName is "1", "-1", "true", "on" or "yes".
		/// </summary>
		internal bool BoolRequest(string sName)
		{
			return BoolFromString(Request[sName]);
		}

		private static bool BoolFromString(string s)
		{
			if (s == null) return false;
			switch (s.Trim().ToLowerInvariant())
			{
				case "1":
				case "-1":
				case "true":
				case "on":
				case "yes":
					return true;
			}
			return false;
		}

		/// <summary>
		/// A checkbox posts its value only when ticked: any value but "0" or "false" is true.
		/// </summary>
		internal bool BoolCheckboxRequest(string sName)
		{
			string s = Request[sName];
			if (string.IsNullOrEmpty(s)) return false;
			s = s.Trim().ToLowerInvariant();
			return s != "0" && s != "false";
		}

		/// <summary>
		/// The value sName from the upload form parsed for this request (g_CReqWrap), else from the
		/// request itself.
		/// </summary>
		internal string GlobalRequest(string sName)
		{
			if (g_CReqWrap != null) return g_CReqWrap.FormInput(sName);
			return Request[sName];
		}

		internal int GlobalIntRequest(string sName)
		{
			return IntFromString(GlobalRequest(sName), null);
		}

		/// <summary>
		/// A number typed in the user's locale; 0 when it is missing or no number.
		/// </summary>
		internal double DoubleRequest(string sName)
		{
			double d;
			string s = Request[sName];
			if (s != null && double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.CurrentCulture, out d)) return d;
			return 0;
		}

		/// <summary>
		/// A time of day ("9", "9.5", "17:30", "5:30 PM") as hours after midnight; 0 when it is none.
		/// </summary>
		internal double HoursRequest(string sName)
		{
			string s = (Request[sName] ?? "").Trim().ToUpperInvariant();
			bool fPM = s.EndsWith("PM");
			bool fAM = s.EndsWith("AM");
			string[] rgs;
			double h = 0, m = 0;
			if (fPM || fAM) s = s.Substring(0, s.Length - 2).Trim();
			rgs = s.Split(':');
			if (!double.TryParse(rgs[0], NumberStyles.Float, CultureInfo.CurrentCulture, out h)) return 0;
			if (rgs.Length > 1 && !double.TryParse(rgs[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out m)) m = 0;
			if (fPM && h < 12) h += 12;
			if (fAM && h == 12) h = 0;
			return h + m / 60;
		}

		/// <summary>
		/// A date typed in the user's locale; vbInvalidDate when it is missing or no date.
		/// </summary>
		internal System.DateTime DateRequest(string sName)
		{
			System.DateTime dt;
			string s = Request[sName];
			if (s != null && System.DateTime.TryParse(s.Trim(), CultureInfo.CurrentCulture, DateTimeStyles.None, out dt)) return dt;
			return Wasabi.Runtime.Information.vbInvalidDate;
		}

		/// <summary>
		/// The number a value starts with ("1234: headline", "#1234"), int.MinValue without one.
		/// </summary>
		internal int IntPrefixRequest(string sName)
		{
			string s = (Request[sName] ?? "").Trim().TrimStart('#');
			int cch = 0;
			while (cch < s.Length && char.IsDigit(s[cch])) cch++;
			return IntFromString(s.Substring(0, cch), null);
		}

		/// <summary>
		/// The cookie sName of the request, "" when there is none.
		/// </summary>
		internal string GetRequestCookie(string sName)
		{
			HttpCookie cookie = Request.Cookies[sName];
			return cookie == null ? "" : (cookie.Value ?? "");
		}

		/// <summary>
		/// The address the request came from.
		/// </summary>
		internal string GetRemoteAddress()
		{
			return Request.ServerVariables["REMOTE_ADDR"] ?? "";
		}

		internal bool IsSSL()
		{
			string s = Request.ServerVariables["HTTPS"];
			return s != null && s.ToLowerInvariant() == "on";
		}

		internal string GetHttpProtocol()
		{
			return IsSSL() ? "https" : "http";
		}

		/// <summary>
		/// "http://host[:port]" of this request, with no path.
		/// </summary>
		internal string GetServerPrefixRequest()
		{
			string sHost = Request.ServerVariables["HTTP_HOST"];
			if (IsNothingOrEmpty(sHost)) sHost = Request.ServerVariables["SERVER_NAME"];
			return GetHttpProtocol() + "://" + sHost;
		}

		/// <summary>
		/// The address of the site as this request reached it: "http://host/path", no end slash.
		/// </summary>
		internal string GetURLPrefixRequest()
		{
			string sPath = Request.ApplicationPath ?? "";
			return GetServerPrefixRequest() + sPath.TrimEnd('/');
		}

		/// <summary>
		/// The address of the site as set up (for links in mail), else as this request reached it.
		/// </summary>
		internal string GetURLPrefix()
		{
			string s = g_config == null ? null : g_config.sURLPrefixEmail;
			if (IsNothingOrEmpty(s)) s = GetURLPrefixRequest();
			return s.TrimEnd('/');
		}

		internal string GetURLPrefixNoProtocol()
		{
			string s = GetURLPrefix();
			int ich = s.IndexOf("://", StringComparison.Ordinal);
			return ich < 0 ? s : s.Substring(ich + 3);
		}
	}
}
