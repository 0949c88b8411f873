/*
 * Swaps the resource managers of Strings and DesignStrings for a table that answers only in de-DE,
 * then checks which text each lookup gets. A key found in the table gives the table's text. A
 * missing key or another culture gives the built-in English text, or, for the description
 * attribute, its second argument.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using C1.Win.Chart.Localization;
using Xunit;

namespace C1.Win.Tests
{
    // The strings classes keep static state: these tests must not run beside each other.
    [Collection("Localization")]
    public class LocalizationTests
    {
        class TableResourceManager : ResourceManager
        {
            readonly Dictionary<string, string> _table;
            public TableResourceManager(Dictionary<string, string> table) { _table = table; }
            public override string GetString(string name, CultureInfo culture)
            {
                // Returning null for any other culture or an unknown key is what sends the lookup
                // to its fallback text.
                return culture.Name == "de-DE" && _table.TryGetValue(name, out var s) ? s : null;
            }
        }

        [Fact]
        public void StringsAreLookedUpByTheirPathOrFallBackToTheDefault()
        {
            var saved = CultureInfo.CurrentUICulture;
            try
            {
                CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
                // Before any table is set, even de-DE gets the English text.
                Assert.Equal("Axis X", DesignStrings.AxisX);
                // Keys of Strings are the dotted path of the nested member, as in
                // MathUtilsExceptions.XNegative; DesignStrings keys are plain names.
                Strings.ResourceManager = new TableResourceManager(new Dictionary<string, string>
                {
                    { "MathUtilsExceptions.XNegative", "x muss positiv sein" },
                });
                DesignStrings.ResourceManager = new TableResourceManager(new Dictionary<string, string>
                {
                    { "AxisX", "X-Achse" }, { "Axis.Min", "Kleinster Wert" }, { "Data", "Daten" },
                });
                Assert.Equal("x muss positiv sein", Strings.MathUtilsExceptions.XNegative);
                // YMultipleSigns is not in the table, so the English text comes back.
                Assert.Equal("Incompatible data: y values must all have the same sign.", Strings.MathUtilsExceptions.YMultipleSigns);
                Assert.Equal("X-Achse", DesignStrings.AxisX);
                // Both attributes look up their key through the DesignStrings manager. In fr-FR
                // below, the table answers null, so the description falls back to its second
                // argument, Maximum.
                Assert.Equal("Kleinster Wert", new C1DescriptionAttribute("Axis.Min", "Minimum").Description);
                Assert.Equal("Daten", new C1CategoryAttribute("Data").Category);
                CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
                Assert.Equal("Axis Y", DesignStrings.AxisY);
                Assert.Equal("Maximum", new C1DescriptionAttribute("Axis.Max", "Maximum").Description);
            }
            finally
            {
                // Both managers are static, so they are cleared here to keep the tables out of
                // later tests.
                CultureInfo.CurrentUICulture = saved;
                Strings.ResourceManager = null;
                DesignStrings.ResourceManager = null;
            }
        }
    }
}
