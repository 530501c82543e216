/*
 * Exposes StringUtil.JSStringEncode as a static method on a class that cannot be instantiated.
 */
using ObdaLor.Utilities;
using ObdaLor.DrataRa;
using ObdaLor.Core;

namespace ObdaLor.Core
{
	public class JavaScript
	{
		#region Private constructor
		private JavaScript()
		{
		}
		#endregion

		#region Public methods
		
		public static string JsStringEncode(string s)
		{
			string sRes;

			sRes = StringUtil.JSStringEncode(s);
			return sRes;
		}

		#endregion

	}
}
