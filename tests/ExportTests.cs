using System.Collections.Generic;
using System.Linq;
using Dlubal.RFEM5;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Xunit;

namespace rFER_ExcelExp.Tests
{
    public class ExportTests
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so each test starts with its own
        /// empty model.
        /// </summary>
        readonly Model model = new Model();

        public ExportTests()
        {
            // The component reaches the model only through this static field, so it must be set
            // before any solve.
            Marshal.ActiveModel = model;
        }

        static GH_Point P(double x, double y, double z)
        {
            return new GH_Point { Value = new Point3d(x, y, z) };
        }

        static GH_Structure<GH_Point> Tree(IEnumerable<List<GH_Point>> branches)
        {
            GH_Structure<GH_Point> tree = new GH_Structure<GH_Point>();
            tree.Branches.AddRange(branches);
            return tree;
        }

        /// <summary>
        /// Box girder inputs: side A at y=0, side B at y=1, nodes at z=1, 0.5, 0 for each x. Per
        /// segment of an element a top, middle and bottom line on each side; per x of an element a
        /// cross line on each side and a top and a bottom connection from A to B.
        /// </summary>
        static GH_NamedDataAccess Box(double[][] elements, int anz, bool connect)
        {
            GH_NamedDataAccess da = new GH_NamedDataAccess();
            double[] zs = { 1, 0.5, 0 };
            // The node list is every distinct x in ascending order, then y 0 and 1, then z 1, 0.5
            // and 0. For x 0, 1 and 2 that is 18 nodes, and node 8 (index 7) is x=1, y=0, z=0.5.
            da.Values["KnotenListe"] = (from x in elements.SelectMany(e => e).Distinct().OrderBy(x => x)
                                        from y in new double[] { 0, 1 }
                                        from z in zs
                                        select P(x, y, z)).ToList();
            foreach (int y in new[] { 0, 1 })
            {
                string side = y == 0 ? "Seite A: Knoten " : "Seite B: Knoten ";
                string[] names = { "oben", "Mitte", "unten" };
                for (int i = 0; i < 3; i++)
                    da.Values[side + names[i]] = Tree(elements.SelectMany(e => e.Zip(e.Skip(1), (a, b) => new List<GH_Point> { P(a, y, zs[i]), P(b, y, zs[i]) })));
                // There is one three-point cross branch for each x of an element. Elements that
                // share an x, such as {0,1} and {1,2}, give that x twice.
                da.Values[side + "quer"] = Tree(elements.SelectMany(e => e.Select(x => zs.Select(z => P(x, y, z)).ToList())));
            }
            da.Values["Verbindung oben"] = Tree(elements.SelectMany(e => e.Select(x => new List<GH_Point> { P(x, 0, 1), P(x, 1, 1) })));
            da.Values["Verbindung unten"] = Tree(elements.SelectMany(e => e.Select(x => new List<GH_Point> { P(x, 0, 0), P(x, 1, 0) })));
            da.Values["Typ oben"] = "NURBS";
            da.Values["Anzahl pro Element"] = anz;
            da.Values["Connect to RFEM"] = connect;
            return da;
        }

        static readonly double[][] OneElementOfTwoSegments = { new double[] { 0, 1, 2 } };

        [Fact]
        public void OneElementOfTwoSegmentsGivesNodesLinesQuadsAndSolids()
        {
            new rFEM_3D_Export().Solve(Box(OneElementOfTwoSegments, 2, true));

            Assert.Equal(18, model.Nodes.Count);
            Assert.Equal(new[] { 1, 0, 0.5 }, new[] { model.Nodes[7].X, model.Nodes[7].Y, model.Nodes[7].Z });
            Assert.Equal(24, model.Lines.Count);
            Assert.Equal("1, 7", model.Lines[0].NodeList);
            Assert.Equal(LineType.BSplineType, model.Lines[0].Type);
            Assert.Equal("L Oben A", model.Lines[0].Comment);
            Assert.Equal("1, 2, 3", model.Lines[4].NodeList);
            Assert.Equal(LineType.PolylineType, model.Lines[4].Type);
            Assert.Equal(11, model.Surfaces.Count);
            Assert.Equal("1, 5, 6, 8", model.Surfaces[0].Data.BoundaryLineList);
            Assert.Equal("16, 20, 21, 23", model.Surfaces[9].Data.BoundaryLineList);
            Assert.Equal(2, model.Solids.Count);
            Assert.Equal("1, 3, 5, 7, 8, 10", model.Solids[0].Data.SurfaceList);
            Assert.Equal(3, model.Solids[0].Axes.Value.SurfaceNo);
        }

