namespace Wasabi.Runtime {

    /// <summary>
    /// <para>Defines a new attribute, which can be aliased to something else.</para>
    /// <para>You CANNOT create a new defining attribute, but you can create new para attributes from it.</para>
    /// </summary>
    [Global]
    [WasabiAttributeScope(AttributeScope.Anywhere)]
    [System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class DefineAttributeAttribute : System.Attribute {

        /// <summary>
        /// <para>Defines a new attribute, which can be aliased to something else.</para>
        /// <para>You CANNOT create a new defining attribute, but you can create new para attributes from it.</para>
        /// </summary>
        /// <param name="name">Defines a new attribute, which can be aliased to something else.</param>
        /// <param name="alias">Refers to other aliases that already exist.</param>
        public DefineAttributeAttribute(string name, string alias) {
        }
    }
}
