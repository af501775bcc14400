/*
 * Turns pointer input into drawables over a background bitmap, keeps an undo and redo history of
 * creations and deletions, and writes the result to files and repositories. A press either selects
 * an existing drawable or starts an active one. Moves then grow or shift it, and release commits
 * it to Drawables and records a Create step; notes also raise AnnotationChanged events. Rendering
 * is pulled by a delegate through SendDraw or DrawBeforeSnapshot, which store that delegate for
 * later redraws and for Save's image capture. Save dereferences Snapshot and the stored delegate,
 * so InitWithSnapshot and a draw call must come first.
 */
using BelroNex.Plugin.Device;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fentenex.Quavodor.Core.Graphics.Drawable;
using Fentenex.Quavodor.Core.Graphics.Utils;
using Fentenex.Quavodor.Core.Messages;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.Services.Interfaces;

namespace Fentenex.Quavodor.Core.Graphics
{
    public class SkiaView : ISkiaViewController
    {
        private readonly IFileService _fileService;
        private readonly IMvxMessenger _messenger;
        private readonly IAnnotationRepository _annotationRepository;
        private readonly ISnapshotHelperService _snapshotHelperService;
        private readonly ISnapshotRepository _snapshotRepository;
        readonly IDevice _device;

        /// <summary>
        /// Down only between SendDown and SendUp; SendMove ignores input in any other state.
        /// </summary>
        private EPointerState _pointerState;
        private EDrawingTool _tool;
        private ISkiaViewDelegate _delegate;
        /// <summary>
        /// The drawable being built by the current press; SendUp adds it to Drawables and the
        /// history, then clears it.
        /// </summary>
        private IDrawable _activeDrawable;
        /// <summary>
        /// At most one drawable is selected, kept in step with its Select and Deselect calls by the
        /// private Select and Deselect helpers; moves shift it and DeleteDrawable removes it.
        /// </summary>
        private IDrawable _selectedDrawable;
        /// <summary>
        /// Last accepted pointer position; every move delta is measured from it, and it is only
        /// updated when a move is accepted.
        /// </summary>
        private float _lastX;
        private float _lastY;
        /// <summary>
        /// Where the press began, so SendUp can tell a tap on a note from a drag.
        /// </summary>
        private float _pressDownX;
        private float _pressDownY;
        /// <summary>
        /// Background image drawn under the drawables; only FetchBitMap replaces it, disposing the
        /// previous one.
        /// </summary>
        private SKBitmap _bitmap;
        /// <summary>
        /// Whether the loaded image already holds scribbles from an earlier save.
        /// </summary>
        private bool _hadScribles;

        public SkiaView(IFileService fileService, IMvxMessenger messenger, IAnnotationRepository annotationRepository, ISnapshotHelperService snapshotHelperService, ISnapshotRepository snapshotRepository, IDevice device)
        {
            _fileService = fileService;
            _messenger = messenger;
            _annotationRepository = annotationRepository;
            _snapshotHelperService = snapshotHelperService;
            _snapshotRepository = snapshotRepository;
            _pointerState = EPointerState.Up;
            _device = device;
            // Goes through the setter, which only stores the value because nothing is selected
            // yet.
            Tool = EDrawingTool.NoToolSelected;
        }

        public Snapshot Snapshot { get; set; }
        public bool IsShowingAllAnnotations { get; set; } = true;
        public LineThickness LineThickness { get; set; } = LineThickness.Thin;
        public List<IDrawable> Drawables { get; set; } = new List<IDrawable>();

        public event EventHandler SelectionChanged;
        public event EventHandler RedoUndoChanged;
        public event EventHandler AnnotationChanged;

        /// <summary>
        /// Entries up to _drawActionIndex are applied and later ones can be redone; -1 means no
        /// step is applied.
        /// </summary>
        private readonly List<DrawAction> _drawActions = new List<DrawAction>();
        private int _drawActionIndex = -1;
        /// <summary>
        /// Notes of the redo steps that a new step dropped, so a note undone there still leaves
        /// the repository on the next Save or DiscardChanges.
        /// </summary>
        private readonly List<AnnotationDrawable> _droppedAnnotations = new List<AnnotationDrawable>();

