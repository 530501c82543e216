using System;
using Wasabi.Runtime;
using ObdaLor.DrataRa.Database.Entity;

namespace ObdaLor.DrataRa.EBS
{
    #region Public enumerations
    /// <summary>
    /// Reasons for zero cost in WarningReason.MostlyZeros
    /// </summary>
    public enum DelayReason
    {
        /// <summary>
        /// Not a delay case.
        /// </summary>
        NoDelay,

        /// <summary>
        /// Contains a hard start date after the as-of ixInterval.
        /// </summary>
        HardStartDate,

        /// <summary>
        /// Contains a strict dependency on a case that is not in this as-of snapshot.
        /// </summary>
        StrictDependency
    }


    /// <summary>
    /// Warning codes for CCostSnapshotCalculator._nWarning
    /// </summary>
    public enum WarningReason
    {
        /// <summary>
        /// Warning:  More than half of the cases are delayed, waiting, or completed,
        /// so middle 95% of this snapshot are probably zeros.
        /// </summary>
        MostlyZeros,

        /// <summary>
        /// Warning:  Most hours within the middle 95% are not allocated, having been
        /// estimated with no work.
        /// </summary>
        NoTimeAllocated,

        /// <summary>
        /// Warning:  There are started cases, but the CeWorkingEstimate 
        /// does not include today. 
        /// </summary>
        NoWorkingTime,

        /// <summary>
        /// Warning: Because there are 99 or fewer intervals, we can't cut off the bottom and top 2% but instead use all of them, so the confidence interval is too wide.
        /// </summary>
        DistantFuture
    } 
    #endregion
}
