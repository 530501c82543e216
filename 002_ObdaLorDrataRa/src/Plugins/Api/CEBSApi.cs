using System.Runtime.InteropServices;
using ObdaLor.DrataRa.Database.Entity;
using ObdaLor.DrataRa.EBS;
using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Api
{
    /// <summary>
    /// A class that exposes access to the EBS algorithms and reports within DrataRa
    /// </summary>
    [Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
    [Wasabi.Runtime.CodeGeneratorAttribute("apinew", "ShipDateQuery")]
    public class CEBSApi : CMarshalByRefObject
    {
        private int ixPlugin;
        // To avoid deadlocking on the plugin cache lock, we keep a direct reference to the plugin.  This is
        // okay since I don't think we support unloading of plugins, and if we supported removing plugins,
        // we'd want to tear down those objects.
        private CPlugin plugin;

        /// <summary>
        /// This constructor will enable compilation of plugins that reference this class.
        /// It essentially hides the constructor from external code.  Be aware that calling
        /// anything int his class will cause an exception because it does not have a valid
        /// plugin reference.
        /// </summary>
        internal CEBSApi()
        {
            // The placeholder state: ixPlugin is -1 and there is no plugin.
            this.ixPlugin = -1;
            this.plugin = null;
        }

        internal CEBSApi(int ixPlugin, [Optional] CPlugin plugin)
        {
            if (plugin == null)
            {
                // When no plugin is passed, it is looked up once in the plugin cache and kept.
                plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
            }


            this.ixPlugin = ixPlugin;
            this.plugin = plugin;
        }

        /// <summary>
        /// This method retrieves the hours remaining report taking into account the given parameters
        /// </summary>
        /// <param name="ixFixFor">The fix for column to retrieve the report for</param>
        /// <param name="ixPriority">The priority filter to filter on</param>
        /// <param name="fThisFixForOnly">true to trim out all hours not associated with the fix for column</param>
        /// <returns>A CHoursRemainingReport object containing the data</returns>
        public ObdaLor.DrataRa.EBS.CHoursRemainingReport GetHoursRemainingReport(int ixFixFor, int ixPriority, bool fThisFixForOnly)
        {
            ObdaLor.DrataRa.EBS.CHoursRemainingReport cEBSReport = null;
            cEBSReport = new ObdaLor.DrataRa.EBS.CHoursRemainingReport(ixFixFor, ixPriority, fThisFixForOnly);

            return cEBSReport;
        }

        /// <summary>
        /// This method retrieves the ship date report taking into account the given parameters
        /// </summary>
        /// <param name="ixFixFor">The fix for column to retrieve the report for</param>
        /// <param name="ixPriority">The priority filter to filter on</param>
        /// <returns>A CShipDateReport object containing the data</returns>
        public ObdaLor.DrataRa.EBS.CShipDateReport GetShipDateReport(int ixFixFor, int ixPriority)
        {
            ObdaLor.DrataRa.EBS.CShipDateReport cEBSReport = null;
            // The report is computed as of the current UTC time, so two calls can give different
            // results.
            cEBSReport = new ObdaLor.DrataRa.EBS.CShipDateReport(ixFixFor, ixPriority, Wasabi.Runtime.Dates.UTCNow());

            return cEBSReport;
        }

        /// <summary>
        /// This method retrieves the user ship date report taking into account the given parameters
        /// </summary>
        /// <param name="ixFixFor">The fix for column to retrieve the report for</param>
        /// <param name="ixPriority">The priority filter to filter on</param>
        /// <returns>A CUserShipDateReport object containing the data</returns>
        public ObdaLor.DrataRa.EBS.CUserShipDateReport GetUserShipDateReport(int ixFixFor, int ixPriority)
        {
            ObdaLor.DrataRa.EBS.CUserShipDateReport cEBSReport = null;
            // This report is also taken as of the current UTC time.
            cEBSReport = new ObdaLor.DrataRa.EBS.CUserShipDateReport(ixFixFor, ixPriority, Wasabi.Runtime.Dates.UTCNow());

            return cEBSReport;
        }

        /// <summary>
        /// This method retrieves the user timeline report taking into account the given parameters
        /// </summary>
        /// <param name="ixFixFor">The fix for column to retrieve the report for</param>
        /// <param name="ixPriority">The priority filter to filter on</param>
        /// <returns>A CUserTimelineReport object containing the data</returns>
        public ObdaLor.DrataRa.EBS.CUserTimelineReport GetUserTimelineReport(int ixFixFor, int ixPriority)
        {
            ObdaLor.DrataRa.EBS.CUserTimelineReport cEBSReport = null;
            // This report is also taken as of the current UTC time.
            cEBSReport = new ObdaLor.DrataRa.EBS.CUserTimelineReport(ixFixFor, ixPriority, Wasabi.Runtime.Dates.UTCNow());

            return cEBSReport;
        }

        /// <summary>
        /// This method retrieves the estimator for the given person
        /// </summary>
        /// <param name="ixPerson">The ixPerson to get the estimator for</param>
        /// <returns>A CEstimator object containing the data</returns>
        public ObdaLor.DrataRa.EBS.CEstimator GetEstimator(int ixPerson)
        {
            return new ObdaLor.DrataRa.EBS.CEstimator(ixPerson, null);
        }

        /// <summary>
        /// This method constructs the CFilter object nessesary to query the full EstHistory for the given person
        /// </summary>
        /// <param name="ixPerson">The person to instantiate the filter with</param>
        /// <returns>A CFilter object bound to the given person</returns>
        public ObdaLor.DrataRa.Plugins.Entity.CFilter GetEstimationHistoryFilter(int ixPerson)
        {
            // The estimator's filter is wrapped in a proxy before it is returned to the plugin.
            return CFilter.WrapWithProxy(ObdaLor.DrataRa.EBS.CEstimator.FilterEstHistory(ixPerson));
        }


        /// <summary>
        /// Create a new ShipDate query object.
        /// </summary>
        /// <returns>An empty ShipDateQuery object</returns>
        public ObdaLor.DrataRa.Database.Entity.CShipDateQuery NewShipDateQuery()
        {
            ObdaLor.DrataRa.Database.Entity.CShipDateQuery _shipDateQuery = null;
            __Global.__Current.RestoreContext();
            _shipDateQuery = new ObdaLor.DrataRa.Database.Entity.CShipDateQuery();
            return _shipDateQuery;

        }
    }
}
