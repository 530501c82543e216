/*
 * Ties a mailbox API object to one plugin, keeping its index and record for later calls.
 */
using System.Runtime.InteropServices;

namespace ObdaLor.DrataRa.Plugins.Api
{
	/// <summary>
	/// Mailbox methods for plugins.
	/// </summary>
	[Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
	public class CMailboxApi : CMarshalByRefObject
	{
		private int ixPlugin;
		private CPlugin plugin;

		internal CMailboxApi()
		{
			ixPlugin = -1;
			plugin = null;
		}

		internal CMailboxApi(int ixPlugin, [Optional] CPlugin plugin)
		{
			// Without a record, the plugin cache supplies one for ixPlugin.
			if (null == plugin) {
				plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
			}
			this.ixPlugin = ixPlugin;
			this.plugin = plugin;
		}
	}
}
