using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Collections;
using System.Reflection;
using ObdaLor.Licensing;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ADO = Wasabi.Runtime.ADO;

//-------------------------------------------------
// LicenseChecker
//-------------------------------------------------
internal sealed class LicenseChecker
{
	[System.Runtime.InteropServices.DllImport("libc", EntryPoint = "gethostid")]
	public static extern uint GetHostId();

	// Information about the file system needed to compute the drive serial
	[System.Runtime.InteropServices.DllImport("kernel32.dll")]
	private static extern bool GetVolumeInformation(
		string RootPathName, 
		IntPtr VolumeNameBuffer, 
		int VolumeNameSize, 
		out UInt32 VolumeSerialNumber, 
		IntPtr MaximumComponentLength, 
		IntPtr FileSystemFlags,
		IntPtr FileSystemNameBuffer, 
		int FileSystemNameSize);

	//-------------------------------------------------
	// Private cache
	//-------------------------------------------------
	// Have to lock, because the license counts are
	// updated lazily on get
	private static object cacheLock = new object();
	private static Dictionary<string, LicenseCounts> cacheLicensing = new Dictionary<string, LicenseCounts>();

	//-------------------------------------------------
	// GetLicenseState
	// 
	// Returns the license counts for the given database,
	// refreshing the cached counts when needed, and logs
	// whether the users fit into the purchased licenses.
	//-------------------------------------------------
	public static LicenseCounts GetLicenseState(ADO.Connection dbConn) 
	{
		TraceLogger.Log(10, StringDecoder.Decode("ᒬᓑᓎᓌᓔᒵᓒᓌᓎᓗᓜᓎᓜᒉᓌᓊᓕᓕᓎᓍ"));
		
		LicenseCounts default_result = EmptyLicenseCounts();
		// Without a connection string there is no cache key, so empty counts are returned and the
		// cache is left untouched.
		if(dbConn==null||dbConn.ConnectionString==null) 
		{	
			TraceLogger.Log(1, StringDecoder.Decode("ᒬᓑᓎᓌᓔᒵᓒᓌᓎᓗᓜᓎᓜᒉᓗᓘᓝᒉᓙᓊᓜᓜᓎᓍᒉᓊᒉᓟᓊᓕᓒᓍᒉᓍᓊᓝᓊᓋᓊᓜᓎᒉᓌᓘᓗᓗᓎᓌᓝᓒᓘᓗ"));
			default_result.Info 
				= StringDecoder.Decode("ᒮᓛᓛᓘᓛᒣᒉᒬᓘᓞᓕᓍᒉᓗᓘᓝᒉᓘᓙᓎᓗᒉᓍᓊᓝᓊᓋᓊᓜᓎᒉᓌᓘᓗᓗᓎᓌᓝᓒᓘᓗ");
			return default_result;
		}

		if(cacheLicensing.ContainsKey(dbConn.ConnectionString)) 
		{
			lock(cacheLock) 
			{
				// Checked again under the lock, since ClearCache can empty the dictionary between
				// the two checks.
				if(cacheLicensing.ContainsKey(dbConn.ConnectionString)) 
				{
					default_result = cacheLicensing[dbConn.ConnectionString];
				}
			}
		}

		// True means the counts must be rebuilt. Empty counts hold no licenses, so the first call
		// for a connection always rebuilds. The user count query runs on every call, even when the
		// entry is cached.
		if(MatchesConnectionCount(default_result,dbConn))
		{
			default_result = BuildLicenseState(dbConn);                       
			lock(cacheLock)  
			{
				cacheLicensing[dbConn.ConnectionString]=default_result;
			}
		}
		else
		{
			TraceLogger.Log(10, StringDecoder.Decode("ᒵᓒᓌᓎᓗᓜᓎᒉᓒᓗᓏᓘᓛᓖᓊᓝᓒᓘᓗᒉᓒᓗᒉᓌᓊᓌᓑᓎᒉᓒᓜᒉᓌᓞᓛᓛᓎᓗᓝᒕᒉᓗᓘᒉᓗᓎᓎᓍᒉᓝᓘᒉᓛᓎᓏᓛᓎᓜᓑᒉᓕᓒᓌᓎᓗᓜᓎᓜ")); 
		}

		if(default_result.UserCount <= default_result.DrataRaLicenses)
		{
			TraceLogger.Log(10,String.Format(
				StringDecoder.Decode("ᒯᓘᓐᒫᓞᓐᓣᒉᓕᓒᓌᓎᓗᓜᓎᒉᓌᓑᓎᓌᓔᒉᓙᓊᓜᓜᓎᓍᒣᒉᓤᒙᓦᒉᓝᓘᓝᓊᓕᒉᒯᓘᓐᒫᓞᓐᓣᒉᓕᓒᓌᓎᓗᓜᓎᓜᒉᓏᓘᓛᒉᓤᒚᓦᒉᓝᓘᓝᓊᓕᒉᓞᓜᓎᓛᓜ"),
				default_result.DrataRaLicenses,
				default_result.UserCount));
		}
		else 
		{
			TraceLogger.Log(1,String.Format(
				StringDecoder.Decode("ᒯᓘᓐᒫᓞᓐᓣᒉᓕᓒᓌᓎᓗᓜᓎᒉᓌᓑᓎᓌᓔᒉᓏᓊᓒᓕᓎᓍᒣᒉᓤᒙᓦᒉᓝᓘᓝᓊᓕᒉᒯᓘᓐᒫᓞᓐᓣᒉᓕᓒᓌᓎᓗᓜᓎᓜᒉᓏᓘᓛᒉᓤᒚᓦᒉᓝᓘᓝᓊᓕᒉᓞᓜᓎᓛᓜ"), 
				default_result.DrataRaLicenses, 
				default_result.UserCount));
		}

		if(default_result.UserCount <= default_result.KilnLicenses)
		{
			TraceLogger.Log(10,String.Format(
				StringDecoder.Decode("ᒴᓒᓕᓗᒉᓕᓒᓌᓎᓗᓜᓎᒉᓌᓑᓎᓌᓔᒉᓙᓊᓜᓜᓎᓍᒣᒉᓤᒙᓦᒉᓝᓘᓝᓊᓕᒉᒴᓒᓕᓗᒉᓕᓒᓌᓎᓗᓜᓎᓜᒉᓏᓘᓛᒉᓤᒚᓦᒉᓝᓘᓝᓊᓕᒉᓞᓜᓎᓛᓜ"),
				default_result.KilnLicenses,
				default_result.UserCount));
		}
		else 
		{
			TraceLogger.Log(1,String.Format(
				StringDecoder.Decode("ᒴᓒᓕᓗᒉᓕᓒᓌᓎᓗᓜᓎᒉᓌᓑᓎᓌᓔᒉᓏᓊᓒᓕᓎᓍᒣᒉᓤᒙᓦᒉᓝᓘᓝᓊᓕᒉᒴᓒᓕᓗᒉᓕᓒᓌᓎᓗᓜᓎᓜᒉᓏᓘᓛᒉᓤᒚᓦᒉᓝᓘᓝᓊᓕᒉᓞᓜᓎᓛᓜ"), 
				default_result.KilnLicenses, 
				default_result.UserCount));
		}
		return default_result;
	}

