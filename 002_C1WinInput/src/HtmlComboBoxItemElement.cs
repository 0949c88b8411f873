/*
 * Renders one combo box item as HTML, built either from the item's display text alone or from
 * display text used as a template filled from the data source item. Keyboard and mouse handlers
 * raise Clicked: Enter clicks immediately, while Space and the left mouse button click on release
 * of a press. HotChanged fires only when the hot flag actually flips, and Render adds a highlight
 * for a hot item that is selected or pressed. The item also supplies tooltip text, plain text
 * gathered by walking its child elements, and accessibility data.
 */
using C1.Framework;
using C1.Framework.Accessibility;
using C1.Framework.Html;
using HtmlElement = C1.Framework.Html.HtmlElement;
using C1.Win.Input;
using C1.Win.Input.Styles;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

internal class HtmlComboBoxItemElement : HtmlElement, ComboBoxItemElement, IDisposable, IToolTipElement, IAccessibleElement
{
    private readonly ComboBoxItem _item;
    private readonly ComboBoxOwner _comboBox;
    private readonly SelectionView _selectionView;
    private bool _disposedValue = false;

    /// <summary>
    /// The style is built from the item, then name, padding, spacing, margins and corners are set
    /// from the combo box's Item style. SelectionView is read once and cached, so
    /// RenderHighlightSelection keeps using the value from construction time.
    /// </summary>
    public HtmlComboBoxItemElement(ComboBoxItem item, ComboBoxOwner comboBox, IDictionary imageDictionary, bool calculateContent) : base(new Style(item), calculateContent)
    {
        ImageDictionary = imageDictionary;
        AccessibleObject = new ElementAccessibleObject(this);

        _item = item;
        _comboBox = comboBox;

        this.Style.Name = "Item";
        this.Style.Padding = DefaultSizes.ItemPadding;
        this.Style.ChildSpacing = new Size(2, 0);
        this.Style.Margins = comboBox.Styles.Item.Margins;
        this.Style.Corners = comboBox.Styles.Item.Corners;
        _selectionView = comboBox.Styles.Item.SelectionView;

        this.HitTestable = true;

        // Html is filled at construction; RefreshText must be called again after the item's
        // display text or data changes.
        this.RefreshText();
    }

    #region IDisposable

    public virtual void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// _disposedValue makes repeated calls do nothing. Children and Style are disposed only when
    /// disposing is true, that is, when called from Dispose().
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (_disposedValue)
        {
            return;
        }

        if (disposing)
        {
            ElementExtensions.DisposeChildren(this);
            this.Style?.Dispose();
        }

