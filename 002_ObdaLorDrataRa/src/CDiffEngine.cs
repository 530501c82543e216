namespace ObdaLor.DrataRa
{
	using Wasabi.Runtime;
	using ObdaLor.DiffPatch;

	/// <summary>
	/// Diffs, patches and merges the bodies of wiki pages and templates through part 006's
	/// DiffPatch. A revision stored as a diff holds the unified diff from the revision before
	/// it to itself.
	/// </summary>
	internal class CDiffEngine
	{
		private DiffPatch oDiffPatch = new DiffPatch();

		/// <summary>The tools run from Accessories/Diff beside the site folder, as for the other DiffPatch users.</summary>
		internal CDiffEngine()
		{
			oDiffPatch.CurrentDirectory = __Global.__Current.Server.MapPath("..") + __Global.__Current.FixSlashes("\\Accessories\\Diff\\");
		}

		/// <summary>The body as it is compared: line ends made LF.</summary>
		internal string BodyForDiff(IDiffable oDiffable, bool fWikiPage)
		{
			return (oDiffable.sBody ?? "").Replace("\r\n", "\n").Replace("\r", "\n");
		}

		/// <summary>The diff turning oOld's body into oNew's.</summary>
		internal string DiffAgainst(IDiffable oOld, IDiffable oNew, bool fWikiPage)
		{
			return oDiffPatch.Diff(BodyForDiff(oOld, fWikiPage), BodyForDiff(oNew, fWikiPage));
		}

		/// <summary>
		/// Diffs the stored page or template (as it is now) against oDiffable's body; false, with
		/// no diff, when nothing is stored yet.
		/// </summary>
		internal bool DiffAgainstCurrent(IDiffable oDiffable, bool fWikiPage, ref string sDiff)
		{
			IDiffable oCurrent = __Global.__Current.NewIDiffable(fWikiPage);
			if (oDiffable.ixPrimary <= 0 || !oCurrent.LoadByIx(oDiffable.ixPrimary))
				return false;
			sDiff = DiffAgainst(oCurrent, oDiffable, fWikiPage);
			return true;
		}

		/// <summary>
		/// The full body of oTarget's revision: the closest full-text revision before it with
		/// the diffs after it applied in order. False when there is no full-text revision.
		/// </summary>
		internal bool RestoreFullBody(IDiffable oTarget, bool fWikiPage, ref string sBody)
		{
			CRevision rev = new CRevision();
			string s = null;
			if (!rev.ListFromClosestFullTo(oTarget.ixPrimary, oTarget.ixRevision, fWikiPage))
				return false;
			while (rev.MoveNext())
				s = (s == null || !rev.fDiff) ? rev.sBody : oDiffPatch.Patch(s, rev.sBody);
			sBody = s ?? "";
			return s != null;
		}

		/// <summary>
		/// Merges an edit (sResult) made from template revision nRevisionBase with the template's
		/// revision nRevisionLatest. True when the edits conflict; the merged text, conflicts
		/// marked, is left in sResult either way.
		/// </summary>
		internal bool MergeDetectConflictsTemplate(int ixTemplate, int nRevisionLatest, int nRevisionBase, ref string sResult)
		{
			string sOutput = "";
			bool fConflict = oDiffPatch.Merge(sResult, TemplateBody(ixTemplate, nRevisionBase), TemplateBody(ixTemplate, nRevisionLatest), ref sOutput);
			sResult = sOutput;
			return fConflict;
		}

		private string TemplateBody(int ixTemplate, int nRevision)
		{
			CRevision rev = new CRevision();
			IDiffable o = __Global.__Current.NewIDiffable(false);
			if (!rev.LoadByNRevision(ixTemplate, nRevision, false))
				return "";
			o.ixPrimary = ixTemplate;
			rev.TransferStateTo(o, false);
			return BodyForDiff(o, false);
		}
	}

	internal partial class __Global
	{
		/// <summary>An empty wiki page, or template, to load revisions into.</summary>
		internal IDiffable NewIDiffable(bool fWikiPage)
		{
			return fWikiPage ? (IDiffable)new CWikiPage() : new CTemplate();
		}
	}
}