        public EDrawingTool Tool
        {
            get => _tool;
            set
            {
                // Changing tools drops the current selection and redraws so its highlight
                // disappears. Setting the same tool keeps it.
                if (_tool != value && _selectedDrawable != null)
                {
                    Deselect();
                    _delegate?.Redraw();
                }

                _tool = value;
            }
        }
        public bool IsTablet => _device.IsTablet;
        /// <summary>
        /// Invoked by InitWithSnapshot before the notes load; its returned size is not used here.
        /// </summary>
        public Func<SKSize> UpdateScaling { get; set; }

        /// <summary>
        /// Reverts each applied step, the last first, then removes from the repository the notes
        /// that end up flagged deleted.
        /// </summary>
        public async Task DiscardChanges()
        {
            // Take(index + 1) keeps only applied steps, and Reverse undoes the newest first, so
            // with index 2 the steps run 2, 1, 0. The history and index themselves are left as
            // they are.
            foreach (var drawAction in _drawActions.Take(_drawActionIndex + 1).Reverse())
            {
                switch (drawAction.Action)
                {
                    case DrawActionEnum.Create:
                        DeleteDrawableForUndoRedo(drawAction);
                        break;
                    case DrawActionEnum.Delete:
                        CreateDrawableForUndoRedo(drawAction);
                        break;
                }
            }
            // Reverting flags created notes deleted and clears the flag on restored ones, so this
            // removes only the notes added since the last save.
            await DeleteAllDeletedAnnotationsFromDatabase();
        }

        /// <summary>
        /// Call this to recreate the snapshot from file, DO NOT use except
        /// you are 100% sure this is what you want.
        /// </summary>
        public async void ShowAllAnnotations(bool show)
        {
            IsShowingAllAnnotations = show;
            _messenger.Publish(new ShowHideAnnotationsChangedMessage(this, IsShowingAllAnnotations));

            // The flag picks the stored image variant with or without annotations.
            await FetchBitMap(IsShowingAllAnnotations);
            TryRedraw();
        }

        /// <summary>
        /// Updates the snapshot's flags, removes deleted notes, then writes the plain image, the
        /// annotated image (or deletes it), and the thumbnail. It needs Snapshot and a stored
        /// delegate.
        /// </summary>
        public async Task Save()
        {
            var createdScribles = 0;
            var deletedScribles = 0;

            Deselect();
            await DeleteAllDeletedAnnotationsFromDatabase();
            // For example, history [create line, create note, delete line, create rectangle] with
            // index 3 skips the note and gives 2 creates against 1 delete, so HasScribles is true.
            foreach (var drawAction in _drawActions.Take(_drawActionIndex + 1))
            {
                if (drawAction.Drawable is AnnotationDrawable)
                {
                    continue;
                }

                if (drawAction.Action == DrawActionEnum.Create)
                {
                    createdScribles++;
                }
                else
                {
                    deletedScribles++;
                }
            }

            // Counts only the applied non-note steps (undone ones are skipped). The snapshot has
            // scribbles when creates outnumber deletes, or when its loaded image had them.
            Snapshot.HasScribles = _hadScribles || createdScribles > deletedScribles;

            Snapshot.HasNotes = Drawables.Any(x => x is AnnotationDrawable);
            var annotations = await _annotationRepository.GetBySnapshotIdAsync(Snapshot.Id);
            Snapshot.HasTodos = annotations.Any(x=>x.DueDate.HasValue && !x.Checked);
            await _snapshotRepository.UpdateAsync(Snapshot);

            // While annotations are hidden, the bitmap holds the variant without them. This
            // reloads the annotated variant before the images are captured, but
            // IsShowingAllAnnotations stays false.
            if (!IsShowingAllAnnotations && Snapshot.HasScribles)
            {
                await FetchBitMap(true);
            }

            /*
             * ********* BACKGROUND IMAGE **********
             */
            using var image = _delegate.TakeSnapshot(false);
            // Encodes as JPEG at quality 90. The using releases the data when the method ends,
            // after thumbnailData.Dispose has already run on it in the else branch.
            using var dataWithoutAnnotations = image.Encode(SKEncodedImageFormat.Jpeg, 90);
            await _fileService.SaveSnapshotWithoutAnnotations(dataWithoutAnnotations, Snapshot.Id, Snapshot.DeckId);
            // *************************************

            /*
             * ********* BACKGROUND IMAGE WITH ANNOTATIONS **********
             */
            SKData thumbnailData = null;
            // The capture above passes false to TakeSnapshot and this one passes true. Without
            // annotations, the file holding them is deleted and the thumbnail reuses the plain
            // image.
            if (Snapshot.HasAnnotations)
            {
                using var snapshot = _delegate.TakeSnapshot(true);
                // No using here; this data is released through thumbnailData.Dispose below.
                var dataWithAnnotations = snapshot.Encode(SKEncodedImageFormat.Jpeg, 90);
                await _fileService.SaveSnapshotWithAnnotations(dataWithAnnotations, Snapshot.Id, Snapshot.DeckId);
                thumbnailData = dataWithAnnotations;
            }
            else
            {
                await _fileService.DeleteRemarksSnapshotById(Snapshot.Id, Snapshot.DeckId);
                thumbnailData = dataWithoutAnnotations;
            }
            // *************************************
            
            var deckFolder = await _fileService.GetOrCreateFolder(Snapshot.DeckId);
            // The file name is the id plus a suffix; for example, id 42 gives "42-Image.jpg".
            await _snapshotHelperService.CreateThumbnail(Snapshot, deckFolder, Snapshot.Id + "-Image.jpg");
            await _fileService.SaveThumbnailWithAnnotations(thumbnailData, Snapshot.Id, Snapshot.DeckId);
            // Releases the annotated data, or the plain data ahead of its using (a second Dispose
            // does nothing).
            thumbnailData.Dispose();
            // Publishes through the messenger resolved from the container, not the injected
            // _messenger.
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new SnapshotUpdatedMessage(this, Snapshot));
        }

