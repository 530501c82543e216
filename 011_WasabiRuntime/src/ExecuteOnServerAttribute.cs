namespace Wasabi.Runtime {
    /// <summary>
    /// <para>Forces a subroutine to be compiled once,
    /// on the server side.</para>
    /// </summary>
    [Global]
    [WasabiAttributeScope(AttributeScope.Global)]
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public sealed class ExecuteOnServerAttribute : System.Attribute {

    }
}
