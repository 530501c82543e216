using System;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// A product served by this site: DrataRa itself, or Kiln, which comes as a plugin. Each app
	/// has its own licenses; an app with no licenses of its own is still enabled while nothing
	/// else is licensed (a new or trial site).
	/// </summary>
	internal abstract class CApp
	{
		internal abstract string ID { get; }
		internal abstract string BrandName { get; }
		internal abstract string Version { get; }
		internal abstract bool HasAtLeastOneLicense();
		internal abstract bool IsEnabled();

		// Where the app answers, under this site's address: "/default.asp" or "/kiln".
		protected abstract string sPath { get; }

		// The plugin the app comes as, or null for DrataRa itself.
		internal virtual string sPluginId { get { return null; } }

		internal string Url { get { return __Global.__Current.GetURLPrefix() + sPath; } }
		internal string UrlInternal { get { return __Global.__Current.g_config.sUrlInternal + sPath; } }
		internal string UrlForEmail { get { return __Global.__Current.g_config.sURLPrefixEmail + sPath; } }

		/// <summary>
		/// The host (and port) of Url; RedirectTo sends a path on it to this app.
		/// </summary>
		internal string BaseDomain
		{
			get
			{
				Uri uri = null;
				return Uri.TryCreate(Url, UriKind.Absolute, out uri) ? uri.Authority : "";
			}
		}

		internal CPlugin Plugin
		{
			get { return null == sPluginId ? null : __Global.__Current.PluginCache().PluginById(sPluginId); }
		}

		internal bool PluginExists
		{
			get { return null != Plugin; }
		}

		// An enabled app allows every pre action, page and API request.
		internal bool IsPreAllowed(string pre)
		{
			return IsEnabled();
		}

		internal bool IsPgAllowed(string pg)
		{
			return IsEnabled();
		}

		internal bool IsApiRequestAllowed()
		{
			return IsEnabled();
		}

		internal bool IsAppPlugin(CPlugin plugin)
		{
			return null != sPluginId && null != plugin && String.Equals(plugin.sPluginId, sPluginId, StringComparison.OrdinalIgnoreCase);
		}
	}

	internal class CDrataRaApp : CApp
	{
		internal const string StaticID = "dratara";

		internal override string ID { get { return StaticID; } }
		internal override string BrandName { get { return __Global.__Current.FB_DRATARA; } }
		internal override string Version { get { return DrataRaVersion.sVersion; } }
		protected override string sPath { get { return "/default.asp"; } }

		internal override bool HasAtLeastOneLicense()
		{
			return ObdaLor.Licensing.License.GetDrataRaLicenseCount(__Global.__Current.dbGlobal) > 0;
		}

		// Off only on a site licensed for Kiln alone. Kiln is asked first: without its plugin (as
		// on a new database, whose plugin cache is empty) no licence tables are read.
		internal override bool IsEnabled()
		{
			return !__Global.__Current.Apps().Kiln.HasAtLeastOneLicense() || HasAtLeastOneLicense();
		}
	}

	internal class CKilnApp : CApp
	{
		internal const string StaticID = "kiln";
		internal const string PLUGIN_ID = "KilnPlugin@obdalor.com";

		internal override string ID { get { return StaticID; } }
		internal override string BrandName { get { return __Global.__Current.FB_KILN; } }

		internal override string Version
		{
			get { return PluginExists ? Plugin.sVersion : ""; }
		}

		protected override string sPath { get { return "/kiln"; } }
		internal override string sPluginId { get { return PLUGIN_ID; } }

		internal override bool HasAtLeastOneLicense()
		{
			return PluginExists && ObdaLor.Licensing.License.GetKilnLicenseCount(__Global.__Current.dbGlobal) > 0;
		}

		internal override bool IsEnabled()
		{
			return HasAtLeastOneLicense() && Plugin.fEnabled;
		}

		/// <summary>
		/// Removes the Kiln plugin and rebuilds the plugin cache.
		/// </summary>
		internal void UninstallPlugin()
		{
			if (!PluginExists) return;
			Plugin.Delete();
			__Global.__Current.PluginCache(true);
		}
	}

	/// <summary>
	/// What every app shares: logon, account, licenses, site settings and plugins. These pages
	/// and actions stay reachable whichever apps are enabled, and draw the shared platform chrome.
	/// </summary>
	internal class CDrataRaPlatformApp
	{
		private static readonly string[] rgsPre = { "preLogon", "preLogOff", "preForgotPassword", "preResetPassword", "preSignup", "preConfigure", "preConfigureInitial", "preInstallLicense", "preDeleteLicenses", "preDeleteLogo", "preEditPlugin", "preUninstallKilnPlugin", "preEditGroup", "preEditPermissions" };
		private static readonly string[] rgsPg = { "pgLogon", "pgForgotPassword", "pgCreateAccount", "pgSetupPasswords", "pgSetupLDAP", "pgSiteConfigure", "pgEditLicense", "pgOfflineLicense", "pgUpdates", "pgPlugins", "pgPluginConfig", "pgPlugin", "pgPeople", "pgEditPerson", "pgGroups", "pgPrefs", "pgAdmin", "pgAbout", "pgHelp" };

		internal bool IsPreAllowed(string pre)
		{
			return Array.IndexOf(rgsPre, pre) >= 0;
		}

		internal bool IsPgAllowed(string pg)
		{
			return Array.IndexOf(rgsPg, pg) >= 0;
		}

		// The API belongs to the apps, not to the platform.
		internal bool IsApiRequestAllowed()
		{
			return false;
		}

		internal bool IsPgPlatformChrome(string pg)
		{
			return IsPgAllowed(pg);
		}
	}

	/// <summary>
	/// What the site is licensed for: DrataRa, Kiln, or both (the bundle).
	/// </summary>
	internal class CAppPlan
	{
		internal string sBrandName;
		private Func<bool> fxIsCurrent;

		internal CAppPlan(string sBrandName, Func<bool> fxIsCurrent)
		{
			this.sBrandName = sBrandName;
			this.fxIsCurrent = fxIsCurrent;
		}

		internal bool IsCurrentPlan()
		{
			return fxIsCurrent();
		}

		/// <summary>
		/// The text with the DrataRa brand name replaced by this plan's brand name.
		/// </summary>
		internal string ReplaceBrandName(string s)
		{
			return Strings.Replace(s, __Global.__Current.FB_DRATARA, sBrandName);
		}
	}

	internal class CAppPlans
	{
		internal CAppPlan DrataRa;
		internal CAppPlan Kiln;
		internal CAppPlan Bundle;

		internal CAppPlans(CApps apps)
		{
			DrataRa = new CAppPlan(apps.DrataRa.BrandName, () => apps.DrataRa.HasAtLeastOneLicense() && !apps.Kiln.HasAtLeastOneLicense());
			Kiln = new CAppPlan(apps.Kiln.BrandName, () => apps.Kiln.HasAtLeastOneLicense() && !apps.DrataRa.HasAtLeastOneLicense());
			Bundle = new CAppPlan(apps.DrataRa.BrandName + " & " + apps.Kiln.BrandName, () => apps.DrataRa.HasAtLeastOneLicense() && apps.Kiln.HasAtLeastOneLicense());
		}

		/// <summary>
		/// The plan the licenses make, or null while nothing is licensed.
		/// </summary>
		internal CAppPlan Current
		{
			get
			{
				foreach (CAppPlan plan in new CAppPlan[] { Bundle, DrataRa, Kiln }) {
					if (plan.IsCurrentPlan()) return plan;
				}
				return null;
			}
		}

		internal string CurrentBrandName
		{
			get { return null == Current ? DrataRa.sBrandName : Current.sBrandName; }
		}
	}

	/// <summary>
	/// The app tabs above the banner, shown while more than one app is enabled.
	/// </summary>
	internal static class AppTabs
	{
		internal const string PLACEHOLDER = "<!--APP_TABS_PLACEHOLDER-->";

		internal static bool IsEnabled()
		{
			return __Global.__Current.Apps().CountEnabled > 1;
		}

		internal static string ReplacePlaceholder(string sHtml)
		{
			string sTabs = "<div id=\"appTabs\">";
			foreach (CApp app in __Global.__Current.Apps().Dict.Items()) {
				if (app.IsEnabled()) {
					sTabs += "<a class=\"appTab\" id=\"appTab_" + app.ID + "\" href=\"" + __Global.__Current.HtmlAttributeEncode(app.Url) + "\">" + __Global.__Current.UnicodeClean(app.BrandName) + "</a>";
				}
			}
			return Strings.Replace(sHtml, PLACEHOLDER, sTabs + "</div>");
		}
	}

	partial class __Global : GlobalBase
	{
		private CApps m_apps;
		private CAppPlans m_appPlans;

		internal CApps Apps()
		{
			if (null == m_apps) m_apps = new CApps();
			return m_apps;
		}

		internal CAppPlans AppPlans()
		{
			if (null == m_appPlans) m_appPlans = new CAppPlans(Apps());
			return m_appPlans;
		}

		/// <summary>
		/// True when the latest version known for the app (application values sLatestVersion,
		/// sLatestVersionKiln) is newer than the one installed.
		/// </summary>
		internal bool IsNewVersionAvailable(CApp app)
		{
			string sLatest = getAppVar(app is CKilnApp ? "sLatestVersionKiln" : "sLatestVersion");
			return !IsNothingOrEmpty(sLatest) && !IsNothingOrEmpty(app.Version) && VersionCompare(app.Version, sLatest) < 0;
		}

		internal void Apps_was()
		{
		}

		internal void CDrataRaPlatformApp_was()
		{
		}

		internal void CDrataRaApp_was()
		{
		}

		internal void CKilnApp_was()
		{
		}

		internal void AppSubscriptions_was()
		{
		}

		internal void AppPlanEditor_was()
		{
		}

		internal void AppTabs_was()
		{
		}

		internal void AppPlans_was()
		{
		}

		internal void AppSections_was()
		{
		}
	}
}
