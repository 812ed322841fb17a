// Stand-in for RFEM 5's COM interface (Dlubal.RFEM5): RFEM is a host program reached by COM, which
// Mono lacks. One open model in memory, with only the members that rFER_ExcelExp calls: each new
// object gets the next number (count + 1), and what a model can't hold is refused by a throw.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Dlubal.RFEM5
{
    public enum LineType { PolylineType, BSplineType }
    public enum SurfaceThicknessType { ConstantThicknessType }
    public enum SurfaceGeometryType { QuadrangleSurfaceType = 1, BSplineSurfaceType }
    public enum SurfaceAxesDirection { SurfaceAxisXParallelToLine }
    public enum SolidAxesDirection { SolidAxesXYParallelToSurface }
    public enum SolidType { MaterialSolidType }
    public enum ItemAt { AtNo }

    public struct Node { public double X, Y, Z; }
    public struct Line { public string NodeList, Comment; public LineType Type; }
    public struct SurfaceThickness { public double Constant; public SurfaceThicknessType Type; }
    public struct Surface { public string BoundaryLineList; public int MaterialNo; public SurfaceThickness Thickness; public SurfaceGeometryType GeometryType; }
    public struct Solid { public string SurfaceList; public SolidType Type; public int MaterialNo; }
    public struct SurfaceAxes { public int No; public SurfaceAxesDirection Direction; public string LineList; }
    public struct SolidAxes { public SolidAxesDirection Direction; public int SurfaceNo; }

    public interface IApplication
    {
        void LockLicense();
        void UnlockLicense();
    }

    public interface IModel
    {
        IApplication GetApplication();
        IModelData GetModelData();
    }

    public interface ISurface { void SetInputAxes(ref SurfaceAxes axes); }
    public interface ISolid { void SetAxes(ref SolidAxes axes); }

    public interface IModelData
    {
        void PrepareModification();
        void FinishModification();
        int GetNodeCount();
        int GetLineCount();
        int GetSurfaceCount();
        int GetSolidCount();
        void SetNode(ref Node node);
        void SetNodes(ref Node[] nodes);
        void SetLine(ref Line line);
        void SetSurface(ref Surface surface);
        ISurface GetSurface(int no, ItemAt itemAt);
        void SetSolid(ref Solid solid);
        ISolid GetSolid(int no, ItemAt itemAt);
    }

    /// <summary>
    /// The open model and its data; object number n stands at index n - 1 of its list.
    /// </summary>
    public class Model : IModel, IApplication, IModelData
    {
        public readonly List<Node> Nodes = new List<Node>();
        public readonly List<Line> Lines = new List<Line>();
        public readonly List<SurfaceItem> Surfaces = new List<SurfaceItem>();
        public readonly List<SolidItem> Solids = new List<SolidItem>();
        bool modifying;

        public IApplication GetApplication() { return this; }
        public IModelData GetModelData() { return this; }

        // Nothing to lock in a stand-in.
        public void LockLicense() { }
        public void UnlockLicense() { }

        public void PrepareModification() { modifying = true; }
        public void FinishModification() { modifying = false; }

        public int GetNodeCount() { return Nodes.Count; }
        public int GetLineCount() { return Lines.Count; }
        public int GetSurfaceCount() { return Surfaces.Count; }
        public int GetSolidCount() { return Solids.Count; }

        public void SetNode(ref Node node)
        {
            Modifying();
            Nodes.Add(node);
        }

        public void SetNodes(ref Node[] nodes)
        {
            Modifying();
            Nodes.AddRange(nodes);
        }

        public void SetLine(ref Line line)
        {
            Modifying();
            if (Numbers(line.NodeList, Nodes.Count, "node").Length < 2) throw new COMException("A line needs two nodes: " + line.NodeList);
            Lines.Add(line);
        }

        public void SetSurface(ref Surface surface)
        {
            Modifying();
            int[] lines = Numbers(surface.BoundaryLineList, Lines.Count, "line");
            if (surface.GeometryType == SurfaceGeometryType.QuadrangleSurfaceType && !IsLoop(lines))
                throw new COMException("Not four lines closing one loop: " + surface.BoundaryLineList);
            Surfaces.Add(new SurfaceItem(this, surface));
        }

        public ISurface GetSurface(int no, ItemAt itemAt) { return Item(Surfaces, no, "surface"); }

        public void SetSolid(ref Solid solid)
        {
            Modifying();
            Numbers(solid.SurfaceList, Surfaces.Count, "surface");
            Solids.Add(new SolidItem(this, solid));
        }

        public ISolid GetSolid(int no, ItemAt itemAt) { return Item(Solids, no, "solid"); }

        internal void Modifying()
        {
            if (!modifying) throw new COMException("The model is not prepared for modification.");
        }

        /// <summary>
        /// The numbers of a comma-separated list, each of which must name one of count objects.
        /// </summary>
        static int[] Numbers(string list, int count, string kind)
        {
            int[] numbers = (list ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => int.Parse(s.Trim())).ToArray();
            foreach (int n in numbers)
                if (n < 1 || n > count) throw new COMException("No " + kind + " " + n + ".");
            return numbers;
        }

        static T Item<T>(List<T> items, int no, string kind)
        {
            if (no < 1 || no > items.Count) throw new COMException("No " + kind + " " + no + ".");
            return items[no - 1];
        }

        /// <summary>
        /// Whether four lines close one loop, a line running from the first to the last node of its list.
        /// </summary>
        bool IsLoop(int[] lines)
        {
            if (lines.Length != 4) return false;
            List<int[]> ends = lines.Select(l => Numbers(Lines[l - 1].NodeList, Nodes.Count, "node")).Select(n => new[] { n.First(), n.Last() }).ToList();
            int start = ends[0][0], at = ends[0][1];
            ends.RemoveAt(0);
            while (ends.Count > 0)
            {
                int i = ends.FindIndex(e => e.Contains(at));
                if (i < 0) return false;
                at = ends[i][0] == at ? ends[i][1] : ends[i][0];
                ends.RemoveAt(i);
            }
            return at == start;
        }
    }

    /// <summary>
    /// An object the model holds, with the axes set on it, if any.
    /// </summary>
    public class Item<TData, TAxes> where TAxes : struct
    {
        readonly Model model;
        public readonly TData Data;
        public TAxes? Axes;

        public Item(Model model, TData data)
        {
            this.model = model;
            Data = data;
        }

        protected void Set(TAxes axes)
        {
            model.Modifying();
            Axes = axes;
        }
    }

    public class SurfaceItem : Item<Surface, SurfaceAxes>, ISurface
    {
        public SurfaceItem(Model model, Surface surface) : base(model, surface) { }
        public void SetInputAxes(ref SurfaceAxes axes) { Set(axes); }
    }

    public class SolidItem : Item<Solid, SolidAxes>, ISolid
    {
        public SolidItem(Model model, Solid solid) : base(model, solid) { }
        public void SetAxes(ref SolidAxes axes) { Set(axes); }
    }
}

namespace rFER_ExcelExp
{
    /// <summary>
    /// Hands out the running model as COM's GetActiveObject would (Mono's throws NotImplementedException).
    /// Code in namespace rFER_ExcelExp finds this class before System.Runtime.InteropServices.Marshal.
    /// </summary>
    public static class Marshal
    {
        public static Dlubal.RFEM5.Model ActiveModel = new Dlubal.RFEM5.Model();

        public static object GetActiveObject(string progID)
        {
            if (progID != "RFEM5.Model") throw new COMException("Invalid class string", unchecked((int)0x800401F3));
            return ActiveModel;
        }
    }
}
