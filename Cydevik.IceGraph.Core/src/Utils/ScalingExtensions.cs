namespace Cydevik.IceGraph.Utils
{
    using System;
    using System.Windows;

    /// <summary>
    /// Conversions between canvas coordinates and snap-grid cells.
    /// </summary>
    public static class ScalingExtensions
    {
        /// <summary>
        /// Rounds the value to the closest multiple of the scale, for example 29 to 20 and 31 to 40 with a
        /// scale of 20.
        /// </summary>
        public static double AdjustToClosestScale(this double value, int scale)
        {
            return Math.Round(value / scale) * scale;
        }

        /// <summary>
        /// Rounds both coordinates of the point to the closest multiple of the scale.
        /// </summary>
        public static Point AdjustToClosestScale(this Point point, int scale)
        {
            return new Point(point.X.AdjustToClosestScale(scale), point.Y.AdjustToClosestScale(scale));
        }

        /// <summary>
        /// Converts a point in canvas units into grid cells.
        /// </summary>
        public static Point ScaleDown(Point point, int scale)
        {
            return new Point(point.X / scale, point.Y / scale);
        }
    }
}
