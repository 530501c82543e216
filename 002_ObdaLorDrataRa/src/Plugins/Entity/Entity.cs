/*
 * Wraps three inner objects (a mailbox, a notification and a site configuration) in serializable
 * proxies that put reads and writes behind the base class's permission checks. Each proxy copies
 * the inner object's values into private fields when it is built and serves reads from those
 * copies. Setters and actions set fDirty. The next read then calls ReloadFields, which asks the
 * inner object for a fresh proxy through GetProxy and copies its fields and permission flags over.
 * Only the mailbox proxy can change its inner object; the other two expose getters, plus a raw
 * field lookup on the site configuration.
 */
using System;
using ObdaLor.Plugins;
using System.Web.UI;
using System.Web;
using Fog = ObdaLor.DrataRa;
using ObdaLor.DrataRa;

namespace ObdaLor.DrataRa.Plugins.Entity {
	using DateTime = System.DateTime;
	/// <summary>
	/// Read-write proxy over a mailbox. Setters and the SetMailboxServer, Commit and Delete actions
	/// call straight into inner after a writability check, while property reads come from the
	/// cached m_ copies.
	/// </summary>
	[Serializable]
	[Wasabi.Runtime.CodeGeneratorAttribute("proxy", "Mailbox")]
	public class CMailbox : CProxyBase {

		#region Protected Proxy Wrapper
		/// <summary>
		/// The wrapped object. Setters and actions write through to it at once, and ReloadFields
		/// rebuilds the cached copies from its GetProxy result, so every one of those paths
		/// dereferences it.
		/// </summary>
		internal Fog.CMailbox inner;
		#endregion

		/// <summary>
		/// Passes the permission flags and the optional user (null when omitted) to the base, then
		/// snapshots every mailbox value; mailbox must be non-null because each line reads from it.
		/// InitFields runs last so that it sees the assigned inner.
		/// </summary>
		internal CMailbox(Fog.CMailbox mailbox, bool fReadable, bool fWritable, Fog.CPerson personUser=null) : base(fReadable, fWritable, personUser) {
			inner = mailbox;
			m_ixMailbox = mailbox.ixMailbox;
			m_sEmail = mailbox.sEmail;
			m_sFullName = mailbox.sFullName;
			m_sTemplate = mailbox.sTemplate;
			m_ixProject = mailbox.ixProject;
			m_ixArea = mailbox.ixArea;
			m_ixFixFor = mailbox.ixFixFor;
			m_ixPriority = mailbox.ixPriority;
			m_ixPersonOpenedBy = mailbox.ixPersonOpenedBy;
			m_ixPersonAssignedTo = mailbox.ixPersonAssignedTo;
			m_fDeleted = mailbox.fDeleted;
			m_fAutoSort = mailbox.fAutoSort;
			m_fAutoReply = mailbox.fAutoReply;
			m_fTrialMailbox = mailbox.fTrialMailbox;
			m_sReplySubject = mailbox.sReplySubject;
			m_sReplyMessage = mailbox.sReplyMessage;
			m_fDueDate = mailbox.fDueDate;
			m_nDue = mailbox.nDue;
			m_nDueTime = mailbox.nDueTime;
			m_dtLastChecked = mailbox.dtLastChecked;
			m_nInterval = mailbox.nInterval;
			m_nDeleteSPAM = mailbox.nDeleteSPAM;
			m_nDeleteInquiries = mailbox.nDeleteInquiries;
			m_sAliases = mailbox.sAliases;
			m_fIMAP = mailbox.fIMAP;
			m_fDeleteMessages = mailbox.fDeleteMessages;
			InitFields();
		}


		#region Data-Driving Fields and Methods