        public void TryRedraw()
        {
            _delegate?.Redraw();
        }

        /// <summary>
        /// Uses the delegate's bitmap size for both dimensions.
        /// </summary>
        public void DrawBeforeSnapshot(ISkiaViewDelegate skiaViewDelegate, SKCanvas canvas, bool includeAnnotations)
        {
            DrawBeforeSnapshot(skiaViewDelegate, canvas, includeAnnotations, skiaViewDelegate.BitMapSize().Width, skiaViewDelegate.BitMapSize().Height);
        }

        /// <summary>
        /// Draws the bitmap stretched to width by height, then the active drawable, then the other
        /// drawables, then notes last. Unlike SendDraw, the active drawable sits below the
        /// committed drawables here.
        /// </summary>
        public void DrawBeforeSnapshot(ISkiaViewDelegate skiaViewDelegate, SKCanvas canvas, bool includeAnnotations, float width, float height)
        {
            _delegate = skiaViewDelegate;

            // When includeAnnotations is false, notes are filtered out of a copy, and Drawables
            // itself is untouched.
            var drawables = new List<IDrawable>();
            foreach (var drawable in Drawables)
            {
                if (!includeAnnotations && drawable is AnnotationDrawable)
                {
                    continue;
                }

                drawables.Add(drawable);
            }

            var bounds = new SKRect(0, 0, width, height);

            using (var paint = new SKPaint())
            {
                if (_bitmap != null)
                {     
                    paint.IsAntialias = true;
                    canvas.DrawBitmap(_bitmap, bounds, paint);
                }
            }

            _activeDrawable?.Draw(canvas, IsTablet);
            // Evaluated lazily in the last loop, after the non-note drawables are drawn.
            var annotationDrawables = drawables.Where(x => x is AnnotationDrawable);
            foreach (var drawable in drawables.Where(x => !(x is AnnotationDrawable)))
            {
                drawable.Draw(canvas, IsTablet);
            }
            foreach (var drawable in annotationDrawables)
            {
                drawable.Draw(canvas, IsTablet);
            }
        }

