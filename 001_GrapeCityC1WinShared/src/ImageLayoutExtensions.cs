using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Chart;

/// <summary>
/// Provides methods to draw and manipulate images.
/// </summary>
internal static class ImageLayoutExtensions
{
  /// <summary>
  /// Specifies how to position an image in the drawing area.
  /// </summary>
  /// <param name="engine">The render engine.</param>
  /// <param name="image">The image to draw.</param>
  /// <param name="width">The target width.</param>
  /// <param name="height">The target height.</param>
  /// <param name="layout">The ImageLayout enumeration indicating the 
  /// positions of the image with respect to its container.</param>
  public static void DrawImageLayout(this IRenderEngine engine,
    Image image, double width, double height, ImageLayout layout)
  {
    if (layout == ImageLayout.None)
      engine.DrawImage(image, 0, 0, image.Width, image.Height);
    else if (layout == ImageLayout.Center)
    {
      // Clamped so an image larger than the area starts at the origin rather than a negative
      // offset.
      var x = Math.Max(0d, .5 * (width - image.Width));
      var y = Math.Max(0d, .5 * (height - image.Height));
      engine.DrawImage(image, x, y, image.Width, image.Height);
    }
    else if (layout == ImageLayout.Tile)
    {
      (engine as IImageLayoutRenderer)?.DrawTiledImage(image, 0, 0, width, height);
    }
    else if (layout == ImageLayout.Stretch)
    {
      // Aspect ratio is not preserved here.
      engine.DrawImage(image, 0, 0, width, height);
    }
    else if (layout == ImageLayout.Zoom)
    {
      // The smaller ratio keeps the whole image inside and preserves its aspect; e.g. 200x100 into
      // 100x100 gives scale 0.5, drawn 100x50 at y 25.
      var scale = Math.Min(width / image.Width, height / image.Height);
      var x = Math.Max(0d, .5 * (width - scale * image.Width));
      var y = Math.Max(0d, .5 * (height - scale * image.Height));
      engine.DrawImage(image, x, y, scale * image.Width, scale * image.Height);
    }
  }
}
