using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Dlubal.RFEM5;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace rFER_ExcelExp
{
    class RFEM_Connect
    {
        /// <summary>
        /// Writes every point in one modification block through a single SetNodes call, rather than
        /// one lock and one modification block per point as CreateNode does. The nodes keep the
        /// order of kList.
        /// </summary>
        public void CreateNodes(List<GH_Point> kList)
        {
            // Get active model.
            IModel model_ = Marshal.GetActiveObject("RFEM5.Model") as IModel;

            // Lock application license.
            // If it is locked then all other models that are opened and in the taskbar have to be closed.
            model_.GetApplication().LockLicense();

            // Get model data.
            IModelData modelData_ = model_.GetModelData();

            // Create list with new nodes.
            List<Dlubal.RFEM5.Node> node_ = new List<Dlubal.RFEM5.Node>();

            // Only the coordinates are copied. The node number is left as the default of a new
            // Node.
            foreach (GH_Point k in kList)
            {
                Dlubal.RFEM5.Node temp = new Dlubal.RFEM5.Node();
                temp.X = k.Value.X;
                temp.Y = k.Value.Y;
                temp.Z = k.Value.Z;

                node_.Add(temp);
            }

            // List for array.
            Dlubal.RFEM5.Node[] nodeArray_ = node_.ToArray();

            // Prepare model data for modification.
            modelData_.PrepareModification();

            // Set all new nodes at once.
            try
            {
                modelData_.SetNodes(ref nodeArray_);
            }
            finally
            {
                // Finish data modification.
                modelData_.FinishModification();

                // Unlock Application license.
                model_.GetApplication().UnlockLicense();
            }
        }


        /// <summary>
        /// Opens and closes its own license lock and modification block on each call, so creating n
        /// points costs n round trips to the running model.
        /// </summary>
        public void CreateNode(GH_Point p)
        {
            // Get active model.
            IModel model_ = Marshal.GetActiveObject("RFEM5.Model") as IModel;

            // Lock application license.
            // If it is locked then all other models that are opened and in the taskbar have to be closed.
            model_.GetApplication().LockLicense();

            // Get model data.
            IModelData modelData_ = model_.GetModelData();

            // Create new node.
            Dlubal.RFEM5.Node node_ = new Dlubal.RFEM5.Node();
            node_.X = p.Value.X;
            node_.Y = p.Value.Y;
            node_.Z = p.Value.Z;

            // Prepare model data for modification.
            modelData_.PrepareModification();

            // Set new node.
            try
            {               
                // A failure to set the node reaches the caller, after FinishModification and
                // UnlockLicense have run.
                modelData_.SetNode(ref node_);
                
            }           
            finally
            {
                // Finish data modification.
                modelData_.FinishModification();

                // Unlock Application license.
                model_.GetApplication().UnlockLicense();
            }
        }


        /// <summary>
        /// nList is a comma-separated list of node numbers, as built by FindeKnotenNr. Any failure
        /// inside SetLine reaches the caller.
        /// </summary>
        public void CreateLine(string nList, string type, string comment)
        {
            // Get active model.
            IModel model_ = Marshal.GetActiveObject("RFEM5.Model") as IModel;

            // Lock application license.
            // If it is locked then all other models that are opened and in the taskbar have to be closed.
            model_.GetApplication().LockLicense();

            // Get model data.
            IModelData modelData_ = model_.GetModelData();

            // Create new Line.
            Dlubal.RFEM5.Line line_ = new Dlubal.RFEM5.Line();

            line_.NodeList = nList;
            line_.Comment = comment;
            // Every type string other than the exact, case-sensitive "NURBS" gives a polyline, so
            // "Bogen", an empty string or null all give PolylineType.
            line_.Type = LineType.PolylineType;

            if (type == "NURBS") { line_.Type = LineType.BSplineType; }
            

            // Prepare model data for modification.
            modelData_.PrepareModification();

            // Set new line.
            try
            {
                modelData_.SetLine(ref line_);                
            }
            finally
            {
                // Finish data modification.
                modelData_.FinishModification();

                // Unlock Application license.
                model_.GetApplication().UnlockLicense();
            }
        }


        /// <summary>
        /// lineList holds the boundary line numbers and AlignLine the line the surface x axis is
        /// set parallel to. aNr becomes the axes number, and fNr must be the number the new surface
        /// receives, because the axes are looked up by that number afterwards.
        /// </summary>
        public void CreateSurface(string lineList,string AlignLine, int aNr, int fNr)
        {
            // Get active model.
            IModel model_ = Marshal.GetActiveObject("RFEM5.Model") as IModel;

            // Lock application license.
            // If it is locked then all other models that are opened and in the taskbar have to be closed.
            model_.GetApplication().LockLicense();

            // Get model data.
            IModelData modelData_ = model_.GetModelData();

            // Create new surface.
            Dlubal.RFEM5.Surface surface = new Dlubal.RFEM5.Surface();

            surface.BoundaryLineList = lineList;
            // Material 1 and constant thickness 1 are fixed here, so material 1 must already exist
            // in the model.
            surface.MaterialNo = 1;

            // set thickness from Standard Surface = 1 
            surface.Thickness = new SurfaceThickness { Constant = 1, Type = SurfaceThicknessType.ConstantThicknessType };
            

            // Create new surface axes object
            SurfaceAxes axes = new SurfaceAxes();
            
            // The axes object is only built here. It is applied in a second modification block,
            // after the surface exists.
            axes.No = aNr;
            axes.Direction = SurfaceAxesDirection.SurfaceAxisXParallelToLine;
            axes.LineList = AlignLine;

            // Prepare model data for modification.
            modelData_.PrepareModification();

            // Set new surface.
            try
            {
                // If this fails, the exception reaches the caller and the axes are not set.
                modelData_.SetSurface(ref surface);
            }
            finally
            {
                // Finish data modification.
                modelData_.FinishModification();

                // Unlock Application license.
                model_.GetApplication().UnlockLicense();
            }

            // Lock application license again for the second modification block.
            model_.GetApplication().LockLicense();

            // Prepare model data for modification.
            modelData_.PrepareModification();

            // Set surface axes.
            try
            {
                ISurface iSurface = modelData_.GetSurface(fNr, ItemAt.AtNo);
                iSurface.SetInputAxes(ref axes);

            }
            finally
            {
                // Finish data modification.
                modelData_.FinishModification();

                // Unlock Application license.
                model_.GetApplication().UnlockLicense();
            }
        }

        /// <summary>
        /// lineList must name exactly the boundary lines of one quadrangle. The caller builds four
        /// comma-separated line numbers for each quad.
        /// </summary>
        public void CreateQuad(string lineList)
        {
            // Get active model.
            IModel model_ = Marshal.GetActiveObject("RFEM5.Model") as IModel;

            // Lock application license.
            // If it is locked then all other models that are opened and in the taskbar have to be closed.
            model_.GetApplication().LockLicense();

            // Get model data.
            IModelData modelData_ = model_.GetModelData();

            // Create new surface.
            Dlubal.RFEM5.Surface surface = new Dlubal.RFEM5.Surface();

            // set Types to Quad
            surface.GeometryType = SurfaceGeometryType.QuadrangleSurfaceType;
            
            // set Lines
            surface.BoundaryLineList = lineList;
            
            // set Mat =1
            surface.MaterialNo = 1;

            // set thickness from Standard Surface = 1 
            surface.Thickness = new SurfaceThickness { Constant = 1, Type = SurfaceThicknessType.ConstantThicknessType };


            // Prepare model data for modification.
            modelData_.PrepareModification();

            // Set new surface.
            try
            {
                modelData_.SetSurface(ref surface);
            }
            finally
            {
                // Finish data modification.
                modelData_.FinishModification();

                // Unlock Application license.
                model_.GetApplication().UnlockLicense();
            }


        }

        /// <summary>
        /// Same as CreateQuad, but with the B-spline geometry type. The component never calls it.
        /// </summary>
        public void CreateSurfaceBspline(string lineList)
        {
            // Get active model.
            IModel model_ = Marshal.GetActiveObject("RFEM5.Model") as IModel;

            // Lock application license.
            // If it is locked then all other models that are opened and in the taskbar have to be closed.
            model_.GetApplication().LockLicense();

            // Get model data.
            IModelData modelData_ = model_.GetModelData();

            // Create new surface.
            Dlubal.RFEM5.Surface surface = new Dlubal.RFEM5.Surface();

            // set Types to bspline
            surface.GeometryType = SurfaceGeometryType.BSplineSurfaceType;

            // set Lines
            surface.BoundaryLineList = lineList;

            // set Mat =1
            surface.MaterialNo = 1;

            // Thickness 1 is constant, the same as for the other surface types.
            surface.Thickness = new SurfaceThickness { Constant = 1, Type = SurfaceThicknessType.ConstantThicknessType };


            // Prepare model data for modification.
            modelData_.PrepareModification();

            // Set new surface.
            try
            {
                modelData_.SetSurface(ref surface);
            }
            finally
            {
                // Finish data modification.
                modelData_.FinishModification();

                // Unlock Application license.
                model_.GetApplication().UnlockLicense();
            }


        }

        /// <summary>
        /// solidNr must equal the number the new solid receives, because its axes are set by
        /// looking it up by that number. alignSurfaceNr is the surface number the solid's XY axes
        /// are aligned with.
        /// </summary>
        public void CreateSolid(string sList,int solidNr, int alignSurfaceNr)
        {
            // Get active model.
            IModel model_ = Marshal.GetActiveObject("RFEM5.Model") as IModel;
            
            // Lock application license.
            // If it is locked then all other models that are opened and in the taskbar have to be closed.
            model_.GetApplication().LockLicense();

            // Get model data.
            IModelData modelData_ = model_.GetModelData();

            // Create new Solid.
            Dlubal.RFEM5.Solid solid = new Dlubal.RFEM5.Solid();

            // set Surfaces
            solid.SurfaceList = sList;
            
            // set sol type
            solid.Type = SolidType.MaterialSolidType;

            // set Mat =1
            solid.MaterialNo = 1;
            
            // set solid axis
             SolidAxes axes = new SolidAxes();

            // axis direction
            axes.Direction = SolidAxesDirection.SolidAxesXYParallelToSurface;

            // surface to align with
            axes.SurfaceNo = alignSurfaceNr;

            // Prepare model data for modification.
            modelData_.PrepareModification();

            // Set new solid.
            try
            {
                // If SetSolid fails, GetSolid and SetAxes are skipped, because all three share one
                // try block, and the exception reaches the caller.
                modelData_.SetSolid(ref solid);
                ISolid iSolid = modelData_.GetSolid(solidNr, ItemAt.AtNo);
                iSolid.SetAxes(ref axes);
                
            }
            finally
            {
                // Finish data modification.
                modelData_.FinishModification();

                // Unlock Application license.
                model_.GetApplication().UnlockLicense();
            }
        }
    }
}
