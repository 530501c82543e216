using System;
using System.Web;
using System.Data;
using ObdaLor.Core;

namespace ObdaLor.DrataRa.Plugins.Entity {
	/// <summary> proxy for <see cref="ObdaLor.DrataRa.CFixFor"/></summary>
	/// <remarks>This proxy adds both security and "change events". The latter means that certain property-writes will result in an <see cref="ObdaLor.DrataRa.CProxyException"/> being thrown.</remarks>
	[Serializable]
	[Wasabi.Runtime.CodeGeneratorAttribute("proxy", "FixFor")]
	public class CFixFor 
		: CProxyBase {
		internal ObdaLor.DrataRa.CFixFor /*l*/ inner;
		private System.Int32 /*bl*/ m_ixProject;
		private CSetInt32 /*bl*/ m_setixFixForDependency;
		private System.Int32 /*bl*/ m_ixFixFor;
		private System.String /*bl*/ m_sFixFor;
		private System.DateTime /*bl*/ m_dt;
		private System.Boolean /*bl*/ m_fInactive;
		private System.DateTime /*bl*/ m_dtStart;
		private System.String /*bl*/ m_sStartNote;
		private CPluginJoin /*bl*/ pluginJoin;
		private Wasabi.Runtime.WasabiDictionary<System.Object> /*bl*/ dictQueryFields;

		internal CFixFor(ObdaLor.DrataRa.CFixFor fixfor
			, bool fReadable
			, bool fWritable
			, [System.Runtime.InteropServices.Optional] ObdaLor.DrataRa.CPerson personUser) :
				base(fReadable
				, fWritable
				, personUser) {
			// Every cached field, including the dependency set, is taken from the milestone record
			// once here and refreshed only on reload.
			inner=fixfor;
			m_ixProject=fixfor.ixProject;
			// The dependency set is held by reference, so changes made to the returned set reach
			// this cache without a setter call or dirty flag.
			m_setixFixForDependency=fixfor.setixFixForDependency;
			m_ixFixFor=fixfor.ixFixFor;
			m_sFixFor=fixfor.sFixFor;
			m_dt=fixfor.dt;
			m_fInactive=fixfor.fInactive;
			m_dtStart=fixfor.dtStart;
			m_sStartNote=fixfor.sStartNote;
			InitFields();
		}

		/// <summary> default project for this milestone---leave as ixProject=0 for global release</summary>
		/// <returns>
		///  <see cref="System.Int32"/>
		/// </returns>
		public System.Int32 ixProject{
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
				__result=m_ixProject;
				return __result;
			}set{
				if(!this.IgnorePermissions){
					AssertWritable();
				}
				else{
				}
				fDirty=true;
				inner.ixProject=value;
				m_ixProject=value;
				// Moving the milestone to another project can change permissions, so the cache and
				// the readable and writable flags are reloaded at once.
				ReloadFields();
			}
		}

		/// <summary> collection of ixFixFors this ixFixFor is dependent on</summary>
		/// <returns>
		///  <see cref="CSetInt32"/>
		/// </returns>
		public CSetInt32 setixFixForDependency{
			get{
				CSetInt32 /*l*/ __result = default(CSetInt32);
				if(!this.IgnorePermissions){
					AssertReadable();
				}
				else{
				}
				if(fDirty){
					ReloadFields();
				}
				__result=m_setixFixForDependency;
				return __result;
			}set{
				if(!this.IgnorePermissions){
					AssertWritable();
				}
				else{
				}
				fDirty=true;
				inner.setixFixForDependency=value;
				m_setixFixForDependency=value;
			}
		}

		/// <summary> read-only. cached</summary>
		/// <returns>
		///  <see cref="System.Int32"/>
		/// </returns>
		public System.Int32 ixFixFor{
			get{
				System.Int32 /*l*/ __result = default(System.Int32);
				// The milestone id is returned without a permission check, so it stays available
				// to callers who cannot read the record.
				if(!this.IgnorePermissions){}
				if(fDirty){
					ReloadFields();
				}
				__result=m_ixFixFor;
				return __result;
			}
		}

		/// <summary> cached</summary>
		/// <returns>
		///  <see cref="System.String"/>
		/// </returns>
		public System.String sFixFor{
			get{
				System.String /*l*/ __result = default(System.String);
				if(!this.IgnorePermissions){}
				else{
				}
				if(fDirty){
					ReloadFields();
				}
				// Callers without read access get the localized milestone label plus the id, e.g.
				// label plus " 12", instead of the real name.
				if(!IsReadable && !this.IgnorePermissions){
					__result=__Global.__Current.FB_FIXFOR+" "+ixFixFor;
				}
				else
					__result=m_sFixFor;
				return __result;
			}set{
				if(!this.IgnorePermissions){
					AssertWritable();
				}
				else{
				}
				fDirty=true;
				inner.sFixFor=value;
				m_sFixFor=value;
			}
		}

