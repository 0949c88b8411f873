/*
 * Abstract base for a typed character and its conversion variants. The factories choose a subclass
 * by character class, and equality and hashing compare only KeyChar, so characters that share a
 * KeyChar count as equal.
 */
using C1.Win.Input;

/// <summary>
/// Base class of a typed character and its conversion variants.
/// </summary>
internal abstract class InputCharacter
{
    public abstract char[] Characters { get; }

    public abstract char KeyChar { get; }

    public abstract ICharEnumerator CreateEnumerator();

    public override bool Equals(object obj)
    {
        return obj is InputCharacter && this.KeyChar == (obj as InputCharacter).KeyChar;
    }

    public override int GetHashCode()
    {
        return KeyChar.GetHashCode();
    }

    public static bool operator ==(InputCharacter left, InputCharacter right)
    {
        // The cast to object compares references without calling this operator again, and it also
        // covers two nulls.
        if (left == (object)right)
            return true;

        if ((object)left == null || (object)right == null)
            return false;

        return left.KeyChar == right.KeyChar;
    }

    public static bool operator !=(InputCharacter left, InputCharacter right)
    {
        return !(left == right);
    }

    public static InputCharacter FromChar(char c)
    {
        if (CharHelper.IsAlphabet(c))
            return new AlphabetCharacter(c);

        // Kana also get the next character, so a pair can be considered, while other classes
        // ignore it.
        if (CharHelper.IsKatakana(c) || CharHelper.IsHiragana(c))
            return new KanaCharacter(c);

        return new OtherCharacter(c);
    }

    public static InputCharacter FromCharPair(char c, char next)
    {
        if (CharHelper.IsAlphabet(c))
            return new AlphabetCharacter(c);

        if (CharHelper.IsKatakana(c) || CharHelper.IsHiragana(c))
            return new KanaCharacter(c, next);

        return new OtherCharacter(c);
    }

    public static InputCharacter FromString(string text, int index)
    {
        // For "ab", index 1 gives FromChar('b') and index 0 gives FromCharPair('a','b'). An index
        // past the end throws on text[index].
        if (text.Length <= index + 1)
            return InputCharacter.FromChar(text[index]);

        return InputCharacter.FromCharPair(text[index], text[index + 1]);
    }

    protected InputCharacter()
    {
    }
}
