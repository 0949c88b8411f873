/*
 * Named color palette choices, numbered one after another from Standard at zero to Verve at
 * twenty-two.
 */
namespace C1.Win.Ribbon
{
    public enum OfficeColorPalette
    {
        Standard = 0,
        Highlight = 1,
        Office = 2,
        GrayScale = 3,
        /// <summary>
        /// From Apex (4) to Verve (22) the names run alphabetically; inserting one mid-list shifts
        /// every later value.
        /// </summary>
        Apex = 4,
        Aspect = 5,
        Civic = 6,
        Concourse = 7,
        Equity = 8,
        Flow = 9,
        Foundry = 10,
        Median = 11,
        Metro = 12,
        Module = 13,
        Opulent = 14,
        Oriel = 15,
        Origin = 16,
        Paper = 17,
        Solstice = 18,
        Technic = 19,
        Trek = 20,
        Urban = 21,
        Verve = 22,
    }
}
