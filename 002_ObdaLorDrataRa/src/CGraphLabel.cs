namespace ObdaLor.DrataRa
{
	/// <summary>
	/// A label on a graph axis: its text with coloured stretches, a tooltip and a link. Labels
	/// sort by their text.
	/// </summary>
	internal class CGraphLabel : System.IComparable
	{
		public string sLabel;
		public CGraphFormat[] rgformat;
		public string sTooltip;
		public string sHref;

		internal CGraphLabel(string sLabel, CGraphFormat[] rgformat, string sTooltip, string sHref)
		{
			this.sLabel = sLabel;
			this.rgformat = rgformat ?? new CGraphFormat[0];
			this.sTooltip = sTooltip;
			this.sHref = sHref;
		}

		/// <summary>The label's text, as a template the graph fills in.</summary>
		public string sTemplate
		{
			get { return sLabel; }
		}

		/// <summary>The label's first format, or one of the default colour over the whole text.</summary>
		public CGraphFormat oFormat
		{
			get { return rgformat.Length > 0 ? rgformat[0] : new CGraphFormat(0, (sLabel ?? "").Length); }
		}

		public int CompareTo(object o)
		{
			return string.Compare(sLabel, ((CGraphLabel)o).sLabel, System.StringComparison.CurrentCulture);
		}
	}
}
