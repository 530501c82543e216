namespace Wasabi.Runtime {

    /// <summary>
    /// <para>Marks a method that will be automagically invoked when LogicalThreadContext.CleanUp is called.</para>
    /// </summary>
    [Global]
    [WasabiAttributeScope(AttributeScope.Global)]
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public sealed class WebCleanupHandlerAttribute : System.Attribute {

    }
}
