using System;
using System.Collections;
using System.Reflection;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Runs the schema's fill and backfill routines ("hook functions", named in CSchema.LoadTables
	/// for tables and columns). Creating a table or column queues its routine; RunHookFunctions
	/// runs the queue once every table and column exists, so a routine may read any table.
	/// </summary>
	internal partial class CDispatcher
	{
		private ArrayList listHooks = new ArrayList();

		static private __Global g { get { return __Global.__Current; } }

		internal CDispatcher()
		{
		}

		private MethodInfo HookMethod(string sHook)
		{
			return GetType().GetMethod(sHook, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase, null, Type.EmptyTypes, null);
		}

		/// <summary>
		/// Queues routine sHook, once; "" means none. A name with no routine throws.
		/// </summary>
		internal void AddHookFunction(string sHook)
		{
			if (string.IsNullOrEmpty(sHook) || listHooks.Contains(sHook))
			{
				return;
			}
			if (HookMethod(sHook) == null)
			{
				throw new ArgumentException("Unknown hook function: " + sHook, "sHook");
			}
			listHooks.Add(sHook);
		}

		/// <summary>
		/// Runs the queued routines in the order they were queued, logging each.
		/// </summary>
		internal void RunHookFunctions()
		{
			string sHook;
			while (listHooks.Count > 0)
			{
				sHook = (string)listHooks[0];
				listHooks.RemoveAt(0);
				try
				{
					HookMethod(sHook).Invoke(this, null);
				}
				catch (TargetInvocationException ex)
				{
					throw ex.InnerException;
				}
				g.g_dul.LogRunHookFunction(sHook);
			}
		}

		private static CIndex[] FulltextIndices(out string[] rgsTable)
		{
			CSchema schema = new CSchema();
			ArrayList listIdx = new ArrayList();
			ArrayList listTable = new ArrayList();
			schema.LoadTables();
			foreach (CTable tbl in schema.Tables)
			{
				foreach (CIndex idx in tbl.Indexes)
				{
					if (idx.sType == "fulltext")
					{
						listIdx.Add(idx);
						listTable.Add(tbl.sName);
					}
				}
			}
			rgsTable = (string[])listTable.ToArray(typeof(string));
			return (CIndex[])listIdx.ToArray(typeof(CIndex));
		}

		/// <summary>
		/// Whether any full-text index the schema declares is in the database.
		/// </summary>
		internal bool HasFulltextIndices()
		{
			string[] rgsTable;
			CIndex[] rgIdx = FulltextIndices(out rgsTable);
			for (int i = 0; i < rgIdx.Length; i++)
			{
				if (rgIdx[i].CheckExists(rgsTable[i]))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Drops the full-text indexes the schema declares, where they exist.
		/// </summary>
		internal void RemoveFulltextIndices()
		{
			string[] rgsTable;
			CIndex[] rgIdx = FulltextIndices(out rgsTable);
			for (int i = 0; i < rgIdx.Length; i++)
			{
				rgIdx[i].DropFulltextIfExists(rgsTable[i]);
			}
		}
	}
}
