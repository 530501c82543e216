namespace ObdaLor.DrataRa
{
	using System.Collections.Generic;
	using System.IO;
	using System.Runtime.Serialization.Formatters.Binary;
	using Wasabi.Runtime;
	using Wasabi.Runtime.ADO;

	/// <summary>
	/// How a fragment is kept: Memory keeps the object itself for the rest of the request;
	/// Binary also stores it serialized in the FragmentCache table, for later requests.
	/// </summary>
	internal enum CacheFormat
	{
		Memory = 1,
		Binary = 2
	}

	/// <summary>
	/// Caches computed values per person under a key (the function) and a params digest. Each
	/// entry names the tables it depends on (FragmentDependency); a change to one of them clears
	/// the entries of every key that depends on it. The tables are used only while the schema is
	/// at DB_VERSION (as the plugin cache) and not on the upgrade page, which changes it (and
	/// rolls it back); otherwise only memory is.
	/// </summary>
	internal class CFragmentCache
	{
		private class CEntry
		{
			public object o;
			public string[] rgsDependency;
			public bool fAlwaysKeep;
		}

		private Dictionary<string, CEntry> dictMemory = new Dictionary<string, CEntry>();

		private static bool fUseTables
		{
			get { return __Global.__Current.DBVersion() == __Global.DB_VERSION && !__Global.__Current.StartedBySetupUpgradeDB(); }
		}

		private static string MemoryKey(string sKey, string sParams, int ixPerson)
		{
			return sKey + "\n" + sParams + "\n" + ixPerson;
		}

		internal bool Retrieve(string sKey, string sParams, ref object oValue, int nFormat, bool fAlwaysKeepFragment)
		{
			int ixPerson = __Global.__Current.GetPersonID();
			CEntry entry;
			RecordSet rs;
			if (dictMemory.TryGetValue(MemoryKey(sKey, sParams, ixPerson), out entry))
			{
				oValue = entry.o;
				return true;
			}
			if (nFormat != (int)CacheFormat.Binary || !fUseTables)
				return false;
			CCmd cmd = __Global.__Current.GetCmd("SELECT sValue FROM FragmentCache WHERE sKey = ? AND sParams = ? AND ixPerson = ?", "SSI");
			cmd.SetParam(1, sKey);
			cmd.SetParam(2, sParams);
			cmd.SetParam(3, ixPerson);
			rs = cmd.Execute(CacheClear.None);
			try
			{
				if (rs.EOF)
					return false;
				using (MemoryStream ms = new MemoryStream(System.Convert.FromBase64String(Conversion.CStr(rs["sValue"].Value))))
					oValue = new BinaryFormatter().Deserialize(ms);
			}
			finally
			{
				__Global.__Current.CloseRS(ref rs);
			}
			dictMemory[MemoryKey(sKey, sParams, ixPerson)] = new CEntry { o = oValue, rgsDependency = new string[0] };
			return true;
		}

		/// <summary>
		/// sDependencies is a comma-separated list of tables. A fragment stored with
		/// fAlwaysKeepFragment survives the clearing of its tables; only ClearByKey and ClearAll
		/// remove it.
		/// </summary>
		internal void Store(string sKey, string sParams, object oValue, string sDependencies, int nFormat, bool fAlwaysKeepFragment)
		{
			int ixPerson = __Global.__Current.GetPersonID();
			string[] rgsDependency = Strings.Len(sDependencies) == 0 ? new string[0] : sDependencies.Split(',');
			CCmd cmd;
			dictMemory[MemoryKey(sKey, sParams, ixPerson)] = new CEntry { o = oValue, rgsDependency = rgsDependency, fAlwaysKeep = fAlwaysKeepFragment };
			if (nFormat != (int)CacheFormat.Binary || !fUseTables)
				return;
			DeleteRows("sKey = ? AND sParams = ? AND ixPerson = ?", "SSI", sKey, sParams, ixPerson);
			using (MemoryStream ms = new MemoryStream())
			{
				new BinaryFormatter().Serialize(ms, oValue);
				cmd = __Global.__Current.GetCmd("INSERT INTO FragmentCache (ixPerson, sKey, sParams, sValue, dt) VALUES (?, ?, ?, ?, ?)", "ISSSD");
				cmd.SetParam(1, ixPerson);
				cmd.SetParam(2, sKey);
				cmd.SetParam(3, sParams);
				cmd.SetParam(4, System.Convert.ToBase64String(ms.ToArray()));
				cmd.SetParam(5, Dates.UTCNow());
				cmd.ExecuteNonQuery(CacheClear.None);
			}
			foreach (string sDependency in fAlwaysKeepFragment ? new string[0] : rgsDependency)
			{
				cmd = __Global.__Current.GetCmd("SELECT COUNT(*) FROM FragmentDependency WHERE sKey = ? AND sDependency = ?", "SS");
				cmd.SetParam(1, sKey);
				cmd.SetParam(2, sDependency);
				if (cmd.ExecuteScalarInt32() > 0)
					continue;
				cmd = __Global.__Current.GetCmd("INSERT INTO FragmentDependency (sKey, sDependency) VALUES (?, ?)", "SS");
				cmd.SetParam(1, sKey);
				cmd.SetParam(2, sDependency);
				cmd.ExecuteNonQuery(CacheClear.None);
			}
		}

		private static void DeleteRows(string sWhere, string sTypes, params object[] rgParams)
		{
			if (!fUseTables)
				return;
			CCmd cmd = __Global.__Current.GetCmd("DELETE FROM FragmentCache" + (sWhere == null ? "" : " WHERE " + sWhere), sTypes);
			for (int i = 0; i < rgParams.Length; i++)
				cmd.SetParam(i + 1, rgParams[i]);
			cmd.ExecuteNonQuery(CacheClear.None);
		}

		private void ClearMemory(System.Func<string, CEntry, bool> fxMatch)
		{
			foreach (string s in new List<string>(dictMemory.Keys))
				if (fxMatch(s, dictMemory[s]))
					dictMemory.Remove(s);
		}

		private static bool IsMine(string sMemoryKey)
		{
			return sMemoryKey.EndsWith("\n" + __Global.__Current.GetPersonID());
		}

		/// <summary>
		/// Drops the entries that depend on sTable: everyone's with CacheClear.All, only the
		/// current person's with CacheClear.Personal, none with CacheClear.None.
		/// </summary>
		internal void Clear(string sTable, CacheClear? nClearLevel = null)
		{
			CacheClear level = nClearLevel ?? CacheClear.All;
			if (level == CacheClear.None)
				return;
			ClearMemory((s, e) => !e.fAlwaysKeep && System.Array.IndexOf(e.rgsDependency, sTable) >= 0 && (level == CacheClear.All || IsMine(s)));
			if (level == CacheClear.All)
				DeleteRows("sKey IN (SELECT sKey FROM FragmentDependency WHERE sDependency = ?)", "S", sTable);
			else
				DeleteRows("ixPerson = ? AND sKey IN (SELECT sKey FROM FragmentDependency WHERE sDependency = ?)", "IS", __Global.__Current.GetPersonID(), sTable);
		}

		internal void ClearByKey(string sKey, CacheClear nClearLevel)
		{
			if (nClearLevel == CacheClear.None)
				return;
			ClearMemory((s, e) => s.StartsWith(sKey + "\n") && (nClearLevel == CacheClear.All || IsMine(s)));
			if (nClearLevel == CacheClear.All)
				DeleteRows("sKey = ?", "S", sKey);
			else
				DeleteRows("sKey = ? AND ixPerson = ?", "SI", sKey, __Global.__Current.GetPersonID());
		}

		internal void ClearAll()
		{
			dictMemory.Clear();
			DeleteRows(null, "");
		}
	}
}
