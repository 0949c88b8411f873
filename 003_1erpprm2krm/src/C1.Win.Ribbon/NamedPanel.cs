/*
 * Makes a column panel a named accessible pane. Its accessible children are rebuilt from the
 * visible child elements on every request. It has no value, no states and no actions, and it takes
 * its name from the constructor.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	internal class NamedPanel : C1.Framework.ColumnPanel, IAccessibleElement
	{
		/// <summary>
		/// Reported as the accessible name, unchanged, even when null or empty.
		/// </summary>
		private string name;
		private ButtonAccessibleObject accessibleObject;
		
		internal NamedPanel(string name)
		{
			this.name = name;
		}
		
		C1.Framework.Element IAccessibleElement.Element
		{
			get { return this; }
		}
		
		/// <summary>
		/// Created once and then reused, so the accessibility tree always sees the same object for
		/// this panel.
		/// </summary>
		AccessibleObject IAccessibleElement.AccessibilityObject
		{
			get
			{
				if (accessibleObject == null)
				{
					accessibleObject = new ButtonAccessibleObject(this);
				}
				return accessibleObject;
			}
		}
		
		AccessibleRole IAccessibleElement.AccessibleRole
		{
			get { return AccessibleRole.Pane; }
		}
		
		string IAccessibleElement.Name
		{
			get { return this.name; }
		}
		
		string IAccessibleElement.Value
		{
			get { return string.Empty; }
			set {}
		}
		
		AccessibleStates IAccessibleElement.AccessibleStates
		{
			get { return AccessibleStates.None; }
		}
		
		ArrayList IAccessibleElement.ChildItems
		{
			get
			{
				// A new list is built on each call, so callers always get the current set of
				// visible children and cannot change panel state through it.
				ArrayList arraylist = new ArrayList();
				RibbonUtil.CollectVisibleElements(arraylist, this.Children);
				return arraylist;
			}
		}
		
		String IAccessibleElement.Description
		{
			get { return string.Empty; }
		}
		
		void IAccessibleElement.PerformDefaultAction() {}
		
		void IAccessibleElement.Select() {}
	}
}
