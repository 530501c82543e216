using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
	/// <summary>What the unit tests of unitTest.asp share besides AddTest.</summary>
	internal partial class __Global
	{
		/// <summary>
		/// Reports on the unit test page that sFunction of test sTest turned sInput into sActual
		/// where sExpected was wanted.
		/// </summary>
		internal void UnitTestError(string sTest, string sFunction, string sInput, string sActual, string sExpected)
		{
			Response.Write("<tr><td>" + Server.HtmlEncode(sTest + ": " + sFunction) + "</td><td>ERROR</td><td><pre>" + Server.HtmlEncode(sInput)
				+ "</pre><pre>" + Server.HtmlEncode(sActual) + "</pre> &lt;&gt; <pre>" + Server.HtmlEncode(sExpected) + "</pre></td></tr>");
		}

		/// <summary>sSource as the HTML scrubber leaves it.</summary>
		internal string TestHTMLScrubber(string sSource)
		{
			GetScrubber().Initialize(sSource);
			GetScrubber().Scrub();
			return GetScrubber().RenderHtml();
		}

		/// <summary>
		/// What testLdapFilterEscape must give: its names joined by ", ", with * ( ) \ and NUL
		/// escaped as LDAP filters need and the rest unchanged.
		/// </summary>
		internal string testLdapFilterEscapeExpected
		{
			get { return "example, example_guy, " + Strings.Chr(COLTYPE_WP_LAST_COMMENT) + "xample_Guy, Example\\5cGuy, E\\28x\\29a/m\\5cple\\2aG\\28u\\29y\\00"; }
		}
	}
}
