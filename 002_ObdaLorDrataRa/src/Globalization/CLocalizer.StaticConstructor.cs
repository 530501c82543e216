/*
 * Adds an empty static constructor to the partial class CLocalizer.
 */
namespace ObdaLor.DrataRa.Globalization {
    public partial class CLocalizer {
        /// <summary>
        /// Its presence makes static field initializers run just before first use.
        /// </summary>
        static CLocalizer() {
        }
    }
}
