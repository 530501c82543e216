using System.Runtime.InteropServices;
using System.Web;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
	partial class __Global : GlobalBase
	{
		// The request a plugin call belongs to (set by CPluginModule.GetPluginCache).
		internal HttpContext ctxPluginRequest;
		private CRemotingSponsor m_remotingSponsor;

		public string g_sPluginEditorView;
		public string errPluginEditorInstall;

		// The plugin modules' start-ups, which DrataRaClasses_inc calls once per request; none has start-up work.
		internal void CPlugin_was() { }
		internal void CPluginRequest_was() { }
		internal void CPluginResponse_was() { }
		internal void CPluginArrange_was() { }

		/// <summary>
		/// A plugin in its own application domain calls back into the API on the request's thread
		/// but without the request's HttpContext; every API entry puts it back first.
		/// </summary>
		internal void RestoreContext()
		{
			if (null == HttpContext.Current && null != ctxPluginRequest) {
				HttpContext.Current = ctxPluginRequest;
			}
		}

		/// <summary>
		/// The prefix of the request parameters, locks and fields that belong to one plugin:
		/// "P5_" for ixPlugin 5.
		/// </summary>
		internal string PluginPrefix(int ixPlugin)
		{
			return "P" + ixPlugin + "_";
		}

		internal int PluginIDRequest()
		{
			return IntRequest("ixPlugin");
		}

		/// <summary>
		/// The sponsor that keeps this request's plugin objects alive; made on first use unless
		/// fCreate is false.
		/// </summary>
		internal CRemotingSponsor RemotingSponsor([Optional] bool? fCreate)
		{
			if (null == m_remotingSponsor && fCreate != false) m_remotingSponsor = new CRemotingSponsor();
			return m_remotingSponsor;
		}
	}
}
