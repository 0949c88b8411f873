/*
 * Lays out, positions and drives keyboard navigation for a ribbon drop-down popup whose content
 * comes from the owner's ComboDropDownPane. TryPositionOverride sizes the scroll surface,
 * optionally caps its height to a number of items, and places the popup beside the owner
 * (cascading) or below or above it inside the screen's working area. NotifyVisible builds
 * NavigableItems and subscribes to their HotChanged events, and OnHiding undoes both, so the two
 * must stay paired. The active element is tracked both by keyboard (the ActiveElement setter and
 * the Select methods) and by mouse hover (OnElementHotChanged), with IsLocked keeping the two
 * paths from feeding back into each other.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using System.Collections.Generic;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Popup form for an XRibbonDropDownBase owner; keyboard moves go through NavigableItems, while
    /// layout and scrolling work on the owner's pane.
    /// </summary>
    internal class RibbonDropDownPopup : DropDownForm
    {
        /// <summary>
        /// Pane taken from the owner's DropDownPane; every layout, scroll and mnemonic step below
        /// reads its ContentItems, ScrollSurface and ScrollStack, so it is assumed to be a
        /// ComboDropDownPane.
        /// </summary>
        protected ComboDropDownPane Parts;
        
        
        /// <summary>
        /// Backing field for the highlighted item; ActivateElement, OnElementHotChanged and
        /// ClearActiveElement write it directly to skip the setter's highlighting and scrolling.
        /// </summary>
        private XRibbonElement activeElement;
        
        /// <summary>
        /// Items reachable with the arrow, Home and End keys, in display order; NotifyVisible fills
        /// it and OnHiding empties it, and each entry carries a HotChanged subscription that must
        /// be removed before the list is cleared.
        /// </summary>
        internal System.Collections.Generic.List<XRibbonElement> NavigableItems = new System.Collections.Generic.List<XRibbonElement>();
        
        public RibbonDropDownPopup(C1.Win.Ribbon.XRibbonDropDownBase owner) : 
                base(owner)
        {
            // The as-cast yields null when the owner's pane is a different type.
            this.Parts = owner.DropDownPane as global::ComboDropDownPane;
            this.AcceptsFocus = true;
            this.RestoreOnClose = true;
            this.IsEnterBlocked = true;
            this.IsEscapeBlocked = true;
			this.UsesStyledBackground = true;
        }
        
        internal XRibbonElement ActiveElement
        {
            get
            {
                return this.activeElement;
            }
            set
            {
                // Assigning the current element again does nothing, which is why ActivateElement
                // clears the field first when it needs to force a refresh.
                if ((this.activeElement != value))
                {
                    this.activeElement = value;
                    // Setting null only stores null here; removing the highlight is left to
                    // ClearActiveElement.
                    if ((this.activeElement != null))
                    {
                        // IsLocked stays true while hot states are set, so the HotChanged events
                        // they raise are ignored by OnElementHotChanged instead of being read as
                        // mouse hover.
                        this.IsLocked = true;
                        if ((this.activeElement is C1.Win.Ribbon.XRibbonButton))
                        {
                            C1.Win.Ribbon.XRibbonElement.SetHot(((C1.Win.Ribbon.XRibbonButton)(this.activeElement)).Button, true);
                        }
                        else if ((this.activeElement is C1.Win.Ribbon.XRibbonSplitButton))
                        {
                            C1.Win.Ribbon.XRibbonElement.SetHot(((C1.Win.Ribbon.XRibbonSplitButton)(this.activeElement)).ButtonPanel, true);
                        }
                        else if ((this.activeElement is global::RibbonComboBoxElement))
                        {
                            // The combo's DropDownBase branch is tested before the general
                            // XRibbonDropDownBase branch so that the combo also gets its image
                            // cell highlighted.
                            C1.Win.Ribbon.XRibbonElement.SetHot(((C1.Win.Ribbon.XRibbonDropDownBase)(this.activeElement)).DropDownPart, true);
                            ((RibbonComboBoxElement)(this.activeElement)).ImageCellPanel.IsHot = true;
                        }
                        else if ((this.activeElement is C1.Win.Ribbon.XRibbonDropDownBase))
                        {
                            C1.Win.Ribbon.XRibbonElement.SetHot(((C1.Win.Ribbon.XRibbonDropDownBase)(this.activeElement)).DropDownPart, true);
                        }
                        // The next block finds the nearest visible item before the active one so
                        // that it can be scrolled into view too, keeping the item above visible as
                        // context.
                        int index;
                        C1.Framework.Element container = this.activeElement.Parent;
                        ElementList allaccessiblechildren = this.Parts.ContentItems;
                        // For an item inside a CollapsibleGroupElement, a visible sibling before
                        // it inside the group means no extra scroll (index -1); with none, the
                        // search starts just before the group in ContentItems.
                        if (container is global::CollapsibleGroupElement)
                        {
                            index = (container.Children.IndexOf(this.activeElement) - 1);
                            while (((index >= 0) 
                                        && (!container.Children[index].Visible)))
                            {
                                index = (index - 1);
                            }
                            if ((index < 0))
                            {
                                index = (allaccessiblechildren.IndexOf(container) - 1);
                            }
                            else
                            {
                                index = -1;
                            }
                        }
                        else
                        {
                            // When the active element is not in ContentItems, IndexOf gives -1,
                            // the result is -2 and no extra scroll happens.
                            index = (allaccessiblechildren.IndexOf(this.activeElement) - 1);
                        }
                        
                        // Example: ContentItems [A, B hidden, C], activating C gives index 1, B is
                        // skipped, index 0 is A, and A is scrolled to before C if it is a
                        // RibbonItemElement.
                        while (((index >= 0) 
                                    && (!allaccessiblechildren[index].Visible)))
                        {
                            index = (index - 1);
                        }
                        if (((index >= 0) 
                                    && (allaccessiblechildren[index] is C1.Win.Ribbon.RibbonItemElement)))
                        {
                            this.Parts.ScrollSurface.ScrollIntoView(allaccessiblechildren[index]);
                        }
                        // The active element is scrolled last so that it stays in view even if the
                        // item above cannot fit alongside it.
                        this.Parts.ScrollSurface.ScrollIntoView(this.activeElement);
                        this.Parts.ScrollStack.EnsureVisible(this.activeElement);
                        this.IsLocked = false;
                    }
                }
            }
        }
        
        /// <summary>
        /// Forces the setter to run its highlighting and scrolling even when the element is already
        /// the active one, as Escape does when it returns to the owner in a parent popup.
        /// </summary>
        internal void ActivateElement(C1.Win.Ribbon.XRibbonElement element)
        {
            // Only the field is nulled; any earlier hot state is not cleared here.
            this.activeElement = null;
            this.ActiveElement = element;
        }
        
        protected override Image PopupBackgroundImage
        {
            get
            {
                // Reads the owner's RibbonControl through OwnerDropDown and RibbonItem and
                // discards the value before returning the base image.
                _ = this.OwnerDropDown.RibbonItem.RibbonControl;
                return base.PopupBackgroundImage;
            }
        }
        
        /// <summary>
        /// Computes the popup's size and screen position, writing them through the ref parameters,
        /// and always returns true.
        /// </summary>
        protected override bool TryPositionOverride(ref int x, ref int y, ref int width, ref int height, Rectangle ownerBounds)
        {
            // w is a width request in device units and maxItems caps the visible item count; both
            // stay 0 for app-menu owners and for owners that are neither menu nor split button.
            int w = 0;
            int maxItems = 0;
            if ((!this.OwnerDropDown.IsInAppMenu))
            {
                C1.Win.Ribbon.XRibbonMenu menu = (this.OwnerDropDown as C1.Win.Ribbon.XRibbonMenu);
                if ((menu != null))
                {
                    // For a menu, w comes from MaxItems scaled to device units and the item cap
                    // from MinItems.
                    w = this.LogicalToDeviceUnits(menu.MaxItems);
                    maxItems = menu.MinItems;
                }
                else
                {
                    C1.Win.Ribbon.XRibbonSplitButton splitbutton = (this.OwnerDropDown as C1.Win.Ribbon.XRibbonSplitButton);
                    if ((splitbutton != null))
                    {
                        w = this.LogicalToDeviceUnits(splitbutton.DesiredWidth);
                        maxItems = splitbutton.DesiredHeight;
                    }
                }
            }

            ScrollablePanel scrollpanel = this.Parts.ScrollSurface;
            // Scrolling is reset and the size set to -1 before layout, so the surface is measured
            // fresh from its content each time the popup opens.
            scrollpanel.ScrollPosition = Point.Empty;
            scrollpanel.Width = -1;
            scrollpanel.Height = -1;

            // A width request takes effect only when it reaches 100 logical units; smaller values
            // leave the width to the content's own layout.
            if ((w >= this.LogicalToDeviceUnits(100)))
            {
                // With auto-size on both axes, the scroll stack, content column and scroll surface
                // get the forced width and are laid out once before styles are applied.
                this.ContentView.AutoSizeElement = C1.Framework.AutoSizeElement.Width | C1.Framework.AutoSizeElement.Height;
                width = w;
                this.Parts.ScrollStack.Width = width;
                this.Parts.ContentColumn.Width = width;
                scrollpanel.Width = width;
                using (Graphics g = this.ContentView.CreateGraphics())
                {
                    scrollpanel.Layout(g);
                }
                this.ApplyStyle();
            }
            // The second layout measures the final size of the scroll surface, and its width and
            // height become the starting popup size.
            using (Graphics g = this.ContentView.CreateGraphics())
            {
                scrollpanel.Layout(g);
            }
            width = scrollpanel.Width;
            height = scrollpanel.Height;

            // Height is capped only when an item cap exists and the pane has content.
            if (maxItems > 0 && this.Parts.ContentItems.Count > 0)
            {
                // limit height 
                
                // compute real element heights
                List<int> elemHeights = new List<int>(this.Parts.ContentItems.Count);
                // Items inside collapsible groups are flattened, so each visible leaf counts as
                // one item.
                this.CollectElementHeights(elemHeights, this.Parts.ContentItems);

                int heightCount = elemHeights.Count;
                // Example: heights [20, 20, 30, 30], height 100, cap 2: the last two are removed,
                // giving 40, and since 2 < 4 the ScrollStack button size is added for scrolling.
                while (heightCount > maxItems)
                {
                    heightCount--;
                    height = height - elemHeights[heightCount];
                }
                if (heightCount < elemHeights.Count)
                {
                    height = height + this.Parts.ScrollStack.ButtonSize;
                }
            }

            // The scroll stack takes the possibly capped size, while the scroll surface keeps its
            // full content height.
            this.Parts.ScrollStack.Size = new Size(width, height);

            int toppanelheight = 0;
            // A resize grip adds its height only for resizable drop-downs that are not in the
            // app-menu item layout, and it is widened to match the content.
            if ((this.OwnerDropDown.IsDropDownResizable && !this.OwnerDropDown.IsAppMenuItemLayout))
            {
                toppanelheight = this.Parts.GripPanel.Height;
                this.Parts.GripPanel.Width = scrollpanel.Width;
            }

            // MinimumHeight allows shrinking to at most 72 logical units of content, and
            // PreferredHeight uses the full uncapped content height.
            this.Parts.MinimumHeight = toppanelheight + Math.Min(height, this.LogicalToDeviceUnits(72));
            this.Parts.PreferredHeight = toppanelheight + scrollpanel.Height;
            height = height + toppanelheight;

            // Four logical units of border are added to both dimensions before positioning, so
            // every screen test below uses the outer size.
            int borderpadding = this.LogicalToDeviceUnits(4);

            width = (width + borderpadding);
            height = (height + borderpadding);
            
            Rectangle owner = ownerBounds;
            Rectangle workarea = Screen.FromRectangle(owner).WorkingArea;
            bool needvscroll = false;
            // In right-to-left layout the side tried first and the alignment cases are mirrored.
            bool rightToLeft = this.OwnerDropDown.ActualRightToLeft;
            int borderWidth = LogicalToDeviceUnits(1);

            // Cascading popups open beside the owner, one border width away, and switch to the
            // other side when the first side leaves the working area.
            if ((this.OwnerDropDown.IsDropDown))
            {
                //right
                if (!rightToLeft)
                {
                    x = owner.Right + borderWidth;
                    if (x + width > workarea.Right)
                    {
                        x = owner.Left - width - borderWidth;
                    }
                }
                else //left
                {
                    x = owner.Left - width - borderWidth;
                    if (x < workarea.Left)
                    {
                        x = owner.Right + borderWidth;
                    }
                }

                y = owner.Top;
                // If the popup runs past the bottom, it is raised so its bottom meets the
                // working-area bottom; the flag set here is what ends up in GripOnTop.
                if ((y + height) > workarea.Bottom) 
                { 
                    y = workarea.Bottom - height;
                    if (y >= workarea.Top)
                    {
                        needvscroll = true;
                    }
                    else
                    {
                        y = workarea.Top;
                        height = workarea.Bottom - y;
                        this.Parts.ScrollStack.Height = height - toppanelheight - borderpadding;
                    }
                }
            }
            else
            {
                // Non-cascading popups open under or over the owner with a horizontal alignment
                // that is mirrored for right-to-left.
                switch (this.OwnerDropDown.DropDownAlignment)
                {
                    case C1.Win.Ribbon.DropDownAlignment.Left:
                        if (!rightToLeft)
                        {
                            x = owner.X;
                            break;
                        }
                        x = (owner.Right - width);
                        break;
                    case C1.Win.Ribbon.DropDownAlignment.Center:
                        x = (owner.X + ((owner.Width - width) / 2));
                        break;
                    case C1.Win.Ribbon.DropDownAlignment.Right:
                        if (!rightToLeft)
                        {
                            x = owner.Right - width;
                        }
                        else
                        {
                            x = owner.X;
                        }
                        break;
                    // Default aligns right edges when the popup is narrower than the owner, else
                    // left edges; for example owner width 200 and popup width 150 give x =
                    // owner.Right - 150 in left-to-right layout.
                    case C1.Win.Ribbon.DropDownAlignment.Default:
                        if ((width < owner.Width))
                        {
                            goto case C1.Win.Ribbon.DropDownAlignment.Right;
                        }
                        else
                        {
                            goto case C1.Win.Ribbon.DropDownAlignment.Left;
                        }
                }
                // Overflow on the right shifts the popup left; the left clamp after this runs
                // last, so the left edge wins when the popup is wider than the working area.
                if (((x + width) 
                            > workarea.Right))
                {
                    x = workarea.Right - width;
                }
                // Popups set to open above are clamped to the working-area top without being
                // shrunk.
                if (this.DropDownsOnTop)
                {
                    y = owner.Top - height;
                    needvscroll = true;
                    if (y < workarea.Top)
                    {
                        y = workarea.Top;
                    }
                }
                else
                {
                    // Opening below falls back to opening above when there is no room, and if that
                    // also fails it stays below and shrinks to the space left to the bottom.
                    y = owner.Bottom;
                    if (((y + height) 
                                > workarea.Bottom))
                    {
                        y = owner.Top - height;
                        if (y >= workarea.Top)
                        {
                            needvscroll = true;
                        }
                        else
                        {
                            y = owner.Bottom;
                            height = workarea.Bottom - y;
                            this.Parts.ScrollStack.Height = height - toppanelheight - borderpadding;
                        }
                    }
                }
            }
            if (((x 
                        < workarea.Left)))
            {
                x = workarea.Left;
            }
            // The flag is set only when the popup was moved up or opened above the owner without
            // shrinking.
            this.Parts.GripOnTop = needvscroll;
            return true;
        }
        
        /// <summary>
        /// Rebuilds the keyboard list from visible, enabled content before the base shows the
        /// popup, and starts with no active element.
        /// </summary>
        protected override void NotifyVisible()
        {
            this.NavigableItems.Clear();
            foreach (C1.Framework.Element item in ((System.Collections.IEnumerable)(this.Parts.ContentItems)))
            {
                if ((item.Visible && item.Enabled))
                {
                    // Buttons and drop-downs at the top level go straight into the list and get a
                    // hover handler.
                    if (((item is C1.Win.Ribbon.XRibbonButton) 
                                || (item is XRibbonDropDownBase)))
                    {
                        XRibbonElement element = ((XRibbonElement)(item));
                        this.NavigableItems.Add(element);
                        element.HotChanged += new EventHandler(this.OnElementHotChanged);
                    }
                    else
                    {
                        // A collapsible group adds all of its children, each taken as an
                        // XRibbonToggleButton by the foreach cast, with no check of their own
                        // Visible or Enabled flags.
                        global::CollapsibleGroupElement panel = (item as global::CollapsibleGroupElement);
                        if ((panel != null))
                        {
                            foreach (C1.Win.Ribbon.XRibbonToggleButton butt in ((System.Collections.IEnumerable)(panel.Children)))
                            {
                                this.NavigableItems.Add(butt);
                                butt.HotChanged += new EventHandler(this.OnElementHotChanged);
                            }
                        }
                    }
                }
            }
            // Clearing here drops any highlight left over from an earlier showing before keyboard
            // navigation starts.
            this.ClearActiveElement();
            base.NotifyVisible();
        }
        
        /// <summary>
        /// Runs the base hiding first, then removes highlight and hover handlers; the handlers must
        /// be removed before Clear because the list is the only record of them.
        /// </summary>
        protected override void OnHiding()
        {
            base.OnHiding();
            this.ClearActiveElement();
            for (int i = 0; i < this.NavigableItems.Count; i++)
            {
                this.NavigableItems[i].HotChanged -= new EventHandler(this.OnElementHotChanged);
            }
            this.NavigableItems.Clear();
        }
        
        /// <summary>
        /// The base handler runs first, and this method acts only on keys it left unhandled and
        /// while key tips are not shown.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            bool rightToLeft = this.OwnerDropDown.ActualRightToLeft;
            
            base.OnKeyDown(e);
            if ((!e.Handled 
                        && !this.KeyTipsShown))
            {
                switch (e.KeyCode)
                {
                    case System.Windows.Forms.Keys.Enter:
                        // Enter is left alone while a combo list is open or its text box has
                        // focus, so the combo handles it.
                        if ((this.IsComboDroppedDown() || this.IsComboEditing()))
                        {
                            break;
                        }
                        if (((this.activeElement is C1.Win.Ribbon.XRibbonButton) 
                                    || ((this.activeElement is C1.Win.Ribbon.XRibbonSplitButton) 
                                    || (this.activeElement is global::RibbonComboBoxElement))))
                        {
                            // Buttons, split buttons and combos run their default action; other
                            // drop-downs take the Right-arrow path, which opens their submenu.
                            this.activeElement.ExecuteDefaultAction();
                            e.Handled = true;
                        }
                        else
                        {
                            goto case System.Windows.Forms.Keys.Right;
                        }
                        break;
                    case System.Windows.Forms.Keys.Escape:
                        // Escape first closes an open combo list; otherwise it closes this popup
                        // and passes the highlight back to the owner in whichever host holds it.
                        if (this.IsComboDroppedDown())
                        {
                            ((global::RibbonComboBoxElement)(this.activeElement)).PopupForm.CloseDropDown(false);
                        }
                        else
                        {
                            // While an editable combo is being edited, Escape exits with break
                            // before e.Handled is set, so the key stays unhandled.
                            if ((this.IsComboEditing() 
                                        && ((global::RibbonComboBoxElement)(this.activeElement)).IsEditable))
                            {
                                break;
                            }
                            this.CloseDropDown(false);
                            C1.Win.Ribbon.XRibbonDropDownBase dropdown = this.OwnerDropDown;
                            // The owner's host may be a parent popup, a navigator or a gallery
                            // popup; each one selects the owner in its own way.
                            C1.Win.Ribbon.RibbonDropDownPopup popup = (dropdown.HostChildPanel as RibbonDropDownPopup);
                            if (popup != null)
                            {
                                popup.ActivateElement(dropdown);
                            }
                            else
                            {
                                global::RibbonDropDownNavigator navigator = (dropdown.HostChildPanel as global::RibbonDropDownNavigator);
                                if (navigator != null)
                                {
                                    navigator.SelectElement(dropdown);
                                }
                                else
                                {
                                    global::GalleryPopup gallery = (dropdown.HostChildPanel as global::GalleryPopup);
                                    if (gallery != null)
                                    {
                                        gallery.SelectElement(dropdown);
                                    }
                                }
                            }
                        }
                        e.Handled = true;
                        break;
                    // In left-to-right layout Left closes an open combo list or, when nested in
                    // another DropDownForm, acts as Escape; in right-to-left it opens the active
                    // drop-down's submenu, mirroring Right.
                    case System.Windows.Forms.Keys.Left:
                        if (this.IsComboEditing())
                        {
                            break;
                        }
                        
                        if (!rightToLeft)
                        {
                            if (this.IsComboDroppedDown())
                            {
                                ((global::RibbonComboBoxElement)(this.activeElement)).PopupForm.RequestClose();
                                e.Handled = true;
                            }
                            else if(this.GetParentForm() is DropDownForm)
                            {
                                goto case System.Windows.Forms.Keys.Escape;
                            }
                        }
                        else if ((this.activeElement is C1.Win.Ribbon.XRibbonDropDownBase))
                        {
                            C1.Win.Ribbon.XRibbonDropDownBase sub = ((C1.Win.Ribbon.XRibbonDropDownBase)(this.activeElement));
                            sub.ToggleDropDown();
                            // After toggling, the first navigable item of the submenu is activated
                            // only if it is one of these popups, is now visible and has items.
                            C1.Win.Ribbon.RibbonDropDownPopup dropsub = (sub.PopupForm as C1.Win.Ribbon.RibbonDropDownPopup);
                            if (((dropsub != null) 
                                        && (dropsub.Visible && (dropsub.NavigableItems.Count > 0))))
                            {
                                dropsub.ActiveElement = dropsub.NavigableItems[0];
                            }
                            e.Handled = true;
                        }
                        break;
                    // Right is the mirror of Left: in left-to-right it opens a submenu, and in
                    // right-to-left it closes a combo list or goes back to the parent popup.
                    case System.Windows.Forms.Keys.Right:
                        if (this.IsComboEditing())
                        {
                            break;
                        }
                        
                        if (!rightToLeft)
                        {
                            if ((this.activeElement is C1.Win.Ribbon.XRibbonDropDownBase))
                            {
                                C1.Win.Ribbon.XRibbonDropDownBase sub = ((C1.Win.Ribbon.XRibbonDropDownBase)(this.activeElement));
                                sub.ToggleDropDown();
                                C1.Win.Ribbon.RibbonDropDownPopup dropsub = (sub.PopupForm as C1.Win.Ribbon.RibbonDropDownPopup);
                                if (((dropsub != null) 
                                            && (dropsub.Visible && (dropsub.NavigableItems.Count > 0))))
                                {
                                    dropsub.ActiveElement = dropsub.NavigableItems[0];
                                }
                                e.Handled = true;
                            }
                        }
                        else if (this.IsComboDroppedDown())
                        {
                            ((global::RibbonComboBoxElement)(this.activeElement)).PopupForm.RequestClose();
                            e.Handled = true;
                        }
                        else if (this.GetParentForm() is DropDownForm)
                        {
                            goto case System.Windows.Forms.Keys.Escape;
                        }

                        break;
                    // Up and Down yield to an open combo list; otherwise they are marked handled
                    // even when the list is empty, so the key never reaches the base form.
                    case System.Windows.Forms.Keys.Up:
                        if (this.IsComboDroppedDown())
                        {
                            break;
                        }
                        if ((this.NavigableItems.Count > 0))
                        {
                            this.SelectPrevious();
                        }
                        e.Handled = true;
                        break;
                    case System.Windows.Forms.Keys.Down:
                        if (this.IsComboDroppedDown())
                        {
                            break;
                        }
                        if ((this.NavigableItems.Count > 0))
                        {
                            this.SelectNext();
                        }
                        e.Handled = true;
                        break;
                    // Home and End also yield while a combo's text box is focused, so the caret
                    // can move inside the text.
                    case System.Windows.Forms.Keys.Home:
                        if ((this.IsComboDroppedDown() || this.IsComboEditing()))
                        {
                            break;
                        }
                        if ((this.NavigableItems.Count > 0))
                        {
                            this.SelectFirst();
                        }
                        e.Handled = true;
                        break;
                    case System.Windows.Forms.Keys.End:
                        if ((this.IsComboDroppedDown() || this.IsComboEditing()))
                        {
                            break;
                        }
                        if ((this.NavigableItems.Count > 0))
                        {
                            this.SelectLast();
                        }
                        e.Handled = true;
                        break;
                }
            }
        }
        
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // Only printable characters above space are matched against mnemonics, which leaves
            // control characters and space to other handlers.
            if ((!(e.Handled || this.KeyTipsShown) 
                        && (e.KeyChar
                            > ' ')))
            {
                IMnemonicElement mne = Element.FindMnemonic(this.Parts, e.KeyChar);
                if ((mne != null))
                {
                    // The keyboard highlight is removed before the mnemonic acts, so it does not
                    // stay on an item that is no longer in use.
                    this.ClearActiveElement();
                    e.Handled = mne.HandleMnemonic();
                }
            }
        }
        
        /// <summary>
        /// Keeps the active element in step with mouse hover; events raised while IsLocked is set
        /// come from this class's own hot-state changes and are ignored.
        /// </summary>
        private void OnElementHotChanged(object sender, EventArgs e)
        {
            if (!this.IsLocked)
            {
                XRibbonElement element = ((XRibbonElement)(sender));
                // When the active element loses hover it is cleared under the lock, so the hot
                // changes made by ClearActiveElement do not re-enter this handler.
                if ((element == this.activeElement) 
                            && (!element.IsHot))
                {
                    this.IsLocked = true;
                    this.ClearActiveElement();
                    this.IsLocked = false;
                }
                else if ((element.IsHot && (element != this.activeElement)))
                {
                    // A newly hovered element becomes active through the field, skipping the
                    // setter's highlighting because it is already hot, and is scrolled into view.
                    this.activeElement = element;
                    this.Parts.ScrollSurface.ScrollIntoView(element);
                    this.Parts.ScrollStack.EnsureVisible(element);
                }
            }
        }
        
		/// <summary>
		/// Adds the heights of visible leaf elements in display order, looking inside collapsible
		/// groups, so TryPositionOverride can count items the same way the user sees them.
		/// </summary>
		private void CollectElementHeights(System.Collections.Generic.List<int> heights, C1.Framework.ElementList elements)
		{
			for (int i = 0; i < elements.Count; i++)
			{
				C1.Framework.Element el = elements[i];
				if (el.Visible)
				{
					CollapsibleGroupElement panel = (el as CollapsibleGroupElement);
					if (panel != null)
					{
						this.CollectElementHeights(heights, panel.Children);
					}
					else
					{
						heights.Add(el.Height);
					}
				}
			}
		}
		
        /// <summary>
        /// Removes every hot state the setter or hover could have set for the active element's
        /// type, including image cells in menu-item layout, then drops the reference.
        /// </summary>
        private void ClearActiveElement()
        {
            if ((this.activeElement != null))
            {
                // The order of type tests matters: split buttons, combos, menus and galleries each
                // clear their own panels, and an element of any other type only has its reference
                // dropped.
                if ((this.activeElement is C1.Win.Ribbon.XRibbonButton))
                {
                    C1.Win.Ribbon.XRibbonButton butt = ((C1.Win.Ribbon.XRibbonButton)(this.activeElement));
                    C1.Win.Ribbon.XRibbonElement.SetHot(butt.Button, false);
                    if (butt.IsMenuItemLayout)
                    {
                        butt.ImageCell.IsHot = false;
                    }
                }
                else if ((this.activeElement is XRibbonSplitButton))
                {
                    XRibbonSplitButton splitbutt = ((XRibbonSplitButton)(this.activeElement));
                    XRibbonElement.SetHot(splitbutt.ButtonPanel, false);
                    XRibbonElement.SetHot(splitbutt.DropDownPart, false);
                    if (splitbutt.IsMenuItemLayout)
                    {
                        splitbutt.ImageCell.IsHot = false;
                    }
                }
                else if ((this.activeElement is global::RibbonComboBoxElement))
                {
                    global::RibbonComboBoxElement dbutt = ((global::RibbonComboBoxElement)(this.activeElement));
                    XRibbonElement.SetHot(dbutt, false);
                    XRibbonElement.SetHot(dbutt.DropDownPart, false);
                    if (dbutt.IsMenuItemLayout)
                    {
                        dbutt.ImageCellPanel.IsHot = false;
                        dbutt.GetItemPanel().IsHot = false;
                    }
                }
                else if ((this.activeElement is C1.Win.Ribbon.XRibbonMenu))
                {
                    C1.Win.Ribbon.XRibbonMenu dbutt = ((C1.Win.Ribbon.XRibbonMenu)(this.activeElement));
                    XRibbonElement.SetHot(dbutt.DropDownPart, false);
                    if (dbutt.IsMenuItemLayout)
                    {
                        dbutt.ImageCell.IsHot = false;
                    }
                }
                else if ((this.activeElement is XRibbonGallery))
                {
                    XRibbonGallery dbutt = ((XRibbonGallery)(this.activeElement));
                    XRibbonElement.SetHot(dbutt.DropDownPart, false);
                    if (dbutt.IsMenuItemLayout)
                    {
                        dbutt.ImageCell.IsHot = false;
                    }
                }
            }
            this.activeElement = null;
        }
        
        /// <summary>
        /// Callers check that NavigableItems is not empty before calling this or the other Select
        /// methods, since each one indexes the list directly.
        /// </summary>
        private void SelectFirst()
        {
            this.ActiveElement = this.NavigableItems[0];
            // The pane's StateBits is set to the current UTC tick count after each keyboard move.
            this.Parts.StateBits = DateTime.UtcNow.Ticks;
        }
        
        private void SelectLast()
        {
            this.ActiveElement = this.NavigableItems[(this.NavigableItems.Count - 1)];
            this.Parts.StateBits = DateTime.UtcNow.Ticks;
        }
        
        /// <summary>
        /// Moves forward with wrap-around: with no active element, at the last item, or when the
        /// active element is not in the list (IndexOf -1 gives 0), the first item is chosen.
        /// </summary>
        private void SelectNext()
        {
            int i = 0;
            if ((this.activeElement != null))
            {
                int index = (this.NavigableItems.IndexOf(this.activeElement) + 1);
                if ((index < this.NavigableItems.Count))
                {
                    i = index;
                }
            }
            this.ActiveElement = this.NavigableItems[i];
            this.Parts.StateBits = DateTime.UtcNow.Ticks;
        }
        
        /// <summary>
        /// Moves back with wrap-around: for example with three items and the first one active,
        /// index becomes -1 and the last item (index 2) is chosen; with no active element the last
        /// item is chosen too.
        /// </summary>
        private void SelectPrevious()
        {
            int i = (this.NavigableItems.Count - 1);
            if ((this.activeElement != null))
            {
                int index = (this.NavigableItems.IndexOf(this.activeElement) - 1);
                if ((index >= 0))
                {
                    i = index;
                }
            }
            this.ActiveElement = this.NavigableItems[i];
            this.Parts.StateBits = DateTime.UtcNow.Ticks;
        }
        
        /// <summary>
        /// True only while the active element is a combo whose list is open; the key handlers test
        /// this before changing focus.
        /// </summary>
        private bool IsComboDroppedDown()
        {
            RibbonComboBoxElement sub = (this.activeElement as global::RibbonComboBoxElement);
            if ((sub != null))
            {
                return sub.IsDroppedDown;
            }
            return false;
        }
        
        /// <summary>
        /// True only when the active element is a combo and both its text focus flag and its edit
        /// box's Focused are set, so editing keys stay in the text box.
        /// </summary>
        private bool IsComboEditing()
        {
            RibbonComboBoxElement sub = (this.activeElement as global::RibbonComboBoxElement);
            if ((sub != null))
            {
                return (sub.HasTextFocus && sub.EditBox.Focused);
            }
            return false;
        }
    }
}
