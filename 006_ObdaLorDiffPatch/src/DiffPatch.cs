/*
 * Wraps external diff, patch and diff3 executables so callers can make unified diffs of strings,
 * apply chains of patches forward or in reverse, and run three-way merges. Each public method
 * first asserts a permission set for environment and file access. It then writes its text inputs
 * to temp files, with line endings normalised to LF and a trailing LF added. A command line is
 * built from the working-directory prefix and these files and run through Exec under a named
 * mutex. The output is read back with its final newline stripped, and every temp file is deleted
 * in a finally block. A per-thread __Global instance supplies the `_sDebug` value that every
 * method compares against its own debug id before it runs.
 */
using System;

namespace ObdaLor.DiffPatch
{
    using Wasabi.Runtime;
    using Wasabi.Runtime.Scripting;
    using Wasabi.Runtime.WScript;
    using System.Security;
    using System.Security.Permissions;
    
    /// <summary>
    /// Global variables, exit codes, utilities
    /// </summary>
    internal class __Global : Wasabi.Runtime.GlobalBase
    {
        /// <summary>
        /// Named exit codes for the tool runs; Diff itself accepts 0 and 1 and raises for any other
        /// code, 2 included.
        /// </summary>
        public const int FAILED_DIFF_RETURN_VALUE = 2;
        
        public const int EXPECTED_PATCH_RETURN_VALUE = 0;
        
        public const int OK_MERGE_RETURN_VALUE = 0;
        
        public const int CONFLICT_MERGE_RETURN_VALUE = 1;
        
        public const int FAILED_MERGE_RETURN_VALUE = 2;
        
        /// <summary>
        /// ThreadStatic gives each thread its own instance, so a reset on one thread leaves other
        /// threads' globals untouched.
        /// </summary>
        [ThreadStatic()]
        private static __Global __current;
        
        /// <summary>
        /// Lazily builds this thread's instance on first access and runs DiffPatch_was once for it;
        /// later reads on the same thread return the same object until __RESET.
        /// </summary>
        public static __Global __Current
        {
            get
            {
                if ((null == __current))
                {
                    __current = new __Global();
                    __current.DiffPatch_was();
                }
                return __current;
            }
        }
        
        /// <summary>
        /// Clearing the field makes the next __Current read on this thread build and initialise a
        /// fresh instance.
        /// </summary>
        public static void __RESET()
        {
            __current = null;
        }
        
        internal void DiffPatch_was()
        {
        }
    }
    
    /// <summary>
    /// Public entry point for resetting the globals of the calling thread only.
    /// </summary>
    public sealed class GlobalAssassin
    {
        /// <summary>
        /// Resets the global variables to their default state, causing the class to be re- initialized.
        /// </summary>
        public static void RESET()
        {
            __Global.__RESET();
        }
    }
    
    /// <summary>
    /// DiffPatch implements a simple common API for diff and patch
    /// </summary>
    public class DiffPatch
    {
        /// <summary>
        /// Object Mutex (to gain exclusive access to non-reentrant Windows objects)
        /// </summary>
        private Mutex oMutex;
        
        /// <summary>
        /// Serialises temp-file creation in StoreInTempFile, separately from oMutex, which
        /// serialises Exec; both stay null on Mono.
        /// </summary>
        private Mutex oMutexTempFile;
        
        /// <summary>
        /// Prefix concatenated directly in front of tool and reject-file names, so it must be empty
        /// or end with a path separator, e.g. "C:\tools\" gives "C:\tools\diff.exe".
        /// </summary>
        private string sWorkingDir;
        
        public DiffPatch()
        {
            string sDebugId;
            sDebugId = "OBDALOR.DIFFPATCH.DIFFPATCH.OBDALOR.DIFFPATCH.DIFFPATCH";
            // Breaks into the debugger when this method's id ends with the current thread's
            // `_sDebug` value; every method repeats this check with its own id.
            if (sDebugId.EndsWith(__Global.__Current._sDebug))
            {
                System.Diagnostics.Debugger.Break();
            }
            oMutex = null;
            oMutexTempFile = null;
            sWorkingDir = "";
            // The named mutexes are only created off Mono; every WaitOne and ReleaseMutex below
            // sits behind the same check, so the null fields are never touched on Mono.
            if (false == Information.IsRunningOnMono())
            {
                this.oMutex = Threading.CreateNamedMutex("PrisaLia.DiffPatch", true);
                this.oMutexTempFile = Threading.CreateNamedMutex("PrisaLia.TempFile", true);
            }
        }
        
