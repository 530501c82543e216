/*
 * Exposes static license queries that delegate to LicenseChecker, which works from a database
 * connection or from machine details. ForceLicenseRefresh clears the checker's cache. The getters
 * for counts, info and orders each read one field of the state returned by GetLicenseState.
 */
namespace ObdaLor.Licensing
{
    public sealed class License
    {
        public static void ForceLicenseRefresh()
        {
            LicenseChecker.ClearCache();
        }

        /// <summary>
        /// Appends each order id followed by a decoded separator, so a result with any orders ends
        /// with that separator.
        /// </summary>
        public static string GetOrderNumbers(Wasabi.Runtime.ADO.Connection db)
        {
            string orderNumbers = StringDecoder.Decode("");
            // Reads the orders through ReadOrders, not through GetLicenseState like the other
            // getters, so it does not use the Orders field of that state.
            System.Collections.Generic.List<OrderInfo> orders = LicenseChecker.ReadOrders(db);
            foreach (OrderInfo order in orders)
            {
                orderNumbers += order.GetOrderId() + StringDecoder.Decode("ᒕ");
            }
            return orderNumbers;
        }

        public static int GetDrataRaLicenseCount(Wasabi.Runtime.ADO.Connection db)
        {
            return LicenseChecker.GetLicenseState(db).DrataRaLicenses;
        }

        public static int GetKilnLicenseCount(Wasabi.Runtime.ADO.Connection db)
        {
            return LicenseChecker.GetLicenseState(db).KilnLicenses;
        }

        public static int GetUserCount(Wasabi.Runtime.ADO.Connection db)
        {
            return LicenseChecker.GetLicenseState(db).UserCount;
        }

        public static string GetLicenseStrInfo(Wasabi.Runtime.ADO.Connection db)
        {
            return LicenseChecker.GetLicenseState(db).Info;
        }

        public static System.Collections.Generic.List<OrderInfo> GetOrderList(Wasabi.Runtime.ADO.Connection db)
        {
            return LicenseChecker.GetLicenseState(db).Orders;
        }

        /// <summary>
        /// The four machine getters below pass straight through to LicenseChecker and take no
        /// connection.
        /// </summary>
        public static string GetComputerName()
        {
            return LicenseChecker.GetMachineName();
        }

        public static string GetSid()
        {
            return LicenseChecker.GetMachineId();
        }

        public static string GetDrive()
        {
            return LicenseChecker.GetDriveSerial();
        }

        public static string GetMacAddress()
        {
            return LicenseChecker.GetHostIdentifier();
        }
    }
}
