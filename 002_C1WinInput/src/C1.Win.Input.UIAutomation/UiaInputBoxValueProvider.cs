/*
 * Exposes an input box to UI Automation as an Edit control with the Value pattern: the value is
 * read from and written to the box's Text, and read-only follows its ReadOnly flag.
 */
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using C1.Win.Input.Base;

namespace C1.Win.Input.UIAutomation
{
	/// <summary>
	/// The UI Automation provider of an input box: an Edit whose value is the control's text.
	/// </summary>
	internal abstract class UiaInputBoxValueProvider : UiaControl, IValueProvider
	{
		private readonly C1TextBoxBase _box;

		protected UiaInputBoxValueProvider(C1TextBoxBase box) : base(box)
		{
			_box = box;
		}

		public override object GetPatternProvider(int patternId)
		{
			// Only the Value pattern is served, and any other pattern id yields null.
			return patternId == ValuePatternIdentifiers.Pattern.Id ? this : null;
		}

		public override object GetPropertyValue(int propertyId)
		{
			if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
				return ControlType.Edit.Id;
			return base.GetPropertyValue(propertyId);
		}

		public bool IsReadOnly => _box.ReadOnly;

		public virtual string Value => _box.Text;

		public virtual void SetValue(string value)
		{
			_box.Text = value;
		}
	}
}
