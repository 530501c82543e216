/*
 * Exposes overload pairs whose results, 1 or 2, show which overload a call resolved to.
 */
using System.Web;
using Wasabi.Runtime.WScript;

namespace Wasabi.Runtime
{
    public sealed class UnitTestOverrideHelper
    {
        public int Test(int x) { return 1; }
        public int Test(string s) { return 2; }
        public int TestParamArray(int x) { return 1; }
        public int TestParamArray(params string[] s) { return 2; }
    }
}
