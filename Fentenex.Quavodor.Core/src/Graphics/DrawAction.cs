/*
 * Pairs a drawable with whether it was created or deleted, forming one entry in the undo and redo
 * history that SkiaView keeps.
 */
using System;
using Fentenex.Quavodor.Core.Graphics.Drawable;
using Fentenex.Quavodor.Core.Graphics.Utils;

namespace Fentenex.Quavodor.Core.Graphics
{
    public class DrawAction
    {
        public IDrawable Drawable { get; set; }
        public DrawActionEnum Action { get; set; }

        public DrawAction(IDrawable drawable, DrawActionEnum action)
        {
            Drawable = drawable;
            Action = action;
        }
    }
}
