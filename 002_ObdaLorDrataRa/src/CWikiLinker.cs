namespace ObdaLor.DrataRa {
    using System.Runtime.InteropServices;
    using Wasabi.Runtime;
    #pragma warning disable 1591
    
    
    /// <summary>
    ///Resolves a link entered by the user into an href, a body and a link class.
    ///
    ///Recognised links, in the order they are tried:
    ///case ids, project names, local URLs, short wiki URLs, headlines in the
    ///current wiki, "WIKINAME:HEADLINE" references, mail addresses and external URLs.
    ///Anything else becomes a new page in the current wiki.
    ///</summary>
    internal class CWikiLinker
    {
        
        #region Variables

        // when called by ProcessLinkAlaCarte():
        public string sInput;     // sInput link to analyze
        public string sHref;      // sHref URL result 
        public string sBody;      // contents of <a href=''>sBody</a>
        public string sClass;     // class of the link
        // extra parameters
        private int ixWiki;            // if >0, the current wiki for new links
        private int ixWikiPageParent;  // if >0, the wiki page parent for new links (not qualified)
        private bool bNewArticle;      // create the article if necessary
        private bool bExternal; // url is external and sInput == sHRef
     
        /// <summary>
        /// Set once InitREs has built the patterns. The URL prefixes are read on the first
        /// ProcessLink and reused for the life of the instance.
        /// </summary>
        private bool bREInited;
        private RegExp reCaseID;
        private RegExp reOtherWiki;
        private RegExp reFBUrl1;
        private RegExp reFBUrl2;
        private RegExp reFBUrl3;
        /// <summary>
        /// Left without a pattern here. ParseUrlFor sets it on every call, so the pattern changes
        /// from call to call.
        /// </summary>
        private RegExp reUrlParam;
        private RegExp reQueryString;
        private RegExp reShortWikiUrl;
        public string sError;
        private string sErrorOtherWiki;
        #endregion

        #region Main Logic

        /// <summary>
        /// Instantiates the wiki linker.
        /// </summary>
        internal CWikiLinker()
        {
            // default:
            this.bREInited = false;
        }

        // this pre-inits some common REs so that I don't have to init them lots of times.
        private void InitREs() {
            if (this.bREInited) { 
                return;
            }
        
            this.reCaseID = new RegExp();
            this.reCaseID.Global = false;
            this.reCaseID.IgnoreCase = true;
            this.reCaseID.Pattern = __Global.__Current.Gen_sReCaseID();
            
            this.reOtherWiki = new RegExp();
            this.reOtherWiki.Global = false;
            this.reOtherWiki.IgnoreCase = true;
            this.reOtherWiki.Pattern = "([^:]*):(.*)";

            this.reFBUrl1 = new RegExp();
            this.reFBUrl1.Global = false;
            this.reFBUrl1.IgnoreCase = true;
            this.reFBUrl1.Pattern =  "^default.asp";

            this.reFBUrl2 = new RegExp();
            this.reFBUrl2.Global = false;
            this.reFBUrl2.IgnoreCase = true;
            // The prefix is escaped so its dots and slashes match literally, and ^ anchors it at
            // the start of the input.
            this.reFBUrl2.Pattern = "^" + __Global.__Current.EscapeForRegExp(__Global.__Current.GetURLPrefix());

            this.reFBUrl3 = new RegExp();
            this.reFBUrl3.Global = false;
            this.reFBUrl3.IgnoreCase = true;
            // The same prefix without its protocol, for links typed without a scheme.
            this.reFBUrl3.Pattern = "^" + __Global.__Current.EscapeForRegExp(__Global.__Current.GetURLPrefixNoProtocol());

            this.reUrlParam = new RegExp();
            this.reUrlParam.Global = false;
            this.reUrlParam.IgnoreCase = true;
            
            this.reQueryString = new RegExp();
            this.reQueryString.Global = false;
            this.reQueryString.IgnoreCase = true;
            this.reQueryString.Pattern = "\\?(.*)";

            this.reShortWikiUrl = new RegExp();
            this.reShortWikiUrl.Global = false;
            this.reShortWikiUrl.IgnoreCase = true;
            this.reShortWikiUrl.Pattern = __Global.__Current.Gen_sReShortWikiUrl();
            
            this.bREInited = true;
        }
        
        
        /// <summary>
        /// Processes a link without a current wiki and without writing any output;
        /// the result is left in sHref, sBody and sClass.
        /// </summary>
        /// <param name="s">s should be a link to convert.</param>
        public void ProcessLinkTest(string s)
        {
            // ixWikiPageParent is not set here. A new instance has 0; a reused one keeps the value
            // from the last ProcessLinkAlaCarte call.
            this.sInput = Strings.Trim(s);
            this.ixWiki = -1;
            this.bNewArticle = false;
            ProcessLink();
            // Runs even when sError is set, so sHref is completed whatever the outcome.
            ForceFullUrl();
        }

        public void ProcessLinkAlaCarte(string s, int ixWikiInit, bool bNewArticleInit) {
            // When no parent is given, the page parent becomes 0.
            this.ProcessLinkAlaCarte(s, ixWikiInit, bNewArticleInit, null);
        }


        /// <summary>
        /// Processes a link and writes the result to the response as XML:
        /// either an Error element or a Link element.
        /// </summary>
        public void ProcessLinkAlaCarte(string s, int ixWikiInit, bool bNewArticleInit,
        [Optional] int? ixWikiPageParentInit )
        {
            if (!(ixWikiPageParentInit.HasValue))
            {
                ixWikiPageParentInit = 0;
            }
            this.sInput = Strings.Trim(s);
            this.ixWiki = ixWikiInit;
            this.ixWikiPageParent = ixWikiPageParentInit.Value;
            this.bNewArticle = bNewArticleInit;
            ProcessLink();

            // An error suppresses the Link element even when sHref was also set.
            if ( Strings.Len(this.sError) > 0 ) {
                __Global.__Current.XMLElementStart("Error");
                __Global.__Current.XMLCDataStart("sError");
                __Global.__Current.Response.Write(this.sError);
                __Global.__Current.XMLCDataStop("sError");
                __Global.__Current.XMLElementStop("Error");
                return;
            }

            // With no error but an empty href or body, nothing is written at all.
            if ( Strings.Len(this.sHref) > 0 && Strings.Len(this.sBody) > 0 ) {
                ForceFullUrl();
                // If sBody contains the character ChrW(-1) returns (removing it changes the
                // length), the href is shown as the body instead.
                if ( Strings.Len(Strings.Replace(this.sBody, Strings.ChrW(-1), "", 
                    (object)null, (object)null, (object)null)) != Strings.Len(this.sBody) ) {
                    this.sBody = this.sHref;
                }
                __Global.__Current.XMLElementStart("Link");
                __Global.__Current.XMLCDataStart("sHref");
                __Global.__Current.Response.Write(this.sHref);
                __Global.__Current.XMLCDataStop("sHref");
                
                __Global.__Current.XMLCDataStart("sBody");
                // Only the body is normalised and escaped. sHref and sClass are written into their
                // CDATA sections unchanged.
                __Global.__Current.Response.Write(
                    __Global.__Current.SafeForXML(
                        __Global.__Current.sCrToNormalSpace(this.sBody,
                            (bool?)null)));
                __Global.__Current.XMLCDataStop("sBody");

                __Global.__Current.XMLElement("bExternal",
                    __Global.__Current.sIif(this.bExternal, "1", "0"));

                __Global.__Current.XMLCDataStart("sClass");
                __Global.__Current.Response.Write(this.sClass);
                __Global.__Current.XMLCDataStop("sClass");
                
                __Global.__Current.XMLElementStop("Link");
                return;
            }
            
            return;
        }

        // makes sHref a complete URL
        private void ForceFullUrl()
        {
            this.sHref = __Global.__Current.GetCompleteURL(this.sHref);
        }

        /// <summary>
        /// Takes this.sInput as a string, and
        /// analyzes it to fill out one or all of the following variables:
        /// bExternal, sHref, sBody, sClass, sError.
        /// 
        /// Design decisions:
        /// If it looks like a Case ID, does not check for existence
        /// </summary>
        private void ProcessLink()
        {
            // DEFAULTS
            this.bExternal = false;
            
            // Only bExternal and sError are reset. sHref, sBody and sClass keep the values from an
            // earlier call on this instance until a branch overwrites them. The case id, project,
            // local URL, mail and external branches never set sClass.
            this.sError = "";

            // Must run before the checks below, which all use the prepared patterns.
            this.InitREs();


            // *** START PROCESSING ***
            
            if ( Strings.Len(this.sInput) == 0 ) {
                // Callers trim the input first, so whitespace-only input also lands here.
                sError = __Global.__Current.FB_LINK_CANNOT_BE_EMPTY;
                return;
            }
            
            
            // IF WE AREN'T CREATING A NEW ARTICLE, WE TEST FOR WHAT KINDS OF
            // LINKS THIS IS.  IF bNewArticle IS TRUE, WE SKIP THESE CHECKS.
            if ( !this.bNewArticle ) {
                // a case id
                if ( this.ProcessAsCaseId() ) {
                    return;
                }
                // the name of a project
                if ( this.ProcessAsProject()  ) {
                    return;
                }

                // a URL into this system
                if ( this.ProcessAsFBUrl() ) {
                   return; 
                }
                
                // include support for unqualified shortened urls
                if ( this.ProcessAsShortWikiUrl() ) {
                    // Checked before headlines, so input shaped like a short wiki URL is never
                    // taken as a headline.
                    return;
                }
                
                // for references to pages in the current wiki
                if ( this.ProcessAsWikiHeadline()  ) {
                    return;
                }
                
                if ( this.ProcessAsOtherWikiHeadline()  ) {
                    return;
                }
                    
                if ( this.ProcessAsMailToAddress()  ) {
                    return;
                }
                    
                if ( this.ProcessAsExternalUrl()  ) {
                    return;
                }
            }

            // DOESN'T FIT ANY OTHER LINK TYPE
            // TREATED AS A NEW WIKI PAGE
            // this only occurs if:
            //   1. This.bNewArticle is true.
            // OR:
            //   2. It did not match any of the previous tests..

            this.ProcessAsNewWikiPage();


            // *** END PROCESSING ***
            
        }

        /// <summary>
        /// CASE: a bug number, e.g. "#123"
        /// </summary>
        /// <returns>True, if the link was of this type, otherwise false.</returns>
        private bool ProcessAsCaseId() {
            MatchCollection matches = null;
            string sBug = null;
            CBug o = null;
            bool results = false;
            
            // DEFAULTS:
            results = false;
            
            // *** START PROCESSING ***
            matches = this.reCaseID.Execute(this.sInput);
            if ( __Global.__Current.sizeOfMatches(matches) == 0 ) {
            } else {
                sBug = __Global.__Current.GetSubMatchAt(1,
                    __Global.__Current.GetMatchAt(0, matches));
    
            
                // Non-numeric or non-positive ids are not case ids and fall through to the next
                // check.
                if ( ! __Global.__Current.OurIsNumeric(sBug) ) {
                } else {
                    if ( !(Conversion.CLng(sBug) > 0) ) {
                    } else {
                        o = new CBug();
                        // A positive id that does not load still returns true. Processing stops
                        // with sError set and no href.
                        if ( o.Load(sBug) ) {
                            // The href is relative; the callers complete it through ForceFullUrl.
                            this.sHref = "default.asp?" + sBug;
                            this.sBody = __Global.__Current.FB_CASE + " " + sBug;
                        } else {
                            this.sError = __Global.__Current.Swap1(
                                __Global.__Current.FB_BUG_DELETED,
                                sBug);
                        }
                        results = true;
                    }
                }
            }
            // *** END PROCESSING ***
            
            
            
            return results;
        }
        
        /// <summary>
        /// CASE: a project name
        /// </summary>
        /// <returns>True, if the link was of this type, otherwise false.</returns>
        private bool ProcessAsProject()
        {
        
            CProject o = null;
            bool results = false;
        
            // DEFAULTS
            results = false;
            
            // TOO LONG TO BE A PROJECT NAME?
            if ( Strings.Len(sInput) > 128 ) { // tblProjects.sProject char 128
                // Longer input cannot be a project name, so the lookup is skipped.
                return results;
            }
            
            
            o = new CProject();
            if ( ! o.LoadByName(sInput) ) {
                return results;
            }

            // The ampersand is stored already entity-encoded and is written to the output
            // unchanged.
            this.sHref = "default.asp?pg=pgProjectHomepage&amp;ixProject=" + o.ixProject;
            this.sBody = o.sProject;
            results = true;
            
            return results;
        }
        
        /// <summary>
        /// CASE: a FB URL, e.g. "default.asp?pg=pgEditBug&amp;ixBug=123"
        /// </summary>
        /// <returns>True, if the link was of this type, otherwise false.</returns>
        private bool ProcessAsFBUrl()
        {
            string urlPg = null;
            string urlPgx = null;
            string urlShortArg1 = null;
            string urlShortArg2 = null;
            string ixBug = null;
            string ixFilter = null;
            CFilter o = null;
            bool results = false;
            
            // DEFAULTS:
            results = false;
            
            // IS NOT A FB URL IN THIS SYSTEM?
            if ( ! this.IsLocalFBUrl() ) {
                return results;
            }
            
            // a bare case number as the query string, e.g. "default.asp?123"
            ixBug = this.ParseUrlFor("");
            if (__Global.__Current.OurIsNumeric(ixBug) ) {
                this.sHref = this.sInput;
                this.sBody = __Global.__Current.FB_CASE + " " + ixBug;
                return true;
            }

            urlPg = ParseUrlFor("pg");
            urlPgx = ParseUrlFor("pgx");
            if ( Strings.Len(urlPgx) > 0 ) {
                // urlPg is passed by ref, so a pgx value may replace what the pg parameter gave.
                __Global.__Current.GetArgsForShortUrl(urlPgx, ref urlShortArg1, ref urlPg, ref urlShortArg2 );
            }
            // Any other page, or no page at all, returns false. A local URL of another kind moves
            // on to the later checks and may end as an external URL or a new page.
            switch (urlPg) {
                // is EditBug
                case "pgEditBug":
                    ixBug = ParseUrlFor("ixBug");
                    // Only emptiness is checked here, not whether ixBug is numeric or whether the
                    // case exists.
                    if ( Strings.Len(ixBug) > 0 ) {
                        this.sHref = this.sInput;
                        this.sBody = __Global.__Current.FB_CASE + " " + ixBug;
                        results = true;
                    }
                    return results;
                
                
                // is list of cases
                case "pgList":
                    ixFilter = ParseUrlFor("ixFilter");
                    o = new CFilter();
                    // IsNumeric is tested first so CLng only sees numeric text, and && skips the
                    // Load otherwise. For example, "default.asp?pg=pgList&ixFilter=5" takes the
                    // name of filter 5 as the body.
                    if ( Information.IsNumeric(ixFilter) &&
                        o.Load(Conversion.CLng(ixFilter))) {
                        // use the actual filter name as the body
                        this.sHref = this.sInput;
                        this.sBody = o.sFilterName;
                        return true;
                    }
                    
                    return results;
            }
            
            return results;

                        
        }
        
        /// <summary>
        /// CASE: a shortened/unqualified wiki url, e.g. "/34-Long-Term-Goal'
        /// </summary>
        /// <returns>True, if the link was of this type, otherwise false.</returns>
        private bool ProcessAsShortWikiUrl()
        {
            MatchCollection matches = null;
            string sReUrlId = null;
            CWikiPage o = null;
            bool results = false;

            // DEFAULTS:
            results = false;
            
            // *** START PROCESSING ***
            matches = this.reShortWikiUrl.Execute(this.sInput);
            if ( __Global.__Current.sizeOfMatches(matches) == 0 ) {
                return results;
            }


            sReUrlId = __Global.__Current.GetSubMatchAt(0,
                __Global.__Current.GetMatchAt(0, matches));
            o = new CWikiPage();
            // The captured id must be numeric and name a page that loads. Otherwise the input
            // moves on to the headline checks.
            if ( !(Information.IsNumeric(sReUrlId) &&
                o.Load(Conversion.CLng(sReUrlId), (bool?)null, (bool?)null,
                (bool?)null)) ) {
                return results;
            }
                
            this.sHref = o.URL();
            this.sBody = o.sHeadline;
            this.sClass = o.LinkClass;
                
            // *** END PROCESSING ***
        
            results = true;
            
            return results;
        }

        /// <summary>
        /// CASE: a wiki headline, e.g. "Headline"
        /// No need to escape the search string.
        /// </summary>
        /// <returns>True, if the link was of this type, otherwise false.</returns>
        private bool ProcessAsWikiHeadline()
        {
            CWikiPage o = null;
            bool results = false;
        
            // DEFAULTS
            results = false;
            
            // NO CURRENT WIKI?
            if ( !(__Global.__Current.OurIsNumeric(ixWiki)) ) {
                return results;
            }
            
            if ( Strings.Len(this.sInput) > 128 ) { // tblWikiPages sHeadline char 128
                return results;
            }
            
            o = new CWikiPage();
            if ( ! o.LoadByHeadline(this.ixWiki, this.sInput) ) {
                return results;
            }
                
            this.sHref = o.URL();
            this.sBody = o.sHeadline;
            this.sClass = o.LinkClass;
    
            results = true;
        
            return results;
        }
        
        /// <summary>
        /// CASE: a specific wiki headline, formatted like: "WIKINAME:HEADLINE", e.g. "WikiTest:Page 6"
        /// Note that this will create a new wiki page for you if the named wiki already exists
        /// </summary>
        /// <returns>True, if the link was of this type, otherwise false.</returns>
        private bool ProcessAsOtherWikiHeadline()
        {
            MatchCollection automatches = null;
            string sAutoWikiName = null;
            string sAutoWikiHeadline = null;
            CWiki oX = null;
            int ixXWiki = 0;
            CWikiPage o = null;
            bool results = false;
            
            // DEFAULTS:
            results = false;
         
            // TOO LONG TO BE AN AUTOHEADLINE
            if ( Strings.Len(this.sInput) > 128 ) {
                // The limit covers the whole "WIKINAME:HEADLINE" text, not only the headline.
                return results;
            }
            
            // *** START PROCESSING ***
            automatches = this.reOtherWiki.Execute(this.sInput);
            if ( __Global.__Current.sizeOfMatches(automatches) == 0 ) {
                return results;
            }
            sAutoWikiName = __Global.__Current.GetSubMatchAt(0,
                __Global.__Current.GetMatchAt(0, automatches));
            sAutoWikiHeadline = __Global.__Current.GetSubMatchAt(1,
                __Global.__Current.GetMatchAt(0, automatches));
                
            // need to trim off whitespace:
            sAutoWikiName = Strings.Trim(sAutoWikiName);
            // Spaces around the colon are dropped: "WikiTest : Page 6" gives "WikiTest" and "Page
            // 6".
            sAutoWikiHeadline = Strings.Trim(sAutoWikiHeadline);
            
            // NAME PART EMPTY, OR HEADLINE PART EMPTY?
            if ( Strings.Len(sAutoWikiName) == 0 |
                Strings.Len(sAutoWikiHeadline) == 0 ) {
                // Inputs such as "WikiTest:" or ":Page" are not references of this kind.
                return results;
            }

            oX = new CWiki();
            if ( ! oX.LoadByName(sAutoWikiName) ) {
                this.sErrorOtherWiki = __Global.__Current.Swap1(
                    __Global.__Current.FB_WIKI_DOES_NOT_EXIST,
                    sAutoWikiName);
                // An unknown wiki name returns false, so the input goes on to the mail, URL and
                // new-page checks.
                return results;
            }
            ixXWiki = oX.ixWiki;
            
            // load the page, creating it if it doesn't exist yet
            o = new CWikiPage();
            if ( ! o.LoadByHeadline(ixXWiki, sAutoWikiHeadline) ) {
                // Creating the page needs write permission on the named wiki. Linking to an
                // existing page does not.
                if ( ! oX.CanWrite() ) {
                    sErrorOtherWiki = __Global.__Current.Swap1(
                        __Global.__Current.FB_CREATE_WIKIPAGE_PERMISSION_DENIED,
                        sAutoWikiName);
                    return results;
                }
                // A page made here gets no ixWikiPageParent, unlike one made by
                // ProcessAsNewWikiPage.
                o.ixWiki = ixXWiki;
                o.sHeadline = sAutoWikiHeadline;
                if ( ! o.Commit() ) {
                    this.sErrorOtherWiki = __Global.__Current.errName;
                    // After a failed commit the input falls through and may end as a new page in
                    // the current wiki, headed with the full "WIKINAME:HEADLINE" text.
                    return results;
                }
            }
            
            this.sHref = o.URL();
            this.sBody = o.sHeadline;
            this.sClass = o.LinkClass;
    
            results = true;
            
            return results;
        }


        
        /// <summary>
        /// CASE: a mail address, with or without a "mailto:" prefix
        /// </summary>
        /// <returns>True, if the link was of this type, otherwise false.</returns>
        private bool ProcessAsMailToAddress()
        {
    
            string sTemp = null;
            bool results = false;
            
            // DEFAULTS:
            results = false;
            
            // STRIP mailto: PREFIX
            sTemp = Strings.Trim(sInput);
            if ( __Global.__Current.StartsWith(
                Strings.LCase(sTemp), "mailto:") ) {
                sTemp = Strings.Right(sTemp, Strings.Len(sTemp) - Strings.Len("mailto:"));
            }
            
            // NOT AN EMAIL ADDRESS?
            if ( ! __Global.__Current.WellFormedEmail(sTemp) ) {
                return results;
            }
            
            // The href always carries a lower-case "mailto:" and the body holds the bare address.
            this.sHref = "mailto:" + sTemp;
            this.sBody = sTemp;
            results = true;
            
            return results;
        }

        /// <summary>
        /// CASE: an external web link
        /// </summary>
        /// <returns>True, if the link was of this type, otherwise false.</returns>
        private bool ProcessAsExternalUrl()
        {
            bool results = false;
            
            // DEFAULTS
            results = false;
            
            // NOT A URL?
            if ( ! __Global.__Current.IsLikelyURL(this.sInput) ) {
                return results;
            }

            // The input is kept verbatim as both href and body. bExternal marks that the two are
            // equal.
            this.sHref = this.sInput;
            this.sBody = this.sInput;
            this.bExternal = true;
            results = true;
            
            
            return results;
        }

         /// <summary>
         /// CASE OTHER: something that doesn't fit a system case:
         /// it'll become a new page in the current wiki.
         /// </summary>
         /// <returns>Always false.</returns>
         private bool ProcessAsNewWikiPage()
         {
             CWikiPage o = null;
             bool results = false;
             
             // DEFAULTS:
             results = false;
             
             // NO CURRENT WIKI?
             if ( ! __Global.__Current.OurIsNumeric(ixWiki) ) {
                 // Without a current wiki there is nowhere to create the page.
                 this.sError = __Global.__Current.FB_CANNOT_CREATE_WIKIPAGE_WITHOUT_WIKI;
                 return results;
             }
             
             // WE'll allow a 128-length headline
             this.sInput = Strings.Left(this.sInput, 128);

             // Only when creation is requested explicitly: an existing headline yields an error
             // with an edit link instead of a second page.
             if ( this.bNewArticle ) {
                 o = new CWikiPage();
                 if ( o.LoadByHeadline(this.ixWiki, this.sInput) ) {
                     this.sError = __Global.__Current.InsertURL(
                         __Global.__Current.FB_WIKIPAGE_EXISTS_CLICK_TO_EDIT,
                         "default.asp?pg=pgWiki&command=edit&ixWikiPage=" + o.ixWikiPage);
                     return results;
                 }
             }

             o = new CWikiPage();
             o.sHeadline = this.sInput;
             o.ixWiki = this.ixWiki;
             // The new page goes under the requested parent, or 0 when none was given.
             o.ixWikiPageParent = this.ixWikiPageParent;

             if ( ! o.Commit() ) {
                 if ( Strings.Len(__Global.__Current.errName) > 0 ) {
                     // The commit's own error message is preferred. The generic one is used only
                     // when errName is empty.
                     this.sError = __Global.__Current.errName;
                 } else {
                     this.sError = __Global.__Current.FB_CANNOT_CREATE_WIKIPAGE;
                 }
                 return results;
             }
                 
             this.sHref = o.URL();
             this.sBody = o.sHeadline;
             this.sClass = o.LinkClass;
                  
                  
             return results;
         }
    
        #endregion
        
        #region Private Earlier Decomposed Functions

        /// <summary>
        /// QUESTION: Does the link start with one of this system's URL prefixes?
        /// </summary>
        /// <returns>True is the link is a local URL, otherwise false.</returns>
        private bool IsLocalFBUrl()
        {
            bool results = false;
            
            // DEFAULTS
            results = false;
            
            // tests if the url uses any known prefixes
            if ( !( this.reFBUrl1.Test(this.sInput)
                || this.reFBUrl2.Test(this.sInput)
                || this.reFBUrl3.Test(this.sInput) ) ) {
                return results;
            }

            results = true;
            
            return results;
        }
        
        
        // parses a query string (any string starting with a "?")
        // and returns the query param with that exact name
        private string ParseUrlFor(string sParamName)
        {
            MatchCollection matches = null;
            string sRtn = null;
            
            sRtn = "";
            
            // query param named
            if ( Strings.Len(sParamName) > 0 ) {
                
                // The name must follow "?" or "&" and be followed directly by "=", so "pg" does
                // not match "pgx=". For example, "default.asp?pgx=a&pg=b" gives "b". The value
                // ends at the next "&" or whitespace.
                this.reUrlParam.Pattern = "[?|&]{1}" + sParamName + "=([^&\\s]*)";
                matches = this.reUrlParam.Execute(this.sInput);
                if ( __Global.__Current.sizeOfMatches(matches) == 0 ) {
                    return sRtn;
                } else {
                    sRtn = __Global.__Current.GetSubMatchAt(0,
                        __Global.__Current.GetMatchAt(0, matches));
                }
                
            // query string
            // User not passed a name, should return the query string
            } else {
                matches = this.reQueryString.Execute(this.sInput);
                if ( __Global.__Current.sizeOfMatches(matches) == 0 ) {
                    return sRtn; // no query, so ""
                } else {
                    sRtn = __Global.__Current.GetSubMatchAt(0,
                        __Global.__Current.GetMatchAt(0, matches));
                }
            }

            return sRtn;
        }

        #endregion
    }
}
