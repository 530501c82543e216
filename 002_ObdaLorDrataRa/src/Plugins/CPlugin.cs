using System;
using System.Collections;
using System.IO;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Plugins.Attributes;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// One row of the Plugin table, plus what the loader learnt from the plugin's assembly
	/// (sAssemblyName, sType, the interfaces, the assembly attributes, sErrLoad).
	/// </summary>
	internal class CPlugin
	{
		internal int ixPlugin;
		internal bool fDeleted;
		internal string sPluginId;
		internal int ixSchemaVersion;
		internal bool fEnabled;
		internal string sFilename;
		internal byte[] rgbFile;
		internal System.DateTime dtUpload;
		internal string sVersionLatest;
		internal bool fBlacklisted;

		// filled by the loader
		internal string sAssemblyName;
		internal string sType;
		internal string[] rgsInterface;
		internal string sDirectory;
		internal bool fRunInDrataRaAppDomain;
		internal string sErrLoad;
		internal CPluginAttributes Attributes;
		internal CPluginCache cache;

		internal CPlugin()
		{
			ixPlugin = -1;
			sPluginId = "";
			sFilename = "";
			dtUpload = new System.DateTime(2000, 1, 1, 12, 0, 0);
			rgsInterface = new string[0];
		}

		internal void FillQuery(CSelectQuery query)
		{
			if (query.BaseTable != "Plugin") {
				throw new ArgumentException("Base table of query must be \"Plugin\"");
			}
			// rgbFile is left out; the loader reads it with LoadFile when it needs it.
			query.AddSelect("Plugin.ixPlugin AS ixPlugin");
			query.AddSelect("Plugin.fDeleted AS fDeleted");
			query.AddSelect("Plugin.sPluginId AS sPluginId");
			query.AddSelect("Plugin.ixSchemaVersion AS ixSchemaVersion");
			query.AddSelect("Plugin.fEnabled AS fEnabled");
			query.AddSelect("Plugin.sFilename AS sFilename");
			query.AddSelect("Plugin.dtUpload AS dtUpload");
			query.AddSelect("Plugin.sVersionLatest AS sVersionLatest");
			query.AddSelect("Plugin.fBlacklisted AS fBlacklisted");
		}

		internal bool Load(RecordSet rs)
		{
			if (null == rs || rs.EOF) return false;
			ixPlugin = Conversion.CLng(rs["ixPlugin"].Value);
			fDeleted = 0 != __Global.__Current.NullToZero(rs["fDeleted"]);
			sPluginId = __Global.__Current.NullToBlank(rs["sPluginId"]);
			ixSchemaVersion = __Global.__Current.NullToZero(rs["ixSchemaVersion"]);
			fEnabled = 0 != __Global.__Current.NullToZero(rs["fEnabled"]);
			sFilename = __Global.__Current.NullToBlank(rs["sFilename"]);
			dtUpload = __Global.__Current.NullToInvalidDate(rs["dtUpload"]);
			sVersionLatest = __Global.__Current.NullToBlank(rs["sVersionLatest"]);
			fBlacklisted = 0 != __Global.__Current.NullToZero(rs["fBlacklisted"]);
			return true;
		}

		/// <summary>
		/// Reads the uploaded .dll or .zip of this plugin into rgbFile.
		/// </summary>
		internal void LoadFile()
		{
			CCmd cmd = null;
			RecordSet rs = null;
			cmd = __Global.__Current.GetCmd("SELECT rgbFile FROM Plugin WHERE ixPlugin = ?", "I");
			cmd.SetParam(1, ixPlugin);
			rs = cmd.Execute();
			rgbFile = rs.EOF || rs["rgbFile"].Value is DBNull ? null : (byte[])rs["rgbFile"].Value;
			__Global.__Current.CloseRS(ref rs);
		}

		/// <summary>
		/// Inserts the row when ixPlugin is -1, else updates it. rgbFile is written only when set.
		/// </summary>
		internal bool Commit()
		{
			CCmd cmd = null;
			RecordSet rs = null;
			bool fNew = false;
			fNew = ixPlugin == -1;
			cmd = __Global.__Current.GetCmd("SELECT * FROM Plugin WHERE ixPlugin = ?", "I");
			cmd.SetParam(1, ixPlugin);
			rs = cmd.ExecuteKeyset();
			if (fNew) {
				rs.AddNew();
			} else if (rs.EOF) {
				__Global.__Current.CloseRS(ref rs);
				throw new ArgumentOutOfRangeException(String.Format("ixPlugin={0} does not exist.", ixPlugin));
			}
			rs["fDeleted"].Value = __Global.__Current.nIif(fDeleted, 1, 0);
			rs["sPluginId"].Value = sPluginId;
			rs["ixSchemaVersion"].Value = ixSchemaVersion;
			rs["fEnabled"].Value = __Global.__Current.nIif(fEnabled, 1, 0);
			rs["sFilename"].Value = sFilename;
			rs["dtUpload"].Value = dtUpload;
			rs["sVersionLatest"].Value = sVersionLatest;
			rs["fBlacklisted"].Value = __Global.__Current.nIif(fBlacklisted, 1, 0);
			if (rgbFile != null) rs["rgbFile"].Value = rgbFile;
			__Global.__Current.UpdateRS(rs);
			if (fNew) ixPlugin = __Global.__Current.GetJustInsertedIx(rs, "ixPlugin");
			__Global.__Current.CloseRS(ref rs);
			return true;
		}

		/// <summary>
		/// Marks the plugin deleted; CPluginQuery leaves deleted rows out, so the next cache drops it.
		/// </summary>
		internal bool Delete()
		{
			fDeleted = true;
			return Commit();
		}

		/// <summary>
		/// The running plugin object, or null when the plugin is disabled or did not load.
		/// </summary>
		internal ObdaLor.DrataRa.Plugins.Plugin Instance
		{
			get
			{
				if (!fEnabled || null == sType || null == cache) return null;
				return cache.GetInstance(ixPlugin, sType);
			}
		}

		internal bool Works()
		{
			return null != sType && __Global.__Current.IsNothingOrEmpty(sErrLoad);
		}

		/// <summary>
		/// Whether the plugin serves interface sInterfaceName: a disabled plugin serves none (its
		/// Instance is null).
		/// </summary>
		internal bool HasInterface(string sInterfaceName)
		{
			return fEnabled && Array.IndexOf(rgsInterface, "ObdaLor.DrataRa.Plugins.Interfaces." + sInterfaceName) >= 0;
		}

		internal string SDisplayName
		{
			get
			{
				if (null != Attributes && !__Global.__Current.IsNothingOrEmpty(Attributes.sName)) return Attributes.sName;
				return __Global.__Current.IsNothingOrEmpty(sFilename) ? sPluginId : sFilename;
			}
		}

		internal string sVersion
		{
			get { return null == Attributes ? "" : Attributes.sVersion; }
		}

		// Files of the plugin: the unpacked upload lives in sDirectory.
		internal string StaticDirectory
		{
			get { return sDirectory; }
		}

		internal string CacheDirectory
		{
			get { return sDirectory; }
		}

		internal string StaticFilePath(string sFile)
		{
			return Path.GetFullPath(Path.Combine(sDirectory, sFile));
		}

		/// <summary>
		/// Throws for a path that leaves the plugin's own directory.
		/// </summary>
		internal string FilePath(string sPath)
		{
			string sFull = StaticFilePath(sPath);
			if (!sFull.StartsWith(Path.GetFullPath(sDirectory) + Path.DirectorySeparatorChar)) {
				throw new ArgumentException("Path is outside the plugin directory.", "sPath");
			}
			return sFull;
		}

		// Plugin tables: "Plugin_5_Foo" for table "Foo" of the plugin with ixPlugin 5.
		internal string PluginTableName(string sTable)
		{
			return "Plugin_" + ixPlugin + "_" + sTable;
		}

		internal bool IsPluginTable(string sTable)
		{
			return Strings.LCase(sTable).StartsWith(Strings.LCase(PluginTableName("")));
		}

		/// <summary>
		/// The table this plugin declares (IPluginDatabase) under the raw name sTable, or null.
		/// </summary>
		internal CTable GetTable(string sTable)
		{
			ObdaLor.DrataRa.Plugins.Interfaces.IPluginDatabase db = Instance as ObdaLor.DrataRa.Plugins.Interfaces.IPluginDatabase;
			if (null == db) return null;
			foreach (CTable tbl in db.DatabaseSchema()) {
				if (Strings.LCase(tbl.sName) == Strings.LCase(PluginTableName(sTable)) || Strings.LCase(tbl.sName) == Strings.LCase(sTable)) return tbl;
			}
			return null;
		}

		internal static CPlugin[] SortArray(CPlugin[] rgPlugin)
		{
			CPlugin[] rgSorted = (CPlugin[])rgPlugin.Clone();
			Array.Sort(rgSorted, (a, b) => String.Compare(a.SDisplayName, b.SDisplayName, StringComparison.OrdinalIgnoreCase));
			return rgSorted;
		}

		/// <summary>
		/// The plugin gallery that sVersionLatest and fBlacklisted come from is an outside service
		/// this site cannot reach; the stored values stay as they are.
		/// </summary>
		internal static void UpdateFromRepo()
		{
		}
	}
}

namespace ObdaLor.DrataRa.Plugins.Attributes
{
	/// <summary>
	/// What a plugin assembly says about itself: AssemblyTitle, AssemblyDescription,
	/// AssemblyCompany, AssemblyInformationalVersion (or the assembly version), and
	/// AssemblyMetadata "PluginId", "Email" and "Website".
	/// </summary>
	[Serializable]
	public class CPluginAttributes
	{
		public string sPluginId;
		public string sName;
		public string sDescription;
		public string sAuthor;
		public string sVersion;
		public string sEmail;
		public string sWebsite;
	}
}