        /// <summary>
        /// CurrentDirectory
        /// </summary>
        public string CurrentDirectory
        {
            get
            {
                string return_value;
                string sDebugId;
                sDebugId = "OBDALOR.DIFFPATCH.DIFFPATCH.GET_CURRENTDIRECTORY";
                if (sDebugId.EndsWith(__Global.__Current._sDebug))
                {
                    System.Diagnostics.Debugger.Break();
                }
                return_value = this.sWorkingDir;
                return return_value;
            }
            set
            {
                string sDebugId;
                sDebugId = "OBDALOR.DIFFPATCH.DIFFPATCH.SET_CURRENTDIRECTORY";
                if (sDebugId.EndsWith(__Global.__Current._sDebug))
                {
                    System.Diagnostics.Debugger.Break();
                }
                // Stored as given with no separator added; see sWorkingDir for the required
                // trailing separator.
                this.sWorkingDir = value;
            }
        }
        
        private string PreWrite(string sContent)
        {
            string PreWrite = null;
            string sDebugId;
            sDebugId = "OBDALOR.DIFFPATCH.DIFFPATCH.PREWRITE";
            if (sDebugId.EndsWith(__Global.__Current._sDebug))
            {
                System.Diagnostics.Debugger.Break();
            }
            // Converts CRLF to LF and always appends one LF, so the tools see complete lines;
            // "a\r\nb" becomes "a\nb\n".
            PreWrite = Strings.Replace(sContent, Strings.vbCrLf, Strings.vbLf, null, null, null) + Strings.vbLf;
            return PreWrite;
        }
        
        private string PostRead(string sContent)
        {
            string PostRead = null;
            string sDebugId;
            string sResult;
            sDebugId = "OBDALOR.DIFFPATCH.DIFFPATCH.POSTREAD";
            if (sDebugId.EndsWith(__Global.__Current._sDebug))
            {
                System.Diagnostics.Debugger.Break();
            }
            sResult = sContent;
            // Removes the one trailing character that PreWrite added, then a CR left just before
            // it. For example, "a\nb\r\n" becomes "a\nb". Empty input is returned unchanged.
            if (Strings.Len(sResult) > 0)
            {
                sResult = Strings.Left(sResult, Strings.Len(sResult) - 1);
                if (Strings.Right(sResult, 1) == Strings.vbCr)
                {
                    sResult = Strings.Left(sResult, Strings.Len(sResult) - 1);
                }
            }
            PostRead = sResult;
            return PostRead;
        }
        
        private string StoreInTempFile(string sContent)
        {
            Error err = new Error();
            string sDebugId;
            Wasabi.Runtime.Scripting.FileSystem fs;
            bool bhasMutex = false;
            string s;
            Wasabi.Runtime.Scripting.TextStream ts = null;
            bool bAddedTempFile = false;
            string return_value = null;
            try
            {
                sDebugId = "OBDALOR.DIFFPATCH.DIFFPATCH.STOREINTEMPFILE";
                if (sDebugId.EndsWith(__Global.__Current._sDebug))
                {
                    System.Diagnostics.Debugger.Break();
                }
                fs = new Wasabi.Runtime.Scripting.FileSystem();
                if (false == Information.IsRunningOnMono())
                {
                    // The mutex spans name generation and file creation, so two callers holding it
                    // in turn do not work on one temp name at the same time.
                    this.oMutexTempFile.WaitOne();
                    bhasMutex = true;
                }
                s = fs.GetTempName();
                ts = fs.OpenTextFile(s, new int?(2), new bool?(false), new int?(0));
                // Set only after OpenTextFile succeeds, so the finally block closes a stream that
                // really exists.
                bAddedTempFile = true;
                ts.Write(this.PreWrite(sContent));
                // Returns the temp file name; the caller owns the file and deletes it with
                // UnitTestHelper.FileDelete.
                return_value = s;
            }
            finally
            {
                // Releases the mutex and closes the stream even if Write throws; on that path the
                // file remains and no name is returned.
                if (bhasMutex)
                {
                    this.oMutexTempFile.ReleaseMutex();
                }
                if (bAddedTempFile)
                {
                    ts.Close();
                }
            }
            return return_value;
        }
        
