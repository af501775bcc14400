using System.Windows.Input;
using MvvmCross.Plugin.Messenger;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;

namespace Fentenex.Quavodor.Core.ViewModels
{
    /// <summary>
    /// The "My decks" tab: the deck search list, where picking a deck selects it and opens its
    /// pages. The list reloads when it appears, and, as every deck list does, when decks are
    /// added, changed, renamed or deleted.
    /// </summary>
    public class DecksListViewModel : SearchViewModel
    {
        public ICommand DeckSelectCommand => SelectDeckCommand;

        public DecksListViewModel(
            IMvxMessenger messenger,
            ISnapshotRepository snapshotRepository,
            IDeckRepository deckRepository,
            ISettingsService settings)
            : base(messenger, snapshotRepository, deckRepository, settings)
        {
        }

        public override void DidAppear(bool didAppear)
        {
            base.DidAppear(didAppear);
            if (didAppear)
            {
                GetOrReloadDecks().Forget();
            }
        }

        protected override void OnSelectDeck(Deck deckToSelect)
        {
            base.OnSelectDeck(deckToSelect);
            Navigation.Navigate<DecksDetailsViewModel>();
        }
    }
}
