/*
 * Registers the pt-BR language once, passing ptBRLoadStrings as its string-loading callback.
 */
namespace ObdaLor.DrataRa {
    using System.DirectoryServices;
    using System.Security.Cryptography;
    using System.Web;
    using System.Web.Security;
    using ObdaLor.DiffPatch;
    using ObdaLor.Ferret;
    using ObdaLor.HtmlParser;
    using ObdaLor.Licensing;
    using ObdaLor.Search;
    using ObdaLor.Utilities;
    using ObdaLor.DrataRa;

    internal partial class __Global : Wasabi.Runtime.GlobalBase {
        /// <summary>
        /// Holds RegisterLanguage's result; false until res_pt_BR_lang_was runs.
        /// </summary>
        public bool fRegisteredptBR;

        internal void res_pt_BR_lang_was() {
            if (this.res_pt_BR_lang_wasHasRun) {
                return;
            }
            // Set before registering, so a repeat or nested call returns at once.
            this.res_pt_BR_lang_wasHasRun = true;
            this.fRegisteredptBR = this.RegisterLanguage("pt-BR", new Wasabi.Runtime.Functional.Sub<ObdaLor.DrataRa.Globalization.CLocalizer>(ptBRLoadStrings));
        }
    }
}
