/*
 * Messenger payload carrying an annotation id from a sender to subscribers of this message type.
 */
namespace Fentenex.Quavodor.Core.Messages
{
	using MvvmCross.Plugin.Messenger;

	public class AnnotationDeletedMessage : MvxMessage
	{
		public string AnnotationId { get; set; }

		public AnnotationDeletedMessage(object sender, string annotationId)
			: base(sender)
		{
			this.AnnotationId = annotationId;
		}
	}
}
