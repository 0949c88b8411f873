/*
 * Makes a drop-down editor visible to UI Automation as a Pane with the expand/collapse pattern.
 * Expand and Collapse set the owner's DroppedDown. Once Initialize has run, the owner's open and
 * close events raise a state-change event. Children are rebuilt from the editor view on every
 * GetEmbeddedFragmentRoots call: the text editor's provider first, then new ButtonElementProvider
 * objects for the visible icon and up-down buttons in the view's grid. Navigate, hit testing and
 * focus lookup all work on that freshly built list, which is why child providers find themselves
 * in it with Equals rather than by identity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using C1.Framework;
using C1.Win.Accessibility;
using C1.Win.Input.Base;
using C1.Win.Input.Base.Views;
using C1.Win.Input.UIAutomation;
using Windows = System.Windows;

/// <summary>
/// UI automation (uia) element of a <see cref="C1DropDownEditorBase"/>.
/// </summary>
internal class DropDownEditorProvider : UiaControl, IRawElementProviderFragmentRoot, IExpandCollapseProvider
{
    C1DropDownEditorBase m_owner;

    internal DropDownEditorProvider(C1DropDownEditorBase owner)
        : base(owner)
    {
        m_owner = owner;
    }

    public override void Initialize()
    {
        // The flag check makes repeated Initialize calls attach the handlers only once.
        if (Initialized)
            return;

        m_owner.DropDownClosed += DropDownControl_DroppedDownChanged;
        m_owner.DropDownOpened += DropDownControl_DroppedDownChanged;

        base.Initialize();
    }

    public override void Dispose()
    {
        if (Disposed)
            return;

        m_owner.DropDownClosed -= DropDownControl_DroppedDownChanged;
        m_owner.DropDownOpened -= DropDownControl_DroppedDownChanged;

        base.Dispose();
    }

    private void DropDownControl_DroppedDownChanged(object sender, EventArgs e)
    {
        // Both events share this handler, and the old state is derived from the new one. Collapsed
        // and Expanded are 0 and 1, and ExpandCollapseState only yields those two, so after
        // opening (Expanded = 1) the old value is 1 - 1 = 0, Collapsed.
        this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(ExpandCollapsePattern.ExpandCollapseStateProperty, (ExpandCollapseState)(1 - ((int)this.ExpandCollapseState)), this.ExpandCollapseState));
    }


    #region Overrides of ExpandCollapse interface

    public override object GetPropertyValue(int propertyId)
    {
        if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
        {
            return ControlType.Pane.Id;
        }

        return base.GetPropertyValue(propertyId);
    }

    public override object GetPatternProvider(int patternId)
    {
        if (patternId == ExpandCollapsePatternIdentifiers.Pattern.Id)
        {
            return this;
        }

        return null;
    }

    public override IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
    {
        List<IRawElementProviderSimple> ret = new List<IRawElementProviderSimple>();
        // The text editor entry is optional: when the editor element is not an InputTextBoxElement
        // hosting a DropDownTextEditor, no text provider is added.
        var bitTextBox = m_owner.DropDownEditorView?.EditorElement as InputTextBoxElement;
        DropDownTextEditor itb = bitTextBox?.Control as DropDownTextEditor;

        if (itb != null)
            ret.Add(itb.RawElementProvider);

        // Buttons are found by casting the view's first child element to a GridPanel and scanning
        // each row's cells by column index.
        var grid = (GridPanel)m_owner.DropDownEditorView.GetElement().Children[0];
        foreach (GridRow row in grid.Rows)
        {
            if (row.Children != null)
            {
                for(int index = 0; index < row.Children.Count; index++)
                {
                    Element el = row.Children[index];
                    // A cell is used only when its column and the element itself are visible, so
                    // hiding a button changes the child count and the indexes of later siblings.
                    if (grid.Columns[index].Visible && el != null && el.Visible)
                    {
                        var cel = el as InputEditorViewBase.UpDownButtonPanel;
                        if (cel != null )
                        {
                            if (cel.Rows.Count != 2 && cel.Rows[0].Children.Count != 1 &&
                                cel.Rows[1].Children.Count != 1)
                                continue;
                            // An up-down panel yields two providers, one for each row's first
                            // child. The offsets are panel position plus row position, e.g. panel
                            // Y 4 with row Ys 0 and 10 give 4 and 14, which keeps the two
                            // providers distinct under Equals.
                            ret.Add(new ButtonElementProvider(
                                (InputEditorViewBase.IconButton) cel.Rows[0].Children[0],
                                m_owner, cel.Bounds.X + cel.Rows[0].Bounds.X,
                                cel.Bounds.Y + cel.Rows[0].Bounds.Y));
                            ret.Add(new ButtonElementProvider(
                                (InputEditorViewBase.IconButton) cel.Rows[1].Children[0],
                                m_owner, cel.Bounds.X + cel.Rows[1].Bounds.X,
                                cel.Bounds.Y + cel.Rows[1].Bounds.Y));
                        }

                        var cela = el as InputEditorViewBase.IconButton;
                        // A plain icon button gets zero offsets.
                        if (cela != null)
                            ret.Add(new ButtonElementProvider(cela, m_owner));
                    }
                }
            }
        }
        return ret.ToArray();
    }

    public override IRawElementProviderFragment Navigate(NavigateDirection direction)
    {
        // Only first and last child are answered. Parent and sibling requests return null, as does
        // any request when there are no children.
        var els = GetEmbeddedFragmentRoots();
        if (els.Length > 0)
        {
            switch (direction)
            {
                case NavigateDirection.FirstChild:
                    return (IRawElementProviderFragment)els[0];
                case NavigateDirection.LastChild:
                    return (IRawElementProviderFragment)els[els.Length - 1];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the <see cref="IRawElementProviderFragment"/> located at the specified point within this element.
    /// </summary>
    /// <param name="x">The screen X-coordinate from which the element is accessed.</param>
    /// <param name="y">The screen Y-coordinate from which the element is accessed.</param>
    /// <returns>The element within this element located at the specified point.</returns>
    public virtual IRawElementProviderFragment ElementProviderFromPoint(double x, double y)
    {
        IRawElementProviderSimple[] children = GetEmbeddedFragmentRoots();

        if (children != null)
        {
            // Children are checked in list order, and the first whose rectangle contains the point
            // wins; the editor itself is never returned.
            foreach (IRawElementProviderFragment child in children)
            {
                if (child.BoundingRectangle.Contains(x, y))
                    return child;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the IRawElementProviderFragment that has keyboard focus if it is a child of this element.
    /// </summary>
    /// <returns>The <see cref="IRawElementProviderFragment"/> that has keyboard focus.</returns>
    public virtual IRawElementProviderFragment GetFocus()
    {
        IRawElementProviderSimple[] children = GetEmbeddedFragmentRoots();

        if (children != null)
        {
            foreach (IRawElementProviderFragment child in children)
            {
                // A child counts as focused if it is a DropDownController whose text box has
                // focus, or a button provider whose element has focus.
                DropDownController cb = child as DropDownController;
                if(cb != null && cb.ControlTextBox.Focused)
                    return child;
                ButtonElementProvider uta = child as ButtonElementProvider;
                if (uta != null && uta.element.Focused)
                    return child;
            }
        }

        return null;
    }


    #endregion

    #region Implementation of UIAutomation.ExpandCollapse interface
    public virtual void Collapse()
    {
        // Expand and Collapse only set DroppedDown, and ExpandCollapseState reads it back, so the
        // state lives on the owner alone.
        m_owner.DroppedDown = false;
    }

    public virtual void Expand()
    {
        m_owner.DroppedDown = true;
    }

    public virtual ExpandCollapseState ExpandCollapseState
    {
        get
        {
            return m_owner.DroppedDown ? ExpandCollapseState.Expanded : ExpandCollapseState.Collapsed;
        }
    }
    #endregion

}
