/*
 * Starts a child process through System.Diagnostics.Process with its standard input, output and
 * error redirected, and exposes them as script TextStreams. The constructor splits the command
 * string into executable and arguments, starts the process and begins reading standard error
 * asynchronously, so each non-empty line lands in sbStdErr. StdIn and StdOut are created on first
 * use over the raw pipe streams with BOM-less UTF-8, while StdErr returns a snapshot of the
 * collected text. The remaining members defer to the Process object.
 */
using System;
using System.Diagnostics;
using System.Text;
using Wasabi.Runtime.Scripting;
using System.IO;

namespace Wasabi.Runtime.WScript
{
    class ProcessImplNormal : IWasabiProcess
    {
        System.Diagnostics.Process proc;
        TextStream stdin, stdout;
        StringBuilder sbStdErr = new StringBuilder();

        internal ProcessImplNormal(string cmd)
        {
            //unfortunately, ProcessStartInfo automatically appends quotes around the executable
            //name (and in conjunction with arguments, the result is invalid).  so we have to
            //separate them first.  So here's what we do:  trim the cmd parameter, then look for
            //a space or a quote, and treat whatever that is as the end of the first argument.
            cmd = cmd.Trim();
            // Examples: app.exe a b splits at the first space into app.exe and " a b". For
            // "C:\Program Files\x.exe" -a, the leading quote is dropped, the split falls just
            // after the closing quote, and the trailing quote is then cut, leaving C:\Program
            // Files\x.exe with " -a". A lone "x.exe" yields x.exe and no arguments.
            int argSplit = cmd.IndexOf(' ');
            if (cmd.StartsWith("\""))
            {
                cmd = cmd.Substring(1);
                if (cmd.IndexOf('"') > 0)
                    argSplit = cmd.IndexOf('"') + 1;
            }
            string args = "";
            // The arguments keep their leading space; when no split point falls inside the string,
            // the whole text is the file name.
            if (argSplit > 0 && argSplit < cmd.Length)
            {
                args = cmd.Substring(argSplit);
                cmd = cmd.Substring(0, argSplit);
            }
            if (cmd.EndsWith("\""))
                cmd = cmd.Substring(0, cmd.Length - 1);

            proc = new System.Diagnostics.Process();
            proc.StartInfo.FileName = cmd;
            proc.StartInfo.Arguments = args;
            proc.StartInfo.WorkingDirectory = System.IO.Directory.GetCurrentDirectory();
            proc.StartInfo.ErrorDialog = false;
            proc.StartInfo.CreateNoWindow = true;
            // Redirection needs UseShellExecute off; the child runs in the current directory, with
            // no window and no error dialog if it cannot start.
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.RedirectStandardInput = true;
            proc.StartInfo.RedirectStandardError = true;
            this.sbStdErr = new System.Text.StringBuilder();
            // Attached before Start so no stderr line is missed; reading stderr asynchronously
            // also keeps a chatty child from blocking on a full stderr pipe while the script reads
            // stdout.
            proc.ErrorDataReceived += new DataReceivedEventHandler(proc_ErrorDataReceived);
            proc.Start();
            // Can only be called after Start, since it needs the process's redirected error
            // stream.
            proc.BeginErrorReadLine();
            //added to mesh with error grabbing code, which requires async processing.
        }

        /// <summary>
        /// Runs on a thread-pool thread for each line; e.Data is null at end of stream, and null
        /// and empty lines are both dropped.
        /// </summary>
        void proc_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Data))
                sbStdErr.AppendLine(e.Data);
        }

        /// <summary>
        /// UTF-8 without a byte order mark, replacing invalid bytes instead of throwing.
        /// </summary>
        Encoding GetEncoding()
        {
            return new System.Text.UTF8Encoding(false, false);
        }

        public void Terminate()
        {
            proc.Kill();
        }

        /// <summary>
        /// Process.ExitCode throws if the process has not exited yet.
        /// </summary>
        public int ExitCode
        {
            get { return proc.ExitCode; }
        }

        public int ProcessID
        {
            get { return proc.Id; }
        }

        /// <summary>
        /// 0 means exited and 1 running, matching ProcessImplImpersonated.Status.
        /// </summary>
        public int Status
        {
            get
            {
                if (proc.HasExited)
                    return 0; // exited
                return 1; // running
            }
        }

        /// <summary>
        /// The parameterless overload also waits for the asynchronous stderr reader to reach end of
        /// stream, so sbStdErr is complete afterwards.
        /// </summary>
        public void WaitForExit()
        {
            proc.WaitForExit();
        }

        /// <summary>
        /// Lines that arrive after this call are not in the returned stream; call again for a fresh
        /// snapshot.
        /// </summary>
        public TextStream StdErr
        {
            get
            {
                return new TextStream(
                    new StreamReader(
                        new MemoryStream(System.Text.Encoding.UTF8.GetBytes(sbStdErr.ToString())),
                        this.GetEncoding())
                    );
            }
        }

        /// <summary>
        /// Wraps the base stream once with BOM-less UTF-8, so no byte order mark is written to the
        /// child; later calls return the same writer.
        /// </summary>
        public TextStream StdIn
        {
            get
            {
                if (stdin == null)
                    stdin = new TextStream(new StreamWriter(proc.StandardInput.BaseStream, GetEncoding()));
                return stdin;
            }
        }

        /// <summary>
        /// Cached so output the StreamReader has read ahead is not lost between calls.
        /// </summary>
        public TextStream StdOut
        {
            get
            {
                if (stdout == null)
                    stdout = new TextStream(new StreamReader(proc.StandardOutput.BaseStream, GetEncoding()));
                return stdout;
            }
        }
    }
}
