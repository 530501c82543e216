/*
 * Holds small closure classes for __Global: each one's __Create saves the __Global instance and
 * any function it is handed in fields, then returns a Function or Sub delegate bound to its own
 * __Run, which reads those fields only when the delegate is later invoked. The XMLLabelAxis group
 * turns a CGraphLabel or CGraphFormat into text. Three of them pass one string member of a label
 * through a supplied string function, one maps a label's rgformat through a supplied format
 * function and wraps the joined pieces in array tags, and one returns a format's FlashXML. The
 * FixForsAsJSList closure appends one escaped field fragment built from a record-set row to a
 * caller's StringBuilder. The InitRgJSFunctions closures each return what Response.PictureOf gives
 * for SendJSFile and one fixed script path. Because state lives in instance fields rather than in
 * the delegate, calling __Create twice on one instance changes what the delegates it already
 * returned will see.
 */
namespace ObdaLor.DrataRa {
    using System;
    using System.Text;
    using ObdaLor.Core;
    using Wasabi.Runtime;
    using Strings = Wasabi.Runtime.Strings;
    using Wasabi.Runtime.ADO;
    using Wasabi.Runtime.Functional;
    
    
    internal partial class __Global : GlobalBase {
        
        internal partial class Lambda_XMLLabelAxis_112 {
            
            /// <summary>
            /// Stores both arguments on this instance before building the delegate. The delegate is
            /// bound to this instance's __Run, so it reads fxcdatastr at call time, and a later
            /// __Create on the same object replaces the function every earlier delegate uses.
            /// </summary>
            internal Function<CGraphLabel, string> __Create(__Global __this, Function<string, string> fxcdatastr) {
				this.__this = __this;
				this.fxcdatastr = fxcdatastr;
                // The returned delegate holds a reference to this object, so the captured fields
                // stay alive for as long as the caller keeps the delegate.
                return new Function<CGraphLabel, string>(__Run);
            }
            
            /// <summary>
            /// Feeds the label's sLabel member to fxcdatastr and returns its result unchanged. A
            /// null label throws NullReferenceException before fxcdatastr runs; what a null sLabel
            /// yields is decided by fxcdatastr alone.
            /// </summary>
            private string __Run(CGraphLabel label) {
                return fxcdatastr(label.sLabel);
            }
        }
        
        /// <summary>
        /// Adapts CGraphFormat.FlashXML to a delegate. Its Function&lt;CGraphFormat, string&gt; has
        /// the same type that Lambda_XMLLabelAxis_114 takes as fxformat, so one can be handed to
        /// the other.
        /// </summary>
        internal class Lambda_XMLLabelAxis_113 {
            
            private __Global __this;
            
            internal Function<CGraphFormat, string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<CGraphFormat, string>(__Run);
            }
            
            /// <summary>
            /// Returns FlashXML's text as is, with no wrapping or escaping added here; a null
            /// format throws NullReferenceException.
            /// </summary>
            private string __Run(CGraphFormat format) {
                return format.FlashXML();
            }
        }
        
        internal class Lambda_XMLLabelAxis_114 {
            
            private __Global __this;
            
            /// <summary>
            /// Per-format serializer applied to each entry of a label's rgformat; it is set by
            /// __Create and read afresh on every __Run call.
            /// </summary>
            private Function<CGraphFormat, string> fxformat;
            
            internal Function<CGraphLabel, string> __Create(__Global __this, Function<CGraphFormat, string> fxformat) {
				this.__this = __this;
				this.fxformat = fxformat;
                return new Function<CGraphLabel, string>(__Run);
            }
            
