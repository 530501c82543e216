using System;

namespace Wasabi.Runtime {
	/// <summary>
	/// <para>Leaves a field out of Wasabi's serialization (written [@NonSerialized]).</para>
	/// </summary>
	[Global]
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class NonSerialized : Attribute {
	}

	/// <summary>
	/// <para>Serializes an enum field by its CStr text rather than its number.</para>
	/// </summary>
	[Global]
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class XmlSerializedWithCStrAttribute : Attribute {
	}

	/// <summary>
	/// <para>Marks a function that returns an object (a class instance) rather than a value.</para>
	/// </summary>
	[Global]
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
	public sealed class ReturnsObjectAttribute : Attribute {
	}

	/// <summary>
	/// <para>A page or action anyone may call, logged on or not.</para>
	/// </summary>
	[Global]
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class PublicAttribute : Attribute {
	}

	/// <summary>
	/// <para>A page or action only a site administrator may call.</para>
	/// </summary>
	[Global]
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class AdminAttribute : Attribute {
	}

	/// <summary>
	/// <para>A page or action for any kind of administrator, site or project.</para>
	/// </summary>
	[Global]
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class AnyKindOfAdminAttribute : Attribute {
	}
}
