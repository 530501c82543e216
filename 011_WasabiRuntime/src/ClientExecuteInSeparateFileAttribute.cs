namespace Wasabi.Runtime {
    /// <summary>
    /// <para>Used internally by the compiler to mark files for fast client execution.</para>
    /// </summary>
    [Global]
    [WasabiAttributeAtFile]
    [WasabiAttributeScope(AttributeScope.Global)]
    [System.AttributeUsage(System.AttributeTargets.Struct)]
    public sealed class ClientExecuteInSeparateFileAttribute : System.Attribute {

    }
}
