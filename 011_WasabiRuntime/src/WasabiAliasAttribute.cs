namespace Wasabi.Runtime {

    /// <summary>
    /// <para>Softly renames a class, so the real name wouldn't be revealed on the client.</para>
    /// </summary>
    [Global]
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class WasabiAliasAttribute : System.Attribute {

        /// <summary>
        /// The name passed to the constructor, returned unchanged by RawName; null when null was
        /// passed.
        /// </summary>
        private string raw;

        /// <summary>
        /// <para>Returns the raw name of the class.</para>
        /// </summary>
        public string RawName {
            get {
                return raw;
            }
        }

        /// <summary>
        /// <para>Softly renames a class, so the real name wouldn't be revealed on the client.</para>
        /// </summary>
        /// <param name="rawname">The class's true name</param>
        public WasabiAliasAttribute(string rawname) {
            raw = rawname;
        }
    }
}
