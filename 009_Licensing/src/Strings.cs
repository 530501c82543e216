/// <summary>
/// Fixed texts of this assembly looked up by name; a name it does not hold comes back as itself.
/// </summary>
internal static class Strings
{
	internal static string Get(string sName)
	{
		// Shown in place of a licence field that is missing; not empty, so it never equals an empty
		// machine id or drive serial.
		return sName == "lic_licenseFieldsEmpty" ? "(empty)" : sName;
	}
}
