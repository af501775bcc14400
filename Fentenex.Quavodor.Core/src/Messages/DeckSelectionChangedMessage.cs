/*
 * Messenger payload handing subscribers the Deck a sender wants selected, set once by the
 * constructor.
 */
namespace Fentenex.Quavodor.Core.Messages
{
	using MvvmCross.Plugin.Messenger;
	using Fentenex.Quavodor.Core.Model;

	public class DeckSelectionChangedMessage : MvxMessage
	{
		public Deck DeckToSelect { get; set; }

		public DeckSelectionChangedMessage(object sender, Deck deckToSelect)
			: base(sender)
		{
			this.DeckToSelect = deckToSelect;
		}
	}
}
