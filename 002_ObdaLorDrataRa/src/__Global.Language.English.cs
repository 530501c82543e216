/*
 * Hands RegisterLanguage the en-US tag and the enUSLoadStrings callback once, keeping its result
 * in fRegisteredenUS.
 */
using ObdaLor.DrataRa.Globalization;
namespace ObdaLor.DrataRa {
#pragma warning disable 414
internal partial class __Global {
    public bool fRegisteredenUS;
    internal void res_en_US_lang_was() {
        if (res_en_US_lang_wasHasRun) return;
        // The flag is set before registering, so repeat or re-entrant calls return early.
        res_en_US_lang_wasHasRun = true;
        fRegisteredenUS = RegisterLanguage(
            @"en-US", new Wasabi.Runtime.Functional.Sub<ObdaLor.DrataRa.Globalization.CLocalizer>(enUSLoadStrings));
    }
}
}
namespace ObdaLor.DrataRa {
#pragma warning restore 414
}
