namespace Wasabi.Runtime {

    /// <summary>
    /// <para>Allows or denies WASABI attributes on that class.</para>
    /// </summary>
    [Global]
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class WasabiAttributeScopeAttribute : System.Attribute {

        /// <summary>
        /// Holds the scope flags given to the constructor; the setter can replace them afterwards.
        /// </summary>
        private AttributeScope which;

        /// <summary>
        /// <para>Allows or denies WASABI attributes on a class declaration.</para>
        /// </summary>
        public AttributeScope Which {
            get {
                return which;
            }
            set {
                which = value;
            }
        }

        /// <summary>
        /// <para>Allows or denies WASABI attributes on that class.</para>
        /// </summary>
        /// <param name="which">AttributeScope</param>
        public WasabiAttributeScopeAttribute(AttributeScope which) {
            this.which = which;
        }
    }
}
