namespace ObdaLor.DrataRa
{
	/// <summary>The permission levels asked of an entity, under the names of the wiki checks.</summary>
	internal static class FBEntityFlags
	{
		public const int ReadPerm = ACLPermission.Read;
	}
}
