/*
 * Picks a RecyclerView layout for each item from the item's exact runtime type.
 */
using System;
using System.Collections.Generic;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;
using Fentenex.Quavodor.Core.InfoItems;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// The layouts for the entries and the add row of EditDeckInfoView's list.
    /// </summary>
    public class InfoItemTemplateSelector : IMvxTemplateSelector
    {
        /// <summary>
        /// The layout resource id also serves as the view type, so GetItemLayoutId returns its
        /// input unchanged.
        /// </summary>
        readonly Dictionary<Type, int> typeMapping =
            new Dictionary<Type, int>
            {
                { typeof(TextInputInfoItem), Resource.Layout.item_info_text },
                { typeof(EditInfoAddItem), Resource.Layout.item_info_add }
            };

        public int ItemTemplateId { get; set; }

        public int GetItemViewType(object forItemObject)
        {
            // Looks up the exact type, so an item of any other type, a subclass included, throws
            // KeyNotFoundException.
            return typeMapping[forItemObject.GetType()];
        }

        public int GetItemLayoutId(int fromViewType)
        {
            return fromViewType;
        }
    }
}
