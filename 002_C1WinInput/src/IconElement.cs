/*
 * Builds an IconElement tree from a C1Icon and names its children's styles. For a composite icon,
 * each wrapped icon is resized to the outer icon's size, one child becomes BackIcon, keyed
 * children get FrontIcon or BorderIcon, and any child still unnamed gets FrontIcon. A path icon's
 * root element is styled as BackIcon.
 */
using System.Linq;

using C1.Framework;

static class IconExtensions
{
    internal static IconElement ToIconElement(this C1Icon icon)
    {
        IconElement element = IconElement.CreateElement(icon);

        C1CompositeIcon complexIcon = icon as C1CompositeIcon;
        if (complexIcon != null && complexIcon.Icons.Count > 0)
        {
            //# we assume that size of all wrapped icons are equal
            foreach (var icn in complexIcon.Icons)
            {
                icn.Size = icon.Size;
            }

			var icons = element.Children.Cast<IconElement>();
			// Without a child keyed BackIcon, the first child serves as the base.
			var baseIconElement = icons.FirstOrDefault(i => i.Key == "BackIcon") ?? icons.First();
            baseIconElement.Style = new Style(baseIconElement) { Name = "BackIcon" };

            foreach (var ie in icons.Where(i => i.Key == "FrontIcon"))
            {
                ie.Style = new Style(ie) { Name = "FrontIcon" };
            }
            foreach (var ie in icons.Where(i => i.Key == "BorderIcon"))
            {
                ie.Style = new Style(ie) { Name = "BorderIcon" };
            }
            //# make withous names as FrontIcon
            foreach (var ie in icons)
            {
                // Catches children with no style or an empty style name after the keyed passes.
                if (ie.Style == null || string.IsNullOrEmpty(ie.Style.Name))
                {
                    ie.Style = new Style(ie) { Name = "FrontIcon" };
                }
            }
        }

        var pathIcon = icon as C1PathIcon;
        if (pathIcon != null)
        {
            element.Style = new Style(element) { Name = "BackIcon" };
        }

        return element;
    }
}
