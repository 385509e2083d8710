/*
 * Geometry helpers shared by the tests: they build flat polylines from coordinate pairs and read
 * back points, chords and box middles for assertions.
 */
using System.Linq;
using Rhino.Geometry;

namespace Sketch.Tests
{
    static class Shapes
    {
        public static Point3d P(double x, double y, double z = 0) { return new Point3d(x, y, z); }

        /// <summary>A polyline curve through the points x0, y0, x1, y1, ...</summary>
        public static Curve Curve(params double[] xy)
        {
            // Coordinates are taken in pairs; a trailing odd value is dropped by the integer
            // halving.
            return new Polyline(Enumerable.Range(0, xy.Length / 2).Select(i => P(xy[2 * i], xy[2 * i + 1]))).ToNurbsCurve();
        }

        public static double Dot(Point3d a, Point3d b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }

        /// <summary>
        /// The end-minus-start difference is returned as a point and serves as a direction for Dot.
        /// </summary>
        public static Point3d Chord(Curve curve) { return curve.PointAt(curve.Domain.T1) - curve.PointAt(curve.Domain.T0); }

        public static Point3d Middle(GeometryBase geometry)
        {
            var box = geometry.GetBoundingBox(true);
            return (box.Min + box.Max) * 0.5;
        }

        public static Polyline Points(Curve curve) { return curve.ToPolyline(0, 0, 0, 0).ToPolyline(); }
    }
}
