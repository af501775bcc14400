using MvvmCross.Commands;
using Fentenex.Quavodor.Core.Messages;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Fentenex.Quavodor.Core.ViewModels
{
    public class TodoViewModel : BaseViewModel
    {
        private readonly IAnnotationRepository _annotationRepo;
        private readonly ISnapshotRepository _snapshotRepo;
        /// <summary>
        /// The token is kept in a field because the MvvmCross messenger drops a subscription once
        /// its token is no longer referenced.
        /// </summary>
        private readonly MvvmCross.Plugin.Messenger.MvxSubscriptionToken _snapshotUpdatedToken;

        public TodoViewModel(IAnnotationRepository annotationRepository, ISnapshotRepository snapshotRepository)
        {
            _annotationRepo = annotationRepository;
            _snapshotRepo = snapshotRepository;
            // To-dos resolved on other screens, such as the to-do detail, leave the list.
            _snapshotUpdatedToken = MvvmCross.Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().SubscribeOnMainThread<SnapshotUpdatedMessage>(msg => GetOrReload().Forget());
        }

        private ObservableCollection<Annotation> _items;

        private MvxCommand<int> _checkboxCheckedCommand;
        private MvxCommand<Annotation> _showTodoDetailCommand;

        public string TxtTitle => I18n.Translate("ToDo-ToDo");

        public string TxtNoTodos => I18n.Translate("ToDo-NoToDos");


        public ObservableCollection<Annotation> Items
        {
            get { return _items; }
            private set
            {
                if (Equals(Items, value)) { return; }
                _items = value;
                // HasItems depends on Items, so both are raised when the collection instance
                // changes.
                RaisePropertyChanged(() => HasItems);
                RaisePropertyChanged(() => Items);
            }
        }
        /// <summary>
        /// False before the first load, while Items is null, and when nothing is due.
        /// </summary>
        public bool HasItems => Items != null && Items.Count > 0;

        public ICommand CheckboxCheckedCommand => _checkboxCheckedCommand = _checkboxCheckedCommand ?? new MvxCommand<int>(OnCheckboxChecked);
        public ICommand ShowTodoDetailCommand => _showTodoDetailCommand = _showTodoDetailCommand ?? new MvxCommand<Annotation>(OnShowTodoDetail);

        /// <summary>
        /// Every appearance reloads the list inside a SetLoading(true)/SetLoading(false) pair.
        /// Errors go to TrackException instead of escaping the async void method.
        /// </summary>
        public override async void DidAppear(bool didAppear)
        {
            base.DidAppear(didAppear);

            if (didAppear)
            {
                try
                {
                    SetLoading(true);
                    await GetOrReload();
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
        }

        private async Task GetOrReload()
        {
            var result = await _annotationRepo.GetAllUncheckedAnnotationWithADueDate();
            // Earliest due date first.
            var annotations = result?.OrderBy(x => x.DueDate).ToList();

            foreach (var annotation in annotations)
            {
                // Each snapshot is fetched one at a time, so loading takes one repository read per
                // to-do.
                annotation.Snapshot = await _snapshotRepo.GetByIdAsync(annotation.SnapshotId);
            }

            // A new collection replaces the old one, so the setter raises Items and HasItems for
            // the bound list.
            Items = new ObservableCollection<Annotation>(annotations);
        }

        /// <summary>
        /// The index is the row's position in Items. The annotation is saved as checked before it
        /// leaves Items; the Android list takes the row off as it is tapped.
        /// </summary>
        private async void OnCheckboxChecked(int index)
        {
            try
            {
                var annotation = Items[index];
                annotation.Checked = true;
                await _annotationRepo.UpdateOrInsertAsync(annotation);
                // Removing from the ObservableCollection updates the list, but it does not raise
                // HasItems; that happens at the end of this method.
                Items.Remove(annotation);

                var snapshot = await _snapshotRepo.GetByIdAsync(annotation.SnapshotId);
                var remainingToDos = await _annotationRepo.GetBySnapshotIdAsync(snapshot.Id);
                // Only annotations with a due date that are still unchecked count. For example, a
                // snapshot whose remaining due annotations are all checked gets HasTodos false;
                // one unchecked due annotation keeps it true.
                snapshot.HasTodos = remainingToDos.Any(x => x.DueDate.HasValue && x.Checked == false);
                await _snapshotRepo.UpdateAsync(snapshot);
                // This view model's own subscription receives the message too and runs
                // GetOrReload.
                MvvmCross.Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Publish(new SnapshotUpdatedMessage(this, snapshot));
                RaisePropertyChanged(() => HasItems);
            }
            catch (Exception ex)
            {
                TrackException(ex);
            }
        }

        private async void OnShowTodoDetail(Annotation annotation)
        {
            var parameter = new TodoDetailViewModelParameter() { AnnotationId = annotation.Id };

            await Navigation.Navigate<TodoDetailViewModel, TodoDetailViewModelParameter>(parameter);
        }
    }
}
