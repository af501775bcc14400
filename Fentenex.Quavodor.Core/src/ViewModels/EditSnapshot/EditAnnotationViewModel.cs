/*
 * Creates or edits one annotation on a snapshot. Prepare stores the parameter and the create flag.
 * Initialize then either builds a new Annotation, numbered after the snapshot's existing ones, or
 * loads it from the repository. Saving writes to the repository and publishes
 * AnnotationChangedMessage, or publishes AnnotationDeletedMessage when the content is blank.
 * Cancelling a new annotation and confirming a delete also publish deletion. Save and cancel
 * always close the view model; delete closes only after confirmation. While it is visible, a
 * ClosePopoversMessage subscription sets ShoudClosePopover.
 */
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Fentenex.Quavodor.Core.Messages;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.Utils.Extensions;
using Fentenex.Quavodor.Core.ViewModels.Base;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Fentenex.Quavodor.Core.ViewModels.EditSnapshot
{
    /// <summary>
    /// Navigation parameter for this view model. AnnotationId is used in both modes. SnapshotId,
    /// AnnotationColor, X, Y, ReferenceWidth and ReferenceHeight are read only when IsCreate is
    /// true.
    /// </summary>
    public class EditAnnotationViewModelParameter
    {
        public string AnnotationId { get; set; }
        public string SnapshotId { get; set; }
        public string AnnotationColor { get; set; }

        public int X { get; set; }
        public int Y { get; set; }
        public int ReferenceWidth { get; set; }
        public int ReferenceHeight { get; set; }

        public bool IsCreate { get; set; }
    }

    public class EditAnnotationViewModel : BaseViewModel<EditAnnotationViewModelParameter>
    {
        private readonly IMvxMessenger _messenger;
        private readonly IAnnotationRepository _annotationRepository;

        /// <summary>
        /// Set in Prepare. It chooses the Initialize path, drives ShowDelete, and decides whether
        /// cancelling publishes a deletion.
        /// </summary>
        private bool _isCreate;

        public EditAnnotationViewModel(IMvxMessenger messenger, IAnnotationRepository annotationRepository)
        {
            _messenger = messenger;
            _annotationRepository = annotationRepository;
        }

        public override void Prepare(EditAnnotationViewModelParameter parameter)
        {
            base.Prepare(parameter);
            _isCreate = parameter.IsCreate;
        }

        public override async Task Initialize()
        {
            try
            {
                // Paired with SetLoading(false) in finally, so the loading counter returns to its
                // previous value even when the repository throws. After a failure, Annotation
                // stays null.
                SetLoading(true);
                if (_isCreate)
                {
                    // The new annotation is only built here. It reaches the repository only when
                    // OnSave calls UpdateOrInsertAsync.
                    Annotation = await CreateAnnotation(
                        InfoParameter.AnnotationId,
                        InfoParameter.SnapshotId,
                        InfoParameter.AnnotationColor,
                        InfoParameter.X,
                        InfoParameter.Y,
                        InfoParameter.ReferenceWidth,
                        InfoParameter.ReferenceHeight);
                }
                else
                {
                    Annotation = await _annotationRepository.GetByIdAsync(InfoParameter.AnnotationId);
                }
            }
            catch (Exception e)
            {
                TrackException(e);
            }
            finally
            {
                SetLoading(false);
            }
        }

        #region Properties

        private Annotation _annotation;

        private MvxSubscriptionToken _shouldClosePopoverToken;

        public string TxtTitle => I18n.Translate("Annotation-Title");
        public string TxtSave => I18n.Translate("Save");
        public string TxtRemove => I18n.Translate("Remove");

        public string TxtAddDueDateTitle => I18n.Translate("AddDueDate-Title");

        /// <summary>
        /// Shows the due date with a two-digit day and month followed by the four-digit year,
        /// joined by hyphens. Without a due date it shows the translated prompt instead.
        /// </summary>
        public string TxtAddDueDate => SelectedDueDate.HasValue ? SelectedDueDate.Value.ToString("dd-MM-yyyy") : I18n.Translate("Annotation-AddDueDate");

        public Annotation Annotation
        {
            get => _annotation;
            set
            {
                if (Equals(_annotation, value)) { return; }
                // SelectedDueDate and TxtAddDueDate are derived from Annotation, so they are
                // raised together with it.
                _annotation = value;
                RaisePropertyChanged(() => SelectedDueDate);
                RaisePropertyChanged(() => TxtAddDueDate);
                RaisePropertyChanged(() => CancelCommand);
                RaisePropertyChanged(() => Annotation);
            }
        }

        /// <summary>
        /// Proxies Annotation.DueDate. While Annotation is null, the getter returns null and the
        /// setter only raises notifications without storing anything.
        /// </summary>
        public DateTime? SelectedDueDate
        {
            get => Annotation?.DueDate;
            set
            {
                // Setting the same value, including null to null, is a no-op.
                if (Nullable.Equals(SelectedDueDate, value)) { return; }
                if (Annotation != null)
                {
                    Annotation.DueDate = value;
                }
                RaisePropertyChanged(() => TxtAddDueDate);
                RaisePropertyChanged(() => SelectedDueDate);
            }
        }

        /// <summary>
        /// Delete is offered only when editing an existing annotation.
        /// </summary>
        public bool ShowDelete => !_isCreate;

        private bool _shoudClosePopover;
        public bool ShoudClosePopover
        {
            get => _shoudClosePopover;
            set
            {
                if (_shoudClosePopover == value) { return; }
                _shoudClosePopover = value;
                RaisePropertyChanged(() => ShoudClosePopover);
            }
        }

        #endregion

        #region Commands

        private MvxCommand _saveAnnotationCommand;
        private MvxCommand _cancelCommand;
        private MvxCommand _deleteCommand;

        private MvxCommand<DateTime?> _saveDueDateCommand;
        private MvxCommand _removeDueDateCommand;

        /// <summary>
        /// The async lambda is fire-and-forget inside MvxCommand, so exceptions thrown outside
        /// OnSave's own try block are not awaited by the caller.
        /// </summary>
        public ICommand SaveAnnotationCommand => _saveAnnotationCommand = _saveAnnotationCommand ?? new MvxCommand(async () => await OnSave());

        public ICommand CancelCommand => _cancelCommand = _cancelCommand ?? new MvxCommand(OnCancel);

        public ICommand DeleteCommand => _deleteCommand = _deleteCommand ?? new MvxCommand(OnDelete);

        public ICommand SaveDueDateCommand => _saveDueDateCommand = _saveDueDateCommand ?? new MvxCommand<DateTime?>(OnSaveDueDate);
        public ICommand RemoveDueDateCommand => _removeDueDateCommand = _removeDueDateCommand ?? new MvxCommand(OnRemoveDueDate);

        #endregion

        public override void DidAppear(bool didAppear)
        {
            base.DidAppear(didAppear);

            if (didAppear)
            {
                // The ?? guard ensures repeated appearances add only one subscription. The
                // message asks the view to close its popover through ShoudClosePopover.
                _shouldClosePopoverToken = _shouldClosePopoverToken ?? _messenger.SubscribeOnMainThread<ClosePopoversMessage>(obj =>
                {
                    ShoudClosePopover = true;
                });
            }
            else
            {
                // On disappearing, the subscription is removed and disposed, and the token is
                // cleared. The next appearance can then subscribe again.
                _messenger.RemoveMessage<ClosePopoversMessage>(_shouldClosePopoverToken);
                _shouldClosePopoverToken?.Dispose();
                _shouldClosePopoverToken = null;
            }
        }

        private async void OnDelete()
        {
            ButtonClick("DeleteAnnotation");
            var title = I18n.Translate("Delete-Annotation-Title");
            var message = I18n.Translate("Delete-Annotation-Message");
            // ConfirmAsync returns true when the user picks the Yes button.
            var result = await UserDialogs.Instance.ConfirmAsync(message, title, I18n.Translate("Yes"), I18n.Translate("No"));
            if (result)
            {
                // This method does not touch the repository. It only publishes the annotation's id
                // as deleted and then closes.
                _messenger.Publish(new AnnotationDeletedMessage(this, Annotation.Id));
                await Navigation.Close(this);
            }
        }

        private void OnCancel()
        {
            ButtonClick("CancelEditAnnotation");
            // A newly created annotation is announced as deleted on cancel, just as a blank save
            // is.
            if (_isCreate)
            {
                _messenger.Publish(new AnnotationDeletedMessage(this, Annotation.Id));
            }
            Navigation.Close(this);
        }

        private async Task OnSave()
        {
            ButtonClick("SaveAnnotation");
            if (Annotation != null)
            {
                // Content that is empty or only whitespace is treated as nothing to keep. The id
                // is published as deleted and the repository is not written.
                if (string.IsNullOrWhiteSpace(Annotation.Content))
                {
                    _messenger.Publish(new AnnotationDeletedMessage(this, Annotation.Id));
                }
                else
                {
                    // SelectedDueDate reads Annotation.DueDate, so this assigns the value it
                    // already holds.
                    Annotation.DueDate = SelectedDueDate;

                    // We first update the annotation before publishing the changed message.
                    try
                    {
                        // If the write fails, the exception goes to TrackException. The changed
                        // message is still published and the view still closes.
                        await _annotationRepository.UpdateOrInsertAsync(Annotation);
                    }
                    catch (Exception e)
                    {
                        TrackException(e);
                    }

                    _messenger.Publish(new AnnotationChangedMessage(this, Annotation.Id));
                }
            }
            // Runs on every path, including when Annotation is null.
            await Navigation.Close(this);
        }

        /// <summary>
        /// Numbers continue from the snapshot's highest existing number. Existing numbers 1, 2 and
        /// 4 give 5; no annotations gives 1. The array conversion avoids enumerating the query
        /// result twice.
        /// </summary>
        private async Task<Annotation> CreateAnnotation(string annotationId, string snapshotId, string annotationColor, int x, int y, int referenceWidth, int referenceHeight)
        {
            var number = 1;

            var annotations = await _annotationRepository.GetAsync<Annotation>(a => a.SnapshotId == snapshotId);
            var annotationArray = annotations as Annotation[] ?? annotations.ToArray();
            if (annotationArray.Any())
            {
                var maxNumber = annotationArray.Max(a => a.Number);
                number = maxNumber + 1;
            }

            return new Annotation
            {
                Id = annotationId,
                SnapshotId = snapshotId,
                ArgbColor = annotationColor,
                Number = number,
                X = x,
                Y = y,
                ReferenceWidth = referenceWidth,
                ReferenceHeight = referenceHeight
            };
        }

        /// <summary>
        /// Bound to the date picker's result. Assigning through SelectedDueDate refreshes
        /// TxtAddDueDate.
        /// </summary>
        private void OnSaveDueDate(DateTime? dueDate)
        {
            SelectedDueDate = dueDate;
        }

        /// <summary>
        /// Clearing the date through SelectedDueDate also resets TxtAddDueDate to the translated
        /// prompt.
        /// </summary>
        private void OnRemoveDueDate()
        {
            SelectedDueDate = null;
        }
    }
}
