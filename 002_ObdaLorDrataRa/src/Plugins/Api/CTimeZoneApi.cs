/*
 * Gives plugins time zone conversion and date formatting by passing each call on to
 * __Global.__Current. The conversions move DateTime values between UTC and the CTZ or STZ time,
 * and the offset methods return seconds from UTC. The formatters build on one another:
 * DateTimeString joins DateString and TimeString with a space, and DateString can append
 * DateDecorator in parentheses. The overloads fill in defaults, with the decorator included and
 * fDecoratePast false. Every formatter rejects Information.vbInvalidDate with ArgumentException,
 * while DateFromString parses without that check.
 */
using System;
using System.Runtime.InteropServices;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Api;
using ObdaLor.DrataRa.Database;
using ObdaLor.Utilities;
using Wasabi.Runtime;
namespace ObdaLor.DrataRa.Plugins.Api
{
    using DateTime = System.DateTime;
    [CodeGenerator("pluginapi")]
    public class CTimeZoneApi: CMarshalByRefObject
    {
        private int ixPlugin;
        private CPlugin plugin;
        internal CTimeZoneApi()
        {
            ixPlugin = - 1;
            plugin = null;
        }
        internal CTimeZoneApi(int ixPlugin, [Optional] CPlugin plugin)
        {
            // When no plugin is passed, it is looked up by index in the plugin cache.
            if (null == plugin)
            {
                plugin = __Global.__Current.PluginCache(null, null).PluginByIx(ixPlugin);
            }
            this.ixPlugin = ixPlugin;
            this.plugin = plugin;
        }
        public string TimeZoneDisplayName()
        {
            // Uses the current user's sTimeZoneKey from GetMe, while the overload below takes any
            // key.
            return __Global.__Current.GetTimeZoneDisplayName(__Global.__Current.GetMe().sTimeZoneKey);
        }
        public string TimeZoneDisplayName(string sTimeZoneKey)
        {
            return __Global.__Current.GetTimeZoneDisplayName(sTimeZoneKey);
        }
        public DateTime UTCFromCTZ(DateTime ctzdt)
        {
            DateTime functionReturnValue = new DateTime();
            functionReturnValue = __Global.__Current.UTCFromCTZ(ctzdt);
            return functionReturnValue;
        }
        public DateTime UTCFromSTZ(DateTime stzdt)
        {
            DateTime functionReturnValue = new DateTime();
            functionReturnValue = __Global.__Current.UTCFromSTZ(stzdt);
            return functionReturnValue;
        }
        public DateTime CTZFromUTC(DateTime dt)
        {
            DateTime functionReturnValue = new DateTime();
            functionReturnValue = __Global.__Current.CTZFromUTC(dt);
            return functionReturnValue;
        }
        public DateTime STZFromUTC(DateTime dt)
        {
            DateTime functionReturnValue = new DateTime();
            functionReturnValue = __Global.__Current.STZFromUTC(dt);
            return functionReturnValue;
        }
        public int CTZOffsetFromUTCSeconds()
        {
            // The offset is taken at the current UTC instant and passes true to the adjusted
            // lookup, so it can differ from one call to the next.
            return __Global.__Current.GetClientTimeZoneOffsetAdjusted(Wasabi.Runtime.Dates.UTCNow(), true);
        }
        public int STZOffsetFromUTCSeconds()
        {
            return __Global.__Current.GetServerTimeZoneOffset();
        }
        public string DateDecorator(DateTime ctzdt)
        {
            return DateDecorator(ctzdt, false);
        }
        public string DateDecorator(DateTime ctzdt, bool fDecoratePast)
        {
            string functionReturnValue = null;
            // vbInvalidDate is rejected here before the decorator is built; DateString and the
            // other formatters repeat the same check.
            if (ctzdt == Information.vbInvalidDate)
            {
                throw new ArgumentException("Invalid date");
            }
            functionReturnValue = __Global.__Current.InternalsDateDecorator(ctzdt, fDecoratePast);
            return functionReturnValue;
        }
        public string DateTimeString(DateTime ctzdt)
        {
            return DateTimeString(ctzdt, true);
        }
        public string DateTimeString(DateTime ctzdt, bool fIncludeDecorator)
        {
            return DateTimeString(ctzdt, fIncludeDecorator, false);
        }
        public string DateTimeString(DateTime ctzdt, bool fIncludeDecorator, bool fDecoratePast)
        {
            string functionReturnValue = null;
            if (ctzdt == Information.vbInvalidDate)
            {
                throw new ArgumentException("Invalid date");
            }
            // The date part may carry a decorator, but the time part never does; the two parts are
            // joined by a single space.
            functionReturnValue = DateString(ctzdt, fIncludeDecorator, fDecoratePast) + " " + TimeString(ctzdt);
            return functionReturnValue;
        }
        public string DateString(DateTime ctzdt)
        {
            return DateString(ctzdt, true);
        }
        public string DateString(DateTime ctzdt, bool fIncludeDecorator)
        {
            return DateString(ctzdt, fIncludeDecorator, false);
        }
        public string DateString(DateTime ctzdt, bool fIncludeDecorator, bool fDecoratePast)
        {
            string functionReturnValue = null;
            string s = null;
            string sDecorator = null;
            if (ctzdt == Information.vbInvalidDate)
            {
                throw new ArgumentException("Invalid date");
            }
            s = __Global.__Current.InternalsDateRaw(ctzdt);
            if (fIncludeDecorator)
            {
                sDecorator = DateDecorator(ctzdt, fDecoratePast);
                // The decorator is added only when it is not empty, so a raw date r with decorator
                // d becomes "r (d)", and with an empty decorator stays just r.
                if (!__Global.__Current.IsNothingOrEmpty(sDecorator))
                {
                    s = s + " (" + sDecorator + ")";
                }
            }
            functionReturnValue = s;
            return functionReturnValue;
        }
        public DateTime DateFromString(string sDate)
        {
            DateTime functionReturnValue = new DateTime();
            // Unlike the formatters, this does no vbInvalidDate check; parsing is left entirely to
            // Conversion.CDate.
            functionReturnValue = Conversion.CDate(sDate);
            return functionReturnValue;
        }
        public string TimeString(DateTime ctzdt)
        {
            string functionReturnValue = null;
            if (ctzdt == Information.vbInvalidDate)
            {
                throw new ArgumentException("Invalid date");
            }
            // The time format follows the locale from Strings.GetLocale, not the user's time zone;
            // ctzdt is expected to be converted already.
            functionReturnValue = StringUtil.GetTimeFormat(ctzdt, Strings.GetLocale());
            return functionReturnValue;
        }
    }
}
