/*
 * Groups small request helpers for a web application. The first group shifts hour-of-day values
 * between UTC, the client's time zone and a named time zone, in code and in SQL, wrapping them
 * around midnight. The next group builds dates, trims and encodes text, filters request input,
 * reads registry flags and echoes version and license headers. The last group wraps each Raw*
 * query or permission check in the shared g_oFragmentCache when it exists. Entries are keyed by
 * function name plus an MD5 digest of the current language and the joined arguments.
 */
using System;
using Wasabi.Runtime;
using Math = System.Math;
using static Wasabi.Runtime.Strings;
using static Wasabi.Runtime.Dates;
using static Wasabi.Runtime.Conversion;

namespace ObdaLor.DrataRa {
	
	internal partial class __Global : GlobalBase {
		
		#region Variables

		/// <summary>
		/// Sent after CURRENT_VERSION in parentheses by ReportDrataRaVersionHeaders.
		/// </summary>
		public const string BUILD_NUMBER = "2370";
		/// <summary>
		/// CopyLinkText returns this when the browser is neither IE nor WebKit; the two fields
		/// below are its per-browser variants.
		/// </summary>
		public string FB_COPY_LINK_LOC;
		public string FB_COPY_LINK_LOC_IE;
		public string FB_COPY_LINK_LOC_WEBKIT;
		
		#endregion
		
		#region Captured

		/// <summary>
		/// Subtracts the client's offset for dt, so a local hour becomes UTC; AdjustHours wraps the
		/// result back into a day.
		/// </summary>
		internal double UTCHoursFromCTZHours(double nHours, System.DateTime dt) {
		double a = 0;

		a = (System.Double)(AdjustHours(nHours, -GetClientTimeZoneOffsetAdjusted(dt, false)));
		return a;
		}


		/// <summary>
		/// Same as UTCHoursFromCTZHours but for the zone named by sTimeZoneKey, read through a
		/// fresh TimeZoneHelper and called with true rather than false as its last argument.
		/// </summary>
		internal double UTCHoursFromXTZHours(double nHours, System.DateTime dt, string sTimeZoneKey) {
		ObdaLor.DateTime.TimeZoneHelper tzh = null;
		double a = 0;

		tzh = new ObdaLor.DateTime.TimeZoneHelper();
		a = AdjustHours(nHours, -tzh.GetClientTimeZoneOffsetAdjusted(sTimeZoneKey, dt, true));
		return a;
	}


		/// <summary>
		/// Inverse of UTCHoursFromXTZHours: adds the zone's offset instead of subtracting it.
		/// </summary>
		internal double XTZHoursFromUTCHours(double nHours, System.DateTime dt, string sTimeZoneKey) {
		ObdaLor.DateTime.TimeZoneHelper tzh = null;
		double a = 0;

		tzh = new ObdaLor.DateTime.TimeZoneHelper();
		a = AdjustHours(nHours, tzh.GetClientTimeZoneOffsetAdjusted(sTimeZoneKey, dt, true));
		return a;
	}


		/// <summary>
		/// Adds an offset given in seconds to an hour value and wraps it once. For example, 23 with
		/// 7200 gives 25, then 1; 1 with -7200 gives -1, then 23. Only one wrap is done, so the
		/// result lands in 0 to 24 only when the raw sum lies between -24 and 48.
		/// </summary>
		internal double AdjustHours(double nHours, int nOffsetInSeconds) {
		double a = 0;

		a = (System.Double)(nHours + (nOffsetInSeconds / 3600.0D));
		if (a >= 24) {
			a = (double)(a - 24);
		} else if (a < 0) {
			a = (double)(24 + a);
		}
		return a;
	}


		/// <summary>
		/// SQL form of AdjustHours: the same single wrap is built from two nested GetSqlIIF
		/// expressions. Swap2 fills %1 with sField and %2 with the offset in hours. For example,
		/// -18000 seconds gives "-5", so the plain branch reads sField + -5.
		/// </summary>
		internal string SQLAdjustHours(string sField, int nOffsetInSeconds) {
		double b = 0;
		string a = null;

		b = nOffsetInSeconds / 3600.0D;
		a = Swap2(GetSqlIIF("%1 + %2 >= 24", "%1 + %2 - 24", GetSqlIIF("%1 + %2 < 0", "24 + %1 + %2", "%1 + %2")), sField, CStr(b));
		return a;
	}