	//-------------------------------------------------
	// ClearCache
	// 
	// Drops all cached license counts.
	//-------------------------------------------------
	public static void ClearCache()
	{
		lock(cacheLock)
		{
			TraceLogger.Log(10, StringDecoder.Decode("ᒬᓕᓎᓊᓛᓒᓗᓐᒉᓌᓊᓌᓑᓎᓍᒉᓕᓒᓌᓎᓗᓜᓎᒉᓒᓗᓏᓘᓛᓖᓊᓝᓒᓘᓗ"));
			// The next GetLicenseState call for any connection rebuilds from the database.
			cacheLicensing.Clear();
		}
	}

	//-------------------------------------------------
	// BuildLicenseState
	// 
	// Loads all orders from the database, totals the
	// licenses that apply to this machine and reads the
	// number of users.
	//-------------------------------------------------
	public static LicenseCounts BuildLicenseState(ADO.Connection dbConn) 
	{
		TraceLogger.Log(10, StringDecoder.Decode("ᒰᓎᓝᒵᓒᓌᓎᓗᓜᓎᒲᓗᓏᓘᒉᓌᓊᓕᓕᓎᓍ"));
		// The log level is reloaded before each rebuild, so level changes apply without a restart.
		TraceLogger.LoadLogLevel();

		//---------------------------------------------
		// Connect to the database, letting exceptions through
		//---------------------------------------------
		LicenseCounts default_result;
		try 
		{
			List<OrderInfo> orders = ReadOrders(dbConn);
			default_result = LoadLicenseType(
				orders,
				GetMachineId(),
				GetDriveSerial(),
				GetHostIdentifier());
			// The user count is set only after the licenses are totalled, and it overrides
			// whatever LoadLicenseType left in it.
			default_result.UserCount = GetMaxLicenses(dbConn);
		} 
		catch 
		{
			// Rethrown with its stack trace; the cache is written only after a successful build,
			// so a failed build leaves the old entry in place.
			TraceLogger.Log(1, StringDecoder.Decode("ᒾᓗᓔᓗᓘᓠᓗᒉᓎᓛᓛᓘᓛᒉᓍᓞᓛᓒᓗᓐᒉᓕᓒᓌᓎᓗᓜᓎᒉᓌᓑᓎᓌᓔ"));
			throw;
		}

		return default_result;
	}

