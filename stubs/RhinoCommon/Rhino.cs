// Stand-in for the host: Rhino's RhinoCommon.dll, which no registry serves. It holds only the
// members that Sketch and its example call. Every curve is a polyline (a list of points) whose
// parameter runs evenly along its length over Domain.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using Rhino.Geometry;
using Rhino.Geometry.Collections;

[assembly: InternalsVisibleTo("Grasshopper")]

namespace Rhino
{
    public class RhinoDoc
    {
        /// <summary>
        /// One fixed document whose tolerances are 0.001 and one degree; Rhino's ActiveDoc is the
        /// open document, with its own settings, and can be null.
        /// </summary>
        public static RhinoDoc ActiveDoc { get; } = new RhinoDoc();
        public double ModelAbsoluteTolerance { get { return 0.001; } }
        public double ModelAngleToleranceRadians { get { return Math.PI / 180; } }
    }
}

namespace Rhino.Geometry
{
    public struct Point3d
    {
        public double X, Y, Z;

        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }

        public static Point3d operator +(Point3d a, Point3d b) { return new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        /// <summary>
        /// Differences of points are points here, where RhinoCommon gives a Vector3d.
        /// </summary>
        public static Point3d operator -(Point3d a, Point3d b) { return new Point3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Point3d operator *(Point3d a, double s) { return new Point3d(a.X * s, a.Y * s, a.Z * s); }
        internal static double Dot(Point3d a, Point3d b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }

        public double DistanceTo(Point3d other) { return Math.Sqrt(Dot(this - other, this - other)); }

        public override string ToString() { return X + "," + Y + "," + Z; }
    }

    public struct Interval
    {
        public double T0, T1;

        public Interval(double t0, double t1) { T0 = t0; T1 = t1; }

        public double Min { get { return Math.Min(T0, T1); } }
        public double Max { get { return Math.Max(T0, T1); } }
    }

    public struct Plane
    {
        // The axes are unit vectors, square to each other.
        public Point3d Origin, XAxis, YAxis, ZAxis;

        public Plane(Point3d origin, Point3d xAxis, Point3d yAxis, Point3d zAxis)
        {
            Origin = origin; XAxis = xAxis; YAxis = yAxis; ZAxis = zAxis;
        }

        public static Plane WorldXY
        {
            get { return new Plane(new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(0, 1, 0), new Point3d(0, 0, 1)); }
        }

        internal Point3d PointAt(double x, double y, double z) { return Origin + XAxis * x + YAxis * y + ZAxis * z; }

        internal Point3d Local(Point3d point)
        {
            var d = point - Origin;
            return new Point3d(Point3d.Dot(d, XAxis), Point3d.Dot(d, YAxis), Point3d.Dot(d, ZAxis));
        }
    }

    /// <summary>
    /// An affine map, kept as the plane it maps from, the plane it maps onto and the scale along
    /// the first plane's axes: the same map as its 4x4 matrix.
    /// </summary>
    public struct Transform
    {
        Plane _from, _to;
        Point3d _scale;

        internal static Transform Map(Plane from, Plane to, double x, double y, double z)
        {
            return new Transform { _from = from, _to = to, _scale = new Point3d(x, y, z) };
        }

        public static Transform Scale(Plane plane, double x, double y, double z) { return Map(plane, plane, x, y, z); }
        public static Transform PlaneToPlane(Plane plane0, Plane plane1) { return Map(plane0, plane1, 1, 1, 1); }

        internal Point3d Apply(Point3d point)
        {
            var p = _from.Local(point);
            return _to.PointAt(p.X * _scale.X, p.Y * _scale.Y, p.Z * _scale.Z);
        }
    }

    public struct BoundingBox
    {
        public Point3d Min, Max;

        public BoundingBox(Point3d min, Point3d max) { Min = min; Max = max; }

        public static BoundingBox Empty
        {
            get { return new BoundingBox(new Point3d(1, 1, 1) * double.PositiveInfinity, new Point3d(1, 1, 1) * double.NegativeInfinity); }
        }
        /// <summary>
        /// Unset is the same as Empty here, while RhinoCommon's Unset uses its unset value for
        /// every coordinate.
        /// </summary>
        public static BoundingBox Unset { get { return Empty; } }

        public bool IsValid { get { return Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z; } }

        public void Union(BoundingBox other) { this = Union(this, other); }

        public static BoundingBox Union(BoundingBox a, BoundingBox b)
        {
            return new BoundingBox(new Point3d(Math.Min(a.Min.X, b.Min.X), Math.Min(a.Min.Y, b.Min.Y), Math.Min(a.Min.Z, b.Min.Z)),
                new Point3d(Math.Max(a.Max.X, b.Max.X), Math.Max(a.Max.Y, b.Max.Y), Math.Max(a.Max.Z, b.Max.Z)));
        }
    }

    public struct Box
    {
        Plane _plane;
        BoundingBox _local;

        public Box(BoundingBox box) : this(Plane.WorldXY, box) { }

        internal Box(Plane plane, BoundingBox local) { _plane = plane; _local = local; }

        public Plane Plane { get { return _plane; } }

        public double Volume
        {
            get { return (_local.Max.X - _local.Min.X) * (_local.Max.Y - _local.Min.Y) * (_local.Max.Z - _local.Min.Z); }
        }

        public bool Transform(Transform xform)
        {
            var origin = xform.Apply(_plane.Origin);
            _plane = new Plane(origin, xform.Apply(_plane.Origin + _plane.XAxis) - origin,
                xform.Apply(_plane.Origin + _plane.YAxis) - origin, xform.Apply(_plane.Origin + _plane.ZAxis) - origin);
            return true;
        }

        /// <summary>
        /// 0-3 the bottom corners counter-clockwise from the minimum, 4-7 above them.
        /// </summary>
        public Point3d[] GetCorners()
        {
            var corners = new Point3d[8];
            for (int i = 0; i < 8; i++)
                corners[i] = _plane.PointAt(i % 4 == 1 || i % 4 == 2 ? _local.Max.X : _local.Min.X,
                    i % 4 >= 2 ? _local.Max.Y : _local.Min.Y, i >= 4 ? _local.Max.Z : _local.Min.Z);
            return corners;
        }

        /// <summary>
        /// Six faces: 0-3 the sides, 4 the bottom (corners 0-1-2-3), 5 the top.
        /// </summary>
        public Brep ToBrep()
        {
            var c = GetCorners();
            int[][] faces = { new[] { 0, 1, 5, 4 }, new[] { 1, 2, 6, 5 }, new[] { 2, 3, 7, 6 }, new[] { 3, 0, 4, 7 },
                new[] { 0, 1, 2, 3 }, new[] { 4, 5, 6, 7 } };
            return new Brep(faces.Select(f => f.Select(i => c[i]).ToArray()).ToList());
        }
    }

    /// <summary>
    /// A set of four-sided planar faces, each its corners in order.
    /// </summary>
    public class Brep
    {
        readonly List<Point3d[]> _faces;

        internal Brep(List<Point3d[]> faces) { _faces = faces; }

        public BrepFaceList Faces { get { return new BrepFaceList(_faces); } }
        /// <summary>
        /// Edges are listed per face, so an edge shared by two faces comes twice: a box gives 24,
        /// where a Rhino box brep has 12.
        /// </summary>
        public BrepEdgeList Edges { get { return new BrepEdgeList(_faces); } }
    }

    public abstract class GeometryBase
    {
        internal List<Point3d> Points;

        internal GeometryBase(IEnumerable<Point3d> points) { Points = points.ToList(); }

        public GeometryBase Duplicate()
        {
            var copy = (GeometryBase)MemberwiseClone();
            copy.Points = Points.ToList();
            return copy;
        }

        public bool Transform(Transform xform)
        {
            Points = Points.Select(xform.Apply).ToList();
            return true;
        }

        /// <summary>
        /// accurate is ignored: the box always encloses the stored points exactly.
        /// </summary>
        public BoundingBox GetBoundingBox(bool accurate)
        {
            Box worldBox;
            return GetBoundingBox(Plane.WorldXY, out worldBox);
        }

        /// <summary>
        /// The box in plane coordinates; worldBox is the same box placed on the plane.
        /// </summary>
        public BoundingBox GetBoundingBox(Plane plane, out Box worldBox)
        {
            var box = BoundingBox.Empty;
            foreach (var p in Points)
                box.Union(new BoundingBox(plane.Local(p), plane.Local(p)));
            worldBox = new Box(plane, box);
            return box;
        }
    }

    public class Curve : GeometryBase
    {
        internal Curve(IEnumerable<Point3d> points) : base(points) { }

        /// <summary>
        /// Every curve starts with domain 0 to 1, whatever its number of spans; a Rhino polyline
        /// curve runs from 0 to its span count.
        /// </summary>
        public Interval Domain { get; set; } = new Interval(0, 1);

        public double GetLength()
        {
            double length = 0;
            for (int i = 1; i < Points.Count; i++)
                length += Points[i - 1].DistanceTo(Points[i]);
            return length;
        }

        double LengthAt(double t) { return (t - Domain.T0) / (Domain.T1 - Domain.T0) * GetLength(); }

        // The span that holds the length s from the start, and how far along that span it lies.
        int SpanAt(double s, out double fraction)
        {
            int i = 0;
            double span = Points[0].DistanceTo(Points[1]);
            for (; s > span && i < Points.Count - 2; span = Points[i].DistanceTo(Points[i + 1]))
            {
                s -= span;
                i++;
            }
            fraction = Math.Max(0, Math.Min(1, s / span));
            return i;
        }

        public Point3d PointAt(double t)
        {
            double f;
            int i = SpanAt(LengthAt(t), out f);
            return Points[i] + (Points[i + 1] - Points[i]) * f;
        }

        /// <summary>
        /// Origin on the curve, X the tangent, Z world Z made square to it, Y = Z x X.
        /// </summary>
        public bool FrameAt(double t, out Plane plane)
        {
            double f;
            int i = SpanAt(LengthAt(t), out f);
            var x = Points[i + 1] - Points[i];
            x = x * (1 / x.DistanceTo(new Point3d()));
            var z = new Point3d(0, 0, 1) - x * x.Z;
            z = z * (1 / z.DistanceTo(new Point3d()));
            plane = new Plane(PointAt(t), x, new Point3d(z.Y * x.Z - z.Z * x.Y, z.Z * x.X - z.X * x.Z, z.X * x.Y - z.Y * x.X), z);
            return true;
        }

        public bool Reverse()
        {
            Points.Reverse();
            return true;
        }

        public bool LengthParameter(double segmentLength, out double t)
        {
            t = Domain.T0 + segmentLength / GetLength() * (Domain.T1 - Domain.T0);
            return true;
        }

        public Curve Trim(double t0, double t1)
        {
            double s0 = LengthAt(t0), s1 = LengthAt(t1), s = 0;
            var points = new List<Point3d> { PointAt(t0) };
            for (int i = 1; i < Points.Count - 1; i++)
            {
                s += Points[i - 1].DistanceTo(Points[i]);
                if (s > s0 && s < s1)
                    points.Add(Points[i]);
            }
            points.Add(PointAt(t1));
            return new PolylineCurve(points);
        }

        /// <summary>
        /// Each span cut into the fewest equal pieces no longer than maximumLength; 0 means no
        /// limit.
        /// </summary>
        public PolylineCurve ToPolyline(double tolerance, double angleTolerance, double minimumLength, double maximumLength)
        {
            // tolerance, angleTolerance and minimumLength are ignored; only maximumLength
            // subdivides. A span of 10 with maximum 3 gives ceil(10/3) = 4 pieces of 2.5.
            var points = new List<Point3d> { Points[0] };
            for (int i = 1; i < Points.Count; i++)
            {
                int n = maximumLength > 0 ? Math.Max(1, (int)Math.Ceiling(Points[i - 1].DistanceTo(Points[i]) / maximumLength)) : 1;
                for (int k = 1; k <= n; k++)
                    points.Add(Points[i - 1] + (Points[i] - Points[i - 1]) * ((double)k / n));
            }
            return new PolylineCurve(points);
        }

        /// <summary>
        /// Joins curves whose ends meet, turning one round where needed, into as few curves as
        /// possible.
        /// </summary>
        public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves)
        {
            double tolerance = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            var left = inputCurves.Select(c => (Curve)c.Duplicate()).ToList();
            var joined = new List<Curve>();
            while (left.Count > 0)
            {
                var chain = left[0];
                left.RemoveAt(0);
                // Grows the chain at its end, then, turned round, at its start.
                for (int pass = 0; pass < 2; pass++)
                {
                    for (int i = 0; i < left.Count; i++)
                    {
                        var end = chain.Points[chain.Points.Count - 1];
                        if (left[i].Points[left[i].Points.Count - 1].DistanceTo(end) <= tolerance)
                            left[i].Reverse();
                        if (left[i].Points[0].DistanceTo(end) > tolerance)
                            continue;
                        chain.Points.AddRange(left[i].Points.Skip(1));
                        left.RemoveAt(i);
                        i = -1;
                    }
                    chain.Reverse();
                }
                joined.Add(chain);
            }
            return joined.ToArray();
        }
    }

