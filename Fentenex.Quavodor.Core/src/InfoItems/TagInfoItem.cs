/*
 * Holds one Tag for binding; the constructor stores it even when it is null.
 */
using Fentenex.Quavodor.Core.Model;

namespace Fentenex.Quavodor.Core.InfoItems
{
    public class TagInfoItem
    {
        public Tag Tag { get; set; }

        public TagInfoItem(Tag tag)
        {
            Tag = tag;
        }
    }
}
