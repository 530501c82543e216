using System;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

namespace Wasabi.Runtime {
  [Global, ExecuteAnywhere]
  public sealed class RegExp {
    /// <summary>
    /// The public fields are script-settable; the underscore copies record the values the cached
    /// regex was built from.
    /// </summary>
    public string Pattern = "";
    public bool Global;
    public bool IgnoreCase;
    public bool Multiline;
    public bool Singleline;
    private string _Pattern = "";
    private bool _Global;
    private bool _IgnoreCase;
    private bool _Multiline;
    private bool _Singleline;
    private Regex re;

    [AlsoExistsOnClient]
    public RegExp([Optional]string pattern) {
      this.Pattern = pattern??"";
    }
    /// <summary>
    /// Rebuilds only when a setting has changed since the last build, so a script can change
    /// Pattern or the flags between calls freely.
    /// </summary>
    private Regex Build() {
      if (re != null && Global == _Global && IgnoreCase == _IgnoreCase && Multiline == _Multiline && Singleline == _Singleline && Pattern == _Pattern)
        return re;
      RegexOptions options = RegexOptions.None;
      if (IgnoreCase) options |= RegexOptions.IgnoreCase;
      if (Multiline) options |= RegexOptions.Multiline;
      if (Singleline) options |= RegexOptions.Singleline;
      // The snapshot is taken only once the regex is built, so a pattern that fails to parse
      // leaves the snapshot stale and the next call tries (and fails) again.
      re = new Regex(Pattern, options);
      _Global = Global;
      _IgnoreCase = IgnoreCase;
      _Multiline = Multiline;
      _Singleline = Singleline;
      _Pattern = Pattern;
      return re;
    }
    [AlsoExistsOnClient]
    public MatchCollection Execute(string sourceString) {
      return new MatchCollection(Build().Matches(Conversion.CStr(sourceString)));
    }
    [AlsoExistsOnClient]
    public string Replace(string sourceString, object replaceVar) {
      sourceString = Conversion.CStr(sourceString);
      // Any delegate is cast to a Match-to-string function, and a delegate of another type throws
      // here; the function is called for every match with Global, else for the first only.
      if (replaceVar is Delegate) {
        var func = (Functional.Function<Match, string>) replaceVar;
        return Build().Replace(sourceString, m => func(new Match(m)), Global ? -1 : 1);
      } else if (Global) {
        return Build().Replace(sourceString, Conversion.CStr(replaceVar));
      } else {
        // Without Global, only the first match is replaced.
        return Build().Replace(sourceString, Conversion.CStr(replaceVar), 1);
      }
    }
    [AlsoExistsOnClient]
    public bool Test(string sourceString) {
      return Build().IsMatch(Conversion.CStr(sourceString));
    }
    [AlsoExistsOnClient]
    public string[] Split(string sourceString) {
      return Build().Split(Conversion.CStr(sourceString));
    }
  }
}
