namespace Wasabi.Runtime {
	/// <summary>
	/// <para>Marks a parameter, return value or member that may hold DBNull.</para>
	/// </summary>
	[Global]
	[System.AttributeUsage(System.AttributeTargets.Parameter | System.AttributeTargets.ReturnValue | System.AttributeTargets.Field | System.AttributeTargets.Property)]
	public sealed class AllowDbNullAttribute : System.Attribute {

	}
}
