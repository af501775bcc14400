/*
 * Line thickness levels with explicit integer values 1, 3, 8 and 15, rising from Hair to Thick.
 */
namespace Fentenex.Quavodor.Core.Graphics.Drawable
{
    public enum LineThickness
    {
        Hair = 1,

        Thin = 3,

        Medium = 8,

        Thick = 15
    }
}
