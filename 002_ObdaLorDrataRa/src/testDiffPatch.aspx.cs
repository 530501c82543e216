/*
 * Runs self-checks on a DiffPatch object and reports the first failure as HTML. It builds ten
 * successive text versions, diffs each adjacent pair, then checks that Patch replays the diffs
 * forward and BackPatch replays them in reverse. Expected text always has carriage returns
 * stripped before comparing. It then checks empty and identical inputs, a run of non-ASCII text,
 * the TestMergeBrutal result, and three three-way Merge cases whose expected output uses
 * Mine/Theirs conflict markers. Each failing check writes a message to Response, and the method
 * returns false.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ObdaLor.DrataRa {
internal partial class __Global : Wasabi.Runtime.GlobalBase {

    /// <summary>
    /// Returns true only if every check passes. Each check is ANDed into fSuccess, and the failing
    /// step is named in the response.
    /// </summary>
    internal bool testDiffPatch() {
        ObdaLor.DiffPatch.DiffPatch objDP = null;
        string s0 = null;
        string s1 = null;
        string s2 = null;
        string s3 = null;
        string s4 = null;
        string s5 = null;
        string s6 = null;
        string s7 = null;
        string s8 = null;
        string s9 = null;
        string s10 = null;
        string s11 = null;
        string s12 = null;
        string s13 = null;
        string s14 = null;
        string s15 = null;
        string s16 = null;
        string s17 = null;
        string s18 = null;
        string s19 = null;
        string s20 = null;
        
        // Used for merge testing.
        string sOutput = null;
        bool fResult = false;
        string sYouWanted = null;
        
        string sResult = null;
        string sResultRev = null;

        bool fSuccess = false;

        fSuccess = true;

        objDP = new ObdaLor.DiffPatch.DiffPatch();
        // A single DiffPatch instance serves every Diff, Patch, BackPatch and Merge call below.
        // Its CurrentDirectory is built from the parent of the page's mapped path plus an
        // Accessories\Diff folder, passed through FixSlashes.
        objDP.CurrentDirectory = Server.MapPath("..") + FixSlashes(@"\Accessories\Diff\");

        // s0 through s10 are successive document versions, each ending in CRLF. s0 is a single
        // empty line. Later steps edit a line, rename it, split it across several lines (s5, s6),
        // replace everything (s7), and repeat and wrap lines (s8 to s10).
        s0 = "" + Wasabi.Runtime.Strings.vbCrLf;
        s1 = "Giraffe" + Wasabi.Runtime.Strings.vbCrLf;
        s2 = "Giraffes are fun!" + Wasabi.Runtime.Strings.vbCrLf;
        s3 = "Giraffes aren't fun!" + Wasabi.Runtime.Strings.vbCrLf;
        s4 = "Giraffe-a-laffe" + Wasabi.Runtime.Strings.vbCrLf;
        s5 = Wasabi.Runtime.Strings.vbCrLf + "Giraffe" + Wasabi.Runtime.Strings.vbCrLf + "-" + Wasabi.Runtime.Strings.vbCrLf + "a" + Wasabi.Runtime.Strings.vbCrLf + "-" + Wasabi.Runtime.Strings.vbCrLf + "laffe" + Wasabi.Runtime.Strings.vbCrLf;
        s6 = "Giraffe" + Wasabi.Runtime.Strings.vbCrLf + "-" + Wasabi.Runtime.Strings.vbCrLf + "a-" + Wasabi.Runtime.Strings.vbCrLf + "laffe" + Wasabi.Runtime.Strings.vbCrLf;
        s7 = "Forget Giraffes.  Hippos are where it's at." + Wasabi.Runtime.Strings.vbCrLf;
        // s8 is four identical copies of s7 plus a blank line, so the diff from s7 to s8 covers
        // duplicate lines.
        s8 = s7 + s7 + s7 + s7 + Wasabi.Runtime.Strings.vbCrLf;
        s9 = "I agree: " + s7 + Wasabi.Runtime.Strings.vbCrLf;
        s10 = "In conclusion, " + s9 + Wasabi.Runtime.Strings.vbCrLf;

        // s11 to s20 are the diffs in order: s11 turns s0 into s1, and so on until s20 turns s9
        // into s10.
        s11 = objDP.Diff(s0, s1);
        s12 = objDP.Diff(s1, s2);
        s13 = objDP.Diff(s2, s3);
        s14 = objDP.Diff(s3, s4);
        s15 = objDP.Diff(s4, s5);
        s16 = objDP.Diff(s5, s6);
        s17 = objDP.Diff(s6, s7);
        s18 = objDP.Diff(s7, s8);
        s19 = objDP.Diff(s8, s9);
        s20 = objDP.Diff(s9, s10);

        // Patch applies all ten diffs in sequence starting from s0, so it should end at s10.
        // BackPatch starts from s10 and takes the diffs newest first, but its array stops at s12.
        // It therefore undoes nine steps and should end at s1, not s0.
        sResult = objDP.Patch(s0, new string[] { s11, s12, s13, s14, s15, s16, s17, s18, s19, s20 });
        sResultRev = objDP.BackPatch(s10, new string[] { s20, s19, s18, s17, s16, s15, s14, s13, s12 });

        // Now test that the class works with what we think it should.
        fSuccess = fSuccess && sResult == Wasabi.Runtime.Strings.Replace(s10, Wasabi.Runtime.Strings.vbCr, "");
        // The expected value has every vbCr removed, so Patch output is expected with LF-only line
        // endings. For example, s1 "Giraffe" + CRLF is compared as "Giraffe" + LF.
        if (!fSuccess) {
            Response.Write("Failed on (sResult = v10)<br/>");
            return false;
        }
        // The reverse result is compared with s1 because s11 is not in the BackPatch array.
        fSuccess = fSuccess && sResultRev == Wasabi.Runtime.Strings.Replace(s1, Wasabi.Runtime.Strings.vbCr, "");
        if (!fSuccess) {
            Response.Write("Failed on (sResultRev = v1)<br/>");
            return false;
        }

        // Test some boundary conditions.
        fSuccess = fSuccess && objDP.Diff("", "") == "";
        // Diffing two equal texts, whether empty or not, must give an empty string.
        fSuccess = fSuccess && objDP.Diff("Leopard", "Leopard") == "";
        if (!fSuccess) {
            Response.Write("Failed on first set of diffs<br/>");
            return false;
        }

        // Patch previously empty array and backpatch previously empty array.
        fSuccess = fSuccess && objDP.Patch("Gorilla", "") == "Gorilla";
        // Patch is called with a single diff string and with an array. An empty string and an
        // empty array must each leave the input unchanged.
        fSuccess = fSuccess && objDP.Patch("Monkey", new string[0]) == "Monkey";

        // Patch, backpatch a blank junk array.
        fSuccess = fSuccess && (objDP.Patch("Monkey", new string[] { "", "", "" }) == "Monkey");
        // An array of three empty diffs must also be a no-op.
        if (!fSuccess) {
            Response.Write("Failed on first set of patches<br/>");
            return false;
        }

        // Patch, backpatch a blank junk array.
        fSuccess = fSuccess && objDP.BackPatch("Crocodile", new string[0]) == "Crocodile";
        // BackPatch must likewise return the text unchanged for an empty array and for an array of
        // empty diffs.
        fSuccess = fSuccess && (objDP.BackPatch("Crocodile", new string[] { "", "", "" }) == "Crocodile");
        if (!fSuccess) {
            Response.Write("Failed on first set of backpatches<br/>");
            return false;
        }

        // Test text with non-ASCII characters.

        string sU0 = null;
        string sU1 = null;
        string sU2 = null;
        string sU3 = null;
        string sUDiff01 = null;
        string sUDiff12 = null;
        string sUDiff21 = null;

        // sU1 keeps sU0's first line and shortens its second line at both ends. sU2 repeats sU1
        // twice, then adds sU0 and a blank line. sU3 is sU0 plus one extra line, so the diffs
        // cover deleted, inserted and repeated non-ASCII lines.
        sU0 = "\u00e6\u00e7\u00e8\u00e9\u0127\u0156" + Wasabi.Runtime.Strings.vbCrLf + "\u012d\u012e\u018f\u0190\u0109\u0195" + Wasabi.Runtime.Strings.vbCrLf;
        sU1 = "\u00e6\u00e7\u00e8\u00e9\u0127\u0156" + Wasabi.Runtime.Strings.vbCrLf + "\u012e\u018f\u0190\u0109" + Wasabi.Runtime.Strings.vbCrLf;
        sU2 = sU1 + sU1 + sU0 + Wasabi.Runtime.Strings.vbCrLf;
        sU3 = sU0 + "\u00e5" + Wasabi.Runtime.Strings.vbCrLf;

        sUDiff01 = objDP.Diff(sU0, sU1);
        sUDiff12 = objDP.Diff(sU1, sU2);
        sUDiff21 = objDP.Diff(sU2, sU3);

        // Unlike the first round, BackPatch here gets all three diffs, so it should return all the
        // way to sU0.
        sResult = objDP.Patch(sU0, new string[] { sUDiff01, sUDiff12, sUDiff21 });
        sResultRev = objDP.BackPatch(sU3, new string[] { sUDiff21, sUDiff12, sUDiff01 });

        fSuccess = fSuccess && sResult == Wasabi.Runtime.Strings.Replace(sU3, Wasabi.Runtime.Strings.vbCr, "");
        if (!fSuccess) {
            Response.Write("Failed on (sResult = sU3)<br/>");
            return false;
        }
        fSuccess = fSuccess && sResultRev == Wasabi.Runtime.Strings.Replace(sU0, Wasabi.Runtime.Strings.vbCr, "");
        if (!fSuccess) {
            Response.Write("Failed on (sResultRev = sU0)<br/>");
            return false;
        }

        // The separate TestMergeBrutal check must pass before the three-way merges are tried.
        fSuccess = fSuccess && TestMergeBrutal();
        if (!fSuccess) {
            Response.Write("Failed on test merge brutal");
            return false;
        }

        // No merge conflict.
        string d_eyes1 = null;
        string d_eyes2 = null;
        string note = null;
        d_eyes1 = "Triops are from the dinosaur age!" + Wasabi.Runtime.Strings.vbLf + "They supposedly have three eyes" + Wasabi.Runtime.Strings.vbLf + "...but I only saw two." + Wasabi.Runtime.Strings.vbLf;
        d_eyes2 = "Triops are from the dinosaur age!" + Wasabi.Runtime.Strings.vbLf + "They supposedly have three eyes" + Wasabi.Runtime.Strings.vbLf + "Isn't that cool?" + Wasabi.Runtime.Strings.vbLf;
        note = "ObdaLor's Triops are from the dinosaur age!" + Wasabi.Runtime.Strings.vbLf + "They supposedly have three eyes" + Wasabi.Runtime.Strings.vbLf + "Isn't that cool?" + Wasabi.Runtime.Strings.vbLf;
        sYouWanted = "ObdaLor's Triops are from the dinosaur age!" + Wasabi.Runtime.Strings.vbLf + "They supposedly have three eyes" + Wasabi.Runtime.Strings.vbLf + "...but I only saw two." + Wasabi.Runtime.Strings.vbLf;
        fResult = objDP.Merge(d_eyes1, d_eyes2, note, ref sOutput);
        fSuccess = fSuccess && fResult == false && sOutput == sYouWanted;
        if (!fSuccess) {
            Response.Write("Failed on first merge conflict test<br/>");
            return false;
        }

        // One merge conflict.
        d_eyes1 = "Triops are from the dinosaur age!" + Wasabi.Runtime.Strings.vbLf + "They supposedly have three eyes" + Wasabi.Runtime.Strings.vbLf + "...but I only saw two." + Wasabi.Runtime.Strings.vbLf;
        d_eyes2 = "Triops are from the dinosaur age!" + Wasabi.Runtime.Strings.vbLf + "They supposedly have three eyes" + Wasabi.Runtime.Strings.vbLf + "Isn't that cool?" + Wasabi.Runtime.Strings.vbLf;
        note = "ObdaLor's Triops are from the dinosaur age!" + Wasabi.Runtime.Strings.vbLf + "They supposedly have three eyes" + Wasabi.Runtime.Strings.vbLf + "I wish they lived forever." + Wasabi.Runtime.Strings.vbLf;
        sYouWanted = "ObdaLor's Triops are from the dinosaur age!" + Wasabi.Runtime.Strings.vbLf + "They supposedly have three eyes" + Wasabi.Runtime.Strings.vbLf + "<<<<<<< Mine" + Wasabi.Runtime.Strings.vbLf + "...but I only saw two." + Wasabi.Runtime.Strings.vbLf + "=======" + Wasabi.Runtime.Strings.vbLf + "I wish they lived forever." + Wasabi.Runtime.Strings.vbLf + ">>>>>>> Theirs" + Wasabi.Runtime.Strings.vbLf;
        fResult = objDP.Merge(d_eyes1, d_eyes2, note, ref sOutput);
        fSuccess = fSuccess && fResult != false && sOutput == sYouWanted;
        if (!fSuccess) {
            Response.Write("Failed on second merge conflict test<br/>");
            return false;
        }

        // Two merge conflicts.
        d_eyes1 = "Triops, like pterodactyls, are from the dinosaur age!" + Wasabi.Runtime.Strings.vbLf + "They supposedly have three eyes" + Wasabi.Runtime.Strings.vbLf + "...but I only saw two." + Wasabi.Runtime.Strings.vbLf;
        d_eyes2 = "Triops are from the dinosaur age!" + Wasabi.Runtime.Strings.vbLf + "They supposedly have three eyes" + Wasabi.Runtime.Strings.vbLf + "Isn't that cool?" + Wasabi.Runtime.Strings.vbLf;
        note = "ObdaLor's Triops are from the dinosaur age!" + Wasabi.Runtime.Strings.vbLf + "They supposedly have three eyes" + Wasabi.Runtime.Strings.vbLf + "I wish they lived forever." + Wasabi.Runtime.Strings.vbLf;
        // Two separate conflict blocks are expected, with the shared middle line left unmarked
        // between them.
        sYouWanted = "<<<<<<< Mine" + Wasabi.Runtime.Strings.vbLf + "Triops, like pterodactyls, are from the dinosaur age!" + Wasabi.Runtime.Strings.vbLf + "=======" + Wasabi.Runtime.Strings.vbLf + "ObdaLor's Triops are from the dinosaur age!" + Wasabi.Runtime.Strings.vbLf + ">>>>>>> Theirs" + Wasabi.Runtime.Strings.vbLf + "They supposedly have three eyes" + Wasabi.Runtime.Strings.vbLf + "<<<<<<< Mine" + Wasabi.Runtime.Strings.vbLf + "...but I only saw two." + Wasabi.Runtime.Strings.vbLf + "=======" + Wasabi.Runtime.Strings.vbLf + "I wish they lived forever." + Wasabi.Runtime.Strings.vbLf + ">>>>>>> Theirs" + Wasabi.Runtime.Strings.vbLf;
        fResult = objDP.Merge(d_eyes1, d_eyes2, note, ref sOutput);
        fSuccess = fSuccess && fResult != false && sOutput == sYouWanted;
        // This failure does not return early. The false fSuccess is still what the method returns
        // below.
        if (!fSuccess) {
            Response.Write("Failed on third merge conflict test<br/>");
        }

        return fSuccess;
    }


}

}
