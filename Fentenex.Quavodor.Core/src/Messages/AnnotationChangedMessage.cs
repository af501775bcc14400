/*
 * Messenger payload carrying an annotation id from a sender to subscribers of this message type.
 */
namespace Fentenex.Quavodor.Core.Messages
{
	using MvvmCross.Plugin.Messenger;

	public class AnnotationChangedMessage : MvxMessage
	{
		public string AnnotationId { get; set; }

		public AnnotationChangedMessage(object sender, string annotationId)
			: base(sender)
		{
			this.AnnotationId = annotationId;
		}
	}
}
