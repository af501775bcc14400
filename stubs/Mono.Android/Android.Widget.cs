// Stand-in for Mono.Android (not served here): Android.Widget. Widgets keep their state and raise
// their events when it changes (setting Text raises TextChanged, Checked raises CheckedChange,
// PerformClick raises Click, Menu.PerformIdentifierAction raises a PopupMenu's MenuItemClick).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;

namespace Android.Widget
{
	/// <summary>
	/// Android widgets kept as plain managed state: setters store their values and raise the
	/// matching event at once, and nothing is measured or drawn except an ImageView's drawable.
	/// Most members act as Android's do; the notes below mark where this stub does less.
	/// </summary>
	public enum Orientation
	{
		Horizontal = 0,
		Vertical = 1,
	}

	public enum ChoiceMode
	{
		None = 0,
		Single = 1,
		Multiple = 2,
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout (Context context) : base (context) { }
		public FrameLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public FrameLayout (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected FrameLayout (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout (Context context) : base (context) { }
		public LinearLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public LinearLayout (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected LinearLayout (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public virtual Orientation Orientation { get; set; }
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout (Context context) : base (context) { }
		public RelativeLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public RelativeLayout (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected RelativeLayout (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	public class ProgressBar : View
	{
		public ProgressBar (Context context) : base (context) { }
		public ProgressBar (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	public class TextView : View
	{
		ICharSequence text = new Java.Lang.String ("");

		public TextView (Context context) : base (context) { }
		public TextView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public TextView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected TextView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public virtual string Text {
			get => text.ToString ();
			set => TextFormatted = new Java.Lang.String (value);
		}

		public virtual ICharSequence TextFormatted {
			get => text;
			set {
				int before = text.Length ();
				text = value ?? new Java.Lang.String ("");
				TextChanged?.Invoke (this, new TextChangedEventArgs (text.ToString (), 0, before, text.Length ()));
			}
		}

		public virtual string Hint { get; set; }
		public virtual float TextSize { get; set; }
		public ColorStateList TextColors { get; private set; }

		public int Length () => text.Length ();

		public void SetTextColor (ColorStateList colors) => TextColors = colors;
		public void SetTextColor (Color color) => TextColors = new ColorStateList (new[] { new int [0] }, new[] { color.ToArgb () });

		public event EventHandler<TextChangedEventArgs> TextChanged;
		/// <summary>
		/// Nothing in this stub raises EditorAction, while Android raises it when the keyboard's
		/// action key is pressed.
		/// </summary>
		public event EventHandler<EditorActionEventArgs> EditorAction;


		public class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs (bool handled, ImeAction actionId, KeyEvent @event)
			{
				Handled = handled;
				ActionId = actionId;
				Event = @event;
			}

			public bool Handled { get; set; }
			public ImeAction ActionId { get; }
			public KeyEvent Event { get; }
		}
	}

	public class EditText : TextView
	{
		public EditText (Context context) : base (context) { }
		public EditText (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public EditText (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected EditText (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public int SelectionStart { get; private set; }
		public int SelectionEnd { get; private set; }

		public void SetSelection (int index) => SetSelection (index, index);

		/// <summary>
		/// Indexes are stored unchecked here; Android's SetSelection throws
		/// IndexOutOfBoundsException for an index beyond the text's length.
		/// </summary>
		public void SetSelection (int start, int stop)
		{
			SelectionStart = start;
			SelectionEnd = stop;
		}
	}

	public class Button : TextView
	{
		public Button (Context context) : base (context) { }
		public Button (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public Button (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected Button (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	public class CompoundButton : Button
	{
		bool isChecked;

		public CompoundButton (Context context) : base (context) { }
		public CompoundButton (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected CompoundButton (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public virtual bool Checked {
			get => isChecked;
			set {
				if (isChecked == value)
					return;
				isChecked = value;
				CheckedChange?.Invoke (this, new CheckedChangeEventArgs (value));
			}
		}

		public virtual void Toggle () => Checked = !Checked;

		// A tap on a compound button toggles it.
		public override bool PerformClick ()
		{
			Toggle ();
			return base.PerformClick ();
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs (bool isChecked) { IsChecked = isChecked; }
			public bool IsChecked { get; }
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox (Context context) : base (context) { }
		public CheckBox (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected CheckBox (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	public class RadioButton : CompoundButton
	{
		public RadioButton (Context context) : base (context) { }
		public RadioButton (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	public class RadioGroup : LinearLayout
	{
		public RadioGroup (Context context) : base (context) { }
		public RadioGroup (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public int CheckedRadioButtonId { get; private set; } = -1;

		/// <summary>
		/// Only the id is kept: unlike Android, no child RadioButton is checked or unchecked, and
		/// checking a child RadioButton does not reach this group.
		/// </summary>
		public void Check (int id)
		{
			if (CheckedRadioButtonId == id)
				return;
			CheckedRadioButtonId = id;
			CheckedChange?.Invoke (this, new CheckedChangeEventArgs (id));
		}


		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs (int checkedId) { CheckedId = checkedId; }
			public int CheckedId { get; }
		}
	}

	public class ImageView : View
	{
		public ImageView (Context context) : base (context) { }
		public ImageView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ImageView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected ImageView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public virtual Drawable Drawable { get; private set; }
		public Android.Net.Uri ImageUri { get; private set; }

		public virtual void SetImageDrawable (Drawable drawable) => Drawable = drawable;
		public virtual void SetImageBitmap (Bitmap bm) => Drawable = new BitmapDrawable (Context.Resources, bm);

		public virtual void SetImageResource (int resId)
		{
			ImageUri = null;
			Drawable = resId == 0 ? null : Context.Resources.GetDrawable (resId);
		}

		/// <summary>
		/// Android loads the image from the URI; this stub only records it and leaves no drawable,
		/// so OnDraw draws nothing.
		/// </summary>
		public virtual void SetImageURI (Android.Net.Uri uri)
		{
			ImageUri = uri;
			Drawable = null;
		}

		protected override void OnDraw (Canvas canvas) => Drawable?.Draw (canvas);
	}

	public class ImageButton : ImageView
	{
		public ImageButton (Context context) : base (context) { }
		public ImageButton (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ImageButton (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected ImageButton (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	public interface IListAdapter : IJavaObject
	{
		int Count { get; }
		Java.Lang.Object GetItem (int position);
		long GetItemId (int position);
		View GetView (int position, View convertView, ViewGroup parent);
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
	{
		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem (int position);
		public abstract long GetItemId (int position);
		public abstract View GetView (int position, View convertView, ViewGroup parent);
		/// <summary>
		/// Empty here; on Android it notifies the registered observers so an attached list view
		/// reloads its items.
		/// </summary>
		public virtual void NotifyDataSetChanged () { }
	}

	public class AdapterView : ViewGroup
	{
		public AdapterView (Context context) : base (context) { }
		public AdapterView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public AdapterView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected AdapterView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public IOnItemClickListener OnItemClickListener { get; set; }

		/// <summary>
		/// No member of this stub raises ItemClick or calls OnItemClickListener; Android does both
		/// when an item is clicked through PerformItemClick.
		/// </summary>
		public event EventHandler<ItemClickEventArgs> ItemClick;


		public interface IOnItemClickListener : IJavaObject
		{
			void OnItemClick (AdapterView parent, View view, int position, long id);
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs (AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}
	}

	public class AbsListView : AdapterView
	{
		readonly HashSet<int> checkedItems = new HashSet<int> ();

		public AbsListView (Context context) : base (context) { }
		public AbsListView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public AbsListView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected AbsListView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public virtual IListAdapter Adapter { get; set; }
		public virtual ChoiceMode ChoiceMode { get; set; }
		public int CheckedItemPosition { get; private set; } = -1;

		/// <summary>
		/// Unlike Android, which ignores this in ChoiceMode.None, the stub records the position in
		/// every mode, and CheckedItemPosition follows the last checked position even in Multiple
		/// mode, where Android reports -1.
		/// </summary>
		public virtual void SetItemChecked (int position, bool value)
		{
			if (ChoiceMode != ChoiceMode.Multiple && value)
				checkedItems.Clear ();
			if (value)
				checkedItems.Add (position);
			else
				checkedItems.Remove (position);
			CheckedItemPosition = value ? position : CheckedItemPosition == position ? -1 : CheckedItemPosition;
		}

	}

	public class ListView : AbsListView
	{
		public ListView (Context context) : base (context) { }
		public ListView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ListView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected ListView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	public class GridView : AbsListView
	{
		public GridView (Context context) : base (context) { }
		public GridView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public GridView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected GridView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	public class PopupMenu : Java.Lang.Object
	{
		public PopupMenu (Context context, View anchor)
		{
			Anchor = anchor;
			Menu = new Android.Views.Menu (OnItemClicked);
		}

		public View Anchor { get; }
		public IMenu Menu { get; }
		public bool IsShowing { get; private set; }

		public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

		public virtual void Show () => IsShowing = true;
		public virtual void Dismiss () => IsShowing = false;

		bool OnItemClicked (IMenuItem item)
		{
			var handler = MenuItemClick;
			if (handler == null)
				return false;
			var args = new MenuItemClickEventArgs (true, item);
			handler (this, args);
			Dismiss ();
			return args.Handled;
		}

		public class MenuItemClickEventArgs : EventArgs
		{
			public MenuItemClickEventArgs (bool handled, IMenuItem item)
			{
				Handled = handled;
				Item = item;
			}

			public bool Handled { get; set; }
			public IMenuItem Item { get; }
		}
	}

	public class PopupWindow : Java.Lang.Object
	{
		public PopupWindow () { }
		public PopupWindow (Context context) { }
		public PopupWindow (View contentView) { ContentView = contentView; }
		public PopupWindow (View contentView, int width, int height) : this (contentView, width, height, false) { }

		public PopupWindow (View contentView, int width, int height, bool focusable)
		{
			ContentView = contentView;
			Width = width;
			Height = height;
			Focusable = focusable;
		}

		public View ContentView { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public bool Focusable { get; set; }
		public bool OutsideTouchable { get; set; }
		public Drawable Background { get; private set; }
		public bool IsShowing { get; private set; }
		// Where it was last shown (ShowAtLocation).
		public int X { get; private set; }
		public int Y { get; private set; }

		public event EventHandler DismissEvent;

		public void SetBackgroundDrawable (Drawable background) => Background = background;

		public virtual void ShowAtLocation (View parent, GravityFlags gravity, int x, int y)
		{
			X = x;
			Y = y;
			IsShowing = true;
		}


		public virtual void Dismiss ()
		{
			if (!IsShowing)
				return;
			IsShowing = false;
			DismissEvent?.Invoke (this, EventArgs.Empty);
		}
	}
}
