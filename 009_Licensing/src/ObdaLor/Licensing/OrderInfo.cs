/*
 * Wraps one SignedLicense and exposes its licence fields as strings, each getter forwarding to the
 * SignedLicense method of the same name. A value is built either from a RecordSet row or from
 * three licence lines with their signatures. GetLicenseTypeName turns the numeric type field into
 * one of three display names.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Management;
using Wasabi.Runtime.ADO;

namespace ObdaLor.Licensing
{
    public struct OrderInfo
    {
        internal SignedLicense License;
        public bool fInUse;

        public OrderInfo(RecordSet rs)
        {
            // Assigning the default value first sets fInUse to false, and it lets the constructor
            // assign only License without setting every field by hand.
            this = new OrderInfo();
            this.License = new SignedLicense(rs);
        }

        public OrderInfo(string sLicense, Byte[] rgbSignature, string sLicense2, Byte[] rgbSignature2, string sLicense3, Byte[] rgbSignature3)
        {
            this = new OrderInfo();
            this.License = new SignedLicense(sLicense, rgbSignature, sLicense2, rgbSignature2, sLicense3, rgbSignature3);
        }

        public string GetCompany()
        {
            return License.GetCompany();
        }

        public string GetSid()
        {
            return License.GetSid();
        }

        public string GetDrive()
        {
            return License.GetDrive();
        }

        public string GetMacAddress()
        {
            return License.GetMacAddress();
        }
        
        public string GetComputer()
        {
            return License.GetComputer();
        }

        public string GetOrderId()
        {
            return License.GetOrderId();
        }

        public string GetDate()
        {
            return License.GetDate();
        }

        public string GetNumLicenses()
        {
            return License.GetNumLicenses();
        }

        public string GetLicenseType()
        {
            return License.GetLicenseType();
        }
        public string GetExpiration()
        {
            return License.GetExpiration();
        }
        //this method will return a string describing the license
        public string GetLicenseTypeName()
        {
            LicenseType eLicenseType = LicenseType.DrataRaOne;

            // try to convert, but keep DrataRaOne if the string is not valid
            try
            {
                // int.Parse throws on empty or non-numeric text, which leaves DrataRaOne in place.
                // Enum.ToObject does not throw for a number with no named member, so, for example,
                // 99 reaches the switch and falls to the default name.
                eLicenseType = (LicenseType)Enum.ToObject(typeof(LicenseType), int.Parse(GetLicenseType()));
            }
            catch
            {}

            // Any type other than Kiln or the combined type is named like a plain DrataRa licence.
            switch (eLicenseType)
            {
                case LicenseType.Kiln:
                    return StringDecoder.Decode("ᒴᓒᓕᓗ");
                case LicenseType.DrataRaAndKiln:
                    return StringDecoder.Decode("ᒯᓘᓐᒫᓞᓐᓣᒉᓊᓗᓍᒉᒴᓒᓕᓗᒉᒫᓞᓗᓍᓕᓎ");
                default:
                    return StringDecoder.Decode("ᒯᓘᓐᒫᓞᓐᓣ");
            }
        }
    }
}
