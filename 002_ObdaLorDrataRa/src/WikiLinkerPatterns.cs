namespace ObdaLor.DrataRa
{
	internal partial class __Global
	{
		/// <summary>
		/// The pattern of a link that names a case: its number, alone or after the word for a
		/// case ("Case 1", "Bug 1", "BugzID 1"). The second group is the number.
		/// </summary>
		internal string Gen_sReCaseID()
		{
			return "^(" + EscapeForRegExp(FB_CASE) + "|case|bug|bugzid)?\\s*(\\d+)$";
		}

		/// <summary>The pattern of a short wiki page address, "W" and the page's number ("W12"); the first group is the number.</summary>
		internal string Gen_sReShortWikiUrl()
		{
			return "^W(\\d+)$";
		}
	}
}
