using System;
using System.Collections;
using Wasabi.Runtime;
using RecordSet = Wasabi.Runtime.ADO.RecordSet;
using Field = Wasabi.Runtime.ADO.Field;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Plugins;
using ObdaLor.DrataRa.Plugins.Interfaces;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Active record for one stretch of time a person worked on a case (a row of TimeInterval).
	/// An interval still running has no end (dtEnd is vbInvalidDate). The timesheet page edits
	/// several at once: fToChange marks the ones the user changed, fToDelete the ones to drop, and
	/// Conflicts/ResolveConflict keep one person's intervals from overlapping.
	/// </summary>
	[CodeGenerator("activerecord", "TimeInterval")]
	internal class CTimeInterval : CMarshalByRefObject
	{
		public int ixInterval = -1;
		public int ixPerson;
		public int ixBug;
		public System.DateTime dtStart = Information.vbInvalidDate;
		public System.DateTime dtEnd = Information.vbInvalidDate;
		public bool fDeleted;
		[NonActiveRecord] public bool fLoaded;
		[NonActiveRecord] public bool fToChange;
		[NonActiveRecord] public bool fToDelete;
		[XmlNonSerialized] internal WasabiDictionary<object> dictQueryFields = new WasabiDictionary<object>();
		private CPluginJoin m_pluginJoin;

		static private __Global g { get { return __Global.__Current; } }

		internal CTimeInterval()
		{
		}

		internal CPluginJoin pluginJoin
		{
			get
			{
				if (m_pluginJoin == null)
				{
					m_pluginJoin = NewPluginTimeIntervalJoin();
				}
				return m_pluginJoin;
			}
		}

		/// <summary>
		/// The join of the plugin tables declared for TimeInterval (IPluginTimeIntervalJoin).
		/// </summary>
		internal CPluginJoin NewPluginTimeIntervalJoin()
		{
			CPlugin[] rgPlugins = g.PluginCache().PluginsForInterface("IPluginTimeIntervalJoin");
			CPluginJoinSchema[] rgSchemas = new CPluginJoinSchema[rgPlugins.Length];
			for (int i = 0; i < rgPlugins.Length; i++)
			{
				CPlugin plugin = rgPlugins[i];
				IPluginTimeIntervalJoin instance = (IPluginTimeIntervalJoin)plugin.Instance;
				try
				{
					rgSchemas[i] = new CPluginJoinSchema(plugin, "TimeInterval", g.PluginCache().JoinTablesForPlugin(plugin, "TimeInterval", () => instance.TimeIntervalJoinTables()));
				}
				catch (System.Exception e)
				{
					UI.PluginErrors.Add(e, plugin);
				}
			}
			return new CPluginJoin("TimeInterval", rgSchemas);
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

		// -------------------------------------------------------------
		// Loading
		// -------------------------------------------------------------
		internal void FillQuery(CSelectQuery query)
		{
			foreach (string s in new string[] { "ixInterval", "ixPerson", "ixBug", "dtStart", "dtEnd", "fDeleted" })
			{
				query.AddSelect("TimeInterval." + s + " AS " + s);
			}
			pluginJoin.FillQuery(query);
		}

		internal bool Load(int ixInterval)
		{
			CSelectQuery query = new CSelectQuery("TimeInterval");
			RecordSet rs = null;
			query.IgnorePermissions = true;
			FillQuery(query);
			query.AddWhere("TimeInterval.ixInterval = @ixInterval");
			query.SetParamInt("ixInterval", ixInterval);
			try
			{
				rs = query.GetCommand().Execute();
				return Load(rs);
			}
			finally
			{
				g.CloseRS(ref rs);
			}
		}

		internal bool Load(RecordSet rs)
		{
			fLoaded = false;
			if (rs == null || rs.EOF)
			{
				return false;
			}
			ixInterval = g.NullToZero(rs["ixInterval"]);
			ixPerson = g.NullToZero(rs["ixPerson"]);
			ixBug = g.NullToZero(rs["ixBug"]);
			dtStart = g.NullToInvalidDate(rs["dtStart"]);
			dtEnd = g.NullToInvalidDate(rs["dtEnd"]);
			fDeleted = 0 != g.NullToZero(rs["fDeleted"]);
			dictQueryFields = new WasabiDictionary<object>();
			foreach (Field fld in rs.Fields)
			{
				dictQueryFields[Strings.LCase(fld.Name)] = fld.ValueOrNull;
			}
			fLoaded = true;
			return true;
		}

		/// <summary>
		/// Fills the interval from one timesheet row sent by the page: ixInterval, ixBug, start,
		/// end (blank while running) and whether to delete it. A row the page sends is one the user
		/// changed.
		/// </summary>
		internal void FromRg(string[] rgs)
		{
			int ix;
			ixInterval = int.TryParse(rgs[0], out ix) ? ix : -1;
			if (ixInterval > 0)
			{
				Load(ixInterval);
			}
			ixPerson = g.GetPersonID();
			ixBug = Conversion.CLng(rgs[1]);
			dtStart = Conversion.CDate(rgs[2]);
			dtEnd = Strings.Len(Strings.Trim(rgs[3])) == 0 ? Information.vbInvalidDate : Conversion.CDate(rgs[3]);
			fToDelete = rgs[4] == "1" || Strings.LCase(rgs[4]) == "true";
			fToChange = true;
		}

		// -------------------------------------------------------------
		// Overlaps
		// -------------------------------------------------------------
		internal bool Ends()
		{
			return dtEnd != Information.vbInvalidDate;
		}

		private System.DateTime EndOrNow()
		{
			return Ends() ? dtEnd : Dates.UTCNow();
		}

		/// <summary>
		/// Whether two intervals of the same person, neither being deleted, overlap.
		/// </summary>
		internal bool Conflicts(CTimeInterval other)
		{
			return other != null && !fToDelete && !other.fToDelete && !fDeleted && !other.fDeleted && ixPerson == other.ixPerson && dtStart < other.EndOrNow() && other.dtStart < EndOrNow();
		}

		/// <summary>
		/// Settles an overlap in favour of the interval the user changed (this one when both or
		/// neither were): the other is cut back to end where this starts, or made to start where
		/// this ends, or dropped when this covers it. When this lies inside the other, the other
		/// is cut at this start and its rest after this end is returned as a new interval (else
		/// null).
		/// </summary>
		internal CTimeInterval ResolveConflict(CTimeInterval other)
		{
			CTimeInterval keep = this, cut = other, rest = null;
			if (other.fToChange && !fToChange)
			{
				keep = other;
				cut = this;
			}
			if (keep.dtStart <= cut.dtStart && (!keep.Ends() || (cut.Ends() && keep.dtEnd >= cut.dtEnd)))
			{
				cut.fToDelete = true;
			}
			else if (keep.dtStart <= cut.dtStart)
			{
				cut.dtStart = keep.dtEnd;
			}
			else
			{
				if (keep.Ends() && (!cut.Ends() || cut.dtEnd > keep.dtEnd))
				{
					rest = new CTimeInterval();
					rest.ixPerson = cut.ixPerson;
					rest.ixBug = cut.ixBug;
					rest.dtStart = keep.dtEnd;
					rest.dtEnd = cut.dtEnd;
					rest.fToChange = true;
				}
				cut.dtEnd = keep.dtStart;
			}
			cut.fToChange = true;
			return rest;
		}

		// -------------------------------------------------------------
		// Saving
		// -------------------------------------------------------------

		/// <summary>
		/// A new interval for ixPerson on case ixBug (a number as text or an int). False when it
		/// ends before it starts.
		/// </summary>
		internal bool Create(int ixPerson, object ixBug, System.DateTime dtStart, System.DateTime dtEnd)
		{
			this.ixInterval = -1;
			this.ixPerson = ixPerson;
			this.ixBug = Conversion.CLng(ixBug);
			this.dtStart = dtStart;
			this.dtEnd = dtEnd;
			return Commit();
		}

		/// <summary>
		/// Inserts the interval when ixInterval is below 1, else updates it; false when it ends
		/// before it starts. Saving changes the case's elapsed time (Bug.hrsElapsed: its intervals
		/// plus hrsElapsedExtra).
		/// </summary>
		[ProxyRequireWrite, ProxyForceReload]
		public bool Commit()
		{
			CInsertQuery insert;
			CUpdateQuery update;
			if (Ends() && dtEnd < dtStart)
			{
				return false;
			}
			if (ixInterval < 1)
			{
				insert = new CInsertQuery("TimeInterval");
				insert.InsertInt("ixPerson", ixPerson);
				insert.InsertInt("ixBug", ixBug);
				insert.InsertValue("dtStart", "@dtStart");
				insert.InsertValue("dtEnd", "@dtEnd");
				insert.SetParamDate("dtStart", dtStart);
				insert.SetParamDate("dtEnd", dtEnd);
				insert.InsertInt("fDeleted", fDeleted ? 1 : 0);
				ixInterval = insert.Execute();
			}
			else
			{
				update = new CUpdateQuery("TimeInterval");
				update.UpdateInt("ixPerson", ixPerson);
				update.UpdateInt("ixBug", ixBug);
				update.UpdateValue("dtStart", "@dtStart");
				update.UpdateValue("dtEnd", "@dtEnd");
				update.SetParamDate("dtStart", dtStart);
				update.SetParamDate("dtEnd", dtEnd);
				update.UpdateInt("fDeleted", fDeleted ? 1 : 0);
				update.AddWhere("ixInterval = @ixInterval");
				update.SetParamInt("ixInterval", ixInterval);
				update.Execute();
			}
			pluginJoin.Commit(ixInterval);
			UpdateBugElapsed(ixBug);
			fLoaded = true;
			return true;
		}

		/// <summary>
		/// Person ixPerson now works on case ixBug (none when 0): the intervals left open end now,
		/// and a new one starts on the case.
		/// </summary>
		internal static void WorkOn(int ixPerson, int ixBug)
		{
			System.Collections.Generic.List<CTimeInterval> list = new System.Collections.Generic.List<CTimeInterval>();
			System.DateTime dtNow = Dates.UTCNow();
			RecordSet rs = null;
			CTimeInterval interval;
			CCmd cmd = g.GetCmd("SELECT * FROM TimeInterval WHERE ixPerson = ? AND dtEnd IS NULL AND fDeleted = 0", "I");
			cmd.SetParam(1, ixPerson);
			try
			{
				for (rs = cmd.Execute(); !rs.EOF; rs.MoveNext())
				{
					interval = new CTimeInterval();
					interval.Load(rs);
					list.Add(interval);
				}
			}
			finally
			{
				g.CloseRS(ref rs);
			}
			foreach (CTimeInterval open in list)
			{
				open.dtEnd = dtNow < open.dtStart ? open.dtStart : dtNow;
				open.Commit();
			}
			if (ixBug > 0)
			{
				new CTimeInterval().Create(ixPerson, ixBug, dtNow, Information.vbInvalidDate);
			}
		}

		/// <summary>
		/// Sets Bug.hrsElapsed of case ixBug to the hours of its ended, undeleted intervals plus
		/// its hrsElapsedExtra.
		/// </summary>
		internal static void UpdateBugElapsed(int ixBug)
		{
			RecordSet rs = null;
			double hrs = 0;
			CCmd cmd = g.GetCmd("SELECT dtStart, dtEnd FROM TimeInterval WHERE ixBug = ? AND fDeleted = 0 AND dtEnd IS NOT NULL", "I");
			if (ixBug < 1)
			{
				return;
			}
			cmd.SetParam(1, ixBug);
			try
			{
				rs = cmd.Execute();
				while (!rs.EOF)
				{
					hrs += (g.NullToInvalidDate(rs["dtEnd"]) - g.NullToInvalidDate(rs["dtStart"])).TotalHours;
					rs.MoveNext();
				}
			}
			finally
			{
				g.CloseRS(ref rs);
			}
			cmd = g.GetCmd("UPDATE Bug SET hrsElapsed = hrsElapsedExtra + ? WHERE ixBug = ?", "FI");
			cmd.SetParam(1, hrs);
			cmd.SetParam(2, ixBug);
			cmd.ExecuteNonQuery();
		}

		[ProxyRequireWrite, ProxyForceReload]
		public bool Delete()
		{
			fDeleted = true;
			return Commit();
		}

		[ProxyRequireWrite, ProxyForceReload]
		public bool Undelete()
		{
			fDeleted = false;
			return Commit();
		}

		// -------------------------------------------------------------
		// Permissions: a person's own intervals; admins all.
		// -------------------------------------------------------------
		[ProxyRequireCanSee("ixPerson")]
		public bool IsReadableByPerson(int ixPerson)
		{
			return ixPerson == this.ixPerson || this.ixInterval < 1 || g.IsAdmin(ixPerson);
		}

		[ProxyRequireCanSee("ixPerson")]
		public bool IsWritableByPerson(int ixPerson)
		{
			return IsReadableByPerson(ixPerson);
		}

		// -------------------------------------------------------------
		// Output
		// -------------------------------------------------------------

		/// <summary>
		/// Writes the interval as a script object literal for the timesheet page.
		/// </summary>
		[Picture]
		internal void Serialize()
		{
			g.Response.Write("{TypeName:'ObdaLor.DrataRa.CTimeInterval'");
			g.Response.Write(",ixInterval:" + g.EscapeForSerialization(ixInterval));
			g.Response.Write(",ixBug:" + g.EscapeForSerialization(ixBug));
			g.Response.Write(",dtStart:" + g.EscapeForSerialization(dtStart));
			g.Response.Write(",dtEnd:" + g.EscapeForSerialization(dtEnd));
			g.Response.Write(",fToDelete:" + g.EscapeForSerialization(fToDelete));
			g.Response.Write("}");
		}

		// -------------------------------------------------------------
		// Proxies
		// -------------------------------------------------------------
		internal Plugins.Entity.CTimeInterval GetProxy()
		{
			return WrapWithProxy(this);
		}

		internal static Plugins.Entity.CTimeInterval WrapWithProxy(CTimeInterval interval)
		{
			int ixMe = g.GetPersonID();
			return interval == null ? null : new Plugins.Entity.CTimeInterval(interval, interval.IsReadableByPerson(ixMe), interval.IsWritableByPerson(ixMe), null);
		}
	}
}
