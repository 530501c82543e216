using System;
using System.Collections;
using System.IO;
using System.Reflection;
using ObdaLor.AppDomainTools;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Plugins.Attributes;

namespace ObdaLor.Plugins
{
	/// <summary>
	/// Lives in the plugin application domain and holds one plugin assembly there. It reads the
	/// assembly's attributes; the plugin classes and their interfaces are read by TypeReflector.
	/// </summary>
	public class PluginAssemblyProxy : MarshalByRefObject
	{
		private Assembly assembly;

		// Held by the plugin cache until the domain is unloaded, so it never expires on its own.
		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// Loads the plugin assembly of an unpacked upload, the .dll at the top of sDir that
		/// references ObdaLor.DrataRa, by its name (found through the domain's probing path), and
		/// returns its full name.
		/// </summary>
		public string Load(string sDir)
		{
			string sDrataRa = typeof(ObdaLor.DrataRa.Plugins.Plugin).Assembly.GetName().Name;
			foreach (string sFile in Directory.GetFiles(sDir, "*.dll")) {
				Assembly assemblyFile = AppDomain.CurrentDomain.Load(AssemblyName.GetAssemblyName(sFile));
				foreach (AssemblyName nameRef in assemblyFile.GetReferencedAssemblies()) {
					if (nameRef.Name == sDrataRa) {
						assembly = assemblyFile;
						return assembly.FullName;
					}
				}
			}
			throw new Exception("No plugin assembly (a .dll referencing " + sDrataRa + ") was found in the upload.");
		}

		public CPluginAttributes Attributes()
		{
			CPluginAttributes attrs = new CPluginAttributes();
			AssemblyName name = assembly.GetName();
			attrs.sName = Attr<AssemblyTitleAttribute>(a => a.Title) ?? name.Name;
			attrs.sDescription = Attr<AssemblyDescriptionAttribute>(a => a.Description) ?? "";
			attrs.sAuthor = Attr<AssemblyCompanyAttribute>(a => a.Company) ?? "";
			attrs.sVersion = Attr<AssemblyInformationalVersionAttribute>(a => a.InformationalVersion) ?? name.Version.ToString();
			foreach (AssemblyMetadataAttribute meta in assembly.GetCustomAttributes(typeof(AssemblyMetadataAttribute), false)) {
				switch (meta.Key) {
					case "PluginId": attrs.sPluginId = meta.Value; break;
					case "Email": attrs.sEmail = meta.Value; break;
					case "Website": attrs.sWebsite = meta.Value; break;
				}
			}
			return attrs;
		}

		private string Attr<T>(Func<T, string> fxValue) where T : Attribute
		{
			T attr = (T)Attribute.GetCustomAttribute(assembly, typeof(T));
			return null == attr ? null : fxValue(attr);
		}
	}
}

namespace ObdaLor.PluginLoader
{
	/// <summary>
	/// Makes the application domain plugins run in and finds out, inside it, what each plugin
	/// assembly holds.
	/// </summary>
	internal static class CPluginLoader
	{
		/// <summary>
		/// A domain on this site's base directory that probes the site's own bin path and the
		/// given plugin directories (which must lie under the base directory).
		/// </summary>
		internal static AppDomain CreateDomain(string sName, string[] rgsDir)
		{
			AppDomainSetup setup = new AppDomainSetup();
			string sBase = AppDomain.CurrentDomain.BaseDirectory;
			ArrayList rgsPath = new ArrayList();
			setup.ApplicationBase = sBase;
			if (!String.IsNullOrEmpty(AppDomain.CurrentDomain.RelativeSearchPath)) rgsPath.Add(AppDomain.CurrentDomain.RelativeSearchPath);
			foreach (string sDir in rgsDir) {
				rgsPath.Add(Path.GetFullPath(sDir).Substring(Path.GetFullPath(sBase).TrimEnd(Path.DirectorySeparatorChar).Length + 1));
			}
			setup.PrivateBinPath = String.Join(";", (string[])rgsPath.ToArray(typeof(string)));
			setup.ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
			return AppDomain.CreateDomain(sName, AppDomain.CurrentDomain.Evidence, setup);
		}

		/// <summary>
		/// Loads the plugin assembly found in plugin.sDirectory into the domain and fills
		/// sAssemblyName, Attributes, sType (the one non-abstract Plugin class) and rgsInterface.
		/// </summary>
		internal static CLoadedAssembly Inspect(AppDomain domain, CPlugin plugin)
		{
			ObdaLor.Plugins.PluginAssemblyProxy proxy;
			TypeReflector reflector;
			ArrayList rgsType;
			Type typePlugin = typeof(ObdaLor.DrataRa.Plugins.Plugin);

			proxy = (ObdaLor.Plugins.PluginAssemblyProxy)domain.CreateInstanceAndUnwrap(typeof(ObdaLor.Plugins.PluginAssemblyProxy).Assembly.FullName, typeof(ObdaLor.Plugins.PluginAssemblyProxy).FullName);
			plugin.sAssemblyName = proxy.Load(plugin.sDirectory);
			plugin.Attributes = proxy.Attributes();
			reflector = (TypeReflector)domain.CreateInstanceAndUnwrap(typeof(TypeReflector).Assembly.FullName, typeof(TypeReflector).FullName, false, BindingFlags.Default, null, new object[] { plugin.sAssemblyName }, null, null, null);
			rgsType = reflector.FindNonAbstractSubClasses(typePlugin.Assembly.FullName, typePlugin.FullName);
			if (rgsType.Count != 1) {
				throw new Exception(String.Format("{0} must hold exactly one class derived from {1}; it holds {2}.", plugin.sAssemblyName, typePlugin.FullName, rgsType.Count));
			}
			plugin.sType = (string)rgsType[0];
			plugin.rgsInterface = reflector.GetInterfaces(plugin.sType);
			return new CLoadedAssembly(proxy, plugin.sDirectory);
		}
	}
}
