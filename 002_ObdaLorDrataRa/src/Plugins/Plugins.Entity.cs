using System; //INTELLISENSE
using System.Collections; //INTELLISENSE
using System.Text; //INTELLISENSE
using System.Data; //INTELLISENSE
using Wasabi.Runtime; //INTELLISENSE
using Strings = Wasabi.Runtime.Strings;
using ObdaLor.Core;
using ObdaLor.DrataRa;
using ObdaLor.Search;
using ObdaLor.DrataRa.Plugins;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;


namespace ObdaLor.DrataRa.Plugins
{
	namespace Entity
	{ 
		
		/// <summary>
		/// The wrapper mirrors a topic. Every public member checks rights unless IgnorePermissions
		/// is set. Setters write to both inner and the local mirror and mark the wrapper dirty, so
		/// the next getter reloads every field from inner.GetProxy().
		/// </summary>
		[Serializable()]
		///<summary>
		/// Holds one topic on a discussion group.
		///</summary>
		[Wasabi.Runtime.CodeGeneratorAttribute("proxy", "DiscussTopic")]
		public class CDiscussTopic : CProxyBase 
		{ 
		
			/// <summary>
			/// This is the record being wrapped. Setters, Commit, MarkSpam and the rights checks
			/// all act through it. The m_ fields are only a snapshot that ReloadFields refreshes.
			/// </summary>
			internal ObdaLor.DrataRa.CDiscussTopic inner;
			private int m_ixDiscussTopic;
			private int m_ixDiscussGroup;
			private string m_sHeadline;
			private int m_ixDiscussTopicParent;
			private string m_sFullName;
			private string m_sURL;
			private string m_sEmail;
			private string m_sEmailSupplied;
			private System.DateTime m_dt;
			private string m_sUniqueID;
			private string m_sUniquePost;
			private string m_sPost;
			private int m_ixPerson;
			private int m_ixArea;
			private string m_sUserAgent;
			private bool m_fAuthorized;
			private bool m_fModerator;
			private int m_ixPersonDeletedBy;
			private int m_ixDiscussTopicLastView;
			private bool m_fTrained;
			private SpamState m_nSpamState;
			private int m_ixAreaSpam;
			private int m_ixAreaNonSpam;
			private int m_ixAreaUndecided;
			private string m_sRemoteIP;
			private CPluginJoin pluginJoin;
			private WasabiDictionary<object> dictQueryFields;
			
			/// <summary>
			/// The constructor copies each field from the record, then builds the plugin join and
			/// query fields. Whatever rights are passed in stand until the first reload replaces
			/// them with the proxy's.
			/// </summary>
			internal CDiscussTopic(ObdaLor.DrataRa.CDiscussTopic discusstopic, bool fReadable, bool fWritable, [System.Runtime.InteropServices.Optional] ObdaLor.DrataRa.CPerson personUser) 
				: base(fReadable, fWritable, personUser)
			{
                inner = discusstopic;
                m_ixDiscussTopic = discusstopic.ixDiscussTopic;
                m_ixDiscussGroup = discusstopic.ixDiscussGroup;
                m_sHeadline = discusstopic.sHeadline;
                m_ixDiscussTopicParent = discusstopic.ixDiscussTopicParent;
                m_sFullName = discusstopic.sFullName;
                m_sURL = discusstopic.sURL;
                m_sEmail = discusstopic.sEmail;
                m_sEmailSupplied = discusstopic.sEmailSupplied;
                m_dt = discusstopic.dt;
                m_sUniqueID = discusstopic.sUniqueID;
                m_sUniquePost = discusstopic.sUniquePost;
                m_sPost = discusstopic.sPost;
                m_ixPerson = discusstopic.ixPerson;
                m_ixArea = discusstopic.ixArea;
                m_sUserAgent = discusstopic.sUserAgent;
                m_fAuthorized = discusstopic.fAuthorized;
                m_fModerator = discusstopic.fModerator;
                m_ixPersonDeletedBy = discusstopic.ixPersonDeletedBy;
                m_ixDiscussTopicLastView = discusstopic.ixDiscussTopicLastView;
                m_fTrained = discusstopic.fTrained;
                m_nSpamState = discusstopic.nSpamState;
                m_ixAreaSpam = discusstopic.ixAreaSpam;
                m_ixAreaNonSpam = discusstopic.ixAreaNonSpam;
                m_ixAreaUndecided = discusstopic.ixAreaUndecided;
                m_sRemoteIP = discusstopic.sRemoteIP;
				
				// This must run after inner is assigned, because InitFields reads inner.pluginJoin
				// and inner.dictQueryFields.
				InitFields();
			} //Constructor
			
			/// <summary>
			/// The topic id is returned without a read check, so a caller can get the id of a topic
			/// it cannot read. It has no setter.
			/// </summary>
			public int ixDiscussTopic
			{
				get
				{
					int ixDiscussTopicRet = 0;
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
					} //end if
					// A pending write, spam mark or rights query leaves the wrapper dirty. Every
					// getter re-reads from inner first so it never returns the snapshot taken
					// before that change.
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					ixDiscussTopicRet = m_ixDiscussTopic;
					return ixDiscussTopicRet;
				} //get
			} //prop Property
			
