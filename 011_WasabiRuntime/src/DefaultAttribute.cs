namespace Wasabi.Runtime {

    /// <summary>
    /// <para>Indicates that this method holds a default value.</para>
    /// </summary>
    [Global]
    [WasabiAttributeScope(AttributeScope.Class)]
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public sealed class DefaultAttribute : System.Attribute {

    }
}
