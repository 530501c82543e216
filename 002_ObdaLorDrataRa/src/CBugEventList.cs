using System;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Database.Entity;
using System.Linq;

namespace ObdaLor.DrataRa {
	/// <summary>
	/// Class that allows us to work with a collection of bug events.
	/// </summary>
	/// <remarks>
	/// This class is never returned to an external caller;
	/// instead, we use the standard Enumerators pattern.
	/// </remarks>
	internal partial class CBugEventList {
		
		/// <summary>
		/// Container for the collection of bug events
		/// </summary>
		/// <remarks>
		/// We initially size it to 100 events, but will grow (by 2x) as needed.
		/// </remarks>
		private CBugEvent[] rgBugEvents;

		/// <summary>
		/// Indicates which is the current event we are examining
		/// </summary>
		private int ixCurrentEvent;

		/// <summary>
		/// Initialize our collection
		/// </summary>
		public CBugEventList() {
			// An empty array makes Count 0 and EOF true before any Load.
			rgBugEvents = new CBugEvent[0];
		}

		/// <summary>
		/// How many events do we have?
		/// </summary>
		/// <value>0-N integer</value>
		public int Count {
			get {
				return (Information.UBound(rgBugEvents)) + 1;
			}
		}

		/// <summary>
		/// Load a collection of bug events
		/// </summary>
		/// <param name="ixBug">Bug to load events for</param>
		/// <param name="bOrderAscending">If True, order by date ascending; otherwise descending</param>
		/// <returns>True if we have events to process; False otherwise</returns>
		/// <remarks>This method reads directly from the database.<para></para>
		/// </remarks>
		public bool Load(int ixBug, bool bOrderAscending) {
			return Load(ixBug, bOrderAscending, null);
		}

		/// <summary>
		/// Load a collection of bug events
		/// </summary>
		/// <param name="ixBug">Bug to load events for</param>
		/// <param name="bOrderAscending">If True, order by date ascending; otherwise descending</param>
		/// <param name="fShowLastEventOnly">If True, load only the most recent event for the bug; False otherwise</param>
		/// <returns>True if we have events to process; False otherwise</returns>
		/// <remarks>This method reads directly from the database.<para></para>
		/// </remarks>
		public bool Load(int ixBug, bool bOrderAscending, bool? fShowLastEventOnly) {
			return Load(ixBug, bOrderAscending, fShowLastEventOnly, null);
		}
		
		/// <summary>
		/// Load a collection of bug events
		/// </summary>
		/// <param name="ixBug">Bug to load events for</param>
		/// <param name="bOrderAscending">If True, order by date ascending; otherwise descending</param>
		/// <param name="fShowLastEventOnly">If True, load only the most recent event for the bug; False otherwise</param>
		/// <param name="cMaximumToLoad">Use to limit the number of events that are loaded (i.e, if there are SOOO many) After this limit,we will not load any more. If 0, we load all events</param>
		/// <returns>True if we have events to process; False otherwise</returns>
		/// <remarks>This method reads directly from the database.<para></para>
		/// </remarks>
		public bool Load(int ixBug, bool bOrderAscending, bool? fShowLastEventOnly, int? cMaximumToLoad) {
			
			CBugEventQuery q = null;
			RecordSet rs = null;
			CBugEvent obj = null;
			int i = 0;
			bool fResult = false;

			// Null arguments mean "all entries" and "no cap"; a cap of zero or below adds no
			// LIMIT.
			if (!fShowLastEventOnly.HasValue) {
				fShowLastEventOnly = false;
			}
			if (!cMaximumToLoad.HasValue) {
				cMaximumToLoad = 0;
			}

			if (fShowLastEventOnly.Value) {
				
				//'Just find the most recent one.
				rgBugEvents = new CBugEvent[1];
				rgBugEvents[0] = new CBugEvent();
				// The single slot is kept even when LoadLatestForBug finds nothing, so Count is 1
				// and EOF is false regardless of the result; callers should check the return
				// value.
				fResult = rgBugEvents[0].LoadLatestForBug(ixBug);
				ixCurrentEvent = 0;
			
			} else {
				
				//'Do the query.
				q = new CBugEventQuery();
				q.ExcludeUnreadable = false;
				q.AddWhere("BugEvent.ixBug = @ixBug");
				q.AddWhere("BugEvent.ixBug > 0");
				
				if (cMaximumToLoad.Value > 0) {
					//' Mono workaround - is there a bug limit given thats greater than the actual bug count? If so, dont add the limit to the SQL query.
					if (Information.IsRunningOnMono()) {
						// On Mono the LIMIT is applied only when the issue has more entries than
						// the cap, which costs one extra COUNT query per load.
						if (CountForBug(ixBug) > cMaximumToLoad.Value) {
							q.Limit = cMaximumToLoad.Value;
						}
					} else {
						q.Limit = cMaximumToLoad.Value;
					}
				}
				
				if (bOrderAscending) {
					// ixBugEvent breaks ties between entries with the same dt, so the order stays
					// stable; the descending branch reverses both keys.
					q.AddOrderBy("BugEvent.dt, BugEvent.ixBugEvent");
				} else {
					q.AddOrderBy("BugEvent.dt DESC, BugEvent.ixBugEvent DESC");
				};
				
				q.SetParamInt("ixBug", ixBug);
				rs = q.GetCommand().Execute(null);
				
				// Taken before the loop consumes the recordset; true only when at least one row
				// came back.
				fResult = ! rs.EOF;
				// Starts with 101 slots (indices 0 to 100) so most issues never resize.
				rgBugEvents = new CBugEvent[101];
				i = 0;
			
				while (!( rs.EOF)) {
					
					obj = new CBugEvent();
					obj.LoadFromRS(rs);
					
					if (Information.UBound(rgBugEvents) < i) {
						// Grows to 2 x UBound + 1 slots, doubling the length: 101 slots become
						// 201, then 401. The growth happens before the store at index i, so the
						// store never overruns.
						Array.Resize(ref rgBugEvents, (1) + ((2) * Information.UBound(rgBugEvents)));
					}
					
					this.rgBugEvents[i] = obj;
					
					i += 1;
					
					rs.MoveNext();
				}
				
				// Trims the array to the i rows actually read; with no rows this leaves a
				// zero-length array, so Count is 0 and EOF is immediately true.
				Array.Resize(ref rgBugEvents, 1 + ((i - 1)));
				
				__Global.__Current.CloseRS(ref rs);
				
				
				// Runs after the recordset is closed, so CreateHTMLVersion is never called while
				// the query is still open.
				for (i = Information.LBound(rgBugEvents); (i <= Information.UBound(rgBugEvents)); i += 1) {
					
					obj = rgBugEvents[i];
					
					if (obj.fEmail && ! obj.fHTML) {
						obj.CreateHTMLVersion();
					}
				}
				
				ixCurrentEvent = 0;
			}
			return fResult;
		}

