/*
 * Manages a user's decks, where decks with no owner are visible to every user. Searching goes
 * through FilterDecks: it lowercases and trims the text, asks the tag repository for matching deck
 * ids, then keeps decks matched by tag id or by name. Deletion removes snapshots, tag relations
 * and the deck's folder before the deck itself. SelectDefaultDeck picks a deck, or creates one
 * when the user has none, stores it in GlobalState and publishes a messenger message.
 */
using BelroNex.Plugin.Database.Interface;
using Fentenex.Quavodor.Core.Enums;
using Fentenex.Quavodor.Core.Extensions;
using Fentenex.Quavodor.Core.Messages;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Model.Manager;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.Services.Interfaces;
using Fentenex.Quavodor.Core.Utils;
using Fentenex.Quavodor.Core.Utils.Extensions;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Plugin.Messenger;
using BelroNex.Plugin.Database;

namespace Fentenex.Quavodor.Core.Repositories
{
    public class DeckRepository : BaseRepository<Deck>, IDeckRepository
    {
        private readonly ISnapshotRepository _snapshotRepository;
        private readonly ITagRepository _deckTagRepository;
        private readonly IFileService _fileService;
        private readonly ITagRelationRepository _tagDeckRelationRepo;
        private readonly II18nService _i18nService;
        private readonly IMvxMessenger _messenger;
        private readonly ISettingsService _settings;

        /// <summary>
        /// Filled lazily by AllTags on first read.
        /// </summary>
        private Dictionary<string, string> _allTags = null;
        private CoreTimer _delayedTextChangedTimer;
        private readonly TimeSpan _delayedTextChangedTimeout = TimeSpan.FromMilliseconds(300);

        public DeckRepository(ISnapshotRepository snapshotRepository, ITagRepository deckTagRepository, IFileService fileService, ITagRelationRepository tagDeckRelationRepo, II18nService i18nService, IMvxMessenger messenger, ISettingsService settings)
        {
            _snapshotRepository = snapshotRepository;
            _deckTagRepository = deckTagRepository;
            _fileService = fileService;
            _tagDeckRelationRepo = tagDeckRelationRepo;
            _i18nService = i18nService;
            _messenger = messenger;
            _settings = settings;
        }

        public Dictionary<string, string> AllTags
        {
            // The first read builds the dictionary and later reads return that same instance.
            get { return _allTags ?? (_allTags = InitializeTags()); }
        }

        private Dictionary<string, string> InitializeTags()
        {
            _allTags = new Dictionary<string, string>();
            var tagNames = new string[] { "Title", "Presenter", "Location", "Other" };
            for (int i = 0; i < tagNames.Length; i++)
            {
                // Each key is a fixed prefix plus the index 0 to 3, so the four names get four
                // distinct keys in the order listed.
                _allTags.Add("1061a2bf-df5a-4019-a426-86c1b3bf69f" + i, tagNames[i]);
            }
            return _allTags;
        }

        public async Task<IEnumerable<Deck>> GetByUserIdAsync(string userId)
        {
            // Decks with a null UserId count as shared, so they are returned for any userId.
            return await GetAsync<Deck>(x => x.UserId == userId || x.UserId == null);
        }

        public async Task<List<string>> GetIdsByUserIdAsync(string userId)
        {
            // Uses the same owner-or-shared predicate as GetByUserIdAsync, keeping only the ids.
            return (await GetAsync<Deck>(x => x.UserId == userId || x.UserId == null)).Select(x => x.Id).ToList();
        }

        /// <summary>
        /// Only the user's own or shared decks are returned: those whose lowercased name contains
        /// the (lowercase) filter, and when tag matches produced deck ids, those with one of them.
        /// </summary>
        public async Task<Dictionary<string, Deck>> GetByFilterAsync(string filter, IList<string> deckIdsByTags, string userId)
        {
            // search in tags and decknames and save ids in list. get decks by ids
            if (deckIdsByTags.Count > 0)
                return (await GetAsync<Deck>(x => (x.UserId == userId || x.UserId == null) && (deckIdsByTags.Contains(x.Id) || x.Name.ToLower().Contains(filter))))
                    .ToDictionary(x => x.Id, x => x);

            // Only Name is lowercased here, so filter must already be lowercase, as FilterDecks
            // supplies it. An empty filter matches every name, because Contains("") is always
            // true.
            return (await GetAsync<Deck>(x => (x.UserId == userId || x.UserId == null) && x.Name.ToLower().Contains(filter)))
                .ToDictionary(x => x.Id, x => x);
        }

