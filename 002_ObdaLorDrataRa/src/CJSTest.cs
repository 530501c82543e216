/*
 * Declares an internal class whose only member is an empty parameterless constructor.
 */
using Wasabi.Runtime;
using Wasabi.Runtime.Web;

using ObdaLor.Core;

namespace ObdaLor.DrataRa {
	internal class CJSTest {
		public CJSTest() {
		}
	}
}
