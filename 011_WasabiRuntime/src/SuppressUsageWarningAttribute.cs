namespace Wasabi.Runtime {

    /// <summary>
    /// <para>Warning suppression - we know we didn't use this.</para>
    /// </summary>
    [Global]
    [WasabiAttributeScope(AttributeScope.Anywhere)]
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Method | System.AttributeTargets.Field)]
    public sealed class SuppressUsageWarningAttribute : System.Attribute {

    }
}
