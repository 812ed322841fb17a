// Stand-in for Grasshopper, the host program that loads this plug-in inside Rhino and can't be had
// here: only the members that rFER_ExcelExp calls, plus the little that Grasshopper itself does for
// it (registering a component's inputs when it is made, solving it with named input values).
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel.Data;

namespace Grasshopper.Kernel
{
    public enum GH_ParamAccess { item, list, tree }

    public abstract class GH_AssemblyInfo
    {
        public virtual string Name { get { return null; } }
        public virtual Bitmap Icon { get { return null; } }
        public virtual string Description { get { return null; } }
        public virtual Guid Id { get { return Guid.Empty; } }
        public virtual string AuthorName { get { return null; } }
        public virtual string AuthorContact { get { return null; } }
    }

    /// <summary>
    /// An input as the component registered it; Kind is the parameter type (Point, Text, Integer, Boolean).
    /// </summary>
    public class GH_InputParam
    {
        public string Name;
        public string Kind;
        public GH_ParamAccess Access;
    }

    public abstract class GH_Component
    {
        public readonly string Name;
        public readonly string Category;
        public readonly List<GH_InputParam> Inputs = new List<GH_InputParam>();

        // As in Grasshopper, a component registers its parameters when it is made.
        protected GH_Component(string name, string nickname, string description, string category, string subcategory)
        {
            Name = name;
            Category = category;
            RegisterInputParams(new GH_InputParamManager(Inputs));
            RegisterOutputParams(new GH_OutputParamManager());
        }

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);
        protected virtual Bitmap Icon { get { return null; } }
        public abstract Guid ComponentGuid { get; }

        /// <summary>The icon as the host reads it.</summary>
        public Bitmap Icon_24x24 { get { return Icon; } }

        /// <summary>Solves the component once with the given input data, as the host does.</summary>
        public void Solve(IGH_DataAccess DA)
        {
            SolveInstance(DA);
        }

        public class GH_InputParamManager
        {
            readonly List<GH_InputParam> inputs;

            internal GH_InputParamManager(List<GH_InputParam> inputs)
            {
                this.inputs = inputs;
            }

            void Add(string kind, string name, GH_ParamAccess access)
            {
                inputs.Add(new GH_InputParam { Name = name, Kind = kind, Access = access });
            }

            public void AddPointParameter(string name, string nickname, string description, GH_ParamAccess access) { Add("Point", name, access); }
            public void AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) { Add("Text", name, access); }
            public void AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access) { Add("Integer", name, access); }
            public void AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool @default) { Add("Boolean", name, access); }
        }

        public class GH_OutputParamManager { }
    }

    public interface IGH_DataAccess
    {
        bool GetData<T>(string name, ref T destination);
        bool GetDataList<T>(string name, List<T> list);
        bool GetDataTree<T>(string name, out GH_Structure<T> tree);
    }

    /// <summary>
    /// Input data by input name, as the wires into a component hand it on. An input with no data
    /// gives false and leaves the destination as it is; an absent tree comes back empty.
    /// </summary>
    public class GH_NamedDataAccess : IGH_DataAccess
    {
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public bool GetData<T>(string name, ref T destination)
        {
            object value;
            if (!Values.TryGetValue(name, out value)) return false;
            destination = (T)value;
            return true;
        }

        public bool GetDataList<T>(string name, List<T> list)
        {
            object value;
            if (!Values.TryGetValue(name, out value)) return false;
            list.AddRange((IEnumerable<T>)value);
            return true;
        }

        public bool GetDataTree<T>(string name, out GH_Structure<T> tree)
        {
            object value;
            bool found = Values.TryGetValue(name, out value);
            tree = found ? (GH_Structure<T>)value : new GH_Structure<T>();
            return found;
        }
    }
}

namespace Grasshopper.Kernel.Data
{
    public class GH_Structure<T>
    {
        public readonly List<List<T>> Branches = new List<List<T>>();

        public List<T> get_Branch(int index)
        {
            return Branches[index];
        }
    }
}

namespace Grasshopper.Kernel.Types
{
    public class GH_Point
    {
        public Rhino.Geometry.Point3d Value { get; set; }
    }
}
