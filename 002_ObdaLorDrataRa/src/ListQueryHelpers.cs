using System.Text.RegularExpressions;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Match = System.Text.RegularExpressions.Match;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// SQL pieces the lists splice into their commands, and reading of grouped list rows.
	/// </summary>
	internal partial class __Global
	{
		/// <summary>
		/// " AND ..." keeping to the saved filters of projects the user can read (or of no
		/// project).
		/// </summary>
		internal string SQLVisibleFilterClauses()
		{
			return " AND (Filter.ixProject <= 0 OR Filter.ixProject IN (" + SQLUsersProjects(ACLPermission.Read) + ")) ";
		}

		/// <summary>
		/// The cases a summary counts (its command joins Bug and Area): open, in a project the
		/// user can read, not in a spam area.
		/// </summary>
		internal string SummaryRowClauses()
		{
			return " Bug.fOpen = 1 AND Bug.ixProject IN (" + SQLUsersProjects(ACLPermission.Read) + ") AND Area.nType <> 3 ";
		}

		/// <summary>
		/// Reads the rows of a summary that share the value of column sColumn (one per category):
		/// ix gets that value, rgn[ixCategory] the count n of each; rs is left on the next group.
		/// </summary>
		internal void UtilGetSummaryRow(RecordSet rs, string sColumn, ref int ix, ref int[] rgn)
		{
			int ixCategory;
			ix = NullToZero(rs[sColumn].Value);
			if (rgn == null) rgn = new int[0];
			System.Array.Clear(rgn, 0, rgn.Length);
			while (!rs.EOF && NullToZero(rs[sColumn].Value) == ix)
			{
				ixCategory = NullToZero(rs["ixCategory"].Value);
				if (ixCategory >= rgn.Length) System.Array.Resize(ref rgn, ixCategory + 1);
				rgn[ixCategory] += NullToZero(rs["n"].Value);
				rs.MoveNext();
			}
		}

		/// <summary>
		/// SQL that holds for the posts in sTable that a discussion list leaves out: those not
		/// in the group's non-spam area (sAreaNonSpam, a column or a number).
		/// </summary>
		internal string GetDiscussSpamFilterClause(string sAreaNonSpam, string sTable = "DiscussTopic")
		{
			return sTable + ".ixArea <> " + sAreaNonSpam;
		}

		/// <summary>As GetDiscussSpamFilterClause, against the non-spam areas of every group.</summary>
		internal string GetDiscussSpamFilterClauseAllAreas(string sTable = "DiscussTopic")
		{
			return sTable + ".ixArea NOT IN (SELECT DiscussGroup.ixAreaNonSpam FROM DiscussGroup)";
		}

		/// <summary>
		/// The width of column sField of the table rs was read from (its schema definition); no
		/// limit when that is not known.
		/// </summary>
		internal int GetFieldSize(RecordSet rs, string sField)
		{
			Match m = Regex.Match(rs.Source ?? "", @"\bFROM\s+\[?(\w+)", RegexOptions.IgnoreCase);
			CTable table;
			CColumn col;
			if (!m.Success) return int.MaxValue;
			if (g_schema == null)
			{
				g_schema = new CSchema();
				g_schema.LoadTables();
			}
			table = g_schema.LookupTable(m.Groups[1].Value);
			col = table == null ? null : table.GetColumn(sField);
			return col != null && col.nLength > 0 ? col.nLength : int.MaxValue;
		}

		/// <summary>The case sBugs names when it names just one, else 0.</summary>
		internal int IxBugFromSBugs(string sBugs)
		{
			int ix;
			if (BugCount(sBugs) != 1 || !int.TryParse(Strings.Trim(sBugs).Trim(','), out ix)) return 0;
			return ix;
		}
	}
}
