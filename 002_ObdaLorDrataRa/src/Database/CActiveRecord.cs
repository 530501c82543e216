using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Base of the active records whose columns map one to one onto fields: column sCol of table
	/// sTable lives in the field m_sCol (int, bool stored as 0/1, string, date, double), and the
	/// key is "ix" + sTable. An id of -1 means a record not inserted yet. Loading keeps every
	/// selected column in dictQueryFields; the list methods step through a query's rows with
	/// MoveNext, loading this record from each row in turn.
	/// </summary>
	internal abstract class CActiveRecord : CMarshalByRefObject
	{
		private static readonly Dictionary<Type, Dictionary<string, FieldInfo>> dictFieldsByType = new Dictionary<Type, Dictionary<string, FieldInfo>>();

		[@NonSerialized, XmlNonSerialized] private RecordSet rsList;
		[@NonSerialized, XmlNonSerialized] private bool fBeforeFirstItem = true;
		[@NonSerialized, XmlNonSerialized] private bool m_fLoaded;
		[@NonSerialized, XmlNonSerialized] private WasabiDictionary<object> m_dictQueryFields = new WasabiDictionary<object>();

		internal abstract string sTable { get; }

		/// <summary>The columns besides the key, each backed by the field m_ + column.</summary>
		internal abstract string[] rgsColumns { get; }

		internal string sKeyColumn { get { return "ix" + sTable; } }

		public bool fLoaded { get { return m_fLoaded; } set { m_fLoaded = value; } }

		internal WasabiDictionary<object> dictQueryFields { get { return m_dictQueryFields; } set { m_dictQueryFields = value; } }

		internal bool EOF { get { return rsList == null || rsList.EOF; } }

		// -------------------------------------------------------------
		// Plugin fields: the tables that the plugins implementing sPluginJoinInterface join to
		// this record's table are selected, loaded and committed along with it.
		// -------------------------------------------------------------
		[@NonSerialized, XmlNonSerialized] private CPluginJoin m_pluginJoin;

		/// <summary>The IPlugin*Join interface of the table, or null when plugins cannot join it.</summary>
		protected virtual string sPluginJoinInterface { get { return null; } }

		/// <summary>The tables the plugin instance joins (it implements sPluginJoinInterface).</summary>
		protected virtual string[] PluginJoinTables(object oPluginInstance)
		{
			return null;
		}

		internal CPluginJoin pluginJoin
		{
			get
			{
				CPlugin[] rgPlugins;
				CPluginJoinSchema[] rgSchemas;
				if (m_pluginJoin == null)
				{
					rgPlugins = sPluginJoinInterface == null ? new CPlugin[0] : __Global.__Current.PluginCache().PluginsForInterface(sPluginJoinInterface);
					rgSchemas = new CPluginJoinSchema[rgPlugins.Length];
					for (int i = 0; i < rgPlugins.Length; i++)
					{
						CPlugin plugin = rgPlugins[i];
						try
						{
							rgSchemas[i] = new CPluginJoinSchema(plugin, sTable, __Global.__Current.PluginCache().JoinTablesForPlugin(plugin, sTable, () => PluginJoinTables(plugin.Instance)));
						}
						catch (System.Exception e)
						{
							UI.PluginErrors.Add(e, plugin);
						}
					}
					m_pluginJoin = new CPluginJoin(sTable, rgSchemas);
				}
				return m_pluginJoin;
			}
			set { m_pluginJoin = value; }
		}

		[ProxyRequireRead]
		public object GetPluginFieldOrig(string sPluginId, string sKey)
		{
			return pluginJoin.GetOrigField(sPluginId, sKey);
		}

		[ProxyRequireRead]
		public ObdaLor.Core.CStrStrObjTuple[] GetAllPluginFields()
		{
			return pluginJoin.GetAll();
		}

		internal int ixRecord
		{
			get { return (int)FieldFor(sKeyColumn).GetValue(this); }
			set { FieldFor(sKeyColumn).SetValue(this, value); }
		}

		internal FieldInfo FieldFor(string sColumn)
		{
			Dictionary<string, FieldInfo> dict;
			FieldInfo fi;
			lock (dictFieldsByType)
			{
				if (!dictFieldsByType.TryGetValue(GetType(), out dict))
				{
					dict = new Dictionary<string, FieldInfo>(StringComparer.OrdinalIgnoreCase);
					for (Type t = GetType(); t != typeof(CActiveRecord); t = t.BaseType)
					{
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
						{
							if (f.Name.StartsWith("m_") && !dict.ContainsKey(f.Name.Substring(2))) dict[f.Name.Substring(2)] = f;
						}
					}
					dictFieldsByType[GetType()] = dict;
				}
			}
			if (!dict.TryGetValue(sColumn, out fi))
			{
				throw new InvalidOperationException(GetType().Name + " has no field m_" + sColumn + ".");
			}
			return fi;
		}

		// -------------------------------------------------------------
		// Loading
		// -------------------------------------------------------------
		internal virtual void FillQuery(CSelectQuery query)
		{
			if (query.BaseTable != sTable)
			{
				throw new ArgumentException("Base table of query must be \"" + sTable + "\"");
			}
			query.AddSelect(sTable + "." + sKeyColumn + " AS " + sKeyColumn);
			foreach (string sCol in rgsColumns)
			{
				query.AddSelect(sTable + "." + sCol + " AS " + sCol);
			}
			if (sPluginJoinInterface != null)
			{
				pluginJoin.FillQuery(query);
			}
		}

		internal CSelectQuery GetSelectQuery()
		{
			CSelectQuery query = new CSelectQuery(sTable);
			FillQuery(query);
			return query;
		}

		/// <summary>
		/// Loads row ix; false (and fLoaded false) when there is none.
		/// </summary>
		internal virtual bool Load(int ix)
		{
			CSelectQuery query;
			RecordSet rs = null;
			if (ix < 1)
			{
				m_fLoaded = false;
				return false;
			}
			query = GetSelectQuery();
			query.AddWhere(sTable + "." + sKeyColumn + " = @ixRecord");
			query.SetParamInt("ixRecord", ix);
			try
			{
				rs = query.GetCommand().Execute();
				return Load(rs);
			}
			finally
			{
				__Global.__Current.CloseRS(ref rs);
			}
		}

		internal virtual bool Load(RecordSet rs)
		{
			m_fLoaded = false;
			if (rs == null || rs.EOF)
			{
				return false;
			}
			m_dictQueryFields = new WasabiDictionary<object>();
			foreach (Field fld in rs.Fields)
			{
				m_dictQueryFields[Strings.LCase(fld.Name)] = fld.ValueOrNull;
			}
			SetFromDb(sKeyColumn, m_dictQueryFields[Strings.LCase(sKeyColumn)]);
			foreach (string sCol in rgsColumns)
			{
				if (m_dictQueryFields.Exists(Strings.LCase(sCol)))
				{
					SetFromDb(sCol, m_dictQueryFields[Strings.LCase(sCol)]);
				}
			}
			if (sPluginJoinInterface != null)
			{
				pluginJoin.Load(rs);
			}
			AfterLoad(rs);
			m_fLoaded = true;
			return true;
		}

		/// <summary>Runs after the columns are read; records with plugin joins read those here.</summary>
		protected virtual void AfterLoad(RecordSet rs)
		{
		}

		private void SetFromDb(string sCol, object v)
		{
			FieldInfo fi = FieldFor(sCol);
			bool fNull = v == null || v is DBNull;
			if (fi.FieldType == typeof(int)) fi.SetValue(this, fNull ? 0 : Conversion.CLng(v));
			else if (fi.FieldType == typeof(bool)) fi.SetValue(this, !fNull && Conversion.CLng(v) != 0);
			else if (fi.FieldType == typeof(string)) fi.SetValue(this, fNull ? "" : Conversion.CStr(v));
			else if (fi.FieldType == typeof(System.DateTime)) fi.SetValue(this, fNull ? Information.vbInvalidDate : Conversion.CDate(v));
			else if (fi.FieldType == typeof(double)) fi.SetValue(this, fNull ? 0d : Conversion.CDbl(v));
			else throw new InvalidOperationException("Column " + sCol + " has an unsupported type.");
		}

		// -------------------------------------------------------------
		// Saving
		// -------------------------------------------------------------

		/// <summary>
		/// Inserts the row when the id is -1 (and takes the new id), else updates the row of the
		/// id; every column of rgsColumns is written, as a parameter (on insert, an unset date is left
		/// to the column's default).
		/// </summary>
		internal void SaveRow()
		{
			CInsertQuery insert;
			CUpdateQuery update;
			int ix = ixRecord;
			if (ix < 1 && ix != -1)
			{
				throw new ArgumentOutOfRangeException(sKeyColumn + " must either be a positive integer (to update an existing record) or -1 (to signal the insertion of a new record).");
			}
			if (ix == -1)
			{
				insert = new CInsertQuery(sTable);
				foreach (string sCol in rgsColumns)
				{
					object v = FieldFor(sCol).GetValue(this);
					// No date yet: the column's default (NULL, or the date the schema gives).
					if (v is System.DateTime && (System.DateTime)v == Information.vbInvalidDate) continue;
					else if (v is System.DateTime) insert.InsertDate(sCol, (System.DateTime)v);
					else if (v is bool) insert.InsertInt(sCol, (bool)v ? 1 : 0);
					else if (v is int) insert.InsertInt(sCol, (int)v);
					else if (v is double) insert.InsertFloat(sCol, (double)v);
					else insert.InsertString(sCol, (string)v ?? "");
				}
				ixRecord = insert.Execute();
			}
			else
			{
				update = new CUpdateQuery(sTable);
				foreach (string sCol in rgsColumns)
				{
					object v = FieldFor(sCol).GetValue(this);
					if (v is System.DateTime && (System.DateTime)v == Information.vbInvalidDate) update.UpdateValue(sCol, "NULL");
					else if (v is System.DateTime) update.UpdateDate(sCol, (System.DateTime)v);
					else if (v is bool) update.UpdateInt(sCol, (bool)v ? 1 : 0);
					else if (v is int) update.UpdateInt(sCol, (int)v);
					else if (v is double) update.UpdateFloat(sCol, (double)v);
					else update.UpdateString(sCol, (string)v ?? "");
				}
				update.AddWhere(sKeyColumn + " = @ixRecord");
				update.SetParamInt("ixRecord", ix);
				update.Execute();
			}
			if (sPluginJoinInterface != null)
			{
				pluginJoin.Commit(ixRecord);
			}
		}

		/// <summary>Writes the one column sCol of this record's row.</summary>
		internal void SaveColumn(string sCol)
		{
			object v = FieldFor(sCol).GetValue(this);
			CUpdateQuery update = new CUpdateQuery(sTable);
			if (v is System.DateTime && (System.DateTime)v == Information.vbInvalidDate) update.UpdateValue(sCol, "NULL");
			else if (v is System.DateTime) update.UpdateDate(sCol, (System.DateTime)v);
			else if (v is bool) update.UpdateInt(sCol, (bool)v ? 1 : 0);
			else if (v is int) update.UpdateInt(sCol, (int)v);
			else if (v is double) update.UpdateFloat(sCol, (double)v);
			else update.UpdateString(sCol, (string)v ?? "");
			update.AddWhere(sKeyColumn + " = @ixRecord");
			update.SetParamInt("ixRecord", ixRecord);
			update.Execute();
		}

		internal void DeleteRow()
		{
			CDeleteQuery delete = new CDeleteQuery(sTable);
			delete.AddWhere(sKeyColumn + " = @ixRecord");
			delete.SetParamInt("ixRecord", ixRecord);
			delete.Execute();
		}

		// -------------------------------------------------------------
		// Lists
		// -------------------------------------------------------------
		internal bool List(CSelectQuery query)
		{
			CloseList();
			rsList = query.GetCommand().Execute();
			fBeforeFirstItem = true;
			return true;
		}

		/// <summary>
		/// Lists the rows matching sConditions (raw SQL, values through rgNamedParams) in sOrderBy
		/// order, at most cLimit of them when cLimit is positive.
		/// </summary>
		internal bool ListWhere(string sOrderBy, string sConditions, CNamedQueryParam[] rgNamedParams = null, int? cLimit = null)
		{
			CSelectQuery query = GetSelectQuery();
			if ((cLimit ?? -1) > 0) query.Limit = cLimit.Value;
			if (!string.IsNullOrEmpty(sConditions)) query.DontValidate(() => query.AddWhere(sConditions));
			if (!string.IsNullOrEmpty(sOrderBy)) query.DontValidate(() => query.AddOrderBy(sOrderBy));
			if (rgNamedParams != null)
			{
				foreach (CNamedQueryParam param in rgNamedParams) query.SetParam(param);
			}
			return List(query);
		}

		/// <summary>
		/// Loads the next row of the list; false, with the list closed, once the rows run out.
		/// </summary>
		internal bool MoveNext()
		{
			if (rsList == null) return false;
			if (fBeforeFirstItem) fBeforeFirstItem = false;
			else if (!rsList.EOF) rsList.MoveNext();
			while (!rsList.EOF)
			{
				if (Load(rsList)) return true;
				rsList.MoveNext();
			}
			CloseList();
			return false;
		}

		internal void CloseList()
		{
			if (rsList != null) __Global.__Current.CloseRS(ref rsList);
		}

		/// <summary>
		/// Every row of the query as a new record of the type fxNew makes.
		/// </summary>
		internal static ArrayList ListRecords(CSelectQuery query, Func<CActiveRecord> fxNew)
		{
			ArrayList list = new ArrayList();
			RecordSet rs = query.GetCommand().Execute();
			CActiveRecord rec;
			try
			{
				while (!rs.EOF)
				{
					rec = fxNew();
					if (rec.Load(rs)) list.Add(rec);
					rs.MoveNext();
				}
			}
			finally
			{
				__Global.__Current.CloseRS(ref rs);
			}
			return list;
		}

		/// <summary>The ids of the rows of query, a query of table sTable.</summary>
		internal static int[] ListIds(CSelectQuery query, string sTable)
		{
			ArrayList list = new ArrayList();
			RecordSet rs = query.InternalGetCommand(" SELECT " + sTable + ".ix" + sTable + " AS ix ").Execute();
			try
			{
				while (!rs.EOF)
				{
					list.Add(Conversion.CLng(rs["ix"].Value));
					rs.MoveNext();
				}
			}
			finally
			{
				__Global.__Current.CloseRS(ref rs);
			}
			return (int[])list.ToArray(typeof(int));
		}

		[ProxyRequireIgnore]
		public object QueryField(string sFieldName)
		{
			return m_dictQueryFields[Strings.LCase(sFieldName)];
		}
	}
}
