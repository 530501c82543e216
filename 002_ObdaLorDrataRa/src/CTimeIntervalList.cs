/*
 * Reads TimeInterval rows from the database and returns the recordsets to the caller. Day-based
 * lookups widen their dates to whole days: each end goes through CTZFromUTC, then DayStart or
 * DayEnd, then back through UTCFromCTZ, before the work is delegated to ListIntervals.
 */
using ObdaLor.DrataRa.Database;
using System;
using System.Web;
using System.Web.Caching;
using System.Xml.Serialization;
using Wasabi.Runtime;
using ADO = Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
    using DateTime = System.DateTime;
    class CTimeIntervalList
    {

        /// <summary>
        /// Passing the same date as both ends covers exactly that one day.
        /// </summary>
        public ADO.RecordSet ListDaysIntervals(int ixPerson, DateTime dt)
        {
            ADO.RecordSet rs = null;

            rs = this.ListDayRangeIntervals(ixPerson, dt, dt);

            return rs;
        }

        public ADO.RecordSet ListDayRangeIntervals(int ixPerson, DateTime dtStart, DateTime dtEnd)
        {
            DateTime dtRealStart = default(DateTime);
            DateTime dtRealEnd = default(DateTime);
            ADO.RecordSet rs = null;

            dtRealStart = __Global.__Current.UTCFromCTZ(__Global.__Current.DayStart(__Global.__Current.CTZFromUTC(dtStart)));
            // When Information.IsDate rejects dtEnd, dtStart is used instead, giving a one-day
            // range.
            dtRealEnd = __Global.__Current.UTCFromCTZ(__Global.__Current.DayEnd(__Global.__Current.CTZFromUTC(__Global.__Current.dtIif(Information.IsDate(dtEnd), dtEnd, dtStart))));
            rs = this.ListIntervals(ixPerson, dtRealStart, dtRealEnd);

            return rs;
        }

        /// <summary>
        /// Open means dtEnd is null; deleted intervals are excluded.
        /// </summary>
        public ADO.RecordSet GetOpenIntervalsForBug(int ixBug)
        {
            CCmd c = null;
            ADO.RecordSet rs = null;

            rs = null;

            c = __Global.__Current.GetCmd("SELECT * FROM TimeInterval WHERE ixBug = ? AND dtEnd IS NULL AND fDeleted = 0", "I");
            c.SetParam(1, ixBug);
            rs = c.Execute(null);

            return rs;
        }

        /// <summary>
        /// Selects intervals by dtStart only, with both bounds inclusive, so an interval starting
        /// inside the range is returned even if it ends after dtEnd. The inner join drops intervals
        /// without a matching Bug row, and rows are ordered by start, then end.
        /// </summary>
        public ADO.RecordSet ListIntervals(int ixPerson, DateTime dtStart, DateTime dtEnd)
        {
            CCmd c = null;
            ADO.RecordSet rs = null;

            c = __Global.__Current.GetCmd(" SELECT TimeInterval.ixBug AS ixBug, TimeInterval.ixInterval AS ixInterval, TimeInterval.dtStart AS dtStart, TimeInterval.dtEnd AS dtEnd, Bug.sTitle AS sTitle, TimeInterval.ixPerson AS ixPerson, TimeInterval.fDeleted AS fDeleted FROM TimeInterval INNER JOIN Bug On Bug.ixBug = TimeInterval.ixBug WHERE TimeInterval.ixPerson = ? AND (TimeInterval.dtStart >= ? AND TimeInterval.dtStart <= ?) AND fDeleted = 0 ORDER BY TimeInterval.dtStart ASC, dtEnd ASC ", "IDD");
            c.SetParam(1, ixPerson);
            c.SetParam(2, dtStart);
            c.SetParam(3, dtEnd);
            rs = c.Execute(null);

            return rs;
        }
    }
}
