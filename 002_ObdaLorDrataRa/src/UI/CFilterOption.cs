namespace ObdaLor.DrataRa.UI
{
	/// <summary>
	/// One option a plugin adds to a filter's description: its text, the same as HTML when the
	/// plugin offers HTML, and the name of the filter option it sets.
	/// </summary>
	[System.Serializable]
	public class CFilterOption
	{
		public string sText;
		public string sHtml;
		public string sFilterOptionName;
	}
}
