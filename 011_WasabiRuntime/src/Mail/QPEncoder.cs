using System.Text;

namespace Wasabi.Runtime.Mail {
	/// <summary>
	/// Quoted-printable encoding (RFC 2045): line breaks are kept, lines are cut with a soft break
	/// ("=") before 76 characters, and bytes other than printable ASCII become "=XX".
	/// </summary>
	internal sealed class QPEncoder {
		private const int MAXLINE = 76;
		private static readonly QPEncoder instance = new QPEncoder();

		public static QPEncoder GetInstance() {
			return instance;
		}

		public string EncodeString(string s, Encoding encoding) {
			StringBuilder sb = new StringBuilder();
			string[] rgsLines = s.Replace("\r\n", "\n").Split('\n');
			for (int iLine = 0; iLine < rgsLines.Length; iLine++) {
				if (iLine > 0)
					sb.Append("\r\n");
				byte[] rgb = encoding.GetBytes(rgsLines[iLine]);
				int cchLine = 0;
				for (int i = 0; i < rgb.Length; i++) {
					byte b = rgb[i];
					// Space and tab stay as they are except at the end of a line.
					bool fLiteral = (b >= 33 && b <= 126 && b != '=') || ((b == ' ' || b == '\t') && i < rgb.Length - 1);
					string sChunk = fLiteral ? ((char)b).ToString() : "=" + b.ToString("X2");
					if (cchLine + sChunk.Length > MAXLINE - 1) {
						sb.Append("=\r\n");
						cchLine = 0;
					}
					sb.Append(sChunk);
					cchLine += sChunk.Length;
				}
			}
			return sb.ToString();
		}
	}
}
