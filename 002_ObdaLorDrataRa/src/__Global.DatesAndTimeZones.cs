/*
 * Converts instants between UTC and three kinds of local time: the current person's zone (CTZ),
 * the site zone from g_config (STZ), and a zone given by key (XTZ). Each conversion shifts the
 * value with DateAdd by a signed offset in seconds taken from a TimeZoneHelper. A "*" key falls
 * back to the next source: person, then site, then the server's own zone. Each wrapper builds its
 * helper on first use and keeps it in its own field behind an _inited flag, while the plain server
 * offset is cached in g_nServerTimeZoneOffset. Formatting methods convert first and then render,
 * and the file also parses and builds fixed-layout time strings.
 */
using System;
using Wasabi.Runtime;
using System.Web;
using ObdaLor.HtmlParser;
using System.DirectoryServices;
using System.Security.Principal;
using ObdaLor.DateTime;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using ObdaLor.DrataRa;
using ObdaLor.DiffPatch;
using System.IO.Compression;
using ObdaLor.Plugins;
using Licensing = ObdaLor.Licensing;
using DateTimeLib = ObdaLor.DateTime;
using System.CodeDom;
using System.Xml.Xsl;

namespace ObdaLor.DrataRa {
	internal partial class __Global: GlobalBase {
/// <summary>
/// Returns true when the runtime's IsDate accepts dt. Otherwise it stores FB_UNABLE_TO_PARSE_DATE
/// in errMsg and returns false. errMsg is left untouched on success.
/// </summary>
internal bool OurIsDate(object dt, ref string errMsg) {
bool fIsDate = false;
fIsDate = false;
if (!(Wasabi.Runtime.Information.IsDate(dt))) {
errMsg = FB_UNABLE_TO_PARSE_DATE;
} else {
fIsDate = true;
}
return fIsDate;
}

[Deprecated]
	internal string sDateLong(System.DateTime dt) {
return CTZsDateLongFromUTC(dt);
}

/// <summary>
/// Shifts the UTC value into the current person's zone and renders it with OurFormatDateTime style
/// 1, then runs it through UnicodeClean; the XTZ variant below skips that cleaning step.
/// </summary>
internal string CTZsDateLongFromUTC(System.DateTime dt) {
System.DateTime ctzdt = new System.DateTime();
string sResult = null;
ctzdt = CTZFromUTC(dt);
sResult = UnicodeClean(sDateLongRaw(ctzdt));
return sResult;
}

internal string XTZsDateLongFromUTC(System.DateTime dt, string sTimeZoneKey) {
System.DateTime xtzdt = new System.DateTime();
string sResult = null;
// GetTimeZoneOffset takes the offset in effect at the current UTC instant, not at dt, and a "*"
// key resolves to the site zone or the server zone.
xtzdt = Wasabi.Runtime.Dates.DateAdd("s", GetTimeZoneOffset(sTimeZoneKey), dt);
sResult = sDateLongRaw(xtzdt);
return sResult;
}

internal string sDateLongRaw(System.DateTime dt) {
return OurFormatDateTime(dt, 1);
}

[Deprecated]
	internal string sTime(System.DateTime dt) {
return CTZsTimeFromUTC(dt);
}

/// <summary>
/// Converts to the person's zone and keeps only the time part, formatted for the current locale;
/// InternalsTime does the same for a value that has already been converted.
/// </summary>
internal string CTZsTimeFromUTC(System.DateTime dt) {
return ObdaLor.Utilities.StringUtil.GetTimeFormat(CTZFromUTC(dt), Wasabi.Runtime.Strings.GetLocale());
}

internal string InternalsTime(System.DateTime ctzdt) {
return ObdaLor.Utilities.StringUtil.GetTimeFormat(ctzdt, Wasabi.Runtime.Strings.GetLocale());
}

/// <summary>
/// Turns fractional hours into a localized clock string by building a parseable "date h:mm:ss
/// AM/PM" text; the fixed date only makes the text a full date-time. For example 13.5 gives PM, 30
/// minutes and hour 1, so "1:30:00 PM" is formatted; 0.25 gives AM, 15 minutes and hour 12.
/// </summary>
internal string ConvertDoubleToTime(double dblHour) {
string sAmPm = null;
double dMinutes = 0;
string sResult = null;
sAmPm = "AM";
if (dblHour >= 12) {
sAmPm = "PM";
}
// Minutes come from the fractional part before the hour is truncated; the result is left-padded to
// two digits when the string is built.
dMinutes = Wasabi.Runtime.Math.Round((Conversion.CDbl(dblHour) - Conversion.Int(dblHour)) * 60, null);
dblHour = Conversion.CDbl(Conversion.Int(dblHour));
// Negative whole hours wrap by adding 24 until they are non-negative.
while (dblHour < 0) {
dblHour = dblHour + 24;
}
if (dblHour == 0) {
dblHour = Conversion.CDbl(12);
} else {
if (dblHour > 12) {
dblHour = dblHour - 12;
}
}
sResult = ObdaLor.Utilities.StringUtil.GetTimeFormat("1999-01-02 " + dblHour + ":" + Strings.Right("0" + dMinutes,2) + ":00 " + sAmPm, Wasabi.Runtime.Strings.GetLocale());
return sResult;
}

/// <summary>
/// Parses a clock string into fractional hours, using 24-hour values. For example "2:30 p.m." is
/// lowercased and normalized to "2:30 pm", the suffix is stripped, and "2:30" is split into "2" and
/// "30"; 2 becomes 14, then 30/60 is added, giving 14.5. If the hour part is not numeric, the
/// result stays at the default of 12.
/// </summary>
internal double ConvertTimeToDouble(string sTime) {
bool bPM = false;
bool bAM = false;
string[] aTime = null;
double ReturnValue = 0;
sTime = Wasabi.Runtime.Strings.LCase(sTime);
sTime = Wasabi.Runtime.Strings.Replace(sTime, "a.m.", "am", null, null, null);
sTime = Wasabi.Runtime.Strings.Replace(sTime, "p.m.", "pm", null, null, null);
bPM = Wasabi.Runtime.Strings.Right(sTime,2) == "pm";
bAM = Wasabi.Runtime.Strings.Right(sTime,2) == "am";
ReturnValue = Conversion.CDbl(12);
if (bPM || bAM) {
// Drops the two-letter am/pm suffix; Trim then removes any space that stood before it.
sTime = Wasabi.Runtime.Strings.Left(sTime, (Wasabi.Runtime.Strings.Len((object)sTime) - 2));
}
sTime = Wasabi.Runtime.Strings.Trim(sTime);
// Colon takes precedence over dot as the separator. The split limit of 2 means "1:30:45" yields a
// minute part of "30:45", which fails IsNumeric and is ignored.
if ((Wasabi.Runtime.Strings.InStr(sTime, ":", null) != 0) || (Wasabi.Runtime.Strings.InStr(sTime, ".", null) != 0)) {
if (Wasabi.Runtime.Strings.InStr(sTime, ":", null) != 0) {
aTime = Wasabi.Runtime.Strings.Split(sTime, ":", 2, null);
} else {
aTime = Wasabi.Runtime.Strings.Split(sTime, ".", 2, null);
}
if (Wasabi.Runtime.Information.IsNumeric(aTime[0])) {
ReturnValue = Conversion.CDbl(aTime[0]);
}
// Adds 12 only for pm when the hour is not already 12, so "12:15 pm" stays 12.25.
if (!((ReturnValue == 12) || (!bPM))) {
ReturnValue = Conversion.CDbl(ReturnValue) + 12;
}
// Maps 12 am to hour 0, so "12:15 am" becomes 0.25. A bare number without a separator takes the
// else branch, where am/pm is not applied.
if (!((ReturnValue != 12) || (!bAM))) {
ReturnValue = Conversion.CDbl(0);
}
if (Wasabi.Runtime.Information.IsNumeric(aTime[1])) {
ReturnValue = Conversion.CDbl(ReturnValue) + Conversion.CDbl((Conversion.CDbl(aTime[1]) / 60));
}
} else {
if (Wasabi.Runtime.Information.IsNumeric(sTime)) {
ReturnValue = Conversion.CDbl(sTime);
}
}
return ReturnValue;
}

/// <summary>
/// Any interval other than "d" is taken as working hours. Days are scaled by the schedule's
/// HoursPerDay; for example, 2 days on an 8-hour schedule become 16 hours. The shift is done by
/// DtFromRelativeHrs with an empty holiday list.
/// </summary>
internal System.DateTime WorkingDateAdd(string sInterval, double n, System.DateTime dtAdd) {
CWorkingSchedule oSchedule = null;
System.Double dblUnits = 0;
System.DateTime dtNew = new System.DateTime();
oSchedule = GetWorkingSchedule();
dblUnits = n;
if (sInterval == "d") {
dblUnits = dblUnits * oSchedule.HoursPerDay();
}
dtNew = oSchedule.DtFromRelativeHrs(dblUnits, dtAdd, new CHoliday[0]);
return dtNew;
}

/// <summary>
/// Formats 22 November 2001 with the raw date formatter and swaps each field for its placeholder
/// code, yielding a pattern of the locale's date layout. 22, 11 and 01 are distinct, so each
/// replacement hits one field. "2001" is replaced before "01" so a four-digit year becomes one
/// code; a two-digit year is caught by the "01" pass.
/// </summary>
internal string ExpectedDateFormat() {
string ReturnValue = null;
ReturnValue = InternalsDateRaw(Wasabi.Runtime.Dates.DateSerial(2001, 11, 22));
ReturnValue = Wasabi.Runtime.Strings.Replace(ReturnValue, "2001", FB_YEAR_CODE, null, null, null);
ReturnValue = Wasabi.Runtime.Strings.Replace(ReturnValue, "01", FB_YEAR_CODE, null, null, null);
ReturnValue = Wasabi.Runtime.Strings.Replace(ReturnValue, "11", FB_MONTH_CODE, null, null, null);
ReturnValue = Wasabi.Runtime.Strings.Replace(ReturnValue, "22", FB_DATE_CODE, null, null, null);
return ReturnValue;
}

[Deprecated]
	[ExecuteAnywhere]
internal string 
	sDateForFixFor(System.DateTime dt) {
return CTZsDateForFixForFromUTC(dt);
}

/// <summary>
/// Expects a value already in display time. The invalid-date sentinel renders as an empty string;
/// otherwise the raw date is followed by " (decorator)" when InternalsDateDecorator returns text.
/// </summary>
[ExecuteAnywhere]
internal string InternalsDateForFixFor(System.DateTime dt) {
string sDecorator = null;
string s = null;
if (dt == Wasabi.Runtime.Information.vbInvalidDate) {
s = "";
} else {
s = InternalsDateRaw(dt);
sDecorator = InternalsDateDecorator(dt, true);
if (Wasabi.Runtime.Strings.Len((object)sDecorator) > 0) {
s = s + " (" + sDecorator + ")";
}
}
return s;
}

[ExecuteAnywhere]
internal string CTZsDateForFixForFromUTC(System.DateTime dt) {
System.DateTime ctzdt = new System.DateTime();
string sResult = null;
// CTZFromUTC passes the invalid sentinel through unchanged, so an invalid input still yields "".
ctzdt = CTZFromUTC(dt);
sResult = InternalsDateForFixFor(ctzdt);
return sResult;
}

/// <summary>
/// Labels a date relative to today, with both days counted in the given zone. If today's count is
/// N, a date on N gets today, N-1 gets yesterday, N+1 gets tomorrow, and anything earlier gets
/// past. Dates two or more days ahead get no label.
/// </summary>
internal string XTZsDateForFixForFromUTC(System.DateTime dt, string sTimeZoneKey) {
System.DateTime xtzdt = new System.DateTime();
System.Int64 iRelative = 0;
System.Int64 iRelativeCompare = 0;
string s = null;
xtzdt = XTZFromUTC(dt, sTimeZoneKey);
if (dt == Wasabi.Runtime.Information.vbInvalidDate) {
s = "";
} else {
// The raw text is built from the UTC value, because XTZsDateRawFromUTC applies the zone key
// itself.
s = XTZsDateRawFromUTC(dt, sTimeZoneKey);
iRelative = daysSinceEpoch(XTZFromUTC(Wasabi.Runtime.Dates.UTCNow(), sTimeZoneKey));
iRelativeCompare = daysSinceEpoch(xtzdt);
if (iRelative == iRelativeCompare) {
// " (today)"
s = s + " (" + FB_DATE_TODAY + ")";
} else {
if (iRelative - 1 == iRelativeCompare) {
// " (yesterday)"
s = s + " (" + FB_DATE_YESTERDAY + ")";
} else {
if (iRelative + 1 == iRelativeCompare) {
// " (tomorrow)"
s = s + " (" + FB_DATE_TOMORROW + ")";
} else {
if (iRelative > iRelativeCompare) {
// " (past)"
s = s + " (" + FB_DATE_PAST + ")";
}
}
}
}
}
return s;
}

/// <summary>
/// Despite its name, returns a DateTime: today's UTC month and day, ten years ahead, at midnight.
/// </summary>
internal System.DateTime FutureDateString() {
System.Int32 rYear = 0;
System.DateTime ReturnValue = new System.DateTime();
rYear = (Wasabi.Runtime.Dates.Year((object)Wasabi.Runtime.Dates.UTCNow()) + 10);
ReturnValue = Conversion.CDate(Wasabi.Runtime.Dates.DateSerial(rYear, Wasabi.Runtime.Dates.Month((object)Wasabi.Runtime.Dates.UTCNow()), Wasabi.Runtime.Dates.Day((object)Wasabi.Runtime.Dates.UTCNow())));
return ReturnValue;
}

/// <summary>
/// Joins the date and time parts with a space only when punctuation is on. The result is
/// "YYYY-MM-DD HH:MM:SS" with punctuation and "YYYYMMDDHHMMSS" without.
/// </summary>
[ExecuteAnywhere]
internal string YYYYMMDDHHMMSS(System.DateTime dt, bool bIncludePunctuation) {
string sSpace = null;
string ReturnValue = null;
sSpace = "";
if (bIncludePunctuation) {
sSpace = " ";
}
ReturnValue = YYYYMMDD(dt, bIncludePunctuation) + sSpace + HHMMSS(dt, bIncludePunctuation);
return ReturnValue;
}

[ExecuteAnywhere]
internal string YYYYMMDD(System.DateTime dt, bool bIncludePunctuation) {
string sPunct = null;
string ReturnValue = null;
sPunct = "";
if (bIncludePunctuation) {
sPunct = "-";
}
// Month and day are padded by prefixing "0" and keeping the last two characters. The year is not
// padded, so years below 1000 give fewer than four digits.
ReturnValue = Wasabi.Runtime.Dates.Year((object)dt) + sPunct + Strings.Right("0" + Wasabi.Runtime.Dates.Month((object)dt), 2) + sPunct + Strings.Right("0" + Wasabi.Runtime.Dates.Day((object)dt), 2);
return ReturnValue;
}

[ExecuteAnywhere]
internal string HHMMSS(System.DateTime dt, bool bIncludePunctuation) {
string sPunct = null;
string ReturnValue = null;
sPunct = "";
if (bIncludePunctuation) {
sPunct = ":";
}
ReturnValue = Strings.Right("0" + Wasabi.Runtime.Dates.Hour((object)dt), 2) + sPunct + Strings.Right("0" + Wasabi.Runtime.Dates.Minute((object)dt), 2) + sPunct + Strings.Right("0" + Wasabi.Runtime.Dates.Second((object)dt), 2);
return ReturnValue;
}

/// <summary>
/// Looks up FB_MONTHS by zero-based index m-1. When m-1 is past the array's upper bound, the number
/// itself is returned as text; for example, m=13 gives "13" if the table holds twelve names.
/// </summary>
internal string MonthName(int m) {
string ReturnValue = null;
ReturnValue = Conversion.CStr(m);
if (Information.UBound(FB_MONTHS, null) >= m - 1) {
ReturnValue = FB_MONTHS[m - 1];
}
return ReturnValue;
}

/// <summary>
/// Keeps the calendar date of dt and replaces its time of day. The DateTime constructor throws for
/// out-of-range hour, minute or second values.
/// </summary>
internal System.DateTime 
TimeOnDt(System.DateTime dt, int nHrs, int nMin, int nSec) {
System.DateTime ReturnValue = new System.DateTime();
ReturnValue = new System.DateTime(Wasabi.Runtime.Dates.Year((object)dt), Wasabi.Runtime.Dates.Month((object)dt), Wasabi.Runtime.Dates.Day((object)dt), nHrs, nMin, nSec);
return ReturnValue;
}

/// <summary>
/// Builds "Ddd, DD Mon YYYY HH:MM:SS GMT" without converting dt, so callers must pass a UTC value
/// for the GMT label to hold. Slot 0 of both arrays is empty because Weekday and Month are used as
/// one-based indexes, with Sunday as 1.
/// </summary>
internal string GetRFC822Date(System.DateTime dt) {
string[] aMo = null;
string[] aDay = null;
string strTime = null;
string ReturnValue = null;
aMo = new string[]{"", "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec"};
aDay = new string[]{"", "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat"};
ReturnValue = aDay[Wasabi.Runtime.Conversion.CLng(Wasabi.Runtime.Dates.Weekday((object)dt))] + ", " + Wasabi.Runtime.Strings.Right("0" + Wasabi.Runtime.Dates.Day((object)dt), 2) + " " + aMo[Wasabi.Runtime.Conversion.CLng(Wasabi.Runtime.Dates.Month((object)dt))] + " " + Wasabi.Runtime.Dates.Year((object)dt);
if (Wasabi.Runtime.Dates.Hour((object)dt) < 10) {
strTime = strTime + "0";
}
strTime = strTime + Wasabi.Runtime.Dates.Hour((object)dt) + ":";
if (Wasabi.Runtime.Dates.Minute((object)dt) < 10) {
strTime = strTime + "0";
}
strTime = strTime + Wasabi.Runtime.Dates.Minute((object)dt) + ":";
if (Wasabi.Runtime.Dates.Second((object)dt) < 10) {
strTime = strTime + "0";
}
strTime = strTime + Wasabi.Runtime.Dates.Second((object)dt);
ReturnValue = ReturnValue + " " + strTime + " GMT";
return ReturnValue;
}

internal System.DateTime
 CDateFromUniversal(string s) {
System.DateTime ReturnValue = new System.DateTime();
// Mid is one-based: it takes characters 1–10 for the date and 12–19 for the time. This skips the
// "T" at position 11 and any trailing "Z", reading the output of GetUniversalDate back without any
// zone shift.
ReturnValue = Conversion.CDate((Strings.Mid(s, 1, 10) + " " + Strings.Mid(s, 12, 8)));
return ReturnValue;
}

/// <summary>
/// Writes "YYYY-MM-DDTHH:MM:SSZ", zero-padding each part below 10. "Z" is appended whatever the
/// value's zone, so the input should already be UTC.
/// </summary>
internal string
 GetUniversalDate(System.DateTime dt) {
string strTime = null;
string ReturnValue = null;
strTime = Wasabi.Runtime.Dates.Year((object)dt)+ "-";
if (Wasabi.Runtime.Dates.Month((object)dt) < 10) {
strTime = strTime + "0";
}
strTime = strTime+ Wasabi.Runtime.Dates.Month((object)dt)+ "-";
if (Wasabi.Runtime.Dates.Day((object)dt) < 10) {
strTime = strTime + "0";
}
strTime = strTime+ Wasabi.Runtime.Dates.Day((object)dt)+ "T";
if (Wasabi.Runtime.Dates.Hour((object)dt) < 10) {
strTime = strTime + "0";
}
strTime = strTime+ Wasabi.Runtime.Dates.Hour((object)dt)+ ":";
if (Wasabi.Runtime.Dates.Minute((object)dt) < 10) {
strTime = strTime + "0";
}
strTime = strTime+ Wasabi.Runtime.Dates.Minute((object)dt)+ ":";
if (Wasabi.Runtime.Dates.Second((object)dt) < 10) {
strTime = strTime + "0";
}
strTime = strTime+ Wasabi.Runtime.Dates.Second((object)dt)+ "Z";
ReturnValue = strTime;
return ReturnValue;
}

internal string[] ListTimeZones() {
string[] ReturnValue = null;
// The helper is created on the first call and reused afterward; each wrapper in this file keeps
// its own field and flag rather than sharing one instance.
if (!__ListTimeZones_o_inited) {
__ListTimeZones_o = new TimeZoneHelper();
__ListTimeZones_o_inited = true;
}
ReturnValue = __ListTimeZones_o.ListTimeZones();
return ReturnValue;
}

internal string GetTimeZoneDisplayName(string sTimeZoneKey) {
string ReturnValue = null;
if (!__GetTimeZoneDisplayName_o_inited) {
__GetTimeZoneDisplayName_o = new TimeZoneHelper();
__GetTimeZoneDisplayName_o_inited = true;
}
ReturnValue = __GetTimeZoneDisplayName_o.GetTimeZoneDisplayName(sTimeZoneKey);
return ReturnValue;
}

internal string GetTimeZoneShortDisplayNameAdjusted(string sTimeZoneKey, System.DateTime dt, bool fDtIsUTC) {
string ReturnValue = null;
if (!__GetTimeZoneShortDisplayNameAdjusted_o_inited) {
__GetTimeZoneShortDisplayNameAdjusted_o = new TimeZoneHelper();
__GetTimeZoneShortDisplayNameAdjusted_o_inited = true;
}
ReturnValue = __GetTimeZoneShortDisplayNameAdjusted_o.GetTimeZoneShortDisplayNameAdjusted(sTimeZoneKey, dt, fDtIsUTC);
return ReturnValue;
}

internal string GetServerTimeZoneDisplayName() {
string ReturnValue = null;
if (!__GetServerTimeZoneDisplayName_o_inited) {
__GetServerTimeZoneDisplayName_o = new TimeZoneHelper();
__GetServerTimeZoneDisplayName_o_inited = true;
}
ReturnValue = __GetServerTimeZoneDisplayName_o.GetServerTimeZoneDisplayName();
return ReturnValue;
}

/// <summary>
/// The first call stores the server's base offset in g_nServerTimeZoneOffset, and later calls reuse
/// it. Unlike the Adjusted variant, it takes no date, so it carries no per-date daylight
/// adjustment.
/// </summary>
internal int GetServerTimeZoneOffset() {
DateTimeLib.TimeZoneHelper oTimeZoneHelper = null;
System.Int32 ReturnValue = 0;
if (g_nServerTimeZoneOffset == null) {
oTimeZoneHelper = new TimeZoneHelper();
g_nServerTimeZoneOffset = oTimeZoneHelper.GetServerTimeZoneOffset();
}
ReturnValue = Conversion.CLng(g_nServerTimeZoneOffset);
return ReturnValue;
}

internal int GetServerTimeZoneOffsetAdjusted(System.DateTime dt, bool fDtIsUTC) {
System.Int32 ReturnValue = 0;
if (!__GetServerTimeZoneOffsetAdjusted_o_inited) {
__GetServerTimeZoneOffsetAdjusted_o = new TimeZoneHelper();
__GetServerTimeZoneOffsetAdjusted_o_inited = true;
}
ReturnValue = __GetServerTimeZoneOffsetAdjusted_o.GetServerTimeZoneOffsetAdjusted(dt, fDtIsUTC);
return ReturnValue;
}

/// <summary>
/// Resolves the offset for the person returned by GetMe.
/// </summary>
internal int GetClientTimeZoneOffsetAdjusted(System.DateTime dt, bool fDtIsUTC) {
System.Int32 ReturnValue = 0;
ReturnValue = GetPersonTimeZoneOffsetAdjusted(dt, fDtIsUTC, GetMe());
return ReturnValue;
}

/// <summary>
/// Picks the zone in order: the person's key, then the site key, then the server zone when both are
/// "*". fDtIsUTC tells the helper whether dt is a UTC instant or a local time.
/// </summary>
internal int GetPersonTimeZoneOffsetAdjusted(System.DateTime dt, bool fDtIsUTC, CPerson op) {
System.Int32 ReturnValue = 0;
if (!__GetPersonTimeZoneOffsetAdjusted_oTimeZoneHelper_inited) {
__GetPersonTimeZoneOffsetAdjusted_oTimeZoneHelper = new TimeZoneHelper();
__GetPersonTimeZoneOffsetAdjusted_oTimeZoneHelper_inited = true;
}
if (op.sTimeZoneKey != "*") {
ReturnValue = __GetPersonTimeZoneOffsetAdjusted_oTimeZoneHelper.GetClientTimeZoneOffsetAdjusted(op.sTimeZoneKey, dt, fDtIsUTC);
} else {
if (g_config.sTimeZoneKey != "*") {
ReturnValue = __GetPersonTimeZoneOffsetAdjusted_oTimeZoneHelper.GetClientTimeZoneOffsetAdjusted(g_config.sTimeZoneKey, dt, fDtIsUTC);
} else {
ReturnValue = GetServerTimeZoneOffsetAdjusted(dt, fDtIsUTC);
}
}
return ReturnValue;
}

internal int GetCTZOffsetForStandardTime() {
System.Int32 ReturnValue = 0;
ReturnValue = InternalGetCTZOffset(false);
return ReturnValue;
}

internal int 
GetCTZOffsetForDaylightTime() {
System.Int32 ReturnValue = 0;
ReturnValue = InternalGetCTZOffset(true);
return ReturnValue;
}

/// <summary>
/// Resolves the same person → site → server chain into sTimeZoneKey first; a key still at "*" means
/// the server zone. fDST selects the daylight or the standard offset instead of one adjusted for a
/// date.
/// </summary>
internal int InternalGetCTZOffset(bool fDST) {
CPerson oMe = null;
string sTimeZoneKey = null;
System.Int32 ReturnValue = 0;
oMe = GetMe();
sTimeZoneKey = "*";
if (oMe.sTimeZoneKey != "*") {
sTimeZoneKey = oMe.sTimeZoneKey;
} else {
if (g_config.sTimeZoneKey != "*") {
sTimeZoneKey = g_config.sTimeZoneKey;
}
}
if (!__InternalGetCTZOffset_oTimeZoneHelper_inited) {
__InternalGetCTZOffset_oTimeZoneHelper = new TimeZoneHelper();
__InternalGetCTZOffset_oTimeZoneHelper_inited = true;
}
if (sTimeZoneKey != "*") {
if (fDST) {
ReturnValue = __InternalGetCTZOffset_oTimeZoneHelper.GetClientTimeZoneOffsetForDaylightTime(sTimeZoneKey);
} else {
ReturnValue = __InternalGetCTZOffset_oTimeZoneHelper.GetClientTimeZoneOffsetForStandardTime(sTimeZoneKey);
}
} else {
if (fDST) {
ReturnValue = __InternalGetCTZOffset_oTimeZoneHelper.GetServerTimeZoneOffsetForDaylightTime();
} else {
ReturnValue = __InternalGetCTZOffset_oTimeZoneHelper.GetServerTimeZoneOffsetForStandardTime();
}
}
return ReturnValue;
}

internal System.DateTime GetCTZDaylightStart() {
System.DateTime ReturnValue = new System.DateTime();
ReturnValue = InternalGetCTZTransition(true);
return ReturnValue;
}

internal System.DateTime 
GetCTZStandardStart() {
System.DateTime ReturnValue = new System.DateTime();
ReturnValue = InternalGetCTZTransition(false);
return ReturnValue;
}

/// <summary>
/// Uses the same zone resolution as InternalGetCTZOffset, but returns the start of daylight or
/// standard time from the helper instead of an offset.
/// </summary>
internal System.DateTime InternalGetCTZTransition(bool fDST) {
CPerson oMe = null;
string sTimeZoneKey = null;
System.DateTime ReturnValue = new System.DateTime();
oMe = GetMe();
sTimeZoneKey = "*";
if (oMe.sTimeZoneKey != "*") {
sTimeZoneKey = oMe.sTimeZoneKey;
} else {
if (g_config.sTimeZoneKey != "*") {
sTimeZoneKey = g_config.sTimeZoneKey;
}
}
if (!__InternalGetCTZTransition_oTimeZoneHelper_inited) {
__InternalGetCTZTransition_oTimeZoneHelper = new TimeZoneHelper();
__InternalGetCTZTransition_oTimeZoneHelper_inited = true;
}
if (sTimeZoneKey != "*") {
if (fDST) {
ReturnValue = __InternalGetCTZTransition_oTimeZoneHelper.GetClientTimeZoneDaylightStart(sTimeZoneKey);
} else {
ReturnValue = __InternalGetCTZTransition_oTimeZoneHelper.GetClientTimeZoneStandardStart(sTimeZoneKey);
}
} else {
if (fDST) {
ReturnValue = __InternalGetCTZTransition_oTimeZoneHelper.GetServerTimeZoneDaylightStart();
} else {
ReturnValue = __InternalGetCTZTransition_oTimeZoneHelper.GetServerTimeZoneStandardStart();
}
}
return ReturnValue;
}

/// <summary>
/// Returns the offset in effect at the current UTC instant. A "*" key falls back to the site key
/// and then to the cached server offset; it skips the current person's setting.
/// </summary>
internal int GetTimeZoneOffset(string sTimeZoneKey) {
System.Int32 ReturnValue = 0;
if (!__GetTimeZoneOffset_oTimeZoneHelper_inited) {
__GetTimeZoneOffset_oTimeZoneHelper = new TimeZoneHelper();
__GetTimeZoneOffset_oTimeZoneHelper_inited = true;
}
if (sTimeZoneKey != "*") {
ReturnValue = __GetTimeZoneOffset_oTimeZoneHelper.GetClientTimeZoneOffsetAdjusted(sTimeZoneKey, Wasabi.Runtime.Dates.UTCNow(), true);
} else {
if (g_config.sTimeZoneKey != "*") {
ReturnValue = __GetTimeZoneOffset_oTimeZoneHelper.GetClientTimeZoneOffsetAdjusted(g_config.sTimeZoneKey, Wasabi.Runtime.Dates.UTCNow(), true);
} else {
ReturnValue = GetServerTimeZoneOffset();
}
}
return ReturnValue;
}

/// <summary>
/// Passes the site key straight to the helper, which is asked for the offset in effect at dt.
/// </summary>
internal int GetSiteTimeZoneOffsetAdjusted(System.DateTime dt, bool fDtIsUTC) {
System.Int32 ReturnValue = 0;
if (!__GetSiteTimeZoneOffsetAdjusted_oTimeZoneHelper_inited) {
__GetSiteTimeZoneOffsetAdjusted_oTimeZoneHelper = new TimeZoneHelper();
__GetSiteTimeZoneOffsetAdjusted_oTimeZoneHelper_inited = true;
}
ReturnValue = __GetSiteTimeZoneOffsetAdjusted_oTimeZoneHelper.GetClientTimeZoneOffsetAdjusted(g_config.sTimeZoneKey, dt, fDtIsUTC);
return ReturnValue;
}

/// <summary>
/// One hour after the start of today in the site zone, expressed in UTC. For a site at +7200 s,
/// local midnight is 22:00 UTC of the previous day, so this returns 23:00 UTC.
/// </summary>
internal System.DateTime GetSiteDailyTaskDate() {
System.DateTime ReturnValue = new System.DateTime();
ReturnValue = Wasabi.Runtime.Dates.DateAdd("h", 1, GetSTZMidnightDateInUTC());
return ReturnValue;
}

internal
 System.DateTime GetDailyTaskDate(string sTimeZoneKey) {
System.DateTime ReturnValue = new System.DateTime();
ReturnValue = Wasabi.Runtime.Dates.DateAdd("h", 1, GetMidnightDate(sTimeZoneKey));
return ReturnValue;
}

internal System.DateTime GetSTZMidnightDateInUTC() {
System.DateTime ReturnValue = new System.DateTime();
// Takes the site's current local time, zeroes the clock, and converts that local midnight back to
// UTC.
ReturnValue = UTCFromSTZ(TimeOnDt(STZNow(), 0, 0, 0));
return ReturnValue;
}

internal System.DateTime
 GetCTZMidnightDateInUTC() {
System.DateTime ReturnValue = new System.DateTime();
ReturnValue = UTCFromCTZ(TimeOnDt(CTZNow(), 0, 0, 0));
return ReturnValue;
}

/// <summary>
/// Shifts the current UTC time by the zone offset, keeps the local calendar date, and shifts that
/// midnight back. For example, at offset -18000 and 03:00 UTC, local time is 22:00 of the previous
/// day, so the result is 05:00 UTC on that previous day. Both offset calls use the current instant.
/// </summary>
internal System.DateTime
 GetMidnightDate(string sTimeZoneKey) {
System.DateTime dtLocalDateTime = new System.DateTime();
System.DateTime ReturnValue = new System.DateTime();
dtLocalDateTime = Wasabi.Runtime.Dates.DateAdd("s", GetTimeZoneOffset(sTimeZoneKey), Wasabi.Runtime.Dates.UTCNow());
ReturnValue = Wasabi.Runtime.Dates.DateAdd("s", -GetTimeZoneOffset(sTimeZoneKey), Wasabi.Runtime.Dates.DateSerial(Wasabi.Runtime.Dates.Year((object)dtLocalDateTime), Wasabi.Runtime.Dates.Month((object)dtLocalDateTime), Wasabi.Runtime.Dates.Day((object)dtLocalDateTime)));
return ReturnValue;
}

/// <summary>
/// Returns the server's local clock reading with no zone conversion.
/// </summary>
[SuppressUsageWarning]
internal System.DateTime 
	ServerNow() {
System.DateTime ReturnValue = new System.DateTime();
ReturnValue = Wasabi.Runtime.Dates.Now();
return ReturnValue;
}

internal System.DateTime 
	CTZNow() {
System.DateTime ReturnValue = new System.DateTime();
ReturnValue = CTZFromUTC(Wasabi.Runtime.Dates.UTCNow());
return ReturnValue;
}

internal System.DateTime 
	STZNow() {
System.DateTime ReturnValue = new System.DateTime();
ReturnValue = STZFromUTC(Wasabi.Runtime.Dates.UTCNow());
return ReturnValue;
}

/// <summary>
/// Subtracts the person's offset, which is looked up with fDtIsUTC false because the input is
/// local. For example, 10:00 local at +3600 becomes 09:00 UTC. The invalid sentinel is returned
/// as-is rather than shifted.
/// </summary>
internal System.DateTime 
	UTCFromCTZ(System.DateTime ctzdt) {
System.DateTime ReturnValue = new System.DateTime();
if (ctzdt == Wasabi.Runtime.Information.vbInvalidDate) {
ReturnValue = Wasabi.Runtime.Information.vbInvalidDate;
} else {
ReturnValue = Wasabi.Runtime.Dates.DateAdd("s", -GetClientTimeZoneOffsetAdjusted(ctzdt, false), ctzdt);
}
return ReturnValue;
}

internal System.DateTime 
	UTCFromServerTime(System.DateTime servertzdt) {
System.DateTime ReturnValue = new System.DateTime();
if (servertzdt == Wasabi.Runtime.Information.vbInvalidDate) {
ReturnValue = Wasabi.Runtime.Information.vbInvalidDate;
} else {
ReturnValue = Wasabi.Runtime.Dates.DateAdd("s", -GetServerTimeZoneOffsetAdjusted(servertzdt, false), servertzdt);
}
return ReturnValue;
}

/// <summary>
/// Builds a fresh helper on every call instead of using a cached field.
/// </summary>
internal System.DateTime 
	UTCFromXTZ(System.DateTime tzdt, string sTimeZoneKey) {
DateTimeLib.TimeZoneHelper oTimeZoneHelper = null;
System.DateTime ReturnValue = new System.DateTime();
if (tzdt == Wasabi.Runtime.Information.vbInvalidDate) {
ReturnValue = Wasabi.Runtime.Information.vbInvalidDate;
} else {
oTimeZoneHelper = new TimeZoneHelper();
ReturnValue = Wasabi.Runtime.Dates.DateAdd("s", -oTimeZoneHelper.GetClientTimeZoneOffsetAdjusted(sTimeZoneKey, tzdt, true), tzdt);
}
return ReturnValue;
}

internal System.DateTime 
	UTCFromSTZ(System.DateTime stzdt) {
System.DateTime ReturnValue = new System.DateTime();
if (stzdt == Wasabi.Runtime.Information.vbInvalidDate) {
ReturnValue = Wasabi.Runtime.Information.vbInvalidDate;
} else {
// Offset is looked up for the site zone at the local value stzdt, then subtracted.
ReturnValue = Wasabi.Runtime.Dates.DateAdd("s", -GetSiteTimeZoneOffsetAdjusted(stzdt, false), stzdt);
}
return ReturnValue;
}

internal System.DateTime 
	STZFromUTC(System.DateTime dt) {
System.DateTime ReturnValue = new System.DateTime();
if (dt == Wasabi.Runtime.Information.vbInvalidDate) {
ReturnValue = Wasabi.Runtime.Information.vbInvalidDate;
} else {
// Adds the site offset in effect at the UTC instant dt.
ReturnValue = Wasabi.Runtime.Dates.DateAdd("s", GetSiteTimeZoneOffsetAdjusted(dt, true), dt);
}
return ReturnValue;
}

internal System.DateTime 
	CTZFromUTC(System.DateTime dt) {
System.DateTime ReturnValue = new System.DateTime();
if (dt == Wasabi.Runtime.Information.vbInvalidDate) {
ReturnValue = Wasabi.Runtime.Information.vbInvalidDate;
} else {
// Adds the current person's offset in effect at the UTC instant dt. Most formatting methods above
// rely on this conversion.
ReturnValue = Wasabi.Runtime.Dates.DateAdd("s", GetClientTimeZoneOffsetAdjusted(dt, true), dt);
}
return ReturnValue;
}

/// <summary>
/// Uses the same per-call helper construction as UTCFromXTZ, and adds the zone's offset at the UTC
/// instant dt.
/// </summary>
internal System.DateTime XTZFromUTC(System.DateTime dt, string sTimeZoneKey) {
DateTimeLib.TimeZoneHelper oTimeZoneHelper = null;
System.DateTime ReturnValue = new System.DateTime();
if (dt == Wasabi.Runtime.Information.vbInvalidDate) {
ReturnValue = Wasabi.Runtime.Information.vbInvalidDate;
} else {
oTimeZoneHelper = new TimeZoneHelper();
ReturnValue = Wasabi.Runtime.Dates.DateAdd("s", oTimeZoneHelper.GetClientTimeZoneOffsetAdjusted(sTimeZoneKey, dt, true), dt);
}
return ReturnValue;
}

/// <summary>
/// Hands AdjustHours the hour count and the person's offset in seconds, taken at the UTC instant
/// dt.
/// </summary>
internal System.Double CTZHoursFromUTCHours(double nHours, System.DateTime dt) {
return AdjustHours(nHours, GetClientTimeZoneOffsetAdjusted(dt, true));
}
 
}
}
