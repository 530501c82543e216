/*
 * Records which plugin a mail API object belongs to, by index and by record.
 */
using System.Runtime.InteropServices;

namespace ObdaLor.DrataRa.Plugins.Api
{
	/// <summary>
	/// Mail methods for plugins.
	/// </summary>
	[Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
	public class CMailApi : CMarshalByRefObject
	{
		private int ixPlugin;
		private CPlugin plugin;

		internal CMailApi()
		{
			ixPlugin = -1;
			plugin = null;
		}

		internal CMailApi(int ixPlugin, [Optional] CPlugin plugin)
		{
			// The record comes from the plugin cache when the caller omits it.
			if (null == plugin) {
				plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
			}
			this.ixPlugin = ixPlugin;
			this.plugin = plugin;
		}
	}
}
