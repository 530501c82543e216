using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Persists one learned word in SorterToken. A single instance is reused for many words, so
	/// fields always reflect the last Load or Insert.
	/// </summary>
	internal class CToken
	{
		// Public vars
		public int ixToken;
		public string sToken;
		public int nLatestDoc;
		public bool fLoaded;

		// Private vars
		private bool fInitCmds;
		private CCmd cmdInsert;
		private CCmd cmdLoad;
		private CCmd cmdList;
		private CCmd cmdListOld;
		private CCmd cmdListEmpty;
		private CCmd cmdCountRow;
		private CCmd cmdModifyNDoc;
		private CCmd cmdDelete;


		/// <summary>
		/// Commands are prepared lazily on first use, so constructing an instance touches no
		/// database.
		/// </summary>
		internal CToken(){
			fLoaded = false;
			fInitCmds = false;
		}

		/// <summary>
		/// Every public method checks fInitCmds and calls this first; a new command here must be
		/// prepared here too or it stays null.
		/// </summary>
		private void InitializeCmds(){
			// Prepare SQL Commands
			cmdInsert = __Global.__Current.GetCmd(" INSERT    INTO SorterToken   " +
				"\t    (sToken,  " +
				"\t     nLatestDoc)  " +
				"VALUES (?,          " +
				"?)", "SI");
			// The load and empty-token queries differ by database engine, so they are built by
			// helper methods.
			cmdLoad = GetLoadCmd();
			cmdList = __Global.__Current.GetCmd("SELECT ixToken   " +
				"FROM SorterToken", "");
			// Returns a word once even if several area associations match, because of DISTINCT
			// over the join.
			cmdListOld = __Global.__Current.GetCmd("SELECT DISTINCT sToken   " +
				"FROM (SorterToken INNER JOIN TokenAssociation     " +
				"ON SorterToken.ixToken = TokenAssociation.ixToken)  " +
				"WHERE (nLatestDoc < ?   AND (cGood + cBad) < ?)", "II");
			cmdListEmpty = GetListEmptyCmd();
			cmdCountRow = __Global.__Current.GetCmd("SELECT COUNT(ixToken)   " +
				"FROM SorterToken", "");
			cmdModifyNDoc = __Global.__Current.GetCmd("UPDATE SorterToken    " +
				"SET nLatestDoc = ?  WHERE ixToken = ?", "II");
			cmdDelete = __Global.__Current.GetCmd("DELETE FROM SorterToken  " +
				"WHERE ixToken = ?", "I");

			// We've initialized the commands so we don't have to do it again
			fInitCmds = true;
		}

		/// <summary>
		/// Matching must be case sensitive so that differently cased words stay separate tokens. On
		/// engines other than SQL Server and MySQL a plain equals may ignore case, so StrComp with
		/// mode 0 is used instead.
		/// </summary>
		private CCmd GetLoadCmd(){
			// Do a case-sensitive compare between sToken and strings
			CCmd cmd = null;
			if (__Global.__Current.g_fMSSQL || __Global.__Current.g_fMySQL){
				cmd = __Global.__Current.GetCmd("SELECT ixToken, " +
					"       nLatestDoc   " +
					"FROM SorterToken  " +
					"WHERE sToken = ?", "S");
			}else{
				cmd = __Global.__Current.GetCmd("SELECT ixToken, " +
					"       nLatestDoc   " +
					"FROM SorterToken  " +
					"WHERE StrComp(sToken, ?, 0) = 0", "S");
			}
			return cmd;
		}
	
		/// <summary>
		/// An empty word is stored differently per engine. On the fallback engine it is detected as
		/// a single space (character code 32), while SQL Server and MySQL look for length zero.
		/// </summary>
		private CCmd GetListEmptyCmd(){
			CCmd cmd = null;
			if (__Global.__Current.g_fMSSQL){
				cmd = __Global.__Current.GetCmd("SELECT ixToken   " +
					"FROM SorterToken  " +
					"WHERE Len(sToken) = 0", "");			
			}else if (__Global.__Current.g_fMySQL){
				cmd = __Global.__Current.GetCmd("SELECT ixToken   " +
					"FROM SorterToken  " +
					"WHERE Length(sToken) = 0", "");			

			}else{
				cmd = __Global.__Current.GetCmd("SELECT ixToken   " +
					"FROM SorterToken  " +
					"WHERE Len(sToken) = 1    AND Asc(sToken) = 32", "");
			}

			return cmd;
		}

		/// <summary>
		/// Returns true only when the word already exists; on false, ixToken and nLatestDoc keep
		/// their earlier values and fLoaded is left unchanged.
		/// </summary>
		public bool Load(string sTokenInit){
			// Initialize vars
			RecordSet rs = null;
			bool fFLoad = false;
			fFLoad = false;
		
			// Initialize commands
			if (fInitCmds != true){
				InitializeCmds();
			}

			// Make sure we aren't passed an empty parameter
			if (Strings.Len(sTokenInit) < 1){
				// An empty word returns false without touching sToken or the database.
				goto DoneNomsit;
			}

			// Truncate the token if it's longer than the space we have to store it
			if (Strings.Len(sTokenInit) > 40){
				// The column holds 40 characters, so a longer word is cut to its first 40 before
				// lookup. Two words sharing those 40 characters therefore map to one token.
				sTokenInit = Strings.Left(sTokenInit, 40);
			}
		
			// Set the class variable for the token string
			sToken = sTokenInit;
		
			// SQL Load the data that corresponds to sToken
			cmdLoad.SetParam(1, sToken);
			rs = cmdLoad.Execute();

			// If the record set isn't empty, copy the data into local storage
			if (rs.EOF != true){
				// Both fields are filled only when a row was found.
				ixToken = (int) rs["ixToken"].Value;
				nLatestDoc = Conversion.CLng(rs["nLatestDoc"].Value);
				fLoaded = true;
				fFLoad = true;
			}
			__Global.__Current.CloseRS(ref rs);

			// Done:
			DoneNomsit:;
			return fFLoad;
		}

		/// <summary>
		/// Returns true once the row is written, but ixToken stays unset. The caller must Load the
		/// word again to get its id.
		/// </summary>
		public bool Insert(string sTokenInit, int nLatestDocInit){
			// Insert a new token, nLatestDocInit is the total docs processed
			// in the bayesian network.  It is used to know how old a token is
			// in the database.
			
			// Initialize vars
			bool fFInsert = false;
			fFInsert = false;

			// Initialize commands if that hasn't been done yet
			if (fInitCmds != true){
				InitializeCmds();
			}

			// nLatestDocInit isn't numeric or sTokenInit is an empty string
			if (! Information.IsNumeric(nLatestDocInit)){
				goto DoneWithInsertNomsit;
			}
			if (Strings.Len(sTokenInit) < 1){
				goto DoneWithInsertNomsit;
			}

			// Truncate the token to conform to database structure
			if (Strings.Len(sTokenInit) > 40){
				// Truncated the same way as in Load, so a later Load of the same word finds this
				// row.
				sTokenInit = Strings.Left(sTokenInit, 40);
			}
		
			// Initialize class variables
			sToken = sTokenInit;
			nLatestDoc = nLatestDocInit;
		
			// Insert the new token
			cmdInsert.SetParam(1, sToken);
			cmdInsert.SetParam(2, nLatestDoc);
			cmdInsert.ExecuteNonQuery();
			// Setting fLoaded here lets ModifyNDoc and Delete run, even though ixToken still holds
			// a previous token's id until Load is called.
			fLoaded = true;
			fFInsert = true;

			// All done:
			DoneWithInsertNomsit:;
			return fFInsert;
		}
	
		/// <summary>
		/// Works only after a successful Load or Insert and updates the row by the current ixToken.
		/// </summary>
		public bool ModifyNDoc(int nLatestDocInit){
			// Initialize vars
			bool fFModifyNDoc = false;
			fFModifyNDoc = false;
		
			// Initialize commands if that hasn't been done yet
			if (fInitCmds != true){
				InitializeCmds();
			}

			// nLatestDocInit isn't numeric
			if (! Information.IsNumeric(nLatestDocInit)){
				goto DoneWithModifyNomsit;
			}
		
			// We haven't loaded from the database yet
			// ie, can't modify - doesn't exist in database
			if (fLoaded != true){
				goto DoneWithModifyNomsit;
			}
		
			// Set the class variable
			nLatestDoc = nLatestDocInit;

			// Modify the nLatestDoc
			cmdModifyNDoc.SetParam(1, nLatestDoc);
			cmdModifyNDoc.SetParam(2, ixToken);
			cmdModifyNDoc.ExecuteNonQuery();
			fFModifyNDoc = true;

			// All done:
			DoneWithModifyNomsit:;
			return fFModifyNDoc;
		}
	
		public RecordSet GetList(){
			// Returns the list of all tokens in the set

			// Initialize vars
			RecordSet rs = null;

			// Initialize commands if that hasn't been done yet
			if (fInitCmds != true){
				InitializeCmds();
			}
			
			// Execute the listing command
			rs = cmdList.Execute();
		
			// Done:
			return rs;
		}
	
		/// <summary>
		/// Selects words last seen before document number nAgeCutoff that also appear fewer than
		/// nMinAppearances times across good and bad counts. For example, with cutoff 500 and
		/// minimum 3, a word with nLatestDoc 420 and counts 1 and 1 is listed.
		/// </summary>
		public RecordSet ListOld(int nAgeCutoff, int nMinAppearances){
			// Return the list of tokens who haven't been seen for
			// nAgeCutOff docs

			RecordSet rs = null;
		
			// Initialize commands if that hasn't been done yet
			if (fInitCmds != true){
				InitializeCmds();
			}
		
			// Execute the listing command
			cmdListOld.SetParam(1, nAgeCutoff);
			cmdListOld.SetParam(2, nMinAppearances);
			rs = cmdListOld.Execute();
		
			// Done:
			return rs;
		}

		public RecordSet ListEmpty(){
			// Returns the list of all empty tokens in the set

			// Initialize vars
			RecordSet rs = null;

			// Initialize commands if that hasn't been done yet
			if (fInitCmds != true){
				InitializeCmds();
			}
			
			// Execute the listing command
			rs = cmdListEmpty.Execute();
		
			// Done:
			return rs;
		}

		/// <summary>
		/// Returns 0 when the query yields no row.
		/// </summary>
		public int RowCount(){
			RecordSet rs = null;
			int nCount = 0;

			nCount = 0;

			// Initialize commands if that hasn't been done yet
			if (fInitCmds != true){
				InitializeCmds();
			}

			// Get the row count
			rs = cmdCountRow.Execute();
			if (rs.EOF != true){
				nCount = Conversion.CLng(rs[0].Value);
			}
			__Global.__Current.CloseRS(ref rs);
			return nCount;
		}

		/// <summary>
		/// Uses ixToken from the last Load. Only TokenAssociation rows are left, since this deletes
		/// from SorterToken alone.
		/// </summary>
		public bool Delete(){
			// Delete the token from the database file
			// Make sure you've loaded the token first.

			// Initialize vars
			bool fDelete = false;
			fDelete = false;

			// Initialize commands if that hasn't been done yet
			if (fInitCmds != true){
				InitializeCmds();
			}

			// Can't delete if it hasn't been loaded from the database
			if (fLoaded != true){
				goto DoneDel;
			}

			// Delete the token
			cmdDelete.SetParam(1, ixToken);
			cmdDelete.ExecuteNonQuery();
			fDelete = true;

			// All done:
			DoneDel:
			return fDelete;
		}

		/// <summary>
		/// Deletes by id directly, so no Load is needed first.
		/// </summary>
		public bool DeleteFromIndex(int ixTokenInit){
			// Delete the token from the database file

			// Initialize vars
			bool fDelete = false;
			fDelete = false;

			// Initialize commands if that hasn't been done yet
			if (fInitCmds != true){
				InitializeCmds();
			}

			// Don't have an index parameter
			if (! Information.IsNumeric(ixTokenInit)){
				goto DoneDel;
			}

			// Delete the token
			cmdDelete.SetParam(1, ixTokenInit);
			cmdDelete.ExecuteNonQuery();
			fDelete = true;

			// All done:
			DoneDel:
			return fDelete;
		}

	}
}
