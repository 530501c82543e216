using System;
using System.Runtime.InteropServices;

namespace Wasabi.Runtime {
	/// <summary>
	/// <para>VBScript's Err object: the number, source and description of the last error caught.
	/// Number is 0 while there is none.</para>
	/// </summary>
	[Global]
	public sealed class Error {
		public int Number;
		public string Source = "";
		public string Description = "";
		/// <summary>
		/// Set by generated code while "On Error Resume Next" is in force.
		/// </summary>
		public bool Resume;
		public Exception Exception;

		public string Message {
			get { return Description; }
		}

		public string StackTrace {
			get { return Exception == null ? "" : Exception.StackTrace; }
		}

		public void Clear() {
			Number = 0;
			Source = "";
			Description = "";
			Exception = null;
		}

		/// <summary>
		/// Records a caught exception. Number is the one given to Raise, the socket or COM error
		/// code of those exceptions, and the HRESULT of any other.
		/// </summary>
		public void LoadFromException(Exception ex) {
			RaisedException raised = ex as RaisedException;
			ExternalException external = ex as ExternalException;
			Exception = ex;
			if (raised != null)
				Number = raised.Number;
			else if (external != null)
				Number = external.ErrorCode;
			else
				Number = ex.HResult;
			Source = ex.Source ?? "";
			Description = ex.Message;
		}

		// Callers that hold the exception as an object (`er.LoadFromException((object)ex)`).
		public void LoadFromException(object ex) {
			LoadFromException((Exception)ex);
		}

		public void Raise(int Number, [Optional] string Source, [Optional] string Description, [Optional] string HelpFile, object HelpContext = null) {
			RaiseException(Number, Source, Description, HelpFile);
		}

		public static void RaiseException(int Number, [Optional] string Source, [Optional] string Description, [Optional] string HelpFile) {
			throw new RaisedException(Number, Source, Description);
		}

		public override string ToString() {
			return Exception == null ? Description : Exception.ToString();
		}

		/// <summary>
		/// What Raise throws; it carries the error number back to LoadFromException.
		/// </summary>
		private sealed class RaisedException : Exception {
			public readonly int Number;

			public RaisedException(int number, string source, string description)
				: base(string.IsNullOrEmpty(description) ? "Error " + number : description) {
				Number = number;
				Source = source;
			}
		}
	}
}
