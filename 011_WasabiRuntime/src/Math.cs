/*
 * Mostly thin wrappers over System.Math for script code, plus a random source kept per thread, a
 * rounding routine that rounds halves away from zero, and logical operators in both bitwise
 * integer and boolean forms.
 */
using System;
using System.Runtime.InteropServices;

namespace Wasabi.Runtime {
  [Global]
  public static class Math {
    /// <summary>
    /// Each thread has its own generator, which stays null until that thread calls Randomize or
    /// Rnd.
    /// </summary>
    [ThreadStatic]
    private static Random random;

    public static double Sqr(double f) {
      if (f<0)
        throw new ArgumentOutOfRangeException("f","I'm sorry, but my imagination is not good enough to take the square root of a negative number.");
      return System.Math.Sqrt(f);
    }
    public static double Log(double f) {
      return System.Math.Log(f);
    }
    public static double Exp(double f) {
      return System.Math.Exp(f);
    }
    public static double Abs(double f) {
      return System.Math.Abs(f);
    }
    public static int Min(int a, int b) {
      return System.Math.Min(a,b);
    }
    public static int Max(int a, int b) {
      return System.Math.Max(a,b);
    }
    public static void Randomize(double seed) {
      // The double's hash code becomes the seed, so the same seed value gives the same sequence on
      // that thread.
      random = new Random(seed.GetHashCode());
    }
    public static double Rnd() {
      if(random == null) random=new Random();
      return random.NextDouble();
    }
    public static double Round(double number, [Optional][WasabiType("Int32")]int? numdecimalplaces) {
      if (!numdecimalplaces.HasValue) numdecimalplaces = 0;
      bool negate = number < 0;
      if (negate) number = -number;
      // Scales the absolute value up by 10 per decimal place, adds 0.5 and floors, then scales
      // back down. For example, 1.25 with 1 place gives 12.5, then 13, then 1.3, and -2.5 with 0
      // places gives -3.
      for (int i = numdecimalplaces.Value; i-->0; ) number *= 10;
      number = System.Math.Floor(number + 0.5);
      for (int i = numdecimalplaces.Value; i-->0; ) number /= 10;
      if (negate)
        number = -number;
      return number;
    }
	
    [WasabiDontImport]
    public static int Xor(int a, int b) {
      return a ^ b;
    }
    [WasabiDontImport]
    public static int Eqv(int a, int b) {
      // Sets bits where a and b agree, so Eqv(0,0) is -1; Imp below sets bits where a is 0 or b is
      // 1.
      return ~(a ^ b);
    }
    [WasabiDontImport]
    public static int Imp(int a, int b) {
      return ~a | b;
    }
    [WasabiDontImport]
    public static bool Xor(bool a, bool b) {
      return a ^ b;
    }
    [WasabiDontImport]
    public static bool Eqv(bool a, bool b) {
      return a == b;
    }
    [WasabiDontImport]
    public static bool Imp(bool a, bool b) {
      return a == false || b;
    }
  }
}
