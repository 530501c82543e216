namespace Wasabi.Runtime {

    /// <summary>
    /// <para>Used internally by the compiler. This attribute marks a subroutine that should not be documented</para>
    /// </summary>
    [Global]
    [WasabiAttributeScope(AttributeScope.Anywhere)]
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Method)]
    public sealed class DeprecatedAttribute : System.Attribute {

        /// <summary>
        /// <para>Used internally by the compiler. This attribute marks a subroutine that should not be documented.</para>
        /// </summary>
        public DeprecatedAttribute() {
        }

        /// <summary>
        /// <para>Used internally by the compiler. This attribute marks a subroutine that should not be documented.</para>
        /// </summary>
        /// <param name="msg">Used internally by the compiler. This attribute marks a subroutine that should not be documented.</param>
        public DeprecatedAttribute(string msg) {
        }
    }
}
