/*
 * Wraps a tag list for binding; passing a List keeps that same instance, while any other sequence
 * is copied into a new list.
 */
using System.Collections.Generic;
using Fentenex.Quavodor.Core.Model;

namespace Fentenex.Quavodor.Core.InfoItems
{
    public class TagListInfoItem
    {
        public List<Tag> Items { get; set; }

        public TagListInfoItem(List<Tag> items)
        {
            Items = items;
        }

        public TagListInfoItem(IEnumerable<Tag> items)
        {
            Items = new List<Tag>(items);
        }
    }
}
