/*
 * Contract for a canvas shape: it draws itself, moves by an offset, hit-tests a point, toggles its
 * selection and checks bounds against an SKSize.
 */
using SkiaSharp;

namespace Fentenex.Quavodor.Core.Graphics.Drawable
{
    public interface IDrawable
    {
        void Draw(SKCanvas canvas, bool isTablet);

        void MoveBy(float x, float y);

        bool IsTarget(float x, float y);

        void Select();

        void Deselect();

        bool IsOutOfBounds(float x, float y, float lastX, float lastY, SKSize size);
    }
}
