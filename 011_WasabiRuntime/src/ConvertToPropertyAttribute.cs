namespace Wasabi.Runtime {

    /// <summary>
    /// <para>Informs the compiler to create a property instead of a public field.</para>
    /// </summary>
    [Global]
    [WasabiAttributeScope(AttributeScope.Class)]
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class ConvertToPropertyAttribute : System.Attribute {

        /// <summary>
        /// <para>Informs the compiler to create a property instead of a public field.</para>
        /// </summary>
        public ConvertToPropertyAttribute() {
        }

        /// <summary>
        /// <para>Informs the compiler to create a property instead of a public field.</para>
        /// </summary>
        /// <param name="GL_or_GS">Informs the compiler to create a property instead of a public field.</param>
        public ConvertToPropertyAttribute(string GL_or_GS) {
        }
    }
}
