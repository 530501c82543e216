namespace Wasabi.Runtime {
    /// <summary>
    /// <para>Marks a method, calls, or type as ignoring the import statement.
    /// Calls and method will directly insert their value.</para>
    /// </summary>
    [Global]
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Method)]
    public sealed class WasabiDontImportAttribute : System.Attribute {
    }
}
