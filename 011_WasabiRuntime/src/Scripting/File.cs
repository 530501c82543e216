/*
 * Exposes one file, wrapped in a FileInfo, to scripts through copy, move, delete, attribute and
 * text-stream operations. Destination paths are first passed through FileSystem.FixPath.
 * OpenAsTextStream fills in defaults and calls OpenTextStream, which maps numeric IOMode values to
 * file mode, access and sharing. It maps numeric Format values to an encoding through the static
 * GetEncoding. Files copies a FileInfo sequence into a list once, at construction.
 */
using System.Collections;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System;
using Microsoft.Win32;

namespace Wasabi.Runtime.Scripting {
	[WasabiAlias("ProgId:Scripting.File")]
	public sealed class File {
		/// <summary>
		/// Win32 call that returns 0 on failure; SetLastError lets ShortPath read the error code
		/// with Marshal.GetLastWin32Error.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern int GetShortPathName([MarshalAs(UnmanagedType.LPTStr)] string longPath,
			StringBuilder buffer, int bufferSize);

		/// <summary>
		/// Capacity of the buffer that ShortPath passes to GetShortPathName.
		/// </summary>
		private const int MAX_PATH = 256;

		private System.IO.FileInfo file;

		internal File(System.IO.FileInfo file) {
			this.file = file;
		}

		public void Copy(string Destination, bool? OverWriteFiles = null) {
			Destination = FileSystem.FixPath(Destination);
			// An omitted OverWriteFiles means an existing destination is replaced.
			if (!OverWriteFiles.HasValue) { OverWriteFiles = true; }
			file.CopyTo(Destination, OverWriteFiles.Value);
		}

		public void Delete(bool? Force = null) {
			// With Force omitted or false, a read-only file is left in place and no exception is
			// raised.
			if (!Force.HasValue) { Force = false; }
			if ((file.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
				if (Force.Value) {
					//Destructive
					file.Attributes -= FileAttributes.ReadOnly;
					file.Delete();
				}
			} else {
				file.Delete();
			}
		}

		public void Move(string Destination) {
			Destination = FileSystem.FixPath(Destination);
			file.MoveTo(Destination);
		}

		public TextStream OpenAsTextStream(int? IOMode = null, int? Format = null) {
			// Defaults: IOMode 1 opens for reading, and Format 0 selects UTF-8 without a byte
			// order mark.
			if (!IOMode.HasValue) { IOMode = 1; }
			if (!Format.HasValue) { Format = 0; }
			return OpenTextStream(IOMode.Value, Format.Value, true);
		}

		internal TextStream OpenTextStream(int IOMode, int Format, bool Create) {
			// This path only applies when Create is false. A missing file opened for writing or
			// appending then yields DoNothingTextStream, while a missing file opened for reading
			// goes on to FileMode.Open and throws there.
			if (!Create && !file.Exists && 1 != IOMode) {
				return TextStream.DoNothingTextStream;
			}
			FileMode mode;
			FileAccess access;
			Encoding encoding;
			FileShare share;
			switch (IOMode) {
			// Mode 1 reads and lets other readers share the file. Mode 2 truncates or creates the
			// file with exclusive access. Mode 8 appends, creating the file if needed, with
			// exclusive access. Any other value throws before the file is touched.
			case 1:
				mode = FileMode.Open;
				access = FileAccess.Read;
				share = FileShare.Read;
				break;
			case 2:
				mode = FileMode.Create;
				access = FileAccess.Write;
				share = FileShare.None;
				break;
			case 8:
				mode = FileMode.Append;
				access = FileAccess.Write;
				share = FileShare.None;
				break;
			default:
				throw new ArgumentOutOfRangeException("IOMode");
			}
			encoding = GetEncoding(Format);
			FileStream fs = file.Open(mode, access, share);
			if (access == FileAccess.Write) {
				return new TextStream(new StreamWriter(fs, encoding));
			} else {
				// Passing true lets a byte order mark in the file override the chosen encoding.
				return new TextStream(new StreamReader(fs, encoding, true));
			}
		}

		/// <summary>
		/// Maps script format codes to encodings: 0 is UTF-8, -1 is UTF-16 little-endian, -2 is the
		/// system default and -3 is ISO-8859-1. Any other code throws.
		/// </summary>
		internal static Encoding GetEncoding(int Format) {
			switch (Format) {
			case 0:
				// The UTF-8 encoder writes no byte order mark and substitutes replacement
				// characters for invalid data instead of throwing.
				return new UTF8Encoding(false, false);
			case -1:
				return Encoding.Unicode;
			case -2:
				return Encoding.Default;
			case -3:
				return Encoding.GetEncoding("iso-8859-1");
			}
			throw new ArgumentOutOfRangeException("Format");
		}

		public int Attributes {
			get { return (int)file.Attributes; }
			set { file.Attributes = (FileAttributes)value; }
		}
		public DateTime DateCreated {
			get { return file.CreationTime; }
		}
		public DateTime DateLastAccessed {
			get { return file.LastAccessTime; }
		}
		public DateTime DateLastModified {
			get { return file.LastWriteTime; }
		}
		public Drive Drive {
			// Creates a fresh DriveInfo for the file's root directory on every access.
			get { return new Drive(new System.IO.DriveInfo(file.Directory.Root.FullName)); }
		}
		public string Name {
			get { return file.Name; }
		}
		public Folder ParentFolder {
			get { return new Folder(file.Directory); }
		}
		public string Path {
			get { return file.FullName; }
		}
		public string ShortName {
			// Keeps only the last path component of ShortPath.
			get { return System.IO.Path.GetFileName(ShortPath); }
		}
		public string ShortPath {
			get {
				// On Unix the full path is returned unchanged and the Win32 call is never made.
				if (Environment.OSVersion.Platform == PlatformID.Unix) {
					return Path;
				}
				StringBuilder sb = new StringBuilder(MAX_PATH);
				// A zero return means failure, which is reported as a Win32Exception carrying the
				// last error code.
				if (GetShortPathName(Path, sb, sb.Capacity) == 0) {
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}
				return sb.ToString();
			}
		}
		public int Size {
			get { return (int)file.Length; }
		}
		public string Type {
			// Reads a value named after the extension plus "\Content Type" directly under
			// ClassesRoot. When that value is absent, it falls back to the extension upper-cased
			// without its dot plus " File". For example ".txt" gives "TXT File", and no extension
			// gives " File", which Trim turns into "File".
			get { return (string)Registry.ClassesRoot.GetValue(file.Extension + "\\Content Type", ((file.Extension.Length > 0 ? file.Extension.ToUpper().Substring(1) : "") + " File").Trim()); }
		}
	}
	public sealed class Files : System.Collections.Generic.IEnumerable<File> {
		private System.Collections.Generic.List<File> list = new System.Collections.Generic.List<File>();

		/// <summary>
		/// Wraps every FileInfo up front, so the count and indexes stay fixed for the life of the
		/// collection.
		/// </summary>
		internal Files(System.Collections.Generic.IEnumerable<FileInfo> src) {
			foreach (var d in src) {
				list.Add(new File(d));
			}
		}

		public int Count {
			get { return list.Count; }
		}
		public File this[int key] { 
			get { return list[key]; }
		}

		System.Collections.Generic.IEnumerator<File> System.Collections.Generic.IEnumerable<File>.GetEnumerator() {
			return this.list.GetEnumerator();
		}

		System.Collections.IEnumerator IEnumerable.GetEnumerator() {
			return this.list.GetEnumerator();
		}
    }
}
