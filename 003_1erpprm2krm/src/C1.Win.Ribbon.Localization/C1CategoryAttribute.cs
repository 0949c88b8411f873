using System.ComponentModel;

namespace C1.Win.Ribbon.Localization
{
	/// <summary>
	/// Localizable design-time category attribute for <see cref="C1.Win.Ribbon.C1Ribbon"/> and <see cref="C1.Win.Ribbon.RibbonPage"/> classes 
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.All), EditorBrowsable(EditorBrowsableState.Never)]
	public class C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="C1CategoryAttribute"/>.
		/// </summary>
		/// <param name="categoryName">Specifies design-time category name. Note, this value will not be set nor localized if you use C1.Localization package</param>
		public C1CategoryAttribute(string categoryName) : base(typeof(DesignStrings), categoryName) { }
		/// <summary>
		/// Initializes a new instance of the <see cref="C1CategoryAttribute"/>.
		/// </summary>
		/// <param name="key">Localization key. Value should be recognized across all controls in a set</param>
		/// <param name="categoryName">Specifies design-time category name. Note, this value will not be set nor localized if you use C1.Localization package</param>
		public C1CategoryAttribute(string key, string categoryName) : base(typeof(DesignStrings), key, categoryName) { }
	}
}
