using System;
using System.Security.Cryptography;
using System.Web;

namespace ObdaLor.DrataRa
{
	internal partial class __Global : Wasabi.Runtime.GlobalBase
	{
		// The site secret is replaced once a day; a token made under the one before it still
		// passes (CheckToken), so a page stays good for one to two days.
		private const int cDaysSiteSecret = 1;

		// The pre actions the pages reach by plain links and forms, with no token: they pass
		// RunPre's token check without one.
		private static readonly string[] s_rgsPreWithoutToken = {
			"preConfigureInitial", "preDeleteFixFor", "preDeleteInterval", "preDeleteMessage", "preDeleteNotification",
			"preDeleteProjectPercentTime", "preDeleteSnippet", "preDiscardDraft", "preDiscussReviewTopics", "preEditFixFor",
			"preEditInterval", "preEditProjectPercentTime", "preForceUnlockSearch", "preForgotPassword", "preInstallLicense",
			"preLoadFilter", "preLogOff", "preMarkViewed", "preMoveDiscussReviewTopics", "preMultiSearch",
			"preReassignDeactivated", "preResetPassword", "preResetStuckMessages", "preResumeFB", "preSaveFilterDueToday",
			"preSaveCurrentFilter", "preSaveFilterEZ", "preSaveFilterPastDue", "preSaveInboxFilter", "preSaveReleaseNotes", "preSearch",
			"preSearchChangeView", "preShowError", "preSpam", "preSubscribe", "preUndeleteFixFor",
			"preNewSnippet", "preEditSnippet", "preNewHoliday", "preEditHoliday", "preDeleteHoliday",
			"preUnsubscribe", "preUpgradeDatabase", "preWorkOn" };

		/// <summary>
		/// "sActionToken=..." for a link that runs sAction.
		/// </summary>
		internal string URLToken(string sAction)
		{
			return ACTION_TOKEN_NAME + "=" + HttpUtility.UrlEncode(ActionToken(sAction));
		}

		/// <summary>
		/// A pre action came without a good token: it does not run, and the page tells the user to
		/// do it again from the page now shown (ShowFailedActionTokenCheck).
		/// </summary>
		internal void OnActionTokenFail(string sPre)
		{
			errToken = FB_SECURITY_RESUBMIT_MANUAL;
		}

		/// <summary>
		/// Shows, once, the message of a failed token check.
		/// </summary>
		internal void ShowFailedActionTokenCheck()
		{
			if (IsNothingOrEmpty(errToken)) return;
			Response.Write("<div class=\"errorMessage\" style=\"color:red; font-weight:bold\">" + errToken + "</div>");
			errToken = "";
		}

		/// <summary>
		/// Makes a new site secret when there is none or the current one is older than
		/// cDaysSiteSecret; the current one is kept as the old one. Only a site whose settings
		/// can be saved rotates.
		/// </summary>
		internal void RotateSiteSecrets()
		{
			if (g_config == null || !g_config.fAllowCommit) return;
			if (!IsNothingOrEmpty(g_config.sSiteSecret) && Wasabi.Runtime.Dates.UTCNow() < g_config.dtSiteSecretRotate.AddDays(cDaysSiteSecret)) return;
			g_config.sSiteSecretOld = g_config.sSiteSecret;
			g_config.sSiteSecret = NewSiteSecret();
			g_config.dtSiteSecretRotate = Wasabi.Runtime.Dates.UTCNow();
			g_config.Commit();
		}

		private static string NewSiteSecret()
		{
			byte[] rgb = new byte[32];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(rgb);
			}
			return Convert.ToBase64String(rgb);
		}
	}
}
