/*
 * Contract for the controller behind a Skia drawing view. Views pass themselves as
 * ISkiaViewDelegate on each draw, down, move and up call, and the controller holds the drawables,
 * current tool, line thickness and snapshot. Three events report undo/redo, selection and
 * annotation changes. A snapshot is loaded with InitWithSnapshot, and edits are kept with Save or
 * dropped with DiscardChanges.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Fentenex.Quavodor.Core.Graphics.Drawable;
using Fentenex.Quavodor.Core.Model;
using SkiaSharp;

namespace Fentenex.Quavodor.Core.Graphics
{
    public interface ISkiaViewController
    {
        event EventHandler RedoUndoChanged;

        event EventHandler SelectionChanged;

        event EventHandler AnnotationChanged;

        Func<SKSize> UpdateScaling { get; set; }

        List<IDrawable> Drawables { get; set; }

        bool IsShowingAllAnnotations { get; set; }

        EDrawingTool Tool { get; set; }

        LineThickness LineThickness { get; set; }

        Snapshot Snapshot { get; set; }

        Task InitWithSnapshot(Snapshot snapshot);

        Task FetchBitMap(bool showAllAnnotations);

        void SendDraw(ISkiaViewDelegate skiaViewDelegate, SKCanvas skcanvas);

        /// <summary>
        /// Only SendDown takes a reference resolution; SendMove and SendUp take just the
        /// coordinates and the sender.
        /// </summary>
        void SendDown(ISkiaViewDelegate sender, float x, float y, SKSize referenceResolution);

        void SendUp(ISkiaViewDelegate sender, float x, float y);

        Task DeleteAllRemarks();

        Task DiscardChanges();

        void ShowAllAnnotations(bool show);

        Task Save();

        void SendMove(ISkiaViewDelegate sender, float x, float y);

        void Undo();

        void Redo();

        void DeleteDrawable();

        void DeleteAnnotation(AnnotationDrawable annotationDrawable);

        void DrawBeforeSnapshot(ISkiaViewDelegate skiaViewDelegate, SKCanvas canvas, bool includeAnnotations);

        void DrawBeforeSnapshot(ISkiaViewDelegate skiaViewDelegate, SKCanvas canvas, bool includeAnnotations, float width, float height);

        void TryRedraw();
    }
}