        /// <summary>
        /// A null snapshot returns with nothing changed. Drawables is not cleared, so stored notes
        /// are appended to whatever it already holds.
        /// </summary>
        public async Task InitWithSnapshot(Snapshot snapshot)
        {
            if (snapshot == null)
            {
                return;
            }

            Snapshot = snapshot;
            // Remembered for Save, so scribbles already baked into the loaded image still count
            // after their steps are gone.
            _hadScribles = snapshot.HasScribles;

            UpdateScaling?.Invoke();

            var annotations = await _annotationRepository.GetBySnapshotIdAsync(Snapshot.Id);
            foreach (var annotation in annotations)
            {
                // Rebuilds each stored note with its position, reference size and color, so it can
                // be hit-tested and drawn like a newly placed one.
                var drawable = new AnnotationDrawable(annotation.Id, annotation.X, annotation.Y, annotation.ReferenceWidth, annotation.ReferenceHeight, annotation.ArgbColor)
                {
                    AnnotationNumber = annotation.Number,
                    HasDueDate = annotation.DueDate.HasValue
                };
                Drawables.Add(drawable);
            }

            // Loads the annotated variant regardless of IsShowingAllAnnotations.
            await FetchBitMap(true);
            TryRedraw();
        }

        /// <summary>
        /// Renders the live view. The bitmap is skipped on Windows, and committed drawables appear
        /// only while all annotations are shown. The active drawable is drawn last, so the stroke
        /// in progress stays on top.
        /// </summary>
        public void SendDraw(ISkiaViewDelegate skiaViewDelegate, SKCanvas canvas)
        {
            _delegate = skiaViewDelegate;

            if (_bitmap != null && !_device.IsWindows)
            {
                var bounds = new SKRect(0, 0, _delegate.BitMapSize().Width, _delegate.BitMapSize().Height);
                using (var paint = new SKPaint())
                {
                    paint.IsAntialias = true;
                    canvas.DrawBitmap(_bitmap, bounds, paint);
                }
            }

            if (IsShowingAllAnnotations)
            {
                foreach (var drawable in Drawables)
                {
                    drawable.Draw(canvas, IsTablet);
                }
            }

            _activeDrawable?.Draw(canvas, IsTablet);
        }

        public void SendDown(ISkiaViewDelegate sender, float x, float y, SKSize referenceResolution)
        {
            _pressDownX = x;
            _pressDownY = y;
            _delegate = sender;
            _pointerState = EPointerState.Down;

            // With a tool picked, hidden annotations are turned back on first. ShowAllAnnotations
            // is not awaited, so the bitmap swap lands after this press.
            if (Tool != EDrawingTool.NoToolSelected && !IsShowingAllAnnotations)
            {
                ShowAllAnnotations(true);
            }

            switch (Tool)
            {
                case EDrawingTool.NoToolSelected:
                    {
                        var targetFound = false;
                        // Walks from the end because later drawables are drawn on top, so the
                        // topmost hit wins.
                        for (var i = Drawables.Count - 1; i >= 0; i--)
                        {
                            if (Drawables[i].IsTarget(x, y))
                            {
                                targetFound = true;
                                Select(Drawables[i]);
                                break;
                            }
                        }

                        if (!targetFound)
                        {
                            Deselect();
                        }

                        sender.Redraw();
                        break;
                    }
                case EDrawingTool.Pen:
                    {
                        // The numeric value of the LineThickness enum is used as the stroke width.
                        _activeDrawable = new LineDrawable(x, y, (float)LineThickness);
                        break;
                    }
                case EDrawingTool.Marker:
                    {
                        _activeDrawable = new MarkerDrawable(x, y, (float)LineThickness);
                        break;
                    }
                case EDrawingTool.Rectangle:
                    {
                        // A press on an existing drawable of the same kind selects it instead of
                        // starting a new shape; later moves then shift the selection.
                        if (!TryToSelectBeforeCreatingNewDrawable(sender, x, y))
                        {
                            _activeDrawable = new RectangleDrawable(x, y);
                        }
                        break;
                    }
                case EDrawingTool.Circle:
                    {
                        if (!TryToSelectBeforeCreatingNewDrawable(sender, x, y))
                        {
                            _activeDrawable = new CircleDrawable(x, y);
                        }
                        break;
                    }
                case EDrawingTool.Star:
                {
                    if (!TryToSelectBeforeCreatingNewDrawable(sender, x, y))
                    {
                        _activeDrawable = new StarDrawable(x, y);
                    }
                    break;
                }
                case EDrawingTool.Heart:
                    {
                        if (!TryToSelectBeforeCreatingNewDrawable(sender, x, y))
                        {
                            _activeDrawable = new HeartDrawable(x, y);
                        }
                        break;
                    }
                case EDrawingTool.Annotation:
                    {
                        if (!TryToSelectBeforeCreatingNewDrawable(sender, x, y))
                        {
                            // A new note gets a fresh Guid id, no color, and the current reference
                            // resolution.
                            _activeDrawable = new AnnotationDrawable(Guid.NewGuid().ToString(), x, y,
                                referenceResolution.Width, referenceResolution.Height, null);
                            sender.Redraw();
                        }
                        break;
                    }
            }

            // Only drawables deriving from BaseDrawable receive the reference resolution here.
            if (_activeDrawable is BaseDrawable baseDrawable)
            {
                baseDrawable.ReferenceResolution = referenceResolution;
            }

            sender.Redraw();
            _lastX = x;
            _lastY = y;
        }

