using Wasabi.Runtime;
using ObdaLor.DrataRa.Plugins.Interfaces;

namespace ObdaLor.DrataRa
{
	// The pages plugins show (pg=pgPlugin..., ixPlugin): a page in the site's frame, a raw or
	// binary answer, a static file of the plugin, and its configuration page. Without a plugin
	// that has the page, those in the frame show the main page, the others are not found.
	internal partial class __Global : GlobalBase
	{
		/// <summary>
		/// The plugin ixPlugin when it is enabled and has the interface; null otherwise.
		/// </summary>
		internal CPlugin PluginPageRequest(string sInterface)
		{
			CPlugin plugin = PluginCache().PluginByIx(PluginIDRequest());
			if (plugin == null || !plugin.HasInterface(sInterface) || !(Apps().DrataRa.IsEnabled() || Apps().IsPluginEnabledByApp(plugin)))
			{
				return null;
			}
			return plugin;
		}

		internal bool CanSeePluginPage(PermissionLevel level)
		{
			return GetMe().GetPermissionLevel() >= level;
		}

		/// <summary>
		/// Shows what a plugin's page call failed with, and records it for the plugin list.
		/// </summary>
		internal void PluginPageError(System.Exception e, CPlugin plugin)
		{
			UI.PluginErrors.Add(e, plugin);
			BugError(Server.HtmlEncode(e.Message));
		}

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgPlugin()
		{
			CPlugin plugin = PluginPageRequest("IPluginPageDisplay");
			IPluginPageDisplay page;
			string sHtml;

			if (plugin == null)
			{
				RawpgElse();
				return;
			}
			page = (IPluginPageDisplay)plugin.Instance;
			try
			{
				if (!CanSeePluginPage(page.PageVisibility()))
				{
					NoPermissionsPg();
					return;
				}
				sHtml = page.PageDisplay();
			}
			catch (System.Exception e)
			{
				PluginPageError(e, plugin);
				return;
			}
			Response.Write(sHtml);
		}

		/// <summary>
		/// The plugin's own answer with nothing of the site around it.
		/// </summary>
		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgPluginRaw()
		{
			CPlugin plugin = PluginPageRequest("IPluginRawPageDisplay");
			IPluginRawPageDisplay page;
			string s;

			if (plugin == null)
			{
				RawpgEntryNotFound();
				return;
			}
			page = (IPluginRawPageDisplay)plugin.Instance;
			try
			{
				if (!CanSeePluginPage(page.RawPageVisibility()))
				{
					NoPermissionsPg();
					return;
				}
				s = page.RawPageDisplay();
			}
			catch (System.Exception e)
			{
				PluginPageError(e, plugin);
				return;
			}
			Response.Clear();
			Response.Write(s);
			Response.End();
		}

		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgPluginBinary()
		{
			CPlugin plugin = PluginPageRequest("IPluginBinaryPageDisplay");
			IPluginBinaryPageDisplay page;
			byte[] rgb;

			if (plugin == null)
			{
				RawpgEntryNotFound();
				return;
			}
			page = (IPluginBinaryPageDisplay)plugin.Instance;
			try
			{
				if (!CanSeePluginPage(page.BinaryPageVisibility()))
				{
					NoPermissionsPg();
					return;
				}
				Response.Clear();
				rgb = page.BinaryPageDisplay();
			}
			catch (System.Exception e)
			{
				PluginPageError(e, plugin);
				return;
			}
			Response.BinaryWrite(rgb);
			Response.End();
		}

		/// <summary>
		/// A file (sFile) of the plugin's static folder, and only of that folder.
		/// </summary>
		[CodeGenerator("defaultrunner", "Public"), UseAlias]
		internal void RawpgPluginStatic()
		{
			CPlugin plugin = PluginPageRequest("IPluginStaticFile");
			IPluginStaticFile files;
			string sFile = Request["sFile"] ?? "";
			string sPath;

			if (plugin == null)
			{
				RawpgEntryNotFound();
				return;
			}
			files = (IPluginStaticFile)plugin.Instance;
			sPath = plugin.StaticFilePath(sFile);
			if (!IsPathUnderParentPath(sPath, plugin.StaticDirectory) || !System.IO.File.Exists(sPath))
			{
				RawpgEntryNotFound();
				return;
			}
			Response.Clear();
			try
			{
				if (!CanSeePluginPage(files.StaticFileVisibility(sFile)))
				{
					NoPermissionsPg();
					return;
				}
				files.StaticFileHeaders(sFile);
			}
			catch (System.Exception e)
			{
				PluginPageError(e, plugin);
				return;
			}
			SendFileAbsolutePath(sPath);
			Response.End();
		}

		[CodeGenerator("defaultrunner", "Admin"), UseAlias]
		internal void RawpgPluginConfig()
		{
			CPlugin plugin = PluginPageRequest("IPluginConfigPageDisplay");
			string sHtml;

			if (plugin == null)
			{
				RawpgElse();
				return;
			}
			try
			{
				sHtml = ((IPluginConfigPageDisplay)plugin.Instance).ConfigPageDisplay();
			}
			catch (System.Exception e)
			{
				PluginPageError(e, plugin);
				return;
			}
			Response.Write(sHtml);
		}
	}
}
