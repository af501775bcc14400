/*
 * Messenger message carrying an updated deck, set once in the constructor and read-only from
 * outside.
 */
namespace Fentenex.Quavodor.Core
{
  using Model;
  using MvvmCross.Plugin.Messenger;

  public class DeckUpdatedMessage : MvxMessage
  {
    public DeckUpdatedMessage(object sender, Deck deck)
        : base(sender)
    {
      this.DeckUpdated = deck;
    }

    public Deck DeckUpdated { get; private set; }
  }
}
