// Stand-in for the host: Grasshopper.dll, which no registry serves. It holds only the members
// that Sketch and its example call, and one solution run for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Rhino.Display;
using Rhino.Geometry;

namespace Grasshopper
{
    public class DataTree<T>
    {
        readonly SortedDictionary<GH_Path, List<T>> _branches = new SortedDictionary<GH_Path, List<T>>();

        public void Add(T data, GH_Path path)
        {
            if (!_branches.ContainsKey(path))
                _branches[path] = new List<T>();
            _branches[path].Add(data);
        }

        public List<T> AllData() { return _branches.Values.SelectMany(b => b).ToList(); }
    }
}

namespace Grasshopper.Kernel.Data
{
    /// <summary>
    /// A path here is one integer, unlike Grasshopper's GH_Path, which holds a sequence of indices
    /// such as {0;1}.
    /// </summary>
    public class GH_Path : IComparable<GH_Path>
    {
        readonly int _index;

        public GH_Path(int index) { _index = index; }

        public int CompareTo(GH_Path other) { return _index.CompareTo(other._index); }
    }
}

namespace Grasshopper.Kernel.Types
{
    public interface IGH_GeometricGoo
    {
        GeometryBase Geometry { get; }
    }

    public static class GH_Convert
    {
        class Goo : IGH_GeometricGoo
        {
            public GeometryBase Geometry { get; set; }
        }

        /// <summary>
        /// A value that is not GeometryBase throws InvalidCastException here, where Grasshopper's
        /// converter returns null.
        /// </summary>
        public static IGH_GeometricGoo ToGeometricGoo(object data) { return new Goo { Geometry = (GeometryBase)data }; }
    }

    public class GH_GeometryGroup
    {
        public List<IGH_GeometricGoo> Objects { get; } = new List<IGH_GeometricGoo>();
    }
}

namespace Grasshopper.Kernel
{
    public abstract class GH_AssemblyInfo
    {
        public abstract string Name { get; }
        public abstract Bitmap Icon { get; }
        public abstract string Description { get; }
        public abstract Guid Id { get; }
        public abstract string AuthorName { get; }
        public abstract string AuthorContact { get; }
    }

    /// <summary>
    /// Grasshopper also has a tree access, absent here.
    /// </summary>
    public enum GH_ParamAccess { item, list }

    public interface IGH_Param
    {
        string Name { get; }
        string NickName { get; }
        string Description { get; }
        GH_ParamAccess Access { get; }
        bool Optional { get; set; }
        /// <summary>The type of the data it holds.</summary>
        Type Type { get; }
        /// <summary>The value used when it has no data, or null.</summary>
        object Default { get; }
        /// <summary>The data the host sets on an input, or the component on an output.</summary>
        List<object> Data { get; }
    }

    public class GH_Param : IGH_Param
    {
        public GH_Param(Type type, string name, string nickname, string description, GH_ParamAccess access, object @default)
        {
            Type = type;
            Name = name;
            NickName = nickname;
            Description = description;
            Access = access;
            Default = @default;
        }

        public string Name { get; }
        public string NickName { get; }
        public string Description { get; }
        public GH_ParamAccess Access { get; }
        public bool Optional { get; set; }
        public Type Type { get; }
        public object Default { get; }
        public List<object> Data { get; } = new List<object>();
    }

    public class GH_OutputParamManager
    {
        protected readonly List<IGH_Param> Params;

        internal GH_OutputParamManager(List<IGH_Param> parameters) { Params = parameters; }

        protected void Add(Type type, string name, string nickname, string description, GH_ParamAccess access, object @default)
        {
            Params.Add(new GH_Param(type, name, nickname, description, access, @default));
        }

        public void AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access)
        {
            Add(typeof(Curve), name, nickname, description, access, null);
        }

