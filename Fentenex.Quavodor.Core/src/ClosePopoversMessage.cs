/*
 * A messenger message with no data beyond its sender; subscribers react to its type alone.
 */
namespace Fentenex.Quavodor.Core
{
  using MvvmCross.Plugin.Messenger;

  public class ClosePopoversMessage : MvxMessage
  {
    public ClosePopoversMessage(object sender) : base(sender)
    {
    }
  }
}
