/*
 * Wraps a DrataRa template entity behind a facade that checks permissions before each access. The
 * constructor copies four values of the wrapped template into private fields, and other properties
 * and every method forward to the wrapped object. Each getter runs the read check unless
 * IgnorePermissions is set, then calls ReloadFields when fDirty is true. Setters and methods run a
 * write or read check and set fDirty. The next getter then pulls a fresh proxy from the wrapped
 * template, which refreshes the copied values, the query-field dictionary and the fReadable and
 * fWritable flags.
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
    using DateTime = System.DateTime;
    [Serializable()]
    [CodeGenerator("proxy", "Template")]
    public class CTemplate : CProxyBase
    {
        /// <summary>
        /// The wrapped template. Setters write to it, methods delegate to it, and ReloadFields asks
        /// it for a fresh proxy through GetProxy.
        /// </summary>
        internal ObdaLor.DrataRa.CTemplate inner;

        
        /// <summary>
        /// Snapshot of the wrapped template's value, copied in the constructor and replaced by
        /// ReloadFieldsFrom. The dtLatestRevision getter returns this copy, not the wrapped
        /// object's current value.
        /// </summary>
        private DateTime m_dtLatestRevision;
        
        private bool m_fReadOnly;
        
        private int m_ixTemplate;
        
        private string m_sTemplate;
        
        /// <summary>
        /// Query-field dictionary, taken from the wrapped template by InitFields and from each
        /// fresh proxy by ReinitFields. QueryField looks up lower-cased names in it.
        /// </summary>
        private WasabiDictionary<object> dictQueryFields;

        /// <summary>
        /// The base constructor receives the read and write flags and the optional user. The
        /// snapshot fields are then read from template before InitFields runs, so a null template
        /// throws NullReferenceException at the first copy.
        /// </summary>
        internal CTemplate(ObdaLor.DrataRa.CTemplate template, bool fReadable, bool fWritable, [Optional] ObdaLor.DrataRa.CPerson personUser) : base(fReadable, fWritable, personUser)
        {
            inner = template;
            
            m_dtLatestRevision = template.dtLatestRevision;
            
            m_fReadOnly = template.fReadOnly;
            
            m_ixTemplate = template.ixTemplate;
            
            m_sTemplate = template.sTemplate;
            InitFields();
        }
        
        public DateTime dtLatestRevision
        {
            
            get
            {
                
                DateTime dtLatestRevision = new DateTime();
                
                // The read check comes before the reload, so it uses the fReadable value held
                // before this call. The reload may then replace that flag with the fresh proxy's
                // value.
                if (!IgnorePermissions) { AssertReadable(); }
                
                // Setters and every delegated method set fDirty, so the first getter after any of
                // them refreshes the cached fields from inner.GetProxy().
                if (fDirty) { ReloadFields(); }
                
                dtLatestRevision = m_dtLatestRevision;
                return dtLatestRevision;
                
            }
        }
        
        public bool fReadOnly
        {
            
            get
            {
                
                bool fReadOnly = false;
                
                if (!IgnorePermissions) { AssertReadable(); }
                
                if (fDirty) { ReloadFields(); }
                
                fReadOnly = m_fReadOnly;
                return fReadOnly;
                
            }
        }
        
        public string Html
        {
            
            get
            {
                
                string Html = null;
                
                if (!IgnorePermissions) { AssertReadable(); }
                
                if (fDirty) { ReloadFields(); }
                
                // Html is not cached here and is read from the wrapped template on each access.
                // The reload above only refreshes the snapshot fields, the query dictionary and
                // the permission flags.
                Html = inner.Html;
                return Html;
                
            }
            set
            {
                
                if (!IgnorePermissions) { AssertWritable(); }
                // Marking the wrapper dirty makes the next getter reload from a fresh proxy
                // instead of trusting values taken before this write.
                fDirty = true;
                
                // The new markup is held only by the wrapped template, with no cached copy in this
                // wrapper. The Commit methods below forward to that same object.
                inner.Html = value;
                
            }
        }
        
        public string Css
        {
            
            get
            {
                
                string Css = null;
                
                if (!IgnorePermissions) { AssertReadable(); }
                
                if (fDirty) { ReloadFields(); }
                
                Css = inner.Css;
                return Css;
                
            }
            set
            {
                
                if (!IgnorePermissions) { AssertWritable(); }
                fDirty = true;
                
                // As with Html, the value goes only to the wrapped template.
                inner.Css = value;
                
            }
        }
        
        public int ixRevision
        {
            
            get
            {
                
                int ixRevision = 0;
                
                if (!IgnorePermissions) { AssertReadable(); }
                
                if (fDirty) { ReloadFields(); }
                
                ixRevision = inner.ixRevision;
                return ixRevision;
                
            }
        }
        
        public int nRevision
        {
            
            get
            {
                
                int nRevision = 0;
                
                if (!IgnorePermissions) { AssertReadable(); }
                
                if (fDirty) { ReloadFields(); }
                
                nRevision = inner.nRevision;
                return nRevision;
                
            }
        }
        
        public string sBody
        {
            
            get
            {
                
                string sBody = null;
                
                if (!IgnorePermissions) { AssertReadable(); }
                
                if (fDirty) { ReloadFields(); }
                
                sBody = inner.sBody;
                return sBody;
                
            }
        }
        
        public int ixTemplate
        {
            
            get
            {
                
                int ixTemplate = 0;
                
                // The permission block is empty, so the template id is returned even when the
                // template is not readable. The sTemplate getter uses this to build its fallback
                // label.
                if (!IgnorePermissions) { }
                
                if (fDirty) { ReloadFields(); }
                
                ixTemplate = m_ixTemplate;
                return ixTemplate;
                
            }
        }
        
        public string sTemplate
        {
            
            get
            {
                
                string sTemplate = null;
                
                if (!IgnorePermissions) { }
                
                if (fDirty) { ReloadFields(); }
                
                // When permissions are enforced and the template is not readable, the stored name
                // is withheld. A label is built instead from the FB_TEMPLATE string, a space and
                // the id, so an id of 7 gives that string followed by " 7".
                if ((!(IsReadable) && !(IgnorePermissions)))
                    sTemplate =
                        __Global.__Current.FB_TEMPLATE + " " + ixTemplate;
                else
                    sTemplate = m_sTemplate;
                return sTemplate;
                
            }
            set
            {
                
                if (!IgnorePermissions) { AssertWritable(); }
                fDirty = true;
                
                // The name is written both to the wrapped template and to the snapshot. Because
                // fDirty is set above, the next getter overwrites m_sTemplate with the fresh
                // proxy's value.
                inner.sTemplate = value;
                
                m_sTemplate = value;
                
            }
        }
        
        public bool fDeleted
        {
            
            get
            {
                
                bool fDeleted = false;
                
                if (!IgnorePermissions) { AssertReadable(); }
                
                if (fDirty) { ReloadFields(); }
                
                fDeleted = inner.fDeleted;
                return fDeleted;
                
            }
        }
        
        public bool fLoaded
        {
            
            get
            {
                
                bool fLoaded = false;
                
                if (!IgnorePermissions) { AssertReadable(); }
                
                if (fDirty) { ReloadFields(); }
                
                fLoaded = inner.fLoaded;
                return fLoaded;
                
            }
        }
        /// <summary>
        /// Throws DrataRaSecurityException when the page wrapper reports it is not readable.
        /// FillTemplate calls this only when permissions are enforced.
        /// </summary>
        internal void AssertCanReadWikiPage(CWikiPage wikipage)
        {
            if(!wikipage.IsReadable)
                throw new DrataRaSecurityException("The user does not have permission to read this wiki page.");
        }

        /// <summary>
        /// Pulls a fresh proxy from the wrapped template and copies its state into this wrapper.
        /// fDirty is cleared both here and inside ReloadFieldsFrom.
        /// </summary>
        protected override void ReloadFields()
        {
            ReloadFieldsFrom(inner.GetProxy());
            fDirty = false;
        }
        /// <summary>
        /// The proxy must be a CTemplate, or the cast throws InvalidCastException. Cached values
        /// are copied first, then the query dictionary through ReinitFields, and last the read and
        /// write flags, so later permission checks follow the fresh proxy's rights.
        /// </summary>
        protected override void ReloadFieldsFrom(CProxyReadOnlyBase proxy)
        {
            CTemplate proxyCast = null;
            proxyCast = (CTemplate)(proxy);
            m_dtLatestRevision=proxyCast.m_dtLatestRevision;
            m_fReadOnly=proxyCast.m_fReadOnly;
            m_ixTemplate=proxyCast.m_ixTemplate;
            m_sTemplate=proxyCast.m_sTemplate;
            ReinitFields(proxy);
            fDirty = false;
            fReadable = proxyCast.fReadable;
            fWritable = proxyCast.fWritable;
        }

        /// <summary>
        /// Called only from the constructor, after the snapshot fields are set.
        /// </summary>
        private void InitFields()
        {
            // Initialize object fields
            dictQueryFields = inner.dictQueryFields;
        }

        private void ReinitFields(CProxyReadOnlyBase proxyNew)
        {
            CTemplate wrapperCast = null;
            wrapperCast = (CTemplate)(proxyNew);
            // Initialize object fields
            dictQueryFields = wrapperCast.dictQueryFields;
        }
        /// <summary>
        /// When permissions are enforced, both the template and the target page must be readable,
        /// and the template is checked first. A null wikipage throws when AssertCanReadWikiPage
        /// reads IsReadable. The filled text itself comes from the wrapped template.
        /// </summary>
        public string FillTemplate(CWikiPage wikipage)
        {
            string returnValue = null;
            string returnValueCast = null;
            if (!IgnorePermissions) { AssertReadable(); AssertCanReadWikiPage(wikipage); }
            // Every delegated method marks the wrapper dirty, because the call may change the
            // wrapped template and the cached fields must be refreshed on the next read.
            fDirty = true;
            returnValue = inner.FillTemplate(wikipage);
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        /// <summary>
        /// Needs write rights. Unlike Commit, this does not reload the cache at once; it only marks
        /// it dirty so the next getter refreshes it.
        /// </summary>
        public bool CommitWithComment(string sComment)
        {
            bool returnValue = false;
            bool returnValueCast = false;
            if (!IgnorePermissions) { AssertWritable(); }
            fDirty = true;
            returnValue = inner.CommitWithComment(sComment);
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        public bool CommitNoRevision()
        {
            bool returnValue = false;
            bool returnValueCast = false;
            if (!IgnorePermissions) { AssertWritable(); }
            fDirty = true;
            returnValue = inner.CommitNoRevision();
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        public bool InUse()
        {
            bool returnValue = false;
            bool returnValueCast = false;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.InUse();
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        public string URL()
        {
            string returnValue = null;
            string returnValueCast = null;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.URL();
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        /// <summary>
        /// The check here is AssertCanSee on the given person rather than AssertReadable on this
        /// wrapper. The answer comes from the wrapped template.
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
        /// Write rights are checked before the default is changed.
        /// </summary>
        public bool SetDefault()
        {
            bool returnValue = false;
            bool returnValueCast = false;
            if (!IgnorePermissions) { AssertWritable(); }
            fDirty = true;
            returnValue = inner.SetDefault();
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        public bool IsDefault()
        {
            bool returnValue = false;
            bool returnValueCast = false;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.IsDefault();
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        /// <summary>
        /// Needs only read rights. The copy is produced by the wrapped template and returned as it
        /// comes.
        /// </summary>
        public CTemplate Copy()
        {
            CTemplate returnValue = null;
            CTemplate returnValueCast = null;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.Copy();
            returnValueCast = returnValue;
            return returnValueCast;
            
        }
        /// <summary>
        /// After the wrapped template commits, ReloadFields runs at once. The snapshot, query
        /// fields and permission flags therefore reflect the committed object, and fDirty is false,
        /// before the result is returned.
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
        /// <summary>
        /// Delete and Undelete need write rights and leave the wrapper dirty. fDeleted is read from
        /// the wrapped template, not from the snapshot.
        /// </summary>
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
        public bool Undelete()
        {
            bool returnValue = false;
            bool returnValueCast = false;
            if (!IgnorePermissions) { AssertWritable(); }
            fDirty = true;
            returnValue = inner.Undelete();
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        /// <summary>
        /// Field names are lower-cased with Strings.LCase before the lookup, so "sTitle" and
        /// "STITLE" both look up "stitle". When permissions are enforced, AssertIgnorePermissions
        /// runs instead of a read check, and fDirty is neither read nor set.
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
