/*
 * Holds one Notification row in memory and writes, finds and deletes such rows, telling registered
 * notification plugins after each add and delete. The add methods look for an existing row by URL
 * or short description and return -1 to skip. Otherwise they insert through
 * AddNotificationNoCheck, which also fills this object's properties before plugins see it. Delete
 * helpers load each row into a fresh instance and call its Delete, so plugins get the loaded
 * values. EnsureSiteLanguage and RestoreLanguage share two saved fields and must be called in that
 * order.
 */
using System;
using System.Runtime.InteropServices;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.UI;

namespace ObdaLor.DrataRa
{
	internal class CNotification : ObdaLor.DrataRa.CMarshalByRefObject
	{
		[ConvertToProperty()]
		private int m_ixNotification;
		public int ixNotification { set { m_ixNotification = value; } get { return m_ixNotification; } }

		[ConvertToProperty()]
		private string m_sShortDesc;
		public string sShortDesc { set { m_sShortDesc = value; } get { return m_sShortDesc; } }

		[ConvertToProperty()]
		private string m_sLongDesc;
		public string sLongDesc { set { m_sLongDesc = value; } get { return m_sLongDesc; } }

		[ConvertToProperty()]
		private string m_sURL;
		public string sURL { set { m_sURL = value; } get { return m_sURL; } }

		[ConvertToProperty()]
		private bool m_fLongDescHtml;
		public bool fLongDescHtml { set { m_fLongDescHtml = value; } get { return m_fLongDescHtml; } }

		/// <summary>
		/// Non-HTML text is passed through UnicodeClean; HTML text is returned as stored.
		/// </summary>
		internal string sLongDescHtml
		{
			get
			{
				string functionReturnValue = null;

				if (fLongDescHtml)
				{
					functionReturnValue = m_sLongDesc;
				}
				else
				{
					functionReturnValue = __Global.__Current.UnicodeClean(m_sLongDesc);
				}

				return functionReturnValue;
			}
		}

		public CNotification() : base()
		{
			// Null here makes RestoreLanguage do nothing if EnsureSiteLanguage was never called.
			sLanguage = null;
		}

		/// <summary>
		/// Reads the current row without moving the cursor and returns false for a null or
		/// exhausted recordset. Null columns become 0 or empty strings, and any nonzero
		/// fLongDescHtml means true.
		/// </summary>
		internal bool LoadFromRS(RecordSet rs)
		{
			bool functionReturnValue = false;
			if (rs == null || rs.EOF)
			{
				functionReturnValue = false;
			}
			else
			{
				ixNotification = __Global.__Current.NullToZero(rs["ixNotification"]);
				sURL = __Global.__Current.NullToBlank(rs["sURL"]);
				fLongDescHtml = !(0 == __Global.__Current.NullToZero(rs["fLongDescHtml"]));
				sShortDesc = __Global.__Current.NullToBlank(rs["sShortDesc"]);
				sLongDesc = __Global.__Current.NullToBlank(rs["sLongDesc"]);
				functionReturnValue = true;
			}
			return functionReturnValue;
		}

		/// <summary>
		/// A supplied recordset wins over the id; with neither, the result is false. Only a
		/// recordset opened here is closed in the finally block, so a caller's recordset stays
		/// open.
		/// </summary>
		internal bool Load([Optional()] int? ixLoadNotification, [Optional()] RecordSet rs)
		{
			Error error = new Error();
			CCmd cmd = null;
			RecordSet tmpRS = null;
			bool opened_rs = false;
			bool functionReturnValue = false;
			try
			{
				if (null == rs)
				{
					rs = tmpRS;
				}

				functionReturnValue = false;
				if (rs != null)
				{
					functionReturnValue = LoadFromRS(rs);
					return functionReturnValue;
				}

				if (!ixLoadNotification.HasValue || !Information.IsNumeric(ixLoadNotification.Value))
				{
					return functionReturnValue;
				}

				cmd = __Global.__Current.GetCmd("SELECT * FROM Notification WHERE ixNotification = ?", "I");
				cmd.SetParam(1, ixLoadNotification.Value);
				tmpRS = cmd.Execute();
				opened_rs = true;
				functionReturnValue = LoadFromRS(tmpRS);
			}
			finally
			{
				if (opened_rs)
				{
					__Global.__Current.CloseRS(ref tmpRS);
				}
			}

			return functionReturnValue;
		}

