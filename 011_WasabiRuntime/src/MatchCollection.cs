/*
 * Holds Match wrappers in a list that an internal constructor fills once, from all regex matches
 * or from a group collection, or leaves empty. After that it can only be read by index, by count
 * or by enumeration.
 */
using System.Collections;
using System.Collections.Generic;

namespace Wasabi.Runtime {
  [Global,ExecuteAnywhere]
  public sealed class MatchCollection : IEnumerable<Match> {
    private List<Match> matches = new List<Match>();
    internal MatchCollection() {}
    internal MatchCollection(System.Text.RegularExpressions.MatchCollection matches) {
      foreach (System.Text.RegularExpressions.Match match in matches) {
        this.matches.Add(new Match(match));
      }
    }
    internal MatchCollection(System.Text.RegularExpressions.GroupCollection captures, bool fSkipFirst) {
      foreach (System.Text.RegularExpressions.Capture capture in captures) {
        // Group 0 is the whole match, so with fSkipFirst true, groups 0, 1 and 2 yield only 1 and
        // 2; the flag is cleared after the first item.
        if (fSkipFirst) fSkipFirst = false;
        else matches.Add(new Match(capture));
      }
    }
    public int Count {
      get {
        return matches.Count;
      }
    }
    public Match this[int index] {
      get {
        return matches[index];
      }
    }
    public IEnumerator GetEnumerator() {
      return ((IEnumerable)matches).GetEnumerator();
    }
    IEnumerator<Match> IEnumerable<Match>.GetEnumerator() {
      return ((IEnumerable<Match>)matches).GetEnumerator();
    }
  }
}
