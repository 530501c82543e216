/*
 * Registers the "pig" language with pigLoadStrings at most once per instance and keeps
 * RegisterLanguage's result in fRegisteredpig.
 */
using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
    internal partial class __Global : GlobalBase
    {
        public bool fRegisteredpig;

        internal void res_pig_lang_was()
        {
            if (res_pig_lang_wasHasRun)
            {
                return;
            }
            // Set before registering, so later calls return early whatever RegisterLanguage
            // returns.
            res_pig_lang_wasHasRun=true;
            
            fRegisteredpig = this.RegisterLanguage("pig", pigLoadStrings);
        }
    }
}
