using System;

namespace C1.Win.Input
{
	/// <summary>
	/// Classifies and converts typed characters: letters and digits, letter case, full and half width, kana.
	/// </summary>
	internal static class CharHelper
	{
		// Half-width katakana U+FF61..U+FF9F and their full-width forms, position for position.
		const string HalfKana = "｡｢｣､･ｦｧｨｩｪｫｬｭｮｯｰｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜﾝﾞﾟ";
		const string FullKana = "。「」、・ヲァィゥェォャュョッーアイウエオカキクケコサシスセソタチツテトナニヌネノハヒフヘホマミムメモヤユヨラリルレロワン゛゜";
		const string SmallKana = "ぁぃぅぇぉっゃゅょゎァィゥェォッャュョヮヵヶｧｨｩｪｫｬｭｮｯ";
		const string BigKana = "あいうえおつやゆよわアイウエオツヤユヨワカケｱｲｳｴｵﾔﾕﾖﾂ";

		internal static bool IsAlphabet(char c)
		{
			return (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= 'Ａ' && c <= 'Ｚ') || (c >= 'ａ' && c <= 'ｚ');
		}

		internal static bool IsDigit(char c)
		{
			return (c >= '0' && c <= '9') || (c >= '０' && c <= '９');
		}

		internal static bool IsLower(char c)
		{
			return (c >= 'a' && c <= 'z') || (c >= 'ａ' && c <= 'ｚ');
		}

		internal static bool IsUpper(char c)
		{
			return (c >= 'A' && c <= 'Z') || (c >= 'Ａ' && c <= 'Ｚ');
		}

		internal static bool IsSymbol(char c)
		{
			char h = ToHalfWidth(c);
			return char.IsPunctuation(h) || char.IsSymbol(h);
		}

		/// <summary>
		/// A character is full width (two display columns) unless it is Latin-1 or one of the half-width forms.
		/// </summary>
		internal static bool IsFullWidth(char c)
		{
			return !(c <= '\u00FF' || (c >= '\uFF61' && c <= '\uFFDC') || (c >= '\uFFE8' && c <= '\uFFEE'));
		}

		internal static char ToFullWidth(char c)
		{
			if (c >= '!' && c <= '~')
				return (char)(c + 0xFEE0);
			if (c == ' ')
				return '\u3000';
			int i = HalfKana.IndexOf(c);
			return i >= 0 ? FullKana[i] : c;
		}

		internal static char ToHalfWidth(char c)
		{
			if (c >= '！' && c <= '～')
				return (char)(c - 0xFEE0);
			if (c == '\u3000')
				return ' ';
			int i = FullKana.IndexOf(c);
			return i >= 0 ? HalfKana[i] : c;
		}

		internal static bool IsHiragana(char c)
		{
			return c >= '\u3041' && c <= '\u309E';
		}

		internal static bool IsKatakana(char c)
		{
			return (c >= '\u30A1' && c <= '\u30FE') || (c >= '\uFF66' && c <= '\uFF9F');
		}

		internal static char ToHiragana(char c)
		{
			c = ToFullWidth(c);
			return c >= '\u30A1' && c <= '\u30F6' ? (char)(c - 0x60) : c;
		}

		internal static char ToKatakana(char c)
		{
			return c >= '\u3041' && c <= '\u3096' ? (char)(c + 0x60) : c;
		}

		/// <summary>
		/// True unless the character is a small kana (ぁ, ッ, ｬ...).
		/// </summary>
		internal static bool IsUpperKana(char c)
		{
			return SmallKana.IndexOf(c) < 0;
		}

		internal static bool IsBigKana(char c)
		{
			return IsUpperKana(c);
		}

		internal static char ToUpperKana(char c)
		{
			int i = SmallKana.IndexOf(c);
			return i >= 0 ? BigKana[i] : c;
		}
	}

	/// <summary>
	/// Enumerates the conversion variants of a typed character (other case, other width, other kana).
	/// </summary>
	internal interface ICharEnumerator
	{
		char[] Current { get; }

		void Reset();

		bool MoveNext();
	}
}