        _disposedValue = true;
    }
    #endregion IDisposable

    /// <summary>
    /// Gets the plain text of the element.
    /// </summary>
    public string Text
    {
        get { return DoGetText(this); }
    }

    public void RefreshText()
    {
        // In Html mode the display text is formatted on its own; in any other mode it acts as a
        // template whose fields come from DataSourceItem.
        if (_comboBox.ItemMode == ComboBoxItemMode.Html)
        {
            Html = ValueHelpers.FormatSingle(_item.DisplayText, _comboBox.StyleIndices());
        }
        else
        {
            Html = ValueHelpers.FormatTemplate(_item.DataSourceItem, _item.DisplayText, _comboBox.StyleIndices());
        }
    }

    public Element AsElement()
    {
        return this;
    }

    public ComboBoxItem GetComboBoxItem()
    {
        return _item;
    }

    public event EventHandler HotChanged;

    private void RaiseHotChanged()
    {
        this.HotChanged?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler Clicked;

    private void RaiseClick()
    {
        this.Clicked?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Clears the dirty flag on direct children and on the element itself; deeper descendants are
    /// not visited.
    /// </summary>
    public void ClearDirtyFlags()
    {
        foreach (Element e in this.Children)
        {
            e.SetDirty(false);
        }

        this.SetDirty(false);
    }

    #region IToolTipElement Implementation

    public string ToolTipText
    {
        get
        {
            var txt = this.Text;
            // In HtmlPattern mode the raw display-text template is returned; otherwise the
            // collected plain text is wrapped in a one-cell HTML table.
            if (_comboBox.ItemMode == ComboBoxItemMode.HtmlPattern)
            {
                return _item.DisplayText;
            }
            else
            {
                return $"<table><tr><td>{txt}</td></tr></table>";
            }
        }
    }

    #endregion IToolTipElement Implementation

    #region IAccessibleElement

    Element IAccessibleElement.Element
    {
        get { return this; }
    }

    public AccessibleObject AccessibleObject { get; }

    AccessibleRole IAccessibleElement.Role
    {
        get { return AccessibleRole.ListItem; }
    }

    string IAccessibleElement.Name
    {
        get
        {
            return _item.DisplayText;
        }
    }

    string IAccessibleElement.Value
    {
        get
        {
            return _item.Value?.ToString();
        }
        set
        {
            _item.Value = value;
        }
    }

    AccessibleStates IAccessibleElement.State
    {
        get
        {
            // An item is always reported as selectable, and HotTracked is added while the pointer
            // or keyboard has it hot.
            AccessibleStates result = AccessibleStates.Selectable;
            if (IsHot)
            {
                result |= AccessibleStates.HotTracked;
            }

            return result;
        }
    }

    List<IAccessibleElement> IAccessibleElement.Children
    {
        // Items report no accessible children.
        get { return null; }
    }

    string IAccessibleElement.DefaultAction
    {
        get { return "Click"; }
    }

    void IAccessibleElement.DoDefaultAction()
    {
        this.RaiseClick();
    }

    void IAccessibleElement.Focus()
    {
        this.Focus();
    }
    #endregion IAccessibleElement

    public override void OnMouseEnter(EventArgs e)
    {
    }

    public override void OnMouseLeave(EventArgs e)
    {
    }

    /// <summary>
    /// Enter raises Clicked at once. Space only marks the item pressed; the click fires in OnKeyUp,
    /// so holding Space and then pressing Escape releases it without a click. Keys already handled
    /// are ignored.
    /// </summary>
    public override void OnKeyDown(KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter && !e.Handled)
        {
            this.RaiseClick();
            e.Handled = true;
        }

        if (e.KeyCode == Keys.Space && !e.Handled)
        {
            IsPressed = true;
            e.Handled = true;
        }

        base.OnKeyDown(e);
    }

    public override void OnKeyUp(KeyEventArgs e)
    {
        // Space clicks only if the item is still pressed, then releases it.
        if (e.KeyCode == Keys.Space && !e.Handled && IsPressed)
        {
            this.RaiseClick();
            IsPressed = false;
            e.Handled = true;
        }

        if (e.KeyCode == Keys.Escape && !e.Handled)
        {
            IsPressed = false;
            e.Handled = true;
        }

        base.OnKeyUp(e);
    }

    public override void OnMouseUp(MouseEventArgs e)
    {
        // Only a left-button release on an item that is already pressed clicks it; a release
        // without a prior press does nothing.
        if (IsPressed && e.Button == MouseButtons.Left)
        {
            this.RaiseClick();
            IsPressed = false;
        }
    }

    public override void Render(Graphics g, Rectangle clipRect)
    {
        base.Render(g, clipRect);
        this.RenderHighlightSelection(g, clipRect);
    }

    /// <summary>
    /// The highlight is drawn only when a selection view is set, the item is enabled and hot, and
    /// it is either the combo box's selected item or pressed. The clip rectangle is shrunk by the
    /// item's margins, and the brush comes from the parent DropDownPanel.
    /// </summary>
    private void RenderHighlightSelection(Graphics g, Rectangle clipRect)
    {
        if (_selectionView == SelectionView.None)
        {
            return;
        }

        if (IsEnabled)
        {
            if (IsHot)
            {
                if (_comboBox.SelectedItem == _item || IsPressed)
                {
                    DropDownPanel f = this.GetParent<DropDownPanel>();
                    clipRect = Style.Margins.Deflate(clipRect);
                    DrawUtil.DrawHighlightSelector(
                        clipRect,
                        g,
                        f.GetPressedBrush(this),
                        RightToLeft,
                        IsPressed);
                }
            }
        }
    }

    protected override void OnStateChanged(ElementFlags oldFlags)
    {
        base.OnStateChanged(oldFlags);

        // Compares the Hot bit of the old flags with the current state so the event fires only on
        // a change. For example, a change from not hot to hot raises it, while hot to hot does
        // not.
        if ((IsHot && (oldFlags & ElementFlags.Hot) == 0) ||
            !IsHot && (oldFlags & ElementFlags.Hot) == ElementFlags.Hot)
        {
            this.RaiseHotChanged();
        }
    }

    private string DoGetText(Element e)
    {
        // Walks the element tree depth-first: hidden elements and their subtrees are skipped,
        // visible text elements contribute their text, and any other visible element is searched
        // recursively.
        System.Text.StringBuilder result = new System.Text.StringBuilder();

        if (e.Children != null)
        {
            foreach (Element c in e.Children)
            {
                if (c.IsVisible)
                {
                    // A text element counts if it has no style, or if its font is named neither
                    // Wingdings nor Webdings; a style with no font excludes it.
                    if (c is TextElement)
                    {
                        // exclude glyphs from text collecting
                        if (c.Style == null ||
                            c.Style != null && c.Style.Font != null &&
                            c.Style.Font.Name != "Wingdings" &&
                            c.Style.Font.Name != "Webdings")
                        {
                            var str = ((TextElement)c).Text;
                            result.Append(str);
                        }
                    }
                    else
                    {
                        result.Append(DoGetText(c));
                    }
                }
            }
        }

        return result.ToString();
    }

    #region Explicit IDropDownItemElement implementation

    /// <summary>
    /// Explicit members forward the item interface's hot, dirty and visible flags to the element's
    /// own properties.
    /// </summary>
    bool ComboBoxItemElement.IsHot
    {
        get { return IsHot; }
        set { IsHot = value; }
    }

    bool ComboBoxItemElement.IsDirty
    {
        get { return IsDirty; }
    }

    bool ComboBoxItemElement.Visible
    {
        get { return Visible; }
        set { Visible = value; }
    }

    #endregion Explicit IDropDownItemElement implementation
}
