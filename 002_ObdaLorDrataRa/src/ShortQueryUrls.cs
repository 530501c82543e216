using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
	internal partial class __Global : GlobalBase
	{
		/// <summary>
		/// The short addresses that name a page by the query alone, with no pg: a case
		/// "default.asp?12" or its ticket "default.asp?12_abcdefgh" (LinkToCase), the password reset
		/// link "default.asp?RP12Xcode" (SendForgotPasswordEmail), a wiki page
		/// "default.asp?W12" (CWikiPage.URL), a discussion thread "default.asp?name.3.42"
		/// (DiscussThreadURL) and a discussion group "default.asp?name" (its sURLName).
		/// </summary>
		internal void SetArgsForShortQuery(string sQuery)
		{
			System.Text.RegularExpressions.Match mWiki, mReset;
			CDiscussTopic oTopic;
			CDiscussGroup oGroup;
			if (Strings.Len(pg) > 0 || Strings.Len(sQuery) == 0)
			{
				return;
			}
			if (Information.IsNumeric(sQuery))
			{
				pg = "pgEditBug";
				sCommand = "view";
				sBugs = sQuery;
				return;
			}
			mReset = System.Text.RegularExpressions.Regex.Match(sQuery, "^RP([0-9]{1,9})X(.+)$");
			if (mReset.Success)
			{
				pg = "pgResetPassword";
				sixPersonPasswordReset = mReset.Groups[1].Value;
				sPasswordResetCode = mReset.Groups[2].Value;
				return;
			}
			if (System.Text.RegularExpressions.Regex.IsMatch(sQuery, CBug.sReTicket))
			{
				pg = "pgPublicView";
				sTicket = sQuery;
				return;
			}
			mWiki = System.Text.RegularExpressions.Regex.Match(sQuery, Gen_sReShortWikiUrl());
			if (mWiki.Success)
			{
				pg = "pgWiki";
				g_ixWikiPage = Conversion.CLng(mWiki.Groups[1].Value);
				return;
			}
			oTopic = new CDiscussTopic();
			if (oTopic.LoadFromURLName(sQuery))
			{
				pg = "pgDiscussThread";
				ixDiscussGroup = oTopic.ixDiscussGroup;
				ixDiscussTopicParent = oTopic.ixDiscussTopic;
				return;
			}
			oGroup = new CDiscussGroup();
			if (oGroup.LoadFromURLName(sQuery))
			{
				pg = "pgDiscussTopics";
				ixDiscussGroup = oGroup.ixDiscussGroup;
			}
		}
	}
}
