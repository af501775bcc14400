/*
 * Drives a screen where a stored snapshot image is drawn on and given numbered notes, keeping
 * tool, color, thickness and undo/redo state in step with a drawing view that the view model
 * creates itself. The constructor builds that view and hooks its selection, undo/redo and note
 * events. Initialize then loads the snapshot by id, hands it to the view and picks the pen.
 * DidLoad subscribes to messenger messages about notes, the player and popovers, and removes them
 * again on unload. Edits made through the view or through messages mark the screen dirty, and
 * closing saves through the view before navigating away whenever anything changed.
 */
namespace Fentenex.Quavodor.Core.ViewModels
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Acr.UserDialogs;
    using BelroNex.Plugin.Device;
    using MvvmCross.Commands;
    using MvvmCross.Plugin.Messenger;
    using MvvmCross.ViewModels;
    using Fentenex.Quavodor.Core.Graphics;
    using Fentenex.Quavodor.Core.Graphics.Drawable;
    using Fentenex.Quavodor.Core.Graphics.Utils;
    using Fentenex.Quavodor.Core.Messages;
    using Fentenex.Quavodor.Core.Model;
    using Fentenex.Quavodor.Core.Repositories.Interface;
    using Fentenex.Quavodor.Core.Services.Interfaces;
    using Fentenex.Quavodor.Core.Utils;
    using Fentenex.Quavodor.Core.Utils.Extensions;
    using Fentenex.Quavodor.Core.ViewModels.Base;
    using Fentenex.Quavodor.Core.ViewModels.EditSnapshot;
    using Fentenex.Quavodor.Core.ViewPresentation;
    using Xamarin.Essentials;

    #endregion

    /// <summary>
    /// Holds the flags and commands a page binds to. The drawing itself lives in SkiaView; this
    /// class turns that view's events into bindable properties, repository writes and navigation.
    /// </summary>
    public class EditSnapshotViewModel : BaseViewModel<EditSnapshotViewModelParameter>
    {
        #region Private Members

        private readonly IMvxMessenger _messenger;
        private readonly IFileService _fileService;
        private readonly IAnnotationRepository _annotationRepository;
        private readonly ISnapshotRepository _snapshotRepository;
        private readonly IExceptionService _exceptionService;
        private readonly IImageCacheService _imageCacheService;

        /// <summary>
        /// Messenger subscription tokens. Each is null while not subscribed; DidLoad checks this so
        /// a repeated load does not subscribe twice, and it nulls them again on unload.
        /// </summary>
        private MvxSubscriptionToken _annotationChangedToken;
        private MvxSubscriptionToken _annotationDeletedToken;
        private MvxSubscriptionToken _showHideAnnotationsChangedMessageToken;
        private MvxSubscriptionToken _playerMaximizeToken;
        private MvxSubscriptionToken _popoverShouldCloseToken;

        private Snapshot _snapshot;
        /// <summary>
        /// Drawing view controller, created once in the constructor. Several getters, such as
        /// IsZoomEnabled and SelectedLineThickness, read straight from it, so it must be set before
        /// any binding reads them.
        /// </summary>
        private ISkiaViewController _skiaView;
        private Annotation _selectedAnnotation;
        /// <summary>
        /// True while nothing is selected in the drawing view; OnSelectionChanged keeps it in step
        /// with the view's selection state.
        /// </summary>
        private bool _showTools;

        private AnnotationScreenStateEnum _screenState;
        private bool _redoEnabled;
        private bool _undoEnabled;
        private bool _showAllAnnotations;
        /// <summary>
        /// Marks note edits that do not pass through the view's undo stack, such as moves, deletes
        /// and changes arriving by message. Nothing in this class sets it back to false after the
        /// constructor.
        /// </summary>
        private bool _annotationChanged;
        private Color _selectedColor;
        private bool _penToolSelected;
        private bool _markerToolSelected;
        private bool _annotationToolSelected;
        private bool _rectangleToolSelected;
        private bool _circleToolSelected;
        private bool _starToolSelected;
        private bool _heartToolSelected;
        /// <summary>
        /// Bound flag that tells the page to close any open popover; it is set by the
        /// ClosePopoversMessage handler.
        /// </summary>
        private bool _popoverShouldClose;

        #endregion

        #region Public Properties

        public Snapshot Snapshot
        {
            // This is set inside Task Initialize
            get => _snapshot;
            set
            {
                if (Equals(_snapshot, value))
                {
                    return;
                }

                _snapshot = value;
                RaisePropertyChanged(() => Snapshot);
            }
        }

        public ISkiaViewController SkiaView
        {
            get => _skiaView;
            private set
            {
                // The equality guard keeps the long list of notifications below from firing when
                // the same controller is assigned again.
                if (Equals(_skiaView, value))
                {
                    return;
                }

                _skiaView = value;

                // These members all read SkiaView or act on it, so bindings must re-read them once
                // the controller changes.
                RaisePropertyChanged(() => SelectedLineThickness);
                RaisePropertyChanged(() => PenThicknessSelectedCommand);
                RaisePropertyChanged(() => IsZoomEnabled);
                RaisePropertyChanged(() => PenCommand);
                RaisePropertyChanged(() => MarkerCommand);
                RaisePropertyChanged(() => RectangleCommand);
                RaisePropertyChanged(() => CircleCommand);
                RaisePropertyChanged(() => StarCommand);
                RaisePropertyChanged(() => HeartCommand);
                RaisePropertyChanged(() => UndoCommand);
                RaisePropertyChanged(() => RedoCommand);
                RaisePropertyChanged(() => AnnotationCommand);
                RaisePropertyChanged(() => ShowHideCommand);
                RaisePropertyChanged(() => SkiaView);
            }
        }

        public Annotation SelectedAnnotation
        {
            get => _selectedAnnotation;
            set
            {
                // Reference equality for class types unless Annotation overrides Equals, so
                // assigning the same instance twice raises nothing.
                if (Equals(_selectedAnnotation, value))
                {
                    return;
                }

                _selectedAnnotation = value;

                // The due date text is derived from the selected note, so it is raised together
                // with the note.
                RaisePropertyChanged(() => SelectedAnnotationDueDate);
                RaisePropertyChanged(() => CloseAnnotationDetailCommand);
                RaisePropertyChanged(() => SelectedAnnotation);
            }
        }

        public bool ShowTools
        {
            get => _showTools;
            private set
            {
                if (_showTools == value)
                {
                    return;
                }

                _showTools = value;

                RaisePropertyChanged(() => ShowTools);
            }
        }

        public AnnotationScreenStateEnum ScreenState
        {
            get => _screenState;
            set
            {
                if (_screenState == value)
                {
                    return;
                }

                _screenState = value;

                RaisePropertyChanged(() => ScreenState);
            }
        }

        public bool RedoEnabled
        {
            get => _redoEnabled;
            set
            {
                if (_redoEnabled == value)
                {
                    return;
                }

                _redoEnabled = value;
                RaisePropertyChanged(() => RedoEnabled);
            }
        }

        public bool UndoEnabled
        {
            get => _undoEnabled;
            set
            {
                if (_undoEnabled == value)
                {
                    return;
                }

                _undoEnabled = value;

                // ShouldSave is computed from this flag, so its notification has to go out as
                // well.
                RaisePropertyChanged(() => ShouldSave);
                RaisePropertyChanged(() => UndoEnabled);
            }
        }

        public bool ShowAllAnnotations
        {
            get => _showAllAnnotations;
            set
            {
                if (_showAllAnnotations == value)
                {
                    return;
                }

                _showAllAnnotations = value;
                RaisePropertyChanged(() => ShowHideCommand);
                RaisePropertyChanged(() => ShowAllAnnotations);
            }
        }

        private bool AnnotationChanged
        {
            get => _annotationChanged;
            set
            {
                if (_annotationChanged == value)
                {
                    return;
                }

                _annotationChanged = value;
                // Raised for the same reason as in UndoEnabled: ShouldSave is derived from this
                // flag.
                RaisePropertyChanged(() => ShouldSave);
                RaisePropertyChanged(() => AnnotationChanged);
            }
        }

        /// <summary>
        /// UndoEnabled being true means strokes exist that were drawn since the last load, and
        /// RedoEnabled that steps were undone, maybe after a save. AnnotationChanged covers note
        /// edits that do not go through the undo stack, such as moves, deletes and edits made
        /// elsewhere. Any one means closing must save.
        /// </summary>
        private bool ShouldSave => UndoEnabled || RedoEnabled || AnnotationChanged;

        /// <summary>
        /// Null when no note is selected or the note has no due date; otherwise the translated
        /// template gets the date formatted as two-digit day, two-digit month and four-digit year,
        /// separated by hyphens.
        /// </summary>
        public string SelectedAnnotationDueDate
            => SelectedAnnotation?.DueDate == null
                ? null
                : string.Format(I18n.Translate("EditSnapshot-DueDate"), SelectedAnnotation?.DueDate?.ToString("dd-MM-yyyy"));

        public LineThickness SelectedLineThickness
        {
            // There is no backing field; the value lives in the drawing view, and the setter's
            // guard compares against what the view currently holds.
            get => SkiaView.LineThickness;
            set
            {
                if (SelectedLineThickness == value)
                {
                    return;
                }

                // Only the view is updated here. Saving the thickness for the next slide is done
                // by OnSelectedPenThicknessChanged.
                SkiaView.LineThickness = value;

                // The thickness command is raised so buttons bound to it can refresh their
                // selected look.
                RaisePropertyChanged(() => PenThicknessSelectedCommand);
                RaisePropertyChanged(() => SelectedLineThickness);
            }
        }

        public string TxtEdit => I18n.Translate("Edit");

        public string TxtDelete => I18n.Translate("Delete");

        public string TxtComment => I18n.Translate("Annotation-Comment");

        public string TxtClose => I18n.Translate("Done");

        public string TxtSaveConfirmTitle => I18n.Translate("EditSnapshot-Save-Confirm-Title");

        public string TxtSaveConfirm => I18n.Translate("EditSnapshot-Save-Confirm");

        public string TxtSave => I18n.Translate("Save");

        public string TxtDiscard => I18n.Translate("EditSnapshot-Discard-Changes");

        /// <summary>
        /// A new list of six drawable resource names is built on every read, so bindings that
        /// compare list instances see a different one each time.
        /// </summary>
        public List<object> ShapeDrawables => new List<object>
                                              {
                                                  "ic_square", "ic_circle", "ic_star", "ic_heart", "ic_line", "ic_arrow"
                                              };

        public List<object> SmileyDrawables => new List<object>
                                               {
                                                   "ic_square", "ic_circle", "ic_star", "ic_heart", "ic_line", "ic_arrow"
                                               };

        /// <summary>
        /// The four thickness values, ordered from Hair to Thick, boxed as objects for a generic
        /// picker.
        /// </summary>
        public List<object> LineThicknessList => new List<object>
                                                 {
                                                     LineThickness.Hair,
                                                     LineThickness.Thin,
                                                     LineThickness.Medium,
                                                     LineThickness.Thick
                                                 };

        /// <summary>
        /// Fully qualified because this class has its own Colors property with the same name.
        /// </summary>
        public List<object> Colors => global::Fentenex.Quavodor.Core.Colors.CBColors.Colors;

        public Color SelectedColor
        {
            get => _selectedColor;
            set
            {
                // System.Drawing.Color equality compares name and state as well as ARGB, so a
                // named color and the same ARGB value built from numbers count as different here.
                if (_selectedColor == value)
                {
                    return;
                }

                _selectedColor = value;
                RaisePropertyChanged(() => ColorSelectedCommand);
                // Stores the new color in GlobalState before SelectedColor itself is raised, so a
                // handler reacting to that notification already sees the shared value updated.
                OnSelectedColorChanged();
                RaisePropertyChanged(() => SelectedColor);
            }
        }

        public bool PenToolSelected
        {
            get => _penToolSelected;
            set
            {
                // Same pattern for every tool flag: the guard skips repeats, and every change
                // re-raises all seven tool commands so each bound button re-reads its state.
                // DeselectAllTools writes these flags in one pass.
                if (_penToolSelected == value)
                {
                    return;
                }

                _penToolSelected = value;

                RaisePropertyChanged(() => PenCommand);
                RaisePropertyChanged(() => MarkerCommand);
                RaisePropertyChanged(() => RectangleCommand);
                RaisePropertyChanged(() => CircleCommand);
                RaisePropertyChanged(() => StarCommand);
                RaisePropertyChanged(() => HeartCommand);
                RaisePropertyChanged(() => AnnotationCommand);
                RaisePropertyChanged(() => PenToolSelected);
            }
        }

        public bool MarkerToolSelected
        {
            get => _markerToolSelected;
            set
            {
                if (_markerToolSelected == value)
                {
                    return;
                }

                _markerToolSelected = value;

                RaisePropertyChanged(() => PenCommand);
                RaisePropertyChanged(() => MarkerCommand);
                RaisePropertyChanged(() => RectangleCommand);
                RaisePropertyChanged(() => CircleCommand);
                RaisePropertyChanged(() => StarCommand);
                RaisePropertyChanged(() => HeartCommand);
                RaisePropertyChanged(() => AnnotationCommand);
                RaisePropertyChanged(() => MarkerToolSelected);
            }
        }

        public bool AnnotationToolSelected
        {
            get => _annotationToolSelected;
            set
            {
                if (_annotationToolSelected == value)
                {
                    return;
                }

                _annotationToolSelected = value;

                RaisePropertyChanged(() => PenCommand);
                RaisePropertyChanged(() => MarkerCommand);
                RaisePropertyChanged(() => RectangleCommand);
                RaisePropertyChanged(() => CircleCommand);
                RaisePropertyChanged(() => StarCommand);
                RaisePropertyChanged(() => HeartCommand);
                RaisePropertyChanged(() => AnnotationCommand);
                RaisePropertyChanged(() => AnnotationToolSelected);
            }
        }

        public bool RectangleToolSelected
        {
            get => _rectangleToolSelected;
            set
            {
                if (_rectangleToolSelected == value)
                {
                    return;
                }

                _rectangleToolSelected = value;

                RaisePropertyChanged(() => PenCommand);
                RaisePropertyChanged(() => MarkerCommand);
                RaisePropertyChanged(() => RectangleCommand);
                RaisePropertyChanged(() => CircleCommand);
                RaisePropertyChanged(() => StarCommand);
                RaisePropertyChanged(() => HeartCommand);
                RaisePropertyChanged(() => AnnotationCommand);
                RaisePropertyChanged(() => RectangleToolSelected);
            }
        }

        public bool CircleToolSelected
        {
            get => _circleToolSelected;
            set
            {
                if (_circleToolSelected == value)
                {
                    return;
                }

                _circleToolSelected = value;

                RaisePropertyChanged(() => PenCommand);
                RaisePropertyChanged(() => MarkerCommand);
                RaisePropertyChanged(() => RectangleCommand);
                RaisePropertyChanged(() => CircleCommand);
                RaisePropertyChanged(() => StarCommand);
                RaisePropertyChanged(() => HeartCommand);
                RaisePropertyChanged(() => AnnotationCommand);
                RaisePropertyChanged(() => CircleToolSelected);
            }
        }

        public bool StarToolSelected
        {
            get => _starToolSelected;
            set
            {
                if (_starToolSelected == value)
                {
                    return;
                }

                _starToolSelected = value;

                RaisePropertyChanged(() => PenCommand);
                RaisePropertyChanged(() => MarkerCommand);
                RaisePropertyChanged(() => RectangleCommand);
                RaisePropertyChanged(() => CircleCommand);
                RaisePropertyChanged(() => StarCommand);
                RaisePropertyChanged(() => HeartCommand);
                RaisePropertyChanged(() => AnnotationCommand);
                RaisePropertyChanged(() => StarToolSelected);
            }
        }

        public bool HeartToolSelected
        {
            get => _heartToolSelected;
            set
            {
                if (_heartToolSelected == value)
                {
                    return;
                }

                _heartToolSelected = value;

                RaisePropertyChanged(() => PenCommand);
                RaisePropertyChanged(() => MarkerCommand);
                RaisePropertyChanged(() => RectangleCommand);
                RaisePropertyChanged(() => CircleCommand);
                RaisePropertyChanged(() => StarCommand);
                RaisePropertyChanged(() => HeartCommand);
                RaisePropertyChanged(() => AnnotationCommand);
                RaisePropertyChanged(() => HeartToolSelected);
            }
        }

        public bool PopoverShouldClose
        {
            get => _popoverShouldClose;
            set
            {
                if (_popoverShouldClose == value)
                {
                    return;
                }

                _popoverShouldClose = value;
                RaisePropertyChanged(() => PopoverShouldClose);
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Zoom is allowed only while no drawing tool is active. The view's Tool is not observable
        /// from here, so DeselectAllTools raises this property after each tool change.
        /// </summary>
        public bool IsZoomEnabled =>
            SkiaView.Tool == EDrawingTool.NoToolSelected;

        /// <summary>
        /// Each command field is filled once on first read and then reused, so bindings always get
        /// the same instance.
        /// </summary>
        private MvxCommand _penCommand;

        public ICommand PenCommand
        {
            get
            {
                _penCommand = _penCommand ?? new MvxCommand(() =>
                {
                    // Goes through SelectTool, so tapping the pen while it is already selected
                    // turns it off.
                    SelectTool(EDrawingTool.Pen);
                });
                return _penCommand;
            }
        }

        private MvxCommand _markerCommand;

        public ICommand MarkerCommand
        {
            get
            {
                _markerCommand = _markerCommand ?? new MvxCommand(() =>
                {
                    SelectTool(EDrawingTool.Marker);
                });
                return _markerCommand;
            }
        }

        private MvxCommand _rectangleCommand;

        public ICommand RectangleCommand
        {
            get
            {
                _rectangleCommand = _rectangleCommand ?? new MvxCommand(() =>
                {
                    SelectTool(EDrawingTool.Rectangle);
                });
                return _rectangleCommand;
            }
        }

        private MvxCommand _circleCommand;

        public ICommand CircleCommand
        {
            get
            {
                _circleCommand = _circleCommand ?? new MvxCommand(() =>
                {
                    SelectTool(EDrawingTool.Circle);
                });
                return _circleCommand;
            }
        }

        private MvxCommand _starCommand;

        public ICommand StarCommand
        {
            get
            {
                _starCommand = _starCommand ?? new MvxCommand(() =>
                {
                    SelectTool(EDrawingTool.Star);
                });
                return _starCommand;
            }
        }

        private MvxCommand _heartCommand;

        public ICommand HeartCommand
        {
            get
            {
                _heartCommand = _heartCommand ?? new MvxCommand(() =>
                {
                    SelectTool(EDrawingTool.Heart);
                });
                return _heartCommand;
            }
        }

        private MvxCommand _undoCommand;

        public ICommand UndoCommand
        {
            get
            {
                _undoCommand = _undoCommand ?? new MvxCommand(() =>
                {
                    // Undo and redo flags are not changed here; they follow the view's
                    // RedoUndoChanged event, handled by OnRedoUndoChanged.
                    SkiaView.Undo();

                    ButtonClick("Undo");
                });
                return _undoCommand;
            }
        }

        private MvxCommand _redoCommand;

        public ICommand RedoCommand
        {
            get
            {
                _redoCommand = _redoCommand ?? new MvxCommand(() =>
                {
                    // As with undo, the enabled flags are updated only through the view's event.
                    SkiaView.Redo();

                    ButtonClick("Redo");
                });
                return _redoCommand;
            }
        }

        private MvxCommand _annotationCommand;

        public ICommand AnnotationCommand
        {
            get
            {
                _annotationCommand = _annotationCommand ?? new MvxCommand(() =>
                {
                    // The note tool goes through the same toggle as the drawing tools.
                    SelectTool(EDrawingTool.Annotation);
                });
                return _annotationCommand;
            }
        }

        private MvxCommand _deleteSnapshotCommand;

        public ICommand DeleteSnapshotCommand
        {
            get
            {
                _deleteSnapshotCommand = _deleteSnapshotCommand ?? new MvxCommand(OnDeleteSnapshot);
                return _deleteSnapshotCommand;
            }
        }

        private MvxCommand _deleteRemarksCommand;

        public ICommand DeleteRemarksCommand
        {
            get
            {
                _deleteRemarksCommand = _deleteRemarksCommand ?? new MvxCommand(OnDeleteRemarks);
                return _deleteRemarksCommand;
            }
        }

        private MvxCommand _closeAnnotationDetailCommand;

        public ICommand CloseAnnotationDetailCommand
        {
            get
            {
                _closeAnnotationDetailCommand = _closeAnnotationDetailCommand ?? new MvxCommand(OnCloseAnnotationDetail);
                return _closeAnnotationDetailCommand;
            }
        }

        private MvxCommand _editAnnotationCommand;

        public ICommand EditAnnotationCommand
        {
            get
            {
                _editAnnotationCommand = _editAnnotationCommand ?? new MvxCommand(OnEditAnnotation);
                return _editAnnotationCommand;
            }
        }

        private MvxCommand _deleteAnnotationCommand;

        public ICommand DeleteAnnotationCommand
        {
            get
            {
                _deleteAnnotationCommand = _deleteAnnotationCommand ?? new MvxCommand(OnDeleteAnnotation);
                return _deleteAnnotationCommand;
            }
        }

        private MvxCommand _closeCommand;

        public ICommand CloseCommand
        {
            get
            {
                // MvxCommand takes a plain action, so the async lambda runs as fire-and-forget;
                // the command's caller does not wait for the close to finish.
                _closeCommand = _closeCommand ?? new MvxCommand(async () => { await OnClose(); });
                return _closeCommand;
            }
        }

        private MvxCommand _saveCommand;

        public ICommand SaveCommand
        {
            get
            {
                // The bool returned by OnSave is dropped here; failures are already reported to
                // the user inside OnSave.
                _saveCommand = _saveCommand ?? new MvxCommand(async () => { await OnSave(); });
                return _saveCommand;
            }
        }

        private MvxCommand _showHideCommand;

        public ICommand ShowHideCommand
        {
            get
            {
                _showHideCommand = _showHideCommand ?? new MvxCommand(OnShowHide);
                return _showHideCommand;
            }
        }

        #endregion

        #region Button Commands

        private MvxCommand<LineThickness> _penThicknessSelectedCommand;

        public ICommand PenThicknessSelectedCommand
        {
            get
            {
                // Generic command, so a binding must pass a LineThickness argument.
                _penThicknessSelectedCommand = _penThicknessSelectedCommand ?? new MvxCommand<LineThickness>(OnPenThicknessSelected);
                return _penThicknessSelectedCommand;
            }
        }

        private MvxCommand<System.Drawing.Color> _colorSelectedCommand;

        public ICommand ColorSelectedCommand
        {
            get
            {
                // Generic command, so a binding must pass a System.Drawing.Color argument.
                _colorSelectedCommand = _colorSelectedCommand ?? new MvxCommand<System.Drawing.Color>(OnColorSelected);
                return _colorSelectedCommand;
            }
        }

        #endregion

        #region Public Members

        /// <summary>
        /// The snapshot helper service and the device object are passed on to the drawing view and
        /// are not kept as fields of this class.
        /// </summary>
        public EditSnapshotViewModel(IMvxMessenger messenger,
                                     IFileService fileService,
                                     IAnnotationRepository annotationRepository,
                                     ISnapshotRepository snapshotRepository,
                                     ISnapshotHelperService snapshotHelperService,
                                     IExceptionService exceptionService,
                                     IImageCacheService imageCacheService,
                                     IDevice device)
        {
            _messenger = messenger;
            _fileService = fileService;
            _annotationRepository = annotationRepository;
            _snapshotRepository = snapshotRepository;
            _exceptionService = exceptionService;
            _imageCacheService = imageCacheService;
            // The view model creates and owns the drawing view, so the three event subscriptions
            // below live as long as this instance.
            SkiaView = new SkiaView(fileService,
                                    messenger,
                                    annotationRepository,
                                    snapshotHelperService,
                                    snapshotRepository,
                                    device);
            SkiaView.SelectionChanged += OnSelectionChanged;
            SkiaView.RedoUndoChanged += OnRedoUndoChanged;
            SkiaView.AnnotationChanged += OnAnnotationChanged;
            // Notes start visible, and the dirty flag starts cleared, because nothing has been
            // edited yet.
            ShowAllAnnotations = true;
            AnnotationChanged = false;
        }

        /// <summary>
        /// Restores the shared color and thickness, loads the snapshot by the id from the
        /// navigation parameter and hands it to the view. A failure while loading is tracked and
        /// the screen continues without rethrowing.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            // The color goes through its setter, which writes the same value back to GlobalState.
            // The thickness setter only updates the view.
            SelectedColor = GlobalState.Instance.SelectedColor;
            SelectedLineThickness = GlobalState.Instance.SelectedLineThickness;

            try
            {
                Snapshot = await _snapshotRepository.GetByIdAsync(InfoParameter.SnapshotId);
                await SkiaView.InitWithSnapshot(Snapshot);
            }
            catch (Exception e)
            {
                TrackException(e);
            }

            // Runs after the try block, so the cached image entry is removed even when loading
            // failed.
            _imageCacheService.RemoveSnapshot(Snapshot);
            // The pen flag is still false here, so SelectTool passes true: the pen becomes the
            // only selected tool and the view keeps Pen as its tool.
            SelectTool(EDrawingTool.Pen);
        }

        /// <summary>
        /// Cleared just before navigating to the note editor, so that the disappearance caused by
        /// that navigation does not bring the mini player back on a phone.
        /// </summary>
        private bool _shouldShowMiniPlayer = true;

        /// <summary>
        /// On appearing the flag is reset and the player is hidden. On disappearing, a phone shows
        /// the player only if the flag is still set, while a tablet always shows it.
        /// </summary>
        public override void DidAppear(bool didAppear)
        {
            base.DidAppear(didAppear);
            if (didAppear)
            {
                _shouldShowMiniPlayer = true;
                HidePlayerOnTouchPhone();
            }
            else if (Device.IsPhone && _shouldShowMiniPlayer)
            {
                ShowPlayerOnTouchPhone();
                // Sets the flag back after the player is shown, so later disappearances behave the
                // same way.
                _shouldShowMiniPlayer = true;
            }
            else if (Device.IsTablet)
            {
                ShowPlayerOnTouchPhone();
            }
        }

        /// <summary>
        /// Subscribes to the five messages on load and unsubscribes on unload. Handlers run on the
        /// main thread, which the bound properties they change rely on.
        /// </summary>
        public override void DidLoad(bool didLoad)
        {
            base.DidLoad(didLoad);
            if (didLoad)
            {
                if (_annotationChangedToken == null)
                {
                    // The async lambdas make these handlers fire-and-forget; the messenger does
                    // not wait for the repository work to finish.
                    _annotationChangedToken = _messenger.SubscribeOnMainThread<AnnotationChangedMessage>(async message => await OnAnnotationChangedMessageReceived(message));
                }

                if (_annotationDeletedToken == null)
                {
                    _annotationDeletedToken = _messenger.SubscribeOnMainThread<AnnotationDeletedMessage>(async message => await OnAnnotationDeletedMessageReceived(message));
                }
                if (_showHideAnnotationsChangedMessageToken == null)
                {
                    _showHideAnnotationsChangedMessageToken = _messenger.SubscribeOnMainThread<ShowHideAnnotationsChangedMessage>(OnShowHideAnnotationsChangedMessageReceived);
                }
                if (_playerMaximizeToken == null)
                {
                    _playerMaximizeToken = _messenger.SubscribeOnMainThread<PlayerMaximizeMessage>(async message => await OnMaximizePlayer(message));
                }
                if (_popoverShouldCloseToken == null)
                {
                    _popoverShouldCloseToken = _messenger.SubscribeOnMainThread<ClosePopoversMessage>(OnClosePopover);
                }
            }
            else
            {
                // Each token is set to null after removal, so the next DidLoad(true) subscribes
                // again.
                _messenger.RemoveMessage<AnnotationChangedMessage>(_annotationChangedToken);
                _annotationChangedToken = null;
                _messenger.RemoveMessage<AnnotationDeletedMessage>(_annotationDeletedToken);
                _annotationDeletedToken = null;
                _messenger.RemoveMessage<PlayerMaximizeMessage>(_playerMaximizeToken);
                _playerMaximizeToken = null;
                _messenger.RemoveMessage<ShowHideAnnotationsChangedMessage>(_showHideAnnotationsChangedMessageToken);
                _showHideAnnotationsChangedMessageToken = null;
                _messenger.RemoveMessage<ClosePopoversMessage>(_popoverShouldCloseToken);
                _popoverShouldCloseToken = null;
            }
        }

        /// <summary>
        /// Public entry point for saving from outside; it has the same ShouldSave check as the
        /// command and returns once the save attempt ends.
        /// </summary>
        public async Task Save()
        {
            await OnSave();
        }

        /// <summary>
        /// Sets the view's tool first, then passes the inverse of the tool's current flag. Example:
        /// with the pen selected, a second pen tap passes false, which clears every flag and resets
        /// the view to no tool; with the marker selected, a pen tap passes true, which selects only
        /// the pen.
        /// </summary>
        private void SelectTool(EDrawingTool eDrawingTool)
        {
            SkiaView.Tool = eDrawingTool;

            switch (eDrawingTool)
            {
                case EDrawingTool.NoToolSelected:
                    // The null value clears all flags and also forces the view back to
                    // NoToolSelected.
                    DeselectAllTools(eDrawingTool);
                    break;
                case EDrawingTool.Pen:
                    DeselectAllTools(eDrawingTool, !PenToolSelected);
                    break;
                case EDrawingTool.Marker:
                    DeselectAllTools(eDrawingTool, !MarkerToolSelected);
                    break;
                case EDrawingTool.Rectangle:
                    DeselectAllTools(eDrawingTool, !RectangleToolSelected);
                    break;
                case EDrawingTool.Circle:
                    DeselectAllTools(eDrawingTool, !CircleToolSelected);
                    break;
                case EDrawingTool.Star:
                    DeselectAllTools(eDrawingTool, !StarToolSelected);
                    break;
                case EDrawingTool.Heart:
                    DeselectAllTools(eDrawingTool, !HeartToolSelected);
                    break;
                case EDrawingTool.Annotation:
                    DeselectAllTools(eDrawingTool, !AnnotationToolSelected);
                    break;
            }

            // The enum name, such as "Pen", is the label passed on for the click.
            ButtonClick(eDrawingTool.ToString());
        }

        /// <summary>
        /// Clears every tool flag, then sets only the flag for tool to toolSelectValue.
        /// With a null value nothing is reselected, so at most one tool flag is ever true.
        /// </summary>
        private void DeselectAllTools(EDrawingTool tool, bool? toolSelectValue = null)
        {
            PenToolSelected = false;
            MarkerToolSelected = false;
            RectangleToolSelected = false;
            CircleToolSelected = false;
            StarToolSelected = false;
            HeartToolSelected = false;
            AnnotationToolSelected = false;

            if (toolSelectValue.HasValue)
            {
                switch (tool)
                {
                    case EDrawingTool.NoToolSelected:
                        break;
                    case EDrawingTool.Pen:
                        PenToolSelected = toolSelectValue.Value;
                        break;
                    case EDrawingTool.Marker:
                        MarkerToolSelected = toolSelectValue.Value;
                        break;
                    case EDrawingTool.Rectangle:
                        RectangleToolSelected = toolSelectValue.Value;
                        break;
                    case EDrawingTool.Circle:
                        CircleToolSelected = toolSelectValue.Value;
                        break;
                    case EDrawingTool.Star:
                        StarToolSelected = toolSelectValue.Value;
                        break;
                    case EDrawingTool.Heart:
                        HeartToolSelected = toolSelectValue.Value;
                        break;
                    case EDrawingTool.Annotation:
                        AnnotationToolSelected = toolSelectValue.Value;
                        break;
                }
            }

            // When nothing was reselected, the view's tool is cleared so that it never keeps a
            // tool whose flag is false.
            if (!toolSelectValue.HasValue || !toolSelectValue.Value)
            {
                SkiaView.Tool = EDrawingTool.NoToolSelected;
            }

            // IsZoomEnabled reads SkiaView.Tool, which may have just changed, so it is raised
            // after every pass.
            RaisePropertyChanged(() => IsZoomEnabled);
        }

        public void OnSelectedColorChanged()
        {
            // Initialize reads this shared value, so the next screen opened starts with the same
            // color.
            GlobalState.Instance.SelectedColor = SelectedColor;
        }

        public void OnSelectedPenThicknessChanged()
        {
            // Persists the thickness that was just applied to the view, for Initialize to restore
            // on the next screen.
            GlobalState.Instance.SelectedLineThickness = SelectedLineThickness;
        }

        /// <summary>
        /// Acts only when this canvas holds a drawable with the deleted note's id. If the
        /// repository delete throws, the error is tracked, but the drawable is still removed from
        /// the view and the screen is still marked as changed.
        /// </summary>
        private async Task OnAnnotationDeletedMessageReceived(AnnotationDeletedMessage msg)
        {
            // Takes the first note drawable whose id matches; drawables of other kinds are skipped
            // by the type test.
            var changedDrawable = SkiaView.Drawables.FirstOrDefault(x => x is AnnotationDrawable
                                                                         && ((AnnotationDrawable)x).Id == msg.AnnotationId) as AnnotationDrawable;
            if (changedDrawable != null)
            {
                try
                {
                    await _annotationRepository.DeleteByIdAsync(msg.AnnotationId);
                }
                catch (Exception e)
                {
                    TrackException(e);
                }

                AnnotationChanged = true;

                SkiaView.DeleteAnnotation(changedDrawable);
            }
        }

        /// <summary>
        /// Reloads the changed note and copies its number and due-date presence onto the matching
        /// drawable, then redraws. If the load throws, nothing is marked as changed and the
        /// drawable keeps its old values.
        /// </summary>
        private async Task OnAnnotationChangedMessageReceived(AnnotationChangedMessage msg)
        {
            var changedDrawable = SkiaView.Drawables.FirstOrDefault(x => x is AnnotationDrawable
                                                                         && ((AnnotationDrawable)x).Id == msg.AnnotationId) as AnnotationDrawable;
            if (changedDrawable != null)
            {
                try
                {
                    var annotation = await _annotationRepository.GetByIdAsync(msg.AnnotationId);

                    changedDrawable.AnnotationNumber = annotation.Number;
                    changedDrawable.HasDueDate = annotation.DueDate != null;

                    AnnotationChanged = true;
                    SkiaView.TryRedraw();
                }
                catch (Exception e)
                {
                    TrackException(e);
                }
            }
        }

        private void OnShowHideAnnotationsChangedMessageReceived(ShowHideAnnotationsChangedMessage msg)
        {
            // Only the bound flag follows the message; the view's own visibility is not changed by
            // this handler.
            ShowAllAnnotations = msg.Show;
        }

        private async Task OnMaximizePlayer(PlayerMaximizeMessage message)
        {
            // Maximizing the player leaves this screen through the normal close path, so pending
            // edits are saved first.
            await OnClose();
        }

        private void OnClosePopover(ClosePopoversMessage message)
        {
            // Sets the flag the page binds to. Because of the equality guard, a later message
            // changes nothing while the flag is still true.
            PopoverShouldClose = true;
        }

        private async Task OnClose()
        {
            // The player maximize subscription is disposed first, which stops further maximize
            // messages from starting a second close while the save below is awaited.
            ButtonClick("CloseEditSnapshotView");
            _playerMaximizeToken?.Dispose();
            _playerMaximizeToken = null;

            // OnSave already catches save errors and returns false, so this catch only sees what
            // escapes it, such as a failure while showing the alert. In every case the screen
            // still closes.
            if (ShouldSave)
            {
                try
                {
                    await OnSave();
                }
                catch (Exception e)
                {
                    TrackException(e);
                }

                await Navigation.Close(this); // This Close is not part of the "Try" intentionally
            }
            else
            {
                await Navigation.Close(this);
            }
        }

        /// <summary>
        /// Returns true without work when nothing changed. On success it returns true and drops the
        /// cached image; on failure it hides loading, shows an alert, tracks the error and returns
        /// false.
        /// </summary>
        private async Task<bool> OnSave()
        {
            if (ShouldSave)
            {
                try
                {
                    // Loading is shown for the whole save. The finally block below calls
                    // SetLoading() on both paths, after the catch has already called
                    // SetLoading(false).
                    SetLoading(true);
                    await SkiaView.Save();

                    // Drops the cached copy of this snapshot once the view has saved it.
                    _imageCacheService.RemoveSnapshot(Snapshot);
                    return true;
                }
                catch (Exception ex)
                {
                    SetLoading(false);
                    await _exceptionService.ShowExceptionAlertAsync("Error", "EditSnapshot-Save-ErrorMessage", "Ok");
                    TrackException(ex);
                    return false;
                }
                finally
                {
                    SetLoading();
                }
            }

            return true;
        }

        private void OnShowHide()
        {
            ButtonClick("ShowOrHideAnnotations");

            // The flag is flipped first, so the view receives the new state. Its setter also
            // raises ShowHideCommand for the button.
            ShowAllAnnotations = !ShowAllAnnotations;
            SkiaView.ShowAllAnnotations(ShowAllAnnotations);
        }

        /// <summary>
        /// Handles the drawing view's note events as async void: Create opens the note editor with
        /// the new note's position, Move stores the new position, and Select loads the note and
        /// shows its detail. Arguments of any other type are ignored.
        /// </summary>
        private async void OnAnnotationChanged(object sender, EventArgs args)
        {
            if (!(args is AnnotationChangedArgs changedArgs))
            {
                return;
            }

            if (changedArgs.AnnotationChangeType == AnnotationChangeType.Create)
            {
                // Switching the screen state before navigating lets the page show the editor popup
                // state while the form sheet opens.
                ScreenState = AnnotationScreenStateEnum.EditAnnotationPopup;

                // Coordinates and reference size are cast to int, which truncates toward zero, so
                // an X of 12.7 is passed as 12.
                var param = new EditAnnotationViewModelParameter
                {
                    IsCreate = true,
                    AnnotationId = changedArgs.AnnotationId,
                    SnapshotId = changedArgs.SnapshotId,
                    AnnotationColor = changedArgs.AnnotationColor,
                    X = (int)changedArgs.X,
                    Y = (int)changedArgs.Y,
                    ReferenceWidth = (int)changedArgs.ReferenceWidth,
                    ReferenceHeight = (int)changedArgs.ReferenceHeight,
                };

                // Keeps the mini player hidden while the form sheet covers this screen; see
                // DidAppear.
                _shouldShowMiniPlayer = false;
                await Navigation.Navigate<EditAnnotationViewModel, EditAnnotationViewModelParameter>(param, PresentationHints.BundlePresentedFormSheet());
            }
            else if (changedArgs.AnnotationChangeType == AnnotationChangeType.Move)
            {
                // Marked as changed before the save is attempted, so closing still saves through
                // the view even if the repository write fails.
                AnnotationChanged = true;

                try
                {
                    await SaveAnnotation(changedArgs);
                }
                catch (Exception e)
                {
                    TrackException(e);
                }
            }
            else if (changedArgs.AnnotationChangeType == AnnotationChangeType.Select)
            {
                // The detail state is set before the note loads; if the load fails, the method
                // returns with the state already set and the previous SelectedAnnotation kept.
                ScreenState = AnnotationScreenStateEnum.AnnotationDetailPopup;

                try
                {
                    SelectedAnnotation = await _annotationRepository.GetByIdAsync(changedArgs.AnnotationId);
                }
                catch (Exception e)
                {
                    TrackException(e);
                    return;
                }

                // On Windows and phones the editor opens at once. On other devices a detail
                // message with the tap position is published instead, with the final flag set to
                // true.
                if (Device.IsWindows || Device.IsPhone)
                {
                    var param = new EditAnnotationViewModelParameter
                    {
                        AnnotationId = SelectedAnnotation.Id,
                        IsCreate = false
                    };

                    _shouldShowMiniPlayer = false;
                    await Navigation.Navigate<EditAnnotationViewModel, EditAnnotationViewModelParameter>(param, PresentationHints.BundlePresentedFormSheet());
                }
                else
                {
                    _messenger.Publish(new ShowAnnotationDetailMessage(this, changedArgs.AnnotationId, changedArgs.X, changedArgs.Y, true));
                }
            }
        }

        /// <summary>
        /// Loads the stored note, overwrites its position and reference size with the truncated
        /// values from the event and writes it back. Any repository error is thrown to the caller,
        /// which tracks it.
        /// </summary>
        private async Task SaveAnnotation(AnnotationChangedArgs changedArgs)
        {
            var annotation = await _annotationRepository.GetByIdAsync(changedArgs.AnnotationId);

            annotation.X = (int)changedArgs.X;
            annotation.Y = (int)changedArgs.Y;
            annotation.ReferenceWidth = (int)changedArgs.ReferenceWidth;
            annotation.ReferenceHeight = (int)changedArgs.ReferenceHeight;
            await _annotationRepository.UpdateOrInsertAsync(annotation);
        }

        private void OnRedoUndoChanged(object sender, EventArgs args)
        {
            var redoUndoArgs = args as UndoRedoChangedArgs;
            // Both flags are copied as the view reports them; setting UndoEnabled also raises
            // ShouldSave.
            RedoEnabled = redoUndoArgs.RedoEnabled;
            UndoEnabled = redoUndoArgs.UndoEnabled;
        }

        /// <summary>
        /// Last selection state seen, starting as Deselected; repeated events with the same state
        /// are ignored.
        /// </summary>
        private ESelectionState _selectionState = ESelectionState.Deselected;

        private void OnSelectionChanged(object sender, EventArgs args)
        {
            var selectionArgs = args as SelectionEventArgs;
            var newState = selectionArgs.State;

            if (newState == _selectionState)
            {
                return;
            }

            // Tools show only when nothing is selected; every other selection state hides them.
            switch (newState)
            {
                case ESelectionState.Deselected:
                    ShowTools = true;
                    break;
                default:
                    ShowTools = false;
                    break;
            }

            _selectionState = newState;
        }

        /// <summary>
        /// Asks for confirmation, then removes every note and marking of the snapshot. The outer
        /// finally calls SetLoading() even when the user answers no.
        /// </summary>
        private async void OnDeleteRemarks()
        {
            ButtonClick("DeleteRemarks");
            try
            {
                var title = I18n.Translate("Delete-Annotations-Title");
                var message = I18n.Translate("Delete-Annotations-Message");
                var result = await UserDialogs.Instance.ConfirmAsync(message, title, I18n.Translate("Yes"), I18n.Translate("No"));
                if (result)
                {
                    SetLoading(true);

                    try
                    {
                        // The flags are cleared before UpdateAsync so the stored snapshot no longer
                        // reports markings. The order that follows is: notes, marking files, the
                        // snapshot record, then the view, so the record changes only once the
                        // markings are gone.
                        Snapshot.HasScribles = false;
                        Snapshot.HasNotes = false;
                        Snapshot.HasTodos = false;

                        await _annotationRepository.DeleteBySnapshotIdAsync(Snapshot.Id);
                        await _fileService.DeleteRemarksSnapshotById(Snapshot.Id, Snapshot.DeckId);
                        await _snapshotRepository.UpdateAsync(Snapshot);
                        // If any earlier step throws, the remaining steps are skipped, the error
                        // is tracked and the user is told.
                        await SkiaView.DeleteAllRemarks();
                    }
                    catch (Exception e)
                    {
                        TrackException(e);
                        await _exceptionService.ShowUnhandledExceptionAlertAsync();
                    }
                }
            }
            finally
            {
                SetLoading();
            }
        }

        /// <summary>
        /// Deletes without asking: first the snapshot record, then its files, then the screen
        /// closes. If a step throws, the error is tracked and the screen closes anyway.
        /// </summary>
        private async void OnDeleteSnapshot()
        {
            ButtonClick("DeleteSnapshot");
            try
            {
                SetLoading(true);

                await _snapshotRepository.DeleteBySnapshotAsync(Snapshot);
                await _fileService.DeleteSnapshotById(Snapshot.Id, Snapshot.DeckId);
                await Navigation.Close(this);
            }
            catch (Exception e)
            {
                TrackException(e);
                await Navigation.Close(this);
            }
            finally
            {
                SetLoading();
            }
        }

        /// <summary>
        /// After confirmation, marks the screen as changed and removes the drawable the view
        /// currently has selected. The message is sent only when a note is selected here.
        /// </summary>
        private async void OnDeleteAnnotation()
        {
            ButtonClick("DeleteAnnotation");
            var title = I18n.Translate("Delete-Annotation-Title");
            var message = I18n.Translate("Delete-Annotation-Message");
            var result = await UserDialogs.Instance.ConfirmAsync(message, title, I18n.Translate("Yes"), I18n.Translate("No"));
            if (result)
            {
                AnnotationChanged = true;
                SkiaView.DeleteDrawable();

                if (SelectedAnnotation != null)
                {
                    _messenger.Publish(new ShowAnnotationDetailMessage(this, SelectedAnnotation.Id));
                }
            }
        }

        /// <summary>
        /// Does nothing without a selected note. Otherwise it sets the editor state, sends the
        /// two-argument detail message and opens the editor with the note's id.
        /// </summary>
        private async void OnEditAnnotation()
        {
            ButtonClick("EditAnnotation");
            if (SelectedAnnotation == null)
            {
                return;
            }

            ScreenState = AnnotationScreenStateEnum.EditAnnotationPopup;
            _messenger.Publish(new ShowAnnotationDetailMessage(this, SelectedAnnotation.Id));

            var param = new EditAnnotationViewModelParameter
            {
                AnnotationId = SelectedAnnotation.Id,
                IsCreate = false
            };

            _shouldShowMiniPlayer = false;
            await Navigation.Navigate<EditAnnotationViewModel, EditAnnotationViewModelParameter>(param, PresentationHints.BundlePresentedFormSheet());
        }

        private void OnCloseAnnotationDetail()
        {
            // Sends the same two-argument detail message that OnEditAnnotation and
            // OnDeleteAnnotation send.
            _messenger.Publish(new ShowAnnotationDetailMessage(this, SelectedAnnotation.Id));
        }

        /// <summary>
        /// The setter applies the thickness to the view first; the following call then stores the
        /// value read back from the view into GlobalState.
        /// </summary>
        private void OnPenThicknessSelected(LineThickness thickness)
        {
            SelectedLineThickness = thickness;
            OnSelectedPenThicknessChanged();
        }

        private void OnColorSelected(Color color)
        {
            // Unlike thickness, the color setter itself also writes to GlobalState, so the
            // following call stores the same value again.
            SelectedColor = color;
            OnSelectedColorChanged();
        }

        #endregion
    }
}
