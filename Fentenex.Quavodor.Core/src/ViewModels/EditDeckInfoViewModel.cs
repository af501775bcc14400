/*
 * Edits the list of tags of one type attached to a deck, staging every change in Items and writing
 * to the tag repository only when the user saves. Prepare supplies the texts, the deck id and the
 * tag type. The first appearance loads the stored tags into Items, each wrapped in an input item
 * that calls back into OnRemove and OnEdit. Devices that are not both touch and tablet add and
 * edit through a prompt, and their list ends with an add item; touch tablets instead keep a blank
 * bindable entry at index 0. OnSave upserts or deletes each entry, then deletes the tags queued by
 * OnRemove.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Fentenex.Quavodor.Core.InfoItems;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.ViewModels.Base;
using IO = System.IO;

namespace Fentenex.Quavodor.Core.ViewModels
{
    public class EditDeckInfoViewModel : BaseViewModel<EditDeckInfoViewModelParameter>
    {
        #region Properties
        public string TxtDone => I18n.Translate("Done");

        public string TxtBack => I18n.Translate("Back");

        public string TxtSave => I18n.Translate("Save");

        private string _txtTitle;
        public string TxtTitle
        {
            get => _txtTitle;
            set
            {
                if (string.Equals(_txtTitle, value, StringComparison.Ordinal)) return;
                _txtTitle = value;
                RaisePropertyChanged(() => TxtTitle);
            }
        }

        private string _txtAddItem;
        public string TxtAddItem
        {
            get => _txtAddItem;
            set
            {
                if (string.Equals(_txtAddItem, value, StringComparison.Ordinal)) return;
                _txtAddItem = value;
                RaisePropertyChanged(() => TxtAddItem);
            }
        }

        private string _txtAddItemTitle;
        public string TxtAddItemTitle
        {
            get => _txtAddItemTitle;
            set
            {
                if (string.Equals(_txtAddItemTitle, value, StringComparison.Ordinal)) return;
                _txtAddItemTitle = value;
                RaisePropertyChanged(() => TxtAddItemTitle);
            }
        }

        private string _txtAddItemPlaceholder;
        public string TxtAddItemPlaceholder
        {
            get => _txtAddItemPlaceholder;
            set
            {
                if (string.Equals(_txtAddItemPlaceholder, value, StringComparison.Ordinal)) return;
                _txtAddItemPlaceholder = value;
                RaisePropertyChanged(() => TxtAddItemPlaceholder);
            }
        }

        private string _txtAddItemEmptyAlertMessage;
        public string TxtAddItemEmptyAlertMessage
        {
            get => _txtAddItemEmptyAlertMessage;
            set
            {
                if (string.Equals(_txtAddItemEmptyAlertMessage, value, StringComparison.Ordinal)) return;
                _txtAddItemEmptyAlertMessage = value;
                RaisePropertyChanged(() => TxtAddItemEmptyAlertMessage);
            }
        }

        /// <summary>
        /// Holds input items and, unless the device is both touch and tablet, one trailing add
        /// item; it is typed as object so both kinds fit. The setter compares collections with
        /// Equals, so only a different instance raises a change.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<object> items;
        public System.Collections.ObjectModel.ObservableCollection<object> Items
        {
            get => items;
            set
            {
                if (System.Object.Equals(Items, value)) return;
                items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        /// <summary>
        /// Both commands are created on first read and reused afterwards.
        /// </summary>
        public ICommand SaveCommand => _saveCommand = _saveCommand ?? new MvxCommand(OnSave);

        public ICommand CancelCommand => _cancelCommand = _cancelCommand ?? new MvxCommand(OnCancel);
        #endregion

        #region Fields
        private readonly ITagRepository _tagRepository;
        private readonly IDeckRepository _deckRepository;
        /// <summary>
        /// Tags removed from the list wait here until OnSave deletes them, after the upserts;
        /// cancelling never writes them to the repository.
        /// </summary>
        private List<Tag> _tagsToRemove = new List<Tag>();
        private string _deckId;
        private TagType tagType;
        private MvxCommand _saveCommand;
        private MvxCommand _cancelCommand;
        #endregion

        #region Constructors
        public EditDeckInfoViewModel(ITagRepository tagRepository, IDeckRepository deckRepository)
        {
            _tagRepository = tagRepository;
            _deckRepository = deckRepository;
            // Items starts empty rather than null, which DidAppear relies on when it checks Count
            // to decide whether to load.
            items = new System.Collections.ObjectModel.ObservableCollection<object>();
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Copies the navigation parameter into the display texts, the deck id and the tag type.
        /// GetOrReloadAllDeckInfo and OnSave read the last two, so Prepare must run before the view
        /// appears.
        /// </summary>
        public override void Prepare(EditDeckInfoViewModelParameter parameter)
        {
            base.Prepare(parameter);

            TxtTitle = parameter.Title;
            TxtAddItem = parameter.AddItemText;
            TxtAddItemTitle = parameter.AddItemTitle;
            TxtAddItemPlaceholder = parameter.AddItemPlaceholder;
            TxtAddItemEmptyAlertMessage = parameter.AddItemEmptyAlertMessage;
            _deckId = parameter.DeckId;
            tagType = parameter.Type;
        }

        /// <summary>
        /// The stored tags are loaded on the first appearance only; later ones keep the entries as
        /// staged, unsaved edits included.
        /// </summary>
        public async override void DidAppear(bool didAppear)
        {
            base.DidAppear(didAppear);

            if (didAppear && Items.Count == 0)
            {
                try
                {
                    SetLoading(true); // there is no event after creating a new deck
                    await GetOrReloadAllDeckInfo();
                }
                catch (System.Exception ex)
                {
                    TrackException(ex);
                }
                finally
                {
                    // The parameterless call follows the SetLoading(true) above on success and
                    // failure alike.
                    SetLoading();
                }
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Appends rather than clears. Each stored tag of this deck and type becomes an input item
        /// in repository order, and then the layout-specific extra item is added.
        /// </summary>
        private async Task GetOrReloadAllDeckInfo()
        {
            foreach (var tag in await _tagRepository.GetAllTagsFromRelationIdAsync(_deckId, tagType))
            {
                Items.Add(new TextInputInfoItem(tag, OnRemove, OnEdit) { Placeholder = TxtAddItem });
            }

            // we have no add button on touch phone inside items
            if (!Device.IsTouch || !Device.IsTablet)
            {
                // The add item goes last, and the prompt logic later inserts new tags just before
                // it.
                Items.Add(new EditInfoAddItem(TxtAddItem, OnAdd));
            }
            else // we have entry inside items for tablet
            {
                // On a touch tablet a blank entry for a new tag sits at index 0 instead, so two
                // stored tags give Items of blank, tag1, tag2.
                Items.Insert(0, new TextInputInfoItem(new Tag(tagType, string.Empty), OnRemove, OnEdit, true) { Placeholder = TxtAddItem });
            }
        }

        private void OnAdd()
        {
            ShowAddEditPrompt();
        }

        /// <summary>
        /// Passed to every input item as its edit callback. Outside touch tablets it opens the
        /// prompt for that item; on touch tablets it only reacts to the blank entry at index 0.
        /// </summary>
        private void OnEdit(TextInputInfoItem item)
        {
            // is something to do only for ios and android
            if (!Device.IsTouch || !Device.IsTablet) // mobile phone
            {
                ShowAddEditPrompt(item);
                return;
            }

            // item 0 is bindable entry, so need an event if text changed
            // insert another entry at position 0 to enter the next category/ tag
            if (items.IndexOf(item) == 0 && !string.IsNullOrEmpty(item.Value))
            {
                Items.Insert(0, new TextInputInfoItem(new Tag(tagType, string.Empty), OnRemove, OnEdit, true) { Placeholder = TxtAddItem });
            }
        }

        /// <summary>
        /// Opens one prompt for both cases: with an item it edits that item, prefilled with its
        /// current value; with null it adds a new tag, starting empty. The answer arrives later in
        /// OnAction, so Items does not change until the user responds.
        /// </summary>
        private void ShowAddEditPrompt(TextInputInfoItem item = null)
        {
            var oldValue = item?.Value ?? string.Empty;
            var config = new PromptConfig
            {
                IsCancellable = true,
                CancelText = I18n.Translate("Cancel"),
                Title = TxtAddItemTitle,
                Text = oldValue,
                Placeholder = TxtAddItemPlaceholder,
                Message = TxtAddItemPlaceholder
            };
            config.OnAction += (result) =>
                   {
                       // The player, hidden just before the prompt opens, is shown again for every
                       // result, cancel included.
                       ShowPlayerOnTouchPhone();
                       if (result.Ok)
                       {
                           // Only IsNullOrEmpty is checked, so an empty answer shows an alert and
                           // leaves Items unchanged, while whitespace-only text is accepted.
                           if (string.IsNullOrEmpty(result.Text))
                           {
                               ShowEmptyNameInfo();
                               return;
                           }

                           // update
                           if (item != null)
                           {
                               // A new item wrapping the same Tag replaces the old one at its
                               // index, so the collection raises a remove and an insert for that
                               // position. If the item is no longer in Items, the answer is
                               // dropped.
                               var index = items.IndexOf(item);

                               if (index >= 0)
                               {
                                   items.RemoveAt(index);

                                   item.Value = result.Text;

                                   items.Insert(index, new TextInputInfoItem(item.Tag, OnRemove, OnEdit));
                               }
                           }
                           else // new
                           {
                               // New tags go just before the last element, the add item. With two
                               // tags and the add item, Count is 3 and the tag lands at index 2.
                               // The tag has no deck id yet; OnSave stamps it.
                               items.Insert(items.Count - 1, new TextInputInfoItem(new Tag(tagType, result.Text), OnRemove, OnEdit));
                           }
                       }
                   };

            HidePlayerOnTouchPhone();
            UserDialogs.Instance.Prompt(config);
        }

        /// <summary>
        /// Fire-and-forget: the prompt callback does not wait for the alert to close.
        /// </summary>
        private async void ShowEmptyNameInfo()
        {
            await UserDialogs.Instance.AlertAsync(TxtAddItemEmptyAlertMessage, I18n.Translate("Error"), I18n.Translate("Ok"));
        }

        /// <summary>
        /// Removes the entry from the screen at once but defers deleting its tag: the deck id is
        /// written onto the tag and the tag is queued for OnSave. An item without a Tag leaves
        /// nothing to delete.
        /// </summary>
        private void OnRemove(TextInputInfoItem item)
        {
            if (item == null) return;

            Items.Remove(item);

            if (item.Tag != null)
            {
                item.Tag.RelationId = _deckId;
                _tagsToRemove.Add(item.Tag);
            }
        }
        /// <summary>
        /// Writes every input item in list order, then the queued removals; add items are skipped
        /// by the type check. Each repository call is awaited in turn, so a failure stops the
        /// writes that follow it.
        /// </summary>
        private async void OnSave()
        {
            // update or insert
            foreach (var item in items)
            {
                if (item is TextInputInfoItem inputItem)
                {
                    var tag = inputItem.Tag;

                    if (tag == null)
                    {
                        // An item without a Tag gets a new one built from its Value and bound to
                        // this deck and tag type.
                        tag = new Tag(_deckId, tagType, inputItem.Value); // insert new item
                    }
                    else
                    {
                        tag.RelationId = _deckId; // update already exsiting tag
                    }

                    // if the tag is empty we delete it
                    if (string.IsNullOrWhiteSpace(tag.Content))
                    {
                        await _tagRepository.RemoveTag(tag);
                        continue;
                    }

                    await _tagRepository.InsertOrUpdateTagAsync(tag);
                }
            }

            // delete
            foreach (var tag in _tagsToRemove)
            {
                await _tagRepository.RemoveTag(tag);
            }

            // ios and android will get back automaticaly when clicked on save
            if (!Device.IsTouch || !Device.IsTablet)
            {
                await Navigation.Close(this);
            }
        }

        /// <summary>
        /// Closes without saving, so staged edits and queued removals are never written.
        /// </summary>
        private void OnCancel()
        {
            Navigation.Close(this);
        }
        #endregion
    }
}
