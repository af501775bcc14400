using Fentenex.Quavodor.Core.Repositories;

namespace Fentenex.Quavodor.Core.ViewModels
{
    /// <summary>
    /// Texts, deck and tag type for the screen that edits a deck's presenters or locations.
    /// </summary>
    public class EditDeckInfoViewModelParameter
    {
        public string Title { get; set; }

        public string AddItemText { get; set; }

        public string AddItemTitle { get; set; }

        public string AddItemPlaceholder { get; set; }

        public string AddItemEmptyAlertMessage { get; set; }

        public string DeckId { get; set; }

        public TagType Type { get; set; }
    }
}
