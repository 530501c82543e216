namespace ObdaLor.DrataRa
{
	/// <summary>A colour for the characters nStart up to nEnd of a graph label.</summary>
	internal class CGraphFormat
	{
		public int nStart;
		public int nEnd;
		public int nColor = 0;

		internal CGraphFormat(int nStart, int nEnd)
		{
			this.nStart = nStart;
			this.nEnd = nEnd;
		}

		internal string FlashXML()
		{
			__Global g = __Global.__Current;
			return "<obj>" + g.XMLNumber("nStart", nStart) + g.XMLNumber("nEnd", nEnd) + g.XMLNumber("nColor", nColor) + "</obj>";
		}

		public override string ToString()
		{
			return nStart + "," + nEnd + "," + nColor;
		}
	}
}
