/*
 * Messenger message carrying the deck to delete, fixed at construction because its setter is
 * private.
 */
namespace Fentenex.Quavodor.Core
{
  using Model;
  using MvvmCross.Plugin.Messenger;

  public class DeckDeletedMessage : MvxMessage
  {
    public DeckDeletedMessage(object sender, Deck deck)
        : base(sender)
    {
      this.DeckToDelete = deck;
    }

    public Deck DeckToDelete { get; private set; }
  }
}
