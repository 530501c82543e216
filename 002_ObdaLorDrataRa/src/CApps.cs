/*
 * Holds the product apps in a dictionary keyed by each app's StaticID, keeps the platform app
 * outside it, and answers permission and routing questions across them. Page, prefix and API
 * checks ask the platform first and then each app, and return true on the first one that allows.
 * The plugin checks and the counts look only at the dictionary. The redirect helpers read the
 * sRedirectAlternateApp request fields and send the response either to a matching app's URL or to
 * a path on this server.
 */
using System;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
namespace ObdaLor.DrataRa
{
	class CApps 
	{
		private WasabiDictionary<CApp> dictApps;
		private CDrataRaPlatformApp platformApp;
		/// <summary>
		/// Registers the two apps that the DrataRa and Kiln properties look up by StaticID. The
		/// platform app is not added, so Count, CountEnabled and the loops over Items do not see
		/// it.
		/// </summary>
		internal CApps()
		{
			this.dictApps = new  WasabiDictionary<CApp>();
			this.platformApp = new  CDrataRaPlatformApp();
			this.dictApps[CDrataRaApp.StaticID] = new  CDrataRaApp();
			this.dictApps[CKilnApp.StaticID] = new  CKilnApp();
		}

		public CDrataRaPlatformApp Platform
		{
			get
			{
				CDrataRaPlatformApp functionReturnValue = null;
				functionReturnValue = this.platformApp;
				return functionReturnValue;
			}
		}

		public CApp DrataRa
		{
			get
			{
				CApp functionReturnValue = null;
				functionReturnValue = this.dictApps[CDrataRaApp.StaticID];
				return functionReturnValue;
			}
		}

		public CApp Kiln
		{
			get
			{
				CApp functionReturnValue = null;
				functionReturnValue = this.dictApps[CKilnApp.StaticID];
				return functionReturnValue;
			}
		}

		public WasabiDictionary<CApp> Dict
		{
			get
			{
				WasabiDictionary<CApp> functionReturnValue = null;
				functionReturnValue = this.dictApps;
				return functionReturnValue;
			}
		}

		public int Count
		{
			get
			{
				int functionReturnValue = 0;
				functionReturnValue = this.dictApps.Count;
				return functionReturnValue;
			}
		}

		/// <summary>
		/// The platform is not counted; CombinedUrls treats a result of zero as the cue to fall
		/// back to the DrataRa URL.
		/// </summary>
		public int CountEnabled
		{
			get
			{
				int functionReturnValue = 0;
				CApp[] rgsKeys = null;
				CApp sKey = null;
				int cResult = 0;
				cResult = 0;
				rgsKeys = this.dictApps.Items();
                foreach (CApp sKey_loopVariable in rgsKeys) {
                    sKey = sKey_loopVariable;
					if (sKey.IsEnabled()) {
						cResult += 1;
					}
				}
				functionReturnValue = cResult;
				return functionReturnValue;
			}
		}

		/// <summary>
		/// Returns null when the app field is empty or names no registered key. Exists is checked
		/// first, so an unknown key is never passed to the indexer.
		/// </summary>
		public CApp AppRequest()
		{
			string sApp = null;
			CApp oResult = null;
			sApp = __Global.__Current.Request["app"];
			oResult = Strings.Len(sApp) > 0 && this.dictApps.Exists(sApp) ? this.dictApps[sApp] : null;
			return oResult;
		}

		/// <summary>
		/// The platform's answer alone is enough. Otherwise the first app that allows the prefix
		/// ends the loop with true, and false means none did. IsPgAllowed and IsApiRequestAllowed
		/// follow the same pattern.
		/// </summary>
		internal bool IsPreAllowed(string pre)
		{
			bool functionReturnValue = false;
			CApp[] rgsKeys = null;
			CApp sKey = null;
			if (this.Platform.IsPreAllowed(pre)) {
				functionReturnValue = true;
			} else {
				rgsKeys = this.dictApps.Items();
                foreach (CApp sKey_loopVariable in rgsKeys) {
                    sKey = sKey_loopVariable;
					if (sKey.IsPreAllowed(pre)) {
						functionReturnValue = true;
						return functionReturnValue;
					}
				}
				functionReturnValue = false;
			}
			return functionReturnValue;
		}

