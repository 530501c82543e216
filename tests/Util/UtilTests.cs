/*
 * Checks the Wasabi.Util string and environment helpers, and TypeReflector's lookup of concrete
 * subclasses and interfaces in this test assembly.
 */
using System;
using System.Reflection;
using ObdaLor.AppDomainTools;
using Xunit;

namespace Tests.Util
{
	public class WasabiUtilTests
	{
		[Fact]
		public void ProcessDisplayNameEscapesOrRemovesLoneBackslashesAndQuotes()
		{
			string s = "I said \"Hello, my name is C:\\Temp\".";
			// Escape mode puts a backslash before each quote and lone backslash. Remove mode drops
			// them instead.
			Assert.Equal("I said \\\"Hello, my name is C:\\\\Temp\\\".", Wasabi.Util.Strings.ProcessDisplayName(s, Wasabi.Util.Strings.ProcessDisplayNameMode.EscapeNonEscapedCharacters));
			Assert.Equal("I said Hello, my name is C:Temp.", Wasabi.Util.Strings.ProcessDisplayName(s, Wasabi.Util.Strings.ProcessDisplayNameMode.RemoveNonEscapedCharacters));
		}

		[Fact]
		public void ServerEnvironmentSeesMonoOnUnix()
		{
			// This test only passes when run under Mono on Unix.
			Assert.True(Wasabi.Util.ServerEnvironment.IsRunningUnix());
			Assert.True(Wasabi.Util.ServerEnvironment.IsRunningOnMono());
		}
	}

	/// <summary>
	/// Fixture types: an abstract base and its one concrete child, which also implements
	/// IDisposable.
	/// </summary>
	public abstract class ReflectedBase { }
	public class ReflectedChild : ReflectedBase, IDisposable { public void Dispose() { } }

	public class TypeReflectorTests
	{
		[Fact]
		public void FindsConcreteSubclassesAndInterfaces()
		{
			string sAsm = Assembly.GetExecutingAssembly().FullName;
			var reflector = new TypeReflector(sAsm);
			// The abstract base is left out, so the only match is ReflectedChild.
			Assert.Equal(new object[] { typeof(ReflectedChild).FullName }, reflector.FindNonAbstractSubClasses(sAsm, typeof(ReflectedBase).FullName).ToArray());
			Assert.Contains(typeof(IDisposable).FullName, reflector.GetInterfaces(typeof(ReflectedChild).FullName));
		}
	}
}
