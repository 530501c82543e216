namespace Wasabi.Runtime {

    /// <summary>
    /// <para>Decorates on whether an Attribute should be defined at the file or inlined in the name.</para>
    /// </summary>
    [Global]
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class WasabiAttributeAtFileAttribute : System.Attribute {

    }
}
