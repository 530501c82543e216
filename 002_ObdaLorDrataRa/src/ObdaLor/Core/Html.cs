/*
 * Static HTML helpers. The rendering methods convert the IDictionary of attributes with
 * DictionaryFromIDictionary, then hand a __Global.__Current render routine and its arguments to
 * Response.PictureOf and return the string it yields. Encoding and decoding are single calls.
 */
using System;
using System.Collections;
using System.Web;
using System.Runtime.InteropServices;
using ObdaLor.Utilities;
using ObdaLor.DrataRa;
using ObdaLor.Core;

namespace ObdaLor.Core
{
	public class Html
	{
		#region Private constructor
		private Html()
		{
		}
		#endregion

		#region Public methods
		
		public static string RenderTag(string sTag, IDictionary dictAttrs)
		{
			// With no content argument, the tag is rendered with null content.
			return RenderTag(sTag, dictAttrs, null);
		}

		public static string RenderTag(string sTag, IDictionary dictAttrs, [Optional] string sContent)
		{
			// The RenderTag routine is wrapped in a Sub delegate, so PictureOf runs it with the
			// tag, converted attributes and content.
			return __Global.__Current.Response.PictureOf(new Wasabi.Runtime.Functional.Sub<string, Wasabi.Runtime.WasabiDictionary<string>, string>(__Global.__Current.RenderTag), sTag, __Global.__Current.DictionaryFromIDictionary(dictAttrs), sContent);
		}

		public static string RenderAttributes(IDictionary dictAttrs)
		{
			string sRes;

			sRes = __Global.__Current.Response.PictureOf(new Wasabi.Runtime.Functional.Sub<Wasabi.Runtime.WasabiDictionary<string>>(__Global.__Current.RenderAttributes),
				__Global.__Current.DictionaryFromIDictionary(dictAttrs));
			return sRes;
		}

		public static string AttributeEncode(string s)
		{
			string sRes;

			sRes = __Global.__Current.HtmlAttributeEncode(s);
			return sRes;
		}

		public static string HtmlDecode(string s)
		{
			string sRes;

			// HtmlDecode turns "&nbsp;" into character 0xA0. Replacing it with an ordinary space
			// makes the result compare and trim like normal text.
			sRes = Wasabi.Runtime.Strings.Replace(HttpUtility.HtmlDecode(s), Wasabi.Runtime.Strings.ChrW(0xA0), " ", null, null, null);  // fix &nbsp;
			return sRes;
		}

		#endregion
	}
}
