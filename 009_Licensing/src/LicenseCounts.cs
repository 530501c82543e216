using System;
using System.Collections.Generic;
using ObdaLor.Licensing;

/// <summary>
/// A struct, so AddLicenses called on a copy leaves the original totals unchanged.
/// </summary>
internal struct LicenseCounts
{
    public int DrataRaLicenses;
    public int KilnLicenses;
    public int UserCount;
    public string Info;

    public List<OrderInfo> Orders;

    public LicenseCounts(int iNumLicensesDrataRa, int iNumLicensesKiln, int iNumUsers, string sInfo)
    {
        this.DrataRaLicenses = iNumLicensesDrataRa;
        this.KilnLicenses = iNumLicensesKiln;
        this.UserCount = iNumUsers;
        this.Info = sInfo;
        this.Orders = new List<OrderInfo>();
    }

    // adds the iNumLicenses value to the appropriate running total, iLicenseType is of enum type LicenseType
    public void AddLicenses(int iLicenseType, int iNumLicenses)
    {

        // Enum.ToObject does no range check, so an undefined number reaches the default branch.
        LicenseType eLicenseType = (LicenseType)Enum.ToObject(typeof(LicenseType), iLicenseType);

        switch (eLicenseType)
        {
            case LicenseType.Kiln:
                KilnLicenses += iNumLicenses;
                break;
            // A combined licence adds its seats to both products, e.g. 5 seats gives DrataRa +5
            // and Kiln +5.
            case LicenseType.DrataRaAndKiln:
                DrataRaLicenses += iNumLicenses;
                KilnLicenses += iNumLicenses;
                break;
            // DrataRa licenses and anything unexpected
            default:
                DrataRaLicenses += iNumLicenses;
                break;
        }
    }

    // Implement Equals / GetHashCode

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    /// <summary>
    /// Equality compares the counts and Info only; Orders plays no part.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (!(obj is LicenseCounts))
            return false;

        LicenseCounts d = (LicenseCounts)obj;
        return d.UserCount == this.UserCount && d.KilnLicenses == this.KilnLicenses && d.DrataRaLicenses == DrataRaLicenses && d.Info == Info;
    }
}
