namespace ObdaLor.DrataRa
{
	using Wasabi.Runtime.ADO;

	/// <summary>
	/// A person's list of documents (DocList, DocListItem): cases, wiki pages and discussion
	/// threads in order; the favorites list is one of them.
	/// </summary>
	internal class CDocList
	{
		/// <summary>The column ListItems names each item's id by.</summary>
		internal const string CDOCLIST_IX_ITEM = "ixItem";

		internal CDocList(int? ixDocList = null, RecordSet rs = null)
		{
		}

		/// <summary>
		/// The items of list ixDocList (only those of sType when given) in their order, with
		/// what a list of them shows: each one's title, latest and last viewed change by the
		/// current person, and whether it is among the person's favorites.
		/// </summary>
		internal RecordSet ListItems(int ixDocList, string sType = null)
		{
			CCmd cmd = __Global.__Current.GetCmd("SELECT DocListItem.ixItem, DocListItem.sType, DocListItem.nPos,"
				+ " Bug.sTitle AS sBugTitle, Bug.ixBugEventLatest,"
				+ " (SELECT MAX(ixBugEvent) FROM BugView WHERE BugView.ixBug = Bug.ixBug AND BugView.ixPerson = ?) AS ixBugEventLastView,"
				+ " WikiPage.ixWiki, WikiPage.sHeadline AS sWikiHeadline, WikiPage.ixRevision AS ixRevisionLatest,"
				+ " (SELECT MAX(ixRevision) FROM WikiPageView WHERE WikiPageView.ixWikiPage = WikiPage.ixWikiPage AND WikiPageView.ixPerson = ?) AS ixRevisionLastView,"
				+ " DiscussTopic.ixDiscussGroup, DiscussTopic.sHeadline AS sDiscussHeadline, DiscussGroup.sURLName,"
				+ " (SELECT COUNT(*) FROM DiscussTopic R WHERE R.ixDiscussTopicParent = DiscussTopic.ixDiscussTopic) AS cReplies,"
				+ " (SELECT MAX(R.ixDiscussTopic) FROM DiscussTopic R WHERE R.ixDiscussTopicParent = DiscussTopic.ixDiscussTopic) AS ixDiscussTopicLatest,"
				+ " (SELECT MAX(ixDiscussTopicLast) FROM DiscussTopicView WHERE DiscussTopicView.ixDiscussTopicFirst = DiscussTopic.ixDiscussTopic AND DiscussTopicView.ixPerson = ?) AS ixDiscussTopicLastView,"
				+ " (SELECT COUNT(*) FROM DocListItem F INNER JOIN DocList D ON D.ixDocList = F.ixDocList WHERE D.ixPerson = ? AND D.fFavorites = 1 AND F.sType = DocListItem.sType AND F.ixItem = DocListItem.ixItem) AS fFavorite"
				+ " FROM DocListItem"
				+ " LEFT JOIN Bug ON DocListItem.sType = 'Bug' AND Bug.ixBug = DocListItem.ixItem"
				+ " LEFT JOIN WikiPage ON DocListItem.sType = 'WikiPage' AND WikiPage.ixWikiPage = DocListItem.ixItem"
				+ " LEFT JOIN DiscussTopic ON DocListItem.sType = 'DiscussTopic' AND DiscussTopic.ixDiscussTopic = DocListItem.ixItem"
				+ " LEFT JOIN DiscussGroup ON DiscussGroup.ixDiscussGroup = DiscussTopic.ixDiscussGroup"
				+ " WHERE DocListItem.ixDocList = ?" + (sType == null ? "" : " AND DocListItem.sType = ?")
				+ " ORDER BY DocListItem.nPos", sType == null ? "IIIII" : "IIIIIS");
			int ixPerson = __Global.__Current.GetPersonID();
			for (int i = 1; i <= 4; i++)
				cmd.SetParam(i, ixPerson);
			cmd.SetParam(5, ixDocList);
			if (sType != null)
				cmd.SetParam(6, sType);
			return cmd.Execute();
		}
	}
}
