/*
 * Registers the fr-FR language at most once, handing over frFRLoadStrings as a callback and
 * keeping RegisterLanguage's boolean result in fRegisteredfrFR.
 */
using Wasabi.Runtime;
using ObdaLor.DrataRa.Globalization;
using Wasabi.Runtime.Functional;
using System.Web;
using ObdaLor.DateTime;
using ObdaLor.Utilities;
using ObdaLor.DrataRa.Plugins;


// Disable the warning about the "new" keyword not being needed.
#pragma warning disable 109

namespace ObdaLor.DrataRa {
	internal partial class __Global : GlobalBase {
		public bool/*!*/ fRegisteredfrFR;
		
		internal void res_fr_FR_lang_was() {
			if (res_fr_FR_lang_wasHasRun) return;
			// The flag is set before registering, so a re-entrant or repeated call returns early.
			res_fr_FR_lang_wasHasRun = true;
			
			fRegisteredfrFR = 
			RegisterLanguage("fr-FR", new Sub<CLocalizer>(frFRLoadStrings));
		}
	}
}

#pragma warning restore 109
