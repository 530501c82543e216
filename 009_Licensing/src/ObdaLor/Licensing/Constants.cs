namespace ObdaLor.Licensing
{
	/// <summary>
	/// Names of the session values and cookies that keep a person logged on.
	/// </summary>
	internal static class Constants
	{
		internal const string csSessionNameIxPerson = "ixPerson";
		internal const string csSessionNameToken = "sMachine";
		// DrataRa reads this cookie back by the same name (IsFbTokenFromAppsPlugin).
		internal const string csCookieNameToken = "fbToken";
		internal const string csCookieNameMachine = "fbMachine";
		internal const string csCookieNameIxPerson = "ixPerson";
		internal const string csCookieFirstName = "sFirstName";
	}
}