		string sLanguage;
		string sLocale;
		/// <summary>
		/// Saves the current language and locale, then loads the site language. If neither changed,
		/// the saved values are cleared, so RestoreLanguage reloads only when the switch actually
		/// changed something.
		/// </summary>
		internal void EnsureSiteLanguage()
		{
			sLanguage = __Global.__Current.FB_LANGUAGE;
			sLocale = Strings.GetLocale();
			__Global.__Current.LoadSiteLanguage();
			if (sLanguage == __Global.__Current.FB_LANGUAGE && sLocale == Strings.GetLocale())
			{
				sLanguage = null;
				sLocale = null;
			}
		}

		internal void RestoreLanguage()
		{
			if (!object.ReferenceEquals(sLanguage, null))
			{
				__Global.__Current.LoadLanguageExplicit(sLanguage, sLocale);
			}
		}

		/// <summary>
		/// With an empty URL this falls back to the short-description check in AddNotification.
		/// Otherwise an existing row with a matching sURL makes it return -1 and insert nothing.
		/// Example: adding the same non-empty URL twice gives a new id, then -1.
		/// </summary>
		internal int AddNotificationUniqueURL(string sShort, string sLong, string sURL, [Optional()]
		bool? fHtml)
		{
			CCmd cmd = null;
			int AddNotificationUniqueURLRet = 0;
			if (!fHtml.HasValue)
			{
				fHtml = false;
			}
			if (Strings.Len(sURL) == 0)
			{
				AddNotificationUniqueURLRet = AddNotification(sShort, sLong, sURL, fHtml);
			}
			else
			{
				AddNotificationUniqueURLRet = -1;
				// The URL is passed through EncodeForLike with no % added around it.
				cmd = __Global.__Current.GetCmd("SELECT COUNT(*) FROM Notification WHERE sURL LIKE ?", "S");
				cmd.SetParam(1, __Global.__Current.EncodeForLike(sURL));
				if (Conversion.CLng(cmd.ExecuteScalarInt32(0)) == 0)
				{
					AddNotificationUniqueURLRet = AddNotificationNoCheck(sShort, sLong, sURL, fHtml);
				}
			}
			return AddNotificationUniqueURLRet;
		}

		internal int AddNotification(string sShort, string sLong, string sURL, [Optional()]
		bool? fHtml)
		{
			CCmd cmd = null;
			int AddNotificationRet = 0;
			if (!fHtml.HasValue)
			{
				fHtml = false;
			}
			// -1 is returned when a notification with this short description already exists.
			AddNotificationRet = -1;
			cmd = __Global.__Current.GetCmd("SELECT COUNT(*) FROM Notification WHERE sShortDesc LIKE ?", "S");
			cmd.SetParam(1, __Global.__Current.EncodeForLike(sShort));
			if (Conversion.CLng(cmd.ExecuteScalarInt32(0)) == 0)
			{
				AddNotificationRet = AddNotificationNoCheck(sShort, sLong, sURL, fHtml);
			}
			return AddNotificationRet;
		}

		internal int AddNotificationNoCheck(string sShort, string sLong, string sURL, [Optional()]
		bool? fHtml)
		{
			CCmd cmd = null;
			RecordSet rs = null;
			int AddNotificationNoCheckRet = 0;
			if (!fHtml.HasValue)
			{
				fHtml = false;
			}
			// Opens an updatable recordset used only to append the new row.
			cmd = __Global.__Current.GetCmd("SELECT * FROM Notification WHERE ixNotification = 0", "");
			rs = cmd.ExecuteKeyset();
			rs.AddNew();
			rs["sShortDesc"].Value = sShort;
			// The long description is stored prefixed by the current time and ": ".
			rs["sLongDesc"].Value = __Global.__Current.STZsDateTimeWithTZIDFromUTC(Dates.UTCNow()) + ": " + sLong;
			// The URL is cut to 255 characters, and the same cut value is kept on this object.
			rs["sURL"].Value = Strings.Left(sURL, 255);
			rs["fLongDescHtml"].Value = __Global.__Current.IntFromBool(fHtml.Value);
			__Global.__Current.UpdateRS(rs);
			// The new id is read back after the update and is also set as ixNotification before
			// plugins are told.
			AddNotificationNoCheckRet = __Global.__Current.GetJustInsertedIx(rs, "ixNotification");
			__Global.__Current.CloseRS(ref rs);
			ixNotification = AddNotificationNoCheckRet;
			this.sURL = Strings.Left(sURL, 255);
			sShortDesc = sShort;
			sLongDesc = __Global.__Current.STZsDateTimeWithTZIDFromUTC(Dates.UTCNow()) + ": " + sLong;
			fLongDescHtml = fHtml.Value;
			// Runs after the properties are filled so plugins see the inserted values.
			PluginAddAfter();
			return AddNotificationNoCheckRet;
		}

