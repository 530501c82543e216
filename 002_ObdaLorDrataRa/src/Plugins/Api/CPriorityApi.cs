/*
 * Binds a priority API object to the plugin that uses it, by index and record.
 */
using System.Runtime.InteropServices;

namespace ObdaLor.DrataRa.Plugins.Api
{
	/// <summary>
	/// Priority methods for plugins.
	/// </summary>
	[Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
	public class CPriorityApi : CMarshalByRefObject
	{
		private int ixPlugin;
		private CPlugin plugin;

		internal CPriorityApi()
		{
			ixPlugin = -1;
			plugin = null;
		}

		internal CPriorityApi(int ixPlugin, [Optional] CPlugin plugin)
		{
			// An omitted record is looked up in the plugin cache by ixPlugin.
			if (null == plugin) {
				plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
			}
			this.ixPlugin = ixPlugin;
			this.plugin = plugin;
		}
	}
}
