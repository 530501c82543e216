/*
 * Wraps either a regex match or a single capture, with exactly one of the two fields set, and
 * reports its position, length, text and groups.
 */
using System;
using System.Text.RegularExpressions;

namespace Wasabi.Runtime {
  [Global,ExecuteAnywhere]
  public sealed class Match {
    private System.Text.RegularExpressions.Match match;
    private Capture capture;
    internal Match(System.Text.RegularExpressions.Match match) {
      this.match = match;
      capture = null;
    }
    internal Match(Capture capture) {
      this.capture = capture;
      this.match = null;
    }
    public int FirstIndex {
      get {
        // Index is 0-based and adding 1 makes the position 1-based, so a match at the start of the
        // string reports 1.
        return (match??capture).Index + 1;
      }
    }
    public int Length {
      get {
        return (match??capture).Length;
      }
    }
    public MatchCollection SubMatches {
      get {
        if (match != null) return new MatchCollection(match.Groups, true);
        return new MatchCollection();
      }
    }
    public String Value {
      get {
        return (match??capture).Value;
      }
    }

    public static implicit operator string(Match a) { return a.Value; }
  }
}
