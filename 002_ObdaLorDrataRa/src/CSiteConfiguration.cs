/*
 * Holds the site-wide settings in one object and moves them between built-in defaults, the
 * registry, a legacy configure.asp file and the database settings table. Load runs LoadFromReg,
 * which applies SetDefaults and then overlays registry values. It then runs LoadFromDB, which
 * overlays rows read through CSetting, using the current field values as fallbacks, and ends by
 * snapshotting the public fields for QueryField. Commit writes a few machine-level values back to
 * the registry and the rest to the settings table in one batch, with plugin hooks before and
 * after. Connection-string helpers classify and take apart the connection string with fixed
 * regular expressions, and the locale and language lists are cached on first request.
 */
using ObdaLor.DrataRa.Plugins.Interfaces;
using ObdaLor.DrataRa.UI;
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Scripting;
namespace ObdaLor.DrataRa
{
	using DateTime = System.DateTime;
	/// <summary>
	/// Settings are plain fields that callers read and write directly. The Orig fields and
	/// fLoadedFromDB hold the state Commit compares against when it decides on extra work.
	/// </summary>
	internal class CSiteConfiguration : CMarshalByRefObject
	{
		/// <summary>
		/// The public fields are exactly the ones LoadQueryFields exposes to QueryField, so making
		/// a field public or internal changes what plugins can query.
		/// </summary>
		public string sLocale;
		public string sLanguage;
		public string sCasePrefix;
		public string sTimeZoneKey;
		public string sCustom1;
		public string sCustom2;
		public string sCustom1Help;
		public string sCustom2Help;
		public bool fCustom1Visible;
		public bool fCustom2Visible;
		public bool fCustom1Persist;
		public bool fCustom2Persist;
		public bool fRememberMeAllowed;
		public bool fLogOnTextBox;
		public bool fPasswordEnable;
		public int pctIndexThrottle;
		internal string sReplyEmail;
		internal string sForwardToFBSite;
		public bool fFBPasswordPolicy;
		internal string sSMTPServer;
		internal int nSMTPPort;
		internal bool fSMTPSSL;
		internal string sSMTPUser;
		internal string sSMTPPassword;
		internal string sCVSView;
		internal string sCVSDiff;
		internal bool fAnybodyCanCreateAccounts;
		internal bool fAnybodyCanCreateCommunityAccounts;
		internal bool fCheckForUpdates;
		internal bool fPluginFailsafe;
		internal int cbUploadMax;
		internal bool fDemo;
		internal string sLDAPCustomURL;
		internal string sLDAPCustomUserTemplate;
		internal string sLDAPCustomValidateFilter;
		internal string sLDAPCustomNameAttribute;
		internal string sLDAPCustomTelephoneAttribute;
		internal string sLDAPCustomEmailAttribute;
		internal string sLDAPCustomPasswordURL;
		internal bool fProduction;
		/// <summary>
		/// Its exact shape decides fAccess, fSQL and fODBC. It comes from the registry or
		/// configure.asp and is never read from the settings table.
		/// </summary>
		internal string sConnectionString;
		internal string sShopConnectionString;
		internal string sFBHostedConnectionStringNative;
		internal string sDatacenterLocationCode;
		internal bool fInitialConfigDone;
		/// <summary>
		/// Holds the key as last loaded or committed. Commit compares sTimeZoneKey against it to
		/// decide whether persons' default daily task dates must be updated.
		/// </summary>
		private string sTimeZoneKeyOrig;
		internal string sURL;
		internal string sURLPrefixEmail;
		internal string sSafeExtList;
		internal string sSiteSecret;
		internal string sSiteSecretOld;
		internal DateTime dtSiteSecretRotate;
		internal bool fProtectActions;
		internal string sRegistryVersion;
		/// <summary>
		/// The backfill positions start at -1 in SetDefaults, except ixRevisionStrengthBackfill,
		/// which starts at 0. LoadFromDB reads them and Commit writes them.
		/// </summary>
		internal int ixBugEmailBackfill;
		internal int ixBugTitleWordsBackfill;
		internal int ixWikiPageWikiTitleWordsBackfill;
		internal int ixRelBackfill;
		internal int ixRelBackfillStop;
		internal int ixBugEventAttachmentBackfill;
		internal int ixBugEventAttachmentBackfillStop;
		internal int ixBugEventLatestBackfill;
		internal int ixBugEventLatestBackfillStop;
		internal int ixLatestTextSummaryBackfill;
		internal int ixLatestTextSummaryBackfillStop;
		internal int ixResolvedByBackfill;
		internal int ixClosedByBackfill;
		internal int ixLastEditedByBackfill;
		internal int ixRevisionStrengthBackfill;
		internal int ixBugTZBackfill;
		internal int ixBugTZBackfillStop;
		internal int ixBugEventTZBackfill;
		internal int ixDiscussTopicTZBackfill;
		internal int ixDiscussTopicTZBackfillStop;
		internal int ixDiscussTopicIPBackfill;
		internal int ixDiscussTopicIPBackfillStop;
		internal int ixAttachmentReferenceBackfillNewestAttachmentReference;
		internal int ixAttachmentReferenceBackfillWikiPageLatest;
		internal int ixAttachmentReferenceBackfillWikiPageOld;
		internal int nAttachmentReferenceBackfillWikiPageOldRevision;
		internal bool fAttachmentReferenceBackfillDeletedOldWikiEntries;
		internal int ixWikiLandingPage;
		internal DateTime dtLastDailyTask;
		internal DateTime dtLastSnippetChange;
		internal DateTime dtLastScheduleMaint;
		internal DateTime dtLastHeartbeat;
		internal string sDatabaseDownMessage;
		internal string sCacheVersion;
		internal bool fTrialDB;
		internal bool fStoreIndexInDatabase;
		internal bool fCommunity;
		/// <summary>
		/// Holds the value of fCommunity at the last load or commit; Commit compares the two to
		/// detect community mode being switched off.
		/// </summary>
		internal bool fCommunityOrig;
		internal int nTZOffsetLast;
		internal int ixAttachmentLogo;
		internal int ixCategoryDefault;
		internal int iAuthType;
		internal string sLDAPServer;
		internal string sLDAPDC;
		internal bool fLDAPCanCreateAccounts;
		internal string sLDAPDomain;
		internal string sLDAPPasswordURL;
		internal bool fDebug;
		internal string sHeartbeatRemoteAddress;
		/// <summary>
		/// Records whether registry values have been moved into the settings table. LoadFromDB runs
		/// the migration while it is false, and Commit sets it once the registry cleanup has run.
		/// </summary>
		internal bool fRegistryCleanedFor40;
		internal int cMaxEmailToDelete;
		internal string sPluginModuleId;
		internal string sRedirectBase;
		internal bool fSecureCookies;
		/// <summary>
		/// Gate for Commit. SetDefaults sets it false, and LoadFromDB sets it true only when the
		/// settings table could be read.
		/// </summary>
		internal bool fAllowCommit;
		internal int ixDefaultTemplate;
		internal int cTemplateVersion;
		/// <summary>
		/// True only after LoadFromDB completes; it guards Commit's database-only group of
		/// settings.
		/// </summary>
		private bool fLoadedFromDB;
		internal int cMaxFailedTicketTries;
		internal int cMaxFailedLogons;
		internal int cMaxDailyEmailNotifications;
		/// <summary>
		/// Filled on demand by LoadLanguageCache. The locale arrays and the language arrays each
		/// form index-aligned name and code pairs.
		/// </summary>
		private string[] rgLocaleNameCache;
		private string[] rgLocaleCodeCache;
		private string[] rgLanguageNameCache;
		private string[] rgLanguageCodeCache;
		/// <summary>
		/// Maps lowercase public field names to values. LoadQueryFields fills it and QueryField
		/// reads it.
		/// </summary>
		[Wasabi.Runtime.ConvertToProperty]
		private Wasabi.Runtime.WasabiDictionary<object> m_dictQueryFields;
		/// <summary>
		/// Leaves the four caches null so the first list request builds them. The query-field map
		/// stays empty until LoadQueryFields runs, and settings keep their type defaults until
		/// SetDefaults or Load runs.
		/// </summary>
		public CSiteConfiguration()
		{
			this.rgLocaleNameCache = null;
			this.rgLocaleCodeCache = null;
			this.rgLanguageNameCache = null;
			this.rgLanguageCodeCache = null;
			this.m_dictQueryFields = new Wasabi.Runtime.WasabiDictionary<object>();
		}

		/// <summary>
		/// Derived from iAuthType on every read, so a change to iAuthType shows here immediately;
		/// IsLDAPAuthType does the classification.
		/// </summary>
		public bool fLDAP
		{
			get
			{
				return __Global.__Current.IsLDAPAuthType(this.iAuthType);
			}
		}

		/// <summary>
		/// Returns sURL unchanged. That value comes from the request URL prefix in SetDefaults or
		/// from the registry sURL entry.
		/// </summary>
		public string sUrlInternal
		{
			get
			{
				return this.sURL;
			}
		}

		/// <summary>
		/// LoadQueryFields replaces the whole map through this setter rather than clearing it, so a
		/// reference taken earlier keeps the old snapshot.
		/// </summary>
		internal Wasabi.Runtime.WasabiDictionary<object> dictQueryFields
		{
			get
			{
				return this.m_dictQueryFields;
			}
			set
			{
				this.m_dictQueryFields = value;
			}
		}

		/// <summary>
		/// Maps the two log-on flags to a code. fPasswordEnable with fLogOnTextBox gives 3, and
		/// fPasswordEnable alone gives 1. A disabled password gives 2 whatever fLogOnTextBox holds.
		/// Example: fLogOnTextBox false with fPasswordEnable true gives 1.
		/// </summary>
		internal int LogOnMethod()
		{
			int result = 0;
			if (this.fLogOnTextBox && this.fPasswordEnable)
			{
				result = 3;
			}
			else
			{
				if (this.fPasswordEnable)
				{
					result = 1;
				}
				else
				{
					result = 2;
				}
			}
			return result;
		}

		/// <summary>
		/// True only when the whole connection string is the Jet OLE DB provider followed by a
		/// single Data Source value with no semicolon, compared without regard to case. The same
		/// pattern is repeated in GetsAccessFile and must stay in step with it and with
		/// LetsAccessFile.
		/// </summary>
		internal bool fAccess()
		{
			RegExp re = null;
			bool result = default(bool);
			re = new RegExp(null);
			re.Pattern = "^Provider\\=Microsoft\\.Jet\\.OLEDB\\.4\\.0\\;Data Source\\=([^;]*)$";
			re.IgnoreCase = true;
			result = re.Test(this.sConnectionString);
			return result;
		}

		/// <summary>
		/// Matches only the exact four-part form that SetSQLServer writes, including that key order
		/// and the trailing semicolon. A string with extra keys, another order or no trailing
		/// semicolon counts as neither Access nor SQL. Example: "Server=db1;Initial
		/// Catalog=cases;Integrated Security=SSPI;MultipleActiveResultSets=true;" matches.
		/// </summary>
		internal bool fSQL()
		{
			RegExp re = null;
			bool result = default(bool);
			re = new RegExp(null);
			re.Pattern = "^Server\\=([^;]*)\\;Initial Catalog\\=([^;]*)\\;Integrated Security\\=SSPI\\;MultipleActiveResultSets\\=true\\;$";
			re.IgnoreCase = true;
			result = re.Test(this.sConnectionString);
			return result;
		}

