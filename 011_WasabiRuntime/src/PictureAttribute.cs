namespace Wasabi.Runtime {
    /// <summary>
    /// <para>Forces a method to load both on the server side and the client side,
    /// but to <i>NOT</i> be entirely loaded on the client side.</para>
    /// </summary>
    [Global]
    [WasabiAttributeScope(AttributeScope.Class | AttributeScope.Instance)]
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public sealed class PictureAttribute : System.Attribute {

    }
}
