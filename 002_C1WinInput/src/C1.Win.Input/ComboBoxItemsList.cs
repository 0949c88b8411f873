/*
 * Scrollable view that holds the combo's item elements. Moving the mouse over an element makes it
 * hot. Tooltips are placed beside the owner's highlighted item, and TooltipShowing handlers may
 * change the tooltip's text or location, or cancel it.
 */
using C1.Framework;
using C1.Win.Input.UIAutomation;
using C1.Win.SuperTooltip;
using System;
using System.Drawing;
using System.Windows.Forms;

#nullable disable

namespace C1.Win.Input
{
  internal class ComboBoxItemsList : DropDownContentView
  {
    private const int TooltipOffset = 3;
    /// <summary>
    /// The element last made hot by the mouse. ClearHighlight resets it when the items are rebuilt,
    /// so a stale element is not un-hot-marked later.
    /// </summary>
    private ComboBoxItemElement hoveredItem;
    private readonly IComboDropDown owner;

    public ComboBoxItemsList(IComboDropDown owner)
    {
      this.owner = owner;
      this.EffectiveTooltip.RoundedCorners = false;
      this.EffectiveTooltip.Shadow = false;
      this.EffectiveTooltip.Popup += new C1.Win.SuperTooltip.PopupEventHandler(this.OnTooltipPopup);
      this.Name = "ComboBoxItemsList";
    }

    /// <summary>
    /// Places the tooltip 3 px to the right of the highlighted item's screen bounds, level with its
    /// top. A handler that sets Handled cancels the popup.
    /// </summary>
    private void OnTooltipPopup(object sender, C1.Win.SuperTooltip.PopupEventArgs e)
    {
      (ComboBoxItemElement element, int index) = this.owner.FindHighlighted();
      if (element == null)
        return;
      Rectangle rectangle = this.RectangleToScreen(this.GetBounds(element.AsElement()));
      ItemTooltipShowingEventArgs args = new ItemTooltipShowingEventArgs(index, e.Text, rectangle, rectangle.Right + TooltipOffset, rectangle.Top, this.EffectiveTooltip);
      this.OnTooltipShowing(args);
      e.Location = new Point(args.X, args.Y);
      e.Text = args.Text;
      e.Cancel = args.Handled;
    }

    public event EventHandler<ItemTooltipShowingEventArgs> TooltipShowing;

    protected virtual void OnTooltipShowing(ItemTooltipShowingEventArgs e)
    {
      EventHandler<ItemTooltipShowingEventArgs> handler = this.TooltipShowing;
      if (handler == null)
        return;
      handler(this, e);
    }

    public void ShowItemTooltip()
    {
      // Shows nothing when tooltips are off or nothing is selected; otherwise shows the selected
      // item's display text.
      if (!this.ShowToolTips || this.owner.SelectedItem == null)
        return;
      this.EffectiveTooltip.Show(this.owner.SelectedItem.DisplayText, this);
    }

    public void ClearHighlight() => this.hoveredItem = null;

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      ComboBoxItemElement element = this.HitTest(e.Location) as ComboBoxItemElement;
      // Gaps between items and the element already under the pointer are ignored, so IsHot changes
      // only when the pointer moves to a new element.
      if (element == null || element == this.hoveredItem)
        return;
      if (this.hoveredItem != null)
        this.hoveredItem.IsHot = false;
      this.hoveredItem = element;
      this.hoveredItem.IsHot = true;
    }

    internal double GetVerticalScrollPercentage() => this.GetScrollPercent(277);

    internal double GetVerticalScrollSize() => this.GetScrollSize(277);

    protected override UiaControl CreateUiaControl() => new DropDownListProvider(this, this.owner as ComboBoxDropDownForm);
  }
}
