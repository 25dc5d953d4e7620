// Stand-in for Android.Graphics: bitmaps are decoded, scaled and encoded through SkiaSharp.
using SkiaSharp;
using System.IO;

namespace Android.Graphics
{
    public class Bitmap
    {
        SKBitmap resim;
        Bitmap(SKBitmap resim) { this.resim = resim; }
        internal static Bitmap Sar(SKBitmap resim) => resim == null ? null : new Bitmap(resim);

        public int Width => resim.Width;
        public int Height => resim.Height;

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
            => new Bitmap(src.resim.Resize(new SKImageInfo(dstWidth, dstHeight), filter ? new SKSamplingOptions(SKFilterMode.Linear) : SKSamplingOptions.Default));

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using (var veri = SKImage.FromBitmap(resim).Encode(format.Bicim, quality))
                veri.SaveTo(stream);
            // Always returns true, where Android's Compress returns false when the bitmap could
            // not be compressed.
            return true;
        }

        public void Recycle() => resim.Dispose();

        public sealed class CompressFormat
        {
            public static readonly CompressFormat Png = new CompressFormat { Bicim = SKEncodedImageFormat.Png };
            public static readonly CompressFormat Jpeg = new CompressFormat { Bicim = SKEncodedImageFormat.Jpeg };
            internal SKEncodedImageFormat Bicim { get; private set; }
        }
    }

    public static class BitmapFactory
    {
        /// <summary>Returns null for data that is not an image, as Android does.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
            => Bitmap.Sar(SKBitmap.Decode(new MemoryStream(data, offset, length)));

        public static Bitmap DecodeFile(string pathName, Options opts) => File.Exists(pathName) ? Bitmap.Sar(SKBitmap.Decode(pathName)) : null;

        public class Options
        {
            public bool InPurgeable { get; set; }
        }
    }
}
