/*
 * Exercises FormatInfo, which turns values into text for display or for editing, along with the
 * property-grid converters and the character helpers used by the input controls. The test host
 * implements ILabelHost and counts its Update calls, so a test can see when a format change
 * reaches its owner. FormatInfo reads the host's FormatType, NullText and culture until its own
 * FormatType is set, and Reset returns it to the host's settings.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using C1.Win.Input;
using C1.Win.Input.Formating;
using Xunit;

namespace C1.Win.Tests.Input
{
    public class FormattingTests
    {
        // A control owning the formats, as C1Label and the drop-down editors do.
        class Host : Control, ILabelHost
        {
            public FormatType FormatType { get; set; }
            public string CustomFormat { get; set; } = "";
            public string NullText { get; set; } = "";
            public bool TrimStart { get; set; }
            public bool TrimEnd { get; set; } = true;
            public CultureInfo CultureInfo { get; set; } = CultureInfo.InvariantCulture;
            /// <summary>
            /// Incremented by each ILabelHost.Update call; the first test expects one call for each
            /// FormatInfo property it sets.
            /// </summary>
            public int Updates;
            MaskInfo ILabelHost.MaskInfo => null;
            bool ILabelHost.IsEmptyMask() => false;
            bool ILabelHost.GetErrorState() => false;
            ErrorProvider ILabelHost.GetErrorProvider() => null;
            Control ILabelHost.GetControl() => this;
            void ILabelHost.Update() => Updates++;
        }

        [Fact]
        public void FormatFollowsTheOwnersSettingsUntilItsOwnAreSet()
        {
            var host = new Host { FormatType = FormatType.LongDate, NullText = "<none>" };
            var display = new FormatInfo(host, FormatTarget.ForDisplay);
            var date = new DateTime(2024, 3, 5, 14, 30, 0);

            // The invariant culture's long date pattern gives the weekday, a two-digit day, the
            // month name and a four-digit year.
            Assert.Equal("Tuesday, 05 March 2024", display.Format(date));
            Assert.Equal("<none>", display.Format(DBNull.Value));
            host.FormatType = FormatType.Currency;
            // ¤ is the invariant culture's currency symbol, followed by a group separator and two
            // decimals.
            Assert.Equal("¤1,234.50", display.Format(1234.5m));

            display.FormatType = FormatType.CustomFormat;
            display.CustomFormat = "yyyy/MM/dd HH:mm";
            // There are two updates, one for FormatType and one for CustomFormat; the earlier
            // changes made directly on the host raise none.
            Assert.Equal(2, host.Updates);
            Assert.Equal("2024/03/05 14:30", display.Format(date));
            Assert.Equal("True", new FormatInfo(host, FormatTarget.ForEdit) { FormatType = FormatType.TrueFalse }.Format(true));

            display.Reset();
            // After Reset the display format reads the host's current FormatType, Currency, and
            // not the LongDate it started with.
            Assert.Equal(FormatType.Currency, display.FormatType);
        }

        [Fact]
        public void UseEventAndFormatErrorsGoThroughTheirEvents()
        {
            var host = new Host { FormatType = FormatType.UseEvent };
            var edit = new FormatInfo(host, FormatTarget.ForEdit);
            edit.Formatting += (s, e) => { Assert.Equal(FormatTarget.ForEdit, e.Target); e.Text = "#" + e.Value; };
            // With UseEvent the text is whatever the Formatting handler puts in e.Text, and the
            // handler can also see which target asked.
            Assert.Equal("#42", edit.Format(42));

            // "D" (Integer) does not apply to a double: FormatError gives the text shown.
            host.FormatType = FormatType.Integer;
            string message = null;
            edit.FormatError += (s, e) => { message = e.ErrorMessage; e.Text = "bad"; };
            // The handler's Text replaces the output, and ErrorMessage carries the text of the
            // failure.
            Assert.Equal("bad", edit.Format(1.5));
            Assert.NotNull(message);
        }

        class Owner
        {
            public Type DataType { get; set; }
        }

        class Context : System.ComponentModel.ITypeDescriptorContext
        {
            public object Instance { get; set; }
            public System.ComponentModel.PropertyDescriptor PropertyDescriptor => null;
            public System.ComponentModel.IContainer Container => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
            public object GetService(Type serviceType) => null;
        }

        [Fact]
        public void PropertyGridConvertersFollowTheEditedDataType()
        {
            // The converters read DataType from the context's Instance, so an Owner whose DataType
            // is DateTime limits the choices to date formats.
            var context = new Context { Instance = new Owner { DataType = typeof(DateTime) } };
            var formats = new FormatTypeConverter().GetStandardValues(context);
            Assert.Contains(FormatType.LongDate, formats.Cast<FormatType>());
            Assert.DoesNotContain(FormatType.Currency, formats.Cast<FormatType>());

            var values = new MultitypeValueConverter();
            Assert.Equal(new DateTime(2024, 3, 5), values.ConvertFrom(context, CultureInfo.InvariantCulture, "2024-03-05"));
            // An empty string becomes DBNull.Value, not a default date.
            Assert.Equal(DBNull.Value, values.ConvertFrom(context, CultureInfo.InvariantCulture, ""));

            var types = new DataTypeConverter();
            Assert.Equal(typeof(decimal), types.ConvertFrom("Decimal"));
            // Types are written out with their full name.
            Assert.Equal("System.Int32", types.ConvertToInvariantString(typeof(int)));
        }

        [Fact]
        public void CharactersConvertBetweenWidthsCasesAndKana()
        {
            Assert.Equal('Ａ', CharHelper.ToFullWidth('A'));
            Assert.Equal('1', CharHelper.ToHalfWidth('１'));
            Assert.Equal('ｶ', CharHelper.ToHalfWidth('カ'));
            Assert.Equal('か', CharHelper.ToHiragana('ｶ'));
            Assert.Equal('カ', CharHelper.ToKatakana('か'));
            Assert.Equal('つ', CharHelper.ToUpperKana('っ'));
            Assert.True(CharHelper.IsFullWidth('あ'));
            Assert.False(CharHelper.IsFullWidth('ｱ'));
            // Each full-width character counts as two: a and b are one each and the two kanji are
            // two each, six in all.
            Assert.Equal(6, TextWidthHelper.GetDisplayWidth("ab漢字"));

            // A half-width kana and its voiced sound mark are one character: ｶﾞ is ガ.
            var kana = InputCharacter.FromString("ｶﾞ", 0);
            Assert.Equal(new[] { 'ｶ', 'ﾞ' }, kana.Characters);
            Assert.Equal('ガ', kana.KeyChar);
            var variants = kana.CreateEnumerator();
            Assert.True(variants.MoveNext());
            Assert.Equal(new[] { 'が' }, variants.Current);
            // The comparison ignores both width and case: a lowercase a equals a full-width
            // capital A.
            Assert.True(InputCharacter.FromChar('a') == InputCharacter.FromChar('Ａ'));
        }
    }
}
