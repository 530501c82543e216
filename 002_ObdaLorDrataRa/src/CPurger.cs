namespace ObdaLor.DrataRa
{
	using Wasabi.Runtime;
	using Wasabi.Runtime.ADO;

	/// <summary>
	/// Keeps the mail sorter's token tables small: drops tokens not seen in a long while and
	/// seen only a few times, empty tokens, and tokens that are leftover HTML.
	/// </summary>
	internal class CPurger
	{
		/// <summary>A token is old when this many documents have been learned since it was last seen.</summary>
		private const int kcDocsOld = 5000;
		/// <summary>An old token is kept when it appeared at least this often.</summary>
		private const int kcMinAppearances = 5;

		private static void DeleteToken(int ixToken)
		{
			new CTokenAssociation().DeleteGroupFromIndex(ixToken);
			new CToken().DeleteFromIndex(ixToken);
		}

		internal void Purge()
		{
			CToken token = new CToken();
			int nLatest = __Global.__Current.GetCmd("SELECT MAX(nLatestDoc) FROM SorterToken").ExecuteScalarInt32(0);
			RecordSet rs = token.ListOld(nLatest - kcDocsOld, kcMinAppearances);
			for (; !rs.EOF; rs.MoveNext())
				if (token.Load(Conversion.CStr(rs["sToken"].Value)))
					DeleteToken(token.ixToken);
			__Global.__Current.CloseRS(ref rs);
			rs = token.ListEmpty();
			for (; !rs.EOF; rs.MoveNext())
				DeleteToken(Conversion.CLng(rs["ixToken"].Value));
			__Global.__Current.CloseRS(ref rs);
		}

		/// <summary>Drops tokens holding markup characters, which mail HTML left behind.</summary>
		internal void PurgeProblematicHTMLTokens()
		{
			RecordSet rs = __Global.__Current.GetCmd("SELECT ixToken FROM SorterToken WHERE sToken LIKE '%<%' OR sToken LIKE '%>%' OR sToken LIKE '%&%'").Execute();
			for (; !rs.EOF; rs.MoveNext())
				DeleteToken(Conversion.CLng(rs["ixToken"].Value));
			__Global.__Current.CloseRS(ref rs);
		}
	}
}
