using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using Fentenex.Quavodor.Core.InfoItems;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.ViewModels.Base;
using Fentenex.Quavodor.Core.Messages;
using System.Linq;

namespace Fentenex.Quavodor.Core
{
    public class TodoDetailViewModel: BaseViewModel<TodoDetailViewModelParameter>
    {
        private readonly IAnnotationRepository _annotationRepository;
        private readonly ISnapshotRepository _snapshotRepository;

        private Annotation _annotation;
        private Snapshot _snapshot;
        private MvxCommand _todoDoneCommand;

        public Annotation Annotation
        {
            get => _annotation;
            set
            {
                if (Equals(_annotation, value))
                    return;

                _annotation = value;
                // DueDate is derived from Annotation, so its change is raised every time
                // Annotation changes.
                RaisePropertyChanged(() => DueDate);
                RaisePropertyChanged(() => Annotation);
            }
        }

        public Snapshot Snapshot
        {
            get => _snapshot;
            set
            {
                if (Equals(_snapshot, value))
                    return;

                _snapshot = value;
                RaisePropertyChanged(() => Snapshot);
            }
        }

        public string TxtDone => I18n.Translate("Resolve");

        /// <summary>
        /// The due date is formatted as two-digit day, two-digit month and four-digit year. With no
        /// annotation or no due date, null is passed to string.Format, which inserts nothing.
        /// </summary>
        public string DueDate => string.Format(I18n.Translate("EditSnapshot-DueDate"), Annotation?.DueDate?.ToString("dd-MM-yyyy"));

        public TodoDetailViewModel(IAnnotationRepository annotationRepository,
            ISnapshotRepository snapshotRepository)
        {
            _annotationRepository = annotationRepository;
            _snapshotRepository = snapshotRepository;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            try
            {
                SetLoading(true);
                Annotation = await _annotationRepository.GetByIdAsync(InfoParameter.AnnotationId);
                Snapshot = await _snapshotRepository.GetByIdAsync(Annotation.SnapshotId);
            }
            catch (Exception e)
            {
                // A failure in either load is tracked and swallowed, and the finally block clears
                // the loading state in every case.
                TrackException(e);
            }
            finally
            {
                SetLoading(false);
            }
        }

        public ICommand TodoDoneCommand
        {
            get
            {
                _todoDoneCommand = _todoDoneCommand ?? new MvxCommand(OnTodoDone);
                return _todoDoneCommand;
            }
        }

        /// <summary>
        /// Declared async void to fit the MvxCommand action. Nothing changes unless the user
        /// confirms the dialog.
        /// </summary>
        private async void OnTodoDone()
        {
            var title = string.Format(I18n.Translate("Todo-ResolveTitle"));
            var message = string.Format(I18n.Translate("Todo-ResolveMessage"));
            var result =
                await UserDialogs.Instance.ConfirmAsync(
                    message,
                    title, I18n.Translate("Yes"),
                    I18n.Translate("No"));

            if (result)
            {
                try
                {
                    // The annotation is saved as checked before the snapshot's annotations are
                    // queried, so that query already sees it as resolved.
                    Annotation.Checked = true;
                    await _annotationRepository.UpdateOrInsertAsync(Annotation);

                    var allAnnotationsBySnapshot = await _annotationRepository.GetBySnapshotIdAsync(Snapshot.Id);
                    // Example: with two dated annotations, one checked and one not, HasTodos stays
                    // true; once both are checked it becomes false. Annotations without a due date
                    // never count.
                    Snapshot.HasTodos = allAnnotationsBySnapshot.Any(x => x.DueDate != null && x.Checked == false);
                    await _snapshotRepository.UpdateAsync(Snapshot);

                    // Listeners get the updated snapshot before this view is closed.
                    Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Publish(new SnapshotUpdatedMessage(this, Snapshot));
                    await this.Navigation.Close(this);
                }
                catch (Exception e)
                {
                    TrackException(e);
                }
            }
        }
    }
}
