/*
 * Exposes a file-system API to scripts as wrapper objects over System.IO. FileSystem's methods
 * pass each path argument through FixPath, which turns backslashes into slashes on Unix, and then
 * call System.IO or build Folder, File and TextStream wrappers around the result. Folder wraps a
 * DirectoryInfo, and its Walk method does the traversal that both Copy and Size are built on.
 * Folders holds a subfolder list that can be indexed by position or by name. TextStream wraps
 * either a reader or a writer, or is a shared instance that ignores writes.
 */
namespace Wasabi.Runtime.Scripting
{
    using System;
    using System.Text;
    using System.IO;
    using System.Runtime.InteropServices;

    [Global]
    [WasabiAlias("ProgId:Scripting.FileSystemObject")]
    public sealed class FileSystem
    {
        /// <summary>
        /// Path.Combine returns name by itself when name is rooted, so BuildPath("a", "/b") gives
        /// "/b" rather than "a/b".
        /// </summary>
        public string BuildPath(string path, string name)
        {
            path = FixPath(path);
            name = FixPath(name);
            return System.IO.Path.Combine(path, name);
        }

        /// <summary>
        /// When OverWriteFiles is omitted it counts as true, so an existing destination file is
        /// replaced.
        /// </summary>
        public void CopyFile(string source, string destination, [Optional()] bool? OverWriteFiles)
        {
            source = FixPath(source);
            destination = FixPath(destination);
            System.IO.File.Copy(source, destination, OverWriteFiles != null ? OverWriteFiles.Value : true);
        }

        /// <summary>
        /// Folder.Copy treats the optional flag and an already existing destination itself.
        /// </summary>
        public void CopyFolder(string source, string destination, [Optional()] bool? OverWriteFiles)
        {
            source = FixPath(source);
            destination = FixPath(destination);
            Folder f = new Folder(new DirectoryInfo(source));
            f.Copy(destination, OverWriteFiles);
        }

        /// <summary>
        /// Directory.CreateDirectory also creates missing parent directories and does not fail when
        /// the folder already exists.
        /// </summary>
        public Folder CreateFolder(string path)
        {
            path = FixPath(path);
            return new Folder(Directory.CreateDirectory(path));
        }

        /// <summary>
        /// StreamWriter's second argument means append, so it gets the negated flag. Overwrite=true
        /// truncates the file, Overwrite=false appends to an existing file, and an omitted flag
        /// truncates. Unicode=true selects UTF-16, and otherwise the file is written as UTF-8.
        /// </summary>
        public TextStream CreateTextFile(string filename, [Optional()] bool? Overwrite, [Optional()] bool? Unicode)
        {
            filename = FixPath(filename);
            Encoding encoding;

            if (Unicode != null && Unicode.Value)
                encoding = System.Text.Encoding.Unicode;
            else
                encoding = System.Text.Encoding.UTF8;

            return new TextStream(new System.IO.StreamWriter(filename, Overwrite != null? !Overwrite.Value : false, encoding));
        }

        /// <summary>
        /// The wrapper's Delete decides how the force flag is handled; this method only fixes the
        /// path and wraps it.
        /// </summary>
        public void DeleteFile(string file, [Optional()] bool? force)
        {
            file = FixPath(file);
            new File(new FileInfo(file)).Delete(force);
        }

        public void DeleteFolder(string file, [Optional()] bool? force)
        {
            file = FixPath(file);
            new Folder(new DirectoryInfo(file)).Delete(force);
        }

        /// <summary>
        /// Each read enumerates the drives afresh, so two reads return separate snapshots.
        /// </summary>
        public Drives Drives
        {
            get
            {
                return new Drives(DriveInfo.GetDrives());
            }
        }

        public bool FileExists(string file)
        {
            file = FixPath(file);
            return System.IO.File.Exists(file);
        }

        public bool FolderExists(string folder)
        {
            folder = FixPath(folder);
            return Directory.Exists(folder);
        }

