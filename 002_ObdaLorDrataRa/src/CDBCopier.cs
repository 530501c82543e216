namespace ObdaLor.DrataRa
{
	using Wasabi.Runtime;

	/// <summary>
	/// The state of a copy of the site's database to another server, kept in Setting rows
	/// (nDBCopyState, sDBCopyTable, ixDBCopyLast, nDBCopyPercent, sDBCopyStatus) by the copy
	/// while it runs. States: 0 none, 1 copying rows, 2 and 7 cleaning up, 3 done, 4 starting
	/// an export, 5 compressing, 6 uploading.
	/// </summary>
	internal class CDBCopier
	{
		private int nState;
		private string sTableCurrent = "";
		private int ixLastCopied;
		private int nPercent;
		private string sStatus = "";

		private static string Setting(string sKey)
		{
			CCmd cmd = __Global.__Current.GetCmd("SELECT sValue FROM Setting WHERE sKey = ?", "S");
			cmd.SetParam(1, sKey);
			return Conversion.CStr(cmd.ExecuteScalarDef("")) ?? "";
		}

		private static int IntSetting(string sKey)
		{
			int n;
			return int.TryParse(Setting(sKey), out n) ? n : 0;
		}

		/// <summary>Reads the copy's state; true when a copy has been started.</summary>
		internal bool Load()
		{
			nState = IntSetting("nDBCopyState");
			sTableCurrent = Setting("sDBCopyTable");
			ixLastCopied = IntSetting("ixDBCopyLast");
			nPercent = IntSetting("nDBCopyPercent");
			sStatus = Setting("sDBCopyStatus");
			return nState != 0;
		}

		internal int GetDBCopyState()
		{
			return nState;
		}

		internal string GetSTableCurrent()
		{
			return sTableCurrent;
		}

		internal int GetIxLastCopied()
		{
			return ixLastCopied;
		}

		internal int GetPercentComplete()
		{
			return nPercent;
		}

		internal string Status()
		{
			return sStatus;
		}
	}
}
