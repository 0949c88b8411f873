/*
 * Wraps a dock panel as an accessible spin-button group with a fixed name. States come from the
 * owning ribbon element. The accessible children are the panel's first two child elements.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	internal class UpDownPanel : C1.Framework.DockPanel, IAccessibleElement
	{
		private XRibbonElement owner;
		
		private ButtonAccessibleObject accessibleObject;
		
		internal UpDownPanel(XRibbonElement owner)
		{
			// The owner must implement IAccessibleElement, because AccessibleStates casts it.
			this.owner = owner;
		}
		
		C1.Framework.Element IAccessibleElement.Element
		{
			get { return this; }
		}
		
		/// <summary>
		/// Created lazily and cached, so the same object is returned on every request.
		/// </summary>
		AccessibleObject IAccessibleElement.AccessibilityObject
		{
			get
			{
				if (this.accessibleObject == null)
				{
					this.accessibleObject = new ButtonAccessibleObject(this);
				}
				return this.accessibleObject;
			}
		}
		
		AccessibleRole IAccessibleElement.AccessibleRole
		{
			get { return AccessibleRole.SpinButton; }
		}
		
		string IAccessibleElement.Name
		{
			get { return "Up-Down"; }
		}
		
		string IAccessibleElement.Value
		{
			get { return string.Empty; }
			set {}
		}
		
		AccessibleStates IAccessibleElement.AccessibleStates
		{
			get { return ((IAccessibleElement) (this.owner)).AccessibleStates; }
		}
		
		ArrayList IAccessibleElement.ChildItems
		{
			// Expects at least two child elements and reports exactly the first two, in child
			// order. Any further children are left out.
			get { return new ArrayList(new object[] { this.Children[0], this.Children[1] }); }
		}
		
		String IAccessibleElement.Description
		{
			get { return string.Empty; }
		}
		
		void IAccessibleElement.PerformDefaultAction() {}
		
		void IAccessibleElement.Select() {}
	}
}
