/*
 * Declares generic delegate types for procedures, one type per argument count under each name: Sub
 * takes zero to twenty arguments and Function zero to eight. Types with the same name differ only
 * in how many type parameters they have, so C# picks the one whose count matches the type
 * arguments written. No state or behaviour lives here, only signatures. Each is its own delegate
 * type, so a Sub<int> cannot be assigned to a System.Action<int>, even though the signature is the
 * same, without wrapping it in a new delegate.
 */
namespace Wasabi.Runtime.Functional {
	/// <summary>
	/// Wasabi's procedure types: a Sub returns nothing, a Function returns its last type argument.
	/// </summary>
	public delegate void Sub();
	/// <summary>
	/// Generic arity is part of a type's name, so Sub&lt;T1&gt; and the parameterless Sub can live
	/// side by side; a Sub&lt;string&gt; is called with one string.
	/// </summary>
	public delegate void Sub<T1>(T1 a1);
	public delegate void Sub<T1, T2>(T1 a1, T2 a2);
	public delegate void Sub<T1, T2, T3>(T1 a1, T2 a2, T3 a3);
	public delegate void Sub<T1, T2, T3, T4>(T1 a1, T2 a2, T3 a3, T4 a4);
	public delegate void Sub<T1, T2, T3, T4, T5>(T1 a1, T2 a2, T3 a3, T4 a4, T5 a5);
	public delegate void Sub<T1, T2, T3, T4, T5, T6>(T1 a1, T2 a2, T3 a3, T4 a4, T5 a5, T6 a6);
	public delegate void Sub<T1, T2, T3, T4, T5, T6, T7>(T1 a1, T2 a2, T3 a3, T4 a4, T5 a5, T6 a6, T7 a7);
	public delegate void Sub<T1, T2, T3, T4, T5, T6, T7, T8>(T1 a1, T2 a2, T3 a3, T4 a4, T5 a5, T6 a6, T7 a7, T8 a8);
	public delegate void Sub<T1, T2, T3, T4, T5, T6, T7, T8, T9>(T1 a1, T2 a2, T3 a3, T4 a4, T5 a5, T6 a6, T7 a7, T8 a8, T9 a9);
	public delegate void Sub<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>(T1 a1, T2 a2, T3 a3, T4 a4, T5 a5, T6 a6, T7 a7, T8 a8, T9 a9, T10 a10);
	public delegate void Sub<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11>(T1 a1, T2 a2, T3 a3, T4 a4, T5 a5, T6 a6, T7 a7, T8 a8, T9 a9, T10 a10, T11 a11);
	public delegate void Sub<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(T1 a1, T2 a2, T3 a3, T4 a4, T5 a5, T6 a6, T7 a7, T8 a8, T9 a9, T10 a10, T11 a11, T12 a12);
	public delegate void Sub<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13>(T1 a1, T2 a2, T3 a3, T4 a4, T5 a5, T6 a6, T7 a7, T8 a8, T9 a9, T10 a10, T11 a11, T12 a12, T13 a13);
	public delegate void Sub<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14>(T1 a1, T2 a2, T3 a3, T4 a4, T5 a5, T6 a6, T7 a7, T8 a8, T9 a9, T10 a10, T11 a11, T12 a12, T13 a13, T14 a14);
	public delegate void Sub<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15>(T1 a1, T2 a2, T3 a3, T4 a4, T5 a5, T6 a6, T7 a7, T8 a8, T9 a9, T10 a10, T11 a11, T12 a12, T13 a13, T14 a14, T15 a15);
	public delegate void Sub<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16>(T1 a1, T2 a2, T3 a3, T4 a4, T5 a5, T6 a6, T7 a7, T8 a8, T9 a9, T10 a10, T11 a11, T12 a12, T13 a13, T14 a14, T15 a15, T16 a16);
	public delegate void Sub<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17>(T1 a1, T2 a2, T3 a3, T4 a4, T5 a5, T6 a6, T7 a7, T8 a8, T9 a9, T10 a10, T11 a11, T12 a12, T13 a13, T14 a14, T15 a15, T16 a16, T17 a17);
	public delegate void Sub<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18>(T1 a1, T2 a2, T3 a3, T4 a4, T5 a5, T6 a6, T7 a7, T8 a8, T9 a9, T10 a10, T11 a11, T12 a12, T13 a13, T14 a14, T15 a15, T16 a16, T17 a17, T18 a18);
	public delegate void Sub<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19>(T1 a1, T2 a2, T3 a3, T4 a4, T5 a5, T6 a6, T7 a7, T8 a8, T9 a9, T10 a10, T11 a11, T12 a12, T13 a13, T14 a14, T15 a15, T16 a16, T17 a17, T18 a18, T19 a19);
	/// <summary>
	/// The widest Sub takes twenty arguments, each typed separately, in the order of its type
	/// parameters.
	/// </summary>
	public delegate void Sub<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20>(T1 a1, T2 a2, T3 a3, T4 a4, T5 a5, T6 a6, T7 a7, T8 a8, T9 a9, T10 a10, T11 a11, T12 a12, T13 a13, T14 a14, T15 a15, T16 a16, T17 a17, T18 a18, T19 a19, T20 a20);

	/// <summary>
	/// With a single type argument there are no parameters at all: a Function&lt;int&gt; is called
	/// with nothing and gives back an int.
	/// </summary>
	public delegate TResult Function<TResult>();
	/// <summary>
	/// Argument types come first and the result type last, so a Function&lt;string, int&gt; takes a
	/// string and returns an int.
	/// </summary>
	public delegate TResult Function<T1, TResult>(T1 a1);
	public delegate TResult Function<T1, T2, TResult>(T1 a1, T2 a2);
	public delegate TResult Function<T1, T2, T3, TResult>(T1 a1, T2 a2, T3 a3);
	public delegate TResult Function<T1, T2, T3, T4, TResult>(T1 a1, T2 a2, T3 a3, T4 a4);
	public delegate TResult Function<T1, T2, T3, T4, T5, TResult>(T1 a1, T2 a2, T3 a3, T4 a4, T5 a5);
	public delegate TResult Function<T1, T2, T3, T4, T5, T6, TResult>(T1 a1, T2 a2, T3 a3, T4 a4, T5 a5, T6 a6);
	public delegate TResult Function<T1, T2, T3, T4, T5, T6, T7, TResult>(T1 a1, T2 a2, T3 a3, T4 a4, T5 a5, T6 a6, T7 a7);
	/// <summary>
	/// The widest Function takes eight arguments plus its result type, fewer than the widest Sub.
	/// </summary>
	public delegate TResult Function<T1, T2, T3, T4, T5, T6, T7, T8, TResult>(T1 a1, T2 a2, T3 a3, T4 a4, T5 a5, T6 a6, T7 a7, T8 a8);
}
