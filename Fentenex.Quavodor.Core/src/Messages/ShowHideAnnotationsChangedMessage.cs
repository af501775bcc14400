/*
 * Messenger payload carrying a single Show flag from the sender to subscribers of this type.
 */
namespace Fentenex.Quavodor.Core.Messages
{
	using MvvmCross.Plugin.Messenger;

	public class ShowHideAnnotationsChangedMessage : MvxMessage
	{
		public bool Show { get; set; }

		public ShowHideAnnotationsChangedMessage(object sender, bool show)
			: base(sender)
		{
			this.Show = show;
		}
	}
}
