/*
 * Builds an inline CSS opacity declaration for a given alpha value.
 */
using System.Web;
using ObdaLor.Utilities;
using ObdaLor.DrataRa;
using ObdaLor.Core;

namespace ObdaLor.Core
{
	public class Css
	{
		#region Private constructor
		private Css()
		{
		}
		#endregion

		#region Public methods

		public static string StyleOpacity(double dAlpha)
		{
			string sRes;

			// For 0.5 this yields "opacity:0.5;filter:alpha(opacity=50);", the filter taking a
			// percentage.
			sRes = "opacity:" + dAlpha + ";filter:alpha(opacity=" + (dAlpha * 100) + ");";
			return sRes;
		}
		#endregion
	}
}