		/// <summary>
		/// Anything that fits neither fixed pattern counts here. That includes the "undefined"
		/// starting value from SetDefaults and any hand-written connection string.
		/// </summary>
		internal bool fODBC()
		{
			return !this.fAccess() && !this.fSQL();
		}

		/// <summary>
		/// Returns an empty string unless fAccess holds. Otherwise it runs the pattern again and
		/// takes the first capture group of the first match, the Data Source value. Example: a
		/// string ending in "Data Source=cases.mdb" gives "cases.mdb".
		/// </summary>
		internal string GetsAccessFile()
		{
			RegExp re = null;
			Wasabi.Runtime.Match match = null;
			Wasabi.Runtime.MatchCollection theMatches = null;
			string result = null;
			if (!this.fAccess())
			{
				result = "";
			}
			else
			{
				re = new RegExp(null);
				re.Pattern = "^Provider\\=Microsoft\\.Jet\\.OLEDB\\.4\\.0\\;Data Source\\=([^;]*)$";
				re.IgnoreCase = true;
				theMatches = re.Execute(this.sConnectionString);
				// The fAccess check above guarantees that one match exists, so index 0 is present
				// here.
				match = __Global.__Current.GetMatchAt(0, theMatches);
				result = __Global.__Current.GetSubMatchAt(0, match);
			}
			return result;
		}

		/// <summary>
		/// Overwrites the whole connection string with the Jet form. If the path contains a
		/// semicolon, fAccess rejects the result and GetsAccessFile returns empty.
		/// </summary>
		internal void LetsAccessFile(string s)
		{
			this.sConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + s;
		}

		/// <summary>
		/// Empty unless fSQL holds; otherwise returns the first capture group, the Server value.
		/// The example string under fSQL gives "db1".
		/// </summary>
		internal string sSQLServer()
		{
			RegExp re = null;
			Wasabi.Runtime.Match match = null;
			Wasabi.Runtime.MatchCollection theMatches = null;
			string result = null;
			if (!this.fSQL())
			{
				result = "";
			}
			else
			{
				re = new RegExp(null);
				re.Pattern = "^Server\\=([^;]*)\\;Initial Catalog\\=([^;]*)\\;Integrated Security\\=SSPI\\;MultipleActiveResultSets\\=true\\;$";
				re.IgnoreCase = true;
				theMatches = re.Execute(this.sConnectionString);
				match = __Global.__Current.GetMatchAt(0, theMatches);
				result = __Global.__Current.GetSubMatchAt(0, match);
			}
			return result;
		}

		/// <summary>
		/// Same extraction as sSQLServer, but takes the second capture group, Initial Catalog. The
		/// example string under fSQL gives "cases".
		/// </summary>
		internal string sSQLDatabase()
		{
			RegExp re = null;
			Wasabi.Runtime.Match match = null;
			Wasabi.Runtime.MatchCollection theMatches = null;
			string result = null;
			if (!this.fSQL())
			{
				result = "";
			}
			else
			{
				re = new RegExp(null);
				re.Pattern = "^Server\\=([^;]*)\\;Initial Catalog\\=([^;]*)\\;Integrated Security\\=SSPI\\;MultipleActiveResultSets\\=true\\;$";
				re.IgnoreCase = true;
				theMatches = re.Execute(this.sConnectionString);
				match = __Global.__Current.GetMatchAt(0, theMatches);
				result = __Global.__Current.GetSubMatchAt(1, match);
			}
			return result;
		}

		/// <summary>
		/// Writes exactly the form fSQL tests for, so sSQLServer and sSQLDatabase read the two
		/// arguments back. A server or database name containing a semicolon breaks that round trip.
		/// </summary>
		internal void SetSQLServer(string sServer, string sDatabase)
		{
			this.sConnectionString = Wasabi.Runtime.Strings.FormatString("Server={0};Initial Catalog={1};Integrated Security=SSPI;MultipleActiveResultSets=true;", new object[]
			{
				sServer,
				sDatabase
			});
		}

		/// <summary>
		/// Puts every persisted setting back to its starting value. LoadFromReg calls it first, so
		/// earlier edits to this object's fields are lost on reload. Several values depend on the
		/// current request and clock rather than being constants.
		/// </summary>
		private void SetDefaults()
		{
			this.sReplyEmail = "support@example.com";
			this.sForwardToFBSite = "";
			this.nSMTPPort = 25;
			this.fSMTPSSL = false;
			this.sSMTPUser = "";
			this.sSMTPPassword = "";
			this.sCVSView = "default.asp?pg=pgInvalidSourceControl";
			this.sCVSDiff = "default.asp?pg=pgInvalidSourceControl";
			this.fPasswordEnable = true;
			this.fRememberMeAllowed = true;
			this.fCheckForUpdates = true;
			this.fPluginFailsafe = false;
			this.fAnybodyCanCreateAccounts = false;
			this.fAnybodyCanCreateCommunityAccounts = false;
			this.cbUploadMax = 1024000;
			this.fDemo = false;
			this.fProduction = false;
			this.sLocale = "*";
			this.sLanguage = "*";
			// This value matches neither connection pattern, so fODBC is true until a registry or
			// configure.asp value replaces it.
			this.sConnectionString = "undefined";
			this.sShopConnectionString = "fogshop";
			this.sFBHostedConnectionStringNative = "fbhosted";
			this.sDatacenterLocationCode = "";
			this.fInitialConfigDone = false;
			this.sCasePrefix = "";
			this.fLogOnTextBox = true;
			this.fCustom1Visible = false;
			this.fCustom2Visible = false;
			this.fCustom1Persist = true;
			this.fCustom2Persist = true;
			// Both URLs start from the prefix of the request being served when defaults are
			// applied. sURL may later come from the registry, and sURLPrefixEmail from the
			// registry migration or the database.
			this.sURL = __Global.__Current.GetURLPrefixRequest();
			this.sURLPrefixEmail = __Global.__Current.GetURLPrefixRequest();
			this.sSafeExtList = __Global.__Current.g_SAFE_FILE_TYPES;
			this.sSiteSecret = "";
			this.sSiteSecretOld = "";
			this.dtSiteSecretRotate = Dates.UTCNow();
			this.fProtectActions = true;
			this.ixBugEmailBackfill = -1;
			this.ixBugTitleWordsBackfill = -1;
			this.ixWikiPageWikiTitleWordsBackfill = -1;
			this.ixRelBackfill = -1;
			this.ixRelBackfillStop = -1;
			this.ixBugEventAttachmentBackfill = -1;
			this.ixBugEventAttachmentBackfillStop = -1;
			this.ixBugEventLatestBackfill = -1;
			this.ixBugEventLatestBackfillStop = -1;
			this.ixLatestTextSummaryBackfill = -1;
			this.ixLatestTextSummaryBackfillStop = -1;
			this.ixResolvedByBackfill = -1;
			this.ixClosedByBackfill = -1;
			this.ixLastEditedByBackfill = -1;
			this.ixBugTZBackfill = -1;
			this.ixBugTZBackfillStop = -1;
			this.ixBugEventTZBackfill = -1;
			this.ixDiscussTopicTZBackfill = -1;
			this.ixDiscussTopicTZBackfillStop = -1;
			this.ixDiscussTopicIPBackfill = -1;
			this.ixDiscussTopicIPBackfillStop = -1;
			this.ixAttachmentReferenceBackfillNewestAttachmentReference = -1;
			this.ixAttachmentReferenceBackfillWikiPageLatest = -1;
			this.ixAttachmentReferenceBackfillWikiPageOld = -1;
			this.nAttachmentReferenceBackfillWikiPageOldRevision = -1;
			this.fAttachmentReferenceBackfillDeletedOldWikiEntries = false;
			this.ixWikiLandingPage = -1;
			// The date fields start at different points: the daily task date from
			// GetSiteDailyTaskDate, schedule maintenance one hour before the current UTC time,
			// snippet change at the Unix epoch, and heartbeat at the runtime's invalid-date value.
			this.dtLastDailyTask = __Global.__Current.GetSiteDailyTaskDate();
			this.dtLastScheduleMaint = Dates.DateAdd("h", -1d, Dates.UTCNow());
			this.dtLastSnippetChange = Conversion.CDate("1970-01-01 00:00:00");
			this.dtLastHeartbeat = Information.vbInvalidDate;
			this.iAuthType = 0;
			this.fFBPasswordPolicy = false;
			this.sLDAPServer = "";
			this.sLDAPDomain = "";
			this.sLDAPDC = "";
			this.sLDAPPasswordURL = "";
			this.fLDAPCanCreateAccounts = false;
			this.sLDAPCustomURL = "";
			this.sLDAPCustomUserTemplate = "";
			this.sLDAPCustomValidateFilter = "";
			this.sLDAPCustomNameAttribute = "";
			this.sLDAPCustomTelephoneAttribute = "";
			this.sLDAPCustomEmailAttribute = "";
			this.sLDAPCustomPasswordURL = "";
			this.fDebug = false;
			this.sHeartbeatRemoteAddress = "";
			this.fRegistryCleanedFor40 = false;
			this.cMaxEmailToDelete = 200;
			this.sSMTPServer = "NONE";
			this.ixRevisionStrengthBackfill = 0;
			this.sCacheVersion = "0";
			this.fStoreIndexInDatabase = true;
			this.pctIndexThrottle = -1;
			this.fCommunity = true;
			// fCommunityOrig and sTimeZoneKeyOrig start equal to their live fields, so a Commit
			// with no edits sees neither a community switch-off nor a time zone change.
			this.fCommunityOrig = this.fCommunity;
			this.sTimeZoneKey = "*";
			this.sTimeZoneKeyOrig = "*";
			// Captures the server's offset when defaults are applied; LoadFromDB replaces it with
			// the stored nTZOffsetLast when one exists.
			this.nTZOffsetLast = __Global.__Current.GetServerTimeZoneOffset();
			this.ixAttachmentLogo = -1;
			this.ixCategoryDefault = 1;
			this.sPluginModuleId = null;
			this.sRedirectBase = "";
			this.fSecureCookies = false;
			this.ixDefaultTemplate = -1;
			this.cTemplateVersion = 0;
			this.fTrialDB = false;
			this.fAllowCommit = false;
			// Cleared here so that Commit skips its database-only group until LoadFromDB has run.
			this.fLoadedFromDB = false;
			this.cMaxFailedTicketTries = 100;
			this.cMaxFailedLogons = 100;
			this.cMaxDailyEmailNotifications = 2000;
		}

		/// <summary>
		/// Registry first, then database. LoadFromReg runs SetDefaults and takes sConnectionString
		/// from the registry or configure.asp, and LoadFromDB then reads the settings table with
		/// those values as fallbacks. Reversing the order would let SetDefaults wipe the database
		/// values.
		/// </summary>
		internal void Load()
		{
			this.LoadFromReg();
			this.LoadFromDB();
		}

