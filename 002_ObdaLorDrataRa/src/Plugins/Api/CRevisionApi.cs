/*
 * Ties a revision API object to one plugin, keeping both its index and its record.
 */
using System.Runtime.InteropServices;

namespace ObdaLor.DrataRa.Plugins.Api
{
	/// <summary>
	/// Source control revision methods for plugins.
	/// </summary>
	[Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
	public class CRevisionApi : CMarshalByRefObject
	{
		private int ixPlugin;
		private CPlugin plugin;

		internal CRevisionApi()
		{
			ixPlugin = -1;
			plugin = null;
		}

		internal CRevisionApi(int ixPlugin, [Optional] CPlugin plugin)
		{
			// When the caller passes no record, the plugin cache is asked for the one with
			// ixPlugin.
			if (null == plugin) {
				plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
			}
			this.ixPlugin = ixPlugin;
			this.plugin = plugin;
		}
	}
}
