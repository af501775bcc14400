namespace Fentenex.Quavodor.Core.Model
{
	/// <summary>
	/// Result of taking or choosing a picture: whether it was saved, and its size in pixels.
	/// </summary>
	public class PictureResponse
	{
		public bool Success { get; }

		public float ImageWidth { get; }

		public float ImageHeight { get; }

		public PictureResponse(bool success, float imageWidth, float imageHeight)
		{
			Success = success;
			ImageWidth = imageWidth;
			ImageHeight = imageHeight;
		}

		public static PictureResponse Failed()
		{
			return new PictureResponse(false, 0, 0);
		}
	}
}
