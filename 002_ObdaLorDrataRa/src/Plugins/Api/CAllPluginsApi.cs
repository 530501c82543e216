/*
 * Ties this API object to the calling plugin's index and record; InteropServices supplies the
 * Optional attribute used below.
 */
using System.Runtime.InteropServices;

namespace ObdaLor.DrataRa.Plugins.Api
{
	/// <summary>
	/// Information about all plugins on the site.
	/// </summary>
	[Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
	public class CAllPluginsApi : CMarshalByRefObject
	{
		private int ixPlugin;
		private CPlugin plugin;

		internal CAllPluginsApi()
		{
			ixPlugin = -1;
			plugin = null;
		}

		internal CAllPluginsApi(int ixPlugin, [Optional] CPlugin plugin)
		{
			// With no record passed, the plugin cache looks it up by ixPlugin.
			if (null == plugin) {
				plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
			}
			this.ixPlugin = ixPlugin;
			this.plugin = plugin;
		}
	}
}