            /// <summary>
            /// Maps rgformat through fxformat, concatenates the pieces with an empty separator and
            /// wraps them in a single array element. Example: if fxformat yields "&lt;f1/&gt;" and
            /// "&lt;f2/&gt;" for two formats, the result is
            /// "&lt;array&gt;&lt;f1/&gt;&lt;f2/&gt;&lt;/array&gt;". The joined text is inserted
            /// without escaping, so the output is only well-formed XML if every piece already is.
            /// </summary>
            private string __Run(CGraphLabel label) {
                return "<array>" + Strings.Join(Arrays.MapCGraphFormatToString(label.rgformat, fxformat), "") + "</array>";
            }
        }
        
        internal class Lambda_XMLLabelAxis_115 {
            
            private __Global __this;
            
            /// <summary>
            /// String transform applied to one label member. Closures 112, 115 and 116 take the
            /// same delegate type, so one function can be shared by all three.
            /// </summary>
            private Function<string, string> fxcdatastr;
            
            internal Function<CGraphLabel, string> __Create(__Global __this, Function<string, string> fxcdatastr) {
				this.__this = __this;
				this.fxcdatastr = fxcdatastr;
                return new Function<CGraphLabel, string>(__Run);
            }
            
            /// <summary>
            /// Reads the label's sHref rather than sLabel; apart from that member it behaves like
            /// the sLabel and sTooltip closures, so a change to how the text is transformed goes in
            /// fxcdatastr rather than here.
            /// </summary>
            private string __Run(CGraphLabel label) {
                return fxcdatastr(label.sHref);
            }
        }
        
        internal class Lambda_XMLLabelAxis_116 {
            
            private __Global __this;
            
            private Function<string, string> fxcdatastr;
            
            internal Function<CGraphLabel, string> __Create(__Global __this, Function<string, string> fxcdatastr) {
				this.__this = __this;
				this.fxcdatastr = fxcdatastr;
                return new Function<CGraphLabel, string>(__Run);
            }
            
            /// <summary>
            /// Same pattern for sTooltip: the member's value goes through fxcdatastr, and the
            /// result is returned without further change.
            /// </summary>
            private string __Run(CGraphLabel label) {
                return fxcdatastr(label.sTooltip);
            }
        }
        
        /// <summary>
        /// Supplies a Sub that writes one property fragment into a caller-owned StringBuilder on
        /// each call. It returns nothing, so the appended text is its only effect.
        /// </summary>
        internal class Lambda_FixForsAsJSList_117 {
            
            private __Global __this;
            
            internal Sub<StringBuilder, RecordSet> __Create(__Global __this) {
				this.__this = __this;
                return new Sub<StringBuilder, RecordSet>(__Run);
            }
            
            /// <summary>
            /// Builds the fragment in nested steps: NullToInvalidDate receives the whole dt field
            /// object (not its Value), CTZFixForVersionFromUTC combines that date with sFixFor's
            /// value, and EscapeForSerialization escapes the result before the key is prefixed. The
            /// leading comma assumes the builder already ends in an earlier property: after "a:1"
            /// it holds "a:1, sCTZFixForVersionFromUTC:" followed by the escaped value.
            /// </summary>
            private void __Run(StringBuilder oBuilder, RecordSet rs) {
                // The explicit string cast fails at run time with InvalidCastException if
                // sFixFor's Value holds an object that is not a string.
                oBuilder.Append((", sCTZFixForVersionFromUTC:" + __this.EscapeForSerialization(__this.CTZFixForVersionFromUTC((string)rs["sFixFor"].Value, __this.NullToInvalidDate(rs["dt"])))));
            }
        }
        
        /// <summary>
        /// Starts a run of parameterless closures. Each stores __Global and returns a
        /// Function&lt;string&gt; that, when invoked, passes SendJSFile and one fixed script path
        /// to Response.PictureOf. Nothing happens to the path until the delegate is called.
        /// </summary>
        internal class Lambda_InitRgJSFunctions_360 {
            
            private __Global __this;
            
