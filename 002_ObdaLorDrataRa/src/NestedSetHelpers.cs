using System.Collections;

namespace ObdaLor.DrataRa
{
	internal partial class __Global
	{
		/// <summary>
		/// The matches of an outline query reduced to the disjoint spans that cover their
		/// descendants, tree by tree (CondenseNestedSetDescendentResultSection on each root's
		/// matches in pre-order).
		/// </summary>
		internal ArrayList CondenseNestedSetResultsForDescendents(ArrayList listNestedSetResult)
		{
			ArrayList listSorted = new ArrayList(listNestedSetResult);
			ArrayList listOut = new ArrayList();
			ArrayList listSection = new ArrayList();
			listSorted.Sort();
			foreach (CNestedSetQueryResult result in listSorted)
			{
				if (listSection.Count > 0 && ((CNestedSetQueryResult)listSection[0]).ixBugRoot != result.ixBugRoot)
				{
					listOut.AddRange(CondenseNestedSetDescendentResultSection(listSection));
					listSection = new ArrayList();
				}
				listSection.Add(result);
			}
			if (listSection.Count > 0)
			{
				listOut.AddRange(CondenseNestedSetDescendentResultSection(listSection));
			}
			return listOut;
		}

		/// <summary>One match per tree, ordered by root: a whole family is found by its root alone.</summary>
		internal ArrayList CondenseNestedSetResultsForEntireFamily(ArrayList listNestedSetResult)
		{
			ArrayList listOut = new ArrayList();
			Hashtable setRoot = new Hashtable();
			foreach (CNestedSetQueryResult result in listNestedSetResult)
			{
				if (!setRoot.ContainsKey(result.ixBugRoot))
				{
					setRoot[result.ixBugRoot] = true;
					listOut.Add(result);
				}
			}
			listOut.Sort();
			return listOut;
		}
	}
}
