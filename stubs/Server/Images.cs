// Stand-in for the app server's pictures and QR codes: blank (white) placeholder PNGs, 64x64 for a picture and 128x128 for a QR code.
using System.IO;
using System.Linq;

namespace Server
{
    public static class Images
    {
        public static readonly byte[] Blank = Png(64, 64);
        /// <summary>A QR code: blank too, 128x128 so that it can be told from a picture.</summary>
        public static readonly byte[] QRCode = Png(128, 128);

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
