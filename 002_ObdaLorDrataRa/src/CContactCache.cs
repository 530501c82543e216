/*
 * Builds display strings for people and caches them in a dictionary keyed by the person index as a
 * string, so each person is rendered or loaded at most once per cache instance. Both lookup
 * methods share that dictionary. The by-index lookup also keeps one authentication result for the
 * life of the instance.
 */
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;


namespace ObdaLor.DrataRa {
[ExecuteAnywhere()]
internal partial class CContactCache {
private WasabiDictionary<CContactInfo> dictContactInfo = null;
private bool fTriedAuthentication;
private bool fAuthenticated;
[ExecuteAnywhere()]
internal CContactCache() {
dictContactInfo = new WasabiDictionary<CContactInfo>();
fTriedAuthentication = false;
fAuthenticated = false;
}
[ExecuteAnywhere()]
public string GetPersonLink(int ixPerson, string sPhone, string sEmail, string sFullName, int nLinkType) {
string sKey = null;
CContactInfo ci = null;
string s = null;
sKey = Conversion.CStr(ixPerson);
    // A cached entry wins even when the phone, email or name passed now differ from those used
    // when it was first rendered.
    if (dictContactInfo[sKey] != null) {
        ci = dictContactInfo[sKey];
    } else {
    ci = new CContactInfo();
    ci.Render(ixPerson, sPhone, sEmail, sFullName);
    dictContactInfo[sKey] = ci;
    }
    s = ci.LinkByType(nLinkType);
return s;
}
[ExecuteAnywhere()]
public string GetPersonLinkByIxPerson(int ixPerson, int nLinkType) {
string sKey = null;
CContactInfo ci = null;
string s = null;
sKey = Conversion.CStr(ixPerson);
    // use the caching to check the authentication
    if (!fTriedAuthentication) {
        fAuthenticated = __Global.__Current.IsAuthenticated();
    }
    // This is set after the check, so the check runs only on the first call, and a failed result
    // is kept for the instance's lifetime too.
    fTriedAuthentication = true;
    // if the user is authenticated then we use this data, otherwise we will
    // always return FB_USER
    if (fAuthenticated) {
        if (dictContactInfo[sKey] != null) {
            ci = dictContactInfo[sKey];
        } else {
        ci = new CContactInfo();
        ci.Load(ixPerson);
        dictContactInfo[sKey] = ci;
        }
        s = ci.LinkByType(nLinkType);
    } else {
         s = __Global.__Current.FB_USER;
    }
return s;
}
}

}
