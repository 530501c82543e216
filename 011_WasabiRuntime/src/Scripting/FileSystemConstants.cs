/*
 * Integer codes for file open modes and text encodings, exposed to scripts through the Global
 * attribute.
 */
namespace Wasabi.Runtime.Scripting
{
    [Global]
    public static class FileSystemConstants
    {
        public const int ForReading = 1;
        public const int ForWriting = 2;
        public const int ForAppending = 8;

        public const int EncodingUTF8 = 0;
        public const int EncodingUnicode = -1;
        public const int EncodingDefault = -2;
        public const int EncodingLatin1 = -3;
    }

}
