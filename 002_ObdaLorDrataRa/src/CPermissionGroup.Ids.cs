namespace ObdaLor.DrataRa
{
	internal partial class CPermissionGroup
	{
		// The built-in groups have no PermissionGroup row; their ACL rows carry these negative
		// ids (the permission editor shows them as all normal users, all community users and
		// anonymous users).
		internal const int IxHavePermProject = -1;
		internal const int IxHavePermCommunity = -5;
		internal const int IxHavePermAnonymous = -10;
	}

	/// <summary>
	/// The built-in groups by the audience they stand for: PUBLIC is anyone not logged on,
	/// COMMUNITY every community user.
	/// </summary>
	internal static class CPermissionCollection
	{
		internal const int PUBLIC = CPermissionGroup.IxHavePermAnonymous;
		internal const int COMMUNITY = CPermissionGroup.IxHavePermCommunity;
	}
}
