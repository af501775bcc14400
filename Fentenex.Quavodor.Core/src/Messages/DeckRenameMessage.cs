/*
 * Messenger payload carrying a Deck and a StartRename flag from the sender to every subscriber of
 * this message type.
 */
namespace Fentenex.Quavodor.Core.Messages
{
	using MvvmCross.Plugin.Messenger;
	using Fentenex.Quavodor.Core.Model;

	public class DeckRenameMessage : MvxMessage
	{
		public bool StartRename { get; set; }

		public Deck Deck { get; set; }

		public DeckRenameMessage(object sender, bool startRename, Deck deck)
			: base(sender)
		{
			this.StartRename = startRename;
			this.Deck = deck;
		}
	}
}