	//-------------------------------------------------
	// ReadOrders
	// Loads all orders from the given connection.
	//-------------------------------------------------
	internal static List<OrderInfo> ReadOrders(ADO.Connection dbConn) 
	{
		RecordSet rsOrders = null;

		// Query the database for relevant info
		try 
		{
			rsOrders = dbConn.Execute(StringDecoder.Decode("ᒼᒮᒵᒮᒬᒽᒉᓜᒵᓒᓌᓎᓗᓜᓎᒕᒉᓜᒼᓒᓐᓗᓊᓝᓞᓛᓎᒕᒉᓜᒵᓒᓌᓎᓗᓜᓎᒛᒕᒉᓜᒼᓒᓐᓗᓊᓝᓞᓛᓎᒛᒕᒉᓜᒵᓒᓌᓎᓗᓜᓎᒜᒕᒉᓜᒼᓒᓐᓗᓊᓝᓞᓛᓎᒜᒉᒯᒻᒸᒶᒉᒵᓒᓌᓎᓗᓜᓎᓜᒉᒸᒻᒭᒮᒻᒉᒫᓂᒉᓜᒵᓒᓌᓎᓗᓜᓎ"));
		} 
		catch 
		{
			TraceLogger.Log(1, StringDecoder.Decode("ᒵᓒᓌᓎᓗᓜᓎᓜᒉᓍᓊᓝᓊᓋᓊᓜᓎᒉᓚᓞᓎᓛᓢᒉᓏᓊᓒᓕᓎᓍ"));
			// A failed query yields no orders, so all counts stay 0 and every capacity check
			// fails.
			return new List<OrderInfo>();
		}

		List<OrderInfo> results = new List<OrderInfo>();
		OrderInfo tmpOrderInfo;

		if(rsOrders != null)
		{
			if(!rsOrders.EOF) // have to have at least one row
			{
				for( ; ! rsOrders.EOF; rsOrders.MoveNext())
				{
					tmpOrderInfo = new OrderInfo(rsOrders);
					results.Add(tmpOrderInfo);
					LogOrderIDFields(tmpOrderInfo);
				}
			}
			else
			{
				TraceLogger.Log(5, StringDecoder.Decode("ᒷᓘᒉᒵᓒᓌᓎᓗᓜᓎᓜᒉᓏᓘᓞᓗᓍᒉᓒᓗᒉᓝᓑᓎᒉᓍᓊᓝᓊᓋᓊᓜᓎ"));
			}
		}
		if(rsOrders != null)
		{
			rsOrders.Close();
		}
		return results;
	}

	//-------------------------------------------------
	// LoadLicenseType
	// 
	// Returns the license structure
	// 
	// For each order passed to it, increments the
	// structure correctly.
	//
	// Returned structure is not an actual count of the
	// used licenses, but of the ones that are allowed
	// due to the orders in the database.
	//-------------------------------------------------
	private static LicenseCounts LoadLicenseType(IEnumerable orderInfos, string sMachineId, string sDriveSerial, string sHostIdentifier)
	{
		LicenseCounts default_result = EmptyLicenseCounts();
		Dictionary<string,bool> orderIdsUsed = new Dictionary<string,bool>();
		foreach (OrderInfo order in orderInfos) 
		{
			// Orders count as duplicates only when both the order id and the number of licenses
			// are equal; the same id with another count is counted separately.
			string strOrderCode = String.Format(StringDecoder.Decode("ᓤᒙᓦᒖᓤᒚᓦ"),order.GetOrderId(),order.GetNumLicenses());
			OrderInfo or = order;
			// This checks the signatures, not the machine. Orders that fail are logged and are
			// left out of the counts, Info and Orders.
			if(MatchesMachine(order))
			{
				if(!orderIdsUsed.ContainsKey(strOrderCode)) 
				{
					string strTemp = default_result.Info;
					strTemp = strTemp + 
						string.Format(
						StringDecoder.Decode("ᓤᒟᓦᒉᓕᓒᓌᓎᓗᓜᓎᒉᓏᓘᓛᒉᓤᒙᓦᒣᒉᓤᒚᓦᒉᓗᓊᓖᓎᓍᒉᓞᓜᓎᓛᓜᒉᓘᓗᒉᓤᒛᓦᒉᒑᓤᒜᓦᒒᒉᓙᓞᓛᓌᓑᓊᓜᓎᓍᒉᓘᓗᒉᓤᒝᓦᒉᒖᒉᒸᓛᓍᓎᓛᒉᒌᓤᒞᓦ"),
						order.GetCompany(), 
						order.GetNumLicenses(),
						order.GetComputer(),
						order.GetSid(),
						order.GetDate(),
						order.GetOrderId(),
						order.GetLicenseTypeName()
					);
					default_result.Info = strTemp;
					if (DataMatchesMachine(order, sMachineId, sDriveSerial, sHostIdentifier)) 
					{
						// Convert.ToInt32 throws on a value it can't convert, which aborts the
						// whole build.
						default_result.AddLicenses(
							Convert.ToInt32(order.GetLicenseType()),
							Convert.ToInt32(order.GetNumLicenses())
							);
						default_result.Info = 
							default_result.Info + StringDecoder.Decode("ᒉᓄᓒᓗᒉᓞᓜᓎᓆᑳ");
						or.fInUse = true;
						// The key is recorded only when the order matches this machine, so a later
						// duplicate of a non-matching order is checked again and added to Info and
						// Orders a second time.
						orderIdsUsed.Add(strOrderCode,true);
					}
					else
					{
						TraceLogger.Log(
							1,
							string.Format(StringDecoder.Decode("ᒶᓊᓌᓑᓒᓗᓎᒉᒲᒭᒉᓍᓒᓍᒉᓗᓘᓝᒉᓖᓊᓝᓌᓑᒣᒉᒋᓤᒙᓦᒋ"),order.License.PrimaryLicense));
						default_result.Info = 
							default_result.Info + 
							StringDecoder.Decode("ᒉᓄᓗᓘᓝᒉᓒᓗᒉᓞᓜᓎᒣᒉᓖᓊᓌᓑᓒᓗᓎᒉᒲᒭᒉᓍᓒᓍᒉᓗᓘᓝᒉᓖᓊᓝᓌᓑᓆᑳ");
						or.fInUse = false;
					}
					default_result.Orders.Add(or);
				}
				else
				{
					TraceLogger.Log(5,
						string.Format(StringDecoder.Decode("ᒭᓞᓙᓕᓒᓌᓊᓝᓎᒉᓕᓒᓌᓎᓗᓜᓎᒉᓏᓘᓞᓗᓍᒣᒉᒋᓤᒙᓦᒋ"),
						order.License.PrimaryLicense));
				}
			}
			else
			{
				TraceLogger.Log(1,
					string.Format(
					StringDecoder.Decode("ᒼᓒᓐᓗᓊᓝᓞᓛᓎᒉᓍᓒᓍᒉᓗᓘᓝᒉᓖᓊᓝᓌᓑᒣᒉᒋᓤᒙᓦᒋ"),
					order.License.PrimaryLicense));
			}
		} // for each order
		// Each kind that has at least one license gets one extra, so orders totalling 5 give 6; a
		// kind with no licenses stays at 0 and so never shows capacity.
		if(default_result.DrataRaLicenses>0)
			default_result.DrataRaLicenses++;
		if(default_result.KilnLicenses>0)
			default_result.KilnLicenses++;
		return default_result;
	}  // LoadLicenseType

