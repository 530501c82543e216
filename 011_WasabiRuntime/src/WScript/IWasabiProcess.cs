/*
 * Internal contract for a launched process: its ID, status and exit code, standard streams as
 * TextStreams, and terminate and wait.
 */
using Wasabi.Runtime.Scripting;

namespace Wasabi.Runtime.WScript
{
    internal interface IWasabiProcess
    {
        int ExitCode { get; }
        int ProcessID { get; }
        int Status { get; }
        TextStream StdErr { get; }
        TextStream StdIn { get; }
        TextStream StdOut { get; }

        void Terminate();
        void WaitForExit();
    }

}
