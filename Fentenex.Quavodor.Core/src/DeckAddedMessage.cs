/*
 * Messenger message that carries a deck with its sender; the deck stays settable after
 * construction.
 */
namespace Fentenex.Quavodor.Core
{
  using Model;
  using MvvmCross.Plugin.Messenger;

  public class DeckAddedMessage : MvxMessage
  {
    public DeckAddedMessage(object sender, Deck deck)
        : base(sender)
    {
      this.Deck = deck;
    }

    public Deck Deck { get; set; }
  }
}
