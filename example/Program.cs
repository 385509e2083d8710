// The host's part, and no more: loads Sketch.dll as Grasshopper loads a plug-in, lists its
// components, puts the data of an input file on the inputs, runs one solution and draws the
// preview to a PNG.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Rhino.Geometry;

namespace Example
{
    static class Program
    {
        static int Main(string[] args)
        {
            // Exit codes: 2 for a wrong argument count, 1 for a nickname that matches no input, 0
            // once the PNG is saved; parse and cast errors throw instead.
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: Example.exe INPUT PNG");
                return 2;
            }
            // The plug-in is looked up beside the executable, not in the working directory.
            var plugin = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sketch.dll"));
            // Single throws unless the assembly holds exactly one GH_AssemblyInfo subclass.
            var info = (GH_AssemblyInfo)Activator.CreateInstance(plugin.GetTypes().Single(t => t.IsSubclassOf(typeof(GH_AssemblyInfo))));
            Console.WriteLine("plug-in " + info.Name + " " + info.Id);
            var components = plugin.GetTypes().Where(t => t.IsSubclassOf(typeof(GH_Component)))
                .Select(t => (GH_Component)Activator.CreateInstance(t)).ToList();
            foreach (var c in components)
            {
                Console.WriteLine("component " + c.Name + " in " + c.Category + " > " + c.SubCategory + ", icon " + c.Icon_24x24.Size);
                foreach (var p in c.Params.Input)
                {
                    var named = p as Param_Integer;
                    Console.WriteLine("  input " + p.NickName.Trim() + ": " + p.Name + ", " + p.Access + (p.Optional ? ", optional" : "")
                        + (p.Default != null ? ", default " + Show(p.Default) : "")
                        + (named != null && named.NamedValues.Count > 0 ? ", named " + string.Join(" ", named.NamedValues.Select(v => v.Key + "=" + v.Value)) : ""));
                }
                foreach (var p in c.Params.Output)
                    Console.WriteLine("  output " + p.NickName + ": " + p.Name + ", " + p.Access);
            }

            // Sketch has one component.
            var component = components.Single();
            foreach (var line in File.ReadAllLines(args[0]).Where(l => l.Trim() != ""))
            {
                // Each non-blank line is a nickname, one space, then the value, which may itself
                // hold spaces; a line with no space leaves one part, and parts[1] throws.
                var parts = line.Trim().Split(new[] { ' ' }, 2);
                var input = component.Params.Input.FirstOrDefault(p => p.NickName.Trim() == parts[0]);
                if (input == null)
                {
                    Console.Error.WriteLine("No input has the nickname " + parts[0]);
                    return 1;
                }
                // An item input keeps only the last line given for it, while a list input gathers
                // every line: two lines "P 0,0 5,0" put two curves on a list input P.
                if (input.Access == GH_ParamAccess.item)
                    input.Data.Clear();
                input.Data.Add(Parse(input.Type, parts[1]));
            }
            component.RunSolution();
            foreach (var message in component.RuntimeMessages)
                Console.WriteLine(message);
            // The casts take output 0 as curves and output 1 as geometry groups; items of other
            // types throw InvalidCastException.
            foreach (Curve c in component.Params.Output[0].Data)
                Console.WriteLine("reference curve from " + c.PointAt(c.Domain.T0) + " to " + c.PointAt(c.Domain.T1));
            foreach (GH_GeometryGroup g in component.Params.Output[1].Data)
            {
                // Starting from the empty box, with minimum +infinity and maximum -infinity, each
                // union keeps the extremes; an empty group prints those infinities.
                var box = g.Objects.Aggregate(BoundingBox.Empty, (b, o) => BoundingBox.Union(b, o.Geometry.GetBoundingBox(true)));
                Console.WriteLine("sketch group of " + g.Objects.Count + " objects from " + box.Min + " to " + box.Max);
            }
            Console.WriteLine(component.Params.Output[2].Data.Count + " sketchlines");

            using (var bitmap = new Bitmap(800, 600))
            {
                // This Graphics only paints the white background and is disposed before drawing;
                // the pipeline opens its own on the same bitmap.
                using (var graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(Color.White);
                var display = new DisplayPipeline(bitmap, component.ClippingBox);
                component.DrawViewportWires(new GH_PreviewArgs(display));
                bitmap.Save(args[1], ImageFormat.Png);
                Console.WriteLine("drew " + display.Drawn.Count + " curves to " + args[1]);
            }
            return 0;
        }

        // A curve is its points, x,y or x,y,z, separated by spaces; an interval is min,max.
        static object Parse(Type type, string text)
        {
            // Curve text splits on whitespace, each token on commas: "0,0 10,0 10,5" gives three
            // points at Z 0, a polyline of two spans.
            if (type == typeof(Curve))
                return new Polyline(text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(Numbers)
                    .Select(p => new Point3d(p[0], p[1], p.Length > 2 ? p[2] : 0))).ToNurbsCurve();
            if (type == typeof(double))
                return Numbers(text)[0];
            if (type == typeof(int))
                return int.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(Color))
                return Color.FromName(text);
            // Any other type is read as an interval: "2,8" gives T0 2 and T1 8; numbers past the
            // second are ignored.
            var minMax = Numbers(text);
            return new Interval(minMax[0], minMax[1]);
        }

        static double[] Numbers(string text)
        {
            // Invariant culture keeps the decimal point a dot on every machine; text that is not a
            // number throws FormatException.
            return text.Split(',').Select(n => double.Parse(n, CultureInfo.InvariantCulture)).ToArray();
        }

        static string Show(object value)
        {
            // Defaults print in the form Parse reads, an interval as "min,max" and a colour by its
            // name.
            return value is Interval ? ((Interval)value).T0 + "," + ((Interval)value).T1 : value is Color ? ((Color)value).Name : value.ToString();
        }
    }
}
