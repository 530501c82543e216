namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The actions a permission token is asked about, as the permission levels they need; they
	/// are combined with | into the level handed to CPermissionToken.AssertAny.
	/// </summary>
	internal static class SecurityToken
	{
		public const int SeeAction = ACLPermission.Read;
		public const int EditAction = ACLPermission.Write;
	}
}
