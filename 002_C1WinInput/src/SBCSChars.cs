/*
 * CharacterFilter converts or rejects typed characters according to the owner editor's
 * CharCategories flags. HandleKeyDown and HandleKeyUp track whether Ctrl or Alt is held, so key
 * presses made with either key down pass through untouched. HandleKeyPress lets space, backspace
 * and Enter through and sends every other character to ApplyCharCategories. That method first
 * converts the character when AutoConvert is set, then runs four category tests, and either writes
 * the result back or marks the event handled to drop the key. FilterText runs the same
 * per-character logic over a whole string.
 */
using C1.Win.Input;
using C1.Win.Input.Base.Editors;
using System;
using System.Linq;
using System.Windows.Forms;

internal class CharacterFilter
{
    private readonly InputTextEditor _owner;
    /// <summary>
    /// True from a key-down with Ctrl or Alt until the next key-up; while it is true,
    /// HandleKeyPress filters nothing.
    /// </summary>
    private bool _ctrlKey;

    public CharacterFilter(InputTextEditor owner)
    {
        _owner = owner;
    }

    internal void HandleKeyDown(KeyEventArgs e)
    {
        _ctrlKey = e.Control || e.Alt;
    }

    internal void HandleKeyUp(KeyEventArgs e)
    {
        _ctrlKey = false;
    }

    internal void HandleKeyPress(KeyPressEventArgs e)
    {
        // A value of zero means no category restriction, so every character is accepted as typed.
        if (_owner.CharCategories == 0 || _ctrlKey) 
            return;

        char keyChar = e.KeyChar;
        // These three keys are always allowed, even when the categories would reject them.
        if (keyChar == ' ' || keyChar == '\b' || keyChar == '\r') 
            return;

        ApplyCharCategories(e);
    }

