/*
 * Builds and caches the time zones the helper works with, either from every subkey of the Windows
 * registry time zone key or by deserializing a BinaryFormatter blob from TimeZoneData.FBTimeZones,
 * then sorts them by Bias. Lookup matches a key or standard name against that cached array and
 * falls back to CurrentTimeZone. CurrentTimeZone tries the process zone's standard name, then a
 * best match from a mapping file and TimeZoneInfo, then GMT Standard Time, and throws if none
 * resolves. The registry handle and the lock are static and shared by every instance.
 */
using Microsoft.Win32;

using System;

using System.Collections.Generic;

using System.Diagnostics;

using System.IO;

using System.Runtime.Serialization.Formatters.Binary;

using System.Runtime.InteropServices;

using System.Reflection;

using System.Security.AccessControl;


using System.Runtime.Versioning;



using Wasabi.Runtime.Web;

namespace ObdaLor.DateTime {
	internal class WindowsTimeZoneFactory : ITimeZoneFactory

	{

		private const string TZRegKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Time Zones";

#pragma warning disable 0169, 0414

		private const RegistryRights KEY_WOW64_64KEY = (RegistryRights)256;

#pragma warning restore 0169, 0414

		private static object sync = new object();

		private bool fInitFromSerial;

		private static RegistryKey __reg;

		private TimeZone current;

		private Dictionary<string, string> tzmapping;//macs to mrs, if possible

		private string currenttzname;//mac tz name

		private List<TimeZone> list = new List<TimeZone>();

		private TimeZone[] tzs;



		public WindowsTimeZoneFactory(bool doInitFromSerial) {

			fInitFromSerial = doInitFromSerial;

			tzs = null;

		}



		// Code to determine if we are running on 32bit XP or 64 bit VISTA

		[DllImport("kernel32.dll", SetLastError=true, CallingConvention=CallingConvention.Winapi)]

		[return: MarshalAs(UnmanagedType.Bool)]

		private static extern bool IsWow64Process(

			[In] IntPtr hProcess, 

			[Out, MarshalAs(UnmanagedType.Bool)] out bool wow64Process);

		private static bool IsWow64() {

			bool retVal = false;

			try {

				bool retVal1;

				// Only a 32-bit process can run under WOW64; any failure of the native call counts
				// as not WOW64.
				if(IntPtr.Size == 4 && IsWow64Process(System.Diagnostics.Process.GetCurrentProcess().Handle, out retVal1)) {

					if(retVal1) retVal = true;

				}

			} catch {

			};

			return retVal;

		}



		private static RegistryKey Reg {

			get {

				lock(sync) {

					if (__reg == null) {

						try {

							// Under WOW64 the 64-bit registry view is requested through the 256
							// access flag; if opening throws, it retries with ExecuteKey rights
							// only.
							__reg = Registry.LocalMachine.OpenSubKey(TZRegKey, RegistryKeyPermissionCheck.Default, (RegistryRights) (IsWow64() ? KEY_WOW64_64KEY | RegistryRights.ReadKey : RegistryRights.ReadKey | RegistryRights.ExecuteKey));

						}

						catch {

							__reg = Registry.LocalMachine.OpenSubKey(TZRegKey, RegistryKeyPermissionCheck.Default, RegistryRights.ExecuteKey);

						}

					}

					return __reg;

				}

			}

		}



		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]

		internal struct TIME_ZONE_INFORMATION

		{

			public int Bias;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]

			public string StandardName;

			SYSTEMTIME StandardDate;

