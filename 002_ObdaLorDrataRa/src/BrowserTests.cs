using System.Text.RegularExpressions;

namespace ObdaLor.DrataRa
{
	internal partial class __Global
	{
		/// <summary>
		/// Whether the browser scripts and styles pages as well as Internet Explorer 4 did, the
		/// least the pages' show-and-hide scripts need: Internet Explorer from version 4, any
		/// other browser naming Mozilla 5 or later, and any agent that names neither. Only the
		/// older ones (such as Netscape 4) are not.
		/// </summary>
		internal bool TestIE4()
		{
			string sAgent = UserAgent();
			Match m = Regex.Match(sAgent, "MSIE (\\d+)");
			if (m.Success) return int.Parse(m.Groups[1].Value) >= 4;
			m = Regex.Match(sAgent, "^Mozilla/(\\d+)");
			return !m.Success || int.Parse(m.Groups[1].Value) >= 5;
		}

		/// <summary>Whether the browser can hide a span until a script shows it: the same browsers as TestIE4.</summary>
		internal bool TestHiddenSpans()
		{
			return TestIE4();
		}
	}
}