        public void SendMove(ISkiaViewDelegate sender, float x, float y)
        {
            if (_pointerState != EPointerState.Down)
            {
                return;
            }
            // && binds tighter than ||, so either drawable leaving the bounds rejects the whole
            // move. _lastX and _lastY stay unchanged, so with last (10,10) a rejected point
            // followed by (15,12) applies dx 5, dy 2.
            if (_selectedDrawable != null && _selectedDrawable.IsOutOfBounds(x, y, _lastX, _lastY, sender.BitMapSize()) ||
                _activeDrawable != null && _activeDrawable.IsOutOfBounds(x, y, _lastX, _lastY, sender.BitMapSize()))
            {
                return;
            }

            _delegate = sender;

            switch (Tool)
            {
                case EDrawingTool.NoToolSelected:
                    {
                        // Without a tool, a drag shifts the selection by the delta since the last
                        // accepted point.
                        if (_selectedDrawable != null)
                        {
                            // Move selected items
                            var dx = x - _lastX;
                            var dy = y - _lastY;

                            _selectedDrawable.MoveBy(dx, dy);
                        }
                        break;
                    }
                case EDrawingTool.Pen:
                    {
                        var drawable = _activeDrawable as LineDrawable;
                        drawable?.AddPoint(x, y);
                        break;
                    }
                case EDrawingTool.Marker:
                    {
                        var drawable = _activeDrawable as MarkerDrawable;
                        drawable?.AddPoint(x, y);
                        break;
                    }
                case EDrawingTool.Rectangle:
                    {
                        // If a press selected an existing shape, the drag moves it; otherwise the
                        // active shape's corner follows the pointer.
                        if (!TryToMoveBeforeAdjustingDrawable(x, y))
                        {
                            var drawable = _activeDrawable as RectangleDrawable;
                            drawable?.UpdateCorner(x, y);
                        }
                        break;
                    }
                case EDrawingTool.Circle:
                    {
                        if (!TryToMoveBeforeAdjustingDrawable(x, y))
                        {
                            var drawable = _activeDrawable as CircleDrawable;
                            drawable?.UpdateCorner(x, y);
                        }
                        break;
                    }
                case EDrawingTool.Star:
                    {
                        if (!TryToMoveBeforeAdjustingDrawable(x, y))
                        {
                            var drawable = _activeDrawable as StarDrawable;
                            drawable?.UpdateCorner(x, y);
                        }
                        break;
                    }
                case EDrawingTool.Heart:
                    {
                        if (!TryToMoveBeforeAdjustingDrawable(x, y))
                        {
                            var drawable = _activeDrawable as HeartDrawable;
                            drawable?.UpdateCorner(x, y);
                        }
                        break;
                    }
                case EDrawingTool.Annotation:
                    {
                        // Notes are not resized; a new note follows the pointer by the same delta.
                        if (!TryToMoveBeforeAdjustingDrawable(x, y))
                        {
                            if (_activeDrawable is AnnotationDrawable drawable)
                            {
                                var dx = x - _lastX;
                                var dy = y - _lastY;
                                drawable.MoveBy(dx, dy);
                            }
                        }

                        break;
                    }
            }

            sender.Redraw();
            _lastX = x;
            _lastY = y;
        }

