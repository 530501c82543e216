/*
 * Keeps good and bad counts per token and area in the TokenAssociation table, with one instance
 * mirroring one row keyed by ixToken and ixArea. Load or Insert must succeed first: they fill the
 * public fields and set fLoaded, and each row-level update checks fLoaded and uses those fields as
 * its key. Increments run in SQL and are copied into the fields, while decrements and SetBadCount
 * compute the new value in memory and write it as an absolute value. The "other" methods and
 * CalcAndSetBadCount reach the same token's rows in the project's other areas, and the list and
 * count methods scan the whole table.
 */
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	internal class CTokenAssociation
	{
		public int ixToken;
		public int ixArea;
		public int ixProject;
		public int cGood;
		public int cBad;
		
		/// <summary>
		/// Set only by a successful Load or by Insert; each row-level update and Delete returns
		/// false while it is false.
		/// </summary>
		public bool fLoaded;
		/// <summary>
		/// Lets InitializeCmds run once per instance; each public method checks it before using any
		/// command.
		/// </summary>
		private bool fInitCmds;
		
		private CCmd cmdInsert;
		private CCmd cmdLoad;
		
		private CCmd cmdIncGood;
		private CCmd cmdDecGood;
		private CCmd cmdIncBad;
		private CCmd cmdDecBad;
		private CCmd cmdSetBad;
		
		
		private CCmd cmdCalcBad;
		private CCmd cmdIncOtherBad;
		private CCmd cmdDecOtherBad;
		
		private CCmd cmdListHapax;
		private CCmd cmdCountHapax;
		private CCmd cmdListFree;
		private CCmd cmdCountFree;
		
		private CCmd cmdCountAssoc;
		private CCmd cmdCountRow;
		
		private CCmd cmdDelete;
		private CCmd cmdDeleteGroup;
		
		internal CTokenAssociation()
		{
			fLoaded = false; 
			fInitCmds = false; 
		}
		
		/// <summary>
		/// Prepares all commands on first use. In each GetCmd call the second string has one
		/// character per ? placeholder, and SetParam indexes count from 1 in placeholder order.
		/// </summary>
		private void InitializeCmds()
		{
			cmdInsert = __Global.__Current.GetCmd(@"INSERT INTO TokenAssociation 			  (ixToken, 			   ixProject, 			   ixArea, 			   cGood, 			   cBad)      VALUES (?, 			   ?, 			   ?, 			   ?, 			   ?)", "IIIII");
			
			cmdLoad = __Global.__Current.GetCmd(@"SELECT cGood,        cBad,        ixProject   FROM TokenAssociation  WHERE ixArea = ?    AND ixToken = ? ", "II");
			
			cmdIncGood = __Global.__Current.GetCmd(@"UPDATE TokenAssociation 	  SET cGood = cGood+1  WHERE ixArea = ?    AND ixToken = ?", "II");
			// Unlike cmdIncGood, this takes the new count as its first parameter, so the in-memory
			// value replaces whatever the row holds.
			cmdDecGood = __Global.__Current.GetCmd(@"UPDATE TokenAssociation 	  SET cGood = ?  WHERE ixArea = ?    AND ixToken = ?", "III");
			cmdIncBad = __Global.__Current.GetCmd(@"UPDATE TokenAssociation 	 SET cBad = cBad+1  WHERE ixArea = ?    AND ixToken = ?", "II");
			cmdDecBad = __Global.__Current.GetCmd(@"UPDATE TokenAssociation 	 SET cBad = ?  WHERE ixArea = ?    AND ixToken = ?", "III");
			cmdSetBad = __Global.__Current.GetCmd(@"UPDATE TokenAssociation 	 SET cBad = ?  WHERE ixArea = ?    AND ixToken = ?", "III");
			
			
			// Sums cGood across the other areas of the same project for this token;
			// CalcAndSetBadCount stores the result as this row's cBad.
			cmdCalcBad = __Global.__Current.GetCmd(@"SELECT SUM(cGood)   FROM TokenAssociation  WHERE ixArea <> ?    AND ixProject = ?    AND ixToken = ?", "III");
			cmdIncOtherBad = __Global.__Current.GetCmd(@"UPDATE TokenAssociation    SET cBad = cBad+1  WHERE ixArea <> ?    AND ixProject = ?    AND ixToken = ?", "III");
			// The cBad > 0 condition keeps stored counts from going below zero.
			cmdDecOtherBad = __Global.__Current.GetCmd(@"UPDATE TokenAssociation    SET cBad = cBad-1  WHERE ixArea <> ?    AND ixProject = ?    AND ixToken = ?    AND cBad > 0", "III");
			
			cmdListHapax = __Global.__Current.GetCmd(@"SELECT ixToken   FROM TokenAssociation WHERE cGood = 1   AND cBad = 0", "");
			// Each matching row has cGood = 1, so the sum equals the number of such rows, and it
			// is NULL when none match.
			cmdCountHapax = __Global.__Current.GetCmd(@"SELECT SUM(cGood)   FROM TokenAssociation WHERE cGood = 1   AND cBad = 0", "");
			
			cmdListFree = __Global.__Current.GetCmd(@"SELECT DISTINCT ixToken   FROM TokenAssociation WHERE cGood = 0   AND cBad = 0", "");
			cmdCountFree = __Global.__Current.GetCmd(@"SELECT COUNT(DISTINCT(ixToken))   FROM TokenAssociation WHERE cGood = 0   AND cBad = 0", "");
			
			cmdCountAssoc = __Global.__Current.GetCmd(@"SELECT COUNT(ixToken)   FROM TokenAssociation  WHERE ixToken = ?    AND ixProject = ?", "II");
			cmdCountRow = __Global.__Current.GetCmd(@"SELECT COUNT(ixToken)   FROM TokenAssociation", "");
			
			// Parameter order here is token then area, the reverse of cmdLoad and the update
			// commands.
			cmdDelete = __Global.__Current.GetCmd(@"DELETE FROM TokenAssociation   WHERE ixToken = ?     AND ixArea = ?", "II");
			// Removes the token's rows in every area and project.
			cmdDeleteGroup = __Global.__Current.GetCmd(@"DELETE FROM TokenAssociation       WHERE ixToken = ?", "I");
			
			fInitCmds = true;
		}
		
		/// <summary>
		/// Fills the counts and project from the stored row. Returns false and clears fLoaded
		/// when no row exists for this token and area, so the mutating methods below stay
		/// inert until Load or Insert succeeds.
		/// </summary>
		public bool Load(int ixTokenInit, int ixAreaInit)
		{
			RecordSet RS = null;
			bool fReturnVal = false;
			
			fReturnVal = false;
			
			
			if (! fInitCmds ) { InitializeCmds(); }
			
			if (Information.IsNumeric(ixTokenInit))
			if (Information.IsNumeric(ixAreaInit))
			{
				
				ixToken = ixTokenInit;
				ixArea = ixAreaInit;
				// Cleared before the query so a missing row leaves the instance unloaded even
				// after an earlier successful Load; the counts and ixProject keep their previous
				// values in that case.
				fLoaded = false;
				
				cmdLoad.SetParam(1, ixArea);
				cmdLoad.SetParam(2, ixToken);
				RS = cmdLoad.Execute();
				
				
				
				if (! (RS.EOF)) 
				{
					
					cGood = __Global.__Current.NullToZero(RS[0]);
					cBad = __Global.__Current.NullToZero(RS[1]);
					ixProject = __Global.__Current.NullToZero(RS[2]);
					
					fLoaded = true;
					fReturnVal = true;
				}
				
				__Global.__Current.CloseRS(ref RS);
				
			}
			
			return fReturnVal;
		}
		
		
		public bool Insert(int ixTokenInit, int ixProjectInit, int ixAreaInit, int cGoodInit, int cBadInit)
		{
			bool fReturnVal = false;
			fReturnVal = false;
			
			
			if (! fInitCmds ) { InitializeCmds(); }
			
			if (Information.IsNumeric(ixTokenInit))
			if (Information.IsNumeric(ixProjectInit))
			if (Information.IsNumeric(ixAreaInit))
			if (Information.IsNumeric(cGoodInit))
			if (Information.IsNumeric(cBadInit))
			{
				ixToken = ixTokenInit;
				ixProject = ixProjectInit;
				ixArea = ixAreaInit;
				cGood = cGoodInit;
				cBad = cBadInit;
				
				cmdInsert.SetParam(1, ixToken);
				cmdInsert.SetParam(2, ixProject);
				cmdInsert.SetParam(3, ixArea);
				cmdInsert.SetParam(4, cGood);
				cmdInsert.SetParam(5, cBad);
				// fLoaded is set right after without reading any result from the insert.
				cmdInsert.ExecuteNonQuery();
				
				fLoaded = true;
				
				fReturnVal = true;
			}
			
			return fReturnVal;
		}
		
		
		
		public bool IncrementGoodCount()
		{
			bool fReturnVal = false;
			
			fReturnVal = false;
			
			
			if (! fInitCmds ) { InitializeCmds(); }
			
			if (Information.IsNumeric(ixArea))
			if (Information.IsNumeric(ixToken))
			if (fLoaded)
			{
				cmdIncGood.SetParam(1, ixArea);
				cmdIncGood.SetParam(2, ixToken);
				cmdIncGood.ExecuteNonQuery();
				
				// Mirrors the SQL increment so the field matches the row without reloading.
				cGood++;
				
				fReturnVal = true;
			}
			
			return fReturnVal;
		}
		
		
		
		
		public bool DecrementGoodCount()
		{
			bool fReturnVal;
			
			fReturnVal = false;
			
			
			if (! fInitCmds ) { InitializeCmds(); }
			
			if (Information.IsNumeric(ixArea))
			if (Information.IsNumeric(ixToken))
			if (fLoaded)
			{
				// Computed from the in-memory count, then clamped: with cGood 0 the step gives -1,
				// which is stored as 0.
				cGood = cGood - 1;
				
				if (cGood < 0)
				{
					cGood = 0;
				}
				
				cmdDecGood.SetParam(1, cGood);
				cmdDecGood.SetParam(2, ixArea);
				cmdDecGood.SetParam(3, ixToken);
				// Writes the absolute value, so any change made to the row since it was loaded is
				// replaced.
				cmdDecGood.ExecuteNonQuery();
				
				fReturnVal = true;
			}
			
			return fReturnVal;
		}
		
		
		public bool IncrementBadCount()
		{
			bool fReturnVal;
			
			fReturnVal = false;
			
			
			if (! fInitCmds ) { InitializeCmds(); }
			
			if (Information.IsNumeric(ixArea))
			if (Information.IsNumeric(ixToken))
			if (fLoaded)
			{
				cmdIncBad.SetParam(1, ixArea);
				cmdIncBad.SetParam(2, ixToken);
				cmdIncBad.ExecuteNonQuery();
				
				cBad++;
				
				fReturnVal = true;
			}
			
			return fReturnVal;
		}
		
		
		public bool DecrementBadCount()
		{
			bool fReturnVal;
			
			fReturnVal = false;
			
			
			if (! fInitCmds ) { InitializeCmds(); }
			
			if (Information.IsNumeric(ixArea))
			if (Information.IsNumeric(ixToken))
			if (fLoaded)
			{
				// Same clamp as the good count: a cBad of 0 stays 0.
				cBad = cBad - 1;
				
				if (cBad < 0)
				{
					cBad = 0;
				}
				
				cmdDecBad.SetParam(1, cBad);
				cmdDecBad.SetParam(2, ixArea);
				cmdDecBad.SetParam(3, ixToken);
				cmdDecBad.ExecuteNonQuery();
				
				fReturnVal = true;
			}
			
			return fReturnVal;
		}
		
		
		public bool SetBadCount(int cBadInit)
		{
			bool fReturnVal;
			
			fReturnVal = false;
			
			if (! fInitCmds ) { InitializeCmds(); }
			
			if (Information.IsNumeric(ixArea))
			if (Information.IsNumeric(ixToken))
			if (Information.IsNumeric(cBadInit))
			if (fLoaded)
			{
				// Negative input is stored as 0; SetBadCount(-3) writes 0 and returns true.
				cBad = cBadInit;
				
				if (cBad < 0)
				{
					cBad = 0;
				}
				
				cmdSetBad.SetParam(1, cBad);
				cmdSetBad.SetParam(2, ixArea);
				cmdSetBad.SetParam(3, ixToken);
				cmdSetBad.ExecuteNonQuery();
				
				fReturnVal = true;
			}
			
			return fReturnVal;
		}
		
		
		/// <summary>
		/// Makes this row's bad count the total good count of the same token in the project's other
		/// areas; cGood 2 in area B and 5 in area C gives cBad 7 for area A.
		/// </summary>
		public bool CalcAndSetBadCount()
		{
			RecordSet RS = null;
			bool fReturnVal;
			
			fReturnVal = false;
			
			if (! fInitCmds ) { InitializeCmds(); }
			
			if (Information.IsNumeric(ixArea))
			if (Information.IsNumeric(ixToken))
			if (fLoaded)
			{
				cmdCalcBad.SetParam(1, ixArea);
				cmdCalcBad.SetParam(2, ixProject);
				cmdCalcBad.SetParam(3, ixToken);
				
				RS = cmdCalcBad.Execute();
				
				
				// SUM with no matching rows still returns one row holding NULL, so that case goes
				// through NullToZero; the else branch covers an empty result set.
				if (! RS.EOF)
				{
					cBad = __Global.__Current.NullToZero(RS[0]);
				}
				else
				{
					cBad = 0;
				}
				
				__Global.__Current.CloseRS(ref RS);
				
				// SetBadCount repeats the fLoaded checks and does the write, and its result
				// becomes this method's result.
				fReturnVal = SetBadCount(cBad);
				
			}
			
			return fReturnVal;
		}
		
		/// <summary>
		/// Adds one to cBad on the token's row in each other area of the same project; this
		/// instance's own cBad and fields are not touched.
		/// </summary>
		public bool IncrementOtherBadCounts()
		{
			bool fReturnVal;
			
			fReturnVal = false;
			
			
			if (! fInitCmds ) { InitializeCmds(); }
			
			if (Information.IsNumeric(ixArea))
			if (Information.IsNumeric(ixToken))
			if (fLoaded)
			{
				cmdIncOtherBad.SetParam(1, ixArea);
				cmdIncOtherBad.SetParam(2, ixProject);
				cmdIncOtherBad.SetParam(3, ixToken);
				cmdIncOtherBad.ExecuteNonQuery();
				
				fReturnVal = true;
			}
			
			return fReturnVal;
		}
		
		
		/// <summary>
		/// Subtracts one from those same rows, skipping any whose cBad is already zero.
		/// </summary>
		public bool DecrementOtherBadCounts()
		{
			bool fReturnVal;
			
			fReturnVal = false;
			
			
			if (! fInitCmds ) { InitializeCmds(); }
			
			if (Information.IsNumeric(ixArea))
			if (Information.IsNumeric(ixToken))
			if (fLoaded)
			{
				cmdDecOtherBad.SetParam(1, ixArea);
				cmdDecOtherBad.SetParam(2, ixProject);
				cmdDecOtherBad.SetParam(3, ixToken);
				cmdDecOtherBad.ExecuteNonQuery();
				
				fReturnVal = true;
				
			}
			
			return fReturnVal;
		}
		
		
		
		/// <summary>
		/// Counts the token's rows in its project across all areas, this one included, and compares
		/// that number to the array length; the area numbers themselves are never read. For nAreas
		/// {4, 7, 9}, UBound is 2, so exactly 3 rows are needed.
		/// </summary>
		public bool AllAssociationsExist(int[] nAreas)
		{
			RecordSet RS = null;
			int iOuter;
			bool fReturnVal;
			
			fReturnVal = false;
			
			if (! fInitCmds ) { InitializeCmds(); }
			
			if (Information.IsArray(nAreas))
			if (fLoaded)
			{
				cmdCountAssoc.SetParam(1, ixToken);
				cmdCountAssoc.SetParam(2, ixProject);
				RS = cmdCountAssoc.Execute();
				
				if (! RS.EOF)
				{
					iOuter = __Global.__Current.NullToZero(RS[0]);
					
					if (iOuter == Information.UBound(nAreas) + 1)
					{
						fReturnVal = true;
					}
				}
				
				__Global.__Current.CloseRS(ref RS);
				
			}
			
			return fReturnVal;
		}
		
		
		
		
		/// <summary>
		/// Returns the open RecordSet of tokens whose only count is a single good; the caller reads
		/// and closes it.
		/// </summary>
		public RecordSet ListHapax()
		{
			RecordSet RS = null;
			
			if (! fInitCmds) { InitializeCmds(); }
			
			RS = cmdListHapax.Execute();
			
			return RS;
		}
		
		
		public int HapaxCount()
		{
			RecordSet RS = null;
			int iReturnVal;
			
			iReturnVal = 0;
			
			if (! fInitCmds) { InitializeCmds(); }
			
			RS = cmdCountHapax.Execute();
			
			if (! RS.EOF)
			{
				// The NULL from SUM over no rows becomes 0 here.
				iReturnVal = __Global.__Current.NullToZero(RS[0]);
			}
			
			__Global.__Current.CloseRS(ref RS);
			
			return iReturnVal;
		}
		
		
		/// <summary>
		/// Tokens with both counts at zero; DISTINCT collapses a token that has several such rows
		/// into one entry.
		/// </summary>
		public RecordSet ListFree()
		{
			RecordSet RS = null;
			
			if (! fInitCmds) { InitializeCmds(); }
			
			RS = cmdListFree.Execute();
			
			return RS;
		}

		
		public int FreeCount()
		{
			RecordSet RS = null;
			int iReturnVal;
			
			iReturnVal = 0;
			
			if (! fInitCmds) { InitializeCmds(); }
			
			RS = cmdCountFree.Execute();
			
			if (! RS.EOF)
			{
				// Guards the conversion against a non-numeric value in the first column.
				if (Information.IsNumeric(RS[0].Value) )
				{
					iReturnVal = Conversion.CLng(RS[0].Value);
				}
			}
			
			__Global.__Current.CloseRS(ref RS);
			
			return iReturnVal;
		}
		
		public int RowCount()
		{
			RecordSet RS = null;
			int iReturnVal;
			
			iReturnVal = 0;
			
			if (! fInitCmds) { InitializeCmds(); }
			
			RS = cmdCountRow.Execute();
			
			// COUNT always yields one row, so this branch runs even on an empty table and returns
			// 0.
			if (! RS.EOF)
			{
				iReturnVal = Conversion.CLng(RS[0].Value);
			}
			
			__Global.__Current.CloseRS(ref RS);
			
			return iReturnVal;
		}
		
		
		/// <summary>
		/// Removes only this token's row for this area; fLoaded and the fields stay as they were,
		/// so row-level updates still pass their checks afterwards.
		/// </summary>
		public bool Delete()
		{
			bool fReturnVal;
			
			fReturnVal = false;
			
			if (! fInitCmds) { InitializeCmds(); }
			
			if (Information.IsNumeric(ixToken))
			if (Information.IsNumeric(ixArea))
			if (fLoaded)
			{
				cmdDelete.SetParam(1, ixToken);
				cmdDelete.SetParam(2, ixArea);
				cmdDelete.ExecuteNonQuery();
				
				fReturnVal = true;
			}
			
			return fReturnVal;
		}
		
		
		
		/// <summary>
		/// Needs no Load: it takes the token directly and deletes its rows everywhere.
		/// </summary>
		public bool DeleteGroupFromIndex(int ixTokenInit)
		{
			bool fReturnVal;
			
			fReturnVal = false;
			
			if (! fInitCmds) { InitializeCmds(); }
			
			if (Information.IsNumeric(ixTokenInit))
			{
				cmdDeleteGroup.SetParam(1, ixTokenInit);
				cmdDeleteGroup.ExecuteNonQuery();
				fReturnVal = true;
			}
			
			return fReturnVal;
		}
		
	} // CTokenAssociation
} // ObdaLor.DrataRa