	//-------------------------------------------------
	// GetMaxLicenses
	// 
	// Returns the number of users that the current
	// database counts for licensing.
	//-------------------------------------------------
	public static int GetMaxLicenses(ADO.Connection dbConn)
	{
		TraceLogger.Log(10, StringDecoder.Decode("ᒰᓎᓝᒽᓘᓝᓊᓕᒾᓜᓎᓛᓜᒉᓌᓊᓕᓕᓎᓍ"));
		int iResult = Int32.MaxValue;
		try 
		{
			// If this query throws, the narrower query below runs. If that one also throws, the
			// exception reaches the caller.
			iResult = Convert.ToInt32(dbConn.ExecuteScalar(StringDecoder.Decode("ᒼᒮᒵᒮᒬᒽᒉᒬᒸᒾᒷᒽᒑᒓᒒᒉᒪᒼᒉᓌᒉᒯᒻᒸᒶᒉᒹᓎᓛᓜᓘᓗᒉᓀᒱᒮᒻᒮᒉᓏᒭᓎᓕᓎᓝᓎᓍᒉᒦᒉᒙᒉᒪᒷᒭᒉᓏᒿᓒᓛᓝᓞᓊᓕᒉᒦᒉᒙᒉᒪᒷᒭᒉᓏᒬᓘᓖᓖᓞᓗᓒᓝᓢᒉᒦᒉᒙᒉᒪᒷᒭᒉᓒᓡᒹᓎᓛᓜᓘᓗᒉᒧᒉᒚ"), Int32.MaxValue)); 
		} 
		catch 
		{
			TraceLogger.Log(5, StringDecoder.Decode("ᒼᒮᒵᒮᒬᒽᒉᒬᒸᒾᒷᒽᒑᒓᒒᒉᓏᓊᓒᓕᓎᓍᒉᓠᓒᓝᓑᒉᓏᒿᓒᓛᓝᓞᓊᓕᒉᓊᓗᓍᒉᓏᒬᓘᓖᓖᓞᓗᓒᓝᓢᒉᓒᓗᒉᓀᒱᒮᒻᒮᒉᓌᓕᓊᓞᓜᓎᒕᒉᓝᓛᓢᓒᓗᓐᒉᓠᓒᓝᓑᒉᓘᓗᓕᓢᒉᓏᒭᓎᓕᓎᓝᓎᓍ"));
			iResult = Convert.ToInt32(dbConn.ExecuteScalar(StringDecoder.Decode("ᒼᒮᒵᒮᒬᒽᒉᒬᒸᒾᒷᒽᒑᒓᒒᒉᒪᒼᒉᓌᒉᒯᒻᒸᒶᒉᒹᓎᓛᓜᓘᓗᒉᓀᒱᒮᒻᒮᒉᓏᒭᓎᓕᓎᓝᓎᓍᒉᒦᒉᒙᒉᒪᒷᒭᒉᓒᓡᒹᓎᓛᓜᓘᓗᒉᒧᒉᒚ"), iResult)); 
		}
		return iResult;
	}

	//-------------------------------------------------
	// EmptyLicenseCounts
	//-------------------------------------------------
	private static LicenseCounts EmptyLicenseCounts()
	{
		return new LicenseCounts(0,0,int.MaxValue,StringDecoder.Decode(""));
	}

	//-------------------------------------------------
	// HasLicenseCapacity
	// 
	// Bool value whether the DrataRa licenses cover all users
	//-------------------------------------------------
	public static bool HasLicenseCapacity(LicenseCounts counts)
	{
		// "Not fewer" means licenses equal to users is enough: 6 licenses for 6 users passes, 6
		// for 7 fails. Zero users never passes.
		return ( counts.DrataRaLicenses > 0
			&& counts.UserCount > 0
			&& !(counts.DrataRaLicenses < counts.UserCount));
	}

	//-------------------------------------------------
	// HasTrialCapacity
	// 
	// Bool value whether the Kiln licenses cover all users
	//-------------------------------------------------
	public static bool HasTrialCapacity(LicenseCounts counts)
	{
		return ( counts.KilnLicenses > 0
			&& counts.UserCount > 0
			&& !(counts.KilnLicenses < counts.UserCount));
	}

