namespace ObdaLor.DrataRa
{
	/// <summary>
	/// One group of a grouped case list: the column grouped by, this group's value, and the
	/// first case of the outline that falls in it.
	/// </summary>
	internal class CListGroup
	{
		public string sGroupByName;
		public string sGroupByValue;
		public CBugOutlineNode nodeFirstMatch;
	}
}
