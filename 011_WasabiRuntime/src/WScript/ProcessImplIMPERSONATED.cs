/*
 * Launches a child process with CreateProcessAsUser under a token duplicated from the current
 * Windows identity. Its standard input and output go through two anonymous pipes, and its standard
 * error is pointed at this process's own error handle. The constructor builds both pipes, swaps
 * the parent's ends for non-inheritable duplicates, starts the child, then closes the token, the
 * thread handle and the child's pipe ends. Afterwards the object holds only the parent's pipe ends
 * and the process handle in pi. Status, ExitCode, Terminate and WaitForExit poll or wait on that
 * handle until cleanup closes it and sets cleaned_up; from then on the cached exitCode answers.
 */
using System;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Security.Principal;

namespace Wasabi.Runtime.WScript
{
    internal class ProcessImplImpersonated : IWasabiProcess
    {
        #region Windows API

        /// <summary>
        /// Mirrors the Win32 SECURITY_ATTRIBUTES layout; Length must be set to the struct's
        /// marshalled size before the struct is passed by reference.
        /// </summary>
        public struct SECURITY_ATTRIBUTES
        {
            public int Length;
            public IntPtr lpSecurityDescriptor;
            public bool bInheritHandle;
        }
        /// <summary>
        /// Receives the handles and ids of the new process and its first thread from
        /// CreateProcessAsUser.
        /// </summary>
        public struct PROCESS_INFORMATION
        {
            public IntPtr hProcess;
            public IntPtr hThread;
            public uint dwProcessId;
            public uint dwThreadId;
        }
        /// <summary>
        /// Field order and widths follow the Win32 STARTUPINFO layout, since the struct is passed
        /// by reference to CreateProcessAsUser; the string fields are marshalled as pointers.
        /// </summary>
        public struct STARTUPINFO
        {
            public Int32 cb;
            public string lpReserved;
            public string lpDesktop;
            public string lpTitle;
            public UInt32 dwX;
            public UInt32 dwY;
            public UInt32 dwXSize;
            public UInt32 dwYSize;
            public UInt32 dwXCountChars;
            public UInt32 dwYCountChars;
            public UInt32 dwFillAttribute;
            public UInt32 dwFlags;
            public Int16 wShowWindow;
            public Int16 cbReserved2;
            public IntPtr lpReserved2;
            public IntPtr hStdInput;
            public IntPtr hStdOutput;
            public IntPtr hStdError;
        }
        /// <summary>
        /// With this option DuplicateHandle copies the source handle's access rights and ignores
        /// the dwDesiredAccess argument.
        /// </summary>
        const int DUPLICATE_SAME_ACCESS = 0x00000002;
        const uint GENERIC_ALL = 0x10000000;
        const int SecurityImpersonation = 2;
        const int TokenPrimary = 1;
        const int TokenImpersonation = 2;
        /// <summary>
        /// Tells CreateProcessAsUser to honour the hStdInput, hStdOutput and hStdError fields of
        /// STARTUPINFO.
        /// </summary>
        const uint STARTF_USESTDHANDLES = 0x00000100;
        /// <summary>
        /// Wait length meaning no timeout; WaitForExit passes it so the wait returns only when the
        /// process handle is signalled or the wait fails.
        /// </summary>
        const uint INFINITE = 0xFFFFFFFF;
        const uint WAIT_ABANDONED = 0x00000080;
        const uint WAIT_OBJECT_0 = 0x00000000;
        /// <summary>
        /// Returned by a zero-timeout WaitForSingleObject while the process is still running;
        /// Status maps it to STATUS_RUNNING.
        /// </summary>
        const uint WAIT_TIMEOUT = 0x00000102;
        const Int32 CREATE_NO_WINDOW = 0x08000000;
        /// <summary>
        /// Passed to GetStdHandle to fetch this process's own standard error handle.
        /// </summary>
        const Int32 STD_ERROR_HANDLE = -12;
        /// <summary>
        /// The same 1 for running and 0 for exited are returned by ProcessImplNormal.Status.
        /// </summary>
        const int STATUS_RUNNING = 1;
        const int STATUS_EXITED = 0;

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool CloseHandle(IntPtr handle);
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern
            bool CreateProcessAsUser(
                IntPtr hToken,
                string lpApplicationName,
                string lpCommandLine,
                ref SECURITY_ATTRIBUTES lpProcessAttributes,
                ref SECURITY_ATTRIBUTES lpThreadAttributes,
                bool bInheritHandle,
                Int32 dwCreationFlags,
                IntPtr lpEnvironment,
                string lpCurrentDirectory,
                ref STARTUPINFO lpStartupInfo,
                out PROCESS_INFORMATION lpProcessInformation);
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool
           DuplicateTokenEx(
                IntPtr ExistingTokenHandle,
                uint dwDesiredAccess,
                ref SECURITY_ATTRIBUTES lpThreadAttributes,
                Int32 TokenType,
                Int32 ImpersonationLevel,
                ref IntPtr DuplicateTokenHandle);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool CreatePipe(
            out IntPtr hReadPipe,
            out IntPtr hWritePipe,
            ref SECURITY_ATTRIBUTES lpPipeAttributes,
            Int32 nSize
            ); 
        [DllImport("KERNEL32.dll", SetLastError = true)]
        private static extern bool DuplicateHandle(
            IntPtr hSourceProcessHandle,
            IntPtr hSourceHandle,
            IntPtr hTargetProcessHandle,
            out IntPtr lpTargetHandle,
            uint dwDesiredAccess,
            bool bInheritHandle,
            uint dwOptions
            );
        /// <summary>
        /// Returns a pseudo-handle for this process, used as both source and target of
        /// DuplicateHandle so that the copy stays in this process.
        /// </summary>
        [DllImport("KERNEL32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr GetCurrentProcess();
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool TerminateProcess(
            IntPtr processHandle,
            Int32 exitCode
            );
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool GetExitCodeProcess(
            IntPtr processHandle,
            out Int32 exitCode
            );
        /// <summary>
        /// Returns WAIT_OBJECT_0 once the handle is signalled, WAIT_TIMEOUT if the timeout ran out,
        /// and -1 when the call itself fails.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern Int32 WaitForSingleObject(IntPtr hHandle, uint dwMilliseconds);
        [DllImport("KERNEL32.dll", SetLastError = true)]
        internal static extern IntPtr GetStdHandle(Int32 nStdHandle);
        #endregion

        // this assigns the process to the field PROCESS_INFORMATION pi
        internal ProcessImplImpersonated(string cmd)
        {
            // Non-inheritable attributes, used for the duplicated token and for the new process
            // and thread handles.
            SECURITY_ATTRIBUTES sa = new SECURITY_ATTRIBUTES();
            sa.bInheritHandle = false;
            sa.Length = Marshal.SizeOf(sa);
            sa.lpSecurityDescriptor = (System.IntPtr)0;

            // Get impersonation token
            IntPtr tokenHandle = WindowsIdentity.GetCurrent().Token;
            // Filled by DuplicateTokenEx and passed to CreateProcessAsUser; closed in the finally
            // block.
            IntPtr dupeTokenHandle = new IntPtr(0);

            // Duplicate the primary token of the current user (needed to get the security attributes right)
            if (!DuplicateTokenEx(
                tokenHandle,
                GENERIC_ALL,
                ref sa,
                SecurityImpersonation,
                TokenPrimary,
                ref dupeTokenHandle))
            {
                // DisplayError passes the last Win32 error code and this text to
                // Error.RaiseException.
                DisplayError("Could not DuplicateTokenEx");
            }

            // initialize variables
            IntPtr hChildStdoutRd = new IntPtr(0);
            // The stdout pipe is written by the child and read here; the stdin pipe is written
            // here and read by the child.
            IntPtr hChildStdoutWr = new IntPtr(0);
            IntPtr hChildStdinRd = new IntPtr(0);
            IntPtr hChildStdinWr = new IntPtr(0);

            try
            {
                // Non-inheritable copies of the parent's read and write ends; once the constructor
                // returns, these are the only pipe handles kept in fields.
                IntPtr hChildStdoutRdDup, hChildStdinWrDup;
                // Set up the security attributes struct.
                SECURITY_ATTRIBUTES saAttr;
                // Marked inheritable so the handles CreatePipe makes can pass to the child, which
                // is started with bInheritHandle set to true.
                saAttr.Length = Marshal.SizeOf(sa);
                saAttr.bInheritHandle = true;
                saAttr.lpSecurityDescriptor = new IntPtr(0);

                // Create the child output pipe.
                bool fSuccess2 = true;
                // A size of 0 asks CreatePipe for the system's default buffer size; a failure is
                // only recorded here and reported after the close step below.
                if (!CreatePipe(out hChildStdoutRd, out hChildStdoutWr, ref saAttr, 0))
                    fSuccess2 = false;

                // Create the child input pipe.
                if (!CreatePipe(out hChildStdinRd, out hChildStdinWr, ref saAttr, 0))
                    fSuccess2 = false;

                // duplicate some of those handles so we can close ourselves
                bool fSuccess3 = true;
                // Copies the parent's stdout read end without the inheritable flag;
                // DUPLICATE_SAME_ACCESS keeps its rights, so the 0 access argument has no effect.
                if (!DuplicateHandle( // Create new child read handle and close the inheritable version
                        GetCurrentProcess(), hChildStdoutRd,
                        GetCurrentProcess(), out hChildStdoutRdDup, 
                        0, false, DUPLICATE_SAME_ACCESS)
                    )
                    fSuccess3 = false;
                if (!DuplicateHandle( // Create new child write handle and close the inheritable version
                        GetCurrentProcess(), hChildStdinWr,
                        GetCurrentProcess(), out hChildStdinWrDup, 
                        0, false, DUPLICATE_SAME_ACCESS)
                    )
                    fSuccess3 = false;

                // The inheritable originals of the parent's ends are closed so the child inherits
                // only its own ends; if it inherited the stdin write end, its stdin would never
                // reach end of file when the parent closes its copy.
                bool fSuccess4 = true;
                fSuccess4 = CloseHandle(hChildStdoutRd) ? fSuccess4 : false;
                fSuccess4 = CloseHandle(hChildStdinWr) ? fSuccess4 : false;


                // The three failure flags are checked only after every pipe step has run, so the
                // closes above happen even when an earlier step failed.
                if (!fSuccess2)
                {
                    DisplayError("CreatePipe");
                }
                if (!fSuccess3)
                {
                    DisplayError("DuplicateHandle");
                }
                if (!fSuccess4)
                {
                    DisplayError("CloseHandle");
                }

                // Create a startupinfo structure with the pipes opened
                STARTUPINFO siStartInfo = new STARTUPINFO();
                siStartInfo.cb = Marshal.SizeOf(siStartInfo);
                siStartInfo.lpDesktop = "";
                // Without this flag the three hStd fields would be ignored and the child would not
                // use the pipes.
                siStartInfo.dwFlags = STARTF_USESTDHANDLES;
                siStartInfo.hStdOutput = hChildStdoutWr;
                siStartInfo.hStdInput = hChildStdinRd;
                // Standard error is not piped: the child writes straight to this process's own
                // standard error handle, so that output does not pass through this object's pipes.
                siStartInfo.hStdError = GetStdHandle(STD_ERROR_HANDLE); // current process gets stderr

                //we're specifying the current working directory to be the same as the wasabi main process

                // start the child process
                if (!CreateProcessAsUser(
                    dupeTokenHandle,
                    null, //application name
                    cmd,
                    ref sa,
                    ref sa,
                    true,
                    CREATE_NO_WINDOW,
                    (System.IntPtr)0,
                    Directory.GetCurrentDirectory(),
                    ref siStartInfo,
                    out pi
                    ))
                {
                    // Reached when the call above fails. In that call, the null application name
                    // makes the first token of cmd name the program, and inheritance is switched
                    // on so the pipe ends reach the child. The null environment block gives the
                    // child this process's environment, and the child's working directory is this
                    // process's current one.
                    DisplayError("Could not CreateProcessAsUser");
                }

                // store in the ProcessImpl
                this.hOutputRead = hChildStdoutRdDup;
                this.hInputWrite = hChildStdinWrDup;
                this.pid = pi.dwProcessId;
            }
            finally
            {
                // Runs whether or not the launch succeeded; only pi.hProcess stays open, for
                // Status, ExitCode, Terminate and WaitForExit.
                CloseHandle(dupeTokenHandle); // close this because we just used it
                CloseHandle(pi.hThread); // close this, we don't need it
                // close the pipe ends that were handed to the child
                CloseHandle(hChildStdoutWr);
                // Closing the child's ends here leaves the child as the only writer of the stdout
                // pipe, so reads from StdOut reach end of file once the child exits.
                CloseHandle(hChildStdinRd);
            }
        }
        /// <summary>
        /// Parent end of the child's stdout pipe; ownership passes to the FileStream that StdOut
        /// creates.
        /// </summary>
        private IntPtr hOutputRead;
        /// <summary>
        /// Parent end of the child's stdin pipe; owned by the FileStream that StdIn creates.
        /// </summary>
        private IntPtr hInputWrite;

        /// <summary>
        /// Closes only the process handle; the pipe handles belong to the FileStreams in StdIn and
        /// StdOut once those exist.
        /// </summary>
        ~ProcessImplImpersonated()
        {
            cleanup();
        }

        /// <summary>
        /// Once true, pi.hProcess is closed; every member that would use the handle checks this
        /// flag first.
        /// </summary>
        private bool cleaned_up = false;
        /// <summary>
        /// Exit code captured by Terminate or WaitForExit just before the handle is closed;
        /// ExitCode returns it after cleanup.
        /// </summary>
        private int exitCode = 0;
        /// <summary>
        /// Closes the process handle at most once, so Terminate, WaitForExit and the finalizer can
        /// all call it.
        /// </summary>
        private void cleanup()
        {
            if (!cleaned_up)
            {
                CloseHandle(pi.hProcess);
                cleaned_up = true;
            }
        }

        /// <summary>
        /// Reads the error code saved by the most recent P/Invoke declared with SetLastError = true
        /// and passes it with the message to Error.RaiseException.
        /// </summary>
        private static void DisplayError(string s)
        {
            Error.RaiseException(Marshal.GetLastWin32Error(), null, s, null);
        }

        /// <summary>
        /// Before cleanup every read asks Windows afresh, so a process that is still running gives
        /// the STILL_ACTIVE code 259 rather than a final value; after cleanup the cached exitCode
        /// is returned.
        /// </summary>
        public int ExitCode
        {
            get
            {
                if (!cleaned_up) exitCode = getExitCode();
                return exitCode;
            }
        }
        /// <summary>
        /// Throws once cleanup has closed the handle, since GetExitCodeProcess needs it.
        /// </summary>
        private int getExitCode()
        {
            if (cleaned_up)
                throw new Exception("already closed; can't getExitCode");
            int ec;
            if (!GetExitCodeProcess(pi.hProcess, out ec))
            {
                DisplayError("GetExitCodeProcess");
            }
            return ec;
        }

        /// <summary>
        /// The unsigned Win32 process id is cast to int for the script-facing interface.
        /// </summary>
        public int ProcessID { get { return (int)pid; } }
        public int Status
        {
            get
            {
                if (cleaned_up)
                    return STATUS_EXITED;

                // A zero timeout makes this a poll that returns at once; any other result, such as
                // WAIT_ABANDONED or a failed wait seen as -1, ends in the exception below.
                long dw = WaitForSingleObject(pi.hProcess, 0);
                switch (dw)
                {
                    case WAIT_OBJECT_0:
                        return STATUS_EXITED;
                    case WAIT_TIMEOUT:
                        return STATUS_RUNNING;
                    default:
                        throw new Exception("not sure what kind of status we're in: lval=" + dw);
                }
            }
        }

        /// <summary>
        /// Each call wraps a fresh BOM-less UTF-8 reader around a snapshot of sbStdErr's text.
        /// </summary>
        public Scripting.TextStream StdErr // unsupported
        {
            get
            {
                return new Scripting.TextStream(
                    new StreamReader(
                        new MemoryStream(Encoding.UTF8.GetBytes(sbStdErr.ToString())),
                        new UTF8Encoding(false, false))); 
            }
        }
        /// <summary>
        /// Built on first use and cached, so every caller shares one writer; the FileStream owns
        /// hInputWrite, so closing the stream closes the pipe and the child's stdin sees end of
        /// file.
        /// </summary>
        public Scripting.TextStream StdIn
        {
            get
            {
                if (stdIn == null)
                    stdIn = new Scripting.TextStream(
                        new StreamWriter(
                            new FileStream(hInputWrite, FileAccess.Write, true)));
                return stdIn;
            }
        }
        /// <summary>
        /// Built on first use and cached, so output the StreamReader has already buffered is not
        /// lost between calls; the FileStream owns hOutputRead.
        /// </summary>
        public Scripting.TextStream StdOut
        {
            get
            {
                if (stdOut == null)
                    stdOut = new Scripting.TextStream(
                        new StreamReader(
                            new FileStream(hOutputRead, FileAccess.Read, true)));
                return stdOut;
            }
        }

        /// <summary>
        /// Forces the process to end with exit code -1, records the code and closes the handle;
        /// once cleaned up, a further call does nothing.
        /// </summary>
        public void Terminate()
        {
            if (!cleaned_up)
            {
                if (!TerminateProcess(pi.hProcess, -1))
                {
                    DisplayError("TerminateProcess");
                }
                exitCode = getExitCode();
                this.cleanup();
            }
        }

        /// <summary>
        /// Blocks until the process ends, captures its exit code while the handle is still open,
        /// then closes the handle; returns at once if already cleaned up.
        /// </summary>
        public void WaitForExit()
        {
            if (cleaned_up)
                return;
            // Get process handle
            // Wait for the process to end
            int dw = WaitForSingleObject(pi.hProcess, INFINITE);
            if (dw != WAIT_OBJECT_0)
            {
                DisplayError("WaitForExit::WaitForSingleObject returned " + dw);
            }

            // Get exit code
            if (!cleaned_up)
                exitCode = getExitCode();

            cleanup();
        }

        /// <summary>
        /// Filled through CreateProcessAsUser's out parameter; its thread handle is closed in the
        /// constructor and its process handle by cleanup.
        /// </summary>
        private PROCESS_INFORMATION pi = new PROCESS_INFORMATION();
        private uint pid;
        private StringBuilder sbStdErr = new StringBuilder();
        private Scripting.TextStream stdIn;
        private Scripting.TextStream stdOut;
    }
}
