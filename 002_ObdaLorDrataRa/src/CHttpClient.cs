/*
 * Fetches a URL over HTTP with a bounded wait and, on a 200 reply, takes the page title out of the
 * body. GetResponse clears the shared fields, then calls HitURL, which sends an asynchronous GET,
 * polls until the reply completes or the time budget runs out, and stores the status and body in
 * iStatus and sResponse. ParseTitle then reads sResponse, so it must run after HitURL. One request
 * object, created in the constructor, serves every call on the instance.
 */
namespace ObdaLor.DrataRa {
    using System;
    using System.Runtime.InteropServices;
    using Wasabi.Runtime;
    #pragma warning disable 1591
    
    
    internal class CHttpClient
    {
    
        private Wasabi.Runtime.Xml.ServerXmlHttp oHttp;
        /// <summary>
        /// Body of the last completed request, or "" after a failure or timeout; ParseTitle reads
        /// it.
        /// </summary>
        private string sResponse;
        private int iStatus;
        private RegExp reTitle;
        /// <summary>
        /// Milliseconds; used both as the request object's own timeout and as the cap on HitURL's
        /// polling loop.
        /// </summary>
        private int msTimeout;
        
        internal CHttpClient() {
            this.msTimeout = 3000;
            this.oHttp = new Wasabi.Runtime.Xml.ServerXmlHttp();
            this.oHttp.SetTimeout(this.msTimeout);
            this.reTitle = new RegExp();
            this.reTitle.Global = false;
            this.reTitle.IgnoreCase = true;
            // Case-insensitive and first match only; allows whitespace inside both tags and
            // captures the text between them as submatch 0.
            this.reTitle.Pattern = "<[\\s\\n\\r]*title[\\s\\n\\r]*>" +
                "[\\s\\n\\r]*(.*)[\\s\\n\\r]*" +
                "<[\\s\\n\\r]*\\/[\\s\\n\\r]*title[\\s\\n\\r]*>";
        }


        /**
          Returns a boolean set up as follows:
          True:  The site responded with status 200.
                 We also set the title to the page title, or to
                 the url if the page has none.
          False: No 200 response arrived within the timeout.
        **/
        public bool GetResponse(string sURL,
                         [Optional]
                         ref string sTitle )
        {
            bool results = false;
            
            // pass-by-ref
            if ( null == sTitle ) {
                // Null becomes "", so callers always get a string back; on a non-200 reply this is
                // the value they receive.
                sTitle = "";
            }
            
            
            // DEFAULTS
            this.sResponse = "";
            // Clears output from an earlier request so a failed call cannot leave stale data
            // behind.
            this.iStatus = 0;

            // REQUEST (and wait) FOR RESPONSE
            if ( this.HitURL(sURL) == 200 ) {
                // title var pass-back
                sTitle = this.ParseTitle();

                // if the title is "", we'd prefer the url
                if ( Strings.Len(sTitle) == 0 ) {
                    sTitle = sURL;
                }
                
                results = true;
            } else {
                results = false;
            }

            return results;
        }
    
        /**
         * This returns the http status after hitting a url
         **/
        private int HitURL(string sURL)
        {
            int results = 0;
            int loop = 0;
            
            // EXCEPTION HANDLING
            Error error = new Error();
            
            // Each step below catches its own exception and records it in error, so execution
            // carries on and failure is checked once near the end.
            error.Resume = true;
            try {
                // The third argument makes the call asynchronous, so Send returns at once and the
                // loop below does the waiting.
                this.oHttp.Open("GET", sURL, true, (string)null, (string)null);
            } catch (System.Exception _exn) {
                error.LoadFromException(_exn);
            }
            
            try {
                this.oHttp.Send("");
            } catch (System.Exception _exn) {
                error.LoadFromException(_exn);
            }
                
            try {
                loop = 0;
            } catch (System.Exception _exn) {
                error.LoadFromException(_exn);
            }
                
            try {
                // Waits in 250 ms slices, adding 250 to loop each time, until ReadyState is 4
                // (complete) or loop reaches msTimeout. With 3000 this allows at most 12 slices; a
                // reply arriving after 600 ms ends the loop with loop at 750.
                while ( !((this.oHttp.ReadyState == 4)
                    | (loop >= this.msTimeout)) ) {

                     // Suspend until the Web page has fully returned, or until msTimeout is passed.          
                     try {
                            this.oHttp.WaitForResponse(250);
                     } catch (System.Exception _exn) {
                         error.LoadFromException(_exn);
                     }
                     try {
                            loop = loop + 250;
                     } catch (System.Exception _exn) {
                         error.LoadFromException(_exn);
                     }
                }
            } catch (System.Exception _exn) {
                error.Resume = true;
                if ( error.Resume ) {
                    error.LoadFromException(_exn);
                } else {
                    throw;
                }
            }
            
            try {

                // Status and body are read only for a completed request; a timed-out one reports 0
                // and "".
                if ( this.oHttp.ReadyState == 4 ) {
                    try {
                        this.iStatus = this.oHttp.Status;
                    } catch (System.Exception _exn) {
                        error.LoadFromException(_exn);
                    }
                    try {    
                        this.sResponse = this.oHttp.ResponseText;
                    } catch (System.Exception _exn) {
                        error.LoadFromException(_exn);
                    }
                    
                } else {
                    try {
                        this.iStatus = 0;
                    } catch (System.Exception _exn) {
                        error.LoadFromException(_exn);
                    }
                    try {
                        this.sResponse = "";
                    } catch (System.Exception _exn) {
                        error.LoadFromException(_exn);
                    }
                    
                }

            } catch (System.Exception _exn) {

                error.Resume = true;
                if ( error.Resume ) {
                    error.LoadFromException(_exn);
                } else {
                    throw;
                }
            }


            
            try {

                // An error recorded in any earlier step discards the result, even after a 200
                // arrived, so the caller sees status 0.
                if ( error.Number != 0 ) {
                    try {
                        this.iStatus = 0;
                    } catch (System.Exception _exn) {
                        error.LoadFromException(_exn);
                    }
                    try {
                        this.sResponse = "";
                    } catch (System.Exception _exn) {
                        error.LoadFromException(_exn);
                    }
                }

            } catch (System.Exception _exn) {

                error.Resume = true;
                if ( error.Resume ) {
                    error.LoadFromException(_exn);
                } else {
                    throw;
                }
            }




            
            error.Resume = false;
            error.Clear();

            // Returns the server's status code, or 0 after a timeout or any failure.
            results = this.iStatus;
            return results;
        }


        /**
        returns empty string "" if none is found
        **/
        private string ParseTitle()
        {
            MatchCollection matches = null;
            string results = null;

            // DEFAULT
            results = "";

            // *** START PROCESSING ***
            if ( Strings.Len(this.sResponse) == 0 ) {
                return results;
            }
            matches = this.reTitle.Execute(this.sResponse);
            if ( __Global.__Current.sizeOfMatches(matches) == 0 ) {
                return results;
            }
            // Returns the text captured between the title tags in the first match.
            results = __Global.__Current.GetSubMatchAt(0,
                __Global.__Current.GetMatchAt(0, matches));
            return results;
        }
        

        
    }
}
