/*
 * Checks the static rules behind SketchComponent one at a time on small hand-built shapes. The
 * rules cover splitting a list by picked indices, seeded integer picks, bounding outlines,
 * remapping lengths and ordering segments; no component is solved here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using Xunit;
using static Sketch.Tests.Shapes;

namespace Sketch.Tests
{
    public class RuleTests
    {
        [Fact]
        public void DispatchSplitsThePickedPartsFromTheRest()
        {
            var parts = Enumerable.Range(0, 5).Select(i => Curve(i, 0, i + 1, 0)).ToList();
            // Copied before the call, so the expected curves keep their first order whatever
            // dispatch does to parts.
            var all = parts.ToList();
            List<Curve> picked;
            // Index 3, given twice, is picked once, and 9, past the five parts, is dropped; picked
            // keeps list order, so it holds part 1 and then part 3.
            var rest = SketchComponent.dispatch(parts, new List<int> { 3, 1, 3, 9 }, out picked);
            Assert.Equal(new[] { all[1], all[3] }, picked);
            Assert.Equal(new[] { all[0], all[2], all[4] }, rest);
        }

        [Fact]
        public void RandomIntPicksDistinctValuesAgainForTheSameSeed()
        {
            var picks = SketchComponent.random.randomInt(4, 7, new Interval(0, 10));
            Assert.Equal(4, picks.Distinct().Count());
            // The interval's upper end is left out, so picks fall in 0 to 9.
            Assert.All(picks, p => Assert.InRange(p, 0, 9));
            Assert.Equal(picks, SketchComponent.random.randomInt(4, 7, new Interval(0, 10)));
            // Asking for 9 values from 2 to 6 yields just the 4 integers there, so the count is
            // capped.
            Assert.Equal(new[] { 2, 3, 4, 5 }, SketchComponent.random.randomInt(9, 1, new Interval(2, 6)).OrderBy(i => i));
        }

        [Fact]
        public void BbxOutlinesAFlatSetAndTheBottomOfASetWithDepth()
        {
            object boxes;
            List<Curve> outline;
            // Together the two boxes run from 0 to 3 in both x and y, and they are outlined as one
            // closed rectangle starting at the origin.
            SketchComponent.reference.bbx(new List<GeometryBase> { Curve(0, 0, 2, 1), Curve(1, 3, 3, 0) }, Plane.WorldXY, true, 4, out boxes, out outline);
            Assert.Equal(new[] { P(0, 0), P(3, 0), P(3, 3), P(0, 3), P(0, 0) }, Points(outline.Single()));

            var deep = new Polyline(new[] { P(0, 0, 0), P(2, 1, 2) }).ToNurbsCurve();
            SketchComponent.reference.bbx(new List<GeometryBase> { deep }, Plane.WorldXY, true, 4, out boxes, out outline);
            var bottom = Points(outline.Single());
            Assert.Equal(5, bottom.Count);
            Assert.Equal(bottom[0], bottom[4]);
            // The curve rises to z 2, yet the outline is the 2 by 1 rectangle at z 0; its first
            // corner isn't fixed, so the corners are sorted.
            Assert.Equal(new[] { P(0, 0), P(0, 1), P(2, 0), P(2, 1) }, bottom.Take(4).OrderBy(p => p.X).ThenBy(p => p.Y));
        }

        [Fact]
        public void RemapPutsTheShortestOnT0AndTheLongestOnT1()
        {
            var lengths = new List<double> { 2, 6, 4 };
            // The shortest length, 2, maps to T0 and the longest, 6, to T1, so 4, halfway between
            // them, gives 1.025.
            Assert.Equal(new[] { 1.2, 0.85, 1.025 }, SketchComponent.reference.remap(lengths, new Interval(1.2, 0.85)).Select(f => Math.Round(f, 9)));
            Assert.Equal(new[] { 0.85, 1.2, 1.025 }, SketchComponent.reference.remap(lengths, new Interval(0.85, 1.2)).Select(f => Math.Round(f, 9)));
            // A span of 10 cut into thirds that differ only by rounding, like the equal sides of a square.
            Assert.Equal(new[] { 0.85, 0.85 }, SketchComponent.reference.remap(new List<double> { 10 / 3.0, 10 - 20 / 3.0 }, new Interval(0.85, 1.2)));
        }

        [Fact]
        public void SortlineGivesEachSegmentOnceShortestFirst()
        {
            var sides = new Polyline(new[] { P(0, 0), P(3, 0), P(3, 1), P(0, 1), P(0, 0) }).GetSegments();
            // The sides are 3, 1, 3 and 1 long, and equal lengths keep their input order.
            Assert.Equal(new[] { sides[1], sides[3], sides[0], sides[2] }, SketchComponent.reference.sortline(sides));
        }
    }
}
