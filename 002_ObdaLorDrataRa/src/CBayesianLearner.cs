using System;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Updates token and token-area counts when a case is filed or moved. It has two modes:
	/// per-area sorting within an auto-sorted project, and binary spam classification.
	/// </summary>
	internal class CBayesianLearner
	{
		public int ixAreaDestination;
		public int ixAreaSource;
		public int ixProject;
		public int[] rgixArea;
		public string[] rgsToken;
		public int nDoc;

		// Private vars
		private CSorterSetting css;
		private int ixUndecidedArea;
		/// <summary>
		/// Words shorter than this are skipped; at 1 only empty words are dropped.
		/// </summary>
		private int MIN_TOKEN_LEN;
		private bool bBinaryClassification;
		private bool bUndoPrevious;
		private bool bDestinationSwapped;
		private CToken t;
		private CTokenAssociation tqa;

		// Constructor
		internal CBayesianLearner(){
			rgixArea = new int[0];
			rgsToken = new string[0];
			css = new CSorterSetting();
			css.Load();
			t = new CToken();
			tqa = new CTokenAssociation();
			MIN_TOKEN_LEN = 1;
		}

		// Private methods
		private bool LoadAreas(int ixAreaTemp){
			bool fAreaLoaded = false;
			fAreaLoaded = false;

			// Reload the areas associated with the project, and reset the
			// undecided area
			//
			int ixAreaCorrect = ixAreaTemp;

			if (ixAreaCorrect == -1){
				ixAreaCorrect = ixAreaSource;
			}

			CArea a = new CArea();
			if (! a.Load(ixAreaCorrect)) {goto DoneWithLoad;}
			ixProject = a.ixProject;
			CProject p = new CProject();
			if (! p.Load(a.ixProject)) {goto DoneWithLoad;}
			if (! p.IsAutoSorted()) { goto DoneWithLoad; }
			// Type 2 is the area kind treated as undecided here; after this call the area object
			// holds that area.
			if (! a.LoadSingleFromType(2, p.ixProject)) { goto DoneWithLoad; }

			ixUndecidedArea = a.ixArea;

			// List all the areas, and set them in memory
			CAreaList al = new CAreaList();
			al.Load(p.ixProject);
			int nCount = al.Count();
			RecordSet rs = al.ListNow(null, null, null);
			// Sized nCount - 1 on the assumption that the list contains exactly one undecided
			// area, which is the one left out.
			int[] rgixAreaTemp = new int[1 + (nCount-2)];
			int nIndex = 0;
			while(rs.EOF != true){
				// add all areas to the array, excluding undecided
				int ixArea = (int) rs["ixArea"].Value;
				if (Conversion.CLng(ixArea) != Conversion.CLng(ixUndecidedArea)){
					rgixAreaTemp[nIndex] = ixArea;
					nIndex++;
				}
				rs.MoveNext();
			}

			__Global.__Current.CloseRS(ref rs);

			// Check to see that it was loaded into a legitimate array
			if (! Information.IsArray(rgixAreaTemp)){ goto DoneWithLoad; }

			// Set the areas in memory
			rgixArea = rgixAreaTemp;
			fAreaLoaded = true;
			
			// Done:
			DoneWithLoad:;
			return fAreaLoaded;
		}

		/// <summary>
		/// The order matters here. The areas must be loaded before UpdateAreaCount, so the
		/// undecided area is known, and the spam swap comes after the counts.
		/// </summary>
		private bool PrepareToLearn(){
			// Update area total - this should be called after the destination and source
			// are both set properly

			bool fPrepared = false;
			fPrepared = false;

			if (! bBinaryClassification){
				if (! LoadAreas(ixAreaDestination)) { goto DoneWithPrepare;	}
			}else{ 
				// if it's binary classification ...
				ixUndecidedArea = -1;
				ixProject = -1;
			}
			
			if (! UpdateAreaCount()) { goto DoneWithPrepare; }

			if (bBinaryClassification){
				if (! SetDestinationToSpam()) { goto DoneWithPrepare; }
			}else{
				// A case filed into the undecided area teaches nothing, so learning stops here.
				if (ixAreaDestination == ixUndecidedArea) { goto DoneWithPrepare; }
			}
			fPrepared = true;

			// Done:
			DoneWithPrepare:;
			return fPrepared;
		}
		
		/// <summary>
		/// Keeps the destination when it is the type 3 area. Otherwise the destination becomes the
		/// source and bDestinationSwapped records this, so later increments count as bad rather
		/// than good.
		/// </summary>
		private bool SetDestinationToSpam(){
			// We're binary classifying, so we do BBN auto-spam, and need to
			// swap the destination area with the spam area, if destination is
			// it.  Note that CDoc counts only get updated with the source,
			// which isn't what we want.  We want the destination count to be
			// + 1

			// If it's not swapped, we need to switch the destination area with
			// the source area
			// UpdateAreaCount takes care of updating the CDoc count, so we
			// don't need to do it again.  Again, let me restate because I
			// spent some debugging time on this ... UpdateAreaCount DOES
			// take care of updating CDoc

			CArea a = null;
			bool fSetPrepareToSpam = false;
			
			fSetPrepareToSpam = false;
			bDestinationSwapped = false;

			a = new CArea();
			if (! a.Load(ixAreaDestination)) { goto DoneWithPrepareToSpam; }

			if (Conversion.CLng(a.nType) != Conversion.CLng(3)){
				ixAreaDestination = ixAreaSource;
				bDestinationSwapped = true;
			}

			fSetPrepareToSpam = true;

			// Done:
			DoneWithPrepareToSpam:;
			return fSetPrepareToSpam;
		}

		// Public methods
		public bool LearnTokens(CTokenBag tokenBag, int ixAreaDestinationInit, int ixAreaSourceInit, bool bUndoPreviousInit, bool bBinaryClassificationInit){
			string sTokenTemp = null;
			System.Collections.IEnumerator enumTokenList = null;
			bool fLearned = false;
			fLearned = false;
		
			// Check the input parameters to make sure they're not empty and Read the array in from the strTokenBag
			// If there are no tokens, bomb out
			if (! Information.IsNumeric(ixAreaDestinationInit)){ goto DoneWithLearn; }
			if (! Information.IsNumeric(ixAreaSourceInit)) { goto DoneWithLearn; }
			rgsToken = tokenBag.GetTokenArray();
			if (! Information.IsArray(rgsToken)) { goto DoneWithLearn; }
			
			// Initialize params to class variables and private vars
			ixAreaDestination = ixAreaDestinationInit;
			ixAreaSource = ixAreaSourceInit;
			bUndoPrevious = bUndoPreviousInit;
			bBinaryClassification = bBinaryClassificationInit;

			// Do any initialization necesssary
			if (! PrepareToLearn()) { goto DoneWithLearn; }

			// For each token
			enumTokenList = rgsToken.GetEnumerator();
			while (enumTokenList.MoveNext()) {
				sTokenTemp = (string) enumTokenList.Current;

				// Skip tokens that are too short
				if (Strings.Len(sTokenTemp) < MIN_TOKEN_LEN) {
					goto ContinueLoop;
				}

				// load token
				if (! t.Load(sTokenTemp)){
					// Don't insert it if it's an undecided document
					if (ixAreaDestination != Conversion.CLng(ixUndecidedArea)){

						// it wasn't found, so insert it in the tokens table
						t.Insert(sTokenTemp, nDoc);

						// then grab it back out so that we have the id stored in ixToken
						if (t.Load(sTokenTemp)){
							// Reached only for a new word, so its new association is created right
							// away.
							InsertNewAssociation(t.ixToken);
						}
					}
				}else{ 
					// it was found
					// Don't modify ndoc if it's an undecided document
					if (Conversion.CLng(ixAreaDestination) != Conversion.CLng(ixUndecidedArea)){

						// Refreshes the word's age so that ListOld does not prune it.
						t.ModifyNDoc(nDoc);

						// load the TokenAssociation
						if (! tqa.Load(t.ixToken, ixAreaDestination)){
						
							// the token/area association isn't there, so insert it
							InsertNewAssociation(t.ixToken);

						}else{ // the association is in there, so increment the count

							// do the work
							if (bBinaryClassification){
								if (bDestinationSwapped){
									tqa.IncrementBadCount();
								}else{
									tqa.IncrementGoodCount();
								}
							}else{
								tqa.IncrementGoodCount();
								// In sorting mode one good count here adds one bad count to every
								// other area's association for the word.
								tqa.IncrementOtherBadCounts();
							}
						}
					}

					// still in the if, so this should only get called when the token was there
					// but they want to undo it now
					if (bUndoPrevious) {
						// pull the wrong association out of the sandbox
						FixWrongAssociation(t.ixToken);
					}
				}
				ContinueLoop:
					;					
			}
			fLearned = true;

			// Done:
			DoneWithLearn:;
			return fLearned;
		}
		
		/// <summary>
		/// Creates the word's association with the destination, counting 1 good, or 1 bad when
		/// swapped. In sorting mode it also makes sure every other project area has an association
		/// and recomputes its bad count.
		/// </summary>
		private void InsertNewAssociation(int ixToken){
			// Insert an area association whose value was never seen before for a particular token.

			// Note: if nType = 2 or Spam, and (bBinaryClassification = false)
			// you have a problem because we don't know which area has the
			// Ndoc of 1 (which totally messes up attention stuff when you run
			// it)

			int ixAreaTemp = 0;

			if (! bBinaryClassification || ! bDestinationSwapped){
				tqa.Insert(ixToken, ixProject, ixAreaDestination, 1, 0);
			} else {
				tqa.Insert(ixToken, ixProject, ixAreaDestination, 0, 1);
			}

			// if we are there because we're running a binary classifier, why 
			// update the bad messages for all areas?  We don't have to because
			// when we score, only the two areas are taken into account ...
			// this eliminates at least one n science numerical questionable error
			// when we had undecided and spam possible, because we were constantly
			// swapping
			
			if (bBinaryClassification){ return; }

			// This recomputes from the current tqa row, which is the association just inserted.
			tqa.CalcAndSetBadCount();

			if (! tqa.AllAssociationsExist(rgixArea)){

				foreach (int intAreaTemp in rgixArea) {
					ixAreaTemp = intAreaTemp;
					if (ixAreaTemp != ixAreaDestination){
						if (! tqa.Load(ixToken, ixAreaTemp)){
							tqa.Insert(ixToken, ixProject, ixAreaTemp, 0, 0);
						}
						tqa.CalcAndSetBadCount();
					}
				}
			}else{
				tqa.IncrementOtherBadCounts();
			}
		}

		/// <summary>
		/// Takes back one earlier count for a case that is being moved. In binary mode the
		/// destination association is adjusted; otherwise the source loses one good count and the
		/// other areas each lose one bad count.
		/// </summary>
		private bool FixWrongAssociation(int ixToken){
			bool fFix = false;
			fFix = false;

			if (bBinaryClassification){
				if (! tqa.Load(ixToken, ixAreaDestination)) { goto DoneWithFix; }

				// well we don't think this document is in this area, so we have to adjust
				// the association to not count the message in the goodmsg count any more
				if (bDestinationSwapped){
					// If we've swapped the areas, then we want to fix the
					// destination association to weight the token in this
					// document towards spam, so we put the document in the
					// bad category.
					tqa.DecrementGoodCount();
				}else{
					// If it hasn't been swapped it means the destination is
					// spam, and we realized this is legit mail.  The
					// association is pointing towards Spam correctly, but it
					// needs to be adjusted to point away from it, so
					// decrementing the bad count is appropriate
					tqa.DecrementBadCount();
				}
			} else {

				// if we get here it means that bayesian spam detection is off, and we want the earlier
				// mistake to be cleared from the network, and undo the association

				// load the token/area association
				if (! tqa.Load(ixToken, ixAreaSource)) { goto DoneWithFix; }
	
				// it's not bBinaryClassification, so just decrement the source
				tqa.DecrementGoodCount();
				tqa.DecrementOtherBadCounts();
			}

			// We've made it this far, so the fix was a success!
			fFix = true;

			// Done:
			DoneWithFix:;
			return fFix;
		}

		/// <summary>
		/// Adds one to the destination's cDoc and, when undoing, removes one from the source's.
		/// nDoc is then set to the total, which serves as the clock for token age.
		/// </summary>
		private bool UpdateAreaCount(){
			// UpdateAreaCount() - move messages associated with an area between areas,
			// and update statistics in the areas
			
			// Load the source and destination areas
			CArea aTemp = null;
			CArea aTemp2 = null;
			bool fFUpdateAreaCount = false;
			fFUpdateAreaCount = false;
			aTemp = new CArea();
			aTemp2 = new CArea();

			// If the destination area isn't undecided, increment its CDoc count
			if (Conversion.CLng(ixAreaDestination) != Conversion.CLng(ixUndecidedArea)){
				if (aTemp.Load(ixAreaDestination)) {
					aTemp.IncrementDocCount();
				}
			}

			// If bUndoPrevious, the source isn't undecided (why the destination hasn't
			// been updated, but you just have to do it .. next time someone looks at this it
			// may make more sense) and you can load the source area, decrement its count
			if (bUndoPrevious && Conversion.CLng(ixAreaSource) != Conversion.CLng(ixUndecidedArea)){
				if (aTemp2.Load(ixAreaSource)) {
					aTemp2.DecrementDocCount();
				}
			}

			// Set the nDoc - class variable.  The total bugs seen thus far.
			nDoc = aTemp.SumCDoc();
	
			// All done:
			fFUpdateAreaCount = true;

			return fFUpdateAreaCount;
		}

		/// <summary>
		/// A new area starts with no good counts. Its bad count per word is the sum of that word's
		/// good counts in the project; for example, good counts of 3 and 2 in other areas give a
		/// bad count of 5.
		/// </summary>
		public bool InsertAreaAssociations(int ixAreaTemp){
			CArea a = null;
			CCmd cmd = null;
			bool fFInsertAreaAssoc = false;
			fFInsertAreaAssoc = false;

			// Make sure Area is there
			if (! Information.IsNumeric(ixAreaTemp)) { goto DoneWithInsertAssoc; }
			a = new CArea();
			if (! a.Load(ixAreaTemp)) { goto DoneWithInsertAssoc; }
			ixProject = a.ixProject;

			// For each token in the project, insert an association for the new area
			// whose bad count is the sum of the token's good counts in the project
			//
			cmd = __Global.__Current.GetCmd("INSERT INTO TokenAssociation " +
				" (ixToken, ixArea, cGood, cBad, ixProject)  " +
				"SELECT " +
				" TokenAssociation.ixToken as ixToken, " +
				" ? AS ixArea, " +
				" 0 AS cGood, " +
				" SUM(TokenAssociation.cGood) as cBad, " +
				" ? AS ixProject " +
				" FROM TokenAssociation " +
				" WHERE ixProject = ? " +
				" GROUP BY TokenAssociation.ixToken", "III");
			cmd.SetParam(1, ixAreaTemp);
			cmd.SetParam(2, ixProject);
			cmd.SetParam(3, ixProject);
			cmd.ExecuteNonQuery();
			fFInsertAreaAssoc = true;

			DoneWithInsertAssoc:;
			return fFInsertAreaAssoc;
		}

		/// <summary>
		/// The steps must run in this order: snapshot the area's good counts, subtract them from
		/// the other areas' bad counts, clamp at zero, delete, and drop the snapshot. Deleting
		/// first would lose the counts that are needed.
		/// </summary>
		public bool DeleteAreaAssociations(int ixAreaTemp){
			CArea a = null;
			CCmd cmd = null;
			bool fFDeleteAreaAssoc = false;

			fFDeleteAreaAssoc = false;
			if (! Information.IsNumeric(ixAreaTemp)) { goto DoneWithDelAssoc; }
			a = new CArea();
			if (! a.Load(ixAreaTemp)) { goto DoneWithDelAssoc; }
			ixProject = a.ixProject;

			// Create temp table
			if (__Global.__Current.g_fMySQL){
				// MySQL cannot use SELECT INTO to create a table, so it needs CREATE TEMPORARY
				// TABLE.
				cmd = __Global.__Current.GetCmd("CREATE TEMPORARY TABLE tmpTA " +
					"SELECT ixToken, cGood " +
					"FROM TokenAssociation " +
					"WHERE ixArea = ?", "I");
			}else{
				cmd = __Global.__Current.GetCmd("SELECT ixToken, cGood " +
					"INTO tmpTA " +
					"FROM TokenAssociation " +
					"WHERE ixArea = ?", "I");
			}
			cmd.SetParam(1, ixAreaTemp);
			cmd.ExecuteNonQuery();

			// Update the bad message count in the other area associations
			if (__Global.__Current.g_fMSSQL){
				// UPDATE with joins is written differently on SQL Server than on MySQL and the
				// fallback engine.
				cmd = __Global.__Current.GetCmd("UPDATE TokenAssociation " +
					"SET cBad = TokenAssociation.cBad - tmpTA.cGood " +
					"FROM TokenAssociation, tmpTA " +
					"WHERE tmpTA.ixToken = TokenAssociation.ixToken AND ixProject = ?", "I");
			}else{
				cmd = __Global.__Current.GetCmd("UPDATE TokenAssociation " +
					"INNER JOIN tmpTA on tmpTA.ixToken = TokenAssociation.ixToken " +
					"SET TokenAssociation.cBad = TokenAssociation.cBad - tmpTA.cGood " +
					"WHERE ixProject = ?", "I");
			}
			cmd.SetParam(1, ixProject);
			cmd.ExecuteNonQuery();

			// I don't think I can calculate and run an update statement in a
			// single statement, so I'm just going to do it in two steps.  One
			// drawback to this is that it will take twice as long.  Another
			// drawback is that I don't know how much faster the UPDATE will be
			// (I'm fudging a lot of details here)
			// Fix the values that are less than zero, and shouldn't be
			cmd = __Global.__Current.GetCmd("UPDATE TokenAssociation SET cBad = 0 WHERE cBad < 0", "I");
			cmd.ExecuteNonQuery();

			// Delete the old associations
			cmd = __Global.__Current.GetCmd("DELETE FROM TokenAssociation WHERE ixArea = ?", "I");
			// Allows 600 seconds, since an area can have very many association rows.
			cmd.SetCommandTimeout(600);
			cmd.SetParam(1, ixAreaTemp);
			cmd.ExecuteNonQuery();

			// Blow away the temporary table
			cmd = __Global.__Current.GetCmd("DROP TABLE tmpTA", "");
			cmd.ExecuteNonQuery();

			// All done:
			fFDeleteAreaAssoc = true;
			DoneWithDelAssoc:;
			return fFDeleteAreaAssoc;
		}

		public bool DeleteProjectAssociations(int ixProjectTemp){
			CCmd cmd = null;
			bool fDeleted = false;

			fDeleted = false;
			if (! Information.IsNumeric(ixProjectTemp)){ goto DoneWithDel; }
			cmd = __Global.__Current.GetCmd("DELETE FROM TokenAssociation WHERE ixProject = ?", "I");
			cmd.SetParam(1, ixProjectTemp);
			cmd.SetCommandTimeout(120);
			cmd.ExecuteNonQuery();

			// all done:
			fDeleted = true;
			
			DoneWithDel:;
			return fDeleted;
		}

		/// <summary>
		/// Clears everything learned across all projects and marks every case as not trained, so
		/// retraining starts from zero.
		/// </summary>
		public void Reset(){
			// Blow away all the tokens and token associations that have been built up.
			// Then you're left with a fresh sandbox!
			
			__Global.__Current.dbGlobal.ExecuteNonQuery("DELETE FROM SorterToken");
			__Global.__Current.dbGlobal.ExecuteNonQuery("DELETE FROM TokenAssociation");
			__Global.__Current.dbGlobal.ExecuteNonQuery("UPDATE Bug SET nStatType = 0");
			__Global.__Current.dbGlobal.ExecuteNonQuery("UPDATE Bug SET fTrained = 0");
			__Global.__Current.dbGlobal.ExecuteNonQuery("UPDATE Area SET cDoc = 0");
		}

		public void ResetStatistics(int ixProject){
			if (! Information.IsNumeric(ixProject)){ goto DoneResetStats; }

			CCmd cmd = __Global.__Current.GetCmd("UPDATE Bug SET nStatType = 0 WHERE ixProject = ?", "I");
			cmd.SetParam(1, ixProject);
			cmd.ExecuteNonQuery();

			DoneResetStats:;
		}

	}
}
