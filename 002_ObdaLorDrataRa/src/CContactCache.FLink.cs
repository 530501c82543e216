namespace ObdaLor.DrataRa {
internal partial class CContactCache {
	/// <summary>
	/// The kinds of person link, numbered as CContactInfo.LinkByType reads them: the name, the
	/// RSS link, the HTML link and the raw name for tooltips.
	/// </summary>
	internal enum FLink {
		Normal = 1,
		Raw = 2,
		Html = 3,
		Tooltip = 4
	}
}
}
