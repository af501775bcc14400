/*
 * Chooses item layouts by each item's runtime type. NewSnapshot uses item_deck_snapshot_new and
 * Snapshot uses cell_list, and the layout id doubles as the view type.
 */
using System;
using System.Collections.Generic;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;
using Fentenex.Quavodor.Core.Model;

namespace Fentenex.Quavodor.Droid
{
    public class SnapshotTypeTemplateSelector : IMvxTemplateSelector
    {
        readonly Dictionary<Type, int> typeMapping =
            new Dictionary<Type, int>
            {
                { typeof(NewSnapshot), Resource.Layout.item_deck_snapshot_new },
                { typeof(Snapshot), Resource.Layout.cell_list }
            };

        public int ItemTemplateId { get; set; }

        public int GetItemViewType(object forItemObject)
        {
            // Looks up the exact runtime type. A subclass or any unmapped type throws
            // KeyNotFoundException, and a null item throws NullReferenceException.
            return typeMapping[forItemObject.GetType()];
        }

        public int GetItemLayoutId(int fromViewType)
        {
            // The view type already is the layout id, so it is returned unchanged.
            return fromViewType;
        }
    }
}
