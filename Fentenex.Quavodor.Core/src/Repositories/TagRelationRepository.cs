/*
 * Keeps a link record for each tag id and related-object id pair, built from a Tag's TagId,
 * RelationId and Type. Insert-or-update looks the pair up and either creates a record under a
 * fresh GUID id or rewrites the existing one. Deletion works by the pair or by the related-object
 * id alone.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Relations.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;

namespace Fentenex.Quavodor.Core.Repositories
{
    public class TagRelationRepository : BaseRepository<TagRelation>, ITagRelationRepository
    {
        public async Task InsertOrUpdateRelationAsync(Tag tag)
        {
            // The update branch writes back the same TagID and RelationID it matched on, so in
            // practice only TagType changes there.
            var relation = await this.GetAsync(x => x.TagID == tag.TagId && x.RelationID == tag.RelationId);
            if (relation == null)
            {
                var newRelation = new TagRelation()
                {
                    Id = Guid.NewGuid().ToString(),
                    TagID = tag.TagId,
                    RelationID = tag.RelationId,
                    TagType = tag.Type
                };
                await this.InsertAsync(newRelation);
            }
            else {
                relation.TagID = tag.TagId;
                relation.RelationID = tag.RelationId;
                relation.TagType = tag.Type;
                await UpdateAsync(relation);
            }

        }

        public async Task DeleteRelationAsync(string tagId, string relationId)
        {
            var relation = await this.GetAsync(x => x.TagID == tagId && x.RelationID == relationId);
            // A pair with no link is a no-op.
            if (relation != null)
            {
                await this.DeleteAsync(relation);
            }
        }

        public async Task DeleteAllRelationsByDeckIdAsync(string relationId)
        {
            // Matches on RelationID only, so every tag link pointing at the given id is removed,
            // one awaited delete at a time.
            var relations = await this.GetAsync<IEnumerable<TagRelation>>(x => x.RelationID == relationId);
            foreach (var relation in relations)
            {
                await this.DeleteAsync(relation);
            }
        }
    }
}