        public string GetAbsolutePathName(string path)
        {
            path = FixPath(path);
            return System.IO.Path.GetFullPath(path);
        }

        /// <summary>
        /// Splits both paths on the separator after trimming separators at either end, counts the
        /// leading segments that match case-insensitively, then adds ".." for each remaining base
        /// segment and appends the rest of path. For example, base "/home/a/b" and path
        /// "/home/a/c/d.txt" share two segments and give "../c/d.txt".
        /// </summary>
        public string GetRelativePathName(string baseDirPath, string path)
        {
            baseDirPath = FixPath(baseDirPath);
            path = FixPath(path);
            string baseDirPath2 = baseDirPath.Trim(new char[] { System.IO.Path.DirectorySeparatorChar });
            string[] basePath = baseDirPath2.Split(System.IO.Path.DirectorySeparatorChar);
            string path2 = path.Trim(new char[] { System.IO.Path.DirectorySeparatorChar });
            string[] absInfo = path2.Split(System.IO.Path.DirectorySeparatorChar);
            int num = 0;
            for (int i = 0; i < Math.Min(basePath.Length, absInfo.Length); i++)
            {
                if (!basePath[i].ToLower().Equals(absInfo[i].ToLower()))
                {
                    break;
                }
                num++;
            }

            // With no common leading segment no relative form exists, and the fixed-up path is
            // returned unchanged.
            if (num == 0)
            {
                return path;
            }
            string result = string.Empty;
            for (int i = num; i < basePath.Length; i++)
            {
                if (i > num)
                {
                    result += System.IO.Path.DirectorySeparatorChar;
                }
                result += "..";
            }
            // When base is itself a prefix of path, no ".." is produced and the result starts with
            // ".". For example, base "/home/a" and path "/home/a/c" give "./c".
            if (result.Length == 0)
            {
                result = ".";
            }
            for (int i = num; i < absInfo.Length; i++)
            {
                result += System.IO.Path.DirectorySeparatorChar;
                result += absInfo[i];
            }
            return result;
        }

