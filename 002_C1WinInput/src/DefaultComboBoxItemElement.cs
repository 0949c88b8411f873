/*
 * Displays one combo box item in the default item mode as a button-like element with an icon panel
 * followed by a single-line text element. The constructor builds both children, and SetIcon fills
 * the icon panel from the item's own Icon or from its ImageList. LayoutChildren places the icon on
 * the leading side and gives the text the remaining width, mirroring the placement for
 * right-to-left. Render paints the base button and then a highlight when the item is hot and is
 * either the owner's selected item or pressed. RefreshText lets a cached view follow changes to
 * its item's text and image.
 */
using System;
using System.Drawing;
using C1.Framework;
using C1.Win.Input;
using C1.Win.Input.Styles;

internal class DefaultComboBoxItemElement : ButtonElementBase, ComboBoxItemElement, IDisposable
{
    /// <summary>
    /// The item shown, the combo box owner used to read the selected item when drawing, and the
    /// selection view fixed from the style at construction.
    /// </summary>
    private readonly ComboBoxItem _comboBoxItem;
    private readonly ComboBoxOwner _comboBox;
    private readonly SelectionView _selectionView;
    private bool _isDisposed;

    public DefaultComboBoxItemElement(ComboBoxItem comboBoxItem, ComboBoxOwner comboBox, ComboBoxItemStyle style)
    {
        this._comboBoxItem = comboBoxItem;
        this._comboBox = comboBox;
        this._selectionView = style.SelectionView;

        // The style name "Item" is the one DropDownPanel.GetActualStyle and UpdateStyle match on
        // to pick the ItemDefault, ItemHot, ItemPressed, ItemHotPressed or ItemDisabled style for
        // this element's current state.
        this.Style = new Style(this)
        {
            Name = "Item",
            Padding = DefaultSizes.ItemPadding,
            ChildSpacing = new Size(2, 0),
            Margins = style.Margins,
            Corners = style.Corners
        };

        // Removes any children the base button added, so the icon panel stays the first child and
        // the text element the second, the order LayoutChildren expects.
        this.Children.Clear();

        _iconPanel = new StackPanel()
        {
            Style = new Style()
            {
                HorizontalAlignment = Alignment.Center,
                VerticalAlignment = Alignment.Center
            }
        };
        Children.Add(_iconPanel);
        // SetIcon only touches the icon panel, so it can run before the text element exists.
        SetIcon();

        // cannot determine text metrics until graphics are present,
        // which will be present in layout time.
        _textElement = new TextElement()
        {
            Text = comboBoxItem.DisplayText,
            Style = new Style()
            {
                WordWrap = false,
                FontPadding = true,
                VerticalAlignment = Alignment.Center,
            }
        };
        Children.Add(_textElement);
    }

    public virtual void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Guarded by _isDisposed so repeated calls do nothing. The icon's bitmap is disposed only when
    /// that icon is backed by a WinForms ImageList.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (_isDisposed)
            return;

