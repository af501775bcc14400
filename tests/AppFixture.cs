using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.Support.V4.App;
using MvvmCross;
using MvvmCross.Platforms.Android;
using MvvmCross.Views;
using Xunit;

namespace Quavodor.Tests
{
	/// <summary>
	/// The app started once for the tests that share it, as the start program starts it, on a fresh
	/// data folder. Work that the app does on its main loop runs while a test pumps the loop.
	/// </summary>
	public class AppFixture
	{
		public string DataFolder { get; } = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

		public AppFixture()
		{
			Assert.Equal(0, Fentenex.Quavodor.Host.Program.Main(new[] { DataFolder }));
		}

		public T Resolve<T>() where T : class => Mvx.IoCProvider.Resolve<T>();

		/// <summary>
		/// The view model of type T that the screen shows now: the top activity's, or the newest of
		/// its fragments' and their child fragments'.
		/// </summary>
		public T Shown<T>() where T : class
		{
			var activity = Resolve<IMvxAndroidCurrentTopActivity>().Activity;
			var fragments = (activity as FragmentActivity)?.SupportFragmentManager.Fragments ?? new Fragment[0];
			return fragments.Reverse().Select(Shown<T>).FirstOrDefault(x => x != null) ?? (activity as IMvxView)?.ViewModel as T;
		}

		static T Shown<T>(Fragment fragment) where T : class
		{
			return fragment.ChildFragmentManager.Fragments.Reverse().Select(Shown<T>).FirstOrDefault(x => x != null) ?? (fragment as IMvxView)?.ViewModel as T;
		}

		/// <summary>
		/// Runs the action on the main loop, as a tap would, and pumps until its task is done.
		/// </summary>
		public T Run<T>(Func<Task<T>> action)
		{
			Task<T> task = null;
			new Handler(Looper.MainLooper).Post(() => task = action());
			Assert.True(PumpUntil(() => task != null && task.IsCompleted), "the action did not finish");
			return task.GetAwaiter().GetResult();
		}

		public void Run(Func<Task> action) => Run(async () => { await action(); return true; });

		public void Run(Action action) => Run(() => { action(); return Task.CompletedTask; });

		public bool PumpUntil(Func<bool> condition, int seconds = 30)
		{
			return Looper.MainLooper.PumpUntil(condition, TimeSpan.FromSeconds(seconds));
		}
	}

	[CollectionDefinition("App")]
	public class AppCollection : ICollectionFixture<AppFixture>
	{
	}
}