		/// <summary> cached. The DateTime in UTC.</summary>
		/// <returns>
		///  <see cref="System.DateTime"/>
		/// </returns>
		public System.DateTime dt{
			get{
				System.DateTime /*l*/ __result;
				// The result starts as the default DateTime, but is always replaced by the cached
				// value or an assertion is thrown first.
				__result= new System.DateTime();
				if(!this.IgnorePermissions){
					AssertReadable();
				}
				else{
				}
				if(fDirty){
					ReloadFields();
				}
				__result=m_dt;
				return __result;
			}set{
				if(!this.IgnorePermissions){
					AssertWritable();
				}
				else{
				}
				fDirty=true;
				inner.dt=value;
				m_dt=value;
			}
		}

		/// <summary> For deleted Milestones.</summary>
		/// <returns>
		///  <see cref="System.Boolean"/>
		/// </returns>
		public System.Boolean fDeleted{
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
				// Deletion state is read live from the underlying record, so it reflects Delete
				// and Undelete even without a reload.
				__result=inner.fDeleted;
				return __result;
			}
		}

		/// <summary> Archive a Milestone</summary>
		/// <returns>
		///  <see cref="System.Boolean"/>
		/// </returns>
		public System.Boolean fInactive{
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
				__result=m_fInactive;
				return __result;
			}set{
				if(!this.IgnorePermissions){
					AssertWritable();
				}
				else{
				}
				fDirty=true;
				inner.fInactive=value;
				m_fInactive=value;
			}
		}

		/// <summary> cached. The DateTime in UTC.</summary>
		/// <returns>
		///  <see cref="System.DateTime"/>
		/// </returns>
		public System.DateTime dtStart{
			get{
				System.DateTime /*l*/ __result;
				__result= new System.DateTime();
				if(!this.IgnorePermissions){
					AssertReadable();
				}
				else{
				}
				if(fDirty){
					ReloadFields();
				}
				__result=m_dtStart;
				return __result;
			}set{
				if(!this.IgnorePermissions){
					AssertWritable();
				}
				else{
				}
				fDirty=true;
				inner.dtStart=value;
				m_dtStart=value;
			}
		}

		/// <summary> cached</summary>
		/// <returns>
		///  <see cref="System.String"/>
		/// </returns>
		public System.String sStartNote{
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
				__result=m_sStartNote;
				return __result;
			}set{
				if(!this.IgnorePermissions){
					AssertWritable();
				}
				else{
				}
				fDirty=true;
				inner.sStartNote=value;
				m_sStartNote=value;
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
			// Reload uses a fresh proxy from the underlying record so values and permission flags
			// are refreshed together.
			ReloadFieldsFrom(inner.GetProxy());
			fDirty=false;
		}

		protected override void ReloadFieldsFrom(CProxyReadOnlyBase proxy) {
			CFixFor /*l*/ proxyNew = null;
			// The cast assumes GetProxy on a milestone returns a CFixFor; any other type throws.
			proxyNew=(CFixFor)proxy;
			m_ixProject=proxyNew.m_ixProject;
			m_setixFixForDependency=proxyNew.m_setixFixForDependency;
			m_ixFixFor=proxyNew.m_ixFixFor;
			m_sFixFor=proxyNew.m_sFixFor;
			m_dt=proxyNew.m_dt;
			m_fInactive=proxyNew.m_fInactive;
			m_dtStart=proxyNew.m_dtStart;
			m_sStartNote=proxyNew.m_sStartNote;
			ReinitFields(proxy);
			fDirty=false;
			fReadable=proxyNew.fReadable;
			fWritable=proxyNew.fWritable;
		}

		private void InitFields() {
			// The proxy holds its own plugin join built from the record's one, so writes must
			// update both.
			pluginJoin = new CPluginJoin(inner.pluginJoin); 
			dictQueryFields=inner.dictQueryFields; 
		}

		private void ReinitFields(CProxyReadOnlyBase proxyNew) {
			CFixFor /*l*/ proxy=null;
			proxy=(CFixFor)proxyNew;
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
			// Marking dirty makes the next property read reload the cache after querying the
			// underlying record.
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
			// The cache is reloaded after committing whatever Commit returns, so it always mirrors
			// the underlying record afterwards.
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

		/// <returns>
		///  <see cref="System.Boolean"/>
		/// </returns>
		public System.Boolean Undelete() {
			System.Boolean /*l*/ __result = default(System.Boolean);
			System.Boolean /*l*/ __retProxy = default(System.Boolean);
			if(!IgnorePermissions){
				AssertWritable();
			}else{
			}
			// Undelete needs write access, just as Delete does, and marks the cache dirty so the
			// next read reloads.
			fDirty=true;
			__result=inner.Undelete();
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
				// Query fields are reachable only in permission-ignoring mode; otherwise this
				// asserts.
				AssertIgnorePermissions();
			}else{
			}
			// Names are lower-cased before lookup, so case does not matter.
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
			// The proxy's join and the underlying record's join are both set, keeping reads here
			// and a later Commit in step.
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
			// Per the summary, null means no backup existed and an empty string means a backup
			// without that key.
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
			__result=inner.GetAllPluginFields();
			__retProxy=__result;
			return __result;
		}
	}
}
