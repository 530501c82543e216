using System;
using System.Collections;
using System.Runtime;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Security.Permissions;
using ObdaLor.DrataRa;
using Wasabi.Runtime;
using Math = System.Math;

namespace ObdaLor.DrataRa
{
    using DateTime = System.DateTime;
    /// <summary>
    /// Leases are kept alive by doubling each renewal up to nMsMaxRenewal, and are dropped once
    /// nMsMaxLifespan has passed since registration.
    /// </summary>
    class CRemotingSponsor : MarshalByRefObject, ISponsor
    {
        public double nMsMaxRenewal;
        public int nMsMaxLifespan;

        // Map of ILease -> CLeaseDetails
        private Hashtable hashLease;

        // indicates whether the eventlog has been written for abuse
        private bool fWroteEventLog;

        // Permission to cache leases
        private SecurityPermission perm;
        
        public CRemotingSponsor()
        {
            // Maximum time to renew a lease for
            nMsMaxRenewal = 300000;

            // Longest time, in milliseconds, a lease is kept alive after registration
            nMsMaxLifespan = Math.Max(__Global.__Current.Server.ScriptTimeout * 1000, 30000);

            // Map from ILeases to CLeaseDetails objects
            hashLease = new Hashtable();

            // permission to remove from remoting lease list
            perm = new SecurityPermission(SecurityPermissionFlag.RemotingConfiguration);
        }

        /// <summary>
        /// Sponsors a remote object for another N milliseconds.
        /// 
        /// For a registered lease, doubles the period of time to renew each time,
        /// up until CRemotingSponsor.nMsMaxRenewal, until nMsMaxLifespan has passed.
        /// </summary>
        /// <param name="lease"></param>
        /// <returns>The amount of time to renew the lease for.</returns>
        public TimeSpan Renewal(ILease lease)
        {
            CLeaseDetails ld = null;
            TimeSpan ts;
            ts = new System.TimeSpan();
            string s = null;
            TimeSpan rgtsRes;
            rgtsRes = new TimeSpan();

            ld = (CLeaseDetails)(hashLease[lease]);

            if (ld != null)
            {
                // The age is measured from registration, not from the last renewal.
                ts = DateTime.Now.Subtract(ld.dtRegistered);

                // expire objects kept for longer than nMsMaxLifespan.
                // This shouldn't happen unless dratara or Wasabi
                // gets deep into a garbage collection.
                if (ts.TotalMilliseconds > nMsMaxLifespan)
                {
                    // don't infinitely re-retrieve. 
                    Unregister(lease);

                    // Logged on every expiry, while the event log entry below is written only
                    // until one write succeeds.
                    s = Strings.FormatString("CRemotingSponsor: Not re-sponsoring lease after {0:F2} seconds.", ts.TotalSeconds);
                    __Global.__Current.Logger().LogIt(s, 1);

                    // write event log just once for past timeouts, so as not to
                    // overwhelm the eventlog framework.
                    if (!fWroteEventLog)
                    {
                        fWroteEventLog = DrataRaEventLog.TryWriteError(s, EventLogCode.RemotingTimeout);
                    }
                }
                else
                {
                    // Starting from the initial lease time, for example 10 s, renewals go 20 s, 40
                    // s, ... and are capped at 300 s.
                    ld.nMsLastRenewal = System.Math.Min(ld.nMsLastRenewal * 2, nMsMaxRenewal);

                    // if this is the last renewal for this thread, log it
                    if (ts.TotalMilliseconds + ld.nMsLastRenewal > nMsMaxLifespan)
                    {
                        __Global.__Current.Logger().LogIt(Strings.FormatString("CRemotingSponsor: Last re-sponsor of remote object for {0:F2} seconds", ld.nMsLastRenewal / 1000), 1);
                    }

                    rgtsRes = TimeSpan.FromMilliseconds(ld.nMsLastRenewal);
                    return rgtsRes;
                }
            }

            // Mono can take a bit longer to complete these queries, but if we
            // renew they are much faster.
            
            if (Information.IsRunningOnMono())
            {
                // A non-zero renewal is still given on Mono to unknown or expired leases.
                rgtsRes = TimeSpan.FromSeconds(5);
            }
            else
                rgtsRes = TimeSpan.FromSeconds(0); // this object did not have an associated renewal time (or was expired)

            return rgtsRes;
        }

        /// <summary>
        /// Registers a lease here for the first time
        /// </summary>
        /// <param name="lease">Lease to sponsor</param>
        internal void Register(ILease lease)
        {
            // The initial lease time is the base that the first renewal doubles.
            hashLease[lease] = new CLeaseDetails(System.DateTime.Now, lease.InitialLeaseTime.TotalMilliseconds);

            // The assert must come before lease.Register, which needs RemotingConfiguration
            // permission.
            perm.Assert();

            lease.Register(this);
            
        }

        internal void Sponsor(MarshalByRefObject @object)
        {
            ILease il = null;
            il = (ILease)(RemotingServices.GetLifetimeService(@object));
            Register(il);
            
        }
        
        /// <summary>
        /// Calls Sponsor on the given array of MarshalByRefObjects.
        /// </summary>
        /// <param name="rgObjs"></param>
        internal void SponsorAll(object[] rgObjs)
        {
            MarshalByRefObject ojet = null;

            foreach (object o in rgObjs) {
            ojet = (MarshalByRefObject)(o);
            Sponsor(ojet);
            }
        }

        internal void Unregister(ILease lease)
        {
            // Setting the entry to null keeps the key, but Renewal treats a null entry as
            // unregistered.
            hashLease[lease] = null;

            perm.Assert();

            lease.Unregister(this);
            

        }

        // Re-register the sponsor (i.e., unregister all leases, reset the hash) so 
        // we can re-register everything.
        internal void Clear()
        {
            object o = null;
            ILease lease = null;
            
            perm.Assert();

            foreach (object key in hashLease.Keys) {
                o = key;
                // Keys left behind by Unregister are still unregistered here; failures are ignored
                // so one bad lease does not stop the rest.
                if (o != null)
                {
                    lease = (ILease)(o);

                    try {
                        lease.Unregister(this);
                    } catch (System.Exception) {
                    }
                }
            }

            // The table is replaced only after the loop, since a Hashtable cannot be changed while
            // its keys are being enumerated.
            hashLease = new System.Collections.Hashtable();
        }

        public override object InitializeLifetimeService()
        {
            ILease lease = null;
            object msg = null;

            lease = (ILease)(base.InitializeLifetimeService());

            // Only a lease still in its Initial state is registered, so the sponsor keeps its own
            // lease alive.
            if (lease.CurrentState == LeaseState.Initial)
            {
                Register(lease);
            }

            msg = lease;
            return msg;
        }
    }

    class CLeaseDetails
    {
        public DateTime dtRegistered;
        public double nMsLastRenewal;
        internal CLeaseDetails(DateTime dtRegistered, double nMsLastRenewal)
        {
            this.dtRegistered = dtRegistered;
            this.nMsLastRenewal = nMsLastRenewal;
        }
    }

}
