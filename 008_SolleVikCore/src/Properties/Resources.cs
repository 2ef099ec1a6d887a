using System.Drawing;

namespace SolleVik.Core.Properties
{
    /// <summary>
    /// The library's images. The image resources are not shipped, so each reads as a blank
    /// (transparent) image of the size it is drawn at, a new one on every access.
    /// </summary>
    internal static class Resources
    {
        /// <summary>The tick drawn on selected markers (blank: the art is not shipped).</summary>
        internal static Image tick
        {
            get { return new Bitmap(16, 16); }
        }
    }
}
