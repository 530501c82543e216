/*
 * Bit-flag scopes; Anywhere is Global|Class|Function (7) and excludes Instance.
 */
namespace Wasabi.Runtime
{
    public enum AttributeScope
    {
        Global = 1,
        Class = 2,
        Function = 4,
        Anywhere = 7,
        Instance = 8
    }
}
