/*
 * Keeps the index and record of the plugin this release API object acts for.
 */
using System.Runtime.InteropServices;

namespace ObdaLor.DrataRa.Plugins.Api
{
	/// <summary>
	/// Release (FixFor) methods for plugins.
	/// </summary>
	[Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
	public class CFixForApi : CMarshalByRefObject
	{
		private int ixPlugin;
		private CPlugin plugin;

		internal CFixForApi()
		{
			// The parameterless form binds to no plugin: index -1 and a null record.
			ixPlugin = -1;
			plugin = null;
		}

		internal CFixForApi(int ixPlugin, [Optional] CPlugin plugin)
		{
			if (null == plugin) {
				plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
			}
			this.ixPlugin = ixPlugin;
			this.plugin = plugin;
		}
	}
}