		private int m_ixMailbox;
		/// <summary>
		/// The key has only a getter, so it can be read through the proxy but never changed through
		/// it.
		/// </summary>
		public int ixMailbox { get {
			int result = 0;
			if (!IgnorePermissions)
			{
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_ixMailbox;
			return result;
		} }

		private string m_sEmail;
		public string sEmail { get {
			string result = null;
			// Every getter in this file keeps the same order: the permission check runs first, so
			// a denied reader fails before any reload is paid for, then a reload if fDirty is set,
			// then the cached copy is returned.
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_sEmail;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			// Marking dirty before the write means the next read reloads from inner rather than
			// trusting m_sEmail, so readers see what inner's fresh proxy holds, not just what was
			// assigned here.
			fDirty = true;
			// The write reaches inner before the local copy, so if the inner setter throws,
			// m_sEmail keeps its old value but fDirty is already true and the next read reloads.
			inner.sEmail = value;
			m_sEmail = value;
		} }

		private string m_sFullName;
		public string sFullName { get {
			string result = null;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_sFullName;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			// Example: after sFullName = "Sales", a read of sFullName or of any other property
			// calls ReloadFields first. It returns "Sales" only if inner's GetProxy result reports
			// that value.
			fDirty = true;
			inner.sFullName = value;
			m_sFullName = value;
		} }

		private string m_sTemplate;
		public string sTemplate { get {
			string result = null;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_sTemplate;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			fDirty = true;
			inner.sTemplate = value;
			m_sTemplate = value;
		} }

		private int m_ixProject;
		public int ixProject { get {
			int result = 0;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_ixProject;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			// Same write-through as sEmail. No range check happens here, so any int, including 0
			// or a negative number, passes on to inner unchanged.
			fDirty = true;
			inner.ixProject = value;
			m_ixProject = value;
		} }

		private int m_ixArea;
		public int ixArea { get {
			int result = 0;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_ixArea;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			fDirty = true;
			inner.ixArea = value;
			m_ixArea = value;
		} }

		private int m_ixFixFor;
		public int ixFixFor { get {
			int result = 0;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_ixFixFor;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			fDirty = true;
			inner.ixFixFor = value;
			m_ixFixFor = value;
		} }

		private int m_ixPriority;
		public int ixPriority { get {
			int result = 0;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_ixPriority;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			fDirty = true;
			inner.ixPriority = value;
			m_ixPriority = value;
		} }

		private int m_ixPersonOpenedBy;
		public int ixPersonOpenedBy { get {
			int result = 0;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_ixPersonOpenedBy;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			fDirty = true;
			inner.ixPersonOpenedBy = value;
			m_ixPersonOpenedBy = value;
		} }

		private int m_ixPersonAssignedTo;
		public int ixPersonAssignedTo { get {
			int result = 0;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_ixPersonAssignedTo;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			fDirty = true;
			inner.ixPersonAssignedTo = value;
			m_ixPersonAssignedTo = value;
		} }

		private bool m_fDeleted;
		public bool fDeleted { get {
			bool result = false;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_fDeleted;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			fDirty = true;
			inner.fDeleted = value;
			m_fDeleted = value;
		} }

		private bool m_fAutoSort;
		public bool fAutoSort { get {
			bool result = false;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_fAutoSort;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			fDirty = true;
			inner.fAutoSort = value;
			m_fAutoSort = value;
		} }

		private bool m_fAutoReply;
		public bool fAutoReply { get {
			bool result = false;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_fAutoReply;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			fDirty = true;
			inner.fAutoReply = value;
			m_fAutoReply = value;
		} }

		private bool m_fTrialMailbox;
		public bool fTrialMailbox { get {
			bool result = false;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_fTrialMailbox;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			fDirty = true;
			inner.fTrialMailbox = value;
			m_fTrialMailbox = value;
		} }

		private string m_sReplySubject;
		public string sReplySubject { get {
			string result = null;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_sReplySubject;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			fDirty = true;
			inner.sReplySubject = value;
			m_sReplySubject = value;
		} }

		private string m_sReplyMessage;
		public string sReplyMessage { get {
			string result = null;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_sReplyMessage;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			fDirty = true;
			inner.sReplyMessage = value;
			m_sReplyMessage = value;
		} }

		private bool m_fDueDate;
		public bool fDueDate { get {
			bool result = false;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_fDueDate;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			fDirty = true;
			inner.fDueDate = value;
			m_fDueDate = value;
		} }

		private int m_nDue;
		public int nDue { get {
			int result = 0;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_nDue;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			// No validation here; whatever int is given goes to inner and to the cache as is.
			fDirty = true;
			inner.nDue = value;
			m_nDue = value;
		} }

		private int m_nDueTime;
		public int nDueTime { get {
			int result = 0;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_nDueTime;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			fDirty = true;
			inner.nDueTime = value;
			m_nDueTime = value;
		} }

		private DateTime m_dtLastChecked;
		public DateTime dtLastChecked { get {
			DateTime result = default(DateTime);
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_dtLastChecked;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			fDirty = true;
			// DateTime is a value type, so inner and the cache each hold their own copy of the
			// assigned value.
			inner.dtLastChecked = value;
			m_dtLastChecked = value;
		} }

		private int m_nInterval;
		public int nInterval { get {
			int result = 0;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_nInterval;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			fDirty = true;
			inner.nInterval = value;
			m_nInterval = value;
		} }

		private int m_nDeleteSPAM;
		public int nDeleteSPAM { get {
			int result = 0;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_nDeleteSPAM;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			fDirty = true;
			// Like the other int setters, the value is not checked before it reaches inner.
			inner.nDeleteSPAM = value;
			m_nDeleteSPAM = value;
		} }

		private int m_nDeleteInquiries;
		public int nDeleteInquiries { get {
			int result = 0;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_nDeleteInquiries;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			fDirty = true;
			inner.nDeleteInquiries = value;
			m_nDeleteInquiries = value;
		} }

		private string m_sAliases;
		public string sAliases { get {
			string result = null;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_sAliases;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			fDirty = true;
			inner.sAliases = value;
			m_sAliases = value;
		} }

		private bool m_fIMAP;
		public bool fIMAP { get {
			bool result = false;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_fIMAP;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			fDirty = true;
			inner.fIMAP = value;
			m_fIMAP = value;
		} }

		private bool m_fDeleteMessages;
		public bool fDeleteMessages { get {
			bool result = false;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_fDeleteMessages;
			return result;
		} set {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			fDirty = true;
			inner.fDeleteMessages = value;
			m_fDeleteMessages = value;
		} }

		/// <summary>
		/// Pulls a fresh proxy from inner and copies its state onto this one. Getters call it
		/// lazily when fDirty is set, so GetProxy is paid for only on the first read after a
		/// change.
		/// </summary>
		protected override void ReloadFields() {
			ReloadFieldsFrom(inner.GetProxy());
			fDirty = false;
		}

		/// <summary>
		/// Copies every cached field and the readable/writable flags from another proxy. The cast
		/// throws InvalidCastException if proxy is not a CMailbox, and a null proxy fails at the
		/// first field read.
		/// </summary>
		protected override void ReloadFieldsFrom(CProxyReadOnlyBase proxy) {
			CMailbox proxyCMailbox = null;
			proxyCMailbox = (CMailbox)proxy;
			m_ixMailbox = proxyCMailbox.m_ixMailbox;
			m_sEmail = proxyCMailbox.m_sEmail;
			m_sFullName = proxyCMailbox.m_sFullName;
			m_sTemplate = proxyCMailbox.m_sTemplate;
			m_ixProject = proxyCMailbox.m_ixProject;
			m_ixArea = proxyCMailbox.m_ixArea;
			m_ixFixFor = proxyCMailbox.m_ixFixFor;
			m_ixPriority = proxyCMailbox.m_ixPriority;
			m_ixPersonOpenedBy = proxyCMailbox.m_ixPersonOpenedBy;
			m_ixPersonAssignedTo = proxyCMailbox.m_ixPersonAssignedTo;
			m_fDeleted = proxyCMailbox.m_fDeleted;
			m_fAutoSort = proxyCMailbox.m_fAutoSort;
			m_fAutoReply = proxyCMailbox.m_fAutoReply;
			m_fTrialMailbox = proxyCMailbox.m_fTrialMailbox;
			m_sReplySubject = proxyCMailbox.m_sReplySubject;
			m_sReplyMessage = proxyCMailbox.m_sReplyMessage;
			m_fDueDate = proxyCMailbox.m_fDueDate;
			m_nDue = proxyCMailbox.m_nDue;
			m_nDueTime = proxyCMailbox.m_nDueTime;
			m_dtLastChecked = proxyCMailbox.m_dtLastChecked;
			m_nInterval = proxyCMailbox.m_nInterval;
			m_nDeleteSPAM = proxyCMailbox.m_nDeleteSPAM;
			m_nDeleteInquiries = proxyCMailbox.m_nDeleteInquiries;
			m_sAliases = proxyCMailbox.m_sAliases;
			m_fIMAP = proxyCMailbox.m_fIMAP;
			m_fDeleteMessages = proxyCMailbox.m_fDeleteMessages;
			// Runs after the plain copies so that any extra per-field setup sees the new values.
			ReinitFields(proxy);
			fDirty = false;
			// Permission flags are copied too, so a reload can change what later AssertReadable
			// and AssertWritable calls allow.
			fReadable = proxyCMailbox.fReadable;
			fWritable = proxyCMailbox.fWritable;
		}

		private void InitFields() {
		}

		private void ReinitFields(CProxyReadOnlyBase proxyNew) {
			CMailbox proxy = null;
			proxy = (CMailbox)proxyNew;
		}
		#endregion

		/// <summary>
		/// Passes the four strings to inner unchanged and caches none of them, so no getter on this
		/// proxy returns them. fDirty makes the next read reload in case inner changed a cached
		/// field.
		/// </summary>
		public void SetMailboxServer(string sServer, string sPort, string sUser, string sPass) {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			fDirty = true;
			inner.SetMailboxServer(sServer, sPort, sUser, sPass);
		}

		/// <summary>
		/// Checks writability, marks the proxy dirty, then returns inner.Commit()'s result
		/// unchanged. Because fDirty is set first, reads after a commit that returns false or
		/// throws still reload from inner.
		/// </summary>
		public bool Commit() {
			bool result = false;
			bool fCommitted = false;
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			fDirty = true;
			result = inner.Commit();
			fCommitted = result;
			return fCommitted;
		}

		/// <summary>
		/// After inner.Delete() the proxy can still be read; each read reloads through
		/// inner.GetProxy, so values such as fDeleted reflect whatever inner reports at that point.
		/// </summary>
		public void Delete() {
			if (!IgnorePermissions)
			{
				AssertWritable();
			}
			fDirty = true;
			inner.Delete();
		}

		/// <summary>
		/// Uses AssertCanSee on the given person instead of AssertReadable on the mailbox, then
		/// returns inner's answer. fDirty is set even though nothing is written, so the next
		/// property read reloads.
		/// </summary>
		public bool IsReadableByPerson(int ixPerson) {
			bool result = false;
			bool fReadableByPerson = false;
			if (!IgnorePermissions)
			{
				AssertCanSee(ixPerson);
			}
			fDirty = true;
			result = inner.IsReadableByPerson(ixPerson);
			fReadableByPerson = result;
			return fReadableByPerson;
		}

		/// <summary>
		/// Same steps as IsReadableByPerson, delegating to inner.IsWritableByPerson.
		/// </summary>
		public bool IsWritableByPerson(int ixPerson) {
			bool result = false;
			bool fWritableByPerson = false;
			if (!IgnorePermissions)
			{
				AssertCanSee(ixPerson);
			}
			fDirty = true;
			result = inner.IsWritableByPerson(ixPerson);
			fWritableByPerson = result;
			return fWritableByPerson;
		}
	}

