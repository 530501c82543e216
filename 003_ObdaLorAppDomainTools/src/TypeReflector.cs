/*
 * Scans assemblies for types and reports them by name, from an object that lives in one
 * application domain and is called through a remoting proxy from another. Each call loads the
 * named assemblies into the object's own domain, and the results hold only strings. A custom lease
 * keeps the proxy usable for a minute after creation or after any call.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Runtime;
using System.Runtime.Remoting.Lifetime;

namespace ObdaLor.AppDomainTools
{
    /// <summary>
    /// 	<para>Mini implementation of a reflector.</para>
    /// 	<para>Use in a separate Application Domain to scan that Application Domain for
    /// 	Nunit tests.</para>
    /// </summary>
    public sealed class TypeReflector : MarshalByRefObject
    {
        public override object InitializeLifetimeService() 
        {
            ILease lease = (ILease)base.InitializeLifetimeService(); 
            // Lease times can only be changed while the lease is still in its initial state.
            if (lease.CurrentState == LeaseState.Initial) 
            { 
                lease.InitialLeaseTime = TimeSpan.FromMinutes(1);
                // Each remote call extends the lease so that at least one minute remains.
                lease.RenewOnCallTime = TimeSpan.FromMinutes(1);
            } 
            return lease;
        }

        /// <summary>
        /// Only the name is kept; each method loads the assembly again.
        /// </summary>
        private string sAssemblyFullName;

        /// <summary>
        /// Uses Assembly.Load strategy
        /// </summary>
        /// <param name="sAssemblyFullName">FullName of current as returned by class Assembly</param>
        public TypeReflector(string sAssemblyFullName)
        {
            this.sAssemblyFullName = sAssemblyFullName;
        }

        /// <summary>
        /// Uses Assembly.Load strategy
        /// </summary>
        /// <param name="sAssemblyFullNameBase"></param>
        /// <param name="sTypeBase"></param>
        /// <returns></returns>
        public ArrayList FindNonAbstractSubClasses(string sAssemblyFullNameBase, string sTypeBase)
        {            
            Assembly oAssemblyCurrent = AppDomain.CurrentDomain.Load(sAssemblyFullName);            
            Assembly oAssemblyBase = AppDomain.CurrentDomain.Load(sAssemblyFullNameBase);           
            // If sTypeBase is not found, GetType returns null and IsSubclassOf below throws.
            Type tTypeBase = oAssemblyBase.GetType(sTypeBase);
            ArrayList oNonAbstractSubClasses = new ArrayList();
            foreach (Type type in oAssemblyCurrent.GetTypes())
            {
                // IsSubclassOf excludes the base type itself, so a concrete base class is not
                // listed.
                if ((type.IsAbstract==false)&& type.IsSubclassOf(tTypeBase))
                {
                    oNonAbstractSubClasses.Add(type.FullName);
                }
            }
            return oNonAbstractSubClasses;
        }

        /// <param name="sType"></param>
        /// <returns></returns>
        public string[] GetInterfaces(string sType)
        {            
            Assembly assembly = AppDomain.CurrentDomain.Load(sAssemblyFullName);
            // A missing type yields null, and GetInterfaces then throws NullReferenceException.
            Type type = assembly.GetType(sType);
            // The array also includes interfaces inherited from base types.
            Type[] typeIntf = type.GetInterfaces();          
            string[] asTypes = new string[typeIntf.Length];
            for (int i = 0; i < typeIntf.Length; i++)
            {
                asTypes[i] = typeIntf[i].FullName;
            }
            return asTypes;
        }
    }
}
