/*
 * Reads and writes key/value rows of the Setting table. The indexer loads all rows on first use
 * and holds changes in a separate table until Commit writes each one. LoadSingle queries one key
 * directly and bypasses that cache.
 */
using System;
using System.Collections;

namespace ObdaLor.Database
{
	/// <summary>
	/// This does not extend ActiveRecord because it has no ID.
	/// </summary>
	class Setting : DatabaseSupport
	{
		/// <summary>
		/// Keys compare case-insensitively in both tables.
		/// </summary>
		private Hashtable settings = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
		private Hashtable changedSettings = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
		private bool fSettingsLoaded;

		public Setting(DatabaseSupport oConnectionSrc) : base(oConnectionSrc) {
		}

		public void Load() {
			using (Command cmd = this.GetCmd("SELECT * FROM Setting", "")) {
				using (RecordSet rs = cmd.Execute()) {
					while (rs.Read()) {
						settings[rs["sKey"]] = rs["sValue"];
					}
				}
			}
			// Pending changes are discarded here, which is why the setter loads before recording a
			// change.
			changedSettings.Clear();
			fSettingsLoaded = true;
		}

		public string LoadSingle(string sKey, string sDefault) {
			using (Command cmd = this.GetCmd("SELECT sValue FROM Setting WHERE sKey = @1", "S")) {
				cmd.SetParam(1, sKey);
				using (RecordSet rs = cmd.Execute()) {
					if (rs.Read()) {
						// Only the first matching row is returned; no row gives sDefault.
						return (string)rs["sValue"];
					}
				}
			}
			return sDefault;
		}

		public void Commit() {
			foreach (DictionaryEntry de in changedSettings) {
				bool fFound = false;
				// Chooses UPDATE or INSERT for each key by first counting its existing rows.
				using (Command cmd = this.GetCmd("SELECT COUNT(*) FROM Setting WHERE sKey = @1", "S")) {
					cmd.SetParam(1, de.Key);
					fFound = (cmd.ExecuteScalarInt32(0) > 0);
				}
				Command cmdSave;
				if (fFound) {
					cmdSave = this.GetCmd("UPDATE Setting SET sValue = @1 WHERE sKey = @2", "SS");
				} else {
					cmdSave = this.GetCmd("INSERT INTO Setting (sValue, sKey) VALUES(@1, @2)", "SS");
				}
				using (cmdSave) {
					cmdSave.SetParam(1, de.Value);
					cmdSave.SetParam(2, de.Key);
					cmdSave.ExecuteNonQuery();
				}
			}
		}

		public string this[string key] {
			get {
				if (!fSettingsLoaded) {
					Load();
				}
				if (this.changedSettings.ContainsKey(key)) {
					// A pending change wins over the loaded value, and an unknown key gives "".
					return (string)changedSettings[key];
				} else if (this.settings.ContainsKey(key)) {
					return (string)this.settings[key];
				} else {
					return "";
				}
			}
			set {
				if (!fSettingsLoaded) {
					Load();
				}
				changedSettings[key] = value;
			}
		}
	}
}
