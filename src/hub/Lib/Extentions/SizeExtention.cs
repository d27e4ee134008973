/*
 * Size helpers: Multiple scales both sides, so 100x50 by 1.5 gives 150x75. WithThickness adds left
 * plus right to the width and top plus bottom to the height, so 100x50 with Thickness(5,10,5,10)
 * gives 110x70.
 */
using System.Windows;

namespace selbevia.hub.Lib.Extentions
{
    internal static class SizeExtention
    {
        public static Size Multiple(this Size size, double multiple)
        {
            return new Size(size.Width * multiple, size.Height * multiple);
        }
        
        public static Size WithThickness(this Size size, Thickness thickness)
        {
            return new Size(size.Width + thickness.Left + thickness.Right, size.Height + thickness.Top + thickness.Bottom);
        }
    }
}
