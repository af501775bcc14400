using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using MvvmCross;
using MvvmCross.Platforms.Android;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Services.Interfaces;

namespace Fentenex.Quavodor.Droid.Services
{
    /// <summary>
    /// Lets the user pick a picture in the gallery app, scales it down to the configured size and
    /// saves it as JPEG, on the configured background colour, at the desired path. The top
    /// activity hands the pick's result back through OnActivityResult (DroidMainView does).
    /// </summary>
    public class PictureChooserTask : IPictureChooserTask
    {
        private const int PickPictureRequestCode = 4201;
        private TaskCompletionSource<Intent> _pickResult;

        public async Task<PictureResponse> ChooseAndSavePictureFromLibrary(PictureChooserConfig config, string desiredPath)
        {
            var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            _pickResult = new TaskCompletionSource<Intent>();
            var intent = new Intent(Intent.ActionGetContent);
            intent.SetType("image/*");
            activity.StartActivityForResult(Intent.CreateChooser(intent, null), PickPictureRequestCode);

            // A cancelled pick gives no data.
            var data = await _pickResult.Task;
            if (data?.Data == null)
            {
                return PictureResponse.Failed();
            }

            Bitmap picture;
            using (var input = activity.ContentResolver.OpenInputStream(data.Data))
            {
                picture = BitmapFactory.DecodeStream(input);
            }
            if (picture == null)
            {
                return PictureResponse.Failed();
            }

            // Only larger pictures are scaled, keeping their aspect ratio.
            var scale = Math.Min(1f, (float)config.MaxPixelDimension / Math.Max(picture.Width, picture.Height));
            using (var scaled = Bitmap.CreateScaledBitmap(picture, (int)(picture.Width * scale), (int)(picture.Height * scale), true))
            using (var page = Bitmap.CreateBitmap(scaled.Width, scaled.Height, Bitmap.Config.Argb8888))
            using (var output = System.IO.File.Create(desiredPath))
            {
                // Transparent parts land on the background colour that the caller asks for.
                using (var canvas = new Canvas(page))
                {
                    canvas.DrawColor(new Color(config.BackgroundColor.ToArgb()));
                    canvas.DrawBitmap(scaled, 0, 0, null);
                }
                await page.CompressAsync(Bitmap.CompressFormat.Jpeg, config.PercentQuality, output);
                return new PictureResponse(true, page.Width, page.Height);
            }
        }

        public void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == PickPictureRequestCode)
            {
                _pickResult?.TrySetResult(resultCode == Result.Ok ? data : null);
            }
        }
    }
}