        if (disposing)
        {
            // dispose image
            C1BitmapIcon icon = _icon as C1BitmapIcon;
            if (icon != null && icon.ImageList is System.Windows.Forms.ImageList)
            {
                icon.Source.Dispose();
            }
            // dispose contenets
            _iconPanel?.Style.Dispose();
            _iconPanel?.Children.Clear();

            // child elements
            this.DisposeChildren();

            // style for view
            Style?.Dispose();
        }
        _isDisposed = true;
    }

    /// <summary>
    /// Called when a cached view is reused for the same item. It copies the current DisplayText,
    /// disposes the old image-list bitmap and rebuilds the icon panel from the item.
    /// </summary>
    public void RefreshText()
    {
        _textElement.Text = _comboBoxItem.DisplayText;

        C1BitmapIcon icon = _icon as C1BitmapIcon;

        if (icon != null && icon.ImageList is System.Windows.Forms.ImageList)
        {
            icon.Source.Dispose();
        }
        SetIcon();
    }

    public Element AsElement()
    {
        return this;
    }

    public ComboBoxItem GetComboBoxItem()
    {
        return _comboBoxItem;
    }

    public event EventHandler HotChanged;

    private void OnHotChanged()
    {
        if (HotChanged != null)
            HotChanged(this, EventArgs.Empty);

    }

    /// <summary>
    /// Clears the dirty flag on each direct child and then on this element, so none of them is laid
    /// out again until something marks them dirty.
    /// </summary>
    public void ClearDirty()
    {
        foreach (Element element in this.Children)
        {
            element.SetDirty(false);
        }
        base.SetDirty(false);
    }

    #region ToolTip
    //to make the text element renders the tooltip text
    public override string ToolTipText
    {
        get
        {
            return _textElement.Text;
        }
        set
        {
            // do nothing.
        }
    }
    #endregion

    #region Mouse Events
    // must do nothing.
    // all mouse overs that propagate into the combo box are handled by the combo box,
    // which does the Hot state changes.
    public override void OnMouseEnter(EventArgs e)
    {

    }

    public override void OnMouseLeave(EventArgs e)
    {

    }
    #endregion

    /// <summary>
    /// The == comparison binds tighter than ^, so HotChanged is raised only when IsHot differs from
    /// the Hot flag in oldFlags. For example, if it was hot before and IsHot is now false, false ^
    /// true is true and the event fires.
    /// </summary>
    protected override void OnStateChanged(ElementFlags oldFlags)
    {
        base.OnStateChanged(oldFlags);
        if (IsHot ^ (oldFlags & ElementFlags.Hot) == ElementFlags.Hot)
            OnHotChanged();
    }

    /// <summary>
    /// Padding and spacing are recomputed from the unscaled default constants, not by scaling the
    /// current values, so repeated DPI changes do not compound.
    /// </summary>
    protected override void RescaleConstantsForDpi(int oldDpi, int newDpi)
    {
        base.RescaleConstantsForDpi(oldDpi, newDpi);
        Style.Padding = ScaleToDeviceDPI(DefaultSizes.ItemPadding);
        Style.ChildSpacing = ScaleToDeviceDPI(new Size(2, 0));
    }

    /// <summary>
    /// When AutoSize is false, the children are placed by hand: the icon goes on the leading edge,
    /// and the text fills the rest of the content width.
    /// </summary>
    protected override void LayoutChildren(Graphics g)
    {
        if (AutoSize == false)
        {
            // Layout the children manually. This will allow the text elements
            // to be sized as per their desired size, not as per the size of the row.

            // Essentially we lay out another row in the complex element, except
            // instead of building on it horizontally, we build inward. This is
            // due to the element size bieng on the text elements edges.

            Rectangle r = this.ContentBounds;
            Point pt = r.Location;
            // Worked example with content bounds X=10 and Width=200, an icon 16 wide and spacing
            // 2. Left-to-right: icon at 10, pt.X becomes 28, and panelEdge is 210-28=182.
            // Right-to-left: pt.X becomes 210, the icon goes to 194, pt.X becomes 192, panelEdge
            // is 192-10=182, and pt.X steps back to 10. Either way, the text gets 182 pixels.
            int space = this.RenderStyle.ChildSpacing.Width;

            // Layout order:
            // 1. the thumb image
            if (_iconPanel.Visible)
                _iconPanel.Layout(g);

            int panelEdge;
            if (RightToLeft)
            {
                // move to the right edge
                pt.X += r.Width;
                int pxStart = pt.X - _iconPanel.Width;
                // position the thumb
                _iconPanel.Location = new Point(pxStart, pt.Y);
                // display border around element including the margins in the gap between the images
                if (_iconPanel.Width > 0)
                {
                    pt.X -= _iconPanel.Width + space;
                }
                // In right-to-left, panelEdge is the width left for the text, measured from the
                // content's left edge up to the icon.
                panelEdge = pt.X - r.Left;
                // set inward
                pt.X -= panelEdge;
            }
            else
            {
                // position the thumbs
                _iconPanel.Location = pt;
                // display border around element including the margins in the gap between the images
                if (_iconPanel.Width > 0)
                {
                    pt.X += _iconPanel.Width + space;
                }
                panelEdge = r.Right - pt.X;
            }

            if (_textElement.Visible)
            {
                // The text gets the full content height and the width left over beside the icon,
                // not the width it would measure on its own.
                Rectangle bound = new Rectangle(pt, new Size(panelEdge, r.Height));
                // TextElement doesn't handle margins and alignment
                bound = _textElement.RenderStyle.Inflate(bound);
                _textElement.SetSize(bound.Size);
                _textElement.Location = bound.Location;
                // Marking the text element clean keeps the size and location set here from being
                // replaced by a later layout pass.
                _textElement.SetDirty(false);
            }
        }
        else
        {
            base.LayoutChildren(g);
        }
    }

    public override void Render(Graphics g, Rectangle r)
    {
        base.Render(g, r);
        // The highlight is drawn after the base rendering so it sits on top of the button
        // background.
        DrawSelected(g, r);
    }

    private C1.Framework.C1Icon _icon;
    private readonly TextElement _textElement;
    private readonly StackPanel _iconPanel;

    /// <summary>
    /// Rebuilds the icon panel. The item's own Icon takes priority. Only when the item has no Icon
    /// is a C1BitmapIcon built from the item's ImageList. An ImageIndex in the range 0 to Count-1
    /// wins over ImageKey, and the key is used only if the list contains it. If neither matches, no
    /// icon is added.
    /// </summary>
    private void SetIcon()
    {
        _iconPanel.DisposeChildren();

        // assign icons in order of priority
        // icon get directly from item
        _icon = _comboBoxItem.Icon;

        if (_icon != null)
        {
            C1BitmapIcon bicon = _icon as C1BitmapIcon;
            if (bicon != null)
            {
                // currently only supports C1BitmapIcon source source with image list
                System.Windows.Forms.ImageList il = bicon.ImageList as System.Windows.Forms.ImageList;
                if (il != null)
                {
                    if (_comboBoxItem.ImageIndex > -1 && _comboBoxItem.ImageList.Images.Count > _comboBoxItem.ImageIndex)
                    {
                        bicon.Source = il.Images[bicon.ImageIndex];
                    }
                    else if (!string.IsNullOrEmpty(_comboBoxItem.ImageKey) && _comboBoxItem.ImageList.Images.ContainsKey(_comboBoxItem.ImageKey))
                    {
                        bicon.Source = il.Images[bicon.ImageKey];
                    }
                }
            }
        }
        else
        {
            if (_comboBoxItem.ImageList != null)
            {
                if (_comboBoxItem.ImageIndex > -1 && _comboBoxItem.ImageList.Images.Count > _comboBoxItem.ImageIndex)
                {
                    _icon = new C1BitmapIcon()
                    {
                        ImageIndex = _comboBoxItem.ImageIndex,
                        ImageList = _comboBoxItem.ImageList,
                        Source = _comboBoxItem.ImageList.Images[_comboBoxItem.ImageIndex],
                        Size = _comboBoxItem.ImageList.ImageSize
                    };
                }
                else if (!string.IsNullOrEmpty(_comboBoxItem.ImageKey) && _comboBoxItem.ImageList.Images.ContainsKey(_comboBoxItem.ImageKey))
                {
                    _icon = new C1BitmapIcon()
                    {
                        ImageKey = _comboBoxItem.ImageKey,
                        ImageList = _comboBoxItem.ImageList,
                        Source = _comboBoxItem.ImageList.Images[_comboBoxItem.ImageKey],
                        Size = _comboBoxItem.ImageList.ImageSize
                    };
                }
            }
        }

        // IconElement.CreateElement may return null, and in that case the panel stays empty.
        if (_icon != null)
        {
            var iconElement = IconElement.CreateElement(_icon);

            if (iconElement != null)
            {
                _iconPanel.Children.Add(iconElement);
            }
        }
    }

    /// <summary>
    /// Draws nothing for SelectionView.None or a disabled item. Otherwise the highlight needs the
    /// item to be hot and also either the owner's selected item or pressed.
    /// </summary>
    private void DrawSelected(Graphics g, Rectangle r)
    {
        if (_selectionView == SelectionView.None)
            return;

        if (!IsEnabled)
            return;
        if (IsHot && (_comboBox.SelectedItem == _comboBoxItem || IsPressed))
        {
            // Since IsHot is true here, GetPressedBrush always returns the ItemHotPressed border
            // brush. The rectangle is shrunk by the style margins so the highlight stays inside
            // them.
            DropDownPanel parent = GetParent<DropDownPanel>();
            r = Style.Margins.Deflate(r);

            C1.Framework.DrawUtil.DrawHighlightSelector(r, g, parent.GetPressedBrush(this),
                                                        RightToLeft,
                                                        IsPressed);
        }
    }

    /// <summary>
    /// The explicit ComboBoxItemElement members forward to the base element, and Clicked subscribes
    /// to the base Click event.
    /// </summary>
    bool ComboBoxItemElement.IsHot
    {
        get { return base.IsHot; }
        set { base.IsHot = value; }
    }

    bool ComboBoxItemElement.IsDirty
    {
        get { return base.IsDirty; }
    }

    bool ComboBoxItemElement.Visible
    {
        get { return base.Visible; }
        set { base.Visible = value; }
    }

    string ComboBoxItemElement.Text
    {
        get { return base.Text; }
    }

    event EventHandler ComboBoxItemElement.Clicked
    {
        add { base.Click += value; }
        remove { base.Click -= value; }
    }
}
