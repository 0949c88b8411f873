using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using System.Linq;

static class ElementExtensions
{
	/// <summary>
	/// Remove and dispose all Elements.
	/// </summary>
	internal static void DisposeChildren(this Element element)
	{
		// Only direct children's styles are disposed; deeper elements are not visited before the
		// list is cleared.
		if (element.HasChildren)
		{
			foreach (Element child in element.Children)
			{
				if (child.Style != null)
					child.Style.Dispose();
			}
			element.Children.Clear();
		}
	}

	/// <summary>
	/// Returns a first image from element and wrapped child's collection of elements.
	/// </summary>
	internal static Image FindImage(this Element element)
	{
		if (element.HasChildren)
		{
			// Depth-first in child order. The first ImageElement ends the search, even if its
			// Image is null.
			foreach (Element child in element.Children)
			{
				ImageElement image = child as ImageElement;
				if (image != null)
				{
					return image.Image;
				}
				else
				{
					Image findedValue = FindImage(child);
					if (findedValue != null)
					{
						return findedValue;
					}
				}
			}
		}
		return null;
	}
}