        private string ReadFromTempFile(string sFile)
        {
            Error err = new Error();
            string sDebugId;
            Wasabi.Runtime.Scripting.FileSystem fs;
            Wasabi.Runtime.Scripting.TextStream ts = null;
            bool bAddedTempFile = false;
            string return_value = null;
            try
            {
                sDebugId = "OBDALOR.DIFFPATCH.DIFFPATCH.READFROMTEMPFILE";
                if (sDebugId.EndsWith(__Global.__Current._sDebug))
                {
                    System.Diagnostics.Debugger.Break();
                }
                fs = new Wasabi.Runtime.Scripting.FileSystem();
                ts = fs.OpenTextFile(sFile, new int?(1), new bool?(false), new int?(0));
                bAddedTempFile = true;
                // PostRead undoes the trailing newline PreWrite added when the file was stored.
                return_value = this.PostRead(ts.ReadAll());
            }
            finally
            {
                if (bAddedTempFile)
                {
                    ts.Close();
                }
            }
            return return_value;
        }
        
        private int Exec(string sCmd, string sInput, ref string sOutput, [System.Runtime.InteropServices.OptionalAttribute()] ref string sErr)
        {
            Error err = new Error();
            string sDebugId;
            Wasabi.Runtime.WScript.Shell shell;
            Wasabi.Runtime.WScript.Process process;
            bool bhasMutex = false;
            int return_value = 0;
            try
            {
                sDebugId = "OBDALOR.DIFFPATCH.DIFFPATCH.EXEC";
                if (sDebugId.EndsWith(__Global.__Current._sDebug))
                {
                    System.Diagnostics.Debugger.Break();
                }
                shell = new Wasabi.Runtime.WScript.Shell();
                SecurityPermission sp;
                sp = new SecurityPermission(System.Security.Permissions.PermissionState.Unrestricted);
                // Asserts unrestricted SecurityPermission so that starting the process does not
                // depend on callers further up the stack holding that permission.
                sp.Assert();
                if (false == Information.IsRunningOnMono())
                {
                    // Only one Exec runs at a time for everyone sharing the named mutex, held
                    // until the process has exited and its output has been read.
                    this.oMutex.WaitOne();
                    bhasMutex = true;
                }
                // Every backslash in the whole command line becomes a forward slash, tool and file
                // paths included; "C:\t\diff.exe" becomes "C:/t/diff.exe".
                sCmd = Strings.Replace(sCmd, "\\", "/", null, null, null);
                process = shell.Exec(sCmd);
                if (!((sInput == null)))
                {
                    // Input is normalised like a temp file, and StdIn is closed so the child sees
                    // end of input; a null sInput skips both steps.
                    process.StdIn.Write(this.PreWrite(sInput));
                    process.StdIn.Close();
                }
                // Stdout is read to the end before WaitForExit; the exit code and stderr text are
                // taken only after the process has finished.
                sOutput = this.PostRead(process.StdOut.ReadAll());
                process.WaitForExit();
                sErr = process.StdErrString;
                return_value = process.ExitCode;
            }
            finally
            {
                if (bhasMutex)
                {
                    this.oMutex.ReleaseMutex();
                }
            }
            return return_value;
        }
        
