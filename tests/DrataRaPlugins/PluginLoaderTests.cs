/*
 * Checks how plugins are loaded and how uploaded files are wrapped. Inspect copies the named DLLs
 * from the base directory into a new folder under plugins. It then creates an AppDomain over that
 * folder and has CPluginLoader.Inspect fill in a CPlugin with the assembly, type, interfaces and
 * attributes it finds. The finally block always unloads the domain and deletes the folder, even
 * when Inspect throws.
 */
using System;
using System.IO;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Plugins.Interfaces;
using ObdaLor.PluginLoader;
using Xunit;

namespace Tests.DrataRaPlugins
{
	// Loads part 001 the way CPluginModule does: its .dll in a folder under the base directory,
	// inspected in a plugin domain of its own.
	public class PluginLoaderTests
	{
		static CPlugin Inspect(params string[] rgsFile)
		{
			string sDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plugins", "test-" + Guid.NewGuid().ToString("N"));
			CPlugin plugin = new CPlugin();
			AppDomain domain = null;
			Directory.CreateDirectory(sDir);
			foreach (string sFile in rgsFile)
				File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, sFile), Path.Combine(sDir, sFile));
			plugin.sDirectory = sDir;
			try
			{
				// The domain is created over the new folder only, so Inspect sees just the copied
				// DLLs.
				domain = CPluginLoader.CreateDomain("Test Plugins", new[] { sDir });
				CPluginLoader.Inspect(domain, plugin);
				return plugin;
			}
			finally
			{
				// domain stays null if CreateDomain throws. The domain is unloaded before the
				// folder is deleted, because the domain holds the assembly files it loaded.
				if (null != domain) AppDomain.Unload(domain);
				Directory.Delete(sDir, true);
			}
		}

		[Fact]
		public void LoaderFindsThePluginClassItsInterfacesAndItsId()
		{
			CPlugin plugin = Inspect("ObdaLor.Plugins.Experiments.dll");
			Assert.StartsWith("ObdaLor.Plugins.Experiments, ", plugin.sAssemblyName);
			Assert.Equal("ObdaLor.Plugins.Experiments.Experiments", plugin.sType);
			Assert.Contains(typeof(IPluginBugDisplay).FullName, plugin.rgsInterface);
			Assert.Contains(typeof(IPluginStaticJS).FullName, plugin.rgsInterface);
			Assert.Contains(typeof(IPluginRawPageDisplay).FullName, plugin.rgsInterface);
			Assert.Equal("dev+experiments@vendor.example", plugin.Attributes.sPluginId);
			Assert.Equal("Experiments", plugin.Attributes.sName);
		}

		[Fact]
		public void AnUploadedFileGivesAllItsBytesOnEveryRead()
		{
			byte[] rgb = System.Text.Encoding.ASCII.GetBytes("plain text file");
			// HttpPostedFile has no public constructor, so it is created through reflection with
			// the non-public constructor that matches these five arguments.
			System.Web.HttpPostedFile file = (System.Web.HttpPostedFile)Activator.CreateInstance(typeof(System.Web.HttpPostedFile),
				System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null,
				new object[] { "notes.txt", "text/plain", new MemoryStream(rgb), 0L, (long)rgb.Length }, null);
			ObdaLor.DrataRa.Plugins.CPluginPostFile post = new ObdaLor.DrataRa.Plugins.CPluginPostFile(file);
			Assert.Equal(rgb, post.rgbData);
			// Reading a second time must return every byte again, not an empty or shortened array.
			Assert.Equal(rgb, post.rgbData);
		}

		[Fact]
		public void FolderWithoutAPluginAssemblyIsRefused()
		{
			// Wasabi.Runtime.dll does not reference ObdaLor.DrataRa, so it is no plugin.
			Exception e = Assert.ThrowsAny<Exception>(() => Inspect("Wasabi.Runtime.dll"));
			// The refusal is recognised by its message, whatever type of exception is thrown.
			Assert.Contains("No plugin assembly", e.Message);
		}
	}
}
