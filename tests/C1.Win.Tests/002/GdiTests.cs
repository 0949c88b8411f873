/*
 * Checks TransformMatrix composition, inversion and rotation about a point, using only the float
 * coordinate helpers.
 */
using C1.Framework.Drawing.Gdi;
using C1.Framework.Mathematics;
using Xunit;

namespace C1.Win.Tests.Input
{
    // Only the managed part of the GDI layer: Mono has no gdi32 or imm32.
    public class GdiTests
    {
        /// <summary>
        /// Compares to three decimal places, so float rounding in the rotations does not fail the
        /// check.
        /// </summary>
        static void AssertAt(float x, float y, Coordinate c)
        {
            Assert.Equal(x, c.X, 3);
            Assert.Equal(y, c.Y, 3);
        }

        [Fact]
        public void TransformsComposeInTheirOrderAndInvert()
        {
            var m = new TransformMatrix();
            Assert.True(m == TransformMatrix.Unit);
            m.Translate(10, 5);
            m.Rotate(90);                                   // appended: applied after the translation
            Assert.True(m != TransformMatrix.Unit);
            // (1, 0) is first moved to (11, 5), then the 90 degree rotation maps (x, y) to (-y,
            // x), giving (-5, 11).
            AssertAt(-5, 11, m.Transform(new Coordinate(1, 0)));
            AssertAt(1, 0, m.InverseTransform(new Coordinate(-5, 11)));

            var p = new TransformMatrix();
            p.Translate(10, 5);
            p.Rotate(90, TransformOrder.Prepend);           // prepended: applied before the translation
            // The rotation comes first and turns (1, 0) into (0, 1); the translation then gives
            // (10, 6).
            AssertAt(10, 6, p.Transform(new Coordinate(1, 0)));

            var r = new TransformMatrix();
            r.RotateAt(new Coordinate(1, 1), 180);
            // A half turn about (1, 1) maps the origin to its mirror point, (2, 2).
            AssertAt(2, 2, r.Transform(new Coordinate(0, 0)));
            System.Drawing.Point point = new TransformMatrix(2, 3).Transform(new Coordinate(1.7f, 0));
            // The expected (3, 3) matches an offset of (2, 3), with 3.7 truncated rather than
            // rounded when it becomes a Point.
            Assert.Equal(new System.Drawing.Point(3, 3), point);
        }
    }
}
