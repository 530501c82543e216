namespace ObdaLor.DrataRa
{
	/// <summary>
	/// People the site itself holds: Customers is the virtual person of key 1 (PopulatePerson),
	/// whom the person lists leave out; cases sent in by the public are assigned to it.
	/// </summary>
	internal enum SystemUser
	{
		Customers = 1
	}
}
