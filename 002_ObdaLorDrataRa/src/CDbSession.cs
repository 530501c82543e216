using System;
using System.Collections.Generic;
using System.Web;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The browser session kept in the database: a DbSession row found through the session cookie
	/// holds DbSessionData rows, one per key (see CDbSessionData). A request without a known
	/// cookie starts a new session, whose cookie is sent with the response (SendCookie). A
	/// temporary session (UseTempSession, for requests from scripts) is kept in memory only.
	/// Sessions not used for a day are deleted by the daily task.
	/// </summary>
	internal class CDbSession : ObdaLor.Licensing.ISession
	{
		private const string sCookieName = "sDbSessionId";
		private const int cHoursToExpire = 24;

		internal int ixDbSession;
		private string sSessionId;
		private bool fTemp;
		private bool fNew;
		private readonly Dictionary<string, CDbSessionData> dictData = new Dictionary<string, CDbSessionData>(StringComparer.OrdinalIgnoreCase);

		/// <summary>The session of the current request, opened or started on first use.</summary>
		internal static CDbSession Current
		{
			get
			{
				__Global g = __Global.__Current;
				if (g.g_Session == null)
				{
					g.g_Session = Open(g.GetRequestCookie(sCookieName));
					if (g.g_Session.IsNewSession)
					{
						g.g_Session.SendCookie();
					}
				}
				return g.g_Session;
			}
		}

		/// <summary>The current request uses a session that lives in memory only.</summary>
		internal static void UseTempSession()
		{
			CDbSession session = new CDbSession();
			session.fTemp = true;
			__Global.__Current.g_Session = session;
		}

		private static CDbSession Open(string sSessionId)
		{
			CDbSession session = new CDbSession();
			CCmd cmd;
			CSelectQuery query;
			if (!string.IsNullOrEmpty(sSessionId))
			{
				cmd = __Global.__Current.GetCmd("SELECT ixDbSession FROM DbSession WHERE sSessionId = ?", "S");
				cmd.SetParam(1, sSessionId);
				session.ixDbSession = cmd.ExecuteScalarInt32(0);
			}
			if (session.ixDbSession > 0)
			{
				session.sSessionId = sSessionId;
				cmd = __Global.__Current.GetCmd("UPDATE DbSession SET dtLastAccess = ? WHERE ixDbSession = ?", "DI");
				cmd.SetParam(1, Dates.UTCNow());
				cmd.SetParam(2, session.ixDbSession);
				cmd.ExecuteNonQuery(CacheClear.None);
				query = new CDbSessionData().GetSelectQuery();
				query.AddWhere("ixDbSession = @ixDbSession");
				query.SetParamInt("ixDbSession", session.ixDbSession);
				foreach (CDbSessionData data in CDbSessionData.ListArray(query))
				{
					session.dictData[data.sKey] = data;
				}
			}
			else
			{
				session.sSessionId = __Global.__Current.GetUniqueID(32);
				session.fNew = true;
			}
			return session;
		}

		/// <summary>The session started with this request; its cookie still has to be sent.</summary>
		internal bool IsNewSession
		{
			get { return fNew && !fTemp; }
		}

		internal void SendCookie()
		{
			HttpCookie cookie = new HttpCookie(sCookieName, sSessionId);
			cookie.HttpOnly = true;
			__Global.__Current.Response.Cookies.Set(cookie);
		}

		internal ICollection<string> Keys
		{
			get { return dictData.Keys; }
		}

		/// <summary>The value stored under sKey, null when there is none; setting saves it.</summary>
		public object this[string sKey]
		{
			get
			{
				CDbSessionData data;
				return dictData.TryGetValue(sKey, out data) ? data.Value : null;
			}
			set
			{
				CDbSessionData data;
				if (!dictData.TryGetValue(sKey, out data))
				{
					data = new CDbSessionData(sKey);
					dictData[sKey] = data;
				}
				data.Value = value;
				if (!fTemp)
				{
					EnsureRow();
					data.ixDbSession = ixDbSession;
					data.Commit(CacheClear.None);
				}
			}
		}

		/// <summary>The DbSession row of a new session is added with its first value.</summary>
		private void EnsureRow()
		{
			CInsertQuery insert;
			if (ixDbSession > 0)
			{
				return;
			}
			insert = new CInsertQuery("DbSession");
			insert.InsertString("sSessionId", sSessionId);
			insert.InsertDate("dtLastAccess", Dates.UTCNow());
			ixDbSession = insert.Execute();
		}

		/// <summary>Deletes the sessions (and their data) not used for a day.</summary>
		internal static void DeleteExpired()
		{
			CCmd cmd;
			System.DateTime dtCutoff = Dates.UTCNow().AddHours(-cHoursToExpire);
			cmd = __Global.__Current.GetCmd("DELETE FROM DbSessionData WHERE ixDbSession IN (SELECT ixDbSession FROM DbSession WHERE dtLastAccess < ?)", "D");
			cmd.SetParam(1, dtCutoff);
			cmd.ExecuteNonQuery(CacheClear.None);
			cmd = __Global.__Current.GetCmd("DELETE FROM DbSession WHERE dtLastAccess < ?", "D");
			cmd.SetParam(1, dtCutoff);
			cmd.ExecuteNonQuery(CacheClear.None);
		}
	}
}
