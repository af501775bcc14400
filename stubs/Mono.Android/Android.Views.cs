// Stand-in for Mono.Android (not served here): Android.Views. Views keep their properties; nothing is
// rendered. There is no layout inflation: FindViewById(id) returns the view with that id in the
// hierarchy, or makes one (of the class LayoutInflater.ViewTypes names for the id, else of the asked
// type; a FrameLayout for View/ViewGroup), gives it the id, adds it to this ViewGroup (or keeps it)
// and returns the same one from then on. LayoutInflater makes a layout's root the same way.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8,
	}

	[Flags]
	public enum GravityFlags
	{
		NoGravity = 0,
		CenterHorizontal = 1,
		Left = 3,
		Right = 5,
		CenterVertical = 16,
		Center = 17,
		Top = 48,
		Bottom = 80,
	}

	[Flags]
	public enum SoftInput
	{
		StateHidden = 2,
		StateAlwaysHidden = 3,
		AdjustResize = 16,
		AdjustPan = 32,
	}

	[Flags]
	public enum WindowManagerFlags
	{
		DimBehind = 0x2,
		KeepScreenOn = 0x80,
		Fullscreen = 0x400,
	}

	public enum WindowFeatures
	{
		NoTitle = 1,
		ActionBar = 8,
	}

	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2,
		Cancel = 3,
	}

	public static class MeasureSpec
	{
		public static int GetSize (int measureSpec) => measureSpec & 0x3FFFFFFF;
	}

	public interface IViewParent : IJavaObject { }

	public class View : Java.Lang.Object
	{
		readonly Context context;
		readonly Dictionary<int, View> lookedUp = new Dictionary<int, View> ();
		ViewTreeObserver observer;

		public View (Context context) { this.context = context; }
		public View (Context context, IAttributeSet attrs) : this (context) { }
		public View (Context context, IAttributeSet attrs, int defStyleAttr) : this (context) { }
		public View (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this (context) { }
		protected View (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public Context Context => context ?? Application.Context;
		public Android.Content.Res.Resources Resources => Context.Resources;
		public virtual int Id { get; set; } = -1;
		public virtual Java.Lang.Object Tag { get; set; }
		public virtual ViewStates Visibility { get; set; }
		public virtual bool Enabled { get; set; } = true;
		public virtual bool Selected { get; set; }
		public virtual bool Activated { get; set; }
		public virtual bool Clickable { get; set; }
		public virtual float Alpha { get; set; } = 1;
		public virtual float TranslationX { get; set; }
		public virtual float TranslationY { get; set; }
		public virtual float ScaleX { get; set; } = 1;
		public virtual float ScaleY { get; set; } = 1;
		public virtual Drawable Background { get; set; }
		public virtual ViewGroup.LayoutParams LayoutParameters { get; set; } = new ViewGroup.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
		public IViewParent Parent { get; internal set; }
		public int Left { get; private set; }
		public int Top { get; private set; }
		public int Right { get; private set; }
		public int Bottom { get; private set; }
		public int Width => Right - Left;
		public int Height => Bottom - Top;
		public int MeasuredWidth { get; private set; }
		public int MeasuredHeight { get; private set; }
		/// <summary>
		/// The token is always null in this stub; on Android, an attached view reports its window's
		/// token.
		/// </summary>
		public IBinder WindowToken => null;

		public event EventHandler Click;

		public virtual bool PerformClick ()
		{
			var click = Click;
			click?.Invoke (this, EventArgs.Empty);
			return click != null;
		}

		public virtual void SetBackgroundResource (int resid) => Background = Context.Resources.GetDrawable (resid);


		protected virtual void OnMeasure (int widthMeasureSpec, int heightMeasureSpec)
			=> SetMeasuredDimension (MeasureSpec.GetSize (widthMeasureSpec), MeasureSpec.GetSize (heightMeasureSpec));

		protected void SetMeasuredDimension (int measuredWidth, int measuredHeight)
		{
			MeasuredWidth = measuredWidth;
			MeasuredHeight = measuredHeight;
		}

		// Places the view; the tree's global-layout listeners hear of it.
		public void Layout (int l, int t, int r, int b)
		{
			bool changed = l != Left || t != Top || r != Right || b != Bottom;
			Left = l;
			Top = t;
			Right = r;
			Bottom = b;
			OnLayout (changed, l, t, r, b);
			// The listeners are told after every Layout call in this stub, including on child
			// views, whereas Android dispatches global layout once per traversal of the whole
			// window.
			ViewTreeObserver.DispatchOnGlobalLayout ();
		}

		protected virtual void OnLayout (bool changed, int left, int top, int right, int bottom) { }

		public virtual void Draw (Canvas canvas) => OnDraw (canvas);
		protected virtual void OnDraw (Canvas canvas) { }
		public virtual bool OnTouchEvent (MotionEvent e) => false;
		/// <summary>
		/// Invalidate and RequestLayout do nothing in this stub, whereas Android schedules a redraw
		/// or a new measure and layout pass.
		/// </summary>
		public virtual void Invalidate () { }
		public void RequestLayout () { }

		public bool Post (Action action)
		{
			Looper.MainLooper.Enqueue (action, 0);
			return true;
		}

		public bool PostDelayed (Action action, long delayMillis)
		{
			Looper.MainLooper.Enqueue (action, delayMillis);
			return true;
		}

		public ViewPropertyAnimator Animate () => new ViewPropertyAnimator (this);

		public void GetLocationInWindow (int[] location)
		{
			int x = 0, y = 0;
			for (var v = this; v != null; v = v.Parent as View) {
				x += v.Left + (int) v.TranslationX;
				y += v.Top + (int) v.TranslationY;
			}
			location [0] = x;
			location [1] = y;
		}


		public ViewTreeObserver ViewTreeObserver {
			get {
				var root = this;
				while (root.Parent is View parent)
					root = parent;
				return root.observer ?? (root.observer = new ViewTreeObserver ());
			}
		}

		public View FindViewById (int id) => FindViewById<View> (id);

		public T FindViewById<T> (int id) where T : View
		{
			var found = Find (id);
			if (found == null) {
				found = Create (LayoutInflater.ViewTypeFor (id, typeof (T)), Context);
				found.Id = id;
				if (this is ViewGroup group)
					group.AddView (found);
				else
					lookedUp [id] = found;
			}
			// A view of another type under the same id fails as Android's cast does.
			return (T) found;
		}

		internal virtual View Find (int id)
		{
			if (Id == id)
				return this;
			return lookedUp.TryGetValue (id, out var view) ? view : null;
		}

		public View FindViewWithTag (Java.Lang.Object tag) => FindTag (tag);

		internal virtual View FindTag (Java.Lang.Object tag) => Equals (Tag, tag) ? this : null;

		// The constructor inflation would use: (Context, IAttributeSet), else (Context).
		internal static View Create (Type type, Context context)
		{
			var withAttrs = type.GetConstructor (new[] { typeof (Context), typeof (IAttributeSet) });
			if (withAttrs != null)
				return (View) withAttrs.Invoke (new object[] { context, null });
			var plain = type.GetConstructor (new[] { typeof (Context) });
			return plain != null ? (View) plain.Invoke (new object[] { context }) : (View) Activator.CreateInstance (type);
		}
	}

	public class ViewGroup : View, IViewParent
	{
		readonly List<View> children = new List<View> ();

		public ViewGroup (Context context) : base (context) { }
		public ViewGroup (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ViewGroup (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		public ViewGroup (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs, defStyleAttr, defStyleRes) { }
		protected ViewGroup (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public virtual int ChildCount => children.Count;
		public virtual View GetChildAt (int index) => index >= 0 && index < children.Count ? children [index] : null;

		public virtual void AddView (View child) => AddView (child, -1);

		public virtual void AddView (View child, int index)
		{
			(child.Parent as ViewGroup)?.RemoveView (child);
			children.Insert (index < 0 || index > children.Count ? children.Count : index, child);
			child.Parent = this;
		}

		public virtual void AddView (View child, LayoutParams @params)
		{
			child.LayoutParameters = @params;
			AddView (child);
		}

		public virtual void RemoveView (View view)
		{
			if (children.Remove (view))
				view.Parent = null;
		}

		public virtual void RemoveAllViews ()
		{
			foreach (var child in children)
				child.Parent = null;
			children.Clear ();
		}

		public virtual bool OnInterceptTouchEvent (MotionEvent ev) => false;

		public override void Draw (Canvas canvas)
		{
			base.Draw (canvas);
			foreach (var child in children.ToList ())
				child.Draw (canvas);
		}

		internal override View Find (int id) => base.Find (id) ?? children.Select (c => c.Find (id)).FirstOrDefault (v => v != null);

		internal override View FindTag (Java.Lang.Object tag) => base.FindTag (tag) ?? children.Select (c => c.FindTag (tag)).FirstOrDefault (v => v != null);

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int FillParent = -1;
			public const int WrapContent = -2;

			public LayoutParams (int width, int height)
			{
				Width = width;
				Height = height;
			}

			public LayoutParams (LayoutParams source) : this (source.Width, source.Height) { }

			public int Width { get; set; }
			public int Height { get; set; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams (int width, int height) : base (width, height) { }
			public MarginLayoutParams (LayoutParams source) : base (source) { }

			public int LeftMargin { get; set; }
			public int TopMargin { get; set; }
			public int RightMargin { get; set; }
			public int BottomMargin { get; set; }

		}
	}

	public class LayoutInflater : Java.Lang.Object
	{
		// The class a layout declares, by resource id: a layout id gives its root's class, a view id
		// the class of the view with that id (e.g. a custom SurfaceView that code looks up as
		// SurfaceView). Filled by the app or the host; without an entry the asked type is made (a
		// FrameLayout for View, ViewGroup or a layout root).
		public static readonly Dictionary<int, Type> ViewTypes = new Dictionary<int, Type> ();

		internal static Type ViewTypeFor (int id, Type asked)
		{
			Type type;
			lock (ViewTypes)
				ViewTypes.TryGetValue (id, out type);
			if (type != null && asked.IsAssignableFrom (type))
				return type;
			return asked == typeof (View) || asked == typeof (ViewGroup) ? typeof (FrameLayout) : asked;
		}

		protected LayoutInflater (Context context) { Context = context; }
		protected LayoutInflater (LayoutInflater original, Context newContext) { Context = newContext; }

		public Context Context { get; }

		public static LayoutInflater From (Context context) => new LayoutInflater (context);


		public View Inflate (int resource, ViewGroup root) => Inflate (resource, root, root != null);

		public virtual View Inflate (int resource, ViewGroup root, bool attachToRoot)
		{
			var view = View.Create (ViewTypeFor (resource, typeof (View)), Context);
			if (root == null || !attachToRoot)
				return view;
			root.AddView (view);
			return root;
		}
	}

	// Applies the target values when started; nothing animates.
	public class ViewPropertyAnimator : Java.Lang.Object
	{
		readonly View view;
		float? translationX, translationY, alpha;

		internal ViewPropertyAnimator (View view) { this.view = view; }

		public long Duration { get; private set; }

		public ViewPropertyAnimator TranslationX (float value) { translationX = value; return this; }
		public ViewPropertyAnimator TranslationY (float value) { translationY = value; return this; }
		public ViewPropertyAnimator Alpha (float value) { alpha = value; return this; }
		public ViewPropertyAnimator SetDuration (long duration) { Duration = duration; return this; }

		/// <summary>
		/// Values are applied only when Start is called in this stub, whereas Android's
		/// ViewPropertyAnimator also starts on its own at the next frame.
		/// </summary>
		public void Start ()
		{
			if (translationX.HasValue)
				view.TranslationX = translationX.Value;
			if (translationY.HasValue)
				view.TranslationY = translationY.Value;
			if (alpha.HasValue)
				view.Alpha = alpha.Value;
		}
	}

	public sealed class ViewTreeObserver : Java.Lang.Object
	{
		readonly List<IOnGlobalLayoutListener> listeners = new List<IOnGlobalLayoutListener> ();


		public void AddOnGlobalLayoutListener (IOnGlobalLayoutListener listener) => listeners.Add (listener);
		public void RemoveOnGlobalLayoutListener (IOnGlobalLayoutListener victim) => listeners.Remove (victim);
		public void RemoveGlobalOnLayoutListener (IOnGlobalLayoutListener victim) => listeners.Remove (victim);

		public void DispatchOnGlobalLayout ()
		{
			foreach (var listener in listeners.ToList ())
				listener.OnGlobalLayout ();
		}

		public interface IOnGlobalLayoutListener : IJavaObject
		{
			void OnGlobalLayout ();
		}
	}

	public class WindowManagerLayoutParams : ViewGroup.LayoutParams
	{
		public WindowManagerLayoutParams () : base (MatchParent, MatchParent) { }

		public WindowManagerFlags Flags { get; set; }
	}

	public class Window : Java.Lang.Object
	{
		View decor;

		public Window (Context context) { Context = context; }

		public Context Context { get; }
		public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams ();
		public Drawable BackgroundDrawable { get; private set; }
		public WindowFeatures Features { get; private set; }

		// The window's root; the content view is its child.
		public View DecorView => decor ?? (decor = new FrameLayout (Context) { Id = Android.Resource.Id.Content });

		public void AddFlags (WindowManagerFlags flags) => Attributes.Flags |= flags;
		public void ClearFlags (WindowManagerFlags flags) => Attributes.Flags &= ~flags;
		public void SetBackgroundDrawable (Drawable drawable) => BackgroundDrawable = drawable;

		public bool RequestFeature (WindowFeatures featureId)
		{
			Features |= featureId;
			return true;
		}

		public void SetLayout (int width, int height)
		{
			Attributes.Width = width;
			Attributes.Height = height;
		}
	}

	public class KeyEvent : Java.Lang.Object { }

	public sealed class MotionEvent : Java.Lang.Object
	{
		MotionEvent () { }

		/// <summary>
		/// The meta state is ignored in this stub, whereas Android stores it in the event.
		/// </summary>
		public static MotionEvent Obtain (long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
			=> new MotionEvent { DownTime = downTime, EventTime = eventTime, Action = action, X = x, Y = y };

		public long DownTime { get; private set; }
		public long EventTime { get; private set; }
		public MotionEventActions Action { get; private set; }
		public float X { get; private set; }
		public float Y { get; private set; }
		public float GetX () => X;
		public float GetY () => Y;
		public void Recycle () { }
	}

	// Single taps only: an Up reports OnSingleTapUp.
	public class GestureDetector : Java.Lang.Object
	{
		readonly IOnGestureListener listener;

		public GestureDetector (IOnGestureListener listener) { this.listener = listener; }
		public GestureDetector (Context context, IOnGestureListener listener) { this.listener = listener; }

		public virtual bool OnTouchEvent (MotionEvent ev)
		{
			switch (ev.Action) {
			case MotionEventActions.Down: return listener.OnDown (ev);
			case MotionEventActions.Up: return listener.OnSingleTapUp (ev);
			default: return false;
			}
		}

		public interface IOnGestureListener : IJavaObject
		{
			bool OnDown (MotionEvent e);
			bool OnFling (MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
			void OnLongPress (MotionEvent e);
			bool OnScroll (MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
			void OnShowPress (MotionEvent e);
			bool OnSingleTapUp (MotionEvent e);
		}

		public interface IOnDoubleTapListener : IJavaObject
		{
			bool OnDoubleTap (MotionEvent e);
			bool OnDoubleTapEvent (MotionEvent e);
			bool OnSingleTapConfirmed (MotionEvent e);
		}

		public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener, IOnDoubleTapListener
		{
			public virtual bool OnDown (MotionEvent e) => false;
			public virtual bool OnFling (MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
			public virtual void OnLongPress (MotionEvent e) { }
			public virtual bool OnScroll (MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
			public virtual void OnShowPress (MotionEvent e) { }
			public virtual bool OnSingleTapUp (MotionEvent e) => false;
			public virtual bool OnDoubleTap (MotionEvent e) => false;
			public virtual bool OnDoubleTapEvent (MotionEvent e) => false;
			public virtual bool OnSingleTapConfirmed (MotionEvent e) => false;
		}
	}

	// Events carry one pointer, so no pinch is ever seen.
	public class ScaleGestureDetector : Java.Lang.Object
	{
		public ScaleGestureDetector (Context context, IOnScaleGestureListener listener) { }

		public float ScaleFactor => 1;
		public bool IsInProgress => false;

		public virtual bool OnTouchEvent (MotionEvent ev) => false;

		public interface IOnScaleGestureListener : IJavaObject
		{
			bool OnScale (ScaleGestureDetector detector);
			bool OnScaleBegin (ScaleGestureDetector detector);
			void OnScaleEnd (ScaleGestureDetector detector);
		}

		public class SimpleOnScaleGestureListener : Java.Lang.Object, IOnScaleGestureListener
		{
			public virtual bool OnScale (ScaleGestureDetector detector) => false;
			public virtual bool OnScaleBegin (ScaleGestureDetector detector) => true;
			public virtual void OnScaleEnd (ScaleGestureDetector detector) { }
		}
	}

	public enum MenuPerformFlags
	{
		None = 0,
	}

	public interface IMenuItem : IJavaObject
	{
		int ItemId { get; }
		int GroupId { get; }
		int Order { get; }
		Java.Lang.ICharSequence TitleFormatted { get; }
		IMenuItem SetTitle (Java.Lang.ICharSequence title);
		IMenuItem SetTitle (string title);
	}

	public interface IMenu : IJavaObject
	{
		IMenuItem Add (int groupId, int itemId, int order, string title);
		IMenuItem Add (string title);
		IMenuItem FindItem (int id);
		IMenuItem GetItem (int index);
		int Size ();
		void Clear ();
		// Acts as a tap on the item: the menu's click listener gets it.
		bool PerformIdentifierAction (int id, MenuPerformFlags flags);
	}

	// The menu of a PopupMenu; a performed item is handed to the owner.
	sealed class Menu : Java.Lang.Object, IMenu
	{
		readonly List<IMenuItem> items = new List<IMenuItem> ();
		readonly Func<IMenuItem, bool> clicked;

		public Menu (Func<IMenuItem, bool> clicked) { this.clicked = clicked; }

		public IMenuItem Add (int groupId, int itemId, int order, string title)
		{
			var item = new MenuItem (groupId, itemId, order, title);
			items.Add (item);
			return item;
		}

		public IMenuItem Add (string title) => Add (0, 0, 0, title);
		public IMenuItem FindItem (int id) => items.FirstOrDefault (i => i.ItemId == id);
		public IMenuItem GetItem (int index) => items [index];
		public int Size () => items.Count;
		public void Clear () => items.Clear ();

		public bool PerformIdentifierAction (int id, MenuPerformFlags flags)
		{
			var item = FindItem (id);
			return item != null && clicked (item);
		}

		sealed class MenuItem : Java.Lang.Object, IMenuItem
		{
			public MenuItem (int groupId, int itemId, int order, string title)
			{
				GroupId = groupId;
				ItemId = itemId;
				Order = order;
				TitleFormatted = new Java.Lang.String (title);
			}

			public int ItemId { get; }
			public int GroupId { get; }
			public int Order { get; }
			public Java.Lang.ICharSequence TitleFormatted { get; private set; }

			public IMenuItem SetTitle (Java.Lang.ICharSequence title)
			{
				TitleFormatted = title;
				return this;
			}

			public IMenuItem SetTitle (string title) => SetTitle (new Java.Lang.String (title));
		}
	}

	public interface ISurfaceHolderCallback : IJavaObject
	{
		void SurfaceCreated (ISurfaceHolder holder);
		void SurfaceChanged (ISurfaceHolder holder, [GeneratedEnum] Format format, int width, int height);
		void SurfaceDestroyed (ISurfaceHolder holder);
	}

	public interface ISurfaceHolder : IJavaObject
	{
		void AddCallback (ISurfaceHolderCallback callback);
		void RemoveCallback (ISurfaceHolderCallback callback);
	}

	public class SurfaceView : View
	{
		sealed class SurfaceHolder : Java.Lang.Object, ISurfaceHolder
		{
			/// <summary>
			/// Callbacks are stored but never called in this stub, so SurfaceCreated,
			/// SurfaceChanged and SurfaceDestroyed never arrive, unlike on Android, where they
			/// follow the surface's life.
			/// </summary>
			readonly List<ISurfaceHolderCallback> callbacks = new List<ISurfaceHolderCallback> ();
			public void AddCallback (ISurfaceHolderCallback callback) => callbacks.Add (callback);
			public void RemoveCallback (ISurfaceHolderCallback callback) => callbacks.Remove (callback);
		}

		ISurfaceHolder holder;

		public SurfaceView (Context context) : base (context) { }
		public SurfaceView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public SurfaceView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected SurfaceView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public ISurfaceHolder Holder => holder ?? (holder = new SurfaceHolder ());
	}
}

namespace Android.Views.InputMethods
{
	public enum ImeAction
	{
		Unspecified = 0,
		None = 1,
		Go = 2,
		Search = 3,
		Send = 4,
		Next = 5,
		Done = 6,
	}

	[Flags]
	public enum HideSoftInputFlags
	{
		None = 0,
		ImplicitOnly = 1,
	}

	// There is no soft keyboard.
	public class InputMethodManager : Java.Lang.Object
	{
		public bool HideSoftInputFromWindow (Android.OS.IBinder windowToken, HideSoftInputFlags flags) => false;
	}
}
