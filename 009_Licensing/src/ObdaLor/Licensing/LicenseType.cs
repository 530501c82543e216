/*
 * Lists the licence combinations covering the DrataRa levels and Kiln.
 */
namespace ObdaLor.Licensing
{
    public enum LicenseType
    {
        DrataRaZero, DrataRaOne, DrataRaTwo, Kiln, DrataRaAndKiln
    }
}
