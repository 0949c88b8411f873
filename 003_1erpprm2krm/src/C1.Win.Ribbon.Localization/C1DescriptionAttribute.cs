using System;

using System.ComponentModel;

namespace C1.Win.Ribbon.Localization
{
	/// <summary>
	/// Localizable design-time description attribute for <see cref="C1.Win.Ribbon.C1Ribbon"/> and <see cref="C1.Win.Ribbon.RibbonPage"/> classes 
	/// </summary>
	[AttributeUsage(AttributeTargets.All), EditorBrowsable(EditorBrowsableState.Never)]
	public class C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="C1DescriptionAttribute"/>.
		/// </summary>
		/// <param name="key">Localization key. Value should be recognized across all controls in a set</param>
		/// <param name="description">Description value. This value will be used by default</param>
		public C1DescriptionAttribute(string key, string description) : base(typeof(DesignStrings), key, description) { }
	}
}
