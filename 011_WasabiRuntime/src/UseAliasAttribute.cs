/*
 * Declares a memberless method attribute that may be applied several times.
 */
namespace Wasabi.Runtime {

    [Global]
    [WasabiAttributeScope(AttributeScope.Anywhere)]
    [System.AttributeUsage(System.AttributeTargets.Method, AllowMultiple=true)]
    public sealed class UseAliasAttribute : System.Attribute {

    }
}
