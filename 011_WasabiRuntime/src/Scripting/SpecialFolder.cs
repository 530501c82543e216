namespace Wasabi.Runtime.Scripting
{
    /// <summary>
    /// The folders FileSystem.GetSpecialFolder knows.
    /// </summary>
    [Global]
    public static class SpecialFolder
    {
        public const int WindowsFolder = 0;
        public const int SystemFolder = 1;
        public const int TemporaryFolder = 2;
    }

    /// <summary>
    /// How OpenTextFile and OpenAsTextStream open a file; the same values as FileSystemConstants.
    /// </summary>
    [Global]
    public static class IOMode
    {
        public const int ForReading = FileSystemConstants.ForReading;
        public const int ForWriting = FileSystemConstants.ForWriting;
        public const int ForAppending = FileSystemConstants.ForAppending;
    }
}

namespace Wasabi.Runtime.Scripting
{
    /// <summary>
    /// The IOMode values as an enum.
    /// </summary>
    public enum IOMODE
    {
        MODE_READ = FileSystemConstants.ForReading
    }
}