        public string GetBaseName(string path)
        {
            path = FixPath(path);
            return System.IO.Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// GetExtension returns ".txt" including the dot, and the dot is trimmed off to give "txt".
        /// A name without an extension gives an empty string.
        /// </summary>
        public string GetExtensionName(string path)
        {
            path = FixPath(path);
            return System.IO.Path.GetExtension(path).TrimStart(new char[] { '.' });
        }

        /// <summary>
        /// FileInfo can describe a file that does not exist, so this does not check for existence.
        /// </summary>
        public File GetFile(string file)
        {
            file = FixPath(file);
            return new File(new FileInfo(file));
        }

        public string GetFileName(string path)
        {
            path = FixPath(path);
            return System.IO.Path.GetFileName(path);
        }

        public Folder GetFolder(string path)
        {
            path = FixPath(path);
            return new Folder(new DirectoryInfo(path));
        }

        public string GetParentFolderName(string path)
        {
            path = FixPath(path);
            return Directory.GetParent(path).FullName;
        }

        /// <summary>
        /// Code 0 gives the parent of the system directory, code 1 the system directory itself, and
        /// code 2 the temporary directory. Any other code throws ArgumentOutOfRangeException.
        /// </summary>
        public Folder GetSpecialFolder(int specialFolder)
        {
            string path = null;
            switch (specialFolder)
            {
                case 0:
                    path = Directory.GetParent(Environment.SystemDirectory).FullName;
                    break;
                case 1:
                    path = Environment.SystemDirectory;
                    break;
                case 2:
                    // TEMP is read first and TMP second. The fixed "/tmp" is used only on Unix
                    // when both variables are empty, and if none of these gives a path the method
                    // throws.
                    path = Environment.GetEnvironmentVariable("TEMP");
                    if (String.IsNullOrEmpty(path))
                        path = Environment.GetEnvironmentVariable("TMP");
                    if (String.IsNullOrEmpty(path) && Information.IsRunningUnix())
                        path = "/tmp";
                    if (String.IsNullOrEmpty(path))
                        throw new ArgumentException("Unable to determine the location of the temporary directory");
                    break;
                default:
                    throw new ArgumentOutOfRangeException("specialFolder");
            }
            return new Folder(new DirectoryInfo(path));
        }

        public TextStream GetStandardStream(int fd, [Optional()] bool? Unicode)
        {
            if (Unicode == null)
                Unicode = false;

            // Descriptor 0 yields a reading stream, and 1 and 2 yield writing streams. AutoFlush
            // is set on the writers so that output appears without a call to Close.
            switch (fd)
            {
                case 0:
                    return new TextStream(new StreamReader(Console.OpenStandardInput()));
                case 1:
                    return new TextStream(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
                case 2:
                    return new TextStream(new StreamWriter(Console.OpenStandardError()) { AutoFlush = true });
                default:
                    throw new ArgumentOutOfRangeException("fd");
            }
        }

        public string GetTempName()
        {
            // Path.GetTempFileName creates a zero-byte file on disk and returns its full path, not
            // just a name.
            return System.IO.Path.GetTempFileName();
        }

        public void MoveFile(string src, string dest)
        {
            src = FixPath(src);
            dest = FixPath(dest);
            System.IO.File.Move(src, dest);
        }

        public void MoveFolder(string src, string dest)
        {
            src = FixPath(src);
            dest = FixPath(dest);
            Directory.Move(src, dest);
        }

        /// <summary>
        /// Omitted arguments default to IOMode 1, Create false and Format 0. The File wrapper then
        /// opens the stream with these values.
        /// </summary>
        public TextStream OpenTextFile(string file, [Optional()] int? IOMode, [Optional()] bool? Create, [Optional()] int? Format)
        {
            file = FixPath(file);
            if (IOMode == null)
                IOMode = 1;
            if (Create == null)
                Create = false;
            if (Format == null)
                Format = 0;

            return new File(new FileInfo(file)).OpenTextStream(IOMode.Value, Format.Value, Create.Value);
        }

        public byte[] ReadAllBytes(string file)
        {
            file = FixPath(file);
            return System.IO.File.ReadAllBytes(file);
        }

        /// <summary>
        /// The text encoding comes from File.GetEncoding, using the same Format codes as
        /// OpenTextFile, with 0 when Format is omitted.
        /// </summary>
        public string ReadAllText(string file, [Optional()] int? Format)
        {
            file = FixPath(file);
            if (Format == null)
                Format = 0;
            return System.IO.File.ReadAllText(file, File.GetEncoding(Format.Value));
        }

        /// <summary>
        /// Every public path argument in this file passes through here. On other platforms the
        /// string is returned as it is.
        /// </summary>
        internal static string FixPath(string file)
        {
            // Running Unix: Simply use '/'
            if (Information.IsRunningUnix())
                return file.Replace("\\", "/");
            return file;
        }
    }

    [WasabiAlias("ProgId:Scripting.Folder")]
    public sealed class Folder
    {
        /// <summary>
        /// This is the capacity of the buffer handed to GetShortPathName in ShortPath.
        /// </summary>
        private const int MAX_PATH = 256;
        [DllImport("kernel32.dll", EntryPoint = "GetShortPathName", SetLastError = true)]
        static extern int
    GetShortPathName(
    string longPath,
    StringBuilder buffer,
    int bufferSize);

        private DirectoryInfo dir;
        /// <summary>
        /// ParentFolder fills this on first access and returns the same instance afterwards.
        /// </summary>
        private Folder myParent;

        internal Folder(DirectoryInfo dir)
        {
            this.dir = dir;
        }

        /// <summary>
        /// When the flag is explicitly false and the destination folder already exists, the method
        /// returns without copying anything. Otherwise the destination is created if needed and the
        /// tree is walked recursively. InternalWalk visits each folder callback before descending
        /// into that folder, so each target subdirectory exists before its files are copied.
        /// Individual files are copied with overwrite set to true.
        /// </summary>
        public void Copy(string Destination, [Optional()] bool? OverWriteFiles)
        {
            Destination = FileSystem.FixPath(Destination);
            if (OverWriteFiles == null)
                OverWriteFiles = true;

            if (!OverWriteFiles.Value && Directory.Exists(Destination))
            {
                return;
            }
            if (!Directory.Exists(Destination))
            {
                Directory.CreateDirectory(Destination);
            }
            Walk(delegate(string name, File file)
            {
                file.Copy(System.IO.Path.Combine(Destination, name), true);
            }, delegate(string name, Folder folder)
            {
                name = System.IO.Path.Combine(Destination, name);
                if (!Directory.Exists(name))
                {
                    Directory.CreateDirectory(name);
                }
            }, true);
        }

        public TextStream CreateTextFile(string FileName, [Optional()] bool? Overwrite, [Optional()] bool? Unicode)
        {
            FileName = FileSystem.FixPath(FileName);
            if (Overwrite == null)
                Overwrite = true;
            if (Unicode == null)
                Unicode = false;
            return new Scripting.File(new FileInfo(FileName)).OpenAsTextStream(Overwrite.Value ? 2 : 8, Unicode.Value ? -1 : 0);
        }

        /// <summary>
        /// A read-only folder is deleted only when Force is true. The XOR clears the ReadOnly bit,
        /// which is known to be set at this point. Without Force, a read-only folder is left in
        /// place and no error is raised. Deletion is recursive in both cases.
        /// </summary>
        public void Delete([Optional()] bool? Force)
        {
            bool recursive = true;
            if (Force == null)
                Force = false;
            if ((dir.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                if (Force == true)
                {
                    dir.Attributes ^= FileAttributes.ReadOnly;
                    dir.Delete(recursive);
                }
            }
            else
            {
                dir.Delete(recursive);
            }
        }

        public void Move(string Destination)
        {
            Destination = FileSystem.FixPath(Destination);
            dir.MoveTo(Destination);
        }
        public int Attributes
        {
            get
            {
                return (int)dir.Attributes;
            }
            set
            {
                dir.Attributes = (FileAttributes)value;
            }
        }

        public DateTime DateCreated
        {
            get
            {
                return dir.CreationTime;
            }
        }
        public DateTime DateLastAccessed
        {
            get
            {
                return dir.LastAccessTime;
            }
        }
        public DateTime DateLastModified
        {
            get
            {
                return dir.LastWriteTime;
            }
        }

        public Drive Drive
        {
            get
            {
                return new Drive(new DriveInfo(dir.Root.FullName));
            }
        }

        public Files Files
        {
            get
            {
                return new Files(dir.GetFiles());
            }
        }

        public string Name
        {
            get
            {
                return dir.Name;
            }
        }
        /// <summary>
        /// The parent wrapper is built once and cached in myParent, so repeated reads return the
        /// same object.
        /// </summary>
        public Folder ParentFolder
        {
            get
            {
                if (myParent == null)
                    myParent = new Folder(dir.Parent);
                return myParent;
            }
        }

        public string Path
        {
            get
            {
                return dir.FullName;
            }
        }
        public string ShortName
        {
            get
            {
                return System.IO.Path.GetFileName(ShortPath);
            }
        }
        /// <summary>
        /// On Unix the full path is returned. On other platforms kernel32's GetShortPathName fills
        /// a buffer of MAX_PATH characters, and a zero return value is turned into a Win32Exception
        /// carrying the last error code, which is available because the import sets SetLastError.
        /// </summary>
        public string ShortPath
        {
            get
            {
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                    return Path;

                StringBuilder sb = new StringBuilder(MAX_PATH);
                if (GetShortPathName(Path, sb, sb.Capacity) == 0)
                    throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
                return sb.ToString();
            }
        }

        /// <summary>
        /// The total is the sum of File.Size over every file in the whole subtree. Only the file
        /// callback is given, because folders add nothing to the total.
        /// </summary>
        public int Size
        {
            get
            {
                DeferredValue<int> size = new DeferredValue<int>(0);
                Walk(delegate(string name, File f)
                {
                    size.Value += f.Size;
                }, null, true);
                return size.Value;
            }
        }

        public Folders SubFolders
        {
            get
            {
                return new Folders(dir.GetDirectories());
            }
        }

        public string Type
        {
            get
            {
                return "File Folder";
            }
        }

        /// <summary>
        /// The names passed to the callbacks are paths relative to this folder. The walk starts
        /// from an empty prefix, so Path.Combine("", "x") gives "x" at the top level and "sub/x"
        /// one level down.
        /// </summary>
        public void Walk(Functional.Sub<string, File> onfile, Functional.Sub<string, Folder> onfolder, [Optional()] bool? recursive)
        {
            InternalWalk("", onfile, onfolder, recursive);
        }

        /// <summary>
        /// At each level, every file is reported first. Then, for each subfolder, the folder
        /// callback is called before any recursion into it. Recursion happens only when recursive
        /// is true, and nested calls pass true explicitly.
        /// </summary>
        private void InternalWalk(string start, Functional.Sub<string, File> onfile, Functional.Sub<string, Folder> onfolder, bool? recursive)
        {
            if (onfile != null)
            {
                foreach (File f in Files)
                {
                    onfile(System.IO.Path.Combine(start, f.Name), f);
                }
            }

            foreach (Folder f in SubFolders)
            {
                string fullname = System.IO.Path.Combine(start, f.Name);
                if (onfolder != null)
                {
                    onfolder(fullname, f);
                }
                if (recursive != null && recursive.Value)
                {
                    f.InternalWalk(fullname, onfile, onfolder, true);
                }
            }
        }
    }

    public sealed class Folders : System.Collections.Generic.IEnumerable<Folder>
    {
        private System.Collections.Generic.List<Folder> list = new System.Collections.Generic.List<Folder>();

        internal Folders(System.Collections.Generic.IEnumerable<DirectoryInfo> src)
        {
            foreach (DirectoryInfo i in src)
            {
                list.Add(new Folder(i));
            }
        }

        public int Count
        {
            get
            {
                return list.Count;
            }
        }
        /// <summary>
        /// An int key indexes the list by position and throws if it is out of range. A string key
        /// returns the first folder whose name matches it case-insensitively. Any other key type,
        /// or a name that does not match, returns null.
        /// </summary>
        public Folder this[object key]
        {
            get
            {
                if (key is int)
                {
                    return list[(int)key];
                }
                else if (key is string)
                {
                    foreach (Folder f in list)
                    {
                        if (f.Name.ToLower() == ((string)key).ToLower())
                        {
                            return f;
                        }
                    }
                }
                return null;
            }
        }

        #region IEnumerable<Folder> Members

        System.Collections.Generic.IEnumerator<Folder> System.Collections.Generic.IEnumerable<Folder>.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion
    }

    [WasabiAlias("ProgId:Scripting.TextStream")]
    [ExecuteAnywhere()]
    public sealed class TextStream
    {
        TextWriter writer;
        TextReader read;
        /// <summary>
        /// When this is set, the stream has neither a reader nor a writer. Close, Skip, SkipLine
        /// and the Write methods then return without doing anything, while the Read methods and the
        /// AtEnd properties throw InvalidOperationException.
        /// </summary>
        bool nop;

        internal TextStream(System.IO.TextReader t)
        {
            read = t;
        }
        internal TextStream(System.IO.TextWriter t)
        {
            writer = t;
        }
        private TextStream()
        {
            nop = true;
        }
        static TextStream nops;

        /// <summary>
        /// Creates the shared no-op instance lazily on first access and returns the same instance
        /// to every caller afterwards.
        /// </summary>
        internal static TextStream DoNothingTextStream
        {
            get
            {
                if (nops == null)
                {
                    nops = new TextStream();
                }
                return nops;
            }
        }
        public void Close()
        {
            if (nop)
                return;

            // The writer is flushed before it is closed so that buffered text reaches the
            // underlying stream.
            if (writer != null)
            {
                writer.Flush();
                writer.Close();
            }
            if (read != null)
            {
                read.Close();
            }
        }

        /// <summary>
        /// TextReader.Read may return fewer characters than requested, so the string is cut to the
        /// count actually read. At the end of input the result is an empty string.
        /// </summary>
        public string Read(int Characters)
        {
            if (read != null)
            {
                char[] buffer = new char[Characters];
                int count = read.Read(buffer, 0, Characters);
                return new string(buffer, 0, count);
            }
            throw new System.InvalidOperationException("Cannot Read on a non-reading TextStream");
        }
        public string ReadAll()
        {
            if (read != null)
            {
                return read.ReadToEnd();
            }
            throw new System.InvalidOperationException("Cannot ReadAll on a non-reading TextStream");
        }
        public string ReadLine()
        {
            if (read != null)
            {
                return read.ReadLine();
            }
            throw new System.InvalidOperationException("Cannot ReadLine on a non-reading TextStream");
        }

        /// <summary>
        /// A single Read call is made, so fewer than Characters characters are consumed if fewer
        /// are available.
        /// </summary>
        public void Skip(int Characters)
        {
            if (nop)
                return;
            if (read != null)
            {
                char[] buffer = new char[Characters];
                read.Read(buffer, 0, Characters);
                return;
            }
            throw new System.InvalidOperationException("Cannot Skip on a non-reading TextStream");
        }
        public void SkipLine()
        {
            if (nop)
                return;
            if (read != null)
            {
                read.ReadLine();
                return;
            }
            throw new System.InvalidOperationException("Cannot Skip on a non-reading TextStream");
        }

        public void Write(string Text)
        {
            if (nop)
                return;
            if (writer != null)
            {
                writer.Write(Text);
                return;
            }
            throw new System.InvalidOperationException("Cannot Write on a non-writing TextStream");
        }
        public void WriteBlankLines(int Lines)
        {
            if (nop)
                return;
            if (writer != null)
            {
                for (int i = 0; i < Lines; i++)
                {
                    writer.WriteLine();
                }
                return;
            }
            throw new System.InvalidOperationException("Cannot Write on a non-writing TextStream");
        }
        /// <summary>
        /// A null or omitted Text writes an empty line, that is, only the line terminator.
        /// </summary>
        public void WriteLine([Optional()] string Text)
        {
            if (nop)
                return;
            if (writer != null)
            {
                writer.WriteLine(Text == null ? "" : Text);
                return;
            }
            throw new System.InvalidOperationException("Cannot Write on a non-writing TextStream");
        }

        public bool AtEndOfLine
        {
            get
            {
                if (read != null)
                {
                    // Peek does not consume input. Code 10 is the line-feed character, so this is
                    // true only when the next character is '\n'.
                    return 10 == read.Peek();
                }
                throw new System.InvalidOperationException("Cannot AtEndOfLine on a non-reading TextStream");
            }
        }
        public bool AtEndOfStream
        {
            get
            {
                if (read != null)
                {
                    // Peek returns -1 at the end of input. Because the test is <= 0, a pending
                    // character with code 0 also reports the end of the stream.
                    return read.Peek() <= 0;
                }
                throw new System.InvalidOperationException("Cannot AtEndOfStream on a non-reading TextStream");
            }
        }
    }
}
