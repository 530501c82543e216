using System;
using Wasabi.Util;

namespace Wasabi.Runtime {
	/// <summary>
	/// <para>Tests on values and on the machine, as in VBScript's information functions.</para>
	/// </summary>
	[Global]
	public static class Information {
		/// <summary>
		/// The date that stands for "no date"; CStr shows it as an empty string.
		/// </summary>
		public static readonly DateTime vbInvalidDate = DateTime.MinValue;

		[AlsoExistsOnClient]
		public static bool IsNumeric([AllowDbNull] object exp) {
			if (exp == null || exp is DBNull)
				return false;
			return Microsoft.VisualBasic.Information.IsNumeric(exp);
		}

		public static bool IsDate([AllowDbNull] object exp) {
			if (exp is DateTime)
				return !IsInvalidValue(exp);
			return Microsoft.VisualBasic.Information.IsDate(exp);
		}

		public static bool IsArray(object exp) {
			return exp is Array;
		}

		public static bool IsDbNull([AllowDbNull] object exp) {
			return exp is DBNull;
		}

		/// <summary>
		/// True for the values that mean "no value": vbInvalidDate for now.
		/// </summary>
		public static bool IsInvalidValue([AllowDbNull] object exp) {
			return exp is DateTime && (DateTime)exp == vbInvalidDate;
		}

		/// <summary>
		/// The VB name of the value's type, for example "String", "Date", "Byte()".
		/// </summary>
		public static string TypeName([AllowDbNull] object exp) {
			return Microsoft.VisualBasic.Information.TypeName(exp);
		}

		/// <summary>
		/// Upper bound of the given dimension (1-based, default 1); -1 for an empty array.
		/// </summary>
		public static int UBound(Array rg, [System.Runtime.InteropServices.Optional] int? dimension) {
			return rg.GetUpperBound((dimension ?? 1) - 1);
		}

		public static int LBound(Array rg, [System.Runtime.InteropServices.Optional] int? dimension) {
			return rg.GetLowerBound((dimension ?? 1) - 1);
		}

		public static bool IsRunningOnMono() {
			return ServerEnvironment.IsRunningOnMono();
		}

		public static bool IsRunningWindows() {
			return ServerEnvironment.IsRunningWindows();
		}

		public static bool IsRunningUnix() {
			return ServerEnvironment.IsRunningUnix();
		}

		public static bool IsRunning64Bit() {
			return ServerEnvironment.IsRunning64Bit();
		}
	}
}
