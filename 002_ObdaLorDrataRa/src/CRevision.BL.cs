/*
 * Reads, writes and evaluates rows of the Revision table, where each row is one saved version of a
 * wiki page or a template. Save compares an IDiffable against its stored state with CDiffEngine,
 * refuses to save when nothing changed, computes a change strength against the previous revision,
 * assigns the next revision number and the editor, and then Commit writes the row. A row whose
 * fDiff is set holds diff text instead of a full body; TransferStateTo rebuilds the full body, and
 * ListFromClosestFullTo lists rows from the nearest full row upward. The list methods store an
 * open recordset in rsList, and MoveNext loads each row into this same instance and closes the
 * recordset at the end. Load also copies every returned column into dictQueryFields, so the joined
 * WikiPage.ixWiki is available to IsReadableByPerson.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
    
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.UI;
using ObdaLor.DrataRa.Plugins;
using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa
{
	using DateTime = System.DateTime;
	/// <summary>
	/// Holds one Revision row at a time. After a list method has opened rsList, the same instance
	/// also works as a cursor over the results.
	/// </summary>
	[CodeGenerator("ActiveRecord", "Revision")]
	internal class CRevision : CMarshalByRefObject
	{
		/// <summary>
		/// Diff engine created once per instance and shared by Save, Strength and
		/// CalculateStrength.
		/// </summary>
		private CDiffEngine oDiffEng;

		//	Autoindices
		[ProxyReadOnly, ProxyRequireNone, ConvertToProperty] private int m_ixRevision;
	
		//	Base fields
		[ConvertToProperty] private int m_ixWikiPage;
		[ConvertToProperty] private int m_ixTemplate;
		[ConvertToProperty] private int m_ixPerson;
		[ConvertToProperty] private String m_sRemoteIP;
		[ConvertToProperty] private int m_nRevision;
		[ConvertToProperty] private String m_sTitle;
		[ConvertToProperty] private String m_sBody;
		[ConvertToProperty] private String m_sComment;
		[ConvertToProperty] private Boolean m_fDiff;
		[ConvertToProperty] private DateTime m_dt;
		[ConvertToProperty] private Double m_dblStrength;
		[ConvertToProperty] private int m_ixTagEventLatest;
	
		//	State member vars
		[ @NonSerialized, XmlNonSerialized]
		private bool m_fLoaded = false;
		
		//	List-related private, state member vars
		[ System.NonSerialized, XmlNonSerialized]
		private RecordSet rsList;
		/// <summary>
		/// InternalList sets this to true so that the first MoveNext loads the row already under
		/// the cursor instead of skipping past it.
		/// </summary>
		[ System.NonSerialized, XmlNonSerialized]
		private bool bBeforeFirstItem;
	
		// Any query inherited from CRevision
		[ ConvertToProperty, @NonSerialized, XmlNonSerialized]
		private WasabiDictionary<Object> m_dictQueryFields;

		//
		//	CRevision
		//
		internal CRevision()
		{
			// -1 marks a record that is not yet in the database. Commit inserts a new row when it
			// sees -1 and throws for any other value below 1.
			this.m_ixRevision = -1;

			//	Base fields
			this.m_ixWikiPage = 0;
		    this.m_ixTemplate = 0;
		    this.m_ixPerson = 0;
		    this.m_sRemoteIP = "0.0.0.0";
		    this.m_nRevision = 0;
		    // this.m_sTitle is NULLABLE and no default is known
	        // this.m_sBody is NULLABLE and no default is known
	        // this.m_sComment is NULLABLE and no default is known
		    this.m_fDiff = false;
		    this.m_dt = new DateTime(630823068000000000L, DateTimeKind.Local); // start with an invalid date
		    // A negative strength means it has not been computed: Strength() recalculates it and
		    // StrengthIcon shows nothing. Load replaces a null column with 0, not -1.
		    this.m_dblStrength = Conversion.CDbl(-1);
		    this.m_ixTagEventLatest = -1;

			//	State member vars
			this.m_fLoaded = false;

			//	List-related private, state member vars
			this.rsList = null;
			this.bBeforeFirstItem = true;
	
			//	Query-related state member vars
			this.m_dictQueryFields = new WasabiDictionary<Object>();

			this.oDiffEng = new CDiffEngine();
		}

#region Properties

        /// <summary>
        /// Returns the index of the wiki page or template which this revision is a member of.
        /// </summary>
        public int ParentIndex
        {
            get
            {
                // The wiki page key wins when both keys are positive. For example, ixWikiPage 0
                // and ixTemplate 7 gives 7, and both keys at or below zero gives -1. SetIndices
                // stores -1 in the unused key.
                int ix = 0;

                if (Conversion.CLng(this.ixWikiPage) > 0)
                {
                    ix = this.ixWikiPage;
                }
                else if (Conversion.CLng(this.ixTemplate) > 0)
                {
                    ix = this.ixTemplate;
                }
                else
                {
                    ix = -1;
                }

                return ix;
            }
        }


		internal String Editor
		{
			// Positive ixPerson means a signed-in editor; community users get GetPersonName and
			// everyone else gets GetPerson. Anonymous edits fall back to the stored IP text.
			get
			{
				String sEditor = null;
				if(Conversion.CLng(this.ixPerson) > 0) {
					if(__Global.__Current.IsCommunityUser()) {
						sEditor = __Global.__Current.GetPersonName(this.ixPerson); //not safe to show dbo.Person.sPerson
					}else {
						sEditor = __Global.__Current.GetPerson(this.ixPerson); 
					}
				}else {
					sEditor = this.sRemoteIP;
				}
				return sEditor;
			}
		}


		internal String PrettyEditor
		{
			get
			{
				// Starts empty. If no name is found and an IP was recorded, the IP is swapped into
				// the FB_IP_ADDRESS_USER text. If neither exists, the result stays "".
				String sEditor = null;


				sEditor = "";
				if(Conversion.CLng(this.ixPerson) > 0) {
					sEditor = __Global.__Current.GetPersonName(this.ixPerson); //not safe to show dbo.Person.sPerson
				}

				if((sEditor == "") && (Strings.Len(this.sRemoteIP) > 0)) {
					sEditor = __Global.__Current.Swap1(__Global.__Current.FB_IP_ADDRESS_USER, this.sRemoteIP);
				}

				return sEditor;
			}
		}

		public int ixRevision
		{
			get{return this.m_ixRevision;}
			set{this.m_ixRevision = value;}
		}

		public int ixWikiPage
		{
			get{return this.m_ixWikiPage;}
			set{this.m_ixWikiPage = value;}
		}

		public int ixTemplate
		{
			get{return this.m_ixTemplate;}
			set{this.m_ixTemplate = value;}
		}

		public int ixPerson
		{
			get{return this.m_ixPerson;}
			set{this.m_ixPerson = value;}
		}

		public String sRemoteIP
		{
			get{return this.m_sRemoteIP;}
			set{this.m_sRemoteIP = value;}
		}

		public int nRevision
		{
			get{return this.m_nRevision;}
			set{this.m_nRevision = value;}
		}

		public String sTitle
		{
			get{return this.m_sTitle;}
			set{this.m_sTitle = value;}
		}

		public String sBody
		{
			get{return this.m_sBody;}
			set{this.m_sBody = value;}
		}

		public String sComment
		{
			get{return this.m_sComment;}
			set{this.m_sComment = value;}
		}

		public Boolean fDiff
		{
			get{return this.m_fDiff;}
			set{this.m_fDiff = value;}
		}

		public DateTime dt
		{
			get{return this.m_dt;}
			set{this.m_dt = value;}
		}

		public Double dblStrength
		{
			get{return this.m_dblStrength;}
			set{this.m_dblStrength = value;}
		}

		public int ixTagEventLatest
		{
			get{return this.m_ixTagEventLatest;}
			set{this.m_ixTagEventLatest = value;}
		}

		public bool fLoaded
		{
			get{
				return this.m_fLoaded;
			}
			set{this.m_fLoaded = value;}
		}

		internal bool EOF
		{
			// Reports true when no list is open, so callers loop only over an opened recordset.
			get{
				bool b = false;
				b = true;
				if(this.rsList != null) {
					b = this.rsList.EOF;
				}
				return b;
			}
		}

		internal WasabiDictionary<Object> dictQueryFields
		{
			get{return this.m_dictQueryFields;}
			set{this.m_dictQueryFields = value;}
		}

#endregion

#region Business Methods


		/// <summary>
		/// Returns the Editor text unchanged; no link markup is added here.
		/// </summary>
		[ProxyRequireRead]
		public String EditorLink()
		{
			return this.Editor;
		}

        /// <summary>
        /// Fills in the CSelectQuery with the appropriate field names and join patterns
        /// </summary>
        /// <param name="oQuery">The CSelectQuery oQuery will be passed into this subroutine, where it will update the select query passed in with the desired select fields as specified by this object class.</param>
        internal void FillQuery(CSelectQuery oQuery)
        {
            // This call throws unless the query's base table is Revision. The LEFT join keeps
            // template revisions, whose ixWikiPage matches no WikiPage row; their ixWiki comes
            // back null.
            this.ActiveRecord_FillQuery(oQuery);

            // joins on the wiki page, to get ixWiki can help to know the permissions for the user, which
            // will be needed in order to limit: can this user see a particular revision.
            oQuery.AddLeftJoin("WikiPage",
                "WikiPage.ixWikiPage = Revision.ixWikiPage",
                null);

            oQuery.AddSelect("WikiPage.ixWiki as ixWiki");
        }

		[ProxyRequireRead]
		public String ChangeLink(bool fWikiPage)
		{
			// Null title and content fall back to FB_WHAT_CHANGED, and a null attribute to "".
			return ChangeLink(fWikiPage, null, null, null);
		}

		internal String ChangeLink(bool fWikiPage, String sTitle,
			[Optional] String sContent,
			[Optional] String sAttribute)
		{
			String sUrl = null;
			String sReturnValue = null;


			if(sAttribute == null){sAttribute = "";}
			if(sTitle == null){sTitle = __Global.__Current.FB_WHAT_CHANGED;}
			if(sContent == null){sContent = __Global.__Current.FB_WHAT_CHANGED;}
			// The link points at the diff page of the parent and passes this revision's number as
			// nRevision1. The "&amp;" is already escaped because the URL goes into an href
			// attribute.
			sUrl = __Global.__Current.sIif(fWikiPage,
				"default.asp?pg=pgWikiDiff&amp;ixWikiPage=" + this.ixWikiPage + "&amp;nRevision1=" + this.nRevision,
				"default.asp?pg=pgTemplateDiff&amp;ixTemplate=" + this.ixTemplate + "&amp;nRevision1=" + this.nRevision);
			// sAttribute is appended right after the closing quote of title, so a non-empty value
			// must begin with a space.
			sReturnValue = "<nobr><a " + __Global.__Current.NoFollow() + " href=\"" + sUrl + 
				"\" title=\"" + sTitle + "\"" + sAttribute + ">" + sContent + "</a></nobr>";
			return sReturnValue;
		}

		internal bool LoadLatest(int ix, bool fWikiPage)
		{
			// GetLatestRevision gives -1 when no parent row matches. Load(int) treats -1 as a
			// request to read ixRevision from the incoming request.
			return Load(GetLatestRevision(ix, fWikiPage));
		}

		internal bool LoadByNRevision(int ix, int nRevisionInit,
			[Optional] Boolean? fWikiPage)
		{
			string sKey = null;
			CCmd oCmd = null;
			RecordSet rs = null;
			bool b = false;


			// A missing flag means wiki page.
			if(fWikiPage == null){fWikiPage = true;}
			b = false;
			if(!Information.IsNumeric(ix)){ return b; }
			if(!Information.IsNumeric(nRevisionInit)){ return b; }
			sKey = Convert.ToBoolean(fWikiPage) ? "ixWikiPage" : "ixTemplate";
			// Descending ixRevision makes Load take the newest row when several share an
			// nRevision; IsSyncSafe checks for such duplicates.
			oCmd = __Global.__Current.GetCmd("SELECT * FROM Revision WHERE " + sKey + " = ? AND nRevision = ? ORDER BY ixRevision DESC", "II");
			oCmd.SetParam(1, ix);
			oCmd.SetParam(2, nRevisionInit);
			rs = oCmd.Execute();
			b = this.Load(rs);
			// The recordset is closed right after loading the first row; this instance does not
			// keep it.
			__Global.__Current.CloseRS (ref rs);

			return b;
		}

		internal bool Save(IDiffable oDiffable, bool fWikiPage,
			String sCommentInit)
		{
			String sDiff = null;
			CRevision oRevisionLast = null;
			bool fNew = false;
			bool fReturnValue = false;


			fReturnValue = false;
			sDiff = "";
			// Fills sDiff with the diff against the stored current state. The returned flag is
			// used only in the unchanged check below.
			this.fDiff = this.oDiffEng.DiffAgainstCurrent(oDiffable, fWikiPage, ref sDiff);

			// check to see if something has changed.
			oRevisionLast = new CRevision();
			// fNew is true when the revision that the diffable points to cannot be loaded, for
			// example on the first save.
			fNew = ! oRevisionLast.Load(oDiffable.ixRevision);
			// Treated as unchanged when a diff applies but its text is blank, and the item is a
			// template or no comment was given. It must then also have the same title and no tag
			// changes. UBound of an empty tag array is -1, so ">= 0" means at least one tag was
			// added or removed.
			if(this.fDiff && Strings.Len(Strings.Trim(sDiff)) == 0 && ((! fWikiPage) || Strings.Len(sCommentInit) == 0))
			{
				if(! fNew)
				{
					if(! ((oRevisionLast.sTitle != oDiffable.sPrimaryRaw)
						|| Information.UBound(oDiffable.rgsTagsAdded) >= 0
						|| Information.UBound(oDiffable.rgsTagsRemoved) >= 0))
					{
						// Sets the no-change message and returns false before anything is written.
						__Global.__Current.errNoChange = __Global.__Current.FB_UNCHANGED_REVISION;
						return fReturnValue;
					}
				}
			}
			
			this.sTitle = oDiffable.sPrimaryRaw;
			// Needs this.sTitle from the line above, because CalculateStrength counts a title
			// change as one changed line. A first revision gets strength 0.
			this.dblStrength = fNew ? 0 : this.CalculateStrength(fWikiPage, oRevisionLast, sDiff);
			// For example, a diffable at revision 4 gives 5, and -1 gives 1.
			this.nRevision = GetNextRevisionNumber(oDiffable.nRevision);

			// fill in properties
			this.sComment = sCommentInit;
			this.sTitle = oDiffable.sPrimaryRaw;

			SetIndices(oDiffable, fWikiPage);
			SetPersonIP(fWikiPage);

			this.dt = Dates.UTCNow();
			this.sBody = oDiffable.sBody;
			// The row is stored with the full body, so it is marked as a full revision and not a
			// diff.
			this.fDiff = false;

			// A fresh instance still has ixRevision -1, so Commit inserts a new row.
			fReturnValue = this.Commit();

			return fReturnValue;
		}

		private void SetIndices(IDiffable oDiffable, Boolean fWikiPage)
		{
			// The unused parent key is set to -1. ParentIndex and the ixTemplate test in
			// IsReadableByPerson rely on this.
			if (fWikiPage == true) {
				this.ixWikiPage = oDiffable.ixPrimary;
				this.ixTemplate = -1;
			} else {
				this.ixWikiPage = -1;
				this.ixTemplate = oDiffable.ixPrimary;
			}
			return;
		}

		private void SetPersonIP(Boolean fWikiPage)
		{
			this.ixPerson = __Global.__Current.GetPersonID();
			// Only wiki page edits by visitors who are not users record the remote address, with
			// ixPerson -1. Users and all template edits keep the person id, and template edits
			// leave sRemoteIP as it was.
			if (fWikiPage) {
				if( __Global.__Current.IsAnyUser() ) {
					this.sRemoteIP = "";
				} else {
					this.sRemoteIP = __Global.__Current.GetRemoteAddress();
					this.ixPerson = -1;
				}
			}
			return;
		}

		[ProxyRequireRead]
		public String StrengthIcon()
		{
			// Negative strength means not computed, so no icon is shown.
			return this.dblStrength >= 0 ? Icons.StrengthIcon(this.dblStrength) : "";
		}

		internal String StrengthDisplay()
		{
			String s = null;


			s = "";
			if(this.dblStrength >= 0)
			{
				s = StrengthIcon() + "&nbsp;";
			}

			return s;
		}

		internal Double Strength()
		{
			bool fWikiPage = false;
			CRevision oLastRevision = null;
			IDiffable oThis = null;
			string sDiff = null;
			IDiffable oLast = null;
			Double dbl = 0;


			// A stored non-negative value is returned as it is. Otherwise the value is computed
			// here but not saved.
			if(this.dblStrength >= 0)
			{
				dbl = this.dblStrength;
			}
			else
			{
				dbl = 0;
				fWikiPage = this.ixWikiPage > 0;
				oLastRevision = new CRevision();
				// Looks up the previous revision number of the same parent. When it is missing,
				// for example for revision 1, the strength is 0.
				if(! oLastRevision.LoadByNRevision(this.ParentIndex, this.nRevision - 1, fWikiPage))
				{
					return dbl;
				}

				oThis = __Global.__Current.NewIDiffable(fWikiPage);
				// oThis receives the previous revision's full state, with the body rebuilt when
				// that row is a diff.
				oLastRevision.TransferStateTo(oThis, fWikiPage);
				sDiff = this.sBody;
				// A diff row's sBody already holds diff text and is counted directly. Otherwise
				// this revision is moved into oLast and diffed against the previous one.
				if(! this.fDiff)
				{
					oLast = __Global.__Current.NewIDiffable(fWikiPage);
					this.TransferStateTo(oLast, fWikiPage);
					sDiff = this.oDiffEng.DiffAgainst(oThis, oLast, fWikiPage);
				}

				// Passes oThis, the previous revision's state, so its body sets the line count.
				dbl = this.CalculateStrength(fWikiPage, oLastRevision, sDiff, oThis);
			}

			return dbl;
		}

		private Double CalculateStrength(bool fWikiPage, CRevision oRevisionLast, String sDiff, [Optional] IDiffable oLast)
		{
			int cLines = 0;
			int cLinesChanged = 0;
			Double dbl = 0;


			// Without a supplied base, the previous revision is moved into a new IDiffable so its
			// body can be measured.
			if(oLast == null)
			{
				oLast = __Global.__Current.NewIDiffable(fWikiPage);
				oRevisionLast.TransferStateTo(oLast, fWikiPage);
			}

			// The line count is the previous body's lines plus one for the title. For example, a
			// 9-line body gives 10.
			cLines = Strings.Split(this.oDiffEng.BodyForDiff(oLast, fWikiPage), Strings.vbLf).Length + 1; // +1 for title line
			cLinesChanged = this.CountChanges(sDiff);
			if(oRevisionLast.sTitle != this.sTitle)
			{
				cLinesChanged++;
			}

			// For example, 3 changed body lines plus a changed title over 10 lines gives 0.4. The
			// value can exceed 1 when more lines are added than the previous body had.
			dbl = Conversion.CDbl(cLinesChanged) / Conversion.CDbl(cLines);
			return dbl;
		}

		/// <summary>
		/// Counts each run of consecutive "+" and "-" lines as the larger of its two counts, so a
		/// replaced line counts once. For example, "-a", "+b", "+c", " d" gives max(2, 1) = 2.
		/// </summary>
		private int CountChanges(String sDiff)
		{
			int cMaxCur = 0;
			int cMaxPrev = 0;
			String[] rgsText = new String[1];
			int ix = 0;
			int ixMax = 0;
			int ixInc = 0;
			String s = null;
			int cAdded = 0;


			cAdded = 0;
			cMaxCur = 0;
			cMaxPrev = 0;
			rgsText = Strings.Split(sDiff, Strings.vbLf);
			// Skips the first two lines of the diff text, which come before the changed lines.
			ix = Information.LBound(rgsText) + 2; // beginning of actual revisions
			ixMax = Information.UBound(rgsText);
			ixInc = 1;
			for(ix = ix; ix <= ixMax; ix += ixInc)
			{
				s = Strings.Left(rgsText[ix], 1);
				if(s == "+")
				{
					cMaxCur++;
				}
				else if (s == "-")
				{
					cMaxPrev++;
				}
				else
				{
					cAdded += Wasabi.Runtime.Math.Max(cMaxCur, cMaxPrev);
					cMaxPrev = 0;
					cMaxCur = 0;
				}
			}
			
			// Adds the last run, which ends without a closing context line.
			cAdded += Wasabi.Runtime.Math.Max(cMaxCur, cMaxPrev);
			return cAdded;
		}

		internal bool TransferStateTo(IDiffable oTarget, bool fWikiPage)
		{
			CDiffEngine oEng = null;
			String sBody = null;
			bool fReturnValue = false;


			// Revision number and id are set on the target before RestoreFullBody runs, since that
			// call works on the target.
			oTarget.nRevision = this.nRevision;
			oTarget.ixRevision = this.ixRevision;
			if(fWikiPage)
			{
				oTarget.ixPrimary = this.ixWikiPage;
			}
			else
			{
				oTarget.ixPrimary = this.ixTemplate;
			}

			oTarget.sPrimary = this.sTitle;
			// A diff row needs its full body rebuilt by the engine. If that fails the method
			// returns false and the target's fLoaded is left unchanged.
			if(this.fDiff)
			{
				oEng = new CDiffEngine();
				sBody = "";
				fReturnValue = oEng.RestoreFullBody(oTarget, fWikiPage, ref sBody);
				oTarget.sBody = sBody;
			}
			else
			{
				oTarget.sBody = this.sBody;
				fReturnValue = true;
			}


			if(fReturnValue) {oTarget.fLoaded = true;}
			return fReturnValue;

		}




		internal bool ListFromClosestFullTo(int ixSubject, int ixRevision, bool fWikiPage)
		{
			String sKey = null;
			CCmd oCmd = null;
			int ixClosestFullTo = 0;
			bool fReturnValue = false;


			fReturnValue = false;
			sKey = fWikiPage ? "ixWikiPage" : "ixTemplate";

			// Finds the newest full (fDiff = 0) row at or below the given ixRevision for this
			// parent.
			oCmd = __Global.__Current.GetCmd("SELECT Max(ixRevision) as ixFull FROM Revision WHERE " + sKey + " = ? AND ixRevision <= ? AND fDiff = 0", "II");
			oCmd.SetParam(1, ixSubject);
			oCmd.SetParam(2, ixRevision);
			ixClosestFullTo = oCmd.ExecuteScalarInt32(-1);
			// With no full row at or below ixRevision, no list is opened and false is returned.
			if(!(ixClosestFullTo > 0)){ return fReturnValue; }

			// Lists from that full row up to ixRevision in revision order, so diffs can be applied
			// one after another.
			oCmd = __Global.__Current.GetCmd("SELECT * FROM Revision WHERE " + sKey + " = ? AND ixRevision >= ? AND ixRevision <= ? ORDER BY nRevision", "III");
			oCmd.SetParam(1, ixSubject);
			oCmd.SetParam(2, ixClosestFullTo);
			oCmd.SetParam(3, ixRevision);
			fReturnValue = InternalList(oCmd.Execute());
			return fReturnValue;
		}


		internal bool ListRecent(int ixSubject, bool fWikiPage)
		{
			// Defaults to the five newest revisions.
			return ListRecent(ixSubject, fWikiPage, 5);
		}

		internal bool ListRecent(int ixSubject, bool fWikiPage, int cResult)
		{
			String sKey = null;
			String sSQL = null;
			CCmd oCmd = null;
			bool fReturnValue = false;


			sKey = __Global.__Current.sIif(fWikiPage, "ixWikiPage", "ixTemplate");
			sSQL = "SELECT * FROM Revision WHERE " + sKey + " = ? ORDER BY nRevision DESC";
			// InsertQueryLimits applies cResult to the SQL text. The rows come newest first.
			oCmd = __Global.__Current.GetCmd(__Global.__Current.InsertQueryLimits(sSQL, cResult), "I");
			oCmd.SetParam(1, ixSubject);
			fReturnValue = InternalList(oCmd.Execute());
			return fReturnValue;
		}

		internal int GetLatestRevision(int ix, bool fWikiPage)
		{
			String sKey = null;
			String sTable = null;
			CCmd oCmd = null;
			int n = 0;


			if(! Information.IsNumeric(ix))
			{
				n = -1;
			}

			sKey = fWikiPage ? "ixWikiPage" : "ixTemplate";
			sTable = fWikiPage ? "WikiPage" : "Template";

			// Reads the ixRevision column of the parent row in WikiPage or Template, not the
			// Revision table. The result is -1 when no row matches.
			oCmd = __Global.__Current.GetCmd("SELECT MAX(ixRevision) FROM " + sTable + " WHERE " + sKey + " = ?", "I");
			oCmd.SetParam(1, ix);
			n = oCmd.ExecuteScalarInt32(-1);

			return n;
		}

		internal bool IsSyncSafe()
		{
			CCmd oCmd = null;
			bool fSyncSafe = false;

			fSyncSafe = true;
			// A row not yet saved, or one without a parent key, counts as safe and is not checked.
			if(! (Conversion.CLng(this.ixRevision) > 0)){ return fSyncSafe; }
			if(! ((Conversion.CLng(this.ixWikiPage) >= 0) || (Conversion.CLng(this.ixTemplate) >= 0))){ return fSyncSafe; }

			//See if the Revision we pulled came from this instance, or from someone else (and thus if there is a Revision from us with the
			//same nRevision number, the values have been changing under our feet)
			oCmd = __Global.__Current.GetCmd(
				"SELECT COUNT(ixRevision) "+
				"  FROM Revision " +
				" WHERE nRevision = ? " +
				"   AND ixWikiPage = ? "+
				"   AND ixTemplate = ? "+
				"   AND ixRevision < ? ","IIII");
			oCmd.SetParam(1, this.nRevision);
			oCmd.SetParam(2, this.ixWikiPage);
			oCmd.SetParam(3, this.ixTemplate);
			oCmd.SetParam(4, this.ixRevision);
			// Any older row with the same nRevision and parent keys means this revision number was
			// taken twice, and this row is not the first.
			fSyncSafe = oCmd.ExecuteScalarInt32(0) == 0;

			return fSyncSafe;
		}

		internal void Delete()
		{
			CCmd oCmd = null;


			// Nothing is deleted for an unsaved record (-1) or a non-positive id.
			if(! (Conversion.CLng(this.ixRevision) > 0)){ return; }

			oCmd = __Global.__Current.GetCmd("DELETE FROM Revision WHERE ixRevision = ?", "I");
			oCmd.SetParam(1, this.ixRevision);
			oCmd.ExecuteNonQuery();
		}

		public bool IsReadable()
		{
			return IsReadableByPerson(__Global.__Current.GetPersonID());
		}

        /// <summary>
        /// This is pretty permissive; if you're a user, you can see all revisions.  
        /// 
        /// And admins can see everything they want.
        /// 
        /// And, of course, if you can view the wiki page
        /// or template, you'll be able to view its revisions.
        /// 
        /// </summary>
        [ProxyRequireCanSee("ixPerson")]
		public bool IsReadableByPerson(int ixPerson)
		{
			int ixWiki = 0;
			CPerson me = null;
			bool fReturnValue = false;
            
			// Admins can read every revision.
			if(__Global.__Current.IsAdmin(ixPerson))
			{
				fReturnValue = true;
			}
			else
			{
				// ixWiki comes from the joined WikiPage column captured by LoadQueryFields; a null
				// value becomes -1.
				ixWiki = Conversion.NullToNegativeOne(this.QueryField("ixWiki"));
				// A template revision has no wiki, so only normal users who are admin of some wiki
				// may read it.
				if(ixWiki == -1 && this.ixTemplate != -1)
				{
					if(! __Global.__Current.IsNormalUser(ixPerson))
					{
						fReturnValue = false;
					}
					else
					{
						// For the current person the already loaded GetMe object is used; for
						// anyone else the person is loaded.
						if(ixPerson == __Global.__Current.GetPersonID())
						{
							me = __Global.__Current.GetMe();
						}
						else
						{
							me = CPerson.GetPerson(ixPerson);
						}
						fReturnValue = me.IsAdminOfAny(ACLSection.Wiki);
					}
				}
				else
				{
					// Wiki page revisions follow the read permission of their wiki.
					fReturnValue = __Global.__Current.PersonHasPermission(
						ixPerson,
						ixWiki,
						ACLSection.Wiki,
						FBEntityFlags.ReadPerm);
				}
			}
		
			return fReturnValue;
		}

#endregion

#region ActiveRecord Helpers
        internal void ActiveRecord_FillQuery(CSelectQuery query)
        {
            // The aliases below match the column names that Load(RecordSet) reads, so any query
            // filled here can be loaded.
            if (query.BaseTable != "Revision")
            {
                throw new System.ArgumentException("Base table of query must be \"Revision\"");
            }

            query.AddSelect("Revision.ixRevision AS ixRevision");
            query.AddSelect("Revision.ixWikiPage AS ixWikiPage");
            query.AddSelect("Revision.ixTemplate AS ixTemplate");
            query.AddSelect("Revision.ixPerson AS ixPerson");
            query.AddSelect("Revision.sRemoteIP AS sRemoteIP");
            query.AddSelect("Revision.nRevision AS nRevision");
            query.AddSelect("Revision.sTitle AS sTitle");
            query.AddSelect("Revision.sBody AS sBody");
            query.AddSelect("Revision.sComment AS sComment");
            query.AddSelect("Revision.fDiff AS fDiff");
            query.AddSelect("Revision.dt AS dt");
            query.AddSelect("Revision.dblStrength AS dblStrength");
            query.AddSelect("Revision.ixTagEventLatest AS ixTagEventLatest");
        }

        internal CSelectQuery GetSelectQuery()
        {
            CSelectQuery query = null;
            CSelectQuery returnValue = null;

            query = new CSelectQuery("Revision");
            FillQuery(query);
            returnValue = query;

            return returnValue;
        }

        /// <summary>
        /// This function loads a CRevision by uniqueue ixRevision.
        /// </summary>
        /// <param name="ixRevision">The ixRevision to load</param>
        /// <returns>true if the load was succesful, false otherwise</returns>
        internal bool Load(int ixRevision)
        {
            Error oErr = new Error();
            int ix = 0;
            CSelectQuery query = null;
            CCmd cmd = null;
            RecordSet rs = null;
            bool bRecordSet = false;
            bool bReturnValue = false;


            try
            {
                bReturnValue = false;

                ix = ixRevision;
                // -1 means the id is read from the request's ixRevision value.
                if (ix == -1)
                {
                    ix = __Global.__Current.IntRequest("ixRevision");
                }

                // Do not open record set if the user doesn't provide a key.
                if (ix != -1 && Information.IsNumeric(ix))
                {
                    query = GetSelectQuery();
                    query.AddWhere("Revision.ixRevision = @REVISION_ixRevision");

                    query.SetParam("REVISION_ixRevision", ix, "I");

                    cmd = query.GetCommand();
                    rs = cmd.Execute();
                    bRecordSet = true;
                }
                // With no recordset, Load(rs) returns false and clears fLoaded.
                bReturnValue = Load(rs);
            }
            finally 
            {

                // Close the recordset no matter what; this way a transaction doesn't stay locked
                if (bRecordSet)
                {

                    // Closes only a recordset that this method opened.
                    __Global.__Current.CloseRS(ref rs);

                }

            }
            return bReturnValue;
        }
        /// <summary>
        /// This function loads a CRevision from an open RecordSet by using the
        /// RecordSet's current record.  The RecordSet MUST contain all the fields of
        /// the object in order to succesfully complete.
        /// </summary>
        /// <param name="rs">The recordset to load from</param>
        /// <returns>Returns true if the load was a success.  It will throw an exception
        /// if a required column isn't present in the recordset.</returns>
        internal bool Load(RecordSet rs)
        {
            bool bReturnValue = false;



            bReturnValue = false;
            if (rs != null) {
                if (!rs.EOF)
                {
                    // The only column read without a null fallback, since every row has an id.
                    this.ixRevision =                       Conversion.CLng(rs["ixRevision"].Value);
                    this.ixWikiPage =                       __Global.__Current.NullToZero(rs["ixWikiPage"]);
                    this.ixTemplate =                       __Global.__Current.NullToZero(rs["ixTemplate"]);
                    this.ixPerson =                         __Global.__Current.NullToZero(rs["ixPerson"]);
                    this.sRemoteIP =                        __Global.__Current.NullToBlank(rs["sRemoteIP"]);
                    this.nRevision =                        __Global.__Current.NullToZero(rs["nRevision"]);
                    this.sTitle =                           __Global.__Current.NullToBlank(rs["sTitle"]);
                    this.sBody =                            __Global.__Current.NullToBlank(rs["sBody"]);
                    this.sComment =                         __Global.__Current.NullToBlank(rs["sComment"]);
                    // Any non-zero stored value counts as a diff row.
                    this.fDiff =                            (0 != __Global.__Current.NullToZero(rs["fDiff"]));
                    this.dt =                               __Global.__Current.NullToInvalidDate(rs["dt"]);
                    this.dblStrength =                      __Global.__Current.NullToZeroDbl(rs["dblStrength"]);
                    this.ixTagEventLatest =                 __Global.__Current.NullToZero(rs["ixTagEventLatest"]);

                    // Keeps every column, including joined ones such as ixWiki, for QueryField.
                    LoadQueryFields(rs);


                    bReturnValue = true;
                    this.fLoaded = true;
                }else {
                    this.fLoaded = false;
                }

            }else {
                this.fLoaded = false;
            }

            return bReturnValue;
        }
        [ProxyForceReload, ProxyRequireWrite]
        public bool Commit() // Overloads must be public
        {
            return Commit(CacheClear.All);
        }
        /// <summary>
        /// This function commits the current contents of the CRevision
        /// foward to the database.  It will either update an existing row
        /// (if this.ixRevision is set to an existing row,) or insert a 
        /// new row.  
        /// 
        /// If this subroutine returns false, then the database state has not been changed.
        /// </summary>
        /// <returns>Returns true if the data was committed to the database</returns>
        internal bool Commit(CacheClear nCacheClearLevel) // Overloads must be internal
        {
            bool bReturnValue = false;
            CCmd oCmd = null;
            RecordSet rs = null;
            string qSQL = null;
            bool bIOwnTrans = false;


            // Valid ids are positive (update) or -1 (insert); for example, 0 or -5 throw.
            if((Conversion.CLng(this.ixRevision) < 1) && Conversion.CLng(this.ixRevision) != Conversion.CLng(-1)) {
                throw new ArgumentOutOfRangeException("ixRevision must either be a positive integer (to update an existing record) or -1 (to signal the insertion of a new record).");
            }
            bIOwnTrans = false;

            bReturnValue = false;
            oCmd = __Global.__Current.GetCmd("SELECT * FROM Revision WHERE ixRevision = ?", "I");
            oCmd.SetParam(1, this.ixRevision);
            // A keyset recordset allows the row to be updated or added in place.
            rs = oCmd.ExecuteKeyset();

            if(Conversion.CLng(this.ixRevision) == Conversion.CLng(-1)) {
                rs.AddNew();
                bReturnValue = true;
            }else {
                // An id with no row throws after closing the recordset.
                if(rs.EOF){
                    __Global.__Current.CloseRS (ref rs);
                    qSQL = String.Format("ixRevision={0} does not exist.", this.ixRevision);
                    throw new ArgumentOutOfRangeException(qSQL);
                }
            }


            rs["ixWikiPage"].Value =                    this.ixWikiPage;
            rs["ixTemplate"].Value =                    this.ixTemplate;
            rs["ixPerson"].Value =                      this.ixPerson;
            rs["sRemoteIP"].Value =                     this.sRemoteIP;
            rs["nRevision"].Value =                     this.nRevision;
            rs["sTitle"].Value =                        this.sTitle;
            rs["sBody"].Value =                         this.sBody;
            rs["sComment"].Value =                      this.sComment;
            // The flag is stored as 1 or 0.
            rs["fDiff"].Value =                         __Global.__Current.nIif(this.fDiff, 1, 0);
            rs["dt"].Value =                            this.dt;
            rs["dblStrength"].Value =                   (Double)this.dblStrength;
            rs["ixTagEventLatest"].Value =              this.ixTagEventLatest;

            __Global.__Current.UpdateRS(rs, nCacheClearLevel);

            if(bReturnValue){
                // After an insert the new key is read back, so a later Commit updates this row
                // instead of inserting again.
                this.ixRevision = __Global.__Current.GetJustInsertedIx(rs, "ixRevision");
            }
            __Global.__Current.CloseRS(ref rs);

            // Both insert and update return true; failures surface as exceptions.
            bReturnValue = true;
            return bReturnValue;
        }
        internal bool List(
            [Optional] string sConditions,
            [Optional] string sOrderBy)
		{
			bool bRet = false;

			if(sConditions == null){sConditions = "";}
			if(sOrderBy == null){sOrderBy = "";}

			// Note the order: ListNow takes the ORDER BY text first and the conditions second.
			bRet = this.ListNow (sOrderBy, sConditions, null, null);
			return bRet;
		}

		internal bool List(CSelectQuery query)
		{
			return InternalList (query.GetCommand().Execute());
		}

		internal bool ListNow(
			[Optional] string sOrderBy,
			[Optional] string sConditions,
			[Optional] CNamedQueryParam[] rgNamedParams,
			[Optional] int? cLimit)
		{
			CSelectQuery oQ = null;
			CNamedQueryParam p = null;
			bool bRet = false;

			
			if(null == sOrderBy){sOrderBy = "";}
			if(null == sConditions){sConditions = "";}
			if(null == rgNamedParams){rgNamedParams = null;}
			// A null limit becomes -1, and any limit of zero or less means no limit.
			if(null == cLimit){cLimit = -1;}
			bRet = false;

			oQ = this.GetSelectQuery();

			if (cLimit > 0)
			{
				oQ.Limit = cLimit.Value;
			}
			if(Strings.Len(sConditions) > 0)
			{
				oQ.AddWhere(sConditions);
			}
			if(Strings.Len(sOrderBy) > 0)
			{
				oQ.AddOrderBy(sOrderBy);
			}

			if(rgNamedParams != null)
			{
				foreach (CNamedQueryParam tempLoopVar_p in rgNamedParams)
				{
					p = tempLoopVar_p;
					oQ.SetParam(p);
				}
			}

			bRet = List(oQ);
			return bRet;
		}

		internal int Count(
			[Optional] string sConditions,
			[Optional] CSelectQuery query)
		{
			int n = 0;

			if(sConditions == null){sConditions = "";}
			if(query == null) {
				query = this.GetSelectQuery();
			}
			if(Strings.Len(sConditions) > 0) {
				// The conditions are added to the caller's query object itself.
				query.AddWhere(sConditions);
			}
			n = query.Count();

			return n;
		}


		private bool InternalList(RecordSet rs)
		{
			bool b = false;
			
			// Only stores the recordset. No row is loaded until the first MoveNext.
			this.rsList = rs;
			this.bBeforeFirstItem = true;

			b = true;

			return b;
		}

		internal bool MoveNext()
		{
			bool b = false;


			b = false;
			if(this.rsList == null){ return b; }
			if(this.rsList.EOF == false){
				// The first call loads the current row; later calls advance first.
				if(this.bBeforeFirstItem) {
					this.bBeforeFirstItem = false;
				}else {
					this.rsList.MoveNext();
				}
				for(;
				!this.rsList.EOF;
				this.rsList.MoveNext())
				{
					// Loads the first row from here on that succeeds and returns true with the
					// cursor left on it.
					if(this.Load(this.rsList)){
						b = true;
						return b;
					}
				}
			}
			// At the end of the rows the recordset is closed, so EOF then reports true.
			__Global.__Current.CloseRS(ref this.rsList);

			return b;
		}


		internal void CloseList()
		{
			// For callers that stop before MoveNext returns false, so the recordset is not left
			// open.
			__Global.__Current.CloseRS(ref this.rsList);
		}
		
		internal ObdaLor.DrataRa.Plugins.Entity.CRevision GetProxy()
		{
		    return WrapWithProxy(this);
		}
		
		internal void LoadQueryFields(RecordSet rs)
		{
			Field oField = null;

			// The dictionary is replaced on each load, so columns from an earlier row do not carry
			// over.
			this.dictQueryFields = new WasabiDictionary<Object>();
			foreach (Field tempLoopVar_oField in rs.Fields)
			{
				oField = tempLoopVar_oField;
				// Keys are lowercased, and QueryField lowercases its argument, so lookups ignore
				// case.
				this.dictQueryFields[Strings.LCase(oField.Name)] = oField.ValueOrNull;
			}
		}
		internal void LoadQueryFields(System.Collections.IDictionary dict)
		{
			DictionaryEntry oEntry = default(DictionaryEntry);

			this.dictQueryFields = new WasabiDictionary<Object>();
			foreach (DictionaryEntry tempLoopVar_oEntry in dict)
			{
				oEntry = tempLoopVar_oEntry;
				this.dictQueryFields[Strings.LCase(Conversion.CStr(oEntry.Key))] = oEntry.Value;
			}
		}

		[ProxyRequireIgnore]
		public Object QueryField(String sFieldName)
		{
			// Only columns captured by LoadQueryFields are available here.
			return this.dictQueryFields[Strings.LCase(sFieldName)];
		}

#endregion
			

#region Private Utility Functions
        private static int GetNextRevisionNumber(int nRevision)
        {
            int n = 0;

            n = 1;
            // -1 gives 1, and any other value n gives n + 1; for example, 0 gives 1.
            if (!Information.IsNumeric(nRevision))
            {
            }
            else if (nRevision == -1)
            {
                n = 1;
            }
            else
            {
                n = Conversion.CLng(nRevision + 1);
            }

            return n;
        }
#endregion


#region Static Methods
		// Note this function returns an ArrayList of objects and not a list of enumerators;
		// this is intended; an ArrayList() is a collection of objects, each of whom
		// is independent; so you can use the ArrayList to Load() a whole bunch of
		// objects.
		internal static ArrayList ListArray(
			[Optional] string sConditions,
			[Optional] string sOrderBy)
		{
			CRevision iterator = null;
			ArrayList returnValue = null;

			if(sConditions == null){sConditions = "";}
			if(sOrderBy == null){sOrderBy = "";}


			// A throwaway cursor instance; each result gets its own object below.
			iterator = new CRevision();
			iterator.ListNow(sOrderBy, sConditions, null, null);
			returnValue = InternalListArray(iterator);

			return returnValue;
		}

		internal static ArrayList ListArray(CSelectQuery query)
		{
			CRevision ThisRevision = null;
			System.Collections.ArrayList returnValue = null;


			ThisRevision = new CRevision();
			ThisRevision.List(query);
			returnValue = InternalListArray(ThisRevision);

			return returnValue;
		}

		private static ArrayList InternalListArray(CRevision iterator)
		{
			ArrayList oRet = null;
			CRevision ThisRevision = null;
			ArrayList returnValue = null;

			//build the arraylist of objects
			oRet = new ArrayList();
			// Each MoveNext loads the cursor, then a new CRevision loads the same current row, so
			// every entry is independent of the cursor. MoveNext closes the recordset after the
			// last row.
			while(iterator.MoveNext()){
				ThisRevision = new CRevision();
				if(ThisRevision.Load(iterator.rsList)){
					oRet.Add (ThisRevision);
				}
			}
			returnValue = oRet;

			return returnValue;
		}
        
        internal static ObdaLor.DrataRa.Plugins.Entity.CRevision WrapWithProxy(CRevision entity)
        {
            // Readability for the current person is computed once, when the proxy is built.
            return new ObdaLor.DrataRa.Plugins.Entity.CRevision(entity, entity.IsReadable(), null);
        }

#endregion
	}
}
