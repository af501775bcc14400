/*
 * TagRelation storage that adds an update-or-insert built from a Tag, plus deletes for one
 * tag-and-deck pair or for every relation of a deck.
 */
using System.Threading.Tasks;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Relations.Model;

namespace Fentenex.Quavodor.Core.Repositories.Interface
{
    public interface ITagRelationRepository : IBaseRepository<TagRelation>
    {
        Task InsertOrUpdateRelationAsync(Tag tag);
		Task DeleteRelationAsync(string tagId, string deckId);
		Task DeleteAllRelationsByDeckIdAsync(string deckId);
    }
}
