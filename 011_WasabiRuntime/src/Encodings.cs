/*
 * Exposes Windows-1250 and Windows-1252 as Encoding objects through a private Encoding subclass
 * that forwards each conversion to the stock encoding for that code page. Each property read
 * builds a new wrapper, whose constructor fetches the stock encoding once into a field that every
 * override then reads.
 */
using System;
using System.Text;

namespace Wasabi.Runtime {
    /// <summary>
    /// <para>Provides a set of encodings that should be public, but are not.</para>
    /// </summary>
    [Global]
    public static class Encodings {
        /// <summary>
        /// <para>Returns the 'Windows-1250' encoding.</para>
        /// </summary>
        public static Encoding Windows1250 {
            get {
                // A new wrapper is built on every read, so two reads never return the same
                // instance.
                return new HackedWindowsEncoding(1250);
            }
        }

        /// <summary>
        /// <para>Returns the 'Windows-1252' encoding.</para>
        /// </summary>
        public static Encoding Windows1252 {
            get {
                return new HackedWindowsEncoding(1252);
            }
        }

        private class HackedWindowsEncoding : Encoding {
            Encoding encStock;

            /// <summary>
            /// The code page goes to the base class while encStock does the conversions; only 1250
            /// and 1252 are accepted, and any other value throws ArgumentException.
            /// </summary>
            public HackedWindowsEncoding(int codePage) : base(codePage) {
                switch (codePage) {
                    case 1250:
                    case 1252:
                        encStock = Encoding.GetEncoding(codePage);
                        break;
                    default:
                        throw new ArgumentException("CodePage " + codePage + " not supported. HackedWindowsEncoding objects are only meant to be used with Windows-1250 or Windows-1252 as their underlying Encoding object. What gives?", "encStock");
                }
            }

            public override string BodyName {
                // Reports the stock encoding's HeaderName as the body name.
                get { return encStock.HeaderName; }
            }

            public override int GetByteCount(char[] chars, int index, int count) {
                // This and the other conversion overrides pass their arguments to encStock
                // unchanged, so counts, results and exceptions match the stock encoding.
                return encStock.GetByteCount(chars, index, count);
            }

            public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex) {
                return encStock.GetBytes(chars, charIndex, charCount, bytes, byteIndex);
            }

            public override int GetCharCount(byte[] bytes, int index, int count) {
                return encStock.GetCharCount(bytes, index, count);
            }

            public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex) {
                return encStock.GetChars(bytes, byteIndex, byteCount, chars, charIndex);
            }

            public override int GetMaxByteCount(int charCount) {
                return encStock.GetMaxByteCount(charCount);
            }

            public override int GetMaxCharCount(int byteCount) {
                return encStock.GetMaxCharCount(byteCount);
            }
        }
    }

}
