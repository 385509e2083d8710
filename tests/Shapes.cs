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
            return new Polyline(Enumerable.Range(0, xy.Length / 2).Select(i => P(xy[2 * i], xy[2 * i + 1]))).ToNurbsCurve();
        }

        public static Polyline Points(Curve curve) { return curve.ToPolyline(0, 0, 0, 0).ToPolyline(); }
    }
}