    internal void ApplyCharCategories(KeyPressEventArgs e)
    {
        CharCategories flags = _owner.CharCategories;
        char keyChar = e.KeyChar;
        // Conversion happens before the tests, so the tests judge the converted character. For
        // example, with AutoConvert and UpperCase set, 'a' becomes 'A' and passes the case test
        // instead of being dropped.
        if (flags.HasFlag(CharCategories.AutoConvert))
        {
            // upper case/lower case
            if (CharHelper.IsAlphabet(keyChar))
            {
                // Case is converted only when exactly one of UpperCase and LowerCase is set; with
                // both set, either case is left as typed.
                if (flags.HasFlag(CharCategories.UpperCase) && !flags.HasFlag(CharCategories.LowerCase) &&
                    !CharHelper.IsUpper(keyChar))
                {
                    keyChar = Char.ToUpper(keyChar);
                }

                if (flags.HasFlag(CharCategories.LowerCase) && !flags.HasFlag(CharCategories.UpperCase) &&
                    !CharHelper.IsLower(keyChar))
                {
                    keyChar = Char.ToLower(keyChar);
                }
            }

            // Hiragana/Katakana
            if (flags.HasFlag(CharCategories.Hiragana) && !flags.HasFlag(CharCategories.Katakana) &&
                !CharHelper.IsHiragana(keyChar))
            {
                if (!CharHelper.IsFullWidth(keyChar)) //Full-width is required here!
                {
                    keyChar = CharHelper.ToFullWidth(keyChar);
                }

                keyChar = CharHelper.ToHiragana(keyChar);
            }
            else if (flags.HasFlag(CharCategories.Katakana) && !flags.HasFlag(CharCategories.Hiragana) &&
                     !CharHelper.IsKatakana(keyChar))
            {
                keyChar = CharHelper.ToKatakana(keyChar);
            }

            // This runs after the Hiragana/Katakana conversion, so it applies to the converted
            // kana.
            if (flags.HasFlag(CharCategories.BigKana) && !CharHelper.IsUpperKana(keyChar))
            {
                keyChar = CharHelper.ToUpperKana(keyChar);
            }


            // Single/Double bytes
            if (flags.HasFlag(CharCategories.SingleByte) && !flags.HasFlag(CharCategories.DoubleByte) &&
                CharHelper.IsFullWidth(keyChar))
            {
                // Width conversion comes last and works on the result of the case and kana steps.
                keyChar = CharHelper.ToHalfWidth(keyChar);
            }
            else if (flags.HasFlag(CharCategories.DoubleByte) && !flags.HasFlag(CharCategories.SingleByte) &&
                     !CharHelper.IsFullWidth(keyChar))
            {
                keyChar = CharHelper.ToFullWidth(keyChar);
            }
        }

        // filter
        bool filter1, filter2, filter3, filter4;
        // Each test starts as passing, so a group with none of its flags set imposes no limit; the
        // character is kept only if all four pass.
        filter1 = filter2 = filter3 = filter4 = true;

        // Single/Double bytes
        if (flags.HasFlag(CharCategories.SingleByte) || flags.HasFlag(CharCategories.DoubleByte))
        {
            filter1 = false;
            if (flags.HasFlag(CharCategories.SingleByte) && !CharHelper.IsFullWidth(keyChar))
            {
                filter1 = true;
            }

            if (flags.HasFlag(CharCategories.DoubleByte) && CharHelper.IsFullWidth(keyChar))
            {
                filter1 = true;
            }
        }

        // Upper Case/Lower Case
        if (CharHelper.IsAlphabet(keyChar))
        {
            // Only alphabet characters are tested for case; digits and symbols always pass this
            // test.
            if (flags.HasFlag(CharCategories.UpperCase) || flags.HasFlag(CharCategories.LowerCase))
            {
                filter3 = false;
                if (flags.HasFlag(CharCategories.UpperCase) && CharHelper.IsUpper(keyChar))
                {
                    filter3 = true;
                }

                if (flags.HasFlag(CharCategories.LowerCase) && CharHelper.IsLower(keyChar))
                {
                    filter3 = true;
                }
            }
        }

        // Letter/Number/Symbol
        if (flags.HasFlag(CharCategories.Letter) || flags.HasFlag(CharCategories.Number) ||
            flags.HasFlag(CharCategories.Symbol))
        {
            filter2 = false;
            if (flags.HasFlag(CharCategories.Letter) && CharHelper.IsAlphabet(keyChar))
            {
                filter2 = true;
            }

            if (flags.HasFlag(CharCategories.Number) && CharHelper.IsDigit(keyChar))
            {
                filter2 = true;
            }

            if (flags.HasFlag(CharCategories.Symbol) && CharHelper.IsSymbol(keyChar))
            {
                filter2 = true;
            }
        }

        // Hiragana/Katakana
        if (flags.HasFlag(CharCategories.Katakana) || flags.HasFlag(CharCategories.Hiragana))
        {
            filter4 = false;
            if (flags.HasFlag(CharCategories.Katakana) && CharHelper.IsKatakana(keyChar))
            {
                filter4 = true;
            }

            if (flags.HasFlag(CharCategories.Hiragana) && CharHelper.IsHiragana(keyChar))
            {
                filter4 = true;
            }
        }

        // When BigKana is set, any character for which IsBigKana is false is rejected, even if no
        // Hiragana or Katakana flag is set.
        if (filter4 && flags.HasFlag(CharCategories.BigKana) && !CharHelper.IsBigKana(keyChar))
        {
            filter4 = false;
        }

        if (filter1 && filter2 && filter3 && filter4)
        {
            // Writing the converted character back makes the editor receive it instead of the
            // typed one.
            e.KeyChar = keyChar;
        }
        else
        {
            // Setting Handled suppresses the keystroke entirely.
            e.Handled = true;
        }
    }

    /// <summary>
    /// Removes the chars rejected according to CharCategories.
    /// </summary>
    /// <param name="str">String to filter.</param>
    /// <returns>Filtered string.</returns>
    internal string FilterText(string str)
    {
        if (str == null)
            throw new ArgumentNullException();

        // Filtering never adds characters, so the input length is enough space; idx counts the
        // characters kept.
        var chars = new char[str.Length];
        var idx = 0;
        foreach (var c in str)
        {
            // This path skips HandleKeyPress, so space, backspace and carriage return are also
            // tested against the categories, and the Ctrl/Alt state has no effect.
            KeyPressEventArgs args = new KeyPressEventArgs(c);
            ApplyCharCategories(args);
            if (!args.Handled)
                chars[idx++] = args.KeyChar;
        }
        // Take(idx) drops the unused tail of the buffer. For example, "ab1" with only Number set
        // yields "1".
        return new string(chars.Take(idx).ToArray());
    }
}