			public int ixDiscussGroup
			{
				get
				{
					int ixDiscussGroupRet = 0;
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					ixDiscussGroupRet = m_ixDiscussGroup;
					return ixDiscussGroupRet;
				} //get
				// Unlike the other setters, this one reloads at once. The reload also copies
				// fReadable and fWritable from the fresh proxy, so rights that depend on the group
				// take effect before the next call.
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					// The dirty flag is set before the write. If assigning to inner throws, the
					// next read still reloads from inner rather than trusting the mirror.
					fDirty = true;
					inner.ixDiscussGroup = value;
                    m_ixDiscussGroup = value;
					ReloadFields();
				} //set
			} //prop Property
			
			public string sHeadline
			{
				get
				{
					string sHeadlineRet = null; //INTELLISENSE
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					sHeadlineRet = m_sHeadline;
					return sHeadlineRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					// Writes go to both copies. The mirror is overwritten by the next reload
					// anyway, so what inner reports after the assignment is what callers see.
					fDirty = true;
					inner.sHeadline = value;
                    m_sHeadline = value;
				} //set
			} //prop Property
			
			public int ixDiscussTopicParent
			{
				get
				{
					int ixDiscussTopicParentRet = 0;
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					ixDiscussTopicParentRet = m_ixDiscussTopicParent;
					return ixDiscussTopicParentRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.ixDiscussTopicParent = value;
                    m_ixDiscussTopicParent = value;
				} //set
			} //prop Property
			
			/// (Can be null)
			public string sFullName
			{
				get
				{
					string sFullNameRet = null; //INTELLISENSE
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					sFullNameRet = m_sFullName;
					return sFullNameRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.sFullName = value;
                    m_sFullName = value;
				} //set
			} //prop Property
			
			/// (Can be null)
			public string sURL
			{
				get
				{
					string sURLRet = null; //INTELLISENSE
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					sURLRet = m_sURL;
					return sURLRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.sURL = value;
                    m_sURL = value;
				} //set
			} //prop Property
			
			public string sEmail
			{
				get
				{
					string sEmailRet = null; //INTELLISENSE
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					sEmailRet = m_sEmail;
					return sEmailRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.sEmail = value;
                    m_sEmail = value;
				} //set
			} //prop Property
			
			/// (The email the user typed in.)
			public string sEmailSupplied
			{
				get
				{
					string sEmailSuppliedRet = null; //INTELLISENSE
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					sEmailSuppliedRet = m_sEmailSupplied;
					return sEmailSuppliedRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.sEmailSupplied = value;
                    m_sEmailSupplied = value;
				} //set
			} //prop Property
			
			public System.DateTime dt
			{
				get
				{
					System.DateTime dtRet = default(System.DateTime);
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					dtRet = m_dt;
					return dtRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.dt = value;
                    m_dt = value;
				} //set
			} //prop Property
			
			public string sUniqueID
			{
				get
				{
					string sUniqueIDRet = null; //INTELLISENSE
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					sUniqueIDRet = m_sUniqueID;
					return sUniqueIDRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.sUniqueID = value;
                    m_sUniqueID = value;
				} //set
			} //prop Property
			
			public string sUniquePost
			{
				get
				{
					string sUniquePostRet = null; //INTELLISENSE
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					sUniquePostRet = m_sUniquePost;
					return sUniquePostRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.sUniquePost = value;
                    m_sUniquePost = value;
				} //set
			} //prop Property
			
			public string sPost
			{
				get
				{
					string sPostRet = null; //INTELLISENSE
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					sPostRet = m_sPost;
					return sPostRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.sPost = value;
                    m_sPost = value;
				} //set
			} //prop Property
			
			/// (0 if anonymous author)
			public int ixPerson
			{
				get
				{
					int ixPersonRet = 0;
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					ixPersonRet = m_ixPerson;
					return ixPersonRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.ixPerson = value;
                    m_ixPerson = value;
				} //set
			} //prop Property
			
			public int ixArea
			{
				get
				{
					int ixAreaRet = 0;
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					ixAreaRet = m_ixArea;
					return ixAreaRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.ixArea = value;
                    m_ixArea = value;
				} //set
			} //prop Property
			
			public string sUserAgent
			{
				get
				{
					string sUserAgentRet = null; //INTELLISENSE
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					sUserAgentRet = m_sUserAgent;
					return sUserAgentRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.sUserAgent = value;
                    m_sUserAgent = value;
				} //set
			} //prop Property
			
			public bool fAuthorized
			{
				get
				{
					bool fAuthorizedRet = false;
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					fAuthorizedRet = m_fAuthorized;
					return fAuthorizedRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.fAuthorized = value;
                    m_fAuthorized = value;
				} //set
			} //prop Property
			
			/// <summary>
			/// This is read-only here, and it is only set from the record or a reload.
			/// </summary>
			public bool fModerator
			{
				get
				{
					bool fModeratorRet = false;
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					fModeratorRet = m_fModerator;
					return fModeratorRet;
				} //get
			} //prop Property
			
