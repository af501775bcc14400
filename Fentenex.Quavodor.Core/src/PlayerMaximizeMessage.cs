/*
 * Messenger message with no data beyond its sender; its type alone is the signal.
 */
namespace Fentenex.Quavodor.Core
{
  using MvvmCross.Plugin.Messenger;

  public class PlayerMaximizeMessage : MvxMessage
  {
    public PlayerMaximizeMessage(object sender) : base(sender)
    {
    }
  }
}
