namespace ObdaLor.DrataRa
{
	internal partial class __Global
	{
		private ObdaLor.HtmlParser.HtmlParser __GetScrubber_oScrubber;

		/// <summary>The request's HTML scrubber: one parser, initialized anew for each text.</summary>
		internal ObdaLor.HtmlParser.HtmlParser GetScrubber()
		{
			if (__GetScrubber_oScrubber == null)
			{
				__GetScrubber_oScrubber = new ObdaLor.HtmlParser.HtmlParser();
			}
			return __GetScrubber_oScrubber;
		}

		/// <summary>True when this server can draw text as an image (GDI+ is present and working).</summary>
		internal bool TextToImageEnabled()
		{
			try
			{
				return ObdaLor.Utilities.DrawingUtil.TextToImage("x").Length > 0;
			}
			catch (System.Exception)
			{
				return false;
			}
		}
	}
}
