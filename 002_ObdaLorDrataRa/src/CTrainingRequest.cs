/*
 * Works through a queue of training requests stored in TrainingRequest, each holding a bug, a
 * discussion topic and a from/to area pair. LoadNextRequest loads the row with the lowest
 * ixRequest, and PerformRequest acts on it according to which ids are set and then deletes it. The
 * values -1 and -2 in ixBug and ixDiscussTopic mark requests that are not about a single bug or
 * topic: both -1 means an area association change, both -2 a project deletion.
 */
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	internal class CTrainingRequest
	{
		
		public int ixRequest;
		public int ixBug;
		public int ixDiscussTopic;
		public int ixAreaFrom;
		public int ixAreaTo;
		
		private bool fInitCmds;
		private CCmd cmdInsert;
		private CCmd cmdLoad;
		private CCmd cmdList;
		private CCmd cmdCountRow;
		private CCmd cmdDelete;
		private CCmd cmdTopIndex;
		private CCmd cmdAreaRequest;
		
		internal CTrainingRequest()
		{
			fInitCmds = false;
			
			// Default to the marker value so a fresh instance names no bug or topic.
			ixBug = -1;
			ixDiscussTopic = -1;
		}
		
		
		private void InitializeCmds()
		{
			cmdInsert = __Global.__Current.GetCmd(@"INSERT   INTO TrainingRequest 	   (ixBug, 		ixDiscussTopic, 		ixAreaFrom, 		ixAreaTo) VALUES (?, 		?, 		?,         ?)", "IIII");
			cmdLoad = __Global.__Current.GetCmd(@"SELECT ixBug,        ixDiscussTopic,        ixAreaFrom,        ixAreaTo   FROM TrainingRequest  WHERE ixRequest = ? ", "I");
			cmdList = __Global.__Current.GetCmd(@"SELECT ixRequest,        ixBug,        ixDiscussTopic,        ixAreaFrom,        ixAreaTo   FROM TrainingRequest ", "");
			cmdCountRow = __Global.__Current.GetCmd(@"SELECT COUNT(ixRequest) as c   FROM TrainingRequest", "");
			cmdTopIndex = __Global.__Current.GetCmd(@"SELECT MIN(ixRequest) as ix   FROM TrainingRequest", "");
			cmdDelete = __Global.__Current.GetCmd(@"DELETE FROM TrainingRequest  WHERE ixRequest = ? ", "I");
			cmdAreaRequest = __Global.__Current.GetCmd(@"SELECT ixRequest   FROM TrainingRequest  WHERE ixBug = -1    AND ixDiscussTopic = -1 ", "");
			
			fInitCmds = true;
		}
		
		
		public bool Load(int ixRequestInit)
		{
			RecordSet RS = null;
			bool fReturnVal;
			
			fReturnVal = false;
			
			if (! fInitCmds ) { InitializeCmds(); }
			
			ixRequest = ixRequestInit;
			
			cmdLoad.SetParam(1, ixRequest);
			RS = cmdLoad.Execute();
			
			if (! RS.EOF)
			{
				// Values are cast straight to int; when no row matches, these fields keep what
				// they held before, while ixRequest is already set to the requested id.
				ixBug = ((int)(RS["ixBug"].Value));
				ixDiscussTopic = ((int)(RS["ixDiscussTopic"].Value));
				ixAreaFrom = ((int)(RS["ixAreaFrom"].Value));
				ixAreaTo = ((int)(RS["ixAreaTo"].Value));
				
				fReturnVal = true;
			}
			
			__Global.__Current.CloseRS(ref RS);
			
			return fReturnVal;
		}
		
		public bool Insert(int ixBugInit, int ixDiscussTopicInit, int ixAreaFromInit, int ixAreaToInit)
		{
			bool fReturnVal;
			
			fReturnVal = false;
			
			if (Information.IsNumeric(ixBugInit))
			if (Information.IsNumeric(ixDiscussTopicInit))
			if (Information.IsNumeric(ixAreaFromInit))
			if (Information.IsNumeric(ixAreaToInit))
			{
				// Rejects a request with no topic whose source and target areas are equal, such as
				// (12, -1, 3, 3); the same area pair is accepted when a topic id is given.
				if (! ((ixDiscussTopicInit == -1) && (ixAreaFromInit == ixAreaToInit)))
				{
					if (! fInitCmds ) { InitializeCmds(); }
					
					ixBug = ixBugInit;
					ixDiscussTopic = ixDiscussTopicInit;
					ixAreaFrom = ixAreaFromInit;
					ixAreaTo = ixAreaToInit;
					
					cmdInsert.SetParam(1, ixBug);
					cmdInsert.SetParam(2, ixDiscussTopic);
					cmdInsert.SetParam(3, ixAreaFrom);
					cmdInsert.SetParam(4, ixAreaTo);
					// ixRequest is left unchanged here, and Delete keys on it.
					cmdInsert.ExecuteNonQuery();
					
					fReturnVal = true;
					
				}
			}
			
			return fReturnVal;
		}
		
		public RecordSet GetList()
		{
			RecordSet RS = null;
			
			if (! fInitCmds ) { InitializeCmds(); }
			
			RS = cmdList.Execute();
			
			return RS;
		}
		
		
		public int RowCount()
		{
			RecordSet RS = null;
			int iReturnVal;
			
			iReturnVal = 0;
			
			if (! fInitCmds ) { InitializeCmds(); }
			
			RS = cmdCountRow.Execute();
			
			if (! RS.EOF)
			{
				iReturnVal = __Global.__Current.NullToZero(RS["c"]);
			}
			
			__Global.__Current.CloseRS(ref RS);
			
			return iReturnVal;
		}
		

		
		public bool LoadNextRequest()
		{
			RecordSet RS = null;
			bool fReturnVal;
			
			fReturnVal = false;
			
			if (! fInitCmds ) { InitializeCmds(); }
			
			// On an empty table MIN still returns one row holding NULL, which NullToNegativeOne
			// turns into the id passed to Load.
			RS = cmdTopIndex.Execute();
			
			if (! RS.EOF)
			{
				fReturnVal = Load(__Global.__Current.NullToNegativeOne(RS["ix"]));
			}
			
			__Global.__Current.CloseRS(ref RS);
			
			return fReturnVal;
		}
		
		
		public void PerformRequest()
		{
			CBayesianLearner bl = null;
			CBug bug = null;
			CDiscussTopic dt = null;
			
			
			
			// A bug id other than -1 or -2 takes precedence over the topic id; area and project
			// requests are reached only when neither holds such an id.
			if (ixBug != -1 && ixBug != -2)
			{
				bug = new CBug();
				if (bug.Load(Conversion.CStr(ixBug)))
				{
					
					bug.Train(ixAreaFrom, ixAreaTo);
				}
				
			}
			else if (ixDiscussTopic != -1 && ixDiscussTopic != -2)
			{
				dt = new CDiscussTopic();
				if (dt.Load(ixDiscussTopic))
				{
					
					dt.Train(ixDiscussTopic, ixAreaFrom, ixAreaTo);
				}
				
			}
			else if (ixBug == -1 && ixDiscussTopic == -1)
			{
				bl = new CBayesianLearner();
				
				// With both ids at -1, a from area of -1 adds associations for ixAreaTo and a to
				// area of -1 removes those of ixAreaFrom; any other pair does nothing.
				if (ixAreaFrom == -1)
				{
					bl.InsertAreaAssociations(ixAreaTo);
				}
				else if (ixAreaTo == -1)
				{
					bl.DeleteAreaAssociations(ixAreaFrom);
				}
			}
			else if (ixBug == -2 && ixDiscussTopic == -2)
			{
				bl = new CBayesianLearner();
				
				// ixAreaFrom is the value passed to DeleteProjectAssociations in this case.
				bl.DeleteProjectAssociations(ixAreaFrom);
			}
			
			
			// The request row is removed whatever happened above, including when the bug or topic
			// failed to load or no branch matched.
			Delete();
		}
		
		
		
		/// <summary>
		/// Deletes by the current ixRequest without checking that a Load succeeded.
		/// </summary>
		public bool Delete()
		{
			bool fReturnVal;
			
			fReturnVal = false;
			
			if (! fInitCmds ) { InitializeCmds(); }
			
			cmdDelete.SetParam(1, ixRequest);
			cmdDelete.ExecuteNonQuery();
			
			fReturnVal = true;
			
			return fReturnVal;
		}
		
		
		/// <summary>
		/// True when any queued request has both ids at -1, meaning an area association change is
		/// pending.
		/// </summary>
		public bool AreaToBeTrained()
		{
			RecordSet RS = null;
			bool fReturnVal;
			
			fReturnVal = false;
			
			if (! fInitCmds ) { InitializeCmds(); }
			
			RS = cmdAreaRequest.Execute();
			
			if (! RS.EOF)
			{
				fReturnVal = true;
			}
			
			__Global.__Current.CloseRS(ref RS);
			
			return fReturnVal;
		}
		
		
	} // CTrainingRequest
} // ObdaLor.DrataRa
