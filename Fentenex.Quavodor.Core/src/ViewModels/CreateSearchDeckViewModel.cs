/*
 * Works as a deck picker on top of SearchViewModel. Initialize loads the current user's decks,
 * copies them into the bindable Decks collection and clears the search string. Picking an existing
 * deck or creating a new one sets SelectedDeck and closes the view. After a deck is created it
 * also runs the OnDeckSelected command supplied by the caller and publishes a DeckAddedMessage.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Fentenex.Quavodor.Core.Messages;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;

namespace Fentenex.Quavodor.Core.ViewModels
{
    public class CreateSearchDeckViewModel : SearchViewModel
    {
        private ICommand _onDeckSelected;
        private MvxCommand _closeCommand;
        private MvxCommand _createDeckCommand;

        public ICommand OnDeckSelected
        {
            get => _onDeckSelected;
            set
            {
                if (Equals(_onDeckSelected, value))
                    return;

                _onDeckSelected = value;
                // CreateDeckCommand is announced again when OnDeckSelected changes, because the
                // create callback runs that command.
                RaisePropertyChanged(() => CreateDeckCommand);
                RaisePropertyChanged(() => OnDeckSelected);
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                _closeCommand = _closeCommand ?? new MvxCommand(OnClose);
                return _closeCommand;
            }
        }

        public ICommand CreateDeckCommand
        {
            get
            {
                _createDeckCommand = _createDeckCommand ?? new MvxCommand(OnCreateDeck);
                return _createDeckCommand;
            }
        }

        public CreateSearchDeckViewModel(IMvxMessenger messenger, ISnapshotRepository snapshotRepository, IDeckRepository deckRepository, ISettingsService settings) : base(messenger, snapshotRepository, deckRepository, settings)
        {
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            AllDecks = await _deckRepository.GetByUserIdAsync(_settings.UserId);
            // Decks gets its own collection built from AllDecks, so changes to Decks do not alter
            // AllDecks.
            Decks = new System.Collections.ObjectModel.ObservableCollection<Deck>(AllDecks);
            DeckSearchString = string.Empty;
        }

        protected override void OnSelectDeck(Deck deckToSelect)
        {
            base.OnSelectDeck(deckToSelect);
            SetSelected(deckToSelect);
        }

        protected void OnCreateDeck()
        {
            OnCreateDeck(true, () =>
            {
                // Runs with a null parameter. When no command was supplied, only the selection,
                // the close and the message happen.
                OnDeckSelected?.Execute(null);
                SetSelected(SelectedDeck);
                // The message is published after the close has been requested, carrying the deck
                // that was just selected.
                _messenger.Publish(new DeckAddedMessage(this, SelectedDeck));
            });
        }

        private void SetSelected(Deck newDeck)
        {
            // The SelectedDeck setter announces the selection.
            SelectedDeck = newDeck;
            Navigation.Close(this);
        }

        private void OnClose()
        {
            // Closes without changing SelectedDeck.
            Navigation.Close(this);
        }
    }

}
