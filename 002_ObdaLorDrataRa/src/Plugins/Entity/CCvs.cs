using System;
using System.Web;
using System.Data;
using ObdaLor.Core;

namespace ObdaLor.DrataRa.Plugins.Entity {
	/// <summary> proxy for <see cref="ObdaLor.DrataRa.CCVS"/></summary>
	/// <remarks>This proxy adds both security and "change events". The latter means that certain property-writes will result in an <see cref="ObdaLor.DrataRa.CProxyException"/> being thrown.</remarks>
	[Serializable]
	[Wasabi.Runtime.CodeGeneratorAttribute("proxy", "CVS")]
	public class CCvs 
		: CProxyBase {
		internal ObdaLor.DrataRa.CCVS /*l*/ inner;
		private System.Int32 /*bl*/ m_ixBug;
		private System.Int32 /*bl*/ m_ixCVS;
		private System.String /*bl*/ m_sFile;
		private System.String /*bl*/ m_sPrev;
		private System.String /*bl*/ m_sNew;
		private System.Int32 /*bl*/ m_ixRepository;
		private CPluginJoin /*bl*/ pluginJoin;
		private Wasabi.Runtime.WasabiDictionary<System.Object> /*bl*/ dictQueryFields;

		internal CCvs(ObdaLor.DrataRa.CCVS cvs
			, bool fReadable
			, bool fWritable
			, [System.Runtime.InteropServices.Optional] ObdaLor.DrataRa.CPerson personUser) :
				base(fReadable
				, fWritable
				, personUser) {
			// The cached fields are copied from the checkin record once here; later reads use them
			// until a write or query marks the proxy dirty.
			inner=cvs;
			m_ixBug=cvs.ixBug;
			m_ixCVS=cvs.ixCVS;
			m_sFile=cvs.sFile;
			m_sPrev=cvs.sPrev;
			m_sNew=cvs.sNew;
			m_ixRepository=cvs.ixRepository;
			InitFields();
		}

		/// <summary> bug referenced by this checkin (may not be current revision or new bug)</summary>
		/// <returns>
		///  <see cref="System.Int32"/>
		/// </returns>
		public System.Int32 ixBug{
			get{
				System.Int32 /*l*/ __result = default(System.Int32);
				if(!this.IgnorePermissions){
					AssertReadable();
				}
				else{
				}
				if(fDirty){
					ReloadFields();
				}
				__result=m_ixBug;
				return __result;
			}set{
				if(!this.IgnorePermissions){
					AssertWritable();
				}
				else{
				}
				fDirty=true;
				inner.ixBug=value;
				m_ixBug=value;
				// Changing the bug can change which permissions apply, so the cache and the
				// readable and writable flags are reloaded at once rather than left for the next
				// read.
				ReloadFields();
			}
		}

		/// <summary> read-only. cached</summary>
		/// <returns>
		///  <see cref="System.Int32"/>
		/// </returns>
		public System.Int32 ixCVS{
			get{
				System.Int32 /*l*/ __result = default(System.Int32);
				// The checkin id is returned without any permission check, unlike the other
				// fields.
				if(!this.IgnorePermissions){}
				if(fDirty){
					ReloadFields();
				}
				__result=m_ixCVS;
				return __result;
			}
		}

		/// <summary> file path in repository, e.g. "//depot/product/foo.cs"</summary>
		/// <returns>
		///  <see cref="System.String"/>
		/// </returns>
		public System.String sFile{
			get{
				System.String /*l*/ __result = default(System.String);
				if(!this.IgnorePermissions){
					AssertReadable();
				}
				else{
				}
				if(fDirty){
					ReloadFields();
				}
				__result=m_sFile;
				return __result;
			}set{
				if(!this.IgnorePermissions){
					AssertWritable();
				}
				else{
				}
				fDirty=true;
				inner.sFile=value;
				m_sFile=value;
			}
		}

		/// <summary> revision number before the change</summary>
		/// <returns>
		///  <see cref="System.String"/>
		/// </returns>
		public System.String sPrev{
			get{
				System.String /*l*/ __result = default(System.String);
				if(!this.IgnorePermissions){
					AssertReadable();
				}
				else{
				}
				if(fDirty){
					ReloadFields();
				}
				__result=m_sPrev;
				return __result;
			}set{
				if(!this.IgnorePermissions){
					AssertWritable();
				}
				else{
				}
				fDirty=true;
				inner.sPrev=value;
				m_sPrev=value;
			}
		}

		/// <summary> revision number after the change</summary>
		/// <returns>
		///  <see cref="System.String"/>
		/// </returns>
		public System.String sNew{
			get{
				System.String /*l*/ __result = default(System.String);
				if(!this.IgnorePermissions){
					AssertReadable();
				}
				else{
				}
				if(fDirty){
					ReloadFields();
				}
				__result=m_sNew;
				return __result;
			}set{
				if(!this.IgnorePermissions){
					AssertWritable();
				}
				else{
				}
				fDirty=true;
				inner.sNew=value;
				m_sNew=value;
			}
		}

		/// <summary> Id of repository that this change was in</summary>
		/// <returns>
		///  <see cref="System.Int32"/>
		/// </returns>
		public System.Int32 ixRepository{
			get{
				System.Int32 /*l*/ __result = default(System.Int32);
				if(!this.IgnorePermissions){
					AssertReadable();
				}
				else{
				}
				if(fDirty){
					ReloadFields();
				}
				__result=m_ixRepository;
				return __result;
			}set{
				if(!this.IgnorePermissions){
					AssertWritable();
				}
				else{
				}
				fDirty=true;
				inner.ixRepository=value;
				m_ixRepository=value;
			}
		}

		/// <returns>
		///  <see cref="System.Boolean"/>
		/// </returns>
		public System.Boolean fLoaded{
			get{
				System.Boolean /*l*/ __result = default(System.Boolean);
				if(!this.IgnorePermissions){
					AssertReadable();
				}
				else{
				}
				if(fDirty){
					ReloadFields();
				}
				__result=inner.fLoaded;
				return __result;
			}
		}

		/// <summary> Reload our cache, and clear the dirty flag</summary>
		protected override void ReloadFields() {
			// The fresh proxy from the underlying record supplies new values and permission flags;
			// fDirty is cleared here and again in ReloadFieldsFrom.
			ReloadFieldsFrom(inner.GetProxy());
			fDirty=false;
		}

		protected override void ReloadFieldsFrom(CProxyReadOnlyBase proxy) {
			CCvs /*l*/ proxyNew = null;
			// The cast assumes GetProxy on a checkin returns a CCvs; any other type throws.
			proxyNew=(CCvs)proxy;
			m_ixBug=proxyNew.m_ixBug;
			m_ixCVS=proxyNew.m_ixCVS;
			m_sFile=proxyNew.m_sFile;
			m_sPrev=proxyNew.m_sPrev;
			m_sNew=proxyNew.m_sNew;
			m_ixRepository=proxyNew.m_ixRepository;
			ReinitFields(proxy);
			fDirty=false;
			fReadable=proxyNew.fReadable;
			fWritable=proxyNew.fWritable;
		}

		private void InitFields() {
			// The proxy keeps its own plugin join built from the record's one, so plugin field
			// writes must go to both copies.
			pluginJoin = new CPluginJoin(inner.pluginJoin); 
			dictQueryFields=inner.dictQueryFields; 
		}

		private void ReinitFields(CProxyReadOnlyBase proxyNew) {
			CCvs /*l*/ proxy=null;
			proxy=(CCvs)proxyNew;
			// After a reload the plugin join is taken from the fresh proxy, which drops any plugin
			// values set only on the old copy.
			pluginJoin=proxy.pluginJoin;
			dictQueryFields=proxy.dictQueryFields;
		}

		/// <summary> Ask if a user has permission to see this object.</summary>
		/// <param name="ixPerson">Specified user</param>
		/// <returns>
		///  <see cref="System.Boolean"/>
		/// </returns>
		public System.Boolean IsReadableByPerson(System.Int32 ixPerson) {
			System.Boolean /*l*/ __result = default(System.Boolean);
			System.Boolean /*l*/ __retProxy = default(System.Boolean);
			if(!IgnorePermissions){
				AssertCanSee(ixPerson);
			}else{
			}
			fDirty=true;
			__result=inner.IsReadableByPerson(ixPerson);
			__retProxy=__result;
			return __result;
		}

		/// <summary> Ask if a user has permission to edit this object</summary>
		/// <param name="ixPerson">User being asked about</param>
		/// <returns>
		///  <see cref="System.Boolean"/>
		/// </returns>
		public System.Boolean IsWritableByPerson(System.Int32 ixPerson) {
			System.Boolean /*l*/ __result = default(System.Boolean);
			System.Boolean /*l*/ __retProxy = default(System.Boolean);
			if(!IgnorePermissions){
				AssertCanSee(ixPerson);
			}else{
			}
			fDirty=true;
			__result=inner.IsWritableByPerson(ixPerson);
			__retProxy=__result;
			return __result;
		}

		/// <summary> Commit you changes to this proxy back to the database.</summary>
		/// <returns>
		///  <see cref="System.Boolean"/>
		/// </returns>
		public System.Boolean Commit() {
			System.Boolean /*l*/ __result = default(System.Boolean);
			System.Boolean /*l*/ __retProxy = default(System.Boolean);
			if(!IgnorePermissions){
				AssertWritable();
			}else{
			}
			fDirty=true;
			__result=inner.Commit();
			ReloadFields();
			__retProxy=__result;
			return __result;
		}

		/// <returns>
		///  <see cref="System.Boolean"/>
		/// </returns>
		public System.Boolean Delete() {
			System.Boolean /*l*/ __result = default(System.Boolean);
			System.Boolean /*l*/ __retProxy = default(System.Boolean);
			if(!IgnorePermissions){
				AssertWritable();
			}else{
			}
			fDirty=true;
			__result=inner.Delete();
			__retProxy=__result;
			return __result;
		}

		/// <param name="sFieldName">a specified field name as a <see cref="System.String"/></param>
		/// <returns>
		///  <see cref="System.Object"/>
		/// </returns>
		public System.Object QueryField(System.String sFieldName) {
			System.Object /*l*/ __result = default(System.Object);
			if(!IgnorePermissions){
				// Raw query fields are available only in permission-ignoring mode; otherwise this
				// asserts.
				AssertIgnorePermissions();
			}else{
			}
			// Field names are lower-cased before lookup, so the lookup ignores case.
			__result=dictQueryFields[Wasabi.Runtime.Strings.LCase(sFieldName)];
			return __result;
		}

		/// <summary> Returns the value of the specified KeyValuePair from the current instance. The <c>key</c> argument is composed of plugin id, followed by an underscore, followed by an individual key name. For plugins that want to prevent collisions in the same KeyValuePair table with other plugins, it is recommended that the entire plugin id be prepended followed by an underscore to the pair name. When reading or writing pairs that were previously set by another plugin, the key can be created by using <see cref="ObdaLor.Core.CStrStrObjTuple.ComposeKeyValue"/></summary>
		/// <param name="sPluginId">the plugin id of the key to retrieve</param>
		/// <param name="sKey">the key name of the key to retrieve</param>
		/// <returns>
		///  <see cref="System.Object"/>
		/// </returns>
		public System.Object GetPluginField(System.String sPluginId, System.String sKey) {
			System.Object /*l*/ __result = default(System.Object);
			if(!IgnorePermissions){
				AssertReadable();
			}else{
			}
			// Read from the proxy's own plugin join, not the record's, so it reflects values set
			// through this proxy.
			__result=pluginJoin.GetField(sPluginId, sKey);
			return __result;
		}

		/// <summary> Sets the key to have the value specified</summary>
		/// <param name="sPluginId">Plugin ID of the key to set</param>
		/// <param name="sKey">Name of the key</param>
		/// <param name="vValue">Value of the key</param>
		public void SetPluginField(System.String sPluginId, System.String sKey, System.Object vValue) {
			if(!IgnorePermissions){
				AssertWritable();
			}else{
			}
			// Both the proxy's copy and the underlying record's join are updated, so reads here
			// and a later Commit see the same value.
			pluginJoin.SetField(sPluginId, sKey, vValue);
			inner.pluginJoin.SetField(sPluginId, sKey, vValue);
		}

		/// <summary> Gets plugin data for the previous backup version of this plugin item. If no backup existed, Null is returned, if a backup existed and no data for the key existed, String.Empty is returned</summary>
		/// <param name="sPluginId">SPlugin ID of the key to set</param>
		/// <param name="sKey">Name of the key</param>
		/// <returns>
		///  <see cref="System.Object"/>
		/// </returns>
		public System.Object GetPluginFieldOrig(System.String sPluginId, System.String sKey) {
			System.Object /*l*/ __result = default(System.Object);
			System.Object /*l*/ __retProxy = default(System.Object);
			if(!IgnorePermissions){
				AssertReadable();
			}else{
			}
			fDirty=true;
			// Backup values come from the underlying record; per the summary, null means no backup
			// and an empty string means a backup without that key.
			__result=inner.GetPluginFieldOrig(sPluginId, sKey);
			__retProxy=__result;
			return __result;
		}

		/// <summary> Gets all the backup plugins fields for this instance</summary>
		/// <returns>
		///  <see cref="ObdaLor.Core.CStrStrObjTuple"/> array
		/// </returns>
		public ObdaLor.Core.CStrStrObjTuple[] GetAllPluginFields() {
			ObdaLor.Core.CStrStrObjTuple[] /*[]*/ /*l*/ __result = default(ObdaLor.Core.CStrStrObjTuple[] /*[]*/);
			ObdaLor.Core.CStrStrObjTuple[] /*[]*/ /*l*/ __retProxy = default(ObdaLor.Core.CStrStrObjTuple[] /*[]*/);
			if(!IgnorePermissions){
				AssertReadable();
			}else{
			}
			fDirty=true;
			// The whole backup set is fetched from the underlying record on every call; nothing
			// here is cached.
			__result=inner.GetAllPluginFields();
			__retProxy=__result;
			return __result;
		}
	}
}
