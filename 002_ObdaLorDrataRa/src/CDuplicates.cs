/*
 * Stores and reads links between a duplicate bug and the bug it duplicates, one Duplicates row per
 * link. Add clears any link for the duplicate before inserting, and consults GetOriginal in
 * between; Delete removes a link; ListDuplicates returns the duplicates of one bug with display
 * columns.
 */
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	internal class CDuplicates
	{
		public CDuplicates()
		{
		}

		/// <summary>
		/// Returns an open recordset the caller must close. Parameter 1 is the current person and
		/// feeds only the left join, so ixBugEventLastView is null where that person has no BugView
		/// row. Parameter 2 is the original bug. Rows outside the projects from SQLUsersProjects(1)
		/// are dropped.
		/// </summary>
		internal static RecordSet ListDuplicates(string ixBugOriginal)
		{
			CCmd cmd = null;
			RecordSet ListDuplicatesRet = null;
			cmd = __Global.__Current.GetCmd("    SELECT ixBugDupe, \t\t     ixBugEventLatest,                    sStatus, \t\t     sTitle, \t\t     ixPersonAssignedTo, \t\t     Area.sArea AS sArea,\t\t     Project.sProject AS sProject,\t\t     Person.sFullName AS sAssignedTo, \t\t     Priority.ixPriority as ixPriority, \t\t     sPriority, \t\t\tBugView.ixBugEvent as ixBugEventLastView       FROM (((((((Duplicates INNER JOIN Bug on Duplicates.ixBugDupe = Bug.ixBug) INNER JOIN Person on Bug.ixPersonAssignedTo = Person.ixPerson) INNER JOIN Status on Bug.ixStatus = Status.ixStatus) INNER JOIN Area on Bug.ixArea = Area.ixArea) INNER JOIN Project on Area.ixProject = Project.ixProject) INNER JOIN Priority on Bug.ixPriority = Priority.ixPriority)  LEFT JOIN (SELECT * FROM BugView WHERE BugView.ixPerson = ?) AS BugView ON Bug.ixBug = BugView.ixBug)     WHERE ixBugDupeOf = ? \t\t AND Bug.ixProject IN (" + __Global.__Current.SQLUsersProjects(1) + ")     ORDER BY ixBugDupe", "II");
			cmd.SetParam(1, __Global.__Current.GetPersonID());
			cmd.SetParam(2, ixBugOriginal);
			ListDuplicatesRet = cmd.Execute();
			return ListDuplicatesRet;
		}

		internal static int GetOriginal(int ixBugDuplicate)
		{
			CCmd cmd = null;
			RecordSet rs = null;
			int GetOriginalRet = 0;
			// Stays 0 when no Duplicates row names this bug.
			GetOriginalRet = 0;
			cmd = __Global.__Current.GetCmd(" SELECT ixBugDupeOf    FROM Duplicates   WHERE ixBugDupe = ? ", "I");
			cmd.SetParam(1, ixBugDuplicate);
			rs = cmd.Execute();
			if (!rs.EOF)
			{
				GetOriginalRet = Conversion.CLng((int)rs["ixBugDupeOf"].Value);
			}
			__Global.__Current.CloseRS(ref rs);
			return GetOriginalRet;
		}

		internal static void Add(int ixOriginal, int ixBugDuplicate)
		{
			CCmd cmd = null;
			CCmd cmdAdd = null;
			RecordSet rs = null;
			// Removing the old link first keeps one row per duplicate written here.
			cmd = __Global.__Current.GetCmd("DELETE FROM Duplicates where ixBugDupe = ?", "I");
			cmd.SetParam(1, ixBugDuplicate);
			cmd.ExecuteNonQuery();
			// After the delete, GetOriginal gives 0 unless a row exists again, so the insert runs
			// when ixOriginal differs from that result.
			if (GetOriginal(ixBugDuplicate) != ixOriginal)
			{
				// Opens an updatable recordset used only to append the new row.
				cmdAdd = __Global.__Current.GetCmd("SELECT * FROM Duplicates where ixBugDupe = 0", "");
				rs = cmdAdd.ExecuteKeyset();
				rs.AddNew();
				rs["ixBugDupeOf"].Value = ixOriginal;
				rs["ixBugDupe"].Value = ixBugDuplicate;
				__Global.__Current.UpdateRS(rs);
				__Global.__Current.CloseRS(ref rs);
			}
		}

		internal static void Delete(int ixBug)
		{
			CCmd cmd = null;
			cmd = __Global.__Current.GetCmd("DELETE FROM Duplicates where ixBugDupe = ?", "I");
			cmd.SetParam(1, ixBug);
			cmd.ExecuteNonQuery();
		}
	}
}