	//-------------------------------------------------
	// HasFullCapacity
	// 
	// Bool value whether both kinds of licenses cover all users
	//-------------------------------------------------
	public static bool HasFullCapacity(LicenseCounts counts)
	{
		return (HasLicenseCapacity(counts) && HasTrialCapacity(counts));
	}

	//-------------------------------------------------
	// HasAnyCapacity
	// 
	// Bool value whether either kind of license covers all users
	//-------------------------------------------------
	public static bool HasAnyCapacity(LicenseCounts counts)
	{
		return (HasTrialCapacity(counts) || HasLicenseCapacity(counts));
	}

	//-------------------------------------------------
	// MatchesConnectionCount
	//
	// True if the counts have to be reloaded: they cover
	// no users, or the user count has changed.
	//-------------------------------------------------
	public static bool MatchesConnectionCount(LicenseCounts counts, ADO.Connection dbConn)
	{
		return !HasAnyCapacity(counts) 
			|| !(counts.UserCount == GetMaxLicenses(dbConn));
	}

	//-------------------------------------------------
	// DataMatchesMachine
	// 
	// sMachineId - identifies the account or host running the assembly 
	// sDriveSerial - serial number of the drive where the assembly lives 
	// sHostIdentifier - network identifier of the host
	// 
	// Returns True:  If the data in the row "belongs" to this host
	//-------------------------------------------------
	private static bool DataMatchesMachine(OrderInfo order, string sMachineId, string sDriveSerial, string sHostIdentifier)
	{
		// On Unix only the SID field is compared, against the id as given and against a lowercased
		// form with one substring removed. On Windows a match on any one of the three fields is
		// enough.
		if(Information.IsRunningUnix())
			return order.GetSid()==sMachineId||order.GetSid()==sMachineId.ToLower().Replace(StringDecoder.Decode("ᒣ"),StringDecoder.Decode(""));
		else
			return ( order.GetSid()==sMachineId || order.GetDrive()==sDriveSerial || order.GetMacAddress()==sHostIdentifier);
	}

	//-------------------------------------------------
	// MatchesMachine
	// 
	// Returns True:  If the license texts of the order
	// carry valid signatures
	//-------------------------------------------------
	private static bool MatchesMachine(OrderInfo order)
	{
		// The second and third texts are optional; when
		// empty they don't have to be verified.
		if ((VerifySignature(order.License.PrimaryLicense,order.License.PrimarySignature))
			&&(order.License.SecondaryLicense.Length==0 || VerifySignature(order.License.SecondaryLicense,order.License.SecondarySignature)) 
			&&(order.License.TertiaryLicense.Length==0 || VerifySignature(order.License.TertiaryLicense,order.License.TertiarySignature)))
			return true;
		else
			return false; 
	}

	//-------------------------------------------------
	// VerifySignature
	// 
	// Returns whether the license is signed with the embedded public key.
	//-------------------------------------------------
	public static bool VerifySignature(string license, byte[] vkey)
	{
		if (license == null || vkey == null)
			return false;

		// The license text is hashed as ASCII
		ASCIIEncoding ascii = new ASCIIEncoding();
		// ASCIIEncoding replaces characters outside ASCII with '?', so the text must have been
		// signed in that same form.
		byte[] licenseBytes = ascii.GetBytes(license);

		// Obtain the signature
		vkey = ExtractPartialPublicKey(vkey);

		// The signature is 64 bytes long
		if (vkey.Length == 0)
			return false;

		// If the key resource can't be loaded, the exception is rethrown and propagates out of the
		// whole license build.
		using (RSACryptoServiceProvider VerifyFunct = new RSACryptoServiceProvider())
		{
			// Load the public key from its cryptographic service blob
			VerifyFunct.ImportCspBlob(GetEmbeddedPublicKey());

			// Verify the license, MD5 hashed
			return VerifyFunct.VerifyData(licenseBytes, new MD5CryptoServiceProvider(), vkey);
		}
	}

	//-------------------------------------------------
	// ExtractPartialPublicKey
	// 
	// Returns the signature to be used for verification.
	// This code supports 512-bit keys.
	//-------------------------------------------------
	private static byte[] ExtractPartialPublicKey(byte[] keyToBeAltered)
	{
		// Signature must be 64 bytes
		if (keyToBeAltered == null || keyToBeAltered.Length < 64)
			return new byte[0];

		// 512-bit key
		byte[] signature = new byte[64]; 

		// Copy over correct parts of the signature
		Array.Copy(keyToBeAltered, signature, 64);

		// Convert from little endian to big endian
		Array.Reverse(signature);

		// Only the first 64 bytes are kept and reversed. A 70-byte input yields input bytes 63
		// down to 0, and the last 6 bytes are dropped.
		return signature;
	}

	//-------------------------------------------------
	// GetEmbeddedPublicKey
	// 
	// Returns the public key resource.
	//-------------------------------------------------
	private static byte[] GetEmbeddedPublicKey()
	{
		byte[] key = new byte[0];
		try
		{
			key = ObdaLor.Licensing.Properties.Resources.ResourceData;
		}
		catch(Exception exc)
		{
			TraceLogger.Log(
				1,
				string.Format(StringDecoder.Decode("ᒬᓘᓞᓕᓍᒉᓗᓘᓝᒉᓕᓘᓊᓍᒉᓙᓞᓋᓕᓒᓌᒉᓔᓎᓢᒉᓛᓎᓜᓘᓞᓛᓌᓎᒣᒉᓤᒙᓦ"),exc.Message));
			throw;
		}
		return key;
	}

