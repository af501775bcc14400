/*
 * Passes the id of the snapshot to edit, as a string, when navigating.
 */
using Acr.UserDialogs;
using BelroNex.Plugin.Device;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Fentenex.Quavodor.Core.InfoItems;
using Fentenex.Quavodor.Core.Messages;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.ViewModels.Base;
using Fentenex.Quavodor.Core.ViewPresentation;

namespace Fentenex.Quavodor.Core.ViewModels
{
    public class EditSnapshotViewModelParameter {
        /// <summary>
        /// The property has no default, so the id stays null unless the caller sets it.
        /// </summary>
        public string SnapshotId { get; set; }
    }
}
