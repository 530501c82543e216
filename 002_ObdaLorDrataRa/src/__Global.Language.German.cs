/*
 * Registers the de-DE language at most once, keeping RegisterLanguage's result in fRegistereddeDE.
 */
namespace ObdaLor.DrataRa { using System;
using ObdaLor.DrataRa;
using Wasabi.Runtime;

internal partial class __Global : GlobalBase {
  public bool fRegistereddeDE;
  
  internal void res_de_DE_lang_was() {
    // Later calls return early, leaving the stored registration result unchanged.
    if (res_de_DE_lang_wasHasRun) return;
    res_de_DE_lang_wasHasRun = true;
    fRegistereddeDE = RegisterLanguage("de-DE", deDELoadStrings);
  }
  
};
}