		/// <summary>
		/// Do we have events to process?
		/// </summary>
		/// <returns>True if we have events to process; False otherwise</returns>
		/// <remarks></remarks>
		public bool EOF() {
			// True once the cursor has passed the last index; for a freshly loaded empty list
			// (UBound -1) it is true at once.
			return ixCurrentEvent > Information.UBound(rgBugEvents);
		}

		/// <summary>
		/// Retrieve the next event
		/// </summary>
		/// <returns>Reference to the CBugEvent object</returns>
		/// <remarks>Callers can check EOF function to see if more
		/// events exist.<para></para>
		/// </remarks>
		public CBugEvent GetNextEvent() {
			
			CBugEvent function_result = null;
			
			// Reads without a bounds check, so calling this after EOF is true throws
			// IndexOutOfRangeException.
			function_result = rgBugEvents[ixCurrentEvent];
			
			ixCurrentEvent += 1;
			
			return function_result;
		}

		/// <summary>
		/// Returns an array of CBugEvents to the caller
		/// </summary>
		/// <returns>CBugEvent[] array</returns>
		/// <remarks>Internal caller is BulkEdit, which wants an actual
		/// array and not simply an enumeration.<para></para>
		/// This routine can very likely cause some deep issues with
		/// a user's memory if we don't keep an eye on it.<para></para>
		/// </remarks>
		internal CBugEvent[] ToArray() {
			
			CBugEvent[] function_result = null;
			
			// Returns the internal array itself, so changes the caller makes are seen by this
			// list.
			function_result = rgBugEvents;
			
			return function_result;
		}

		/// <summary>
		/// Clear the loaded set of events
		/// </summary>
		/// <remarks>We will resize in case object is reused by caller.<para></para>
		/// </remarks>
		public void Unload() {
			// Leaves one null slot rather than an empty array, so after Unload Count is 1 and EOF
			// is false until the next Load.
			rgBugEvents = new CBugEvent[1];
			ixCurrentEvent = 0;
		}

		/// <summary>
		/// Return the number of events that a bug has (the number of times edited, mostly)
		/// </summary>
		/// <param name="ixBug">Bug to count events for</param>
		/// <param name="sWhere">Optional additional SQL condition</param>
		/// <returns>Number of events</returns>
		internal static int CountForBug(int ixBug, string sWhere = null) {
			
			// used solely for display optimizations
			string sSearchClause = null;
			CCmd cmd = null;
			int c = 0;

			if (null == sWhere) sWhere = "";
			
			// Any extra condition is joined with AND onto the ixBug filter; an empty or null
			// sWhere counts all of the entries.
			sSearchClause = (sWhere == "" ? "" : "AND " + sWhere);
			
			//Cant use EXISTS and hard to use TOP 0 <count> so just use count
			cmd = __Global.__Current.GetCmd(" SELECT COUNT(ixBugEvent) FROM BugEvent WHERE ixBug = ?  " + sSearchClause, "I");
			
			cmd.SetParam(1, ixBug);
			
			c = cmd.ExecuteScalarInt32();
			return c;
		}
		
		// Counts the number of events that happened to an ixBug in the last nHours hours
		internal static int CountForBugLastNHours(int ixBug, int nHours) {
			// The clause compares the dt column against nHours hours ago, so only entries within
			// that window are counted.
			return CountForBug(ixBug, __Global.__Current.GetHourDiffClause("dt", nHours, true));
		}
	}
}
