namespace Wasabi.Runtime {
    /// <summary>
    /// <para>Marks a method that will be automagically invoked when Application_Error is called.</para>
    /// </summary>
    [Global]
    [WasabiAttributeScope(AttributeScope.Global)]
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public sealed class WebErrorHandlerAttribute : System.Attribute {

    }
}
