namespace C1.Win.Input.GrapeCity.Resources
{
	/// <summary>
	/// The resource owner of the input controls' localized strings, read through C1.Framework.ResourceLookup&lt;T&gt;.
	/// </summary>
	internal class Strings
	{
	}
}
