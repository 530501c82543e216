namespace Wasabi.Runtime {

    /// <summary>
    /// <para>Causes the compiler to invoke a code generate to generate source code in addition to this method or class when it is called.</para>
    /// </summary>
    [Global]
    [WasabiAttributeScope(AttributeScope.Class | AttributeScope.Instance)]
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Method,AllowMultiple=true)]
    public sealed class CodeGeneratorAttribute : System.Attribute {

        /// <summary>
        /// <para>Decorates a method or class where source code needs to be generated on every call.</para>
        /// </summary>
        /// <param name="generatorName">Decorates a method or class where source code needs to be generated on every call.</param>
        /// <param name="param">Decorates a method or class where source code needs to be generated on every call.</param>
        public CodeGeneratorAttribute(string generatorName, object param) {
        }

        /// <summary>
        /// <para>Decorates a method or class where source code needs to be generated on every call.</para>
        /// </summary>
        /// <param name="generatorName">Decorates a method or class where source code needs to be generated on every call.</param>
        public CodeGeneratorAttribute(string generatorName) {
        }
    }
}
