/*
 * Wraps a DrataRa wiki external link so that plugin code reaches it only through permission
 * checks. Four values are copied from the wrapped link in the constructor. Getters return these
 * copies after the read check and reload them from a fresh proxy when fDirty is set. Setters run
 * the write check, write both the wrapped link and the copy, and set fDirty, while Commit reloads
 * the copies right after the wrapped link commits.
 */
using System;
using System.Runtime.InteropServices;
using System.DirectoryServices;
using Microsoft.Win32;
using System.Web;
using System.Web.Caching;
using ObdaLor.Core;
using ObdaLor.Licensing;
using ObdaLor.Search;
using ObdaLor.Utilities;
using System.Xml.Xsl;
using System.Web.UI;
using System.Web.UI.WebControls;
using ObdaLor.Plugins;
using ObdaLor.DiffPatch;
using System.Security.Cryptography;
using System.Net.Mime;
using System.Net.Mail;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.CompilerServices;
using ObdaLor.DrataRa.Exception;
using ObdaLor.Ferret;
using ObdaLor.DrataRa.Database;
using ObdaLor.AppDomainTools;
using System.Web.Configuration;
using System.Security.Policy;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa.Plugins.Entity
{
    [Serializable()]
    [CodeGenerator("proxy", "WikiExternalLink")]
    public class CWikiExternalLink : CProxyBase
    {
        /// <summary>
        /// The wrapped link. Setters write through to it, and ReloadFields asks it for a fresh
        /// proxy.
        /// </summary>
        internal ObdaLor.DrataRa.CWikiExternalLink inner;

        /// <summary>
        /// Snapshot values copied in the constructor and replaced by ReloadFieldsFrom. The getters
        /// return these copies rather than reading the wrapped link.
        /// </summary>
        private int m_ixWikiExternalLink;
        private int m_ixWikiPage;
        private string m_sHref;
        private bool m_fToWikiPage;
        /// <summary>
        /// Taken from the wrapped link by InitFields and from each fresh proxy by ReinitFields.
        /// QueryField reads it.
        /// </summary>
        private WasabiDictionary<object> dictQueryFields;

        /// <summary>
        /// The base constructor stores the read and write flags and the optional user before the
        /// four values are copied from wikiexternallink.
        /// </summary>
        internal CWikiExternalLink(ObdaLor.DrataRa.CWikiExternalLink wikiexternallink, bool fReadable, bool fWritable, [Optional] ObdaLor.DrataRa.CPerson personUser) : base(fReadable, fWritable, personUser)
        {
            inner = wikiexternallink;

            m_ixWikiExternalLink = wikiexternallink.ixWikiExternalLink;
            m_ixWikiPage = wikiexternallink.ixWikiPage;
            m_sHref = wikiexternallink.sHref;
            m_fToWikiPage = wikiexternallink.fToWikiPage;
            InitFields();
        }
        
        public int ixWikiExternalLink
        {
            
            get
            {
                
                int ixWikiExternalLink = 0;
                
                // No permission check is made here, so the link id can be read even when the link
                // itself is not readable.
                if (!IgnorePermissions) { }
                
                if (fDirty) { ReloadFields(); }
                
                ixWikiExternalLink = m_ixWikiExternalLink;
                return ixWikiExternalLink;
                
            }
        }
        
        public int ixWikiPage
        {
            
            get
            {
                
                int ixWikiPage = 0;
                
                // The read check runs before any reload, so it uses the flags held before this
                // call.
                if (!IgnorePermissions) { AssertReadable(); }
                
                if (fDirty) { ReloadFields(); }
                
                ixWikiPage = m_ixWikiPage;
                return ixWikiPage;
                
            }
            set
            {
                
                if (!IgnorePermissions) { AssertWritable(); }
                // Because fDirty is set, the next getter reloads from a fresh proxy. The value
                // just stored in m_ixWikiPage is shown only if that proxy reports the same value.
                fDirty = true;
                
                inner.ixWikiPage = value;
                
                m_ixWikiPage = value;
                
            }
        }
        
        public string sHref
        {
            
            get
            {
                
                string sHref = null;
                
                if (!IgnorePermissions) { AssertReadable(); }
                
                if (fDirty) { ReloadFields(); }
                
                sHref = m_sHref;
                return sHref;
                
            }
            set
            {
                
                if (!IgnorePermissions) { AssertWritable(); }
                fDirty = true;
                
                // The href is written to both the wrapped link and the copy. The same
                // write-then-dirty order applies as for ixWikiPage.
                inner.sHref = value;
                
                m_sHref = value;
                
            }
        }
        
        public bool fToWikiPage
        {
            
            get
            {
                
                bool fToWikiPage = false;
                
                if (!IgnorePermissions) { AssertReadable(); }
                
                if (fDirty) { ReloadFields(); }
                
                fToWikiPage = m_fToWikiPage;
                return fToWikiPage;
                
            }
            set
            {
                
                if (!IgnorePermissions) { AssertWritable(); }
                fDirty = true;
                
                inner.fToWikiPage = value;
                
                m_fToWikiPage = value;
                
            }
        }
        
        public bool fLoaded
        {
            
            get
            {
                
                bool fLoaded = false;
                
                if (!IgnorePermissions) { AssertReadable(); }
                
                if (fDirty) { ReloadFields(); }
                
                // fLoaded is not cached and is read from the wrapped link after the check and
                // reload.
                fLoaded = inner.fLoaded;
                return fLoaded;
                
            }
        }

        /// <summary>
        /// Pulls a fresh proxy from the wrapped link and copies its state into this wrapper,
        /// leaving fDirty false.
        /// </summary>
        protected override void ReloadFields()
        {
            ReloadFieldsFrom(inner.GetProxy());
            fDirty = false;
        }
        /// <summary>
        /// The proxy must be a CWikiExternalLink, or the cast throws InvalidCastException. The four
        /// cached values are copied, then the query dictionary, then fReadable and fWritable, so
        /// later checks use the fresh proxy's rights.
        /// </summary>
        protected override void ReloadFieldsFrom(CProxyReadOnlyBase proxy)
        {
            CWikiExternalLink proxyCast = null;
            proxyCast = (CWikiExternalLink)(proxy);
            m_ixWikiExternalLink=proxyCast.m_ixWikiExternalLink;
            m_ixWikiPage=proxyCast.m_ixWikiPage;
            m_sHref=proxyCast.m_sHref;
            m_fToWikiPage=proxyCast.m_fToWikiPage;
            ReinitFields(proxy);
            fDirty = false;
            fReadable = proxyCast.fReadable;
            fWritable = proxyCast.fWritable;
        }

        private void InitFields()
        {
            // Initialize object fields
            dictQueryFields = inner.dictQueryFields;
        }

        private void ReinitFields(CProxyReadOnlyBase proxyNew)
        {
            CWikiExternalLink wrapperCast = null;
            wrapperCast = (CWikiExternalLink)(proxyNew);
            // Initialize object fields
            dictQueryFields = wrapperCast.dictQueryFields;
        }
        /// <summary>
        /// AssertCanSee on the given person replaces the read check on this wrapper. The answer
        /// comes from the wrapped link.
        /// </summary>
        public bool IsReadableByPerson(int ixPerson)
        {
            bool returnValue = false;
            bool returnValueCast = false;
            if (!IgnorePermissions) { AssertCanSee(ixPerson); }
            fDirty = true;
            returnValue = inner.IsReadableByPerson(ixPerson);
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        public bool IsWritableByPerson(int ixPerson)
        {
            bool returnValue = false;
            bool returnValueCast = false;
            if (!IgnorePermissions) { AssertCanSee(ixPerson); }
            fDirty = true;
            returnValue = inner.IsWritableByPerson(ixPerson);
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        /// <summary>
        /// Once the wrapped link commits, ReloadFields runs at once so the copies and flags match
        /// the committed object. Delete, by contrast, only leaves the wrapper dirty.
        /// </summary>
        public bool Commit()
        {
            bool returnValue = false;
            bool returnValueCast = false;
            if (!IgnorePermissions) { AssertWritable(); }
            fDirty = true;
            returnValue = inner.Commit();
            ReloadFields();
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        public bool Delete()
        {
            bool returnValue = false;
            bool returnValueCast = false;
            if (!IgnorePermissions) { AssertWritable(); }
            fDirty = true;
            returnValue = inner.Delete();
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        /// <summary>
        /// The name is lower-cased before the lookup, so "sHref" looks up "shref". When permissions
        /// are enforced, AssertIgnorePermissions runs instead of a read check, and fDirty is
        /// untouched.
        /// </summary>
        public object QueryField(string sFieldName)
        {
            object returnValue = null;
            if (!IgnorePermissions) { AssertIgnorePermissions(); }
            returnValue = dictQueryFields[Wasabi.Runtime.Strings.LCase(sFieldName)];
            return returnValue;
            
        }
    }
}