        public void AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access)
        {
            Add(typeof(object), name, nickname, description, access, null);
        }
    }

    public class GH_InputParamManager : GH_OutputParamManager
    {
        internal GH_InputParamManager(List<IGH_Param> parameters) : base(parameters) { }

        public IGH_Param this[int index] { get { return Params[index]; } }

        public void AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double @default)
        {
            Add(typeof(double), name, nickname, description, access, @default);
        }

        public void AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, int @default)
        {
            Params.Add(new Param_Integer(name, nickname, description, access, @default));
        }

        public void AddColourParameter(string name, string nickname, string description, GH_ParamAccess access, Color @default)
        {
            Add(typeof(Color), name, nickname, description, access, @default);
        }

        public void AddIntervalParameter(string name, string nickname, string description, GH_ParamAccess access, Interval @default)
        {
            Add(typeof(Interval), name, nickname, description, access, @default);
        }
    }

    public class GH_ComponentParamServer
    {
        public List<IGH_Param> Input { get; } = new List<IGH_Param>();
        public List<IGH_Param> Output { get; } = new List<IGH_Param>();
    }

    public interface IGH_DataAccess
    {
        bool GetDataList<T>(int index, List<T> list);
        bool GetData<T>(int index, ref T destination);
        bool SetDataList(int index, IEnumerable data);
        bool SetData(int index, object data);
    }

    public interface IGH_PreviewArgs
    {
        DisplayPipeline Display { get; }
    }

    public class GH_PreviewArgs : IGH_PreviewArgs
    {
        public GH_PreviewArgs(DisplayPipeline display) { Display = display; }

        public DisplayPipeline Display { get; }
    }

    public abstract class GH_Component
    {
        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name;
            NickName = nickname;
            Description = description;
            Category = category;
            SubCategory = subCategory;
            RegisterInputParams(new GH_InputParamManager(Params.Input));
            RegisterOutputParams(new GH_OutputParamManager(Params.Output));
        }

        public string Name { get; }
        public string NickName { get; }
        public string Description { get; }
        public string Category { get; }
        public string SubCategory { get; }
        public GH_ComponentParamServer Params { get; } = new GH_ComponentParamServer();
        public List<string> RuntimeMessages { get; } = new List<string>();

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected virtual void BeforeSolveInstance() { }
        protected abstract void SolveInstance(IGH_DataAccess DA);
        public virtual BoundingBox ClippingBox { get { return BoundingBox.Empty; } }
        public virtual void DrawViewportWires(IGH_PreviewArgs args) { }
        protected virtual Bitmap Icon { get { return null; } }
        public Bitmap Icon_24x24 { get { return Icon; } }
        public abstract Guid ComponentGuid { get; }

        /// <summary>
        /// One solution, as the host runs it: the outputs are cleared, BeforeSolveInstance runs,
        /// then SolveInstance once, unless an input that is not optional has neither data nor a
        /// default.
        /// </summary>
        public void RunSolution()
        {
            RuntimeMessages.Clear();
            foreach (var p in Params.Output)
                p.Data.Clear();
            BeforeSolveInstance();
            // SolveInstance runs once per solution here, reading the first item of each input;
            // Grasshopper runs it once per matched set of items, so an item input holding several
            // values would solve several times.
            var missing = Params.Input.FirstOrDefault(p => !p.Optional && p.Data.Count == 0 && p.Default == null);
            if (missing != null)
                RuntimeMessages.Add("Warning: Input parameter " + missing.Name + " failed to collect data");
            else
                SolveInstance(new DataAccess(Params));
        }

        class DataAccess : IGH_DataAccess
        {
            readonly GH_ComponentParamServer _params;

            public DataAccess(GH_ComponentParamServer parameters) { _params = parameters; }

            public bool GetDataList<T>(int index, List<T> list)
            {
                list.AddRange(_params.Input[index].Data.Cast<T>());
                return _params.Input[index].Data.Count > 0;
            }

            public bool GetData<T>(int index, ref T destination)
            {
                var p = _params.Input[index];
                var value = p.Data.Count > 0 ? p.Data[0] : p.Default;
                if (value == null)
                    return false;
                // A direct cast: a value of another type throws, where Grasshopper's GetData
                // converts between compatible types such as integer and number, or fails with
                // false.
                destination = (T)value;
                return true;
            }

            public bool SetDataList(int index, IEnumerable data)
            {
                _params.Output[index].Data.AddRange(data.Cast<object>());
                return true;
            }

            public bool SetData(int index, object data)
            {
                _params.Output[index].Data.Add(data);
                return true;
            }
        }
    }
}

