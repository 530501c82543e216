/*
 * Static queries about the running process: which operating system family it is on, whether the
 * Mono runtime is present (looked up once, then cached), and its pointer width.
 */
using System;

namespace Wasabi.Util
{
    public class ServerEnvironment
    {
        public static bool IsRunningWindows()
        {
            // Any platform not counted as Unix, including unknown ones, reports as Windows.
            return !IsRunningUnix();
        }

        public static bool IsRunningUnix()
        {
            return Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX;
        }

        public static bool IsRunningOnMono()
        {
            // The reflection lookup runs only on the first call; the result is cached in
            // fIsRunningMono.
            if (fIsRunningMono == null)
                fIsRunningMono = (null != Type.GetType("Mono.Runtime"));

            return (bool) fIsRunningMono;
        }

        public static bool IsRunning64Bit()
        {
            // An 8-byte pointer means a 64-bit process, whatever the OS.
            return IntPtr.Size == 8;
        }

        private static bool? fIsRunningMono = null;
    }
}