		internal bool IsPgAllowed(string pg)
		{
			bool functionReturnValue = false;
			CApp[] rgsKeys = null;
			CApp sKey = null;
			if (this.Platform.IsPgAllowed(pg)) {
				functionReturnValue = true;
			} else {
				rgsKeys = this.dictApps.Items();
                foreach (CApp sKey_loopVariable in rgsKeys) {
                    sKey = sKey_loopVariable;
					if (sKey.IsPgAllowed(pg)) {
						functionReturnValue = true;
						return functionReturnValue;
					}
				}
				functionReturnValue = false;
			}
			return functionReturnValue;
		}

		internal bool IsApiRequestAllowed()
		{
			bool functionReturnValue = false;
			CApp[] rgsKeys = null;
			CApp sKey = null;
			if (this.Platform.IsApiRequestAllowed()) {
				functionReturnValue = true;
			} else {
				rgsKeys = this.dictApps.Items();
                foreach (CApp sKey_loopVariable in rgsKeys) {
                    sKey = sKey_loopVariable;
					if (sKey.IsApiRequestAllowed()) {
						functionReturnValue = true;
						return functionReturnValue;
					}
				}
				functionReturnValue = false;
			}
			return functionReturnValue;
		}

		/// <summary>
		/// True only when one app both claims the plugin and is enabled. A plugin claimed only by
		/// disabled apps gives false, whereas IsAnyAppPlugin ignores whether the app is enabled.
		/// </summary>
		internal bool IsPluginEnabledByApp(CPlugin plugin)
		{
			bool functionReturnValue = false;
			CApp[] rgsKeys = null;
			CApp sKey = null;
			rgsKeys = this.dictApps.Items();
            foreach (CApp sKey_loopVariable in rgsKeys) {
                sKey = sKey_loopVariable;
				if (sKey.IsAppPlugin(plugin) && sKey.IsEnabled()) {
					functionReturnValue = true;
					return functionReturnValue;
				}
			}
			functionReturnValue = false;
			return functionReturnValue;
		}

		internal bool IsAnyAppPlugin(CPlugin plugin)
		{
			bool functionReturnValue = false;
			CApp[] rgsKeys = null;
			CApp sKey = null;
			rgsKeys = this.dictApps.Items();
            foreach (CApp sKey_loopVariable in rgsKeys) {
                sKey = sKey_loopVariable;
				if (sKey.IsAppPlugin(plugin)) {
					functionReturnValue = true;
					return functionReturnValue;
				}
			}
			functionReturnValue = false;
			return functionReturnValue;
		}

		internal bool IsPluginProtected(CPlugin plugin)
		{
			bool functionReturnValue = false;
			functionReturnValue = false;
			return functionReturnValue;
		}

		/// <summary>
		/// If no app is enabled, this falls back to the DrataRa URL. Otherwise it joins the enabled
		/// apps' URLs, for example "drataraUrl &amp; kilnUrl", or just one URL when only one app is
		/// enabled.
		/// </summary>
		internal string CombinedUrls()
		{
			string functionReturnValue = null;
			string sResult = null;
			if (CountEnabled == 0) return __Global.__Current.Apps().DrataRa.Url;
			sResult = "";
			if (DrataRa.IsEnabled()) {
				sResult = __Global.__Current.Apps().DrataRa.Url;
			}
			if (Kiln.IsEnabled()) {
				// The separator is added only when DrataRa already contributed a URL.
				if (Strings.Len(sResult) > 0) {
					sResult += " & ";
				}
				sResult += __Global.__Current.Apps().Kiln.Url;
			}
			functionReturnValue = sResult;
			return functionReturnValue;
		}

		/// <summary>
		/// On success sRedirectAlternateApp is used, and on failure sRedirectAlternateAppFailure.
		/// sNewPath holds the field's name, not its value, which is read only at the redirect. If
		/// the field for the outcome is empty, nothing happens even when the other field is set.
		/// </summary>
		internal void RedirectLogOnOff(bool fLogOnOffSuccess)
		{
			string sNewPath = null;
			sNewPath = "";
			if (fLogOnOffSuccess && Strings.Len(__Global.__Current.Request["sRedirectAlternateApp"]) > 0) {
				sNewPath = "sRedirectAlternateApp";
			} else if (! fLogOnOffSuccess && Strings.Len(__Global.__Current.Request["sRedirectAlternateAppFailure"]) > 0) {
				sNewPath = "sRedirectAlternateAppFailure";
			}
			if (Strings.Len(sNewPath) > 0) {
				RedirectTo(__Global.__Current.Request[sNewPath]);
			}
		}

