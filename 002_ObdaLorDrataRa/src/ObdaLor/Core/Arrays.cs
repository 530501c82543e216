/*
 * Turns untyped collections into typed arrays, and maps and filters arrays through a delegate. The
 * public and internal functions are one-line wrappers that fix the type arguments of three private
 * generic helpers, so pages can call a named non-generic function per type. Every function returns
 * a new array and never changes its input. A null collection or array gives an empty array.
 * SortString copies its input before sorting it in ordinal order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.EBS;
using Wasabi.Runtime.Functional;

namespace ObdaLor.Core
{
	/// <summary>
	/// Typed arrays from collections, and map, filter and sort over arrays, one function a type
	/// as the pages name them (ArrayFromICollectionCBug, MapCPersonToString...).
	/// </summary>
	public static class Arrays
	{
		/// <summary>
		/// Each element is cast with (T)o, so an element of another type throws
		/// InvalidCastException. For int and DateTime this is an unboxing, which needs a boxed
		/// value of exactly that type: a boxed long in the collection throws, and so does a null
		/// element. For reference types a null element is kept as null.
		/// </summary>
		private static T[] ArrayFrom<T>(IEnumerable collection)
		{
			List<T> list = new List<T>();
			if (collection != null) foreach (object o in collection) list.Add((T)o);
			return list.ToArray();
		}

		/// <summary>
		/// Calls fn once per element, in index order, and puts each result at the same index. An
		/// exception from fn stops the map and nothing is returned.
		/// </summary>
		private static TResult[] Map<T, TResult>(T[] rg, Function<T, TResult> fn)
		{
			// A null rg gives length 0, so the loop never reads rg.
			TResult[] rgResult = new TResult[rg == null ? 0 : rg.Length];
			for (int i = 0; i < rgResult.Length; i++) rgResult[i] = fn(rg[i]);
			return rgResult;
		}

		/// <summary>
		/// Keeps the elements for which fn returns true, in their original order. For example, [3,
		/// 8, 5] with "n &gt; 4" gives [8, 5].
		/// </summary>
		private static T[] Filter<T>(T[] rg, Function<T, bool> fn)
		{
			List<T> list = new List<T>();
			if (rg != null) foreach (T t in rg) if (fn(t)) list.Add(t);
			return list.ToArray();
		}

		internal static CBug[] ArrayFromICollectionCBug(IEnumerable c) { return ArrayFrom<CBug>(c); }
		internal static CBugEvent[] ArrayFromICollectionCBugEvent(IEnumerable c) { return ArrayFrom<CBugEvent>(c); }
		internal static CBugOutlineNode[] ArrayFromICollectionCBugOutlineNode(IEnumerable c) { return ArrayFrom<CBugOutlineNode>(c); }
		internal static CDbSessionData[] ArrayFromICollectionCDbSessionData(IEnumerable c) { return ArrayFrom<CDbSessionData>(c); }
		internal static CEstimatedTask[] ArrayFromICollectionCEstimatedTask(IEnumerable c) { return ArrayFrom<CEstimatedTask>(c); }
		internal static CFilterTool[] ArrayFromICollectionCFilterTool(IEnumerable c) { return ArrayFrom<CFilterTool>(c); }
		internal static CGraphFormat[] ArrayFromICollectionCGraphFormat(IEnumerable c) { return ArrayFrom<CGraphFormat>(c); }
		internal static CGraphLabel[] ArrayFromICollectionCGraphLabel(IEnumerable c) { return ArrayFrom<CGraphLabel>(c); }
		internal static CPlugin[] ArrayFromICollectionCPlugin(IEnumerable c) { return ArrayFrom<CPlugin>(c); }
		internal static CPoint[] ArrayFromICollectionCPoint(IEnumerable c) { return ArrayFrom<CPoint>(c); }
		internal static ObdaLor.DrataRa.UI.CWikiView[] ArrayFromICollectionCWikiView(IEnumerable c) { return ArrayFrom<ObdaLor.DrataRa.UI.CWikiView>(c); }
		public static System.DateTime[] ArrayFromICollectionDate(IEnumerable c) { return ArrayFrom<System.DateTime>(c); }
		internal static ObdaLor.DrataRa.Exception.DrataRaException[] ArrayFromICollectionDrataRaException(IEnumerable c) { return ArrayFrom<ObdaLor.DrataRa.Exception.DrataRaException>(c); }
		public static int[] ArrayFromICollectionInt32(IEnumerable c) { return ArrayFrom<int>(c); }
		public static string[] ArrayFromICollectionString(IEnumerable c) { return ArrayFrom<string>(c); }
		public static string[][] ArrayFromICollectionStringArray(IEnumerable c) { return ArrayFrom<string[]>(c); }

		internal static CPlugin[] FilterCPlugin(CPlugin[] rg, Function<CPlugin, bool> fn) { return Filter(rg, fn); }
		internal static CSimulationTimeline[] FilterCSimulationTimeline(CSimulationTimeline[] rg, Function<CSimulationTimeline, bool> fn) { return Filter(rg, fn); }
		internal static ObdaLor.DrataRa.UI.CWikiView[] FilterCWikiView(ObdaLor.DrataRa.UI.CWikiView[] rg, Function<ObdaLor.DrataRa.UI.CWikiView, bool> fn) { return Filter(rg, fn); }

		internal static string[] MapCGraphFormatToString(CGraphFormat[] rg, Function<CGraphFormat, string> fn) { return Map(rg, fn); }
		internal static string[] MapCGraphLabelToString(CGraphLabel[] rg, Function<CGraphLabel, string> fn) { return Map(rg, fn); }
		internal static string[] MapCHistoricalEstimateToString(CHistoricalEstimate[] rg, Function<CHistoricalEstimate, string> fn) { return Map(rg, fn); }
		internal static string[] MapCPersonToString(CPerson[] rg, Function<CPerson, string> fn) { return Map(rg, fn); }
		internal static string[] MapCPluginToString(CPlugin[] rg, Function<CPlugin, string> fn) { return Map(rg, fn); }
		internal static string[] MapCProjectToString(CProject[] rg, Function<CProject, string> fn) { return Map(rg, fn); }
		internal static string[] MapCWikiToString(CWiki[] rg, Function<CWiki, string> fn) { return Map(rg, fn); }
		public static string[] MapString(string[] rg, Function<string, string> fn) { return Map(rg, fn); }
		public static int[] MapStringToInt32(string[] rg, Function<string, int> fn) { return Map(rg, fn); }

		/// <summary>
		/// A sorted copy, in ordinal order.
		/// </summary>
		public static string[] SortString(string[] rg)
		{
			// Sorting a clone leaves the caller's array in its own order. Ordinal comparison
			// orders by character code regardless of culture, so "B" (66) comes before "a" (97).
			string[] rgSorted = (string[])(rg ?? new string[0]).Clone();
			Array.Sort(rgSorted, StringComparer.Ordinal);
			return rgSorted;
		}
	}
}
