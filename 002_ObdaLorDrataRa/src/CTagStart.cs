namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The start tag of an HTML element, given its class and style by Call (see __Global.TD).
	/// </summary>
	internal class CTagStart
	{
		private readonly string sTag;

		internal CTagStart(string sTag)
		{
			this.sTag = sTag;
		}

		/// <summary>The start tag with the class sClass and the style sStyle.</summary>
		internal string Call(string sClass, string sStyle)
		{
			__Global g = __Global.__Current;
			return "<" + sTag + " class=\"" + g.HtmlAttributeEncode(sClass) + "\" style=\"" + g.HtmlAttributeEncode(sStyle) + "\">";
		}
	}
}
