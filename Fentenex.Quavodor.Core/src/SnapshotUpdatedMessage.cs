/*
 * Messenger message carrying a snapshot object with its sender; the snapshot property stays
 * settable after construction.
 */
namespace Fentenex.Quavodor.Core
{
  using Model;
  using MvvmCross.Plugin.Messenger;

  public class SnapshotUpdatedMessage : MvxMessage
  {
    public SnapshotUpdatedMessage(object sender, Snapshot snapshot)
        : base(sender)
    {
      this.Snapshot = snapshot;
    }

    public Snapshot Snapshot { get; set; }
  }
}
