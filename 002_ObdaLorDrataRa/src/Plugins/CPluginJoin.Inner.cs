using System;
using System.Collections;
using System.Collections.Generic;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The tables one plugin joins to a core table (IPlugin*Join), with their columns. A plugin
	/// table "Foo" of plugin 5 joined to DiscussTopic is Plugin_5_Foo, linked by ixDiscussTopic.
	/// </summary>
	[Serializable]
	internal class CPluginJoinSchema
	{
		internal string sPluginId;
		internal string[] rgsTable;
		internal string[][] rgrgsColumn;

		internal CPluginJoinSchema(CPlugin plugin, string sTable, string[] rgTables)
		{
			RecordSet rs = null;
			sPluginId = plugin.sPluginId;
			rgsTable = new string[rgTables.Length];
			rgrgsColumn = new string[rgTables.Length][];
			for (int i = 0; i < rgTables.Length; i++) {
				rgsTable[i] = plugin.PluginTableName(rgTables[i]);
				// No rows, only the column names.
				rs = __Global.__Current.GetCmd("SELECT * FROM " + rgsTable[i] + " WHERE 1 = 0").Execute();
				rgrgsColumn[i] = new string[rs.Fields.Count];
				for (int j = 0; j < rs.Fields.Count; j++) rgrgsColumn[i][j] = rs.Fields[j].Name;
				__Global.__Current.CloseRS(ref rs);
			}
		}
	}

	/// <summary>
	/// The plugin fields of one row of a core table, read through the query that loaded the row
	/// and written back to the plugin tables on Commit. Fields are named as in the plugin-side
	/// proxy: "plugin_&lt;sPluginId&gt;_&lt;column&gt;", lowercased.
	/// </summary>
	[Serializable]
	internal class CPluginJoin
	{
		internal WasabiDictionary<object> dict;
		private WasabiDictionary<object> dictOrig;
		private string sTable;
		private CPluginJoinSchema[] rgSchema;

		internal CPluginJoin(string sTable, CPluginJoinSchema[] rgSchemas)
		{
			this.sTable = sTable;
			this.rgSchema = rgSchemas;
			dict = new WasabiDictionary<object>();
			dictOrig = new WasabiDictionary<object>();
		}

		private string FieldName(string sPluginId, string sKey)
		{
			return Strings.LCase("Plugin_" + sPluginId + "_" + sKey);
		}

		private static string Alias(string sPluginTable, string sColumn)
		{
			return sPluginTable + "_" + sColumn;
		}

		internal void FillQuery(CSelectQuery query)
		{
			foreach (CPluginJoinSchema schema in rgSchema) {
				if (null == schema) continue;
				for (int i = 0; i < schema.rgsTable.Length; i++) {
					query.AddLeftJoin(schema.rgsTable[i], schema.rgsTable[i] + ".ix" + sTable + " = " + sTable + ".ix" + sTable);
					foreach (string sColumn in schema.rgrgsColumn[i]) {
						query.AddSelect(schema.rgsTable[i] + "." + sColumn + " AS " + Alias(schema.rgsTable[i], sColumn));
					}
				}
			}
		}

		internal void Load(RecordSet rs)
		{
			object v = null;
			foreach (CPluginJoinSchema schema in rgSchema) {
				if (null == schema) continue;
				for (int i = 0; i < schema.rgsTable.Length; i++) {
					foreach (string sColumn in schema.rgrgsColumn[i]) {
						v = rs[Alias(schema.rgsTable[i], sColumn)].Value;
						if (v is DBNull) v = null;
						dict[FieldName(schema.sPluginId, sColumn)] = v;
						dictOrig[FieldName(schema.sPluginId, sColumn)] = v;
					}
				}
			}
		}

		internal object GetField(string sPluginId, string sKey)
		{
			return dict[FieldName(sPluginId, sKey)];
		}

		internal object GetOrigField(string sPluginId, string sKey)
		{
			return dictOrig[FieldName(sPluginId, sKey)];
		}

		internal void SetField(string sPluginId, string sKey, object vValue)
		{
			dict[FieldName(sPluginId, sKey)] = vValue;
		}

		internal ObdaLor.Core.CStrStrObjTuple[] GetAll()
		{
			List<ObdaLor.Core.CStrStrObjTuple> rg = new List<ObdaLor.Core.CStrStrObjTuple>();
			foreach (CPluginJoinSchema schema in rgSchema) {
				if (null == schema) continue;
				foreach (string[] rgsColumn in schema.rgrgsColumn) {
					foreach (string sColumn in rgsColumn) {
						rg.Add(new ObdaLor.Core.CStrStrObjTuple(schema.sPluginId, sColumn, GetField(schema.sPluginId, sColumn)));
					}
				}
			}
			return rg.ToArray();
		}

		/// <summary>
		/// Writes the fields set since Load into each plugin table's row for ixRow, adding the row
		/// when the table has none yet. Tables with no changed field are left alone.
		/// </summary>
		internal void Commit(int ixRow)
		{
			RecordSet rs = null;
			string sKey = null;
			foreach (CPluginJoinSchema schema in rgSchema) {
				if (null == schema) continue;
				for (int i = 0; i < schema.rgsTable.Length; i++) {
					bool fChanged = false;
					foreach (string sColumn in schema.rgrgsColumn[i]) {
						sKey = FieldName(schema.sPluginId, sColumn);
						if (!Object.Equals(dict[sKey], dictOrig[sKey])) fChanged = true;
					}
					if (!fChanged) continue;
					CCmd cmd = __Global.__Current.GetCmd("SELECT * FROM " + schema.rgsTable[i] + " WHERE ix" + sTable + " = ?", "I");
					cmd.SetParam(1, ixRow);
					rs = cmd.ExecuteKeyset();
					if (rs.EOF) {
						rs.AddNew();
						rs["ix" + sTable].Value = ixRow;
					}
					foreach (string sColumn in schema.rgrgsColumn[i]) {
						sKey = FieldName(schema.sPluginId, sColumn);
						if (!Object.Equals(dict[sKey], dictOrig[sKey])) rs[sColumn].Value = dict[sKey] ?? DBNull.Value;
						dictOrig[sKey] = dict[sKey];
					}
					__Global.__Current.UpdateRS(rs);
					__Global.__Current.CloseRS(ref rs);
				}
			}
		}
	}

	/// <summary>
	/// Orders plugins: those named in rgsPreferred first, in that order, then the rest by id.
	/// </summary>
	internal class CPluginArrange : IComparer<CPlugin>
	{
		private string[] rgsPreferred;

		internal CPluginArrange(string[] rgsPreferred)
		{
			this.rgsPreferred = rgsPreferred;
		}

		public int Compare(CPlugin a, CPlugin b)
		{
			int ixA = Rank(a), ixB = Rank(b);
			if (ixA != ixB) return ixA.CompareTo(ixB);
			return String.Compare(a.sPluginId, b.sPluginId, StringComparison.OrdinalIgnoreCase);
		}

		private int Rank(CPlugin plugin)
		{
			for (int i = 0; i < rgsPreferred.Length; i++) {
				if (String.Equals(rgsPreferred[i], plugin.sPluginId, StringComparison.OrdinalIgnoreCase)) return i;
			}
			return rgsPreferred.Length;
		}
	}
}
