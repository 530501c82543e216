/*
 * Declares an empty sealed class with no members or behavior.
 */
using Microsoft.Win32;
using Wasabi.Runtime.Scripting;

public sealed class RuntimeResolutionHelper {

}
