using System.Drawing;

namespace Sketch.Properties
{
    /// <summary>
    /// Reads the resources embedded in Sketch.dll.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The component's 24x24 icon, a blank placeholder.
        /// </summary>
        internal static Bitmap sketch
        {
            get { return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("Sketch.Resources.sketch.png")); }
        }
    }
}
