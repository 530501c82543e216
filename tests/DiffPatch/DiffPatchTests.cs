/*
 * Runs the DiffPatch wrapper against real tools. Each test instance makes its own temp folder with
 * the diff, diff3 and patch tools linked under .exe names, points the wrapper at it, and deletes
 * the folder in Dispose. Inputs use CRLF line ends, and patched results come back with LF only.
 */
using System;
using System.IO;
using ObdaLor.DiffPatch;
using Xunit;

namespace Tests.DiffPatch
{
	/// <summary>
	/// The part runs diff.exe, patch.exe and diff3.exe from its working directory; here those
	/// names point at the system's GNU diffutils and patch.
	/// </summary>
	public class DiffPatchTests : IDisposable
	{
		readonly string sRoot = Path.Combine(Path.GetTempPath(), "dp" + Guid.NewGuid().ToString("N"));
		readonly ObdaLor.DiffPatch.DiffPatch dp = new ObdaLor.DiffPatch.DiffPatch();

		public DiffPatchTests()
		{
			dp.CurrentDirectory = ToolDir(sRoot) + "/";
		}

		/// <summary>
		/// Creates the folder and links each system tool into it as name.exe with ln -s, waiting
		/// for each link; returns the folder.
		/// </summary>
		static string ToolDir(string sDir)
		{
			Directory.CreateDirectory(sDir);
			foreach (string sTool in new[] { "diff", "diff3", "patch" })
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("ln", "-s /usr/bin/" + sTool + " \"" + Path.Combine(sDir, sTool + ".exe") + "\"") { UseShellExecute = false }).WaitForExit();
			return sDir;
		}

		public void Dispose() { Directory.Delete(sRoot, true); }

		const string sOld = "one\r\ntwo\r\nthree\r\nfour\r\nfive\r\n";
		const string sNew = "one\r\n2\r\nthree\r\nfour\r\nfive\r\nsix\r\n";

		[Fact]
		public void DiffThenPatchAndBackPatchRoundTrip()
		{
			// The diff is unified with LF lines. Patching the old text gives the new one without
			// CRs, back-patching the new text with that diff gives the old one, and equal texts
			// give an empty diff.
			string sDiff = dp.Diff(sOld, sNew);
			Assert.Contains("-two\n+2\n", sDiff);
			Assert.Equal(sNew.Replace("\r", ""), dp.Patch(sOld, sDiff));
			Assert.Equal(sOld.Replace("\r", ""), dp.BackPatch(sNew, new[] { sDiff }));
			Assert.Equal("", dp.Diff(sOld, sOld));
		}

		[Fact]
		public void PatchThatDoesNotApplyRaises()
		{
			string sDiff = dp.Diff(sOld, sNew);
			// A diff applied to unrelated text must throw, with "Patch failed" in the message.
			Exception ex = Assert.ThrowsAny<Exception>(() => dp.Patch("alpha\nbeta\n", sDiff));
			Assert.Contains("Patch failed", ex.Message);
		}

		[Fact]
		public void MergeTakesBothSidesOrMarksTheConflict()
		{
			string sBase = "a\nb\nc\n", sOut = null;
			// Changes to different lines merge without conflict (false); changes to the same line
			// return true, with both sides between conflict markers.
			Assert.False(dp.Merge("A\nb\nc\n", sBase, "a\nb\nC\n", ref sOut));
			Assert.Equal("A\nb\nC\n", sOut);
			Assert.True(dp.Merge("a\nb\nmine\n", sBase, "a\nb\ntheirs\n", ref sOut));
			Assert.Equal("a\nb\n<<<<<<< Mine\nmine\n=======\ntheirs\n>>>>>>> Theirs\n", sOut);
		}

		[Fact]
		public void TesterSuitesPass()
		{
			// The tester works from c:\code\dratara-devel\Accessories\Diff\, which becomes a path
			// relative to the current directory once its backslashes are turned into slashes.
			string sPwd = Directory.GetCurrentDirectory();
			// The tester's folder is made under sRoot, which becomes the current directory until
			// the finally block restores it.
			ToolDir(Path.Combine(sRoot, "c:/code/dratara-devel/Accessories/Diff"));
			Directory.SetCurrentDirectory(sRoot);
			try
			{
				var tester = new DiffPatchTester();
				Assert.True(tester.RunDiffPatch());
				Assert.True(tester.RunMerge());
			}
			finally { Directory.SetCurrentDirectory(sPwd); }
		}
	}
}
