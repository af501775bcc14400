/*
 * Edits the set of tags attached to one relation id and keeps every change in memory until save.
 * DidLoad first reads the tags already attached to that relation into SelectedTags, then reads all
 * Tag-type tags, and shows the unselected ones in Items. Typing rebuilds Items as a filtered list,
 * which can end in an entry offering to create the typed tag. Choosing a tag or adding one by text
 * moves it into SelectedTags, and removing one moves it to _tagsToRemove. OnSave inserts or
 * updates each selected tag, removes the relations of the deselected ones, then closes the view.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.Utils.Extensions;
using Fentenex.Quavodor.Core.ViewModels.Base;

namespace Fentenex.Quavodor.Core.ViewModels
{
    /// <summary>
    /// Navigation input for AddTagViewModel. RelationId names what the tags are attached to and is
    /// read once, in Prepare.
    /// </summary>
    public class AddTagViewModelParameter
    {
        public string RelationId { get; set; }
    }

    public class AddTagViewModel : BaseViewModel<AddTagViewModelParameter>
    {
        private readonly ITagRepository _tagRepository; 

        public string TxtCreate => I18n.Translate("AddTag-Create");

        public string TxtPlaceholder => I18n.Translate("AddTag-Placeholder");

        public string TxtSave => I18n.Translate("Save");

        public string TxtClose => I18n.Translate("Close");

        public string TxtTitle => I18n.Translate("AddTag-Title");

        /// <summary>
        /// Picks between two empty-state messages: the no-tags-yet text when NoTagsCreatedYet is
        /// true, otherwise the all-tags-added text. The NoTagsCreatedYet setter raises a change for
        /// this property, so the view follows the switch.
        /// </summary>
        public string TxtEmptyStateText
        {
            get
            {
                if (NoTagsCreatedYet)
                {
                    return I18n.Translate("AddTag-NoTagsCreatedYet");
                }

                return I18n.Translate("AddTag-AllTagsAdded");
            }
        }

        /// <summary>
        /// Because of the null-conditional, a null translation gives null here instead of throwing.
        /// Otherwise the header is upper-cased using the current culture.
        /// </summary>
        public string TxtTagHeaderTitle => I18n.Translate("AddTag-TagsHeaderTitle")?.ToUpper();

        private ObservableCollection<Tag> _items;

        /// <summary>
        /// Load and filter code replace this collection whole; the only in-place edit is the Remove
        /// in AddToSelectedTags. The setter skips a reference-equal collection and raises HasItems,
        /// which is derived from Items.Count.
        /// </summary>
        public ObservableCollection<Tag> Items
        {
            get => _items;
            private set
            {
                if (Equals(Items, value)) return;
                _items = value;

                RaisePropertyChanged(() => HasItems);
                RaisePropertyChanged(() => TagSelectedCommand);
                RaisePropertyChanged(() => AddTagCommand);
                RaisePropertyChanged(() => Items);
            }
        }

        private List<Tag> _selectedTags;
        /// <summary>
        /// Add and Remove elsewhere change this list in place, which bypasses the setter. Those
        /// callers therefore raise the SelectedTags change by hand.
        /// </summary>
        public List<Tag> SelectedTags
        {
            get => _selectedTags;
            private set
            {
                if (Equals(SelectedTags, value)) return;
                _selectedTags = value;

                RaisePropertyChanged(() => TagSelectedCommand);
                RaisePropertyChanged(() => TagTextChangedCommand);
                RaisePropertyChanged(() => AddTagCommand);
                RaisePropertyChanged(() => SelectedTags);
            }
        }


        private bool _noTagsCreatedYet;

        public bool NoTagsCreatedYet
        {
            get => _noTagsCreatedYet;
            private set
            {
                if (_noTagsCreatedYet == value)
                {
                    return;
                }

                _noTagsCreatedYet = value;
                RaisePropertyChanged(() => TxtEmptyStateText);
                RaisePropertyChanged(() => NoTagsCreatedYet);
            }
        }

        /// <summary>
        /// The constructor assigns an empty collection, so this reads false, rather than
        /// dereferencing null, before data has loaded.
        /// </summary>
        public bool HasItems => Items.Count > 0;

        private string _relationId;
        private string _currentTagText;
        /// <summary>
        /// Null until GetAllTags runs; OnTagTextChanged returns early while it is null.
        /// </summary>
        private List<Tag> _allTags;

        /// <summary>
        /// Tags deselected in this session. Their relations are removed only on save, and
        /// reselecting a tag takes it back out of this list.
        /// </summary>
        private List<Tag> _tagsToRemove;

        public AddTagViewModel(ITagRepository tagRepository)
        {
            _tagRepository = tagRepository;
            _tagsToRemove = new List<Tag>();
            Items = new ObservableCollection<Tag>();
        }

        /// <summary>
        /// Must run before DidLoad, because both loads query by _relationId.
        /// </summary>
        public override void Prepare(AddTagViewModelParameter parameter)
        {
            base.Prepare(parameter);
            _relationId = parameter.RelationId;
        }

        /// <summary>
        /// The caller doesn't wait on this async void method. GetSelectedTags has to finish first,
        /// since GetAllTags subtracts SelectedTags from the full list. Any failure is tracked, and
        /// the loading indicator is still cleared.
        /// </summary>
        public override async void DidLoad(bool didLoad)
        {
            base.DidLoad(didLoad);

            try
            {
                SetLoading(true, false);
                await GetSelectedTags();
                await GetAllTags();
            }
            catch (Exception ex)
            {
                TrackException(ex);
            }
            finally
            {
                SetLoading(false, false);
            }
        }

        #region Load Data

        private async Task GetAllTags()
        {
            _allTags = (await _tagRepository.GetAllByTypeAsync(TagType.Tag)).ToList();

            // True only when the repository returns no Tag-type tags at all. It stays false when
            // every tag is already selected.
            NoTagsCreatedYet = !_allTags.Any();

            // Except uses Tag's equality, which compares Content only, so a tag with the same text
            // as a selected one is removed.
            Items = new ObservableCollection<Tag>(_allTags.Except(SelectedTags).ToList());
        }

        private async Task GetSelectedTags()
        {
            // Each loaded tag gets this relation id, so it carries the id when passed to
            // InsertOrUpdateTagAsync on save.
            SelectedTags = (await _tagRepository.GetAllTagsFromRelationIdAsync(_relationId, TagType.Tag)).ToList();

            foreach (var tag in SelectedTags)
            {
                tag.RelationId = _relationId;
            }
        }

        #endregion

        #region MethodImplementations

        /// <summary>
        /// Handles both real tags and the create entry built in OnTagTextChanged. For the create
        /// entry, the label (prefix plus quoted text) is replaced by the raw typed text before the
        /// tag joins SelectedTags. The typed text is then cleared, but Items isn't re-filtered
        /// here.
        /// </summary>
        private void OnTagSelected(Tag selectedTag)
        {
            selectedTag.RelationId = _relationId;
            if (selectedTag.IsAddTag)
            {
                selectedTag.Content = _currentTagText;
            }

            AddToSelectedTags(selectedTag);
            _currentTagText = string.Empty;
        }

        /// <summary>
        /// Example: tags Work and Home exist, none selected, and the text is "or". The
        /// ContainsIgnoreCase filter keeps Work. No Content equals "or" exactly, so an entry
        /// labelled with the translated prefix and "or" in quotes is appended, with true as its
        /// third argument.
        /// </summary>
        private void OnTagTextChanged(string text)
        {
            _currentTagText = text;

            if (_allTags == null)
            {
                return;
            }

            var items = _allTags.Except(SelectedTags);

            // Blank or whitespace-only text shows every unselected tag and adds no create entry.
            if (string.IsNullOrWhiteSpace(text))
            {
                Items = new ObservableCollection<Tag>(items);
                return;
            }

            var tags = items.Where(tag => tag.Content.ContainsIgnoreCase(text)).ToList();

            // This existence check uses case-sensitive string.Equals, unlike the filter above and
            // the matching in OnAddTag.
            if (SelectedTags.FirstOrDefault(t => t.Content.Equals(text)) == null && 
                items.FirstOrDefault(t => t.Content.Equals(text)) == null)
            {
                tags.Add(new Tag(TagType.Tag, $"{I18n.Translate("AddTag-AddTagCustomTagName")} \"{text}\"", true));
            }

            Items = new ObservableCollection<Tag>(tags);
        }

        private async void OnSave()
        {
            // Writes run one at a time, and inserts happen before relation removals. A throw skips
            // all writes that remain.
            SetLoading(true, true);

            try
            {
                // Insert or update the tags still selected when the user clicked the save button
                foreach (var tag in SelectedTags)
                {
                    await _tagRepository.InsertOrUpdateTagAsync(tag);
                }

                // Remove the relations of all deselected tags
                foreach (var tag in _tagsToRemove)
                {
                    await _tagRepository.RemoveTagRelationAsync(tag);
                }
            }
            catch (Exception ex)
            {
                // A failed write is tracked and the user told; the view still closes, so partial
                // saves can happen.
                TrackException(ex);
                SetLoading(false, false);
                await MvvmCross.Mvx.IoCProvider.Resolve<Services.Interfaces.IExceptionService>().ShowUnhandledExceptionAlertAsync();
            }
            finally
            {
                SetLoading(false, false);
                await Navigation.Close(this);
            }
        }

        /// <summary>
        /// Nothing has been written during the session, so closing here drops every pending
        /// selection and removal.
        /// </summary>
        private void OnClose()
        {
            Navigation.Close(this);
        }
        
        /// <summary>
        /// The selected tag is matched by exact Content and moved to _tagsToRemove. GetAllTags then
        /// reloads from the repository and rebuilds Items, which also discards any current text
        /// filter.
        /// </summary>
        private async void OnTagRemoved(string tagText)
        {
            var tag = SelectedTags.FirstOrDefault(t => t.Content == tagText);

            if (tag != null)
            {
                SelectedTags.Remove(tag);
                _tagsToRemove.Add(tag);
                RaisePropertyChanged("SelectedTags");
            }

            try
            {
                await GetAllTags();
            }
            catch (Exception ex)
            {
                TrackException(ex);
            }
        }
        
        #endregion

        #region Helpers

        /// <summary>
        /// Shared end point for selecting a tag. Taking the tag out of _tagsToRemove means a tag
        /// deselected and reselected in one session keeps its relation on save. Items.Remove and
        /// SelectedTags.Add change the collections in place, so HasItems and SelectedTags changes
        /// are raised here.
        /// </summary>
        private void AddToSelectedTags(Tag tag)
        {
            if (_tagsToRemove.Contains(tag))
            {
                _tagsToRemove.Remove(tag);
            }

            Items.Remove(tag);
            
            // At least one tag now exists, so the empty-state text switches to the all-added
            // message.
            NoTagsCreatedYet = false;
            SelectedTags.Add(tag);

            RaisePropertyChanged("SelectedTags");
            RaisePropertyChanged("HasItems");
        }

        /// <summary>
        /// Example: input "  work " trims to "work". If "Work" is already selected, nothing
        /// happens. If an unselected "Work" exists, that tag object is selected and keeps its
        /// stored content. Otherwise a new tag with content "work" and false as its third argument
        /// is created.
        /// </summary>
        private void OnAddTag(string requestedTag)
        {
            if (string.IsNullOrWhiteSpace(requestedTag))
            {
                return;
            }

            requestedTag = requestedTag.Trim();

            if (SelectedTags.FirstOrDefault(x => string.Equals(x.Content, requestedTag, StringComparison.OrdinalIgnoreCase)) != null)
            {
                return;
            }

            var existingTag = _allTags
                .Except(SelectedTags)
                .FirstOrDefault(x => string.Equals(x.Content, requestedTag, StringComparison.OrdinalIgnoreCase));

            if (existingTag != null)
            {
                OnTagSelected(existingTag);
                return;
            }

            OnTagSelected(new Tag(TagType.Tag, requestedTag, false));
        }

        #endregion
        
        #region Commands

        /// <summary>
        /// Each command is created on first access and reused after that, so bindings always get
        /// the same instance.
        /// </summary>
        private MvxCommand<Tag> _tagSelectedCommand;

        public ICommand TagSelectedCommand =>
            _tagSelectedCommand = _tagSelectedCommand ?? new MvxCommand<Tag>(OnTagSelected);

        private MvxCommand<string> _tagTextChangedCommand;

        public ICommand TagTextChangedCommand =>
            _tagTextChangedCommand = _tagTextChangedCommand ?? new MvxCommand<string>(OnTagTextChanged);

        private MvxCommand _saveCommand;
        
        public ICommand SaveCommand => _saveCommand = _saveCommand ?? new MvxCommand(OnSave);
        
        private MvxCommand _closeCommand;

        public ICommand CloseCommand => _closeCommand = _closeCommand ?? new MvxCommand(OnClose);
        
        private MvxCommand<string> _tagRemovedCommand;

        public ICommand TagRemovedCommand =>
            _tagRemovedCommand = _tagRemovedCommand ?? new MvxCommand<string>(OnTagRemoved);
        
        private MvxCommand<string> _addTagCommand;

        public ICommand AddTagCommand =>
            _addTagCommand = _addTagCommand ?? new MvxCommand<string>(OnAddTag);
        
        #endregion
    }
}
