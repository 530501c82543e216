/*****
  * PersonProxy.cs
  * THIS FILE IS GENERATED FROM PersonProxy.xml -- DO NOT EDIT BY HAND!
  * 
  *     PersonProxy object
  */
namespace ObdaLor.DrataRa.Plugins.Entity {
	using System;
	using System.Runtime.InteropServices;
	
	using Wasabi;
	using Wasabi.Runtime;
	using Strings = Wasabi.Runtime.Strings;
	
	using ObdaLor.Core;
	using ObdaLor.DrataRa;

	using ObdaLor.DrataRa.Plugins;
	using ObdaLor.DrataRa.Plugins.Entity;
	using __Global = ObdaLor.DrataRa.__Global;
	
	/// <summary>
	/// ObdaLor.DrataRa.Plugins.Entity.CPerson
	/// </summary>
	[Serializable]
	[CodeGenerator("proxy", "Person")]
	public class CPerson : CProxyBase {
		public const Int32 IxPersonMaintenanceService = -2;
		
		public const Int32 IxPersonPublic = -1;
		
		public const Int32 IxPersonClosed = 1;
		
		internal ObdaLor.DrataRa.CPerson inner;
		Int32 m_ixPerson;
		String m_sFullName;
		String m_sEmail;
		String m_sPhone;
		String m_sSnippetKey;
		Boolean m_fNotify;
		Int32 m_fEscalationReport;
		Boolean m_fExpert;
		Boolean m_fDeleted;
		Boolean m_fAdministrator;
		Boolean m_fCommunity;
		Boolean m_fConfirmed;
		Boolean m_fVirtual;
		String m_sVersion;
		String m_sComputer;
		String m_sFrom;
		Int32 m_ixArea;
		Int32 m_ixBugWorkingOn;
		String m_sContractSeen;
		String m_sVersionSeen;
		String m_sVersionSeenKiln;
		String m_sLDAPUid;
		String m_sLocale;
		String m_sLanguage;
		String m_sHomepage;
		System.DateTime m_dtRegistered;
		String m_sTimeZoneKey;
		Int32 m_bfHelpTips;
		Boolean m_fRecurseBugChildren;
		Boolean m_fPaletteExpanded;
		Boolean m_fPaletteModified;
		Boolean m_fGridView;
		Boolean m_fMostRecentEventFirst;
		
		Plugins.CPluginJoin pluginJoin;
		Wasabi.Runtime.WasabiDictionary<object> dictQueryFields;
		
		internal CPerson(
			ObdaLor.DrataRa.CPerson person,
			
			Boolean fReadable,
			Boolean fWritable,
			[Optional] ObdaLor.DrataRa.CPerson personUser
		) : base(
			fReadable,
			fWritable,
			personUser
		) {
			inner = person;
			m_ixPerson = person.ixPerson;
			m_sFullName = person.sFullName;
			m_sEmail = person.sEmail;
			m_sPhone = person.sPhone;
			m_sSnippetKey = person.sSnippetKey;
			m_fNotify = person.fNotify;
			m_fEscalationReport = person.fEscalationReport;
			m_fExpert = person.fExpert;
			m_fDeleted = person.fDeleted;
			m_fAdministrator = person.fAdministrator;
			m_fCommunity = person.fCommunity;
			m_fConfirmed = person.fConfirmed;
			m_fVirtual = person.fVirtual;
			m_sVersion = person.sVersion;
			m_sComputer = person.sComputer;
			m_sFrom = person.sFrom;
			m_ixArea = person.ixArea;
			m_ixBugWorkingOn = person.ixBugWorkingOn;
			m_sContractSeen = person.sContractSeen;
			m_sVersionSeen = person.sVersionSeen;
			m_sVersionSeenKiln = person.sVersionSeenKiln;
			m_sLDAPUid = person.sLDAPUid;
			m_sLocale = person.sLocale;
			m_sLanguage = person.sLanguage;
			m_sHomepage = person.sHomepage;
			m_dtRegistered = person.dtRegistered;
			m_sTimeZoneKey = person.sTimeZoneKey;
			m_bfHelpTips = person.bfHelpTips;
			m_fRecurseBugChildren = person.fRecurseBugChildren;
			m_fPaletteExpanded = person.fPaletteExpanded;
			m_fPaletteModified = person.fPaletteModified;
			m_fGridView = person.fGridView;
			m_fMostRecentEventFirst = person.fMostRecentEventFirst;
			InitFields();
		}
		