    public class PolylineCurve : Curve
    {
        internal PolylineCurve(IEnumerable<Point3d> points) : base(points) { }

        public Polyline ToPolyline() { return new Polyline(Points); }
    }

    public class NurbsCurve : Curve
    {
        internal NurbsCurve(IEnumerable<Point3d> points) : base(points) { }
    }

    public struct Line
    {
        public Point3d From, To;

        public Line(Point3d from, Point3d to) { From = from; To = to; }

        public double Length { get { return From.DistanceTo(To); } }

        public NurbsCurve ToNurbsCurve() { return new NurbsCurve(new[] { From, To }); }
    }

    public class Polyline : List<Point3d>
    {
        public Polyline(IEnumerable<Point3d> points) : base(points) { }

        public NurbsCurve ToNurbsCurve() { return new NurbsCurve(this); }

        public Line[] GetSegments() { return Enumerable.Range(1, Count - 1).Select(i => new Line(this[i - 1], this[i])).ToArray(); }
    }
}

namespace Rhino.Geometry.Collections
{
    public class BrepFaceList
    {
        readonly List<Point3d[]> _faces;

        internal BrepFaceList(List<Point3d[]> faces) { _faces = faces; }

        public Brep ExtractFace(int faceIndex) { return new Brep(new List<Point3d[]> { _faces[faceIndex] }); }
    }

