namespace Wasabi.Runtime {

    /// <summary>
    /// <para>Warning suppression - array access with a invalid index value.</para>
    /// </summary>
    [Global]
    [System.AttributeUsage(System.AttributeTargets.Method)]
    [WasabiAttributeScope(AttributeScope.Anywhere)]
    public sealed class AllowInvalidArrayAccessAttribute : System.Attribute {

    }
}