		public Int32 ixPerson {
			get {
				Int32 vReturn = 0;
				if (!IgnorePermissions) {}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_ixPerson;
				return vReturn;
			}
		}
		
		public String sFullName {
			get {
				String vReturn = null;
				if (!IgnorePermissions) {}
				if (fDirty) {
					ReloadFields();
				}
				if (!IsReadable && !IgnorePermissions) {
					vReturn = __Global.__Current.FB_USER + " " + ixPerson;
				} else {
					vReturn = m_sFullName;
				}
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.sFullName = value;
				m_sFullName = value;
			}
		}
		
		public String sEmail {
			get {
				String vReturn = null;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_sEmail;
				return vReturn;
			}
		}
		
		public String sPhone {
			get {
				String vReturn = null;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_sPhone;
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.sPhone = value;
				m_sPhone = value;
			}
		}
		
		public String sSnippetKey {
			get {
				String vReturn = null;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_sSnippetKey;
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.sSnippetKey = value;
				m_sSnippetKey = value;
			}
		}
		
		public Boolean fNotify {
			get {
				Boolean vReturn = false;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_fNotify;
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.fNotify = value;
				m_fNotify = value;
			}
		}
		
		public Int32 fEscalationReport {
			get {
				Int32 vReturn = 0;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_fEscalationReport;
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.fEscalationReport = value;
				m_fEscalationReport = value;
			}
		}
		
		public Boolean fExpert {
			get {
				Boolean vReturn = false;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_fExpert;
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.fExpert = value;
				m_fExpert = value;
			}
		}
		
		public Boolean fDeleted {
			get {
				Boolean vReturn = false;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_fDeleted;
				return vReturn;
			}
		}
		
		public Boolean fAdministrator {
			get {
				Boolean vReturn = false;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_fAdministrator;
				return vReturn;
			}
		}
		
		public Boolean fCommunity {
			get {
				Boolean vReturn = false;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_fCommunity;
				return vReturn;
			}
		}
		
		public Boolean fConfirmed {
			get {
				Boolean vReturn = false;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_fConfirmed;
				return vReturn;
			}
		}
		
		public Boolean fVirtual {
			get {
				Boolean vReturn = false;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_fVirtual;
				return vReturn;
			}
		}
		
		public String sVersion {
			get {
				String vReturn = null;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_sVersion;
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.sVersion = value;
				m_sVersion = value;
			}
		}
		
		public String sComputer {
			get {
				String vReturn = null;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_sComputer;
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.sComputer = value;
				m_sComputer = value;
			}
		}
		
		public String sFrom {
			get {
				String vReturn = null;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_sFrom;
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.sFrom = value;
				m_sFrom = value;
			}
		}
		
		public Int32 ixArea {
			get {
				Int32 vReturn = 0;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_ixArea;
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.ixArea = value;
				m_ixArea = value;
			}
		}
		
		public Int32 ixBugWorkingOn {
			get {
				Int32 vReturn = 0;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_ixBugWorkingOn;
				return vReturn;
			}
		}
		
		public String sContractSeen {
			get {
				String vReturn = null;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_sContractSeen;
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.sContractSeen = value;
				m_sContractSeen = value;
			}
		}
		
		public String sVersionSeen {
			get {
				String vReturn = null;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_sVersionSeen;
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.sVersionSeen = value;
				m_sVersionSeen = value;
			}
		}
		
		public String sVersionSeenKiln {
			get {
				String vReturn = null;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_sVersionSeenKiln;
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.sVersionSeenKiln = value;
				m_sVersionSeenKiln = value;
			}
		}
		
		public String sLDAPUid {
			get {
				String vReturn = null;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_sLDAPUid;
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.sLDAPUid = value;
				m_sLDAPUid = value;
			}
		}
		
