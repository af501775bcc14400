using MvvmCross.Plugin.Messenger;
using Fentenex.Quavodor.Core.Repositories.Interface;

namespace Fentenex.Quavodor.Core.ViewModels.Decks
{
    /// <summary>
    /// The decks tab on Windows; it offers the same deck list as DecksListViewModel.
    /// </summary>
    public class DecksViewModel : DecksListViewModel
    {
        public DecksViewModel(
            IMvxMessenger messenger,
            ISnapshotRepository snapshotRepository,
            IDeckRepository deckRepository,
            ISettingsService settings)
            : base(messenger, snapshotRepository, deckRepository, settings)
        {
        }
    }
}
