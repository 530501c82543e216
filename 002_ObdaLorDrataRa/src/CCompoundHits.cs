namespace ObdaLor.DrataRa
{
	using System.Collections.Generic;
	using ObdaLor.DrataRa.Database;
	using ObdaLor.Search.Interfaces;

	/// <summary>
	/// The indexer's hits that also pass a database query (the reader's permissions, the
	/// filter), in the indexer's order. The hits are checked against the query a chunk at a time
	/// as far as they are read.
	/// </summary>
	internal class CCompoundHits : IHits
	{
		private const int kcChunk = 1000;

		private string sTable;
		private CSelectQuery query;
		private bool fTrustHits;
		private IHits oHits;
		private int cHits;
		private int ixFirst;
		private int ixNext;
		private List<int> listPassed = new List<int>();

		/// <summary>
		/// Reads cHits of the hits from ixFirst on. With fTrustHits the query is not asked and
		/// every hit passes.
		/// </summary>
		internal CCompoundHits(string sTable, CSelectQuery query, bool fTrustHits, IHits oHits, int cHits, int ixFirst)
		{
			this.sTable = sTable;
			this.query = query;
			this.fTrustHits = fTrustHits;
			this.oHits = oHits;
			this.cHits = System.Math.Min(oHits.Count, ixFirst + cHits);
			this.ixFirst = ixFirst;
			this.ixNext = ixFirst;
		}

		/// <summary>Checks the next chunk of hits; false when none are left.</summary>
		private bool CheckNextChunk()
		{
			List<int> listChunk = new List<int>();
			HashSet<string> setPassed;
			CSelectQuery q;
			for (; ixNext < cHits && listChunk.Count < kcChunk; ixNext++)
				listChunk.Add(oHits[ixNext]);
			if (listChunk.Count == 0)
				return false;
			if (fTrustHits)
			{
				listPassed.AddRange(listChunk);
				return true;
			}
			q = (CSelectQuery)query.Clone();
			q.ClearSelect();
			q.AddSelect(string.Format("{0}.ix{0}", sTable));
			q.AddWhere(string.Format("{0}.ix{0} IN ({1})", sTable, string.Join(",", listChunk)));
			setPassed = new HashSet<string>(q.GetCommand().ExecuteInClause().Split(','));
			foreach (int ix in listChunk)
				if (setPassed.Contains(ix.ToString()))
					listPassed.Add(ix);
			return true;
		}

		public int this[int ix]
		{
			get
			{
				while (ix >= listPassed.Count && CheckNextChunk())
				{
				}
				return ix < listPassed.Count ? listPassed[ix] : -1;
			}
		}

		public int Count
		{
			get
			{
				while (CheckNextChunk())
				{
				}
				return listPassed.Count;
			}
		}

		/// <summary>
		/// The count after checking only the first chunk: exact when that was all the hits,
		/// otherwise the share that passed so far applied to the rest.
		/// </summary>
		internal CHitCount CountFast
		{
			get
			{
				if (ixNext == ixFirst)
					CheckNextChunk();
				if (ixNext >= cHits)
					return new CHitCount(listPassed.Count, true);
				return new CHitCount((int)((long)listPassed.Count * (cHits - ixFirst) / (ixNext - ixFirst)), false);
			}
		}
	}
}
