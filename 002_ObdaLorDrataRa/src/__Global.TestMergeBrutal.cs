/*
 * Runs one three-way merge as a pass/fail check and reports whether the output matches either of
 * two accepted results. Three line-based HTML fragments are built as inputs, and two
 * conflict-marked texts are built as the accepted results. Then a DiffPatch instance gets a
 * working directory and merges the inputs. The result is true only when the merged text equals one
 * of the two expected strings exactly, character for character.
 */
namespace ObdaLor.DrataRa
{
    using Wasabi.Runtime;
    
    
    internal partial class __Global : GlobalBase
    {
        
        /// <summary>
        /// Returns true when the merge output equals A or equals B, and false otherwise. A null
        /// output counts as a mismatch, because string == compares values and null equals neither
        /// built string.
        /// </summary>
        internal bool TestMergeBrutal()
        {
            System.String SourceA = null;
            System.String SourceB = null;
            System.String SourceC = null;
            System.String A = null;
            System.String B = null;
            ObdaLor.DiffPatch.DiffPatch dp = null;
            System.String merged = null;
            System.Boolean bOK = false;
            // This local holds the return value, in the style of a function result variable; it
            // starts false, so every path except the match branch reports failure.
            System.Boolean TestMergeBrutal = false;
            TestMergeBrutal = false;
            // The first merge input. Every element ends in a bare LF (Strings.vbLf), including the
            // last line after "</body>", so each expected output must end with exactly one LF as
            // well for the equality checks to pass.
            SourceA = ((string.Concat(new object[] { "</h3>", Strings.vbLf, "<h3 >", Strings.vbLf, "<br />", Strings.vbLf,  
"</h3>", Strings.vbLf, "<p >", Strings.vbLf, "v", Strings.vbLf, "<br />", Strings.vbLf, "</p>", Strings.vbLf, "<p >",  
Strings.vbLf, "<b>", Strings.vbLf, "w", Strings.vbLf, "<br />", Strings.vbLf, "</b>", Strings.vbLf, "</p>", Strings.vbLf,  
"<p >", Strings.vbLf, "<b>", Strings.vbLf, "x", Strings.vbLf, "<br />", Strings.vbLf, "</b>", Strings.vbLf, "</p>", Strings.vbLf,  
"<p >", Strings.vbLf, "<b>", Strings.vbLf, "y", Strings.vbLf, "<br />", Strings.vbLf, "</b>", Strings.vbLf, "</p>", Strings.vbLf,  
"<p >", Strings.vbLf, "<b>", Strings.vbLf, "z", Strings.vbLf, "</b>", Strings.vbLf, "</p>",  
Strings.vbLf, "</body>", Strings.vbLf})));
            // The second merge input. Unlike SourceA, it starts at "<br />" rather than "</h3>",
            // and its paragraphs n through z carry no <b> wrappers.
            SourceB = ((string.Concat(new object[] { "<br />", Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf, "n",  
Strings.vbLf, "<br />", Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf, "o", Strings.vbLf, "<br />", Strings.vbLf,  
"</p>", Strings.vbLf, "<p >", Strings.vbLf, "p", Strings.vbLf, "<br />", Strings.vbLf, "</p>", Strings.vbLf, "<p >",  
Strings.vbLf, "q", Strings.vbLf, "<br />", Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf, "r", Strings.vbLf,  
"<br />", Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf, "s", Strings.vbLf, "<br />", Strings.vbLf, "</p>",  
Strings.vbLf, "<p >", Strings.vbLf, "t", Strings.vbLf, "<br />", Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf,
"u", Strings.vbLf, "<br />", Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf, "v", Strings.vbLf, "<br />",
Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf, "w", Strings.vbLf, "<br />", Strings.vbLf, "</p>", Strings.vbLf,
"<p >", Strings.vbLf, "x", Strings.vbLf, "<br />", Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf, "y",
Strings.vbLf, "<br />", Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf, "z", Strings.vbLf, "</p>", Strings.vbLf,
"</body>", Strings.vbLf})));
            // The third merge input. It shares SourceB's opening lines but wraps n through r in
            // "<b >" (with a space, unlike SourceA's "<b>"), drops u and v, and appends paragraphs
            // a, b and c before "</body>".
            SourceC = ((string.Concat(new object[] { "<br />", Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf,  
"n", Strings.vbLf, "<b >", Strings.vbLf, "<br />", Strings.vbLf, "</b>", Strings.vbLf, "</p>", Strings.vbLf, "<p >",  
Strings.vbLf, "<b >", Strings.vbLf, "o", Strings.vbLf, "<br />", Strings.vbLf, "</b>", Strings.vbLf, "</p>", Strings.vbLf,  
"<p >", Strings.vbLf, "<b >", Strings.vbLf, "p", Strings.vbLf, "<br />", Strings.vbLf, "</b>", Strings.vbLf, "</p>",  
Strings.vbLf, "<p >", Strings.vbLf, "<b >", Strings.vbLf, "q", Strings.vbLf, "<br />", Strings.vbLf, "</b>", Strings.vbLf,
"</p>", Strings.vbLf, "<p >", Strings.vbLf, "<b >", Strings.vbLf, "r", Strings.vbLf, "</b>", Strings.vbLf, "<br />",
Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf, "s", Strings.vbLf, "<br />", Strings.vbLf, "</p>", Strings.vbLf,
"<p >", Strings.vbLf, "t", Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf, "w", Strings.vbLf, "<br />", Strings.vbLf,
"</p>", Strings.vbLf, "<p >", Strings.vbLf, "x", Strings.vbLf, "<br />", Strings.vbLf, "</p>", Strings.vbLf, "<p >",
Strings.vbLf, "y", Strings.vbLf, "<br />", Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf, "z", Strings.vbLf,
"</p>", Strings.vbLf, "<p >", Strings.vbLf, "a", Strings.vbLf, "<br />", Strings.vbLf, "</p>", Strings.vbLf, "<p >",
Strings.vbLf, "b", Strings.vbLf, "<br />", Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf, "c", Strings.vbLf,
"<br />", Strings.vbLf, "</p>", Strings.vbLf, "</body>", Strings.vbLf})));
            // The first accepted output. It keeps SourceA's three opening lines and then marks
            // conflicting regions with "<<<<<<< Mine", "=======" and ">>>>>>> Theirs". The merge
            // must reproduce these marker lines and their placement exactly to match.
            A = ((string.Concat(new object[] { "</h3>", Strings.vbLf, "<h3 >", Strings.vbLf, "<br />", Strings.vbLf,  
"<<<<<<< Mine", Strings.vbLf, "</h3>", Strings.vbLf, "=======", Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf,
"n", Strings.vbLf, "<b >", Strings.vbLf, "<br />", Strings.vbLf, "</b>", Strings.vbLf, "</p>", Strings.vbLf, "<p >",
Strings.vbLf, "<b >", Strings.vbLf, "o", Strings.vbLf, "<br />", Strings.vbLf, "</b>", Strings.vbLf, "</p>", Strings.vbLf,
"<p >", Strings.vbLf, "<b >", Strings.vbLf, "p", Strings.vbLf, "<br />", Strings.vbLf, "</b>", Strings.vbLf, "</p>",
Strings.vbLf, "<p >", Strings.vbLf, "<b >", Strings.vbLf, "q", Strings.vbLf, "<br />", Strings.vbLf, "</b>", Strings.vbLf,
"</p>", Strings.vbLf, "<p >", Strings.vbLf, "<b >", Strings.vbLf, "r", Strings.vbLf, "</b>", Strings.vbLf, "<br />",
Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf, "s", Strings.vbLf, "<br />", Strings.vbLf, "</p>", Strings.vbLf,
"<p >", Strings.vbLf, "t", Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf, "w", Strings.vbLf, "<br />", Strings.vbLf,
"</p>", Strings.vbLf, "<p >", Strings.vbLf, "x", Strings.vbLf, "<br />", Strings.vbLf, "</p>", Strings.vbLf,
">>>>>>> Theirs", Strings.vbLf, "<p >", Strings.vbLf, "y", Strings.vbLf, "<br />", Strings.vbLf, "</p>", Strings.vbLf,
"<p >", Strings.vbLf, "<<<<<<< Mine", Strings.vbLf, "<b>", Strings.vbLf, "w", Strings.vbLf, "<br />", Strings.vbLf,
"</b>", Strings.vbLf, "=======", Strings.vbLf, "z", Strings.vbLf, ">>>>>>> Theirs", Strings.vbLf, "</p>", Strings.vbLf,
"<p >", Strings.vbLf, "<<<<<<< Mine", Strings.vbLf, "<b>", Strings.vbLf, "x", Strings.vbLf, "=======", Strings.vbLf,
"a", Strings.vbLf, ">>>>>>> Theirs", Strings.vbLf, "<br />", Strings.vbLf, "</b>", Strings.vbLf, "</p>", Strings.vbLf,
"<p >", Strings.vbLf, "<<<<<<< Mine", Strings.vbLf, "<b>", Strings.vbLf, "y", Strings.vbLf, "=======", Strings.vbLf,
"b", Strings.vbLf, ">>>>>>> Theirs", Strings.vbLf, "<br />", Strings.vbLf, "</b>", Strings.vbLf, "</p>", Strings.vbLf,
"<p >", Strings.vbLf, "<<<<<<< Mine", Strings.vbLf, "<b>", Strings.vbLf, "z", Strings.vbLf, "</b>", Strings.vbLf,
"=======", Strings.vbLf, "c", Strings.vbLf, "<br />", Strings.vbLf, ">>>>>>> Theirs", Strings.vbLf, "</p>", Strings.vbLf,
"</body>", Strings.vbLf})));
            // The second accepted output. It uses the same marker strings as A but splits the
            // conflicts at different points, for example pairing "v" against "n" and "<b >" inside
            // one paragraph. Accepting either A or B lets the check pass for either of these two
            // conflict layouts.
            B = ((string.Concat(new object[] { "</h3>", Strings.vbLf, "<h3 >", Strings.vbLf, "<br />", Strings.vbLf,  
"</h3>", Strings.vbLf, "<p >", Strings.vbLf, "<<<<<<< Mine", Strings.vbLf, "v", Strings.vbLf, "=======", Strings.vbLf,
"n", Strings.vbLf, "<b >", Strings.vbLf, ">>>>>>> Theirs", Strings.vbLf, "<br />", Strings.vbLf, "</b>", Strings.vbLf,
"</p>", Strings.vbLf, "<p >", Strings.vbLf, "<<<<<<< Mine", Strings.vbLf, "<b>", Strings.vbLf, "w", Strings.vbLf,
"=======", Strings.vbLf, "<b >", Strings.vbLf, "o", Strings.vbLf, ">>>>>>> Theirs", Strings.vbLf, "<br />", Strings.vbLf,
"</b>", Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf, "<<<<<<< Mine", Strings.vbLf, "<b>", Strings.vbLf,
"x", Strings.vbLf, "=======", Strings.vbLf, "<b >", Strings.vbLf, "p", Strings.vbLf, ">>>>>>> Theirs", Strings.vbLf,
"<br />", Strings.vbLf, "</b>", Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf, "<<<<<<< Mine", Strings.vbLf,
"<b>", Strings.vbLf, "y", Strings.vbLf, "=======", Strings.vbLf, "<b >", Strings.vbLf, "q", Strings.vbLf,
">>>>>>> Theirs", Strings.vbLf, "<br />", Strings.vbLf, "</b>", Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf,
"<<<<<<< Mine", Strings.vbLf, "<b>", Strings.vbLf, "z", Strings.vbLf, "</b>", Strings.vbLf, "=======", Strings.vbLf,
"<b >", Strings.vbLf, "r", Strings.vbLf, "</b>", Strings.vbLf, "<br />", Strings.vbLf, "</p>", Strings.vbLf, "<p >",
Strings.vbLf, "s", Strings.vbLf, "<br />", Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf, "t", Strings.vbLf,
"</p>", Strings.vbLf, "<p >", Strings.vbLf, "w", Strings.vbLf, "<br />", Strings.vbLf, "</p>", Strings.vbLf, "<p >",
Strings.vbLf, "x", Strings.vbLf, "<br />", Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf, "y", Strings.vbLf,
"<br />", Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf, "z", Strings.vbLf, "</p>", Strings.vbLf, "<p >",
Strings.vbLf, "a", Strings.vbLf, "<br />", Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf, "b", Strings.vbLf,
"<br />", Strings.vbLf, "</p>", Strings.vbLf, "<p >", Strings.vbLf, "c", Strings.vbLf, "<br />", Strings.vbLf,
">>>>>>> Theirs", Strings.vbLf, "</p>", Strings.vbLf, "</body>", Strings.vbLf})));
            // A fresh instance per call, so no merge state carries over from other tests.
            dp = new ObdaLor.DiffPatch.DiffPatch();
            // The working directory is the physical path of the parent of the current request's
            // virtual path, joined with the Accessories\Diff segment after FixSlashes processes
            // it. Merge runs with this directory as its context, so it must be set before the
            // call.
            dp.CurrentDirectory = (Server.MapPath("..") + FixSlashes("\\Accessories\\Diff\\"));
            // The merged text comes back through the ref argument. The returned flag is stored in
            // bOK, but only the merged text decides the result.
            bOK = dp.Merge(SourceA, SourceB, SourceC, ref merged);
            // Both comparisons are exact and case-sensitive. The empty branch leaves the result
            // false when the output matches neither accepted text.
            if ((!((merged == A)) && !((merged == B)))) {
            }
            else {
                // Reached when merged equals A or B.
                TestMergeBrutal = true;
            }
            return TestMergeBrutal;
        }
    }
}
