/*
 * Messenger payload naming an annotation, a float X/Y position and a Show flag; the two
 * constructors let a sender either open the detail at a point or close it.
 */
namespace Fentenex.Quavodor.Core.Messages
{
	using MvvmCross.Plugin.Messenger;

	public class ShowAnnotationDetailMessage : MvxMessage
	{
		public string AnnotationId { get; set; }

		public float X { get; set; }

		public float Y { get; set; }

		public bool Show { get; set; }

		/// <summary>
		/// Show defaults to true, so a caller that gives a position opens the detail unless it
		/// passes false explicitly.
		/// </summary>
		public ShowAnnotationDetailMessage(object sender, string annotationId, float x, float y, bool show = true)
			: base(sender)
		{
			this.AnnotationId = annotationId;
			this.X = x;
			this.Y = y;
			this.Show = show;
		}

		/// <summary>
		/// Without a position the message closes the detail.
		/// </summary>
		public ShowAnnotationDetailMessage(object sender, string annotationId)
			: this(sender, annotationId, 0, 0, false)
		{
		}
	}
}
