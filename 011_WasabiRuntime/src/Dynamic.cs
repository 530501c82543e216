/*
 * Late binding over a target's public instance members: Invoke turns the member kind and argument
 * count into binding flags and calls Type.InvokeMember, and the generic overload casts the result.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
namespace Wasabi.Runtime {
	[WasabiDontImport]
	public static class Dynamic {
		/// <summary>
		/// Fields and properties are read when no arguments are given and written otherwise, and a
		/// single argument to "Item" counts as an indexer read. Exceptions thrown by the invoked
		/// member are rethrown unwrapped from TargetInvocationException.
		/// </summary>
		[SecurityPermission(SecurityAction.Assert, Execution = true, ControlEvidence = true)]
		public static object Invoke(string memberType, object target, string member, params object[] args) {
			Type t = target.GetType();
			System.Reflection.BindingFlags binder = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public;
			switch (memberType) {
				case "field":
					binder |= (args.Length == 0) ? System.Reflection.BindingFlags.GetField : System.Reflection.BindingFlags.SetField;
					break;
				case "property":
					binder |= (args.Length == 0 || (args.Length == 1 && member == "Item")) ? System.Reflection.BindingFlags.GetProperty : System.Reflection.BindingFlags.SetProperty;
					break;
				case "method":
					binder |= System.Reflection.BindingFlags.InvokeMethod;
					break;
				default:
					throw new ArgumentOutOfRangeException("memberType");
			}
			try {
				return t.InvokeMember(member, binder, null, target, args);
			} catch (System.Reflection.TargetInvocationException ex) {
				if (ex.InnerException != null) {
					throw ex.InnerException;
				}
				
				throw ex;
			}
		}

		public static T Invoke<T>(string memberType, object target, string member, params object[] args) {
			return (T)Invoke(memberType, target, member, args);
		}
	}
}