		public String sLocale {
			get {
				String vReturn = null;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_sLocale;
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.sLocale = value;
				m_sLocale = value;
			}
		}
		
		public String sLanguage {
			get {
				String vReturn = null;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_sLanguage;
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.sLanguage = value;
				m_sLanguage = value;
			}
		}
		
		public String sHomepage {
			get {
				String vReturn = null;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_sHomepage;
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.sHomepage = value;
				m_sHomepage = value;
			}
		}
		
		public System.DateTime dtRegistered {
			get {
				System.DateTime vReturn = default(System.DateTime);
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_dtRegistered;
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.dtRegistered = value;
				m_dtRegistered = value;
			}
		}
		
		public String sTimeZoneKey {
			get {
				String vReturn = null;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_sTimeZoneKey;
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.sTimeZoneKey = value;
				m_sTimeZoneKey = value;
			}
		}
		
		public System.DateTime dtLastDailyTask {
			get {
				System.DateTime vReturn = default(System.DateTime);
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = inner.dtLastDailyTask;
				return vReturn;
			}
		}
		
		public System.DateTime dtLastScheduleMaint {
			get {
				System.DateTime vReturn = default(System.DateTime);
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = inner.dtLastScheduleMaint;
				return vReturn;
			}
		}
		
		public System.DateTime dtLastActivity {
			get {
				System.DateTime vReturn = default(System.DateTime);
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = inner.dtLastActivity;
				return vReturn;
			}
		}
		
		public Int32 bfHelpTips {
			get {
				Int32 vReturn = 0;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_bfHelpTips;
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.bfHelpTips = value;
				m_bfHelpTips = value;
			}
		}
		
		public Boolean fRecurseBugChildren {
			get {
				Boolean vReturn = false;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_fRecurseBugChildren;
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.fRecurseBugChildren = value;
				m_fRecurseBugChildren = value;
			}
		}
		
		public Boolean fPaletteExpanded {
			get {
				Boolean vReturn = false;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_fPaletteExpanded;
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.fPaletteExpanded = value;
				m_fPaletteExpanded = value;
			}
		}
		
		public Boolean fPaletteModified {
			get {
				Boolean vReturn = false;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_fPaletteModified;
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.fPaletteModified = value;
				m_fPaletteModified = value;
			}
		}
		
		public Boolean fGridView {
			get {
				Boolean vReturn = false;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_fGridView;
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.fGridView = value;
				m_fGridView = value;
			}
		}
		
		public Boolean fMostRecentEventFirst {
			get {
				Boolean vReturn = false;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_fMostRecentEventFirst;
				return vReturn;
			}
			set {
				if (!IgnorePermissions) {
					AssertWritable();
				}
				fDirty = true;
				inner.fMostRecentEventFirst = value;
				m_fMostRecentEventFirst = value;
			}
		}
		
		protected override void ReloadFields() {
			ReloadFieldsFrom(inner.GetProxy());
			fDirty = false;
		}
		
		protected override void ReloadFieldsFrom(CProxyReadOnlyBase proxy) {
			CPerson that = null;
			that = (CPerson) proxy;
			m_ixPerson = that.m_ixPerson;
			m_sFullName = that.m_sFullName;
			m_sEmail = that.m_sEmail;
			m_sPhone = that.m_sPhone;
			m_sSnippetKey = that.m_sSnippetKey;
			m_fNotify = that.m_fNotify;
			m_fEscalationReport = that.m_fEscalationReport;
			m_fExpert = that.m_fExpert;
			m_fDeleted = that.m_fDeleted;
			m_fAdministrator = that.m_fAdministrator;
			m_fCommunity = that.m_fCommunity;
			m_fConfirmed = that.m_fConfirmed;
			m_fVirtual = that.m_fVirtual;
			m_sVersion = that.m_sVersion;
			m_sComputer = that.m_sComputer;
			m_sFrom = that.m_sFrom;
			m_ixArea = that.m_ixArea;
			m_ixBugWorkingOn = that.m_ixBugWorkingOn;
			m_sContractSeen = that.m_sContractSeen;
			m_sVersionSeen = that.m_sVersionSeen;
			m_sVersionSeenKiln = that.m_sVersionSeenKiln;
			m_sLDAPUid = that.m_sLDAPUid;
			m_sLocale = that.m_sLocale;
			m_sLanguage = that.m_sLanguage;
			m_sHomepage = that.m_sHomepage;
			m_dtRegistered = that.m_dtRegistered;
			m_sTimeZoneKey = that.m_sTimeZoneKey;
			m_bfHelpTips = that.m_bfHelpTips;
			m_fRecurseBugChildren = that.m_fRecurseBugChildren;
			m_fPaletteExpanded = that.m_fPaletteExpanded;
			m_fPaletteModified = that.m_fPaletteModified;
			m_fGridView = that.m_fGridView;
			m_fMostRecentEventFirst = that.m_fMostRecentEventFirst;
			ReinitFields(proxy);
			fDirty = false;
			fReadable = that.fReadable;
			fWritable = that.fWritable;
		}
		
