/*
 * Launcher splash activity that starts MvvmCross with this setup and app. Because it keeps no
 * history, it leaves the back stack once done. A resource flag can lock it to portrait.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Platforms.Android.Views;

namespace Fentenex.Quavodor.Droid
{
    [Activity(
        MainLauncher = true,
        Theme = "@style/Splash",
        NoHistory = true
        )]
    public class SplashScreen : MvxSplashScreenActivity<Setup, Fentenex.Quavodor.Core.App>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (Resources.GetBoolean(Resource.Boolean.lockOrientationOnStart))
            {
                // Needs to be set for login screen
                RequestedOrientation = ScreenOrientation.Portrait;
            }
        }
    }
}
