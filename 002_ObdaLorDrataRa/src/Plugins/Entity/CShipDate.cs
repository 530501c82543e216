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

		protected override void ReloadFields()
		{
			this.ReloadFieldsFrom(this.inner.GetProxy());
		}

		// The proxy keeps no copies of the ship date's fields, only whether it may be read.
		protected override void ReloadFieldsFrom(CProxyReadOnlyBase proxy)
		{
			this.fReadable = ((CShipDate)proxy).fReadable;
			this.fDirty = false;
		}
	}
}