    /// <summary>
    /// Each face's edges, corner to corner in order, as curves.
    /// </summary>
    public class BrepEdgeList : IEnumerable<Curve>
    {
        readonly List<Point3d[]> _faces;

        internal BrepEdgeList(List<Point3d[]> faces) { _faces = faces; }

        public IEnumerator<Curve> GetEnumerator()
        {
            foreach (var f in _faces)
                for (int i = 0; i < f.Length; i++)
                    yield return new Line(f[i], f[(i + 1) % f.Length]).ToNurbsCurve();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}

namespace Rhino.Geometry.Morphs
{
    /// <summary>
    /// Moves geometry from curve0's start frame to curve1's start frame, stretched along the curve
    /// by length1 / length0 unless preventStretching: exact for straight curves.
    /// </summary>
    public class FlowSpaceMorph
    {
        readonly Transform _xform;

        public FlowSpaceMorph(Curve curve0, Curve curve1, bool reverseCurve0, bool reverseCurve1, bool preventStretching)
        {
            Plane plane0, plane1;
            StartFrame(curve0, reverseCurve0, out plane0);
            StartFrame(curve1, reverseCurve1, out plane1);
            double stretch = preventStretching ? 1 : curve1.GetLength() / curve0.GetLength();
            _xform = Transform.Map(plane0, plane1, stretch, 1, 1);
        }

