/*
 * Runs the three snippet list queries and returns the open RecordSet, which the caller reads and
 * must close. Each query leaves out soft-deleted snippets and sorts by name.
 */
using Wasabi;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	internal class CSnippetList
	{
		public CSnippetList()
		{

		}
		
		/// <summary>
		/// Returns only the person's personal snippets; their global ones come from LoadGlobal
		/// instead.
		/// </summary>
		public RecordSet LoadPersonal(int ixPerson)
		{
			CCmd scmd = null;
			RecordSet rs = null;

			scmd = __Global.__Current.GetCmd(
				"  SELECT ixSnippet, " +
				"         ixPerson, " +
				"         fGlobal, " +
				"         sName, " +
				"         sComment, " +
				"         s " +
				"   FROM Snippet " +
				"  WHERE ixPerson = ? " +
				"  AND fGlobal = 0 " +
				"  AND fDeleted = 0 " +
				"  ORDER BY sName",
				"I");
			scmd.SetParam(1, ixPerson);

			rs = scmd.Execute();
			return rs;
		}

		public RecordSet LoadGlobal()
		{
			CCmd scmd = null;
			RecordSet rs = null;

			scmd = __Global.__Current.GetCmd(
				"  SELECT ixSnippet, " +
				"         ixPerson, " +
				"         fGlobal, " +
				"         sName, " +
				"         sComment, " +
				"         s " +
				"   FROM Snippet " +
				"  WHERE fGlobal = 1 " +
				"  AND fDeleted = 0 " +
				" ORDER BY sName",
				"I");

			rs = scmd.Execute();
			return rs;
		}

		/// <summary>
		/// Combines the person's snippets with every global one. The second sort key, fGlobal, puts
		/// a personal snippet before a global one of the same name.
		/// </summary>
		public RecordSet LoadAvailable(int ixPerson)
		{
			CCmd scmd = null;
			RecordSet rs = null;
			
			scmd = __Global.__Current.GetCmd(
				"  SELECT ixSnippet, " +
				"         ixPerson, " +
				"         fGlobal, " +
				"         sName, " +
				"         sComment, " +
				"         s " +
				"   FROM Snippet " +
				"  WHERE (ixPerson = ? " +
				"  OR fGlobal = 1) " +
				" AND fDeleted = 0 " +
				"  ORDER BY sName, fGlobal ",
				"I");

			scmd.SetParam(1, ixPerson);
			rs = scmd.Execute();

			return rs;
		}


	}
}
