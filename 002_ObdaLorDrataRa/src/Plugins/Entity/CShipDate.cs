namespace ObdaLor.DrataRa.Plugins.Entity
{
	using System;
	using System.Runtime.InteropServices;
	using Wasabi.Runtime;

	/// <summary>
	/// Add-on facing read-only wrapper over a calculated ship date.
	/// </summary>
	[Serializable, CodeGenerator("proxy", "ShipDate")]
	public class CShipDate : CProxyReadOnlyBase
	{
		internal ObdaLor.DrataRa.CShipDate inner;

		internal CShipDate(ObdaLor.DrataRa.CShipDate shipDate, bool fReadable, [Optional] ObdaLor.DrataRa.CPerson personUser) : base(fReadable, personUser)
		{
			this.inner = shipDate;
		}
	}
}