        static void StartFrame(Curve curve, bool reverse, out Plane plane)
        {
            var c = (Curve)curve.Duplicate();
            if (reverse)
                c.Reverse();
            c.FrameAt(c.Domain.T0, out plane);
        }

        public bool Morph(GeometryBase geometry) { return geometry.Transform(_xform); }
    }
}

namespace Rhino.Display
{
    /// <summary>
    /// Draws curves seen from above onto a bitmap, the view box fitted to it, and keeps what it drew.
    /// </summary>
    public class DisplayPipeline
    {
        readonly Graphics _graphics;
        readonly Plane _view;
        readonly double _scale;

        public readonly List<Tuple<Curve, Color, int>> Drawn = new List<Tuple<Curve, Color, int>>();

        /// <summary>
        /// The constructor takes a bitmap and a view box, unlike Rhino's pipeline, which draws into
        /// a viewport; Drawn has no Rhino counterpart.
        /// </summary>
        public DisplayPipeline(Bitmap bitmap, BoundingBox view)
        {
            _graphics = Graphics.FromImage(bitmap);
            _graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            _scale = 0.9 * Math.Min(bitmap.Width / (view.Max.X - view.Min.X), bitmap.Height / (view.Max.Y - view.Min.Y));
            // Image coordinates: the origin at the view's middle, Y running down.
            var middle = (view.Min + view.Max) * 0.5 - new Point3d(bitmap.Width, -bitmap.Height, 0) * (0.5 / _scale);
            _view = new Plane(middle, new Point3d(1, 0, 0), new Point3d(0, -1, 0), new Point3d(0, 0, -1));
        }

        public void DrawCurve(Curve curve, Color color, int thickness)
        {
            Drawn.Add(Tuple.Create(curve, color, thickness));
            // Z is dropped: points are taken into the view plane and only their X and Y reach the
            // bitmap.
            var points = curve.Points.Select(p => _view.Local(p) * _scale).Select(p => new PointF((float)p.X, (float)p.Y));
            using (var pen = new Pen(color, thickness))
                _graphics.DrawLines(pen, points.ToArray());
            _graphics.Flush();
        }
    }
}
