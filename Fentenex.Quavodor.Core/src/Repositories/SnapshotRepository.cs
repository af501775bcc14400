/*
 * Stores and queries Snapshot records on top of BaseRepository, stamping the capture time on
 * insert and setting the IsUpdated flag on update. Deletes cascade in a fixed order: a snapshot's
 * annotations go first, then (in DeleteBySnapshotAsync) its stored files through the file service,
 * then the record itself; deleting a deck repeats that for each of its snapshots. Search
 * lowercases the query and matches snapshot names, annotation content or tag content. Annotation
 * and tag hits are turned into snapshot ids through the annotation, tag and tag-relation
 * repositories, and the search-all path merges the three result sets.
 */
using System;
using Fentenex.Quavodor.Core.Model;
using System.Collections.Generic;
using System.Threading.Tasks;
using Fentenex.Quavodor.Core.Repositories.Interface;
using System.Linq;
using System.Linq.Expressions;
using Fentenex.Quavodor.Core.Utils.Extensions;
using Fentenex.Quavodor.Core.Utils.Common;

namespace Fentenex.Quavodor.Core.Repositories
{
    public class SnapshotRepository : BaseRepository<Snapshot>, ISnapshotRepository
    {
        /// <summary>
        /// Used both for removing a snapshot's annotations and for finding snapshots by annotation
        /// text.
        /// </summary>
        readonly IAnnotationRepository _annotationRepository;
        readonly ITagRepository _tagRepository;
        readonly ITagRelationRepository _tagRelationRepository;
        readonly IFileService _fileService;

        /// <summary>
        /// All four collaborators are injected here and the repository holds no other state.
        /// </summary>
        public SnapshotRepository(IAnnotationRepository annotationRepository,ITagRepository tagRepository, IFileService fileService,ITagRelationRepository tagRelationRepository)
        {
            _annotationRepository = annotationRepository;
            _tagRepository = tagRepository;
            _fileService = fileService;
            _tagRelationRepository = tagRelationRepository;
        }

        public async Task InsertAsync(Snapshot snapshot)
        {
            // Overwrites any value the caller set, so the stored capture time is always the moment
            // of insertion, in local time.
            snapshot.SnapshotTakenAt = System.DateTime.Now;
            await base.InsertAsync(snapshot);
        }

        public async Task DeleteAsync(Snapshot snapshot)
        {
            await base.DeleteAsync(snapshot);
        }

        public async Task UpdateAsync(Snapshot snapshot)
        {
            // Every update through this overload sets the flag; the two-argument overload lets the
            // caller set or clear it instead.
            snapshot.IsUpdated = true;
            await base.UpdateAsync(snapshot);
        }

        public async Task DeleteByIdAsync(string id)
        {
            // Annotations are removed by id before the snapshot is even looked up; stored files
            // are left alone on this path, unlike DeleteBySnapshotAsync.
            await _annotationRepository.DeleteBySnapshotIdAsync(id);
            var snapshot = await GetAsync(x => x.Id == id);
            await DeleteAsync(snapshot);
        }

        public async Task<IEnumerable<Snapshot>> GetByDeckIdAsync(string deckId)
        {
            // Ascending Index gives the snapshots in their order within the deck.
            return await GetAsync(x => x.DeckId == deckId, orderBy: x => x.Index);
        }

        public async Task DeleteBySnapshotAsync(Snapshot snapshot)
        {
            // Dependents go first: annotations by snapshot id, then files located by both snapshot
            // id and deck id, and the record last.
            await this._annotationRepository.DeleteBySnapshotIdAsync(snapshot.Id);
            await this._fileService.DeleteSnapshotById(snapshot.Id,snapshot.DeckId);
            await this.DeleteAsync(snapshot);
        }

        public async Task DeleteByDeckAsync(string deckId)
        {
            var snapshotsInDeck = await this.GetByDeckIdAsync(deckId);
            // Each snapshot is deleted with its own awaited call, one after another; if one fails,
            // the ones before it are already gone and the rest are not processed.
            foreach (var snapshot in snapshotsInDeck)
            {
                await this.DeleteBySnapshotAsync(snapshot);
            }
        }

        public async Task<Snapshot> GetFirstInDeckAsync(string deckId)
        {
            // Lowest Index wins; an empty deck yields null.
            return (await GetAsync(x => x.DeckId == deckId, orderBy: x=>x.Index)).FirstOrDefault();
        }