		/// <summary>
		/// Overlays the settings table onto the current fields. Each read passes the field's
		/// present value as the default, so a missing row keeps the registry or SetDefaults value.
		/// The method also decides fAllowCommit and runs the one-time registry migration. It ends
		/// by marking the object as database-loaded and snapshotting the public fields.
		/// </summary>
		internal void LoadFromDB()
		{
			Error err = new Error();
			CSetting set = null;
			bool lAuthType = default(bool);
			set = new CSetting();
			// Errors in the block below are captured into err instead of propagating, so a failing
			// read of fRegistryCleanedFor40 does not abort loading.
			err.Resume = true;
			try
			{
				this.fRegistryCleanedFor40 = set.ReadBoolRaiseError("fRegistryCleanedFor40");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				// Commits are enabled only when the fRegistryCleanedFor40 read succeeded. Example:
				// if the settings table cannot be read, the flag read raises and leaves a nonzero
				// err.Number, fAllowCommit becomes false, and every later Commit returns without
				// writing.
				if (err.Number != 0)
				{
					try
					{
						this.fAllowCommit = false;
					}
					catch (System.Exception e)
					{
						err.LoadFromException(e);
					}
				}
				else
				{
					try
					{
						this.fAllowCommit = true;
					}
					catch (System.Exception e)
					{
						err.LoadFromException(e);
					}
				}
			}
			catch (System.Exception e)
			{
				err.Resume = true;
				if (err.Resume)
				{
					err.LoadFromException(e);
				}
				else
				{
					throw;
				}
			}
			finally
			{
				// The reads after this block are not wrapped, so their exceptions reach the
				// caller.
				err.Resume = false;
				err.Clear();
			}
			// When the flag is false or unreadable, settings still held in the registry are copied
			// onto the fields, and Commit writes them to the settings table before the reads
			// below. If fAllowCommit was left false, Commit does nothing here. Because
			// fLoadedFromDB is still false at this point, Commit also skips its database-only
			// group.
			if (!this.fRegistryCleanedFor40)
			{
				this.LoadOldSettingsFromReg();
				this.Commit();
			}
			this.fAnybodyCanCreateAccounts = set.ReadBoolDef("fAnybodyCanCreateAccounts", __Global.__Current.SFromBool(this.fAnybodyCanCreateAccounts));
			this.fAnybodyCanCreateCommunityAccounts = set.ReadBoolDef("fAnybodyCanCreateCommunityAccounts", __Global.__Current.SFromBool(this.fAnybodyCanCreateCommunityAccounts));
			this.fCheckForUpdates = set.ReadBoolDef("fCheckForUpdates", __Global.__Current.SFromBool(this.fCheckForUpdates));
			this.fPluginFailsafe = set.ReadBoolDef("fPluginFailsafe", __Global.__Current.SFromBool(this.fPluginFailsafe));
			this.fInitialConfigDone = set.ReadBoolDef("fInitialConfigDone", __Global.__Current.SFromBool(this.fInitialConfigDone));
			this.fLDAPCanCreateAccounts = set.ReadBoolDef("fLDAPCanCreateAccounts", __Global.__Current.SFromBool(this.fLDAPCanCreateAccounts));
			// One-time fold of the separate custom-LDAP flag into fLDAPCanCreateAccounts. When the
			// old key reads true, the combined flag is set and both keys are rewritten in one
			// batch. The old key is reset to false so this branch does not fire again.
			lAuthType = set.ReadBoolDef("fLDAPCustomCanCreateAccounts", Conversion.CStr(false));
			if (lAuthType)
			{
				this.fLDAPCanCreateAccounts = true;
				set.AddWriteToBatch("fLDAPCanCreateAccounts", __Global.__Current.SFromBool(this.fLDAPCanCreateAccounts));
				set.AddWriteToBatch("fLDAPCustomCanCreateAccounts", __Global.__Current.SFromBool(false));
				set.BatchExecute(new CacheClear?(CacheClear.None));
			}
			this.fLogOnTextBox = set.ReadBoolDef("fLogOnTextBox", __Global.__Current.SFromBool(this.fLogOnTextBox));
			this.fPasswordEnable = set.ReadBoolDef("fPasswordEnable", __Global.__Current.SFromBool(this.fPasswordEnable));
			this.fRememberMeAllowed = set.ReadBoolDef("fRememberMeAllowed", __Global.__Current.SFromBool(this.fRememberMeAllowed));
			this.fCustom1Persist = set.ReadBoolDef("fCustom1Persist", __Global.__Current.SFromBool(this.fCustom1Persist));
			this.fCustom2Persist = set.ReadBoolDef("fCustom2Persist", __Global.__Current.SFromBool(this.fCustom2Persist));
			this.fCustom1Visible = set.ReadBoolDef("fCustom1Visible", __Global.__Current.SFromBool(this.fCustom1Visible));
			this.fCustom2Visible = set.ReadBoolDef("fCustom2Visible", __Global.__Current.SFromBool(this.fCustom2Visible));
			// sTimeZoneKeyOrig records the loaded key so Commit can tell whether the time zone
			// changed afterwards.
			this.sTimeZoneKey = set.ReadDef("sTimeZoneKey", this.sTimeZoneKey);
			this.sTimeZoneKeyOrig = this.sTimeZoneKey;
			this.sCustom1 = set.ReadDef("sCustom1", this.sCustom1);
			this.sCustom2 = set.ReadDef("sCustom2", this.sCustom2);
			this.sCustom1Help = set.ReadDef("sCustom1Help", this.sCustom1Help);
			this.sCustom2Help = set.ReadDef("sCustom2Help", this.sCustom2Help);
			this.sLDAPServer = set.ReadDef("sLDAPServer", this.sLDAPServer);
			this.sLDAPDomain = set.ReadDef("sLDAPDomain", this.sLDAPDomain);
			this.sLDAPDC = set.ReadDef("sLDAPDC", this.sLDAPDC);
			this.sLDAPPasswordURL = set.ReadDef("sLDAPPasswordURL", this.sLDAPPasswordURL);
			this.sLDAPCustomURL = set.ReadDef("sLDAPCustomURL", this.sLDAPCustomURL);
			this.sLDAPCustomUserTemplate = set.ReadDef("sLDAPCustomUserTemplate", this.sLDAPCustomUserTemplate);
			this.sLDAPCustomValidateFilter = set.ReadDef("sLDAPCustomValidateFilter", this.sLDAPCustomValidateFilter);
			this.sLDAPCustomNameAttribute = set.ReadDef("sLDAPCustomNameAttribute", this.sLDAPCustomNameAttribute);
			this.sLDAPCustomTelephoneAttribute = set.ReadDef("sLDAPCustomTelephoneAttribute", this.sLDAPCustomTelephoneAttribute);
			this.sLDAPCustomEmailAttribute = set.ReadDef("sLDAPCustomEmailAttribute", this.sLDAPCustomEmailAttribute);
			this.sLDAPCustomPasswordURL = set.ReadDef("sLDAPCustomPasswordUrl", this.sLDAPCustomPasswordURL);
			this.cbUploadMax = set.ReadIntDef("cbUploadMax", this.cbUploadMax);
			this.iAuthType = set.ReadIntDef("iAuthType", this.iAuthType);
			this.fFBPasswordPolicy = set.ReadBoolDef("fFBPasswordPolicy", Conversion.CStr(this.fFBPasswordPolicy));
			this.sCVSDiff = set.ReadDef("sCVSDiff", this.sCVSDiff);
			this.sCVSView = set.ReadDef("sCVSView", this.sCVSView);
			this.sLocale = set.ReadDef("sLocale", this.sLocale);
			// sLanguage comes from the settings table only in demo mode; otherwise the registry
			// value from LoadFromReg stands. Commit mirrors this by writing sLanguage to the
			// registry outside demo mode and to the table in demo mode.
			if (this.fDemo)
			{
				this.sLanguage = set.ReadDef("sLanguage", this.sLanguage);
			}
			this.sURLPrefixEmail = set.ReadDef("sURLPrefixEmail", this.sURLPrefixEmail);
			this.sSafeExtList = set.ReadDef("sSafeExtList", this.sSafeExtList);
			this.sSiteSecret = set.ReadDef("sSiteSecret", this.sSiteSecret);
			this.sSiteSecretOld = set.ReadDef("sSiteSecretOld", this.sSiteSecretOld);
			this.dtSiteSecretRotate = set.ReadDateDef("dtSiteSecretRotate", this.dtSiteSecretRotate);
			this.fProtectActions = set.ReadBoolDef("fProtectActions", Conversion.CStr(this.fProtectActions));
			this.sSMTPPassword = set.ReadDef("sSMTPPassword", this.sSMTPPassword);
			this.sSMTPServer = set.ReadDef("sSMTPServer", this.sSMTPServer);
			this.nSMTPPort = set.ReadIntDef("nSMTPPort", this.nSMTPPort);
			this.fSMTPSSL = set.ReadBoolDef("fSMTPSSL", Conversion.CStr(this.fSMTPSSL));
			this.sSMTPUser = set.ReadDef("sSMTPUser", this.sSMTPUser);
			this.ixBugEmailBackfill = set.ReadIntDef("ixBugEmailBackfill", this.ixBugEmailBackfill);
			this.ixBugTitleWordsBackfill = set.ReadIntDef("ixBugTitleWordsBackfill", this.ixBugTitleWordsBackfill);
			this.ixWikiPageWikiTitleWordsBackfill = set.ReadIntDef("ixWikiPageWikiTitleWordsBackfill", this.ixWikiPageWikiTitleWordsBackfill);
			this.ixRelBackfill = set.ReadIntDef("ixRelBackfill", this.ixRelBackfill);
			this.ixRelBackfillStop = set.ReadIntDef("ixRelBackfillStop", this.ixRelBackfillStop);
			this.ixBugEventLatestBackfill = set.ReadIntDef("ixBugEventLatestBackfill", this.ixBugEventLatestBackfill);
			this.ixBugEventLatestBackfillStop = set.ReadIntDef("ixBugEventLatestBackfillStop", this.ixBugEventLatestBackfillStop);
			this.ixBugEventAttachmentBackfill = set.ReadIntDef("ixBugEventAttachmentBackfill", this.ixBugEventAttachmentBackfill);
			this.ixBugEventAttachmentBackfillStop = set.ReadIntDef("ixBugEventAttachmentBackfillStop", this.ixBugEventAttachmentBackfillStop);
			this.ixLatestTextSummaryBackfill = set.ReadIntDef("ixLatestTextSummaryBackfill", this.ixLatestTextSummaryBackfill);
			this.ixLatestTextSummaryBackfillStop = set.ReadIntDef("ixLatestTextSummaryBackfillStop", this.ixLatestTextSummaryBackfillStop);
			this.ixResolvedByBackfill = set.ReadIntDef("ixResolvedByBackfill", this.ixResolvedByBackfill);
			this.ixClosedByBackfill = set.ReadIntDef("ixClosedByBackfill", this.ixClosedByBackfill);
			this.ixLastEditedByBackfill = set.ReadIntDef("ixLastEditedByBackfill", this.ixLastEditedByBackfill);
			this.ixRevisionStrengthBackfill = set.ReadIntDef("ixRevisionStrengthBackfill", this.ixRevisionStrengthBackfill);
			this.ixBugTZBackfill = set.ReadIntDef("ixBugTZBackfill", this.ixBugTZBackfill);
			this.ixBugTZBackfillStop = set.ReadIntDef("ixBugTZBackfillStop", this.ixBugTZBackfillStop);
			this.ixBugEventTZBackfill = set.ReadIntDef("ixBugEventTZBackfill", this.ixBugEventTZBackfill);
			this.ixDiscussTopicTZBackfill = set.ReadIntDef("ixDiscussTopicTZBackfill", this.ixDiscussTopicTZBackfill);
			this.ixDiscussTopicTZBackfillStop = set.ReadIntDef("ixDiscussTopicTZBackfillStop", this.ixDiscussTopicTZBackfillStop);
			this.ixDiscussTopicIPBackfill = set.ReadIntDef("ixDiscussTopicIPBackfill", this.ixDiscussTopicIPBackfill);
			this.ixDiscussTopicIPBackfillStop = set.ReadIntDef("ixDiscussTopicIPBackfillStop", this.ixDiscussTopicIPBackfillStop);
			this.ixAttachmentReferenceBackfillNewestAttachmentReference = set.ReadIntDef("ixAttachmentReferenceBackfillNewestAttachmentReference", this.ixAttachmentReferenceBackfillNewestAttachmentReference);
			this.ixAttachmentReferenceBackfillWikiPageLatest = set.ReadIntDef("ixAttachmentReferenceBackfillWikiPageLatest", this.ixAttachmentReferenceBackfillWikiPageLatest);
			this.ixAttachmentReferenceBackfillWikiPageOld = set.ReadIntDef("ixAttachmentReferenceBackfillWikiPageOld", this.ixAttachmentReferenceBackfillWikiPageOld);
			this.nAttachmentReferenceBackfillWikiPageOldRevision = set.ReadIntDef("nAttachmentReferenceBackfillWikiPageOldRevision", this.nAttachmentReferenceBackfillWikiPageOldRevision);
			this.fAttachmentReferenceBackfillDeletedOldWikiEntries = set.ReadBoolDef("fAttachmentReferenceBackfillDeletedOldWikiEntries", Conversion.CStr(this.fAttachmentReferenceBackfillDeletedOldWikiEntries));
			this.ixWikiLandingPage = set.ReadIntDef("ixWikiLandingPage", this.ixWikiLandingPage);
			this.cMaxEmailToDelete = set.ReadIntDef("cMaxEmailToDelete", this.cMaxEmailToDelete);
			this.sReplyEmail = set.ReadDef("sReplyEmail", this.sReplyEmail);
			this.sForwardToFBSite = set.ReadDef("sForwardToFBSite", this.sForwardToFBSite);
			this.dtLastSnippetChange = set.ReadDateDef("dtLastSnippetChange", this.dtLastSnippetChange);
			this.dtLastScheduleMaint = set.ReadDateDef("dtLastScheduleMaint", this.dtLastScheduleMaint);
			// Unlike its neighbours, the fallback here is a fresh GetSiteDailyTaskDate rather than
			// the current field value.
			this.dtLastDailyTask = set.ReadDateDef("dtLastDailyTask", __Global.__Current.GetSiteDailyTaskDate());
			this.dtLastHeartbeat = set.ReadDateDef("dtLastHeartbeat", this.dtLastHeartbeat);
			this.sCacheVersion = set.ReadDef("sCacheVersion", this.sCacheVersion);
			this.nTZOffsetLast = set.ReadIntDef("nTZOffsetLast", this.nTZOffsetLast);
			this.ixAttachmentLogo = set.ReadIntDef("ixAttachmentLogo", this.ixAttachmentLogo);
			this.ixCategoryDefault = set.ReadIntDef("ixCategoryDefault", this.ixCategoryDefault);
			this.sCasePrefix = set.ReadDef("sCasePrefix", this.sCasePrefix);
			this.sPluginModuleId = set.ReadDef("sPluginModuleId", this.sPluginModuleId);
			this.sRedirectBase = set.ReadDef("sRedirectBase", this.sRedirectBase);
			this.pctIndexThrottle = set.ReadIntDef("pctIndexThrottle", this.pctIndexThrottle);
			this.ixDefaultTemplate = set.ReadIntDef("ixDefaultTemplate", this.ixDefaultTemplate);
			this.cTemplateVersion = set.ReadIntDef("cTemplateVersion", this.cTemplateVersion);
			// Community mode needs both a community licence and the stored flag. Without the
			// licence it is false whatever the table holds, and fCommunityOrig records the result
			// so Commit can spot a switch-off.
			this.fCommunity = (__Global.__Current.IsCommunityLicensed() && set.ReadBoolDef("fCommunity", __Global.__Current.SFromBool(this.fCommunity)));
			this.fCommunityOrig = this.fCommunity;
			this.fTrialDB = set.ReadBoolDef("fTrialDB", Conversion.CStr(this.fTrialDB));
			this.cMaxFailedTicketTries = set.ReadIntDef("cMaxFailedTicketTries", this.cMaxFailedTicketTries);
			this.cMaxFailedLogons = set.ReadIntDef("cMaxFailedLogons", this.cMaxFailedLogons);
			this.cMaxDailyEmailNotifications = set.ReadIntDef("cMaxDailyEmailNotifications", this.cMaxDailyEmailNotifications);
			// Set before LoadQueryFields so that later Commits include the database-only group of
			// settings.
			this.fLoadedFromDB = true;
			// The query-field snapshot reflects the values as loaded here; fields changed later do
			// not show through QueryField until this runs again.
			this.LoadQueryFields();
		}