			/// (0 if not deleted, otherwise the ixPerson of the deleting person.)
			public int ixPersonDeletedBy
			{
				get
				{
					int ixPersonDeletedByRet = 0;
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					ixPersonDeletedByRet = m_ixPersonDeletedBy;
					return ixPersonDeletedByRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.ixPersonDeletedBy = value;
                    m_ixPersonDeletedBy = value;
				} //set
			} //prop Property
			
			/// <summary>
			/// This is read-only and is refreshed only by reloading from the record.
			/// </summary>
			public int ixDiscussTopicLastView
			{
				get
				{
					int ixDiscussTopicLastViewRet = 0;
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					ixDiscussTopicLastViewRet = m_ixDiscussTopicLastView;
					return ixDiscussTopicLastViewRet;
				} //get
			} //prop Property
			
			public bool fTrained
			{
				get
				{
					bool fTrainedRet = false;
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					fTrainedRet = m_fTrained;
					return fTrainedRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.fTrained = value;
                    m_fTrained = value;
				} //set
			} //prop Property
			
			/// <summary>
			/// The initial Spam value is always replaced by the mirrored state before return.
			/// </summary>
			public SpamState nSpamState
			{
				get
				{
					// This default is overwritten on every path, so Spam is never returned merely
					// because nothing was loaded.
					SpamState nSpamStateRet = SpamState.Spam;
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					nSpamStateRet = m_nSpamState;
					return nSpamStateRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.nSpamState = value;
                    m_nSpamState = value;
				} //set
			} //prop Property
			
			/// <summary>
			/// The three area ids below have no setters. They change only through the record, for
			/// example after MarkSpam or MarkNonSpam followed by a reload.
			/// </summary>
			public int ixAreaSpam
			{
				get
				{
					int ixAreaSpamRet = 0;
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					ixAreaSpamRet = m_ixAreaSpam;
					return ixAreaSpamRet;
				} //get
			} //prop Property
			
			public int ixAreaNonSpam
			{
				get
				{
					int ixAreaNonSpamRet = 0;
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					ixAreaNonSpamRet = m_ixAreaNonSpam;
					return ixAreaNonSpamRet;
				} //get
			} //prop Property
			
			public int ixAreaUndecided
			{
				get
				{
					int ixAreaUndecidedRet = 0;
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					ixAreaUndecidedRet = m_ixAreaUndecided;
					return ixAreaUndecidedRet;
				} //get
			} //prop Property
			
			public string sRemoteIP
			{
				get
				{
					string sRemoteIPRet = null; //INTELLISENSE
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					sRemoteIPRet = m_sRemoteIP;
					return sRemoteIPRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.sRemoteIP = value;
                    m_sRemoteIP = value;
				} //set
			} //prop Property
			
			/// <summary>
			/// Rights are checked against this topic's own discussion group, as the record holds
			/// it. It throws
			/// DrataRaSecurityException when the user is not a section admin there. personUser must
			/// not be null here.
			/// </summary>
			internal void AssertDiscussAdmin()
			{
				if (!(personUser.IsSectionAdmin(ACLSection.DiscussGroup, inner.ixDiscussGroup)))
				{ 
					throw new ObdaLor.DrataRa.Exception.DrataRaSecurityException("The user is not an administrator on this discussion group.");
				} //end if
			} //func
			
			///<summary>
			/// This function is called when certain fields are dirty, and it updates all the fields to be accurate.
			///</summary>
			protected override void ReloadFields()
			{
				// After reloading, this clears the dirty flag. ReloadFieldsFrom clears it as well,
				// so it stays clear whichever reload path is taken.
				ReloadFieldsFrom(inner.GetProxy());
                fDirty = false;					
			} //func
			
			/// <summary>
			/// The proxy must be a CDiscussTopic, or the cast throws InvalidCastException. The
			/// field copies must come before ReinitFields and the rights copy so that all state
			/// reflects the same proxy.
			/// </summary>
			protected override void ReloadFieldsFrom(CProxyReadOnlyBase proxy)
			{
				CDiscussTopic proxyVar = null; //INTELLISENSE
				proxyVar = (CDiscussTopic)proxy;
                m_ixDiscussTopic = proxyVar.m_ixDiscussTopic;
                m_ixDiscussGroup = proxyVar.m_ixDiscussGroup;
                m_sHeadline = proxyVar.m_sHeadline;
                m_ixDiscussTopicParent = proxyVar.m_ixDiscussTopicParent;
                m_sFullName = proxyVar.m_sFullName;
                m_sURL = proxyVar.m_sURL;
                m_sEmail = proxyVar.m_sEmail;
                m_sEmailSupplied = proxyVar.m_sEmailSupplied;
                m_dt = proxyVar.m_dt;
                m_sUniqueID = proxyVar.m_sUniqueID;
                m_sUniquePost = proxyVar.m_sUniquePost;
                m_sPost = proxyVar.m_sPost;
                m_ixPerson = proxyVar.m_ixPerson;
                m_ixArea = proxyVar.m_ixArea;
                m_sUserAgent = proxyVar.m_sUserAgent;
                m_fAuthorized = proxyVar.m_fAuthorized;
                m_fModerator = proxyVar.m_fModerator;
                m_ixPersonDeletedBy = proxyVar.m_ixPersonDeletedBy;
                m_ixDiscussTopicLastView = proxyVar.m_ixDiscussTopicLastView;
                m_fTrained = proxyVar.m_fTrained;
                m_nSpamState = proxyVar.m_nSpamState;
                m_ixAreaSpam = proxyVar.m_ixAreaSpam;
                m_ixAreaNonSpam = proxyVar.m_ixAreaNonSpam;
                m_ixAreaUndecided = proxyVar.m_ixAreaUndecided;
                m_sRemoteIP = proxyVar.m_sRemoteIP;
				
				ReinitFields(proxy);
				
				fDirty = false;
				
				// Rights come from the fresh proxy, so a change to the group or author can widen
				// or narrow what this wrapper allows after any reload.
				fReadable = proxyVar.fReadable;
				fWritable = proxyVar.fWritable;		
			} //func
			
