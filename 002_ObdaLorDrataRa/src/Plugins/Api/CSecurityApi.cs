using System.Runtime.InteropServices;

namespace ObdaLor.DrataRa.Plugins.Api
{
	/// <summary>
	/// Security methods for plugins: action tokens.
	/// </summary>
	[Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
	public class CSecurityApi : CMarshalByRefObject
	{
		private int ixPlugin;
		private CPlugin plugin;

		internal CSecurityApi()
		{
			ixPlugin = -1;
			plugin = null;
		}

		internal CSecurityApi(int ixPlugin, [Optional] CPlugin plugin)
		{
			if (null == plugin) {
				plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
			}
			this.ixPlugin = ixPlugin;
			this.plugin = plugin;
		}

		/// <summary>
		/// A token for sAction that ValidateActionToken accepts; tokens of one plugin never pass
		/// for another plugin's action of the same name.
		/// </summary>
		public string GetActionToken(string sAction)
		{
			__Global.__Current.RestoreContext();
			return __Global.__Current.ActionToken(__Global.__Current.PluginPrefix(ixPlugin) + sAction);
		}

		public bool ValidateActionToken(string sActionToken, string sAction)
		{
			__Global.__Current.RestoreContext();
			return __Global.__Current.CheckToken(__Global.__Current.PluginPrefix(ixPlugin) + sAction, sActionToken);
		}
	}
}
