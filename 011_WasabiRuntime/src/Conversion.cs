using System;
using System.Runtime;
using System.Globalization;

namespace Wasabi.Runtime {
    /// <summary>
    /// <para>Contains conversion functions used in VBScript, WASABI code, and every language that came from the BASIC language.</para>
    /// </summary>
    [Global]
    public static partial class Conversion {

        /// <summary>
        /// <para>Converts an expression to a string.</para>
        /// </summary>
        /// <param name="exp">An object to convert to a string.</param>
        /// <returns>string</returns>
        [AlsoExistsOnClient]
        public static string CStr([AllowDbNull]this object exp) {
            // Null, DBNull and values that Information.IsInvalidValue rejects all become an empty
            // string, so callers never see null from here.
            if (exp == null || exp is DBNull || Information.IsInvalidValue(exp))
                return "";
            return Convert.ToString(exp);
        }

        /// <summary>
        /// <para>Converts an expression to an integer</para>
        /// </summary>
        /// <param name="exp">The input value</param>
        /// <returns>The value as an integer</returns>
        [WasabiDontImport]
        public static int CLng(int exp) {
            return exp;
        }

        /// <summary>
        /// <para>Converts an expression to an integer.</para>
        /// </summary>
        /// <param name="exp">An object to convert to an integer.</param>
        /// <returns>integer</returns>
        [AlsoExistsOnClient]
        public static int CLng(object exp) {
            if (exp == null)
                return 0;
            try {
                IConvertible cvt = exp as IConvertible;
                // Strings are left out of the IConvertible path so that they go through the
                // integer-then-double parsing below.
                if (cvt != null && !(exp is string)) {
                    // For non-strings this uses the IConvertible conversion, so a double such as
                    // 2.5 follows that conversion's own rounding.
                    return cvt.ToInt32(CultureInfo.CurrentCulture);
                }

                string str = CStr(exp);
                // An empty string, which includes null, DBNull and invalid values after CStr,
                // yields 0 and never throws.
                if (str == "")
                    return 0;
                int i;
                if (Int32.TryParse(str, out i))
                    return Convert.ToInt32(i);
                // Decimal text is rounded with Math.Round, which rounds halves to even: "2.5"
                // gives 2 and "3.5" gives 4.
                return Convert.ToInt32(Math.Round(Double.Parse(str), 0));
            }
            catch (FormatException fe) {
                // Every failure is rethrown with the input text in the message; the original
                // exception is kept as the inner exception.
                throw new FormatException("Can't parse '" + exp.ToString() + "'", fe);
            }
            catch (OverflowException oe) {
                throw new OverflowException("Overflow parsing '" + exp.ToString() + "'", oe);
            }
            catch (Exception er) {
                throw new Exception("Other error parsing '" + exp.ToString() + "'", er);
            }
        }

        /// <summary>
        /// <para>Converts an expression to a Boolean value.</para>
        /// </summary>
        /// <param name="exp">An object to convert to a Boolean value.</param>
        /// <returns>Boolean</returns>
        public static bool CBool(object exp) {
            double d;
            // Numeric text is tested first, so "0" gives false and "-1" gives true; anything else
            // is left to Convert.ToBoolean.
            if (Double.TryParse(CStr(exp), out d))
                return Convert.ToBoolean(d);
            return Convert.ToBoolean(exp);
        }

        /// <summary>
        /// <para>Converts an expression to a DateTime value.</para>
        /// </summary>
        /// <param name="exp">An object to convert to a DateTime value.</param>
        /// <returns>DateTime</returns>
        [AlsoExistsOnClient]
        public static DateTime CDate(object exp) {
            DateTime val;
            if (exp is DateTime)
                return (DateTime)exp;

            string sval = CStr(exp);
            // The current culture is tried first. The invariant culture is only a fallback, and it
            // throws if that parse also fails.
            if (!DateTime.TryParse(
                sval,
                DateTimeFormatInfo.CurrentInfo,
                DateTimeStyles.None,
                out val))
                val = DateTime.Parse(sval, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None);

            return val;
        }

