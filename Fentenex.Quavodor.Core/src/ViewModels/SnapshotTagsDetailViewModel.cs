/*
 * Lists the tags of type Tag stored for one relation id and opens the add-tag screen for that id.
 * Prepare stores the id. Every appearance reloads the list from the tag repository, so changes
 * made on screens opened from here show up when the user returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.ViewModels.Base;

namespace Fentenex.Quavodor.Core.ViewModels
{
    public class SnapshotTagsDetailViewModelParameter
    {
        public string RelationId { get; set; }
    }

    public class SnapshotTagsDetailViewModel : BaseViewModel<SnapshotTagsDetailViewModelParameter>
    {
        #region Properties

        public string TxtTitle => I18n.Translate("SnapshotTagOverview-Title");
        public string TxtAddTags => I18n.Translate("SnapshotTagOverview-AddTagsButton");
        public string TxtClose => I18n.Translate("Close");
        public string TxtNoTags => I18n.Translate("SnapshotTagOverview-NoTagsAdded", I18n.Translate("SnapshotTagOverview-AddTagsButton"));

        private List<Tag> _items;
        public List<Tag> Items
        {
            get => _items;
            private set
            {
                // Raises HasTags before Items. A replaced list always notifies, because List
                // equality is by instance.
                if (Equals(Items, value)) return;

                _items = value;
                RaisePropertyChanged(() => HasTags);
                RaisePropertyChanged(() => Items);
            }
        }
        /// <summary>
        /// False for a null list as well as an empty one, because a null Count compared with 0 is
        /// false.
        /// </summary>
        public bool HasTags => Items?.Count > 0;
        #endregion

        #region Commands

        public ICommand CloseCommand => _closeCommand = _closeCommand ?? new MvxCommand(OnClose);

        public ICommand AddTagsCommand => _addTagsCommand = _addTagsCommand ?? new MvxCommand(OnAddTags);

        #endregion

        #region Fields

        private readonly ITagRepository _tagRepository;
        private string _relationId;
        private MvxCommand _closeCommand;
        private MvxCommand _addTagsCommand;

        #endregion

        #region Constructors

        public SnapshotTagsDetailViewModel(ITagRepository tagRepository)
        {
            _tagRepository = tagRepository;
        }

        #endregion

        #region Overrides

        public override void Prepare(SnapshotTagsDetailViewModelParameter parameter)
        {
            base.Prepare(parameter);

            _relationId = parameter.RelationId;
        }

        /// <summary>
        /// Reloads on each appearance, not only the first.
        /// </summary>
        public async override void DidAppear(bool didAppear)
        {
            base.DidAppear(didAppear);

            if (didAppear)
            {
                try
                {
                    SetLoading(true, true); // thera are no more loaded tags after save from edit decks
                    await GetOrReloadTags();
                }
                catch (System.Exception ex)
                {
                    TrackException(ex);
                }
                finally
                {
                    SetLoading();
                }
            }
        }

        #endregion

        #region Private methods

        private async Task GetOrReloadTags()
        {
            // Replaces the whole list, then writes the relation id onto each tag that was loaded
            // for it.
            Items = (await _tagRepository.GetAllTagsFromRelationIdAsync(_relationId, TagType.Tag)).ToList();
            foreach (var item in Items)
            {
                item.RelationId = _relationId;
            }
        }

        #endregion

        #region Command methods

        private void OnClose()
        {
            Navigation.Close(this);
        }

        /// <summary>
        /// Hands the relation id to the add-tag screen; the reload on the next appearance shows
        /// whatever was added there.
        /// </summary>
        private async void OnAddTags()
        {
            var parameter = new AddTagViewModelParameter
            {
                RelationId = _relationId
            };

            await Navigation.Navigate<AddTagViewModel, AddTagViewModelParameter>(parameter);
        }
        #endregion
    }
}
