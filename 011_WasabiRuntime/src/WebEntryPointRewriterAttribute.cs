namespace Wasabi.Runtime {
    /// <summary>
    /// <para>Marks a method as the intercepter of those requests - it is responsible
    /// for setting the AspxNextPage property before processing the page. Can be
    /// null, if the user wants to call it back themselves. (And thus, also not
    /// use the pages-as-files feature.)</para>
    /// </summary>
    [Global]
    [WasabiAttributeScope(AttributeScope.Global)]
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public sealed class WebEntryPointRewriterAttribute : System.Attribute {

    }
}
