using System;
using System.Collections;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa.Database
{
	/// <summary>
	/// A query with a WHERE clause: the conditions are kept in a list and joined with AND, each in
	/// its own brackets.
	/// </summary>
	public abstract class CWhereQuery : CQuery
	{
		private ArrayList listWhere;
		// Numbered across all queries, so the parameters of merged or embedded queries stay apart.
		private static int cLikeParams;

		internal CWhereQuery(string sBaseTable, bool? fValidate = null) : base(sBaseTable, fValidate)
		{
			listWhere = new ArrayList();
		}

		public override object Clone()
		{
			CWhereQuery c = (CWhereQuery)base.Clone();
			c.listWhere = (ArrayList)listWhere.Clone();
			return c;
		}

		public void AddWhere(string sSqlWhere)
		{
			if (Validate)
			{
				CSqlValidator.AssertValidWhereList(sSqlWhere);
			}
			listWhere.Add(sSqlWhere);
		}

		/// <summary>Drops every condition (the parameters stay).</summary>
		internal void ClearWhere()
		{
			listWhere.Clear();
		}

		/// <summary>
		/// Adds "sColumn IN (subquery)"; the subquery's parameters and unsafe flag come along.
		/// </summary>
		public void AddWhereIn(string sColumn, CSelectQuery query)
		{
			if (Validate)
			{
				CSqlValidator.AssertValidTableColumn(sColumn);
			}
			CopyParams(query);
			listWhere.Add(sColumn + " IN (" + query.ToStringSafe() + ")");
			if (query.UsesUnsafeDrataRaTable)
			{
				UsesUnsafeDrataRaTable = true;
			}
		}

		/// <summary>
		/// Matches values of sColumn starting with sPrefix. The text goes in as a parameter with
		/// its LIKE wildcards escaped, so it matches literally.
		/// </summary>
		public void AddPrefixLike(string sColumn, string sPrefix)
		{
			AddLike(sColumn, EscapeLike(sPrefix) + "%");
		}

		/// <summary>
		/// Matches values of sColumn containing sSubstring anywhere.
		/// </summary>
		public void AddSubstringLike(string sColumn, string sSubstring)
		{
			AddLike(sColumn, "%" + EscapeLike(sSubstring) + "%");
		}

		private void AddLike(string sColumn, string sPattern)
		{
			string sParam;
			if (Validate)
			{
				CSqlValidator.AssertValidTableColumn(sColumn);
			}
			sParam = "__Like" + System.Threading.Interlocked.Increment(ref cLikeParams);
			// A name made here needs no check (checking would cache every new one).
			DontValidate(() => SetParamString(sParam, sPattern));
			listWhere.Add(sColumn + " LIKE @" + sParam);
		}

		internal static string EscapeLike(string s)
		{
			s = s ?? "";
			if (__Global.__Current.g_fMySQL)
			{
				return s.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");
			}
			return s.Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]");
		}

		internal virtual string BuildWhereClause()
		{
			string sWhere = WhereClause(listWhere);
			return sWhere.Length == 0 ? "" : " WHERE " + sWhere;
		}

		/// <summary>
		/// The conditions of list, each bracketed, joined with AND ("( a ) AND ( b )"); "" for an
		/// empty list.
		/// </summary>
		internal string WhereClause(IList list)
		{
			ArrayList listParts = new ArrayList();
			foreach (object o in list)
			{
				listParts.Add("( " + Conversion.CStr(o) + " )");
			}
			return string.Join(" AND ", (string[])listParts.ToArray(typeof(string)));
		}

		/// <summary>
		/// Adds the source's conditions (those not already there) and parameters to the
		/// destination; the unsafe flag spreads too.
		/// </summary>
		internal static void Merge(CWhereQuery queryDest, CWhereQuery querySrc)
		{
			MergeList(queryDest.listWhere, querySrc.listWhere);
			queryDest.CopyParams(querySrc);
			if (querySrc.UsesUnsafeDrataRaTable)
			{
				queryDest.UsesUnsafeDrataRaTable = true;
			}
		}

		internal static void MergeList(ArrayList listDest, ArrayList listSrc)
		{
			MergeList(listDest, listSrc, KeyArray(listDest), KeyArray(listSrc));
		}

		/// <summary>
		/// Appends each source item whose key is not among the destination keys (nor among the
		/// keys of items appended before it).
		/// </summary>
		internal static void MergeList(ArrayList listDest, ArrayList listSrc, string[] rgsKeysDest, string[] rgsKeysSrc)
		{
			Hashtable dictKeys = new Hashtable();
			int i;
			foreach (string sKey in rgsKeysDest)
			{
				dictKeys[sKey] = true;
			}
			for (i = 0; i < listSrc.Count; i++)
			{
				if (!dictKeys.ContainsKey(rgsKeysSrc[i]))
				{
					dictKeys[rgsKeysSrc[i]] = true;
					listDest.Add(listSrc[i]);
				}
			}
		}

		/// <summary>
		/// Each item trimmed and upper-cased, so keys ignore case and spacing.
		/// </summary>
		internal static string[] KeyArray(IList list)
		{
			string[] rgs = new string[list.Count];
			for (int i = 0; i < list.Count; i++)
			{
				rgs[i] = Conversion.CStr(list[i]).Trim().ToUpperInvariant();
			}
			return rgs;
		}

		/// <summary>
		/// Like KeyArray, but without a trailing ASC or DESC, so one column sorted two ways is
		/// one key.
		/// </summary>
		internal static string[] OrderByKeyArray(IList list)
		{
			string[] rgs = KeyArray(list);
			for (int i = 0; i < rgs.Length; i++)
			{
				if (rgs[i].EndsWith(" ASC"))
				{
					rgs[i] = rgs[i].Substring(0, rgs[i].Length - 4).TrimEnd();
				}
				else if (rgs[i].EndsWith(" DESC"))
				{
					rgs[i] = rgs[i].Substring(0, rgs[i].Length - 5).TrimEnd();
				}
			}
			return rgs;
		}
	}
}
