/*
 * Shrinks images for shared code. Either overload decodes its input to an Android Bitmap and hands
 * it to CreateImage, which scales it with its aspect ratio kept and returns PNG bytes. On any
 * failure the byte overload gives back its input unchanged, and the path overload gives back an
 * empty array.
 */
using Android.Graphics;
using IvmeOlcer.Helpers;
using System;
using System.IO;
using Xamarin.Forms;

[assembly: Dependency(typeof(IvmeOlcer.Droid.Helpers.MediaService))]

namespace IvmeOlcer.Droid.Helpers
{
    public class MediaService : IMediaService
    {
        public byte[] ResizeImage(byte[] imageData, float width, float height)
        {
            try
            {
                BitmapFactory.Options options = new BitmapFactory.Options()
                {
                    InPurgeable = true
                };

                Bitmap bitmap = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length, options);

                return CreateImage(bitmap, width, height);
            }
            catch (Exception)
            {
                // Input that cannot be decoded makes the decoder return null, and the null bitmap
                // then throws inside CreateImage, so the call lands here.
                return imageData;
            }
        }


        public byte[] ResizeImage(string imagePath, float width, float height)
        {
            try
            {
                BitmapFactory.Options options = new BitmapFactory.Options()
                {
                    InPurgeable = true
                };

                Bitmap bitmap = BitmapFactory.DecodeFile(imagePath, options);

                return CreateImage(bitmap, width, height);
            }
            catch (Exception)
            {
                return new byte[0];
            }
        }

        private byte[] CreateImage(Bitmap bitmap, float width, float height)
        {
            float scaleHeight = 0;
            float scaleWidth = 0;

            var currentHeight = bitmap.Height;
            var currentWidth = bitmap.Width;



            // Square images are fitted to the height, others to the width: 800x600 with width 400
            // gives k = 2 and height 300, while 500x500 with height 200 gives 200x200.
            if (currentHeight == currentWidth)
            {
                scaleHeight = height;
                float k = currentHeight / height;
                scaleWidth = currentWidth / k;
            }
            else
            {
                scaleWidth = width;

                float k = currentWidth / width;

                scaleHeight = currentHeight / k;
            }


            // The casts truncate, so a computed 333.3 becomes 333.
            var result = Bitmap.CreateScaledBitmap(bitmap, (int)scaleWidth, (int)scaleHeight, true);

            // The source bitmap is recycled here, so callers must not use it afterwards. Android
            // returns the source itself when the size does not change, and that one is kept.
            if (result != bitmap)
                bitmap.Recycle();

            using (MemoryStream ms = new MemoryStream())
            {
                // PNG is lossless, so the quality value 100 has no effect; result is recycled once
                // its bytes are in the stream.
                result.Compress(Bitmap.CompressFormat.Png, 100, ms);
                result.Recycle();
                return ms.ToArray();
            }
        }
    }
}
