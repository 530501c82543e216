/*
 * Declares array and dictionary access helpers that exist only as call targets. Each one throws
 * InvalidOperationException as soon as it is reached at run time, with a message saying the type
 * checker should have turned the call into direct array or dictionary access.
 */
using System;

namespace Wasabi.Runtime {
    [Global]
  public static class Obsolete {
    /// <summary>
    /// The 2 suffix marks the two-index form, which takes the indexes i and j.
    /// </summary>
    public static object GetArray2(object a, int i, int j) {
      throw new InvalidOperationException("GetArray2 should be converted to array access in typechecker");
    }
    public static object GetArray(object a, int i) {
      throw new InvalidOperationException("GetArray should be converted to array access in typechecker");
    }
    public static object GetArrayRef(object a, int i) {
      throw new InvalidOperationException("GetArrayRef should be converted to array access in typechecker");
    }
    /// <summary>
    /// The Let and Set forms take the value to store as their last parameter v and return nothing.
    /// </summary>
    public static void LetArray(object a, int i, object v) {
      throw new InvalidOperationException("LetArray should be converted to array access in typechecker");
    }
    public static void LetArray2(object a, int i, int j, object v) {
      throw new InvalidOperationException("LetArray2 should be converted to array access in typechecker");
    }
    public static void SetArray(object a, int i, object v) {
      throw new InvalidOperationException("SetArray should be converted to array access in typechecker");
    }
    /// <summary>
    /// The dictionary forms take a string key s in place of the integer index.
    /// </summary>
    public static object GetDictionary(object d, string s) {
      throw new InvalidOperationException("GetDictionary should be converted to dictionary access in typechecker");
    }
    public static void LetDictionary(object d, string s, object v) {
      throw new InvalidOperationException("LetDictionary should be converted to dictionary access in typechecker");
    }
    public static void SetDictionary(object d, string s, object v) {
      throw new InvalidOperationException("SetDictionary should be converted to dictionary access in typechecker");
    }
  }
}
