/*
 * Turns target curves into hand-drawn-looking strokes in Grasshopper. SolveInstance takes a set of
 * short strokes, either given on input 0 or built by sketch.style, and fits a straight reference
 * line across them with reference.refline. It breaks each target into straight segments through
 * the CurveToPolyline and Explode components and reverses a random share of those segments. It
 * then bends a copy of every stroke onto each segment with a flow morph and scales the copy along
 * and across the segment by factors remapped from segment length. The copies are output as one
 * geometry group and appended to the preview lists, which BeforeSolveInstance empties and
 * DrawViewportWires draws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Rhino.Geometry;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry.Collections;
using System.Collections;
using Rhino;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Rhino.NodeInCode;
using Rhino.Geometry.Morphs;

namespace Sketch
{
    /// <summary>
    /// One instance keeps the preview of its latest solution in the fields below, between solving
    /// and drawing.
    /// </summary>
    public class SketchComponent : GH_Component
    {
        /// <summary>
        /// Viewport bounds of every previewed curve, grown by preview and returned from
        /// ClippingBox.
        /// </summary>
        BoundingBox _clip;

        /// <summary>
        /// Parallel preview lists: entry i of _curves is drawn in _colors[i] at _widths[i], so
        /// preview adds to all three together and DrawViewportWires relies on their counts
        /// matching.
        /// </summary>
        readonly List<Curve> _curves = new List<Curve>();
        readonly List<Color> _colors = new List<Color>();
        readonly List<int> _widths = new List<int>();

        /// <summary>
        /// Registers the name and nickname "Sketch" under the "Curve" category in its "Sketch"
        /// subcategory.
        /// </summary>
        public SketchComponent()
          : base("Sketch", "Sketch",
              "Sketch",
              "Curve", "Sketch")
        { }
       
        /// <summary>
        /// SolveInstance reads these inputs by position, 0 to 10, so the order of the Add calls
        /// here must match its GetData indices.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("sketchline", "sketchline", "sketchline for repeat to your draw", GH_ParamAccess.list);
            pManager.AddCurveParameter("TargetSkech", "Sk ", "target sketch(line or Polyline)", GH_ParamAccess.list);
            pManager.AddNumberParameter("inetypeScle", "ltscle", "inetypeScleLine", GH_ParamAccess.item, 3.5755);
            pManager.AddNumberParameter("randomflip 0<x<1", "rflip", "random  flip %  0<x<1", GH_ParamAccess.item, 0.55);
            pManager.AddNumberParameter("extended-X", "ex-X", "extendedLine in X direction", GH_ParamAccess.item, 1.45);
            pManager.AddNumberParameter("Irregularities-Y", "Irr-Y", "Irregularities in Y direction per Line",GH_ParamAccess.item,1.28);
            pManager.AddIntegerParameter("Style", "Style", "Style if 0, or 1 automatic  else custom", GH_ParamAccess.item, 1);
            // Index 6 is the seventh parameter added, the Style input, and the cast exposes its
            // named values 1 to 4.
            var styleParam = (Param_Integer)pManager[6];
            pManager[6].Optional = true;
            // With no data on input 0, SolveInstance falls back to the built-in strokes of the
            // chosen style.
            pManager[0].Optional = true;
            styleParam.AddNamedValue("Style1", 1);
            styleParam.AddNamedValue("Style2", 2);
            styleParam.AddNamedValue("Style3", 3);
            styleParam.AddNamedValue("Style4", 4);
            pManager.AddColourParameter("color", "color", "color", GH_ParamAccess.item, Color.DeepPink);
            pManager.AddIntervalParameter("domainX", "domainX", "domainX to Extension line", GH_ParamAccess.item, new Interval(0.85, 1.2));
            pManager.AddIntervalParameter("domainY", "domainY", "domainY to Irregularities in Y direction per Line", GH_ParamAccess.item, new Interval(0.05, 0.55));
            pManager.AddIntegerParameter(" Width", "w", " Width", GH_ParamAccess.item ,2);

         

        }
        
        /// <summary>
        /// Output 0 is the reference line, 1 the grouped sketch, and 2 the strokes that were used.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("RefCurve","RCurve", "RefCurve", GH_ParamAccess.item);
            pManager.AddGenericParameter("Sketch", "Sketch", "Sketch", GH_ParamAccess.list);
            pManager.AddCurveParameter("sketchline", "Skline", "sketchline", GH_ParamAccess.list);
        }

        /// <summary>
        /// The preview lists accumulate across SolveInstance calls, because preview appends to them.
        /// They are cleared once per solution here so old strokes are not drawn again.
        /// </summary>
        protected override void BeforeSolveInstance()
        {
            _clip = BoundingBox.Empty;
            _curves.Clear();
            _colors.Clear();
            _widths.Clear();
        }

        /// <summary>
        /// The literals below are only starting values, and GetData overwrites each one whenever
        /// its input holds data, which the registered defaults supply.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess da)
        {
            List<GeometryBase>strokes= new List<GeometryBase>();
            List<Curve> sketchlines = new List<Curve>();
            List<Curve>targets = new List<Curve>();
            double linetypeScale =3.5733;
            double randomFlip = 0.50;
            double extendX = 1.3;
            double irregularityY = 1.36;
            int style = 1;
            Color col = default(Color);
            Interval domainX = new Interval(1.0, 2.0) ;
            Interval domainY = new Interval(1.0, 2.0);
            int Width = 2;
            // GetDataList returns false when input 0 holds nothing, which selects the built-in
            // strokes below.
            bool hasSketchline = da.GetDataList(0, sketchlines);
            da.GetDataList(1, targets);
            da.GetData(2, ref linetypeScale);
            da.GetData(3, ref randomFlip);
            da.GetData(4, ref extendX);
            da.GetData(5, ref irregularityY);
            da.GetData(6, ref style);
            da.GetData(7, ref col);
            da.GetData(8, ref domainX);
            da.GetData(9, ref domainY);
            da.GetData(10, ref Width);

            if (!hasSketchline)
            {
                // Any style outside 1 to 4 gives the first built-in set.
                var dat = sketch.style(style) ;
                foreach (Curve c in dat) { strokes.Add(c); }


            }
            else foreach ( var c in sketchlines)  strokes.Add(c) ;

            // Output 2 reports the stroke set in use, whether it was given or built in.
            da.SetDataList(2, strokes);

            
           List< PolylineCurve> polylines = new List<PolylineCurve>();
            List<Curve> segments = new List<Curve>();
            // linetypeScale goes in as both minimum and maximum edge length, so it sets the
            // polyline segment length, and AllData()[0] takes the first polyline of the
            // component's first output.
            foreach (var item in targets)
            {   polylines.Add(((dynamic)CurveToPolyline(item, linetypeScale, linetypeScale)).AllData()[0]);
            }

            foreach (var item in polylines)
            { 
                
                // Explode returns all its outputs, and index 0 is the tree of segments, flattened
                // here into one list that collects the segments of every target.
                var ret = ((dynamic)Explode(item, true))[0];
                var tree = (Grasshopper.DataTree<Object>)ret;
                var list = tree.AllData();
                foreach (var i in list)
                    segments.Add(i as Curve);

            }

            List<Curve> flipped;
            // The cast truncates, so a share worth less than one segment flips nothing.
            int flipCount = (int)(randomFlip * segments.Count());
            // Picks flipCount distinct segment indices from 0 to segments.Count - 1. With 10
            // segments and rflip 0.55, flipCount is (int)5.5 = 5.
            var index = random.randomInt(flipCount, (int)randomFlip * 100, new Interval(0, segments.Count));
            // The segments at the picked indices come back in flipped and are reversed on the next
            // line, so the picked share runs the other way. The remaining segments are returned
            // and keep their direction.
            var kept = dispatch(segments, index, out flipped);
            // Reversing swaps a picked segment's start and end, which turns the strokes morphed
            // onto it around.
            foreach( var t in flipped) t.Reverse() ;

             // The reversed picked segments come first and the unreversed ones follow. The indices
             // of ordered, factorsX, factorsY and the sketchTree paths all follow this order.
             var ordered = flipped; 
            ordered.AddRange(kept); 

            // refCurve runs across the stroke set and serves as the source axis of every flow
            // morph below.
            var refCurve = reference.refline(strokes);
            Plane plane;
            refCurve.FrameAt(0, out plane);
            Grasshopper.DataTree<GeometryBase> sketchTree = new Grasshopper.DataTree<GeometryBase>();
            var lengths = new List<double>();
            // lengths stays index-aligned with ordered, and so do the remapped factors built from
            // it.
            foreach (var i in ordered) lengths.Add(i.GetLength());
            // Segment lengths are scaled linearly into the domain, with the shortest mapped to T0
            // and the longest to T1. With the default domains, longer segments are therefore
            // stretched and roughened more.
            var factorsX = reference.remap(lengths, domainX) ;
            List<double> factorsY = reference.remap(lengths, domainY) ;

            // j doubles as the tree path, so the strokes placed on segment j land in branch {j}.
            for (int j = 0; j < ordered.Count; j++)
            {

                // Maps geometry laid along the reference line refCurve onto this segment, so each
                // stroke follows the segment's span.
                FlowSpaceMorph flowSpaceMorph = new FlowSpaceMorph(refCurve, ordered[j], false, false, false);

                // With the domain set to 0 to 1, parameter 0.5 is the middle of the range whatever
                // the segment's original domain, and the frame there is the centre of scaling.
                ordered[j].Domain = new Interval(0, 1);
                ordered[j].FrameAt(0.5, out plane);
                // X stretch is extendX times the remapped length factor, and Y/Z roughness is
                // irregularityY times its own factor. For example, extendX 1.45 with factorsX 1.2
                // gives a stretch of 1.74.
                Transform transform = Transform.Scale(plane,(extendX* factorsX[j]),irregularityY* factorsY[j], irregularityY*factorsY[j]) ;

                foreach (GeometryBase item in strokes)
                {
                    // Each stroke is duplicated so the originals stay unchanged for the next
                    // segment, and it is morphed before it is scaled, so the scaling acts about
                    // the segment's mid frame on geometry already in place.
                    var copy = item.Duplicate();
                    flowSpaceMorph.Morph(copy);
                    copy.Transform(transform);
                    sketchTree.Add(copy, new GH_Path(j));
                }



            }
            da.SetData(0, refCurve);
            // group wraps the copies from every branch into one item for output 1.
            da.SetData(1, group(sketchTree.AllData()));

            
             

            // Mode 0 has no dash pattern, so each copy is previewed whole in the chosen colour and
            // width.
            foreach (GeometryBase item in sketchTree.AllData())
            {
                preview(item as Curve,0,col,Width); 
                 
            }
        }
        /// <summary>
        /// Removes from list itself the entries at the given indices and returns that same list.
        /// Duplicate indices are dropped and indices at or past the end ignored. The ascending sort
        /// lets Items[i]-i allow for earlier removals: for indices 3 and 1 on five items, 1 goes
        /// first and 3 becomes 3-1=2, still the original fourth item.
        /// </summary>
        public static List<object>dispatch(List<object> list,List<int>index)
        {
            List<int> indices = index.Distinct().ToList();
            indices.Sort();
            List<int>Items = new List<int>();
            for (int i = 0; i < indices.Count; i++)
            {
                if (indices[i] < list.Count )
                { Items.Add(indices[i]); }
            }
          
            for (int i = 0; i < Items.Count; i++) list.RemoveAt(Items[i]-i);


            return list;
        }
        /// <summary>
        /// Same removal as the object overload, and it also hands back the removed curves in
        /// ascending index order through picked. The caller's list is changed in place and is the
        /// list returned.
        /// </summary>
        public static List<Curve> dispatch(List<Curve> list, List<int> index, out List<Curve> picked)
        {
            List<Curve> copy = list.ToList();
            picked = new List<Curve>();
            List<int> indices = index.Distinct().ToList();
            indices.Sort();
            List<int> Items = new List<int>();
            for (int i = 0; i < indices.Count; i++)
            {
                if (indices[i] < list.Count )
                { Items.Add(indices[i]); }
            }

            for (int i = 0; i < Items.Count; i++) list.RemoveAt(Items[i] - i);



            // copy is taken before any removal, so the original indices still resolve here.
            foreach (int i in Items) picked.Add(copy[i]);
            return list;
        }

        /// <summary>
        /// Converts each geometry to goo so all of them fit in one GH_GeometryGroup.
        /// </summary>
        object group(List<GeometryBase> geos)
        {
            
            List<IGH_GeometricGoo> goos = new List<IGH_GeometricGoo>();
            foreach (GeometryBase geo in geos)
                goos.Add(GH_Convert.ToGeometricGoo(geo));
            GH_GeometryGroup  group = new GH_GeometryGroup();
            group.Objects.AddRange(goos);
            return group;
        }

       
        /// <summary>
        /// Runs the CurveToPolyline component through node-in-code and returns its first output, a
        /// data tree, or null when the component is not found.
        /// </summary>
        public static object CurveToPolyline(Curve crv, double minEdge, double maxEdge)
        {
            var fun = Components.FindComponent("CurveToPolyline");
            object[] inputs = { crv, 0, 0, minEdge, maxEdge };
            if (fun != null)
            {

                string[] warnings;
                object[] results = fun.Evaluate(inputs, true, out warnings);
                return results[0];
            }
            return null;
        }

        /// <summary>
        /// Returns the whole output array of the Explode component, so callers index it, or null
        /// when the component is not found.
        /// </summary>
        public static object Explode(Curve crv, bool recursive)
        {
            var fun = Components.FindComponent("Explode");
            object[] inputs = { crv, recursive };
            if (fun != null)
            {

                string[] warnings;
                return fun.Evaluate(inputs, true, out warnings);
            }
            return null;
        }



         /// <summary>
         /// Helpers that derive the reference line and the length factors.
         /// </summary>
         public static class reference
        {
            /// <summary>
            /// Gets each item's box aligned to plane. With union set, one box is built from the
            /// united bounds; otherwise there is one box per item. BBX receives the boxes and
            /// CrvBBX one outline per box: a joined face outline for a solid box, or a polyline
            /// through five corners for a box with no volume. With union set, at least one item is
            /// needed, since arr[0] is read.
            /// </summary>
            public static void bbx(List<GeometryBase> geometry, Plane plane, bool union, int index, out object BBX, out List<Curve> CrvBBX)
            {
                var BBox = new Box();
                BoundingBox bounds = BoundingBox.Unset;
                List<Box> arr = new List<Box>();
                BoundingBox unionBounds = BoundingBox.Unset;
                List<Box> boxes = new List<Box>();


                for (int i = 0; i < geometry.Count(); i++)
                {
                    // Each box is the item's box in the given plane. unionBounds collects their union
                    // for the single-box case.
                    bounds = geometry[i].GetBoundingBox(plane, out BBox);
               
                    unionBounds.Union(bounds);
                    arr.Add(BBox);
                }
                if (union)
                {
                    Plane pln = arr[0].Plane;
                    Box box = new Box(unionBounds);

                    // unionBounds is in plane coordinates, so the box built from it sits at world
                    // XY and is mapped onto the first box's plane.
                    box.Transform(Transform.PlaneToPlane(Plane.WorldXY, pln));
                    boxes.Add(box);

                }
                else
                {
                    boxes = arr;

                }
                BBX = boxes;

                List<Curve> outlines = new List<Curve> ();
                List<Point3d> outlinePoints = new List<Point3d>();
                for (int i = 0; i < boxes.Count(); i++)
                    {
                       double volume = boxes[i].Volume;
                        // Planar curves lying in the plane give a box of zero volume, which takes
                        // the corner branch.
                        if (volume != 0)
                        {
                           BrepEdgeList  edges = boxes[i].ToBrep().Faces.ExtractFace(index).Edges;
                            var joined = Curve.JoinCurves(edges);
                            outlines.Add(joined[0]);

                        }
                        else
                        {
                            // The first four corners form the bottom rectangle and the fifth lies
                            // above the first, so in a flat box it lands on the first and the five
                            // points close the rectangle.
                            var pt = boxes[i].GetCorners().ToArray() ;
                            for (int j = 0; j < 5; j++)
                            { outlinePoints.Add(pt[j]); }
                            var outline = new Polyline(outlinePoints).ToNurbsCurve()
                            ;
                            outlines.Add(outline);
                            // A fresh list keeps these points out of the next flat box's outline.
                            outlinePoints=new List<Point3d>();
                        }

                    }

                CrvBBX= outlines;
            }

            /// <summary>
            /// Needs a non-empty list, because Max and Min throw on an empty one, and an open
            /// active document for its tolerance.
            /// </summary>
            public static List<double> remap(List<double> list, Interval Target )
            {
                List < double > self = new List<double>();
               


                                double Dom = list.Max() -list.Min();

                foreach (double item in list)
                {
                    // Linear rescale from [min, max] of the list into [Target.T0, Target.T1].
                    // For example, lengths 2, 4, 6 into (0.85, 1.2) give 0.85, 1.025, 1.2, and
                    // into (1.2, 0.85) give 1.2, 1.025, 0.85. When all lengths are equal within the
                    // model tolerance, each one is the shortest and gives T0.
                    self.Add(((Dom > RhinoDoc.ActiveDoc.ModelAbsoluteTolerance ? (item - list.Min() ) / Dom : 0) * (Target.T1 - Target.T0) + Target.T0));
                }

                return self;
            }
            /// <summary>
            /// Runs the FlipCurve component with guide and returns its first output tree, or null
            /// when it is not found.
            /// </summary>
            public static  object FlipCurve( Curve crv,Curve guide)
            {
                var fun = Components.FindComponent("FlipCurve");
                object[] inputs = { crv, guide };
                if (fun != null)
                {

                    string[] warnings;
                    object[] results = fun.Evaluate(inputs, true, out warnings);
                    return results[0];
                }
                return null;
            }

            /// <summary>
            /// Returns the lines shortest first, so refline takes the last one as the longest edge.
            /// </summary>
            public static List<Line> sortline(Line[] seg)
            {
                List<double> lengths = new List<double>();
                List<Line> sorted = new List<Line>();
                foreach ( var item in seg)
                    lengths.Add(item.Length);
                // A stable sort by length: each segment once, equal lengths in their first order.
                var position = Enumerable.Range(0, seg.Length).OrderBy(i => lengths[i]).ToList();
                foreach (var item in position)
                    sorted.Add(seg[item]);
                return sorted;
                
            }

            /// <summary>
            /// Returns all outputs of SortAlongCurve, of which sort reads output 1, the index list.
            /// </summary>
            public static object SortAlongCurve(List<Point3d> points, Curve curve)
            {
                var fun = Components.FindComponent("SortAlongCurve");
                object[] inputs = { points, curve };
                if (fun != null)
                {

                    string[] warnings;
                    return fun.Evaluate(inputs, true, out warnings);
                }
                return null;
            }


            /// <summary>
            /// Reorders list by the indices from SortAlongCurve, so list and points must be
            /// index-aligned.
            /// </summary>
            public static List<GeometryBase> sort(List<GeometryBase> list, List<Point3d> points, Curve curve)
            {
               List<GeometryBase> sorted = new List<GeometryBase>();

                var order = ((dynamic)SortAlongCurve(points, curve))[1].AllData();
               
                foreach (var item in order) sorted.Add(list[item]);

                return sorted;
            }

            /// <summary>
            /// Sets every curve's domain to 0 to 1 in place so PointAt(0) and PointAt(1) are its
            /// ends, then spans a line from the first curve's start to the last curve's end; the
            /// list must not be empty.
            /// </summary>
            public static Line rline(List<Curve> crv)
            {
                Interval Domain = new Interval(0, 1);
                foreach (var item in crv)
                {
                    item.Domain = Domain;
                }
                return new Line(crv[0].PointAt(0), crv[crv.Count - 1].PointAt(1));
            }

            /// <summary>
            /// The longest edge of the strokes' united outline gives the direction. Strokes are
            /// ordered along that edge by their start points and each is flipped to match its
            /// direction, so the returned line runs from the first stroke's start to the last
            /// stroke's end.
            /// </summary>
            public static Curve refline(List<GeometryBase> strokes)
            {
                object BBX = null;

                List<Curve> CrvBBX = new List<Curve>();


                bbx(strokes, Plane.WorldXY, true, 4, out BBX, out CrvBBX);
                var outline = CrvBBX[0];
                // Converting the outline with the document tolerances lets its edges be read as
                // line segments.
                var pll = outline.ToPolyline(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, RhinoDoc.ActiveDoc.ModelAngleToleranceRadians, 0, 0);
                var polyline = pll.ToPolyline();

                var seg = polyline.GetSegments();


                var sortedSegments = sortline(seg.ToArray());
                var longest = sortedSegments[sortedSegments.Count - 1];
                var edge = longest.ToNurbsCurve();
               List<Curve> flipped= new List<Curve>();

                List<Point3d> starts= new List<Point3d>();

                Interval domain = new Interval(0, 1);

                foreach (GeometryBase item in strokes)
                {
                    Curve cr = item as Curve;
                    // This changes the domain of the caller's stroke curves as well as setting up
                    // PointAt(0).
                    cr.Domain = domain;
                    starts.Add(cr.PointAt(0));
                }


                var ordered = sort(strokes, starts, edge);
                foreach (var item in ordered)
                {
                    // FlipCurve turns each stroke to run the same way as edge, so rline joins
                    // consistent ends.
                    flipped.Add(((dynamic)FlipCurve(item as Curve, edge)).AllData()[0]);

                }

                return rline(flipped).ToNurbsCurve();
            }

        }

        /// <summary>
        /// Seeded helpers: the same seed and domain give the same result on each call.
        /// </summary>
        public static class random
        {
            /// <summary>
            /// Returns n values spread over [domain.Min, domain.Max), so a reversed domain gives
            /// the same range.
            /// </summary>
            public static List<double> randomDouble(int n, int seed, Interval domain)
            {
                var res = new List<double>();
                var rnd = new Random(seed);
                var min = domain.Min;
                var max = domain.Max;
                for (var i = 0; i < n; i++) res.Add(rnd.NextDouble() * (max - min) + min);
                return res;
            }

            /// <summary>
            /// Orders the integers from lower up to but not including upper by random keys and
            /// takes the first n, so the results are distinct; for domain (0, 10) and n 5, that is
            /// five different values from 0 to 9. If n exceeds the range, the whole shuffled range
            /// comes back, and fractional bounds are truncated.
            /// </summary>
            public static List<int> randomInt(int n, int seed, Interval domain)
            {
                var rnd = new Random(seed);
                var upper = (int)domain.Max;
                var lower = (int)domain.Min;
                int range = upper - lower;
                return Enumerable.Range(lower, range).OrderBy(c => rnd.Next()).Take(n).ToList();
            }




            /// <summary>
            /// Union of the list with itself drops duplicates while keeping first-seen order, and
            /// the values are sorted ascending only when sort is true; an empty list throws at Min.
            /// </summary>
            public static List<double> Sort(List<double> list, bool sort)
            {
                List<double> self = list.Union(list).ToList();
                double Min = self.Min();
                double Max = self.Max();

                if (sort)
                    self.Sort();

                return self;
            }
            /// <summary>
            /// Integer version of the same dedupe and optional sort.
            /// </summary>
            public static List<int> Sort(List<int> list, bool sort)
            {
                List<int> self = list.Union(list).ToList();
                int Min = self.Min();
                int Max = self.Max();

                if (sort)
                    self.Sort();

                return self;
            }
        }

        /// <summary>
        /// The built-in sample strokes, used when input 0 "sketchline" has no data.
        /// </summary>
        public static class sketch
        {
            // One array a stroke: its start X, its end X, then the Y of its points, evenly spaced
            // from start to end.
            static readonly double[][][] styles =
            {
                new[] { new[] { 0, 1, 0, 0.02, -0.01, 0.03, 0.01 },
                        new[] { 0.04, 0.97, 0.09, 0.12, 0.1, 0.13 } },
                new[] { new[] { 0, 0.9, 0, -0.03, 0.02, 0 },
                        new[] { 0.1, 1, 0.06, 0.08, 0.05, 0.09, 0.07 },
                        new[] { 0.02, 0.95, 0.14, 0.11, 0.15 } },
                new[] { new[] { 0, 0.5, 0, 0.02, 0.01 },
                        new[] { 0.45, 1, 0.02, 0, 0.03 },
                        new[] { 0.05, 0.6, 0.08, 0.1, 0.07 },
                        new[] { 0.5, 0.98, 0.09, 0.06, 0.1 } },
                new[] { new[] { 0, 1, 0, 0.06, -0.04, 0.05, -0.03, 0.02 },
                        new[] { 0.03, 0.99, 0.12, 0.05, 0.15, 0.08 } },
            };

            /// <summary>
            /// Builds one open polyline at z 0 per stroke, spacing x evenly from s[0] to s[1] over
            /// the Y values. For {0, 1, 0, 0.02, -0.01, 0.03, 0.01}, the five Y values get x 0,
            /// 0.25, 0.5, 0.75 and 1.
            /// </summary>
            public static List<Curve> style(int type)
            {
                // Types 1 to 4 map to sets 0 to 3, and every other value falls back to the first
                // set.
                var strokes = styles[type >= 1 && type <= 4 ? type - 1 : 0];
                List<Curve> res = new List<Curve>();
                foreach (var s in strokes)
                {
                    List<Point3d> pts = new List<Point3d>();
                    for (int i = 2; i < s.Length; i++)
                        pts.Add(new Point3d(s[0] + (s[1] - s[0]) * (i - 2) / (s.Length - 3), s[i], 0));
                    res.Add(new Polyline(pts).ToNurbsCurve());
                }
                return res;
            }
        }
        
        
        

        #region preview

        /// <summary>
        /// Cuts curve by the mode's dash pattern and appends each piece with its colour and width
        /// to the preview lists; the clipping box grows by the whole curve. Mode 0 maps to an empty
        /// pattern, so the curve stays in one piece.
        /// </summary>
        void preview(Curve curve,int mode,Color Colour,int Width)
        {
            
          var patterns = "" ;
            
            if( mode==0) { patterns = ""; }else if (mode == 1){patterns = "0.1 1.0"; }else if (mode == 2) patterns = "1.0"; else { patterns = "1.0 1.0 0.1 1.0"; }
            

            var pattern = ParseDashPattern(patterns);
            var curves = ApplyDashPattern(curve, pattern);



            _clip = BoundingBox.Union(_clip, curve.GetBoundingBox(false));

            foreach (Curve crv in curves)
            {
                _curves.Add(crv);
                _colors.Add(Colour);
                _widths.Add(Width);
            }
        }
       
        /// <summary>
        /// Reads space-separated lengths, and a blank string gives null, which means a solid curve.
        /// A value that does not parse, including the empty part left by two spaces in a row, or a
        /// value that is not positive throws.
        /// </summary>
        double[] ParseDashPattern(string pattern)
        {
            if (string.IsNullOrWhiteSpace(pattern))
                return null;

            var parts = pattern.Split(' ');
            if (parts == null || parts.Length == 0)
                return null;

            var pat = new double[parts.Length];
            for (var i = 0; i < parts.Length; i++)
            {
                double num;
                if (!double.TryParse(parts[i], out num))
                    throw new Exception(parts[i] + " is a not a valid number.");
                if (num <= 0.0)
                    throw new Exception("Dashes or gaps must have a strictly positive length.");
                pat[i] = num;
            }
            return pat;
        }
        /// <summary>
        /// Alternates dash and gap by arc length, cycling through the pattern, so with "1.0" the
        /// single value serves as both. For "0.1 1.0" on a curve 2.5 long, the dashes are 0 to 0.1,
        /// 1.1 to 1.2 and 2.2 to 2.3, and the next start, 3.3, ends the loop.
        /// </summary>
        IEnumerable<Curve> ApplyDashPattern(Curve curve, double[] pattern)
        {
            if (pattern == null || pattern.Length == 0)
                return new[] { curve };

            var crv_length = curve.GetLength();
            var segments = new List<Curve>();

            double start_length = 0.0;
            double end_length = 0.0;
            var pattern_number = 0;
            do
            {
                var pat = pattern[pattern_number++];
                if (pattern_number >= pattern.Length)
                    pattern_number = 0;

                end_length = start_length + pat;
                if (end_length > crv_length)
                    end_length = crv_length;

                double sparam, eparam;
                curve.LengthParameter(start_length, out sparam);
                curve.LengthParameter(end_length, out eparam);
                var trim_crv = curve.Trim(sparam, eparam);
                if (trim_crv != null)
                    segments.Add(trim_crv);

                var gap = pattern[pattern_number++];
                if (pattern_number >= pattern.Length)
                    pattern_number = 0;

                start_length = end_length + gap;
            } while (start_length < crv_length);

            return segments;
        }


        #endregion

        /// <summary>
        /// Viewport bounds of what DrawViewportWires draws, and empty before any curve is
        /// previewed.
        /// </summary>
        public override BoundingBox ClippingBox
        {
            get { return _clip; }
        }

        /// <summary>
        /// Draws each stored piece with its own colour and width from the parallel lists.
        /// </summary>
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            for (var i = 0; i < _curves.Count; i++)
                args.Display.DrawCurve(_curves[i], _colors[i], _widths[i]);
        }

       
        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.sketch; }
        }

        /// <summary>
        /// Grasshopper identifies the component type by this Guid in saved definitions, so it has
        /// to stay the same.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("E6C75A56-09A4-4C7B-AC30-03ADD360C1CD"); }
        }
    }
}
