using System;
using System.Web;
using ObdaLor.Core;

namespace ObdaLor.DrataRa.Plugins.Entity {
	/// <summary> proxy for <see cref="ObdaLor.DrataRa.CPriority"/></summary>
	/// <remarks>This proxy adds both security and "change events". The latter means that certain property-writes will result in an <see cref="ObdaLor.DrataRa.CProxyException"/> being thrown.</remarks>
	[Serializable]
	[Wasabi.Runtime.CodeGeneratorAttribute("proxy", "Priority")]
	public class CPriority 
		: CProxyBase {
		internal ObdaLor.DrataRa.CPriority /*l*/ inner;
		private System.Int32 /*bl*/ m_ixPriority;
		private System.String /*bl*/ m_sPriority;
		private System.Boolean /*bl*/ m_fDefault;
		private Wasabi.Runtime.WasabiDictionary<System.Object> /*bl*/ dictQueryFields;

		internal CPriority(ObdaLor.DrataRa.CPriority priority
			, bool fReadable
			, bool fWritable
			, [System.Runtime.InteropServices.Optional] ObdaLor.DrataRa.CPerson personUser) :
				base(fReadable
				, fWritable
				, personUser) {
			// The underlying record is kept so setters, Commit and Delete act on it; the m_ fields
			// below are a snapshot that getters serve until fDirty forces a reload.
			inner=priority;
			m_ixPriority=priority.ixPriority;
			m_sPriority=priority.sPriority;
			m_fDefault=priority.fDefault;
			InitFields();
		}

		/// <summary> read-only. cached</summary>
		/// <returns>
		///  <see cref="System.Int32"/>
		/// </returns>
		public /*bl*/ System.Int32 ixPriority{
			get{
				System.Int32 /*l*/ __result = default(System.Int32);
				// No permission check here, so the id stays readable even when the caller cannot
				// read the record.
				if(!this.IgnorePermissions){}
				if(fDirty){
					ReloadFields();
				}
				__result=m_ixPriority;
				return __result;
			}
		}

		/// <returns>
		///  <see cref="System.String"/>
		/// </returns>
		public /*bl*/ System.String sPriority{
			get{
				System.String /*l*/ __result = default(System.String);
				if(!this.IgnorePermissions){}
				else{
				}
				if(fDirty){
					ReloadFields();
				}
				// Callers without read access get a placeholder built from the localized label and
				// the id, e.g. label plus " 3", instead of the real name.
				if(!IsReadable && !this.IgnorePermissions){
					__result=__Global.__Current.FB_PRIORITY+" "+ixPriority;
				}
				else
					__result=m_sPriority;
				return __result;
			}set{
				if(!this.IgnorePermissions){
					AssertWritable();
				}
				else{
				}
				// Marking dirty first means the next getter reloads from the underlying record
				// rather than trusting the value cached on the next line.
				fDirty=true;
				inner.sPriority=value;
				m_sPriority=value;
			}
		}

		/// <returns>
		///  <see cref="System.Boolean"/>
		/// </returns>
		public /*bl*/ System.Boolean fDefault{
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
				__result=m_fDefault;
				return __result;
			}set{
				if(!this.IgnorePermissions){
					AssertWritable();
				}
				else{
				}
				fDirty=true;
				inner.fDefault=value;
				m_fDefault=value;
			}
		}

		/// <returns>
		///  <see cref="System.Boolean"/>
		/// </returns>
		public /*bl*/ System.Boolean fLoaded{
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
			// Reload goes through a fresh proxy from the underlying record, so readable and
			// writable flags are refreshed along with the values.
			ReloadFieldsFrom(inner.GetProxy());
			fDirty=false;
		}

		protected override void ReloadFieldsFrom(CProxyReadOnlyBase proxy) {
			CPriority /*l*/ proxyNew = null;
			// The cast assumes GetProxy on a priority returns this same proxy type; any other type
			// throws.
			proxyNew=(CPriority)proxy;
			m_ixPriority=proxyNew.m_ixPriority;
			m_sPriority=proxyNew.m_sPriority;
			m_fDefault=proxyNew.m_fDefault;
			ReinitFields(proxy);
			fDirty=false;
			fReadable=proxyNew.fReadable;
			fWritable=proxyNew.fWritable;
		}

		private void InitFields() {
			dictQueryFields=inner.dictQueryFields; 
		}

		private void ReinitFields(CProxyReadOnlyBase proxyNew) {
			CPriority /*l*/ proxy=null;
			proxy=(CPriority)proxyNew;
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
			// Setting the dirty flag forces the next property read to reload the cache, since the
			// permission query may touch the underlying record.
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
			// The cache is reloaded after committing even when Commit returns false, so it always
			// mirrors the underlying record afterwards.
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
				// Outside permission-ignoring mode this asserts, so raw query fields are reachable
				// only when permissions are ignored.
				AssertIgnorePermissions();
			}else{
			}
			// Keys are lower-cased before lookup, so field names match regardless of case.
			__result=dictQueryFields[Wasabi.Runtime.Strings.LCase(sFieldName)];
			return __result;
		}
	}
}
