using System;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Active record for one row of the Person table. A person is a normal user, an administrator,
	/// a community user (discussion and wiki only; unconfirmed until the first logon, and dropped
	/// when not confirmed within 48 hours) or a virtual user (cannot log on). Person -2 is the
	/// maintenance service, an administrator that has no row. Logon names and email addresses are
	/// unique among the people not deleted.
	/// </summary>
	[CodeGenerator("activerecord", "Person")]
	internal class CPerson : CActiveRecord, IPermissionable
	{
		internal enum eType
		{
			Normal = 0,
			Administrator = 1,
			Community = 2,
			Virtual = 3
		}

		private const int ixPersonMaintenanceService = -2;
		private const int cHoursToConfirmCommunity = 48;

		private static readonly string[] rgsCols = {
			"sFullName", "sEmail", "sPassword", "sPasswordVersion", "fNotify", "fEscalationReport", "sVersion", "sComputer",
			"sPhone", "fExpert", "fAdministrator", "fDeleted", "sFrom", "fGridView", "ixArea", "ixBugWorkingOn",
			"sVersionSeen", "sVersionSeenKiln", "sContractSeen", "sSnippetKey", "sLDAPUid", "fMostRecentEventFirst",
			"fCommunity", "fConfirmed", "fVirtual", "sHomepage", "dtRegistered", "sLocale", "sLanguage", "sTimeZoneKey",
			"dtLastDailyTask", "dtLastScheduleMaint", "dtLastActivity", "bfHelpTips", "fRecurseBugChildren",
			"fPaletteExpanded", "fPaletteModified" };

		[ProxyRequireNone, ProxyReadOnly] private int m_ixPerson = -1;
		[ProxyNameField("FB_USER")] private string m_sFullName = "";
		private string m_sEmail = "";
		private string m_sPassword = "";
		private string m_sPasswordVersion = "";
		private bool m_fNotify = true;
		private int m_fEscalationReport;
		private string m_sVersion = "";
		private string m_sComputer = "";
		private string m_sPhone = "";
		private bool m_fExpert;
		private bool m_fAdministrator;
		private bool m_fDeleted;
		private string m_sFrom = "";
		private bool m_fGridView;
		private int m_ixArea;
		private int m_ixBugWorkingOn;
		private string m_sVersionSeen = "";
		private string m_sVersionSeenKiln = "";
		private string m_sContractSeen = "";
		private string m_sSnippetKey = "`";
		private string m_sLDAPUid = "";
		private bool m_fMostRecentEventFirst;
		private bool m_fCommunity;
		private bool m_fConfirmed;
		private bool m_fVirtual;
		private string m_sHomepage = "";
		private System.DateTime m_dtRegistered = Information.vbInvalidDate;
		private string m_sLocale = "*";
		private string m_sLanguage = "*";
		private string m_sTimeZoneKey = "*";
		private System.DateTime m_dtLastDailyTask = Information.vbInvalidDate;
		private System.DateTime m_dtLastScheduleMaint = Information.vbInvalidDate;
		private System.DateTime m_dtLastActivity = Information.vbInvalidDate;
		private int m_bfHelpTips;
		private bool m_fRecurseBugChildren = true;
		private bool m_fPaletteExpanded;
		private bool m_fPaletteModified;
		[NonActiveRecord] private bool m_fCommunityOrig;
		[NonActiveRecord] private bool m_fVirtualOrig;

		/// <summary>The password last typed for this person (LoadFromRequest, SetPassword).</summary>
		[XmlNonSerialized] internal string sPassword1 = "";
		[XmlNonSerialized] internal string sPassword2 = "";

		internal override string sTable { get { return "Person"; } }
		internal override string[] rgsColumns { get { return rgsCols; } }
		protected override string sPluginJoinInterface { get { return "IPluginPersonJoin"; } }
		protected override string[] PluginJoinTables(object o) { return ((Plugins.Interfaces.IPluginPersonJoin)o).PersonJoinTables(); }

		public int ixPerson { get { return m_ixPerson; } set { m_ixPerson = value; } }
		public string sFullName { get { return m_sFullName; } set { m_sFullName = value; } }
		public string sEmail { get { return m_sEmail; } set { m_sEmail = value; } }
		public string sPhone { get { return m_sPhone; } set { m_sPhone = value; } }
		public string sSnippetKey { get { return m_sSnippetKey; } set { m_sSnippetKey = value; } }
		public bool fNotify { get { return m_fNotify; } set { m_fNotify = value; } }
		/// <summary>0 no escalation report, 1 every day, 2 only on days with cases to report.</summary>
		public int fEscalationReport { get { return m_fEscalationReport; } set { m_fEscalationReport = value; } }
		public bool fExpert { get { return m_fExpert; } set { m_fExpert = value; } }
		public bool fDeleted { get { return m_fDeleted; } set { m_fDeleted = value; } }
		public bool fAdministrator { get { return m_fAdministrator; } set { m_fAdministrator = value; } }
		public bool fCommunity { get { return m_fCommunity; } set { m_fCommunity = value; } }
		public bool fConfirmed { get { return m_fConfirmed; } set { m_fConfirmed = value; } }
		public bool fVirtual { get { return m_fVirtual; } set { m_fVirtual = value; } }
		public string sVersion { get { return m_sVersion; } set { m_sVersion = value; } }
		public string sComputer { get { return m_sComputer; } set { m_sComputer = value; } }
		public string sFrom { get { return m_sFrom; } set { m_sFrom = value; } }
		public int ixArea { get { return m_ixArea; } set { m_ixArea = value; } }
		public int ixBugWorkingOn { get { return m_ixBugWorkingOn; } set { m_ixBugWorkingOn = value; } }
		public string sContractSeen { get { return m_sContractSeen; } set { m_sContractSeen = value; } }
		public string sVersionSeen { get { return m_sVersionSeen; } set { m_sVersionSeen = value; } }
		public string sVersionSeenKiln { get { return m_sVersionSeenKiln; } set { m_sVersionSeenKiln = value; } }
		public string sLDAPUid { get { return m_sLDAPUid; } set { m_sLDAPUid = value; } }
		public string sLocale { get { return m_sLocale; } set { m_sLocale = value; } }
		public string sLanguage { get { return m_sLanguage; } set { m_sLanguage = value; } }
		public string sHomepage { get { return m_sHomepage; } set { m_sHomepage = value; } }
		public System.DateTime dtRegistered { get { return m_dtRegistered; } set { m_dtRegistered = value; } }
		public string sTimeZoneKey { get { return m_sTimeZoneKey; } set { m_sTimeZoneKey = value; } }
		public System.DateTime dtLastDailyTask { get { return m_dtLastDailyTask; } }
		public System.DateTime dtLastScheduleMaint { get { return m_dtLastScheduleMaint; } }
		public System.DateTime dtLastActivity { get { return m_dtLastActivity; } }
		public int bfHelpTips { get { return m_bfHelpTips; } set { m_bfHelpTips = value; } }
		public bool fRecurseBugChildren { get { return m_fRecurseBugChildren; } set { m_fRecurseBugChildren = value; } }
		public bool fPaletteExpanded { get { return m_fPaletteExpanded; } set { m_fPaletteExpanded = value; } }
		public bool fPaletteModified { get { return m_fPaletteModified; } set { m_fPaletteModified = value; } }
		public bool fGridView { get { return m_fGridView; } set { m_fGridView = value; } }
		public bool fMostRecentEventFirst { get { return m_fMostRecentEventFirst; } set { m_fMostRecentEventFirst = value; } }
		/// <summary>fCommunity and fVirtual as loaded, before any change.</summary>
		internal bool fCommunityOrig { get { return m_fCommunityOrig; } }
		internal bool fVirtualOrig { get { return m_fVirtualOrig; } }

		/// <summary>Person ixPerson (cached), null when there is none.</summary>
		internal static CPerson GetPerson(int ixPerson)
		{
			return __Global.__Current.GetCPerson(ixPerson);
		}

		/// <summary>The maintenance service (-2): an administrator that is not stored.</summary>
		internal static CPerson GetMaintenanceServicePerson()
		{
			CPerson person = new CPerson();
			person.m_ixPerson = ixPersonMaintenanceService;
			person.m_sFullName = "DrataRa";
			person.m_fAdministrator = true;
			person.m_fConfirmed = true;
			person.fLoaded = true;
			return person;
		}

		// -------------------------------------------------------------
		// Loading
		// -------------------------------------------------------------
		internal override bool Load(int ixPerson)
		{
			if (ixPerson == ixPersonMaintenanceService)
			{
				CopyFrom(GetMaintenanceServicePerson());
				return true;
			}
			return base.Load(ixPerson);
		}

		/// <summary>Loads from the current row of rs when given, else person sIxPerson.</summary>
		internal bool Load(string sIxPerson, RecordSet rs)
		{
			if (rs != null)
			{
				return Load(rs);
			}
			return Information.IsNumeric(sIxPerson) && Load(Conversion.CLng(sIxPerson));
		}

		protected override void AfterLoad(RecordSet rs)
		{
			m_fCommunityOrig = m_fCommunity;
			m_fVirtualOrig = m_fVirtual;
		}

		private void CopyFrom(CPerson person)
		{
			m_ixPerson = person.m_ixPerson;
			m_sFullName = person.m_sFullName;
			m_fAdministrator = person.m_fAdministrator;
			m_fCommunity = m_fCommunityOrig = person.m_fCommunity;
			m_fVirtual = m_fVirtualOrig = person.m_fVirtual;
			m_fDeleted = person.m_fDeleted;
			m_fConfirmed = person.m_fConfirmed;
			fLoaded = person.fLoaded;
		}

		/// <summary>
		/// Loads only the name and the kind of account, for when the full row cannot be read.
		/// </summary>
		internal bool LoadMinimal(int ixPerson)
		{
			return LoadColumns(ixPerson, "ixPerson, sFullName, fAdministrator, fCommunity, fVirtual, fDeleted, fConfirmed");
		}

		/// <summary>Loads what the permission checks need: the kind of account.</summary>
		internal bool LoadPermissions(int ixPerson)
		{
			return LoadColumns(ixPerson, "ixPerson, sFullName, fAdministrator, fCommunity, fVirtual, fDeleted, fConfirmed");
		}

		private bool LoadColumns(int ixPerson, string sColumns)
		{
			CCmd cmd;
			RecordSet rs;
			CPerson person = new CPerson();
			if (ixPerson == ixPersonMaintenanceService)
			{
				CopyFrom(GetMaintenanceServicePerson());
				return true;
			}
			cmd = __Global.__Current.GetCmd("SELECT " + sColumns + " FROM Person WHERE ixPerson = ?", "I");
			cmd.SetParam(1, ixPerson);
			rs = cmd.Execute();
			try
			{
				if (rs.EOF)
				{
					fLoaded = false;
					return false;
				}
				person.m_ixPerson = Conversion.CLng(rs["ixPerson"].Value);
				person.m_sFullName = __Global.__Current.NullToBlank(rs["sFullName"]);
				person.m_fAdministrator = __Global.__Current.NullToZero(rs["fAdministrator"]) != 0;
				person.m_fCommunity = __Global.__Current.NullToZero(rs["fCommunity"]) != 0;
				person.m_fVirtual = __Global.__Current.NullToZero(rs["fVirtual"]) != 0;
				person.m_fDeleted = __Global.__Current.NullToZero(rs["fDeleted"]) != 0;
				person.m_fConfirmed = __Global.__Current.NullToZero(rs["fConfirmed"]) != 0;
				person.fLoaded = true;
				CopyFrom(person);
				return true;
			}
			finally
			{
				__Global.__Current.CloseRS(ref rs);
			}
		}

		/// <summary>
		/// Loads the person not deleted with address sEmail, or else named sName; false when
		/// neither matches.
		/// </summary>
		internal bool LoadFromNameEmail(string sName, string sEmail)
		{
			CCmd cmd = __Global.__Current.GetCmd("SELECT ixPerson FROM Person WHERE fDeleted = 0 AND sEmail = ? ORDER BY ixPerson", "S");
			cmd.SetParam(1, sEmail ?? "");
			if (!string.IsNullOrEmpty(sEmail) && Load(cmd.ExecuteScalarInt32(-1)))
			{
				return true;
			}
			return !string.IsNullOrEmpty(sName) && Load(__Global.__Current.FindPersonByName(sName));
		}

		/// <summary>
		/// Takes the fields the person forms post (those present), including the account type
		/// nType (see eType) and the typed password pair.
		/// </summary>
		internal void LoadFromRequest()
		{
			var req = __Global.__Current.Request;
			int nType;
			if (req["sFullName"] != null) sFullName = Strings.Trim(req["sFullName"]);
			if (req["sEmail"] != null) sEmail = Strings.Trim(req["sEmail"]);
			if (req["sPhone"] != null) sPhone = req["sPhone"];
			if (req["sHomepage"] != null) sHomepage = Strings.Trim(req["sHomepage"]);
			if (req["sSnippetKey"] != null) sSnippetKey = req["sSnippetKey"];
			if (req["sLocale"] != null) sLocale = req["sLocale"];
			if (req["sLanguage"] != null) sLanguage = req["sLanguage"];
			if (req["sTimeZoneKey"] != null) sTimeZoneKey = req["sTimeZoneKey"];
			if (req["fNotify"] != null) fNotify = __Global.__Current.IntRequest("fNotify") == 1;
			if (req["fEscalationReport"] != null) fEscalationReport = __Global.__Current.IntRequest("fEscalationReport");
			if (req["fExpert"] != null) fExpert = __Global.__Current.IntRequest("fExpert") == 1;
			if (req["fMostRecentEventFirst"] != null) fMostRecentEventFirst = __Global.__Current.IntRequest("fMostRecentEventFirst") == 1;
			// The kind and status of an account are on the form of an administrator only, and
			// nobody changes his own status.
			if (req["fDeleted"] != null && __Global.__Current.IsAdmin() && ixPerson != __Global.__Current.GetPersonID()) fDeleted = __Global.__Current.IntRequest("fDeleted") == 1;
			if (req["nType"] != null && __Global.__Current.IsAdmin())
			{
				nType = __Global.__Current.IntRequest("nType");
				fAdministrator = nType == (int)eType.Administrator;
				fCommunity = nType == (int)eType.Community;
				fVirtual = nType == (int)eType.Virtual;
			}
			sPassword1 = req["sPassword1"] ?? "";
			sPassword2 = req["sPassword2"] ?? "";
		}

		// -------------------------------------------------------------
		// Permissions: a person is seen by those who can see them and changed by themselves and
		// by administrators.
		// -------------------------------------------------------------
		public bool IsReadable()
		{
			return IsReadableByPerson(__Global.__Current.GetPersonID());
		}

		[ProxyRequireCanSee("ixPerson")]
		public bool IsReadableByPerson(int ixPerson)
		{
			return ixPerson == this.ixPerson || __Global.__Current.GetPermissionManager().CanSee(ixPerson, this.ixPerson);
		}

		public bool IsWritable()
		{
			return IsWritableByPerson(__Global.__Current.GetPersonID());
		}

		[ProxyRequireCanSee("ixPerson")]
		public bool IsWritableByPerson(int ixPerson)
		{
			return (ixPerson == this.ixPerson && ixPerson > 1) || __Global.__Current.IsAdmin(ixPerson);
		}

		/// <summary>An administrator with a full account (not community, virtual or deleted).</summary>
		[ProxyRequireRead]
		public bool IsSiteAdmin()
		{
			return fAdministrator && !fCommunity && !fVirtual && !fDeleted;
		}

		[ProxyRequireRead]
		public PermissionLevel GetPermissionLevel()
		{
			if (IsSiteAdmin()) return PermissionLevel.Administrator;
			if (ixPerson < 2 && ixPerson != ixPersonMaintenanceService) return PermissionLevel.Public;
			if (fCommunity) return PermissionLevel.Community;
			return PermissionLevel.Normal;
		}

		/// <summary>Counts toward the licensed users: a full account that is not deleted.</summary>
		[ProxyRequireRead]
		public bool UsesALicense()
		{
			return !fDeleted && !fVirtual && !fCommunity && ixPerson > 1;
		}

		[ProxyRequireRead]
		public bool CanSeeCases()
		{
			return IsSiteAdmin() || __Global.__Current.CanSeeCases(ixPerson);
		}

		/// <summary>This person may see person ixPersonOther.</summary>
		[ProxyRequireRead]
		public bool CanSee(int ixPersonOther)
		{
			return IsSiteAdmin() || __Global.__Current.GetPermissionManager().CanSee(ixPerson, ixPersonOther);
		}

		[ProxyRequireRead]
		public bool IsSectionAdmin(ACLSection nSection, int ixSection)
		{
			return IsSiteAdmin() || (nSection != ACLSection.Mailbox && __Global.__Current.IsSectionAdmin(nSection, ixSection, ixPerson));
		}

		/// <summary>Administers at least one section of the kind (mailboxes: site admins only).</summary>
		[ProxyRequireRead]
		public bool IsSectionAdminOfAny(ACLSection nSection)
		{
			return IsSiteAdmin() || (nSection != ACLSection.Mailbox && HasAnySection(nSection, ACLPermission.Administer));
		}

		internal bool IsAdminOfAny(ACLSection nSection)
		{
			return IsSectionAdminOfAny(nSection);
		}

		/// <summary>Has at least iPermission on section ixSection, or on some section when it is omitted.</summary>
		internal bool CanRead(ACLSection nSection, int? ixSection = null)
		{
			return HasPermission(nSection, ixSection, ACLPermission.Read);
		}

		internal bool CanWrite(ACLSection nSection, int? ixSection = null)
		{
			return HasPermission(nSection, ixSection, ACLPermission.Write);
		}

		private bool HasPermission(ACLSection nSection, int? ixSection, int iPermission)
		{
			if (IsSiteAdmin()) return true;
			if (!ixSection.HasValue) return HasAnySection(nSection, iPermission);
			return __Global.__Current.PersonHasPermission(ixPerson, ixSection.Value, nSection, iPermission);
		}

		private bool HasAnySection(ACLSection nSection, int iPermission)
		{
			foreach (string s in __Global.__Current.GetPermissionManager().GetSectionIDsForPerson(nSection, ixPerson, iPermission).Split(','))
			{
				if (Conversion.CLng(s.Trim() == "" ? "0" : s.Trim()) > 0) return true;
			}
			return false;
		}

		// -------------------------------------------------------------
		// Community accounts
		// -------------------------------------------------------------
		internal bool IsConfirmedCommunity()
		{
			return fCommunity && fConfirmed;
		}

		internal bool IsUnconfirmedCommunity()
		{
			return fCommunity && !fConfirmed;
		}

		/// <summary>An unconfirmed community account registered over 48 hours ago (it is due for deletion).</summary>
		internal bool IsTimedOutCommunity()
		{
			return IsUnconfirmedCommunity() && (dtRegistered == Information.vbInvalidDate || Dates.DateDiff("h", dtRegistered, Dates.UTCNow(), null, null) >= cHoursToConfirmCommunity);
		}

		// -------------------------------------------------------------
		// Subscriptions
		// -------------------------------------------------------------
		private static string SubscriptionColumn(SubscriptionType nType)
		{
			switch (nType)
			{
				case SubscriptionType.WikiPage: return "ixWikiPage";
				case SubscriptionType.DiscussTopic: return "ixDiscussTopic";
				default: return "ixBug";
			}
		}

		[ProxyRequireRead]
		public bool IsSubscribed(int ix, SubscriptionType nSubscriptionType = SubscriptionType.Bug)
		{
			CCmd cmd = __Global.__Current.GetCmd("SELECT COUNT(*) FROM Subscriptions WHERE ixPerson = ? AND " + SubscriptionColumn(nSubscriptionType) + " = ?", "II");
			cmd.SetParam(1, ixPerson);
			cmd.SetParam(2, ix);
			return ix != 0 && cmd.ExecuteScalarInt32(0) > 0;
		}

		[ProxyRequireWrite]
		public void Subscribe(int ix, SubscriptionType nSubscriptionType = SubscriptionType.Bug)
		{
			CInsertQuery insert;
			if (ix == 0 || IsSubscribed(ix, nSubscriptionType))
			{
				return;
			}
			insert = new CInsertQuery("Subscriptions");
			insert.InsertInt("ixPerson", ixPerson);
			insert.InsertInt(SubscriptionColumn(nSubscriptionType), ix);
			insert.Execute();
		}

		[ProxyRequireWrite]
		public void Unsubscribe(int ix, SubscriptionType nSubscriptionType = SubscriptionType.Bug)
		{
			CCmd cmd = __Global.__Current.GetCmd("DELETE FROM Subscriptions WHERE ixPerson = ? AND " + SubscriptionColumn(nSubscriptionType) + " = ?", "II");
			cmd.SetParam(1, ixPerson);
			cmd.SetParam(2, ix);
			cmd.ExecuteNonQuery();
		}

		/// <summary>Subscribed to every case of sBugs (a comma-separated list).</summary>
		internal bool IsSubscribedToBug(string sBugs)
		{
			bool fAny = false;
			foreach (string s in (sBugs ?? "").Split(','))
			{
				if (!Information.IsNumeric(s.Trim())) continue;
				if (!IsSubscribed(Conversion.CLng(s.Trim()), SubscriptionType.Bug)) return false;
				fAny = true;
			}
			return fAny;
		}

		internal bool IsSubscribedToWikiPage(int ixWikiPage)
		{
			return IsSubscribed(ixWikiPage, SubscriptionType.WikiPage);
		}

		internal bool IsSubscribedToDiscussTopic(int ixDiscussTopic)
		{
			return IsSubscribed(ixDiscussTopic, SubscriptionType.DiscussTopic);
		}

		// -------------------------------------------------------------
		// Remembered preferences (one column each, no cache clearing)
		// -------------------------------------------------------------

		/// <summary>The area, version and computer last entered on a case become the person's defaults.</summary>
		internal void RememberPreferences(int ixArea, string sVersion, string sComputer)
		{
			m_ixArea = ixArea;
			m_sVersion = Strings.Left(sVersion ?? "", 40);
			m_sComputer = Strings.Left(sComputer ?? "", 80);
			SaveColumn("ixArea");
			SaveColumn("sVersion");
			SaveColumn("sComputer");
		}

		internal void RememberRecurseBugPreference(bool fRecurse)
		{
			m_fRecurseBugChildren = fRecurse;
			SaveColumn("fRecurseBugChildren");
		}

		/// <summary>The From address of the person's mail.</summary>
		internal void SetMailboxFrom(string sFrom)
		{
			m_sFrom = Strings.Left(sFrom ?? "", 255);
			SaveColumn("sFrom");
		}

		internal void SetDtLastActivity(System.DateTime dt)
		{
			m_dtLastActivity = dt;
			SaveColumn("dtLastActivity");
		}

		/// <summary>Stores person ixPerson's list kind (grid or not) and the view of the current filter.</summary>
		internal void SetGridViewString(int ixPerson, bool fGridView, string sView)
		{
			CCmd cmd = __Global.__Current.GetCmd("UPDATE Person SET fGridView = ?, FILTER_sView = ? WHERE ixPerson = ?", "IAI");
			cmd.SetParam(1, fGridView ? 1 : 0);
			cmd.SetParam(2, sView ?? "");
			cmd.SetParam(3, ixPerson);
			cmd.ExecuteNonQuery();
			if (ixPerson == this.ixPerson) m_fGridView = fGridView;
		}

		// -------------------------------------------------------------
		// Saving
		// -------------------------------------------------------------

		/// <summary>
		/// Sets a new password (sPassword1 twice). False, with errPassword set, when the two
		/// differ or, on a site with passwords, the password is blank.
		/// </summary>
		internal bool SetPassword(string sPassword1, string sPassword2)
		{
			__Global g = __Global.__Current;
			sPassword1 = sPassword1 ?? "";
			if (sPassword1 != (sPassword2 ?? ""))
			{
				g.errPassword = g.FB_MUST_MATCH;
				return false;
			}
			if (sPassword1.Length == 0 && g.PasswordsOrLDAP())
			{
				g.errPassword = g.FB_NOT_PROPER_PASSWORD;
				return false;
			}
			this.sPassword1 = sPassword1;
			m_sPasswordVersion = "";
			m_sPassword = g.EncryptPassword(sPassword1, m_sPasswordVersion, g.GetUniqueID(g.SaltLength(m_sPasswordVersion)));
			if (ixPerson > 0)
			{
				SaveColumn("sPassword");
				SaveColumn("sPasswordVersion");
				CCmd cmd = g.GetCmd("UPDATE Person SET cFailedLogons = 0 WHERE ixPerson = ?", "I");
				cmd.SetParam(1, ixPerson);
				cmd.ExecuteNonQuery();
			}
			return true;
		}

		/// <summary>
		/// Checks and saves the person as person ixPerson (-1: a new one). The name must not be
		/// blank (errName) and neither the name nor the email address may belong to another
		/// person not deleted (errName, errEmail); community accounts need an address; a homepage
		/// must be a web address (errHomepage). Unless fSkipPassword, the typed pair becomes the
		/// password (see SetPassword); others than administrators must give the old one (errPassword).
		/// fCommunity, when given, sets the kind of account. A new community account is
		/// unconfirmed; it, and a new account with fEmailPassword (the password not typed but
		/// mailed), is mailed a link to choose its password. Only the person or an administrator may change an existing account (errAdmin).
		/// </summary>
		internal bool Modify(int ixPerson, bool? fSkipPassword, bool? fEmailPassword, bool? fCommunity)
		{
			__Global g = __Global.__Current;
			bool fNew = ixPerson == -1;
			bool fOk = true;
			CCmd cmd;
			if (!fNew && g.GetPersonID() != ixPerson && !g.IsAdmin())
			{
				g.errAdmin = g.FB_NO_PERMISSION;
				return false;
			}
			this.ixPerson = ixPerson;
			if (fCommunity.HasValue) m_fCommunity = fCommunity.Value;
			if (m_fCommunity || m_fVirtual) m_fAdministrator = false;
			m_sFullName = Strings.Trim(m_sFullName ?? "");
			m_sEmail = Strings.Trim(m_sEmail ?? "");
			if (m_sFullName.Length == 0 || m_sFullName.Length > 50)
			{
				g.errName = g.FB_ENTER_FULL_NAME;
				fOk = false;
			}
			else
			{
				cmd = g.GetCmd("SELECT COUNT(*) FROM Person WHERE fDeleted = 0 AND sFullName = ? AND ixPerson <> ?", "SI");
				cmd.SetParam(1, m_sFullName);
				cmd.SetParam(2, ixPerson);
				if (cmd.ExecuteScalarInt32(0) > 0)
				{
					g.errName = g.FB_IN_USE;
					fOk = false;
				}
			}
			if (m_sEmail.Length == 0 && m_fCommunity)
			{
				g.errEmail = g.FB_EMAIL_REQUIRED_PUBLIC;
				fOk = false;
			}
			else if (m_sEmail.Length > 0)
			{
				cmd = g.GetCmd("SELECT COUNT(*) FROM Person WHERE fDeleted = 0 AND sEmail = ? AND ixPerson <> ?", "SI");
				cmd.SetParam(1, m_sEmail);
				cmd.SetParam(2, ixPerson);
				if (cmd.ExecuteScalarInt32(0) > 0)
				{
					g.errEmail = g.FB_EMAIL_ADDRESS_ALREADY_USED;
					fOk = false;
				}
			}
			if (m_sHomepage.Length > 0 && !(m_sHomepage.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || m_sHomepage.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
			{
				g.errHomepage = g.FB_INVALID_URL;
				fOk = false;
			}
			// Others than administrators give their old password (sPassword) to change it.
			if (fOk && !fNew && sPassword1.Length > 0 && !g.IsAdmin() && g.EncryptPassword(g.Request["sPassword"], m_sPasswordVersion, Strings.Left(m_sPassword, g.SaltLength(m_sPasswordVersion))) != m_sPassword)
			{
				g.errPassword = g.FB_BAD_PASSWORD;
				fOk = false;
			}
			if (fOk && fSkipPassword != true && !m_fVirtual && (fNew || sPassword1.Length > 0))
			{
				fOk = SetPassword(sPassword1, sPassword2);
			}
			if (!fOk)
			{
				return false;
			}
			if (fNew)
			{
				m_dtRegistered = Dates.UTCNow();
				m_fConfirmed = !m_fCommunity;
			}
			Commit();
			if (fNew && (m_fCommunity || fEmailPassword == true) && !m_fVirtual && fSkipPassword == true && g.PasswordsOrLDAP())
			{
				g.SendForgotPasswordEmail(this.ixPerson);
			}
			return true;
		}

		[ProxyRequireWrite, ProxyForceReload]
		public bool Commit()
		{
			return CommitWithCacheClearLevel(CacheClear.All);
		}

		/// <summary>Saves the row (as Commit; callers pass how far caches need clearing).</summary>
		internal bool CommitWithCacheClearLevel(CacheClear nCacheClearLevel)
		{
			int ixBugWorkingOnBefore = 0;
			if (m_ixPerson > 0)
			{
				CCmd cmd = __Global.__Current.GetCmd("SELECT ixBugWorkingOn FROM Person WHERE ixPerson = ?", "I");
				cmd.SetParam(1, m_ixPerson);
				ixBugWorkingOnBefore = cmd.ExecuteScalarInt32(0);
			}
			SaveRow();
			// Work on another case (or on none) ends the time interval open and starts one on the new case.
			if (m_ixPerson > 0 && ixBugWorkingOnBefore != m_ixBugWorkingOn)
			{
				CTimeInterval.WorkOn(m_ixPerson, m_ixBugWorkingOn);
			}
			return true;
		}

		// -------------------------------------------------------------
		// Proxies
		// -------------------------------------------------------------
		internal Plugins.Entity.CPerson GetProxy()
		{
			return WrapWithProxy(this);
		}

		internal static Plugins.Entity.CPerson WrapWithProxy(CPerson person)
		{
			return new Plugins.Entity.CPerson(person, person.IsReadable(), person.IsWritable(), null);
		}
	}
}
