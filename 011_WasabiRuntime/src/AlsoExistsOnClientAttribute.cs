namespace Wasabi.Runtime {
    /// <summary>
    /// <para>Forces a subroutine to be compiled a second time,
    /// for the client side. Should be used on any subroutine called
    /// by an ExecutesOnClient subroutine.</para>
    /// </summary>
    [Global]
    [WasabiAttributeScope(AttributeScope.Class | AttributeScope.Instance)]
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Constructor | System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Field)]
    public sealed class AlsoExistsOnClientAttribute : System.Attribute {

    }
}
