using System.Collections.Generic;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Orders milestone ids as milestones are usually listed (CFixForQuery.DefaultOrderBy): by
	/// date, undated ones after, then by name; ids that do not load come last.
	/// </summary>
	internal class DependencySorter : IComparer<int>
	{
		internal static IComparer<int> GetSorter()
		{
			return new DependencySorter();
		}

		public int Compare(int ixA, int ixB)
		{
			CFixFor ffA = CFixFor.GetFixFor(ixA);
			CFixFor ffB = CFixFor.GetFixFor(ixB);
			if (ffA == null || ffB == null) return (ffA == null ? 1 : 0) - (ffB == null ? 1 : 0);
			bool fUndatedA = ffA.dt == Information.vbInvalidDate;
			bool fUndatedB = ffB.dt == Information.vbInvalidDate;
			if (fUndatedA != fUndatedB) return fUndatedA ? 1 : -1;
			int n = fUndatedA ? 0 : ffA.dt.CompareTo(ffB.dt);
			return n != 0 ? n : Strings.StrComp(ffA.sFixFor, ffB.sFixFor);
		}
	}
}
