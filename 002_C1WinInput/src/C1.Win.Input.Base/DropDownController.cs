/*
 * Presents a text box to UI Automation as an Edit element: it always offers the Value pattern
 * (read and write the box's text, read-only when the box is) and offers ExpandCollapse only when
 * it has an owner. Expand and collapse map to the owner's DroppedDown. Initialize subscribes to
 * the owner's DropDownOpened and DropDownClosed events and Dispose unsubscribes; every open or
 * close then raises an ExpandCollapseState property change.
 */
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Win.Accessibility;
using C1.Win.Input.UIAutomation;

namespace C1.Win.Input.Base
{
	/// <summary>
	/// The UI Automation provider of the text editor of a drop-down editor: an Edit whose value is the text,
	/// which expands and collapses the drop-down of its owner.
	/// </summary>
	internal class DropDownController : UiaControl, IValueProvider, IExpandCollapseProvider
	{
		private readonly TextBox _editor;
		private readonly C1DropDownEditorBase _owner;

		internal DropDownController(TextBox editor, C1DropDownEditorBase owner) : base(editor)
		{
			_editor = editor;
			_owner = owner;
		}

		/// <summary>Gets the text editor.</summary>
		internal TextBox ControlTextBox => _editor;

		public override void Initialize()
		{
			// Without this guard a second call would subscribe again, so each open or close would
			// raise two automation events.
			if (Initialized)
				return;
			if (_owner != null)
			{
				_owner.DropDownOpened += OnDropDownChanged;
				_owner.DropDownClosed += OnDropDownChanged;
			}
			base.Initialize();
		}

		public override void Dispose()
		{
			if (Disposed)
				return;
			if (_owner != null)
			{
				_owner.DropDownOpened -= OnDropDownChanged;
				_owner.DropDownClosed -= OnDropDownChanged;
			}
			base.Dispose();
		}

		private void OnDropDownChanged(object sender, System.EventArgs e)
		{
			// The state is read after the change, so the old value is taken as its opposite: after
			// an open, DroppedDown is true, the state is Expanded, and the event reports Collapsed
			// to Expanded.
			ExpandCollapseState state = ((IExpandCollapseProvider)this).ExpandCollapseState;
			this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(ExpandCollapsePattern.ExpandCollapseStateProperty,
				state == ExpandCollapseState.Expanded ? ExpandCollapseState.Collapsed : ExpandCollapseState.Expanded, state));
		}

		public override object GetPatternProvider(int patternId)
		{
			if (patternId == ValuePatternIdentifiers.Pattern.Id)
				return this;
			// The expand/collapse members use _owner without a null check, so the pattern is
			// offered only when there is an owner.
			if (patternId == ExpandCollapsePatternIdentifiers.Pattern.Id && _owner != null)
				return this;
			return null;
		}

		public override object GetPropertyValue(int propertyId)
		{
			if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
				return ControlType.Edit.Id;
			return base.GetPropertyValue(propertyId);
		}

		/// <summary>
		/// Null without an owner; otherwise the owner's automation element, if it is a fragment
		/// root.
		/// </summary>
		public override IRawElementProviderFragmentRoot FragmentRoot => _owner?.UiaElement as IRawElementProviderFragmentRoot;

		bool IValueProvider.IsReadOnly => _editor.ReadOnly;

		string IValueProvider.Value => _editor.Text;

		void IValueProvider.SetValue(string value)
		{
			_editor.Text = value;
		}

		ExpandCollapseState IExpandCollapseProvider.ExpandCollapseState =>
			_owner.DroppedDown ? ExpandCollapseState.Expanded : ExpandCollapseState.Collapsed;

		void IExpandCollapseProvider.Expand()
		{
			_owner.DroppedDown = true;
		}

		void IExpandCollapseProvider.Collapse()
		{
			_owner.DroppedDown = false;
		}
	}
}
