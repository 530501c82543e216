using System;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The levels of the ACL table's iPermission: none, read, write (modify), administer.
	/// </summary>
	internal static class ACLPermission
	{
		public const int None = 0;
		public const int Read = 1;
		public const int Write = 2;
		public const int Administer = 3;
		public const int Admin = Administer;
	}

	// The same levels under the names other callers use.
	internal static class ACLRight
	{
		public const int Read = ACLPermission.Read;
		public const int Write = ACLPermission.Write;
	}

	internal static class ACLAccess
	{
		public const int Read = ACLPermission.Read;
		public const int Write = ACLPermission.Write;
	}

	internal static class userPermissionFlags
	{
		public const int canRead = ACLPermission.Read;
		public const int canWrite = ACLPermission.Write;
	}

	internal partial class __Global : Wasabi.Runtime.GlobalBase
	{
		public CPerson g_me;
		public const string ACL_DISCUSS_GROUP_SECTION_NAME = "DiscussGroup";

		// What the person signed in may do, worked out once a request
		// (__Global.PersonAndPermissionCache.cs) and cleared when the person changes.
		public CPermissionManager g_pm;
		public CPermissionToken g_securitytoken;
		public CFilter g_my_filter;
		public CFilter g_my_saved_filter;
		public Wasabi.Runtime.WasabiDictionary<bool> g_VisiblePeople;
		public Wasabi.Runtime.WasabiDictionary<bool> g_AssignablePeople;
		public Wasabi.Runtime.WasabiDictionary<bool> g_WritableProjects;

		/// <summary>
		/// The person (the one signed in when ixPerson is not given), or null for nobody.
		/// </summary>
		private CPerson PersonOrMe(int? ixPerson)
		{
			int ix = ixPerson ?? GetPersonID();
			if (ix == -1 || ix == 0) return null;
			if (ix == GetPersonID()) return GetMe();
			return CPerson.GetPerson(ix);
		}

		/// <summary>
		/// A full account: signed in, not a community account and not a virtual one.
		/// </summary>
		internal bool IsNormalUser(int? ixPerson = null)
		{
			CPerson person = PersonOrMe(ixPerson);
			return person != null && !person.fDeleted && !person.fCommunity && !person.fVirtual;
		}

		internal bool IsCommunityUser(int? ixPerson = null)
		{
			CPerson person = PersonOrMe(ixPerson);
			return person != null && !person.fDeleted && person.fCommunity;
		}

		internal bool IsVirtualUser(int? ixPerson = null)
		{
			CPerson person = PersonOrMe(ixPerson);
			return person != null && !person.fDeleted && person.fVirtual;
		}

		/// <summary>
		/// Whether people sign in through a directory: 1 Active Directory, 2 other LDAP; 0 is the
		/// site's own passwords.
		/// </summary>
		internal bool IsLDAPAuthType(int iAuthType)
		{
			return iAuthType == 1 || iAuthType == 2;
		}

		/// <summary>
		/// Whether the site has a mail server to send through ("NONE" or blank: none).
		/// </summary>
		internal bool CanSiteSendEmail()
		{
			string s = g_config == null ? null : g_config.sSMTPServer;
			return !IsNothingOrEmpty(s) && !string.Equals(s.Trim(), "NONE", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// The Admin menu is for anybody who administers something: the site, a project, a wiki
		/// or a discussion group.
		/// </summary>
		internal bool ShouldShowAdminSettings()
		{
			return IsAnyKindOfAdmin();
		}

		/// <summary>
		/// Whether a visitor may make an account: a full one where the site's own passwords are
		/// used and anybody may, or a community one where community accounts are on and anybody
		/// may make them.
		/// </summary>
		internal bool IsRegisterEnabled()
		{
			return (g_config.iAuthType == 0 && g_config.fAnybodyCanCreateAccounts)
				|| (IsCommunityOn() && g_config.fAnybodyCanCreateCommunityAccounts);
		}
	}
}
