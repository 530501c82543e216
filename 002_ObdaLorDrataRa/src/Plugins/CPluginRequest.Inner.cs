using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text;
using System.Web;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The request as one plugin sees it, behind ObdaLor.DrataRa.Plugins.CPluginRequest. On its
	/// own pages (pg=pgPlugin..., ixPlugin = this plugin) a plugin may read any parameter;
	/// elsewhere only those that start with its prefix.
	/// </summary>
	internal class CPluginRequest : CMarshalByRefObject
	{
		private int ixPlugin;

		internal CPluginRequest(int ixPlugin)
		{
			this.ixPlugin = ixPlugin;
		}

		internal string sPrefix
		{
			get { return __Global.__Current.PluginPrefix(ixPlugin); }
		}

		internal bool AllowGenericPluginParameters()
		{
			__Global.__Current.RestoreContext();
			return __Global.__Current.StartsWith(__Global.__Current.Request["pg"], "pgPlugin") && __Global.__Current.PluginIDRequest() == ixPlugin;
		}

		/// <summary>
		/// Query string and form values by lowercased name; a form value wins over a query value
		/// of the same name.
		/// </summary>
		internal IDictionary ToDictionary()
		{
			Hashtable dict = new Hashtable();
			__Global.__Current.RestoreContext();
			foreach (NameValueCollection coll in new NameValueCollection[] { __Global.__Current.Request.QueryString, __Global.__Current.Request.Form }) {
				foreach (string sKey in coll.AllKeys) {
					if (null != sKey) dict[Strings.LCase(sKey)] = coll[sKey];
				}
			}
			return dict;
		}

		internal string[] Keys
		{
			get
			{
				ArrayList rgs = new ArrayList();
				bool fAll = AllowGenericPluginParameters();
				foreach (string sKey in ToDictionary().Keys) {
					if (fAll || sKey.StartsWith(Strings.LCase(sPrefix))) rgs.Add(sKey);
				}
				return (string[])rgs.ToArray(typeof(string));
			}
		}

		internal bool IsLocal
		{
			get
			{
				__Global.__Current.RestoreContext();
				return __Global.__Current.Request.IsLocal;
			}
		}

		internal bool IsAjax
		{
			get
			{
				__Global.__Current.RestoreContext();
				return "XMLHttpRequest" == __Global.__Current.Request.Headers["X-Requested-With"];
			}
		}

		/// <summary>
		/// The body of the request as text.
		/// </summary>
		internal string RawPost()
		{
			__Global.__Current.RestoreContext();
			return Encoding.UTF8.GetString(__Global.__Current.Request.BinaryRead(__Global.__Current.Request.TotalBytes));
		}

		internal ObdaLor.DrataRa.Plugins.CPluginPostFile GetFile(string sParam)
		{
			HttpPostedFile file = null;
			__Global.__Current.RestoreContext();
			file = __Global.__Current.Request.Files[sParam];
			return null == file ? null : new ObdaLor.DrataRa.Plugins.CPluginPostFile(file);
		}
	}

	/// <summary>
	/// The response as a plugin may change it, behind ObdaLor.DrataRa.Plugins.CPluginResponse.
	/// </summary>
	internal class CPluginResponse : CMarshalByRefObject
	{
		private int ixPlugin;

		internal CPluginResponse(int ixPlugin)
		{
			this.ixPlugin = ixPlugin;
		}

		internal string ContentType
		{
			get { __Global.__Current.RestoreContext(); return __Global.__Current.Response.ContentType; }
			set { __Global.__Current.RestoreContext(); __Global.__Current.Response.ContentType = value; }
		}

		internal Encoding ContentEncoding
		{
			get { __Global.__Current.RestoreContext(); return Encoding.GetEncoding(__Global.__Current.Response.CodePage); }
			set { __Global.__Current.RestoreContext(); __Global.__Current.Response.CodePage = value.CodePage; }
		}

		internal void Redirect(string sUrl)
		{
			__Global.__Current.RestoreContext();
			__Global.__Current.Response.Redirect(sUrl);
		}

		internal void AddHeader(string sName, string sValue)
		{
			__Global.__Current.RestoreContext();
			__Global.__Current.Response.Addheader(sName, sValue);
		}
	}
}
