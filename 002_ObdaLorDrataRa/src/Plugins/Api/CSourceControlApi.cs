/*
 * Binds a source control API object to its plugin by index and record; InteropServices brings in
 * Optional.
 */
using System.Runtime.InteropServices;

namespace ObdaLor.DrataRa.Plugins.Api
{
	/// <summary>
	/// Source control methods for plugins.
	/// </summary>
	[Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
	public class CSourceControlApi : CMarshalByRefObject
	{
		private int ixPlugin;
		private CPlugin plugin;

		internal CSourceControlApi()
		{
			ixPlugin = -1;
			plugin = null;
		}

		internal CSourceControlApi(int ixPlugin, [Optional] CPlugin plugin)
		{
			// A missing record is looked up by ixPlugin in the plugin cache.
			if (null == plugin) {
				plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
			}
			this.ixPlugin = ixPlugin;
			this.plugin = plugin;
		}
	}
}
