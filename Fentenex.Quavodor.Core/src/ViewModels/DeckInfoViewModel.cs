/*
 * Shows one deck's details and keeps edits to them in memory until they are saved. The deck is
 * loaded by id, and three sections are built for the view: the editable name, the presenter tags
 * and the location tags. Adds, prompt edits and removals change those section lists, and each
 * removed tag is queued in _tagsToRemove. Saving renames the deck first, and only a non-blank name
 * lets it write the presenter and location tags, delete the queued tags and close. Prepare has to
 * run before DidAppear, because it sets the deck id and the empty Items list that the loader
 * checks.
 */
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Fentenex.Quavodor.Core.InfoItems;
using Fentenex.Quavodor.Core.Messages;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.ViewModels.Base;
using BelroNex.Pcl.Translate.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Fentenex.Quavodor.Core.ViewModels
{
    /// <summary>
    /// Receives a DeckInfoViewModelParameter whose DeckId selects the deck to show.
    /// </summary>
    public class DeckInfoViewModel : BaseViewModel<DeckInfoViewModelParameter>
    {
        private readonly ITagRepository _tagRepository;
        private readonly IMvxMessenger _messenger;
        private readonly IDeckRepository _deckRepository;
        private readonly ISnapshotRepository _snapshotRepository;
        private readonly ISettingsService _settings;
        /// <summary>
        /// _tagType, _textInputInfoItem and _section are shared by the add path, the prompt, its
        /// callback, ShowEmptyNameInfo and OnRemove, and each holds the value from the most recent
        /// add or prompt.
        /// </summary>
        private TagType _tagType;
        private TextInputInfoItem _textInputInfoItem;
        private int _section;
        /// <summary>
        /// PRESENTER and LOCATION are indexes into Items. The loader builds the sections in the
        /// order 0 name, 1 presenters, 2 locations.
        /// </summary>
        private const int PRESENTER = 1;
        private const int LOCATION = 2;


        /// <summary>
        /// Tags removed from the screen are stamped with the deck id and kept here. OnSave deletes
        /// them only after a successful rename, so closing without saving leaves them in the store.
        /// </summary>
        List<Tag> _tagsToRemove = new List<Tag>();
        private string _deckId;
        public string TxtClose => I18n.Translate("Close");
        public string TxtSave => I18n.Translate("Save");
        public string TxtDeleteDeck => I18n.Translate("Decks-Options-Delete");
        public string TxtDeleteDeckTitle => I18n.Translate("Decks-Delete-Title");
        public string TxtCantDeleteSelectedDeckMessage => I18n.Translate("Decks-DeleteSelectedDeck-Message");
        public string TxtYes => I18n.Translate("Yes");
        public string TxtNo => I18n.Translate("No");
        public string TxtError => I18n.Translate("Error");
        public string TxtOk => I18n.Translate("Ok");

        public DeckInfoViewModel(ITagRepository tagRepository, IMvxMessenger messenger, IDeckRepository deckRepository, ISnapshotRepository snapshotRepository, ISettingsService settings)
        {
            _tagRepository = tagRepository;
            _messenger = messenger;
            _deckRepository = deckRepository;
            _snapshotRepository = snapshotRepository;
            _settings = settings;
        }


        /// <summary>
        /// An empty Items list means a Count of 0, so the first load takes the branch that builds
        /// fresh sections.
        /// </summary>
        public override void Prepare(DeckInfoViewModelParameter parameter)
        {
            base.Prepare(parameter);
            _deckId = parameter.DeckId;
            Items = new List<SectionInfoItem>();
        }

        /// <summary>
        /// Each time the view appears, the deck is fetched again and its Count and Snapshot are
        /// filled in from the snapshot repository. Any failure is tracked rather than rethrown,
        /// because this is async void, and the finally block always clears the loading state.
        /// </summary>
        public override async void DidAppear(bool didAppear)
        {
            base.DidAppear(didAppear);

            if (didAppear)
            {

                try
                {
                    SetLoading(true);
                    _currentSelectedDeck = await _deckRepository.GetByIdAsync(_deckId);
                    _currentSelectedDeck.Count = await _snapshotRepository.GetCountInDeckAsync(_deckId);
                    _currentSelectedDeck.Snapshot = await _snapshotRepository.GetFirstInDeckAsync(_deckId);
                    // Title is read from _currentSelectedDeck, so it has to be raised again once
                    // the deck has loaded.
                    RaisePropertyChanged(nameof(Title));
                    await GetOrReloadAllDeckInfo();
                }
                catch (Exception ex)
                {
                    TrackException(ex);
                }
                finally
                {
                    SetLoading(false);
                }
            }
        }

        public List<SectionInfoItem> Items
        {
            get => _items;
            // List equality is by reference here, so assigning the same instance raises nothing. A
            // new list, or null, raises both RemoveMacCommand and Items.
            private set
            {

                if (Equals(Items, value))
                {
                    return;
                }
                _items = value;
                RaisePropertyChanged(() => RemoveMacCommand);

                RaisePropertyChanged(() => Items);
            }
        }

        public string Title => _currentSelectedDeck?.Name ?? string.Empty;

        /// <summary>
        /// Finds the item by reference across all sections and removes its first occurrence. If the
        /// item has a tag, that tag is queued for deletion. Returns the section that held the item,
        /// or null when the item is null or not found. The method returns right after Remove, so
        /// the enumeration never advances over the changed list.
        /// </summary>
        public SectionInfoItem DeleteSectionItem(TextInputInfoItem item)
        {
            if (item == null)
            {
                return null;
            }

            foreach (var section in Items)
            {
                foreach (var textInputInfoItem in section.Items)
                {
                    if (item != textInputInfoItem)
                    {
                        continue;
                    }

                    section.Items.Remove(item);

                    if (item.Tag != null)
                    {
                        item.Tag.RelationId = _currentSelectedDeck.Id;
                        _tagsToRemove.Add(item.Tag);
                    }

                    return section;
                }
            }

            return null;
        }

        private MvxCommand _saveCommand;
        private List<SectionInfoItem> _items;
        private MvxCommand<int> _addCommand;
        private MvxCommand<Tuple<TextInputInfoItem, TagType>> _editMacCommand;
        private MvxCommand<Tuple<int, int>> _removeMacCommand;
        private Model.Deck _currentSelectedDeck;
        private MvxCommand _deleteDeckCommand;
        private MvxCommand _closeCommand;
        /// <summary>
        /// Each command is created on its first read and cached in its field, so every later read
        /// returns the same instance.
        /// </summary>
        public System.Windows.Input.ICommand SaveCommand => _saveCommand = _saveCommand ?? new MvxCommand(OnSave);
        public System.Windows.Input.ICommand AddCommand => _addCommand = _addCommand ?? new MvxCommand<int>(OnAddClicked);
        public System.Windows.Input.ICommand EditMacCommand => _editMacCommand = _editMacCommand ?? new MvxCommand<Tuple<TextInputInfoItem, TagType>>(OnEditMac);
        public System.Windows.Input.ICommand RemoveMacCommand => _removeMacCommand = _removeMacCommand ?? new MvxCommand<Tuple<int, int>>(OnRemoveMac);
        public System.Windows.Input.ICommand DeleteDeckCommand => _deleteDeckCommand = _deleteDeckCommand ?? new MvxCommand(OnDeleteDeck);
        public System.Windows.Input.ICommand CloseCommand => _closeCommand = _closeCommand ?? new MvxCommand(OnClose);

        /// <summary>
        /// On the first load Items is empty, so all three sections are built from the deck name and
        /// the tags fetched for the deck. On a later appearance Items has three entries, and the
        /// existing section objects are reused. Unsaved edits therefore survive, and the freshly
        /// fetched tags go unused. For example, reappearing with Count 3 copies Items[0], Items[1]
        /// and Items[2] into the new list.
        /// </summary>
        private async Task GetOrReloadAllDeckInfo()
        {
            var items = new List<SectionInfoItem>();
            var presenters = await _tagRepository.GetAllTagsFromRelationIdAsync(_currentSelectedDeck.Id, TagType.Presenter);
            var locations = await _tagRepository.GetAllTagsFromRelationIdAsync(_currentSelectedDeck.Id, TagType.Location);

            if (Items.Count > 1)
            {
                items.Add(Items[0]);
                items.Add(Items[1]);
                items.Add(Items[2]);

                Items = null;
            }
            else
            {
                // Each header is translated and upper-cased, and it stays null if the translation
                // returns null. The name field is limited to 50 characters, while tag rows use
                // int.MaxValue.
                items.Add(new SectionInfoItem(I18n.Translate("Decks-Rename-Deck-Placeholder")?.ToUpper(), new TextInputInfoItem(_currentSelectedDeck.Name, null, null, maxLength: 50), false));
                items.Add(new SectionInfoItem(I18n.Translate("DeckInfo-Presenter")?.ToUpper(), new List<object>(presenters.Select(x => new TextInputInfoItem(x, int.MaxValue))), true));
                items.Add(new SectionInfoItem(I18n.Translate("DeckInfo-Locations")?.ToUpper(), new List<object>(locations.Select(x => new TextInputInfoItem(x, int.MaxValue))), true));
            }
            Items = items;
        }

        /// <summary>
        /// Reads the first item of the first section. A missing, empty or whitespace-only value,
        /// such as "  ", clears the loading state, shows an alert and returns false, so OnSave
        /// writes no tags and stays open. Otherwise the deck is updated and a DeckRenameMessage is
        /// published, even if the name did not change.
        /// </summary>
        private async Task<bool> Rename()
        {
            var nameItem = Items.First().Items.First() as TextInputInfoItem;
            if (!string.IsNullOrWhiteSpace(nameItem?.Value))
            {
                _currentSelectedDeck.Name = nameItem?.Value;
                await _deckRepository.UpdateAsync(_currentSelectedDeck);
                _messenger.Publish(new DeckRenameMessage(this, false, _currentSelectedDeck));
                RaisePropertyChanged(nameof(Title));
                return true;
            }
            SetLoading(false);
            await UserDialogs.Instance.AlertAsync(I18n.Translate("DeckInfo-EmptyDeckName-Alert"), I18n.Translate("Error"), I18n.Translate("Ok"));
            return false;
        }

        /// <summary>
        /// Every entry in the section has to be a TextInputInfoItem, otherwise Cast throws during
        /// the loop and OnSave's catch tracks the error. A row without a tag gets a new Tag built
        /// from its Value, and an existing tag is stamped with the deck id. A tag whose content is
        /// blank is removed, and any other tag is inserted or updated.
        /// </summary>
        private async Task SaveOrRemovePresentersLocations(TagType type)
        {
            var index = type == TagType.Presenter ? PRESENTER : LOCATION;
            var inputItems = Items[index].Items.Cast<TextInputInfoItem>();
            foreach (var item in inputItems)
            {
                var tag = item.Tag;
                if (tag == null)
                {
                    tag = new Tag(_currentSelectedDeck.Id, type, item.Value);
                }
                else
                {
                    tag.RelationId = _currentSelectedDeck.Id;
                }

                if (string.IsNullOrWhiteSpace(tag.Content))
                {
                    await _tagRepository.RemoveTag(tag);
                }
                else
                {
                    await _tagRepository.InsertOrUpdateTagAsync(tag);
                }
            }
        }

        /// <summary>
        /// The order is rename, then presenters, then locations, then the queued removals. A
        /// failure part way through leaves the earlier writes in place.
        /// </summary>
        private async void OnSave()
        {
            bool renamed = false;
            try
            {
                SetLoading(true, true);
                renamed = await Rename();
                if (renamed)
                {
                    await SaveOrRemovePresentersLocations(TagType.Presenter);
                    await SaveOrRemovePresentersLocations(TagType.Location);
                    foreach (var tag in _tagsToRemove)
                    {
                        await _tagRepository.RemoveTag(tag);
                    }
                }
            }
            catch (Exception ex)
            {
                TrackException(ex);
            }
            finally
            {
                SetLoading(false);
                // Navigation closes only after a successful rename. If a later step throws, the
                // exception is tracked and the screen still closes, because renamed is already
                // true.
                if (renamed)
                {
                    await Navigation.Close(this);
                }
            }
        }

        /// <summary>
        /// Closes without saving, so pending edits and queued removals are dropped. The Close task
        /// is not awaited.
        /// </summary>
        private void OnClose()
        {
            Navigation.Close(this);
        }

        /// <summary>
        /// The section index minus one is cast to TagType, so this switch works only while
        /// TagType's numeric values line up with the section order. On a Mac, adding goes through a
        /// text prompt. Elsewhere, an empty row with no tag is appended, and on save it becomes a
        /// new tag, or is removed if left blank. The tag case opens AddTagViewModel for this deck
        /// instead.
        /// </summary>
        private async void OnAddClicked(int section)
        {
            _section = section;
            var type = (TagType)(section - 1);
            switch (type)
            {
                case TagType.Presenter:
                    if (Device.IsMac)
                    {
                        ShowAddEditPrompt(type);
                    }
                    else
                    {
                        Items[section].Add(new TextInputInfoItem(int.MaxValue));
                    }
                    break;
                case TagType.Location:
                    if (Device.IsMac)
                    {
                        ShowAddEditPrompt(type);
                    }
                    else
                    {
                        Items[section].Add(new TextInputInfoItem(int.MaxValue));
                    }
                    break;
                case TagType.Tag:
                    var param = new AddTagViewModelParameter { RelationId = _currentSelectedDeck.Id };
                    await Navigation.Navigate<AddTagViewModel, AddTagViewModelParameter>(param);
                    break;
            }
        }

        /// <summary>
        /// The tuple carries the row to edit and its tag type, and both are passed on to the
        /// prompt.
        /// </summary>
        private void OnEditMac(Tuple<TextInputInfoItem, TagType> option)
        {
            ShowAddEditPrompt(option.Item2, option.Item1);
        }

        /// <summary>
        /// Rows created by the prompt use this as their edit callback. It reads inputItem.Tag.Type,
        /// so the row has to carry a tag.
        /// </summary>
        private void OnEditMacGroup(TextInputInfoItem inputItem)
        {
            ShowAddEditPrompt(inputItem.Tag.Type, inputItem);
        }

        /// <summary>
        /// The prompt is filled with the row's value when editing and left empty when adding. Only
        /// Presenter is tested, so the default TagType.Tag gets the location texts and the LOCATION
        /// section. The player is hidden before the prompt and shown again in the callback, whether
        /// the user confirms or cancels.
        /// </summary>
        private void ShowAddEditPrompt(TagType tagType = TagType.Tag, TextInputInfoItem item = null)
        {
            var text = item != null ? item.Value : string.Empty;

            // The tag type and item are stored in fields for the prompt's answer; the section
            // follows the type, so an edit is looked up among the items of that type.
            _tagType = tagType;
            _textInputInfoItem = item;
            _section = tagType == TagType.Presenter ? PRESENTER : LOCATION;
            var config =
                    new PromptConfig
                    {
                        IsCancellable = true,
                        CancelText = I18n.Translate("Cancel"),
                        Title = tagType == TagType.Presenter ?
                            I18n.Translate("AddTag-Edit-Presenter-Title") : I18n.Translate("AddTag-Edit-Location-Title"),
                        Text = text,
                        Placeholder = tagType == TagType.Presenter ?
                            I18n.Translate("AddTag-Add-Presenter") : I18n.Translate("AddTag-Add-Location"),
                        Message = tagType == TagType.Presenter ?
                            I18n.Translate("AddTag-Edit-Presenter-Placeholder") : I18n.Translate("AddTag-Edit-Location-Placeholder")
                    };
            config.OnAction += result =>
            {
                ShowPlayerOnTouchPhone();
                if (result.Ok)
                {
                    // Only null or empty text is rejected. Whitespace-only text passes here,
                    // unlike the check in Rename.
                    if (string.IsNullOrEmpty(result.Text))
                    {
                        ShowEmptyNameInfo();
                        return;
                    }

                    if (item != null)
                    {
                        // Edits are located by reference in the section of the prompt's tag
                        // type. If the item is not found there, the edit is dropped without
                        // feedback.
                        int index = Items[_section].Items.IndexOf(item);
                        if (index >= 0)
                        {
                            Items[_section].Items.RemoveAt(index);
                            item.Value = result.Text;

                            // The edited row is replaced at the same index by a new item built on
                            // the same Tag, with remove and edit callbacks, so the list order
                            // stays the same.
                            Items[_section].Items.Insert(index, new TextInputInfoItem(item.Tag, OnRemove, OnEditMacGroup, maxLength: int.MaxValue));
                        }
                    }
                    else
                    {
                        // The new tag carries no deck id yet; SaveOrRemovePresentersLocations
                        // stamps it at save time. Inserting at Count appends the row.
                        TextInputInfoItem textItem = new TextInputInfoItem(new Tag(_tagType, result.Text), OnRemove, OnEditMacGroup, maxLength: int.MaxValue);
                        Items[_section].Items.Insert(Items[_section].Items.Count, textItem);
                    }
                    // Changing a section's list in place does not go through the Items setter, so
                    // the change is raised here.
                    RaisePropertyChanged(nameof(Items));
                }
            };
            HidePlayerOnTouchPhone();
            UserDialogs.Instance.Prompt(config);
            return;
        }

        /// <summary>
        /// The alert text is chosen from _tagType, which is left over from the prompt that
        /// triggered this call.
        /// </summary>
        private async void ShowEmptyNameInfo()
        {
            await UserDialogs.Instance.AlertAsync(
                _tagType == TagType.Presenter ? I18n.Translate("AddTag-EmptyPresentorName-Alert") :
                I18n.Translate("AddTag-EmptyLocationName-Alert"),
                I18n.Translate("Error"),
                I18n.Translate("Ok"));
        }

        private void OnRemove(TextInputInfoItem item)
        {
            if (item == null)
            {
                return;
            }

            // This uses the section from the last add or prompt, not the section the item belongs to.
            // Items are only removed where that section holds them.
            Items[_section].Items.Remove(item);

            if (item.Tag != null)
            {
                item.Tag.RelationId = _deckId;
                _tagsToRemove.Add(item.Tag);
            }
        }

        /// <summary>
        /// The tuple holds a section index and an item index, so (2, 0) removes the first location.
        /// The explicit cast throws when the entry is not a TextInputInfoItem, and the null check
        /// only catches null entries.
        /// </summary>
        private void OnRemoveMac(Tuple<int, int> option)
        {
            int section = option.Item1;
            int itemIndex = option.Item2;

            var item = (TextInputInfoItem)Items[section].Items[itemIndex];

            if (item == null)
            {
                return;
            }

            // Removing by position rather than by reference takes out exactly the indexed row,
            // even if the same item appears twice.
            Items[section].Items.RemoveAt(itemIndex);

            if (item.Tag != null)
            {
                item.Tag.RelationId = _deckId;
                _tagsToRemove.Add(item.Tag);
            }
            // The list was changed in place, so the setter raised nothing and the change is raised
            // here.
            RaisePropertyChanged(() => Items);
        }

        /// <summary>
        /// When the user's deck list exists and has at most one deck, an alert is shown and nothing
        /// is deleted. For example, with one deck the alert appears. A null list goes on to the
        /// confirmation. On yes, the deck is deleted, a default deck is selected, a
        /// DeckDeletedMessage carries the deleted deck, and the screen closes.
        /// </summary>
        private async void OnDeleteDeck()
        {
            try
            {
                var decks = await _deckRepository.GetByUserIdAsync(_settings.UserId);
                if (decks != null && decks.ToList().Count <= 1)
                {
                    HidePlayerOnTouchPhone();
                    await UserDialogs.Instance.AlertAsync(TxtCantDeleteSelectedDeckMessage, TxtError, TxtOk);
                    ShowPlayerOnTouchPhone();
                    return;
                }
                ButtonClick("DeleteDeck");
                HidePlayerOnTouchPhone();
                // The translated message is a format string, and the deck name fills its first
                // placeholder.
                var msg = String.Format(I18n.Translate("Decks-Delete-Message"), _currentSelectedDeck.Name);
                var result = await UserDialogs.Instance.ConfirmAsync(msg, TxtDeleteDeckTitle, TxtYes, TxtNo);
                ShowPlayerOnTouchPhone();
                if (result)
                {
                    await _deckRepository.DeleteByIdAsync(_currentSelectedDeck.Id);
                    await _deckRepository.SelectDefaultDeck();
                    _messenger.Publish(new DeckDeletedMessage(this, _currentSelectedDeck));
                    await Navigation.Close(this);
                }
            }
            catch (System.Exception ex)
            {
                TrackException(ex);
            }
            finally
            {
                SetLoading(false);
            }


        }
    }
}
