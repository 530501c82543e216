using System;
using Wasabi.Runtime;
using System.Text;

using Wasabi.Runtime.ADO;

using ObdaLor.DrataRa.Database;

using ObdaLor.Search.Interfaces;
namespace ObdaLor.DrataRa
	{
	/// <summary>
	/// Turns indexer hits into one page of ids sorted by the database, keeping each IN list within
	/// MAX_SORT_QUERY_LEN ids.
	/// </summary>
	internal class CSortReducingHits
		{
		/*
		Sorts and reduces hits from the indexer
		*/

		public const int MAX_SORT_QUERY_LEN = 10000;	//max number of elements allowed to go in a where... SQL operator


		/* constructors */
		internal CSortReducingHits(string sTable, CSelectQuery query, CSelectQuery querySort, int cExpectedMaxInit, CFilterSort sortPrimary, IHits oIndexerHits, int ixPageNum)
			{
			rgIxHits = null;
			this.sTable = sTable;
			this.querySort = querySort;
			this.oCompoundHits = new CCompoundHits(sTable, query, false, oIndexerHits, oIndexerHits.Count, 0);
			this.oIndexerHits = oIndexerHits;
			this.cExpectedMax = cExpectedMaxInit;
			this.sortPrimary = sortPrimary;
			this.ixPageNum = ixPageNum;
			}


		/* public properties */

		public int this[int ix]
			{
			get
				{
				int ret = 0;
				
				PreCache();
				ret = -1;
				// Out-of-range indexes return -1 rather than throwing.
				if( ix <= Information.UBound(rgIxHits) )
					ret = Conversion.CLng(rgIxHits[ix]);

				return ret;
				}
			}

		public int Count 
			{
			get 
				{
				int retVal = 0;
				
				retVal = this.oCompoundHits.Count;
				return retVal;
				}
			}

		public CHitCount CountFast
			{
			get 
				{
				CHitCount retVal = null;

				retVal = this.oCompoundHits.CountFast;
				return retVal;
				}
			}

		public CFilterSort PrimarySortType
			{
			get 
				{
				CFilterSort retVal = null;
				
				retVal = this.sortPrimary;
				return retVal;
				}
			}
			

		/* public methods */
		public void PreCache()
			{
			EnsureBuffered();
			}


		public string GetIndexListAsString()
			{
			return GetIndexListAsString(null);
			}

		public string GetIndexListAsString([System.Runtime.InteropServices.Optional] int? cMax)
			{
			int knInitialFetch = 0, ix = 0, id = 0;
			StringBuilder sb = null;
			string s = null, retval = null;
			

			if( !cMax.HasValue )
				cMax = this.cExpectedMax;

			//handle exceptional case first
			if( this.oIndexerHits.Count == 0 )
				{
				retval = "-1";
				}
			else
				{
				//database should not sort based on more than hits ~ 10,000 or it slows web server and SQL
				//server significantly
				//Therefore, loop through and build string in pieces
				knInitialFetch = this.ixPageNum * this.cExpectedMax;
				if( knInitialFetch >= this.oIndexerHits.Count ) //NOTE: this should return no results
					{
					retval = "-1";
					}
				else
					{
					ix = 0;
					id = this.oCompoundHits[ix];
					// The leading -1 keeps the IN list from ever being empty; a real id is never
					// -1, since -1 ends the hit loop.
					sb = new StringBuilder("-1");
					while( id != -1 )
						{
						sb.Append(",");
						sb.Append(id);

						//try to speed things up by reducing ixHits while loop
						ix += 1;
						// Every 10000 hits the list so far is cut down by the database, which
						// keeps each IN clause bounded.
						if( (ix % MAX_SORT_QUERY_LEN) == 0 )
							sb = new StringBuilder(ReduceIxHits(sb.ToString(), cMax.Value + knInitialFetch));

						id = this.oCompoundHits[ix];
						}

					s = ReduceIxHits(sb.ToString(), cMax.Value + knInitialFetch);		//reduce hits down to index string

					retval = (knInitialFetch > 0) ? sChopOffFrontN(s, knInitialFetch) : s;	//skip any records inappropriate for showing on this page
					}
				}
			return retval;
			}

		//skips first nSkip indices
		private string sChopOffFrontN(string sIx, int nSkip)
			{
			string[] rgS = null;
			int c = 0;
			StringBuilder sb = null;
			string retVal = null;

			rgS = Strings.Split(sIx, ",");
			c = (int)Information.UBound(rgS);
			// A page beyond the reduced list yields "-1", which means no hits.
			if( (c + 1) < nSkip )
				{
				retVal = "-1";
				}
			else
				{
				sb = new StringBuilder();
				for( int ixS = nSkip; ixS <= c; ixS++ )
					{
					sb.Append(rgS[ixS]);
					if( ixS != c )
						sb.Append(",");
					}

				retVal = sb.ToString();
				}
			return retVal;
			}

		//filter down list in string sIx to at most cMax results
		private string ReduceIxHits(string sIx, int cMax)
			{
			CSelectQuery query = null;
			CCmd cmd = null;
			string sRet = null;

			//query database for ordered items
			query = (CSelectQuery)this.querySort.Clone(); //copy initial select statement
			query.AddWhere(Strings.FormatString("{0}.ix{0} IN ({1})", this.sTable, sIx));
			query.Limit = cMax;

			cmd = query.GetCommand();
			sRet = cmd.ExecuteInClause();

			return sRet;
			}

		//ensure that the collection "buffer" is filled with elements
		private void EnsureBuffered()
			{
			string sIndexListString = null;


			if( this.rgIxHits == null )
				{
				sIndexListString = GetIndexListAsString(cExpectedMax);
				// Results shorter than 4 characters, such as "-1", are treated as no hits.
				if( Strings.Len(sIndexListString) < 4 )	//a lone "-1" means there are no hits
					this.rgIxHits = new string[0];

				this.rgIxHits = Strings.Split(sIndexListString, ",");
				}
			}

		public void Close()
			{
			this.oCompoundHits = null;
			this.rgIxHits = null;
			}

		/* private members */
		//array
		private string[] rgIxHits = null;

		//variables for new sort reducing hits
		private CFilterSort sortPrimary = null;
		private int cExpectedMax = 0;
		private CSelectQuery querySort = null;
		private IHits oIndexerHits = null;
		private CCompoundHits oCompoundHits = null;
		private string sTable = null;
		private int ixPageNum = 0;
		}
	}
