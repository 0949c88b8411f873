/*
 * Wraps one latin letter typed into an input control and offers it as a single key character plus
 * a short series of case and width variants. The constructor rejects any character that CharHelper
 * does not class as alphabet. KeyChar folds the letter to uppercase full width, and
 * CreateEnumerator returns a nested enumerator that reads the owner's private letter directly. The
 * enumerator walks three conversions in a fixed order: case toggled, then width toggled, then
 * both.
 */
using System;
using System.Globalization;
using C1.Framework;
using C1.Win.Input;

/// <summary>
/// A latin letter that can be converted between cases and widths.
/// </summary>
internal class AlphabetCharacter : InputCharacter
{
    private char _char;

    public AlphabetCharacter(char c)
    {
        if (!CharHelper.IsAlphabet(c))
            throw new ArgumentException(ResourceLookup<C1.Win.Input.GrapeCity.Resources.Strings>.GetString("AlphabetConvertedCharSetEnumerator.AlphabetConvertedCharSet"));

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
            // The letter is uppercased first and only then widened if it is half width, so the
            // result is in uppercase full-width form, which InputCharacter compares for equality.
            char upper = CharHelper.IsLower(_char) ? char.ToUpper(_char, CultureInfo.InvariantCulture) : _char;
            if (!CharHelper.IsFullWidth(upper))
                return CharHelper.ToFullWidth(upper);

            return upper;
        }
    }

    public override ICharEnumerator CreateEnumerator()
    {
        return new AlphabetCharacterEnumerator(this);
    }

    private class AlphabetCharacterEnumerator : ICharEnumerator
    {
        private AlphabetCharacter _owner;
        /// <summary>
        /// Defaults to None2, the first enum value, so Current is null until the first MoveNext.
        /// </summary>
        private ConversionStep _step;

        public AlphabetCharacterEnumerator(AlphabetCharacter owner)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");

            _owner = owner;
        }

        public char[] Current
        {
            get
            {
                // Example for 'a': ToggleCase gives 'A', ToggleWidth gives full-width 'a', and
                // ToggleCaseWidth gives full-width 'A'.
                switch (_step)
                {
                    case ConversionStep.None2:
                    case ConversionStep.Done:
                        return null;
                    case ConversionStep.ToggleCase:
                        return new char[] { CharHelper.IsLower(_owner._char) ? char.ToUpper(_owner._char, CultureInfo.InvariantCulture) : char.ToLower(_owner._char, CultureInfo.InvariantCulture) };
                    case ConversionStep.ToggleWidth:
                        return new char[] { CharHelper.IsFullWidth(_owner._char) ? CharHelper.ToHalfWidth(_owner._char) : CharHelper.ToFullWidth(_owner._char) };
                    case ConversionStep.ToggleCaseWidth:
                        // The case is toggled first and the width toggle is applied to that
                        // result.
                        char toggled = CharHelper.IsLower(_owner._char) ? char.ToUpper(_owner._char, CultureInfo.InvariantCulture) : char.ToLower(_owner._char, CultureInfo.InvariantCulture);
                        return new char[] { CharHelper.IsFullWidth(toggled) ? CharHelper.ToHalfWidth(toggled) : CharHelper.ToFullWidth(toggled) };
                    default:
                        return null;
                }
            }
        }

        public void Reset()
        {
            _step = ConversionStep.None2;
        }

        public bool MoveNext()
        {
            // Trace from None2: three calls return true (ToggleCase, ToggleWidth,
            // ToggleCaseWidth), the fourth reaches Done and returns false, and later calls stay
            // clamped at Done.
            _step++;
            if (_step >= ConversionStep.Done)
            {
                _step = ConversionStep.Done;
                return false;
            }
            return true;
        }

        /// <summary>
        /// MoveNext relies on Done being the last value, and the member order sets the order of the
        /// variants.
        /// </summary>
        private enum ConversionStep
        {
            None2,
            ToggleCase,
            ToggleWidth,
            ToggleCaseWidth,
            Done,
        }
    }
}