		void InitFields() {
			pluginJoin = new Plugins.CPluginJoin(inner.pluginJoin);
			dictQueryFields = inner.dictQueryFields;
		}
		
		void ReinitFields(CProxyReadOnlyBase proxyNew) {
			CPerson that = null;
			that = (CPerson) proxyNew;
			pluginJoin = that.pluginJoin;
			dictQueryFields = that.dictQueryFields;
		}
		
		public Boolean IsReadableByPerson(Int32 ixPerson) {
			Boolean vReturn = false;
			Boolean fPluginReturn = false;
			if (!IgnorePermissions) {
				AssertCanSee(ixPerson);
			}
			fDirty = true;
			vReturn = inner.IsReadableByPerson(ixPerson);
			fPluginReturn = vReturn;
			return fPluginReturn;
		}
		
		public Boolean IsWritableByPerson(Int32 ixPerson) {
			Boolean vReturn = false;
			Boolean fPluginReturn = false;
			if (!IgnorePermissions) {
				AssertCanSee(ixPerson);
			}
			fDirty = true;
			vReturn = inner.IsWritableByPerson(ixPerson);
			fPluginReturn = vReturn;
			return fPluginReturn;
		}
		
		public Boolean IsSiteAdmin() {
			Boolean vReturn = false;
			Boolean fPluginReturn = false;
			if (!IgnorePermissions) {
				AssertReadable();
			}
			fDirty = true;
			vReturn = inner.IsSiteAdmin();
			fPluginReturn = vReturn;
			return fPluginReturn;
		}
		
		public PermissionLevel GetPermissionLevel() {
			PermissionLevel vReturn = default(PermissionLevel);
			PermissionLevel fPluginReturn = default(PermissionLevel);
			if (!IgnorePermissions) {
				AssertReadable();
			}
			fDirty = true;
			vReturn = inner.GetPermissionLevel();
			fPluginReturn = vReturn;
			return fPluginReturn;
		}
		
		public Boolean Commit() {
			Boolean vReturn = false;
			Boolean fPluginReturn = false;
			if (!IgnorePermissions) {
				AssertWritable();
			}
			fDirty = true;
			vReturn = inner.Commit();
			ReloadFields();
			fPluginReturn = vReturn;
			return fPluginReturn;
		}
		
		public Boolean IsSubscribed(Int32 ixBug) {
			Boolean vReturn = false;
			Boolean fPluginReturn = false;
			if (!IgnorePermissions) {
				AssertReadable();
			}
			fDirty = true;
			vReturn = inner.IsSubscribed(ixBug);
			fPluginReturn = vReturn;
			return fPluginReturn;
		}
		
		public Boolean IsSubscribed(Int32 ix, SubscriptionType nSubscriptionType) {
			Boolean vReturn = false;
			Boolean fPluginReturn = false;
			if (!IgnorePermissions) {
				AssertReadable();
			}
			fDirty = true;
			vReturn = inner.IsSubscribed(ix, nSubscriptionType);
			fPluginReturn = vReturn;
			return fPluginReturn;
		}
		
		public void Subscribe(Int32 ixBug) {
			if (!IgnorePermissions) {
				AssertWritable();
			}
			fDirty = true;
			inner.Subscribe(ixBug);
		}
		