		internal void Delete()
		{
			CCmd cmd = null;
			cmd = __Global.__Current.GetCmd("DELETE FROM Notification WHERE ixNotification = ?", "I");
			cmd.SetParam(1, ixNotification);
			cmd.ExecuteNonQuery();
			PluginRemoveAfter();
		}

		/// <summary>
		/// Loads the row first so the instance Delete notifies plugins with its stored values; an
		/// unknown id does nothing.
		/// </summary>
		internal void Delete(int ixNotification)
		{
			CCmd cmd = null;
			RecordSet rs = null;
			CNotification crit = null;
			cmd = __Global.__Current.GetCmd("SELECT * FROM Notification WHERE ixNotification = ?", "I");
			cmd.SetParam(1, ixNotification);
			rs = cmd.Execute();
			if (!rs.EOF)
			{
				crit = new CNotification();
				if (crit.LoadFromRS(rs))
				{
					crit.Delete();
				}
			}
			__Global.__Current.CloseRS(ref rs);
		}

		internal void PluginAddAfter()
		{
			global::ObdaLor.DrataRa.CPlugin[] plugins = __Global.__Current.PluginCache().PluginsForInterface("IPluginNotification");
			global::ObdaLor.DrataRa.CPlugin plugin;
			global::ObdaLor.DrataRa.Plugins.Interfaces.IPluginNotification pluginNotification;
			// Each plugin call sits in its own try, so a throwing plugin is recorded in
			// PluginErrors and the rest still run.
			foreach (CPlugin currentPlugin in plugins)
			{
				plugin = currentPlugin;
				pluginNotification = (global::ObdaLor.DrataRa.Plugins.Interfaces.IPluginNotification)(plugin.Instance);
				try
				{
					pluginNotification.NotificationAddAfter(WrapWithProxy(this));
				}
				catch (System.Exception ex)
				{
					PluginErrors.Add(ex, plugin);
				}
			}
		}

		internal void PluginRemoveAfter()
		{
			global::ObdaLor.DrataRa.CPlugin[] plugins = __Global.__Current.PluginCache().PluginsForInterface("IPluginNotification");
			global::ObdaLor.DrataRa.CPlugin plugin;
			global::ObdaLor.DrataRa.Plugins.Interfaces.IPluginNotification pluginNotification;
			foreach (CPlugin currentPlugin in plugins)
			{
				plugin = currentPlugin;
				pluginNotification = (global::ObdaLor.DrataRa.Plugins.Interfaces.IPluginNotification)(plugin.Instance);
				try
				{
					pluginNotification.NotificationRemoveAfter(WrapWithProxy(this));
				}
				catch (System.Exception ex)
				{
					PluginErrors.Add(ex, plugin);
				}
			}
		}

		/// <summary>
		/// Deletes every row whose short description matches s under LIKE, one instance at a time
		/// so plugins hear of each.
		/// </summary>
		internal void DeleteMatchingSShortDesc(string s)
		{
			CCmd cmd = null;
			RecordSet rs = null;
			CNotification notification = null;
			cmd = __Global.__Current.GetCmd("SELECT * FROM Notification WHERE sShortDesc LIKE ?", "S");
			cmd.SetParam(1, __Global.__Current.EncodeForLike(s));
			rs = cmd.Execute();
			while (!rs.EOF)
			{
				notification = new CNotification();
				if (notification.LoadFromRS(rs))
				{
					notification.Delete();
				}
				rs.MoveNext();
			}
			__Global.__Current.CloseRS(ref rs);
		}