        public async Task DeleteByIdAsync(string id)
        {
            // Dependent data goes first. If any of these steps throws, the deck row itself is left
            // in place.
            await _snapshotRepository.DeleteByDeckAsync(id);
            await _tagDeckRelationRepo.DeleteAllRelationsByDeckIdAsync(id);
            await _fileService.RemoveFolder(id);

            var deck = await GetAsync(x => x.Id == id);
            await DeleteAsync(deck);
        }

        public async Task<bool> IsReusableAsync(string deckId, string userId)
        {
            // True when the deck exists and is either owned by userId or shared with a null owner.
            if ((await GetAsync(x => x.Id == deckId && (x.UserId == userId || x.UserId == null))) != null)
            {
                return true;
            }

            return false;
        }

        public async Task<Dictionary<string, Deck>> FilterDecks(Dictionary<string, Deck> allDecks, string constraint, string userId)
        {
            // A null or empty constraint returns the given dictionary itself. A constraint of only
            // spaces passes this check but trims to "", which then matches every deck by name.
            if (!string.IsNullOrEmpty(constraint))
            {
                var trimmedConstraint = constraint.ToLower().Trim();
                // The tag repository searches within allDecks and returns the ids of decks whose
                // tags match.
                var deckIdsByTags = await _deckTagRepository.GetByFilterAsync(trimmedConstraint, allDecks);

                return await GetByFilterAsync(trimmedConstraint, deckIdsByTags, userId);
            }
            return allDecks;
        }

        public void SearchDeck(string deckSearchString, Action filterDeckList)
        {
            // This debounces the search. Each call cancels the pending timer, so filterDeckList
            // runs only once 300 ms pass with no newer call.
            _delayedTextChangedTimer?.Cancel();
            _delayedTextChangedTimer = new CoreTimer(delayedSearch =>
            {
                _delayedTextChangedTimer.Cancel();
                filterDeckList.Invoke();
            }, null, _delayedTextChangedTimeout.Milliseconds);
        }

        public async Task SelectDefaultDeck()
        {
            // The list is read before any default deck is created, so it stays empty on that path.
            var decks = (await GetByUserIdAsync(_settings.UserId)).ToList();

            if (decks == null || decks.Count == 0)
            {
                // CreateDefaultFolder selects and announces the new deck itself. The empty local
                // list then leaves defaultDeck null, so nothing more is published below.
                await CreateDefaultFolder();
            }
            Deck defaultDeck = null;
            try
            {
                foreach (var deckItem in decks)
                {
                    // The loop does not stop at the first match, so the last deck whose name
                    // contains the translated default name, ignoring case, is chosen.
                    if (deckItem.Name.ContainsIgnoreCase(_i18nService.Translate("Decks-Default-Name")))
                    {
                        defaultDeck = deckItem;
                    }
                }
            }
            finally
            {
                if (defaultDeck == null)
                {

                    // Without a name match, the first deck returned by the query is used.
                    defaultDeck = decks.FirstOrDefault();
                }

                if (defaultDeck != null)
                {
                    // The global selection is set before the message is published.
                    GlobalState.Instance.SelectedDeck = defaultDeck;
                    _messenger.Publish(new DeckSelectionChangedMessage(this, defaultDeck));
                }
            }
        }

        public async Task CreateDefaultFolder()
        {
            // The new deck is owned by the current user and named with the translated default
            // name.
            var newDeck = new Deck
            {
                Name = _i18nService.Translate("Decks-Default-Name"),
                UserId = _settings.UserId,
                DeckCreatedAt = DateTime.Now
            };

            try
            {
                // If the insert throws, the selection and DeckAddedMessage are skipped, and the
                // exception does not reach the caller.
                await InsertAsync(newDeck);
                GlobalState.Instance.SelectedDeck = newDeck;
                _messenger.Publish(new DeckAddedMessage(this, newDeck));

            }
            catch (Exception)
            {
            }
        }
    }
}
