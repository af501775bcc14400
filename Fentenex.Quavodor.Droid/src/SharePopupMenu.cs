/*
 * Popup menu whose share and save entries can be switched on or off in pairs. Each entry's item id
 * is an EShareType value cast to int, so a click handler can map MenuItem.ItemId back to the share
 * type.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross;
using Fentenex.Quavodor.Core.Services.Interfaces;

namespace Fentenex.Quavodor.Droid
{
    public class SharePopupMenu : PopupMenu
    {
        private II18nService _i18n;
        /// <summary>
        /// Resolved from the MvvmCross IoC container on first use and then cached.
        /// </summary>
        public II18nService I18n => _i18n ?? (_i18n = Mvx.IoCProvider.Resolve<II18nService>());

        public SharePopupMenu(Context context, View view, bool sharePdf = true, bool shareImages = true) : base(context, view)
        {
            if (shareImages)
            {
                // All entries share group 1 and order 1, so they appear in the order they are
                // added.
                Menu.Add(1, (int)EShareType.SaveToGalleryWithRemarks, 1, I18n.Translate("Decks-Options-SaveToGalleryWithRemarks"));
                Menu.Add(1, (int)EShareType.SaveToGalleryWithoutRemarks, 1, I18n.Translate("Decks-Options-SaveToGalleryWithoutRemarks"));
            }

            // With both flags false the menu has no entries.
            if (sharePdf)
            {
                Menu.Add(1, (int)EShareType.SharePdfWithRemarks, 1, I18n.Translate("Decks-Options-ShareWithRemarks"));
                Menu.Add(1, (int)EShareType.SharePdfWithoutRemarks, 1, I18n.Translate("Decks-Options-ShareWithoutRemarks"));
            }
        }
    }
}
