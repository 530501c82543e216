/*****
  * AttachmentProxy.cs
  * THIS FILE IS GENERATED FROM AttachmentProxy.xml -- DO NOT EDIT BY HAND!
  * 
  *     AttachmentProxy object
  */
namespace ObdaLor.DrataRa.Plugins.Entity {
	using System;
	using System.Runtime.InteropServices;
	
	using Wasabi;
	using Wasabi.Runtime;
	using Strings = Wasabi.Runtime.Strings;
	
	using ObdaLor.Core;
	using ObdaLor.DrataRa;

	using ObdaLor.DrataRa.Plugins;
	using ObdaLor.DrataRa.Plugins.Entity;
	
	/// <summary>
	/// ObdaLor.DrataRa.Plugins.Entity.CAttachment
	/// </summary>
	[Serializable]
	[CodeGenerator("proxy", "Attachment")]
	public class CAttachment : CProxyReadOnlyBase {
		internal ObdaLor.DrataRa.CAttachment inner;
		Int32 m_ixAttachment;
		String m_sFileName;
		Wasabi.Runtime.WasabiDictionary<object> dictQueryFields;
		
		internal CAttachment(
			ObdaLor.DrataRa.CAttachment attachment,
			
			Boolean fReadable,
			[Optional] ObdaLor.DrataRa.CPerson personUser
		) : base(
			fReadable,
			personUser
		) {
			inner = attachment;
			m_ixAttachment = attachment.ixAttachment;
			m_sFileName = attachment.sFileName;
			InitFields();
		}

		public Int32 ixAttachment {
			get {
				Int32 vReturn = 0;
				if (!IgnorePermissions) {}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_ixAttachment;
				return vReturn;
			}
		}

		public String sFileName {
			get {
				String vReturn = null;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = m_sFileName;
				return vReturn;
			}
		}

		public Int32 ixBugEvent {
			get {
				Int32 vReturn = 0;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = inner.ixBugEvent;
				return vReturn;
			}
		}

		public Int32 ixWiki {
			get {
				Int32 vReturn = 0;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = inner.ixWiki;
				return vReturn;
			}
		}

		public Int32 ixTemplate {
			get {
				Int32 vReturn = 0;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = inner.ixTemplate;
				return vReturn;
			}
		}

		public Boolean fDeleted {
			get {
				Boolean vReturn = false;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = inner.fDeleted;
				return vReturn;
			}
		}

		public String DownloadUrl {
			get {
				String vReturn = null;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = inner.DownloadUrl;
				return vReturn;
			}
		}

		public Byte[] rgbData {
			get {
				Byte[] vReturn = null;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = inner.rgbData;
				return vReturn;
			}
		}

		public Boolean fLoaded {
			get {
				Boolean vReturn = false;
				if (!IgnorePermissions) {
					AssertReadable();
				}
				if (fDirty) {
					ReloadFields();
				}
				vReturn = inner.fLoaded;
				return vReturn;
			}
		}
		
		protected override void ReloadFields() {
			ReloadFieldsFrom(inner.GetProxy());
			fDirty = false;
		}
		
		protected override void ReloadFieldsFrom(CProxyReadOnlyBase proxy) {
			CAttachment that = null;
			that = (CAttachment) proxy;
			m_ixAttachment = that.m_ixAttachment;
			m_sFileName = that.m_sFileName;
			ReinitFields(proxy);
			fDirty = false;
			fReadable = that.fReadable;
			fWritable = that.fWritable;
		}
		
		void InitFields() {
			dictQueryFields = inner.dictQueryFields;
		}
		
		void ReinitFields(CProxyReadOnlyBase proxyNew) {
			CAttachment that = null;
			that = (CAttachment) proxyNew;
			dictQueryFields = that.dictQueryFields;
		}
		
		/// <summary>
		/// Returns IDs of all BugEvents referencing this attachment
		/// </summary>
		public Int32[] GetBugEventReferences() {
			Int32[] vReturn = null;
			Int32[] fPluginReturn = null;
			if (!IgnorePermissions) {
				AssertReadable();
			}
			fDirty = true;
			vReturn = inner.GetBugEventReferences();
			fPluginReturn = vReturn;
			return fPluginReturn;
		}
		
		/// <summary>
		/// Returns IDs of all WikiPages referencing this attachment
		/// </summary>
		public Int32[] GetWikiPageReferences() {
			Int32[] vReturn = null;
			Int32[] fPluginReturn = null;
			if (!IgnorePermissions) {
				AssertReadable();
			}
			fDirty = true;
			vReturn = inner.GetWikiPageReferences();
			fPluginReturn = vReturn;
			return fPluginReturn;
		}
		
		/// <summary>
		/// Returns IDs of all templates referencing this attachment
		/// </summary>
		public Int32[] GetTemplateReferences() {
			Int32[] vReturn = null;
			Int32[] fPluginReturn = null;
			if (!IgnorePermissions) {
				AssertReadable();
			}
			fDirty = true;
			vReturn = inner.GetTemplateReferences();
			fPluginReturn = vReturn;
			return fPluginReturn;
		}
		
		public Boolean IsReadableByPerson(Int32 ixPerson) {
			Boolean vReturn = false;
			Boolean fPluginReturn = false;
			if (!IgnorePermissions) {
				AssertCanSee(ixPerson);
			}
			fDirty = true;
			vReturn = inner.IsReadableByPerson(ixPerson);
			fPluginReturn = vReturn;
			return fPluginReturn;
		}
		
		public object QueryField(String sFieldName) {
			object vReturn = null;
			if (!IgnorePermissions) {
				AssertIgnorePermissions();
			}
			vReturn = dictQueryFields[Strings.LCase(sFieldName)];
			return vReturn;
		}
	}
}
