using System;
using System.Data.SqlClient;
using Wasabi.Runtime;
namespace ObdaLor.DrataRa
{
	
	/// <summary>
	/// This object is supposed to represent a filter tool for filtering the Bugs page
	/// </summary>
	[Serializable]public sealed class CFilterTool
	{
		
		/// <summary>
		/// Plain data holder for a link in the filter tool: target URL, display text and image
		/// source.
		/// </summary>
		public string sUrl;
		public string sText;
		public string sImageSrc;
		
		public CFilterTool(string sUrl, string sText, string sImageSrc)
		{
			this.sUrl = sUrl;
			this.sImageSrc = sImageSrc;
			this.sText = sText;
		}
	}
}