			private void InitFields()
			{
				// This wrapper gets its own CPluginJoin built from the record's. SetPluginField
				// therefore has to write to both objects to keep them in step.
				pluginJoin = new CPluginJoin(inner.pluginJoin);
				dictQueryFields = inner.dictQueryFields;
			} //func
			
			private void ReinitFields(CProxyReadOnlyBase proxyNew)
			{
				CDiscussTopic proxyVar = null; //INTELLISENSE
				proxyVar = (CDiscussTopic)proxyNew;
				// After a reload, the plugin join is the proxy's own object and not a new one
				// built from inner. Values set earlier through SetPluginField survive only if
				// inner kept them.
				pluginJoin = proxyVar.pluginJoin;
				dictQueryFields = proxyVar.dictQueryFields;
			} //func
			
			///<summary>
			/// Stores the changes in the database and reloads the fields. Returns True if it successfully committed.
			///</summary>
			public bool Commit()
			{
				// Commit needs write rights. It always reloads after inner.Commit, whether that
				// call returns true or false, and passes the same result on. A failed commit
				// therefore leaves the mirror showing whatever inner holds.
				bool fCommittedRet = false;
				bool fCommittedRetTemp = false;
				//CALLBACK-prolog
				if (!IgnorePermissions)
				{ 
					AssertWritable();
				} //end if
				// The dirty flag is set here even though ReloadFields runs right after and clears
				// it.
				fDirty = true;
				fCommittedRetTemp = inner.Commit();
				ReloadFields();
				fCommittedRet = fCommittedRetTemp;
				return fCommittedRet;
			} //func
			
			///<summary>
			/// Marks topic as spam
			///</summary>
			public bool MarkSpam()
			{
				// Only discussion-group admins may call this. It does not reload. It only marks
				// the wrapper dirty, so the spam state and spam areas are refreshed on the next
				// getter.
				bool fOkRet = false;
				bool fOkTemp = false;
				//CALLBACK-prolog
				if (!IgnorePermissions)
				{ 
					AssertDiscussAdmin();
				} //end if
				fDirty = true;
				fOkTemp = inner.MarkSpam();
				fOkRet = fOkTemp;
				return fOkRet;
			} //func
			
			///<summary>
			/// Marks topic as not spam
			///</summary>
			public bool MarkNonSpam()
			{
				// This has the same rules as MarkSpam: admin only, with no immediate reload, and
				// fields are refreshed on the next read.
				bool fOkRet = false;
				bool fOkTemp = false;
				//CALLBACK-prolog
				if (!IgnorePermissions)
				{ 
					AssertDiscussAdmin();
				} //end if
				fDirty = true;
				fOkTemp = inner.MarkNonSpam();
				fOkRet = fOkTemp;
				return fOkRet;
			} //func
			
			///<summary>
			/// Is this topic readable by the given person?
			///</summary>
			public bool IsReadableByPerson(int ixPerson)
			{
				// The caller must be allowed to see the given person (AssertCanSee), not to read
				// this topic. The answer comes from inner.
				bool fOkRet = false;
				bool fOkTemp = false;
				//CALLBACK-prolog
				if (!IgnorePermissions)
				{ 
					AssertCanSee(ixPerson);
				} //end if
				// This only marks the wrapper dirty, so the next getter reloads even though
				// nothing was written.
				fDirty = true;
				fOkTemp = inner.IsReadableByPerson(ixPerson);
				fOkRet = fOkTemp;
				return fOkRet;
			} //func
			
			///<summary>
			/// Is this topic writable by the given person?
			///</summary>
			public bool IsWritableByPerson(int ixPerson)
			{
				bool fOkRet = false;
				bool fOkTemp = false;
				//CALLBACK-prolog
				if (!IgnorePermissions)
				{ 
					AssertCanSee(ixPerson);
				} //end if
				fDirty = true;
				fOkTemp = inner.IsWritableByPerson(ixPerson);
				fOkRet = fOkTemp;
				return fOkRet;
			} //func
			
			///<summary>
			///  Retrieve a value from the Plugins join table
			///</summary>
			public object GetPluginField(string sPluginId, string sKey)
			{
				// This reads the wrapper's plugin join and does not reload, so it returns values
				// set through SetPluginField since the last reload.
				object stringRet = null; //INTELLISENSE
				//CALLBACK-prolog
				if (!IgnorePermissions)
				{ 
					AssertReadable();
				} //end if
				stringRet = pluginJoin.GetField(sPluginId, sKey);
				return stringRet;
			} //Sub
			
