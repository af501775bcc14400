using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Relations.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;

namespace Fentenex.Quavodor.Core.Repositories
{
    /// <summary>
    /// Tags are rows keyed by TagId; which deck or snapshot carries a tag is kept in TagRelation
    /// rows, because Tag.RelationId is not stored.
    /// </summary>
    public class TagRepository : BaseRepository<Tag>, ITagRepository
    {
        private readonly ITagRelationRepository _tagRelationRepository;

        public TagRepository(ITagRelationRepository tagRelationRepository)
        {
            _tagRelationRepository = tagRelationRepository;
        }

        public async Task<IEnumerable<Tag>> GetAllByTypeAsync(TagType type)
        {
            return await GetAsync<Tag>(x => x.Type == type);
        }

        /// <summary>
        /// Stores the tag by TagId, then links it to tag.RelationId when one is set.
        /// </summary>
        public async Task InsertOrUpdateTagAsync(Tag tag)
        {
            var stored = await GetAsync(x => x.TagId == tag.TagId);
            if (stored == null)
            {
                await InsertAsync(tag);
            }
            else
            {
                tag.Id = stored.Id;
                await UpdateAsync(tag);
            }

            if (!string.IsNullOrEmpty(tag.RelationId))
            {
                await _tagRelationRepository.InsertOrUpdateRelationAsync(tag);
            }
        }

        /// <summary>
        /// Ids among allDecks of the decks that carry a tag whose text contains the filter.
        /// </summary>
        public async Task<List<string>> GetByFilterAsync(string filter, Dictionary<string, Deck> allDecks)
        {
            var tagIds = (await GetAsync<Tag>(x => x.Content.ToLower().Contains(filter))).Select(x => x.TagId).Distinct().ToList();
            if (tagIds.Count == 0)
            {
                return new List<string>();
            }

            var relations = await _tagRelationRepository.GetAsync<TagRelation>(x => tagIds.Contains(x.TagID));
            return relations.Select(x => x.RelationID).Distinct().Where(allDecks.ContainsKey).ToList();
        }

        public async Task<IEnumerable<Tag>> GetAllTagsFromRelationIdAsync(string relationId, TagType type)
        {
            var relations = await _tagRelationRepository.GetAsync<TagRelation>(x => x.RelationID == relationId && x.TagType == type);
            var tagIds = relations.Select(x => x.TagID).Distinct().ToList();
            if (tagIds.Count == 0)
            {
                return new List<Tag>();
            }

            var tags = (await GetAsync<Tag>(x => tagIds.Contains(x.TagId))).ToList();
            foreach (var tag in tags)
            {
                tag.RelationId = relationId;
            }
            return tags;
        }

        public async Task RemoveTagRelationAsync(Tag tag)
        {
            await _tagRelationRepository.DeleteRelationAsync(tag.TagId, tag.RelationId);
        }

        /// <summary>
        /// Deletes the tag and every link to it.
        /// </summary>
        public async Task RemoveTag(Tag tag)
        {
            var relations = await _tagRelationRepository.GetAsync<TagRelation>(x => x.TagID == tag.TagId);
            foreach (var relation in relations)
            {
                await _tagRelationRepository.DeleteAsync(relation);
            }

            var stored = await GetAsync(x => x.TagId == tag.TagId);
            if (stored != null)
            {
                await DeleteAsync(stored);
            }
        }
    }
}
