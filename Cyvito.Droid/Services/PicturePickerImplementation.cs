/*
 * Lets the user pick an image through Android's content chooser and scales image bytes down to a
 * PNG. Picking is asynchronous: the chooser result arrives in MainActivity, which is expected to
 * complete the TaskCompletionSource stored on it. Resizing keeps the aspect ratio and fits the
 * longer side to the target.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Cyvito.Services;
using Xamarin.Essentials;

using System.IO;

using Android.Util;
using Android.Graphics;
using Cyvito.Models;

namespace Cyvito.Droid.Services
{
    public class PicturePickerImplementation : IPicturePicker
    {

        public Task<PicturePickerResult> GetImageStreamAsync()
        {
            // Define the Intent for getting images

            Intent intent = new Intent();
            intent.SetType("image/*");
            // The task source is stored on MainActivity after the chooser starts; this works
            // because the activity result is delivered later, on the UI thread.
            intent.SetAction(Intent.ActionGetContent);

            // Start the picture-picker activity (resumes in MainActivity.cs)
            Platform.CurrentActivity.StartActivityForResult(
                Intent.CreateChooser(intent, "Select Picture"),
                MainActivity.PICKIMAGEID);


            // Save the TaskCompletionSource object as a MainActivity property
            ((MainActivity)Platform.CurrentActivity).PickImageTaskCompletionSource = new TaskCompletionSource<PicturePickerResult>();

            // Return Task object
            return ((MainActivity)Platform.CurrentActivity).PickImageTaskCompletionSource.Task;
        }

        public byte[] ResizeImage(byte[] imageData, float width, float height)
        {
            // Load the bitmap
            BitmapFactory.Options options = new BitmapFactory.Options();
            options.InPurgeable = true;
            Bitmap originalImage = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length, options);

            float newHeight = 0;
            float newWidth = 0;

            int originalHeight = originalImage.Height;
            int originalWidth = originalImage.Width;
            // A portrait image fits its height to the target height. A landscape or square image
            // fits its width to the target width, so only one of the two targets is used.
            if (originalHeight > originalWidth)
            {
                newHeight = height;
                float ratio = originalHeight / height;
                newWidth = originalWidth / ratio;
            }
            else
            {
                newWidth = width;
                // Example: 2000x1000 with width 500 gives a ratio of 4, so the result is 500x250.
                float ratio = originalWidth / width;
                newHeight = originalHeight / ratio;
            }

            // The scaled size is truncated to whole pixels by the int casts.
            Bitmap resizedImage = Bitmap.CreateScaledBitmap(originalImage, (int)newWidth, (int)newHeight, true);
            // CreateScaledBitmap can return the same bitmap when the size is unchanged, so the
            // original is recycled only when a new bitmap was made.
            if (!resizedImage.Equals(originalImage))
                originalImage.Recycle();

            using (MemoryStream ms = new MemoryStream())
            {
                // The output is always lossless PNG, whatever format the input had.
                resizedImage.Compress(Bitmap.CompressFormat.Png, 100, ms);

                resizedImage.Recycle();

                return ms.ToArray();
            }
        }
    }
}
