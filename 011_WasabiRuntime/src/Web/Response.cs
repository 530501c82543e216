/*
 * Script-facing response object that sends every call to one of two IResponse back ends, chosen
 * once in the constructor. ResponseWebResponse wraps the HttpResponse of a web request, and
 * ResponseTextWriter writes to standard output when there is no HttpContext. Text goes through
 * WriteS, which splits long strings into chunks. While a PictureOf call is running, WriteS appends
 * to a capture buffer instead of the back end. PictureOf calls can nest through a stack of
 * buffers. A console End aborts the thread with a shared marker that ResetAbort recognises, and
 * Redirect can prefix relative URLs with a base set beforehand.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Threading;
using System.Web;
using System.IO;
using Microsoft.Win32;
using Functional = Wasabi.Runtime.Functional;

namespace Wasabi.Runtime.Web {
	public sealed class Response : MarshalByRefObject {
		
		/// <summary>
		/// Largest chunk, in characters for text and bytes for binary data, handed on in one call;
		/// it equals 2^20.
		/// </summary>
		private const int MAXWRITE = 1048576;

		/// <summary>
		/// Holds the enclosing capture buffers while a nested PictureOf runs. A null current means
		/// no capture is active and writes go to the back end.
		/// </summary>
		private Stack<StringBuilder> states = new Stack<StringBuilder>();
		private StringBuilder current;
		/// <summary>
		/// Set by SetRedirectBase and prepended to relative URLs in Redirect.
		/// </summary>
		private string urlBase;
		/// <summary>
		/// The back end picked in the constructor; it never changes afterwards.
		/// </summary>
		private IResponse inner;
		
		[WasabiDontImport]
		public string PictureOf(Functional.Sub sub) {
			// Push installs an empty buffer, and Pop in finally restores the enclosing one even
			// when sub throws. If sub throws, the exception propagates and the captured text is
			// dropped.
			this.Push();
			string ret;
			try {
				sub();
			}
			finally {
				ret = Pop();
			}
			return ret;
		}

		[WasabiDontImport]
		public string PictureOf<T1>(Functional.Sub<T1> sub, T1 a) {
			// Same capture pattern as the parameterless overload, with the arguments forwarded to
			// the delegate; the overloads below repeat it for up to twenty arguments.
			this.Push();
			string ret;
			try {
				sub(a);
			}
			finally {
				ret = Pop();
			}
			return ret;
		}

		[WasabiDontImport]
		public string PictureOf<T1, T2>(Functional.Sub<T1, T2> sub, T1 a, T2 b) {
			this.Push();
			string ret;
			try {
				sub(a, b);
			}
			finally {
				ret = Pop();
			}
			return ret;
		}

		[WasabiDontImport]
		public string PictureOf<T1, T2, T3>(Functional.Sub<T1, T2, T3> sub, T1 a, T2 b, T3 c) {
			this.Push();
			string ret;
			try {
				sub(a, b, c);
			}
			finally {
				ret = Pop();
			}
			return ret;
		}

		[WasabiDontImport]
		public string PictureOf<T1, T2, T3, T4>(Functional.Sub<T1, T2, T3, T4> sub, T1 a, T2 b, T3 c, T4 d) {
			this.Push();
			string ret;
			try {
				sub(a, b, c, d);
			}
			finally {
				ret = Pop();
			}
			return ret;
		}

		[WasabiDontImport]
		public string PictureOf<T1, T2, T3, T4, T5>(Functional.Sub<T1, T2, T3, T4, T5> sub, T1 a, T2 b, T3 c, T4 d, T5 e) {
			this.Push();
			string ret;
			try {
				sub(a, b, c, d, e);
			}
			finally {
				ret = Pop();
			}
			return ret;
		}

		[WasabiDontImport]
		public string PictureOf<T1, T2, T3, T4, T5, T6>(Functional.Sub<T1, T2, T3, T4, T5, T6> sub, T1 a, T2 b, T3 c, T4 d, T5 e, T6 f) {
			this.Push();
			string ret;
			try {
				sub(a, b, c, d, e, f);
			}
			finally {
				ret = Pop();
			}
			return ret;
		}

		[WasabiDontImport]
		public string PictureOf<T1, T2, T3, T4, T5, T6, T7>(Functional.Sub<T1, T2, T3, T4, T5, T6, T7> sub, T1 a, T2 b, T3 c, T4 d, T5 e, T6 f, T7 g) {
			this.Push();
			string ret;
			try {
				sub(a, b, c, d, e, f, g);
			}
			finally {
				ret = Pop();
			}
			return ret;
		}

		[WasabiDontImport]
		public string PictureOf<T1, T2, T3, T4, T5, T6, T7, T8>(Functional.Sub<T1, T2, T3, T4, T5, T6, T7, T8> sub, T1 a, T2 b, T3 c, T4 d, T5 e, T6 f, T7 g, T8 h) {
			this.Push();
			string ret;
			try {
				sub(a, b, c, d, e, f, g, h);
			}
			finally {
				ret = Pop();
			}
			return ret;
		}

		[WasabiDontImport]
		public string PictureOf<T1, T2, T3, T4, T5, T6, T7, T8, T9>(Functional.Sub<T1, T2, T3, T4, T5, T6, T7, T8, T9> sub, T1 a, T2 b, T3 c, T4 d, T5 e, T6 f, T7 g, T8 h, T9 i) {
			this.Push();
			string ret;
			try {
				sub(a, b, c, d, e, f, g, h, i);
			}
			finally {
				ret = Pop();
			}
			return ret;
		}

		[WasabiDontImport]
		public string PictureOf<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>(Functional.Sub<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> sub, T1 a, T2 b, T3 c, T4 d, T5 e, T6 f, T7 g, T8 h, T9 i, T10 j) {
			this.Push();
			string ret;
			try {
				sub(a, b, c, d, e, f, g, h, i, j);
			}
			finally {
				ret = Pop();
			}
			return ret;
		}

		[WasabiDontImport]
		public string PictureOf<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11>(Functional.Sub<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> sub, T1 a, T2 b, T3 c, T4 d, T5 e, T6 f, T7 g, T8 h, T9 i, T10 j, T11 k) {
			this.Push();
			string ret;
			try {
				sub(a, b, c, d, e, f, g, h, i, j, k);
			}
			finally {
				ret = Pop();
			}
			return ret;
		}

		[WasabiDontImport]
		public string PictureOf<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(Functional.Sub<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> sub, T1 a, T2 b, T3 c, T4 d, T5 e, T6 f, T7 g, T8 h, T9 i, T10 j, T11 k, T12 l) {
			this.Push();
			string ret;
			try {
				sub(a, b, c, d, e, f, g, h, i, j, k, l);
			}
			finally {
				ret = Pop();
			}
			return ret;
		}

		[WasabiDontImport]
		public string PictureOf<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13>(Functional.Sub<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13> sub, T1 a, T2 b, T3 c, T4 d, T5 e, T6 f, T7 g, T8 h, T9 i, T10 j, T11 k, T12 l, T13 m) {
			this.Push();
			string ret;
			try {
				sub(a, b, c, d, e, f, g, h, i, j, k, l, m);
			}
			finally {
				ret = Pop();
			}
			return ret;
		}

		[WasabiDontImport]
		public string PictureOf<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14>(Functional.Sub<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14> sub, T1 a, T2 b, T3 c, T4 d, T5 e, T6 f, T7 g, T8 h, T9 i, T10 j, T11 k, T12 l, T13 m, T14 n) {
			this.Push();
			string ret;
			try {
				sub(a, b, c, d, e, f, g, h, i, j, k, l, m, n);
			}
			finally {
				ret = Pop();
			}
			return ret;
		}

		[WasabiDontImport]
		public string PictureOf<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15>(Functional.Sub<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15> sub, T1 a, T2 b, T3 c, T4 d, T5 e, T6 f, T7 g, T8 h, T9 i, T10 j, T11 k, T12 l, T13 m, T14 n, T15 o) {
			this.Push();
			string ret;
			try {
				sub(a, b, c, d, e, f, g, h, i, j, k, l, m, n, o);
			}
			finally {
				ret = Pop();
			}
			return ret;
		}

		[WasabiDontImport]
		public string PictureOf<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16>(Functional.Sub<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16> sub, T1 a, T2 b, T3 c, T4 d, T5 e, T6 f, T7 g, T8 h, T9 i, T10 j, T11 k, T12 l, T13 m, T14 n, T15 o, T16 p) {
			this.Push();
			string ret;
			try {
				sub(a, b, c, d, e, f, g, h, i, j, k, l, m, n, o, p);
			}
			finally {
				ret = Pop();
			}
			return ret;
		}

		[WasabiDontImport]
		public string PictureOf<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17>(Functional.Sub<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17> sub, T1 a, T2 b, T3 c, T4 d, T5 e, T6 f, T7 g, T8 h, T9 i, T10 j, T11 k, T12 l, T13 m, T14 n, T15 o, T16 p, T17 q) {
			this.Push();
			string ret;
			try {
				sub(a, b, c, d, e, f, g, h, i, j, k, l, m, n, o, p, q);
			}
			finally {
				ret = Pop();
			}
			return ret;
		}

		[WasabiDontImport]
		public string PictureOf<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18>(Functional.Sub<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18> sub, T1 a, T2 b, T3 c, T4 d, T5 e, T6 f, T7 g, T8 h, T9 i, T10 j, T11 k, T12 l, T13 m, T14 n, T15 o, T16 p, T17 q, T18 r) {
			this.Push();
			string ret;
			try {
				sub(a, b, c, d, e, f, g, h, i, j, k, l, m, n, o, p, q, r);
			}
			finally {
				ret = Pop();
			}
			return ret;
		}

		[WasabiDontImport]
		public string PictureOf<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19>(Functional.Sub<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19> sub, T1 a, T2 b, T3 c, T4 d, T5 e, T6 f, T7 g, T8 h, T9 i, T10 j, T11 k, T12 l, T13 m, T14 n, T15 o, T16 p, T17 q, T18 r, T19 s) {
			this.Push();
			string ret;
			try {
				sub(a, b, c, d, e, f, g, h, i, j, k, l, m, n, o, p, q, r, s);
			}
			finally {
				ret = Pop();
			}
			return ret;
		}

		[WasabiDontImport]
		public string PictureOf<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20>(Functional.Sub<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20> sub, T1 a, T2 b, T3 c, T4 d, T5 e, T6 f, T7 g, T8 h, T9 i, T10 j, T11 k, T12 l, T13 m, T14 n, T15 o, T16 p, T17 q, T18 r, T19 s, T20 t) {
			// Largest overload: twenty arguments, captured the same way as the others.
			this.Push();
			string ret;
			try {
				sub(a, b, c, d, e, f, g, h, i, j, k, l, m, n, o, p, q, r, s, t);
			}
			finally {
				ret = Pop();
			}
			return ret;
		}

		/// <summary>
		/// Saves the current buffer, which is null at the outermost level, so the matching Pop
		/// restores direct output to the back end.
		/// </summary>
		private void Push() {
			states.Push(current);
			current = new StringBuilder();
		}

		/// <summary>
		/// Must follow a Push; with an empty stack, states.Pop throws InvalidOperationException.
		/// </summary>
		private string Pop() {
			string ret = current.ToString();
			current = states.Pop();
			return ret;
		}

		/// <summary>
		/// Marker passed as the abort state by the console End, so ResetAbort can tell its own
		/// aborts from others.
		/// </summary>
		internal static object abortFlag = new object();

		/// <summary>
		/// Cancels the abort only when its state is abortFlag; any other ThreadAbortException keeps
		/// unwinding the thread.
		/// </summary>
		public static void ResetAbort(ThreadAbortException ex) {
			if (ex.ExceptionState == Response.abortFlag) {
				Thread.ResetAbort();
			}
		}

		internal Response(HttpContext webContext) {
			// A null context means a console run, so output goes to standard output.
			if (webContext != null) {
				inner = new ResponseWebResponse(webContext);
			} else {
				inner = new ResponseTextWriter();
			}
		}

		public void Write(object s) {
			WriteS(Runtime.Conversion.CStr(s));
		}

		internal void WriteS(string s) {
			// Strings up to MAXWRITE go out in one step. Longer ones are cut into chunks, so
			// 2,500,000 characters become 1,048,576, 1,048,576 and 402,848, each handled by the
			// short branch.
			int max = s.Length;
			if (max <= MAXWRITE) {
				// During a capture, text builds up in the buffer and nothing reaches the back end.
				if (current != null) {
					current.Append(s);
				} else {
					this.inner.Write(s);
				}
			} else {
				int index = 0;
				while (index < max) {
					int cch;
					int remaining = max - index;
					cch = Math.Min(remaining, MAXWRITE);
					WriteS(s.Substring(index, cch));
					index += cch;
				}
			}
		}

		public void Add(string headervalue, string headername) {
			// Takes the value first and the name second, which is the reverse of Addheader.
			inner.Add(headervalue, headername);
		}

		public void Addheader(string name, string value) {
			inner.Addheader(name, value);
		}

		public void AppendToLog(string entry) {
			inner.AppendToLog(entry);
		}

		public void BinaryWrite(object data) {

			// Capture buffers hold text only, so binary output is refused while any PictureOf is
			// running.
			if (current != null) {
				throw new NotSupportedException("Binary Picture functions are not supported");
			}
			inner.BinaryWrite(data);
		}

		private sealed class ResponseTextWriter : IResponse {

			/// <summary>
			/// Null until first asked; the console probe then runs once and its result is cached.
			/// </summary>
			private static bool? win32;
			internal static bool UseWin32 {
				get {
					if (!win32.HasValue) {
						try {
							// Reading BufferWidth throws IOException when there is no console
							// buffer to read, which decides how Pause waits.
							int x = Console.BufferWidth;
							win32 = true;
							return true;
						}
						catch (System.IO.IOException) {
							win32 = false;
							return false;
						}
					}
					return win32.Value;
				}
			}

			private StreamWriter baseWriter;
			private StreamWriter writer;
			private HttpCookieCollection cookies;

			public ResponseTextWriter() {
				// Both fields start as the same standard-output writer, using UTF-8 without a byte
				// order mark; AutoFlush sends each Write out at once.
				this.baseWriter = this.writer = new StreamWriter(Console.OpenStandardOutput(0), new UTF8Encoding(false, false));
				writer.AutoFlush = true;
				// Cookies are only held here in memory; nothing in this writer outputs them.
				this.cookies = new HttpCookieCollection();
			}

			public void Write(string s) {
				writer.Write(s);
			}

			public void Add(string headervalue, string headername) {
				throw new NotImplementedException();
			}

			public void Addheader(string name, string value) {
				throw new NotImplementedException();
			}

			public void AppendToLog(string entry) {
				throw new NotImplementedException();
			}

			public void BinaryWrite(object data) {
				throw new NotImplementedException();
			}

			public void Clear() {
				throw new NotImplementedException();
			}

			public void End() {
				// Tags the abort with abortFlag so that Response.ResetAbort can cancel it.
				Thread.CurrentThread.Abort(Response.abortFlag);
			}

			public void Flush() {
				throw new NotImplementedException();
			}

			public bool IsClientConnected() {
				throw new NotImplementedException();
			}

			public void Pics(string headervalue) {
				throw new NotImplementedException();
			}

			public void Redirect(string url) {
				throw new NotImplementedException();
			}

			public void Redirect(string url, bool endResponse) {
				throw new NotImplementedException();
			}

			public void WriteBlock(int iBlockNumber) {
				throw new NotImplementedException();
			}

			public bool Buffer {
				get {
					throw new NotImplementedException();
				}
				set {
					throw new NotImplementedException();
				}
			}

			public string CacheControl {
				get {
					throw new NotImplementedException();
				}
				set {
					throw new NotImplementedException();
				}
			}

			public string CharSet {
				get {
					// Returns the encoding's display name, such as "Unicode (UTF-8)", not a
					// charset token.
					return this.writer.Encoding.EncodingName;
				}
				set {
					// Flush before swapping writers so text buffered under the old encoding
					// reaches the stream first. The new writer also flushes each write at once.
					this.writer.Flush();
					// If Encoding.GetEncoding rejects the name it throws before the assignment, so
					// the old writer stays in use.
					this.writer = new StreamWriter(this.writer.BaseStream, Encoding.GetEncoding(value));
					this.writer.AutoFlush = true;
				}
			}

			public int CodePage {
				get {
					return this.writer.Encoding.CodePage;
				}
				set {
					// Same swap as CharSet but by number, so 65001 selects UTF-8; an unsupported
					// number throws and leaves the current writer in place.
					this.writer.Flush();
					this.writer = new StreamWriter(this.writer.BaseStream, Encoding.GetEncoding(value));
					this.writer.AutoFlush = true;
				}
			}

			public string ContentType {
				get {
					throw new NotImplementedException();
				}
				set {
					throw new NotImplementedException();
				}
			}

			public System.Web.HttpCookieCollection Cookies {
				get {
					return this.cookies;
				}
			}

			public int Expires {
				get {
					throw new NotImplementedException();
				}
				set {
					throw new NotImplementedException();
				}
			}

			public DateTime ExpiresAbsolute {
				get {
					throw new NotImplementedException();
				}
				set {
					throw new NotImplementedException();
				}
			}

			public string Status {
				get {
					throw new NotImplementedException();
				}
				set {
					throw new NotImplementedException();
				}
			}

			public void Pause() {
				// With a console buffer, waits for one key without echoing it; otherwise, such as
				// when input is redirected, it reads a whole line.
				if (UseWin32) {
					Console.ReadKey(true);
				}
				else {
					Console.ReadLine();
				}
			}

			public void BinaryWrite(byte[] rgByte, int ixOffset, int cBytes) {
				throw new NotImplementedException();
			}

			public NameValueCollection Headers {
				get {
					throw new NotImplementedException();
				}
			}
		}

		private sealed class ResponseWebResponse : IResponse {
			private HttpResponse response;
			/// <summary>
			/// Local copy of the headers set through Add and Addheader, returned when the live
			/// header collection cannot be read.
			/// </summary>
			private NameValueCollection headers;
			/// <summary>
			/// Starts true and turns false after the first failed read of HttpResponse.Headers, so
			/// the read is not tried again.
			/// </summary>
			private bool fGetHeaders = true;

			public ResponseWebResponse(HttpContext context) {
				this.response = context.Response;
				this.headers = new NameValueCollection();
			}

			public void Write(string s) {
				response.Write(s);
			}

			public void Add(string headervalue, string headername) {
				this.response.AddHeader(headername, headervalue);
				// The indexer keeps only the last value per name, while the response itself
				// receives every AddHeader call.
				this.headers[headername] = headervalue;
			}

			public void Addheader(string name, string value) {
				this.response.AddHeader(name, value);
				this.headers[name] = value;
			}

			public void AppendToLog(string entry) {
				this.response.AppendToLog(entry);
			}

			public void BinaryWrite(object data) {
				// Anything other than a byte array throws InvalidCastException. The data goes out
				// in MAXWRITE-byte slices, so 3,000,000 bytes become 1,048,576, 1,048,576 and
				// 902,848.
				byte[] buf = (byte[]) data;
				int remaining = buf.Length;

				int num = 0;
				while (num < remaining) {
					int cch;
					int temp1 = remaining - num;
					cch = Math.Min(temp1, MAXWRITE);
					this.BinaryWrite(buf, num, cch);
					num += cch;
				}
			}

			public void Clear() {
				this.response.Clear();
			}

			public void End() {
				this.response.End();
			}

			public void Flush() {
				this.response.Flush();
			}

			public bool IsClientConnected() {
				return this.response.IsClientConnected;
			}

			public void Pics(string headervalue) {
				this.response.Pics(headervalue);
			}

			public void Redirect(string url) {
				// This overload always ends the response after redirecting.
				this.response.Redirect(url, true);
			}

			public void Redirect(string url, bool endResponse) {
				this.response.Redirect(url, endResponse);
			}

			public void WriteBlock(int iBlockNumber) {
				// Block writes throw NotImplementedException in both back ends.
				throw new NotImplementedException();
			}

			public bool Buffer {
				get {
					return this.response.Buffer;
				}
				set {
					this.response.Buffer = value;
				}
			}

			public string CacheControl {
				get {
					return this.response.CacheControl;
				}
				set {
					this.response.CacheControl = value;
				}
			}

			public string CharSet {
				get {
					return this.response.Charset;
				}
				set {
					this.response.Charset = value;
				}
			}

			public int CodePage {
				get {
					return this.response.ContentEncoding.CodePage;
				}
				set {
					this.response.ContentEncoding = Encoding.GetEncoding(value);
				}
			}

			public string ContentType {
				get {
					return this.response.ContentType;
				}
				set {
					this.response.ContentType = value;
				}
			}

			public System.Web.HttpCookieCollection Cookies {
				get {
					return this.response.Cookies;
				}
			}

			public int Expires {
				get {
					return this.response.Expires;
				}
				set {
					this.response.Expires = value;
				}
			}

			public DateTime ExpiresAbsolute {
				get {
					return this.response.ExpiresAbsolute;
				}
				set {
					this.response.ExpiresAbsolute = value;
				}
			}

			public string Status {
				get {
					return this.response.Status;
				}
				set {
					this.response.Status = value;
				}
			}

			public void Pause() {
				throw new NotImplementedException();
			}

			public void BinaryWrite(byte[] rgByte, int ixOffset, int cBytes) {
				// A count of zero or less writes nothing. The array is passed as is only when it
				// covers exactly offset 0 and its full length. Otherwise the slice is copied out,
				// because HttpResponse.BinaryWrite takes a whole array.
				if (cBytes > 0) {
					byte[] b = rgByte;
					if (ixOffset > 0 || cBytes != rgByte.Length) {
						b = new byte[cBytes];
						Array.Copy(rgByte, ixOffset, b, 0, cBytes);
					}
					this.response.BinaryWrite(b);
				}
			}

			private NameValueCollection InternalGetHeaders() {
				return this.response.Headers;
			}

			public NameValueCollection Headers {
				get {
					// Tries the live headers of the response. PlatformNotSupportedException or
					// MissingMethodException turns further attempts off, and from then on the
					// local copy is returned.
					if (fGetHeaders) {
						try {
							return InternalGetHeaders();
						}
						catch (PlatformNotSupportedException) {
							fGetHeaders = false;
						}
						catch (MissingMethodException) {
							fGetHeaders = false;
						}
					}
					return this.headers;
				}
			}
		}

		/// <summary>
		/// Contract that both back ends implement and that Response forwards most of its members
		/// to.
		/// </summary>
		private interface IResponse {
			void Write(string s);
			void Add(string headervalue, string headername);
			void Addheader(string name, string value);
			void AppendToLog(string entry);
			void BinaryWrite(object data);
			void BinaryWrite(byte[] rgByte, int ixOffset, int cBytes);
			void Clear();
			void End();
			void Flush();
			bool IsClientConnected();
			void Pics(string headervalue);
			void Redirect(string url);
			void Redirect(string url, bool endResponse);
			void WriteBlock(int iBlockNumber);
			bool Buffer { get; set; }
			string CacheControl { get; set; }
			string CharSet { get; set; }
			int CodePage { get; set; }
			string ContentType { get; set; }
			HttpCookieCollection Cookies { get; }
			NameValueCollection Headers { get; }
			int Expires { get; set; }
			DateTime ExpiresAbsolute { get; set; }
			string Status { get; set; }
			void Pause();
		}

		public void Clear() {
			if (current != null) {
				// During a capture, only the innermost buffer is emptied; enclosing buffers and
				// output already sent stay untouched.
				current.Length = 0;
			} else {
				this.inner.Clear();
			}
		}

		public void End() {
			// On the console this aborts the thread with abortFlag; on the web it calls
			// HttpResponse.End.
			this.inner.End();
		}

		public void Flush() {
			this.inner.Flush();
		}

		public bool IsClientConnected() {
			return this.inner.IsClientConnected();
		}

		public void Pics(string headervalue) {
			this.inner.Pics(headervalue);
		}

		public void Redirect(string url) {
			// Defaults endResponse to true, so the base-URL rule below still applies.
			this.Redirect(url, true);
		}

		public void Redirect(string url, bool endResponse) {
			// A relative URL gets the base prepended, so a base of "/app/" and "page.asp" give
			// "/app/page.asp". Any URL starting with "http" is left as is, including a relative
			// one such as "httpdocs/a".
			if (!String.IsNullOrEmpty(urlBase) && !url.StartsWith("http")) {
				url = urlBase + url;
			}
			this.inner.Redirect(url, endResponse);
		}

		public void SetRedirectBase(string url) {
			// A null or empty value turns prefixing off in Redirect.
			this.urlBase = url;
		}

		public void WriteBlock(int iBlockNumber) {
			this.inner.WriteBlock(iBlockNumber);
		}

		public bool Buffer {
			get {
				return this.inner.Buffer;
			}
			set {
				this.inner.Buffer = value;
			}
		}

		public string CacheControl {
			get {
				return this.inner.CacheControl;
			}
			set {
				this.inner.CacheControl = value;
			}
		}

		public string CharSet {
			get {
				return this.inner.CharSet;
			}
			set {
				this.inner.CharSet = value;
			}
		}

		public int CodePage {
			get {
				return this.inner.CodePage;
			}
			set {
				this.inner.CodePage = value;
			}
		}

		public string ContentType {
			get {
				return this.inner.ContentType;
			}
			set {
				this.inner.ContentType = value;
			}
		}

		public System.Web.HttpCookieCollection Cookies {
			get {
				return this.inner.Cookies;
			}
		}

		public NameValueCollection Headers {
			get {
				return this.inner.Headers;
			}
		}

		public int Expires {
			get {
				return this.inner.Expires;
			}
			set {
				this.inner.Expires = value;
			}
		}

		public DateTime ExpiresAbsolute {
			get {
				return this.inner.ExpiresAbsolute;
			}
			set {
				this.inner.ExpiresAbsolute = value;
			}
		}

		public string Status {
			get {
				return this.inner.Status;
			}
			set {
				this.inner.Status = value;
			}
		}

		public void Pause() {
			// Only the console back end waits for input; the web back end throws
			// NotImplementedException.
			this.inner.Pause();
		}

		public void BinaryWrite(byte[] rgByte, int ixOffset, int cBytes) {
			// Goes straight to the back end; the web back end copies the requested slice before
			// writing it.
			this.inner.BinaryWrite(rgByte, ixOffset, cBytes);
		}
	}
}
