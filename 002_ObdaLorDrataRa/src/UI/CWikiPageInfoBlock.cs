namespace ObdaLor.DrataRa.UI
{
	/// <summary>A block a plugin shows in a wiki page's info panel: a title over HTML.</summary>
	[System.Serializable]
	public class CWikiPageInfoBlock
	{
		public string sTitle;
		public string sHtml;
	}
}
