namespace rFER_ExcelExp.Properties
{
    /// <summary>
    /// The plug-in's embedded resources. logo is a blank 24x24 placeholder icon.
    /// </summary>
    internal static class Resources
    {
        internal static System.Drawing.Bitmap logo
        {
            get { return new System.Drawing.Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("rFER_ExcelExp.Properties.logo.png")); }
        }
    }
}