			///<summary>
			///  Store a value in the Plugins join table
			///</summary>
			public void SetPluginField(string sPluginId, string sKey, object vValue)
			{
				//CALLBACK-prolog
				if (!IgnorePermissions)
				{ 
					AssertWritable();
				} //end if
				// The value is written to both joins. The local one serves GetPluginField and the
				// inner one is what the record holds, so skipping either makes later reads
				// disagree.
				pluginJoin.SetField(sPluginId, sKey, vValue);
				inner.pluginJoin.SetField(sPluginId, sKey, vValue);
			} //Sub
			
			///<summary>
			///  Retrieve the original value from the Plugins join table
			///</summary>
			public object GetPluginFieldOrig(string sPluginId, string sKey)
			{
				// The original value comes from inner and not from the local join, so changes made
				// since loading do not show here.
				object objRet = null; //INTELLISENSE
				object objTemp = null; //INTELLISENSE
				//CALLBACK-prolog
				if (!IgnorePermissions)
				{ 
					AssertReadable();
				} //end if
				fDirty = true;
				objTemp = inner.GetPluginFieldOrig(sPluginId, sKey);
				objRet = objTemp;
				return objRet;
			} //Sub
			
			///<summary>
			///   Get all rows from the plugin join.
			///</summary>
			public CStrStrObjTuple[] GetAllPluginFields()
			{
				// These rows come from inner.GetAllPluginFields and not from the local join.
				CStrStrObjTuple[] tuplesRet = null; //INTELLISENSE
				CStrStrObjTuple[] tuplesTemp = null; //INTELLISENSE
				//CALLBACK-prolog
				if (!IgnorePermissions)
				{ 
					AssertReadable();
				} //end if
				fDirty = true;
				tuplesTemp = inner.GetAllPluginFields();
				tuplesRet = tuplesTemp;
				return tuplesRet;
			} //func
			
