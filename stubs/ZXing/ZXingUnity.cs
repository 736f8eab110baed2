// Stand-in for ZXing's Unity binding: a reader of Color32 pixels and a writer to Color32 pixels,
// both bottom row first as Unity keeps them. The decoding and encoding are ZXing.Net's.
using UnityEngine;
using ZXing.Common;

namespace ZXing
{
    public class BarcodeReader : BarcodeReaderGeneric
    {
        public bool TryHarder
        {
            get { return Options.TryHarder; }
            set { Options.TryHarder = value; }
        }

        public Result Decode(Color32[] rawColor32, int width, int height)
        {
            byte[] rgb = new byte[width * height * 3];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color32 c = rawColor32[(height - 1 - y) * width + x];
                    int i = (y * width + x) * 3;
                    rgb[i] = c.r;
                    rgb[i + 1] = c.g;
                    rgb[i + 2] = c.b;
                }
            }
            return Decode(new RGBLuminanceSource(rgb, width, height, RGBLuminanceSource.BitmapFormat.RGB24));
        }
    }

    public class BarcodeWriter : BarcodeWriterGeneric
    {
        public Color32[] Write(string contents)
        {
            BitMatrix matrix = Encode(contents);
            Color32[] pixels = new Color32[matrix.Width * matrix.Height];
            for (int y = 0; y < matrix.Height; y++)
                for (int x = 0; x < matrix.Width; x++)
                    pixels[(matrix.Height - 1 - y) * matrix.Width + x] = matrix[x, y] ? new Color32(0, 0, 0, 255) : new Color32(255, 255, 255, 255);
            return pixels;
        }
    }
}
