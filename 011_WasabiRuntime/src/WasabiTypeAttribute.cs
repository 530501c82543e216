namespace Wasabi.Runtime {
    /// <summary>
    /// <para>Forces the compiler to use a specified type, effectively overriding its assumptions.</para>
    /// </summary>
    [Global]
    [System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Parameter | System.AttributeTargets.ReturnValue)]
    public sealed class WasabiTypeAttribute : System.Attribute {
        /// <summary>
        /// Set by either constructor; only the two-argument form sets isArray.
        /// </summary>
        private string aliasname;
        /// <summary>
        /// Stays false when the one-argument constructor is used.
        /// </summary>
        private bool isArray;

        /// <summary>
        /// <para>Returns the type's alias name.</para>
        /// </summary>
        public string AliasName {
            get {
                return aliasname;
            }
        }

        /// <summary>
        /// <para>Whether or not the type is already an array.</para>
        /// </summary>
        public bool IsArray {
            get {
                return isArray;
            }
        }

        /// <summary>
        /// <para>Forces the compiler to use a specified type, effectively overriding its assumptions.</para>
        /// </summary>
        /// <param name="aliasname">The alias's name</param>
        public WasabiTypeAttribute(string aliasname) {
            // isArray keeps its default of false on this path.
            this.aliasname = aliasname;
        }

        /// <summary>
        /// <para>Forces the compiler to use a specified type, effectively overriding its assumptions.</para>
        /// </summary>
        /// <param name="aliasname">The alias's name</param>
        /// <param name="isArray">Whether or not this type is an array.</param>
        public WasabiTypeAttribute(string aliasname, bool isArray) {
            this.aliasname = aliasname;
            this.isArray = isArray;
        }
    }
}
