using System;
using System.IO;
using System.Threading;
using System.Web;
using Wasabi.Runtime.WScript;

namespace Wasabi.Runtime
{
    /// <summary>
    /// Helpers exposed to scripts for tests: file, directory, process and thread utilities. Paths
    /// go through FileSystem.FixPath before use, except in FileSetNormalAttributes and the
    /// destination arguments of the copy methods.
    /// </summary>
    [Wasabi.Runtime.Global]
    public static class UnitTestHelper
    {
        /// <summary>
        /// Process-wide flag; once turned on by UTMakeSystemCallNoisy nothing here turns it off
        /// again.
        /// </summary>
        private static bool noisy = false;

        public static string Pwd()
        {
            return Directory.GetCurrentDirectory();
        }

        public static void ChDir(string path)
        {
            path = Wasabi.Runtime.Scripting.FileSystem.FixPath(path);
            Directory.SetCurrentDirectory(path);
        }

        public static string[] GetFiles(string path)
        {
            path = Wasabi.Runtime.Scripting.FileSystem.FixPath(path);
            return Directory.GetFiles(path);
        }

        public static string[] GetSubDirectories(string path)
        {
            path = Wasabi.Runtime.Scripting.FileSystem.FixPath(path);
            return Directory.GetDirectories(path);
        }

        public static bool FileExists(string file)
        {
            file = Wasabi.Runtime.Scripting.FileSystem.FixPath(file);
            return File.Exists(file);
        }

        public static void FileDelete(string file)
        {
            file = Wasabi.Runtime.Scripting.FileSystem.FixPath(file);

            // find out if this is a directory or a file
            if (Directory.Exists(file)) {
                // Recursive delete, so a directory path removes its whole tree, not just an empty
                // directory.
                Directory.Delete(file, true);
            } else {
                File.Delete(file);
            }
        }

        /// <summary>
        /// The path is used as given, without FixPath. A missing file, or a path naming a
        /// directory, is silently ignored.
        /// </summary>
        public static void FileSetNormalAttributes(string file)
        {
            if (File.Exists(file))
            {
                File.SetAttributes(file, FileAttributes.Normal);
            }
        }

        public static void FileCopy(string file, string destination)
        {
            file = Wasabi.Runtime.Scripting.FileSystem.FixPath(file);

            if (File.Exists(file))
            {
                // Overwrites any existing destination file. A missing source is silently ignored
                // rather than raising an error.
                File.Copy(file, destination, true);
            }
        }

        public static void DirectoryCopy(string directory, string destination)
        {
            directory = Wasabi.Runtime.Scripting.FileSystem.FixPath(directory);

            DirectoryInfo oDirInfo = new DirectoryInfo(directory);

            if (oDirInfo.Exists)
            {
                // CreateDirectory succeeds when the destination already exists, so copying onto an
                // existing tree merges into it.
                Directory.CreateDirectory(destination);

                // do subdirectories recursively
                foreach (DirectoryInfo aSubDir in oDirInfo.GetDirectories())
                {
                    DirectoryCopy(
                        Path.Combine(directory, aSubDir.Name),
                        Path.Combine(destination, aSubDir.Name));
                }

                // copy the files
                foreach (FileInfo aFile in oDirInfo.GetFiles())
                {
                    // Files at every level overwrite same-named files at the destination.
                    aFile.CopyTo(Path.Combine(destination, aFile.Name), true);
                }
            }
        }

        // turn on noisy execution of System calls.  handle out/err output to the response and print
        // exit status to the response
        public static void UTMakeSystemCallNoisy()
        {
            noisy = true;
        }

        // run the system command, collect stdout+err in strings, and return them
        public static string[] System(string cmd)
        {
            if (noisy)
            {
                Wasabi.Runtime.Web.Context.Current.Response.Write("SYSTEM CALL> " + cmd + "\n");
            }

            // since we use the threads, we need a cell to stow partial results for this run
            SystemCallState state = new SystemCallState();
            // The state object is shared by the reader threads and this thread; each reader writes
            // only its own field.
            state.cproc = new Process(cmd);

            // must read both out+err in parallel threads or io deadlock results if the program
            // writes sufficient output that it blocks
            Thread errThread = new Thread(delegate() {
                state.cerr = state.cproc.StdErr.ReadAll().Trim();
            });
            Thread outThread = new Thread(delegate() {
                state.cout = state.cproc.StdOut.ReadAll().Trim();
            });

            // actually start
            errThread.Start();
            outThread.Start();
            // Waiting for exit alone is not enough: output can still be buffered in the pipes, so
            // both joins must finish before cout and cerr are read.
            state.cproc.WaitForExit();

            // wait for threads to complete before assigning output values
            errThread.Join();
            outThread.Join();

            if (noisy)
            {
                if (state.cout.Length > 0)
                {
                    Wasabi.Runtime.Web.Context.Current.Response.Write("OUT> " + state.cout + "\n-----\n");
                }

                if (state.cerr.Length > 0)
                {
                    Wasabi.Runtime.Web.Context.Current.Response.Write("ERR> " + state.cerr + "\n-----\n");
                }
            }

            // Index 0 is trimmed stdout and index 1 is trimmed stderr. The exit code is not
            // returned.
            return new String[] {state.cout, state.cerr};
        }

        private sealed class SystemCallState
        {
            public string  cout;
            public string  cerr;
            public Process cproc;
        }

        /// <summary>
        /// Creates a thread to run the function and starts it.  Immediately return to the caller.
        /// </summary>
        /// <param name="function">The function to run in a new thread</param>
        public static void StartThread(Functional.Sub function)
        {
            // Nothing waits for the thread to finish, and exceptions inside it do not reach the
            // caller.
            Thread th = new Thread(new ThreadStart(function));
            th.Start();
        }

        public static void UnitTestOutTest(string s, out string outS)
        {
            // Copies the input into the out parameter, so tests can check how scripts pass out
            // arguments.
            outS = s;
        }
    }
}
