/*
 * Messenger payload with two independent flags, ShowLoading and ShowBackground, both set by the
 * constructor and read by subscribers of this type.
 */
namespace Fentenex.Quavodor.Core.Messages
{
	using MvvmCross.Plugin.Messenger;

	public class DeckShowLoadingMessage : MvxMessage
	{
		public bool ShowLoading { get; set; }

		public bool ShowBackground { get; set; }

		public DeckShowLoadingMessage(object sender, bool showLoading, bool showBackground)
			: base(sender)
		{
			this.ShowLoading = showLoading;
			this.ShowBackground = showBackground;
		}
	}
}
