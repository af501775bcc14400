/*
 * Messenger message that carries only its sender, so subscribers act on its type.
 */
namespace Fentenex.Quavodor.Core
{
  using MvvmCross.Plugin.Messenger;

  public class PlayerMinimizeMessage : MvxMessage
  {
    public PlayerMinimizeMessage(object sender) : base(sender)
    {
    }
  }
}
