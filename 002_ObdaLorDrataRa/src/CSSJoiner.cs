using System.Collections;
using System.Text;
using System.Text.RegularExpressions;

namespace ObdaLor.DrataRa {
	/// <summary>
	/// JoinCSS joins several CSS text stylesheets into one,
	/// fixing any internal @import statements.
	/// </summary>
	internal class CSSJoiner {
		/// <summary>
		/// All input stylesheets are concatenated with no separator, in array order. Both the
		/// import pass and the body pass read this combined text.
		/// </summary>
		private string sCSS;
		private Regex import;

		/// <summary>
		/// rgCSS is array of CSS text.
		/// </summary>
		public CSSJoiner(string[] rgCSS) {
			// No separator is added, so a sheet whose last line lacks a newline runs straight into
			// the next sheet's first line. An @import there then sits mid-line.
			sCSS = string.Join("", rgCSS);
			import = new Regex(@"(@import\s[^\n;]*)(;|$)", RegexOptions.Multiline);
		}

		/// <summary>
		/// Grab all the import statements in to one massive
		/// top-of-stylesheet block.
		/// </summary>
		private string GetImports() {
			StringBuilder oImports = null;
			Match oMatch = null;
			IEnumerator oEnum = null;
			string rval = null;

			oImports = new StringBuilder();
			// Every match is appended with a ";". The pattern stops at the first ';' or at end of
			// line, so an import missing its semicolon still gets one.
			oEnum = import.Matches(sCSS).GetEnumerator();
			while (oEnum.MoveNext()) {
				oMatch = (Match)oEnum.Current;
				oImports.Append(oMatch.Groups[1].Value + ";");
			}

			rval = oImports.ToString();

			return rval;
		}

		/// <summary>
		/// Strip out all the @import statements from the CSS.
		/// </summary>
		private string GetBody() {
			string rval = null;

			// The same pattern removes each import along with its semicolon, so the moved imports
			// are not left duplicated in the body.
			rval = import.Replace(sCSS, "");

			return rval;
		}

		public string JoinCSS() {
			string rval = null;

			// Imports go first because CSS ignores an @import that follows other rules.
			rval = GetImports() + GetBody();

			return rval;
		}

	}
}
