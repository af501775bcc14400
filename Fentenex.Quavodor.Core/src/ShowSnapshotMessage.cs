/*
 * Messenger message carrying a deck id and a snapshot id as plain strings, both settable, so a
 * subscriber looks the snapshot up itself.
 */
namespace Fentenex.Quavodor.Core
{
  using Model;
  using MvvmCross.Plugin.Messenger;

  public class ShowSnapshotMessage : MvxMessage
  {
    public ShowSnapshotMessage(object sender, string deckId, string snapshotId)
        : base(sender)
    {
      this.SelectedDeckId = deckId;
      this.SelectedSnapshotId = snapshotId;
    }

    public string SelectedDeckId { get; set; }

    public string SelectedSnapshotId { get; set; }
  }
}
