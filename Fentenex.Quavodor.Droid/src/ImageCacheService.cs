/*
 * Evicts a snapshot's thumbnail, full image and annotation image from Picasso's memory cache, so
 * later loads of those paths read the files again. The current top activity serves as the Picasso
 * context.
 */
using System.IO;
using MvvmCross;
using MvvmCross.Platforms.Android;
using Fentenex.Quavodor.Core;
using Fentenex.Quavodor.Core.Model;

namespace Fentenex.Quavodor.Droid
{
    public class ImageCacheService : IImageCacheService
    {
        private readonly IMvxAndroidCurrentTopActivity _topActivity;

        public ImageCacheService(IMvxAndroidCurrentTopActivity topActivity)
        {
            _topActivity = topActivity;
        }

        public void ClearCaches()
        {
        }

        public void RemoveSnapshot(Snapshot snapshot)
        {
            if (snapshot == null) return;
            Invalidate(snapshot.ThumbImagePath);
            Invalidate(snapshot.ImagePath);
            Invalidate(snapshot.AnnotationImagePath);
        }

        /// <summary>
        /// Each path is invalidated separately and its failures are swallowed, so one bad path does
        /// not stop the other two.
        /// </summary>
        private void Invalidate(string path)
        {
            try
            {
                Square.Picasso.Picasso.With(_topActivity.Activity).Invalidate(new Java.IO.File(path));
            }
            catch
            {
            }
        }
    }
}
