/*
 * Implements the app's sharing service on Android. A PDF export is opened in an external viewer
 * through a content URI. If no app can view PDFs, the user is asked whether to open a PDF reader's
 * store page. Snapshot images are decoded to bitmaps and written as JPEG files to a public
 * Pictures subfolder: one composite image per snapshot, and with remarks also one image per
 * annotation. Saving stops at the first failure, and the user then sees either an error alert or a
 * success toast. Exceptions from either public method are only written to the MvvmCross log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.Support.V4.Content;
using Android.Widget;
using Java.IO;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Platforms.Android;
using PCLStorage;
using Fentenex.Quavodor.Core;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Services.Interfaces;
using Environment = Android.OS.Environment;
using File = Java.IO.File;

namespace Fentenex.Quavodor.Droid
{
    public class ShareService : IShareService
    {
        private readonly IExceptionService _exceptionService;
        private readonly IImageGalleryService _imageGalleryService;
        private readonly IFileService _fileService;
        private readonly II18nService _i18NService;
        private readonly IMvxAndroidCurrentTopActivity _topActivity;

        public ShareService(IExceptionService exceptionService, IImageGalleryService imageGalleryService,
            IFileService fileservice, II18nService i18NService, IMvxAndroidCurrentTopActivity topActivity)
        {
            _exceptionService = exceptionService;
            _imageGalleryService = imageGalleryService;
            _fileService = fileservice;
            _i18NService = i18NService;
            _topActivity = topActivity;
        }

        public async Task SavePdf(IFile pdfExport)
        {
            try
            {
                await Task.Run(() =>
                {
                    // The authority is the package name plus `.fileprovider`, which must match a
                    // FileProvider declared for the app. The read-permission flag lets the viewer
                    // open the content URI.
                    var uri = Android.Support.V4.Content.FileProvider.GetUriForFile(Android.App.Application.Context,
                        _topActivity.Activity.PackageName + ".fileprovider", new File(pdfExport.Path));

                    var intent = new Intent(Intent.ActionView);
                    intent.SetDataAndType(uri, "application/pdf");
                    intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                    intent.AddFlags(ActivityFlags.NoHistory);
                    intent.AddFlags(ActivityFlags.NoAnimation);
                    // The intent is built on a worker thread, but it is resolved and started, or
                    // the dialog shown, on the UI thread.
                    _topActivity.Activity.RunOnUiThread(() =>
                    {
                        // `ResolveActivity` returns null when no installed app handles
                        // `application/pdf`, and the confirm dialog is shown in that case.
                        if (_topActivity.Activity.PackageManager.ResolveActivity(intent, 0) != null)
                        {
                            _topActivity.Activity.StartActivity(intent);
                        }
                        else
                        {
                            ConfirmConfig config = new ConfirmConfig
                            {
                                Message = _i18NService.Translate("NoPdfReaderMessage"),
                                OkText = _i18NService.Translate("NoPdfReaderAction"),
                                CancelText = _i18NService.Translate("Cancel"),
                                OnAction = (x) =>
                                {
                                    // The flag is true only when the user chooses the OK action.
                                    if (x)
                                    {
                                        OpenPlayStoreForAdobeReader(_topActivity.Activity);
                                    }
                                }
                            };
                            UserDialogs.Instance.Confirm(config);
                        }
                    });
                });
            }
            catch (Exception exception)
            {
                // Failures are traced to the log only, so the caller sees the task complete
                // normally.
                Mvx.IoCProvider.Resolve<IMvxLog>().Trace(exception.Message);
            }
        }

        public async Task SaveSnapshotsToImageGallery(IEnumerable<Snapshot> snapshots, bool withRemarks)
        {
            // Becomes true as soon as one image fails to save; later images are then skipped, and
            // an error alert replaces the success toast.
            var errorOccured = false;
            try
            {
                await Task.Run(async () =>
                {
                    foreach (var snapshot in snapshots)
                    {
                        Bitmap bitmap;
                        // Snapshot with all Annotations
                        using (var fileStream = await (await _fileService.GetSnapshotWithAnnotations(snapshot.DeckId, snapshot.Id, withRemarks)).OpenAsync(PCLStorage.FileAccess.Read))
                        {
                            // A null stream skips the composite image, but per-annotation images
                            // are still saved.
                            if (fileStream != null)
                            {
                                bitmap = BitmapFactory.DecodeStream(fileStream);
                                // `SaveToPhotoAlbum` returns true on failure, so this assignment
                                // sets the error flag.
                                if (!errorOccured)
                                {
                                    // Errormessage
                                    errorOccured = await SaveToPhotoAlbum(bitmap, $"{snapshot.Name}");
                                    bitmap?.Recycle();
                                }
                                else
                                {
                                    bitmap?.Recycle();
                                    // Returning ends the whole background lambda, so the remaining
                                    // snapshots are not processed.
                                    return;
                                }
                            }
                        }

                        // Snapshot with each Annotation
                        if (withRemarks)
                        {
                            // Produces one encoded image per annotation, decoded and saved one at
                            // a time; each bitmap is recycled right after use.
                            var images = await _imageGalleryService.CreateSnapshotGalleryImageWithRemarks(snapshot.DeckId, snapshot);
                            if (images != null)
                            {
                                for (int annotationIndex = 0; annotationIndex < images.Count; annotationIndex++)
                                {
                                    var imageAsBitmap = BitmapFactory.DecodeByteArray(images[annotationIndex], 0, images[annotationIndex].Length);
                                    if (errorOccured)
                                    {
                                        imageAsBitmap?.Recycle();
                                        // Only the annotation loop stops here; the next snapshot
                                        // then reaches the earlier check and the lambda returns.
                                        break;
                                    }
                                    // Errormessage
                                    string annotationNumber = "-Annotation-" + annotationIndex;
                                    // Names carry a zero-based index; for example, the first
                                    // annotation of snapshot "Deck" is saved under
                                    // "Deck-Annotation-0" plus the timestamp.
                                    errorOccured = await SaveToPhotoAlbum(imageAsBitmap, $"{snapshot.Name}{annotationNumber}");
                                    imageAsBitmap?.Recycle();
                                }
                            }
                        }
                    }
                });
                if (errorOccured)
                {
                    // Any loading indicator is dismissed before the alert so that the alert is
                    // visible.
                    UserDialogs.Instance.HideLoading();
                    await _exceptionService.ShowExceptionAlertAsync("Error","Decks-SaveToGallery-ErrorMessage","Ok");
                }
                else
                {
                    UserDialogs.Instance.Toast(_i18NService.Translate("Decks-SaveToGallery-Succeeded"));
                }
            }
            catch (Exception exception)
            {
                Mvx.IoCProvider.Resolve<IMvxLog>().Trace(exception.Message);
            }
        }

        /// <summary>
        /// Returns false when the bitmap was written and queued for media scanning, and true when
        /// anything throws. A null bitmap throws at `Compress` and also yields true.
        /// </summary>
        private async Task<bool> SaveToPhotoAlbum(Bitmap snapshotImage, string name)
        {
            try
            {
                var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
                // Files go into a `Quavodor` subfolder of the public Pictures directory, which is
                // created if it does not exist.
                var path = Environment.GetExternalStoragePublicDirectory(Environment.DirectoryPictures + "/Quavodor/");

                await _fileService.GetOrCreateFolder(path.AbsolutePath);

                // The timestamp suffix runs down to milliseconds, so repeated saves of the same
                // name get distinct files.
                var filePath = System.IO.Path.Combine(path.Path, $"{name}{DateTime.Now.ToString("yyyyMMdd-HHmm-ss-fff")}.jpg");

                using (var stream = System.IO.File.OpenWrite(filePath))
                {
                    // The bitmap is written as a JPEG at maximum quality, and the `using` block
                    // closes the file before scanning.
                    snapshotImage.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                }

                // Scanning makes the new file appear in gallery apps.
                MediaScannerConnection.ScanFile(activity, new string[] { filePath }, null, null);

                // noErrorOccured
                return false;
            }
            catch
            {
                return true;
            }
        }

        private void OpenPlayStoreForAdobeReader(Activity activity)
        {
            try
            {
                // Tries the store app's `market:` link first; if no activity handles it, the catch
                // opens the web store page instead.
                activity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=com.adobe.reader")));
            }
            catch (ActivityNotFoundException)
            {
                activity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=com.adobe.reader")));
            }
        }

    }
}