			public int StandardBias;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]

			public string DaylightName;

			public SYSTEMTIME DaylightDate;

			public int DaylightBias;

		}



		/// <summary>
		/// wMonth 0 means no transition; wYear 0 means a recurring rule where wDay is the week of
		/// the month, 5 being the last.
		/// </summary>
		[Serializable]

		internal struct SYSTEMTIME

		{

			public UInt16 wYear;

			public UInt16 wMonth;

			public UInt16 wDayOfWeek;

			public UInt16 wDay;

			public UInt16 wHour;

			public UInt16 wMinute;

			public UInt16 wSecond;

			public UInt16 wMilliseconds;

		};



		/// <summary>
		/// Field order must match the registry TZI byte blob, since WindowsTimeZone unpacks it by
		/// sequential layout; biases are in minutes.
		/// </summary>
		[Serializable]

		internal struct REG_TZI_FORMAT

		{

			public Int32 Bias;

			public Int32 StandardBias;

			public Int32 DaylightBias;

			public SYSTEMTIME StandardDate;

			public SYSTEMTIME DaylightDate;

		}



		private TimeZone InternalLookup(string name, bool throwOnError) {

				// The non-throwing form wraps the throwing one, so an unreadable or malformed
				// subkey yields null and is skipped by AllTimeZones.
				if(throwOnError == false) {

					try {

						return InternalLookup(name, true);

					} catch {}

					return (TimeZone) null;

				}

				RegistryKey key = Reg.OpenSubKey(name);

				try {

					return new WindowsTimeZone(key);

				}

				finally {

					// The WindowsTimeZone constructor has already read everything it needs, so the
					// key can be closed once it returns.
					if(key != (RegistryKey) null) key.Dispose();

				}

		}



		public void SerializeAllTimeZones(string filename) {

			Stream stream = File.Open(filename, FileMode.Create, FileAccess.Write);

			BinaryFormatter formatter = new BinaryFormatter();

            formatter.Serialize(stream, AllTimeZones);

            (stream as IDisposable).Dispose();

		}



		public TimeZone CurrentTimeZone {

			get {

				// Cached without the lock; each fallback runs only when the step before returned
				// null.
				if(current == null) {

					current = InternalLookup(System.TimeZone.CurrentTimeZone.StandardName);

					if (current == null)

					{

						current = LookupBestMatchForCurrent();

					}

					if(current == null) {

						current = InternalLookup("GMT Standard Time");

					}

					if(current == null) {

						throw new InvalidProgramException(string.Format("Unknown Timezone: {0}", System.TimeZone.CurrentTimeZone.StandardName));

					}

				}

				return current;

			}

		}



		private TimeZone LookupBestMatchForCurrent()
		{
			// Loading runs only while both caches are null, so after a load that found no name,
			// later calls return null at once.
			if (tzmapping == null && currenttzname == null)
			{
				//cache text file of alll tz names/mappings, change when we have a mac mapping its considered a match
				tzmapping = new Dictionary<string, string>();
				try
				{
                    var foo =  Context.Current;
                    var path = Context.Current.Server.MapPath("../Accessories/");
                    path = Path.Combine(path, "tzmappings");
					StreamReader sr = new StreamReader(path);
					try
					{
						while (!sr.EndOfStream)
						{
							string line = sr.ReadLine();
							// Each line is name:mapped-name split at the first colon; a line
							// without a colon or a repeated name throws, which stops reading but
							// keeps lines already added.
							int colon = line.IndexOf(":");
							tzmapping.Add(line.Substring(0, colon), line.Substring(colon + 1));
						}
					}
					finally
					{
						sr.Close();
					}
				}
				catch (Exception)
				{
				}

				try
				{
                    

					// Uses TimeZoneInfo through reflection to find the first system zone with the
					// same rules as the local one and keeps its DisplayName; any failure leaves
					// the name null.
					var sys = Assembly.Load("System.Core, Version=3.5.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089").GetType("System.TimeZoneInfo");
					var local = sys.InvokeMember("Local", BindingFlags.GetProperty, null, null, null);
					var syslist = local.GetType().InvokeMember("GetSystemTimeZones", BindingFlags.InvokeMethod, null, null, null) as System.Collections.IEnumerable;
					foreach (var tz in syslist)
					{
						if ((bool)(tz.GetType().InvokeMember("HasSameRules", BindingFlags.InvokeMethod, null, tz, new object[1] { local })))
						{
							currenttzname = (string)(tz.GetType().InvokeMember("DisplayName", BindingFlags.GetProperty, null, tz, null));
							break;
						}

					}
				}
				catch (Exception)
				{
					//do not support
				}
			}

			if (currenttzname == null)
			{
				return null;
			}

			// The DisplayName is translated through the mapping file into a name for
			// InternalLookup; names absent from the file give null.
			if (tzmapping.ContainsKey(currenttzname))
			{
				return InternalLookup(tzmapping[currenttzname]);
			}
			else
			{
				return null;
			}
		}



		public TimeZone Lookup(string sTimeZoneKey) {

			TimeZone tz = InternalLookup(sTimeZoneKey);

			// Unknown keys resolve to the server's current zone instead of failing.
			if(tz == null) tz = this.CurrentTimeZone;

			return tz;

		}



		private TimeZone InternalLookup(string sTimeZoneKey) {

			// Linear scan matching the key or the standard name, ignoring case; the first match in
			// Bias order wins.
			foreach(TimeZone tz in this.AllTimeZones) {

				// Realized that StandardName and TimeZoneKey are basically synonymous
				// at least in English.  This fixed the lookup problem for client side tz because .NET
				// returns the StandardName rather than the key in the Local.TimeZone.StandardName field

				if((StringComparer.InvariantCultureIgnoreCase.Compare(tz.TimeZoneKey, sTimeZoneKey) == 0)

				|| (StringComparer.InvariantCultureIgnoreCase.Compare(tz.StandardName, sTimeZoneKey) == 0)) {

					return tz;

				}

			}

			return (TimeZone) null;

		}



		public TimeZone[] AllTimeZones {

			get {

				if(tzs == null) {

					lock(sync) {

						if(tzs == null) {

							if(fInitFromSerial) {

								BinaryFormatter formatter = new BinaryFormatter();

								byte[] fbbytes = TimeZoneData.FBTimeZones;

								Stream strm = new MemoryStream(fbbytes);

								// The serialized path replaces list, while the registry path
								// appends to the list created with the field.
								list = new List<TimeZone>((TimeZone[])formatter.Deserialize(strm));

							} else {

								foreach(string sub in Reg.GetSubKeyNames()) {

									TimeZone tz = InternalLookup(sub, false);

									if(tz != null) list.Add(tz);

								}

							}



							// Sorts by standard offset ascending, e.g. -8 hours before -5 before
							// +1; List.Sort is not stable, so zones with equal Bias have no fixed
							// order.
							list.Sort((a, b) => {

								return a.Bias.CompareTo(b.Bias);

							});



							tzs = list.ToArray();

						}

					}

				}

				return tzs;

			}

		}

	}

}
