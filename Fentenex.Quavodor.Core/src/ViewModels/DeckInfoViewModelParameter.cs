/*
 * Data holder with one settable DeckId string property.
 */
namespace Fentenex.Quavodor.Core.ViewModels
{
    public class DeckInfoViewModelParameter
    {
        public string DeckId { get; set; }
    }
}