		/// <summary>
		/// Resets every field with SetDefaults, then reads per-site registry values under a key
		/// built from the application's physical path. A registry version of "0" means none was
		/// found, and a configure.asp file beside the application is read instead. Most registry
		/// values are read only when Available reports version 3 or 4.
		/// </summary>
		internal void LoadFromReg()
		{
			Error err = new Error();
			string sKey = null;
			FileSystem oFs = null;
			this.SetDefaults();
			// The key is the prefix, then the mapped application root with backslashes turned into
			// forward slashes, then a trailing backslash. Example: a root of C:\sites\app gives
			// the prefix followed by C:/sites/app\. The same expression is rebuilt wherever the
			// registry is used.
			sKey = __Global.__Current.RegistryKeyPrefix() + Strings.Replace(__Global.__Current.Server.MapPath("."), "\\", "/", null, null, null) + "\\";
			// "0" stays in place when the registry read throws, because the exception is captured
			// into err below.
			this.sRegistryVersion = "0";
			err.Resume = true;
			try
			{
				this.sRegistryVersion = ObdaLor.Utilities.Registry.RegRead(sKey, "sRegistryVersion");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			finally
			{
				err.Resume = false;
				err.Clear();
			}
			// With no registry version, configure.asp, if present, seeds the email, SMTP,
			// source-control, password, session, account-creation, upload and connection settings.
			if (this.sRegistryVersion == "0")
			{
				oFs = new FileSystem();
				if (oFs.FileExists(__Global.__Current.Server.MapPath("configure.asp")))
				{
					this.ReadConfigureAsp();
				}
			}
			// OurIsNumeric guards CLng against non-numeric text. Version 3 or higher reads the
			// language even when Available is false, for example version "5"; for "3" and "4" the
			// language is read again in the block below.
			if (__Global.__Current.OurIsNumeric(this.sRegistryVersion) && Conversion.CLng(this.sRegistryVersion) >= 3)
			{
				this.ReadRegString(ref this.sLanguage, sKey, "sLanguage");
			}
			// Each ReadReg helper leaves its field unchanged when the value is missing, so the
			// defaults survive partial registry contents.
			if (this.Available())
			{
				this.ReadRegBool(ref this.fProduction, sKey, "fProduction");
				this.ReadRegBool(ref this.fDebug, sKey, "fDebug");
				this.ReadRegString(ref this.sHeartbeatRemoteAddress, sKey, "sHeartbeatRemoteAddress");
				this.ReadRegString(ref this.sURL, sKey, "sURL");
				this.ReadRegString(ref this.sConnectionString, sKey, "sConnectionString");
				if (this.fDemo)
				{
					this.ReadRegString(ref this.sShopConnectionString, sKey, "sShopConnectionString");
				}
				if (this.fDemo)
				{
					this.ReadRegString(ref this.sFBHostedConnectionStringNative, sKey, "sFBHostedConnectionStringNative");
				}
				if (this.fDemo)
				{
					this.ReadRegString(ref this.sDatacenterLocationCode, sKey, "sDatacenterLocationCode");
				}
				this.ReadRegString(ref this.sDatabaseDownMessage, sKey, "sDatabaseDownMessage");
				this.ReadRegString(ref this.sLanguage, sKey, "sLanguage");
				this.ReadRegBool(ref this.fStoreIndexInDatabase, sKey, "fStoreIndexInDatabase");
				this.ReadRegLong(ref this.pctIndexThrottle, sKey, "pctIndexThrottle");
				this.ReadRegBool(ref this.fSecureCookies, sKey, "fSecureCookies");
			}
		}

		/// <summary>
		/// Seeds the two custom fields with fixed texts and makes both visible, but only while
		/// sCustom1 is still null. SetDefaults never sets sCustom1, so this applies when neither
		/// the registry nor the settings table supplied it. A non-null sCustom1, even an empty one,
		/// leaves all six fields as they are.
		/// </summary>
		internal void LoadCustomFieldsForDatabaseUpgrade()
		{
			if (this.sCustom1 == null)
			{
				this.sCustom1 = __Global.__Current.FB_VERSION;
				this.sCustom2 = __Global.__Current.FB_COMPUTER;
				this.sCustom1Help = __Global.__Current.FB_EXACT_VERSION;
				this.sCustom2Help = __Global.__Current.FB_COMPUTER_NOTE;
				this.fCustom1Visible = true;
				this.fCustom2Visible = true;
			}
		}

		/// <summary>
		/// Copies settings that the registry still holds onto the fields, for LoadFromDB to commit
		/// into the settings table. Nothing is read unless Available reports registry version 3 or
		/// 4.
		/// </summary>
		private void LoadOldSettingsFromReg()
		{
			string sKey = null;
			sKey = __Global.__Current.RegistryKeyPrefix() + Strings.Replace(__Global.__Current.Server.MapPath("."), "\\", "/", null, null, null) + "\\";
			if (this.Available())
			{
				this.ReadRegString(ref this.sReplyEmail, sKey, "sReplyEmail");
				this.ReadRegString(ref this.sSMTPServer, sKey, "sSMTPServer");
				this.ReadRegString(ref this.sSMTPUser, sKey, "sSMTPUser");
				this.ReadRegString(ref this.sSMTPPassword, sKey, "sSMTPPassword");
				this.ReadRegString(ref this.sCVSView, sKey, "sCVSView");
				this.ReadRegString(ref this.sCVSDiff, sKey, "sCVSDiff");
				this.ReadRegBool(ref this.fPasswordEnable, sKey, "fPasswordEnable");
				this.ReadRegBool(ref this.fRememberMeAllowed, sKey, "fRememberMeAllowed");
				this.ReadRegBool(ref this.fCheckForUpdates, sKey, "fCheckForUpdates");
				this.ReadRegBool(ref this.fAnybodyCanCreateAccounts, sKey, "fAnybodyCanCreateAccounts");
				this.ReadRegLong(ref this.cbUploadMax, sKey, "cbUploadMax");
				this.ReadRegString(ref this.sLocale, sKey, "sLocale");
				this.ReadRegBool(ref this.fInitialConfigDone, sKey, "fInitialConfigDone");
				this.ReadRegBool(ref this.fLogOnTextBox, sKey, "fLogOnTextBox");
				this.ReadRegString(ref this.sCustom1, sKey, "sCustom1");
				this.ReadRegString(ref this.sCustom2, sKey, "sCustom2");
				this.ReadRegString(ref this.sCustom1Help, sKey, "sCustom1Help");
				this.ReadRegString(ref this.sCustom2Help, sKey, "sCustom2Help");
				this.ReadRegBool(ref this.fCustom1Visible, sKey, "fCustom1Visible");
				this.ReadRegBool(ref this.fCustom2Visible, sKey, "fCustom2Visible");
				this.ReadRegLong(ref this.ixRelBackfill, sKey, "ixRelBackfill");
				this.ReadRegLong(ref this.ixRelBackfillStop, sKey, "ixRelBackfillStop");
				this.ReadRegLong(ref this.ixBugEventAttachmentBackfill, sKey, "ixBugEventAttachmentBackfill");
				this.ReadRegLong(ref this.ixBugEventAttachmentBackfillStop, sKey, "ixBugEventAttachmentBackfillStop");
				this.ReadRegLong(ref this.ixBugEventLatestBackfill, sKey, "ixBugEventLatestBackfill");
				this.ReadRegLong(ref this.ixBugEventLatestBackfillStop, sKey, "ixBugEventLatestBackfillStop");
				this.ReadRegBool(ref this.fDebug, sKey, "fDebug");
				this.ReadRegLong(ref this.iAuthType, sKey, "iAuthType");
				this.ReadRegString(ref this.sLDAPServer, sKey, "sLDAPServer");
				this.ReadRegString(ref this.sLDAPDomain, sKey, "sLDAPDomain");
				this.ReadRegString(ref this.sLDAPDC, sKey, "sLDAPDC");
				this.ReadRegBool(ref this.fLDAPCanCreateAccounts, sKey, "fLDAPCanCreateAccounts");
				// Outside demo mode, the email URL prefix is copied from sURL, which LoadFromReg
				// may have read from the registry. This checks the global configuration's fDemo,
				// not this object's.
				if (!__Global.__Current.g_config.fDemo)
				{
					this.sURLPrefixEmail = this.sURL;
				}
			}
		}

		/// <summary>
		/// Copies the registry value into var only when a value was returned. A missing value or a
		/// failing read leaves var as it was, and the failure is captured into err and cleared
		/// rather than thrown.
		/// </summary>
		private void ReadRegString(ref string var, string sKey, string sName)
		{
			Error err = new Error();
			string temp = null;
			err.Resume = true;
			try
			{
				temp = ObdaLor.Utilities.Registry.RegRead(sKey, sName);
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				if (temp != null)
				{
					try
					{
						var = temp;
					}
					catch (System.Exception e)
					{
						err.LoadFromException(e);
					}
				}
			}
			catch (System.Exception e)
			{
				err.Resume = true;
				if (err.Resume)
				{
					err.LoadFromException(e);
				}
				else
				{
					throw;
				}
			}
			finally
			{
				err.Resume = false;
				err.Clear();
			}
		}

		/// <summary>
		/// Same pattern as ReadRegString, but the stored text becomes true only for exactly "1".
		/// Any other present value, such as "0", "true" or "", sets false.
		/// </summary>
		private void ReadRegBool(ref bool var, string sKey, string sName)
		{
			Error err = new Error();
			string temp = null;
			err.Resume = true;
			try
			{
				temp = ObdaLor.Utilities.Registry.RegRead(sKey, sName);
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				if (temp != null)
				{
					try
					{
						var = (temp == "1");
					}
					catch (System.Exception e)
					{
						err.LoadFromException(e);
					}
				}
			}
			catch (System.Exception e)
			{
				err.Resume = true;
				if (err.Resume)
				{
					err.LoadFromException(e);
				}
				else
				{
					throw;
				}
			}
			finally
			{
				err.Resume = false;
				err.Clear();
			}
		}

		/// <summary>
		/// Same pattern, converting with CLng. If the conversion throws, the exception is captured
		/// and var keeps its previous value. Example: "2048000" sets 2048000.
		/// </summary>
		private void ReadRegLong(ref int var, string sKey, string sName)
		{
			Error err = new Error();
			string temp = null;
			err.Resume = true;
			try
			{
				temp = ObdaLor.Utilities.Registry.RegRead(sKey, sName);
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				if (temp != null)
				{
					try
					{
						var = Conversion.CLng(temp);
					}
					catch (System.Exception e)
					{
						err.LoadFromException(e);
					}
				}
			}
			catch (System.Exception e)
			{
				err.Resume = true;
				if (err.Resume)
				{
					err.LoadFromException(e);
				}
				else
				{
					throw;
				}
			}
			finally
			{
				err.Resume = false;
				err.Clear();
			}
		}

		/// <summary>
		/// Runs only on Windows. It scans configure.asp line by line for Const declarations and
		/// copies recognised keys onto fields, ignoring other keys and lines. After the scan it
		/// marks the initial configuration as done.
		/// </summary>
		private void ReadConfigureAsp()
		{
			FileSystem oFs = null;
			TextStream oTf = null;
			string sRec = null;
			string[] sVals = null;
			string sKey = null;
			string sVal = null;
			if (Information.IsRunningWindows())
			{
				oFs = new FileSystem();
				// Opened for reading (mode 1) without creating the file; LoadFromReg has already
				// checked that the file exists.
				oTf = oFs.OpenTextFile(__Global.__Current.Server.MapPath("configure.asp"), new int?(1), new bool?(false), default(int?));
				while (!oTf.AtEndOfStream)
				{
					sRec = Strings.Trim(oTf.ReadLine());
					if (Strings.Left(sRec, 6) == "Const ")
					{
						// The text after the six-character "Const " prefix is split at the first
						// "=" only (limit 2, text comparison), and quotes are stripped from the
						// value. Example: Const BUGZ_UPLOAD_MAX = "2048000" gives key
						// BUGZ_UPLOAD_MAX and value 2048000.
						sVals = Strings.Split(Strings.Mid(sRec, 7, null), "=", new int?(2), new int?(1));
						sKey = Strings.Trim(sVals[0]);
						sVal = Strings.Replace(Strings.Trim(sVals[1]), "\"", "", null, null, null);
						if (sKey == "BUGZ_EMAIL")
						{
							this.sReplyEmail = sVal;
						}
						else if (sKey == "BUGZ_SMTP_SERVER")
						{
							this.sSMTPServer = sVal;
						}
						else if (sKey == "BUGZ_CVS_SCRIPT")
						{
							// The source-control templates are built only when the script value
							// does not start with the 23-character placeholder prefix. ^FILE, ^R1
							// and ^R2 are kept in the templates as tokens.
							if (Strings.Left(sVal, 23) != "http://www.nowhere.com/")
							{
								this.sCVSView = sVal + "^FILE";
								this.sCVSDiff = sVal + "^FILE?r1=^R1&r2=^R2";
							}
						}
						else if (sKey == "BUGZ_PASSWORD_ENABLE")
						{
							this.fPasswordEnable = (sVal == "1");
						}
						else if (sKey == "BUGZ_SESSION_ENABLE")
						{
							// The session flag is inverted: "0" allows remember-me, and any other
							// value disallows it.
							this.fRememberMeAllowed = (sVal == "0");
						}
						else if (sKey == "BUGZ_NEW_USER_ENABLE")
						{
							this.fAnybodyCanCreateAccounts = (sVal == "1");
						}
						else if (sKey == "BUGZ_UPLOAD_MAX")
						{
							this.cbUploadMax = Conversion.CLng(sVal);
						}
						else if (sKey == "BUGZ_ODBC_SOURCE")
						{
							this.sConnectionString = sVal;
						}
					}
				}
				this.fInitialConfigDone = true;
			}
		}

		/// <summary>
		/// Only the exact strings "3" and "4" count. "0", null, "5" and "03" all report false,
		/// which skips most registry reading.
		/// </summary>
		internal bool Available()
		{
			return (this.sRegistryVersion == "3" || this.sRegistryVersion == "4");
		}

		/// <summary>
		/// Writes the settings back, between the before and after plugin hooks. Outside demo mode
		/// four machine-level values go to the registry, and the rest go to the settings table in
		/// one batch. Nothing happens while fAllowCommit is false. The method also acts on changes
		/// since the last load or commit: token cleanup on a community switch-off, a person-date
		/// update on a time zone change, and the one-time registry cleanup.
		/// </summary>
		internal void Commit()
		{
			FileIOPermission oAssert = null;
			RegistryPermission oAssert2 = null;
			string sKey = null;
			CSetting oTc = null;
			CCmd oCmd = null;
			if (!this.fAllowCommit)
			{
			}
			else
			{
				// File I/O permission is asserted only around MapPath, which builds the registry
				// key. It is reverted before registry permission is asserted for the writes.
				oAssert = new FileIOPermission(PermissionState.Unrestricted);
				oAssert.Assert();
				sKey = __Global.__Current.RegistryKeyPrefix() + Strings.Replace(__Global.__Current.Server.MapPath("."), "\\", "/", null, null, null) + "\\";
				CodeAccessPermission.RevertAssert();
				oAssert2 = new RegistryPermission(PermissionState.Unrestricted);
				oAssert2.Assert();
				try
				{
					// Once the registry has been cleaned, the registry version is set to "4" both
					// here and in the registry. An access denial is rethrown with the
					// registry-permissions message and the original as inner exception; the hooks
					// and the batch then do not run.
					if (this.fRegistryCleanedFor40)
					{
						this.sRegistryVersion = "4";
						ObdaLor.Utilities.Registry.RegWrite(sKey, "sRegistryVersion", "4");
					}
				}
				catch (UnauthorizedAccessException ex)
				{
					throw new UnauthorizedAccessException(__Global.__Current.FB_REGISTRY_PERMISSIONS, ex);
				}
				// Plugins see the configuration before anything is written, through a proxy built
				// by WrapWithProxy.
				this.PluginBeforeCommit();
				// These four registry values are what LoadFromReg reads back on the next load; in
				// demo mode sLanguage goes to the settings table instead.
				if (!this.fDemo)
				{
					ObdaLor.Utilities.Registry.RegWrite(sKey, "fDebug", __Global.__Current.SFromBool(this.fDebug));
				}
				if (!this.fDemo)
				{
					ObdaLor.Utilities.Registry.RegWrite(sKey, "sConnectionString", this.sConnectionString);
				}
				if (!this.fDemo)
				{
					ObdaLor.Utilities.Registry.RegWrite(sKey, "sURL", this.sURL);
				}
				if (!this.fDemo)
				{
					ObdaLor.Utilities.Registry.RegWrite(sKey, "sLanguage", this.sLanguage);
				}
				// Each AddWriteToBatch only queues a write. Nothing reaches the table until
				// BatchExecute near the end, so the whole group is written in one call.
				oTc = new CSetting();
				oTc.AddWriteToBatch("fCustom1Visible", __Global.__Current.SFromBool(this.fCustom1Visible));
				oTc.AddWriteToBatch("fCustom2Visible", __Global.__Current.SFromBool(this.fCustom2Visible));
				oTc.AddWriteToBatch("fAnybodyCanCreateAccounts", __Global.__Current.SFromBool(this.fAnybodyCanCreateAccounts));
				oTc.AddWriteToBatch("fAnybodyCanCreateCommunityAccounts", __Global.__Current.SFromBool(this.fAnybodyCanCreateCommunityAccounts));
				oTc.AddWriteToBatch("fCheckForUpdates", __Global.__Current.SFromBool(this.fCheckForUpdates));
				oTc.AddWriteToBatch("fPluginFailsafe", __Global.__Current.SFromBool(this.fPluginFailsafe));
				oTc.AddWriteToBatch("fInitialConfigDone", __Global.__Current.SFromBool(this.fInitialConfigDone));
				oTc.AddWriteToBatch("fLDAPCanCreateAccounts", __Global.__Current.SFromBool(this.fLDAPCanCreateAccounts));
				oTc.AddWriteToBatch("fLogOnTextBox", __Global.__Current.SFromBool(this.fLogOnTextBox));
				oTc.AddWriteToBatch("fPasswordEnable", __Global.__Current.SFromBool(this.fPasswordEnable));
				oTc.AddWriteToBatch("fRememberMeAllowed", __Global.__Current.SFromBool(this.fRememberMeAllowed));
				oTc.AddWriteToBatch("sTimeZoneKey", this.sTimeZoneKey);
				oTc.AddWriteToBatch("sCustom1", this.sCustom1);
				oTc.AddWriteToBatch("sCustom2", this.sCustom2);
				oTc.AddWriteToBatch("sCustom1Help", this.sCustom1Help);
				oTc.AddWriteToBatch("sCustom2Help", this.sCustom2Help);
				oTc.AddWriteToBatch("sLDAPServer", this.sLDAPServer);
				oTc.AddWriteToBatch("sLDAPDomain", this.sLDAPDomain);
				oTc.AddWriteToBatch("sLDAPDC", this.sLDAPDC);
				oTc.AddWriteToBatch("sLDAPPasswordURL", this.sLDAPPasswordURL);
				oTc.AddWriteToBatch("sLDAPCustomURL", this.sLDAPCustomURL);
				oTc.AddWriteToBatch("sLDAPCustomUserTemplate", this.sLDAPCustomUserTemplate);
				oTc.AddWriteToBatch("sLDAPCustomValidateFilter", this.sLDAPCustomValidateFilter);
				oTc.AddWriteToBatch("sLDAPCustomNameAttribute", this.sLDAPCustomNameAttribute);
				oTc.AddWriteToBatch("sLDAPCustomTelephoneAttribute", this.sLDAPCustomTelephoneAttribute);
				oTc.AddWriteToBatch("sLDAPCustomEmailAttribute", this.sLDAPCustomEmailAttribute);
				oTc.AddWriteToBatch("sLDAPCustomPasswordURL", this.sLDAPCustomPasswordURL);
				oTc.AddWriteToBatch("ixBugTitleWordsBackfill", Conversion.CStr(this.ixBugTitleWordsBackfill));
				oTc.AddWriteToBatch("ixWikiPageWikiTitleWordsBackfill", Conversion.CStr(this.ixWikiPageWikiTitleWordsBackfill));
				oTc.AddWriteToBatch("ixBugEmailBackfill", Conversion.CStr(this.ixBugEmailBackfill));
				oTc.AddWriteToBatch("ixRelBackfill", Conversion.CStr(this.ixRelBackfill));
				oTc.AddWriteToBatch("ixRelBackfillStop", Conversion.CStr(this.ixRelBackfillStop));
				oTc.AddWriteToBatch("ixBugEventAttachmentBackfill", Conversion.CStr(this.ixBugEventAttachmentBackfill));
				oTc.AddWriteToBatch("ixBugEventAttachmentBackfillStop", Conversion.CStr(this.ixBugEventAttachmentBackfillStop));
				oTc.AddWriteToBatch("ixBugEventLatestBackfill", Conversion.CStr(this.ixBugEventLatestBackfill));
				oTc.AddWriteToBatch("ixBugEventLatestBackfillStop", Conversion.CStr(this.ixBugEventLatestBackfillStop));
				oTc.AddWriteToBatch("ixWikiLandingPage", Conversion.CStr(this.ixWikiLandingPage));
				oTc.AddWriteToBatch("ixRevisionStrengthBackfill", Conversion.CStr(this.ixRevisionStrengthBackfill));
				oTc.AddWriteToBatch("ixAttachmentReferenceBackfillNewestAttachmentReference", Conversion.CStr(this.ixAttachmentReferenceBackfillNewestAttachmentReference));
				oTc.AddWriteToBatch("ixAttachmentReferenceBackfillWikiPageLatest", Conversion.CStr(this.ixAttachmentReferenceBackfillWikiPageLatest));
				oTc.AddWriteToBatch("ixAttachmentReferenceBackfillWikiPageOld", Conversion.CStr(this.ixAttachmentReferenceBackfillWikiPageOld));
				oTc.AddWriteToBatch("nAttachmentReferenceBackfillWikiPageOldRevision", Conversion.CStr(this.nAttachmentReferenceBackfillWikiPageOldRevision));
				oTc.AddWriteToBatch("fAttachmentReferenceBackfillDeletedOldWikiEntries", __Global.__Current.SFromBool(this.fAttachmentReferenceBackfillDeletedOldWikiEntries));
				oTc.AddWriteToBatch("cbUploadMax", Conversion.CStr(this.cbUploadMax));
				oTc.AddWriteToBatch("iAuthType", Conversion.CStr(this.iAuthType));
				oTc.AddWriteToBatch("fFBPasswordPolicy", __Global.__Current.SFromBool(this.fFBPasswordPolicy));
				oTc.AddWriteToBatch("sSMTPServer", this.sSMTPServer);
				oTc.AddWriteToBatch("nSMTPPort", Conversion.CStr(this.nSMTPPort));
				oTc.AddWriteToBatch("fSMTPSSL", __Global.__Current.SFromBool(this.fSMTPSSL));
				oTc.AddWriteToBatch("sSMTPUser", this.sSMTPUser);
				oTc.AddWriteToBatch("sSMTPPassword", this.sSMTPPassword);
				oTc.AddWriteToBatch("sCVSView", this.sCVSView);
				oTc.AddWriteToBatch("sCVSDiff", this.sCVSDiff);
				oTc.AddWriteToBatch("sLocale", this.sLocale);
				if (this.fDemo)
				{
					oTc.AddWriteToBatch("sLanguage", this.sLanguage);
				}
				oTc.AddWriteToBatch("sURLPrefixEmail", this.sURLPrefixEmail);
				oTc.AddWriteToBatch("sSafeExtList", this.sSafeExtList);
				oTc.AddWriteToBatch("sSiteSecret", this.sSiteSecret);
				oTc.AddWriteToBatch("sSiteSecretOld", this.sSiteSecretOld);
				oTc.AddWriteToBatchDate("dtSiteSecretRotate", this.dtSiteSecretRotate);
				oTc.AddWriteToBatch("fProtectActions", __Global.__Current.SFromBool(this.fProtectActions));
				oTc.AddWriteToBatch("sReplyEmail", this.sReplyEmail);
				oTc.AddWriteToBatch("sCacheVersion", this.sCacheVersion);
				oTc.AddWriteToBatch("nTZOffsetLast", Conversion.CStr(this.nTZOffsetLast));
				oTc.AddWriteToBatch("fTrialDB", __Global.__Current.SFromBool(this.fTrialDB));
				oTc.AddWriteToBatch("ixAttachmentLogo", Conversion.CStr(this.ixAttachmentLogo));
				oTc.AddWriteToBatch("ixCategoryDefault", Conversion.CStr(this.ixCategoryDefault));
				oTc.AddWriteToBatch("sCasePrefix", this.sCasePrefix);
				oTc.AddWriteToBatch("sPluginModuleId", this.sPluginModuleId);
				oTc.AddWriteToBatchDate("dtLastHeartbeat", this.dtLastHeartbeat);
				oTc.AddWriteToBatch("ixDefaultTemplate", Conversion.CStr(this.ixDefaultTemplate));
				oTc.AddWriteToBatch("cTemplateVersion", Conversion.CStr(this.cTemplateVersion));
				oTc.AddWriteToBatch("cMaxFailedTicketTries", Conversion.CStr(this.cMaxFailedTicketTries));
				oTc.AddWriteToBatch("cMaxFailedLogons", Conversion.CStr(this.cMaxFailedLogons));
				oTc.AddWriteToBatch("cMaxDailyEmailNotifications", Conversion.CStr(this.cMaxDailyEmailNotifications));
				// Without a community licence the stored flag is written as true whatever
				// fCommunity holds. LoadFromDB still reads it as false in that case, because it
				// also requires the licence.
				oTc.AddWriteToBatch("fCommunity", __Global.__Current.SFromBool(!__Global.__Current.IsCommunityLicensed() || this.fCommunity));
				// If community mode was switched off since the last load or commit, the tokens of
				// every person flagged as community are deleted. This delete runs immediately,
				// before the batch executes. fCommunityOrig is then updated, so the delete happens
				// once per switch.
				if (!this.fCommunity && this.fCommunityOrig)
				{
					oCmd = __Global.__Current.GetCmd("DELETE FROM Tokens WHERE ixPerson IN (SELECT ixPerson FROM Person WHERE fCommunity <> 0)", "");
					oCmd.ExecuteNonQuery(default(CacheClear?));
				}
				this.fCommunityOrig = this.fCommunity;
				oTc.AddWriteToBatchDate("dtLastDailyTask", this.dtLastDailyTask);
				// A changed time zone key pushes the current dtLastDailyTask to persons through
				// CPersonList. The new key is then recorded, so the update runs once per change.
				if (this.sTimeZoneKey != this.sTimeZoneKeyOrig)
				{
					CPersonList.UpdateDefaultDtLastDailyTask(this.dtLastDailyTask);
					this.sTimeZoneKeyOrig = this.sTimeZoneKey;
				}
				// This group is written only after LoadFromDB has completed. Otherwise, as during
				// the migration Commit inside LoadFromDB, the SetDefaults values of these fields
				// would overwrite the stored ones.
				if (this.fLoadedFromDB)
				{
					oTc.AddWriteToBatch("ixLatestTextSummaryBackfill", Conversion.CStr(this.ixLatestTextSummaryBackfill));
					oTc.AddWriteToBatch("ixLatestTextSummaryBackfillStop", Conversion.CStr(this.ixLatestTextSummaryBackfillStop));
					oTc.AddWriteToBatch("ixResolvedByBackfill", Conversion.CStr(this.ixResolvedByBackfill));
					oTc.AddWriteToBatch("ixClosedByBackfill", Conversion.CStr(this.ixClosedByBackfill));
					oTc.AddWriteToBatch("ixLastEditedByBackfill", Conversion.CStr(this.ixLastEditedByBackfill));
					oTc.AddWriteToBatch("ixBugTZBackfill", Conversion.CStr(this.ixBugTZBackfill));
					oTc.AddWriteToBatch("ixBugTZBackfillStop", Conversion.CStr(this.ixBugTZBackfillStop));
					oTc.AddWriteToBatch("ixBugEventTZBackfill", Conversion.CStr(this.ixBugEventTZBackfill));
					oTc.AddWriteToBatch("ixDiscussTopicTZBackfill", Conversion.CStr(this.ixDiscussTopicTZBackfill));
					oTc.AddWriteToBatch("ixDiscussTopicTZBackfillStop", Conversion.CStr(this.ixDiscussTopicTZBackfillStop));
					oTc.AddWriteToBatch("ixDiscussTopicIPBackfill", Conversion.CStr(this.ixDiscussTopicIPBackfill));
					oTc.AddWriteToBatch("ixDiscussTopicIPBackfillStop", Conversion.CStr(this.ixDiscussTopicIPBackfillStop));
					oTc.AddWriteToBatch("cMaxEmailToDelete", Conversion.CStr(this.cMaxEmailToDelete));
					oTc.AddWriteToBatch("sForwardToFBSite", this.sForwardToFBSite);
					oTc.AddWriteToBatchDate("dtLastSnippetChange", this.dtLastSnippetChange);
					oTc.AddWriteToBatchDate("dtLastScheduleMaint", this.dtLastScheduleMaint);
					oTc.AddWriteToBatch("fCustom1Persist", __Global.__Current.SFromBool(this.fCustom1Persist));
					oTc.AddWriteToBatch("fCustom2Persist", __Global.__Current.SFromBool(this.fCustom2Persist));
				}
				// The registry cleanup runs once: when it has not been done yet and the database
				// reports version 770. It deletes the old mailbox keys and the migrated values,
				// and queues the flag so the next load skips the migration. sRegistryVersion
				// becomes "4" only on the next Commit, because the check at the top ran before the
				// flag was set.
				if (!this.fRegistryCleanedFor40 && 770 == __Global.__Current.DBVersion(default(bool?)))
				{
					this.Remove30MailboxesFromRegistry();
					this.RemoveOldSettingsFromRegistry();
					this.fRegistryCleanedFor40 = true;
					oTc.AddWriteToBatch("fRegistryCleanedFor40", __Global.__Current.SFromBool(this.fRegistryCleanedFor40));
				}
				// The batch is executed, then the registry is flushed, and only then do the
				// after-commit plugins run.
				oTc.BatchExecute(default(CacheClear?));
				ObdaLor.Utilities.Registry.RegFlush();
				this.PluginAfterCommit();
			}
		}

		/// <summary>
		/// Saves up to three indexer positions to the settings table or the registry, depending on
		/// fStoreIndexInDatabase. An omitted argument becomes int.MinValue, which means leave that
		/// value unchanged, so a caller cannot store int.MinValue itself. Example:
		/// SaveIndexerState(null, 500, null) writes only ixHighestBugEventIndexed = 500.
		/// </summary>
		internal void SaveIndexerState([Optional] int? ixLowestBugEventIndexedSrc, [Optional] int? ixHighestBugEventIndexedSrc, [Optional] int? ixIndexGenerationSrc)
		{
			CSetting oTc = null;
			string sKey = null;
			if (!ixLowestBugEventIndexedSrc.HasValue)
			{
				ixLowestBugEventIndexedSrc = new int?(-2147483648);
			}
			if (!ixHighestBugEventIndexedSrc.HasValue)
			{
				ixHighestBugEventIndexedSrc = new int?(-2147483648);
			}
			if (!ixIndexGenerationSrc.HasValue)
			{
				ixIndexGenerationSrc = new int?(-2147483648);
			}
			if (this.fStoreIndexInDatabase)
			{
				oTc = new CSetting();
				if (-2147483648 != ixLowestBugEventIndexedSrc.Value)
				{
					oTc.AddWriteToBatch("ixLowestBugEventIndexed", Conversion.CStr(ixLowestBugEventIndexedSrc.Value));
				}
				if (-2147483648 != ixHighestBugEventIndexedSrc.Value)
				{
					oTc.AddWriteToBatch("ixHighestBugEventIndexed", Conversion.CStr(ixHighestBugEventIndexedSrc.Value));
				}
				if (-2147483648 != ixIndexGenerationSrc.Value)
				{
					oTc.AddWriteToBatch("ixIndexGeneration", Conversion.CStr(ixIndexGenerationSrc.Value));
				}
				// Runs even when all three arguments were omitted, with an empty batch.
				oTc.BatchExecute(default(CacheClear?));
			}
			else
			{
				// The registry path writes each value at once instead of batching, using the same
				// key layout as LoadFromReg.
				sKey = __Global.__Current.RegistryKeyPrefix() + Strings.Replace(__Global.__Current.Server.MapPath("."), "\\", "/", null, null, null) + "\\";
				if (-2147483648 != ixLowestBugEventIndexedSrc.Value)
				{
					ObdaLor.Utilities.Registry.RegWrite(sKey, "ixLowestBugEventIndexed", Conversion.CStr(ixLowestBugEventIndexedSrc.Value));
				}
				if (-2147483648 != ixHighestBugEventIndexedSrc.Value)
				{
					ObdaLor.Utilities.Registry.RegWrite(sKey, "ixHighestBugEventIndexed", Conversion.CStr(ixHighestBugEventIndexedSrc.Value));
				}
				if (-2147483648 != ixIndexGenerationSrc.Value)
				{
					ObdaLor.Utilities.Registry.RegWrite(sKey, "ixIndexGeneration", Conversion.CStr(ixIndexGenerationSrc.Value));
				}
			}
		}

		/// <summary>
		/// Reads the three indexer positions from wherever SaveIndexerState stores them. In the
		/// settings table, missing values default to -1, -1 and 2. In the registry, a missing or
		/// unreadable value leaves the caller's variable unchanged, so the ref arguments need
		/// sensible starting values.
		/// </summary>
		internal void LoadIndexerState(ref int ixLowestBugEventIndexedTarg, ref int ixHighestBugEventIndexedTarg, ref int ixIndexGenerationTarg)
		{
			CSetting oTc = null;
			string sKey = null;
			if (this.fStoreIndexInDatabase)
			{
				oTc = new CSetting();
				ixLowestBugEventIndexedTarg = oTc.ReadIntDef("ixLowestBugEventIndexed", -1);
				ixHighestBugEventIndexedTarg = oTc.ReadIntDef("ixHighestBugEventIndexed", -1);
				ixIndexGenerationTarg = oTc.ReadIntDef("ixIndexGeneration", 2);
			}
			else
			{
				sKey = __Global.__Current.RegistryKeyPrefix() + Strings.Replace(__Global.__Current.Server.MapPath("."), "\\", "/", null, null, null) + "\\";
				this.ReadRegLong(ref ixLowestBugEventIndexedTarg, sKey, "ixLowestBugEventIndexed");
				this.ReadRegLong(ref ixHighestBugEventIndexedTarg, sKey, "ixHighestBugEventIndexed");
				this.ReadRegLong(ref ixIndexGenerationTarg, sKey, "ixIndexGeneration");
			}
		}

		/// <summary>
		/// Deletes the user, pass, server, port and url values under each subkey of dispatcho, then
		/// each subkey, and finally dispatcho itself. Nothing happens in demo mode. Each delete is
		/// wrapped on its own, so a missing value does not stop the rest.
		/// </summary>
		private void Remove30MailboxesFromRegistry()
		{
			Error err = new Error();
			string sKey = null;
			string[] sSubKeys = null;
			int lSubKey = 0;
			int lLBound = 0;
			int lUBound = 0;
			int lStep = 0;
			string sSubKeyName = null;
			if (__Global.__Current.g_config.fDemo)
			{
				return;
			}
			// Built without the trailing backslash, since the subkey paths below append their own
			// separators.
			sKey = __Global.__Current.RegistryKeyPrefix() + Strings.Replace(__Global.__Current.Server.MapPath("."), "\\", "/", null, null, null);
			err.Resume = true;
			try
			{
				sSubKeys = ObdaLor.Utilities.Registry.RegEnumKey(sKey + "\\dispatcho\\");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				// If enumeration failed, sSubKeys is null and this throws. The outer catch records
				// it and skips the loop, but the final delete of dispatcho is still attempted.
				lLBound = sSubKeys.GetLowerBound(0);
				lUBound = sSubKeys.GetUpperBound(0);
				lStep = 1;
				lSubKey = lLBound;
				while (lSubKey <= lUBound)
				{
					try
					{
						sSubKeyName = sKey + "\\dispatcho\\" + sSubKeys[lSubKey] + "\\";
					}
					catch (System.Exception e)
					{
						err.LoadFromException(e);
					}
					try
					{
						ObdaLor.Utilities.Registry.RegDelete(sSubKeyName, "user");
					}
					catch (System.Exception e)
					{
						err.LoadFromException(e);
					}
					try
					{
						ObdaLor.Utilities.Registry.RegDelete(sSubKeyName, "pass");
					}
					catch (System.Exception e)
					{
						err.LoadFromException(e);
					}
					try
					{
						ObdaLor.Utilities.Registry.RegDelete(sSubKeyName, "server");
					}
					catch (System.Exception e)
					{
						err.LoadFromException(e);
					}
					try
					{
						ObdaLor.Utilities.Registry.RegDelete(sSubKeyName, "port");
					}
					catch (System.Exception e)
					{
						err.LoadFromException(e);
					}
					try
					{
						ObdaLor.Utilities.Registry.RegDelete(sSubKeyName, "url");
					}
					catch (System.Exception e)
					{
						err.LoadFromException(e);
					}
					try
					{
						ObdaLor.Utilities.Registry.RegDelete(sKey + "\\dispatcho\\", sSubKeys[lSubKey] + "\\");
					}
					catch (System.Exception e)
					{
						err.LoadFromException(e);
					}
					lSubKey += lStep;
				}
			}
			catch (System.Exception e)
			{
				err.Resume = true;
				if (err.Resume)
				{
					err.LoadFromException(e);
				}
				else
				{
					throw;
				}
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "dispatcho\\");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			finally
			{
				err.Resume = false;
				err.Clear();
			}
		}

		/// <summary>
		/// Deletes the registry copies of the settings that now live in the settings table, one
		/// value at a time so a missing value does not stop the rest. Nothing happens in demo mode.
		/// fDebug, sConnectionString, sURL and sLanguage are not in the list, and Commit still
		/// writes them to the registry.
		/// </summary>
		private void RemoveOldSettingsFromRegistry()
		{
			Error err = new Error();
			string sKey = null;
			if (__Global.__Current.g_config.fDemo)
			{
				return;
			}
			sKey = __Global.__Current.RegistryKeyPrefix() + Strings.Replace(__Global.__Current.Server.MapPath("."), "\\", "/", null, null, null) + "\\";
			err.Resume = true;
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "sCustom1");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "sCustom2");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "sCustom1Help");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "sCustom2Help");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "fCustom1Visible");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "fCustom2Visible");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "fAnybodyCanCreateAccounts");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "fCheckForUpdates");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "fInitialConfigDone");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "fLDAPCanCreateAccounts");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "fLogOnTextBox");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "fPasswordEnable");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "fRememberMeAllowed");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "ixRelBackfill");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "ixRelBackfillStop");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "ixBugEventAttachmentBackfill");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "ixBugEventAttachmentBackfillStop");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "ixBugEventLatestBackfill");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "ixBugEventLatestBackfillStop");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "sLDAPServer");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "sLDAPDomain");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "sLDAPDC");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "cbUploadMax");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "iAuthType");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "sCVSDiff");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "sCVSView");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "sLocale");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "sReplyEmail");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "sForwardToFBSite");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "sSMTPPassword");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "sSMTPServer");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				ObdaLor.Utilities.Registry.RegDelete(sKey, "sSMTPUser");
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			finally
			{
				err.Resume = false;
				err.Clear();
			}
		}

		/// <summary>
		/// Test-opens the current global connection string. The result is true only when the
		/// database answers with a known version of DB_VERSION or lower.
		/// </summary>
		internal bool TestDBConfig(string sOldCOnnectionString, ref string sErrMain, ref string sErrDb)
		{
			Error err = new Error();
			Connection tempDB = null;
			int lDBVersion = 0;
			bool functionReturnValue = false;
			functionReturnValue = false;
			// The failure messages are set first, so an open failure returns false with these
			// messages plus the error detail appended below.
			sErrMain = __Global.__Current.FB_NEW_DB_ERROR;
			sErrDb = __Global.__Current.FB_NEW_DB_CONNECTION_FAILED;
			tempDB = new Connection();
			err.Resume = true;
			try
			{
				// The test opens the global configuration's connection string;
				// sOldCOnnectionString is used only for the Unix reopen at the end.
				tempDB.Open(__Global.__Current.g_config.sConnectionString);
			}
			catch (System.Exception e)
			{
				err.LoadFromException(e);
			}
			try
			{
				if (err.Number == 0)
				{
					try
					{
						lDBVersion = __Global.__Current.DBVersionForConnection(tempDB);
					}
					catch (System.Exception e)
					{
						err.LoadFromException(e);
					}
					try
					{
						// A version of -1 is reported as an invalid database. A version above
						// DB_VERSION gets a message with both numbers, for example 12 against a
						// DB_VERSION of 10. Anything else, older versions included, succeeds with
						// empty messages.
						if (-1 == lDBVersion)
						{
							try
							{
								sErrMain = __Global.__Current.FB_NEW_DB_ERROR;
							}
							catch (System.Exception e)
							{
								err.LoadFromException(e);
							}
							try
							{
								sErrDb = __Global.__Current.FB_INVALID_DATABASE;
							}
							catch (System.Exception e)
							{
								err.LoadFromException(e);
							}
						}
						else if (lDBVersion > __Global.DB_VERSION)
						{
							try
							{
								sErrMain = __Global.__Current.FB_NEW_DB_ERROR;
							}
							catch (System.Exception e)
							{
								err.LoadFromException(e);
							}
							try
							{
								sErrDb = __Global.__Current.Swap2(__Global.__Current.FB_DATABASE_VER_TOO_HIGH, Conversion.CStr(lDBVersion), Conversion.CStr(__Global.DB_VERSION));
							}
							catch (System.Exception e)
							{
								err.LoadFromException(e);
							}
						}
						else
						{
							try
							{
								sErrMain = "";
							}
							catch (System.Exception e)
							{
								err.LoadFromException(e);
							}
							try
							{
								sErrDb = "";
							}
							catch (System.Exception e)
							{
								err.LoadFromException(e);
							}
							try
							{
								functionReturnValue = true;
							}
							catch (System.Exception e)
							{
								err.LoadFromException(e);
							}
						}
					}
					catch (System.Exception e)
					{
						err.Resume = true;
						if (err.Resume)
						{
							err.LoadFromException(e);
						}
						else
						{
							throw;
						}
					}
					// The connection is closed only on the path where it opened.
					try
					{
						tempDB.Close();
					}
					catch (System.Exception e)
					{
						err.LoadFromException(e);
					}
				}
				else
				{
					try
					{
						// On an open failure, the captured error number and description are
						// appended as " [Err (n): description]" after passing through
						// UnicodeClean.
						sErrDb = sErrDb + __Global.__Current.UnicodeClean(Strings.FormatString(" [Err ({0}): {1}]", new object[]
						{
							err.Number,
							err.Description
						}));
					}
					catch (System.Exception e)
					{
						err.LoadFromException(e);
					}
				}
			}
			catch (System.Exception e)
			{
				err.Resume = true;
				if (err.Resume)
				{
					err.LoadFromException(e);
				}
				else
				{
					throw;
				}
			}
			finally
			{
				err.Resume = false;
				err.Clear();
			}
			tempDB = null;
			// On Unix the global database connection is closed and reopened with
			// sOldCOnnectionString after the test, whatever the result.
			if (Information.IsRunningUnix())
			{
				__Global.__Current.dbGlobal.Close();
				__Global.__Current.dbGlobal.Open(sOldCOnnectionString);
			}
			return functionReturnValue;
		}

		/// <summary>
		/// Fills four parallel arrays from CLanguage. Every row goes into the locale arrays, but
		/// only rows with a non-empty language file go into the language arrays, which are then
		/// trimmed to their count. Example: 5 languages of which 3 have a file give locale arrays
		/// of length 5 and language arrays of length 3.
		/// </summary>
		private void LoadLanguageCache()
		{
			int cLanguages = 0;
			int iLocales = 0;
			int iLanguages = 0;
			CLanguage oLanguage = null;
			// The cache is reused only when the locale array has more than one element (UBound
			// above 0). A null array, or one of length 0 or 1, is rebuilt on every call.
			if (this.rgLocaleNameCache != null)
			{
				if (Information.UBound(this.rgLocaleNameCache, default(int?)) > 0)
				{
					return;
				}
			}
			cLanguages = CLanguage.GetLanguageCount();
			this.rgLocaleNameCache = new string[cLanguages];
			this.rgLocaleCodeCache = new string[cLanguages];
			this.rgLanguageNameCache = new string[cLanguages];
			this.rgLanguageCodeCache = new string[cLanguages];
			iLocales = 0;
			iLanguages = 0;
			oLanguage = new CLanguage();
			if (oLanguage.ListNow())
			{
				while (oLanguage.MoveNext())
				{
					this.rgLocaleNameCache[iLocales] = oLanguage.sName;
					this.rgLocaleCodeCache[iLocales] = oLanguage.sLocaleCode;
					iLocales++;
					if (Strings.Len(oLanguage.sLangFile) > 0)
					{
						this.rgLanguageNameCache[iLanguages] = oLanguage.sName;
						this.rgLanguageCodeCache[iLanguages] = oLanguage.sLocaleCode;
						iLanguages++;
					}
				}
			}
			// Only the language arrays are trimmed. The locale arrays keep the length from
			// GetLanguageCount, with null entries if ListNow returns false or yields fewer rows.
			Array.Resize<string>(ref this.rgLanguageNameCache, iLanguages);
			Array.Resize<string>(ref this.rgLanguageCodeCache, iLanguages);
		}

		/// <summary>
		/// Returns the cached array itself, so a caller that modifies it changes what later callers
		/// see; the same holds for the three lists below.
		/// </summary>
		internal string[] GetLocaleList()
		{
			string[] result = null;
			this.LoadLanguageCache();
			result = this.rgLocaleNameCache;
			return result;
		}

		/// <summary>
		/// Index-aligned with GetLocaleList: the code at position i belongs to the name at position
		/// i.
		/// </summary>
		internal string[] GetLocaleCodeList()
		{
			string[] result = null;
			this.LoadLanguageCache();
			result = this.rgLocaleCodeCache;
			return result;
		}

		internal string[] GetLanguageList()
		{
			string[] result = null;
			this.LoadLanguageCache();
			result = this.rgLanguageNameCache;
			return result;
		}

		/// <summary>
		/// Index-aligned with GetLanguageList. It is shorter than the locale lists whenever some
		/// languages have no language file.
		/// </summary>
		internal string[] GetLanguageCodeList()
		{
			string[] result = null;
			this.LoadLanguageCache();
			result = this.rgLanguageCodeCache;
			return result;
		}

		/// <summary>
		/// Returns a plugin-facing proxy through WrapWithProxy, the same wrapper handed to the
		/// commit hooks.
		/// </summary>
		internal ObdaLor.DrataRa.Plugins.Entity.CSiteConfiguration GetProxy()
		{
			return CSiteConfiguration.WrapWithProxy(this);
		}

		/// <summary>
		/// Calls SiteConfigurationCommitBefore on every plugin registered for
		/// IPluginSiteConfigurationCommit, each with a freshly built proxy. An exception from one
		/// plugin is recorded in PluginErrors against that plugin and the loop continues. A failing
		/// plugin therefore neither stops the others nor aborts Commit.
		/// </summary>
		private void PluginBeforeCommit()
		{
			CPlugin oPlugin = null;
			IEnumerator enum_ = null;
			IPluginSiteConfigurationCommit oPlugTemp = null;
			enum_ = ((IEnumerable)__Global.__Current.PluginCache(default(bool?), default(bool?)).PluginsForInterface("IPluginSiteConfigurationCommit")).GetEnumerator();
			while (enum_.MoveNext())
			{
				oPlugin = (CPlugin)enum_.Current;
				oPlugTemp = (IPluginSiteConfigurationCommit)oPlugin.Instance;
				try
				{
					oPlugTemp.SiteConfigurationCommitBefore(CSiteConfiguration.WrapWithProxy(this));
				}
				catch (System.Exception e)
				{
					PluginErrors.Add(e, oPlugin);
				}
			}
		}

		/// <summary>
		/// Mirror of PluginBeforeCommit, run after the batch and registry flush. It calls
		/// SiteConfigurationCommitAfter with the same per-plugin error handling.
		/// </summary>
		private void PluginAfterCommit()
		{
			CPlugin oPlugin = null;
			IEnumerator enum_ = null;
			IPluginSiteConfigurationCommit oPlugTemp = null;
			enum_ = ((IEnumerable)__Global.__Current.PluginCache(default(bool?), default(bool?)).PluginsForInterface("IPluginSiteConfigurationCommit")).GetEnumerator();
			while (enum_.MoveNext())
			{
				oPlugin = (CPlugin)enum_.Current;
				oPlugTemp = (IPluginSiteConfigurationCommit)oPlugin.Instance;
				try
				{
					oPlugTemp.SiteConfigurationCommitAfter(CSiteConfiguration.WrapWithProxy(this));
				}
				catch (System.Exception e)
				{
					PluginErrors.Add(e, oPlugin);
				}
			}
		}

		/// <summary>
		/// Builds a fresh map from lowercase field names to values using the public fields found by
		/// reflection, storing booleans in their integer form from IntFromBool. GetFields without
		/// binding flags returns public fields only, so internal and private settings such as sURL
		/// or sConnectionString are not exposed. Example: fPasswordEnable becomes key
		/// "fpasswordenable" holding IntFromBool(true).
		/// </summary>
		internal void LoadQueryFields()
		{
			FieldInfo[] _fields = null;
			FieldInfo _field = null;
			IEnumerator enum_ = null;
			object _val = null;
			this.dictQueryFields = new Wasabi.Runtime.WasabiDictionary<object>();
			_fields = this.GetType().GetFields();
			enum_ = (_fields as IEnumerable).GetEnumerator();
			while (enum_.MoveNext())
			{
				_field = (FieldInfo)enum_.Current;
				_val = _field.GetValue(this);
				// Booleans are found by comparing TypeName to "Boolean"; every other value, null
				// included, is stored as it is.
				this.dictQueryFields[Strings.LCase(_field.Name)] = ((Information.TypeName(_val) == "Boolean") ? (object)__Global.__Current.IntFromBool(Conversion.CBool(_val)) : _val);
			}
		}

		/// <summary>
		/// Looks up the snapshot taken by LoadQueryFields, lowercasing the name so the lookup
		/// ignores case. Values changed after that snapshot do not show here.
		/// </summary>
		[ProxyRequireIgnore]
		public object QueryField(string sFieldName)
		{
			return this.dictQueryFields[Strings.LCase(sFieldName)];
		}

		/// <summary>
		/// Builds the plugin entity from the global configuration object and the current user's
		/// admin status as reported by IsAdmin.
		/// </summary>
		internal static ObdaLor.DrataRa.Plugins.Entity.CSiteConfiguration WrapWithProxy(CSiteConfiguration config_ignore)
		{
			return new ObdaLor.DrataRa.Plugins.Entity.CSiteConfiguration(__Global.__Current.g_config, __Global.__Current.IsAdmin(default(int?)), null);
		}
	}
}
