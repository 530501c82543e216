using System;
using ObdaLor.DrataRa;
using Wasabi.Runtime;
using System.Collections;
using System.DirectoryServices;

namespace ObdaLor.DrataRa
{
    class CLdapSettings
    {
        // URI for LDAP bind (including server and default DN)
        public string sUrl;

        // user template, e.g. can include a domain
        public string sUserTemplate;

        // filter with which we can verify that template expansion gave existing user
        public string sValidateFilterTemplate;

        // attribute containing user name
        public string sNameAttribute;

        // attribute containing user telephone
        public string sTelephoneAttribute;

        // attribute containing user email
        public string sEmailAttribute;

        public AuthenticationTypes authenticationType;

        /// <summary>
        /// Returns one settings entry per DC and host pair for Active Directory, or one per custom
        /// URI for custom LDAP; any other auth type gives an empty array.
        /// </summary>
        public static CLdapSettings[] GetCurrentSettings() 
        {
            CLdapSettings stuff = null;

            // Fix for 10977 -- Mono can't handle the new C# 2.0 generics here so we'll revert back to Arrays.

            ArrayList pResult = null;

            string sDC = null;
            string sHosts = null;
            string sCustomURI = null;
            string[] alsDCs = null;
            string[] alsHosts = null;
            int i = 0;
            int lUpperDC = 0;
            int lUpperHost = 0;
            int lLowerDC = 0;
            int lLowerHost = 0;
            int iHost = 0;
            int step = 0;
            int stepHost = 0;
            string sDCName = null;
            string sLdapHostname = null;
            string[] alsCustomURIs = null;
            int iCustomURI = 0;
            int lLowerCustomURIs = 0;
            int lUpperCustomURIs = 0;
            int stepCustomURIs = 0;
            string sCustomURI2 = null;
            string sLdapUri = null;
            CLdapSettings[] rgRes = null;
            int iResIndex = 0;

            pResult = new System.Collections.ArrayList();

            sDC = __Global.__Current.g_config.sLDAPDC;
            sHosts = __Global.__Current.g_config.sLDAPServer;
            sCustomURI = __Global.__Current.g_config.sLDAPCustomURL;

            int iAuthType = 0;
            iAuthType = __Global.__Current.g_config.iAuthType;

            // Active Directory
            if (iAuthType == 1)
            {
                // Build LDAP binding from ADSI domain info.
                // BIG PROBLEM: for win2003, one DC per SERVER

                // both sDC and sHost can be comma-separated lists, in
                // which case we'll count off them sequentially.

                alsDCs = Strings.Split(sDC, ",", null, null);
                // An empty host list adds no entries, however many DCs are listed.
                alsHosts = Strings.Split(sHosts, ",", null, null);

                // no DC string is valid in mono, so let's handle it

                if (Information.UBound(alsDCs, null) == -1)
                {
                    // A single empty DC keeps the outer loop running once, so every host still
                    // gets an entry.
                    string[] bl = new string[1];
                    bl[0] = "";
                    alsDCs = bl;
                }

                lLowerDC = Information.LBound(alsDCs, null);
                lUpperDC = Information.UBound(alsDCs, null);
                step = 1;
                for (i = lLowerDC; i <= lUpperDC; i += step)
                {
                    lLowerHost = Information.LBound(alsHosts, null);
                    lUpperHost = Information.UBound(alsHosts, null);
                    stepHost = 1;
                    // The host loop sits inside the DC loop, so 2 DCs and 3 hosts give 6 entries,
                    // DC-major.
                    for (iHost = lLowerHost; iHost <= lUpperHost; iHost += stepHost)
                    {
                        stuff = new CLdapSettings();
                        sDCName = alsDCs[i];
                        sLdapHostname = alsHosts[iHost];

                        if (Information.IsRunningOnMono())
                        {
                            if (Strings.Len(sDCName) > 0)
                            {
                                // On Mono the DN is put into the URL itself; when none is
                                // configured it is looked up from the host.
                                stuff.sUrl = Strings.FormatString("LDAP://{0}/{1}", sLdapHostname, sDCName);
                            }
                            else
                            {
                                // single-domain mono installs typically don't have
                                // their DCs configured, so do a reverse lookup 
                                // on the ldap host to autodiscover
                                stuff.sUrl = Strings.FormatString("LDAP://{0}/{1}", sLdapHostname, __Global.__Current.ActiveDirectoryDefaultDC(sLdapHostname));
                            }
                        }
                        else
                        {
                            stuff.sUrl = Strings.FormatString("LDAP://{0}", sLdapHostname);
                        }

                        // ^USER is the placeholder that is replaced with the name the user signs
                        // in with.
                        stuff.sUserTemplate = "^USER";
                        stuff.sValidateFilterTemplate = "(&(objectCategory=person)(objectClass=user)(sAMAccountName=^USER))";
                        stuff.sNameAttribute = "name";
                        stuff.sTelephoneAttribute = "telephoneNumber";
                        stuff.sEmailAttribute = "mail";
                        // AD binds with Secure; the custom LDAP branch uses ServerBind.
                        stuff.authenticationType = AuthenticationTypes.Secure;

                        pResult.Add(stuff);
                    }
                }
            }
            // OpenLDAP
            else if (iAuthType == 2)
            {
                // Build OpenLDAP binding from custom info.

                alsCustomURIs = Strings.Split(sCustomURI, ",", null, null);
                // Each comma-separated URI becomes its own entry with the same template and
                // attribute settings.
                lLowerCustomURIs = Information.LBound(alsCustomURIs, null);
                lUpperCustomURIs = Information.UBound(alsCustomURIs, null);
                stepCustomURIs = 1;
                for (iCustomURI = lLowerCustomURIs; iCustomURI <= lUpperCustomURIs; iCustomURI += stepCustomURIs)
                {
                    stuff = new CLdapSettings();
                    sCustomURI2 = alsCustomURIs[iCustomURI];
                    sLdapUri = sCustomURI2;

                    stuff.sUrl = sLdapUri;
                    stuff.sUserTemplate = __Global.__Current.g_config.sLDAPCustomUserTemplate;
                    stuff.sValidateFilterTemplate = __Global.__Current.g_config.sLDAPCustomValidateFilter;
                    stuff.sNameAttribute = __Global.__Current.g_config.sLDAPCustomNameAttribute;
                    stuff.sTelephoneAttribute = __Global.__Current.g_config.sLDAPCustomTelephoneAttribute;
                    stuff.sEmailAttribute = __Global.__Current.g_config.sLDAPCustomEmailAttribute;
                    stuff.authenticationType = AuthenticationTypes.ServerBind;

                    pResult.Add(stuff);
                }
            }

            rgRes = new CLdapSettings[0];
            // Fix for 10977 -- Mono can't handle the new C# 2.0 generics here so we'll revert back to Arrays.
            rgRes = new CLdapSettings[1 + (pResult.Count - 1)];
            iResIndex  = 0;

            foreach (object o in pResult)
            {
                stuff = (CLdapSettings)o;
                rgRes[iResIndex] = stuff;
                iResIndex++;
            }

            return rgRes;
        }
    }
}
