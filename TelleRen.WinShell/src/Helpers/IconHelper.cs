/*
 * Produces a 16 by 16 menu image from the icon Windows associates with this assembly's file. The
 * icon is extracted, converted to a bitmap and redrawn onto a new bitmap of the target size. The
 * intermediate icon and bitmap are disposed, and the caller owns the returned bitmap.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;

namespace TelleRen.WinShell.Helpers
{
    public static class IconHelper
    {
        private const int IconSize = 16;

        public static Bitmap GetApplicationIcon()
        {
            using var icon = GetExecutableIcon();

            // If extraction gives null, DrawImage receives null and throws, and
            // ContextMenuService's catch then returns an empty strip.
            return ResizeBitmap(icon, IconSize, IconSize);
        }

        private static Bitmap GetExecutableIcon()
        {
            string filePath = Assembly.GetExecutingAssembly().Location;

            using var extractedIcon = Icon.ExtractAssociatedIcon(filePath);
            return extractedIcon?.ToBitmap();
        }

        private static Bitmap ResizeBitmap(Bitmap bmp, int width, int height)
        {
            var result = new Bitmap(width, height);
            using var graph = Graphics.FromImage(result);
            graph.DrawImage(bmp, 0, 0, width, height);

            return result;
        }
    }
}
