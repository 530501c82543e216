namespace ObdaLor.DrataRa
{
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using System.Text.RegularExpressions;
	using ObdaLor.Database;
	using ObdaLor.Search.Interfaces;
	using Wasabi.Runtime;
	using Match = System.Text.RegularExpressions.Match;

	/// <summary>
	/// The full-text index of one kind of item (Bug, WikiPage, DiscussTopic): for each item
	/// id, the terms it holds. Words of the "content" field are terms as they are; words of
	/// another field are also kept as "field:word", which is what a search axis matches. The
	/// index is one file (IndexFile, "index") in the database, paged into IndexFilePage; each
	/// save makes a new index generation, so readers see either the old or the new file.
	/// </summary>
	internal class CIndexerInterop
	{
		/// <summary>Most cases a search feed lists.</summary>
		internal const int knMaxBugFeedResults = 100;
		private const string ksFile = "index";
		private const int kcbPage = 8000;
		private static readonly Regex reWord = new Regex(@"[\p{L}\p{N}_]+", RegexOptions.Compiled);

		internal readonly string sType;
		/// <summary>How far the update has come through the items, kept with the index.</summary>
		internal int ixWatermark = 0;
		/// <summary>The sorts named by orderby: axes of the last search.</summary>
		public ArrayList listSort = new ArrayList();
		internal long cbSize = 0;
		/// <summary>Items that failed to index, left out until the index is reset.</summary>
		internal HashSet<int> setFailed = new HashSet<int>();
		private Dictionary<int, string[]> dictDocTerms = new Dictionary<int, string[]>();
		private Dictionary<string, HashSet<int>> dictPostings = new Dictionary<string, HashSet<int>>();
		private IndexFile file;

		internal class CDocument : IDocument
		{
			internal HashSet<string> setTerms = new HashSet<string>();

			public void AddText(string sField, string sText, string sAnalyzer)
			{
				foreach (string sWord in Words(sText))
				{
					setTerms.Add(sWord);
					if (sField != "content")
						setTerms.Add(sField.ToLowerInvariant() + ":" + sWord);
				}
			}
		}

		internal CIndexerInterop(string sType)
		{
			this.sType = sType;
		}

		internal static IEnumerable<string> Words(string s)
		{
			foreach (Match m in reWord.Matches(s ?? ""))
				yield return m.Value.ToLowerInvariant();
		}

		internal static IndexFileFactory Factory()
		{
			return new IndexFileFactory(__Global.__Current.dbGlobal.InnerConnection, false);
		}

		internal int Count
		{
			get { return dictDocTerms.Count; }
		}

		/// <summary>Reads the current generation's file; with none the index is empty.</summary>
		internal void Load()
		{
			byte[] rgb;
			int cb, cbPage;
			using (IndexFileFactory factory = Factory())
			{
				foreach (IndexFile f in factory.GetFiles(sType, false))
					if (f.sFilename == ksFile)
						file = f;
				if (file == null)
					return;
				cbSize = file.cbLengthLo;
				rgb = new byte[file.cbLengthLo];
				for (int n = 0, ib = 0; ib < rgb.Length; n++, ib += kcbPage)
				{
					cbPage = System.Math.Min(kcbPage, rgb.Length - ib);
					System.Array.Copy(file.GetPage(n, cbPage), 0, rgb, ib, cbPage);
				}
			}
			using (BinaryReader r = new BinaryReader(new MemoryStream(rgb)))
			{
				ixWatermark = r.ReadInt32();
				for (int c = r.ReadInt32(); c > 0; c--)
				{
					int ix = r.ReadInt32();
					string[] rgs = new string[r.ReadInt32()];
					for (int i = 0; i < rgs.Length; i++)
						rgs[i] = r.ReadString();
					Put(ix, rgs);
				}
				for (int c = r.ReadInt32(); c > 0; c--)
					setFailed.Add(r.ReadInt32());
			}
		}

		/// <summary>Takes the update lock of the current file; false while another holds it.</summary>
		internal bool Lock(string sKey)
		{
			return file == null || file.Lock(sKey, System.TimeSpan.FromMinutes(30));
		}

		internal bool IsLocked()
		{
			return file != null && file.IsLocked();
		}

		internal void Unlock()
		{
			if (file != null)
				file.Unlock();
		}

		private void Put(int ix, string[] rgsTerms)
		{
			HashSet<int> set;
			Remove(ix);
			dictDocTerms[ix] = rgsTerms;
			foreach (string s in rgsTerms)
			{
				if (!dictPostings.TryGetValue(s, out set))
					dictPostings[s] = set = new HashSet<int>();
				set.Add(ix);
			}
		}

		internal void Add(int ix, CDocument doc)
		{
			Put(ix, new List<string>(doc.setTerms).ToArray());
		}

		internal void Remove(int ix)
		{
			string[] rgs;
			if (!dictDocTerms.TryGetValue(ix, out rgs))
				return;
			foreach (string s in rgs)
				dictPostings[s].Remove(ix);
			dictDocTerms.Remove(ix);
		}

		internal void Clear()
		{
			dictDocTerms.Clear();
			dictPostings.Clear();
			setFailed.Clear();
			ixWatermark = 0;
		}

		/// <summary>Writes the index as a new file of a new generation and drops generations before the last.</summary>
		internal void Save()
		{
			MemoryStream ms = new MemoryStream();
			byte[] rgb, rgbPage;
			IndexFile fileNew;
			int ixGeneration;
			using (BinaryWriter w = new BinaryWriter(ms))
			{
				w.Write(ixWatermark);
				w.Write(dictDocTerms.Count);
				foreach (KeyValuePair<int, string[]> kv in dictDocTerms)
				{
					w.Write(kv.Key);
					w.Write(kv.Value.Length);
					foreach (string s in kv.Value)
						w.Write(s);
				}
				w.Write(setFailed.Count);
				foreach (int ix in setFailed)
					w.Write(ix);
			}
			rgb = ms.ToArray();
			using (IndexFileFactory factory = Factory())
			{
				factory.BeginIndexTransaction();
				foreach (IndexFile f in factory.GetFiles(sType, false))
					if (f.sFilename == ksFile)
						f.Delete();
				fileNew = factory.CreateFile(sType, ksFile);
				for (int n = 0, ib = 0; ib < rgb.Length; n++, ib += kcbPage)
				{
					rgbPage = new byte[System.Math.Min(kcbPage, rgb.Length - ib)];
					System.Array.Copy(rgb, ib, rgbPage, 0, rgbPage.Length);
					fileNew.SetPage(n, rgbPage);
				}
				fileNew.cbLengthLo = rgb.Length;
				fileNew.Commit();
				factory.CommitIndexTransaction();
				ixGeneration = factory.GetGeneration();
			}
			CCmd cmd = __Global.__Current.GetCmd("DELETE FROM IndexFilePage WHERE ixIndexFile IN (SELECT ixIndexFile FROM IndexFile WHERE ixLastGeneration < ?)", "I");
			cmd.SetParam(1, ixGeneration - 1);
			cmd.ExecuteNonQuery(CacheClear.None);
			cmd = __Global.__Current.GetCmd("DELETE FROM IndexFile WHERE ixLastGeneration < ?", "I");
			cmd.SetParam(1, ixGeneration - 1);
			cmd.ExecuteNonQuery(CacheClear.None);
			file = fileNew;
			cbSize = rgb.Length;
		}

		/// <summary>
		/// The ids matching a parsed query, newest (highest id) first. Terms and phrases need all
		/// their words; an axis needs all the words of its value in that field, except the axes
		/// that steer the listing (orderby, which fills listSort, and view, outline, type), which
		/// match everything. sGroup, when given, keeps only the items holding that group term.
		/// </summary>
		internal List<int> Search(CQueryToken oToken, string sGroup)
		{
			HashSet<int> set;
			bool fNegated;
			List<int> list;
			listSort = new ArrayList();
			Eval(oToken, out set, out fNegated);
			if (fNegated || set == null)
			{
				HashSet<int> setAll = new HashSet<int>(dictDocTerms.Keys);
				if (set != null)
					setAll.ExceptWith(set);
				set = setAll;
			}
			if (sGroup != null)
				set.IntersectWith(Postings(sGroup));
			list = new List<int>(set);
			list.Sort((a, b) => b.CompareTo(a));
			return list;
		}

		private HashSet<int> Postings(string sTerm)
		{
			HashSet<int> set;
			return dictPostings.TryGetValue(sTerm, out set) ? new HashSet<int>(set) : new HashSet<int>();
		}

		private HashSet<int> AllWords(string sPrefix, string sText)
		{
			HashSet<int> set = null;
			foreach (string sWord in Words(sText))
			{
				if (set == null)
					set = Postings(sPrefix + sWord);
				else
					set.IntersectWith(Postings(sPrefix + sWord));
			}
			return set ?? new HashSet<int>();
		}

		/// <summary>
		/// One token's set, or null for "everything". fNegated means the set is what is left
		/// out. A chain of tokens is ANDed, an OR token joins its neighbours, a NOT token negates
		/// the next one.
		/// </summary>
		private void Eval(CQueryToken t, out HashSet<int> setOut, out bool fNegOut)
		{
			HashSet<int> set = null, setItem;
			bool fNeg = false, fNegItem, fNot = false, fOr = false;
			for (; t != null; t = t.oNext)
			{
				switch (t.nType)
				{
					case 6: fNot = !fNot; continue;
					case 7: fOr = true; continue;
					case 5: Eval(t.oParam, out setItem, out fNegItem); break;
					case 0: fNegItem = false; setItem = AxisSet(t.sAxis, t.sValue); break;
					case 3: case 4: fNegItem = false; setItem = AllWords("", t.sValue); break;
					default: continue;
				}
				if (setItem == null)
				{
					fNot = fOr = false;
					continue;
				}
				if (fNot)
					fNegItem = !fNegItem;
				if (set == null)
				{
					set = setItem;
					fNeg = fNegItem;
				}
				else
					Combine(ref set, ref fNeg, setItem, fNegItem, fOr);
				fNot = fOr = false;
			}
			setOut = set;
			fNegOut = fNeg;
		}

		private static void Combine(ref HashSet<int> set, ref bool fNeg, HashSet<int> setB, bool fNegB, bool fOr)
		{
			if (fNeg == fNegB)
			{
				// Both plain or both left-out sets: (A and B), (A or B) and, by De Morgan, the
				// left-out forms swap union and intersection.
				if (fOr != fNeg) set.UnionWith(setB); else set.IntersectWith(setB);
				return;
			}
			// One plain set P and one left-out set N: P and not N is P - N; P or not N is not (N - P).
			HashSet<int> setPlain = fNeg ? setB : set, setOut = fNeg ? set : setB;
			if (fOr)
			{
				setOut.ExceptWith(setPlain);
				set = setOut;
				fNeg = true;
			}
			else
			{
				setPlain.ExceptWith(setOut);
				set = setPlain;
				fNeg = false;
			}
		}

		private HashSet<int> AxisSet(string sAxis, string sValue)
		{
			int iType;
			bool fDescending;
			switch (sAxis)
			{
				case "orderby":
					fDescending = sValue.StartsWith("-");
					sValue = sValue.TrimStart('-').ToLowerInvariant();
					for (iType = 0; iType <= (int)CGrid.SortTypes.ArticleLastEditDateUserName; iType++)
					{
						if (sValue == CFilterSort.SearchAliasInvariant(iType) || sValue == Strings.LCase(CFilterSort.SearchAliasLocalized(iType) ?? ""))
						{
							CFilterSort sort = new CFilterSort(iType, -1, false);
							sort.fDescending = fDescending;
							listSort.Add(sort);
							break;
						}
					}
					return null;
				case "view":
				case "outline":
				case "type":
					return null;
				default:
					return AllWords(sAxis + ":", sValue);
			}
		}
	}
}
