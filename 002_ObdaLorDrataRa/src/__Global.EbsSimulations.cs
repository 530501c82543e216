/*
 * Keeps cached simulation and task data in step. ClearCachedEBS drops the four fragment-cache keys
 * that hold it. AllSims fetches simulations through the cache, keyed by priority and a value built
 * from the date and its hour.
 */
using System;
using System.Collections;

using Wasabi.Runtime;
using ObdaLor.DateTime;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.EBS;
using ObdaLor.DrataRa.Database;
using System.Data.SqlClient;

namespace ObdaLor.DrataRa {
	partial class __Global: GlobalBase {

        internal void ClearCachedEBS(){
            g_oFragmentCache.ClearByKey("AllSimsCache", CacheClear.All);
            g_oFragmentCache.ClearByKey("RawAllSimsCache", CacheClear.All);
            g_oFragmentCache.ClearByKey("AllTasks", CacheClear.All);
            g_oFragmentCache.ClearByKey("RawAllTasks", CacheClear.All);
        }

        internal CSimulation[] AllSims(int ixPriority, System.DateTime dt) {
            return AllSimsCache(ixPriority, GetDateHour(dt, Dates.Hour(dt)));
		}
	}
}
