/// <summary>
/// Trims whitespace from the start, end or both sides as the flags say; null input or two false
/// flags return the input unchanged.
/// </summary>
internal static class StringExtensions
{
	internal static string TrimSides(this string str, bool trimStart, bool trimEnd)
	{
		if (str != null)
		{
			if (trimEnd)
			{
				if (trimStart)
				{
					return str.Trim();
				}
				return str.TrimEnd();
			}
			else if (trimStart)
			{
				return str.TrimStart();
			}
		}
		return str;
	}
}