        [Fact]
        public void TwoElementsOfOneSegmentStepTheNumberingPerElement()
        {
            // With x=1 shared, each element still gets its own cross lines and connections. That
            // gives 12 + 8 + 8 = 28 lines.
            new rFEM_3D_Export().Solve(Box(new[] { new double[] { 0, 1 }, new double[] { 1, 2 } }, 1, true));

            Assert.Equal(28, model.Lines.Count);
            Assert.Equal(12, model.Surfaces.Count);
            Assert.Equal(2, model.Solids.Count);
            Assert.Equal("2, 4, 6, 9, 10, 12", model.Solids[1].Data.SurfaceList);
        }

        [Fact]
        public void ToggleFalseWritesNothing()
        {
            // With Connect to RFEM false, the model stays empty.
            new rFEM_3D_Export().Solve(Box(OneElementOfTwoSegments, 2, false));

            Assert.Empty(model.Nodes);
            Assert.Empty(model.Lines);
        }

        [Fact]
        public void SecondSolveContinuesTheNumberingOfTheModel()
        {
            new rFEM_3D_Export().Solve(Box(OneElementOfTwoSegments, 2, true));
            new rFEM_3D_Export().Solve(Box(OneElementOfTwoSegments, 2, true));

            Assert.Equal(36, model.Nodes.Count);
            Assert.Equal(48, model.Lines.Count);
            Assert.Equal(22, model.Surfaces.Count);
            Assert.Equal("40, 44, 45, 47", model.Surfaces[20].Data.BoundaryLineList);
            Assert.Equal(4, model.Solids.Count);
            Assert.Equal("12, 14, 16, 18, 19, 21", model.Solids[2].Data.SurfaceList);
        }

        [Fact]
        public void NodeNumbersAreFoundByPositionAndOffset()
        {
            List<GH_Point> kList = new List<GH_Point> { P(0, 0, 0), P(1, 0, 0), P(1, 0, 0), P(2, 0, 0) };
            GH_Structure<GH_Point> branches = Tree(new[]
            {
                new List<GH_Point> { P(0, 0, 0.00005), P(2, 0, 0) },
                new List<GH_Point> { P(1, 0, 0) },
                new List<GH_Point> { P(0, 0, 0.0002), P(5, 5, 5) },
            });

            // With offset 10, the expected numbers show a z off by 0.00005 still matching node 1
            // and a z off by 0.0002 not matching. A point listed twice gives both numbers, 12 and
            // 13. A branch with an unmatched point gives an empty string.
            Assert.Equal(new[] { "11, 14", "12, 13", "" }, new KnotenNrZuordnen(kList, branches, 10).FindeKnotenNr());
        }

        [Fact]
        public void OnlyTheExactTypeNurbsGivesABSpline()
        {
            RFEM_Connect cnRFEM = new RFEM_Connect();
            cnRFEM.CreateNode(P(0, 0, 0));
            cnRFEM.CreateNode(P(1, 0, 0));
            // Nodes 1 and 2 exist now, so the model accepts the node list "1, 2". The expected
            // types show that only the exact text NURBS gives a B-spline, and other case, other
            // text and null all give a polyline.
            foreach (string type in new[] { "NURBS", "nurbs", "Bogen", null })
                cnRFEM.CreateLine("1, 2", type, type);

            Assert.Equal(new[] { LineType.BSplineType, LineType.PolylineType, LineType.PolylineType, LineType.PolylineType }, model.Lines.Select(l => l.Type).ToArray());
        }
    }
}
