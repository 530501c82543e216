using System;
using System.Web;
using System.Management;
using Wasabi.Runtime.ADO;

/// <summary>
/// Three licence lines with their signatures, each line also split into fields.
/// </summary>
internal struct SignedLicense
{
    internal string PrimaryLicense;
    internal string SecondaryLicense;
    internal string TertiaryLicense;

    // The three signatures are the signatures on each of the three license lines above.
    internal Byte[] PrimarySignature;
    internal Byte[] SecondarySignature;
    internal Byte[] TertiarySignature;

    internal string[] PrimaryFields;
    internal string[] SecondaryFields;
    internal string[] TertiaryFields;


    /// <summary>
    /// Starts with placeholder text and empty signatures, so a failed read keeps those. The field
    /// arrays stay null in that case, which GetString allows for.
    /// </summary>
    public SignedLicense(RecordSet rs)
    {
        // shut the compiler up... we're default constructed
        this = new SignedLicense();

        PrimaryLicense = SecondaryLicense = TertiaryLicense = Strings.Get("lic_licenseFieldsEmpty");
        // All three signatures share the same zero-length array.
        PrimarySignature = SecondarySignature = TertiarySignature = new Byte[0];

        try
        {
            SetStuff(Convert.ToString(rs[StringDecoder.Decode("ᓜᒵᓒᓌᓎᓗᓜᓎ")].Value),
                LicenseChecker.ToBytes(rs[StringDecoder.Decode("ᓜᒼᓒᓐᓗᓊᓝᓞᓛᓎ")].Value),
                Convert.ToString(rs[StringDecoder.Decode("ᓜᒵᓒᓌᓎᓗᓜᓎᒛ")].Value),
                LicenseChecker.ToBytes(rs[StringDecoder.Decode("ᓜᒼᓒᓐᓗᓊᓝᓞᓛᓎᒛ")].Value),
                Convert.ToString(rs[StringDecoder.Decode("ᓜᒵᓒᓌᓎᓗᓜᓎᒜ")].Value),
                LicenseChecker.ToBytes(rs[StringDecoder.Decode("ᓜᒼᓒᓐᓗᓊᓝᓞᓛᓎᒜ")].Value));
        }
        catch
        {
            // just keep the fields empty if we get an exception
        }
    }
	/// <summary>
	/// Nothing is caught here, so a null licence string throws when it is split.
	/// </summary>
	public SignedLicense(string sLicense, Byte[] rgbSignature, string sLicense2, Byte[] rgbSignature2, string sLicense3, Byte[] rgbSignature3)
	{
		// shut the compiler up... we're default constructed
		this = new SignedLicense();
		SetStuff(sLicense, rgbSignature, sLicense2, rgbSignature2, sLicense3, rgbSignature3);
	}
    /// <summary>
    /// The text and signature of each line are stored as passed, and then each line is split on the
    /// same separator.
    /// </summary>
    private void SetStuff(string sLicense, Byte[] rgbSignature, string sLicense1, Byte[] rgbSignature1, string sLicense2, Byte[] rgbSignature2)
    {
        this.PrimaryLicense = sLicense;
        this.SecondaryLicense = sLicense1;
        this.TertiaryLicense = sLicense2;
        this.PrimarySignature = rgbSignature;
        this.SecondarySignature = rgbSignature1;
        this.TertiarySignature = rgbSignature2;

        PrimaryFields = sLicense.Split(StringDecoder.Decode("ᓥ").ToCharArray());
        SecondaryFields = sLicense1.Split(StringDecoder.Decode("ᓥ").ToCharArray());
        TertiaryFields = sLicense2.Split(StringDecoder.Decode("ᓥ").ToCharArray());
    }

    /// <summary>
    /// Primary fields in order: company, sid, computer, order id, date, seat count, licence type,
    /// expiration. Drive and MAC address are field 1 of the secondary and tertiary lines.
    /// </summary>
    internal string GetCompany()
    {
        return GetString(PrimaryFields, 0);
    }

    internal string GetSid()
    {
        return GetString(PrimaryFields, 1);
    }

    internal string GetDrive()
    {
        return GetString(SecondaryFields, 1);
    }

    internal string GetMacAddress()
    {
        return GetString(TertiaryFields, 1);
    }
    internal string GetComputer()
    {
        return GetString(PrimaryFields, 2);
    }

    internal string GetOrderId()
    {
        return GetString(PrimaryFields, 3);
    }

    internal string GetDate()
    {
        return GetString(PrimaryFields, 4);
    }

    internal string GetNumLicenses()
    {
        return GetString(PrimaryFields, 5);
    }

    internal string GetLicenseType()
    {
        return GetString(PrimaryFields, 6);
    }
    internal string GetExpiration()
    {
        return GetString(PrimaryFields, 7);

    }

    // Returns the portion of a license corresponding to a particular
    // field in a license.
    //
    // Returns an empty string if the license doesn't contain a valid value for the given field.
    //
    // Arguments:
    //    asLicenseInfo:   The array of strings representing the license -- for
    //                     example, the result of Split()'ing the license text.
    //
    //    field:           The index of the value to return.
    //
    private string GetString(string[] asLicenseInfo, int field)
    {
        // A line that splits into 5 fields gives the placeholder for indexes 5 to 7, such as the
        // expiration at index 7.
        if (asLicenseInfo != null && asLicenseInfo.Length > field)
            return asLicenseInfo[field];

        return Strings.Get("lic_licenseFieldsEmpty");
    }
}