	//-------------------------------------------------
	// GetMachineName
	// 
	// Simple wrapper for Environment.MachineName so 
	// mocks work with tests
	//-------------------------------------------------
	public static string GetMachineName()
	{
		return Environment.MachineName;
	}

	//-------------------------------------------------
	// GetMachineId
	// 
	// On Unix the host id, on Windows the SID of the
	// domain of the current account.
	//-------------------------------------------------
	public static string GetMachineId()
	{
		if( Information.IsRunningUnix() )
			return GetUnixMachineId();

		return GetWindowsSid();
	}

	public static string GetUnixMachineId()
	{
		try
		{
			uint id;
			id = GetHostId();
			// A host id of 0 counts as missing, and the network identifier is used instead; that
			// can also be empty.
			if( id != 0 )
				return id.ToString(StringDecoder.Decode("ᓁ"));
		}
		catch
		{
		}

		return GetHostIdentifier();
	}

	//-------------------------------------------------
	// GetWindowsSid
	// 
	// The Windows SID of the Domain of the Account is
	// the sequence of bytes we use to create an ID.
	// If there is no domain, the empty string is returned.
	//-------------------------------------------------
	public static string GetWindowsSid()
	{
		// Obtain the logged-on user identity
		WindowsIdentity currentIdentity = WindowsIdentity.GetCurrent();
		// A domain SID holds 8 header bytes and 4 bytes per sub-authority. At 12 bytes or less
		// there is no more than one sub-authority, so an empty id is returned.
		if ( currentIdentity == null 
			|| currentIdentity.User == null 
			|| currentIdentity.User.AccountDomainSid == null
			|| currentIdentity.User.AccountDomainSid.BinaryLength <= 12 )
			return StringDecoder.Decode("");
	
		// Identify the SID
		byte[] identitySIDBytes = new byte[currentIdentity.User.AccountDomainSid.BinaryLength];
		currentIdentity.User.AccountDomainSid.GetBinaryForm(identitySIDBytes, 0);

		// The first byte of the SID is the version
		// The remainder of the SID are 32-bit fields
		StringBuilder id = new StringBuilder(StringDecoder.Decode("ᒼ"));
		id.AppendFormat(StringDecoder.Decode("ᒖᓤᒙᓦ"), (int)identitySIDBytes[0]);
		// Byte 7 is the low byte of the 6-byte big-endian authority. Byte 1, the sub-authority
		// count, is skipped because the loop covers the rest of the buffer.
		id.AppendFormat(StringDecoder.Decode("ᒖᓤᒙᓦ"), (int)identitySIDBytes[7]);

		// Process the rest of the SID as 32-bit fields
		for (int i = 8; i < identitySIDBytes.Length; i = i + 4)
		{
			// Fields are stored in reverse order
			int value =
					identitySIDBytes[i] |
					identitySIDBytes[i+1] << 8 |
					identitySIDBytes[i+2] << 16 |
					identitySIDBytes[i+3] << 24;
			// The value is a signed int, so sub-authorities of 2^31 or more are written as
			// negative numbers. Stored ids must use the same form to match.
			id.AppendFormat(StringDecoder.Decode("ᒖᓤᒙᓦ"), value);
		}

		return id.ToString();
	}

	//-------------------------------------------------
	// GetDriveSerial
	// 
	// Obtains serial number of drive that this assembly
	// is on. Returns the empty string on Unix or when
	// the volume information is not available.
	//-------------------------------------------------
	public static string GetDriveSerial()
	{
		if( Information.IsRunningUnix() )
			return StringDecoder.Decode("");

		Assembly a;
		a=Assembly.GetExecutingAssembly();

		// calculate the volume serial number 
		String sPath=a.CodeBase.Replace(StringDecoder.Decode("ᓏᓒᓕᓎᒣᒘᒘᒘ"),StringDecoder.Decode("")).Replace(StringDecoder.Decode("ᓏᓒᓕᓎᒣᒘᒘ"),StringDecoder.Decode("")).Replace('/',Path.DirectorySeparatorChar);
		// A drive-letter path is cut to its root, for example C:\app\x.dll becomes C:\.
		if(sPath[1]==':')
			sPath=sPath.Substring(0,3);
		UInt32 vsn;
		// On failure the empty string is compared against the stored drive field.
		if(!GetVolumeInformation(sPath,IntPtr.Zero,0,out vsn,IntPtr.Zero,IntPtr.Zero,IntPtr.Zero,0))
			return StringDecoder.Decode("");

		// format it into a string
		return String.Format(StringDecoder.Decode("ᓤᒙᒣᓡᓦᓤᒚᒣᓡᓦ"),vsn>>16,vsn & 0xFFFF);
	}

	//-------------------------------------------------
	// GetHostIdentifier
	//-------------------------------------------------
	public static string GetHostIdentifier()
	{
		if (Information.IsRunningUnix())
			return GetUnixHardwareId();
		return GetWindowsMachineId();
	}

