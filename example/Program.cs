// The start: does Grasshopper's part for the plug-in. It loads the plug-in and its component,
// solves the component once per input file named on the command line, all on the one running
// stand-in RFEM model, and prints that model after each solve.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Dlubal.RFEM5;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace rFER_ExcelExp.Example
{
    static class Program
    {
        /// <summary>
        /// This prints the plug-in and component details, then solves the component once for each
        /// file path argument. Marshal.ActiveModel is never replaced here, so every file adds to
        /// the same model, and its numbering continues from the counts the previous files left.
        /// </summary>
        static void Main(string[] args)
        {
            rFEM_ExcelExpInfo info = new rFEM_ExcelExpInfo();
            rFEM_3D_Export component = new rFEM_3D_Export();
            Console.WriteLine("Plug-in " + info.Name + " " + info.Id);
            Console.WriteLine("Component " + component.Name + ", category " + component.Category);
            foreach (GH_InputParam input in component.Inputs)
                Console.WriteLine("  input \"" + input.Name + "\": " + input.Kind + ", " + input.Access);
            System.Drawing.Bitmap icon = component.Icon_24x24;
            Console.WriteLine("Icon " + icon.Width + "x" + icon.Height);

            foreach (string file in args)
            {
                // The data access is new for each file, so values from one file never reach the
                // next. An input a file doesn't name stays absent, and the component's GetData for
                // it returns false.
                GH_NamedDataAccess da = new GH_NamedDataAccess();
                foreach (string text in File.ReadAllLines(file))
                {
                    string line = text.Trim();
                    if (line == "" || line.StartsWith("#")) continue;
                    int eq = line.IndexOf('=');
                    // A line without '=' is reported as an unknown name and ignored, even when its
                    // text is a real input name.
                    string name = eq < 0 ? line : line.Substring(0, eq).Trim();
                    GH_InputParam input = component.Inputs.Find(p => p.Name == name);
                    if (eq < 0 || input == null)
                        Console.WriteLine(file + ": no input named \"" + name + "\"");
                    else
                        da.Values[name] = Parse(input, line.Substring(eq + 1).Trim());
                }
                // As Grasshopper does, an exception of the solution is shown and the next one goes on.
                try { component.Solve(da); }
                catch (Exception e) { Console.WriteLine(file + ": solution exception: " + e.Message); }
                Console.WriteLine();
                Console.WriteLine("Model after " + file + ":");
                Print(Marshal.ActiveModel);
            }
        }

        /// <summary>
        /// Access is checked before Kind. List inputs become points, and tree inputs become one
        /// branch per '|'-separated part. For example, "0,0,0;1,0,0|2,0,0" gives two branches of
        /// two points and one point. Item inputs of any other kind are passed on as raw text.
        /// </summary>
        static object Parse(GH_InputParam input, string value)
        {
            if (input.Access == GH_ParamAccess.list) return Points(value);
            if (input.Access == GH_ParamAccess.tree)
            {
                GH_Structure<GH_Point> tree = new GH_Structure<GH_Point>();
                tree.Branches.AddRange(value.Split('|').Select(Points));
                return tree;
            }
            if (input.Kind == "Integer") return int.Parse(value, CultureInfo.InvariantCulture);
            if (input.Kind == "Boolean") return bool.Parse(value);
            return value;
        }

        /// <summary>
        /// Points are separated by ';', and empty entries are dropped, so a trailing ';' is
        /// allowed. Only the first three comma-separated coordinates are used, and fewer than three
        /// throws.
        /// </summary>
        static List<GH_Point> Points(string value)
        {
            return value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split(',').Select(c => double.Parse(c, CultureInfo.InvariantCulture)).ToArray())
                .Select(c => new GH_Point { Value = new Point3d(c[0], c[1], c[2]) }).ToList();
        }

        /// <summary>
        /// Printed numbers are index + 1, matching the model's rule that object n stands at index n
        /// - 1.
        /// </summary>
        static void Print(Model model)
        {
            // Invariant formatting prints coordinates with '.' whatever the current culture.
            for (int i = 0; i < model.Nodes.Count; i++)
                Console.WriteLine(FormattableString.Invariant($"  node {i + 1}: {model.Nodes[i].X}, {model.Nodes[i].Y}, {model.Nodes[i].Z}"));
            for (int i = 0; i < model.Lines.Count; i++)
                Console.WriteLine("  line " + (i + 1) + ": nodes " + model.Lines[i].NodeList + ", " + model.Lines[i].Type + ", \"" + model.Lines[i].Comment + "\"");
            for (int i = 0; i < model.Surfaces.Count; i++)
            {
                SurfaceItem s = model.Surfaces[i];
                // "as given" is printed when no axes were ever set on the surface.
                Console.WriteLine("  surface " + (i + 1) + ": lines " + s.Data.BoundaryLineList + ", " + s.Data.GeometryType + ", axes " +
                    (s.Axes.HasValue ? s.Axes.Value.Direction + " " + s.Axes.Value.LineList : "as given"));
            }
            for (int i = 0; i < model.Solids.Count; i++)
            {
                SolidItem s = model.Solids[i];
                Console.WriteLine("  solid " + (i + 1) + ": surfaces " + s.Data.SurfaceList + ", axes " +
                    (s.Axes.HasValue ? s.Axes.Value.Direction + " " + s.Axes.Value.SurfaceNo : "as given"));
            }
        }
    }
}