        public void SendUp(ISkiaViewDelegate sender, float x, float y)
        {
            _delegate = sender;
            _pointerState = EPointerState.Up;

            // Each committed drawable adds a Create step, which through AddAction discards any
            // steps that could still be redone.
            if (_activeDrawable != null)
            {
                Drawables.Add(_activeDrawable);
                var drawAction = new DrawAction(_activeDrawable, DrawActionEnum.Create);
                AddAction(drawAction);
                OnRedoUndoChanged(new UndoRedoChangedArgs(_drawActions, _drawActionIndex));
            }

            switch (Tool)
            {
                // The Pen and Marker end point is added after the drawable is already in
                // Drawables; it is the same object, so the point still shows.
                case EDrawingTool.Pen:
                    {
                        var drawable = _activeDrawable as LineDrawable;
                        drawable?.AddPoint(x, y);
                        break;
                    }
                case EDrawingTool.Marker:
                {
                    var drawable = _activeDrawable as MarkerDrawable;
                    drawable?.AddPoint(x, y);
                    break;
                }
                case EDrawingTool.NoToolSelected:
                case EDrawingTool.Annotation:
                    {
                        // For a selected note, a release within a third of its width of the press
                        // point counts as a tap. For example, width 60 gives 20: within 20 on both
                        // axes sends Select with the release point, otherwise Move with the note's
                        // centre.
                        var drawable = _selectedDrawable as AnnotationDrawable;
                        if (drawable != null)
                        {
                            var size = drawable.Width / 3f;
                            if (Math.Abs(_pressDownX - x) < size &&
                                Math.Abs(_pressDownY - y) < size)
                            {
                                // As this is a select, we want to send the SELECT event
                                OnAnnotationChanged(new AnnotationChangedArgs(AnnotationChangeType.Select, drawable.Id,
                                    Snapshot.Id, drawable.AnnotationColor, x, y, _delegate.ReferenceSize().Width, _delegate.ReferenceSize().Height));
                            }
                            else
                            {
                                var centerX = drawable.TopLeftPoint.X + drawable.Width / 2f;
                                var centerY = drawable.TopLeftPoint.Y + drawable.Height / 2f;
                                OnAnnotationChanged(new AnnotationChangedArgs(AnnotationChangeType.Move, drawable.Id,
                                    Snapshot.Id, drawable.AnnotationColor, centerX, centerY, _delegate.ReferenceSize().Width, _delegate.ReferenceSize().Height));
                            }
                        }
                        else
                        {
                            // With no note selected, a note placed by this press reports Create at
                            // the release point.
                            var annotationDrawable = _activeDrawable as AnnotationDrawable;
                            if (annotationDrawable != null)
                            {
                                OnAnnotationChanged(new AnnotationChangedArgs(AnnotationChangeType.Create, annotationDrawable.Id,
                                    Snapshot.Id, annotationDrawable.AnnotationColor, x, y, _delegate.ReferenceSize().Width, _delegate.ReferenceSize().Height));
                            }

                        }

                        break;
                    }
            }

            // Clearing it ends the gesture, so a later draw no longer shows a separate in-progress
            // drawable.
            _activeDrawable = null;
            _lastX = x;
            _lastY = y;
        }

        /// <summary>
        /// Needs at least one applied step; with _drawActionIndex at -1, the list indexer throws.
        /// </summary>
        public void Undo()
        {
            var action = RemoveAction();
            switch (action.Action)
            {
                case DrawActionEnum.Create:
                    DeleteDrawableForUndoRedo(action);
                    break;
                case DrawActionEnum.Delete:
                    CreateDrawableForUndoRedo(action);
                    break;
            }

            OnRedoUndoChanged(new UndoRedoChangedArgs(_drawActions, _drawActionIndex));
            _delegate?.Redraw();
        }

        /// <summary>
        /// Needs a step beyond the index; the index is advanced before the step is read and
        /// applied.
        /// </summary>
        public void Redo()
        {
            _drawActionIndex++;
            var action = _drawActions[_drawActionIndex];
            switch (action.Action)
            {
                case DrawActionEnum.Create:
                    CreateDrawableForUndoRedo(action);
                    break;
                case DrawActionEnum.Delete:
                    DeleteDrawableForUndoRedo(action);
                    break;
            }

            OnRedoUndoChanged(new UndoRedoChangedArgs(_drawActions, _drawActionIndex));
            _delegate?.Redraw();
        }

