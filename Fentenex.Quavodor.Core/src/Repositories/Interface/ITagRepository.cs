/*
 * Tag storage on IBaseRepository with lookups by TagType or relation id, an update-or-insert, and
 * a text filter over a deck dictionary that returns strings. A tag and its relation are removed by
 * separate methods.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Fentenex.Quavodor.Core.Model;

namespace Fentenex.Quavodor.Core.Repositories.Interface
{
    public interface ITagRepository : IBaseRepository<Tag>
    {
        Task<IEnumerable<Tag>> GetAllByTypeAsync(TagType type);
        Task InsertOrUpdateTagAsync(Tag tag);
        Task<List<string>> GetByFilterAsync(string filter, Dictionary<string, Deck> allDecks);
        Task<IEnumerable<Tag>> GetAllTagsFromRelationIdAsync(string relationId, TagType type);
        Task RemoveTagRelationAsync(Tag tag);
        Task RemoveTag(Tag tag);
    }
}
