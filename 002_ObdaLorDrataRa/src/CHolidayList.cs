/*
 * Reads holiday rows from the Holiday table through parameterised commands from
 * __Global.__Current, returning record sets ordered by start date. A row matches a person when its
 * ixPerson equals the given value or is 0. GetHolidayTransitions runs the date-range query, keeps
 * each row's start and end that fall inside the window, and closes its record set; the other
 * methods return theirs open.
 */
namespace ObdaLor.DrataRa
{
    using System;
    using System.Collections;
    using Wasabi.Runtime.ADO;

    internal class CHolidayList
    {
        public CHolidayList()
        {
        }

        /// <summary>
        /// Ignores ixPerson, so it returns every person's holidays that end at or after the current
        /// time from CTZNow.
        /// </summary>
        public RecordSet ListAllUpcomingHolidays()
        {
            CCmd ccmdHolidays = null;
            RecordSet holidaysRecords = null;

            ccmdHolidays = __Global.__Current.GetCmd("SELECT * FROM Holiday WHERE dtHolidayEnd >= ? ORDER BY dtHoliday ASC", "D");
            ccmdHolidays.SetParam(1, __Global.__Current.CTZNow());
            holidaysRecords = ccmdHolidays.Execute();

            return holidaysRecords;
        }

        /// <summary>
        /// Delegates to ListHolidaysAfterDate with the current time as the start point.
        /// </summary>
        public RecordSet ListUpcomingHolidays(int ixPerson)
        {
            RecordSet holidaysRecords = null;

            holidaysRecords = ListHolidaysAfterDate(ixPerson, __Global.__Current.CTZNow());
            return holidaysRecords;
        }

        public RecordSet ListHolidaysAfterDate(int ixPerson, DateTime ctzdtStart)
        {
            CCmd ccmdHolidays = null;
            RecordSet holidaysRecords = null;

            holidaysRecords = null;
            ccmdHolidays = __Global.__Current.GetCmd("SELECT * FROM Holiday WHERE (ixPerson=? OR ixPerson=0) AND dtHolidayEnd >= ? ORDER BY dtHoliday ASC", "ID");
            ccmdHolidays.SetParam(1, ixPerson);
            ccmdHolidays.SetParam(2, ctzdtStart);
            holidaysRecords = ccmdHolidays.Execute();
            return holidaysRecords;
        }

        public RecordSet ListHolidaysBetweenDates(int ixPerson, DateTime ctzdtStart, DateTime ctzdtEnd)
        {
            CCmd ccmdHolidays = null;
            RecordSet holidaysRecords = null;

            holidaysRecords = null;
            // Matches holidays that overlap the window; for example, a holiday from the 3rd to the
            // 7th matches a window from the 5th to the 10th.
            ccmdHolidays = __Global.__Current.GetCmd(" SELECT * FROM Holiday WHERE (ixPerson=? OR ixPerson=0) AND (dtHolidayEnd >= ? AND dtHoliday <= ?) ORDER BY dtHoliday ASC ", "IDD");
            ccmdHolidays.SetParam(1, ixPerson);
            ccmdHolidays.SetParam(2, ctzdtStart);
            ccmdHolidays.SetParam(3, ctzdtEnd);
            holidaysRecords = ccmdHolidays.Execute();
            return holidaysRecords;
        }

        /// <summary>
        /// Dates are kept in row order, so duplicates stay and the result need not be sorted.
        /// </summary>
        internal DateTime[] GetHolidayTransitions(int ixPerson, DateTime dtFrom, DateTime dtTo)
        {
            ArrayList alTransitions = null;
            RecordSet holRS = null;

            alTransitions = new ArrayList();

            holRS = ListHolidaysBetweenDates(ixPerson, dtFrom, dtTo);
            while (!holRS.EOF)
            {
                foreach (DateTime dtCurrent in new DateTime[] {(DateTime) holRS["dtHoliday"].Value, (DateTime) holRS["dtHolidayEnd"].Value })
                {
                    // Overlapping rows can begin or end outside the window, so those dates are
                    // dropped; for example, a holiday from the 3rd to the 7th in a window from the
                    // 5th to the 10th adds only the 7th.
                    if ((dtCurrent >= dtFrom) && (dtCurrent <= dtTo))
                    {
                        alTransitions.Add(dtCurrent);
                    }
                }

                holRS.MoveNext();
            }

            __Global.__Current.CloseRS(ref holRS);

            return (DateTime[]) ObdaLor.Core.Arrays.ArrayFromICollectionDate(alTransitions);
        }
    }
}