	//-------------------------------------------------
	// GetUnixHardwareId
	//-------------------------------------------------
	internal static string GetUnixHardwareId()
	{
		string id = StringDecoder.Decode("");
		try {
			string string_result = GetMACAddress();
			RegExp regexp_result = new RegExp(StringDecoder.Decode("ᒑᓄᒙᒖᒢᓊᒖᓏᒪᒖᒯᓆᓤᒚᒕᒛᓦᒣᒒᓤᒞᓦᓄᒙᒖᒢᓊᒖᓏᒪᒖᒯᓆᓤᒚᒕᒛᓦ"));
			// Only the first match is used; with no match the id stays empty.
			if (regexp_result.Test(string_result))
				id = regexp_result.Execute(string_result)[0].Value;
		} catch {
		}
		return id;
	}

	private static string GetMACAddress()
	{
		string string_result = StringDecoder.Decode("");
		try	{
			// The commands are tried in turn. One that fails to start or prints nothing moves on
			// to the next. If all fail, the result is empty.
			string_result = RunCommand(StringDecoder.Decode("ᓒᓏᓌᓘᓗᓏᓒᓐ"), StringDecoder.Decode("ᒖᓊ"));
		} catch {
		}
		if (string_result != StringDecoder.Decode(""))
			return string_result;
		try	{
			string_result = RunCommand(StringDecoder.Decode("ᓗᓎᓝᓜᓝᓊᓝ"), StringDecoder.Decode("ᒖᓒᓎ"));
		} catch {
		}
		if (string_result != StringDecoder.Decode(""))
			return string_result;
		try	{
			string_result = RunCommand(StringDecoder.Decode("ᒘᓞᓜᓛᒘᓋᓒᓗᒘᓒᓏᓌᓘᓗᓏᓒᓐ"), StringDecoder.Decode("ᒖᓊ"));
		} catch {
		}
		if (string_result != StringDecoder.Decode(""))
			return string_result;
		try	{
			string_result = RunCommand(StringDecoder.Decode("ᒘᓋᓒᓗᒘᓒᓏᓌᓘᓗᓏᓒᓐ"), StringDecoder.Decode("ᒖᓊ"));
		} catch {
		}
		if (string_result != StringDecoder.Decode(""))
			return string_result;
		try	{
			string_result = RunCommand(StringDecoder.Decode("ᒘᓜᓋᓒᓗᒘᓒᓏᓌᓘᓗᓏᓒᓐ"), StringDecoder.Decode("ᒖᓊ"));
		} catch {
		}
		if (string_result != StringDecoder.Decode(""))
			return string_result;
		try	{
			string_result = RunCommand(StringDecoder.Decode("ᒘᓞᓜᓛᒘᓋᓒᓗᒘᓗᓎᓝᓜᓝᓊᓝ"), StringDecoder.Decode("ᒖᓒᓎ"));
		} catch {
		}
		if (string_result != StringDecoder.Decode(""))
			return string_result;
		try	{
			string_result = RunCommand(StringDecoder.Decode("ᒘᓋᓒᓗᒘᓗᓎᓝᓜᓝᓊᓝ"), StringDecoder.Decode("ᒖᓒᓎ"));
		} catch {
		}
		if (string_result != StringDecoder.Decode(""))
			return string_result;
		try	{
			string_result = RunCommand(StringDecoder.Decode("ᒘᓜᓋᓒᓗᒘᓗᓎᓝᓜᓝᓊᓝ"), StringDecoder.Decode("ᒖᓒᓎ"));
		} catch {
		}
		if (string_result != StringDecoder.Decode(""))
			return string_result;
		return string_result;
	}

	//-------------------------------------------------
	// GetWindowsMachineId
	//-------------------------------------------------
	internal static string GetWindowsMachineId()
	{
		bool fallback=false;
		string s=StringDecoder.Decode("");
		// First try WMI.
		try
		{
			// If WMI throws, the first active adapter is tried instead. If that also gives an
			// empty string, the original WMI exception is rethrown.
			s = QueryWmiIdentifier();
		}
		catch
		{
			fallback=true;
			// didn't work, try the NetworkInterface class
			try
			{
				s = GetFirstNetworkAddress();
			}
			catch
			{
			}
			if(s==StringDecoder.Decode(""))
				throw;
		}
		// If WMI succeeds with no result, the adapter lookup runs outside any catch, so its
		// exceptions reach the caller.
		if(s==StringDecoder.Decode("")&&!fallback)
			s = GetFirstNetworkAddress();
		// Both sources are reduced to one form so they compare equal with the stored value.
		return s.Replace(StringDecoder.Decode("ᒣ"),StringDecoder.Decode("")).ToLower();
	}

	internal static string QueryWmiIdentifier()
	{
		ManagementObjectSearcher query = new ManagementObjectSearcher(StringDecoder.Decode("ᒼᒮᒵᒮᒬᒽᒉᒓᒉᒯᒻᒸᒶᒉᓀᓒᓗᒜᒛᓈᒷᓎᓝᓠᓘᓛᓔᒪᓍᓊᓙᓝᓎᓛᒬᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗ"));
		ManagementObjectCollection queryCollection = query.Get();

		foreach(ManagementObject mo in queryCollection)
		{
			// The first object whose two properties are both set is used, in the order WMI
			// enumerates them.
			if(mo[StringDecoder.Decode("ᒶᓊᓌᒪᓍᓍᓛᓎᓜᓜ")] != null && mo[StringDecoder.Decode("ᒽᓌᓙᓒᓙᒷᓎᓝᓋᓒᓘᓜᒸᓙᓝᓒᓘᓗᓜ")] != null)
				return mo[StringDecoder.Decode("ᒶᓊᓌᒪᓍᓍᓛᓎᓜᓜ")].ToString();
		}
		return StringDecoder.Decode("");
	}

