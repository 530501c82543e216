namespace ObdaLor.DrataRa.UI
{
	/// <summary>
	/// Markup pieces the dialog classes build their HTML and XML from.
	/// </summary>
	internal static class CUI
	{
		/// <summary>
		/// sName="sValue" (the value encoded), or nothing when the value is blank, so an
		/// element gets no empty id, class or style.
		/// </summary>
		internal static string AttrIfNotBlank(string sName, string sValue)
		{
			if (__Global.__Current.IsNothingOrEmpty(sValue)) return "";
			return sName + "=\"" + __Global.__Current.HtmlAttributeEncode(sValue) + "\"";
		}

		internal static string EncXML(string s)
		{
			return __Global.__Current.EncXML(s);
		}
	}
}
