using System;
using System.Diagnostics;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;

//This is a re-implementation of the WScript shell objects (and only a
//few properties thereof).  It uses System.Diagnostics to simulate
//WScript's abilities.

namespace Wasabi.Runtime.WScript
{
    [Global]
    [WasabiAlias("ProgId:WScript.Shell")]
    [ExecuteAnywhere]
    public sealed class Shell
    {
        /// <summary>
        /// The child is started inside the Process constructor, so the command is already running
        /// when Exec returns.
        /// </summary>
        public Process Exec(string Command)
        {
            return new Process(Command);
        }

        /// <summary>
        /// Replaces each %NAME% with that environment variable's value; names that are not defined
        /// stay as written.
        /// </summary>
        public string ExpandEnvironmentStrings(string Src)
        {
            return Environment.ExpandEnvironmentVariables(Src);
        }

        /// <summary>
        /// Both process implementations start children in this same directory.
        /// </summary>
        public string CurrentDirectory
        {
            get { return Directory.GetCurrentDirectory(); }
        }
    }

    //Process objects don't have to be declared, but if they are, they're global
    //and can have multiple uses
    [ExecuteAnywhere]
    [Global]
    [WasabiAlias("ProgId:WScript.Process")]
    public sealed class Process
    {

        /// <summary>
        /// Picks the implementation from the cached Impersonated flag; both constructors start the
        /// process immediately.
        /// </summary>
        internal Process(string cmd)
        {
            if (Impersonated)
                wrapped = new ProcessImplImpersonated(cmd);
            else
                wrapped = new ProcessImplNormal(cmd);
        }

        private IWasabiProcess wrapped;
        /// <summary>
        /// Null until first read; static, so the decision is shared by every Process for the life
        /// of the program.
        /// </summary>
        private static bool? isImpersonated;

        /// <summary>
        /// False when not on Windows or when running 64-bit. Otherwise it is true only if the
        /// thread is impersonating at the first check, since GetCurrent(true) returns null when no
        /// impersonation is active. Later changes in impersonation do not alter the cached answer.
        /// </summary>
        private static bool Impersonated
        {
            get
            {
                if (!isImpersonated.HasValue)
                {
                    if (!Information.IsRunningWindows() || Information.IsRunning64Bit())
                    { 
                        isImpersonated = false;
                    }
                    else
                    {
                        // 64-bitness fetched from 32-bit process will always be false.
                        var identity = WindowsIdentity.GetCurrent(true);
                        isImpersonated = identity != null;
                    }
                }
                return isImpersonated.Value;
            }
        }

        public void Terminate()
        {
            wrapped.Terminate();
        }

        public int ExitCode { get { return wrapped.ExitCode; } }
        public int ProcessID { get { return wrapped.ProcessID; } }
        public int Status { get { return wrapped.Status; } }
        public void WaitForExit() { wrapped.WaitForExit(); }

        /// <summary>
        /// Reads the whole of a fresh StdErr snapshot, so repeated reads return all stderr text
        /// collected so far.
        /// </summary>
        public string StdErrString
        {
            get { return StdErr.ReadAll(); }
        }
        public Scripting.TextStream StdErr { get { return wrapped.StdErr; } }
        public Scripting.TextStream StdIn { get { return wrapped.StdIn; } }
        public Scripting.TextStream StdOut { get { return wrapped.StdOut; } }

    }

    [ExecuteAnywhere]
    [Global]
    [WasabiAlias("ProgId:WScript.Network")]
    public sealed class Network
    {
        #region network connection flags

        /// <summary>
        /// Values match the Win32 NETRESOURCE constants, since the enums are marshalled as plain
        /// integers inside NETRESOURCE.
        /// </summary>
        private enum ResourceScope
        {
            RESOURCE_CONNECTED = 0x00000001,
            RESOURCE_GLOBALNET = 0x00000002,
            RESOURCE_REMEMBERED = 0x00000003,
            RESOURCE_RECENT = 0x00000004,
            RESOURCE_CONTEXT = 0x00000005
        }

        private enum ResourceType
        {
            RESOURCETYPE_ANY = 0x00000000,
            RESOURCETYPE_DISK = 0x00000001,
            RESOURCETYPE_PRINT = 0x00000002,
            RESOURCETYPE_RESERVED = 0x00000003
        }

