using System.Web;
using Wasabi.Runtime.Web;

namespace Wasabi.Runtime {
	/// <summary>
	/// <para>Base of a program's __Global class: the ASP objects of the request being served.
	/// A program makes one __Global per request (its __Current, dropped by __RESET), and the
	/// objects come from the Context of the calling thread.</para>
	/// </summary>
	public abstract class GlobalBase {
		/// <summary>
		/// The request's sDebug marker, set by the program's HttpHandler. Code compares debug ids
		/// against it with EndsWith, so until a handler sets it, it holds the marker the handler
		/// stores for a missing sDebug, which no id ends with.
		/// </summary>
		public string _sDebug = " * * * UNSET/NULL * * * ";

		/// <summary>
		/// A thread that served an earlier request still holds that request's Context; it is
		/// replaced when this one is made for another HttpContext.
		/// </summary>
		protected GlobalBase() {
			if (Context.Current.webContext != HttpContext.Current)
				Context.Current = new Context();
		}

		public Request Request {
			get { return Context.Current.Request; }
		}

		public Response Response {
			get { return Context.Current.Response; }
		}

		public Server Server {
			get { return Context.Current.Server; }
		}

		public Session Session {
			get { return Context.Current.Session; }
		}

		public Application Application {
			get { return Context.Current.Application; }
		}

		/// <summary>
		/// The ASP.NET trace of the request; null outside a web request.
		/// </summary>
		public TraceContext Trace {
			get { return Context.Current.Trace; }
		}

		// VBScript's built-in functions, callable unqualified from a program's __Global.
		protected static int Len(string s) { return Strings.Len(s); }
		protected static string Left(string s, double length) { return Strings.Left(s, Conversion.CLng(length)); }
		protected static string Chr(int code) { return Strings.Chr(code); }
		protected static string ChrW(int code) { return Strings.ChrW(code); }
		protected static string[] Split(string s, string delimiter, int? limit = null) { return Strings.Split(s, delimiter, limit, null); }
		protected static string Join(object[] list, string delimiter) { return Strings.Join(list, delimiter); }
		protected static string Replace(string s, string find, string replaceWith, object start, object count, object compare) { return Strings.Replace(s, find, replaceWith, start, count, compare); }
		protected static string CStr([AllowDbNull] object exp) { return Conversion.CStr(exp); }
		protected static int CLng(object exp) { return Conversion.CLng(exp); }
		protected static bool IsNumeric([AllowDbNull] object exp) { return Information.IsNumeric(exp); }
		protected static int UBound(System.Array rg) { return Information.UBound(rg, null); }

		/// <summary>
		/// a when f is true, else b; both are evaluated.
		/// </summary>
		protected static object IIf(bool f, object a, object b) { return f ? a : b; }

		/// <summary>
		/// The requested page relative to the application, for example "~/default.asp".
		/// </summary>
		public static string GetPath(HttpContext context) {
			return context.Request.AppRelativeCurrentExecutionFilePath;
		}
	}
}
