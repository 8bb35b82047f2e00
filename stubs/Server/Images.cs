// Stand-in for the app server's pictures and QR codes: a blank (white) placeholder PNG.
using System.IO;
using System.Linq;

namespace Server
{
    public static class Images
    {
        public static readonly byte[] Blank = Png(64, 64);

        public static byte[] Png(int width, int height)
        {
            var pixels = Enumerable.Repeat((byte)255, width * height * 4).ToArray();
            using (var ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }
    }
}
