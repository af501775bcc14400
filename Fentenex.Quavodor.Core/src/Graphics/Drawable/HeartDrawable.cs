namespace Fentenex.Quavodor.Core.Graphics.Drawable
{
    /// <summary>
    /// A heart in the selected colour, dragged out from the touch point.
    /// </summary>
    public class HeartDrawable : AssetDrawable
    {
        public HeartDrawable(float x, float y) : base(ShapeAssets.Heart, x, y)
        {
        }
    }
}
