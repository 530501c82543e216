namespace ObdaLor.DrataRa.Plugins.Api {
	using System.Web;
	using System.Runtime.InteropServices;
	using System.Data.Common;
	
	using Wasabi.Runtime;
	using Wasabi;

	/// <summary>
	///  <p>Ajax methods</p>
	///  ---
	///  <p>The Ajax API is used for asynchronous communications between a user&rsquo;s
	///  browser and DrataRa.</p>
	/// </summary>
	[CodeGeneratorAttribute("pluginapi")]
	public class CAjaxApi : CMarshalByRefObject {

		private int ixPlugin;
		private CPlugin plugin;

		internal CAjaxApi() {
			ixPlugin = -1;
			plugin = null;
		}

		internal CAjaxApi(int ixPlugin, [Optional] CPlugin plugin) {
			if (null == plugin) {
				plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
			}
			this.ixPlugin = ixPlugin;
			this.plugin = plugin;
		}

		/// <summary>
		/// <p>Returns the given XML wrapped as an a la carte response.</p>
		/// </summary>
		public string AjaxResponse(string sXml) {
			return __Global.__Current.Response.PictureOf<string,bool>(WrapAlaCarte,sXml, true);
		}

		[PictureAttribute]
		private void WrapAlaCarte(string sXml, bool fPicture) {
			__Global.__Current.AlaCarteStart(fPicture);
			__Global.__Current.Response.Write(sXml);
			__Global.__Current.AlaCarteStop(fPicture);
		}
	}
} // ObdaLor.DrataRa.Plugins.Api
