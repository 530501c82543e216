using System;
using System.Collections.Generic;
using System.Globalization;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The site settings kept in the Setting table as key/value text. Booleans are stored as "1"
	/// and "0" (SFromBool), dates as UTC "yyyy-MM-dd HH:mm:ss". The Read*Def methods give the
	/// default when the key has no row or its value does not parse; writes may be collected in a
	/// batch and sent together.
	/// </summary>
	internal class CSetting
	{
		private const string sDateFormat = "yyyy-MM-dd HH:mm:ss";
		private readonly List<KeyValuePair<string, string>> listBatch = new List<KeyValuePair<string, string>>();

		/// <summary>The value of sKey, null when it has no row.</summary>
		private string Read(string sKey)
		{
			CCmd cmd = __Global.__Current.GetCmd("SELECT sValue FROM Setting WHERE sKey = ?", "S");
			RecordSet rs;
			cmd.SetParam(1, sKey);
			rs = cmd.Execute();
			try
			{
				return rs.EOF ? null : __Global.__Current.NullToBlank(rs["sValue"]);
			}
			finally
			{
				__Global.__Current.CloseRS(ref rs);
			}
		}

		/// <summary>The value, or null when there is no row or the table cannot be read (before setup).</summary>
		private string ReadOrNull(string sKey)
		{
			try
			{
				return Read(sKey);
			}
			catch (System.Exception)
			{
				return null;
			}
		}

		internal string ReadDef(string sKey, string sDefault)
		{
			return ReadOrNull(sKey) ?? sDefault;
		}

		internal int ReadIntDef(string sKey, int nDefault)
		{
			int n;
			return int.TryParse(ReadOrNull(sKey), NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : nDefault;
		}

		internal bool ReadBoolDef(string sKey, string sDefault)
		{
			return BoolFromSetting(ReadOrNull(sKey) ?? sDefault);
		}

		/// <summary>Like ReadBoolDef, but a key with no row throws (as does a table that cannot be read).</summary>
		internal bool ReadBoolRaiseError(string sKey)
		{
			string s = Read(sKey);
			if (s == null)
			{
				throw new InvalidOperationException("Setting " + sKey + " is not set.");
			}
			return BoolFromSetting(s);
		}

		internal System.DateTime ReadDateDef(string sKey, System.DateTime dtDefault)
		{
			System.DateTime dt;
			return System.DateTime.TryParseExact(ReadOrNull(sKey), sDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt) ? dt : dtDefault;
		}

		private static bool BoolFromSetting(string s)
		{
			s = (s ?? "").Trim();
			return s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase);
		}

		internal void Write(string sKey, string sValue, CacheClear? nCacheClearLevel = null)
		{
			AddWriteToBatch(sKey, sValue);
			BatchExecute(nCacheClearLevel);
		}

		internal void WriteDate(string sKey, System.DateTime dt, CacheClear? nCacheClearLevel = null)
		{
			Write(sKey, dt.ToString(sDateFormat, CultureInfo.InvariantCulture), nCacheClearLevel);
		}

		internal void AddWriteToBatch(string sKey, string sValue)
		{
			listBatch.Add(new KeyValuePair<string, string>(sKey, sValue ?? ""));
		}

		internal void AddWriteToBatchDate(string sKey, System.DateTime dt)
		{
			AddWriteToBatch(sKey, dt.ToString(sDateFormat, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Writes the collected values (updating the key's row, or adding one) and empties the
		/// batch; caches are cleared down to nCacheClearLevel (all by default).
		/// </summary>
		internal void BatchExecute(CacheClear? nCacheClearLevel = null)
		{
			CCmd cmd;
			foreach (KeyValuePair<string, string> kv in listBatch)
			{
				cmd = __Global.__Current.GetCmd("SELECT COUNT(*) FROM Setting WHERE sKey = ?", "S");
				cmd.SetParam(1, kv.Key);
				if (cmd.ExecuteScalarInt32(0) > 0)
				{
					cmd = __Global.__Current.GetCmd("UPDATE Setting SET sValue = ? WHERE sKey = ?", "SS");
					cmd.SetParam(1, kv.Value);
					cmd.SetParam(2, kv.Key);
				}
				else
				{
					cmd = __Global.__Current.GetCmd("INSERT INTO Setting (sKey, sValue) VALUES (?, ?)", "SS");
					cmd.SetParam(1, kv.Key);
					cmd.SetParam(2, kv.Value);
				}
				cmd.ExecuteNonQuery(nCacheClearLevel ?? CacheClear.All);
			}
			listBatch.Clear();
		}
	}
}
