/*
 * Checks MaskInfo: typing into a mask, keeping or stripping literals in the stored content,
 * validation, and custom placeholder characters. The Type helper feeds keys one at a time through
 * Put, starting from the empty text with the caret at 0, and counts the keys that Put refuses.
 */
using System;
using System.Windows.Forms;
using C1.Win.Input.Formating;
using Xunit;

namespace C1.Win.Tests.Input
{
    public class MaskTests
    {
        /// <summary>
        /// Put updates both the text and the caret, so each key is placed relative to where the
        /// previous accepted key left the caret.
        /// </summary>
        static string Type(MaskInfo mask, string keys, out int refused)
        {
            string text = mask.GetEmptyText();
            int caret = 0;
            refused = 0;
            foreach (char c in keys)
                if (!mask.Put(ref text, ref caret, c))
                    refused++;
            return text;
        }

        [Fact]
        public void AMaskAcceptsOnlyItsCharactersAndStoresTheContent()
        {
            var mask = new MaskInfo(new Control(), false) { EditMask = "(000) 000-0000" };
            Assert.Equal("(___) ___-____", mask.GetEmptyText());
            string text = Type(mask, "(555x12a34567", out int refused);
            Assert.Equal(2, refused);                       // 'x' and 'a' refused in digit places; '(' types over the literal
            Assert.Equal("(555) 123-4567", text);
            Assert.True(mask.IsFilled(text));
            // Without SaveLiterals the content is only the ten digits.
            Assert.Equal("5551234567", mask.GetContent(text));
            mask.SaveLiterals = true;
            Assert.Equal(text, mask.GetContent(text));
            Assert.Equal(text, mask.ApplyContent("5551234567"));

            Assert.False(mask.IsValid("(555) 12_-____", out string message));
            Assert.Contains("(000) 000-0000", message);
            // Eleven digits do not fit the ten places, so ApplyContent throws.
            Assert.Throws<ArgumentException>(() => mask.ApplyContent("55512345678"));
        }

        [Fact]
        public void OptionalPlacesCaseShiftsAndCustomPlaceholders()
        {
            var mask = new MaskInfo(new Control(), true) { EditMask = @">LL\-99" };
            // The > shifts the letters to upper case and \- is a literal hyphen; the unfilled last
            // place is trimmed from the result.
            Assert.Equal("AB-7", Type(mask, "ab7", out _).TrimEnd('_'));
            Assert.True(mask.IsValid("AB-7_", out _));      // 9 is optional
            Assert.False(mask.IsValid("A_-__", out _));     // L is not

            mask.CustomPlaceholders.Add('H', false, "0123456789abcdef", false);
            mask.CustomPlaceholders.Add(new C1.Win.Input.Validation.CustomPlaceholder('N', true, "aeiou", false, true));
            mask.EditMask = ">HHN";
            // The > shifts f and x to upper case, H takes f and 0 but refuses g, and N accepts x.
            Assert.Equal("F0X", Type(mask, "fg0x", out int refused));
            Assert.Equal(1, refused);                       // 'g' is not hexadecimal
            // The text stays three places long even though a is refused.
            Assert.Equal(1, Type(mask, "00a", out refused).Length - 2);
            Assert.Equal(1, refused);                       // 'a' is excluded from N

            // Adding a placeholder fails for a character already defined, for a mask symbol such
            // as <, and for an empty character set.
            Assert.Throws<ArgumentException>(() => mask.CustomPlaceholders.Add('H', false, "xyz", false));
            Assert.Throws<ArgumentException>(() => mask.CustomPlaceholders.Add('<', false, "xyz", false));
            Assert.Throws<ArgumentException>(() => mask.CustomPlaceholders.Add('Z', false, "", false));
        }

        [Fact]
        public void APartlyFilledContentStoredWithItsLiteralsIsRestoredInPlace()
        {
            var mask = new MaskInfo(new Control(), false) { EditMask = "(000) 000-0000", SaveLiterals = true };
            string content = mask.GetContent("(555) 123-4___");
            // Trailing unfilled places are dropped from the stored content, and ApplyContent pads
            // them back in place.
            Assert.Equal("(555) 123-4", content);
            Assert.Equal("(555) 123-4___", mask.ApplyContent(content));
        }
    }
}
