/*
 * Reads the Kiln plugin's settings from the plugin key-value table and builds Kiln URLs for a
 * case. Each settings lookup first checks that the plugin exists, and returns false or 0 when it
 * does not. IsKilnCodeReview relies on IxCategoryCodeReview, and InvalidateSync goes through
 * GetKilnResponse.
 */
using System;
using Wasabi.Runtime;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Plugins;

namespace ObdaLor.DrataRa
{
	class CKilnUtil
	{
		public CKilnUtil() {
		}

		public bool HasKilnDatabaseBeenCreated()
		{
			bool functionReturnValue = false;
			// we've created the database if, at the very least, we were able to set the sKilnSecurityToken value
			if(!__Global.__Current.Apps().Kiln.PluginExists) {
				functionReturnValue = false;
			} else {
				functionReturnValue = (Strings.Len(CPluginKeyValueTable.GetPluginKeyValue(__Global.__Current.Apps().Kiln.Plugin.ixPlugin, "sKilnSecurityToken")) > 0);
			}
			return functionReturnValue;
		}

		public int IxCategoryCodeReview()
		{
			int functionReturnValue = 0;
			if (!__Global.__Current.Apps().Kiln.PluginExists)
			{
				functionReturnValue = 0;
			}
			else
			{
				// NullToZero turns a setting that was never stored into 0, so callers get 0 both
				// when the plugin is absent and when the setting is missing.
				functionReturnValue = Conversion.NullToZero(CPluginKeyValueTable.GetPluginKeyValue(__Global.__Current.Apps().Kiln.Plugin.ixPlugin, "ixCategoryCodeReview"));
			}
			return functionReturnValue;
		}

		public bool IsKilnCodeReview(CBug bug)
		{
			CBug rs = null;
			bool functionReturnValue = false;
			// The case is reloaded by its number only when its category is above 4 and matches the
			// stored review category; the result is true only if that load succeeds and the
			// plugin's fKilnReview field is 1.
			if (bug != null && 
				bug.ixCategory > 4 &&
				bug.ixCategory == this.IxCategoryCodeReview())
			{
				rs = new CBug();
				functionReturnValue = rs.Load(Wasabi.Runtime.Conversion.CStr(bug.ixBug)) && (1 == Conversion.NullToZero(rs.pluginJoin.GetField(__Global.__Current.Apps().Kiln.sPluginId, "fKilnReview")));
			}
			else
			{
				functionReturnValue = false;
			}
			return functionReturnValue;
		}

		public string CodeReviewUrlForEmail(int ixBug)
		{
			return __Global.__Current.Apps().Kiln.UrlForEmail + "/Review/" + ixBug;
		}

		public string UnsubscribeUrl(int ixBug)
		{
			return __Global.__Current.Apps().Kiln.Url + "/Review/UnsubscribeCase/" + ixBug;
		}

		/// <summary>
		/// Sends a blocking GET to the internal Kiln URL plus the suffix, and returns the body only
		/// on status 200; any other status or any exception gives an empty string.
		/// </summary>
		private string GetKilnResponse(string sUrlSuffix)
		{
			Wasabi.Runtime.Xml.ServerXmlHttp xhr = null;
			string functionReturnValue = null;
			try
			{
				xhr = new Wasabi.Runtime.Xml.ServerXmlHttp();
				xhr.SetTimeout(120000);
				xhr.Open("GET", __Global.__Current.Apps().Kiln.UrlInternal + sUrlSuffix, false, null, null);
				xhr.Send(null);
				if (xhr.Status == 200)
				{
					functionReturnValue = xhr.ResponseText;
				}
				else
				{
					functionReturnValue = "";
				}
			}
			catch (System.Exception)
			{
				functionReturnValue = "";
			}
			return functionReturnValue;
		}

		public void InvalidateSync()
		{
			// The reply is discarded, so a failed request goes unnoticed by the caller.
			GetKilnResponse("/DrataRa/InvalidateSync");
		}

	}
}
