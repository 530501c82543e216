namespace Wasabi.Runtime {

    /// <summary>
    /// <para>Forces a subroutine to be compiled a second time.</para>
    /// <para>Once on the server side, and once at the compilation time.</para>
    /// </summary>
    [Global]
    [WasabiAttributeAtFile]
    [WasabiAttributeScope(AttributeScope.Global)]
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Method | System.AttributeTargets.Field)]
    public sealed class ExecuteAtCompilerAttribute : System.Attribute {

    }
}
