using System;
using System.Text;
using C1.Win.Input;

/// <summary>
/// A hiragana or katakana character, with the half-width voiced sound mark that may follow it,
/// that can be converted between hiragana and katakana and between widths.
/// </summary>
internal class KanaCharacter : InputCharacter
{
    private char[] _chars;

    public KanaCharacter(char c)
    {
        _chars = new char[] { c };
    }

    /// <summary>
    /// The second char is kept only when it is one of the two marks and the first char lies in the
    /// half-width range checked here. Otherwise the second char is dropped, and the caller must
    /// handle it on its own.
    /// </summary>
    public KanaCharacter(char c, char next)
    {
        _chars = (next == '\uFF9E' || next == '\uFF9F') && c >= '\uFF66' && c <= '\uFF9D'
            ? new char[] { c, next }
            : new char[] { c };
    }

    public override char[] Characters
    {
        get
        {
            return _chars;
        }
    }

    /// <summary>
    /// The full-width katakana form, with the voiced sound mark composed.
    /// </summary>
    public override char KeyChar
    {
        get
        {
            return Katakana[0];
        }
    }

    /// <summary>
    /// Turns a half-width mark into its combining form and composes with Form C, so a marked char
    /// becomes one full-width katakana. If no composed form exists, the string stays two chars long
    /// and KeyChar takes only the first.
    /// </summary>
    private string Katakana
    {
        get
        {
            string s = CharHelper.ToKatakana(CharHelper.ToFullWidth(_chars[0])).ToString();
            if (_chars.Length > 1)
                s += _chars[1] == '\uFF9E' ? "\u3099" : "\u309A";
            return s.Normalize(NormalizationForm.FormC);
        }
    }

    public override ICharEnumerator CreateEnumerator()
    {
        return new KanaCharacterEnumerator(this);
    }

    private class KanaCharacterEnumerator : ICharEnumerator
    {
        private KanaCharacter _owner;
        private int _step;

        public KanaCharacterEnumerator(KanaCharacter owner)
        {
            _owner = owner ?? throw new ArgumentNullException("owner");
        }

        public char[] Current
        {
            get
            {
                char first = _owner._chars[0];
                switch (_step)
                {
                    // Candidate 1 of 2. Current is null before the first MoveNext and again after
                    // the enumeration ends.
                    case 1: // the other kana: hiragana for katakana, full-width katakana for hiragana
                        string kata = _owner.Katakana;
                        return CharHelper.IsHiragana(first) ? kata.ToCharArray() : new char[] { CharHelper.ToHiragana(kata[0]) };
                    case 2: // the other width of the katakana
                        // A marked or half-width char already gets its full-width form from
                        // Katakana. Only a full-width one is decomposed and narrowed, with any
                        // mark mapped back to its half-width form.
                        if (_owner._chars.Length > 1 || CharHelper.ToFullWidth(first) != first)
                            return _owner.Katakana.ToCharArray();
                        string half = "";
                        foreach (char c in _owner.Katakana.Normalize(NormalizationForm.FormD))
                            half += c == '\u3099' ? '\uFF9E' : c == '\u309A' ? '\uFF9F' : CharHelper.ToHalfWidth(c);
                        return half.ToCharArray();
                    default:
                        return null;
                }
            }
        }

        public void Reset()
        {
            _step = 0;
        }

        /// <summary>
        /// Step stops at 3, so once MoveNext has returned false it keeps returning false until
        /// Reset.
        /// </summary>
        public bool MoveNext()
        {
            if (_step < 3)
                _step++;
            return _step < 3;
        }
    }
}
