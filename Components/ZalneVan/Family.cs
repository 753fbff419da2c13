/*
 * Pump families keyed by five digits of a module part number plus 000; the later names alias
 * earlier values.
 */
namespace ZalneVan
{
    public enum Family
    {
        Unknown = 0,
        NxdsFamily = 39801000,
        ScrollVacFamily = 39801500,
        NrviFamily = 39802000,
        NextP2Family = 39649000,
        Next80Family = 39659000,
        Family_39649000 = NextP2Family,
        Family_39659000 = Next80Family,
        nXDS = NxdsFamily,
        nXDP = NextP2Family
    }
}