		/// <summary>
		/// A non-empty sPath is tested against each app's BaseDomain. The domain is regex-escaped
		/// so its dots match only literal dots, and it must be followed by the end of the string or
		/// a "/". The first app that matches wins. Only non-DrataRa apps get the fbc cookie
		/// parameter: "x" becomes "x?fbc=...", "x?a=1" becomes "x?a=1&amp;fbc=...", and "x?" or
		/// "x?a=1&amp;" gets no extra separator. A path matching no app is treated as local to this
		/// server, with a leading "/" added if it lacks one. An empty path redirects to the server
		/// prefix.
		/// </summary>
		internal void RedirectTo(string sPath)
		{
			CApp[] rgsKeys = null;
			CApp sKey = null;
			RegExp ore = null;
			if (Strings.Len(sPath) > 0) {
				rgsKeys = this.dictApps.Items();
                foreach (CApp sKey_loopVariable in rgsKeys) {
                    sKey = sKey_loopVariable;
					if (Strings.Len(((CApp) sKey).BaseDomain) > 0) {
						ore = new  RegExp();
						ore.Pattern = "^https?://" + System.Text.RegularExpressions.Regex.Escape(((CApp) sKey).BaseDomain) + "(/.*)?$";
						if (ore.Test(sPath)) {
							// Compared by reference with the registered DrataRa instance.
							if (sKey != __Global.__Current.Apps().DrataRa) {
								if (sPath.Contains("?")) {
									if (! sPath.EndsWith("&") && ! sPath.EndsWith("?")) sPath += "&";
								} else {
									sPath += "?";
								}
								sPath = sPath + "fbc=" + __Global.__Current.GetBase64EncodedCookies();
							}
							__Global.__Current.Response.Redirect(sPath);
							// Returning here skips the fallback below that treats the path as
							// local.
							return;
						}
					}
				}
				if (! __Global.__Current.StartsWith(sPath, "/")) sPath = "/" + sPath;
				__Global.__Current.Response.Redirect(__Global.__Current.GetServerPrefixRequest() + sPath);
			} else {
				__Global.__Current.Response.Redirect(__Global.__Current.GetServerPrefixRequest());
			}
		}

		/// <summary>
		/// A null fForce counts as false. Platform chrome pages are skipped unless forced. An
		/// explicit alternate-app target takes precedence; otherwise, when DrataRa is disabled, the
		/// request goes to the Kiln URL.
		/// </summary>
		internal void TryRedirectToAlternateApp(bool? fForce = null)
		{
			if (! fForce.HasValue) fForce = false;
			if (fForce.Value || ! __Global.__Current.Apps().Platform.IsPgPlatformChrome(__Global.__Current.pg)) {
				if (IsAlternateAppRedirectInRequest()) {
					RedirectTo(__Global.__Current.Request["sRedirectAlternateApp"]);
				} else {
					if (! __Global.__Current.Apps().DrataRa.IsEnabled()) {
						RedirectTo(__Global.__Current.Apps().Kiln.Url);
					}
				}
			}
		}

		internal bool IsAlternateAppRedirectInRequest()
		{
			bool functionReturnValue = false;
			functionReturnValue = Strings.Len(__Global.__Current.Request["sRedirectAlternateApp"]) > 0;
			return functionReturnValue;
		}

		/// <summary>
		/// Writes the incoming sRedirectAlternateApp value, passed through UnicodeClean, into a
		/// hidden form field. The next post of the form then carries the same target, which
		/// IsAlternateAppRedirectInRequest can detect.
		/// </summary>
		internal void RedirectToAlternateAppHiddenInput()
		{
			__Global.__Current.Response.Write("<input type=\"hidden\" name=\"sRedirectAlternateApp\" value=\"");
			__Global.__Current.Response.Write(__Global.__Current.UnicodeClean(__Global.__Current.Request["sRedirectAlternateApp"]));
			__Global.__Current.Response.Write("\"/>");
		}
	}
}