	/// <summary>
	/// Read-only proxy over a notification. The base gets only fReadable, and the class has no
	/// setters or actions, so the cached copies change only through ReloadFieldsFrom.
	/// </summary>
	[Serializable]
	[Wasabi.Runtime.CodeGeneratorAttribute("proxy", "Notification")]
	public class CNotification : CProxyReadOnlyBase {

		#region Protected Proxy Wrapper
		internal Fog.CNotification inner;
		#endregion

		/// <summary>
		/// Snapshots the five notification values; notification must be non-null because each line
		/// reads from it.
		/// </summary>
		internal CNotification(Fog.CNotification notification, bool fReadable, Fog.CPerson personUser=null) : base(fReadable, personUser) {
			inner = notification;
			m_ixNotification = notification.ixNotification;
			m_sShortDesc = notification.sShortDesc;
			m_sLongDesc = notification.sLongDesc;
			m_sURL = notification.sURL;
			m_fLongDescHtml = notification.fLongDescHtml;
			InitFields();
		}


		#region Data-Driving Fields and Methods

		private int m_ixNotification;
		public int ixNotification { get {
			int result = 0;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			// CNotification itself never sets fDirty to true, so a reload here happens only when
			// the base class has marked the proxy dirty.
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_ixNotification;
			return result;
		} }

