using System;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;


namespace rFER_ExcelExp
{
    /// <summary>
    /// Holds two points so the straight-line distance between them can be computed.
    /// </summary>
    class DistenceGH_Point
    {
        public GH_Point p1 = new GH_Point();
        public GH_Point p2 = new GH_Point();

        public DistenceGH_Point(GH_Point P1, GH_Point P2)
        {
            p1 = P1;
            p2 = P2;
        }

        /// <summary>
        /// Euclidean 3D distance. For example, (0,0,0) to (3,4,0) gives 5.
        /// </summary>
        public double dist()
        {
            return Math.Sqrt((p1.Value.X - p2.Value.X)*(p1.Value.X - p2.Value.X)+(p1.Value.Y - p2.Value.Y)*(p1.Value.Y - p2.Value.Y)+ (p1.Value.Z - p2.Value.Z) * (p1.Value.Z - p2.Value.Z));
        }

        
    }
}