            /// <summary>
            /// __this must be non-null by the time the delegate runs, because __Run dereferences
            /// its Response property.
            /// </summary>
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            /// <summary>
            /// The string comes straight from PictureOf with no caching here, so each invocation
            /// repeats the PictureOf call for the same path.
            /// </summary>
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "jquery-1.3.2.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_361 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            /// <summary>
            /// This closure differs from the previous one only in its path literal. Because the
            /// file name embeds a version number, moving to another version of the script means
            /// editing this string.
            /// </summary>
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "jquery-ui-1.7.2.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_362 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            /// <summary>
            /// The generic argument fixes PictureOf's result type as string, matching the
            /// Function&lt;string&gt; that __Create hands back.
            /// </summary>
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "init.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_363 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "common.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_364 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "util.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_365 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            /// <summary>
            /// Each script has its own class, and every file name appears only as a literal inside
            /// its closure.
            /// </summary>
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "default.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_366 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "dombuilder.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_367 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "functional.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_368 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            /// <summary>
            /// Passes a new Sub&lt;string&gt; wrapping SendJSFile on every call; nothing is shared
            /// between invocations except __this.
            /// </summary>
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "keyboard.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_369 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "actionToken.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_370 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "ajax.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_371 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "calendar.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_372 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "magnify.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_373 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "obdalor.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_374 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "effect.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_375 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            /// <summary>
            /// The path is a bare file name with no folder part, as in most closures of this group.
            /// </summary>
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "jquery.dratara.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_376 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "editableTable.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_377 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "droplist.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_378 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "clockpopup.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_379 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "favorites.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_380 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "estimate.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_381 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "tags.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_382 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "api.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_383 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            /// <summary>
            /// Follows the same shape as its neighbours; adding a script means a new class like
            /// this one with the new literal.
            /// </summary>
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "unitTest.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_384 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "bugEditHelper.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_385 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "context.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_386 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "grid.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_387 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "gridContext.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_388 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "list.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_389 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "wiki.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_390 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "wikiViews.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_391 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "FogScheduler.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_392 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                // File names mix letter cases, as in CMetaphone.js and editableTable.js, and they
                // are passed verbatim, so the case in the literal is what reaches SendJSFile.
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "CMetaphone.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_393 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "vocabulary.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_394 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "spellcheck.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_395 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "wysiwyg.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_396 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "projectHomepage.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_397 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "graphs.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_398 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            /// <summary>
            /// Paths from here through the graph script carry a flash_graph/ folder part with a
            /// forward slash, passed as one string exactly like the bare names.
            /// </summary>
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "flash_graph/Exception.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_399 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "flash_graph/FlashTag.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_400 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "flash_graph/FlashSerializer.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_401 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "flash_graph/FlashProxy.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_402 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                // Last of the flash_graph paths; the closures after it go back to bare file names.
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "flash_graph/graph.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_403 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "bugs.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_404 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "dlgBugEditing.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_405 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                // The string returned is whatever PictureOf produces for this path; this closure
                // neither checks nor alters it.
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "bugedit.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_406 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "bugitem.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_407 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "bulkReply.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_408 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "minigrid.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_409 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "snippet.js");
            }
        }
        
        internal class Lambda_InitRgJSFunctions_410 {
            
            private __Global __this;
            
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
            
            /// <summary>
            /// Ends the run of closures with complete __Run bodies; like the others, it only acts
            /// when the returned delegate is called.
            /// </summary>
            private string __Run() {
                return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "CWorkflowRule.js");
            }
        }
        
        internal partial class Lambda_InitRgJSFunctions_411 {
            
            /// <summary>
            /// Set by __Create below, as in every other closure of this group.
            /// </summary>
            private __Global __this;
            
            /// <summary>
            /// Same capture step as the other InitRgJSFunctions closures: stores __Global and
            /// returns a Function&lt;string&gt; bound to this instance's __Run, so the delegate
            /// reads __this when called.
            /// </summary>
            internal Function<string> __Create(__Global __this) {
				this.__this = __this;
                return new Function<string>(__Run);
            }
        }
    }
}
