
/*
 * Registers the "altpig" language once, with altpigLoadStrings as its loader, and stores
 * RegisterLanguage's result in fRegisteredaltpig.
 */
namespace ObdaLor.DrataRa
{
	internal partial class __Global : Wasabi.Runtime.GlobalBase
	{
		public bool fRegisteredaltpig;
		internal void res_altpig_lang_was()
		{
			// Repeat calls return here, so registration runs at most once.
			if (res_altpig_lang_wasHasRun)
				return;
			res_altpig_lang_wasHasRun = true;
			fRegisteredaltpig = RegisterLanguage("altpig", new Wasabi.Runtime.Functional.Sub<ObdaLor.DrataRa.Globalization.CLocalizer>(altpigLoadStrings));
		}
	}
}
