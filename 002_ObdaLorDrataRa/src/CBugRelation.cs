/*
 * Holds one BugRelation row whose ends are each either a bug or a wiki page, identified by a
 * positive id, with 0 in the unused field. Commit checks the shape of the ids and loads each
 * referenced bug and page. It then inserts the row only if an identical one is absent. It returns
 * true when the row exists afterwards and false when the link is rejected.
 */
using System;

namespace ObdaLor.DrataRa {

	class CBugRelation {
		public int ixBugFrom;
		public int ixWikiPageFrom;
		public int ixBugTo;
		public int ixWikiPageTo;
		
		internal CBugRelation() {
			ixBugFrom = 0;
			ixBugTo = 0;
			ixWikiPageFrom = 0;
			ixWikiPageTo = 0;
		}
		
		public bool Commit() {
			CBug bug = null;
			CWikiPage wikiPage = null;
			CCmd cmd = null;
			Wasabi.Runtime.ADO.RecordSet r = null;
			Boolean fDone = false;

			fDone = false;
			// Each empty branch rejects a link. Each side must name exactly one of bug or page, a
			// bug cannot link to itself, and page-to-page links are refused. For example,
			// ixBugFrom 7 with ixWikiPageTo 3 passes.
			if (!Wasabi.Runtime.Information.IsNumeric(ixBugFrom)) {
			} else if (!Wasabi.Runtime.Information.IsNumeric(ixBugTo)) {
			} else if (!Wasabi.Runtime.Information.IsNumeric(ixWikiPageFrom)) {
			} else if (!Wasabi.Runtime.Information.IsNumeric(ixWikiPageTo)) {
			} else if (ixBugFrom == ixBugTo) {
			} else if (ixWikiPageFrom > 0 && ixBugFrom > 0) {
			} else if (ixWikiPageFrom <= 0 && ixBugFrom <= 0) {
			} else if (ixWikiPageTo > 0 && ixBugTo > 0) {
			} else if (ixWikiPageTo <= 0 && ixBugTo <= 0) {
			} else if (Wasabi.Runtime.Conversion.CLng(ixWikiPageTo) > 0 && Wasabi.Runtime.Conversion.CLng(ixWikiPageFrom) > 0) {
			} else {
				bug = new CBug();
				// The else-if chain loads both bugs in turn, and one instance is reused for both
				// loads. A failed Load leaves fDone false.
				if (ixBugTo > 0 && !bug.Load(Wasabi.Runtime.Conversion.CStr(ixBugTo))) {
				} else if (ixBugFrom > 0 && !bug.Load(Wasabi.Runtime.Conversion.CStr(ixBugFrom))) {
				} else {
					wikiPage = new CWikiPage();
					if (ixWikiPageFrom > 0 && !wikiPage.Load(ixWikiPageFrom)) {
					} else if (ixWikiPageTo > 0 && !wikiPage.Load(ixWikiPageTo)) {
					} else {
						cmd = __Global.__Current.GetCmd("SELECT * FROM BugRelation WHERE ixBugTo = ? AND ixBugFrom = ? AND ixWikiPageFrom = ? And ixWikiPageTo = ?",
							"IIII");
						cmd.SetParam(1, ixBugTo);
						cmd.SetParam(2, ixBugFrom);
						cmd.SetParam(3, ixWikiPageFrom);
						cmd.SetParam(4, ixWikiPageTo);
						r = cmd.ExecuteKeyset();
						// An existing identical row is left alone but still counts as success, so
						// repeated commits never duplicate a link.
						if (r.EOF) {
							r.AddNew();
							r["ixBugTo"].Value = ixBugTo;
							r["ixBugFrom"].Value = ixBugFrom;
							r["ixWikiPageFrom"].Value = ixWikiPageFrom;
							r["ixWikiPageTo"].Value = ixWikiPageTo;
							__Global.__Current.UpdateRS(r);
						}
						__Global.__Current.CloseRS(ref r);
						fDone = true;
					}
				}
			}

			return fDone;
		}
	}
}