        private bool DoPatch(string sArg, string sfOld, string sPatch, string sfResult, ref string sAllOutput)
        {
            bool DoPatch = false;
            Error err = new Error();
            string sDebugId;
            string sRej;
            string sPatchFile = null;
            bool bAddedTempFile = false;
            string sCmd;
            string sTempOutput = null;
            string sTempErr = null;
            int nRes;
            try
            {
                sDebugId = "OBDALOR.DIFFPATCH.DIFFPATCH.DOPATCH";
                if (sDebugId.EndsWith(__Global.__Current._sDebug))
                {
                    System.Diagnostics.Debugger.Break();
                }
                // The reject file sits in the working directory under a fixed name, shared by
                // every patch run.
                sRej = this.sWorkingDir + "patch.rej";
                sPatchFile = this.StoreInTempFile(sPatch);
                bAddedTempFile = true;
                // The command has the form "<dir>patch.exe" <arg> -s -r "<dir>patch.rej" -o
                // "<result>" -u "<old>" "<patch>". The patch text goes in through a temp file, not
                // through stdin.
                sCmd = ((((((((((((("\"" + this.sWorkingDir) + "patch.exe\" ") + sArg) + " -s -r \"") + sRej) + "\" -o \"") + sfResult) + "\" -u \"") + sfOld) + "\" \"") + sPatchFile) + "\""));
                nRes = this.Exec(sCmd, null, ref sTempOutput, ref sTempErr);
                // Success means exit code 0 only; stdout and stderr are concatenated so the caller
                // can put both into an error message.
                DoPatch = nRes == 0;
                sAllOutput = sTempOutput + sTempErr;
            }
            finally
            {
                if (bAddedTempFile)
                {
                    // The temp copy of the patch text is always deleted, whether patch succeeded
                    // or threw.
                    UnitTestHelper.FileDelete(sPatchFile);
                }
            }
            return DoPatch;
        }
        
        private string InternalPatch(string sArg, string sOld, string[] rgPatches)
        {
            Error err = new Error();
            string sDebugId;
            string sTempOld = null;
            bool bAddedTempFile = false;
            string sResult = null;
            bool bAddedTempFile2 = false;
            bool fLastIterationSuccessful;
            int iArg;
            int iArgMax;
            int iArgStep;
            int i;
            string s;
            string sTempOutput = null;
            string return_value = null;
            try
            {
                sDebugId = "OBDALOR.DIFFPATCH.DIFFPATCH.INTERNALPATCH";
                if (sDebugId.EndsWith(__Global.__Current._sDebug))
                {
                    System.Diagnostics.Debugger.Break();
                }
                // An empty patch array returns the input text unchanged, without creating any temp
                // files or running patch.
                if (Information.UBound(rgPatches, null) < 0)
                {
                    return sOld;
                }
                // Two temp files are used in turn: each patch reads sTempOld and writes sResult.
                // After every pass sResult holds the current text, and that is the file read back
                // at the end.
                sTempOld = this.StoreInTempFile(sOld);
                bAddedTempFile = true;
                sResult = this.StoreInTempFile("");
                bAddedTempFile2 = true;
                fLastIterationSuccessful = false;
                iArg = 0;
                iArgMax = Information.UBound(rgPatches, null);
                iArgStep = 1;
                for (i = iArg; ((iArgStep > 0) && (i <= iArgMax)) || ((iArgStep < 0) && (i >= iArgMax)); i += iArgStep)
                {
                    // From the second pass on, swapping the names makes the previous pass's output
                    // the new input and reuses the older file as the output target.
                    if (i > 0)
                    {
                        s = sTempOld;
                        sTempOld = sResult;
                        sResult = s;
                    }
                    // Each non-empty patch is applied in array order, from index 0 upward; the
                    // first failure raises error 100 with patch's output and stops the chain.
                    if (Strings.Len(rgPatches[i]) > 0)
                    {
                        fLastIterationSuccessful = this.DoPatch(sArg, sTempOld, rgPatches[i], sResult, ref sTempOutput);
                        if (fLastIterationSuccessful == false)
                        {
                            err.Raise(100, null, "Patch failed: " + sTempOutput, null, null);
                        }
                    }
                    else
                    {
                        // An empty patch swaps back, so sResult again names the file holding the
                        // current text. Trace for ["p1","","p2"] with files A and B: p1 writes A
                        // to B. Pass 1 swaps and then swaps back, leaving B as sResult. Pass 2
                        // applies p2 from B into A, and A is read.
                        s = sTempOld;
                        sTempOld = sResult;
                        sResult = s;
                    }
                }
                return_value = this.ReadFromTempFile(sResult);
            }
            finally
            {
                // Both name variables still refer to the two created files in some order, so
                // deleting both removes each temp file whatever the swap state is.
                if (bAddedTempFile)
                {
                    UnitTestHelper.FileDelete(sTempOld);
                }
                if (bAddedTempFile2)
                {
                    UnitTestHelper.FileDelete(sResult);
                }
            }
            return return_value;
        }
        