		private string m_sShortDesc;
		public string sShortDesc { get {
			string result = null;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_sShortDesc;
			return result;
		} }

		private string m_sLongDesc;
		public string sLongDesc { get {
			string result = null;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_sLongDesc;
			return result;
		} }

		private string m_sURL;
		public string sURL { get {
			string result = null;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_sURL;
			return result;
		} }

		private bool m_fLongDescHtml;
		/// <summary>
		/// Served from the same snapshot as sLongDesc, so one GetProxy call refreshes both
		/// together.
		/// </summary>
		public bool fLongDescHtml { get {
			bool result = false;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_fLongDescHtml;
			return result;
		} }

		/// <summary>
		/// Same lazy reload as in CMailbox: one GetProxy call, then a field copy.
		/// </summary>
		protected override void ReloadFields() {
			ReloadFieldsFrom(inner.GetProxy());
			fDirty = false;
		}

		/// <summary>
		/// Copies the five fields and both permission flags. The cast throws if the argument is
		/// some other proxy type.
		/// </summary>
		protected override void ReloadFieldsFrom(CProxyReadOnlyBase proxy) {
			CNotification proxyCNotification = null;
			proxyCNotification = (CNotification)proxy;
			m_ixNotification = proxyCNotification.m_ixNotification;
			m_sShortDesc = proxyCNotification.m_sShortDesc;
			m_sLongDesc = proxyCNotification.m_sLongDesc;
			m_sURL = proxyCNotification.m_sURL;
			m_fLongDescHtml = proxyCNotification.m_fLongDescHtml;
			ReinitFields(proxy);
			fDirty = false;
			fReadable = proxyCNotification.fReadable;
			fWritable = proxyCNotification.fWritable;
		}

