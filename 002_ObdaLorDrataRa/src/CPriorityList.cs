/*
 * Wraps the Priority table for callers: a plain list of priorities, a row count, and a
 * per-priority, per-category bug count summary. ListNow and Summary hand back open record sets for
 * the caller to walk and close, while Count closes its own. GetSummaryRow is meant to be called on
 * each current row of the record set that Summary returned.
 */
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO; 
using Wasabi.Runtime.Scripting;
using ObdaLor.HtmlParser;
using ObdaLor.Search;
using ObdaLor.Utilities;

namespace ObdaLor.DrataRa
{
	internal class CPriorityList
	{

		public CPriorityList()
		{
		}
		
		/// <summary>
		/// Rows come back ordered by ixPriority, and the caller is responsible for closing the
		/// returned record set.
		/// </summary>
		public RecordSet ListNow() {
			CCmd cmd = null;
			RecordSet rs = null;

			cmd = __Global.__Current.GetCmd("   SELECT ixPriority,           fDefault,           sPriority      FROM Priority  ORDER BY ixPriority", "");
			rs = cmd.Execute();
			return rs;
		}
	
		public int Count() {
			int lReturn_1 = 0;
			CCmd cmd = null;
			RecordSet rs = null;
			int n = 0;

			// The aggregate always yields exactly one row, so the value of n is read without
			// checking for end of file.
			cmd = __Global.__Current.GetCmd("SELECT count(*) as n   FROM Priority ", "");
			rs = cmd.Execute();
			n = Conversion.CLng(rs["n"].Value);
			__Global.__Current.CloseRS(ref rs);
			lReturn_1 = n;
			return lReturn_1;
		}
	
		public RecordSet Summary() {
			RecordSet lReturn_2 = null;
			RecordSet rs = null;

			// The WHERE filter comes entirely from SummaryRowClauses. Ordering by priority first
			// keeps all category counts for one priority on adjacent rows.
			rs = __Global.__Current.GetCmd("       SELECT count(*) as n,               Priority.ixPriority as ixPriority,               Priority.sPriority as sPriority,               Bug.ixCategory as ixCategory          FROM ((((Bug INNER JOIN Project ON Bug.ixProject = Project.ixProject)    INNER JOIN Priority ON Bug.ixPriority = Priority.ixPriority)    INNER JOIN Area ON Bug.ixArea = Area.ixArea)    INNER JOIN Category ON Bug.ixCategory = Category.ixCategory)         WHERE " + __Global.__Current.SummaryRowClauses() + "     GROUP BY Priority.sPriority, Priority.ixPriority, Category.iOrder, Bug.ixCategory      ORDER BY Priority.ixPriority ASC, Category.iOrder ASC, Bug.ixCategory ASC ", "").Execute();
			lReturn_2 = rs;
			return lReturn_2;
		}
	
		/// <summary>
		/// Reads the current row only. The record set must be positioned on a valid row, and the
		/// shared helper fills ixPriority and rgn from the "ixPriority" column.
		/// </summary>
		public void GetSummaryRow(RecordSet rs, ref int ixPriority, ref string sPriority, ref int[] rgn)
		{
			sPriority = (string)rs["sPriority"].Value;
			__Global.__Current.UtilGetSummaryRow(rs,"ixPriority",ref ixPriority,ref rgn);
		}
	}
}
