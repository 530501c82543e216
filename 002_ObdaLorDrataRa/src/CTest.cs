using System.Runtime.InteropServices;

using Wasabi.Runtime;
using Wasabi.Runtime.Web;
using ObdaLor.Core;

using ObdaLor.Plugins;

namespace ObdaLor.DrataRa {
	/// <summary>
	/// One unit test: a delegate returning text, the text it must equal, and the outcome.
	/// </summary>
	internal class CTest {
		public string sExpected;
		public string sResult;
		public string sTest;
		public Wasabi.Runtime.Functional.Function<string> fxTest;
		public bool fRan;
		public bool fPassed;
		public bool fRequestExplicit;

		// boolean indicating whether or not we should output a
		// JS block to later run this test within the browser.
		// had to be done this way because of JS caching and
		// separation of server and client functions.  in short
		// it had to be done this way unfortunately.
		public bool fJS;

		public CTest() {
			fRan = false;
			fPassed = false;
		}

		/// <summary>
		/// Runs the test and compares the result to sExpected with an exact string comparison. A
		/// null fDebug is treated as false.
		/// </summary>
		internal bool Run([Optional()] System.Nullable<bool> fDebug) {
			Error oErr = new Error();

			if (!fDebug.HasValue)
				fDebug = false;

			bool fNowDebug = fDebug.Value;

			// we never catch in debug mode.

			if (fNowDebug)
				sResult = fxTest();
			else {

				// always try to catch
				oErr.Resume = true;
				System.Exception oex;
				try {
					// If the test throws, sResult keeps its previous value and the error is
					// recorded in oErr for the steps below.
					sResult = fxTest();
				} catch (System.Exception ex) {
					oex = ex;
					oErr.LoadFromException(oex);
				}

				// we need to trap potential runtime errors during the
				// unit test, otherwise the first error will kill the
				// whole test suite
				try {
					if (oErr.Number != 0) {
						try {
							// A failed test reports "ERROR number: description<br />source". That
							// text normally differs from sExpected, so the test counts as failed
							// instead of aborting the whole run.
							sResult = "ERROR " + oErr.Number + ": " + oErr.Description + "<br />" + oErr.Source;
						} catch (System.Exception ex) {
							oex = ex;
							oErr.LoadFromException(oex);
						}
					}
				} catch (System.Exception ex) {
					oex = ex;
					oErr.Resume = true;
					if (oErr.Resume)
						oErr.LoadFromException(oex);
					else
						throw;
				}

				// close catch block
				oErr.Resume = false;
				// The error state is cleared so it does not carry over to the next test.
				oErr.Clear();
			}

			// A null result equals only a null expected value.
			fPassed = sResult == sExpected;
			fRan = true;

			return fPassed;
		}

		/// <summary>
		/// AddJS emits a JS blcok into the current HTML stream which
		/// will cause the test run to be called in the browser.  this
		/// doesn't cause testing to be done immediately, because of
		/// the separation of servers and clients
		/// </summary>
		internal void AddJS() {
			// Only tests marked fJS emit script. All others produce no output here.
			if (fJS) {
				__Global.__Current.Response.Write("g_oJSRunner.addTest(new Test(\"");
				// sTest is written twice: once inside quotes as the test name, and once bare,
				// where the browser evaluates it as the function to run. sTest and sExpected are
				// written without escaping, so a quote inside them ends the JS string early.
				__Global.__Current.Response.Write(sTest);
				__Global.__Current.Response.Write("\", ");
				__Global.__Current.Response.Write(sTest);
				__Global.__Current.Response.Write(", \"");
				__Global.__Current.Response.Write(sExpected);
				__Global.__Current.Response.Write("\"));");
			}
		}
	}
}
