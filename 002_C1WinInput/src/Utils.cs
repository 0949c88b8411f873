/*
 * Measures and truncates strings by display width, where a character CharHelper reports as
 * full-width counts as two columns and any other as one. GetDisplayWidth measures a whole string
 * through GetDisplayWidthRange, and TruncateToWidth keeps the longest prefix that fits a column
 * budget.
 */
using System.Collections.Generic;
using C1.Win.Input;

internal static class TextWidthHelper
{
  /// <summary>
  /// True for any high or low surrogate code unit, i.e. the inclusive range D800 to DFFF.
  /// </summary>
  internal static bool IsSurrogate(char surrogate)
  {
    if (surrogate < '\uD800' || surrogate > '\uDFFF')
      return false;
    return true;
  }

  internal static bool IsFullWidth(char m_cFullCheckBuf)
  {
    return CharHelper.IsFullWidth(m_cFullCheckBuf);
  }
  internal static bool IsNotFullWidth(char m_cFullCheckBuf)
  {
    return !CharHelper.IsFullWidth(m_cFullCheckBuf);
  }


  internal static bool IsKatakana(char m_cFullCheckBuf)
  {
    return CharHelper.IsKatakana(m_cFullCheckBuf);

  }
  internal static bool IsHiragana(char m_cFullCheckBuf)
  {
    return CharHelper.IsHiragana(m_cFullCheckBuf);
  }
  public static int GetDisplayWidthRange(string text, int iStartPos, int iLen)
  {
    int emptyWidth = 0;
    if (text == null || text == string.Empty)
      return emptyWidth;
    // A positive length makes endPos inclusive by the decrement. A negative length runs backward
    // and includes iStartPos: start 5, length -3 gives endPos 2, then 3 after the increment, and
    // the swap yields indices 3 to 5.
    int endPos = iStartPos + iLen;
    if (iLen < 0)
    {
      ++endPos;
      int temp = iStartPos;
      iStartPos = endPos;
      endPos = temp;
    }
    else
      --endPos;
    if (iStartPos >= text.Length || endPos < 0)
      return emptyWidth;
    if (iStartPos < 0)
      iStartPos = 0;
    if (endPos >= text.Length)
      endPos = text.Length - 1;
    // Each character counts as one column, plus one more for each full-width character, so "aＡb"
    // measures 3 + 1 = 4.
    int width = endPos - iStartPos + 1;
    for (int index = iStartPos; index <= endPos; ++index)
    {
      if (IsFullWidth(text[index]))
        ++width;
    }
    return width;
  }

  public static string TruncateToWidth(string text, int iByteLen)
  {
    if (text == null || text == string.Empty)
      return string.Empty;
    if (iByteLen <= 0)
      return string.Empty;
    List<char> source = new List<char>();
    foreach (char c in text)
    {
      // A full-width character that overruns the remaining budget drives it negative and is
      // dropped: "aＡ" with budget 2 keeps 'a' (budget 1), then 'Ａ' brings it to -1, so the result
      // is "a".
      if (iByteLen <= 0)
        break;
      if (IsFullWidth(c))
        iByteLen -= 2;
      else
        --iByteLen;
      if (iByteLen >= 0)
        source.Add(c);
    }
    return string.Concat(source.ToArray());
  }

  public static int GetDisplayWidth(string text)
  {
    return text == null ? 0 : GetDisplayWidthRange(text, 0, text.Length);
  }
}