		/// <summary>
		/// Starts at midnight of dt's date and adds (nMinute + 60 * nHour) * 60 seconds, so
		/// fractional hours work. For example, nHour 9.5 and nMinute 15 give 35100 seconds, which
		/// is 09:45.
		/// </summary>
		internal System.DateTime GetDateHour(System.DateTime dt, double nHour, int? nMinute = null) {
		System.DateTime dReturn = default(System.DateTime);

		if (nMinute==null) {
			nMinute=0;
		}
		dReturn = DateAdd("s", (nMinute.Value + 60.0D * nHour) * 60.0D, DateSerial(Year(dt), Month(dt), Day(dt)));
		return dReturn;
	}


		/// <summary>
		/// Takes the date from dt and the hour and minute from dtTime; seconds are always zero.
		/// </summary>
		internal System.DateTime GetDateTime(System.DateTime dt, System.DateTime dtTime) {
		System.DateTime dReturn = default(System.DateTime);

		dReturn = new System.DateTime(Year(dt), Month(dt), Day(dt), Hour(dtTime), Minute(dtTime), 0);
		return dReturn;
	}


		internal string OurFormatDateTime(System.DateTime dt, int nFormat) {
		string a = null;

		// Strips every right-to-left mark (U+200F) that the formatted string may contain.
		a = Replace(FormatDateTime(dt, nFormat), ChrW(0x200F), "", null, null, null);
		return a;
	}


		/// <summary>
		/// Joins the messages of ex and each inner exception, outermost first, with CRLF between
		/// them; ex must not be null.
		/// </summary>
		internal string GetWholeExceptionString(System.Exception ex) {
		string s = null;
		string wholeExceptionString = null;

		s = ex.Message;
		ex = ex.InnerException;
		while (!(ex == null)) {
			s = s + (vbCrLf + ex.Message);
			ex = ex.InnerException;
    }
		wholeExceptionString = s;
		return wholeExceptionString;
	}


		/// <summary>
		/// Returns s unchanged if it is null or has only ASCII letters, digits and underscores. One
		/// other character anywhere makes the whole result "".
		/// </summary>
		internal string GetReallyPlainText(string s) {
		Wasabi.Runtime.RegExp oRE = null;
		string getReallyPlainText = null;

		oRE = new Wasabi.Runtime.RegExp();
		oRE.Pattern = "[^a-zA-Z0-9_]";
		// The null test comes first so the regex never runs on null.
		if (!(s == null) && (oRE.Test(s))) {
			getReallyPlainText = "";
		} else {
			getReallyPlainText = s;
		}
		return getReallyPlainText;
	}


		/// <summary>
		/// Reads the request value named sId and accepts it only if it has nothing but digits and
		/// commas. Any other character, or an empty value, yields "".
		/// </summary>
		internal string GetSBugs(string sId) {
		string sb = null;
		Wasabi.Runtime.RegExp oRE = null;
		string getSBugs = null;

		sb = System.Convert.ToString(Request[sId]);
		if (Len(sb) > 0) {
			oRE = new Wasabi.Runtime.RegExp();
			oRE.Pattern = "[^0-9,]";
			if (!(oRE.Test(sb))) {
				// Leading zeros are stripped before duplicates are removed.
				getSBugs = RemoveDuplicates(StripLeadingZeros(sb));
			} else {
        getSBugs = "";
			}
		} else {
			getSBugs = "";
    }
		return getSBugs;
	}


		/// <summary>
		/// When buffering is turned off, a new session's cookie is sent first, because a cookie is
		/// a header and must go out before unbuffered body output starts.
		/// </summary>
		internal void SetResponseBuffer(bool fBuffer) {
		if (!fBuffer) {
			if (DbSession().IsNewSession) {
				DbSession().SendCookie();
			}
		}

		Response.Buffer = fBuffer;
	}


		/// <summary>
		/// The version header is added to the response only when the request carries a non-empty
		/// header of the same name.
		/// </summary>
		internal void ReportDrataRaVersionHeaders() {
		string sHeader = null;
		string sVersion = null;
		string sBuild = null;

		sHeader = "X-DrataRa-Report-Version";
		sVersion = Request.Headers[sHeader];
		sBuild = BUILD_NUMBER;
		if (Len(Convert.ToString(sVersion)) > 0) {
			Response.Addheader(sHeader, string.Format("{0} ({1})", CURRENT_VERSION, sBuild));
		}
	}