        private enum ResourceUsage
        {
            RESOURCEUSAGE_CONNECTABLE = 0x00000001,
            RESOURCEUSAGE_CONTAINER = 0x00000002,
            RESOURCEUSAGE_NOLOCALDEVICE = 0x00000004,
            RESOURCEUSAGE_SIBLING = 0x00000008,
            RESOURCEUSAGE_ATTACHED = 0x00000010,
            RESOURCEUSAGE_ALL = (RESOURCEUSAGE_CONNECTABLE | RESOURCEUSAGE_CONTAINER | RESOURCEUSAGE_ATTACHED),
        }

        private enum ResourceDisplayType
        {
            RESOURCEDISPLAYTYPE_GENERIC = 0x00000000,
            RESOURCEDISPLAYTYPE_DOMAIN = 0x00000001,
            RESOURCEDISPLAYTYPE_SERVER = 0x00000002,
            RESOURCEDISPLAYTYPE_SHARE = 0x00000003,
            RESOURCEDISPLAYTYPE_FILE = 0x00000004,
            RESOURCEDISPLAYTYPE_GROUP = 0x00000005,
            RESOURCEDISPLAYTYPE_NETWORK = 0x00000006,
            RESOURCEDISPLAYTYPE_ROOT = 0x00000007,
            RESOURCEDISPLAYTYPE_SHAREADMIN = 0x00000008,
            RESOURCEDISPLAYTYPE_DIRECTORY = 0x00000009,
            RESOURCEDISPLAYTYPE_TREE = 0x0000000a,
            RESOURCEDISPLAYTYPE_NDSCONTAINER = 0x0000000b
        }


        /// <summary>
        /// A class with sequential layout, so it is passed to WNetAddConnection2 by pointer with
        /// its fields in Win32 order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class NETRESOURCE
        {
            public ResourceScope dwScope;
            public ResourceType dwType;
            public ResourceDisplayType dwDisplayType;
            public ResourceUsage dwUsage;
            public string lpLocalName;
            public string lpRemoteName;
            public string lpComment;
            public string lpProvider;
        }

        #endregion

        #region connection function P/Invoke methods

        /// <summary>
        /// Returns 0 on success or a Win32 error code; the password comes before the user name, as
        /// in the Win32 signature.
        /// </summary>
        [DllImport("mpr.dll", CharSet = CharSet.Ansi)]
        private static extern int WNetAddConnection2([In] NETRESOURCE netResource, [In] string password, [In] string username, [In] int flags);

        [DllImport("mpr.dll", CharSet = CharSet.Ansi)]
        private static extern int WNetCancelConnection2(string lpName, int dwFlags, bool bForce);

        #endregion

        /// <summary>
        /// A null user or password lets WNetAddConnection2 fall back to the current user's name and
        /// default password.
        /// </summary>
        public void MapNetworkDrive(string strLocalName, string strRemoteName, bool bUpdateProfile, string strUser, string strPassword)
        {
            NETRESOURCE obNetResource = new NETRESOURCE();
            obNetResource.dwScope = ResourceScope.RESOURCE_GLOBALNET;
            obNetResource.dwType = ResourceType.RESOURCETYPE_DISK;
            obNetResource.dwDisplayType = ResourceDisplayType.RESOURCEDISPLAYTYPE_SHARE;
            obNetResource.dwUsage = ResourceUsage.RESOURCEUSAGE_CONNECTABLE;
            obNetResource.lpLocalName = strLocalName;
            obNetResource.lpRemoteName = strRemoteName;
            obNetResource.lpProvider = null;

            int result = WNetAddConnection2(obNetResource, strPassword, strUser, 0);

            if (result != 0)
            {
                // Win32Exception turns the returned error code into its system message.
                throw new Win32Exception(result);
            }
        }

        public void RemoveNetworkDrive(string strLocalName)
        {

            // Passing true as the force flag disconnects even when files on the drive are still
            // open.
            int result = WNetCancelConnection2(strLocalName, 1, true);

            if (result != 0)
            {
                throw new Win32Exception(result);
            }
        }
    }
}
