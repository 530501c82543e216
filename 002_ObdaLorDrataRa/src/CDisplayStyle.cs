namespace ObdaLor.DrataRa
{
	/// <summary>
	/// How the graph draws a line, point or shadow: shape (sType), size, colour, opacity
	/// (0-100), whether it shows at all, and the style of its border. Members left unset are
	/// left to the graph's defaults.
	/// </summary>
	internal class CDisplayStyle
	{
		public string sType;
		public int? nSize;
		public int? nColor;
		public int? nAlpha;
		public bool? fVisible;
		public CDisplayStyle oBorderStyle;

		internal string ToXML(string sName)
		{
			__Global g = __Global.__Current;
			return "<obj name='" + sName + "'>"
				+ (sType == null ? "" : g.XMLString("sType", sType))
				+ (nSize.HasValue ? g.XMLNumber("nSize", nSize.Value) : "")
				+ (nColor.HasValue ? g.XMLNumber("nColor", nColor.Value) : "")
				+ (nAlpha.HasValue ? g.XMLNumber("nAlpha", nAlpha.Value) : "")
				+ (fVisible.HasValue ? g.XMLBool("fVisible", fVisible.Value) : "")
				+ (oBorderStyle == null ? "" : oBorderStyle.ToXML("oBorderStyle"))
				+ "</obj>";
		}
	}

	internal partial class __Global
	{
		/// <summary>
		/// A scatter plot's data: its points (already XML), drawn as sDisplayType ("point",
		/// "line"...), with the styles given; a null style is left out.
		/// </summary>
		internal string XMLScatterPlotData(string sPoints, string sDisplayType, CDisplayStyle oDropshadowStyle, CDisplayStyle oLineStyle, CDisplayStyle oPointStyle)
		{
			return "<str name='sType'><![CDATA[scatter]]></str><obj name='oData'>" + XMLString("sDisplay", sDisplayType)
				+ (oDropshadowStyle == null ? "" : oDropshadowStyle.ToXML("oDropshadowStyle"))
				+ (oLineStyle == null ? "" : oLineStyle.ToXML("oLineStyle"))
				+ (oPointStyle == null ? "" : oPointStyle.ToXML("oPointStyle"))
				+ "<array name='rgptData'>" + sPoints + "</array></obj>";
		}

		internal string XMLShowAll(bool fShowAll)
		{
			return XMLBool("fShowAll", fShowAll);
		}

		internal string XMLLockAspectRatio(bool fLock)
		{
			return XMLBool("fLockAspectRatio", fLock);
		}
	}
}
