namespace Wasabi.Runtime {

    /// <summary>
    /// <para>Forces a subroutine to be initialized during the second pass of compilation, not the first one.</para>
    /// <para>Should be rarely used, if ever.</para>
    /// </summary>
    [Global]
    [WasabiAttributeScope(AttributeScope.Class | AttributeScope.Instance)]
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public sealed class InitializeOnSecondPassAttribute : System.Attribute {

    }
}
