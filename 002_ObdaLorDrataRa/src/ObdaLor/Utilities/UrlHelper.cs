using System.Net;

namespace ObdaLor.Utilities
{
	/// <summary>
	/// A web request a plugin has the site make: to sUrl, naming sRequester (the site's address
	/// and the plugin) as its referrer.
	/// </summary>
	public class UrlHelper
	{
		private readonly string sUrl;
		private readonly string sRequester;

		public UrlHelper(string sUrl, string sRequester)
		{
			this.sUrl = sUrl;
			this.sRequester = sRequester;
		}

		/// <summary>Sends the request with HTTP method sMethod and returns the answer.</summary>
		public HttpWebResponse MakeRequest(string sMethod)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(sUrl);
			request.Method = sMethod;
			request.Referer = sRequester;
			return (HttpWebResponse)request.GetResponse();
		}
	}
}
