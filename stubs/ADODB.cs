// Stand-in for the ADODB COM library (Microsoft ActiveX Data Objects), which
// Wasabi.Runtime.ADOXWrapper uses only to hand a connection to ADOX. ADO needs the Windows OLE DB
// providers, which this platform lacks: opening a connection says so. Declared inside
// Wasabi.Runtime.ADOXWrapper, where Catalog.cs names it, so no global ADODB namespace leaves the runtime.
using System;

namespace Wasabi.Runtime.ADOXWrapper.ADODB
{
	internal class Connection
	{
		public void Open(string ConnectionString, string UserID, string Password, int Options)
		{
			throw new PlatformNotSupportedException("ADODB (OLE DB) connections are not available on this platform: " + ConnectionString);
		}

		public void Close()
		{
		}
	}

	internal class ConnectionClass : Connection
	{
	}
}
