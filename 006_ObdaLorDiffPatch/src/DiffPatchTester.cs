/*
 * Runs self-checks of a text diff, patch and three-way merge engine, and writes the first failing
 * check as an HTML line to the current web response. One DiffPatch instance is created in the
 * constructor and shared by every test. RunDiffPatch builds chains of text versions, diffs each
 * neighbouring pair, replays the diffs forward with Patch and backward with BackPatch, and then
 * checks empty, identical and non-ASCII input. RunMerge first calls TestMergeBrutal and then runs
 * three merges against fixed expected text. Each method stops at its first failed check and
 * returns true only when all of its checks passed.
 */
using System;
using Wasabi.Runtime;
namespace ObdaLor.DiffPatch {
    #region DiffPatchTester
    /// <summary>
    /// Test driver for the diff engine: callers run RunDiffPatch and RunMerge in either order, and
    /// each reports failures itself through the current response.
    /// </summary>
    public class DiffPatchTester {
        //===============================================================
        /// <summary>
        /// Holds global variables and various objects we'll need throughout
        /// the test
        /// </summary>
        private DiffPatch oDiffEng;
        /// <summary>
        /// Creates the one engine instance that every test uses, so any state it keeps is shared
        /// between RunDiffPatch and RunMerge.
        /// </summary>
        public DiffPatchTester() {
            oDiffEng = new DiffPatch();
            // Sets a fixed working directory on the engine before any test runs; nothing in these
            // tests reads or writes files themselves.
            oDiffEng.CurrentDirectory = @"c:\code\dratara-devel\Accessories\Diff\";
        }
        //===============================================================
        /// <summary>
        /// RunDiffPatch - Test a tricky set of differences to make sure we
        /// </summary>
        /// <returns></returns>
        public bool RunDiffPatch() {
            // Builds eleven text versions, sV0 to sV10, each a small edit of the one before, and
            // diffs each neighbouring pair into d1 to d9 and dResult. Applying the whole list to
            // sV0 must give sV10, and applying it backward from sV10 must give sV1. Then it checks
            // the no-op cases and a chain of non-ASCII text.
            string sV0;
            string sV1;
            string sV2;
            string sV3;
            string sV4;
            string sV5;
            string sV6;
            string sV7;
            string sV8;
            string sV9;
            string sV10;
            string d1;
            string d2;
            string d3;
            string d4;
            string d5;
            string d6;
            string d7;
            string d8;
            string d9;
            string dResult;
            string sU0;
            string sU1;
            string sU2;
            string sU3;
            string dU0;
            string dU1;
            string dU2;
            string sResult;
            string sResultRev;
            // Stays true only while every check so far has passed; each later check ANDs onto it,
            // so one failure keeps it false.
            bool bRet;

            bRet = true;
            // The starting version is a single empty line, so d1 must insert text into a document
            // that has no words.
            sV0 = "" + Strings.vbCrLf;
            sV1 = "Giraffe" + Strings.vbCrLf;
            sV2 = "Giraffes are fun!" + Strings.vbCrLf;
            sV3 = "Giraffes aren't fun!" + Strings.vbCrLf;
            sV4 = "Giraffe-a-laffe" + Strings.vbCrLf;
            // Splits "Giraffe-a-laffe" into separate lines "Giraffe", "-", "a", "-", "laffe", with
            // an empty line in front, so d5 turns one line into six.
            sV5 = Strings.vbCrLf + "Giraffe" + Strings.vbCrLf + "-" + Strings.vbCrLf + "a" + Strings.vbCrLf + "-" + Strings.vbCrLf + "laffe" + Strings.vbCrLf;
            // Drops the leading empty line and joins "a" and "-" into "a-", so d6 must both delete
            // a line and replace two lines with one.
            sV6 = "Giraffe" + Strings.vbCrLf + "-" + Strings.vbCrLf + "a-" + Strings.vbCrLf + "laffe" + Strings.vbCrLf;
            sV7 = "Forget Giraffes.  Hippos are where it\'s at." + Strings.vbCrLf;
            // Four identical copies of sV7 plus an empty line, so d8 has to insert repeated,
            // identical lines after an existing copy of the same line.
            sV8 = sV7 + sV7 + sV7 + sV7 + Strings.vbCrLf;
            // Prefixes the first line and adds an empty line, so d9 must delete three of the four
            // duplicate lines and change the one that is kept.
            sV9 = "I agree: " + sV7 + Strings.vbCrLf;
            sV10 = "In conclusion, " + sV9 + Strings.vbCrLf;

            // Each diff maps one version to the next, so the list's order matters: Patch applies
            // them in sequence, and a diff only fits the text that it was made from.
            d1 = oDiffEng.Diff(sV0, sV1);
            d2 = oDiffEng.Diff(sV1, sV2);
            d3 = oDiffEng.Diff(sV2, sV3);
            d4 = oDiffEng.Diff(sV3, sV4);
            d5 = oDiffEng.Diff(sV4, sV5);
            d6 = oDiffEng.Diff(sV5, sV6);
            d7 = oDiffEng.Diff(sV6, sV7);
            d8 = oDiffEng.Diff(sV7, sV8);
            d9 = oDiffEng.Diff(sV8, sV9);
            dResult = oDiffEng.Diff(sV9, sV10);

            // Replays all ten diffs forward from sV0. The result should equal sV10.
            sResult = oDiffEng.Patch(sV0, new string[] {
                d1, d2, d3, d4, d5, d6, d7, d8, d9, dResult});

            // Now work the diffs in reverse
            sResultRev = oDiffEng.BackPatch(sV10, new string[] {
                dResult, d9, d8, d7, d6, d5, d4, d3, d2});

            // Every CR is removed from the expected text before comparing, so this check passes
            // only when Patch returns bare LF line breaks where the inputs used CRLF.
            bRet = bRet && sResult == Strings.Replace(sV10, Strings.vbCr, "");
            if (!(bRet)) {
                __Global.__Current.Response.Write("Failed on (sResult = v10)<br/>");
            }
            else {
                // Runs only after the forward check has passed. The reverse result is likewise
                // compared against sV1 with its CRs removed.
                bRet = bRet && sResultRev == Strings.Replace(sV1, Strings.vbCr, "");
                if (!(bRet)) {
                    __Global.__Current.Response.Write("Failed on (sResultRev = v1)<br/>");
                }
                else {
                    // GENERAL test for a no-op
                    bRet = bRet && oDiffEng.Diff("", "") == "";
                    // Identical one-line text with no line break must also give an empty diff.
                    bRet = bRet && oDiffEng.Diff("Leopard", "Leopard") == "";

                    if (!(bRet)) {
                        __Global.__Current.Response.Write("Failed on first set of diffs<br/>");
                    }
                    else {
                        // The single-string form of Patch with an empty diff must return the input
                        // unchanged.
                        bRet = bRet && oDiffEng.Patch("Gorilla", "") == "Gorilla";
                        // The array form must treat one empty diff as a no-op.
                        bRet = bRet && oDiffEng.Patch("Monkey", new string[] {
                                ""
                            }) == "Monkey";
                        // Three empty diffs in a row must still leave the text unchanged, so empty
                        // entries have to be skipped or applied harmlessly.
                        bRet = bRet && oDiffEng.Patch("Monkey", new string[] {
                                "",
                                "",
                                ""
                            }) == "Monkey";

                        if (!(bRet)) {
                            __Global.__Current.Response.Write("Failed on first set of patches<br/>");
                        }
                        else {
                            // BackPatch with one empty diff must return its input unchanged, as
                            // Patch does.
                            bRet = bRet && oDiffEng.BackPatch("Crocodile", new string[] {
                                    ""
                                }) == "Crocodile";
                            // Several empty diffs in reverse order must also leave the text
                            // untouched.
                            bRet = bRet && oDiffEng.BackPatch("Crocodile", new string[] {
                                    "",
                                    "",
                                    ""
                                }) == "Crocodile";
                            if (!(bRet)) {
                                __Global.__Current.Response.Write("Failed on first set of backpatches<br/>");
                            }
                            else {
                                // Test the UTF-8 Encoding

                                sU0 = Strings.ChrW(230) + Strings.ChrW(231) + Strings.ChrW(232) + Strings.ChrW(233) + Strings.ChrW(295) + Strings.ChrW(342) + Strings.vbCrLf + Strings.ChrW(301) + Strings.ChrW(302) + Strings.ChrW(399) + Strings.ChrW(400) + Strings.ChrW(265) + Strings.ChrW(405) + Strings.vbCrLf;
                                // The same as sU0 except that its second line loses its first and
                                // last characters. That makes dU0 a change inside one line of
                                // non-ASCII text.
                                sU1 = Strings.ChrW(230) + Strings.ChrW(231) + Strings.ChrW(232) + Strings.ChrW(233) + Strings.ChrW(295) + Strings.ChrW(342) + Strings.vbCrLf + Strings.ChrW(302) + Strings.ChrW(399) + Strings.ChrW(400) + Strings.ChrW(265) + Strings.vbCrLf;
                                // Two copies of sU1, then sU0, then an empty line, so dU1 must
                                // insert repeated lines that nearly match the lines around them.
                                sU2 = sU1 + sU1 + sU0 + Strings.vbCrLf;
                                sU3 = sU0 + Strings.ChrW(229) + Strings.vbCrLf;       // added <0xE5> to the end

                                // Every code point used here is between 229 and 405, so each one
                                // takes two bytes in UTF-8. Any step that counts bytes instead of
                                // characters would split them.
                                dU0 = oDiffEng.Diff(sU0, sU1);
                                dU1 = oDiffEng.Diff(sU1, sU2);
                                dU2 = oDiffEng.Diff(sU2, sU3);

                                // Applies all three diffs forward from sU0. The result should
                                // equal sU3.
                                sResult = oDiffEng.Patch(sU0, new string[] {
                                        dU0,
                                        dU1,
                                        dU2
                                    });
                                // Unlike the first chain, every diff is passed back here, so
                                // undoing them from sU3 should reach sU0 itself.
                                sResultRev = oDiffEng.BackPatch(sU3, new string[] {
                                        dU2,
                                        dU1,
                                        dU0
                                    });

                                // As before, the expected text has its CRs stripped, because
                                // patched output carries LF-only line breaks.
                                bRet = bRet && sResult == Strings.Replace(sU3, Strings.vbCr, "");
                                if (!(bRet)) {
                                    __Global.__Current.Response.Write("Failed on (sResult = sU3)<br/>");
                                }
                                else {
                                    // The reverse check runs only when the forward UTF-8 check
                                    // passed, so at most one failure message is written per call.
                                    bRet = bRet && sResultRev == Strings.Replace(sU0, Strings.vbCr, "");
                                    if (!(bRet)) {
                                        __Global.__Current.Response.Write("Failed on (sResultRev = sU0)<br/>");
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // True only when every forward, backward, no-op and UTF-8 check passed.
            return bRet;
        }
        //===============================================================
        /// <summary>
        /// This function executes a test suite on DiffPatch.bas to ensure
        /// that it will perform as expected.  This function is silent unless
        /// it fails.
        /// </summary>
        /// <returns></returns>
        public bool RunMerge() {
            // Runs TestMergeBrutal, then three three-way merges with conflict-free, one-conflict
            // and two-conflict outcomes. The expected strings show that Merge takes the second
            // text as the common ancestor. It applies the changes from the second to the third
            // text onto the first. Where a line differs, it writes the first text's lines under
            // "<<<<<<< Mine" and the third's under ">>>>>>> Theirs". The method returns at the
            // first failed merge.
            string sBase;
            string sChanged1;
            string sChanged2;
            string sResult1Expected;
            string sResult1 = null;
            string sResult2Expected;
            string sResult2 = null;
            string sResult3Expected;
            string sResult3 = null;
            bool bResult1;
            bool bResult2;
            bool bResult3;
            bool bRet;

            // The large HTML-like merge runs first. If it fails, none of the three smaller merges
            // run.
            bRet = TestMergeBrutal();
            if (!(bRet)) {
                __Global.__Current.Response.Write("Failed on test merge brutal");
                return bRet;
            }

            // -------- TEST MERGE --------
            // the first test here will have a three-way merge with no conflicts,
            // the second one will have a conflict, and the third will have a
            // pretty large number of conflicts.

            sBase = 
                "Triops are from the dinosaur age!" +Strings.vbLf
                +"They supposedly have three eyes" +Strings.vbLf
                + "...but I only saw two." +Strings.vbLf;
            // sChanged1 differs from sBase only in its last line, and sChanged2 differs from
            // sChanged1 only in its first line.
            sChanged1 = 
                "Triops are from the dinosaur age!"
                + Strings.vbLf
                + "They supposedly have three eyes"
                + Strings.vbLf
            + "Isn't that cool?" +Strings.vbLf;
            sChanged2 = 
                "ObdaLor's Triops are from the dinosaur age!"
                + Strings.vbLf
                + "They supposedly have three eyes"
                + Strings.vbLf
            + "Isn't that cool?" +Strings.vbLf;
            sResult1Expected = 
                "ObdaLor's Triops are from the dinosaur age!"
                + Strings.vbLf
                + "They supposedly have three eyes"
                + Strings.vbLf
            + "...but I only saw two." +Strings.vbLf;

            // The merged text comes back through the ref argument, and the return value reports
            // whether a conflict was written.
            bResult1 = oDiffEng.Merge(sBase, sChanged1, sChanged2, ref sResult1);
            // This case has no conflict, so the check requires Merge to return false as well as
            // produce the expected text.
            bRet = bRet && !(bResult1) && sResult1 == sResult1Expected;
            if (!(bRet)) {
                __Global.__Current.Response.Write("Failed on first merge conflict test<br/>");
                return bRet;
            }

            // test a conflict
            sBase = 
                "Triops are from the dinosaur age!"
                + Strings.vbLf
                + "They supposedly have three eyes"
                + Strings.vbLf
            + "...but I only saw two." +Strings.vbLf;
            // Same sBase and sChanged1 as above, but sChanged2 now also rewrites the last line.
            sChanged1 = 
                "Triops are from the dinosaur age!"
                + Strings.vbLf
                + "They supposedly have three eyes"
                + Strings.vbLf
            + "Isn't that cool?" +Strings.vbLf;
            sChanged2 = 
                "ObdaLor's Triops are from the dinosaur age!"
                + Strings.vbLf
                + "They supposedly have three eyes"
                + Strings.vbLf
            + "I wish they lived forever." +Strings.vbLf;
            // The first line merges cleanly. On the last line, sBase does not hold the ancestor's
            // "Isn't that cool?", so sBase's line and sChanged2's line are both kept inside
            // conflict markers.
            sResult2Expected = 
                "ObdaLor's Triops are from the dinosaur age!"
                + Strings.vbLf
                + "They supposedly have three eyes"
                + Strings.vbLf
                + "<<<<<<< Mine"
                + Strings.vbLf
            + "...but I only saw two." +Strings.vbLf + "=======" +Strings.vbLf + "I wish they lived forever." +Strings.vbLf + ">>>>>>> Theirs" +Strings.vbLf;


            // Reuses the same engine instance as the previous merge.
            bResult2 = oDiffEng.Merge(sBase, sChanged1, sChanged2, ref sResult2);
            // A conflict is expected here, so Merge must return true.
            bRet = bRet && bResult2 != false && sResult2 == sResult2Expected;
            if (!(bRet)) {
                __Global.__Current.Response.Write("Failed on second merge conflict test<br/>");
                return bRet;
            }

            // a bigger mess
            sBase = 
                "Triops, like pterodactyls, are from the dinosaur age!"
                + Strings.vbLf
                + "They supposedly have three eyes"
                + Strings.vbLf
            + "...but I only saw two." +Strings.vbLf;
            sChanged1 = 
                "Triops are from the dinosaur age!"
                + Strings.vbLf
                + "They supposedly have three eyes"
                + Strings.vbLf
            + "Isn't that cool?" +Strings.vbLf;
            sChanged2 = 
                "ObdaLor's Triops are from the dinosaur age!"
                + Strings.vbLf
                + "They supposedly have three eyes"
                + Strings.vbLf
            + "I wish they lived forever." +Strings.vbLf;
            // Two separate conflict blocks, split by the unchanged middle line "They supposedly
            // have three eyes", which is written once between them.
            sResult3Expected = 
                "<<<<<<< Mine"
                + Strings.vbLf
                + "Triops, like pterodactyls, are from the dinosaur age!"
                + Strings.vbLf
                + "=======" +Strings.vbLf + "ObdaLor's Triops are from the dinosaur age!" +Strings.vbLf + ">>>>>>> Theirs" +Strings.vbLf + "They supposedly have three eyes" +Strings.vbLf + "<<<<<<< Mine" +Strings.vbLf + "...but I only saw two." +Strings.vbLf + "=======" +Strings.vbLf + "I wish they lived forever." +Strings.vbLf + ">>>>>>> Theirs" +Strings.vbLf;

            // Also expects true, because at least one conflict was written.
            bResult3 = oDiffEng.Merge(sBase, sChanged1, sChanged2, ref sResult3);
            bRet = bRet && bResult3 != false && sResult3 == sResult3Expected;
            if (!(bRet)) {
                __Global.__Current.Response.Write("Failed on third merge conflict test<br/>");
                return bRet;
            }

            // Reached only when every merge check passed, so this is always true.
            return bRet;
        }
        /// <summary>
        /// Merges three long HTML-like line lists built from few distinct short lines such as
        /// "&lt;p &gt;", "&lt;br /&gt;" and "&lt;/p&gt;". These lines repeat many times, so many
        /// alignments between the texts are possible. The check accepts either of two expected
        /// outputs, strResultExpected and strResultExpectedAlt, which put the conflict blocks in
        /// different places. It returns true only when the merged text matches one of them.
        /// </summary>
        private bool TestMergeBrutal() {
            string strBase;
            string strA;
            string strB;
            string strResult = null;
            string strResultExpected;
            string strResultExpectedAlt;
            bool bResult;
            bool bRet;

            // Only a starting value; the comparison at the end replaces it in every case.
            bRet = false;

            // Acts as "Mine". Its single-letter lines v to z sit inside "<p >" and "<b>" wrappers,
            // and it ends in "</body>".
            strBase = 
                "</h3>"
                + Strings.vbLf
                + "<h3 >"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</h3>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "v"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "<b>"
                + Strings.vbLf
                + "w"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</b>"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "<b>"
                + Strings.vbLf
                + "x"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</b>"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "<b>"
                + Strings.vbLf
                + "y"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</b>"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "<b>"
                + Strings.vbLf
                + "z"
                + Strings.vbLf
                + "</b>"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "</body>"
                + Strings.vbLf;

            // Acts as the common ancestor. It starts at "<br />" and has single-letter paragraphs
            // n to z without "<b>" tags.
            strA = 
                "<br />"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "n"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "o"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "p"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "q"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "r"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "s"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "t"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "u"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "v"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "w"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "x"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "y"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "z"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "</body>"
                + Strings.vbLf;

            // Acts as "Theirs". It wraps n to r in "<b >" (with a space, unlike "<b>" in strBase),
            // drops u and v, moves some "<br />" lines, and appends paragraphs a, b and c.
            strB = 
                "<br />"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "n"
                + Strings.vbLf
                + "<b >"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</b>"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "<b >"
                + Strings.vbLf
                + "o"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</b>"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "<b >"
                + Strings.vbLf
                + "p"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</b>"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "<b >"
                + Strings.vbLf
                + "q"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</b>"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "<b >"
                + Strings.vbLf
                + "r"
                + Strings.vbLf
                + "</b>"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "s"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "t"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "w"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "x"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "y"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "z"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "a"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "b"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "c"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</p>"
                + Strings.vbLf
                + "</body>"
                + Strings.vbLf;

            // The first accepted layout puts one large conflict near the top. There, strBase's
            // "</h3>" stands against a long run of strB's lines, and the "<b>" paragraphs for w to
            // z then conflict one by one with z, a, b and c.
            strResultExpected = 
                "</h3>"
                + Strings.vbLf
                + "<h3 >"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "<<<<<<< Mine"
                + Strings.vbLf
                + "</h3>"
                + Strings.vbLf
                + "=======" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "n" +Strings.vbLf + "<b >" +Strings.vbLf + "<br />" +Strings.vbLf + "</b>" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "<b >" +Strings.vbLf + "o" +Strings.vbLf + "<br />" +Strings.vbLf + "</b>" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "<b >" +Strings.vbLf + "p" +Strings.vbLf + "<br />" +Strings.vbLf + "</b>" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "<b >" +Strings.vbLf + "q" +Strings.vbLf + "<br />" +Strings.vbLf + "</b>" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "<b >" +Strings.vbLf + "r" +Strings.vbLf + "</b>" +Strings.vbLf + "<br />" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "s" +Strings.vbLf + "<br />" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "t" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "w" +Strings.vbLf + "<br />" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "x" +Strings.vbLf + "<br />" +Strings.vbLf + "</p>" +Strings.vbLf + ">>>>>>> Theirs" +Strings.vbLf + "<p >" +Strings.vbLf + "y" +Strings.vbLf ;
            // Continues the first layout. It is built in two statements only because the text is
            // long; the second statement appends to the first.
            strResultExpected += "<br />" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "<<<<<<< Mine" +Strings.vbLf + "<b>" +Strings.vbLf + "w" +Strings.vbLf + "<br />" +Strings.vbLf + "</b>" +Strings.vbLf + "=======" +Strings.vbLf + "z" +Strings.vbLf + ">>>>>>> Theirs" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "<<<<<<< Mine" +Strings.vbLf + "<b>" +Strings.vbLf + "x" +Strings.vbLf + "=======" +Strings.vbLf + "a" +Strings.vbLf + ">>>>>>> Theirs" +Strings.vbLf + "<br />" +Strings.vbLf + "</b>" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "<<<<<<< Mine" +Strings.vbLf + "<b>" +Strings.vbLf + "y" +Strings.vbLf + "=======" +Strings.vbLf + "b" +Strings.vbLf + ">>>>>>> Theirs" +Strings.vbLf + "<br />" +Strings.vbLf + "</b>" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "<<<<<<< Mine" +Strings.vbLf + "<b>" +Strings.vbLf + "z" +Strings.vbLf + "</b>" +Strings.vbLf + "=======" +Strings.vbLf + "c" +Strings.vbLf + "<br />" +Strings.vbLf + ">>>>>>> Theirs" +Strings.vbLf + "</p>" +Strings.vbLf + "</body>" +Strings.vbLf ;

            // The second accepted layout keeps strBase's opening "</h3>" and "<p >" lines. It then
            // pairs v, w, x, y and z one by one against strB's n, o, p, q and r, with a final
            // conflict holding the rest of strB.
            strResultExpectedAlt = 
                "</h3>"
                + Strings.vbLf
                + "<h3 >"
                + Strings.vbLf
                + "<br />"
                + Strings.vbLf
                + "</h3>"
                + Strings.vbLf
                + "<p >"
                + Strings.vbLf
                + "<<<<<<< Mine" +Strings.vbLf + "v" +Strings.vbLf + "=======" +Strings.vbLf + "n" +Strings.vbLf + "<b >" +Strings.vbLf + ">>>>>>> Theirs" +Strings.vbLf + "<br />" +Strings.vbLf + "</b>" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "<<<<<<< Mine" +Strings.vbLf + "<b>" +Strings.vbLf + "w" +Strings.vbLf + "=======" +Strings.vbLf + "<b >" +Strings.vbLf + "o" +Strings.vbLf + ">>>>>>> Theirs" +Strings.vbLf + "<br />" +Strings.vbLf + "</b>" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "<<<<<<< Mine" +Strings.vbLf + "<b>" +Strings.vbLf + "x" +Strings.vbLf + "=======" +Strings.vbLf + "<b >" +Strings.vbLf + "p" +Strings.vbLf + ">>>>>>> Theirs" +Strings.vbLf + "<br />" +Strings.vbLf + "</b>" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "<<<<<<< Mine" +Strings.vbLf + "<b>" +Strings.vbLf + "y" +Strings.vbLf + "=======" +Strings.vbLf + "<b >" +Strings.vbLf + "q" +Strings.vbLf + ">>>>>>> Theirs" +Strings.vbLf + "<br />" +Strings.vbLf + "</b>" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf ;
            // Continues the second layout. The final conflict keeps strBase's "z" paragraph as
            // Mine against all of strB's lines from r through c.
            strResultExpectedAlt += "<<<<<<< Mine" +Strings.vbLf + "<b>" +Strings.vbLf + "z" +Strings.vbLf + "</b>" +Strings.vbLf + "=======" +Strings.vbLf + "<b >" +Strings.vbLf + "r" +Strings.vbLf + "</b>" +Strings.vbLf + "<br />" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "s" +Strings.vbLf + "<br />" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "t" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "w" +Strings.vbLf + "<br />" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "x" +Strings.vbLf + "<br />" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "y" +Strings.vbLf + "<br />" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "z" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "a" +Strings.vbLf + "<br />" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "b" +Strings.vbLf + "<br />" +Strings.vbLf + "</p>" +Strings.vbLf + "<p >" +Strings.vbLf + "c" +Strings.vbLf + "<br />" +Strings.vbLf + ">>>>>>> Theirs" +Strings.vbLf + "</p>" +Strings.vbLf + "</body>" +Strings.vbLf ;

            // The conflict flag is not checked here. Only the merged text decides the result.
            bResult = oDiffEng.Merge(strBase, strA, strB, ref strResult);

            // Sets bRet to false when the result matches neither layout, and to true when it
            // matches either one.
            bRet = strResult != strResultExpected && strResult != strResultExpectedAlt ? bRet = false : bRet = true;
            // Returns the outcome to RunMerge, which writes the failure message and stops if this
            // is false.
            return bRet;
        }
    }
    #endregion DiffPatchTester

}
