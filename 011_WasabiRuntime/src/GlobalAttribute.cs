namespace Wasabi.Runtime {

    /// <summary>
    /// <para>Forces all functions in a given class to be global.</para>
    /// </summary>
    [Global]
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Method)]
    public sealed class GlobalAttribute : System.Attribute {

    }
}
