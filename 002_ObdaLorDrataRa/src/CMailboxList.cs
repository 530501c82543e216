/*
 * Builds mailbox queries over the Mailbox table joined to Project. The ListNow overloads each pass
 * null for the next flag down to the three-flag version. That version turns every null flag into
 * false and appends filter and sort clauses to one SQL string. Count and CountSendable return
 * totals of mailboxes not marked deleted.
 */
using System.Runtime.InteropServices;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa;

namespace ObdaLor.DrataRa
{
	internal class CMailboxList
	{
		public CMailboxList()
		{
		}

		/// <summary>
		/// The caller owns the returned recordset. The inner join on Project leaves out mailboxes
		/// whose project row is missing.
		/// </summary>
		public RecordSet ListNow([Optional()]
		bool? fSendableOnly, [Optional()]
		bool? fOrderByDtLastChecked, [Optional()]
		bool? fIncludeDeleted)
		{
			string sAnd = null;
			string sOrder = null;
			CCmd cmd = null;
			RecordSet ListNowRet = null;
			if (!fSendableOnly.HasValue)
			{
				fSendableOnly = false;
			}
			if (!fOrderByDtLastChecked.HasValue)
			{
				fOrderByDtLastChecked = false;
			}
			if (!fIncludeDeleted.HasValue)
			{
				fIncludeDeleted = false;
			}

			sAnd = "";
			// Sendable-only limits mailboxes to the projects from SQLUsersProjects(2), the same
			// list CountSendable uses.
			if (fSendableOnly.Value)
			{
				sAnd = " AND Mailbox.ixProject IN ( " + __Global.__Current.SQLUsersProjects(2) + " ) ";
			}

			// The default sort is by address then user name; fOrderByDtLastChecked replaces it
			// rather than adding to it.
			sOrder = " ORDER BY Mailbox.sEmail, Mailbox.sUser";
			if (fOrderByDtLastChecked.Value)
			{
				sOrder = " ORDER BY dtLastChecked";
			}

			// fIncludeDeleted appends an OR clause right after the fDeleted = 0 test, ahead of
			// sAnd and sOrder.
			cmd = __Global.__Current.GetCmd("   SELECT Mailbox.ixMailbox AS ixMailbox,          Mailbox.sEmail AS sEmail,          Mailbox.sFullName AS sFullName,          Mailbox.sUser AS sUser,          Mailbox.sPass AS sPass, \t\t   Mailbox.sServer AS sServer, \t\t   Mailbox.sPort AS sPort, \t\t   Mailbox.ixProject AS ixProject, \t\t   Mailbox.ixArea AS ixArea, \t\t   Mailbox.ixPriority AS ixPriority,          Mailbox.ixFixFor AS ixFixFor,          Mailbox.ixPersonAssignedTo AS ixPersonAssignedTo,          Mailbox.ixPersonOpenedBy AS ixPersonOpenedBy, \t\t   Mailbox.fAutoSort AS fAutoSort, \t\t   Mailbox.sTemplate AS sTemplate, \t\t   Mailbox.fTrialMailbox AS fTrialMailbox, \t\t   Mailbox.sAliases AS sAliases      FROM Mailbox INNER JOIN Project ON Project.ixProject = Mailbox.ixProject    WHERE Mailbox.fDeleted = 0 " + (fIncludeDeleted.Value ? " OR Mailbox.fDeleted <> 0 " : "") + sAnd + sOrder, "");
			ListNowRet = cmd.Execute();
			return ListNowRet;
		}

		public int Count()
		{
			CCmd cmd = null;
			int Count1Ret = 0;
			cmd = __Global.__Current.GetCmd("SELECT COUNT(*)   FROM Mailbox  WHERE fDeleted = 0", "");
			// The scalar count is converted with CLng into the int result; no mailboxes gives 0.
			Count1Ret = Conversion.CLng(cmd.ExecuteScalarInt32(0));
			return Count1Ret;
		}

		public int CountSendable()
		{
			CCmd cmd = null;
			int CountSendableRet = 0;
			cmd = __Global.__Current.GetCmd("SELECT COUNT(*)   FROM Mailbox  WHERE fDeleted = 0 AND ixProject IN (" + __Global.__Current.SQLUsersProjects(2) + ")", "");
			CountSendableRet = Conversion.CLng(cmd.ExecuteScalarInt32(0));
			return CountSendableRet;
		}

		public RecordSet ListNow()
		{
			return ListNow(null);
		}

		public RecordSet ListNow([Optional()]
		bool? fSendableOnly)
		{
			return ListNow(fSendableOnly, null);
		}

		public RecordSet ListNow([Optional()]
		bool? fSendableOnly, [Optional()]
		bool? fOrderByDtLastChecked)
		{
			return ListNow(fSendableOnly, fOrderByDtLastChecked, null);
		}
	}
}
