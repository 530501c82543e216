/*
 * Checks a person's permissions against a token string. Load fills the token, Assert and AssertAny
 * build a search key for a section, and InternalAssert reads the permission digit stored after
 * that key. Serialize writes the token as a JavaScript expression that rebuilds the object.
 */
using ObdaLor.DrataRa;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa {
    [ExecuteAnywhere]
    class CPermissionToken
    {
        string sToken;

        public CPermissionToken()
        {
        }

        [Picture]
        public void Serialize()
        {
            // The token is escaped for single quotes so it can sit inside the quoted JavaScript
            // string argument.
            __Global.__Current.Response.Write("function() { var _ = new CPermissionToken(); _.LoadFromString(\'");
            __Global.__Current.Response.Write(__Global.__Current.SingleQuoteForJavascript(sToken));
            __Global.__Current.Response.Write("\'); return _; }()");
        }

        public void Load(int ixPerson)
        {
            sToken = __Global.__Current.CPermissionToken_InternalGetSToken(ixPerson);
        }

        [ExecuteAnywhere]
        public bool Assert(ACLSection aclSect, int ixSection, int iPermission)
        {
            string sAclSect = null;
            bool b = false;
            sAclSect = __Global.__Current.NameFromACLSection(aclSect);

            // A section index of -1 means any section of this kind, so the bracketed key is used
            // instead.
            if (ixSection != -1)
            {
                b = InternalAssert(("{" + sAclSect + "|" + ixSection + "|"), iPermission);
            }
            else
            {
                b = AssertAny(aclSect, iPermission);
            }

            return b;
        }

        [ExecuteAnywhere]
        public bool AssertAny(ACLSection aclSect, int iPermission)
        {
            string sAclSect = null;
            bool b = false;
            sAclSect = __Global.__Current.NameFromACLSection(aclSect);

            b = InternalAssert(("[" + sAclSect + "|"), iPermission);
            return b;
        }

        [ExecuteAnywhere]
        internal bool InternalAssert(string sQuery, int iPermission)
        {
            int i = 0;
            string sNumber = null;
            bool b = false;
            b = false;
            // Level 3 requests pass for admins without reading the token.
            if (iPermission == 3 && __Global.__Current.IsAdmin())
            {
                b = true;
            }
            else
            {
                i = Strings.InStr(1, sToken, sQuery);
                if (i >= 1)
                {
                    // Only one character after the key is read, so levels are single digits. For
                    // example, key "{X|5|" followed by "2" grants levels 1 and 2 but not 3. If the
                    // key is not found, the result stays false.
                    sNumber = Strings.Mid(sToken, i + Strings.Len(sQuery), 1);
                    b = (iPermission <= Conversion.CLng(sNumber));
                }
            }
            return b;
        }

    }
}
