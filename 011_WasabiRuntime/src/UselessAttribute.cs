namespace Wasabi.Runtime {
    /// <summary>
    /// <para>Useless class. Only serves as a base class.</para>
    /// </summary>
    [Global]
    [WasabiAttributeScope(AttributeScope.Anywhere)]
    [System.AttributeUsage(System.AttributeTargets.Method, AllowMultiple=true)]
    public class UselessAttribute : System.Attribute {

    }
}
