/*
 * Logical-to-device conversions for ints, sizes, four-sided thicknesses and bitmaps; the bitmap is
 * passed by ref, so the caller's reference may be replaced.
 */
using System.ComponentModel;
using System.Drawing;

namespace C1.Win.Ribbon
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ISupportDpi
    {
        int LogicalToDeviceUnits(int value);

        Size LogicalToDeviceUnits(Size value);

        C1.Framework.Thickness LogicalToDeviceUnits(int left, int top, int right, int bottom);

        C1.Framework.Thickness LogicalToDeviceThickness(C1.Framework.Thickness value);

        void ScaleBitmapLogicalToDevice(ref Bitmap bitmap);
    }
}
