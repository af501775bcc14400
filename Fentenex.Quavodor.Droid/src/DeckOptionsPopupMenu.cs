/*
 * Builds a popup menu of deck actions (rename folder, edit presenter, edit location, select and
 * delete), with titles translated through the localisation service and the delete entry drawn in
 * red.
 */
using Android;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using MvvmCross;
using Fentenex.Quavodor.Core.Services.Interfaces;

namespace Fentenex.Quavodor.Droid
{
    public class DeckOptionsPopupMenu : PopupMenu
    {
		II18nService _i18n;
		/// <summary>
		/// Resolved from the MvvmCross IoC container on first read and cached in _i18n. The
		/// constructor's first Translate call triggers that lookup.
		/// </summary>
		public II18nService I18n
		{
			get
			{
				if (_i18n == null)
				{
					_i18n = Mvx.IoCProvider.Resolve<II18nService>();
				}
				return _i18n;
			}
		}

        public DeckOptionsPopupMenu(Context context, View view, bool sharePdf = true, bool shareImages = true) : base(context, view)
        {
            this.Menu.Add(1, (int)EDeckOptions.RenameFolder, 1, I18n.Translate("Decks-Options-Rename-Folder"));
            this.Menu.Add(1, (int)EDeckOptions.EditPresentor, 1, I18n.Translate("Decks-Options-Edit-Presenter"));
            this.Menu.Add(1, (int)EDeckOptions.EditLocation, 1, I18n.Translate("Decks-Options-Edit-Location"));
            this.Menu.Add(1, (int)EDeckOptions.Select, 1, I18n.Translate("Select"));

            // Added with an empty title and then given a SpannableString, so a ForegroundColorSpan
            // can colour the whole translated text red. Item ids come from EDeckOptions so a click
            // handler can cast ItemId back to the option.
            var deleteItem = this.Menu.Add(1, (int)EDeckOptions.DeleteFolder, 1, "");
            var spannable = new SpannableString(I18n.Translate("Delete"));
            spannable.SetSpan(new ForegroundColorSpan(Android.Graphics.Color.Red), 0, spannable.Length(), 0);
            deleteItem.SetTitle(spannable);
        }
    }
}
