/*
 * Grasshopper component that builds a 3D model in a running RFEM 5 instance from point inputs when
 * its boolean input is true. It first reads the current node, line, surface and solid counts.
 * Through RFEM_Connect it then creates one node per list point and ten groups of lines whose node
 * lists come from KnotenNrZuordnen. Next come five groups of quadrangle surfaces whose boundary
 * lines are found by arithmetic on the group sizes, and finally one solid per side A top quad.
 * Every number passed assumes RFEM numbers new items consecutively after the counts read at the
 * start, and that the groups are created in exactly this order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Dlubal.RFEM5;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;


namespace rFER_ExcelExp
{
    public class rFEM_3D_Export  : GH_Component
    {
        /// <summary>
        /// Uses the same text for name, nickname, description, category and subcategory.
        /// </summary>
        public rFEM_3D_Export()
            : base("rFEM 3D Export", "rFEM 3D Export", "rFEM 3D Export", "rFEM 3D Export", "rFEM 3D Export")
        { }

        /// <summary>
        /// Parameters are read back by name in SolveInstance, so a rename here must be matched
        /// there. Each tree branch holds one line's points in order. Only a Typ value of exactly
        /// "NURBS" gives B-spline lines; any other value gives polylines.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("KnotenListe", "Knoten Liste", "Knoten Liste", GH_ParamAccess.list);
            pManager.AddPointParameter("Seite A: Knoten oben", "Seite A: Knoten oben", "Seite A: Knoten oben", GH_ParamAccess.tree);
            pManager.AddTextParameter("Typ oben","Typ oben","z.B. NURBS, Bogen",GH_ParamAccess.item);
            pManager.AddPointParameter("Seite A: Knoten Mitte", "Seite A: Knoten Mitte", "Seite A: Knoten Mitte", GH_ParamAccess.tree);
            pManager.AddTextParameter("Typ Mitte", "Typ Mitte", "z.B. NURBS, Bogen", GH_ParamAccess.item);
            pManager.AddPointParameter("Seite A: Knoten quer", "Seite A: Knoten quer", "Seite A: Knoten quer", GH_ParamAccess.tree);
            pManager.AddTextParameter("Typ quer", "Typ quer", "z.B. NURBS, Bogen", GH_ParamAccess.item);
            pManager.AddPointParameter("Seite A: Knoten unten", "Seite A: Knoten unten", "Seite A: Knoten unten", GH_ParamAccess.tree);
            pManager.AddTextParameter("Typ unten", "Typ unten", "z.B. NURBS, Bogen", GH_ParamAccess.item);
            // Typ Verbindung is used for both Verbindung oben and Verbindung unten, and the side B
            // groups reuse the side A Typ inputs.
            pManager.AddPointParameter("Verbindung oben", "Verbindung oben", "Verbindung oben", GH_ParamAccess.tree);
            pManager.AddTextParameter("Typ Verbindung", "Typ Verbindung", "z.B. NURBS, Bogen", GH_ParamAccess.item);
            pManager.AddPointParameter("Verbindung unten", "Verbindung unten", "Verbindung unten", GH_ParamAccess.tree);
            pManager.AddPointParameter("Seite B: Knoten oben", "Seite B: Knoten oben", "Seite B: Knoten oben", GH_ParamAccess.tree);
            pManager.AddPointParameter("Seite B: Knoten Mitte", "Seite B: Knoten Mitte", "Seite B: Knoten Mitte", GH_ParamAccess.tree);
            pManager.AddPointParameter("Seite B: Knoten quer", "Seite B: Knoten quer", "Seite B: Knoten quer", GH_ParamAccess.tree);
            pManager.AddPointParameter("Seite B: Knoten unten", "Seite B: Knoten unten", "Seite B: Knoten unten", GH_ParamAccess.tree);
            // anz is the number of consecutive quads that share cross lines before one cross line
            // is skipped. It is used as a divisor below, so 0 makes SolveInstance throw.
            pManager.AddIntegerParameter("Anzahl pro Element", "Int", "Count", GH_ParamAccess.item);
            // Defaults to false, so nothing is sent to RFEM until the toggle is set.
            pManager.AddBooleanParameter("Connect to RFEM", "RFEM", "RFEM", GH_ParamAccess.item,false);
        }
            
        /// <summary>
        /// No outputs: the component's only effect is what it writes into RFEM.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            bool connectToRFEM = false;

            List<GH_Point> kList = new List<GH_Point>();
            GH_Structure<GH_Point> linienPunkte_oben_a = new GH_Structure<GH_Point>();
            GH_Structure<GH_Point> linienPunkte_quer_a = new GH_Structure<GH_Point>();
            GH_Structure<GH_Point> linienPunkte_mitte_a = new GH_Structure<GH_Point>();
            GH_Structure<GH_Point> linienPunkte_unten_a = new GH_Structure<GH_Point>();
            GH_Structure<GH_Point> linienPunkte_verbindung_o = new GH_Structure<GH_Point>();
            GH_Structure<GH_Point> linienPunkte_verbindung_u = new GH_Structure<GH_Point>();

            GH_Structure<GH_Point> linienPunkte_oben_b = new GH_Structure<GH_Point>();
            GH_Structure<GH_Point> linienPunkte_mitte_b = new GH_Structure<GH_Point>();
            GH_Structure<GH_Point> linienPunkte_quer_b = new GH_Structure<GH_Point>();
            GH_Structure<GH_Point> linienPunkte_unten_b = new GH_Structure<GH_Point>();

            string lTOben = "";
            string lTMitte = "";
            string lTQuer = "";
            string lT_unten = "";
            string lTVerbindung = "";

            int anz = 100;


            DA.GetDataList<GH_Point>("KnotenListe", kList);
            DA.GetDataTree<GH_Point>("Seite A: Knoten oben", out linienPunkte_oben_a);
            DA.GetDataTree<GH_Point>("Seite A: Knoten Mitte", out linienPunkte_mitte_a);
            DA.GetDataTree<GH_Point>("Seite A: Knoten quer", out linienPunkte_quer_a);
            DA.GetDataTree<GH_Point>("Seite A: Knoten unten", out linienPunkte_unten_a);
            DA.GetDataTree<GH_Point>("Verbindung oben", out linienPunkte_verbindung_o);
            DA.GetDataTree<GH_Point>("Verbindung unten", out linienPunkte_verbindung_u);
            DA.GetDataTree<GH_Point>("Seite B: Knoten oben", out linienPunkte_oben_b);
            DA.GetDataTree<GH_Point>("Seite B: Knoten Mitte", out linienPunkte_mitte_b);
            DA.GetDataTree<GH_Point>("Seite B: Knoten quer", out linienPunkte_quer_b);
            DA.GetDataTree<GH_Point>("Seite B: Knoten unten", out linienPunkte_unten_b);
            DA.GetData<string>("Typ oben", ref lTOben);
            DA.GetData<string>("Typ Mitte", ref lTMitte);
            DA.GetData<string>("Typ quer", ref lTQuer);
            DA.GetData<string>("Typ unten", ref lT_unten);
            DA.GetData<string>("Typ Verbindung", ref lTVerbindung);
            DA.GetData<int>("Anzahl pro Element", ref anz);
            DA.GetData<bool>("Connect to RFEM", ref connectToRFEM);



            // The counts are read under one license lock and serve as offsets. New nodes are
            // expected to start at i_node + 1, lines at i_line + 1, surfaces at i_surface + 1 and
            // solids at i_solid + 1.
            if (connectToRFEM)
            {
                // Get active model.
                IModel model_ = Marshal.GetActiveObject("RFEM5.Model") as IModel;

                // Lock application license.
                // If it is locked then all other models that are opened and in the taskbar have to be closed.
                model_.GetApplication().LockLicense();

                // Get model data.
                IModelData modelData_ = model_.GetModelData();

                // Get point count
                int i_node = modelData_.GetNodeCount();

                // Get line count
                int i_line = modelData_.GetLineCount();

                // Get surface count
                int i_surface = modelData_.GetSurfaceCount();

                // Get solid count
                int i_solid = modelData_.GetSolidCount();


                // Unlock Application license.
                model_.GetApplication().UnlockLicense();

                // The lock is released before this point because each RFEM_Connect method gets the
                // active model and locks and unlocks on its own, making every node, line, quad and
                // solid a separate modification block.
                RFEM_Connect cnRFEM = new RFEM_Connect();

                // Nodes are created one per call in kList order, so the point at index i is
                // expected to become node i_node + i + 1, which is the numbering KnotenNrZuordnen
                // uses.
                foreach (GH_Point p in kList)
                    cnRFEM.CreateNode(p);

                // All ten matchers share kList and the offset i_node.
                KnotenNrZuordnen linienOben_punktNr_a = new KnotenNrZuordnen(kList, linienPunkte_oben_a, i_node);
                KnotenNrZuordnen linienMitte_punktNr_a = new KnotenNrZuordnen(kList, linienPunkte_mitte_a, i_node);
                KnotenNrZuordnen linienQuer_punktNr_a = new KnotenNrZuordnen(kList, linienPunkte_quer_a, i_node);
                KnotenNrZuordnen linienUnten_punktNr_a = new KnotenNrZuordnen(kList, linienPunkte_unten_a, i_node);
                KnotenNrZuordnen linienVerbindung_o = new KnotenNrZuordnen(kList, linienPunkte_verbindung_o, i_node);
                KnotenNrZuordnen linienVerbindung_u = new KnotenNrZuordnen(kList, linienPunkte_verbindung_u, i_node);

                KnotenNrZuordnen linienOben_punktNr_b = new KnotenNrZuordnen(kList, linienPunkte_oben_b, i_node);
                KnotenNrZuordnen linienMitte_punktNr_b = new KnotenNrZuordnen(kList, linienPunkte_mitte_b, i_node);
                KnotenNrZuordnen linienQuer_punktNr_b = new KnotenNrZuordnen(kList, linienPunkte_quer_b, i_node);
                KnotenNrZuordnen linienUnten_punktNr_b = new KnotenNrZuordnen(kList, linienPunkte_unten_b, i_node);
                
                // The line groups must be created in this order: Oben A, Mitte A, Quer A, Unten A,
                // Verbindung O, Verbindung U, Oben B, Mitte B, Quer B, Unten B. Every branch
                // yields one string and one CreateLine call, even an empty string, so each group's
                // line count equals its branch count, and all the index arithmetic below depends
                // on that.
                foreach (string l in linienOben_punktNr_a.FindeKnotenNr())
                    cnRFEM.CreateLine(l, lTOben, "L Oben A");
                
                foreach (string l in linienMitte_punktNr_a.FindeKnotenNr())
                    cnRFEM.CreateLine(l, lTMitte, "L Mitte A");
                
                foreach (string l in linienQuer_punktNr_a.FindeKnotenNr())
                    cnRFEM.CreateLine(l, lTQuer, "L Quer A");
                
                foreach (string l in linienUnten_punktNr_a.FindeKnotenNr())
                    cnRFEM.CreateLine(l, lT_unten, "L Unten A");
                
                foreach (string l in linienVerbindung_o.FindeKnotenNr())
                    cnRFEM.CreateLine(l, lTVerbindung, "Verbindung O");

                foreach (string l in linienVerbindung_u.FindeKnotenNr())
                    cnRFEM.CreateLine(l, lTVerbindung, "Verbindung U");
                
                foreach (string l in linienOben_punktNr_b.FindeKnotenNr())
                    cnRFEM.CreateLine(l, lTOben, "L Oben B");
                
                foreach (string l in linienMitte_punktNr_b.FindeKnotenNr())
                    cnRFEM.CreateLine(l, lTMitte, "L Mitte B");
                
                foreach (string l in linienQuer_punktNr_b.FindeKnotenNr())
                    cnRFEM.CreateLine(l, lTQuer, "L Quer B");
                
                foreach (string l in linienUnten_punktNr_b.FindeKnotenNr())
                    cnRFEM.CreateLine(l, lT_unten, "L Unten B");

                // up xz
                List <string>  quadlist = new List<string>();
                // surfOffset is the 0-based index k of the quad within its group and is reset
                // before each group.
                int surfOffset=0;
                foreach (string l in linienOben_punktNr_a.FindeKnotenNr())
                {
                    int a = linienOben_punktNr_a.FindeKnotenNr().Count + linienMitte_punktNr_a.FindeKnotenNr().Count+1+i_line + (surfOffset / anz);
                    int c = a + 1; 
                    
                    int d = linienOben_punktNr_a.FindeKnotenNr().Count + linienMitte_punktNr_a.FindeKnotenNr().Count + 1 + i_line + linienQuer_punktNr_a.FindeKnotenNr().Count;
                    // The boundary is Oben A line k, two adjacent Quer A lines and Unten A line k.
                    // With i_line 0, two lines each in Oben A and Mitte A and three in Quer A, k 1
                    // gives a 5, c 6, d 8 and the list "2, 6, 7, 9".
                    string tempQ = Convert.ToString(surfOffset + 1+ i_line) + ", " + Convert.ToString(surfOffset + a) + ", " + Convert.ToString(surfOffset + c) + ", " + Convert.ToString(surfOffset + d);
                    quadlist.Add(tempQ);
                    surfOffset++;
                }

                // Surface numbers follow list order, starting at i_surface + 1 for this first
                // group.
                foreach (string q in quadlist)
                {
                    cnRFEM.CreateQuad(q);
                }

                // Up xy

                List<string> quadlist2 = new List<string>();
                surfOffset = 0;                
                foreach (string l in linienOben_punktNr_a.FindeKnotenNr())
                {
                    // a is the last line before Verbindung O plus the k/anz skip, and c is the
                    // last line before Oben B. The quad is Oben A line k, Verbindung O line k +
                    // k/anz, Oben B line k and the next Verbindung O line.
                    int a = i_line + linienOben_punktNr_a.FindeKnotenNr().Count + linienMitte_punktNr_a.FindeKnotenNr().Count + linienQuer_punktNr_a.FindeKnotenNr().Count + linienUnten_punktNr_a.FindeKnotenNr().Count + (surfOffset / anz);
                    int c = i_line+ linienOben_punktNr_a.FindeKnotenNr().Count + linienMitte_punktNr_a.FindeKnotenNr().Count + linienQuer_punktNr_a.FindeKnotenNr().Count + linienUnten_punktNr_a.FindeKnotenNr().Count + linienVerbindung_o.FindeKnotenNr().Count + linienVerbindung_u.FindeKnotenNr().Count;                   

                    string tempQ = Convert.ToString(surfOffset + 1 + i_line) + ", " + Convert.ToString(surfOffset + a+1) + ", " + Convert.ToString(surfOffset + c+1) + ", " + Convert.ToString(surfOffset + a + 2);
                    quadlist2.Add(tempQ);
                    surfOffset++;
                }

                foreach (string q in quadlist2)
                { 
                    cnRFEM.CreateQuad(q);
                }

                // Up yz
                List<string> quadlist3 = new List<string>();
                surfOffset = 0;
                foreach (string l in linienOben_punktNr_a.FindeKnotenNr())
                {
                    // a, c and d are the last lines before Unten A, Verbindung U (plus the skip)
                    // and Unten B. The quad is Unten A line k, Verbindung U line k + k/anz, Unten
                    // B line k and, through e, the next Verbindung U line.
                    int a =i_line + linienOben_punktNr_a.FindeKnotenNr().Count + linienMitte_punktNr_a.FindeKnotenNr().Count + linienQuer_punktNr_a.FindeKnotenNr().Count;

                    int c = i_line+linienOben_punktNr_a.FindeKnotenNr().Count + linienMitte_punktNr_a.FindeKnotenNr().Count + linienQuer_punktNr_a.FindeKnotenNr().Count + linienUnten_punktNr_a.FindeKnotenNr().Count + linienVerbindung_o.FindeKnotenNr().Count + (surfOffset / anz);

                    int d = i_line+linienOben_punktNr_a.FindeKnotenNr().Count + linienMitte_punktNr_a.FindeKnotenNr().Count + linienQuer_punktNr_a.FindeKnotenNr().Count + linienUnten_punktNr_a.FindeKnotenNr().Count + linienVerbindung_o.FindeKnotenNr().Count + linienVerbindung_u.FindeKnotenNr().Count+linienOben_punktNr_b.FindeKnotenNr().Count+ linienMitte_punktNr_b.FindeKnotenNr().Count+ linienQuer_punktNr_b.FindeKnotenNr().Count;
                    int e = c+1;

                    string tempQ = Convert.ToString(surfOffset + 1 + a) + ", " + Convert.ToString(surfOffset + 1 + c) + ", " + Convert.ToString(surfOffset + 1 + d) + ", " + Convert.ToString(surfOffset + 1 + e);
                    quadlist3.Add(tempQ);
                    surfOffset++;
                }

                foreach (string q in quadlist3)
                { 
                    cnRFEM.CreateQuad(q);
                }

                // Up XY B
                List<string> quadlist4 = new List<string>();
                surfOffset = 0;
                // This group loops over the Quer A count and uses no anz skip. Quad k joins Quer A
                // line k, Verbindung O line k, Quer B line k and Verbindung U line k, so those
                // four groups are expected to be the same size.
                foreach (string l in linienQuer_punktNr_a.FindeKnotenNr())
                {
                    int a = i_line + linienOben_punktNr_a.FindeKnotenNr().Count + linienMitte_punktNr_a.FindeKnotenNr().Count;

                    int c = i_line + linienOben_punktNr_a.FindeKnotenNr().Count + linienMitte_punktNr_a.FindeKnotenNr().Count + linienQuer_punktNr_a.FindeKnotenNr().Count + linienUnten_punktNr_a.FindeKnotenNr().Count;
                    int d = i_line + linienOben_punktNr_a.FindeKnotenNr().Count + linienMitte_punktNr_a.FindeKnotenNr().Count + linienQuer_punktNr_a.FindeKnotenNr().Count + linienUnten_punktNr_a.FindeKnotenNr().Count + linienVerbindung_o.FindeKnotenNr().Count + linienVerbindung_u.FindeKnotenNr().Count + linienOben_punktNr_b.FindeKnotenNr().Count + linienMitte_punktNr_b.FindeKnotenNr().Count;
                    int e = i_line + linienOben_punktNr_a.FindeKnotenNr().Count + linienMitte_punktNr_a.FindeKnotenNr().Count + linienQuer_punktNr_a.FindeKnotenNr().Count + linienUnten_punktNr_a.FindeKnotenNr().Count + linienVerbindung_o.FindeKnotenNr().Count;
                    string tempQ = Convert.ToString(surfOffset + 1 + a) + ", " + Convert.ToString(surfOffset + 1 + c) + ", " + Convert.ToString(surfOffset + 1 + d) + ", " + Convert.ToString(surfOffset + 1 + e);
                    
                    quadlist4.Add(tempQ);
                    surfOffset++;
                }

                foreach (string q in quadlist4)
                {
                    cnRFEM.CreateQuad(q);
                }

                List<string> quadlist5 = new List<string>();
                surfOffset = 0;
                // fOffsetAnz is the last line number before Oben B, that is i_line plus the counts
                // of all six side A and connection groups.
                int fOffsetAnz = i_line + linienOben_punktNr_a.FindeKnotenNr().Count + linienMitte_punktNr_a.FindeKnotenNr().Count + linienQuer_punktNr_a.FindeKnotenNr().Count + linienUnten_punktNr_a.FindeKnotenNr().Count + linienVerbindung_o.FindeKnotenNr().Count + linienVerbindung_u.FindeKnotenNr().Count;
                foreach (string l in linienOben_punktNr_b.FindeKnotenNr())
                {
                    // Mirrors quadlist on side B: Oben B line k, Quer B line k + k/anz and the
                    // next one, and Unten B line k, with the same skip after every anz quads.
                    int a = fOffsetAnz+ linienOben_punktNr_b.FindeKnotenNr().Count + linienMitte_punktNr_b.FindeKnotenNr().Count + (surfOffset / anz);
                    int c = a + 1;

                    int d = fOffsetAnz + linienOben_punktNr_b.FindeKnotenNr().Count + linienMitte_punktNr_b.FindeKnotenNr().Count + linienQuer_punktNr_b.FindeKnotenNr().Count;

                    string tempQ = Convert.ToString(surfOffset + 1 + fOffsetAnz) + ", " + Convert.ToString(surfOffset + 1 + a) + ", " + Convert.ToString(surfOffset + 1 + c) + ", " + Convert.ToString(surfOffset + 1 + d);
                    
                    quadlist5.Add(tempQ);
                    surfOffset++;
                }

                foreach (string q in quadlist5)
                {
                    cnRFEM.CreateQuad(q);
                }

                

                // 3D A

                int solidCount = 0;

                List<string> sList = new List<string>();

                // One solid per top A quad. The six surface numbers come from the group positions
                // of quadlist to quadlist4. The quads in quadlist5 are created but are not counted
                // here.
                foreach (string p in quadlist)
                {
                    // sA to sD are the first surface numbers of quadlist through quadlist4, and sF
                    // is the surface right after quadlist4. Solid n takes surface n from quadlist,
                    // quadlist2, quadlist3 and that last group, plus quadlist4 surface n + n/anz
                    // and the one after it, matching the cross-line skip.
                    int sA = 1 + i_surface;
                    int sB = 1 + quadlist.Count + i_surface;
                    int sC =  sB + quadlist2.Count;
                    int sD = sC + quadlist3.Count;
                    int sE = sD + 1;
                    int sF = sD + quadlist4.Count;
                    // With i_surface 0, three quads in each of the first three groups and four in
                    // quadlist4, n 1 gives sA 1, sB 4, sC 7, sD 10, sE 11, sF 14 and the list "2,
                    // 5, 8, 11, 12, 15".
                    string surfaceList = Convert.ToString(sA + solidCount) + ", " + Convert.ToString(sB + solidCount) + ", " + Convert.ToString(sC + solidCount) + ", " + Convert.ToString(sD + solidCount + solidCount / anz) + ", " + Convert.ToString(sE + solidCount + solidCount / anz) + ", " + Convert.ToString(sF + solidCount);
                    sList.Add(surfaceList);
                    
                    ++solidCount;
                }

                solidCount = 0;
                foreach (string s in sList)
                {
                    // Passes i_solid + n + 1, the number the n-th new solid is expected to get.
                    // The alignment surface is quadlist2 surface n, the quad joining Oben A and
                    // Oben B.
                    cnRFEM.CreateSolid(s, solidCount+1+i_solid, solidCount+1+i_surface+quadlist.Count);
                    ++solidCount;
                }

            }
        }
        
        protected override System.Drawing.Bitmap Icon
        {
            // The icon comes from the project resources under the name logo.
            get { return Properties.Resources.logo; }
        }
              
        public override Guid ComponentGuid
        {
            // Grasshopper identifies this component in saved definitions by this fixed GUID, so
            // changing it stops existing files from finding it.
            get { return new Guid("34ae557a-e9c4-4ae2-b71d-cf1d3724f70f"); }
        }
    }
}
