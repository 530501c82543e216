/*
 * Wraps a DrataRa wiki page so that plugin code reaches it only through permission checks. Nine
 * values are copied from the wrapped page in the constructor, while values such as the body,
 * revisions, tags and link class are read from the wrapped page on each access. Getters run the
 * read check unless IgnorePermissions is set, and reload from a fresh proxy when fDirty is set.
 * Setters and most delegated methods set fDirty after their check, and Commit and the ixWiki
 * setter reload at once. A plugin join built from the wrapped page holds per-plugin fields, and
 * two static helpers unwrap page lists or pass search parameters through.
 */
using System;
using System.Runtime.InteropServices;
using System.DirectoryServices;
using System.Collections;
using Microsoft.Win32;
using System.Web;
using System.Web.Caching;
using ObdaLor.Core;
using ObdaLor.Licensing;
using ObdaLor.Search;
using ObdaLor.Utilities;
using System.Xml.Xsl;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Reflection;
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
    [CodeGenerator("proxy", "WikiPage")]
    public class CWikiPage : CProxyBase
    {
        /// <summary>
        /// The wrapped page. All writes and delegated calls go to it, and ReloadFields asks it for
        /// a fresh proxy.
        /// </summary>
        internal ObdaLor.DrataRa.CWikiPage inner;

        
        /// <summary>
        /// First of nine snapshot values copied in the constructor and replaced together by
        /// ReloadFieldsFrom. The matching getters return these copies.
        /// </summary>
        private int m_ixWiki;
        
        private DateTime m_dtLatestRevision;
        
        private int m_ixTemplate;
        
        private int m_ixWikiPageRoot;
        
        /// <summary>
        /// RecordView and RecordViewByPerson set fDirty, so this value and m_dtLastView are
        /// reloaded on the first read after a view is recorded.
        /// </summary>
        private int m_ixRevisionLastView;
        
        private DateTime m_dtLastView;
        
        private int m_ixWikiPage;
        
        private int m_ixWikiPageParent;
        
        private string m_sHeadline;
        
        /// <summary>
        /// Built in InitFields from the wrapped page's join and replaced by the fresh proxy's join
        /// in ReinitFields. GetPluginField reads it and SetPluginField writes it.
        /// </summary>
        private CPluginJoin pluginJoin;
        
        /// <summary>
        /// Query-field dictionary taken from the wrapped page or from each fresh proxy. QueryField
        /// looks up lower-cased names in it.
        /// </summary>
        private WasabiDictionary<object> dictQueryFields;

        /// <summary>
        /// The nine values are copied from wikipage before InitFields builds the plugin join, so a
        /// null wikipage throws NullReferenceException at the first copy.
        /// </summary>
        internal CWikiPage(ObdaLor.DrataRa.CWikiPage wikipage, bool fReadable, bool fWritable, [Optional] ObdaLor.DrataRa.CPerson personUser) : base(fReadable, fWritable, personUser)
        {
            inner = wikipage;
            
            m_ixWiki = wikipage.ixWiki;
            
            m_dtLatestRevision = wikipage.dtLatestRevision;
            
            m_ixTemplate = wikipage.ixTemplate;
            
            m_ixWikiPageRoot = wikipage.ixWikiPageRoot;
            
            m_ixRevisionLastView = wikipage.ixRevisionLastView;
            
            m_dtLastView = wikipage.dtLastView;
            
            m_ixWikiPage = wikipage.ixWikiPage;
            
            m_ixWikiPageParent = wikipage.ixWikiPageParent;
            
            m_sHeadline = wikipage.sHeadline;
            InitFields();
        }
        /// <summary>
        /// No reload happens in this getter itself. The ixWikiPage getter it uses reloads when
        /// dirty, and the URL is built by WikiPageViewUrl from that id.
        /// </summary>
        public string Url
        {
            
            get
            {
                
                string sResult = null;
                
                if (!IgnorePermissions) { AssertReadable(); }
                
                sResult = ObdaLor.DrataRa.Url.WikiPageViewUrl(ixWikiPage);
                return sResult;
                
            }
        }
        
        public int ixWiki
        {
            
            get
            {
                
                int ixWiki = 0;
                
                if (!IgnorePermissions) { AssertReadable(); }
                
                if (fDirty) { ReloadFields(); }
                
                ixWiki = m_ixWiki;
                return ixWiki;
                
            }
            // After writing both the wrapped page and the copy, ReloadFields runs at once.
            // m_ixWiki and every other snapshot value, the query fields, the plugin join and the
            // permission flags are replaced by the fresh proxy's values before the setter returns.
            // The fDirty set above is cleared by this reload.
            set
            {
                
                if (!IgnorePermissions) { AssertWritable(); }
                fDirty = true;
                
                inner.ixWiki = value;
                
                m_ixWiki = value;
                ReloadFields();
                
            }
        }
        
        public DateTime dtLatestRevision
        {
            
            get
            {
                
                DateTime dtLatestRevision = new DateTime();
                
                if (!IgnorePermissions) { AssertReadable(); }
                
                if (fDirty) { ReloadFields(); }
                
                dtLatestRevision = m_dtLatestRevision;
                return dtLatestRevision;
                
            }
        }
        
        public int ixTemplate
        {
            
            get
            {
                
                int ixTemplate = 0;
                
                if (!IgnorePermissions) { AssertReadable(); }
                
                if (fDirty) { ReloadFields(); }
                
                ixTemplate = m_ixTemplate;
                return ixTemplate;
                
            }
        }
        
        public int ixWikiPageRoot
        {
            
            get
            {
                
                int ixWikiPageRoot = 0;
                
                if (!IgnorePermissions) { AssertReadable(); }
                
                if (fDirty) { ReloadFields(); }
                
                ixWikiPageRoot = m_ixWikiPageRoot;
                return ixWikiPageRoot;
                
            }
        }
        
        public int ixRevisionLastView
        {
            
            get
            {
                
                int ixRevisionLastView = 0;
                
                if (!IgnorePermissions) { AssertReadable(); }
                
                if (fDirty) { ReloadFields(); }
                
                ixRevisionLastView = m_ixRevisionLastView;
                return ixRevisionLastView;
                
            }
        }
        
        public DateTime dtLastView
        {
            
            get
            {
                
                DateTime dtLastView = new DateTime();
                
                if (!IgnorePermissions) { AssertReadable(); }
                
                if (fDirty) { ReloadFields(); }
                
                dtLastView = m_dtLastView;
                return dtLastView;
                
            }
        }
        
        /// <summary>
        /// This getter and those for ixRevision, nRevision, sBody and LinkClass read the wrapped
        /// page on every access rather than the snapshot. The reload before them only refreshes the
        /// cached values and flags.
        /// </summary>
        public int ixWikiDictionary
        {
            
            get
            {
                
                int ixWikiDictionary = 0;
                
                if (!IgnorePermissions) { AssertReadable(); }
                
                if (fDirty) { ReloadFields(); }
                
                ixWikiDictionary = inner.ixWikiDictionary;
                return ixWikiDictionary;
                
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
            set
            {
                
                // Write rights are checked, and the body is stored only in the wrapped page, with
                // no copy in this wrapper.
                if (!IgnorePermissions) { AssertWritable(); }
                fDirty = true;
                
                inner.sBody = value;
                
            }
        }
        
        public string LinkClass
        {
            
            get
            {
                
                string LinkClass = null;
                
                if (!IgnorePermissions) { AssertReadable(); }
                
                if (fDirty) { ReloadFields(); }
                
                LinkClass = inner.LinkClass;
                return LinkClass;
                
            }
        }
        
        public int ixWikiPage
        {
            
            get
            {
                
                int ixWikiPage = 0;
                
                // The permission block is empty, so the page id can be read without read rights.
                // The Url getter builds on this id after its own read check.
                if (!IgnorePermissions) { }
                
                if (fDirty) { ReloadFields(); }
                
                ixWikiPage = m_ixWikiPage;
                return ixWikiPage;
                
            }
        }
        
        public int ixWikiPageParent
        {
            
            get
            {
                
                int ixWikiPageParent = 0;
                
                if (!IgnorePermissions) { AssertReadable(); }
                
                if (fDirty) { ReloadFields(); }
                
                ixWikiPageParent = m_ixWikiPageParent;
                return ixWikiPageParent;
                
            }
            set
            {
                
                if (!IgnorePermissions) { AssertWritable(); }
                fDirty = true;
                
                // The parent id goes to both the wrapped page and the copy. Because fDirty is set,
                // the next getter replaces the copy with the fresh proxy's value.
                inner.ixWikiPageParent = value;
                
                m_ixWikiPageParent = value;
                
            }
        }
        
        public string sHeadline
        {
            
            get
            {
                
                string sHeadline = null;
                
                if (!IgnorePermissions) { AssertReadable(); }
                
                if (fDirty) { ReloadFields(); }
                
                sHeadline = m_sHeadline;
                return sHeadline;
                
            }
            set
            {
                
                if (!IgnorePermissions) { AssertWritable(); }
                fDirty = true;
                
                // Same write-through as ixWikiPageParent: both places are updated, and the next
                // read reloads.
                inner.sHeadline = value;
                
                m_sHeadline = value;
                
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
        /// Both tag arrays are read from the wrapped page each time. UpdateTags sets fDirty, so the
        /// next read reloads first.
        /// </summary>
        public string[] rgsTagsAdded
        {
            
            get
            {
                
                string[] rgsTagsAdded = null;
                
                if (!IgnorePermissions) { AssertReadable(); }
                
                if (fDirty) { ReloadFields(); }
                
                rgsTagsAdded = inner.rgsTagsAdded;
                return rgsTagsAdded;
                
            }
        }
        
        public string[] rgsTagsRemoved
        {
            
            get
            {
                
                string[] rgsTagsRemoved = null;
                
                if (!IgnorePermissions) { AssertReadable(); }
                
                if (fDirty) { ReloadFields(); }
                
                rgsTagsRemoved = inner.rgsTagsRemoved;
                return rgsTagsRemoved;
                
            }
        }
        /// <summary>
        /// ixWiki is read through its getter, which runs AssertReadable first when permissions are
        /// enforced. DeletePermanently therefore needs read rights plus section-admin rights on
        /// that wiki, and throws DrataRaSecurityException without the admin rights.
        /// </summary>
        internal void AssertWikiAdmin()
        {
            if (!personUser.IsSectionAdmin(ACLSection.Wiki, ixWiki))
                throw new DrataRaSecurityException("The user is not an administrator on this wiki.");
        }

        /// <summary>
        /// Pulls a fresh proxy from the wrapped page and copies its state into this wrapper,
        /// leaving fDirty false.
        /// </summary>
        protected override void ReloadFields()
        {
            ReloadFieldsFrom(inner.GetProxy());
            fDirty = false;
        }
        /// <summary>
        /// The proxy must be a CWikiPage, or the cast throws InvalidCastException. The nine cached
        /// values are copied, then the plugin join and query dictionary through ReinitFields, then
        /// fReadable and fWritable, so later checks use the fresh proxy's rights.
        /// </summary>
        protected override void ReloadFieldsFrom(CProxyReadOnlyBase proxy)
        {
            CWikiPage proxyCast = null;
            proxyCast = (CWikiPage)(proxy);
            m_ixWiki=proxyCast.m_ixWiki;
            m_dtLatestRevision=proxyCast.m_dtLatestRevision;
            m_ixTemplate=proxyCast.m_ixTemplate;
            m_ixWikiPageRoot=proxyCast.m_ixWikiPageRoot;
            m_ixRevisionLastView=proxyCast.m_ixRevisionLastView;
            m_dtLastView=proxyCast.m_dtLastView;
            m_ixWikiPage=proxyCast.m_ixWikiPage;
            m_ixWikiPageParent=proxyCast.m_ixWikiPageParent;
            m_sHeadline=proxyCast.m_sHeadline;
            ReinitFields(proxy);
            fDirty = false;
            fReadable = proxyCast.fReadable;
            fWritable = proxyCast.fWritable;
        }

        private void InitFields()
        {
            // Initialize object fields
            pluginJoin = new CPluginJoin(inner.pluginJoin);
            dictQueryFields = inner.dictQueryFields;
        }

        private void ReinitFields(CProxyReadOnlyBase proxyNew)
        {
            CWikiPage wrapperCast = null;
            wrapperCast = (CWikiPage)(proxyNew);
            // Initialize object fields
            pluginJoin = wrapperCast.pluginJoin;
            dictQueryFields = wrapperCast.dictQueryFields;
        }
        /// <summary>
        /// Read rights only; the link text comes from the wrapped page, and the wrapper is left
        /// dirty.
        /// </summary>
        public string SubscribeLink()
        {
            string returnValue = null;
            string returnValueCast = null;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.SubscribeLink();
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        /// <summary>
        /// Write rights are required. Only Commit reloads at once; this method and CommitNoRevision
        /// just mark the wrapper dirty so the next getter refreshes it.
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
        /// <summary>
        /// Write rights are required, and nRevision and sComment are passed on unchanged to the
        /// wrapped page.
        /// </summary>
        public bool CommitFromOldRevision(int nRevision, string sComment)
        {
            bool returnValue = false;
            bool returnValueCast = false;
            if (!IgnorePermissions) { AssertWritable(); }
            fDirty = true;
            returnValue = inner.CommitFromOldRevision(nRevision, sComment);
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        public void RecordView()
        {
            // No permission check is made, yet the wrapper is still marked dirty so the last-view
            // values reload on the next read.
            if (!IgnorePermissions) { }
            fDirty = true;
            inner.RecordView();
            
        }
        public void RecordViewByPerson(int ixPerson)
        {
            // Only AssertCanSee on the given person is checked, not this wrapper's read or write
            // rights.
            if (!IgnorePermissions) { AssertCanSee(ixPerson); }
            fDirty = true;
            inner.RecordViewByPerson(ixPerson);
            
        }
        public bool HasDraft()
        {
            bool returnValue = false;
            bool returnValueCast = false;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.HasDraft();
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        public void DeleteDraft()
        {
            if (!IgnorePermissions) { AssertWritable(); }
            fDirty = true;
            inner.DeleteDraft();
            
        }
        /// <summary>
        /// For this method and the other inbound and outbound page and case methods below,
        /// fReadableOnly is passed through unchanged. Only read rights on this page are checked
        /// here.
        /// </summary>
        public int CountInboundWikiPages(bool fReadableOnly)
        {
            int returnValue = 0;
            int returnValueCast = 0;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.CountInboundWikiPages(fReadableOnly);
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        public int[] ListInboundWikiPages(bool fReadableOnly)
        {
            int[] returnValue = null;
            int[] returnValueCast = null;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.ListInboundWikiPages(fReadableOnly);
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        public int CountOutboundWikiPages(bool fReadableOnly)
        {
            int returnValue = 0;
            int returnValueCast = 0;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.CountOutboundWikiPages(fReadableOnly);
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        public int[] ListOutboundWikiPages(bool fReadableOnly)
        {
            int[] returnValue = null;
            int[] returnValueCast = null;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.ListOutboundWikiPages(fReadableOnly);
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        public int CountInboundCases(bool fReadableOnly)
        {
            int returnValue = 0;
            int returnValueCast = 0;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.CountInboundCases(fReadableOnly);
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        public int[] ListInboundCases(bool fReadableOnly)
        {
            int[] returnValue = null;
            int[] returnValueCast = null;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.ListInboundCases(fReadableOnly);
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        public int CountOutboundCases(bool fReadableOnly)
        {
            int returnValue = 0;
            int returnValueCast = 0;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.CountOutboundCases(fReadableOnly);
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        public int[] ListOutboundCases(bool fReadableOnly)
        {
            int[] returnValue = null;
            int[] returnValueCast = null;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.ListOutboundCases(fReadableOnly);
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        /// <summary>
        /// The external-link count and list methods take no filter flag and otherwise follow the
        /// same read-check-then-delegate pattern.
        /// </summary>
        public int CountOutboundExternal()
        {
            int returnValue = 0;
            int returnValueCast = 0;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.CountOutboundExternal();
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        public int[] ListOutboundExternal()
        {
            int[] returnValue = null;
            int[] returnValueCast = null;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.ListOutboundExternal();
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        public int CountInboundExternal()
        {
            int returnValue = 0;
            int returnValueCast = 0;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.CountInboundExternal();
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        public int[] ListInboundExternal()
        {
            int[] returnValue = null;
            int[] returnValueCast = null;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.ListInboundExternal();
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        /// <summary>
        /// AssertCanSee on the given person replaces the read check on this wrapper. The answer
        /// comes from the wrapped page.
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
        public void DeletePermanently()
        {
            // Permanent deletion is gated by AssertWikiAdmin rather than AssertWritable. It needs
            // read rights and admin rights on the page's wiki.
            if (!IgnorePermissions) { AssertWikiAdmin(); }
            fDirty = true;
            inner.DeletePermanently();
            
        }
        /// <summary>
        /// This and the following HTML and comment helpers need read rights only, return the
        /// wrapped page's result as given, and leave the wrapper dirty.
        /// </summary>
        public string GetBodyPreviewHtml()
        {
            string returnValue = null;
            string returnValueCast = null;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.GetBodyPreviewHtml();
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        public string GetWikiPageLinkHtml()
        {
            string returnValue = null;
            string returnValueCast = null;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.GetWikiPageLinkHtml();
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        public string LastEditSummaryHtml()
        {
            string returnValue = null;
            string returnValueCast = null;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.LastEditSummaryHtml();
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        public string GetFavoritesIconHtml()
        {
            string returnValue = null;
            string returnValueCast = null;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.GetFavoritesIconHtml();
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        public string GetLatestComment()
        {
            string returnValue = null;
            string returnValueCast = null;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.GetLatestComment();
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        /// <summary>
        /// ReloadFields runs right after the wrapped page commits, so the snapshot, plugin join,
        /// query fields and flags reflect the committed object before the result is returned.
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
        /// The name is lower-cased before the lookup, so "sHeadline" looks up "sheadline". When
        /// permissions are enforced, AssertIgnorePermissions runs instead of a read check, and
        /// fDirty is untouched.
        /// </summary>
        public object QueryField(string sFieldName)
        {
            object returnValue = null;
            if (!IgnorePermissions) { AssertIgnorePermissions(); }
            returnValue = dictQueryFields[Wasabi.Runtime.Strings.LCase(sFieldName)];
            return returnValue;
            
        }
        /// <summary>
        /// Reads the wrapper's own join with no reload and no change to fDirty.
        /// </summary>
        public object GetPluginField(string sPluginId, string sKey)
        {
            object returnValue = null;
            if (!IgnorePermissions) { AssertReadable(); }
            returnValue = pluginJoin.GetField(sPluginId, sKey);
            return returnValue;
            
        }
        /// <summary>
        /// The value is written to both the wrapper's join and the wrapped page's join so the two
        /// stay in step. fDirty is not set here.
        /// </summary>
        public void SetPluginField(string sPluginId, string sKey, object vValue)
        {
            if (!IgnorePermissions) { AssertWritable(); }
            pluginJoin.SetField(sPluginId, sKey, vValue);
            inner.pluginJoin.SetField(sPluginId, sKey, vValue);
            
        }
        /// <summary>
        /// Unlike GetPluginField, this asks the wrapped page rather than the wrapper's join, and
        /// marks the wrapper dirty like the other delegated methods.
        /// </summary>
        public object GetPluginFieldOrig(string sPluginId, string sKey)
        {
            object returnValue = null;
            object returnValueCast = null;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.GetPluginFieldOrig(sPluginId, sKey);
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        /// <summary>
        /// All plugin fields come from the wrapped page, not from the wrapper's join.
        /// </summary>
        public ObdaLor.Core.CStrStrObjTuple[] GetAllPluginFields()
        {
            ObdaLor.Core.CStrStrObjTuple[] returnValue = null;
            ObdaLor.Core.CStrStrObjTuple[] returnValueCast = null;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.GetAllPluginFields();
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        public string[] ListTagsAsArray()
        {
            string[] returnValue = null;
            string[] returnValueCast = null;
            if (!IgnorePermissions) { AssertReadable(); }
            fDirty = true;
            returnValue = inner.ListTagsAsArray();
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        /// <summary>
        /// Write rights are required, and the new tag array goes to the wrapped page as given. The
        /// wrapper is marked dirty so rgsTagsAdded and rgsTagsRemoved are read after a reload.
        /// </summary>
        public void UpdateTags(string[] rgsTagsNew)
        {
            if (!IgnorePermissions) { AssertWritable(); }
            fDirty = true;
            inner.UpdateTags(rgsTagsNew);
            
        }
        /// <summary>
        /// No permission checks are made. Each element is cast to CWikiPage and its wrapped page
        /// added in the same order, so a list of two wrappers becomes a list of their two inner
        /// pages. A non-CWikiPage element throws InvalidCastException, a null element throws on
        /// reading inner, and an empty list passes an empty list on.
        /// </summary>
        public static string RenderWikiPageList(ArrayList rgWrappedWikiPages)
        {
            ArrayList unwrappedRgWrappedWikiPages = null;
            unwrappedRgWrappedWikiPages = new ArrayList();
            CWikiPage wrappedWikiPages = null;
            IEnumerator unwrappedRgWrappedWikiPagesEnum = ((IEnumerable)(rgWrappedWikiPages)).GetEnumerator();
            while (unwrappedRgWrappedWikiPagesEnum.MoveNext())
            {
                wrappedWikiPages = (CWikiPage)(unwrappedRgWrappedWikiPagesEnum.Current);
                unwrappedRgWrappedWikiPages.Add(wrappedWikiPages.inner);
            }
            
            string returnValue = null;
            string returnValueCast = null;
            returnValue = ObdaLor.DrataRa.CWikiPage.RenderWikiPageListInternal(unwrappedRgWrappedWikiPages);
            returnValueCast = (returnValue);
            return returnValueCast;
            
        }
        /// <summary>
        /// The query, title and substring flag are handed unchanged to the internal helper, with no
        /// permission check.
        /// </summary>
        public static void AddWikiWordSearchParams(CSelectQuery query, string sTitle, bool fSubstringSearch)
        {
            ObdaLor.DrataRa.CWikiPage.AddWikiWordSearchParamsInternal(query, sTitle, fSubstringSearch);
        }
    }
}