		internal bool HeartbeatErrorOccurred()
		{
			CCmd cmd = null;
			bool HeartbeatErrorOccurredRet = false;
			HeartbeatErrorOccurredRet = false;
			// True when at least one notification has the heartbeat-died short description.
			cmd = __Global.__Current.GetCmd("SELECT COUNT(ixNotification) FROM Notification WHERE sShortDesc LIKE ?", "S");
			cmd.SetParam(1, __Global.__Current.EncodeForLike(__Global.__Current.FB_HEARTBEAT_DIED));
			if (Conversion.CLng(cmd.ExecuteScalarInt32(0)) > 0)
			{
				HeartbeatErrorOccurredRet = true;
			}
			return HeartbeatErrorOccurredRet;
		}

		internal void DeleteHeartbeatErrors()
		{
			CCmd cmd = null;
			RecordSet rs = null;
			CNotification notification = null;
			cmd = __Global.__Current.GetCmd("SELECT * FROM Notification WHERE sShortDesc LIKE ?", "S");
			cmd.SetParam(1, __Global.__Current.EncodeForLike(__Global.__Current.FB_HEARTBEAT_DIED));
			rs = cmd.Execute();
			while (!rs.EOF)
			{
				notification = new CNotification();
				if (notification.LoadFromRS(rs))
				{
					notification.Delete();
				}
				rs.MoveNext();
			}
			__Global.__Current.CloseRS(ref rs);
		}

		/// <summary>
		/// Wraps sDesc in % so any long description containing it matches. Returns the first
		/// matching id, or -1 when none matches.
		/// </summary>
		internal int MatchingError(string sDesc)
		{
			CCmd cmd = null;
			RecordSet rs = null;
			int MatchingErrorRet = 0;
			MatchingErrorRet = -1;
			cmd = __Global.__Current.GetCmd("SELECT ixNotification FROM Notification WHERE sLongDesc LIKE ?", "S");
			cmd.SetParam(1, "%" + __Global.__Current.EncodeForLike(sDesc) + "%");
			rs = cmd.Execute();
			if (!rs.EOF)
			{
				MatchingErrorRet = (int)rs["ixNotification"].Value;
			}
			__Global.__Current.CloseRS(ref rs);
			return MatchingErrorRet;
		}


		#region "Plugin Support"
		internal ObdaLor.DrataRa.Plugins.Entity.CNotification GetProxy()
		{
			return WrapWithProxy(this);
		}

		/// <summary>
		/// Only admins get a readable proxy.
		/// </summary>
		internal bool IsReadable()
		{
			return __Global.__Current.IsAdmin();
		}

		/// <summary>
		/// Adds the five columns that LoadFromRS reads.
		/// </summary>
		internal void FillQuery(CSelectQuery query)
		{
			query.AddSelect("ixNotification");
			query.AddSelect("sShortDesc");
			query.AddSelect("sLongDesc");
			query.AddSelect("sURL");
			query.AddSelect("fLongDescHtml");
		}

		/// <summary>
		/// App plugins get "name - description"; other plugins get the FB_PLUGIN_ERROR text with
		/// the name swapped in, then " - " and the description.
		/// </summary>
		internal static string ShortDescriptionForPlugin(string sDescription, CPlugin plugin)
		{
			string ShortDescriptionForPluginRet = null;
			if (__Global.__Current.Apps().IsAnyAppPlugin(plugin))
			{
				ShortDescriptionForPluginRet = plugin.Attributes.sName + " - " + sDescription;
			}
			else
			{
				ShortDescriptionForPluginRet = __Global.__Current.Swap1(__Global.__Current.FB_PLUGIN_ERROR, plugin.Attributes.sName) + " - " + sDescription;
			}
			return ShortDescriptionForPluginRet;
		}

		internal static ObdaLor.DrataRa.Plugins.Entity.CNotification WrapWithProxy(CNotification entity)
		{
			// Readability is fixed from IsReadable when the proxy is created.
			return new ObdaLor.DrataRa.Plugins.Entity.CNotification(entity, entity.IsReadable(), null);
		}
		#endregion

	}
}
