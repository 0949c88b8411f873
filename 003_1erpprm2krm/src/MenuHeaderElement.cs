/*
 * Shows a menu section header as one text element inside a styled panel. The panel uses the
 * menu-header brush. When the header is not its parent's first child and that brush's color equals
 * the drop-down background, a one-pixel separator border is added so the new section stays
 * distinguishable. The caption height comes from the menu header row height.
 */
using System.Drawing;
using C1.Framework;
using C1.Win.Ribbon;

internal class MenuHeaderElement : XRibbonElement
{
    private TextElement _textElement;

    internal MenuHeaderElement(IRibbonItem ribbonItem) : base(ribbonItem)
    {
    }

    protected override void Initialize()
    {
        base.Initialize();

        _textElement = new TextElement();
        Children.Add(_textElement);
    }

    internal string Text
    {
        get
        {
            return _textElement.Text;
        }
        set
        {
            _textElement.Text = value;
            // Empty text hides the element.
            _textElement.Visible = value.Length > 0;
        }
    }

    public override Rectangle GetTextRect(XView xView)
    {
        return xView.GetBounds(_textElement);
    }

    protected override bool UpdateStyle(DynamicStyle ds, Element te)
    {
        var rs = ((XStyleSet)ds.Owner).CurrentRibbonStyle;
        var csetah = rs.ColorSet;
        var pname = ds.Name;

        switch (pname)
        {
            case "HeaderPanel":
                ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.MenuHeader);
                // The separator is drawn only for a header that is not first in its parent and
                // whose header color equals the drop-down background.
                if (Parent != null && Parent.Children.IndexOf(this) != 0 && csetah[StyleColor.DropDownBackground].Equals(ds.BackBrushProvider.GetBrushColor()))
                {
                    ds.Border = RibbonItem.LogicalToDeviceUnits(0, 1, 0, 0);
                    ds.BorderBrush = csetah.GetBrush(StyleColor.DropDownItemSeparator);
                }
                break;
            case "HeaderText":
                ds.ForeColor = csetah[StyleColor.MenuHeaderText];
                break;
            default:
                return false;
        }

        return true;
    }

    internal override void ApplyStyles(XStyleSet xss)
    {
        Style = xss[XMenuStyles.HeaderPanel];
        _textElement.Style = xss[XMenuStyles.HeaderText];
        // The height is the header row height inflated by the text style's padding.
        _textElement.Height = _textElement.Style.InflateHeight(xss.MenuHeaderRowHeight);
    }
}
