using System;
using C1.Win.Input;

/// <summary>
/// A character that is neither a latin letter nor a kana; it can be converted between widths.
/// </summary>
internal class OtherCharacter : InputCharacter
{
    private char _char;

    public OtherCharacter(char c)
    {
        _char = c;
    }

    public override char[] Characters
    {
        get
        {
            return new char[] { _char };
        }
    }

    public override char KeyChar
    {
        get
        {
            return CharHelper.ToFullWidth(_char);
        }
    }

    public override ICharEnumerator CreateEnumerator()
    {
        return new OtherCharacterEnumerator(this);
    }

    /// <summary>
    /// Yields at most one candidate, the other width of the char.
    /// </summary>
    private class OtherCharacterEnumerator : ICharEnumerator
    {
        private OtherCharacter _owner;
        private bool _moved;

        public OtherCharacterEnumerator(OtherCharacter owner)
        {
            _owner = owner ?? throw new ArgumentNullException("owner");
        }

        /// <summary>
        /// The other width of the character, or null when it has only one.
        /// </summary>
        public char[] Current
        {
            get
            {
                char c = _owner._char;
                char other = CharHelper.IsFullWidth(c) ? CharHelper.ToHalfWidth(c) : CharHelper.ToFullWidth(c);
                return _moved && other != c ? new char[] { other } : null;
            }
        }

        public void Reset()
        {
            _moved = false;
        }

        /// <summary>
        /// Only the first call can return true, and only when the other width differs from the
        /// char. Every later call returns false until Reset.
        /// </summary>
        public bool MoveNext()
        {
            bool first = !_moved;
            _moved = true;
            return first && Current != null;
        }
    }
}
