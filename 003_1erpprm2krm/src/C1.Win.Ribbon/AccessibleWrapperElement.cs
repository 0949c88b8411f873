/*
 * Presents a static-text accessibility node that takes its name, value and states from another
 * object. The target is stored untyped and cast to IAccessibleElement on every read, so it must
 * implement that interface. The ReadOnly state is always added, value writes are ignored, and the
 * node has no children and no actions.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	internal class AccessibleWrapperElement : C1.Framework.TextElement, IAccessibleElement
	{
		/// <summary>
		/// The element whose accessibility data is mirrored, stored as object and cast to
		/// IAccessibleElement on each read.
		/// </summary>
		private object target;
		private ButtonAccessibleObject accessibleObject;
		
		internal AccessibleWrapperElement(object target)
		{
			this.target = target;
		}
		
		C1.Framework.Element IAccessibleElement.Element
		{
			get { return this; }
		}
		
		/// <summary>
		/// Created on first request and cached, so every caller gets the same
		/// ButtonAccessibleObject for this element.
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
			get { return AccessibleRole.StaticText; }
		}
		
		string IAccessibleElement.Name
		{
			get { return ((IAccessibleElement) (this.target)).Name; }
		}
		
		string IAccessibleElement.Value
		{
			get { return ((IAccessibleElement) (this.target)).Value; }
			// Writes are ignored, so the value shown is always the target's value.
			set {}
		}
		
		AccessibleStates IAccessibleElement.AccessibleStates
		{
			// Keeps every state the target reports and always adds ReadOnly, because this node is
			// static text that cannot be edited.
			get { return ((IAccessibleElement) (this.target)).AccessibleStates | AccessibleStates.ReadOnly; }
		}
		
		ArrayList IAccessibleElement.ChildItems
		{
			get { return null; }
		}
		
		String IAccessibleElement.Description
		{
			get { return string.Empty; }
		}
		
		void IAccessibleElement.PerformDefaultAction() {}
		
		void IAccessibleElement.Select() {}
	}
}