		private void InitFields() {
		}

		private void ReinitFields(CProxyReadOnlyBase proxyNew) {
			CNotification proxy = null;
			proxy = (CNotification)proxyNew;
		}
		#endregion


	}

	/// <summary>
	/// Read-only proxy over site-wide settings. Most values are cached snapshots, fLDAP and
	/// sUrlInternal are read live from inner, and QueryField looks up fields by name in a
	/// dictionary taken from inner.
	/// </summary>
	[Serializable]
	[Wasabi.Runtime.CodeGeneratorAttribute("proxy", "SiteConfiguration")]
	public class CSiteConfiguration : CProxyReadOnlyBase {

		#region Protected Proxy Wrapper
		internal Fog.CSiteConfiguration inner;
		#endregion

		/// <summary>
		/// Snapshots seventeen settings, then InitFields takes inner's dictQueryFields, which is
		/// why inner is assigned first.
		/// </summary>
		internal CSiteConfiguration(Fog.CSiteConfiguration siteconfiguration, bool fReadable, Fog.CPerson personUser=null) : base(fReadable, personUser) {
			inner = siteconfiguration;
			m_sLocale = siteconfiguration.sLocale;
			m_sLanguage = siteconfiguration.sLanguage;
			m_sCasePrefix = siteconfiguration.sCasePrefix;
			m_sTimeZoneKey = siteconfiguration.sTimeZoneKey;
			m_sCustom1 = siteconfiguration.sCustom1;
			m_sCustom2 = siteconfiguration.sCustom2;
			m_sCustom1Help = siteconfiguration.sCustom1Help;
			m_sCustom2Help = siteconfiguration.sCustom2Help;
			m_fCustom1Visible = siteconfiguration.fCustom1Visible;
			m_fCustom2Visible = siteconfiguration.fCustom2Visible;
			m_fCustom1Persist = siteconfiguration.fCustom1Persist;
			m_fCustom2Persist = siteconfiguration.fCustom2Persist;
			m_fRememberMeAllowed = siteconfiguration.fRememberMeAllowed;
			m_fLogOnTextBox = siteconfiguration.fLogOnTextBox;
			m_fPasswordEnable = siteconfiguration.fPasswordEnable;
			m_pctIndexThrottle = siteconfiguration.pctIndexThrottle;
			m_fFBPasswordPolicy = siteconfiguration.fFBPasswordPolicy;
			InitFields();
		}


