using System.IO;
using System.Text;

namespace Wasabi.Runtime {
	/// <summary>
	/// A readable stream over the bytes of a string, one byte per character in code page 1252,
	/// the way raw mail text is held in strings.
	/// </summary>
	public sealed class StringStream : MemoryStream {
		public StringStream(string s) : base(Encoding.GetEncoding(1252).GetBytes(s ?? "")) {
		}
	}
}
