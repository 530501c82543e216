using System.Web;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The addresses of the site's pages, relative to the site root as the other links are,
	/// and the URL encoding they are built with.
	/// </summary>
	internal static class Url
	{
		// The plugin gallery on the maker's site, where plugins are downloaded from.
		private const string sPluginRepoUrl = "http://www.obdalor.com/DrataRa/Plugins/";

		internal static string UrlEncode(string s)
		{
			return HttpUtility.UrlEncode(s ?? "");
		}

		internal static string UrlDecode(string s)
		{
			return HttpUtility.UrlDecode(s ?? "");
		}

		/// <summary>
		/// sUrl with the parameters sParams ("a=1&amp;b=2") added to its query.
		/// </summary>
		internal static string AddParams(string sUrl, string sParams)
		{
			if (string.IsNullOrEmpty(sParams)) return sUrl;
			return sUrl + (sUrl.Contains("?") ? "&" : "?") + sParams;
		}

		internal static string PluginPageUrl(int ixPlugin)
		{
			return "default.asp?pg=pgPlugin&ixPlugin=" + ixPlugin;
		}

		internal static string PluginRawPageUrl(int ixPlugin)
		{
			return "default.asp?pg=pgPluginRaw&ixPlugin=" + ixPlugin;
		}

		internal static string PluginBinaryPageUrl(int ixPlugin)
		{
			return "default.asp?pg=pgPluginBinary&ixPlugin=" + ixPlugin;
		}

		internal static string PluginConfigPageUrl(int ixPlugin)
		{
			return "default.asp?pg=pgPluginConfig&ixPlugin=" + ixPlugin;
		}

		/// <summary>
		/// A file of the plugin's static folder, sent by pgPluginStatic.
		/// </summary>
		internal static string PluginStaticFileUrl(int ixPlugin, string sFile)
		{
			return "default.asp?pg=pgPluginStatic&ixPlugin=" + ixPlugin + "&sFile=" + UrlEncode(sFile);
		}

		internal static string PluginRepoUrl()
		{
			return sPluginRepoUrl;
		}

		/// <summary>
		/// The gallery page of a plugin; sPluginIdUrl is already encoded (or a template
		/// placeholder filled with the encoded id).
		/// </summary>
		internal static string PluginRepoPluginUrlNoEscape(string sPluginIdUrl)
		{
			return sPluginRepoUrl + "?sPluginId=" + sPluginIdUrl;
		}

		internal static string PluginRepoPluginUrl(string sPluginId)
		{
			return PluginRepoPluginUrlNoEscape(UrlEncode(sPluginId));
		}

		/// <summary>
		/// The estimate history of a person, as the estimate graphs link to it.
		/// </summary>
		internal static string EstimatorPageUrl(int ixPerson)
		{
			return "default.asp?pg=pgEstimator&ixPerson=" + ixPerson;
		}

		/// <summary>
		/// The view sView of the wiki ixWiki, shown by CWikiViewIndex.HandlePg.
		/// </summary>
		internal static string WikiViewUrl(int ixWiki, string sView)
		{
			return "default.asp?pg=pgWikiIndex&ixWiki=" + ixWiki + "&sView=" + UrlEncode(sView);
		}

		internal static string WikiPageViewUrl(int ixWikiPage)
		{
			return "default.asp?W" + ixWikiPage;
		}
	}
}
