/*
 * Holds the plugin a project API object acts for: its index and its record from the plugin cache.
 */
using System.Runtime.InteropServices;

namespace ObdaLor.DrataRa.Plugins.Api
{
	/// <summary>
	/// Project methods for plugins.
	/// </summary>
	[Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
	public class CProjectApi : CMarshalByRefObject
	{
		private int ixPlugin;
		private CPlugin plugin;

		internal CProjectApi()
		{
			// The parameterless form leaves index -1 and no record.
			ixPlugin = -1;
			plugin = null;
		}

		internal CProjectApi(int ixPlugin, [Optional] CPlugin plugin)
		{
			if (null == plugin) {
				plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
			}
			this.ixPlugin = ixPlugin;
			this.plugin = plugin;
		}
	}
}