        public string Diff(string sLeft, string sRight)
        {
            Error err = new Error();
            string sDebugId;
            string sTempLeft = null;
            bool bAddedTempFile = false;
            string sTempRight = null;
            bool bAddedTempFile2 = false;
            string sCmd;
            string sTempOutput = null;
            string sTempErr = null;
            int nRes;
            string sMsg;
            string return_value = null;
            try
            {
                sDebugId = "OBDALOR.DIFFPATCH.DIFFPATCH.DIFF";
                if (sDebugId.EndsWith(__Global.__Current._sDebug))
                {
                    System.Diagnostics.Debugger.Break();
                }
                PermissionSet ps;
                ps = this.DiffPermissionSet();
                // Asserting the environment and file permission set lets this method write temp
                // files and run the tool even if callers lack those permissions.
                ps.Assert();
                sTempLeft = this.StoreInTempFile(sLeft);
                bAddedTempFile = true;
                sTempRight = this.StoreInTempFile(sRight);
                bAddedTempFile2 = true;
                sTempLeft = Strings.Replace(sTempLeft, "\\\\", "\\\\", null, null, null);
                sTempRight = Strings.Replace(sTempRight, "\\\\", "\\\\", null, null, null);
                // Runs a unified diff of the left file against the right file; the result is
                // diff's stdout, with its final newline stripped by PostRead.
                sCmd = Strings.FormatString("\"{0}diff.exe\" -u \"{1}\" \"{2}\"", new object[] {
                        this.sWorkingDir,
                        sTempLeft,
                        sTempRight});
                nRes = this.Exec(sCmd, null, ref sTempOutput, ref sTempErr);
                // Exit code 0 means no differences and 1 means differences, and both are results.
                // Any other code raises error 100. For example, exit 2 with stderr "x" gives "Diff
                // Failed (Error 2): x".
                if (nRes != 0 && nRes != 1)
                {
                    sMsg = "Diff Failed (Error " + nRes + ")";
                    if (Strings.Len(sTempErr) > 0)
                    {
                        sMsg = sMsg + ": " + sTempErr;
                    }
                    err.Raise(100, null, sMsg, null, null);
                }
                return_value = sTempOutput;
            }
            finally
            {
                if (bAddedTempFile)
                {
                    UnitTestHelper.FileDelete(sTempLeft);
                }
                if (bAddedTempFile2)
                {
                    UnitTestHelper.FileDelete(sTempRight);
                }
            }
            return return_value;
        }
        
        public string Patch(string sFirst, object rgsPatches)
        {
            string Patch = null;
            string sDebugId;
            sDebugId = "OBDALOR.DIFFPATCH.DIFFPATCH.PATCH";
            if (sDebugId.EndsWith(__Global.__Current._sDebug))
            {
                System.Diagnostics.Debugger.Break();
            }
            PermissionSet ps;
            ps = this.DiffPermissionSet();
            ps.Assert();
            // A single non-array value is converted with CStr and applied as a one-element chain,
            // so callers may pass one patch or an array of patches.
            if (Information.IsArray(rgsPatches))
            {
                Patch = this.InternalPatch("", sFirst, ((string[])rgsPatches));
            }
            else
            {
                Patch = this.InternalPatch("", sFirst, new string[] {
                            Conversion.CStr(rgsPatches)});
            }
            return Patch;
        }
        
