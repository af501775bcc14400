// The start: does what Android does when the app is launched, and no more. It makes the
// application context (the app's data folder comes from the first argument or QUAVODOR_DATA),
// starts the launcher activity, runs the main loop until the first screen is up and the app's
// storage is set up, prints what is shown and ends.
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using MvvmCross;
using MvvmCross.Platforms.Android;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using Fentenex.Quavodor.Core;
using Fentenex.Quavodor.Droid;

namespace Fentenex.Quavodor.Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length > 0)
				System.Environment.SetEnvironmentVariable("QUAVODOR_DATA", args[0]);

			var application = new Application();
			application.StartActivity(new Intent(application, typeof(SplashScreen)));

			if (!Looper.MainLooper.PumpUntil(IsUp, TimeSpan.FromSeconds(60)))
			{
				Console.Error.WriteLine("The main screen did not come up.");
				return 1;
			}

			var activity = (FragmentActivity)Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
			Console.WriteLine($"Activity {Describe(activity)}");
			Print(activity.SupportFragmentManager, "  ");
			Console.WriteLine($"Selected deck: {GlobalState.Instance.SelectedDeck?.Name}");
			return 0;
		}

		// Up when the main view shows its tabs and the app has finished setting up its storage.
		static bool IsUp()
		{
			if (!Mvx.IoCProvider.CanResolve<IMvxAndroidCurrentTopActivity>())
				return false;
			var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity as DroidMainView;
			var main = activity?.SupportFragmentManager.FindFragmentById(Resource.Id.mainContent);
			var app = Mvx.IoCProvider.GetSingleton<IMvxApplication>() as App;
			return main != null && main.IsResumed && main.ChildFragmentManager.Fragments.Count > 0 && app?.DatabaseSetupTask == null;
		}

		static void Print(FragmentManager fragments, string indent)
		{
			foreach (var fragment in fragments.Fragments)
			{
				var place = fragment.Id != 0 ? $" in {ResourceName(fragment.Id)}" : "";
				Console.WriteLine($"{indent}Fragment {Describe(fragment)}{place}");
				Print(fragment.ChildFragmentManager, indent + "  ");
			}
		}

		static string Describe(object view)
		{
			var viewModel = (view as IMvxView)?.ViewModel;
			return viewModel == null ? view.GetType().Name : $"{view.GetType().Name} ({viewModel.GetType().Name})";
		}

		static string ResourceName(int id)
		{
			return typeof(Resource.Id).GetFields().FirstOrDefault(f => (int)f.GetValue(null) == id)?.Name ?? id.ToString();
		}
	}
}
