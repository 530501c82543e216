using System.Collections.Generic;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The cases a search or a filter finds, as loaded cases (for the plugin API), at most nMax
	/// of them (-1 for no limit) from page ixPageNum.
	/// </summary>
	internal static class CBugEnumerator
	{
		internal static CBug[] EnumerateSearch(string sQuery, int nMax, int? ixPageNum)
		{
			CSortReducingHits hits = (CSortReducingHits)new CFullTextIndexer().Search(sQuery, nMax, ixPageNum ?? 0, false, __Global.SEARCH_TYPE_BUG, null);
			return LoadBugs(Strings.Split(hits.GetIndexListAsString(nMax < 0 ? int.MaxValue : nMax), ","), nMax);
		}

		internal static CBug[] EnumerateFilter(CFilter filter, int nMax, int? ixPageNum)
		{
			List<string> list = new List<string>();
			if (filter.IsSearchFilter())
			{
				CSortReducingHits hits = (CSortReducingHits)new CFullTextIndexer().FilterNow(filter, nMax < 0, ixPageNum ?? 0);
				return LoadBugs(Strings.Split(hits.GetIndexListAsString(nMax < 0 ? int.MaxValue : nMax), ","), nMax);
			}
			RecordSet rs = new CBugList().FilterListNow(filter, true);
			try
			{
				for (; !rs.EOF && (nMax < 0 || list.Count < nMax); rs.MoveNext())
				{
					list.Add(Conversion.CStr(rs["ixBug"].Value));
				}
			}
			finally
			{
				__Global.__Current.CloseRS(ref rs);
			}
			return LoadBugs(list.ToArray(), nMax);
		}

		// The cases of the numbers rgsBug that load (the "-1" of no hits does not).
		private static CBug[] LoadBugs(string[] rgsBug, int nMax)
		{
			List<CBug> list = new List<CBug>();
			foreach (string sBug in rgsBug)
			{
				if (nMax >= 0 && list.Count >= nMax) break;
				CBug bug = new CBug();
				if (Conversion.CLng(sBug) > 0 && bug.Load(sBug)) list.Add(bug);
			}
			return list.ToArray();
		}
	}
}
