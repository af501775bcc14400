namespace Fentenex.Quavodor.Core.Graphics.Drawable
{
    /// <summary>
    /// A star in the selected colour, dragged out from the touch point.
    /// </summary>
    public class StarDrawable : AssetDrawable
    {
        public StarDrawable(float x, float y) : base(ShapeAssets.Star, x, y)
        {
        }
    }
}
