namespace Wasabi.Runtime {

    /// <summary>
    /// <para>Forces a variable to be case sensitive - only used on field names.</para>
    /// <para>Commonly used dynamically typed AJAX systems,
    /// where a field name needs to be case sensitive, but every other
    /// field doesn't. Case sensitive fields is not something that
    /// is generally recomended, but it does have its uses.</para>
    /// </summary>
    [Global]
    [WasabiAttributeScope(AttributeScope.Anywhere)]
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class ForceCaseSensitiveAttribute : System.Attribute {

    }
}
