// Stand-in for Xamarin.Android.Support.v4 (not served here): Android.Support.V4.App. Fragments run
// their lifecycle as Android runs it: a fragment manager (an activity's SupportFragmentManager or a
// fragment's ChildFragmentManager) moves each added fragment up to its host's state (created, view
// created, started, resumed) and down again; a fragment's view goes into the container with its
// ContainerId (looked up in the activity, or in the parent fragment's view), a dialog fragment's
// into its Dialog. Transactions run when committed (one committed while another runs follows it);
// those added to the back stack are undone by PopBackStack, where a replaced fragment comes back.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
	using View = Android.Views.View;

	public class Fragment : Java.Lang.Object
	{
		internal const int Initializing = 0, Created = 1, ViewCreated = 2, Started = 3, Resumed = 4;
		internal int State;
		FragmentManager childManager;

		public FragmentActivity Activity { get; internal set; }
		public Context Context => Activity;
		public Resources Resources => (Activity ?? Application.Context).Resources;
		public LayoutInflater LayoutInflater => LayoutInflater.From (Activity ?? Application.Context);
		public View View { get; private set; }
		public Bundle Arguments { get; set; }
		/// <summary>
		/// RetainInstance is only stored here: when the activity is destroyed, every fragment is
		/// destroyed with it, whereas Android keeps a retained fragment across a configuration
		/// change.
		/// </summary>
		public bool RetainInstance { get; set; }
		public string Tag { get; internal set; }
		// The id of the container the fragment was added to (0 for none).
		public int Id { get; internal set; }
		public FragmentManager FragmentManager { get; internal set; }
		public FragmentManager ChildFragmentManager => childManager ?? (childManager = new FragmentManager (this));
		public bool IsAdded => FragmentManager != null && FragmentManager.IsAdded (this);
		public bool IsResumed => State == Resumed;

		public virtual void OnAttach (Context context) { }
		public virtual void OnCreate (Bundle savedInstanceState) { }
		public virtual View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnViewCreated (View view, Bundle savedInstanceState) { }
		public virtual void OnActivityCreated (Bundle savedInstanceState) { }
		public virtual void OnStart () { }
		public virtual void OnResume () { }
		public virtual void OnPause () { }
		public virtual void OnStop () { }
		public virtual void OnDestroyView () { }
		public virtual void OnDestroy () { }
		public virtual void OnDetach () { }
		public virtual void OnRequestPermissionsResult (int requestCode, string[] permissions, Permission[] grantResults) { }

		// The stand-in's user grants every permission.
		public void RequestPermissions (string[] permissions, int requestCode)
			=> new Handler (Looper.MainLooper).Post (() => OnRequestPermissionsResult (requestCode, permissions,
				permissions.Select (p => Permission.Granted).ToArray ()));

		internal virtual void BeforeCreateView () { }

		internal void StepUp ()
		{
			switch (State) {
			case Initializing:
				OnAttach (Activity);
				// OnCreate gets null here, as do the later callbacks, because no saved state is
				// ever restored; Android passes the saved Bundle when it recreates a fragment.
				OnCreate (null);
				break;
			case Created:
				var container = FragmentManager.Container (Id);
				BeforeCreateView ();
				View = OnCreateView (LayoutInflater, container, null);
				if (View != null) {
					// A container id that matches no view leaves the view unattached here, whereas
					// Android throws IllegalArgumentException when it finds no view for the id.
					container?.AddView (View);
					OnViewCreated (View, null);
				}
				OnActivityCreated (null);
				break;
			case ViewCreated:
				OnStart ();
				break;
			case Started:
				OnResume ();
				break;
			}
			State++;
			childManager?.DispatchState (State);
		}

		internal void StepDown ()
		{
			childManager?.DispatchState (State - 1);
			switch (State) {
			case Resumed:
				OnPause ();
				break;
			case Started:
				OnStop ();
				break;
			case ViewCreated:
				OnDestroyView ();
				(View?.Parent as ViewGroup)?.RemoveView (View);
				View = null;
				break;
			case Created:
				OnDestroy ();
				OnDetach ();
				break;
			}
			State--;
		}
	}

	public class DialogFragment : Fragment
	{
		public const int StyleNormal = 0;
		public const int StyleNoTitle = 1;
		public const int StyleNoFrame = 2;
		public const int StyleNoInput = 3;

		bool cancelable = true;

		public Dialog Dialog { get; private set; }
		public int Style { get; private set; }
		public int Theme { get; private set; }
		// False when the fragment was added to a container: it then shows in it like any fragment.
		public bool ShowsDialog { get; set; } = true;

		public bool Cancelable {
			get => cancelable;
			set {
				cancelable = value;
				Dialog?.SetCancelable (value);
			}
		}

		/// <summary>
		/// The style is stored but never applied here. Android's DialogFragment drops the dialog's
		/// title for StyleNoTitle and StyleNoFrame, and picks a panel theme for StyleNoFrame and
		/// StyleNoInput when the theme is 0.
		/// </summary>
		public void SetStyle (int style, int theme)
		{
			Style = style;
			Theme = theme;
		}

		public virtual Dialog OnCreateDialog (Bundle savedInstanceState) => new Dialog (Activity, Theme);

		public void Show (FragmentManager manager, string tag) => manager.BeginTransaction ().Add (this, tag).Commit ();

		public virtual void Dismiss ()
		{
			if (FragmentManager != null && FragmentManager.IsAdded (this))
				FragmentManager.BeginTransaction ().Remove (this).Commit ();
		}

		internal override void BeforeCreateView ()
		{
			ShowsDialog = Id == 0;
			if (!ShowsDialog)
				return;
			Dialog = OnCreateDialog (null);
			Dialog.CancelEvent += OnDialogCancelled;
			Dialog.DismissEvent += OnDialogDismissed;
		}

		// The user cancelled the dialog (Back, or a tap outside it); it is dismissed next.
		public virtual void OnCancel (IDialogInterface dialog) { }

		public override void OnActivityCreated (Bundle savedInstanceState)
		{
			base.OnActivityCreated (savedInstanceState);
			if (Dialog == null)
				return;
			if (View != null)
				Dialog.SetContentView (View);
			Dialog.SetCancelable (cancelable);
		}

		public override void OnStart ()
		{
			base.OnStart ();
			Dialog?.Show ();
		}

		public override void OnDestroyView ()
		{
			base.OnDestroyView ();
			if (Dialog == null)
				return;
			Dialog.CancelEvent -= OnDialogCancelled;
			Dialog.DismissEvent -= OnDialogDismissed;
			Dialog.Dismiss ();
			Dialog = null;
		}

		// The user closed the dialog (or code dismissed it): the fragment goes with it.
		void OnDialogDismissed (object sender, EventArgs e) => Dismiss ();

		void OnDialogCancelled (object sender, EventArgs e) => OnCancel ((IDialogInterface) sender);
	}

	public class FragmentActivity : Activity
	{
		FragmentManager fragments;

		public FragmentManager SupportFragmentManager => fragments ?? (fragments = new FragmentManager (this));

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SupportFragmentManager.DispatchState (Fragment.Created);
		}

		protected override void OnStart ()
		{
			base.OnStart ();
			SupportFragmentManager.DispatchState (Fragment.ViewCreated);
			SupportFragmentManager.DispatchState (Fragment.Started);
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			SupportFragmentManager.DispatchState (Fragment.Resumed);
		}

		protected override void OnPause ()
		{
			SupportFragmentManager.DispatchState (Fragment.Started);
			base.OnPause ();
		}

		protected override void OnStop ()
		{
			SupportFragmentManager.DispatchState (Fragment.ViewCreated);
			base.OnStop ();
		}

		protected override void OnDestroy ()
		{
			SupportFragmentManager.DispatchState (Fragment.Initializing);
			base.OnDestroy ();
		}

		// Back undoes the last fragment transaction on the back stack, else finishes the activity.
		public override void OnBackPressed ()
		{
			if (!SupportFragmentManager.PopBackStackImmediate ())
				base.OnBackPressed ();
		}
	}

	public class FragmentManager : Java.Lang.Object
	{
		public const int PopBackStackInclusive = 1;

		readonly FragmentActivity activity;
		readonly List<Fragment> added = new List<Fragment> ();
		// Added fragments and those removed by a transaction that the back stack can undo.
		readonly List<Fragment> active = new List<Fragment> ();
		readonly List<(string Name, List<(bool Added, Fragment Fragment)> Changes)> backStack = new List<(string, List<(bool, Fragment)>)> ();
		readonly Queue<Action> pending = new Queue<Action> ();
		bool executing;
		int state;

		internal FragmentManager (FragmentActivity activity) { this.activity = activity; }

		internal FragmentManager (Fragment parent)
		{
			Parent = parent;
			state = parent.State;
		}

		internal Fragment Parent { get; }
		FragmentActivity Host => activity ?? Parent.Activity;

		// The added fragments, in the order they were added.
		public IList<Fragment> Fragments => added.ToList ();
		public int BackStackEntryCount => backStack.Count;

		public FragmentTransaction BeginTransaction () => new FragmentTransaction (this);
		public Fragment FindFragmentById (int id) => added.LastOrDefault (f => f.Id == id);
		public Fragment FindFragmentByTag (string tag) => added.LastOrDefault (f => f.Tag == tag);

		/// <summary>
		/// The pop runs at once here, or right after a transaction that is already running, where
		/// Android schedules it for later.
		/// </summary>
		public void PopBackStack () => Run (() => Pop (null, 0));
		public bool PopBackStackImmediate () => PopBackStackImmediate (null, 0);

		public bool PopBackStackImmediate (string name, int flags)
		{
			bool popped = false;
			Run (() => popped = Pop (name, flags));
			return popped;
		}

		internal bool IsAdded (Fragment fragment) => added.Contains (fragment);

		internal ViewGroup Container (int id)
		{
			if (id == 0)
				return null;
			return Parent != null ? Parent.View?.FindViewById<ViewGroup> (id) : activity.FindViewById<ViewGroup> (id);
		}

		internal void DispatchState (int newState) => Run (() => {
			state = newState;
			foreach (var fragment in active.ToList ())
				MoveToState (fragment, added.Contains (fragment) ? newState : Math.Min (newState, fragment.State));
		});

		internal void Execute (FragmentTransaction transaction) => Run (() => {
			var changes = new List<(bool, Fragment)> ();
			foreach (var op in transaction.Ops) {
				if (op.Replace) {
					foreach (var old in added.Where (f => f.Id == op.ContainerId && f != op.Fragment).ToList ()) {
						Remove (old, transaction.BackStackName != null);
						changes.Add ((false, old));
					}
				}
				if (op.Remove) {
					Remove (op.Fragment, transaction.BackStackName != null);
				} else {
					op.Fragment.Tag = op.Tag ?? op.Fragment.Tag;
					Add (op.Fragment, op.ContainerId);
				}
				changes.Add ((!op.Remove, op.Fragment));
			}
			if (transaction.BackStackName != null)
				backStack.Add ((transaction.BackStackName, changes));
		});

		void Add (Fragment fragment, int containerId)
		{
			fragment.FragmentManager = this;
			fragment.Activity = Host;
			fragment.Id = containerId;
			if (!added.Contains (fragment))
				added.Add (fragment);
			if (!active.Contains (fragment))
				active.Add (fragment);
			MoveToState (fragment, state);
		}

		// Kept for the back stack, a fragment loses only its view; otherwise it is destroyed.
		void Remove (Fragment fragment, bool keep)
		{
			added.Remove (fragment);
			MoveToState (fragment, keep ? Math.Min (fragment.State, Fragment.Created) : Fragment.Initializing);
			if (!keep) {
				active.Remove (fragment);
				fragment.FragmentManager = null;
			}
		}

		static void MoveToState (Fragment fragment, int target)
		{
			while (fragment.State < target)
				fragment.StepUp ();
			while (fragment.State > target)
				fragment.StepDown ();
		}

		// Undoes the last entry, or every entry above the last one with this name (and that one too
		// when inclusive).
		bool Pop (string name, int flags)
		{
			int first = backStack.Count - 1;
			if (name != null) {
				first = backStack.FindLastIndex (e => e.Name == name);
				if (first >= 0 && (flags & PopBackStackInclusive) == 0)
					first++;
			}
			if (first < 0 || first >= backStack.Count)
				return false;
			for (int i = backStack.Count - 1; i >= first; i--) {
				var changes = backStack [i].Changes;
				backStack.RemoveAt (i);
				for (int j = changes.Count - 1; j >= 0; j--) {
					if (changes [j].Added)
						Remove (changes [j].Fragment, false);
					else
						Add (changes [j].Fragment, changes [j].Fragment.Id);
				}
			}
			return true;
		}

		void Run (Action action)
		{
			if (executing) {
				pending.Enqueue (action);
				return;
			}
			executing = true;
			try {
				action ();
				while (pending.Count > 0)
					pending.Dequeue () ();
			} finally {
				executing = false;
			}
		}
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		internal sealed class Op
		{
			public bool Remove, Replace;
			public Fragment Fragment;
			public int ContainerId;
			public string Tag;
		}

		readonly FragmentManager manager;
		internal readonly List<Op> Ops = new List<Op> ();
		internal string BackStackName;

		internal FragmentTransaction (FragmentManager manager) { this.manager = manager; }

		public FragmentTransaction Add (Fragment fragment, string tag) => Add (0, fragment, tag);
		public FragmentTransaction Add (int containerViewId, Fragment fragment) => Add (containerViewId, fragment, null);

		public FragmentTransaction Add (int containerViewId, Fragment fragment, string tag)
		{
			Ops.Add (new Op { Fragment = fragment, ContainerId = containerViewId, Tag = tag });
			return this;
		}

		public FragmentTransaction Replace (int containerViewId, Fragment fragment) => Replace (containerViewId, fragment, null);

		public FragmentTransaction Replace (int containerViewId, Fragment fragment, string tag)
		{
			Ops.Add (new Op { Replace = true, Fragment = fragment, ContainerId = containerViewId, Tag = tag });
			return this;
		}

		public FragmentTransaction Remove (Fragment fragment)
		{
			Ops.Add (new Op { Remove = true, Fragment = fragment });
			return this;
		}

		public FragmentTransaction AddToBackStack (string name)
		{
			BackStackName = name ?? "";
			return this;
		}

		/// <summary>
		/// The transaction runs at once here, or right after the one running, whereas Android only
		/// schedules a commit to run later on the main thread.
		/// </summary>
		public int Commit ()
		{
			manager.Execute (this);
			// This gives the last back stack index even for a transaction that was not added to
			// the back stack, where Android returns -1.
			return manager.BackStackEntryCount - 1;
		}

		/// <summary>
		/// This commits normally even after AddToBackStack, whereas Android throws for such a
		/// transaction.
		/// </summary>
		public void CommitNowAllowingStateLoss () => Commit ();
	}
}
