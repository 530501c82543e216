namespace Wasabi.Runtime {

    /// <summary>
    /// <para>Forces a subroutine to be compiled twice.</para>
    /// <para>Once on the server side, and once on the client side.</para>
    /// </summary>
    [Global]
    [WasabiAttributeScope(AttributeScope.Class | AttributeScope.Instance)]
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Enum | System.AttributeTargets.Constructor | System.AttributeTargets.Method | System.AttributeTargets.Field)]
    public sealed class ExecuteAnywhereAttribute : System.Attribute {

    }
}
