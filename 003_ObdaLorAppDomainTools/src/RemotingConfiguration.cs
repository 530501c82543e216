using System;
using System.Runtime;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

namespace ObdaLor.AppDomainTools
{
    /// <summary>
    /// 	<para> Simplifies .Net Remoting configuration here </para>
    /// </summary>
    public sealed class RemotingConfiguration
    {
        /// <summary>
        /// 	Sets short default lease times unless they are already set.
        /// </summary>
        public static void SetLeaseDefaults()
        {
            // A lease time of one second marks the defaults as already applied, so later calls
            // change nothing.
            if (!LifetimeServices.LeaseTime.Equals( TimeSpan.FromSeconds(1)))
                {
                LifetimeServices.LeaseTime = TimeSpan.FromSeconds(1);
                // how often active leased objects are examined
                LifetimeServices.LeaseManagerPollTime = TimeSpan.FromSeconds(1);
                // Each call keeps a remote object alive only ten milliseconds longer, so objects
                // expire quickly once calls stop.
                LifetimeServices.RenewOnCallTime = TimeSpan.FromMilliseconds(10);
                // sponsorship: 
                // after the lease is expired
                LifetimeServices.SponsorshipTimeout = TimeSpan.FromSeconds(10);
            }
        }
    }
}
