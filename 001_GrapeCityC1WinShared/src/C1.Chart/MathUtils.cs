using System;

namespace C1.Chart
{
    internal static class MathUtils
    {
        /// <summary>
        /// Brings an angle in degrees into the range [0, 360).
        /// </summary>
        public static double ClampAngle(double angle)
        {
            angle = angle % 360;
            if (angle < 0)
                angle += 360;
            return angle;
        }

        /// <summary>
        /// Gets the distance from point (px, py) to the segment (x1, y1)-(x2, y2).
        /// </summary>
        public static double DistanceToSegement(double px, double py, double x1, double y1, double x2, double y2)
        {
            double dx = x2 - x1, dy = y2 - y1;
            double len2 = dx * dx + dy * dy;
            double t = len2 == 0 ? 0 : ((px - x1) * dx + (py - y1) * dy) / len2;
            t = Math.Max(0, Math.Min(1, t));
            double cx = x1 + t * dx - px, cy = y1 + t * dy - py;
            return Math.Sqrt(cx * cx + cy * cy);
        }
    }
}
