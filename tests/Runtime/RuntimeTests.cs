/*
 * Tests the Wasabi.Runtime helpers that give VB-style behaviour: string positions counted from 1,
 * null read as empty, error objects holding a number, source and description, a regex wrapper with
 * a Global flag, a file system object and a dictionary. Each class stands alone, with no database
 * and no shared state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Scripting;
using Xunit;

namespace Tests.Runtime
{
	public class StringsTests
	{
		[Fact]
		public void PositionsAreOneBasedAndNullIsEmpty()
		{
			// Mid counts from 1: from position 2, three characters of "abcde" are "bcd"; a null
			// length runs to the end, giving "de".
			Assert.Equal("bcd", Strings.Mid("abcde", 2, 3));
			Assert.Equal("de", Strings.Mid("abcde", 4, null));
			Assert.Equal(3, Strings.InStr("abcabc", "c", null));
			// With a third argument of 1 the search ignores case and finds "x" at 2; with null it
			// compares exactly and finds nothing, so it returns 0.
			Assert.Equal(2, Strings.InStr("aXb", "x", 1));
			Assert.Equal(0, Strings.InStr("aXb", "x", null));
			Assert.Equal('c', Strings.CharAt("abc", 3));
			Assert.Equal(0, Strings.Len(null));
			Assert.Empty(Strings.Split("", ","));
			// A count of 2 stops after the first separator and keeps the rest, "b=c", whole.
			Assert.Equal(new[] { "a", "b=c" }, Strings.Split("a=b=c", "=", 2, null));
		}

		[Fact]
		public void ReplaceHonoursStartAndCount()
		{
			Assert.Equal("a-b-c", Strings.Replace("a,b,c", ",", "-", null, null, null));
			// Start 1 with count 1 replaces only the first comma.
			Assert.Equal("a-b,c", Strings.Replace("a,b,c", ",", "-", 1, 1, null));
			// A start of 3 also drops the first two characters from the result: "b,c" becomes
			// "b-c".
			Assert.Equal("b-c", Strings.Replace("a,b,c", ",", "-", 3, null, null));
			Assert.Equal("", Strings.Replace(null, ",", "-", null, null, null));
			Assert.Equal("ab", Strings.Replace("a\rb", Strings.vbCr, ""));
		}

		[Fact]
		public void NullsAndInvalidDateConvertToEmptyValues()
		{
			// vbInvalidDate converts to "" and IsDate rejects it, so it works as an empty date.
			Assert.Equal("", Conversion.CStr(Information.vbInvalidDate));
			Assert.Equal(0, Conversion.NullToZero(DBNull.Value));
			Assert.Equal(-1, Conversion.NullToNegativeOne(null));
			Assert.Equal(7, Conversion.NullToZero("7"));
			Assert.Equal(Information.vbInvalidDate, Conversion.NullToInvalidDate(DBNull.Value));
			Assert.False(Information.IsDate(Information.vbInvalidDate));
			Assert.True(Information.IsNumeric("12.5"));
			Assert.False(Information.IsNumeric(DBNull.Value));
			Assert.Equal("Byte()", Information.TypeName(new byte[0]));
			// UBound of an empty array is -1, one below the first index.
			Assert.Equal(-1, Information.UBound(new string[0], null));
		}
	}

	public class ErrorTests
	{
		[Fact]
		public void RaisedNumberComesBackThroughTryCatch()
		{
			Error caught = null;
			// TryCatch passes the raised error to the handler with its number, source and
			// description; Clear sets Number back to 0.
			Conversion.TryCatch(() => Error.RaiseException(200, "CCmd", "bad sql"), err => caught = err);
			Assert.Equal(200, caught.Number);
			Assert.Equal("CCmd", caught.Source);
			Assert.Equal("bad sql", caught.Description);
			caught.Clear();
			Assert.Equal(0, caught.Number);
		}

		[Fact]
		public void OtherExceptionsGiveTheirErrorCodeOrHResult()
		{
			Error err = new Error();
			// A SocketException gives its error code as Number; other exceptions give their
			// HResult and message.
			err.LoadFromException(new SocketException(10060));
			Assert.Equal(10060, err.Number);
			err.LoadFromException(new InvalidOperationException("x"));
			Assert.Equal(new InvalidOperationException().HResult, err.Number);
			Assert.Equal("x", err.Description);
		}
	}

	public class RegExpTests
	{
		[Fact]
		public void ReplaceIsFirstOnlyUnlessGlobal()
		{
			RegExp re = new RegExp("o");
			Assert.Equal("f0o", re.Replace("foo", "0"));
			re.Global = true;
			Assert.Equal("f00", re.Replace("foo", "0"));
		}

		[Fact]
		public void MatchesReportOneBasedPositionsAndSubMatches()
		{
			RegExp re = new RegExp("(\\w)=(\\d)");
			MatchCollection mc = re.Execute("x a=1");
			Assert.Equal(1, mc.Count);
			// FirstIndex counts from 1, so "a" in "x a=1" is at 3, while SubMatches counts from 0,
			// so [1] is the second group, "1".
			Assert.Equal(3, mc[0].FirstIndex);
			Assert.Equal("1", mc[0].SubMatches[1].Value);
		}

		[Fact]
		public void AFunctionReplacesTheFirstMatchOnlyUnlessGlobal()
		{
			RegExp re = new RegExp("o");
			Wasabi.Runtime.Functional.Function<Match, string> fxn = m => "0";
			// A function used for the replacement follows the same first-match-only rule.
			Assert.Equal("f0o", re.Replace("foo", fxn));
			re.Global = true;
			Assert.Equal("f00", re.Replace("foo", fxn));
		}

		[Fact]
		public void AnInvalidPatternFailsOnEveryCall()
		{
			RegExp re = new RegExp("o");
			Assert.Equal("f0o", re.Replace("foo", "0"));
			// Assigning "(" does not throw; every later Replace does, the second call as well as
			// the first.
			re.Pattern = "(";
			Assert.ThrowsAny<ArgumentException>(() => re.Replace("foo", "0"));
			Assert.ThrowsAny<ArgumentException>(() => re.Replace("foo", "0"));
		}
	}

	public class FileSystemTests
	{
		[Fact]
		public void WritesReadsAndWalksFiles()
		{
			FileSystem fs = new FileSystem();
			string sRoot = Path.Combine(Path.GetTempPath(), "wasabi-fs-" + Guid.NewGuid());
			fs.CreateFolder(sRoot);
			fs.CreateFolder(Path.Combine(sRoot, "sub"));
			TextStream ts = fs.CreateTextFile(Path.Combine(sRoot, "sub", "a.txt"), true, null);
			ts.WriteLine("hello");
			ts.Close();
			// Line endings are changed to "\r\n" so the check holds on any platform.
			Assert.Equal("hello\r\n", fs.OpenTextFile(Path.Combine(sRoot, "sub", "a.txt"), IOMode.ForReading, null, null).ReadAll().Replace(Environment.NewLine, "\r\n"));
			List<string> rgs = new List<string>();
			// Walk takes a file callback and then a folder callback and passes paths relative to
			// the root; true makes it recurse, and a folder comes before what it holds.
			fs.GetFolder(sRoot).Walk((s, f) => rgs.Add(s), (s, f) => rgs.Add(s + "/"), true);
			Assert.Equal(new[] { "sub/", Path.Combine("sub", "a.txt") }, rgs);
			// With true, DeleteFolder removes a folder that is not empty.
			fs.DeleteFolder(sRoot, true);
			Assert.False(fs.FolderExists(sRoot));
		}
	}

	public class WasabiDictionaryTests
	{
		[Fact]
		public void ItemsLineUpWithKeysAfterARemove()
		{
			WasabiDictionary<string> dict = new WasabiDictionary<string>();
			foreach (string s in new[] { "a", "b", "c" })
				dict[s] = s.ToUpper();
			dict.Remove("a");
			dict["d"] = "D";
			// After a remove and an add, Items still lines up with Keys, position by position.
			Assert.Equal(Array.ConvertAll(dict.Keys(), s => s.ToUpper()), dict.Items());
		}
	}
}
