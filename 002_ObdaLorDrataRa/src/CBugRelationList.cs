/*
 * Reads and writes BugRelation links between bugs and wiki pages. ListRelationsTo gathers
 * everything linked to one bug in either direction, limited to the current user's projects and
 * wikis, with that user's last-view markers. AddBugRelations scans text with the RG_ pattern sets
 * and commits a link for each accepted match. AddWikiRelations replaces every link that leaves a
 * given wiki page.
 */
using System;
using ObdaLor.DrataRa.Database;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa {

	class CBugRelationList {
		public CBugRelationList() {
		}
		
		public static RecordSet ListRelationsTo(Int32 ixBug) {
			CCmd cmd = null;
			RecordSet rs = null;
			// The four UNION branches return bugs linking to ixBug, bugs ixBug links to, wiki
			// pages linking to ixBug, and pages ixBug links to. Each branch pads the columns it
			// lacks with 0 or '' so all seven columns line up. The LEFT JOIN keeps unviewed items
			// with a null last-view value.
			cmd = __Global.__Current.GetCmd(
				"  SELECT ixBugFrom as ixBugRel, 0 as ixWikiPageRel, '' as sHeadline, 0 as ixRevisionLatest, 0 as ixRevisionLastView, Bug.ixBugEventLatest as ixBugEventLatest, BugView.ixBugEvent as ixBugEventLastView FROM ((BugRelation INNER JOIN Bug on BugRelation.ixBugFrom = Bug.ixBug) LEFT JOIN (SELECT * FROM BugView WHERE BugView.ixPerson = ?) AS BugView ON Bug.ixBug = BugView.ixBug) WHERE ixBugTo = ? AND ixWikiPageFrom = 0 AND ixWikiPageTo = 0 AND Bug.ixProject IN ( " + __Global.__Current.SQLUsersProjects(1) +
				" ) UNION SELECT ixBugTo as ixBugRel, 0 as ixWikiPageRel, '' as sHeadline, 0 as ixRevisionLatest, 0 as ixRevisionLastView, Bug.ixBugEventLatest as ixBugEventLatest, BugView.ixBugEvent as ixBugEventLastView FROM ((BugRelation INNER JOIN Bug on BugRelation.ixBugTo = Bug.ixBug) LEFT JOIN (SELECT * FROM BugView WHERE BugView.ixPerson = ?) AS BugView ON Bug.ixBug = BugView.ixBug) WHERE ixBugFrom = ? AND ixWikiPageFrom = 0 AND ixWikiPageTo = 0 AND Bug.ixProject IN ( " + __Global.__Current.SQLUsersProjects(1) +
				" ) UNION SELECT ixBugTo as ixBugRel, ixWikiPageFrom as ixWikiPageRel, WikiPage.sHeadline as sHeadline, WikiPage.ixRevision as ixRevisionLatest, WikiPageView.ixRevision as ixRevisionLastView, 0 as ixBugEventLatest, 0 as ixBugEventLastView FROM ((((BugRelation INNER JOIN Bug on BugRelation.ixBugTo = Bug.ixBug) INNER JOIN WikiPage on BugRelation.ixWikiPageFrom = WikiPage.ixWikiPage) INNER JOIN Wiki on WikiPage.ixWiki = Wiki.ixWiki) LEFT JOIN (SELECT * FROM WikiPageView WHERE WikiPageView.ixPerson = ?) AS WikiPageView ON WikiPage.ixWikiPage = WikiPageView.ixWikiPage) WHERE ixBugTo = ? AND ixWikiPageFrom > 0 AND ixWikiPageTo = 0 AND Wiki.fDeleted = 0 AND WikiPage.ixWiki IN ( " + __Global.__Current.SQLUsersWikis(1) +
				" ) UNION SELECT ixBugFrom as ixBugRel, ixWikiPageTo as ixWikiPageRel, WikiPage.sHeadline as sHeadline, WikiPage.ixRevision as ixRevisionLatest, WikiPageView.ixRevision as ixRevisionLastView, 0 as ixBugEventLatest, 0 as ixBugEventLastView FROM ((((BugRelation INNER JOIN Bug on BugRelation.ixBugFrom = Bug.ixBug) INNER JOIN WikiPage on BugRelation.ixWikiPageTo = WikiPage.ixWikiPage) INNER JOIN Wiki on WikiPage.ixWiki = Wiki.ixWiki) LEFT JOIN (SELECT * FROM WikiPageView WHERE WikiPageView.ixPerson = ?) AS WikiPageView ON WikiPage.ixWikiPage = WikiPageView.ixWikiPage) WHERE ixBugFrom = ? AND ixWikiPageFrom = 0 AND ixWikiPageTo > 0 AND Wiki.fDeleted = 0 AND WikiPage.ixWiki IN ( " + __Global.__Current.SQLUsersWikis(1) +
				" ) ORDER BY sHeadline, ixBugRel",
				"IIIIIIII");
			// The placeholders alternate per branch: the person id feeds the view subquery and the
			// bug id feeds the WHERE. That gives odd positions 1, 3, 5, 7 for the person and even
			// positions for the bug.
			cmd.SetParam(1, __Global.__Current.GetPersonID());
			cmd.SetParam(2, ixBug);
			cmd.SetParam(3, __Global.__Current.GetPersonID());
			cmd.SetParam(4, ixBug);
			cmd.SetParam(5, __Global.__Current.GetPersonID());
			cmd.SetParam(6, ixBug);
			cmd.SetParam(7, __Global.__Current.GetPersonID());
			cmd.SetParam(8, ixBug);
			// If the combined query throws, the fallback returns only bugs whose ixBugFrom points
			// at ixBug. It uses a different column set, with ixWikiPageFrom and ixWikiPageTo in
			// place of the headline and revision columns.
			try {
				rs = cmd.Execute();
			}
			catch (System.Exception) {
				//wiki tables do not exist
				cmd = __Global.__Current.GetCmd(
					"  SELECT ixBugFrom as ixBugRel, ixWikiPageFrom, ixWikiPageTo, Bug.ixBugEventLatest as ixBugEventLatest, BugView.ixBugEvent as ixBugEventLastView FROM ((BugRelation INNER JOIN Bug on BugRelation.ixBugFrom = Bug.ixBug) LEFT JOIN (SELECT * FROM BugView WHERE BugView.ixPerson = ?) AS BugView ON Bug.ixBug = BugView.ixBug) WHERE ixBugTo = ? AND ixWikiPageFrom = 0 AND ixWikiPageTo = 0 AND Bug.ixProject IN ( " +
					__Global.__Current.SQLUsersProjects(1) + " ) ORDER BY ixBugRel ", "II");
				cmd.SetParam(1, __Global.__Current.GetPersonID());
				cmd.SetParam(2, ixBug);
				rs = cmd.Execute();
			}

			return rs;
		}
		
		/// <summary>
		/// Each pattern captures, in group 1, a leading word plus any run of spaces, tabs,
		/// &amp;nbsp;, line breaks or &lt;br&gt; tags. All but the first also allow '#'; the first
		/// requires an "ID:" form.
		/// </summary>
		public static string[] RG_BUG_PATTERN() {
			string[] rg = null;
			rg = new String[] {
				"\\b(Bug[zs](?: |\\t|&nbsp;|\\r|\\n|<br[^>]*>)*ID(?: |\\t|&nbsp;|\\r|\\n|<br[^>]*>)*:(?: |\\t|&nbsp;|\\r|\\n|<br[^>]*>)*)", 
				"\\b(Bug(?: |\\t|#|&nbsp;|\\r|\\n|<br[^>]*>)*)", 
				"\\b(Case(?: |\\t|#|&nbsp;|\\r|\\n|<br[^>]*>)*)", 
				"\\b(" + __Global.__Current.FB_CASE + "(?: |\\t|#|&nbsp;|\\r|\\n|<br[^>]*>)*)"};
			return rg;
		}
		
		public static void AddBugRelations(int ixBugFrom, string s) {
			CBugRelation rel = null;
			String sPattern = null;

			// A single relation object is shared by every match callback, and ixBugFrom stays
			// fixed for the whole call. Existing links are not removed here, and Commit skips
			// duplicates.
			rel = new CBugRelation();
			rel.ixBugFrom = ixBugFrom;
			foreach (string sPattern_loopVariable in RG_BUG_PATTERN()) {
				sPattern = sPattern_loopVariable;                                            
				__Global.__Current.ReplaceSectionString(sPattern, s, (match, ixBug) => {
					if (__Global.__Current.IsCaseLinkFalsePositive(match, ixBug)) {
						return false;
					}
					// Zeroing the other target field keeps the previous match's value from turning
					// this into an invalid bug-and-page target.
					rel.ixWikiPageTo = 0;
					rel.ixBugTo = ixBug;
					rel.Commit();
					return false;
				}, ixIgnore => "" );
			}

			foreach (var loopVar in RG_WIKI_PATTERN()) {
				sPattern = loopVar;                                            
				// Each wiki match sets the page as the target, so the same source bug gets a
				// bug-to-page link.
				__Global.__Current.ReplaceSectionString(sPattern, s, (mIgnore, ix) => {
					rel.ixBugTo = 0;
					rel.ixWikiPageTo = ix;
					rel.Commit();
					return false;
				}, ixIgnore => "");
			}
		}
		
		public static string[] RG_WIKI_PATTERN() {
			string[] rg = null;
			rg = new String[] {
				"\\b(W)", 
				"\\b((?:" + __Global.__Current.FB_ARTICLE_ALL + ")(?: |\\t|&nbsp;)*)", 
				"\\b((?:" + __Global.__Current.FB_WIKI_ALL + ")(?: |\\t|&nbsp;)*)"};
			return rg;
		}
		
		/// <summary>
		/// A page id of 0 or less does nothing. Otherwise every link from the page is deleted
		/// first, so the array becomes the full new set. An empty array leaves the page with no
		/// links.
		/// </summary>
		public static void AddWikiRelations(int ixWikiPageFrom, int[] rgixBugLinks) {
			int ixBugTo = 0;
			CBugRelation rel = null;

			if (!Wasabi.Runtime.Information.IsNumeric(ixWikiPageFrom)) {
			} else if (Wasabi.Runtime.Conversion.CLng(ixWikiPageFrom) <= 0) {
			} else {
				RemoveAllFrom("ixWikiPageFrom", ixWikiPageFrom);
				foreach (int ixBugTo_loopVariable in rgixBugLinks) {
					ixBugTo = ixBugTo_loopVariable;                                        
					// Non-positive ids are skipped. A repeated id produces one row, because Commit
					// finds the row it just inserted.
					if (ixBugTo > 0) {
						rel = new CBugRelation();
						rel.ixBugTo = ixBugTo;
						rel.ixWikiPageFrom = ixWikiPageFrom;
						rel.Commit();
					}
				}
			}
		}
		
		private static void RemoveAllFrom(string sColumnFrom, int ixFrom) {
			CCmd cmd = null;

			// The column name is spliced into the SQL text and only the id is parameterised. The
			// only caller passes a literal column name.
			cmd = __Global.__Current.GetCmd("DELETE FROM BugRelation WHERE " + sColumnFrom + " = ?", "I");
			cmd.SetParam(1, ixFrom);
			cmd.ExecuteNonQuery();
		}

	}
}
