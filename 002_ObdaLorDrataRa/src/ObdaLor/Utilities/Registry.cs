using System;
using System.IO;
using Win32 = Microsoft.Win32;

namespace ObdaLor.Utilities
{
	/// <summary>
	/// The machine-local settings of a site (connection string, URL, debug flags...), kept under
	/// registry keys written as "HKEY_LOCAL_MACHINE\SOFTWARE\...\key\": the hive, then the key path,
	/// backslash-separated. On Windows this is the registry; Mono keeps the same keys in files.
	/// </summary>
	public class Registry
	{
		/// <summary>
		/// The value sName of the key as text; null when the key has no such value. A missing key
		/// is an error.
		/// </summary>
		public static string RegRead(string sKey, string sName)
		{
			using (Win32.RegistryKey key = OpenKey(sKey, false))
			{
				object o = key.GetValue(sName);
				return o == null ? null : Convert.ToString(o);
			}
		}

		/// <summary>
		/// Sets the text value sName, making the key when it is missing.
		/// </summary>
		public static void RegWrite(string sKey, string sName, string sValue)
		{
			string sPath;
			Win32.RegistryKey hive = Hive(sKey, out sPath);
			using (Win32.RegistryKey key = hive.CreateSubKey(sPath))
			{
				key.SetValue(sName, sValue ?? "");
			}
		}

		/// <summary>
		/// Deletes the value sName of the key, or with a name ending in a backslash the subkey
		/// of that name and all under it. What is not there is left alone.
		/// </summary>
		public static void RegDelete(string sKey, string sName)
		{
			string sPath;
			Win32.RegistryKey hive = Hive(sKey, out sPath);
			if (sName.EndsWith("\\"))
			{
				hive.DeleteSubKeyTree(Combine(sPath, sName.TrimEnd('\\')), false);
				return;
			}
			using (Win32.RegistryKey key = hive.OpenSubKey(sPath, true))
			{
				if (key != null) key.DeleteValue(sName, false);
			}
		}

		public static string[] RegEnumKey(string sKey)
		{
			using (Win32.RegistryKey key = OpenKey(sKey, false))
			{
				return key.GetSubKeyNames();
			}
		}

		public static string[] RegEnumValue(string sKey)
		{
			using (Win32.RegistryKey key = OpenKey(sKey, false))
			{
				return key.GetValueNames();
			}
		}

		/// <summary>
		/// Writes what the hives hold to their store now.
		/// </summary>
		public static void RegFlush()
		{
			Win32.Registry.LocalMachine.Flush();
			Win32.Registry.CurrentUser.Flush();
		}

		private static Win32.RegistryKey OpenKey(string sKey, bool fWritable)
		{
			string sPath;
			Win32.RegistryKey key = Hive(sKey, out sPath).OpenSubKey(sPath, fWritable);
			if (key == null) throw new IOException("The registry key " + sKey + " does not exist.");
			return key;
		}

		// The hive sKey starts with (not to be closed), and in sPath the rest of sKey, with no
		// doubled or end backslashes.
		private static Win32.RegistryKey Hive(string sKey, out string sPath)
		{
			int ich = sKey.IndexOf('\\');
			string sHive = ich < 0 ? sKey : sKey.Substring(0, ich);
			sPath = Combine(ich < 0 ? "" : sKey.Substring(ich + 1), "");
			switch (sHive.ToUpperInvariant())
			{
				case "HKEY_LOCAL_MACHINE":
				case "HKLM":
					return Win32.Registry.LocalMachine;
				case "HKEY_CURRENT_USER":
				case "HKCU":
					return Win32.Registry.CurrentUser;
				case "HKEY_CLASSES_ROOT":
				case "HKCR":
					return Win32.Registry.ClassesRoot;
				case "HKEY_USERS":
				case "HKU":
					return Win32.Registry.Users;
			}
			throw new ArgumentException("Unknown registry hive in " + sKey, "sKey");
		}

		private static string Combine(string sPath, string sName)
		{
			string[] rgs = (sPath + "\\" + sName).Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
			return string.Join("\\", rgs);
		}
	}
}
