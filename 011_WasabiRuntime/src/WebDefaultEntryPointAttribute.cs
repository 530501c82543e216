/*
 * Declares a memberless method attribute whose WasabiAttributeScope is Global.
 */
namespace Wasabi.Runtime {
    [Global]
    [WasabiAttributeScope(AttributeScope.Global)]
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public sealed class WebDefaultEntryPointAttribute : System.Attribute {

    }
}
