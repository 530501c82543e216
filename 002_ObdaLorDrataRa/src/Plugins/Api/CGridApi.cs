/*
 * Binds a grid API object to one plugin by index and record, looking the record up when the caller
 * passes none.
 */
using System.Runtime.InteropServices;

namespace ObdaLor.DrataRa.Plugins.Api
{
	/// <summary>
	/// Grid methods for plugins.
	/// </summary>
	[Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
	public class CGridApi : CMarshalByRefObject
	{
		private int ixPlugin;
		private CPlugin plugin;

		internal CGridApi()
		{
			// -1 marks an unbound object.
			ixPlugin = -1;
			plugin = null;
		}

		internal CGridApi(int ixPlugin, [Optional] CPlugin plugin)
		{
			if (null == plugin) {
				plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
			}
			this.ixPlugin = ixPlugin;
			this.plugin = plugin;
		}
	}
}