        /// <summary>
        /// <para>Converts an expression to double type.</para>
        /// </summary>
        /// <param name="exp">An object to convert to a double type.</param>
        /// <returns>double</returns>
        [AlsoExistsOnClient]
        public static double CDbl(object exp) {
            return Convert.ToDouble(exp);
        }

        /// <summary>
        /// <para>Converts an expression to DateTime value with the milliseconds zeroed out.</para>
        /// </summary>
        /// <param name="dt">An object to convert to a DateTime value.</param>
        /// <returns>DateTime</returns>
        public static DateTime DateTimeNoMilliseconds(DateTime dt) {
            // Drops the whole sub-second part, not just milliseconds, and the Kind becomes
            // Unspecified.
            return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }

        /// <summary>
        /// <para>Converts an expression to a hexadecimal value.</para>
        /// </summary>
        /// <param name="exp">An object to convert to a hexadecimal value.</param>
        /// <returns>string</returns>
        public static string Hex(object exp) {
            int i = Convert.ToInt32(exp);
            // A negative input prints as its 32-bit two's complement, so -1 gives "ffffffff".
            return Convert.ToString(i, 16);
        }

        /// <summary>
        /// <para>Converts an expression to an octal value.</para>
        /// </summary>
        /// <param name="exp">An object to convert to an octal value.</param>
        /// <returns>string</returns>
        public static string Oct(object exp) {
            int i = Convert.ToInt32(exp);
            return Convert.ToString(i, 8);
        }

        /// <summary>
        /// <para>Converts an expression to the largest integer not greater than the expression.</para>
        /// </summary>
        /// <param name="exp">An object to convert to a integer..</param>
        /// <returns>int</returns>
        [AlsoExistsOnClient]
        public static int Int(object exp) {
            double d = Convert.ToDouble(exp);
            int i = (int)d;
            // The cast truncates toward zero. For negative fractions that lands above d, so one is
            // subtracted to get the floor: -2.3 casts to -2, then gives -3.
            if (i > d) //This only happens with the Int function in cases where -2.3333 rolls over to -3
                return i - 1;
            return i;
        }

        /// <summary>
        /// <para>Converts an expression to an integer.</para>
        /// </summary>
        /// <param name="exp">An object to convert to a integer.</param>
        /// <returns>int</returns>
        public static int Fix(object exp) {
            double i = Convert.ToDouble(exp);
            // Rounds toward zero on both sides, so -2.7 gives -2 and 2.7 gives 2.
            if (i < 0) {
                // Return smallest integer greater than or equal to number.
                return Convert.ToInt32(System.Math.Ceiling(i));
            }
            else {
                return Convert.ToInt32(System.Math.Floor(i));
            }
        }

        /// <summary>
        /// <para>Converts an expression to a number value.</para>
        /// </summary>
        /// <param name="exp">An object to convert to a number value.</param>
        /// <returns>int</returns>
        public static int CByte(object exp) {
            int i = Convert.ToInt32(exp);
            // Only 0 to 255 is accepted; the result is returned as an int, not a byte.
            if (i >= 0 && i <= 255)
                return i;
            throw new OverflowException();
        }

        /// <summary>
        /// <para>Returns the expression unchanged, or throws if it is a DBNull object.</para>
        /// </summary>
        /// <param name="exp">An object that must not be a DBNull object.</param>
        /// <returns>The expression.</returns>
        public static object UnNull([AllowDbNull]object exp) {
            if (exp is DBNull)
                throw new InvalidCastException();
            return exp;
        }

        /// <summary>
        /// <para>Handles a simplified try/catch pattern, where you only need to catch
        /// an Error object.</para>
        /// </summary>
        /// <param name="fxnTry">A callback method</param>
        /// <param name="fxnCatch">A method that takes an Error object that callbacks a method.</param>
        public static void TryCatch(Functional.Sub fxnTry, Functional.Sub<Error> fxnCatch) {
            try {
                fxnTry();
            }
            catch (Exception er) {
                // Any exception thrown by fxnTry is turned into an Error and passed to fxnCatch,
                // so nothing propagates unless fxnCatch throws.
                Error err = new Error();
                err.LoadFromException(er);
                fxnCatch(err);
            }
        }


    }
}