		#region Data-Driving Fields and Methods

		private string m_sLocale;
		public string sLocale { get {
			string result = null;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			// As in CNotification, nothing in this class sets fDirty to true, so this reload
			// depends on the base class.
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_sLocale;
			return result;
		} }

		private string m_sLanguage;
		public string sLanguage { get {
			string result = null;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_sLanguage;
			return result;
		} }

		private string m_sCasePrefix;
		public string sCasePrefix { get {
			string result = null;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_sCasePrefix;
			return result;
		} }

		private string m_sTimeZoneKey;
		public string sTimeZoneKey { get {
			string result = null;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_sTimeZoneKey;
			return result;
		} }

		private string m_sCustom1;
		public string sCustom1 { get {
			string result = null;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_sCustom1;
			return result;
		} }

		private string m_sCustom2;
		public string sCustom2 { get {
			string result = null;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_sCustom2;
			return result;
		} }

		private string m_sCustom1Help;
		public string sCustom1Help { get {
			string result = null;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_sCustom1Help;
			return result;
		} }

		private string m_sCustom2Help;
		public string sCustom2Help { get {
			string result = null;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_sCustom2Help;
			return result;
		} }

		private bool m_fCustom1Visible;
		public bool fCustom1Visible { get {
			bool result = false;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_fCustom1Visible;
			return result;
		} }

		private bool m_fCustom2Visible;
		public bool fCustom2Visible { get {
			bool result = false;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_fCustom2Visible;
			return result;
		} }

		private bool m_fCustom1Persist;
		public bool fCustom1Persist { get {
			bool result = false;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_fCustom1Persist;
			return result;
		} }

		private bool m_fCustom2Persist;
		public bool fCustom2Persist { get {
			bool result = false;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_fCustom2Persist;
			return result;
		} }

		private bool m_fRememberMeAllowed;
		public bool fRememberMeAllowed { get {
			bool result = false;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_fRememberMeAllowed;
			return result;
		} }

		private bool m_fLogOnTextBox;
		public bool fLogOnTextBox { get {
			bool result = false;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_fLogOnTextBox;
			return result;
		} }

		private bool m_fPasswordEnable;
		public bool fPasswordEnable { get {
			bool result = false;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_fPasswordEnable;
			return result;
		} }

		/// <summary>
		/// Reads inner directly rather than a cached copy. A reload triggered here refreshes the
		/// other fields but does not change what this getter returns.
		/// </summary>
		public bool fLDAP { get {
			bool result = false;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = inner.fLDAP;
			return result;
		} }

		/// <summary>
		/// Also read live from inner, so it can differ from a value cached at construction or at
		/// the last reload.
		/// </summary>
		public string sUrlInternal { get {
			string result = null;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = inner.sUrlInternal;
			return result;
		} }

		private int m_pctIndexThrottle;
		/// <summary>
		/// Cached like the other settings; this proxy enforces no range on the value.
		/// </summary>
		public int pctIndexThrottle { get {
			int result = 0;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_pctIndexThrottle;
			return result;
		} }

