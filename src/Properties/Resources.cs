using System.Drawing;

namespace ProcessInformation.Properties
{
    /// <summary>
    /// The tool strip's images, embedded from Properties/*.png. They are blank 16x16 placeholders for the missing art.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap refresh { get { return new Bitmap(typeof(Resources), "refresh.png"); } }
        internal static Bitmap start { get { return new Bitmap(typeof(Resources), "start.png"); } }
        internal static Bitmap stop { get { return new Bitmap(typeof(Resources), "stop.png"); } }
        internal static Bitmap hourglass { get { return new Bitmap(typeof(Resources), "hourglass.png"); } }
        internal static Bitmap information { get { return new Bitmap(typeof(Resources), "information.png"); } }
    }
}
