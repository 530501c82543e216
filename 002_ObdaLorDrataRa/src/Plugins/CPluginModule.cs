using System;
using System.Collections;
using System.IO;
using System.Web;
using Wasabi.Runtime;
using ObdaLor.DrataRa.Plugins.Attributes;
using ObdaLor.PluginLoader;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Builds the plugin cache from the Plugin table: each plugin's upload is unpacked under the
	/// site's "plugins" folder and loaded into one plugin application domain, which is unloaded
	/// when the last cache using it is released. One cache serves every request until it is
	/// rebuilt (fForceReinit).
	/// </summary>
	internal static class CPluginModule
	{
		internal const string PLUGIN_DIR = "plugins";

		private static readonly object oLock = new object();
		private static CPluginCache s_cache;

		internal static string PluginRoot
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, PLUGIN_DIR); }
		}

		internal static CPluginCache GetPluginCache(bool? fForceReinit)
		{
			// Called on the request thread before any plugin runs, so RestoreContext has the
			// request to go back to when a plugin calls in.
			__Global.__Current.ctxPluginRequest = HttpContext.Current;
			lock (oLock) {
				if (null == s_cache || fForceReinit == true) s_cache = LoadPluginCache();
				return s_cache;
			}
		}

		private static CPluginCache LoadPluginCache()
		{
			bool fUploadDirDisabled = false;
			string sUploadDirError = null;
			CPluginQuery query = null;
			CPlugin[] rgPlugin = null;
			ArrayList rgsDir = new ArrayList();
			AppDomain domain = null;
			Hashtable hashdomainPlugin = new Hashtable();
			Hashtable hashInterface = new Hashtable();
			WasabiDictionary<CPlugin[]> dictInterfaceMap = new WasabiDictionary<CPlugin[]>();
			CRefCounter refcount = null;
			CPluginCache cache = null;

			try {
				Directory.CreateDirectory(PluginRoot);
				File.WriteAllText(Path.Combine(PluginRoot, "write.tmp"), "");
				File.Delete(Path.Combine(PluginRoot, "write.tmp"));
			} catch (System.Exception e) {
				fUploadDirDisabled = true;
				sUploadDirError = e.Message;
			}

			query = new CPluginQuery();
			// The cache serves every user, so it is not limited to what the current one may read.
			query.ExcludeUnreadable = false;
			rgPlugin = query.List();
			if (!fUploadDirDisabled) {
				foreach (CPlugin plugin in rgPlugin) {
					try {
						plugin.sDirectory = Unpack(plugin);
						rgsDir.Add(plugin.sDirectory);
					} catch (System.Exception e) {
						plugin.sErrLoad = e.Message;
					}
				}
			}

			if (rgsDir.Count > 0) {
				domain = CPluginLoader.CreateDomain("DrataRa Plugins", (string[])rgsDir.ToArray(typeof(string)));
				foreach (CPlugin plugin in rgPlugin) {
					if (null == plugin.sDirectory) continue;
					try {
						CPluginLoader.Inspect(domain, plugin);
						hashdomainPlugin[plugin.sPluginId] = domain;
						foreach (string sInterface in plugin.rgsInterface) {
							if (!hashInterface.ContainsKey(sInterface)) hashInterface[sInterface] = new ArrayList();
							((ArrayList)hashInterface[sInterface]).Add(plugin);
						}
					} catch (System.Exception e) {
						plugin.sType = null;
						plugin.sErrLoad = e.Message;
					}
				}
				foreach (string sInterface in hashInterface.Keys) {
					dictInterfaceMap[sInterface] = (CPlugin[])((ArrayList)hashInterface[sInterface]).ToArray(typeof(CPlugin));
				}
				refcount = new CRefCounter(domain, new Wasabi.Runtime.Functional.Sub<object>(o => AppDomain.Unload((AppDomain)o)));
			}

			cache = new CPluginCache(rgPlugin, dictInterfaceMap, hashdomainPlugin, refcount, fUploadDirDisabled, sUploadDirError);
			foreach (CPlugin plugin in rgPlugin) plugin.cache = cache;
			return cache;
		}

		/// <summary>
		/// The folder holding this upload of the plugin, "plugins/5/20240131120000" for ixPlugin 5
		/// uploaded then. It is written once from the stored file; a new upload gets a new folder.
		/// </summary>
		private static string Unpack(CPlugin plugin)
		{
			string sDir = Path.Combine(Path.Combine(PluginRoot, plugin.ixPlugin.ToString()), plugin.dtUpload.ToString("yyyyMMddHHmmss"));
			if (!Directory.Exists(sDir)) {
				plugin.LoadFile();
				if (null == plugin.rgbFile) throw new System.Exception("The plugin file is missing from the database.");
				WriteUpload(plugin.sFilename, plugin.rgbFile, sDir);
				plugin.rgbFile = null;
			}
			return sDir;
		}

		/// <summary>
		/// A .dll is written as it is; a .zip is unpacked.
		/// </summary>
		private static void WriteUpload(string sFilename, byte[] rgb, string sDir)
		{
			string sTemp = sDir + ".tmp";
			if (Directory.Exists(sTemp)) Directory.Delete(sTemp, true);
			Directory.CreateDirectory(sTemp);
			if (Strings.LCase(Path.GetExtension(sFilename)) == ".zip") {
				using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(new MemoryStream(rgb))) {
					zip.ExtractAll(sTemp);
				}
			} else {
				File.WriteAllBytes(Path.Combine(sTemp, Path.GetFileName(sFilename)), rgb);
			}
			Directory.Move(sTemp, sDir);
		}

		/// <summary>
		/// Installs an uploaded .dll or .zip. Its plugin id (AssemblyMetadata "PluginId") decides
		/// whether it is a new plugin or a new version of one already installed. Throws with a
		/// message for the user when the file is not a plugin.
		/// </summary>
		internal static void AddPluginFromPostedFile(HttpPostedFile file)
		{
			byte[] rgb = null;
			string sFilename = null;
			CPlugin plugin = null;
			string sExt = null;

			if (null == file || file.ContentLength == 0) throw new ArgumentException(__Global.__Current.FB_PLUGINS_UPLOAD_INSTRUCTIONS);
			sFilename = Path.GetFileName(file.FileName);
			sExt = Strings.LCase(Path.GetExtension(sFilename));
			if (sExt != ".dll" && sExt != ".zip") throw new ArgumentException(__Global.__Current.FB_PLUGINS_UPLOAD_INSTRUCTIONS);
			rgb = new byte[file.ContentLength];
			file.InputStream.Read(rgb, 0, rgb.Length);

			plugin = FindOrNewPlugin(ReadPluginId(sFilename, rgb));
			plugin.sFilename = sFilename;
			plugin.rgbFile = rgb;
			plugin.dtUpload = System.DateTime.Now;
			plugin.fDeleted = false;
			plugin.fEnabled = true;
			plugin.Commit();
		}

		/// <summary>
		/// Loads the upload in a domain of its own, reads its plugin id and unloads it again.
		/// </summary>
		internal static string ReadPluginId(string sFilename, byte[] rgb)
		{
			string sDir = Path.Combine(PluginRoot, "upload-" + Guid.NewGuid().ToString("N"));
			AppDomain domain = null;
			CPlugin pluginUpload = new CPlugin();
			try {
				WriteUpload(sFilename, rgb, sDir);
				pluginUpload.sDirectory = sDir;
				domain = CPluginLoader.CreateDomain("DrataRa Plugin Upload", new string[] { sDir });
				CPluginLoader.Inspect(domain, pluginUpload);
			} finally {
				if (null != domain) AppDomain.Unload(domain);
				if (Directory.Exists(sDir)) Directory.Delete(sDir, true);
			}
			if (__Global.__Current.IsNothingOrEmpty(pluginUpload.Attributes.sPluginId)) {
				throw new ArgumentException(pluginUpload.sAssemblyName + " has no plugin id (assembly metadata \"PluginId\").");
			}
			return pluginUpload.Attributes.sPluginId;
		}

		private static CPlugin FindOrNewPlugin(string sPluginId)
		{
			CPluginQuery query = new CPluginQuery();
			CPlugin pluginNew = null;
			query.ExcludeUnreadable = false;
			query.ExcludeDeleted = false;
			foreach (CPlugin plugin in query.List()) {
				if (Strings.LCase(plugin.sPluginId) == Strings.LCase(sPluginId)) return plugin;
			}
			pluginNew = new CPlugin();
			pluginNew.sPluginId = sPluginId;
			return pluginNew;
		}
	}
}