			/// <summary>
			/// Plugins may call this only when permissions are ignored, because
			/// AssertIgnorePermissions is checked otherwise. The name is lower-cased first, so
			/// lookups ignore case, for example "sTitle" finds the key "stitle".
			/// </summary>
			public object QueryField(string sFieldName)
			{
				object objRet = null; //INTELLISENSE
				//CALLBACK-prolog
				if (!IgnorePermissions)
				{ 
					AssertIgnorePermissions();
				} //end if
				objRet = dictQueryFields[Strings.LCase(sFieldName)];
				return objRet;
			} //func
		} //class
		
		/// <summary>
		/// The wrapper mirrors one logged time interval and follows the same dirty, reload and
		/// rights rules as CDiscussTopic.
		/// </summary>
		[Serializable()]
		///<summary>
		/// Holds one interval of log time.
		///</summary>
		[Wasabi.Runtime.CodeGeneratorAttribute("proxy", "TimeInterval")]
		public class CTimeInterval : CProxyBase 
		{ 
		
			internal ObdaLor.DrataRa.CTimeInterval inner;
			private int m_ixPerson;
			private int m_ixInterval;
			private int m_ixBug;
			private System.DateTime m_dtStart;
			private System.DateTime m_dtEnd;
			private CPluginJoin pluginJoin;
			private WasabiDictionary<object> dictQueryFields;
			
			/// <summary>
			/// The caller supplies the rights. They are replaced by the proxy's rights on the first
			/// reload.
			/// </summary>
			internal CTimeInterval(ObdaLor.DrataRa.CTimeInterval timeinterval, bool fReadable, bool fWritable, [System.Runtime.InteropServices.Optional] ObdaLor.DrataRa.CPerson personUser) 
				: base(fReadable, fWritable, personUser)
			{
                inner = timeinterval;
                m_ixPerson = timeinterval.ixPerson;
                m_ixInterval = timeinterval.ixInterval;
                m_ixBug = timeinterval.ixBug;
                m_dtStart = timeinterval.dtStart;
                m_dtEnd = timeinterval.dtEnd;
				
				InitFields();
			} //Constructor
			
			/// <summary>
			/// An interval still open has dtEnd equal to Information.vbInvalidDate, and then this
			/// returns false. It reads through the dtEnd getter, which checks read rights again and
			/// reloads if the wrapper is dirty.
			/// </summary>
			public bool Ends
			{
				get
				{
					bool fRet = false;
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					fRet = (dtEnd != Information.vbInvalidDate);
					return fRet;
				} //get
			} //prop Property
			
			public int ixPerson
			{
				get
				{
					int ixPersonRet = 0;
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					ixPersonRet = m_ixPerson;
					return ixPersonRet;
				} //get
				// Changing the owner reloads at once, so the rights copied from the new proxy
				// apply before the next call.
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.ixPerson = value;
                    m_ixPerson = value;
					ReloadFields();
				} //set
			} //prop Property
			
			/// <summary>
			/// The interval id is returned without a read check and has no setter.
			/// </summary>
			public int ixInterval
			{
				get
				{
					int ixIntervalRet = 0;
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					ixIntervalRet = m_ixInterval;
					return ixIntervalRet;
				} //get
			} //prop Property
			
			public int ixBug
			{
				get
				{
					int ixBugRet = 0;
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					ixBugRet = m_ixBug;
					return ixBugRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.ixBug = value;
                    m_ixBug = value;
				} //set
			} //prop Property
			
			public System.DateTime dtStart
			{
				get
				{
					System.DateTime dtStartRet = default(System.DateTime);
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					dtStartRet = m_dtStart;
					return dtStartRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.dtStart = value;
                    m_dtStart = value;
				} //set
			} //prop Property
			
			public System.DateTime dtEnd
			{
				get
				{
					System.DateTime dtEndRet = default(System.DateTime);
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					dtEndRet = m_dtEnd;
					return dtEndRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.dtEnd = value;
                    m_dtEnd = value;
				} //set
			} //prop Property
			
			/// <summary>
			/// This reads inner directly, because the wrapper keeps no mirror of it. After Delete
			/// or Undelete it reflects the record at once.
			/// </summary>
			public bool fDeleted
			{
				get
				{
					bool fDeletedRet = false;
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					fDeletedRet = inner.fDeleted;
					return fDeletedRet;
				} //get
			} //prop Property
			
			/// <summary>
			/// This also reads inner directly, with no mirror field.
			/// </summary>
			public bool fLoaded
			{
				get
				{
					bool fLoadedRet = false;
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					fLoadedRet = inner.fLoaded;
					return fLoadedRet;
				} //get
			} //prop Property
			
			///<summary>
			/// This function is called when certain fields are dirty, and it updates all the fields to be accurate.
			///</summary>
			protected override void ReloadFields()
			{
				ReloadFieldsFrom(inner.GetProxy());
                fDirty = false;					
			} //func
			
			/// <summary>
			/// The proxy must be a CTimeInterval, or the cast throws. Rights are copied last from
			/// the same proxy.
			/// </summary>
			protected override void ReloadFieldsFrom(CProxyReadOnlyBase proxy)
			{
				CTimeInterval proxyVar = null; //INTELLISENSE
				proxyVar = (CTimeInterval)proxy;
                m_ixPerson = proxyVar.m_ixPerson;
                m_ixInterval = proxyVar.m_ixInterval;
                m_ixBug = proxyVar.m_ixBug;
                m_dtStart = proxyVar.m_dtStart;
                m_dtEnd = proxyVar.m_dtEnd;
				
				ReinitFields(proxy);
				
				fDirty = false;
				
				fReadable = proxyVar.fReadable;
				fWritable = proxyVar.fWritable;		
			} //func
			
			private void InitFields()
			{
				// The separate plugin join means SetPluginField must write to both this object and
				// inner.pluginJoin.
				pluginJoin = new CPluginJoin(inner.pluginJoin);
				dictQueryFields = inner.dictQueryFields;
			} //func
			
			private void ReinitFields(CProxyReadOnlyBase proxyNew)
			{
				CTimeInterval proxyVar = null; //INTELLISENSE
				proxyVar = (CTimeInterval)proxyNew;
				pluginJoin = proxyVar.pluginJoin;
				dictQueryFields = proxyVar.dictQueryFields;
			} //func
			
			///<summary>
			/// Is this time interval readable by the given person?
			///</summary>
			public bool IsReadableByPerson(int ixPerson)
			{
				// The caller must be able to see the given person. The answer itself comes from
				// inner.
				bool fReadableRet = false;
				bool fReadableRetTemp = false;
				//CALLBACK-prolog
				if (!IgnorePermissions)
				{ 
					AssertCanSee(ixPerson);
				} //end if
				fDirty = true;
				fReadableRetTemp = inner.IsReadableByPerson(ixPerson);
				fReadableRet = fReadableRetTemp;
				return fReadableRet;
			} //func
			
			///<summary>
			/// Is this time interval writable by the given person?
			///</summary>
			public bool IsWritableByPerson(int ixPerson)
			{
				bool fWritableRet = false;
				bool fWritableRetTemp = false;
				//CALLBACK-prolog
				if (!IgnorePermissions)
				{ 
					AssertCanSee(ixPerson);
				} //end if
				fDirty = true;
				fWritableRetTemp = inner.IsWritableByPerson(ixPerson);
				fWritableRet = fWritableRetTemp;
				return fWritableRet;
			} //func
			
			///<summary>
			/// Saves the changes to the database and reloads the fields.
			///</summary>
			public bool Commit()
			{
				// This reloads after every commit, whether it succeeds or fails, and returns
				// inner's result.
				bool fCommittedRet = false;
				bool fCommittedRetTemp = false;
				//CALLBACK-prolog
				if (!IgnorePermissions)
				{ 
					AssertWritable();
				} //end if
				fDirty = true;
				fCommittedRetTemp = inner.Commit();
				ReloadFields();
				fCommittedRet = fCommittedRetTemp;
				return fCommittedRet;
			} //func
			
			///<summary>
			/// Marks this interval as deleted.
			///</summary>
			public bool Delete()
			{
				// Delete needs write rights. It does not reload; fDeleted reads inner and so shows
				// the change at once, while the other fields refresh on the next getter.
				bool fOkRet = false;
				bool fOkRetTemp = false;
				//CALLBACK-prolog
				if (!IgnorePermissions)
				{ 
					AssertWritable();
				} //end if
				fDirty = true;
				fOkRetTemp = inner.Delete();
				fOkRet = fOkRetTemp;
				return fOkRet;
			} //func
			
			///<summary>
			/// Undeletes this interval.
			///</summary>
			public bool Undelete()
			{
				// This follows the same rules as Delete.
				bool fOkRet = false;
				bool fOkRetTemp = false;
				//CALLBACK-prolog
				if (!IgnorePermissions)
				{ 
					AssertWritable();
				} //end if
				fDirty = true;
				fOkRetTemp = inner.Undelete();
				fOkRet = fOkRetTemp;
				return fOkRet;
			} //func
			
			/// <summary>
			/// Outside IgnorePermissions mode this throws through AssertIgnorePermissions. Keys are
			/// matched in lower case.
			/// </summary>
			public object QueryField(string sFieldName)
			{
				object objRet = null; //INTELLISENSE
				//CALLBACK-prolog
				if (!IgnorePermissions)
				{ 
					AssertIgnorePermissions();
				} //end if
				objRet = dictQueryFields[Strings.LCase(sFieldName)];
				return objRet;
			} //func
			
			///<summary>
			///  Retrieve a value from the Plugins join table
			///</summary>
			public object GetPluginField(string sPluginId, string sKey)
			{
				object stringRet = null; //INTELLISENSE
				//CALLBACK-prolog
				if (!IgnorePermissions)
				{ 
					AssertReadable();
				} //end if
				stringRet = pluginJoin.GetField(sPluginId, sKey);
				return stringRet;
			} //Sub
			
			///<summary>
			///  Store a value in the Plugins join table
			///</summary>
			public void SetPluginField(string sPluginId, string sKey, object vValue)
			{
				//CALLBACK-prolog
				if (!IgnorePermissions)
				{ 
					AssertWritable();
				} //end if
				// The value is written to both joins so that GetPluginField, which reads the local
				// one, and the stored record stay in agreement.
				pluginJoin.SetField(sPluginId, sKey, vValue);
				inner.pluginJoin.SetField(sPluginId, sKey, vValue);
			} //Sub
			
			///<summary>
			///  Retrieve the original value from the Plugins join table
			///</summary>
			public object GetPluginFieldOrig(string sPluginId, string sKey)
			{
				// This returns the value as inner loaded it, not the value after local edits.
				object objRet = null; //INTELLISENSE
				object objTemp = null; //INTELLISENSE
				//CALLBACK-prolog
				if (!IgnorePermissions)
				{ 
					AssertReadable();
				} //end if
				fDirty = true;
				objTemp = inner.GetPluginFieldOrig(sPluginId, sKey);
				objRet = objTemp;
				return objRet;
			} //Sub
			
			///<summary>
			///   Get all rows from the plugin join.
			///</summary>
			public CStrStrObjTuple[] GetAllPluginFields()
			{
				CStrStrObjTuple[] tuplesRet = null; //INTELLISENSE
				CStrStrObjTuple[] tuplesTemp = null; //INTELLISENSE
				//CALLBACK-prolog
				if (!IgnorePermissions)
				{ 
					AssertReadable();
				} //end if
				fDirty = true;
				tuplesTemp = inner.GetAllPluginFields();
				tuplesRet = tuplesTemp;
				return tuplesRet;
			} //func
		} //class
		
		/// <summary>
		/// The wrapper mirrors one source repository. It has no plugin join, so it exposes no
		/// plugin-field methods, only query fields.
		/// </summary>
		[Serializable()]
		///<summary>
		/// Holds one repository
		///</summary>
		[Wasabi.Runtime.CodeGeneratorAttribute("proxy", "Repository")]
		public class CRepository : CProxyBase 
		{ 
		
			internal ObdaLor.DrataRa.CRepository inner;
			private int m_ixRepository;
			private string m_sName;
			private string m_sDiffURL;
			private string m_sLogURL;
			private string m_sRepo;
			private WasabiDictionary<object> dictQueryFields;
			
			internal CRepository(ObdaLor.DrataRa.CRepository repository, bool fReadable, bool fWritable, [System.Runtime.InteropServices.Optional] ObdaLor.DrataRa.CPerson personUser) 
				: base(fReadable, fWritable, personUser)
			{
                inner = repository;
                m_ixRepository = repository.ixRepository;
                m_sName = repository.sName;
                m_sDiffURL = repository.sDiffURL;
                m_sLogURL = repository.sLogURL;
                m_sRepo = repository.sRepo;
				
				InitFields();
			} //Constructor
			
			/// <summary>
			/// Type has no mirror field. Both get and set go straight to inner, so a value set here
			/// is visible at once without a reload.
			/// </summary>
			public RepositoryType Type
			{
				get
				{
					// This default is always replaced by inner.Type.
					RepositoryType nTypeRet = RepositoryType.Unknown;
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					nTypeRet = inner.Type;
					return nTypeRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.Type = value;
				} //set
			} //prop Property
			
			/// <summary>
			/// The repository id is returned without a read check and has no setter.
			/// </summary>
			public int ixRepository
			{
				get
				{
					int ixRepositoryRet = 0;
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					ixRepositoryRet = m_ixRepository;
					return ixRepositoryRet;
				} //get
			} //prop Property
			
			public string sName
			{
				get
				{
					string sNameRet = null; //INTELLISENSE
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					sNameRet = m_sName;
					return sNameRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.sName = value;
                    m_sName = value;
				} //set
			} //prop Property
			
			public string sDiffURL
			{
				get
				{
					string sDiffURLRet = null; //INTELLISENSE
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					sDiffURLRet = m_sDiffURL;
					return sDiffURLRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.sDiffURL = value;
                    m_sDiffURL = value;
				} //set
			} //prop Property
			
			public string sLogURL
			{
				get
				{
					string sLogURLRet = null; //INTELLISENSE
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					sLogURLRet = m_sLogURL;
					return sLogURLRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.sLogURL = value;
                    m_sLogURL = value;
				} //set
			} //prop Property
			
			public string sRepo
			{
				get
				{
					string sRepoRet = null; //INTELLISENSE
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					sRepoRet = m_sRepo;
					return sRepoRet;
				} //get
				set
				{
					//CALLBACK-prolog
					if (!IgnorePermissions)
					{ 
						AssertWritable();
					} //end if
					fDirty = true;
					inner.sRepo = value;
                    m_sRepo = value;
				} //set
			} //prop Property
			
			public bool fDeleted
			{
				get
				{
					bool fDeletedRet = false;
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					fDeletedRet = inner.fDeleted;
					return fDeletedRet;
				} //get
			} //prop Property
			
			public bool fLoaded
			{
				get
				{
					bool fLoadedRet = false;
					//CALLBACK-epilog
					if (!IgnorePermissions)
					{ 
						AssertReadable();
					} //end if
					if (fDirty)
					{ 
						ReloadFields();
					} //end if
					fLoadedRet = inner.fLoaded;
					return fLoadedRet;
				} //get
			} //prop Property
			
			///<summary>
			/// This function is called when certain fields are dirty, and it updates all the fields to be accurate.
			///</summary>
			protected override void ReloadFields()
			{
				ReloadFieldsFrom(inner.GetProxy());
                fDirty = false;					
			} //func
			
			/// <summary>
			/// The proxy must be a CRepository, or the cast throws. Rights are refreshed from it as
			/// in the other wrappers.
			/// </summary>
			protected override void ReloadFieldsFrom(CProxyReadOnlyBase proxy)
			{
				CRepository proxyVar = null; //INTELLISENSE
				proxyVar = (CRepository)proxy;
                m_ixRepository = proxyVar.m_ixRepository;
                m_sName = proxyVar.m_sName;
                m_sDiffURL = proxyVar.m_sDiffURL;
                m_sLogURL = proxyVar.m_sLogURL;
                m_sRepo = proxyVar.m_sRepo;
				
				ReinitFields(proxy);
				
				fDirty = false;
				
				fReadable = proxyVar.fReadable;
				fWritable = proxyVar.fWritable;		
			} //func
			
			private void InitFields()
			{
				// Only query fields are taken from the record, because a repository carries no
				// plugin join here.
				dictQueryFields = inner.dictQueryFields;
			} //func
			
			private void ReinitFields(CProxyReadOnlyBase proxyNew)
			{
				CRepository proxyVar = null; //INTELLISENSE
				proxyVar = (CRepository)proxyNew;
				dictQueryFields = proxyVar.dictQueryFields;
			} //func
			
			/// <summary>
			/// Commit needs write rights. It always reloads after inner.Commit and returns its
			/// result.
			/// </summary>
			public bool Commit()
			{
				bool fOkRet = false;
				bool fOkRetTemp = false;
				//CALLBACK-prolog
				if (!IgnorePermissions)
				{ 
					AssertWritable();
				} //end if
				fDirty = true;
				fOkRetTemp = inner.Commit();
				ReloadFields();
				fOkRet = fOkRetTemp;
				return fOkRet;
			} //func
			
			/// <summary>
			/// This does not reload. fDeleted reads inner and shows the change at once, while the
			/// other fields refresh on the next getter because the wrapper is dirty.
			/// </summary>
			public bool Delete()
			{
				bool fOkRet = false;
				bool fOkRetTemp = false;
				//CALLBACK-prolog
				if (!IgnorePermissions)
				{ 
					AssertWritable();
				} //end if
				fDirty = true;
				fOkRetTemp = inner.Delete();
				fOkRet = fOkRetTemp;
				return fOkRet;
			} //func
			
			public bool Undelete()
			{
				bool fOkRet = false;
				bool fOkRetTemp = false;
				//CALLBACK-prolog
				if (!IgnorePermissions)
				{ 
					AssertWritable();
				} //end if
				fDirty = true;
				fOkRetTemp = inner.Undelete();
				fOkRet = fOkRetTemp;
				return fOkRet;
			} //func
			
			/// <summary>
			/// This is usable only when permissions are ignored. The field name is lower-cased
			/// before lookup.
			/// </summary>
			public object QueryField(string sFieldName)
			{
				object objRet = null; //INTELLISENSE
				//CALLBACK-prolog
				if (!IgnorePermissions)
				{ 
					AssertIgnorePermissions();
				} //end if
				objRet = dictQueryFields[Strings.LCase(sFieldName)];
				return objRet;
			} //func
		} //class
	} //namespace
} //namespace