		private bool m_fFBPasswordPolicy;
		public bool fFBPasswordPolicy { get {
			bool result = false;
			if (!IgnorePermissions)
			{
				AssertReadable();
			}
			if (fDirty)
			{
				ReloadFields();
			}
			result = m_fFBPasswordPolicy;
			return result;
		} }

		protected override void ReloadFields() {
			ReloadFieldsFrom(inner.GetProxy());
			fDirty = false;
		}

		/// <summary>
		/// Copies the seventeen cached settings and the permission flags from another
		/// CSiteConfiguration. ReinitFields then picks up that proxy's query dictionary.
		/// </summary>
		protected override void ReloadFieldsFrom(CProxyReadOnlyBase proxy) {
			CSiteConfiguration proxyCSiteConfiguration = null;
			proxyCSiteConfiguration = (CSiteConfiguration)proxy;
			m_sLocale = proxyCSiteConfiguration.m_sLocale;
			m_sLanguage = proxyCSiteConfiguration.m_sLanguage;
			m_sCasePrefix = proxyCSiteConfiguration.m_sCasePrefix;
			m_sTimeZoneKey = proxyCSiteConfiguration.m_sTimeZoneKey;
			m_sCustom1 = proxyCSiteConfiguration.m_sCustom1;
			m_sCustom2 = proxyCSiteConfiguration.m_sCustom2;
			m_sCustom1Help = proxyCSiteConfiguration.m_sCustom1Help;
			m_sCustom2Help = proxyCSiteConfiguration.m_sCustom2Help;
			m_fCustom1Visible = proxyCSiteConfiguration.m_fCustom1Visible;
			m_fCustom2Visible = proxyCSiteConfiguration.m_fCustom2Visible;
			m_fCustom1Persist = proxyCSiteConfiguration.m_fCustom1Persist;
			m_fCustom2Persist = proxyCSiteConfiguration.m_fCustom2Persist;
			m_fRememberMeAllowed = proxyCSiteConfiguration.m_fRememberMeAllowed;
			m_fLogOnTextBox = proxyCSiteConfiguration.m_fLogOnTextBox;
			m_fPasswordEnable = proxyCSiteConfiguration.m_fPasswordEnable;
			m_pctIndexThrottle = proxyCSiteConfiguration.m_pctIndexThrottle;
			m_fFBPasswordPolicy = proxyCSiteConfiguration.m_fFBPasswordPolicy;
			ReinitFields(proxy);
			fDirty = false;
			fReadable = proxyCSiteConfiguration.fReadable;
			fWritable = proxyCSiteConfiguration.fWritable;
		}

		/// <summary>
		/// Points dictQueryFields at inner's dictionary. It reads inner, so it must run after inner
		/// is set, which the constructor ensures by calling it last.
		/// </summary>
		private void InitFields() {
			dictQueryFields = inner.dictQueryFields;
		}

		/// <summary>
		/// On reload, the dictionary comes from the fresh proxy rather than from inner, keeping it
		/// in step with the other fields copied in the same call.
		/// </summary>
		private void ReinitFields(CProxyReadOnlyBase proxyNew) {
			CSiteConfiguration proxy = null;
			proxy = (CSiteConfiguration)proxyNew;
			dictQueryFields = proxy.dictQueryFields;
		}
		#endregion

		/// <summary>
		/// The name-to-value map that QueryField reads. QueryField does not check fDirty, so it
		/// sees the map from the last InitFields or ReinitFields.
		/// </summary>
		private Wasabi.Runtime.WasabiDictionary<object> dictQueryFields;
		/// <summary>
		/// When IgnorePermissions is false, this calls AssertIgnorePermissions instead of the
		/// AssertReadable used by the getters, then returns the raw stored object.
		/// </summary>
		public object QueryField(string sFieldName) {
			object result = null;
			if (!IgnorePermissions)
			{
				AssertIgnorePermissions();
			}
			// The name is lowercased with Strings.LCase before the lookup, so "sLocale" and
			// "SLOCALE" both query the key "slocale".
			result = dictQueryFields[Wasabi.Runtime.Strings.LCase(sFieldName)];
			return result;
		}
	}
}
