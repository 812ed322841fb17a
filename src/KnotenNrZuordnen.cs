/*
 * Turns each branch of a point tree into a comma-separated string of node numbers by matching
 * every point against a node list within a 0.0001 distance. Each number is the 1-based list
 * position plus an offset, so it lines up with nodes appended after existing ones. rFEM_3D_Export
 * passes these strings to RFEM_Connect.CreateLine.
 */
using System;
using System.Collections.Generic;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace rFER_ExcelExp
{
    class KnotenNrZuordnen
    {
        public List<GH_Point> KList = new List<GH_Point>();
        public GH_Structure<GH_Point> LinienPunkte = new GH_Structure<GH_Point>();
        int Offset = 0;

        public KnotenNrZuordnen(List<GH_Point> kList,GH_Structure<GH_Point> linienPunkte, int offset)
        {
            KList = kList;
            LinienPunkte = linienPunkte;
            Offset = offset;
        }

        public List<string> FindeKnotenNr()
        {
            List<string> liniePunktNr = new List<string>();

            for (int b = 0; b < LinienPunkte.Branches.Count; b++)
            {
                string temp="";
                foreach (GH_Point p in LinienPunkte.get_Branch(b))
                {
                    int i=0;
                    foreach (GH_Point k in KList)
                    {
                        DistenceGH_Point check = new DistenceGH_Point(p, k);
                        // A point that matches several list entries adds all of their numbers, and
                        // a branch with no matches yields an empty string. With Offset 10, a match
                        // at index 2 gives "13".
                        if (check.dist() < 0.0001)
                        {
                            if (temp == "")
                            {
                                temp = Convert.ToString(i + 1 + Offset);
                            }
                            else
                            {
                                temp = temp + ", " + Convert.ToString(i + 1 + Offset);
                            }
                        }
                        ++i;
                    }
                }
                liniePunktNr.Add(temp);
            }
            
            return liniePunktNr;
        }
    }
}
