/*
 * Stores the index and record of the plugin a person API object serves; Optional is the
 * InteropServices attribute.
 */
using System.Runtime.InteropServices;

namespace ObdaLor.DrataRa.Plugins.Api
{
	/// <summary>
	/// Person methods for plugins.
	/// </summary>
	[Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
	public class CPersonApi : CMarshalByRefObject
	{
		private int ixPlugin;
		private CPlugin plugin;

		internal CPersonApi()
		{
			// -1 and null leave it bound to no plugin.
			ixPlugin = -1;
			plugin = null;
		}

		internal CPersonApi(int ixPlugin, [Optional] CPlugin plugin)
		{
			if (null == plugin) {
				plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
			}
			this.ixPlugin = ixPlugin;
			this.plugin = plugin;
		}
	}
}
