/*
 * Builds the site configuration page as HTML written straight to Response. SiteConfigure chooses
 * the active tab, opens the settings form, and either draws the tab block or, on first-run setup,
 * only the mail options. RenderSearchOptions and RenderAdvancedOptions write the Search and
 * Advanced tab bodies, and the FB_ fields supply the localized labels they write. Each settings
 * row is wrapped in a DlgItemBegin/DlgItemEnd pair. The Search tab collects indexer statistics
 * under an error object that records exceptions instead of throwing, then shows either a
 * statistics table or an "unavailable" message.
 */
using System.Collections;
using ObdaLor.DrataRa.Globalization;
using ObdaLor.DrataRa;


namespace ObdaLor.DrataRa {
internal partial class __Global : Wasabi.Runtime.GlobalBase {
/// <summary>
/// Localized label and tip strings. The render methods write them into the HTML exactly as stored
/// and append ":" to each item title.
/// </summary>
public string FB_ADVANCED;
public string FB_AUTHENTICATION;
public string FB_CHECK_DATABASE_SCHEMA_LINK;
public string FB_CHECK_DATABASE_SCHEMA_TIP;
public string FB_CHECK_UPDATES;
public string FB_CHECK_UPDATES_TIP;
public string FB_CUSTOM_LANDING_PAGE;
public string FB_CUSTOM_LANDING_PAGE_TIP;
public string FB_DATABASE;
public string FB_DEFAULT_LOGO;
public string FB_DIAGNOSTICS_LINK;
public string FB_DIAGNOSTICS_TIP;
public string FB_DRATARA_CONFIGURATION_INITIAL;
public string FB_LOGO;
public string FB_LOGO_INSTRUCTIONS;
public string FB_MAIL;
public string FB_PROTECT_ACTIONS;
public string FB_PROTECT_ACTIONS_LABEL;
public string FB_PROTECT_ACTIONS_TIP;
public string FB_REGIONAL;
public string FB_RESET_FULL_TEXT_INDEX;
public string FB_RESET_FULL_TEXT_INDEX_TIP;
public string FB_RESET_LINK;
public string FB_RESET_SORTER;
public string FB_RESET_SORTER_TIP;
public string FB_SAFE_FILE_EXT;
public string FB_SAFE_FILE_EXT_TIP;
public string FB_SITE_DIAGNOSTICS;
public string FB_STATS_CASE_DONE;
public string FB_STATS_CASE_REMAINING;
public string FB_STATS_DISCUSS_DONE;
public string FB_STATS_DISCUSS_REMAINING;
public string FB_STATS_SEARCH;
public string FB_STATS_SEARCH_DONE;
public string FB_STATS_SEARCH_FILE_COUNT;
public string FB_STATS_SEARCH_PROGRESS;
public string FB_STATS_SEARCH_REMAINING;
public string FB_STATS_SEARCH_SIZE;
public string FB_STATS_SEARCH_UNAVAILABLE;
public string FB_STATS_WIKI_DONE;
public string FB_STATS_WIKI_REMAINING;
public string FB_UNLOCK_FULL_TEXT_INDEX;
public string FB_UNLOCK_FULL_TEXT_INDEX_TIP;
public string FB_UNLOCK_LINK;
public string FB_UPLOAD_MAX;
public string FB_UPLOAD_MAX_TIP;
public string FB_URL_PREFIX;
public string FB_URL_PREFIX_INFO;
public CLocalizer Lang;
/// <summary>
/// Writes three items: index statistics, a reset link, and, only when fSkip ends up true, an unlock
/// link. fInitial is accepted but not read here.
/// </summary>
internal void RenderSearchOptions(bool fInitial) {
// Every statement below runs in its own try block that loads any exception into e instead of
// throwing, so one failing step does not stop the rest. After gathering, e.Number decides which
// branch renders.
Wasabi.Runtime.Error e = new Wasabi.Runtime.Error();
ObdaLor.DrataRa.CFullTextIndexer oIndexer = null;
int cFetched = 0;
int cRemaining = 0;
int cCount = 0;
string sSize = null;
bool fSkip = false;
int cFiles = 0;
int nWikiCount = 0;
int nWikiTotal = 0;
int nBugEventCount = 0;
int nBugEventTotal = 0;
int nBugCount = 0;
int nBugTotal = 0;
int[] rgFailed = null;
// The indexer, the file count and the blacklist are read before any HTML is written, so their
// errors can switch the output to the "unavailable" message.
oIndexer = new CFullTextIndexer();
DlgItemBegin(FB_STATS_SEARCH + ":", null, null, null, (bool?)null, null);
// With Resume set, the outer catch blocks record exceptions rather than rethrowing them.
e.Resume = true;
try {
// GetStats fills all ten locals by reference, including sSize and fSkip. fSkip comes from the
// indexer and later decides whether the unlock item is shown.
oIndexer.GetStats(ref cFetched, ref cRemaining, ref nWikiCount, ref nWikiTotal, ref nBugEventCount, ref nBugEventTotal, ref nBugCount, ref nBugTotal, ref sSize, ref fSkip);
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
cFiles = CountIndexFiles();
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
// The total counts both fetched and remaining items. For example, 37 fetched and 63 remaining
// gives 100.
cCount = cRemaining + cFetched;
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
rgFailed = CFullTextIndexer.GetBugBlacklist();
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
// The table is written only if e still carries no error number after the four gathering steps.
// Otherwise the recorded description is shown instead.
if (e.Number == 0) {
try {
Response.Write("<table border=0>\r\n\t\t\t\t\t");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
// Skipping the progress row when the total is zero avoids dividing by zero when nothing is fetched
// or pending.
if (cCount > 0) {
try {
Response.Write("\r\n\t\t\t\t\t\t<tr><th align=\"left\">");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write(FB_STATS_SEARCH_PROGRESS);
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write("</th><td>");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
// Percentage truncated toward an integer. For example, 1 fetched of 3 gives 33.33, written as 33,
// and 37 of 100 gives 37.
Response.Write(Wasabi.Runtime.Conversion.Int((double)(Wasabi.Runtime.Conversion.CDbl(cFetched) * 100d / Wasabi.Runtime.Conversion.CDbl(cCount))));
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write("%</td></tr>\r\n\t\t\t\t\t");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
}
}
catch (System.Exception exCaught) {
System.Exception ex = null;
{
ex = exCaught;
// Because Resume was just set, a failure inside the progress block is recorded and rendering
// continues with the remaining rows.
e.Resume = true;
if (e.Resume) {
e.LoadFromException(ex);
}
else {
throw;
}
}
}
try {
Response.Write("\r\n\t\t\t\t\t<tr><th align=\"left\">");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write(FB_STATS_SEARCH_DONE);
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write("</th><td>");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write(cFetched);
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write("</td></tr>\r\n\t\t\t\t\t<tr><th align=\"left\">");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write(FB_STATS_SEARCH_REMAINING);
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write("</th><td>");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write(cRemaining);
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write("</td></tr>\r\n\t\t\t\t\t<tr><td align=\"left\">&nbsp;");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write(FB_STATS_WIKI_DONE);
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write("</td><td>");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write(nWikiCount);
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write("</td></tr>\r\n\t\t\t\t\t<tr><td align=\"left\">&nbsp;");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write(FB_STATS_WIKI_REMAINING);
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write("</td><td>");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write(nWikiTotal);
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write("</td></tr>\r\n\t\t\t\t\t<tr><td align=\"left\">&nbsp;");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write(FB_STATS_DISCUSS_DONE);
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write("</td><td>");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write(nBugEventCount);
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write("</td></tr>\r\n\t\t\t\t\t<tr><td align=\"left\">&nbsp;");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write(FB_STATS_DISCUSS_REMAINING);
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write("</td><td>");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write(nBugEventTotal);
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write("</td></tr>\r\n\t\t\t\t\t<tr><td align=\"left\">&nbsp;");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write(FB_STATS_CASE_DONE);
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write("</td><td>");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write(nBugCount);
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write("</td></tr>\r\n\t\t\t\t\t<tr><td align=\"left\">&nbsp;");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write(FB_STATS_CASE_REMAINING);
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write("</td><td>");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write(nBugTotal);
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write("</td></tr>\r\n\r\n\t\t\t\t\t<tr><th align=\"left\">");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write(FB_STATS_SEARCH_SIZE);
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write("</th><td>");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
// sSize is written as the string GetStats returned. It is not formatted here.
Response.Write(sSize);
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write("</td></tr>\r\n\t\t\t\t\t<tr><th align=\"left\">");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write(FB_STATS_SEARCH_FILE_COUNT);
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write("</th><td>");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write(cFiles);
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write("</td></tr>\r\n\t\t\t\t\t");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
// An empty array has an upper bound below its lower bound, so this row appears only when at least
// one case id came back.
if (Wasabi.Runtime.Information.LBound(rgFailed) <= Wasabi.Runtime.Information.UBound(rgFailed)) {
try {
Response.Write("\r\n\t\t\t\t\t\t<tr><td align=\"left\">These cases were skipped for errors:</th><td>");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
// The failed case ids are joined into one cell. For example, {12, 40} becomes "12, 40".
Response.Write(Wasabi.Runtime.Strings.Join(rgFailed, ", "));
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
Response.Write("</td></tr>\r\n\t\t\t\t\t");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
}
}
catch (System.Exception exCaught) {
System.Exception ex = null;
{
ex = exCaught;
e.Resume = true;
if (e.Resume) {
e.LoadFromException(ex);
}
else {
throw;
}
}
}
try {
Response.Write("\r\n\t\t\t\t</table>");
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
}
else {
// e.Description holds the message of the last exception loaded during gathering.
try {
Response.Write(FB_STATS_SEARCH_UNAVAILABLE + ": " + e.Description);
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
try {
// Forcing fSkip means the unlock item is offered whenever the statistics could not be read,
// whatever GetStats reported.
fSkip = true;
}
catch (System.Exception ex) {
e.LoadFromException(ex);
}
}
}
catch (System.Exception exCaught) {
System.Exception ex = null;
{
ex = exCaught;
e.Resume = true;
if (e.Resume) {
e.LoadFromException(ex);
}
else {
throw;
}
}
}
// Turning Resume off and clearing e drops errors recorded while writing the table. The items below
// run without per-statement handlers, so their exceptions propagate normally.
e.Resume = false;
e.Clear();
DlgItemEnd();
DlgItemBegin(FB_RESET_FULL_TEXT_INDEX + ":", null, null, null, (bool?)null, null);
Response.Write("\r\n\t\t");
// The link's query carries pgBack=pgSiteConfigure along with the reset page id.
Response.Write(InsertURL(FB_RESET_LINK, "default.asp?pg=pgResetSearch&pgBack=pgSiteConfigure"));
Response.Write("\r\n\t\t");
DlgInstructionsNoWidth(FB_RESET_FULL_TEXT_INDEX_TIP);
Response.Write("\r\n\t");
DlgItemEnd();
// Shown when GetStats set fSkip or when the gathering above failed.
if (fSkip) {
DlgItemBegin(FB_UNLOCK_FULL_TEXT_INDEX + ":", null, null, null, (bool?)null, null);
Response.Write("\r\n\t\t\t");
Response.Write(InsertURL(FB_UNLOCK_LINK, "default.asp?pg=pgForceUnlockSearch&pgBack=pgSiteConfigure"));
Response.Write("\r\n\t\t\t");
DlgInstructionsNoWidth(FB_UNLOCK_FULL_TEXT_INDEX_TIP);
Response.Write("\r\n\t\t");
DlgItemEnd();
}
}
/// <summary>
/// Renders the Advanced tab. Most items get the noDisplay class when the DrataRa app is disabled;
/// the URL prefix and update check items are always visible.
/// </summary>
internal void RenderAdvancedOptions(bool fInitial) {
ObdaLor.DrataRa.CWiki oWiki = null;
int i = 0;
IEnumerator enumerator = null;
DlgItemBegin(FB_LOGO + ":", null, null, null, (bool?)null, Apps().DrataRa.IsEnabled()?"":"noDisplay");
FileInput(true);
TBKiwiLogo("float:right;", false);
DlgInstructionsNoWidth(FB_LOGO_INSTRUCTIONS);
Response.Write("\r\n\t\t<br />\r\n\t\t<a href=\"default.asp?");
// The delete-logo link is built from the protected URL prefix for preDeleteLogo, followed by
// pg=pgSiteConfigure. The ampersand is written as &amp; because it sits inside an href attribute.
Response.Write(EncodedProtectedUrlPre("preDeleteLogo"));
Response.Write("&amp;pg=pgSiteConfigure\">");
Response.Write(FB_DEFAULT_LOGO);
Response.Write("</a>\r\n\t\t<br />\r\n\t\t");
DlgItemEnd();
DlgItemBegin(FB_CUSTOM_LANDING_PAGE + ":", null, null, null, (bool?)null, Apps().DrataRa.IsEnabled()?"":"noDisplay");
// The first option has value -1 and stands for no landing page.
Response.Write("\r\n\r\n\t\t\t<select name=\"ixWikiLandingPage\" size=\"1\" class=\"dlg\" style=\"width:300px\"> \r\n\t\t\t\t<option value=\"");
Response.Write(-1);
Response.Write("\">-- ");
Response.Write(FB_NONE);
Response.Write(" --</option>\r\n\t\t\t\t");
// Lists every wiki, passing "Wiki.sWiki" as the second argument. Only the filtered rows below
// become options.
oWiki = new CWiki((int?)null);
oWiki.ListNow(null, "Wiki.sWiki", null, null, (int?)null);
while (oWiki.MoveNext()) {
// A wiki is offered only if the current user can read it and its nPermissionPublic is at least 1.
if (oWiki.CanRead() && oWiki.nPermissionPublic>=1) {
Response.Write("\r\n\t\t\t\t\t\t\t<option ");
// Both sides go through CLng and then CStr, so the configured id and the wiki root id are compared
// as normalized integer strings.
Response.Write(SelectedIfSame(Wasabi.Runtime.Conversion.CStr(Wasabi.Runtime.Conversion.CLng(g_config.ixWikiLandingPage)), Wasabi.Runtime.Conversion.CStr(Wasabi.Runtime.Conversion.CLng(oWiki.ixWikiPageRoot))));
Response.Write("\r\n\t\t\t\t\t\t\t\tvalue=\"");
Response.Write(oWiki.ixWikiPageRoot);
Response.Write("\">");
Response.Write(UnicodeClean(oWiki.sWiki));
Response.Write("</option>\r\n\t\t\t\t\t\t\t");
}
}
Response.Write("\r\n\t\t\t</select><script>DLCL();</script>\r\n\t\t\t");
DlgInstructionsNoWidth(FB_CUSTOM_LANDING_PAGE_TIP);
Response.Write("\r\n\r\n\t\t");
DlgItemEnd();
DlgItemBegin(FB_UPLOAD_MAX + ":", null, null, null, (bool?)null, Apps().DrataRa.IsEnabled()?"":"noDisplay");
Response.Write("\r\n\r\n\t\t\t<select name=\"cbUploadMax\" size=\"1\" class=\"dlg\" style=\"width:300px\"> \r\n\t\t\t\t");
Response.Write("\r\n\t\t\t\t");
// Sizes are in kilobytes. Two entries come from named constants whose values are defined
// elsewhere.
enumerator = new int[] { 10, 100, 200, MAX_EMAIL_TO_DELETE_OVERFLOW, MAX_HIT_STEP_COUNT, 2000, 5000, 10000, 100000}.GetEnumerator();
while (enumerator.MoveNext()) {
i = (int)(enumerator.Current);
Response.Write("\r\n\t\t\t\t\t<option ");
// An option is marked selected only if the stored byte limit equals exactly i*1024. If the stored
// value is not in the list, no option is selected and the browser shows the first one.
Response.Write(SelectedIfSame(Wasabi.Runtime.Conversion.CStr(Wasabi.Runtime.Conversion.CLng(g_config.cbUploadMax)), Wasabi.Runtime.Conversion.CStr(Wasabi.Runtime.Conversion.CLng(i*1024))));
Response.Write("\r\n\t\t\t\t\t\t\tvalue=\"");
// Submitted in bytes but labeled in K. For example, 200 posts 204800 and displays "200K".
Response.Write(i*1024);
Response.Write("\">");
Response.Write(i);
Response.Write("K</option>\r\n\r\n\t\t\t\t");
}
Response.Write("\r\n\t\t\t</select><script>DLCL();</script>\r\n\t\t\t");
DlgInstructionsNoWidth(FB_UPLOAD_MAX_TIP);
Response.Write("\r\n\r\n\t\t");
DlgItemEnd();
DlgItemBegin(FB_SAFE_FILE_EXT + ":", null, null, null, (bool?)null, Apps().DrataRa.IsEnabled()?"":"noDisplay");
Response.Write("\r\n\t\t\t<input type=\"text\" \r\n\t\t\t\tsize=\"40\" \r\n\t\t\t\tmaxlength=\"255\" \r\n\t\t\t\tname=\"sSafeExtList\" \r\n\t\t\t\tvalue=\"");
Response.Write(UnicodeClean(g_config.sSafeExtList));
Response.Write("\"\r\n\t\t\t\tclass=\"dlg dlgText\"\r\n\t\t\t\tstyle=\"width:300px\" \r\n\t\t\t\t />\r\n\t\t\t");
DlgInstructionsNoWidth(FB_SAFE_FILE_EXT_TIP);
Response.Write("\r\n\t\t");
DlgItemEnd();
// Always visible because no CSS class argument is passed, unlike the DrataRa-only items.
DlgItemBegin(FB_URL_PREFIX + ":", null, null, null, (bool?)null, null);
Response.Write("\r\n\t\t\t<input type=\"text\" \r\n\t\t\t\tsize=\"40\" \r\n\t\t\t\tmaxlength=\"255\" \r\n\t\t\t\tname=\"sURL\" \r\n\t\t\t\tvalue=\"");
Response.Write(UnicodeClean(g_config.sURL));
Response.Write("\"\r\n\t\t\t\tclass=\"dlg dlgText\"\r\n\t\t\t\tstyle=\"width:300px\" \r\n\t\t\t\t />\r\n\t\t\t");
// The tip text is FB_URL_PREFIX_INFO combined through Swap1 with the value returned by
// GetURLPrefixRequest.
DlgInstructionsNoWidth(Swap1(FB_URL_PREFIX_INFO, GetURLPrefixRequest()));
Response.Write("\r\n\t\t");
DlgItemEnd();
DlgItemBegin(FB_CHECK_UPDATES + ":", null, null, null, (bool?)null, null);
Response.Write("\r\n\r\n\t\t\t<select name=\"fCheckForUpdates\" \r\n\t\t\t\t\tclass=\"dlg\"\r\n\t\t\t\t\tsize=\"1\"\r\n\t\t\t\t\tstyle=\"width:300px\" \r\n\t\t\t\t\t >\r\n\t\t\t\t<option ");
// The stored flag and the literal true are both converted with CStr so the comparison is string to
// string. The form posts "1" or "0".
Response.Write(SelectedIfSame(Wasabi.Runtime.Conversion.CStr(g_config.fCheckForUpdates), Wasabi.Runtime.Conversion.CStr(true)));
Response.Write(" value=\"1\">");
Response.Write(FB_YES);
Response.Write("</option>\r\n\t\t\t\t<option ");
Response.Write(SelectedIfSame(Wasabi.Runtime.Conversion.CStr(g_config.fCheckForUpdates), Wasabi.Runtime.Conversion.CStr(false)));
Response.Write(" value=\"0\">");
Response.Write(FB_NO);
Response.Write("</option>\r\n\t\t\t</select><script>DLCL();</script>\r\n\t\t\t");
DlgInstructionsNoWidth(FB_CHECK_UPDATES_TIP);
Response.Write("\r\n\t\t\t\r\n\t\t");
DlgItemEnd();
DlgItemBegin(FB_PROTECT_ACTIONS + ":", null, null, null, (bool?)null, Apps().DrataRa.IsEnabled()?"":"noDisplay");
Response.Write("\r\n\t\t\t<input type=\"checkbox\"\r\n\t\t\t\t   name=\"fProtectActions\"\r\n\t\t\t\t   id=\"fProtectActions\"\r\n\t\t\t\t   value=\"1\"\r\n\t\t\t\t   class=\"dlg\"\r\n\t\t\t\t   ");
// The checkbox posts value 1 only when it is checked.
Response.Write(CheckedIfTrue(g_config.fProtectActions));
Response.Write(" />\r\n\t\t\t<label for=\"fProtectActions\">");
Response.Write(FB_PROTECT_ACTIONS_LABEL);
Response.Write("</label><br />\r\n\t\t\t");
DlgInstructionsNoWidth(FB_PROTECT_ACTIONS_TIP);
Response.Write("\r\n\t\t");
DlgItemEnd();
DlgItemBegin(FB_RESET_SORTER + ":", null, null, null, (bool?)null, Apps().DrataRa.IsEnabled()?"":"noDisplay");
Response.Write("\r\n\t\t\t");
Response.Write(InsertURL(FB_RESET_LINK, "default.asp?pg=pgResetSorter"));
Response.Write("\r\n\t\t\t\r\n\t\t\t");
DlgInstructionsNoWidth(FB_RESET_SORTER_TIP);
Response.Write("\r\n\t\t\t\r\n\t\t");
DlgItemEnd();
DlgItemBegin(FB_SITE_DIAGNOSTICS + ":", null, null, null, (bool?)null, Apps().DrataRa.IsEnabled()?"":"noDisplay");
Response.Write(InsertURL(FB_DIAGNOSTICS_LINK, "diagnostics.asp"));
DlgInstructionsNoWidth(FB_DIAGNOSTICS_TIP);
Response.Write(InsertURL(FB_CHECK_DATABASE_SCHEMA_LINK, "default.asp?pg=pgForceDatabaseCheck"));
DlgInstructionsNoWidth(FB_CHECK_DATABASE_SCHEMA_TIP);
DlgItemEnd();
}
/// <summary>
/// Renders the whole configuration form. A non-empty errDB or errNewUserCreate forces the DB or
/// Auth tab, and errMain is shown in red above the form.
/// </summary>
internal void SiteConfigure(bool fInitial, string errMain, string errDB, string errNewUserCreate) {
bool fAdvancedTab = false;
SiteConfigTab[] rgTabs = null;
string sTab = null;
SiteConfigTab oTab = null;
IEnumerator enumerator = null;
string sTitle = null;
// This true is passed only to the Advanced tab as its fifth argument.
fAdvancedTab = true;
// Each tab pairs an id used in the sTab request value with a label, a render method and an
// optional app. The DrataRa app is given to the DB, Search and Advanced tabs, and Kiln to the Kiln
// tab.
rgTabs = new SiteConfigTab[]{new SiteConfigTab("Mail", FB_MAIL, RenderMailOptions, null, (bool?)null),new SiteConfigTab("Auth", FB_AUTHENTICATION, RenderAuthOptions, null, (bool?)null),new SiteConfigTab("DB", FB_DATABASE, RenderDBOptions, Apps().DrataRa, (bool?)null),new SiteConfigTab("Lang", FB_REGIONAL, RenderLangOptions, null, (bool?)null),new SiteConfigTab("Search", FB_SEARCH, RenderSearchOptions, Apps().DrataRa, (bool?)null),new SiteConfigTab("Advanced", FB_ADVANCED, RenderAdvancedOptions, Apps().DrataRa, (bool?)fAdvancedTab),new SiteConfigTab("Kiln", FB_KILN, RenderKilnOptions, Apps().Kiln, (bool?)null)};
// Mail is the fallback when the request names no known tab id.
sTab = "Mail";
enumerator = rgTabs.GetEnumerator();
while (enumerator.MoveNext()) {
oTab = (SiteConfigTab)(enumerator.Current);
// Only ids present in rgTabs are accepted, so an unknown sTab value leaves the Mail default in
// place.
if (Request["sTab"]==oTab.sId) {
sTab = oTab.sId;
}
}
if (errMain!="") {
Response.Write("\r\n\t\t<div style=\"color:red; font-weight:bold\">");
Response.Write(errMain);
Response.Write("</div>\r\n\t");
}
// Error overrides run after the request check. Because errDB is tested last, it wins when both
// errors are set.
if (errNewUserCreate!="") {
sTab = "Auth";
}
if (errDB!="") {
sTab = "DB";
}
if (fInitial) {
sTitle = FB_DRATARA_CONFIGURATION_INITIAL;
// SetCookieTest runs only during initial configuration.
SetCookieTest();
}
else {
sTitle = FB_SITE_CONFIGURATION;
}
// Multipart encoding lets the logo file input on the Advanced tab send a file with the form.
Response.Write("\r\n\t<form name=\"formWithSettings\" action=\"default.asp\" method=\"post\" enctype=\"multipart/form-data\">\r\n\t\t\r\n\t\t");
// The initial form posts preConfigureInitial and moves to pgLogon. The normal form instead uses
// the protected preConfigure fields plus the alternate-app hidden input.
if (fInitial) {
Response.Write("\r\n\t\t\t<input type=\"hidden\" name=\"pre\" value=\"preConfigureInitial\" />\r\n\t\t\t<input type=\"hidden\" name=\"pg\" value=\"pgLogon\" />\r\n\t\t");
}
else {
Response.Write("\r\n\t\t\t");
Response.Write(ProtectedFormPre("preConfigure"));
Response.Write("\r\n\t\t\t");
Apps().RedirectToAlternateAppHiddenInput();
Response.Write("\r\n\t\t");
}
Response.Write("\r\n\t\r\n\t\t<p class=\"dlg\">");
Response.Write(sTitle);
Response.Write("</p>");
// Tabs are drawn only after the initial setup. First-run setup shows just the mail options in a
// plain dialog.
if (!fInitial) {
SiteConfigureTabBlock(rgTabs, sTab, fInitial);
}
else {
DlgBegin("");
RenderMailOptions(fInitial);
DlgEnd();
}
Response.Write("<br/>");
// OK/Cancel sit in their own dialog after the tab content, inside the form.
DlgBegin("");
DlgOKCancel();
DlgEnd();
Response.Write("</form>\r\n\r\n\t");
// smtpServerClick shows the custom server box only while the custom radio is checked. It returns
// early when that radio is absent.
Response.Write("\r\n\t<script language=\"JavaScript\" type=\"text/javascript\">\r\n\t<!--\r\n\t\tvar oFocusStart = null;\r\n\r\n\t\tfunction smtpServerClick(el)\r\n\t\t{\r\n");
// When the none option is checked, the SMTP port, SSL, user, password and reply rows are hidden.
// Otherwise they are shown as table-row, or as inline when window.ie is set.
Response.Write("\r\n\t\t\tvar oNone = elById(\"sSMTPServer_NONE\");\r\n\t\t\tvar oLocalhost = elById(\"sSMTPServer_LOCALHOST\");\r\n\t\t\tvar oCustom = elById(\"sSMTPServer_CUSTOM\");\r\n\t\t\tvar otbCustom = elById(\"sSMTPServerCustom\");\r\n\r\n\t\t\tif (oCustom == null) return;\r\n\r\n\t\t\tif (oCustom.checked)\r\n\t\t\t{\r\n\t\t\t\totbCustom.style.display = \"inline\";\r\n\t\t\t\tsafeFocus(otbCustom);\r\n\t\t\t}\r\n\t\t\telse\r\n\t\t\t\totbCustom.style.display = \"none\";\r\n\r\n\t\t\tvar sShow = \"table-row\";\r\n\t\t\tif (window.ie) sShow = \"inline\";\r\n\t\t\tvar rgRows = ['Port', 'SSL', 'User', 'Password', \"ReplyEmail\"];\r\n\t\t\trgRows.map(function(s)\r\n\t\t\t{\r\n\t\t\t\tvar el = elById(\"sSMTP\" + s + \"Row\");\r\n\t\t\t\tel.style.display = (oNone.checked ? \"none\" : sShow);\r\n\t\t\t});\r\n");
// Called once with null right away so the rows match the radio state the server rendered.
Response.Write("\r\n\t\t}\r\n\t\tsmtpServerClick(null);\r\n\t//-->\r\n\t</script>\r\n");
}
}
}