        /// <summary>
        /// Records a Delete step before removing. A note is flagged deleted, so the next Save or
        /// DiscardChanges removes it from the repository unless it is undone first.
        /// </summary>
        public void DeleteDrawable()
        {
            if (_selectedDrawable == null)
            {
                return;
            }
            var action = new DrawAction(_selectedDrawable, DrawActionEnum.Delete);
            AddAction(action);
            if (_selectedDrawable is AnnotationDrawable annotationDrawable)
            {
                annotationDrawable.IsDeleted = true;
            }
            Drawables.Remove(_selectedDrawable);
            OnRedoUndoChanged(new UndoRedoChangedArgs(_drawActions, _drawActionIndex));

            Deselect();
            _delegate?.Redraw();
        }

        /// <summary>
        /// Also drops the note's history entries so neither undo nor redo can recreate it; the
        /// index moves back by the entries dropped up to it. Redraw failures here are swallowed.
        /// </summary>
        public void DeleteAnnotation(AnnotationDrawable annotationDrawable)
        {
            Drawables.Remove(annotationDrawable);
            var drawActions = _drawActions.Where(x => x.Drawable == annotationDrawable).ToList();
            if (drawActions.Any())
            {
                // Moves the index back by the note's entries at or before it. For example, history
                // [create note, B, delete note, C] with index 2 drops positions 0 and 2, leaving
                // [B, C] with index 0 on B.
                _drawActionIndex -= drawActions.Count(x => _drawActions.IndexOf(x) <= _drawActionIndex);
                _drawActions.RemoveAll(drawActions.Contains);
                OnRedoUndoChanged(new UndoRedoChangedArgs(_drawActions, _drawActionIndex));
            }
            try
            {
                _delegate?.Redraw();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Empties drawables and history and resets _hadScribles, reloads the image without
        /// annotations, then saves. With no steps and no earlier scribbles, Save computes 0 &gt; 0,
        /// so HasScribles and HasNotes both come out false.
        /// </summary>
        public async Task DeleteAllRemarks()
        {
            Drawables.Clear();
            _drawActions.Clear();
            _drawActionIndex = -1;
            _hadScribles = false;
            OnRedoUndoChanged(new UndoRedoChangedArgs(_drawActions, _drawActionIndex));
            Deselect();
            await FetchBitMap(false);
            _delegate?.Redraw();
            await Save();
        }

        /// <summary>
        /// Without a Snapshot the current bitmap is kept.
        /// </summary>
        public async Task FetchBitMap(bool showAllAnnotations)
        {
            if (Snapshot == null)
            {
                return;
            }

            // Add snapshot; the bitmap it replaces is released.
            var bitmap = await _fileService.GetImageFromSnapshotId(Snapshot.Id, Snapshot.DeckId, showAllAnnotations);
            // The old bitmap is disposed only after the new one loads, so a failed load leaves it
            // in place.
            _bitmap?.Dispose();
            _bitmap = bitmap;
        }

        private void CreateDrawableForUndoRedo(DrawAction action)
        {
            // Appends, so a restored drawable lands on top for both drawing and hit testing.
            Drawables.Add(action.Drawable);
            if (action.Drawable is AnnotationDrawable annotationDrawable)
            {
                annotationDrawable.IsDeleted = false;
            }
        }

        private void DeleteDrawableForUndoRedo(DrawAction action)
        {
            if (action.Drawable is AnnotationDrawable annotationDrawable)
            {
                annotationDrawable.IsDeleted = true;
            }
            Drawables.Remove(action.Drawable);
        }

        /// <summary>
        /// When the index is not at the end, the redo branch is cut and its notes are kept for
        /// repository cleanup. For example, 5 steps with index 2 removes steps 3 and 4, then the
        /// new step becomes index 3.
        /// </summary>
        private void AddAction(DrawAction drawAction)
        {
            if (_drawActionIndex != _drawActions.Count - 1)
            {
                _droppedAnnotations.AddRange(_drawActions.Skip(_drawActionIndex + 1).Select(x => x.Drawable).OfType<AnnotationDrawable>());
                _drawActions.RemoveRange(_drawActionIndex + 1, _drawActions.Count - _drawActionIndex - 1);
            }

            _drawActions.Add(drawAction);
            _drawActionIndex = _drawActions.Count - 1;
        }

        private DrawAction RemoveAction()
        {
            // The step stays in the list so Redo can reapply it.
            var action = _drawActions[_drawActionIndex];
            _drawActionIndex--;
            return action;
        }

        /// <summary>
        /// Looks at every drawable in the history, including steps beyond the current index, and
        /// at the notes of dropped steps.
        /// </summary>
        private async Task DeleteAllDeletedAnnotationsFromDatabase()
        {
            var drawables = _drawActions.Select(x => x.Drawable).Concat(_droppedAnnotations);
            foreach (var drawable in drawables)
            {
                if (drawable is AnnotationDrawable annotationDrawable && annotationDrawable.IsDeleted)
                {
                    await _annotationRepository.DeleteByIdAsync(annotationDrawable.Id);
                }
            }
        }

        private void OnRedoUndoChanged(UndoRedoChangedArgs e)
        {
            RedoUndoChanged?.Invoke(this, e);
        }

        private void OnAnnotationChanged(AnnotationChangedArgs e)
        {
            AnnotationChanged?.Invoke(this, e);
        }

        private void Select(IDrawable drawable)
        {
            // Clearing the old selection first keeps a single selection and raises Deselected
            // before Selected.
            Deselect();
            _selectedDrawable = drawable;
            _selectedDrawable.Select();
            OnSelectionChanged(SelectionEventArgs.Selected());
        }

        private void Deselect()
        {
            // Nothing selected means no call and no event.
            if (_selectedDrawable == null)
            {
                return;
            }

            _selectedDrawable.Deselect();
            _selectedDrawable = null;
            OnSelectionChanged(SelectionEventArgs.Deselected());
        }

        private void OnSelectionChanged(SelectionEventArgs e)
        {
            SelectionChanged?.Invoke(this, e);
        }

        private bool TryToSelectBeforeCreatingNewDrawable(ISkiaViewDelegate sender, float x, float y)
        {
            var targetFound = false;
            // Walks top-down for the first hit of the current tool's kind. Each continue applies
            // to the for loop, skipping hits of other kinds.
            for (var i = Drawables.Count - 1; i >= 0; i--)
            {
                if (Drawables[i].IsTarget(x, y))
                {
                    switch (Tool)
                    {
                        case EDrawingTool.NoToolSelected:
                        case EDrawingTool.Pen:
                        case EDrawingTool.Marker:
                            // Always select the target
                            break;
                        case EDrawingTool.Rectangle:
                            if (!(Drawables[i] is RectangleDrawable))
                            {
                                continue;
                            }
                            break;
                        case EDrawingTool.Circle:
                            if (!(Drawables[i] is CircleDrawable))
                            {
                                continue;
                            }
                            break;
                        case EDrawingTool.Star:
                            if (!(Drawables[i] is StarDrawable))
                            {
                                continue;
                            }
                            break;
                        case EDrawingTool.Heart:
                            if (!(Drawables[i] is HeartDrawable))
                            {
                                continue;
                            }
                            break;
                        case EDrawingTool.Annotation:
                            if (!(Drawables[i] is AnnotationDrawable))
                            {
                                continue;
                            }
                            break;
                        default:
                            // Any tool value not listed here throws.
                            throw new ArgumentOutOfRangeException();
                    }

                    targetFound = true;
                    Select(Drawables[i]);
                    break;
                }
            }

            if (!targetFound)
            {
                Deselect();
            }

            // Redraws whether or not a drawable was selected.
            sender.Redraw();
            return targetFound;
        }

        private bool TryToMoveBeforeAdjustingDrawable(float x, float y)
        {
            // Returns true only when a selection exists, after shifting it by the delta since the
            // last accepted point.
            if (_selectedDrawable != null)
            {
                // Move selected items
                var dx = x - _lastX;
                var dy = y - _lastY;

                _selectedDrawable.MoveBy(dx, dy);
                return true;
            }

            return false;
        }
    }
}
