namespace Wasabi.Runtime {

    /// <summary>
    /// <para>Forces a subroutine to be compiled a second time,
    /// for the client side.</para>
    /// </summary>
    [Global]
    [WasabiAttributeScope(AttributeScope.Class | AttributeScope.Instance)]
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Method | System.AttributeTargets.Field)]
    public sealed class ExecuteOnClientAttribute : System.Attribute {

    }
}