        public async Task<IEnumerable<Snapshot>> GetSmallSnapshotsAsync(string deckId, int? count = null)
        {
            // Newest first by SnapshotTakenAtDouble; with a null count every match is returned,
            // and a count of 3 on a deck of 10 returns the three most recent.
            var snapshots = (await GetAsync<Snapshot>(x => x.DeckId == deckId)).OrderByDescending(x => x.SnapshotTakenAtDouble);
            return count.HasValue ? snapshots.Take(count.Value) : snapshots; 
        }

        public async Task<Snapshot> GetSmallSnapshotAsync(string snapshotId)
        {
            return await GetAsync(x => x.Id == snapshotId);
        }

        public async Task<long> GetCountInDeckAsync(string deckId)
        {
            return await GetCountAsync(x => x.DeckId == deckId);
        }

        public async Task<IEnumerable<Snapshot>> GetSnapshotsByDeckIdsAsync(List<string> deckIds)
        {
            // An empty deckIds list matches nothing.
            return await GetAsync<Snapshot>(x => deckIds.Contains(x.DeckId));
        }

        public async Task UpdateAsync(Snapshot snapshot,bool isUpdated){
            snapshot.IsUpdated = isUpdated;
            await base.UpdateAsync(snapshot);
        }

        public async Task<IEnumerable<Snapshot>> SearchSnapshots(SearchCategory searchCategory, string searchString)
        {
            // The query is lowercased once and each predicate lowercases the field, so matching
            // ignores case.
            searchString = searchString.ToLower();
            // An empty query returns no results rather than every snapshot.
            if (searchString.Length > 0)
            {
                switch (searchCategory)
                {
                    case SearchCategory.SearchAll:
                        {
                            return await this.SearchSnapshotsContaining(searchString);
                        }
                    case SearchCategory.SearchAnnotations:
                        {
                            return await this.SearchSnapshotsWithAnnotationsContaining(searchString);
                        }
                    case SearchCategory.SearchTags:
                        {
                            return await this.SearchSnapshotsWithTagsContaining(searchString);
                        }
                    default:
                        {
                            // Any other category falls back to a name-only match.
                            return await GetAsync<Snapshot>(x => x.Name.ToLower().Contains(searchString));
                        }
                }
            }
            else
            {
                return Enumerable.Empty<Snapshot>();
            }
        }

        async Task<IEnumerable<Snapshot>> SearchSnapshotsContaining(string searchString)
        {
            var snapshotsWithTitle = await GetAsync<Snapshot>(x =>x.Name.ToLower().Contains(searchString));
            var snapshotsWithAnnotations = await this.SearchSnapshotsWithAnnotationsContaining(searchString);
            var snapshotsWithTags = await this.SearchSnapshotsWithTagsContaining(searchString);
            // Duplicates are removed by Id, so a snapshot matched by both its name and a tag
            // appears once.
            return snapshotsWithTitle.Concat(snapshotsWithAnnotations).Concat(snapshotsWithTags).DistinctBy(x=>x.Id);
        }

        async Task<IEnumerable<Snapshot>> SearchSnapshotsWithAnnotationsContaining(string searchString)
        {
            //Annotation search
            var annotationsWithContent =  await this._annotationRepository.GetAsync<Annotation>(x => x.Content.ToLower().Contains(searchString));
            // Skips the snapshot query when no annotation matched.
            if (annotationsWithContent != null && annotationsWithContent.Count() > 0)
            {
                // Several matching annotations on the same snapshot collapse to one id.
                var snapshotIds = annotationsWithContent.Select(x => x.SnapshotId).Distinct();
                return await GetAsync<Snapshot>(x => snapshotIds.Contains(x.Id));
            }
            else
            {
                return Enumerable.Empty<Snapshot>();
            }
        }

        async Task<IEnumerable<Snapshot>> SearchSnapshotsWithTagsContaining(string searchString)
        {
            //Tag search
            var tagsWithContent = await this._tagRepository.GetAsync<Tag>(x => x.Content.ToLower().Contains(searchString));
            if (tagsWithContent != null && tagsWithContent.Count() > 0)
            {
                var tagIds = tagsWithContent.Select(x => x.TagId).Distinct();
                // Matching tags lead to their relation records, and each RelationID is then used
                // as a snapshot Id; relations pointing at ids that are not snapshots simply match
                // nothing.
                var relations = await this._tagRelationRepository.GetAsync<Fentenex.Quavodor.Core.Relations.Model.TagRelation>(x => tagIds.Contains(x.TagID));
                if (relations != null)
                {
                    var relationsObjectIds = relations.Select(x => x.RelationID).Distinct();
                    return await GetAsync<Snapshot>(x => relationsObjectIds.Contains(x.Id));
                }
                else {
                    return Enumerable.Empty<Snapshot>();
                }
            }
            else
            {
                return Enumerable.Empty<Snapshot>();
            }
        }
    }
}