	internal static string GetFirstNetworkAddress()
	{
		foreach ( NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces() )
		{  
			// The first adapter reported as up is used, in enumeration order.
			if ( adapter.OperationalStatus == OperationalStatus.Up)
			{
				return adapter.GetPhysicalAddress().ToString();
			}
		}
		return StringDecoder.Decode("");
	}

	private static string RunCommand(string command, string arg)
	{
		Process proc = new Process();
		proc.EnableRaisingEvents=false;
		proc.StartInfo.FileName = command;
		proc.StartInfo.Arguments = arg;
		proc.StartInfo.UseShellExecute = false;
		proc.StartInfo.RedirectStandardInput = true;
		proc.StartInfo.RedirectStandardOutput = true;
		// Exceptions from Start, such as a missing executable, reach the caller. Only standard
		// output is returned.
		proc.Start();
		proc.WaitForExit();
		return proc.StandardOutput.ReadToEnd();
	}

	//-------------------------------------------------
	// LogOrderIDFields
	// 
	// Logs the license texts and signatures of an order
	//-------------------------------------------------
	private static void LogOrderIDFields(OrderInfo order)
	{
		byte[] bFirstSignature = ExtractPartialPublicKey(order.License.PrimarySignature);
		byte[] bSecondSignature = ExtractPartialPublicKey(order.License.SecondarySignature);
		byte[] bThirdSignature = ExtractPartialPublicKey(order.License.TertiarySignature);
		// The logged byte is the first byte after reversal, i.e. input byte 63, or 0 when the
		// signature is shorter than 64 bytes.
		string[] results = new string[6]{
			String.Format(StringDecoder.Decode("ᒻᓎᓊᓍᒉᒵᓒᓌᓎᓗᓜᓎᒣᒉᒋᓤᒙᓦᒋᒉᒑᓤᒚᓦᒉᓌᓑᓊᓛᓊᓌᓝᓎᓛᓜᒒ"),order.License.PrimaryLicense,order.License.PrimaryLicense.Length),
			String.Format(StringDecoder.Decode("ᒻᓎᓊᓍᒉᒼᓒᓐᓗᓊᓝᓞᓛᓎᒣᒉᒋᓤᒙᒣᓡᓦᒗᒗᒗᒋᒉᒑᓤᒚᓦᒉᓋᓢᓝᓎᓜᒒ"),(((bFirstSignature.Length>0))?bFirstSignature[0]:0),bFirstSignature.Length),
			String.Format(StringDecoder.Decode("ᒻᓎᓊᓍᒉᒵᓒᓌᓎᓗᓜᓎᒣᒉᒋᓤᒙᓦᒋᒉᒑᓤᒚᓦᒉᓌᓑᓊᓛᓊᓌᓝᓎᓛᓜᒒ"),order.License.SecondaryLicense,order.License.SecondaryLicense.Length),
			String.Format(StringDecoder.Decode("ᒻᓎᓊᓍᒉᒼᓒᓐᓗᓊᓝᓞᓛᓎᒣᒉᒋᓤᒙᒣᓡᓦᒗᒗᒗᒋᒉᒑᓤᒚᓦᒉᓋᓢᓝᓎᓜᒒ"),(((bSecondSignature.Length>0))?bSecondSignature[0]:0),bSecondSignature.Length),
			String.Format(StringDecoder.Decode("ᒻᓎᓊᓍᒉᒵᓒᓌᓎᓗᓜᓎᒣᒉᒋᓤᒙᓦᒋᒉᒑᓤᒚᓦᒉᓌᓑᓊᓛᓊᓌᓝᓎᓛᓜᒒ"),order.License.TertiaryLicense,order.License.TertiaryLicense.Length),
			String.Format(StringDecoder.Decode("ᒻᓎᓊᓍᒉᒼᓒᓐᓗᓊᓝᓞᓛᓎᒣᒉᒋᓤᒙᒣᓡᓦᒗᒗᒗᒋᒉᒑᓤᒚᓦᒉᓋᓢᓝᓎᓜᒒ"),(((bThirdSignature.Length>0))?bThirdSignature[0]:0),bThirdSignature.Length)};
		TraceLogger.Log(10,results);
	}

	//-------------------------------------------------
	// ToBytes
	//-------------------------------------------------
	internal static byte[] ToBytes(Object obj)
	{
		// Byte arrays are returned as they are and strings are ASCII-encoded. Anything else,
		// including null, throws.
		if (obj is byte[])
			return (byte[]) obj;
		if (obj is string)
		{
			ASCIIEncoding enc=new ASCIIEncoding();
			return enc.GetBytes((string)obj);
		}
		throw new Exception(StringDecoder.Decode("ᒾᓗᓔᓗᓘᓠᓗᒉᓎᓗᓌᓘᓍᓒᓗᓐ"));
	}

} // end class LicenseChecker
