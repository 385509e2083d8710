/*
 * Runs SketchComponent as the host would, setting inputs by nickname and solving once, then checks
 * what it gives. The checks cover the reference curve in output 0, the group of stroke copies laid
 * on the cut target in output 1, the strokes used in output 2 and the viewport preview. Output 1
 * holds one geometry group whose objects are curves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Rhino.Geometry;
using Xunit;
using static Sketch.Tests.Shapes;

namespace Sketch.Tests
{
    public class SketchComponentTests
    {
        // As the host runs it: the component, data on the inputs named by their nicknames, one solution.
        static SketchComponent Solve(params object[] nicknameValues)
        {
            var component = new SketchComponent();
            for (int i = 0; i < nicknameValues.Length; i += 2)
                component.Params.Input.First(p => p.NickName.Trim() == (string)nicknameValues[i]).Data.Add(nicknameValues[i + 1]);
            component.RunSolution();
            return component;
        }

        static List<Curve> Group(SketchComponent component)
        {
            return ((GH_GeometryGroup)component.Params.Output[1].Data.Single()).Objects.Select(o => (Curve)o.Geometry).ToList();
        }

        static bool About(Curve copy, Line segment)
        {
            // A copy counts as lying on a segment when every one of its points is within one
            // segment length of the segment's middle.
            return Points(copy).All(p => p.DistanceTo((segment.From + segment.To) * 0.5) <= segment.Length);
        }

        [Fact]
        public void OwnStrokesAreDrawnAlongEverySegmentOfTheCutTarget()
        {
            var a = Curve(0, 0, 0.5, 0.05, 1, 0);
            var b = Curve(0, 0.2, 0.5, 0.15, 1, 0.2);
            var component = Solve("sketchline", a, "sketchline", b, "Sk", Curve(0, 0, 10, 0, 10, 4, 3, 7), "ltscle", 4.0);

            Assert.Equal(new object[] { a, b }, component.Params.Output[2].Data);
            // ltscle 4 cuts the spans of 10, 4 and 7.6 into 3, 1 and 2 segments.
            var cut = new Polyline(new[] { P(0, 0), P(10 / 3.0, 0), P(20 / 3.0, 0), P(10, 0), P(10, 4), P(6.5, 5.5), P(3, 7) }).GetSegments();
            var copies = Group(component);
            // Each of the two strokes is copied onto each of the 6 segments.
            Assert.Equal(2 * 6, copies.Count);
            Assert.All(copies, copy => Assert.Single(cut, s => About(copy, s)));
            Assert.All(cut, s => Assert.Equal(2, copies.Count(copy => About(copy, s))));
            var reference = (Curve)component.Params.Output[0].Data.Single();
            // Both strokes span 1 in x and measure about 1.005, so the reference must match that
            // span to two decimals and have a length between 1 and 1.05.
            Assert.Equal(1, Math.Abs(reference.PointAt(1).X - reference.PointAt(0).X), 2);
            Assert.InRange(reference.GetLength(), 1, 1.05);
        }

        [Fact]
        public void WithoutSketchlinesTheChosenStyleIsDrawn()
        {
            foreach (var style in new[] { 1, 2 })
            {
                var component = Solve("Sk", Curve(0, 0, 10, 0, 10, 4), "Style", style);
                var strokes = SketchComponent.sketch.style(style);
                // With no sketchline input, output 2 carries the chosen style's own strokes,
                // compared point by point.
                Assert.Equal(strokes.Select(Points), component.Params.Output[2].Data.Select(s => Points((Curve)s)));
                // The default ltscle cuts the spans of 10 and 4 into 3 and 2 segments.
                Assert.Equal(strokes.Count * 5, Group(component).Count);
            }
            // The two styles differ in stroke count, so the count check above tells them apart.
            Assert.NotEqual(SketchComponent.sketch.style(1).Count, SketchComponent.sketch.style(2).Count);
        }

        [Fact]
        public void RflipReversesItsShareOfTheSegments()
        {
            var stroke = Curve(0, 0, 0.5, 0.05, 1, 0);
            var target = new Polyline(new[] { P(0, 0), P(5, 0), P(5, 3), P(12, 3), P(12, 9) });
            // An ltscle of 100 leaves each of the four spans whole, so an rflip of 0.25 should
            // reverse exactly one of the four copies.
            var component = Solve("sketchline", stroke, "Sk", target.ToNurbsCurve(), "ltscle", 100.0, "rflip", 0.25);
            // The way the stroke runs, taken along the reference curve.
            var way = Math.Sign(Dot(Chord(stroke), Chord((Curve)component.Params.Output[0].Data.Single())));
            var against = target.GetSegments().Count(s =>
            {
                var middle = (s.From + s.To) * 0.5;
                // The copy whose box middle lies nearest the segment's middle is taken as that
                // segment's copy.
                var copy = Group(component).OrderBy(c => Middle(c).DistanceTo(middle)).First();
                return Math.Sign(Dot(Chord(copy), s.To - s.From)) != way;
            });
            Assert.Equal(1, against);
        }

        [Fact]
        public void PreviewDrawsEveryCopyInTheChosenColourAndWidth()
        {
            var component = Solve("Sk", Curve(0, 0, 10, 0, 10, 4), "color", Color.Teal, "w", 5);
            var display = new DisplayPipeline(new Bitmap(100, 100), component.ClippingBox);
            component.DrawViewportWires(new GH_PreviewArgs(display));
            var copies = Group(component);
            // The display records each drawn curve with its colour and width, and the copies must
            // be drawn in group order.
            Assert.Equal(copies, display.Drawn.Select(d => d.Item1));
            Assert.All(display.Drawn, d => Assert.Equal(Tuple.Create(Color.Teal, 5), Tuple.Create(d.Item2, d.Item3)));
            var clip = component.ClippingBox;
            // The union with the clipping box leaves it unchanged only if the box already holds
            // the copy's bounding box.
            Assert.All(copies, c => Assert.Equal(clip, BoundingBox.Union(clip, c.GetBoundingBox(true))));
        }
    }
}
