/*
 * Names the units a DATEADD call can add, with explicit values 0 to 7; Week follows Day rather
 * than Month.
 */
using Wasabi.Runtime;

namespace ObdaLor.DrataRa.Database
{
    /// <summary>
    /// Interval used in DATEADD
    /// </summary>
    public enum DateAddInterval 
    {
        IntervalYear = 0,
        IntervalQuarter = 1,
        IntervalMonth = 2,
        IntervalDay = 3,
        IntervalWeek = 4,
        IntervalHour = 5,
        IntervalMinute = 6,
        IntervalSecond = 7
    }
}
