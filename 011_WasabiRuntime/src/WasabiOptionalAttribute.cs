namespace Wasabi.Runtime {
    /// <summary>
    /// <para>Marks a parameter as informally optional, meaning that it can be called
    /// with out a value specified.</para>
    /// </summary>
    [Global]
    [WasabiAttributeScope(AttributeScope.Anywhere)]
    [System.AttributeUsage(System.AttributeTargets.Parameter)]
    public sealed class WasabiOptionalAttribute : System.Attribute {

        /// <summary>
        /// <para>Marks a parameter as informally optional, meaning that it can be called.</para>
        /// <para>'init' should be an array of possible values to allow.
        /// The compiler will 'promote' the parameter value to the first
        /// item in the list that it has an implicit conversion to. If none exist,
        /// an error is generated. The compiler replaces the attribute with initialization
        /// code, and cosntant value initializer.</para>
        /// </summary>
        public WasabiOptionalAttribute() {
        }

        /// <summary>
        /// <para>Marks a parameter as informally optional, meaning that it can be called.</para>
        /// <para>'init' should be an array of possible values to allow.
        /// The compiler will 'promote' the parameter value to the first
        /// item in the list that it has an implicit conversion to. If none exist,
        /// an error is generated. The compiler replaces the attribute with initialization
        /// code, and cosntant value initializer.</para>
        /// </summary>
        /// <param name="init">An object containing valid implicit conversions.</param>
        public WasabiOptionalAttribute(object init) {
        }
    }
}
