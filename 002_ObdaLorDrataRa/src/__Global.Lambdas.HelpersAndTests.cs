/*
 * Holds small closure classes for __Global. Each `__Create` stores the __Global instance and any
 * captured values in fields, then returns a Function or Sub delegate bound to its private `__Run`,
 * so the captured state lives as long as that delegate. The groups cover script-file responses,
 * password rule checks, XML item wrapping, and regex rewriting of numbered wiki and case
 * references into links. Other groups join paths, record maintenance notifications or serve as
 * test helpers. The wiki and bug pairs have signatures matching the fxnIsOk and fxnReplacePattern
 * inputs of ReplaceSectionString_137. Captured values are fields, so value-type captures are
 * private copies, while arrays and builders are shared with the creator.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Wasabi.Runtime;
using Match = System.Text.RegularExpressions.Match;
using Wasabi.Runtime.Functional;


namespace ObdaLor.DrataRa
{
  using DateTime = System.DateTime;

  internal partial class __Global : GlobalBase
  {
    internal partial class Lambda_InitRgJSFunctions_411
    {
      /// <summary>
      /// Hands SendJSFile to Response.PictureOf as a callback along with the script path and
      /// returns PictureOf's string result; the sibling classes through _420 follow the same
      /// pattern and differ only in the path.
      /// </summary>
      private string __Run()
      {
        return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "history/dhtmlHistory.js");
      }
    }

    internal class Lambda_InitRgJSFunctions_412
    {
      private __Global __this;

      /// <summary>
      /// Binds __Run to this instance, so calling __Create on a fresh object yields an independent
      /// delegate with its own __this.
      /// </summary>
      internal Function<string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string>(__Run);
      }

      private string __Run()
      {
        return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "multifile.js");
      }
    }

    internal class Lambda_InitRgJSFunctions_413
    {
      private __Global __this;

      internal Function<string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string>(__Run);
      }

      private string __Run()
      {
        return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "sliders.js");
      }
    }

    internal class Lambda_InitRgJSFunctions_414
    {
      private __Global __this;

      internal Function<string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string>(__Run);
      }

      private string __Run()
      {
        return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "workingSchedule.js");
      }
    }

    internal class Lambda_InitRgJSFunctions_415
    {
      private __Global __this;

      internal Function<string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string>(__Run);
      }

      private string __Run()
      {
        return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "repositories.js");
      }
    }

    internal class Lambda_InitRgJSFunctions_416
    {
      private __Global __this;

      internal Function<string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string>(__Run);
      }

      private string __Run()
      {
        return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "filter.js");
      }
    }

    internal class Lambda_InitRgJSFunctions_417
    {
      private __Global __this;

      internal Function<string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string>(__Run);
      }

      private string __Run()
      {
        return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "projectpercent.js");
      }
    }

    internal class Lambda_InitRgJSFunctions_418
    {
      private __Global __this;

      internal Function<string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string>(__Run);
      }

      private string __Run()
      {
        return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "hideshowtable.js");
      }
    }

    internal class Lambda_InitRgJSFunctions_419
    {
      private __Global __this;

      internal Function<string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string>(__Run);
      }

      private string __Run()
      {
        return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "milestonetable.js");
      }
    }

    internal class Lambda_InitRgJSFunctions_420
    {
      private __Global __this;

      internal Function<string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string>(__Run);
      }

      private string __Run()
      {
        return __this.Response.PictureOf<string>(new Sub<string>(__this.SendJSFile), "accordion.js");
      }
    }

    /// <summary>
    /// Projects an app to its ID; app must not be null, since its ID property is read directly.
    /// </summary>
    internal class Lambda_AppsToIds_131
    {
      private __Global __this;

      internal Function<CApp, string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<CApp, string>(__Run);
      }

      private string __Run(CApp app)
      {
        return app.ID;
      }
    }

    /// <summary>
    /// Appends strings into a growable array with a shared cursor: rgixRgs is a one-element array,
    /// so the index read and advanced here is the same element the creator holds.
    /// </summary>
    internal class Lambda_ValidatePassword_133
    {
      private __Global __this;
      private string[] rgs;
      private int[] rgixRgs;

      internal Sub<string> __Create(__Global __this, string[] rgs, int[] rgixRgs)
      {
        this.__this = __this;
        this.rgs = rgs;
        this.rgixRgs = rgixRgs;
        return new Sub<string>(__Run);
      }

      private void __Run(string s)
      {
        // UBound gives the last valid index; when the cursor is past it, the array grows to
        // exactly cursor+1 slots. Example: three slots (UBound 2) and cursor 3 grow to four, s
        // lands in slot 3 and the cursor becomes 4.
        if (Information.UBound(rgs, default(int?)) < rgixRgs[0])
        {
          // Array.Resize copies the existing elements into a new array and assigns that array to
          // the rgs field.
          Array.Resize(ref rgs, 1 + rgixRgs[0]);
        }
        rgs[rgixRgs[0]] = s;
        rgixRgs[0] = rgixRgs[0] + 1;
      }
    }

    internal class Lambda_ValidatePassword_134
    {
      private __Global __this;

      internal Function<string, RegExp> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string, RegExp>(__Run);
      }

      /// <summary>
      /// Builds a fresh RegExp on every call with Global set and the pattern s; no instance is
      /// cached between calls.
      /// </summary>
      private RegExp __Run(string s)
      {
        RegExp re = null;
        RegExp reResult = null;
        re = new RegExp((string)null);
        re.Global = true;
        re.Pattern = s;
        reResult = re;
        return reResult;
      }
    }

    /// <summary>
    /// Runs one password rule: the pattern sre is tested against the password captured at creation,
    /// and the message s goes to fxnError only when the pattern does not match. Example: a rule
    /// requiring a digit, checked against a password with no digits, calls fxnError once with that
    /// rule's message.
    /// </summary>
    internal class Lambda_ValidatePassword_135
    {
      private __Global __this;
      private Function<string, RegExp> fxnRE;
      private string sPassword1;
      private Sub<string> fxnError;

      internal Sub<string, string> __Create(__Global __this, Function<string, RegExp> fxnRE, string sPassword1, Sub<string> fxnError)
      {
        this.__this = __this;
        this.fxnRE = fxnRE;
        this.sPassword1 = sPassword1;
        this.fxnError = fxnError;
        return new Sub<string, string>(__Run);
      }

      private void __Run(string sre, string s)
      {
        if (!fxnRE.Invoke(sre).Test(sPassword1))
        {
          fxnError.Invoke(s);
        }
      }
    }

    internal class Lambda_XmlEscapeForSerializationArray_136
    {
      private __Global __this;
      private string sItemTag;
      private string sItemTagEnd;

      internal Function<string, string> __Create(__Global __this, string sItemTag, string sItemTagEnd)
      {
        this.__this = __this;
        this.sItemTag = sItemTag;
        this.sItemTagEnd = sItemTagEnd;
        return new Function<string, string>(__Run);
      }

      /// <summary>
      /// Wraps one string between the captured opening and closing item tags; no escaping is
      /// applied here.
      /// </summary>
      private string __Run(string s)
      {
        return sItemTag + s + sItemTagEnd;
      }
    }

    /// <summary>
    /// Per-match evaluator for numbered references: it reads the number from group 2, checks the
    /// surrounding character and a caller predicate, then rewrites the number occurrence inside the
    /// matched text only.
    /// </summary>
    internal class Lambda_ReplaceSectionString_137
    {
      private __Global __this;
      private string REPLACE_X_OK;
      private string sText;
      private Function<Match, int, bool> fxnIsOk;
      private string srePattern;
      private Function<int, string> fxnReplacePattern;
      private RegexOptions ignoreCase;

      /// <summary>
      /// sText must be the text the matches come from, since match.Index is used as a position in
      /// it.
      /// </summary>
      internal Function<Match, string> __Create(__Global __this, string REPLACE_X_OK, string sText, Function<Match, int, bool> fxnIsOk, string srePattern, Function<int, string> fxnReplacePattern, RegexOptions ignoreCase)
      {
        this.__this = __this;
        this.REPLACE_X_OK = REPLACE_X_OK;
        this.sText = sText;
        this.fxnIsOk = fxnIsOk;
        this.srePattern = srePattern;
        this.fxnReplacePattern = fxnReplacePattern;
        this.ignoreCase = ignoreCase;
        return new Function<Match, string>(__Run);
      }

      private string __Run(Match match)
      {
        Group gCaseNumSub = null;
        int ixCaseNumSub = 0;
        string sNewValue = null;
        string sResult = null;
        // Group 2 must hold the number, so the outer pattern's group layout has to put it there.
        gCaseNumSub = match.Groups[2];
        // If converting group 2 throws, the match is treated as no reference and its text is
        // returned unchanged.
        try
        {
          ixCaseNumSub = Conversion.CLng(gCaseNumSub.Value);
        }
        catch (System.Exception)
        {
          sResult = match.Value;
          return sResult;
        }
        // Replacement is allowed when the match starts the text, or when the character CharAt
        // yields for position match.Index appears in REPLACE_X_OK (InStr returns a position above
        // zero when found); otherwise the match passes through unchanged.
        if (match.Index <= 0 || Wasabi.Runtime.Strings.InStr(REPLACE_X_OK, Conversion.CStr(Wasabi.Runtime.Strings.CharAt(sText, match.Index + 1 - 1)), null) > 0)
        {
          // The caller's predicate has the final say, such as the wiki and bug predicates below
          // that load the item and check access.
          if (fxnIsOk.Invoke(match, ixCaseNumSub))
          {
            // The inner pattern is srePattern followed by the literal number in its own group and
            // a word boundary, applied only to match.Value with the captured options. Example:
            // ixCaseNumSub 12 gives srePattern + "(12)\b", which cannot match at a point where
            // "12" is followed by "3". $-group references in the template are expanded by
            // Regex.Replace.
            sNewValue = Regex.Replace(match.Value, srePattern + "(" + ixCaseNumSub + ")\\b", fxnReplacePattern.Invoke(ixCaseNumSub), ignoreCase);
            sResult = sNewValue;
            return sResult;
          }
        }
        sResult = match.Value;
        return sResult;
      }
    }

    internal class Lambda_ReplaceWikiString_138
    {
      private __Global __this;
      private CWikiPage oWikiPage;

      internal Function<Match, int, bool> __Create(__Global __this, CWikiPage oWikiPage)
      {
        this.__this = __this;
        this.oWikiPage = oWikiPage;
        return new Function<Match, int, bool>(__Run);
      }

      /// <summary>
      /// Loads the page with the given number into the shared oWikiPage and requires it to be
      /// readable; &amp;&amp; skips IsReadable when Load returns false. The match argument is
      /// ignored.
      /// </summary>
      private bool __Run(Match mIgnore, int ixWikiPage)
      {
        return oWikiPage.Load(ixWikiPage, default(bool?), default(bool?), default(bool?)) && oWikiPage.IsReadable();
      }
    }

    internal class Lambda_ReplaceWikiString_139
    {
      private __Global __this;

      internal Function<int, string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<int, string>(__Run);
      }

      /// <summary>
      /// Returns one fixed template whatever the number; $1 and $2 are expanded by Regex.Replace
      /// from the inner pattern's groups.
      /// </summary>
      private string __Run(int ixIgnore)
      {
        return "<a href=\"default.asp?W$2\"><fb:x>$1$2</fb:x></a>";
      }
    }

    internal class Lambda_ReplaceBugString_140
    {
      private __Global __this;
      private CBug oBug;

      internal Function<Match, int, bool> __Create(__Global __this, CBug oBug)
      {
        this.__this = __this;
        this.oBug = oBug;
        return new Function<Match, int, bool>(__Run);
      }

      /// <summary>
      /// Short-circuit order matters: the false-positive test runs without loading, LoadNonEditable
      /// fills oBug before oBug.ixProject is read, and the CanRead check on that project runs last,
      /// against GetMe's result.
      /// </summary>
      private bool __Run(Match match, int ixBug)
      {
        return !__this.IsCaseLinkFalsePositive(match, ixBug) && oBug.LoadNonEditable(Conversion.CStr(ixBug)) && __this.GetMe().CanRead(ACLSection.Project, oBug.ixProject);
      }
    }

    internal class Lambda_ReplaceBugString_141
    {
      private __Global __this;

      internal Function<int, string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<int, string>(__Run);
      }

      /// <summary>
      /// The literal "$2" is passed to CaseIdHoverJS, so wherever it appears in the returned
      /// markup, Regex.Replace substitutes the matched group; ixOtherBug is not used.
      /// </summary>
      private string __Run(int ixOtherBug)
      {
        return "<a href=\"default.asp?$2\" " + __this.CaseIdHoverJS("$2") + " >$1$2</a>";
      }
    }

    internal class Lambda_ReplacePlaceholdersFromDict_143
    {
      private __Global __this;

      internal Function<string, bool> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string, bool>(__Run);
      }

      private bool __Run(string s)
      {
        return !__this.IsNothingOrEmpty(s);
      }
    }

    internal class Lambda_CombinePathList_144
    {
      private __Global __this;

      internal Function<string, string, string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string, string, string>(__Run);
      }

      /// <summary>
      /// Path.Combine returns s2 alone when s2 is rooted, so an absolute second segment discards
      /// s1.
      /// </summary>
      private string __Run(string s1, string s2)
      {
        return Path.Combine(s1, s2);
      }
    }

    internal class Lambda_SingleHeartbeatDrataRa_145
    {
      private __Global __this;
      private CNotification cn;

      internal Function<string, string, int> __Create(__Global __this, CNotification cn)
      {
        this.__this = __this;
        this.cn = cn;
        return new Function<string, string, int>(__Run);
      }

      /// <summary>
      /// Records a maintenance notification keyed by URL through AddNotificationUniqueURL and
      /// returns its int result; the same cn serves every call.
      /// </summary>
      private int __Run(string sError, string sURL)
      {
        return cn.AddNotificationUniqueURL(__this.FB_NOTIFICATION_MAINTENANCE, sError, sURL, default(bool?));
      }
    }

    internal class Lambda_testHoursFromS_146
    {
      private __Global __this;

      internal Function<string, double> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string, double>(__Run);
      }

      /// <summary>
      /// A new CWorkingSchedule is built on each call, so parsing uses whatever that fresh object
      /// holds rather than a shared schedule.
      /// </summary>
      private double __Run(string s)
      {
        double dblHours = 0d;
        dblHours = (double)__this.HoursFromS(s, new CWorkingSchedule());
        return dblHours;
      }
    }

    internal class Lambda_testSFromHours_147
    {
      private __Global __this;

      internal Function<double, string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<double, string>(__Run);
      }

      private string __Run(double dbl)
      {
        return __this.SFromHours(dbl, default(bool?));
      }
    }

    internal class Lambda_testIsInt_148
    {
      private __Global __this;

      internal Function<string, string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string, string>(__Run);
      }

      private string __Run(string s)
      {
        // Echoes s when IsInt accepts it and the marker "nope" otherwise.
        return __this.sIif(__this.IsInt(s), Conversion.CStr(s), "nope");
      }
    }

    internal class Lambda_TestLambda_149
    {
      private __Global __this;

      internal Function<string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string>(__Run);
      }

      private string __Run()
      {
        return "monkey";
      }
    }

    internal class Lambda_TestLambda_150
    {
      private __Global __this;

      internal Function<int, int> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<int, int>(__Run);
      }

      private int __Run(int temp1)
      {
        return temp1 * 5;
      }
    }

    internal class Lambda_TestLambda_151
    {
      private __Global __this;

      internal Function<int, int, int, int> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<int, int, int, int>(__Run);
      }

      private int __Run(int temp1, int temp2, int temp3)
      {
        return temp1 + temp2 + temp3;
      }
    }

    internal class Lambda_TestLambda_152
    {
      private __Global __this;
      private int g_1;

      internal Function<int, int> __Create(__Global __this, int g_1)
      {
        this.__this = __this;
        this.g_1 = g_1;
        return new Function<int, int>(__Run);
      }

      /// <summary>
      /// g_1 is copied into this field at creation, so increments stay inside the closure and
      /// accumulate across calls. Created with 0, calls with 10 and then 10 return 11 and then 12,
      /// while the creator's variable is unchanged.
      /// </summary>
      private int __Run(int temp1)
      {
        int ixResult = 0;
        g_1++;
        ixResult = temp1 + g_1;
        return ixResult;
      }
    }

    internal class Lambda_TestLambda_153
    {
      private __Global __this;
      private Obj oObj;

      internal Function<bool> __Create(__Global __this, Obj oObj)
      {
        this.__this = __this;
        this.oObj = oObj;
        return new Function<bool>(__Run);
      }

      /// <summary>
      /// Increments the i field of the captured oObj and always returns true.
      /// </summary>
      private bool __Run()
      {
        bool fResult = false;
        oObj.i = oObj.i + 1;
        fResult = true;
        return fResult;
      }
    }

    internal class Lambda_TestLambda_154
    {
      private __Global __this;
      private int g_2;

      internal Function<int> __Create(__Global __this, int g_2)
      {
        this.__this = __this;
        this.g_2 = g_2;
        return new Function<int>(__Run);
      }

      /// <summary>
      /// Returns 1, 2, 3 on successive calls when created with g_2 = 0, since the counter lives in
      /// this field.
      /// </summary>
      private int __Run()
      {
        int ixResult = 0;
        g_2++;
        ixResult = g_2;
        return ixResult;
      }
    }

    internal class Lambda_TestLambda_155
    {
      private __Global __this;

      internal Function<int, int> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<int, int>(__Run);
      }

      private int __Run(int x)
      {
        return 5 + x;
      }
    }

    internal class Lambda_TestLambda_156
    {
      private __Global __this;

      internal Function<Obj> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<Obj>(__Run);
      }

      /// <summary>
      /// Each call yields a distinct new Obj.
      /// </summary>
      private Obj __Run()
      {
        return new Obj();
      }
    }

    internal class Lambda_testIsWorking_158
    {
      private __Global __this;
      private CWorkingSchedule ows;

      internal Function<DateTime, int> __Create(__Global __this, CWorkingSchedule ows)
      {
        this.__this = __this;
        this.ows = ows;
        return new Function<DateTime, int>(__Run);
      }

      private int __Run(DateTime dt)
      {
        // Maps the schedule's UTC working test for dt to an int through IntFromBool.
        return __this.IntFromBool(ows.UTCIsWorking(dt));
      }
    }

    internal class Lambda_testScheduleMaintTransitions_159
    {
      private __Global __this;

      internal Function<DateTime, string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<DateTime, string>(__Run);
      }

      private string __Run(DateTime dt)
      {
        // Converts dt with DefaultOwsConvert before formatting it as YYYYMMDDHHMMSS with the true
        // flag.
        return __this.YYYYMMDDHHMMSS(__this.DefaultOwsConvert(dt), true);
      }
    }

    internal class Lambda_DtTestResultFromArray_160
    {
      private __Global __this;

      internal Function<string, string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string, string>(__Run);
      }

      private string __Run(string s)
      {
        // Parses s with CDate, then formats it like _159 but without the DefaultOwsConvert step.
        return __this.YYYYMMDDHHMMSS(Conversion.CDate(s), true);
      }
    }

    internal class Lambda_StartTestHTMLScrubber_161
    {
      private __Global __this;
      private string sSource;

      internal Function<string> __Create(__Global __this, string sSource)
      {
        this.__this = __this;
        this.sSource = sSource;
        return new Function<string>(__Run);
      }

      private string __Run()
      {
        return __this.TestHTMLScrubber(sSource);
      }
    }

    internal class Lambda_AddScrubTest_162
    {
      private __Global __this;
      private string sSource;
      private Function<string, string> fxnLinks;

      internal Function<string> __Create(__Global __this, string sSource, Function<string, string> fxnLinks)
      {
        this.__this = __this;
        this.sSource = sSource;
        this.fxnLinks = fxnLinks;
        return new Function<string>(__Run);
      }

      /// <summary>
      /// Drives the scrubber in a fixed order: Initialize with the source, Scrub, ClassifyLinks
      /// only when fxnLinks is not null, then RenderHtml. Each step calls GetScrubber anew, so the
      /// steps share state only through the object it returns.
      /// </summary>
      private string __Run()
      {
        string sHtml = null;
        __this.GetScrubber().Initialize(sSource);
        __this.GetScrubber().Scrub();
        if (fxnLinks != null)
        {
          __this.GetScrubber().ClassifyLinks(fxnLinks);
        }
        sHtml = __this.GetScrubber().RenderHtml();
        return sHtml;
      }
    }

    internal class Lambda_testTokenizer_163
    {
      private __Global __this;
      private CTokenBag tokenBag;

      internal Function<string, string> __Create(__Global __this, CTokenBag tokenBag)
      {
        this.__this = __this;
        this.tokenBag = tokenBag;
        return new Function<string, string>(__Run);
      }

      private string __Run(string s)
      {
        // UnicodeClean applies only to the printed text; GetFrequency is asked about the raw s,
        // not the cleaned form.
        return __this.UnicodeClean(s) + " | " + tokenBag.GetFrequency(s);
      }
    }

    internal class Lambda_testLock_164
    {
      private __Global __this;

      internal Sub __Create(__Global __this)
      {
        this.__this = __this;
        return new Sub(__Run);
      }

      private void __Run()
      {
        // Each of the three testLock closures appends its own sentence to the shared
        // g_sTestLockLambda, so the accumulated text shows which callbacks ran and in what order.
        __this.g_sTestLockLambda = __this.g_sTestLockLambda + "I had to break the lock, so I broke it. ";
      }
    }

    internal class Lambda_testLock_165
    {
      private __Global __this;

      internal Sub __Create(__Global __this)
      {
        this.__this = __this;
        return new Sub(__Run);
      }

      private void __Run()
      {
        __this.g_sTestLockLambda = __this.g_sTestLockLambda + "I forced the lock. ";
      }
    }

    internal class Lambda_testLock_166
    {
      private __Global __this;

      internal Sub __Create(__Global __this)
      {
        this.__this = __this;
        return new Sub(__Run);
      }

      private void __Run()
      {
        __this.g_sTestLockLambda = __this.g_sTestLockLambda + "UH OH! I broke a lock I should not have broken.";
      }
    }

    internal class Lambda_TestCQuery_167
    {
      private __Global __this;

      internal Function<string, string, string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string, string, string>(__Run);
      }

      private string __Run(string sActual, string sExpected)
      {
        string sResult = null;
        string sMessage;
        // Returns an empty string when the two strings are equal (ordinal comparison via !=) and
        // otherwise a message naming both values.
        if (sActual != sExpected)
        {
          sMessage = Wasabi.Runtime.Strings.FormatString("Expected: {0} Actual: {1}.", new object[] { sExpected, sActual });
        }
        else
        {
          sMessage = "";
        }
        sResult = sMessage;
        return sResult;
      }
    }

    internal class Lambda_TestHeartbeatPermissions_168
    {
      private __Global __this;
      private StringBuilder sb;

      internal Sub<string> __Create(__Global __this, StringBuilder sb)
      {
        this.__this = __this;
        this.sb = sb;
        return new Sub<string>(__Run);
      }

      private void __Run(string s)
      {
        // Appends s plus an HTML line break to the StringBuilder shared with the creator.
        sb.Append(s + "<br/>");
      }
    }

    internal class Lambda_testLdapFilterEscape_169
    {
      private __Global __this;

      internal Function<string, string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string, string>(__Run);
      }

      private string __Run(string s)
      {
        return __this.LdapFilterEscape(s);
      }
    }

    /// <summary>
    /// The testCGraph closures each call testCGraph with one fixed spec string built from "#", "|",
    /// ":" and "," separators; they range from the bare "#" up to the six-item list in _179.
    /// </summary>
    internal class Lambda_StartTestCGraph_170
    {
      private __Global __this;

      internal Function<string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string>(__Run);
      }

      private string __Run()
      {
        return __this.testCGraph("#");
      }
    }

    internal class Lambda_StartTestCGraph_171
    {
      private __Global __this;

      internal Function<string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string>(__Run);
      }

      private string __Run()
      {
        return __this.testCGraph("0#");
      }
    }

    internal class Lambda_StartTestCGraph_172
    {
      private __Global __this;

      internal Function<string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string>(__Run);
      }

      private string __Run()
      {
        return __this.testCGraph("0#0:0");
      }
    }

    internal class Lambda_StartTestCGraph_173
    {
      private __Global __this;

      internal Function<string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string>(__Run);
      }

      private string __Run()
      {
        return __this.testCGraph("#0:0");
      }
    }

    internal class Lambda_StartTestCGraph_174
    {
      private __Global __this;

      internal Function<string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string>(__Run);
      }

      private string __Run()
      {
        return __this.testCGraph("0,1#");
      }
    }

    internal class Lambda_StartTestCGraph_175
    {
      private __Global __this;

      internal Function<string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string>(__Run);
      }

      private string __Run()
      {
        return __this.testCGraph("0,1#1:0");
      }
    }

    internal class Lambda_StartTestCGraph_176
    {
      private __Global __this;

      internal Function<string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string>(__Run);
      }

      private string __Run()
      {
        return __this.testCGraph("0,1#0:1|1:0");
      }
    }

    internal class Lambda_StartTestCGraph_177
    {
      private __Global __this;

      internal Function<string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string>(__Run);
      }

      private string __Run()
      {
        return __this.testCGraph("0,1#0:1");
      }
    }

    internal class Lambda_StartTestCGraph_178
    {
      private __Global __this;

      internal Function<string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string>(__Run);
      }

      private string __Run()
      {
        return __this.testCGraph("0,1,2,3#0:1|1:2|2:3|3:0");
      }
    }

    internal class Lambda_StartTestCGraph_179
    {
      private __Global __this;

      internal Function<string> __Create(__Global __this)
      {
        this.__this = __this;
        return new Function<string>(__Run);
      }

      private string __Run()
      {
        return __this.testCGraph("0,1,2,3,4,5#0:1,2|1:2,3|2:3,5|3:4|4:5");
      }
    }

  } //End partial class __Global
} //End namespace ObdaLor.DrataRa