		/// <summary>
		/// Same echo pattern as the version header. The value reads like "dratara: 1", with ";
		/// kiln: 0" appended only when that plugin exists.
		/// </summary>
		internal void ReportDrataRaLicenseStatus() {
		string sHeader = null;
		string sTest = null;
		string sMessage = null;

		sHeader = "X-DrataRa-Report-License-Status";
		sTest = Request.Headers[sHeader];
		if (Len(Convert.ToString(sTest)) > 0) {
			sMessage = string.Format("dratara: {0}", Apps().DrataRa.IsEnabled() ? 1 : 0);

			if (Apps().Kiln.PluginExists) {
				sMessage = sMessage + string.Format("; kiln: {0}", Apps().Kiln.IsEnabled() ? 1 : 0);
      }
			
			Response.Addheader(sHeader, sMessage);
    }
	}


		/// <summary>
		/// Shows two decimals only when the value is at least 0.01 away from CLng of itself. For
		/// example, 12.5 gives "12.50", while 12.004 gives "12" and 19.999 gives "20".
		/// </summary>
		internal string FormatPrice(double dblPrice) {
		string formatPrice = null;

		if (Math.Abs((double)(dblPrice - CLng(dblPrice))) >= 0.01D) {
			formatPrice = string.Format("{0:0.00}", dblPrice);
		} else {
			formatPrice = string.Format("{0:0}", dblPrice);
		}
		return formatPrice;
	}