		public void Subscribe(Int32 ix, SubscriptionType nSubscriptionType) {
			if (!IgnorePermissions) {
				AssertWritable();
			}
			fDirty = true;
			inner.Subscribe(ix, nSubscriptionType);
		}
		
		public void Unsubscribe(Int32 ixBug) {
			if (!IgnorePermissions) {
				AssertWritable();
			}
			fDirty = true;
			inner.Unsubscribe(ixBug);
		}
		
		public void Unsubscribe(Int32 ix, SubscriptionType nSubscriptionType) {
			if (!IgnorePermissions) {
				AssertWritable();
			}
			fDirty = true;
			inner.Unsubscribe(ix, nSubscriptionType);
		}
		
		public Boolean IsSectionAdmin(ACLSection nSection, Int32 ixSection) {
			Boolean vReturn = false;
			Boolean fPluginReturn = false;
			if (!IgnorePermissions) {
				AssertReadable();
			}
			fDirty = true;
			vReturn = inner.IsSectionAdmin(nSection, ixSection);
			fPluginReturn = vReturn;
			return fPluginReturn;
		}
		
		public Boolean IsSectionAdminOfAny(ACLSection nSection) {
			Boolean vReturn = false;
			Boolean fPluginReturn = false;
			if (!IgnorePermissions) {
				AssertReadable();
			}
			fDirty = true;
			vReturn = inner.IsSectionAdminOfAny(nSection);
			fPluginReturn = vReturn;
			return fPluginReturn;
		}
		
		public Boolean CanSeeCases() {
			Boolean vReturn = false;
			Boolean fPluginReturn = false;
			if (!IgnorePermissions) {
				AssertReadable();
			}
			fDirty = true;
			vReturn = inner.CanSeeCases();
			fPluginReturn = vReturn;
			return fPluginReturn;
		}
		
		public Boolean CanSee(Int32 ixPerson) {
			Boolean vReturn = false;
			Boolean fPluginReturn = false;
			if (!IgnorePermissions) {
				AssertReadable();
			}
			fDirty = true;
			vReturn = inner.CanSee(ixPerson);
			fPluginReturn = vReturn;
			return fPluginReturn;
		}
		
		public Boolean UsesALicense() {
			Boolean vReturn = false;
			Boolean fPluginReturn = false;
			if (!IgnorePermissions) {
				AssertReadable();
			}
			fDirty = true;
			vReturn = inner.UsesALicense();
			fPluginReturn = vReturn;
			return fPluginReturn;
		}
		
		public object GetPluginField(String sPluginId, String sKey) {
			object vReturn = null;
			if (!IgnorePermissions) {
				AssertReadable();
			}
			vReturn = pluginJoin.GetField(sPluginId, sKey);
			return vReturn;
		}
		
		public void SetPluginField(String sPluginId, String sKey, object vValue) {
			if (!IgnorePermissions) {
				AssertWritable();
			}
			pluginJoin.SetField(sPluginId, sKey, vValue);
			inner.pluginJoin.SetField(sPluginId, sKey, vValue);
		}
		
		public object GetPluginFieldOrig(String sPluginId, String sKey) {
			object vReturn = null;
			object fPluginReturn = null;
			if (!IgnorePermissions) {
				AssertReadable();
			}
			fDirty = true;
			vReturn = inner.GetPluginFieldOrig(sPluginId, sKey);
			fPluginReturn = vReturn;
			return fPluginReturn;
		}
		
		public ObdaLor.Core.CStrStrObjTuple[] GetAllPluginFields() {
			ObdaLor.Core.CStrStrObjTuple[] vReturn = null;
			ObdaLor.Core.CStrStrObjTuple[] fPluginReturn = null;
			if (!IgnorePermissions) {
				AssertReadable();
			}
			fDirty = true;
			vReturn = inner.GetAllPluginFields();
			fPluginReturn = vReturn;
			return fPluginReturn;
		}
		
		public object QueryField(String sFieldName) {
			object vReturn = null;
			if (!IgnorePermissions) {
				AssertIgnorePermissions();
			}
			vReturn = dictQueryFields[Strings.LCase(sFieldName)];
			return vReturn;
		}
	}
}
