/*
 * Supplies the assembly metadata Grasshopper reads when loading the plug-in: a name and a fixed
 * Id, with no icon and empty description and author fields.
 */
using System;

using Grasshopper;
using Grasshopper.Kernel;

namespace rFER_ExcelExp
{
    public class rFEM_ExcelExpInfo : GH_AssemblyInfo
    {
        public override string Name
        {
            get { return "rFERExcelExp"; }
        }
        public override System.Drawing.Bitmap Icon
        {
            get { return null; }
        }
        public override string Description
        {
            get { return ""; }
        }
        /// <summary>
        /// This Id must stay constant for Grasshopper to recognize the library across sessions.
        /// </summary>
        public override Guid Id
        {
            get { return new Guid("b873731e-c526-40c3-86ca-dff9af9fe9ac"); }
        }

        public override string AuthorName
        {
            get { return ""; }
        }
        public override string AuthorContact
        {
            get { return ""; }
        }
    }
}