		/// <summary>
		/// The key is RegistryKeyPrefix plus, unless fAtRoot is set, the application's mapped path
		/// with backslashes turned into slashes and a trailing backslash. Only the exact string "1"
		/// counts as true.
		/// </summary>
		internal bool ReadSpecialConfigFlag(string sFlag, bool? fAtRoot = null, bool? fDefaultValue = null) {
		string sKey = null;
		string sRegValue = null;
		bool oFlagValue = false;

		if (fAtRoot==null) {
			fAtRoot=false;
		}
		if (fDefaultValue==null) {
			fDefaultValue=false;
    }
		try {
			sKey = RegistryKeyPrefix() + ((fAtRoot.GetValueOrDefault()) ? "" : Replace(Server.MapPath(@"."), @"\", "/", null, null, null) + @"\");
			sRegValue = System.Convert.ToString(ObdaLor.Utilities.Registry.RegRead(sKey, sFlag));
			if ((object)sRegValue==null) {
				oFlagValue=fDefaultValue.GetValueOrDefault();
			} else {
				oFlagValue = sRegValue=="1";
			}
		} catch (System.Exception) {
			oFlagValue=fDefaultValue.GetValueOrDefault();
    }
		return oFlagValue;
	}


		/// <summary>
		/// Returns sSrc unchanged.
		/// </summary>
		internal string StaticContentUrl(string sSrc) {
		string staticContentUrl = null;

		staticContentUrl = sSrc;
		return staticContentUrl;
	}


		/// <summary>
		/// True when this application's registry value fAllowLocalSettingsFromRemote is "1".
		/// Otherwise true only when the request is local and also comes from the IPv6 or IPv4
		/// loopback address.
		/// </summary>
		internal bool AllowLocalMachineOnlySettings() {
		string sRegValue = null;
		string sKey = null;
		bool allowLocalMachineOnlySettings = false;

		sRegValue = "";
		try {
			sKey = RegistryKeyPrefix() + Replace(Server.MapPath(@"."), @"\", "/", null, null, null) + @"\";
		sRegValue = System.Convert.ToString(ObdaLor.Utilities.Registry.RegRead(sKey, "fAllowLocalSettingsFromRemote"));
		} catch (System.Exception) {
			sRegValue = "";
    }
		allowLocalMachineOnlySettings = (sRegValue=="1") || ((Request.IsLocal) && ((GetRemoteAddress()=="::1") || (GetRemoteAddress()=="127.0.0.1")));
		return allowLocalMachineOnlySettings;
	}


		/// <summary>
		/// Cuts s to nLength characters, optionally encodes it, and marks any cut with an ellipsis
		/// entity; s must not be null.
		/// </summary>
		internal string Ellide(string s, int nLength, bool? fEncode = null, bool? fAttributeEncode = null) {
		bool f = false;
		string ellide = null;

		if (fEncode==null) {
			fEncode=false;
		}
		if (fAttributeEncode==null) {
			fAttributeEncode=false;
		}
		f = false;
		// Truncation runs before encoding so an entity such as &amp; is never cut in half.
		if (nLength < s.Length) {
			s = s.Substring(0, nLength);
			f = true;
		}
		// HTML encoding wins when both flags are set; attribute encoding applies only when fEncode
		// is false.
		if (fEncode.GetValueOrDefault()) {
			s = System.Web.HttpUtility.HtmlEncode(s);
		} else if (fAttributeEncode.GetValueOrDefault()) {
			s = System.Web.HttpUtility.HtmlAttributeEncode(s);
		}
		if (f) {
			// The entity is appended after encoding so it is not escaped into literal text.
			s = s + "&hellip;";
		}
		ellide = s;
		return ellide;
	}


		internal string CopyLinkText() {
		string s = null;

		// IE is tested before WebKit, so a browser matching both gets the IE text.
		if (IsIE()) {
			s = FB_COPY_LINK_LOC_IE;
		} else if (IsWebKit()) {
			s = FB_COPY_LINK_LOC_WEBKIT;
		} else {
			s = FB_COPY_LINK_LOC;
		}
		return s;
	}


		internal string OpenFancyQuote() {
		string openFancyQuote = null;

		// U+201C, the left double quotation mark.
		openFancyQuote = ChrW(0x201C);
		return openFancyQuote;
	}


		internal string CloseFancyQuote() {
		string closeFancyQuote = null;

		// U+201D, the right double quotation mark.
		closeFancyQuote = ChrW(0x201D);
		return closeFancyQuote;
	}


		[ExecuteAnywhere]
		internal string SingleTicketFromFullTicket(string sLongTicket) {
		string[] @string = null;
		string sPrefix = null;
		string sToken = null;
		string singleTicketFromFullTicket = null;

		// Splits at the first underscore only, lowercases the rest and keeps its first half. For
		// example, "42_ABCDEF" becomes "42_abc". A value with no underscore gives "".
		if (InStr(sLongTicket, "_") != 0) {
			@string = Split(sLongTicket, "_", 2);
			sPrefix = LCase(@string[1]);
			sToken = Left(sPrefix, Len(sPrefix) / 2.0D);
			singleTicketFromFullTicket = @string[0] + "_" + sToken;
		} else {
			singleTicketFromFullTicket = "";
		}
		return singleTicketFromFullTicket;
	}


		/// <summary>
		/// Cached wrapper over RawSQLUsersProjects. With no fragment cache the raw query runs on
		/// every call. Otherwise the key is the function name plus an MD5 digest of FB_LANGUAGE, a
		/// colon and the joined arguments, so a change in language or arguments gives a separate
		/// entry. On a miss, the computed value is stored together with the comma list of names
		/// given as its fourth argument.
		/// </summary>
		internal string SQLUsersProjects(int iPermission, int? ixPerson = null) {
		string functionName = null;
		string parameterString = null;
		object oComputedValue = null;
		string parametersDigest = null;
		string sReturn = null;

		functionName = "SQLUsersProjects";
		// For example, iPermission 2 and ixPerson 5 join to "2,5", which is hashed as the language
		// plus ":2,5".
		parameterString = Join(new object[]{iPermission, ixPerson}, ",");
		if ((object)g_oFragmentCache==null) {
			oComputedValue = RawSQLUsersProjects(iPermission, ixPerson);
		} else {
			parametersDigest = MD5Hash(FB_LANGUAGE + ":" + parameterString);
			if (!g_oFragmentCache.Retrieve(functionName, parametersDigest, ref oComputedValue, 1, false)) {
				oComputedValue = RawSQLUsersProjects(iPermission, ixPerson);
				g_oFragmentCache.Store(functionName, parametersDigest, oComputedValue, "Project,Person", 1, false);
			}
		}
		// Convert.ToString turns the cached object back into the SQL text callers expect.
		sReturn = Convert.ToString(oComputedValue);
		return sReturn;
	}


		/// <summary>
		/// Same caching pattern as SQLUsersProjects, over RawSQLCommunityUsersProjects and with the
		/// same Project,Person list.
		/// </summary>
		internal string SQLCommunityUsersProjects(int iPermission, int? ixPerson = null) {
		string functionName = null;
		string parameterString = null;
		object oComputedValue = null;
		string parametersDigest = null;
		string sReturn = null;

		functionName = "SQLCommunityUsersProjects";
		parameterString = Join(new object[]{iPermission, ixPerson}, ",");
		if ((object)g_oFragmentCache==null) {
			oComputedValue = RawSQLCommunityUsersProjects(iPermission, ixPerson);
		} else {
			parametersDigest = MD5Hash(FB_LANGUAGE + ":" + parameterString);
			if (!g_oFragmentCache.Retrieve(functionName, parametersDigest, ref oComputedValue, 1, false)) {
				oComputedValue = RawSQLCommunityUsersProjects(iPermission, ixPerson);
				g_oFragmentCache.Store(functionName, parametersDigest, oComputedValue, "Project,Person", 1, false);
			}
		}
		sReturn = Convert.ToString(oComputedValue);
		return sReturn;
	}


		/// <summary>
		/// Same caching pattern over RawSQLUsersWikis; the stored entry is tied to Wiki and Person.
		/// </summary>
		internal string SQLUsersWikis(int iPermission, int? ixPerson = null) {
		string functionName = null;
		string parameterString = null;
		object oComputedValue = null;
		string parametersDigest = null;
		string sReturn = null;

		functionName = "SQLUsersWikis";
		parameterString = Join(new object[]{iPermission, ixPerson}, ",");
		if ((object)g_oFragmentCache==null) {
			oComputedValue = RawSQLUsersWikis(iPermission, ixPerson);
		} else {
			parametersDigest = MD5Hash(FB_LANGUAGE + ":" + parameterString);
			if (!g_oFragmentCache.Retrieve(functionName, parametersDigest, ref oComputedValue, 1, false)) {
				oComputedValue = RawSQLUsersWikis(iPermission, ixPerson);
				g_oFragmentCache.Store(functionName, parametersDigest, oComputedValue, "Wiki,Person", 1, false);
			}
		}
		sReturn = Convert.ToString(oComputedValue);
		return sReturn;
	}


		/// <summary>
		/// Same caching pattern over RawSQLUsersDiscussGroups, tied to DiscussGroup and Person.
		/// </summary>
		internal string SQLUsersDiscussGroups(int iPermission, int? ixPerson = null) {
		string functionName = null;
		string parameterString = null;
		object oComputedValue = null;
		string parametersDigest = null;
		string sReturn = null;

		functionName = "SQLUsersDiscussGroups";
		parameterString = Join(new object[]{iPermission, ixPerson}, ",");
		if ((object)g_oFragmentCache==null) {
			oComputedValue = RawSQLUsersDiscussGroups(iPermission, ixPerson);
		} else {
			parametersDigest = MD5Hash(FB_LANGUAGE + ":" + parameterString);
			if (!g_oFragmentCache.Retrieve(functionName, parametersDigest, ref oComputedValue, 1, false)) {
				oComputedValue = RawSQLUsersDiscussGroups(iPermission, ixPerson);
				g_oFragmentCache.Store(functionName, parametersDigest, oComputedValue, "DiscussGroup,Person", 1, false);
			}
		}
		sReturn = Convert.ToString(oComputedValue);
		return sReturn;
	}


		/// <summary>
		/// Caches RawSQLUsersPeople, keyed on the incoming value of sAssignablePeople. On a cache
		/// hit the raw method is not called, so sAssignablePeople comes back exactly as it was
		/// passed in.
		/// </summary>
		internal string SQLUsersPeople([System.Runtime.InteropServices.Optional] ref string sAssignablePeople, int? ixPerson = null) {
		string functionName = null;
		string parameterString = null;
		object oComputedValue = null;
		string parametersDigest = null;
		string sReturn = null;

		functionName = "SQLUsersPeople";
		parameterString = Join(new object[]{sAssignablePeople, ixPerson}, ",");
		if ((object)g_oFragmentCache==null) {
			oComputedValue = RawSQLUsersPeople(ref sAssignablePeople, ixPerson);
		} else {
			parametersDigest = MD5Hash(FB_LANGUAGE + ":" + parameterString);
			if (!g_oFragmentCache.Retrieve(functionName, parametersDigest, ref oComputedValue, 1, false)) {
				oComputedValue = RawSQLUsersPeople(ref sAssignablePeople, ixPerson);
				g_oFragmentCache.Store(functionName, parametersDigest, oComputedValue, "Person", 1, false);
			}
		}
		sReturn = Convert.ToString(oComputedValue);
		return sReturn;
	}


		/// <summary>
		/// Caching pattern keyed on ixPerson alone, over RawSQLUsersWritableWorkflows.
		/// </summary>
		internal string SQLUsersWritableWorkflows(int? ixPerson = null) {
		string functionName = null;
		string parameterString = null;
		object oComputedValue = null;
		string parametersDigest = null;
		string sReturn = null;

		functionName = "SQLUsersWritableWorkflows";
		parameterString = Join(new object[]{ixPerson}, ",");
		if ((object)g_oFragmentCache==null) {
			oComputedValue = RawSQLUsersWritableWorkflows(ixPerson);
		} else {
			parametersDigest = MD5Hash(FB_LANGUAGE + ":" + parameterString);
			if (!g_oFragmentCache.Retrieve(functionName, parametersDigest, ref oComputedValue, 1, false)) {
				oComputedValue = RawSQLUsersWritableWorkflows(ixPerson);
				g_oFragmentCache.Store(functionName, parametersDigest, oComputedValue, "Workflow,Person", 1, false);
			}
		}
		sReturn = Convert.ToString(oComputedValue);
		return sReturn;
	}


		/// <summary>
		/// Same single-argument caching over RawSQLUsersWritableTemplates, tied to Template and
		/// Person.
		/// </summary>
		internal string SQLUsersWritableTemplates(int? ixPerson = null) {
		string functionName = null;
		string parameterString = null;
		object oComputedValue = null;
		string parametersDigest = null;
		string sReturn = null;

		functionName = "SQLUsersWritableTemplates";
		parameterString = Join(new object[]{ixPerson}, ",");
		if ((object)g_oFragmentCache==null) {
			oComputedValue = RawSQLUsersWritableTemplates(ixPerson);
		} else {
			parametersDigest = MD5Hash(FB_LANGUAGE + ":" + parameterString);
			if (!g_oFragmentCache.Retrieve(functionName, parametersDigest, ref oComputedValue, 1, false)) {
				oComputedValue = RawSQLUsersWritableTemplates(ixPerson);
				g_oFragmentCache.Store(functionName, parametersDigest, oComputedValue, "Template,Person", 1, false);
			}
		}
		sReturn = Convert.ToString(oComputedValue);
		return sReturn;
	}


		/// <summary>
		/// Same single-argument caching over RawSQLUsersReadableWorkflows, tied to Workflow and
		/// Person.
		/// </summary>
		internal string SQLUsersReadableWorkflows(int? ixPerson = null) {
		string functionName = null;
		string parameterString = null;
		object oComputedValue = null;
		string parametersDigest = null;
		string sReturn = null;

		functionName = "SQLUsersReadableWorkflows";
		parameterString = Join(new object[]{ixPerson}, ",");
		if ((object)g_oFragmentCache==null) {
			oComputedValue = RawSQLUsersReadableWorkflows(ixPerson);
		} else {
			parametersDigest = MD5Hash(FB_LANGUAGE + ":" + parameterString);
			if (!g_oFragmentCache.Retrieve(functionName, parametersDigest, ref oComputedValue, 1, false)) {
				oComputedValue = RawSQLUsersReadableWorkflows(ixPerson);
				g_oFragmentCache.Store(functionName, parametersDigest, oComputedValue, "Workflow,Person", 1, false);
			}
		}
		sReturn = Convert.ToString(oComputedValue);
		return sReturn;
	}


		/// <summary>
		/// Same single-argument caching over RawSQLUsersReadableTemplates, tied to Template and
		/// Person.
		/// </summary>
		internal string SQLUsersReadableTemplates(int? ixPerson = null) {
		string functionName = null;
		string parameterString = null;
		object oComputedValue = null;
		string parametersDigest = null;
		string sReturn = null;

		functionName = "SQLUsersReadableTemplates";
		parameterString = Join(new object[]{ixPerson}, ",");
		if ((object)g_oFragmentCache==null) {
			oComputedValue = RawSQLUsersReadableTemplates(ixPerson);
		} else {
			parametersDigest = MD5Hash(FB_LANGUAGE + ":" + parameterString);
			if (!g_oFragmentCache.Retrieve(functionName, parametersDigest, ref oComputedValue, 1, false)) {
				oComputedValue = RawSQLUsersReadableTemplates(ixPerson);
				g_oFragmentCache.Store(functionName, parametersDigest, oComputedValue, "Template,Person", 1, false);
			}
		}
		sReturn = Convert.ToString(oComputedValue);
		return sReturn;
	}


		/// <summary>
		/// Takes no arguments, so the digest covers only the language and a colon; one entry per
		/// language serves every call through this cache.
		/// </summary>
		internal bool CanReadAtLeastOneProject() {
		string functionName = null;
		string parameterString = null;
		object oComputedValue = null;
		string parametersDigest = null;
		bool sReturn = false;

		functionName = "CanReadAtLeastOneProject";
		parameterString = "";
		if ((object)g_oFragmentCache==null) {
			oComputedValue = RawCanReadAtLeastOneProject();
		} else {
			parametersDigest = MD5Hash(FB_LANGUAGE + ":" + parameterString);
			if (!g_oFragmentCache.Retrieve(functionName, parametersDigest, ref oComputedValue, 1, false)) {
				oComputedValue = RawCanReadAtLeastOneProject();
				g_oFragmentCache.Store(functionName, parametersDigest, oComputedValue, "Project,Person", 1, false);
			}
		}
		// The cast unboxes, so the raw or cached value must be a non-null bool or the cast throws.
		sReturn = (Boolean)(oComputedValue);
		return sReturn;
	}


		/// <summary>
		/// Same argument-free caching as CanReadAtLeastOneProject, over
		/// RawCanWriteAtLeastOneProject.
		/// </summary>
		internal bool CanWriteAtLeastOneProject() {
		string functionName = null;
		string parameterString = null;
		object oComputedValue = null;
		string parametersDigest = null;
		bool sReturn = false;

		functionName = "CanWriteAtLeastOneProject";
		parameterString = "";
		if ((object)g_oFragmentCache==null) {
			oComputedValue = RawCanWriteAtLeastOneProject();
		} else {
			parametersDigest = MD5Hash(FB_LANGUAGE + ":" + parameterString);
			if (!g_oFragmentCache.Retrieve(functionName, parametersDigest, ref oComputedValue, 1, false)) {
				oComputedValue = RawCanWriteAtLeastOneProject();
				g_oFragmentCache.Store(functionName, parametersDigest, oComputedValue, "Project,Person", 1, false);
			}
		}
		sReturn = (Boolean)(oComputedValue);
		return sReturn;
	}


		/// <summary>
		/// Same argument-free caching over RawCanCreateInAtLeastOneProject.
		/// </summary>
		internal bool CanCreateInAtLeastOneProject() {
		string functionName = null;
		string parameterString = null;
		object oComputedValue = null;
		string parametersDigest = null;
		bool sReturn = false;

		functionName = "CanCreateInAtLeastOneProject";
		parameterString = "";
		if ((object)g_oFragmentCache==null) {
			oComputedValue = RawCanCreateInAtLeastOneProject();
		} else {
			parametersDigest = MD5Hash(FB_LANGUAGE + ":" + parameterString);
			if (!g_oFragmentCache.Retrieve(functionName, parametersDigest, ref oComputedValue, 1, false)) {
				oComputedValue = RawCanCreateInAtLeastOneProject();
				g_oFragmentCache.Store(functionName, parametersDigest, oComputedValue, "Project,Person", 1, false);
			}
		}
		sReturn = (Boolean)(oComputedValue);
		return sReturn;
	}


		/// <summary>
		/// Keyed on ixPerson, so each person value gets its own cached answer from RawCanSeeCases.
		/// </summary>
		internal bool CanSeeCases(int? ixPerson = null) {
		string functionName = null;
		string parameterString = null;
		object oComputedValue = null;
		string parametersDigest = null;
		bool sReturn = false;

		functionName = "CanSeeCases";
		parameterString = Join(new object[]{ixPerson}, ",");
		if ((object)g_oFragmentCache==null) {
			oComputedValue = RawCanSeeCases(ixPerson);
		} else {
			parametersDigest = MD5Hash(FB_LANGUAGE + ":" + parameterString);
			if (!g_oFragmentCache.Retrieve(functionName, parametersDigest, ref oComputedValue, 1, false)) {
				oComputedValue = RawCanSeeCases(ixPerson);
				g_oFragmentCache.Store(functionName, parametersDigest, oComputedValue, "Project,Person", 1, false);
			}
		}
		sReturn = (Boolean)(oComputedValue);
		return sReturn;
	}


		/// <summary>
		/// Cached RawIsAdmin keyed on ixPerson; the entry is tied only to Person.
		/// </summary>
		internal bool IsAdmin(int? ixPerson = null) {
		string functionName = null;
		string parameterString = null;
		object oComputedValue = null;
		string parametersDigest = null;
		bool sReturn = false;

		functionName = "IsAdmin";
		parameterString = Join(new object[]{ixPerson}, ",");
		if ((object)g_oFragmentCache==null) {
			oComputedValue = RawIsAdmin(ixPerson);
		} else {
			parametersDigest = MD5Hash(FB_LANGUAGE + ":" + parameterString);
			if (!g_oFragmentCache.Retrieve(functionName, parametersDigest, ref oComputedValue, 1, false)) {
				oComputedValue = RawIsAdmin(ixPerson);
				g_oFragmentCache.Store(functionName, parametersDigest, oComputedValue, "Person", 1, false);
			}
		}
		sReturn = (Boolean)(oComputedValue);
		return sReturn;
	}


		/// <summary>
		/// The key includes the string form of aclSect with the section and person indexes. The
		/// entry is tied to Person, Project, Wiki, DiscussGroup and Group.
		/// </summary>
		internal bool IsSectionAdmin(ACLSection aclSect, int ixSection, int? ixPerson = null) {
		string functionName = null;
		string parameterString = null;
		object oComputedValue = null;
		string parametersDigest = null;
		bool sReturn = false;

		functionName = "IsSectionAdmin";
		parameterString = Join(new object[]{aclSect, ixSection, ixPerson}, ",");
		if ((object)g_oFragmentCache==null) {
			oComputedValue = RawIsSectionAdmin(aclSect, ixSection, ixPerson);
		} else {
			parametersDigest = MD5Hash(FB_LANGUAGE + ":" + parameterString);
			if (!g_oFragmentCache.Retrieve(functionName, parametersDigest, ref oComputedValue, 1, false)) {
				oComputedValue = RawIsSectionAdmin(aclSect, ixSection, ixPerson);
				g_oFragmentCache.Store(functionName, parametersDigest, oComputedValue, "Person,Project,Wiki,DiscussGroup,Group", 1, false);
			}
		}
		sReturn = (Boolean)(oComputedValue);
		return sReturn;
	}


		/// <summary>
		/// Argument-free cached check; the stored entry is tied to the section named by
		/// ACL_MAILBOX_SECTION_NAME.
		/// </summary>
		internal bool CanSendEmail() {
		string functionName = null;
		string parameterString = null;
		object oComputedValue = null;
		string parametersDigest = null;
		bool sReturn = false;

		functionName = "CanSendEmail";
		parameterString = "";
		if ((object)g_oFragmentCache==null) {
			oComputedValue = RawCanSendEmail();
		} else {
			parametersDigest = MD5Hash(FB_LANGUAGE + ":" + parameterString);
			if (!g_oFragmentCache.Retrieve(functionName, parametersDigest, ref oComputedValue, 1, false)) {
				oComputedValue = RawCanSendEmail();
				g_oFragmentCache.Store(functionName, parametersDigest, oComputedValue, ACL_MAILBOX_SECTION_NAME, 1, false);
			}
		}
		sReturn = (Boolean)(oComputedValue);
		return sReturn;
	}


		/// <summary>
		/// Caches the CProject returned by RawGetProject per ixProject, tied to
		/// ACL_PROJECT_SECTION_NAME. A cache hit may return the same object to several callers.
		/// </summary>
		internal CProject GetProject(int ixProject) {
		string functionName = null;
		string parameterString = null;
		object oComputedValue = null;
		string parametersDigest = null;
		CProject sReturn = null;

		functionName = "GetProject";
		parameterString = Join(new object[]{ixProject}, ",");
		if ((object)g_oFragmentCache==null) {
			oComputedValue = RawGetProject(ixProject);
		} else {
			parametersDigest = MD5Hash(FB_LANGUAGE + ":" + parameterString);
			if (!g_oFragmentCache.Retrieve(functionName, parametersDigest, ref oComputedValue, 1, false)) {
				oComputedValue = RawGetProject(ixProject);
				g_oFragmentCache.Store(functionName, parametersDigest, oComputedValue, ACL_PROJECT_SECTION_NAME, 1, false);
			}
		}
		sReturn = (CProject)(oComputedValue);
		return sReturn;
	}


		#endregion
		
	}
}
