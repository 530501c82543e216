/*
 * Wraps an ObdaLor.DrataRa.Api.CPluginApi held in inner and exposes its request, response, plugin
 * prefix and each sub-API as properties. Every property uses the same lazy pattern. The first read
 * copies the value from inner into an m_cache field and sets the matching f_cache flag, and later
 * reads return that cached value without touching inner. Because the flag, not a null check, marks
 * a value as loaded, a null first result is cached too. Log and GetPluginPrefix instead forward to
 * inner on every call, while AddPluginPrefix builds on the cached PluginPrefix.
 */
using System;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Api;
using ObdaLor.DrataRa.Database;
using Wasabi.Runtime;
namespace ObdaLor.DrataRa.Plugins.Api
{
    [Serializable]
    [CodeGenerator("proxy", "ObdaLor.DrataRa.Api.CPluginApi")]
    public class CPluginApi
    {
        /// <summary>
        /// The wrapped object; every cached value comes from one of its members, so it has to be
        /// set before any property is read, which the constructor does.
        /// </summary>
        internal ObdaLor.DrataRa.Api.CPluginApi inner;
        private  CPluginRequest m_cacheRequest;
        /// <summary>
        /// Each f_cache flag pairs with the m_cache field above it and starts false. It becomes
        /// true on the first read and nothing here resets it, so a value read once stays fixed for
        /// the life of this proxy.
        /// </summary>
        private  bool           f_cacheRequest = false;
        private  CPluginResponse m_cacheResponse;
        private  bool           f_cacheResponse = false;
        private  string      m_cachePluginPrefix;
        /// <summary>
        /// Once this is true, the prefix is not read from inner again, so AddPluginPrefix keeps
        /// using the first prefix it saw.
        /// </summary>
        private  bool           f_cachePluginPrefix = false;
        private  CAjaxApi    m_cacheAjax;
        private  bool           f_cacheAjax = false;
        private  CAllPluginsApi m_cacheAllPlugins;
        private  bool           f_cacheAllPlugins = false;
        private  CAreaApi    m_cacheArea;
        private  bool           f_cacheArea = false;
        private  CAttachmentApi m_cacheAttachment;
        private  bool           f_cacheAttachment = false;
        private  CAuthenticationApi m_cacheAuthentication;
        private  bool           f_cacheAuthentication = false;
        private  CBugApi     m_cacheBug;
        private  bool           f_cacheBug = false;
        private  CBugEventApi m_cacheBugEvent;
        private  bool           f_cacheBugEvent = false;
        private  CCategoryApi m_cacheCategory;
        private  bool           f_cacheCategory = false;
        private  CDatabaseApi m_cacheDatabase;
        private  bool           f_cacheDatabase = false;
        private  CDiffApi    m_cacheDiff;
        private  bool           f_cacheDiff = false;
        private  CDiscussTopicApi m_cacheDiscussTopic;
        private  bool           f_cacheDiscussTopic = false;
        private  CDrawingApi m_cacheDrawing;
        private  bool           f_cacheDrawing = false;
        private  CEBSApi     m_cacheEBS;
        private  bool           f_cacheEBS = false;
        private  CFileApi    m_cacheFile;
        private  bool           f_cacheFile = false;
        private  CFilterApi  m_cacheFilter;
        private  bool           f_cacheFilter = false;
        private  CFixForApi  m_cacheFixFor;
        private  bool           f_cacheFixFor = false;
        private  CGridApi    m_cacheGrid;
        private  bool           f_cacheGrid = false;
        private  CLockApi    m_cacheLock;
        /// <summary>
        /// Guards the lock API the same way; the CLockApi object stays the same, but each of its
        /// calls still goes to CLock.
        /// </summary>
        private  bool           f_cacheLock = false;
        private  CMailApi    m_cacheMail;
        private  bool           f_cacheMail = false;
        private  CMailboxApi m_cacheMailbox;
        private  bool           f_cacheMailbox = false;
        private  CNotificationsApi m_cacheNotifications;
        private  bool           f_cacheNotifications = false;
        private  CPersonApi  m_cachePerson;
        private  bool           f_cachePerson = false;
        private  CPriorityApi m_cachePriority;
        private  bool           f_cachePriority = false;
        private  CProjectApi m_cacheProject;
        private  bool           f_cacheProject = false;
        private  CRevisionApi m_cacheRevision;
        private  bool           f_cacheRevision = false;
        private  CSecurityApi m_cacheSecurity;
        private  bool           f_cacheSecurity = false;
        private  CSourceControlApi m_cacheSourceControl;
        private  bool           f_cacheSourceControl = false;
        private  CStatusApi  m_cacheStatus;
        private  bool           f_cacheStatus = false;
        private  CTemplateApi m_cacheTemplate;
        private  bool           f_cacheTemplate = false;
        private  CTimeIntervalApi m_cacheTimeInterval;
        private  bool           f_cacheTimeInterval = false;
        private  CTimeZoneApi m_cacheTimeZone;
        private  bool           f_cacheTimeZone = false;
        private  CUIApi      m_cacheUI;
        private  bool           f_cacheUI = false;
        private  CUtilApi    m_cacheUtil;
        private  bool           f_cacheUtil = false;
        private  CUrlApi     m_cacheUrl;
        private  bool           f_cacheUrl = false;
        private  CWikiApi    m_cacheWiki;
        private  bool           f_cacheWiki = false;
        private  CWikiPageApi m_cacheWikiPage;
        private  bool           f_cacheWikiPage = false;
        private  CWorkflowApi m_cacheWorkflow;
        private  bool           f_cacheWorkflow = false;
        private  CSiteConfigurationApi m_cacheSiteConfiguration;
        private  bool           f_cacheSiteConfiguration = false;
        private  CRepositoryApi m_cacheRepository;
        private  bool           f_cacheRepository = false;
        /// <summary>
        /// Internal, so only this assembly can create the proxy; inner is assigned before
        /// InitFields runs.
        /// </summary>
        internal CPluginApi(ObdaLor.DrataRa.Api.CPluginApi cpluginapi)
        {
            inner = cpluginapi;
            InitFields();
        }
        /// <summary>
        /// The first read copies inner.Request into m_cacheRequest; later reads return that same
        /// object, even if inner would now return a different one.
        /// </summary>
        public CPluginRequest Request
        {
            get
            {
                CPluginRequest functionReturnValue = null;
                if (!f_cacheRequest)
                {
                    m_cacheRequest = inner.Request;
                    f_cacheRequest = true;
                }
                functionReturnValue = m_cacheRequest;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// Reads inner.Response once, the same way Request does, so the response object handed out
        /// is fixed after the first call.
        /// </summary>
        public CPluginResponse Response
        {
            get
            {
                CPluginResponse functionReturnValue = null;
                if (!f_cacheResponse)
                {
                    m_cacheResponse = inner.Response;
                    f_cacheResponse = true;
                }
                functionReturnValue = m_cacheResponse;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// Read from inner only once; for example, after the first read every later read and every
        /// AddPluginPrefix call use this same string.
        /// </summary>
        public string PluginPrefix
        {
            get
            {
                string functionReturnValue = null;
                if (!f_cachePluginPrefix)
                {
                    m_cachePluginPrefix = inner.PluginPrefix;
                    f_cachePluginPrefix = true;
                }
                functionReturnValue = m_cachePluginPrefix;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The Ajax API is fetched from inner on first access and then reused for the lifetime of
        /// this proxy.
        /// </summary>
        public CAjaxApi Ajax
        {
            get
            {
                CAjaxApi functionReturnValue = null;
                if (!f_cacheAjax)
                {
                    m_cacheAjax = inner.Ajax;
                    f_cacheAjax = true;
                }
                functionReturnValue = m_cacheAjax;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// Returns whatever inner.AllPlugins gave on the first read, including null, since
        /// f_cacheAllPlugins is set either way.
        /// </summary>
        public CAllPluginsApi AllPlugins
        {
            get
            {
                CAllPluginsApi functionReturnValue = null;
                if (!f_cacheAllPlugins)
                {
                    m_cacheAllPlugins = inner.AllPlugins;
                    f_cacheAllPlugins = true;
                }
                functionReturnValue = m_cacheAllPlugins;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// Makes one inner.Area call per proxy; every later read costs only a flag check.
        /// </summary>
        public CAreaApi Area
        {
            get
            {
                CAreaApi functionReturnValue = null;
                if (!f_cacheArea)
                {
                    m_cacheArea = inner.Area;
                    f_cacheArea = true;
                }
                functionReturnValue = m_cacheArea;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The Attachment API is cached after the first access, so callers comparing references
        /// always get the same object.
        /// </summary>
        public CAttachmentApi Attachment
        {
            get
            {
                CAttachmentApi functionReturnValue = null;
                if (!f_cacheAttachment)
                {
                    m_cacheAttachment = inner.Attachment;
                    f_cacheAttachment = true;
                }
                functionReturnValue = m_cacheAttachment;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// Fetched lazily: inner.Authentication is not touched until a caller first reads this
        /// property.
        /// </summary>
        public CAuthenticationApi Authentication
        {
            get
            {
                CAuthenticationApi functionReturnValue = null;
                if (!f_cacheAuthentication)
                {
                    m_cacheAuthentication = inner.Authentication;
                    f_cacheAuthentication = true;
                }
                functionReturnValue = m_cacheAuthentication;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The first read calls inner.Bug and sets f_cacheBug; every later read skips inner and
        /// returns m_cacheBug.
        /// </summary>
        public CBugApi Bug
        {
            get
            {
                CBugApi functionReturnValue = null;
                if (!f_cacheBug)
                {
                    m_cacheBug = inner.Bug;
                    f_cacheBug = true;
                }
                functionReturnValue = m_cacheBug;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The BugEvent API is copied once from inner and then served from m_cacheBugEvent.
        /// </summary>
        public CBugEventApi BugEvent
        {
            get
            {
                CBugEventApi functionReturnValue = null;
                if (!f_cacheBugEvent)
                {
                    m_cacheBugEvent = inner.BugEvent;
                    f_cacheBugEvent = true;
                }
                functionReturnValue = m_cacheBugEvent;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The Category API is cached on first read; nothing here refreshes it afterwards.
        /// </summary>
        public CCategoryApi Category
        {
            get
            {
                CCategoryApi functionReturnValue = null;
                if (!f_cacheCategory)
                {
                    m_cacheCategory = inner.Category;
                    f_cacheCategory = true;
                }
                functionReturnValue = m_cacheCategory;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// Read once from inner, so later changes to what inner.Database returns are not seen
        /// through this proxy.
        /// </summary>
        public CDatabaseApi Database
        {
            get
            {
                CDatabaseApi functionReturnValue = null;
                if (!f_cacheDatabase)
                {
                    m_cacheDatabase = inner.Database;
                    f_cacheDatabase = true;
                }
                functionReturnValue = m_cacheDatabase;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The Diff API is fetched on demand and kept.
        /// </summary>
        public CDiffApi Diff
        {
            get
            {
                CDiffApi functionReturnValue = null;
                if (!f_cacheDiff)
                {
                    m_cacheDiff = inner.Diff;
                    f_cacheDiff = true;
                }
                functionReturnValue = m_cacheDiff;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The DiscussTopic API is taken from inner on first use; the flag stops it from being
        /// fetched a second time.
        /// </summary>
        public CDiscussTopicApi DiscussTopic
        {
            get
            {
                CDiscussTopicApi functionReturnValue = null;
                if (!f_cacheDiscussTopic)
                {
                    m_cacheDiscussTopic = inner.DiscussTopic;
                    f_cacheDiscussTopic = true;
                }
                functionReturnValue = m_cacheDiscussTopic;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The Drawing API is read from inner once and then held in m_cacheDrawing.
        /// </summary>
        public CDrawingApi Drawing
        {
            get
            {
                CDrawingApi functionReturnValue = null;
                if (!f_cacheDrawing)
                {
                    m_cacheDrawing = inner.Drawing;
                    f_cacheDrawing = true;
                }
                functionReturnValue = m_cacheDrawing;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The EBS API is cached in the same way; its first value, even a null one, is the one
        /// returned from then on.
        /// </summary>
        public CEBSApi EBS
        {
            get
            {
                CEBSApi functionReturnValue = null;
                if (!f_cacheEBS)
                {
                    m_cacheEBS = inner.EBS;
                    f_cacheEBS = true;
                }
                functionReturnValue = m_cacheEBS;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The File API is cached after the first inner.File read.
        /// </summary>
        public CFileApi File
        {
            get
            {
                CFileApi functionReturnValue = null;
                if (!f_cacheFile)
                {
                    m_cacheFile = inner.File;
                    f_cacheFile = true;
                }
                functionReturnValue = m_cacheFile;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The Filter API is taken from inner on first access and reused on every later access.
        /// </summary>
        public CFilterApi Filter
        {
            get
            {
                CFilterApi functionReturnValue = null;
                if (!f_cacheFilter)
                {
                    m_cacheFilter = inner.Filter;
                    f_cacheFilter = true;
                }
                functionReturnValue = m_cacheFilter;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The FixFor API is fetched once per proxy instance.
        /// </summary>
        public CFixForApi FixFor
        {
            get
            {
                CFixForApi functionReturnValue = null;
                if (!f_cacheFixFor)
                {
                    m_cacheFixFor = inner.FixFor;
                    f_cacheFixFor = true;
                }
                functionReturnValue = m_cacheFixFor;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The Grid API is copied from inner on first read; later reads return m_cacheGrid
        /// directly.
        /// </summary>
        public CGridApi Grid
        {
            get
            {
                CGridApi functionReturnValue = null;
                if (!f_cacheGrid)
                {
                    m_cacheGrid = inner.Grid;
                    f_cacheGrid = true;
                }
                functionReturnValue = m_cacheGrid;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// Returns inner.Lock, cached after the first read; that CLockApi puts the plugin's prefix
        /// in front of every lock name before calling CLock.
        /// </summary>
        public CLockApi Lock
        {
            get
            {
                CLockApi functionReturnValue = null;
                if (!f_cacheLock)
                {
                    m_cacheLock = inner.Lock;
                    f_cacheLock = true;
                }
                functionReturnValue = m_cacheLock;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The Mail API is fetched lazily and kept for the life of the proxy.
        /// </summary>
        public CMailApi Mail
        {
            get
            {
                CMailApi functionReturnValue = null;
                if (!f_cacheMail)
                {
                    m_cacheMail = inner.Mail;
                    f_cacheMail = true;
                }
                functionReturnValue = m_cacheMail;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The Mailbox API is read from inner only the first time.
        /// </summary>
        public CMailboxApi Mailbox
        {
            get
            {
                CMailboxApi functionReturnValue = null;
                if (!f_cacheMailbox)
                {
                    m_cacheMailbox = inner.Mailbox;
                    f_cacheMailbox = true;
                }
                functionReturnValue = m_cacheMailbox;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The Notifications API is cached after the first access; f_cacheNotifications records
        /// that the fetch happened.
        /// </summary>
        public CNotificationsApi Notifications
        {
            get
            {
                CNotificationsApi functionReturnValue = null;
                if (!f_cacheNotifications)
                {
                    m_cacheNotifications = inner.Notifications;
                    f_cacheNotifications = true;
                }
                functionReturnValue = m_cacheNotifications;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The Person API is taken once from inner.Person and then reused.
        /// </summary>
        public CPersonApi Person
        {
            get
            {
                CPersonApi functionReturnValue = null;
                if (!f_cachePerson)
                {
                    m_cachePerson = inner.Person;
                    f_cachePerson = true;
                }
                functionReturnValue = m_cachePerson;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The Priority API is fetched on first read and then held.
        /// </summary>
        public CPriorityApi Priority
        {
            get
            {
                CPriorityApi functionReturnValue = null;
                if (!f_cachePriority)
                {
                    m_cachePriority = inner.Priority;
                    f_cachePriority = true;
                }
                functionReturnValue = m_cachePriority;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The Project API is cached, so inner.Project is called at most once per proxy.
        /// </summary>
        public CProjectApi Project
        {
            get
            {
                CProjectApi functionReturnValue = null;
                if (!f_cacheProject)
                {
                    m_cacheProject = inner.Project;
                    f_cacheProject = true;
                }
                functionReturnValue = m_cacheProject;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The Revision API is read from inner on first access and returned unchanged afterwards.
        /// </summary>
        public CRevisionApi Revision
        {
            get
            {
                CRevisionApi functionReturnValue = null;
                if (!f_cacheRevision)
                {
                    m_cacheRevision = inner.Revision;
                    f_cacheRevision = true;
                }
                functionReturnValue = m_cacheRevision;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The Security API is taken from inner once; every later caller gets the same instance.
        /// </summary>
        public CSecurityApi Security
        {
            get
            {
                CSecurityApi functionReturnValue = null;
                if (!f_cacheSecurity)
                {
                    m_cacheSecurity = inner.Security;
                    f_cacheSecurity = true;
                }
                functionReturnValue = m_cacheSecurity;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The SourceControl API is fetched lazily and cached in m_cacheSourceControl.
        /// </summary>
        public CSourceControlApi SourceControl
        {
            get
            {
                CSourceControlApi functionReturnValue = null;
                if (!f_cacheSourceControl)
                {
                    m_cacheSourceControl = inner.SourceControl;
                    f_cacheSourceControl = true;
                }
                functionReturnValue = m_cacheSourceControl;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The Status API is copied from inner on first read.
        /// </summary>
        public CStatusApi Status
        {
            get
            {
                CStatusApi functionReturnValue = null;
                if (!f_cacheStatus)
                {
                    m_cacheStatus = inner.Status;
                    f_cacheStatus = true;
                }
                functionReturnValue = m_cacheStatus;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The Template API is read once from inner.Template and then reused.
        /// </summary>
        public CTemplateApi Template
        {
            get
            {
                CTemplateApi functionReturnValue = null;
                if (!f_cacheTemplate)
                {
                    m_cacheTemplate = inner.Template;
                    f_cacheTemplate = true;
                }
                functionReturnValue = m_cacheTemplate;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The TimeInterval API is cached after the first access.
        /// </summary>
        public CTimeIntervalApi TimeInterval
        {
            get
            {
                CTimeIntervalApi functionReturnValue = null;
                if (!f_cacheTimeInterval)
                {
                    m_cacheTimeInterval = inner.TimeInterval;
                    f_cacheTimeInterval = true;
                }
                functionReturnValue = m_cacheTimeInterval;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// Returns the CTimeZoneApi from inner, cached; its conversions and formatting call
        /// __Global.__Current on each call, so caching the wrapper does not freeze their results.
        /// </summary>
        public CTimeZoneApi TimeZone
        {
            get
            {
                CTimeZoneApi functionReturnValue = null;
                if (!f_cacheTimeZone)
                {
                    m_cacheTimeZone = inner.TimeZone;
                    f_cacheTimeZone = true;
                }
                functionReturnValue = m_cacheTimeZone;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The UI API is fetched on first read and kept.
        /// </summary>
        public CUIApi UI
        {
            get
            {
                CUIApi functionReturnValue = null;
                if (!f_cacheUI)
                {
                    m_cacheUI = inner.UI;
                    f_cacheUI = true;
                }
                functionReturnValue = m_cacheUI;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The Util API is taken from inner once and then served from the cache.
        /// </summary>
        public CUtilApi Util
        {
            get
            {
                CUtilApi functionReturnValue = null;
                if (!f_cacheUtil)
                {
                    m_cacheUtil = inner.Util;
                    f_cacheUtil = true;
                }
                functionReturnValue = m_cacheUtil;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The Url API is read lazily, with one inner.Url call per proxy.
        /// </summary>
        public CUrlApi Url
        {
            get
            {
                CUrlApi functionReturnValue = null;
                if (!f_cacheUrl)
                {
                    m_cacheUrl = inner.Url;
                    f_cacheUrl = true;
                }
                functionReturnValue = m_cacheUrl;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The Wiki API is cached after the first read of inner.Wiki.
        /// </summary>
        public CWikiApi Wiki
        {
            get
            {
                CWikiApi functionReturnValue = null;
                if (!f_cacheWiki)
                {
                    m_cacheWiki = inner.Wiki;
                    f_cacheWiki = true;
                }
                functionReturnValue = m_cacheWiki;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The WikiPage API is fetched on first access; later reads return m_cacheWikiPage.
        /// </summary>
        public CWikiPageApi WikiPage
        {
            get
            {
                CWikiPageApi functionReturnValue = null;
                if (!f_cacheWikiPage)
                {
                    m_cacheWikiPage = inner.WikiPage;
                    f_cacheWikiPage = true;
                }
                functionReturnValue = m_cacheWikiPage;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The Workflow API is read from inner once and reused.
        /// </summary>
        public CWorkflowApi Workflow
        {
            get
            {
                CWorkflowApi functionReturnValue = null;
                if (!f_cacheWorkflow)
                {
                    m_cacheWorkflow = inner.Workflow;
                    f_cacheWorkflow = true;
                }
                functionReturnValue = m_cacheWorkflow;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The SiteConfiguration API is cached in the same way, so the object from the first read
        /// is the one kept.
        /// </summary>
        public CSiteConfigurationApi SiteConfiguration
        {
            get
            {
                CSiteConfigurationApi functionReturnValue = null;
                if (!f_cacheSiteConfiguration)
                {
                    m_cacheSiteConfiguration = inner.SiteConfiguration;
                    f_cacheSiteConfiguration = true;
                }
                functionReturnValue = m_cacheSiteConfiguration;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// The Repository API is taken from inner on first use and then held.
        /// </summary>
        public CRepositoryApi Repository
        {
            get
            {
                CRepositoryApi functionReturnValue = null;
                if (!f_cacheRepository)
                {
                    m_cacheRepository = inner.Repository;
                    f_cacheRepository = true;
                }
                functionReturnValue = m_cacheRepository;
                return functionReturnValue;
            }
        }
        /// <summary>
        /// Puts the cached PluginPrefix in front of s, reading the prefix from inner on first use.
        /// For example, prefix "P" and s "Key" give "PKey"; no separator is added.
        /// </summary>
        public string AddPluginPrefix(string s)
        {
            return PluginPrefix + s;
        }
        private void InitFields()
        {
        }
        /// <summary>
        /// Not cached: each call goes straight to inner.Log.
        /// </summary>
        public void Log(string s)
        {
            inner.Log(s);
        }
        /// <summary>
        /// Asks inner for the prefix of the given plugin id on every call, unlike PluginPrefix,
        /// which is read once for this proxy.
        /// </summary>
        public string GetPluginPrefix(string sPluginId)
        {
            string functionReturnValue = null;
            ObdaLor.DrataRa.Api.CPluginApi tempLocal_inner = inner;
            string s = tempLocal_inner.GetPluginPrefix(sPluginId);
            functionReturnValue = s;
            return functionReturnValue;
        }
    }
}
