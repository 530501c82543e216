using System;

namespace ObdaLor.DrataRa
{
	// Markers read by the proxy and active-record generators (Plugins/Entity/*.cs is their
	// output). They record which check a proxy member makes before it forwards to the record.

	/// <summary>The proxy member checks nothing.</summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class ProxyRequireNoneAttribute : Attribute { }

	/// <summary>The proxy member asserts read permission.</summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class ProxyRequireReadAttribute : Attribute { }

	/// <summary>The proxy member asserts write permission.</summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class ProxyRequireWriteAttribute : Attribute { }

	/// <summary>The proxy member is only open to callers that ignore permissions.</summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class ProxyRequireIgnoreAttribute : Attribute { }

	/// <summary>The proxy member asserts that the user can see the person passed in sParam.</summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class ProxyRequireCanSeeAttribute : Attribute
	{
		public readonly string sParam;
		public ProxyRequireCanSeeAttribute(string sParam) { this.sParam = sParam; }
	}

	/// <summary>The proxy member calls sFunction as its check.</summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public sealed class ProxyRequireFunctionAttribute : Attribute
	{
		public readonly string sFunction;
		public readonly string sDescription;
		public ProxyRequireFunctionAttribute(string sFunction, string sDescription) { this.sFunction = sFunction; this.sDescription = sDescription; }
	}

	/// <summary>The field gets a getter only on the proxy.</summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class ProxyReadOnlyAttribute : Attribute { }

	/// <summary>The proxy reloads its fields from the record right after the call.</summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class ProxyForceReloadAttribute : Attribute { }

	/// <summary>The name field; unreadable records show the sLabel string and their id instead.</summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class ProxyNameFieldAttribute : Attribute
	{
		public readonly string sLabel;
		public ProxyNameFieldAttribute(string sLabel) { this.sLabel = sLabel; }
	}

	/// <summary>The field is not a column of the record's table.</summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class NonActiveRecordAttribute : Attribute { }

	/// <summary>The field is left out of XmlSerialize.</summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class XmlNonSerializedAttribute : Attribute { }
}
