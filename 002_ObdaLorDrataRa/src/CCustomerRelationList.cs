/*
 * Lists the cases tied to one email address, restricted to the current user's projects.
 * EmailSearchClause turns the address into a WHERE fragment on Bug.ixBugEmail. ListNow returns up
 * to nMaxCases of those cases, newest first, with display columns. Count returns the total for the
 * same filter.
 */
using System;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa {

	class CCustomerRelationList {
		
		public CCustomerRelationList() {
		}
		
		public RecordSet ListNow(string sEmail, Int32 nMaxCases) {
			string sSql = null;
			CCmd cmd = null;
			RecordSet rs = null;
			// The only placeholder is the person id for the BugView subquery. The email clause and
			// the project list are spliced into the text, and InsertQueryLimits applies the
			// nMaxCases cap.
			sSql = __Global.__Current.InsertQueryLimits(
				"    SELECT Bug.ixBug AS ixBug,            sStatus, \t\t     sTitle, \t\t     Bug.ixPersonAssignedTo AS ixPersonAssignedTo, \t\t     Person.sFullName AS sAssignedTo, \t\t     Area.sArea AS sArea,\t\t     Project.sProject AS sProject,\t\t     Bug.ixPriority as ixPriority, \t\t     sPriority, \t\t     Bug.ixBugEventLatest as ixBugEventLatest, \t\t     BugView.ixBugEvent as ixBugEventLastView       FROM ((((((Bug INNER JOIN Person on Bug.ixPersonAssignedTo = Person.ixPerson) INNER JOIN Status on Bug.ixStatus = Status.ixStatus) INNER JOIN Area on Bug.ixArea = Area.ixArea) INNER JOIN Project on Area.ixProject = Project.ixProject) INNER JOIN Priority on Bug.ixPriority = Priority.ixPriority) LEFT JOIN (SELECT * FROM BugView WHERE BugView.ixPerson = ?) AS BugView ON Bug.ixBug = BugView.ixBug)      WHERE " + this.EmailSearchClause(sEmail) +
				"\t\t AND Bug.ixProject IN (" + __Global.__Current.SQLUsersProjects(1) +
				")  ORDER BY Bug.ixBug DESC", nMaxCases);
			cmd = __Global.__Current.GetCmd(sSql, "I");
			cmd.SetParam(1, __Global.__Current.GetPersonID());
			rs = cmd.Execute();
			return rs;
		}
		
		public int Count(string sEmail) {
			CCmd cmd = null;
			int n = 0;
			cmd = __Global.__Current.GetCmd(
				"    SELECT COUNT(*) as n       FROM Bug      WHERE " + this.EmailSearchClause(sEmail) +
				"\t\t AND ixProject IN (" + __Global.__Current.SQLUsersProjects(1) +
				")", "");
			n = Wasabi.Runtime.Conversion.CInt(cmd.ExecuteScalarInt32(0));
			return n;
		}

		private string EmailSearchClause(string sEmail) {
			CCmd cmd = null;
			RecordSet rs = null;
			string sClause = null;
			cmd = __Global.__Current.GetCmd("SELECT ixBugEmail FROM BugEmail where sEmail = ?", "S");
			cmd.SetParam(1, sEmail);
			rs = cmd.Execute();
			if (rs.EOF) {
				// An unknown address gives an always-false condition, so ListNow returns no rows
				// and Count returns 0 instead of matching every case.
				sClause = "0 = 1";
			}
			else {
				// When several rows share the address, only the first returned id is used.
				sClause = "Bug.ixBugEmail = " + (int)rs["ixBugEmail"].Value;
			}
			__Global.__Current.CloseRS(ref rs);
			return sClause;
		}
		
	}
}
