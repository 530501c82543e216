namespace ObdaLor.DrataRa.Api {
	using System;
	using System.Web;
	using System.Runtime.InteropServices;
	using System.Data.Common;
	using System.IO;
	
	using Wasabi.Runtime;
	using Wasabi;

	/// <summary>
	///  CPluginApi is the root object for the plugin API.
	/// </summary>
	[CodeGeneratorAttribute("apigetsubapi", "Ajax,AllPlugins,Area,Attachment,Authentication,Bug,BugEvent,Category,Database,Diff,DiscussTopic,Drawing,EBS,File,Filter,FixFor,Grid,Lock,Mail,Mailbox,Notifications,Person,Priority,Project,Revision,Security,SourceControl,Status,Template,TimeInterval,TimeZone,UI,Util,Url,Wiki,WikiPage,Workflow,SiteConfiguration,Repository")]
	[CodeGeneratorAttribute("pluginapi")]
	internal class CPluginApi : CMarshalByRefObject {

		private CPluginRequest __Request_pluginRequest;
		private bool __Request_pluginRequest_inited;
		private ObdaLor.DrataRa.Plugins.CPluginRequest __Request_pluginRequestProxy;
		private bool __Request_pluginRequestProxy_inited;
		private CPluginResponse __Response_pluginResponse;
		private bool __Response_pluginResponse_inited;
		private ObdaLor.DrataRa.Plugins.CPluginResponse __Response_pluginResponseProxy;
		private bool __Response_pluginResponseProxy_inited;
		private int ixPlugin;
		private CPlugin plugin;
		private ObdaLor.DrataRa.Plugins.Api.CAjaxApi __Ajax_singleton;
		private bool __Ajax_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CAllPluginsApi __AllPlugins_singleton;
		private bool __AllPlugins_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CAreaApi __Area_singleton;
		private bool __Area_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CAttachmentApi __Attachment_singleton;
		private bool __Attachment_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CAuthenticationApi __Authentication_singleton;
		private bool __Authentication_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CBugApi __Bug_singleton;
		private bool __Bug_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CBugEventApi __BugEvent_singleton;
		private bool __BugEvent_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CCategoryApi __Category_singleton;
		private bool __Category_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CDatabaseApi __Database_singleton;
		private bool __Database_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CDiffApi __Diff_singleton;
		private bool __Diff_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CDiscussTopicApi __DiscussTopic_singleton;
		private bool __DiscussTopic_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CDrawingApi __Drawing_singleton;
		private bool __Drawing_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CEBSApi __EBS_singleton;
		private bool __EBS_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CFileApi __File_singleton;
		private bool __File_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CFilterApi __Filter_singleton;
		private bool __Filter_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CFixForApi __FixFor_singleton;
		private bool __FixFor_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CGridApi __Grid_singleton;
		private bool __Grid_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CLockApi __Lock_singleton;
		private bool __Lock_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CMailApi __Mail_singleton;
		private bool __Mail_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CMailboxApi __Mailbox_singleton;
		private bool __Mailbox_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CNotificationsApi __Notifications_singleton;
		private bool __Notifications_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CPersonApi __Person_singleton;
		private bool __Person_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CPriorityApi __Priority_singleton;
		private bool __Priority_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CProjectApi __Project_singleton;
		private bool __Project_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CRevisionApi __Revision_singleton;
		private bool __Revision_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CSecurityApi __Security_singleton;
		private bool __Security_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CSourceControlApi __SourceControl_singleton;
		private bool __SourceControl_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CStatusApi __Status_singleton;
		private bool __Status_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CTemplateApi __Template_singleton;
		private bool __Template_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CTimeIntervalApi __TimeInterval_singleton;
		private bool __TimeInterval_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CTimeZoneApi __TimeZone_singleton;
		private bool __TimeZone_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CUIApi __UI_singleton;
		private bool __UI_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CUtilApi __Util_singleton;
		private bool __Util_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CUrlApi __Url_singleton;
		private bool __Url_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CWikiApi __Wiki_singleton;
		private bool __Wiki_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CWikiPageApi __WikiPage_singleton;
		private bool __WikiPage_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CWorkflowApi __Workflow_singleton;
		private bool __Workflow_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CSiteConfigurationApi __SiteConfiguration_singleton;
		private bool __SiteConfiguration_singleton_inited;
		private ObdaLor.DrataRa.Plugins.Api.CRepositoryApi __Repository_singleton;
		private bool __Repository_singleton_inited;

		internal CPluginApi() {
			ixPlugin = -1;
			plugin = null;
		}

		internal CPluginApi(int ixPlugin, [Optional] CPlugin plugin) {
			if (null == plugin) {
				plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
			}
			this.ixPlugin = ixPlugin;
			this.plugin = plugin;
		}

		/// <summary>
		/// The plugin's Request object. Contains query and form data.
		/// </summary>
		public ObdaLor.DrataRa.Plugins.CPluginRequest Request {
			get {
				ObdaLor.DrataRa.Plugins.CPluginRequest result = null;
				__Global.__Current.RestoreContext();
				if (!__Request_pluginRequest_inited) {
					__Request_pluginRequest = new CPluginRequest(ixPlugin);
					__Request_pluginRequest_inited = true;
				}
				if (!__Request_pluginRequestProxy_inited) {
					__Request_pluginRequestProxy = new ObdaLor.DrataRa.Plugins.CPluginRequest(__Request_pluginRequest);
					__Request_pluginRequestProxy_inited = true;
				}
				result = __Request_pluginRequestProxy;
				return result;
			}
		}

		/// <summary>
		/// The plugin's Response object. Used for writing output, setting 
		/// content-type, cookies, and redirects.
		/// </summary>
		public ObdaLor.DrataRa.Plugins.CPluginResponse Response {
			get {
				ObdaLor.DrataRa.Plugins.CPluginResponse result = null;
				__Global.__Current.RestoreContext();
				if (!__Response_pluginResponse_inited) {
					__Response_pluginResponse = new CPluginResponse(ixPlugin);
					__Response_pluginResponse_inited = true;
				}
				if (!__Response_pluginResponseProxy_inited) {
					__Response_pluginResponseProxy = new ObdaLor.DrataRa.Plugins.CPluginResponse(__Response_pluginResponse);
					__Response_pluginResponseProxy_inited = true;
				}
				result = __Response_pluginResponseProxy;
				return result;
			}
		}

		/// <summary>
		/// Return the unique prefix for this plugin.
		/// </summary>
		public string PluginPrefix {
			get {
				return __Global.__Current.PluginPrefix(ixPlugin);
			}
		}

		/// <summary>
		/// <p>Ajax methods</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CAjaxApi Ajax {
			get {
				ObdaLor.DrataRa.Plugins.Api.CAjaxApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Ajax_singleton_inited) {
					__Ajax_singleton = new ObdaLor.DrataRa.Plugins.Api.CAjaxApi(ixPlugin);
					__Ajax_singleton_inited = true;
				}
				result = __Ajax_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Provides information regarding all plugins on the site</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CAllPluginsApi AllPlugins {
			get {
				ObdaLor.DrataRa.Plugins.Api.CAllPluginsApi result = null;
				__Global.__Current.RestoreContext();
				if (!__AllPlugins_singleton_inited) {
					__AllPlugins_singleton = new ObdaLor.DrataRa.Plugins.Api.CAllPluginsApi(ixPlugin);
					__AllPlugins_singleton_inited = true;
				}
				result = __AllPlugins_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Area methods</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CAreaApi Area {
			get {
				ObdaLor.DrataRa.Plugins.Api.CAreaApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Area_singleton_inited) {
					__Area_singleton = new ObdaLor.DrataRa.Plugins.Api.CAreaApi(ixPlugin);
					__Area_singleton_inited = true;
				}
				result = __Area_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Attachment methods</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CAttachmentApi Attachment {
			get {
				ObdaLor.DrataRa.Plugins.Api.CAttachmentApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Attachment_singleton_inited) {
					__Attachment_singleton = new ObdaLor.DrataRa.Plugins.Api.CAttachmentApi(ixPlugin);
					__Attachment_singleton_inited = true;
				}
				result = __Attachment_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Authentication methods</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CAuthenticationApi Authentication {
			get {
				ObdaLor.DrataRa.Plugins.Api.CAuthenticationApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Authentication_singleton_inited) {
					__Authentication_singleton = new ObdaLor.DrataRa.Plugins.Api.CAuthenticationApi(ixPlugin);
					__Authentication_singleton_inited = true;
				}
				result = __Authentication_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Bug queries and mutations</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CBugApi Bug {
			get {
				ObdaLor.DrataRa.Plugins.Api.CBugApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Bug_singleton_inited) {
					__Bug_singleton = new ObdaLor.DrataRa.Plugins.Api.CBugApi(ixPlugin);
					__Bug_singleton_inited = true;
				}
				result = __Bug_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>BugEvent query and mutation</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CBugEventApi BugEvent {
			get {
				ObdaLor.DrataRa.Plugins.Api.CBugEventApi result = null;
				__Global.__Current.RestoreContext();
				if (!__BugEvent_singleton_inited) {
					__BugEvent_singleton = new ObdaLor.DrataRa.Plugins.Api.CBugEventApi(ixPlugin);
					__BugEvent_singleton_inited = true;
				}
				result = __BugEvent_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Category queries</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CCategoryApi Category {
			get {
				ObdaLor.DrataRa.Plugins.Api.CCategoryApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Category_singleton_inited) {
					__Category_singleton = new ObdaLor.DrataRa.Plugins.Api.CCategoryApi(ixPlugin);
					__Category_singleton_inited = true;
				}
				result = __Category_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Database API</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CDatabaseApi Database {
			get {
				ObdaLor.DrataRa.Plugins.Api.CDatabaseApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Database_singleton_inited) {
					__Database_singleton = new ObdaLor.DrataRa.Plugins.Api.CDatabaseApi(ixPlugin);
					__Database_singleton_inited = true;
				}
				result = __Database_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Diff API</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CDiffApi Diff {
			get {
				ObdaLor.DrataRa.Plugins.Api.CDiffApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Diff_singleton_inited) {
					__Diff_singleton = new ObdaLor.DrataRa.Plugins.Api.CDiffApi(ixPlugin);
					__Diff_singleton_inited = true;
				}
				result = __Diff_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>DiscussTopic API</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CDiscussTopicApi DiscussTopic {
			get {
				ObdaLor.DrataRa.Plugins.Api.CDiscussTopicApi result = null;
				__Global.__Current.RestoreContext();
				if (!__DiscussTopic_singleton_inited) {
					__DiscussTopic_singleton = new ObdaLor.DrataRa.Plugins.Api.CDiscussTopicApi(ixPlugin);
					__DiscussTopic_singleton_inited = true;
				}
				result = __DiscussTopic_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Drawing API</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CDrawingApi Drawing {
			get {
				ObdaLor.DrataRa.Plugins.Api.CDrawingApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Drawing_singleton_inited) {
					__Drawing_singleton = new ObdaLor.DrataRa.Plugins.Api.CDrawingApi(ixPlugin);
					__Drawing_singleton_inited = true;
				}
				result = __Drawing_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>EBS API</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CEBSApi EBS {
			get {
				ObdaLor.DrataRa.Plugins.Api.CEBSApi result = null;
				__Global.__Current.RestoreContext();
				if (!__EBS_singleton_inited) {
					__EBS_singleton = new ObdaLor.DrataRa.Plugins.Api.CEBSApi(ixPlugin);
					__EBS_singleton_inited = true;
				}
				result = __EBS_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>File and Directory utilities</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CFileApi File {
			get {
				ObdaLor.DrataRa.Plugins.Api.CFileApi result = null;
				__Global.__Current.RestoreContext();
				if (!__File_singleton_inited) {
					__File_singleton = new ObdaLor.DrataRa.Plugins.Api.CFileApi(ixPlugin);
					__File_singleton_inited = true;
				}
				result = __File_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Filter API</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CFilterApi Filter {
			get {
				ObdaLor.DrataRa.Plugins.Api.CFilterApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Filter_singleton_inited) {
					__Filter_singleton = new ObdaLor.DrataRa.Plugins.Api.CFilterApi(ixPlugin);
					__Filter_singleton_inited = true;
				}
				result = __Filter_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Releases (FixFors) API</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CFixForApi FixFor {
			get {
				ObdaLor.DrataRa.Plugins.Api.CFixForApi result = null;
				__Global.__Current.RestoreContext();
				if (!__FixFor_singleton_inited) {
					__FixFor_singleton = new ObdaLor.DrataRa.Plugins.Api.CFixForApi(ixPlugin);
					__FixFor_singleton_inited = true;
				}
				result = __FixFor_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Grid API</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CGridApi Grid {
			get {
				ObdaLor.DrataRa.Plugins.Api.CGridApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Grid_singleton_inited) {
					__Grid_singleton = new ObdaLor.DrataRa.Plugins.Api.CGridApi(ixPlugin);
					__Grid_singleton_inited = true;
				}
				result = __Grid_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Lock API</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CLockApi Lock {
			get {
				ObdaLor.DrataRa.Plugins.Api.CLockApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Lock_singleton_inited) {
					__Lock_singleton = new ObdaLor.DrataRa.Plugins.Api.CLockApi(ixPlugin);
					__Lock_singleton_inited = true;
				}
				result = __Lock_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Mail API</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CMailApi Mail {
			get {
				ObdaLor.DrataRa.Plugins.Api.CMailApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Mail_singleton_inited) {
					__Mail_singleton = new ObdaLor.DrataRa.Plugins.Api.CMailApi(ixPlugin);
					__Mail_singleton_inited = true;
				}
				result = __Mail_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Mailbox API</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CMailboxApi Mailbox {
			get {
				ObdaLor.DrataRa.Plugins.Api.CMailboxApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Mailbox_singleton_inited) {
					__Mailbox_singleton = new ObdaLor.DrataRa.Plugins.Api.CMailboxApi(ixPlugin);
					__Mailbox_singleton_inited = true;
				}
				result = __Mailbox_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Notifications API</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CNotificationsApi Notifications {
			get {
				ObdaLor.DrataRa.Plugins.Api.CNotificationsApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Notifications_singleton_inited) {
					__Notifications_singleton = new ObdaLor.DrataRa.Plugins.Api.CNotificationsApi(ixPlugin);
					__Notifications_singleton_inited = true;
				}
				result = __Notifications_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Person methods</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CPersonApi Person {
			get {
				ObdaLor.DrataRa.Plugins.Api.CPersonApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Person_singleton_inited) {
					__Person_singleton = new ObdaLor.DrataRa.Plugins.Api.CPersonApi(ixPlugin);
					__Person_singleton_inited = true;
				}
				result = __Person_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Priority queries</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CPriorityApi Priority {
			get {
				ObdaLor.DrataRa.Plugins.Api.CPriorityApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Priority_singleton_inited) {
					__Priority_singleton = new ObdaLor.DrataRa.Plugins.Api.CPriorityApi(ixPlugin);
					__Priority_singleton_inited = true;
				}
				result = __Priority_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Project queries</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CProjectApi Project {
			get {
				ObdaLor.DrataRa.Plugins.Api.CProjectApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Project_singleton_inited) {
					__Project_singleton = new ObdaLor.DrataRa.Plugins.Api.CProjectApi(ixPlugin);
					__Project_singleton_inited = true;
				}
				result = __Project_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Source Control Revision Methods</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CRevisionApi Revision {
			get {
				ObdaLor.DrataRa.Plugins.Api.CRevisionApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Revision_singleton_inited) {
					__Revision_singleton = new ObdaLor.DrataRa.Plugins.Api.CRevisionApi(ixPlugin);
					__Revision_singleton_inited = true;
				}
				result = __Revision_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Security API</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CSecurityApi Security {
			get {
				ObdaLor.DrataRa.Plugins.Api.CSecurityApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Security_singleton_inited) {
					__Security_singleton = new ObdaLor.DrataRa.Plugins.Api.CSecurityApi(ixPlugin);
					__Security_singleton_inited = true;
				}
				result = __Security_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Source Control methods</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CSourceControlApi SourceControl {
			get {
				ObdaLor.DrataRa.Plugins.Api.CSourceControlApi result = null;
				__Global.__Current.RestoreContext();
				if (!__SourceControl_singleton_inited) {
					__SourceControl_singleton = new ObdaLor.DrataRa.Plugins.Api.CSourceControlApi(ixPlugin);
					__SourceControl_singleton_inited = true;
				}
				result = __SourceControl_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Bug status queries</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CStatusApi Status {
			get {
				ObdaLor.DrataRa.Plugins.Api.CStatusApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Status_singleton_inited) {
					__Status_singleton = new ObdaLor.DrataRa.Plugins.Api.CStatusApi(ixPlugin);
					__Status_singleton_inited = true;
				}
				result = __Status_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Template methods</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CTemplateApi Template {
			get {
				ObdaLor.DrataRa.Plugins.Api.CTemplateApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Template_singleton_inited) {
					__Template_singleton = new ObdaLor.DrataRa.Plugins.Api.CTemplateApi(ixPlugin);
					__Template_singleton_inited = true;
				}
				result = __Template_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Time Interval methods</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CTimeIntervalApi TimeInterval {
			get {
				ObdaLor.DrataRa.Plugins.Api.CTimeIntervalApi result = null;
				__Global.__Current.RestoreContext();
				if (!__TimeInterval_singleton_inited) {
					__TimeInterval_singleton = new ObdaLor.DrataRa.Plugins.Api.CTimeIntervalApi(ixPlugin);
					__TimeInterval_singleton_inited = true;
				}
				result = __TimeInterval_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Time Zone methods</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CTimeZoneApi TimeZone {
			get {
				ObdaLor.DrataRa.Plugins.Api.CTimeZoneApi result = null;
				__Global.__Current.RestoreContext();
				if (!__TimeZone_singleton_inited) {
					__TimeZone_singleton = new ObdaLor.DrataRa.Plugins.Api.CTimeZoneApi(ixPlugin);
					__TimeZone_singleton_inited = true;
				}
				result = __TimeZone_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>UI API</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CUIApi UI {
			get {
				ObdaLor.DrataRa.Plugins.Api.CUIApi result = null;
				__Global.__Current.RestoreContext();
				if (!__UI_singleton_inited) {
					__UI_singleton = new ObdaLor.DrataRa.Plugins.Api.CUIApi(ixPlugin);
					__UI_singleton_inited = true;
				}
				result = __UI_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Util methods</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CUtilApi Util {
			get {
				ObdaLor.DrataRa.Plugins.Api.CUtilApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Util_singleton_inited) {
					__Util_singleton = new ObdaLor.DrataRa.Plugins.Api.CUtilApi(ixPlugin);
					__Util_singleton_inited = true;
				}
				result = __Util_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>URL methods</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CUrlApi Url {
			get {
				ObdaLor.DrataRa.Plugins.Api.CUrlApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Url_singleton_inited) {
					__Url_singleton = new ObdaLor.DrataRa.Plugins.Api.CUrlApi(ixPlugin);
					__Url_singleton_inited = true;
				}
				result = __Url_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Wiki API</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CWikiApi Wiki {
			get {
				ObdaLor.DrataRa.Plugins.Api.CWikiApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Wiki_singleton_inited) {
					__Wiki_singleton = new ObdaLor.DrataRa.Plugins.Api.CWikiApi(ixPlugin);
					__Wiki_singleton_inited = true;
				}
				result = __Wiki_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>WikiPage API</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CWikiPageApi WikiPage {
			get {
				ObdaLor.DrataRa.Plugins.Api.CWikiPageApi result = null;
				__Global.__Current.RestoreContext();
				if (!__WikiPage_singleton_inited) {
					__WikiPage_singleton = new ObdaLor.DrataRa.Plugins.Api.CWikiPageApi(ixPlugin);
					__WikiPage_singleton_inited = true;
				}
				result = __WikiPage_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Workflow API</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CWorkflowApi Workflow {
			get {
				ObdaLor.DrataRa.Plugins.Api.CWorkflowApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Workflow_singleton_inited) {
					__Workflow_singleton = new ObdaLor.DrataRa.Plugins.Api.CWorkflowApi(ixPlugin);
					__Workflow_singleton_inited = true;
				}
				result = __Workflow_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Site Configuration API</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CSiteConfigurationApi SiteConfiguration {
			get {
				ObdaLor.DrataRa.Plugins.Api.CSiteConfigurationApi result = null;
				__Global.__Current.RestoreContext();
				if (!__SiteConfiguration_singleton_inited) {
					__SiteConfiguration_singleton = new ObdaLor.DrataRa.Plugins.Api.CSiteConfigurationApi(ixPlugin);
					__SiteConfiguration_singleton_inited = true;
				}
				result = __SiteConfiguration_singleton;
				return result;
			}
		}

		/// <summary>
		/// <p>Repository API</p>
		/// </summary>
		public ObdaLor.DrataRa.Plugins.Api.CRepositoryApi Repository {
			get {
				ObdaLor.DrataRa.Plugins.Api.CRepositoryApi result = null;
				__Global.__Current.RestoreContext();
				if (!__Repository_singleton_inited) {
					__Repository_singleton = new ObdaLor.DrataRa.Plugins.Api.CRepositoryApi(ixPlugin);
					__Repository_singleton_inited = true;
				}
				result = __Repository_singleton;
				return result;
			}
		}

		/// <summary>
		/// Log the given string to the plugin log.
		/// </summary>
		public void Log(string s) {
			__Global.__Current.Logger().LogIt(s, 20);
		}

		public string AddPluginPrefix(string s) {
			return (PluginPrefix + s);
		}

		public string AddPluginPrefix(string sPluginId, string s) {
			string result = null;
			string result__3 = null;
			result = GetPluginPrefix(sPluginId);
			if (result != null) {
				result__3 = (result + s);
			} else {
				result__3 = null;
			}
			return result__3;
		}

		public string GetPluginPrefix(string sPluginId) {
			CPlugin o = null;
			string result = null;
			o = __Global.__Current.PluginCache().PluginById(sPluginId);
			if ((o != null)) {
				result = __Global.__Current.PluginPrefix(o.ixPlugin);
			}
			else result = null;
			return result;
		}
	}
} // ObdaLor.DrataRa.Api
