/*
 * Answers questions about the ProjectPercentTime rows of one person: a map from project to
 * percent, the sum of percents with or without one project, and whether a person/project pair is
 * already taken by another record. The list helpers build an iterator instance, open a cursor with
 * ListNow or List, then walk it with MoveNext. Each row is copied into a new instance through Load
 * and collected into an ArrayList.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using System.Collections;

namespace ObdaLor.DrataRa {
	partial class CProjectPercentTime {

		/// <summary>
		/// Keys are project ids converted to strings, for example project 7 with 30 percent gives
		/// key "7" mapped to 30. If two rows share a project, the row read later overwrites the
		/// earlier value.
		/// </summary>
		internal static WasabiDictionary<int> GetDictPercentTime(int ixPerson)
		{
			CProjectPercentTime objPercentTimeProtection = null;
			WasabiDictionary<int> dictPercentTime = null;
			WasabiDictionary<int> functionReturnValue = null;

			objPercentTimeProtection = new CProjectPercentTime(null, null);
			objPercentTimeProtection.ListForPerson(ixPerson);

			dictPercentTime = new WasabiDictionary<int>();

			// MoveNext loads each row into the iterator instance itself, so ixProject and nPercent
			// always reflect the current row.
			while (objPercentTimeProtection.MoveNext())
			{
				dictPercentTime[Conversion.CStr(objPercentTimeProtection.ixProject)] = objPercentTimeProtection.nPercent;
			}

			functionReturnValue = dictPercentTime;
			return functionReturnValue;
		}


		internal static int GetTotalProtectedTime(int ixPerson)
		{
			CCmd cmd = null;
			int functionReturnValue = 0;

			// Adds up every percentage the person holds across all projects.
			cmd = __Global.__Current.GetCmd("SELECT SUM(nPercent) FROM ProjectPercentTime WHERE ixPerson = ?", "I");
			cmd.SetParam(1, ixPerson);

			functionReturnValue = cmd.ExecuteScalarInt32();
			return functionReturnValue;
		}

		internal static int GetTotalProtectedTimeExcluding(int ixPerson, int ixProject)
		{
			CCmd cmd = null;
			int functionReturnValue = 0;

			// Leaves out one project so the caller can add a candidate value in its place, for
			// example rows of 20 on project 1 and 30 on project 2 give 20 when project 2 is
			// excluded.
			cmd = __Global.__Current.GetCmd("SELECT SUM(nPercent) FROM ProjectPercentTime WHERE ixPerson = ? AND ixProject <> ?", "II");
			cmd.SetParam(1, ixPerson);
			cmd.SetParam(2, ixProject);

			functionReturnValue = cmd.ExecuteScalarInt32();
			return functionReturnValue;
		}


		static ObdaLor.DrataRa.Database.CSelectQuery GetPersonProjectQuery(int ixPerson, int ixProject)
		{
			ObdaLor.DrataRa.Database.CSelectQuery q = null;
			ObdaLor.DrataRa.Database.CSelectQuery functionReturnValue = null;

			q = new ObdaLor.DrataRa.Database.CSelectQuery("ProjectPercentTime");
			// Matches exactly one person/project pair; both Unique and SetnPercentLast build on
			// this filter.
			q.AddWhere("ixPerson = @ixPerson AND ixProject = @ixProject");
			q.SetParamInt("ixPerson", ixPerson);
			q.SetParamInt("ixProject", ixProject);

			functionReturnValue = q;
			return functionReturnValue;
		}




		internal static bool Unique(int ixPerson, int ixProject, int ixProjectPercentTime)
		{
			ObdaLor.DrataRa.Database.CSelectQuery q = null;
			bool functionReturnValue = false;

			q = GetPersonProjectQuery(ixPerson, ixProject);
			// Leaves out the record under test so an update does not count itself; a new record
			// carries -1, which matches no row id, so every row with the pair counts and any match
			// makes the result false.
			q.AddWhere("ixProjectPercentTime <> @ixProjectPercentTime");

			q.SetParamInt("ixProjectPercentTime", ixProjectPercentTime);

			functionReturnValue = q.Count() == 0;
			return functionReturnValue;
		}

		/// <summary>
		/// 	Get in an array the ProjectPercentTime record that match the specified conditions, sorted by optional expressions.
		/// </summary>
		/// <param name="sConditions">	[Optional]
		/// 		[In] WHERE conditions, without the WHERE keyword.	[Optional, Default=""]</param>
		/// <param name="sOrderBy">		[Optional]
		/// 		[In] ORDER BY expressions, without the ORDER BY keywords.	[Optional, Default=""]</param>
		internal static ArrayList ListArray([Optional]string sConditions, [Optional]string sOrderBy) {
			CProjectPercentTime personTimeIterator = null;
			ArrayList arrPersonTimes = null;

			// Null becomes "" so ListNow adds no WHERE or ORDER BY clause.
			if (sConditions == null) { sConditions = ""; }
			if (sOrderBy == null) { sOrderBy = ""; }

			personTimeIterator = new CProjectPercentTime(null, null);
			// ListNow takes the order-by text first and the conditions second, the reverse of this
			// method's parameters.
			personTimeIterator.ListNow(sOrderBy, sConditions);

			arrPersonTimes = InternalListArray(personTimeIterator);


			return arrPersonTimes;
		}

		internal static ArrayList ListArray(ObdaLor.DrataRa.Database.CSelectQuery query) {
			CProjectPercentTime persontimeIterator = null;
			ArrayList arrPersonTimes = null; ;
			persontimeIterator = new CProjectPercentTime(null, null);
			persontimeIterator.List(query);

			arrPersonTimes = InternalListArray(persontimeIterator);


			return arrPersonTimes;
		}
		// Helper for the two ListArray methods.
		private static ArrayList InternalListArray(CProjectPercentTime iterator)
		{
			ArrayList arrPersonTimes = null;

			CProjectPercentTime c = null;
			ArrayList functionReturnValue = null;

			arrPersonTimes = new ArrayList();
			while (iterator.MoveNext())
			{
				// A fresh instance per row keeps the list entries independent of the iterator,
				// which is overwritten on each MoveNext; rows that fail Load are skipped.
				c = new CProjectPercentTime(null, null);
				if (c.Load(iterator.rsList))
				{
					arrPersonTimes.Add(c);
				}
			}

			functionReturnValue = arrPersonTimes;
			return functionReturnValue;
		}
	}

}
