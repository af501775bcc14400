/*
 * Messenger message carrying a boolean, set at construction, that subscribers read as PopupShown.
 */
namespace Fentenex.Quavodor.Core
{
  using MvvmCross.Plugin.Messenger;

  public class PopupShownMessage : MvxMessage
  {
    public PopupShownMessage(object sender, bool popupShown) : base(sender)
    {
      this.PopupShown = popupShown;
    }

    public bool PopupShown { get; set; }
  }
}
