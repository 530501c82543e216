using Wasabi.Runtime;
using Wasabi.Runtime.Web;

using ObdaLor.Core;
using ObdaLor.Core.HTML;
using ObdaLor.Core.Security;
using ObdaLor.Core.External;
using ObdaLor.Core.IO;
using ObdaLor.Core.Web;

namespace ObdaLor.DrataRa {
	/// <summary>
	/// Holds no state or behavior. The constructor only creates an instance.
	/// </summary>
	internal class CJSTest {
		public CJSTest() {
		}
	}
}
