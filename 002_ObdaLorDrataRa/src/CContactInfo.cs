/*
 * Holds four renderings of one person: an HTML link, an absolute-URL link for RSS, an encoded name
 * and a raw name. They are filled either from fields the caller supplies or from a Person row.
 * Load uses fixed strings for indexes 1, 0 and -1; otherwise it queries through GetRS and hands
 * the row to Render. LinkByType then returns one of the four by number.
 */
using System.Net;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Information = Wasabi.Runtime.Information;


namespace ObdaLor.DrataRa {
[ExecuteAnywhere()]
internal class CContactInfo {
public string sPersonLink;
public string sPersonRSSLink;
public string sPersonName;
public string sPersonNameRaw;
public CContactInfo() {
}
[ExecuteAnywhere()]
public void Load(int ix) {
RecordSet rs = null;
    if (!Information.IsNumeric(ix)) {
        return;
    }
    if (ix == 1) {
    SetAll(__Global.__Current.FB_CLOSED_PERSON);
    return;
    }
    if (ix == 0) {
    SetAll("");
    return;
    }
    if (ix == -1) {
    SetAll(__Global.__Current.FB_DRATARA_USER);
    return;
    }
    // GetRS returns an open recordset, which is closed below after rendering. With no matching
    // row, Render still runs with blank fields, so all four strings are set.
    rs = GetRS(ix);
    if (rs.EOF) {
    Render(ix, "", "", "");
    } else {
    Render((int)rs["ixPerson"].Value,  __Global.__Current.NullToBlank(rs["sPhone"]),  __Global.__Current.NullToBlank(rs["sEmail"]),  __Global.__Current.NullToBlank(rs["sFullName"]));
    }
    __Global.__Current.CloseRS(ref rs);
}
[ExecuteAnywhere()]
private void SetAll(string s) {
sPersonLink = s;
sPersonRSSLink = s;
sPersonName = s;
sPersonNameRaw = s;
}
internal RecordSet GetRS(int ix) {
CCmd cmd = null;
RecordSet rs = null;
rs = null;
cmd = __Global.__Current.GetCmd("SELECT sFullName, "
+ "       sEmail, "
+ "\t\t sPhone, " + "\t\t ixPerson"
+ "   FROM Person "
+ " WHERE ixPerson = ?", "I");
cmd.SetParam(1, ix);
rs = cmd.Execute();
return rs;
}
[ExecuteAnywhere()]
public void Render(int ixPerson, string sPhone, string sEmail, string sFullName) {
string sTmp = null;
string sName = null;
string sTip = null;
    if (__Global.__Current.IsVisible(ixPerson)) {
    sTmp = __Global.__Current.FB_PHONE + ": " + WebUtility.HtmlEncode(__Global.__Current.UnicodeClean(sPhone))
        + " " + __Global.__Current.FB_EMAIL + ": " + WebUtility.HtmlEncode(__Global.__Current.UnicodeClean(sEmail));
    sName = WebUtility.HtmlEncode(__Global.__Current.UnicodeClean(sFullName));
    sTip = __Global.__Current.FB_EMAIL + ": " + WebUtility.HtmlEncode(__Global.__Current.UnicodeClean(sEmail));
    // The phone goes first only when it is non-empty. Phone 555 and email a@b give the tooltip
    // FB_PHONE: 555, FB_EMAIL: a@b; with no phone only the email part remains.
    if (Strings.Len(sPhone) > 0) {
        sTip = __Global.__Current.FB_PHONE + ": " + WebUtility.HtmlEncode(__Global.__Current.UnicodeClean(sPhone)) + ", " + sTip;
    }
    sPersonLink = "<a href=\"default.asp?pg=pgPersonInfo&amp;ixPerson=" 
        + ixPerson + "\" title=\"" + sTip + "\">" 
        + "<fb:x>" + sName + "</fb:x></a>";
    sPersonRSSLink = "<a href=\"" + __Global.__Current.GetURLPrefix() + "/default.asp?pg=pgPersonInfo&amp;ixPerson=" 
        + ixPerson + "\" title=\"" + sTmp + "\">" + sName + "</a>";
    // Only the raw name stays unencoded; the other three strings are HTML-escaped.
    sPersonNameRaw = sFullName;
    sPersonName = sName;
    } else {
    // A person who is not visible gets a generic label in all four fields; for example, ixPerson
    // 42 gives FB_USER followed by a space and 42.
    sPersonLink = __Global.__Current.FB_USER  + " " +ixPerson;
    sPersonRSSLink = sPersonLink;
    sPersonName = sPersonLink;
    sPersonNameRaw = sPersonLink;
    }
}
[ExecuteAnywhere()]
public string LinkByType(int nType) {
string s = null;
switch (nType) {
case 1:
    s = sPersonName;
    break;
case 2:
    s = sPersonRSSLink;
    break;
case 3:
    s = sPersonLink;
    break;
case 4:
    s = sPersonNameRaw;
    break;
}
// Types outside 1 to 4 fall through the switch and return null.
return s;
}
}

}