        public string BackPatch(string sLast, string[] rgsPatches)
        {
            string BackPatch = null;
            string sDebugId;
            sDebugId = "OBDALOR.DIFFPATCH.DIFFPATCH.BACKPATCH";
            if (sDebugId.EndsWith(__Global.__Current._sDebug))
            {
                System.Diagnostics.Debugger.Break();
            }
            PermissionSet ps;
            ps = this.DiffPermissionSet();
            ps.Assert();
            // Each patch is applied in reverse with patch's -R option, still from index 0 upward.
            // To undo p1 and then p2 that were applied forward, the array must list p2 before p1.
            BackPatch = this.InternalPatch("-R", sLast, rgsPatches);
            return BackPatch;
        }
        
        public bool Merge(string sMine, string sBase, string sTheirs, ref string sOutput)
        {
            Error err = new Error();
            string sDebugId;
            string sTempMine = null;
            bool bAddedTempFile = false;
            string sTempBase = null;
            bool bAddedTempFile2 = false;
            string sTempTheirs = null;
            bool bAddedTempFile3 = false;
            string sDiff;
            string sDiff3;
            string sCmd;
            string sTempErr;
            bool return_value = false;
            try
            {
                sDebugId = "OBDALOR.DIFFPATCH.DIFFPATCH.MERGE";
                if (sDebugId.EndsWith(__Global.__Current._sDebug))
                {
                    System.Diagnostics.Debugger.Break();
                }
                PermissionSet ps;
                ps = this.DiffPermissionSet();
                ps.Assert();
                sTempMine = this.StoreInTempFile(sMine);
                bAddedTempFile = true;
                sTempBase = this.StoreInTempFile(sBase);
                bAddedTempFile2 = true;
                sTempTheirs = this.StoreInTempFile(sTheirs);
                bAddedTempFile3 = true;
                sDiff = this.sWorkingDir + "diff.exe";
                sDiff3 = this.sWorkingDir + "diff3.exe";
                // Runs diff3 in merge mode with -E and the labels Mine, Orig and Theirs, using the
                // diff.exe from the same working directory. The merged text is written into
                // sOutput through Exec.
                sCmd = Strings.FormatString("\"{0}\" -m -E --diff-program \"{1}\" -L Mine -L Orig -L Theirs \"{2}\" \"{3}\" \"{4}\"", new object[] {
                        sDiff3,
                        sDiff,
                        sTempMine,
                        sTempBase,
                        sTempTheirs});
                sTempErr = null;
                // The result is true exactly when diff3 exits with 1, the value also named
                // CONFLICT_MERGE_RETURN_VALUE; exit codes 0 and 2 both give false.
                return_value = 1 == this.Exec(sCmd, null, ref sOutput, ref sTempErr);
            }
            finally
            {
                // All three input copies are deleted, including any already created if a later
                // StoreInTempFile threw.
                if (bAddedTempFile)
                {
                    UnitTestHelper.FileDelete(sTempMine);
                }
                if (bAddedTempFile2)
                {
                    UnitTestHelper.FileDelete(sTempBase);
                }
                if (bAddedTempFile3)
                {
                    UnitTestHelper.FileDelete(sTempTheirs);
                }
            }
            return return_value;
        }
        
        private PermissionSet DiffPermissionSet()
        {
            PermissionSet DiffPermissionSet = null;
            string sDebugId;
            sDebugId = "OBDALOR.DIFFPATCH.DIFFPATCH.DIFFPERMISSIONSET";
            if (sDebugId.EndsWith(__Global.__Current._sDebug))
            {
                System.Diagnostics.Debugger.Break();
            }
            // Starts from an empty set and adds only unrestricted environment and file I/O
            // permission; Exec asserts process-start permission separately.
            DiffPermissionSet = new PermissionSet(System.Security.Permissions.PermissionState.None);
            DiffPermissionSet.AddPermission(new EnvironmentPermission(System.Security.Permissions.PermissionState.Unrestricted));
            DiffPermissionSet.AddPermission(new FileIOPermission(System.Security.Permissions.PermissionState.Unrestricted));
            return DiffPermissionSet;
        }
    }
}
