/*
 * Tests that values formatted for editing parse back unchanged, and that parsing and validation
 * report the expected errors. A minimal Editor control supplies the format type, culture, null
 * text and trim settings. RoundTrip formats a value with FormatInfo and parses the text back with
 * ParseInfo. The other tests exercise parse failures and events, PreValidation's text rules and
 * PostValidation's intervals, exclusions and null handling, each reporting failures through an
 * ErrorInfo.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using C1.Win.Input;
using C1.Win.Input.Formating;
using C1.Win.Input.Validation;
using Xunit;

namespace C1.Win.Tests.Input
{
    public class ValidationTests
    {
        // An editor owning the parse and validation rules, as C1DropDownEditorBase does.
        class Editor : Control, ITypedValueEditor, IInputHost, ILabelHost
        {
            public FormatType FormatType { get; set; }
            public string CustomFormat { get; set; } = "";
            public string NullText { get; set; } = "";
            public bool EmptyAsNull { get; set; }
            public bool TrimStart { get; set; }
            public bool TrimEnd { get; set; } = true;
            /// <summary>
            /// The invariant culture keeps the date, currency and percent texts the same on any
            /// machine that runs the tests.
            /// </summary>
            public CultureInfo CultureInfo { get; set; } = CultureInfo.InvariantCulture;
            TypeRestriction ITypedValueEditor.GetDataType() => TypeRestriction.AnyType;
            string ITypedValueEditor.GetErrorMessage() => "";
            void ITypedValueEditor.Update() { }
            MaskInfo ILabelHost.MaskInfo => null;
            bool ILabelHost.IsEmptyMask() => false;
            bool ILabelHost.GetErrorState() => false;
            ErrorProvider ILabelHost.GetErrorProvider() => null;
            Control ILabelHost.GetControl() => this;
            void ILabelHost.Update() { }
        }

        /// <summary>
        /// Parses the edit text back into the value's own runtime type, so the value must not be
        /// null. The text is the assertion's message, so a failed parse shows what was produced.
        /// </summary>
        static object RoundTrip(Editor editor, object value)
        {
            string text = new FormatInfo(editor, FormatTarget.ForEdit).Format(value);
            Assert.True(new ParseInfo(editor).Parse(text, value.GetType(), out object parsed, new ErrorInfo(editor)), text);
            return parsed;
        }

        [Fact]
        public void ValuesFormattedByFormatTypeParseBack()
        {
            var date = new DateTime(2024, 3, 5, 14, 30, 0);
            // LongDate carries no time of day, so only the midnight value can come back equal. The
            // custom pattern keeps hours and minutes, and the seconds here are zero, so the full
            // value survives.
            Assert.Equal(date.Date, RoundTrip(new Editor { FormatType = FormatType.LongDate }, date.Date));
            Assert.Equal(date, RoundTrip(new Editor { FormatType = FormatType.CustomFormat, CustomFormat = "dd.MM.yyyy HH:mm" }, date));
            Assert.Equal(0.125, RoundTrip(new Editor { FormatType = FormatType.Percent }, 0.125));
            Assert.Equal(-1234.5m, RoundTrip(new Editor { FormatType = FormatType.Currency }, -1234.5m));
            Assert.Equal(255, RoundTrip(new Editor { FormatType = FormatType.Hexadecimal }, 255));
            Assert.Equal(false, RoundTrip(new Editor { FormatType = FormatType.YesNo }, false));
        }

        [Fact]
        public void ParsingErrorsNullTextAndTheParseEvents()
        {
            var editor = new Editor { NullText = "(none)" };
            var parse = new ParseInfo(editor);
            var error = new ErrorInfo(editor);
            // Text that is not a number fails and leaves the parsing message in the ErrorInfo
            // given to Parse. 1.5 fails too, since an int cannot hold the fraction.
            Assert.False(parse.Parse("abc", typeof(int), out _, error));
            Assert.Equal(C1.Win.Input.Localization.Strings.Errors.ParsingError, error.ErrorMessage);
            Assert.False(parse.Parse("1.5", typeof(int), out _, new ErrorInfo(editor)));
            // The null text must match despite the different case and the trailing space.
            Assert.True(parse.IsTextDbNull("(NONE) ", editor.CultureInfo));

            // With UseEvent the Parsing handler supplies the value, here the text's length, so
            // "four" parses to 4. The Parsed handler checks that the editor is the sender.
            parse.FormatType = FormatType.UseEvent;
            parse.Parsing += (s, e) => e.Value = e.Text.Length;
            parse.Parsed += (s, e) => Assert.Same(editor, s);
            Assert.True(parse.Parse("four", typeof(int), out object value, error));
            Assert.Equal(4, value);
        }

        [Fact]
        public void PreValidationRefusesTextsOutsideItsRule()
        {
            var editor = new Editor();
            // "GREEN" is accepted, so this listed-text check ignores case. "blue" is refused with
            // the exact-list message.
            var pre = new PreValidation(editor) { PatternString = "red|green" };
            var error = new ErrorInfo(editor);
            Assert.True(pre.Validate("GREEN", error));
            Assert.False(pre.Validate("blue", error));
            Assert.Equal(C1.Win.Input.Localization.Strings.Errors.ExactListError, error.ErrorMessage);

            pre.Validation = PreValidationTypeEnum.Wildcards;
            // Two wildcard patterns split at ";": A12-xyz fits the first, bz fits "B?" with case
            // ignored, and A1x- fails because x cannot fill a "#" place.
            pre.PatternString = "A##-*;B?";
            pre.ItemSeparator = ";";
            Assert.True(pre.Validate("A12-xyz", error));
            Assert.True(pre.Validate("bz", error));
            Assert.False(pre.Validate("A1x-", error));

            pre.Validation = PreValidationTypeEnum.RegularExpression;
            pre.PatternString = @"\d{3}";
            pre.CaseSensitive = true;
            Assert.False(pre.Validate("12a", error));

            pre.Validation = PreValidationTypeEnum.PreValidatingEvent;
            pre.Validating += (s, e) => e.Succeeded = e.Text.StartsWith("ok");
            Assert.True(pre.Validate("ok!", error));
            Assert.False(pre.Validate("no", error));
        }

        [Fact]
        public void PostValidationChecksIntervalsExclusionsAndNull()
        {
            var editor = new Editor();
            // Values and exclusions are given as strings. ApplyDataType turns Values into ints, as
            // the next assertion shows, and the excluded "5" still matches the int 5.
            var post = new PostValidation(editor) { AllowDbNull = false, ValuesExcluded = new object[] { "5" }, Values = new object[] { "42" } };
            post.Intervals.Add(new ValueInterval(1, 10, false));
            post.ApplyDataType(typeof(int), false);
            Assert.Equal(new object[] { 42 }, post.Values);

            var error = new ErrorInfo(editor);
            // 7 lies inside the interval, and 42 lies outside it but is listed in Values. 10 is
            // refused, so this interval leaves out its upper end.
            Assert.True(post.Validate(7, error));
            Assert.True(post.Validate(42, error));
            Assert.False(post.Validate(10, error));
            Assert.Equal(C1.Win.Input.Localization.Strings.Errors.ValuesIntervalsError, error.ErrorMessage);
            error = new ErrorInfo(editor);
            // 5 lies inside the interval but is excluded, which gives the forbidden-value message.
            // DBNull fails because AllowDbNull is false.
            Assert.False(post.Validate(5, error));
            Assert.Equal(C1.Win.Input.Localization.Strings.Errors.ForbiddenValue, error.ErrorMessage);
            Assert.False(post.Validate(DBNull.Value, error));
        }
    }
}
