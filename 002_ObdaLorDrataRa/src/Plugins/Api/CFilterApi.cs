/*
 * Holds which plugin a filter API object serves, as an index plus its record; Optional comes from
 * InteropServices.
 */
using System.Runtime.InteropServices;

namespace ObdaLor.DrataRa.Plugins.Api
{
	/// <summary>
	/// Filter methods for plugins.
	/// </summary>
	[Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
	public class CFilterApi : CMarshalByRefObject
	{
		private int ixPlugin;
		private CPlugin plugin;

		internal CFilterApi()
		{
			ixPlugin = -1;
			plugin = null;
		}

		internal CFilterApi(int ixPlugin, [Optional] CPlugin plugin)
		{
			// A missing record is filled from the plugin cache by ixPlugin.
			if (null == plugin) {
				plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
			}
			this.ixPlugin = ixPlugin;
			this.plugin = plugin;
		}
	}
}
