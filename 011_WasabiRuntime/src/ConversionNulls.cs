using System;

namespace Wasabi.Runtime {
	public static partial class Conversion {
		/// <summary>
		/// Null and DBNull become 0; anything else goes through CLng.
		/// </summary>
		public static int NullToZero([AllowDbNull] object exp) {
			return IsNull(exp) ? 0 : CLng(exp);
		}

		public static int NullToNegativeOne([AllowDbNull] object exp) {
			return IsNull(exp) ? -1 : CLng(exp);
		}

		public static double NullToZeroDbl([AllowDbNull] object exp) {
			return IsNull(exp) ? 0 : CDbl(exp);
		}

		public static string NullToBlank([AllowDbNull] object exp) {
			return CStr(exp);
		}

		public static bool NullToBool([AllowDbNull] object exp) {
			return !IsNull(exp) && CBool(exp);
		}

		public static DateTime NullToInvalidDate([AllowDbNull] object exp) {
			return IsNull(exp) ? Information.vbInvalidDate : CDate(exp);
		}

		public static int CInt(object exp) {
			return CLng(exp);
		}

		/// <summary>
		/// A number as text, with a leading space when it is not negative.
		/// </summary>
		public static string Str(object exp) {
			return Microsoft.VisualBasic.Conversion.Str(exp);
		}

		private static bool IsNull(object exp) {
			return exp == null || exp is DBNull;
		}
	}
}