namespace Grasshopper.Kernel.Parameters
{
    public class Param_Integer : GH_Param
    {
        public Param_Integer(string name, string nickname, string description, GH_ParamAccess access, int @default)
            : base(typeof(int), name, nickname, description, access, @default) { }

        public List<KeyValuePair<string, int>> NamedValues { get; } = new List<KeyValuePair<string, int>>();

        public void AddNamedValue(string name, int value) { NamedValues.Add(new KeyValuePair<string, int>(name, value)); }
    }
}

namespace Rhino.NodeInCode
{
    /// <summary>
    /// Grasshopper's components run by name, each computing its outputs from its inputs.
    /// </summary>
    public static class Components
    {
        /// <summary>
        /// Only these four names are known; FindComponent gives null for any other, where Rhino
        /// finds every installed Grasshopper component.
        /// </summary>
        static readonly Dictionary<string, Func<object[], IEnumerable[]>> _functions = new Dictionary<string, Func<object[], IEnumerable[]>>
        {
            // {curve, tolerance, angleTolerance, minEdge, maxEdge}: [the polyline]
            { "CurveToPolyline", a => new IEnumerable[] { new[] { ((Curve)a[0]).ToPolyline(D(a[1]), D(a[2]), D(a[3]), D(a[4])) } } },
            // {curve, recursive}: [its segments]
            { "Explode", a => new IEnumerable[] { Segments((Curve)a[0]).Select(s => s.ToNurbsCurve()) } },
            // {curve, guide}: [the curve, reversed where it runs against the guide]
            { "FlipCurve", a => new IEnumerable[] { new[] { Flip((Curve)a[0], (Curve)a[1]) } } },
            // {points, curve}: [the points sorted along the curve, their original indices]
            { "SortAlongCurve", a => SortAlong(((IEnumerable)a[0]).Cast<Point3d>().ToList(), (Curve)a[1]) },
        };

        static double D(object value) { return Convert.ToDouble(value); }

        static Line[] Segments(Curve curve) { return new Polyline(curve.Points).GetSegments(); }

        static Curve Flip(Curve curve, Curve guide)
        {
            var flipped = (Curve)curve.Duplicate();
            var c = flipped.Points;
            var g = guide.Points;
            if (Point3d.Dot(c[c.Count - 1] - c[0], g[g.Count - 1] - g[0]) < 0)
                flipped.Reverse();
            return flipped;
        }

        static IEnumerable[] SortAlong(List<Point3d> points, Curve curve)
        {
            // Each point's place along the curve: the length from the start to its closest point.
            var along = points.Select(p =>
            {
                double start = 0, best = 0, distance = double.MaxValue;
                foreach (var s in Segments(curve))
                {
                    var d = s.To - s.From;
                    var f = Math.Max(0, Math.Min(1, Point3d.Dot(p - s.From, d) / Point3d.Dot(d, d)));
                    var closest = p.DistanceTo(s.From + d * f);
                    if (closest < distance)
                    {
                        distance = closest;
                        best = start + f * s.Length;
                    }
                    start += s.Length;
                }
                return best;
            }).ToList();
            var order = Enumerable.Range(0, points.Count).OrderBy(i => along[i]).ToList();
            return new IEnumerable[] { order.Select(i => points[i]).ToList(), order };
        }

        public static ComponentFunctionInfo FindComponent(string fullName)
        {
            Func<object[], IEnumerable[]> function;
            return _functions.TryGetValue(fullName, out function) ? new ComponentFunctionInfo(function) : null;
        }
    }

    public class ComponentFunctionInfo
    {
        readonly Func<object[], IEnumerable[]> _function;

        internal ComponentFunctionInfo(Func<object[], IEnumerable[]> function) { _function = function; }

        /// <summary>
        /// One tree of items, on path {0}, for each output.
        /// </summary>
        public object[] Evaluate(IEnumerable args, bool keepTree, out string[] warnings)
        {
            // keepTree is ignored and the warnings are always empty.
            warnings = new string[0];
            return _function(args.Cast<object>().ToArray()).Select(output =>
            {
                var tree = new DataTree<object>();
                foreach (var item in output)
                    tree.Add(item, new GH_Path(0));
                return (object)tree;
            }).ToArray();
        }
    }
}
