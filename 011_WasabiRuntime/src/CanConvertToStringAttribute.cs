namespace Wasabi.Runtime {

    /// <summary>
    /// <para>Forces the compiler to always convert to a string, instead of an intrinsic type.</para>
    /// </summary>
    [Global]
    [WasabiAttributeScope(AttributeScope.Global)]
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class CanConvertToStringAttribute : System.Attribute {

    }
}
